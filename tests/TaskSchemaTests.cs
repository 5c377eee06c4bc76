/*
 * Tests how DatasetSchemaTask builds, extends and migrates a dataset, each test working inside a
 * disposable TaskDataset. One test runs CheckOpenDataset on a new dataset, checks that every model
 * table exists, and checks the seeded lookup rows. Another creates a Condition table with only
 * four columns and expects the schema check to add the rest. The migration test fills an
 * older-layout file, switches LastDatasetPath to a new file name, and then reads the migrated rows
 * back through the Task classes.
 */
namespace Reason.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Reason.Common;
    using Reason.Common.Enums;
    using Reason.Model;
    using Reason.Model.Extension;
    using Reason.Task;
    using Xunit;

    public class TaskSchemaTests
    {
        [Fact]
        public void CheckOpenDatasetCreatesEveryTableAndSeedsOnce()
        {
            // Disposing the TaskDataset at the end of the using block ends its use, so no test
            // shares data with the next.
            using (new TaskDataset())
            {
                new DatasetSchemaTask().CheckOpenDataset();

                // Any model class whose TableName is null or blank is skipped. The query uses
                // WHERE 1 = 0, so it returns no rows and only fails if the table or its SQL is
                // missing.
                foreach (BaseEntity entity in ModelExtension.GetClassInNamespace().Select(t => ModelFactory.CreateObject(t.FullName)).Where(e => !string.IsNullOrWhiteSpace(e?.TableName)))
                    TaskDataset.Execute(string.Format("SELECT * FROM {0} WHERE 1 = 0", entity.TableName));
                // This expects the formulas already in id order, while the operations on the next
                // line are sorted first. A second seeding would add rows, so these exact ranges
                // also show the seed ran once.
                Assert.Equal(Enumerable.Range(1, 8), new FormulaTask().SelectAll().Select(f => (int)f.FORMULA_ID));
                Assert.Equal(Enumerable.Range(1, 15), new OperationTask().SelectAll().Select(o => (int)o.OPERATION_ID).OrderBy(id => id));
                Assert.Equal(new[] { 1, 2, 3 }, new ParameterTypeTask().SelectAll().Select(p => (int)p.ParameterType));
            }
        }

        [Fact]
        public void CheckOpenDatasetAddsMissingColumnsAsTheModelDeclaresThem()
        {
            // checkSchema: false leaves the dataset empty, so the partial Condition table below is
            // the only one when CheckOpenDataset runs.
            using (new TaskDataset(checkSchema: false))
            {
                TaskDataset.Execute("CREATE TABLE Condition ([CONDITION_ID] AUTOINCREMENT (1, 1), [PARAMETER_ID] Long, [QUERY_ID] Long, [OPERATION_ID] Long)");
                new DatasetSchemaTask().CheckOpenDataset();

                long parameterId = new ParameterTask().InsertData(new ParameterInfo { Name = "Found", ParameterType_ID = ParameterType.Date });
                new ConditionTask().InsertData(new ConditionInfo { PARAMETER_ID = parameterId, QUERY_ID = 1, OPERATION_ID = (long)OperationType.Date_AFTER, Argument_Date1 = new DateTime(2024, 6, 1) });

                ConditionInfo condition = new ConditionTask { QUERY_ID = 1 }.SelectAll().Single();
                Assert.Equal(new DateTime(2024, 6, 1), condition.Argument_Date1);
                // Argument_Date2 and IS_MULTY were never written. The added columns must therefore
                // accept a null date and give false for the flag.
                Assert.Null(condition.Argument_Date2);
                Assert.False(condition.IS_MULTY);
            }
        }

        [Fact]
        public void DataMigrationCopiesAnOlderDatasetByName()
        {
            using (var dataset = new TaskDataset(checkSchema: false))
            {
                // Both paths name the older file while its tables are created.
                // MigrationDatasetPath keeps that name after LastDatasetPath moves on.
                string older = ApplicationConfiguration.MigrationDatasetPath = ApplicationConfiguration.LastDatasetPath = Path.Combine(dataset.Folder, "dig.rsn");
                File.WriteAllBytes(older, new byte[0]);
                TaskDataset.Execute(
                    "CREATE TABLE Property (PROPERTY_ID Long, PROPERTY_NAME Text (50), TYPE_ID Long, PRESCISION Byte, SORT_ORDER Long)",
                    "CREATE TABLE Colors (OBJECT_ID Long, OBJECT_TYPE Long, Object_ID2 Long, Object_ID3 Long, Color_FG Long, Color_BG Long)",
                    "CREATE TABLE [Values] (VALUE_ID Long, PROPERTY_ID Long, VALUE_ANUM Text (50))",
                    "CREATE TABLE ItemSet (ITEM_ID Long, ITEM_IDENTIFIER Text (50), ITEM_NOTE Text (255), ITEM_MARKER Text (16), ITEM_MARKER2 Text (16), ITEM_MARKER3 Text (16))",
                    "CREATE TABLE Descriptions (Item_Id Long, DESCRIPTION LongBinary)",
                    "CREATE TABLE tempvalues (Item_ID Long, ITEM_IDENTIFIER Text (50), Property_ID Long, VALUE_ID Long, VALUE_ANUM Text (50), VALUE_NUMBER Double, VALUE_DATE DateTime)",
                    "CREATE TABLE Hyperlink (Item_Id Long, Item_Link_Id Long)",
                    "CREATE TABLE Queries (QUERY_ID Long, QUERY_NAME Text (50), USER_ORDER Long)",
                    "CREATE TABLE Conditions (CONDITION_ID Long, PROPERTY_ID Long, QUERY_ID Long, OPERATION_ID Long, ARGUMENT_ALPH Text (50), ARGUMENT_NUM Double, ARGUMENT_DATE DateTime, ARGUMENT_NUM_2 Double, ARGUMENT_DATE_2 DateTime, IS_MULTY YesNo)",
                    "CREATE TABLE Footer (QUERY_ID Long, PROPERTY_ID Long, FORMULA_ID Long)",
                    "CREATE TABLE Multiply (Condition_ID Long, Value_ID Long)",
                    "CREATE TABLE Deleted_Items (Query_ID Long, DELETED_ITEM_ID Long, IS_TEMPORARY YesNo)",
                    "CREATE TABLE SortOrder (SORT_ID Long, SORT_ORDER Long, PROPERTY_ID Long, QUERY_ID Long)",
                    "CREATE TABLE Combo (QUERY_ID Long, COMBO_NAME Text (50), COMBO Text (50))",
                    "INSERT INTO Property VALUES (31, 'Site', 1, 0, 1), (32, 'Depth', 2, 1, 2)",
                    "INSERT INTO Colors VALUES (31, 0, 0, 0, 255, 16777215), (41, 30, 31, 7, 65280, 0)",
                    "INSERT INTO [Values] VALUES (51, 31, 'Troy'), (52, 31, 'Argos')",
                    "INSERT INTO ItemSet VALUES (41, 'A1', 'by the gate', '', '', ''), (42, 'A2', '', '', '', '')",
                    "INSERT INTO Descriptions VALUES (41, X'6372697370')",
                    "INSERT INTO tempvalues VALUES (41, 'A1', 31, 51, 'Troy', NULL, NULL), (41, 'A1', 32, 0, NULL, 4.5, NULL)",
                    "INSERT INTO Hyperlink VALUES (41, 42)",
                    "INSERT INTO Queries VALUES (7, 'Dig', 1)",
                    "INSERT INTO Conditions VALUES (61, 31, 7, 1, NULL, NULL, NULL, NULL, NULL, True), (62, 32, 7, 14, NULL, 2, NULL, 5, NULL, False)",
                    "INSERT INTO Footer VALUES (7, 32, 4)",
                    "INSERT INTO Multiply VALUES (61, 51)",
                    "INSERT INTO Deleted_Items VALUES (7, 42, True)",
                    "INSERT INTO SortOrder VALUES (1, 1, 32, 7), (2, 2, 31, 7)",
                    "INSERT INTO Combo VALUES (7, 'Deep first', '2,1')");
                // The new name lets DataMigration copy from the older file into a different file.
                ApplicationConfiguration.LastDatasetPath = Path.Combine(dataset.Folder, "dig.cdm");

                new DatasetSchemaTask().DataMigration();

                ParameterInfo site = new ParameterTask { Name = "Site" }.SelectAll().Single(), depth = new ParameterTask { Name = "Depth" }.SelectAll().Single();
                // Colors row 31 (255, 16777215) comes back as hex strings without leading zeros.
                // The same happens to 65280, which becomes "#ff00" for the query color below.
                Assert.Equal(new[] { "#ff", "#ffffff" }, new[] { site.ForeColor, site.BackColor });
                ParameterValueInfo troy = new ParameterValueTask { Value = "Troy" }.SelectAll().Single();
                Assert.Equal(site.Parameter_ID, troy.Parameter_ID);
                ItemInfo a1 = new ItemTask { Item_Name = "A1" }.SelectAll().Single(), a2 = new ItemTask { Item_Name = "A2" }.SelectAll().Single();
                Assert.Equal(new[] { "crisp", "by the gate" }, new[] { a1.Description, a1.Note });
                // Both tempvalues rows belong to A1. The Depth row keeps VALUE_ID 0 and gets its
                // text "4.5" from VALUE_NUMBER, because its VALUE_ANUM was NULL.
                Assert.Equal(new[] { $"{a1.ITEM_ID} {site.Parameter_ID} {troy.VALUE_ID} Troy", $"{a1.ITEM_ID} {depth.Parameter_ID} 0 4.5" },
                    new ItemValueTask().SelectAll().Select(v => $"{v.ITEM_ID} {v.Parameter_ID} {v.VALUE_ID} {v.AlphaNumeric}"));
                Assert.Equal(a2.ITEM_ID, new LinkItemTask { ITEM_ID = a1.ITEM_ID }.SelectAll().Single().ITEM_LINK_ID);

                QueryInfo dig = new QueryTask { Name = "Dig" }.SelectAll().Single();
                // Old condition 61 had IS_MULTY True, and its Multiply row (61, 51) becomes the
                // single chosen value "Troy".
                Assert.Equal(new[] { "Troy" }, dig.Conditions.Single(c => c.PARAMETER_ID == site.Parameter_ID).ConditionParameterValues.Select(v => v.ParameterValue_Name));
                ConditionInfo between = dig.Conditions.Single(c => c.PARAMETER_ID == depth.Parameter_ID);
                // Old operation 14 maps to Number_BETWEEN, and the numeric arguments come back as
                // floats. FORMULA_ID 4 comes from the Footer row for query 7 and property 32.
                Assert.Equal(new object[] { OperationType.Number_BETWEEN, 2f, 5f, 4L }, new object[] { between.OperationType, between.Argument_Number1, between.Argument_Number2, between.FORMULA_ID });
                // SortOrder rows are read by SORT_ORDER, so Depth (order 1) comes before Site
                // (order 2).
                Assert.Equal(new[] { depth.Parameter_ID, site.Parameter_ID }, dig.SortOrder.Select(s => s.PARAMETER_ID));
                // Deleted_Items row (7, 42, True) must still point at A2 through the new query and
                // item ids.
                Assert.Equal(a2.ITEM_ID, new DeletedItemsTask().SelectAll().Single(d => d.QUERY_ID == dig.QUERY_ID && d.IS_TEMPORARY).ITEM_ID);
                Assert.Equal("#ff00", new SaveQueryColorTask { Query_ID = dig.QUERY_ID, Item_Id = a1.ITEM_ID, Parameter_Id = site.Parameter_ID }.SelectAll().Single().ForeColor);
                // The Combo row ('Deep first', '2,1') for query 7 must become one saved result
                // whose PermutationNumber is 2.
                Assert.Equal("Deep first 2", new SaveQueryResultTask { Query_ID = dig.QUERY_ID }.SelectAll().Select(r => r.Name + " " + r.PermutationNumber).Single());

                // Migrating again onto the dataset now at the last path fails and leaves it as it is.
                Assert.Throws<IOException>(() => new DatasetSchemaTask().DataMigration());
                // Only the one migrated query is present, so the failed second run added nothing.
                Assert.Equal("Dig", new QueryTask().SelectAll().Single().Name);
            }
        }
    }
}
