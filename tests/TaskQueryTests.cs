/*
 * Builds a saved query "Dig" with three conditions and a sort order through the task classes, adds
 * items with values through AddItem, and checks the query on read-back, delete, ResultViewTask's
 * result and StackTask's item list. The result tables hold a ParameterValueInfo in each cell,
 * which Cell unwraps to its text. The literal parameter and condition IDs used throughout rely on
 * each test starting from a fresh TaskDataset.
 */
namespace Reason.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Reason.Common.Enums;
    using Reason.Model;
    using Reason.Task;
    using Xunit;

    public class TaskQueryTests
    {
        /// <summary>
        /// Parameters Site (1, text), Depth (2, number) and Found (3, date), and the query "Dig":
        /// Site is Troy, Depth between 2 and 10 summed, Found after 2020; sorted by Depth, Site, Found.
        /// </summary>
        static long SaveDigQuery()
        {
            // In a fresh dataset these three are stored as parameters 1, 2 and 3, which the
            // literal Parameter_ID values below rely on.
            new ParameterTask().SaveParameters(new List<ParameterInfo> { new ParameterInfo { Name = "Site", ParameterType_ID = ParameterType.Alphanumeric, ForeColor = "#0000ff" }, new ParameterInfo { Name = "Depth", ParameterType_ID = ParameterType.Number }, new ParameterInfo { Name = "Found", ParameterType_ID = ParameterType.Date } });
            // With false as the last argument no sort orders are assigned, and only Troy is used
            // by the query.
            new ParameterValueTask().SaveParametersValues(new List<ParameterValueInfo> { new ParameterValueInfo { Value = "Troy", Parameter_ID = 1 }, new ParameterValueInfo { Value = "Argos", Parameter_ID = 1 } }, 1, false);
            long queryId = new QueryTask().InsertData(new QueryInfo { Name = "Dig", USER_ORDER = 1 });
            var conditions = new ConditionTask();
            // This condition is given a chosen value, Troy, and it reads back as "EQUAL Troy".
            long site = conditions.InsertData(new ConditionInfo { PARAMETER_ID = 1, QUERY_ID = queryId, OPERATION_ID = (long)OperationType.Alphanumeric_NONE, IS_MULTY = true });
            new ConditionParameterValueTask().InsertData(new ConditionParameterValueInfo { Condition_ID = site, Parameter_ID = 1, ParameterValue_ID = new ParameterValueTask { Value = "Troy" }.SelectAll().Single().VALUE_ID });
            // The formula saved on the Depth condition makes the result's last row a summary: "Sum
            // : 19" in the result test.
            conditions.InsertData(new ConditionInfo { PARAMETER_ID = 2, QUERY_ID = queryId, OPERATION_ID = (long)OperationType.Number_BETWEEN, Argument_Number1 = 2, Argument_Number2 = 10, SelectedFormula = new FormulaInfo { FORMULA_ID = 4 } });
            conditions.InsertData(new ConditionInfo { PARAMETER_ID = 3, QUERY_ID = queryId, OPERATION_ID = (long)OperationType.Date_AFTER, Argument_Date1 = new DateTime(2020, 1, 1) });
            // The sort orders come out as Depth 1, Site 2, Found 3, matching the read-back order
            // Depth, Site, Found.
            foreach (int parameterId in new[] { 2, 1, 3 })
                new SortOrderTask().InsertData(new SortOrderInfo { QUERY_ID = queryId, PARAMETER_ID = parameterId, SORT_ORDER = parameterId == 2 ? 1 : parameterId == 1 ? 2 : 3 });
            return queryId;
        }

        static long AddItem(string name, string site = null, string depth = null, string found = null)
        {
            long id = new ItemTask().InsertData(new ItemInfo { ITEM_Name = name });
            // Each non-null text is paired with parameter ID index + 1 (site 1, depth 2, found 3)
            // and stored as AlphaNumeric, even for numbers and dates.
            foreach (var value in new[] { site, depth, found }.Select((text, index) => new { text, parameterId = index + 1 }).Where(v => v.text != null))
                new ItemValueTask().InsertData(new ItemValueInfo { ITEM_ID = id, Parameter_ID = value.parameterId, AlphaNumeric = value.text });
            return id;
        }

        static string Cell(DataRow row, string column) => ((ParameterValueInfo)row[column]).Value;

        [Fact]
        public void QueryIsSavedWithConditionsAndSortOrderAndReadBack()
        {
            using (new TaskDataset())
            {
                long queryId = SaveDigQuery();

                QueryInfo query = new QueryTask { Name = "Dig" }.SelectAll().Single();
                // The date argument is shown as MM/dd/yyyy.
                Assert.Equal(new[] { "EQUAL Troy", "BETWEEN 2 AND 10", "AFTER " + new DateTime(2020, 1, 1).ToString("MM/dd/yyyy") }, query.Conditions.Select(c => c.setValueNameStringWithValue));
                Assert.Equal(4, query.Conditions[1].SelectedFormula.FORMULA_ID);
                Assert.Equal(new[] { "Depth", "Site", "Found" }, query.SortOrder.Select(s => s.PARAMETER_Name));

                // DeleteQuery is expected to remove the query along with its conditions, chosen
                // values and sort orders.
                new QueryTask().DeleteQuery(query, " WHERE QUERY_ID = " + queryId);
                Assert.Empty(new QueryTask().SelectAll());
                Assert.Empty(new ConditionTask().SelectAll());
                Assert.Empty(new ConditionParameterValueTask().SelectAll());
                Assert.Empty(new SortOrderTask().SelectAll());
            }
        }

        [Fact]
        public void QueryResultHasTheRowsTheConditionsSelectInSortOrder()
        {
            using (new TaskDataset())
            {
                long queryId = SaveDigQuery();
                // The dates are stored in the current culture's short format, the same form
                // ToShortDateString gives.
                string in2021 = new DateTime(2021, 5, 1).ToShortDateString();
                long a = AddItem("A", "Troy", "9", in2021);
                AddItem("B", "Troy", "10", in2021);
                AddItem("C", "Argos", "5", in2021);
                AddItem("D", "Troy", "12", in2021);
                AddItem("E", "Troy", "3", new DateTime(2019, 5, 1).ToShortDateString());
                // F matches every condition but is marked deleted for this query, so it must not
                // appear.
                new DeletedItemsTask().InsertData(new DeletedItemsInfo { ITEM_ID = AddItem("F", "Troy", "4", in2021), QUERY_ID = queryId, IS_TEMPORARY = true });
                new SaveQueryColorTask().InsertData(new SaveQueryColorInfo { QUERY_ID = queryId, Item_Id = a, Parameter_Id = 1, ForeColor = "#ff0000" });
                // A chosen value with a brace is one more text in the SQL, not a format item.
                new ConditionParameterValueTask().InsertData(new ConditionParameterValueInfo { Condition_ID = 1, Parameter_ID = 1, ParameterValue_ID = new ParameterValueTask().InsertData(new ParameterValueInfo { Value = "{Ithaca}", Parameter_ID = 1 }) });

                // Tracing the conditions: A (9) and B (10, BETWEEN includes 10) match. C fails on
                // site, D on depth (12), E on date (2019) and F is deleted. So the rows are A and
                // B by depth, then a summary row.
                List<DataRow> rows = new ResultViewTask { Query_ID = queryId }.GetQueryResult(new List<int>()).Rows.Cast<DataRow>().ToList();

                // The summary row has an empty Item_Id, and its Depth cell is 9 + 10 = 19.
                Assert.Equal(new[] { "A", "B", "" }, rows.Select(r => Cell(r, "Item_Id")));
                Assert.Equal("Sum : 19", Cell(rows[2], "Depth"));
                // A's Site cell takes the query colour saved for it, and B falls back to the
                // parameter's "#0000ff".
                Assert.Equal(new[] { "#ff0000", "#0000ff" }, rows.Take(2).Select(r => ((ParameterValueInfo)r["Site"]).ForeColor));

                // An average over no matching items is a summary of 0, not a crash.
                TaskDataset.Execute("UPDATE Condition SET FORMULA_ID = 5, Argument_Number1 = 100 WHERE PARAMETER_ID = 2");
                Assert.Equal("Average : 0", Cell(new ResultViewTask { Query_ID = queryId }.GetQueryResult(new List<int>()).Rows.Cast<DataRow>().Single(), "Depth"));
            }
        }

        [Fact]
        public void StackListsEveryItemWithItsValues()
        {
            using (new TaskDataset())
            {
                // StackTask lists every item regardless of the query's conditions.
                SaveDigQuery();
                AddItem("A", "Troy", "9");
                AddItem("");

                List<DataRow> rows = new StackTask().GetItemList().Rows.Cast<DataRow>().ToList();

                // The nameless item shows its ID "2", an empty Site, Depth "0" and the parameter's
                // colour. The rows are ordered as strings before comparing.
                Assert.Equal(new[] { "2  0 #0000ff", "A Troy 9 #0000ff" }, rows.Select(r => $"{Cell(r, "Item_Id")} {Cell(r, "Site")} {Cell(r, "Depth")} {((ParameterValueInfo)r["Site"]).ForeColor}").OrderBy(s => s));
            }
        }
    }
}
