/*
 * Keeps the open dataset's tables in line with the model's entity classes and seeds lookup data.
 * It also builds a new dataset by copying the blank file and migrating each table from the
 * migration dataset. CheckOpenDataset creates any missing table, or adds the missing columns of an
 * existing one, for each entity that has a table name. It then lets FormulaTask, OperationTask and
 * ParameterTypeTask check their prepopulated data. DataMigration runs the migrations in a set
 * order, because later tasks look up by name the rows that earlier ones inserted.
 */
using Reason.Common;
using Reason.Model;
using Reason.Model.Extension;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace Reason.Task
{
    public class DatasetSchemaTask:BaseTask<BaseEntity>
    {
        #region Public Method

        #region Validation
        public void CheckOpenDataset()
        {

            // The table list is read once and reused as a DataView whose filter is reset for each
            // entity.
            DataTable _ExistingTables = GetExistingTableList();

            foreach (Type _tableType in ModelExtension.GetClassInNamespace())
            {
                // Types for which the factory gives null, and entities with a blank TableName, are
                // skipped.
                BaseEntity _entity = ModelFactory.CreateObject(_tableType.FullName);

                if (_entity != null && !string.IsNullOrWhiteSpace(_entity.TableName))
                {
                    CheckTableSchema(_entity, _ExistingTables.DefaultView);
                }
            }

            FormulaTask prepopulateFormulaData = new FormulaTask();
            prepopulateFormulaData.CheckPrepopulateData();

            OperationTask prepopulateOpertionData = new OperationTask();
            prepopulateOpertionData.CheckPrepopulateData();

            ParameterTypeTask prepoulateParameterData = new ParameterTypeTask();
            prepoulateParameterData.CheckPrepopulateData();

        }

        void CheckTableSchema(BaseEntity entity, DataView existingTableList)
        {
            // "WHERE 1 = 0" returns no rows but still gives the reader's column schema.
            string _selectQuery = string.Format("SELECT * FROM {0} WHERE 1 = 0", entity.TableName);
            DataTable _schema = null;
            existingTableList.RowFilter = string.Format("Table_Name='{0}'", entity.TableName);

            if (existingTableList.Count > 0)
            {
                using (OleDbDataReader _dr = ExecuteReader(_selectQuery))
                {
                    _schema = _dr.GetSchemaTable();
                    _dr.Close();
                }

                if (_schema != null && _schema.Rows.Count > 0)
                {
                    foreach (KeyValuePair<string, string> _keyValue in entity.TableSchema())
                    {
                        DataView _dv = _schema.DefaultView;

                        _dv.RowFilter = string.Format("ColumnName ='{0}'", _keyValue.Key);
                        if (_dv.Count == 0)
                        {
                            // Each TableSchema entry missing from the table becomes an ALTER TABLE
                            // ADD COLUMN, with the entry's value as the column type. Existing
                            // columns are never dropped or altered.
                            ExecuteStatement(string.Format("ALTER TABLE {0} ADD COLUMN {1} {2};", entity.TableName, _keyValue.Key, _keyValue.Value));
                        }
                    }
                }
            }

            // _schema stays null only when the table is not in the list, so a missing table is
            // created from the entity. A listed table with an empty schema is left alone.
            if (_schema == null)
            {
                ExecuteStatement(entity.CreateTable());
            }
        }
        #endregion

        /// <summary>
        /// Returns a fresh BaseEntity whatever the row holds; this task works on table structure,
        /// not on rows.
        /// </summary>
        protected override BaseEntity FillEntityDetails(OleDbDataReader dr)
        {
            return new BaseEntity();
        }

        #endregion

        #region DataMigration
        public void DataMigration()
        {
            // Throws if the target file already exists, before the try, so an existing dataset
            // is never replaced by the catch below.
            File.Copy(ApplicationConfiguration.BlankDatasetPath, ApplicationConfiguration.LastDatasetPath);

            try
            {
                // Every task created below reads LastDatasetPath, the freshly copied blank file,
                // when it is constructed.
                this.DatasetName = ApplicationConfiguration.LastDatasetPath;

                //Check and Open Database
                CheckOpenDataset();

                //Parameter
                ParameterTask parameterTask = new ParameterTask();
                parameterTask.MigrateData();

                //ParameterValue
                ParameterValueTask parameterValueTask = new ParameterValueTask();
                parameterValueTask.MigrateData();

                //Item
                ItemTask itemTask = new ItemTask();
                itemTask.MigrateData();

                //ItemValue
                ItemValueTask itemValueTask = new ItemValueTask();
                itemValueTask.MigrateData();

                //LinkItem
                LinkItemTask linkItemTask = new LinkItemTask();
                linkItemTask.MigrateData();

                //Query
                QueryTask _task = new QueryTask();
                // Queries come before conditions, and conditions before their parameter values,
                // because ConditionTask and ConditionParameterValueTask look these up by name in
                // the new dataset.
                _task.MigrateData();

                //Condition
                ConditionTask _conditionTask = new ConditionTask();
                _conditionTask.MigrateData();

                //ConditionParameterValue
                ConditionParameterValueTask conditionParameterValueTask = new ConditionParameterValueTask();
                conditionParameterValueTask.MigrateData();

                //DeletedItems
                DeletedItemsTask deletedItemsTask = new DeletedItemsTask();
                deletedItemsTask.MigrateData();

                //SortOrder
                SortOrderTask sortOrderTask = new SortOrderTask();
                sortOrderTask.MigrateData();

                //QueryColor
                SaveQueryColorTask queryColorTask = new SaveQueryColorTask();
                queryColorTask.MigrateData();

                //QueryResult
                SaveQueryResultTask queryResultTask = new SaveQueryResultTask();
                queryResultTask.MigrateData();
            }
            catch (Exception ex)
            {
                // Any failure is logged, leaves a blank dataset in place of a half-migrated one,
                // and is thrown on so that the caller tells the user.
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                File.Copy(ApplicationConfiguration.BlankDatasetPath, ApplicationConfiguration.LastDatasetPath, true);
                throw;
            }
        }
        #endregion
    }
}
