/*
 * Reads and migrates the rows that link a condition to chosen parameter values. The normal select
 * joins ParameterValue to get each value's text, optionally for one condition. The migration query
 * reads the older tables (Conditions, Multiply, Property, Values, Queries) of the migration
 * dataset. MigrateData maps each old row onto the keys of the current dataset by name and inserts
 * it. It therefore runs after the parameter, value, query and condition migrations in
 * DatasetSchemaTask.DataMigration.
 */
using Reason.Model;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class ConditionParameterValueTask : BaseTask<ConditionParameterValueInfo>
    {
        #region Public Properties
        /// <summary>
        /// If positive, only the values of that condition are picked; otherwise all are picked
        /// </summary>
        public long Condition_ID { get; set; }
        #endregion

        #region Overriden Properties

        internal override string SelectQuery
        {
            get
            {
                // The WHERE keeps only values that belong to the link row's own parameter. The
                // condition filter is then appended with AND, and Condition_ID is written into the
                // text as a number, e.g. 12 gives "AND ConditionParameterValue.[Condition_ID] =
                // 12".
                string _SelectQuery =
@" SELECT ConditionParameterValue.*
    , ParameterValue.Value AS ParameterValue_Name
FROM ConditionParameterValue
    INNER JOIN ParameterValue ON ParameterValue.Value_ID = ConditionParameterValue.ParameterValue_ID
WHERE ParameterValue.Parameter_ID = ConditionParameterValue.Parameter_ID";

                if (Condition_ID > 0)
                {
                    _SelectQuery = string.Format("{0} AND ConditionParameterValue.[Condition_ID] = {1}", _SelectQuery, Condition_ID);
                }
                return _SelectQuery;
            }
        }

        internal override string DataMigrationQuery
        {
            get
            {
                // The constant 0 gives FillEntityDetails the ConditionParameterValue_ID column it
                // reads; the inserted row gets its key from the insert. Jet needs the nested
                // parentheses to chain several joins. The value text comes from VALUE_ANUM.
                return
@"SELECT
    0 as ConditionParameterValue_ID
    , Conditions.QUERY_ID
    , Queries.Query_Name
    , Conditions.CONDITION_ID
    ,Conditions.PROPERTY_ID as Parameter_ID
    , Property.Property_Name as Parameter_Name
    , Multiply.Value_ID as ParameterValue_ID
    , [Values].VALUE_ANUM as ParameterValue_Name
FROM ((((
	Conditions
    INNER JOIN Multiply ON Multiply.Condition_ID = Conditions.Condition_ID
    )
    INNER JOIN Property ON Property.Property_ID = Conditions.Property_ID
    )
    INNER JOIN [Values] ON [Values].VALUE_ID = Multiply.VALUE_ID
    )
    INNER JOIN Queries ON Queries.QUERY_ID = Conditions.QUERY_ID
    )";
            }
        }
        #endregion

        /// <summary>
        /// Serves both queries. Columns that one of them may lack (Parameter_Name, QUERY_ID,
        /// Query_Name) go through GetDataReadValue and come back empty instead of throwing.
        /// </summary>
        protected override ConditionParameterValueInfo FillEntityDetails(OleDbDataReader dr)
        {
            ConditionParameterValueInfo _entityDetail = new ConditionParameterValueInfo
            {
                ConditionParameterValue_ID = long.Parse(dr["ConditionParameterValue_ID"].ToString()),
                Condition_ID = long.Parse(dr["Condition_ID"].ToString()),
                Parameter_ID = long.Parse(dr["Parameter_ID"].ToString()),
                Parameter_Name = dr.GetDataReadValue("Parameter_Name"),
                ParameterValue_ID = long.Parse(dr["ParameterValue_ID"].ToString()),
                ParameterValue_Name = dr["ParameterValue_Name"].ToString()
            };

            string _Query_ID = dr.GetDataReadValue("QUERY_ID");
            // An absent or blank QUERY_ID becomes 0.
            _entityDetail.QUERY_ID = long.Parse(string.IsNullOrWhiteSpace(_Query_ID) ? "0" : _Query_ID);
            _entityDetail.Query_Name = dr.GetDataReadValue("Query_Name");

            return _entityDetail;
        }


        /// <summary>
        /// Old ids do not exist in the new dataset, so the parameter, value and query are looked up
        /// by name and the row is skipped when one is missing.
        /// </summary>
        internal void MigrateData()
        {
            var _ConditionParameterValues = DataMigrationData();

            if (_ConditionParameterValues != null && _ConditionParameterValues.Count > 0)
            {
                // Sends the inserts below to the current dataset after DataMigrationData switched
                // this instance to the migration file. The helper tasks are new instances, so they
                // already read the current dataset.
                this.DatasetName = Reason.Common.ApplicationConfiguration.LastDatasetPath;

                foreach (ConditionParameterValueInfo conditionParameterValue in _ConditionParameterValues)
                {
                    ParameterTask parameterTask = new ParameterTask();
                    ParameterValueTask parameterValueTask = new ParameterValueTask();


                    parameterTask.Name = conditionParameterValue.Parameter_Name;
                    parameterValueTask.Value = conditionParameterValue.ParameterValue_Name;

                    var _param = parameterTask.SelectAll();
                    var _paramValue = parameterValueTask.SelectAll();
                    var _query = new QueryTask(true) { Name = conditionParameterValue.Query_Name }.SelectAll();

                    if (_param.Any() && _paramValue.Any() && _query.Any())
                    {
                        // When several rows share a name, the first one returned is used.
                        conditionParameterValue.Parameter_ID = _param.FirstOrDefault().Parameter_ID;
                        conditionParameterValue.ParameterValue_ID = _paramValue.FirstOrDefault().VALUE_ID;
                        // The migrated condition has a new key: the one of the same query and parameter.
                        conditionParameterValue.Condition_ID = new ConditionTask(true) { QUERY_ID = _query.FirstOrDefault().QUERY_ID, Parameter_ID = conditionParameterValue.Parameter_ID }.SelectAll().Select(q => q.CONDITION_ID).FirstOrDefault();

                        // Condition_ID is 0 when no migrated condition matches the query and
                        // parameter, because FirstOrDefault on an empty sequence of longs gives 0.
                        // The row is inserted anyway.
                        this.InsertData(conditionParameterValue);
                    }
                }
            }
        }
    }
}
