/*
 * Reads comparison operations, optionally for one parameter type, and seeds the table with a fixed
 * set of them. CheckPrepopulateData builds its list through GetOperationInfo, which derives each
 * row's ID, display name and type from the enums. It then inserts only the operations whose ID is
 * missing from what SelectAll returned.
 */
using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class OperationTask : BaseTask<OperationInfo>
    {
        public long ParameterType_ID { get; set; }

        internal override string SelectQuery
        {
            get
            {
                string basicQry = base.SelectQuery;
                // A ParameterType_ID of zero or less leaves every operation in the result.
                if (ParameterType_ID > 0)
                {
                    basicQry = $"{basicQry} WHERE ParameterType_ID={ParameterType_ID}";
                }

                return basicQry;
            }
        }

        /// <summary>
        /// IDs and types are parsed as int, matching the int casts in GetOperationInfo; a
        /// non-numeric value makes int.Parse throw.
        /// </summary>
        protected override OperationInfo FillEntityDetails(OleDbDataReader dr)
        {
            return new OperationInfo()
            {
                OPERATION_ID = int.Parse(dr["OPERATION_ID"].ToString()),
                Name = dr["Name"].ToString(),
                ParameterType_ID = int.Parse(dr["ParameterType_ID"].ToString()),
                Opration = dr["Opration"].ToString()
            };
        }

        internal void CheckPrepopulateData()
        {
            //Prepopulate static data in table
            List<OperationInfo> currentData = SelectAll();

            List<OperationInfo> dataCollection = new List<OperationInfo>();

            // Each entry stores its SQL comparison text in Opration. BETWEEN is listed for Number
            // and Date only, and Alphanumeric has only its NONE entry.
            dataCollection.Add(GetOperationInfo(OperationType.Alphanumeric_NONE, ParameterType.Alphanumeric, ""));
            dataCollection.Add(GetOperationInfo(OperationType.Number_NONE, ParameterType.Number, ""));
            dataCollection.Add(GetOperationInfo(OperationType.Date_NONE, ParameterType.Date, ""));

            dataCollection.Add(GetOperationInfo(OperationType.Number_GREATER, ParameterType.Number, ">"));
            dataCollection.Add(GetOperationInfo(OperationType.Number_LOWER, ParameterType.Number, "<"));
            dataCollection.Add(GetOperationInfo(OperationType.Number_EQUAL, ParameterType.Number, "="));
            dataCollection.Add(GetOperationInfo(OperationType.Number_GREATER_OR_EQUAL, ParameterType.Number, ">="));
            dataCollection.Add(GetOperationInfo(OperationType.Number_LOWER_OR_EQUAL, ParameterType.Number, "<="));

            dataCollection.Add(GetOperationInfo(OperationType.Date_ON, ParameterType.Date, "="));
            dataCollection.Add(GetOperationInfo(OperationType.Date_BEFORE, ParameterType.Date, "<"));
            dataCollection.Add(GetOperationInfo(OperationType.Date_AFTER, ParameterType.Date, ">"));
            dataCollection.Add(GetOperationInfo(OperationType.Date_ON_AND_BEFORE, ParameterType.Date, "<="));
            dataCollection.Add(GetOperationInfo(OperationType.Date_ON_AND_AFTER, ParameterType.Date, ">="));

            dataCollection.Add(GetOperationInfo(OperationType.Number_BETWEEN, ParameterType.Number, "BETWEEN"));
            dataCollection.Add(GetOperationInfo(OperationType.Date_BETWEEN, ParameterType.Date, "BETWEEN"));

            // Existing rows are matched by OPERATION_ID only and never updated, so changing an
            // operator here reaches only datasets that lack that row.
            var newData = dataCollection.Where(_expacted => !currentData.Any(x => x.OPERATION_ID == _expacted.OPERATION_ID));

            if (newData.Count() > 0)
            {
                foreach (var data in newData)
                {
                    this.InsertData(data);
                }
            }
        }

        /// <summary>
        /// Both enums are cast to int, so OPERATION_ID and ParameterType_ID take their numeric enum
        /// values.
        /// </summary>
        private OperationInfo GetOperationInfo(OperationType operationType, ParameterType parameterType, string opration)
        {
            // The display name drops the type prefix and turns underscores into spaces, for
            // example Date_ON_AND_BEFORE becomes "ON AND BEFORE".
            string name = operationType.ToString()
                .Replace("Alphanumeric_", "")
                .Replace("Number_", "")
                .Replace("Date_", "")
                .Replace("_", " ");
            // For example, Number_GREATER_OR_EQUAL gets the name "GREATER OR EQUAL" and
            // Alphanumeric_NONE gets "NONE".
            return new OperationInfo { OPERATION_ID = (int)operationType, Name = name, ParameterType_ID = (int)parameterType, Opration = opration };
        }
    }
}
