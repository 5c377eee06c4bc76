/*
 * Reads formula rows, optionally narrowed to one parameter type, and seeds the table with a fixed
 * set of formulas. SelectQuery builds the read, FillEntityDetails turns each row into a
 * FormulaInfo, and CheckPrepopulateData compares what SelectAll returns against its built-in list.
 * It inserts only the formulas whose ID is missing.
 */
using Reason.Common;
using Enums = Reason.Common.Enums;
using Reason.Model;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class FormulaTask : BaseTask<FormulaInfo>
    {
        public long ParameterType_ID { get; set; }

        internal override string SelectQuery
        {
            get
            {
                string basicQry = base.SelectQuery;
                // A ParameterType_ID of zero or less leaves the base query unfiltered; a value of
                // 2 would add WHERE ParameterType_ID=2.
                if (ParameterType_ID > 0)
                {
                    basicQry = $"{basicQry} WHERE ParameterType_ID={ParameterType_ID}";
                }

                return basicQry;
            }
        }

        /// <summary>
        /// Each column is read through ToString, so a null or non-numeric FORMULA_ID or
        /// ParameterType_ID makes long.Parse throw and stops the read.
        /// </summary>
        protected override FormulaInfo FillEntityDetails(OleDbDataReader dr)
        {
            return new FormulaInfo()
            {
                FORMULA_ID = long.Parse(dr["FORMULA_ID"].ToString()),
                Name = dr["Name"].ToString(),
                ParameterType_ID = long.Parse(dr["ParameterType_ID"].ToString()),
                SQLFunction = dr["SQLFunction"].ToString()
            };
        }

        internal void CheckPrepopulateData()
        {
            //Prepopulate static data in table
            List<FormulaInfo> currentData = SelectAll();

            // Each entry pairs a Formula enum value, used as the row ID, with its parameter type
            // and the SQL aggregate name it applies; the None entries carry an empty SQLFunction.
            List<FormulaInfo> dataCollection = new List<FormulaInfo>();

            dataCollection.Add(new FormulaInfo() { FORMULA_ID = (long)Enums.Formula.String_None, Name = "None", ParameterType_ID = (long)Enums.ParameterType.Alphanumeric, SQLFunction = "" });
            dataCollection.Add(new FormulaInfo() { FORMULA_ID = (long)Enums.Formula.Number_None, Name = "None", ParameterType_ID = (long)Enums.ParameterType.Number, SQLFunction = "" });
            dataCollection.Add(new FormulaInfo() { FORMULA_ID = (long)Enums.Formula.Date_None, Name = "None", ParameterType_ID = (long)Enums.ParameterType.Date, SQLFunction = "" });
            dataCollection.Add(new FormulaInfo() { FORMULA_ID = (long)Enums.Formula.Number_Sum, Name = "SUM", ParameterType_ID = (long)Enums.ParameterType.Number, SQLFunction = "Sum" });
            dataCollection.Add(new FormulaInfo() { FORMULA_ID = (long)Enums.Formula.Number_AVERAGE, Name = "AVERAGE", ParameterType_ID = (long)Enums.ParameterType.Number, SQLFunction = "Avg" });
            dataCollection.Add(new FormulaInfo() { FORMULA_ID = (long)Enums.Formula.Number_DEVIATION, Name = "DEVIATION", ParameterType_ID = (long)Enums.ParameterType.Number, SQLFunction = "StDev" });
            dataCollection.Add(new FormulaInfo() { FORMULA_ID = (long)Enums.Formula.Number_MIN, Name = "MIN", ParameterType_ID = (long)Enums.ParameterType.Number, SQLFunction = "Min" });
            dataCollection.Add(new FormulaInfo() { FORMULA_ID = (long)Enums.Formula.Number_MAX, Name = "MAX", ParameterType_ID = (long)Enums.ParameterType.Number, SQLFunction = "Max" });

            // Rows are matched by FORMULA_ID only, so a stored row whose name or function differs
            // from this list is left as it is and never updated. Count and the loop each enumerate
            // this query, and both see the same rows because currentData and dataCollection stay
            // fixed during the call.
            var newData = dataCollection.Where(_expacted => !currentData.Any(x => x.FORMULA_ID == _expacted.FORMULA_ID));

            if (newData.Count() > 0)
            {
                foreach (var data in newData)
                {
                    this.InsertData(data);
                }
            }
        }
    }
}
