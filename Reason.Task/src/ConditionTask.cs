/*
 * Loads the conditions of queries together with their parameter and operation, and builds the
 * short display text that sums up each condition. It also attaches the formulas that fit each
 * parameter type, creates default conditions for a new query, and migrates conditions from the
 * older dataset. With the default constructor, each loaded row runs another query for its linked
 * parameter values so the display text can be built. The migration constructor skips that step.
 * Every row, in both modes, also loads its formula list through FormulaTask.
 */
using Reason.Common.Enums;
using Reason.Model;
using Reason.Model.Extension;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class ConditionTask : BaseTask<ConditionInfo>
    {
        #region Private Properties
        /// <summary>
        /// Set only by the constructors. When true, FillEntityDetails skips loading linked values
        /// and building display text.
        /// </summary>
        bool _isDataMigration;
        #endregion



        #region Public Properties
        /// <summary>
        /// If positive, only the conditions of that query are picked; otherwise all are picked
        /// </summary>
        public long QUERY_ID { get; set; }

        /// <summary>
        /// If positive, only conditions on that parameter are picked. It combines with QUERY_ID by
        /// AND.
        /// </summary>
        public long Parameter_ID { get; set; }
        #endregion



        #region Constructor
        public ConditionTask()
        {
            this._isDataMigration = false;
        }
        /// <summary>
        ///  This constructor is separated as it takes time to get more information about condition, so this will be used while doing migration of data
        /// </summary>
        public ConditionTask(bool isDataMigration)
        {
            this._isDataMigration = isDataMigration;
        }

        #endregion

        #region Overriden Properties

        internal override string SelectQuery
        {
            get
            {
                // The inner joins drop any condition whose parameter or operation row is missing.
                // Filters build up as text: QUERY_ID 5 and Parameter_ID 7 give "WHERE
                // Condition.QUERY_ID=5  AND Condition.Parameter_ID=7". With only Parameter_ID 7 it
                // gives "WHERE Condition.Parameter_ID=7", and with both 0 there is no filter.
                string _SelectQuery =
@" SELECT Condition.*
    , Parameter.Name AS Parameter_Name
    , Parameter.ParameterType_ID AS ParameterType_ID
    , Operation.Name AS OPERATION_Name
    , Operation.Opration AS Opration
FROM (Condition
    INNER JOIN Parameter ON Condition.PARAMETER_ID = Parameter.PARAMETER_ID)
    INNER JOIN Operation ON Condition.OPERATION_ID = Operation.OPERATION_ID";

                if (QUERY_ID > 0)
                {
                    _SelectQuery = string.Format("{0}  WHERE Condition.QUERY_ID={1}", _SelectQuery, QUERY_ID);
                }

                if (Parameter_ID > 0)
                {
                    _SelectQuery = string.Format("{0}  {1} Condition.Parameter_ID={2}", _SelectQuery, QUERY_ID > 0 ? "AND" : "WHERE", Parameter_ID);
                }

                return _SelectQuery; 
            }
        }

        internal override string DataMigrationQuery
        {
            get
            {
                // IIF/ISNULL replace null arguments with '0' for numbers and '' for text and
                // dates, so the parsing in FillEntityDetails gets usable strings. OPERATION_Name
                // and Opration come back blank. The LEFT JOIN keeps conditions that have no Footer
                // row; their FORMULA_ID is then null.
                return
@"SELECT

 Conditions.CONDITION_ID
 ,Conditions.PROPERTY_ID as Parameter_ID
 , Property.Property_Name as Parameter_Name
 , Property.Type_ID as ParameterType_ID
 ,Conditions.QUERY_ID
 , Queries.QUERY_NAME
 ,Conditions.OPERATION_ID
 , '' as OPERATION_Name
 ,IIF( ISNULL( Conditions.ARGUMENT_ALPH  ), '', Conditions.ARGUMENT_ALPH) as Argument_AlphaNumeric
 ,IIF( ISNULL( Conditions.ARGUMENT_NUM   ),'0', Conditions.ARGUMENT_NUM ) as Argument_Number1
 ,IIF( ISNULL( Conditions.ARGUMENT_DATE  ), '', Conditions.ARGUMENT_DATE) as Argument_Date1
 ,IIF( ISNULL( Conditions.ARGUMENT_NUM_2 ),'0', Conditions.ARGUMENT_NUM_2) as Argument_Number2
 ,IIF( ISNULL( Conditions.ARGUMENT_DATE_2), '', Conditions.ARGUMENT_DATE_2) as Argument_Date2
 ,Conditions.IS_MULTY as IS_MULTY
 ,Footer.FORMULA_ID
 , '' as Opration
FROM (((
	Conditions
    INNER JOIN Property ON Property.PROPERTY_ID = Conditions.PROPERTY_ID
    )
    INNER JOIN Queries ON Queries.QUERY_ID = Conditions.QUERY_ID
    )
    LEFT JOIN Footer ON ( Footer.QUERY_ID = Conditions.QUERY_ID 
        AND Footer.PROPERTY_ID = Conditions.PROPERTY_ID
    )
)";
            }
        }
        #endregion

        protected override ConditionInfo FillEntityDetails(OleDbDataReader dr)
        {
            ConditionInfo _entityDetail = new ConditionInfo();
            _entityDetail.CONDITION_ID = long.Parse(dr["CONDITION_ID"].ToObjectString(0));
            _entityDetail.PARAMETER_ID = long.Parse(dr["PARAMETER_ID"].ToObjectString(0));
            _entityDetail.PARAMETER_Name = dr["PARAMETER_Name"].ToObjectString("");
            _entityDetail.ParameterType = (ParameterType)int.Parse(dr["ParameterType_ID"].ToObjectString(0));
            _entityDetail.QUERY_ID = long.Parse(dr["QUERY_ID"].ToObjectString(""));
            _entityDetail.QUERY_NAME = dr.GetDataReadValue("QUERY_NAME");
            _entityDetail.OPERATION_ID = long.Parse(dr["OPERATION_ID"].ToObjectString(0));
            _entityDetail.OPERATION_Name = dr["OPERATION_Name"].ToObjectString("");
            _entityDetail.Argument_AlphaNumeric = dr["Argument_AlphaNumeric"].ToObjectString("");
            _entityDetail.Argument_Number1 = float.Parse(dr["Argument_Number1"].ToObjectString(0));
            // A blank date string means no date and gives null. Otherwise the text is parsed with
            // DateTime.Parse under the current culture.
            _entityDetail.Argument_Date1 = dr["Argument_Date1"].ToObjectString("") != "" ? DateTime.Parse(dr["Argument_Date1"].ToString()) : (DateTime?)null;
            _entityDetail.Argument_Number2 = float.Parse(dr["Argument_Number2"].ToObjectString(0));
            _entityDetail.Argument_Date2 = dr["Argument_Date2"].ToObjectString("") != "" ? DateTime.Parse(dr["Argument_Date2"].ToString()) : (DateTime?)null;
            // Convert.ToBoolean on a string accepts "True" or "False" in any letter case.
            _entityDetail.IS_MULTY = System.Convert.ToBoolean(dr["IS_MULTY"].ToObjectString("false"));
            _entityDetail.Opration = dr["Opration"].ToString();
            // A null FORMULA_ID reads as an empty string, because DBNull.ToString() returns "".
            // That gives 0, so SelectedFormula is set only if some formula has id 0.
            long formulaId = dr["FORMULA_ID"].ToString() != "" ? long.Parse(dr["FORMULA_ID"].ToString()) : 0;

            // Only outside migration: this runs one extra query per row to load the linked values
            // for the summary below.
            if (!this._isDataMigration)
            {
                ConditionParameterValueTask _conditionParameterValueTask = new ConditionParameterValueTask();
                _conditionParameterValueTask.Condition_ID = _entityDetail.CONDITION_ID;

                _entityDetail.ConditionParameterValues = new System.Collections.ObjectModel.ObservableCollection<ConditionParameterValueInfo>(_conditionParameterValueTask.SelectAll());

                // The alphanumeric summary depends on how many values are linked. None gives
                // "All"; one value named Red gives "Set" and "EQUAL Red"; two or more give "Set"
                // and "Multi".
                if (_entityDetail.ParameterType == ParameterType.Alphanumeric)
                {
                    if (_entityDetail.ConditionParameterValues.Count == 0)
                    {
                        _entityDetail.setValueNameString = "All";
                        _entityDetail.setValueNameStringWithValue = "All";
                    }
                    else if (_entityDetail.ConditionParameterValues.Count == 1)
                    {
                        _entityDetail.setValueNameString = "Set";
                        _entityDetail.setValueNameStringWithValue = "EQUAL " + _entityDetail.ConditionParameterValues.SingleOrDefault().ParameterValue_Name;
                    }
                    else if (_entityDetail.ConditionParameterValues.Count > 1)
                    {
                        _entityDetail.setValueNameString = "Set";
                        _entityDetail.setValueNameStringWithValue = "Multi";
                    }
                }

                // The operation name is compared in lower case. "none" gives "All". Any other name
                // X with Argument_Number1 3 gives "X 3", and "between" with 1 and 5 gives "between
                // 1 AND 5". The numbers are written with the current culture's float format.
                if (_entityDetail.ParameterType == ParameterType.Number)
                {
                    if (_entityDetail.OPERATION_Name.ToLower() == "none")
                    {
                        _entityDetail.setValueNameString = "All";
                        _entityDetail.setValueNameStringWithValue = "All";
                    }
                    else
                    {
                        _entityDetail.setValueNameString = "Set";


                        if (_entityDetail.OPERATION_Name.ToLower() != "between")
                        {
                            _entityDetail.setValueNameStringWithValue = _entityDetail.OPERATION_Name + " " + _entityDetail.Argument_Number1.ToString();
                        }
                        else
                        {
                            _entityDetail.setValueNameStringWithValue = _entityDetail.OPERATION_Name + " " + _entityDetail.Argument_Number1.ToString() + " AND " + _entityDetail.Argument_Number2.ToString();
                        }
                    }
                }

                // Works like the number case, with dates written as MM/dd/yyyy. If a date the
                // operation needs is null, setValueNameStringWithValue is not assigned here.
                if (_entityDetail.ParameterType == ParameterType.Date)
                {
                    if (_entityDetail.OPERATION_Name.ToLower() == "none")
                    {
                        _entityDetail.setValueNameString = "All";
                        _entityDetail.setValueNameStringWithValue = "All";
                    }
                    else
                    {
                        _entityDetail.setValueNameString = "Set";


                        if (_entityDetail.OPERATION_Name.ToLower() != "between" && _entityDetail.Argument_Date1 != null)
                        {
                            _entityDetail.setValueNameStringWithValue = _entityDetail.OPERATION_Name + " " + _entityDetail.Argument_Date1.Value.ToString("MM/dd/yyyy");
                        }

                        if (_entityDetail.OPERATION_Name.ToLower() == "between" && _entityDetail.Argument_Date1 != null && _entityDetail.Argument_Date2 != null)
                        {
                            _entityDetail.setValueNameStringWithValue = _entityDetail.OPERATION_Name + " " + _entityDetail.Argument_Date1.Value.ToString("MM/dd/yyyy") + " AND " + _entityDetail.Argument_Date2.Value.ToString("MM/dd/yyyy");
                        }
                    }
                }
            }

            // Runs in both modes, so even migrated rows query formulas by parameter type.
            this.GetFormula(_entityDetail);

            // Picks the saved formula from the list just loaded. The result is null when none has
            // the row's FORMULA_ID.
            _entityDetail.SelectedFormula = _entityDetail.Formula.FirstOrDefault(q => q.FORMULA_ID == formulaId);
            return _entityDetail;
        }

        /// <summary>
        /// Replaces the entity's formula list with the formulas that FormulaTask returns for the
        /// entity's parameter type.
        /// </summary>
        void GetFormula(ConditionInfo entity)
        {
            FormulaTask _task = new FormulaTask();
            _task.ParameterType_ID = (int)entity.ParameterType;
            entity.Formula = new System.Collections.ObjectModel.ObservableCollection<FormulaInfo>(_task.SelectAll());
        }

        /// <summary>
        /// Makes one unsaved condition for every parameter, with its summary set to "All" and its
        /// formula list and default operation filled in. The condition and query ids stay 0.
        /// </summary>
        public List<ConditionInfo> GetConditionForNewQuery()
        {
            List<ConditionInfo> conditions = new List<ConditionInfo>();

            ParameterTask parameterTask = new ParameterTask();
            var parameters = parameterTask.SelectAll();

            foreach (var parameter in parameters)
            {
                ConditionInfo condition = new ConditionInfo
                {
                    PARAMETER_ID = parameter.Parameter_ID,
                    PARAMETER_Name = parameter.Name,
                    ParameterType = parameter.ParameterType_ID,
                    setValueNameString = "All",
                    setValueNameStringWithValue = "All"
                };

                GetFormula(condition);
                GetOperationID(condition);

                conditions.Add(condition);
            }

            return conditions;
        }

        /// <summary>
        /// Uses the first operation returned for the parameter type. At least one must exist,
        /// otherwise FirstOrDefault returns null and reading OPERATION_ID throws.
        /// </summary>
        private void GetOperationID(ConditionInfo entity)
        {
            OperationTask _task = new OperationTask();
            _task.ParameterType_ID = (int)entity.ParameterType;
            entity.OPERATION_ID = _task.SelectAll().FirstOrDefault().OPERATION_ID;
        }


        /// <summary>
        /// DataMigration calls this on an instance made with the default constructor. Rows read
        /// from the migration dataset therefore also run the display-text lookups, which reach the
        /// current dataset through new task instances.
        /// </summary>
        internal void MigrateData()
        {
            var _conditions = DataMigrationData();

            if (_conditions != null && _conditions.Count > 0)
            {
                // Switches back from the migration file so that the inserts go to the current
                // dataset.
                this.DatasetName = Reason.Common.ApplicationConfiguration.LastDatasetPath;

                foreach (ConditionInfo condition in _conditions)
                {
                    QueryTask _queryTask = new QueryTask(true);
                    ParameterTask _parameterTask = new ParameterTask();

                    _queryTask.Name = condition.QUERY_NAME;
                    _parameterTask.Name = condition.PARAMETER_Name;

                    var _queries = _queryTask.SelectAll();
                    var _parameter = _parameterTask.SelectAll();

                    if (_queries.Any() && _parameter.Any())
                    {
                        // Only the query and parameter are re-keyed by name, using the first
                        // match. Other fields, such as OPERATION_ID and the arguments, are kept as
                        // read. A condition whose query or parameter is not found is skipped.
                        condition.QUERY_ID = _queries.FirstOrDefault().QUERY_ID;
                        condition.PARAMETER_ID = _parameter.FirstOrDefault().Parameter_ID;
                        this.InsertData(condition);
                    }
                }
            }
        }
    }
}
