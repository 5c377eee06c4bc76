/*
 * Calls the task classes directly against a fresh dataset copy per test, with no view model
 * involved. It covers saving parameters and values, including renames that reach item values and
 * deletes that cascade, and items with their values and links. It also covers the per-query
 * deleted items, colours and permutations, the list of known datasets, and settings saved to a
 * config file in the test's temp folder. Each test writes through InsertData, SaveParameters,
 * SaveParametersValues or Save, then reads back through SelectAll, sometimes filtered by
 * properties set on a new task object.
 */
namespace Reason.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Reason.Common;
    using Reason.Common.Enums;
    using Reason.Model;
    using Reason.Task;
    using Xunit;

    public class TaskDataTests
    {
        [Fact]
        public void ParametersAndValuesAreSavedUpdatedAndDeletedTogether()
        {
            using (new TaskDataset())
            {
                var parameters = new ParameterTask();
                parameters.SaveParameters(new List<ParameterInfo> { new ParameterInfo { Name = "Site", ParameterType_ID = ParameterType.Alphanumeric }, new ParameterInfo { Name = "Depth", ParameterType_ID = ParameterType.Number } });
                ParameterInfo site = parameters.SelectAll().Single(p => p.Name == "Site"), depth = parameters.SelectAll().Single(p => p.Name == "Depth");
                // Colours never set come back as "#000000" foreground and "#FFFFFF" background.
                Assert.Equal(new[] { "#000000", "#FFFFFF" }, new[] { site.ForeColor, site.BackColor });

                var values = new ParameterValueTask();
                // With true as the last argument, the stored sort orders follow the values
                // alphabetically: Argos gets 1 and Troy gets 2.
                values.SaveParametersValues(new List<ParameterValueInfo> { new ParameterValueInfo { Value = "Troy", Parameter_ID = site.Parameter_ID }, new ParameterValueInfo { Value = "Argos", Parameter_ID = site.Parameter_ID } }, site.Parameter_ID, true);
                List<ParameterValueInfo> saved = values.SelectAll();
                Assert.Equal(new[] { "Argos 1", "Troy 2" }, saved.Select(v => v.Value + " " + v.SortOrder));
                ParameterValueInfo troy = saved.Single(v => v.Value == "Troy");
                // The item value points at Troy's VALUE_ID and keeps its own copy of the text, and
                // the rename below has to reach that copy.
                new ItemValueTask().InsertData(new ItemValueInfo { ITEM_ID = 1, Parameter_ID = site.Parameter_ID, VALUE_ID = troy.VALUE_ID, AlphaNumeric = "Troy" });

                // Renaming a value renames it in the items; a value left out is deleted.
                troy.Value = "Ilion";
                // The list holds only troy, so Argos is deleted. With false as the last argument,
                // troy's sort order is read back as 0.
                values.SaveParametersValues(new List<ParameterValueInfo> { troy }, site.Parameter_ID, false);
                Assert.Equal(new[] { "Ilion 0" }, values.SelectAll().Select(v => v.Value + " " + v.SortOrder));
                Assert.Equal("Ilion", new ItemValueTask().SelectAll().Single().AlphaNumeric);

                // A parameter left out is deleted with its values and item values.
                depth.Name = "Depth (m)";
                // Site is left out of the list, so it goes with its value and its item value,
                // while depth is renamed in place.
                parameters.SaveParameters(new List<ParameterInfo> { depth });
                Assert.Equal(new[] { "Depth (m)" }, parameters.SelectAll().Select(p => p.Name));
                Assert.Empty(new ParameterValueTask().SelectAll());
                Assert.Empty(new ItemValueTask().SelectAll());
            }
        }

        [Fact]
        public void ItemsAreSavedWithValuesAndLinks()
        {
            using (new TaskDataset())
            {
                var items = new ItemTask();
                // The description holds single quotes and is expected to read back exactly as
                // written.
                long pot = items.InsertData(new ItemInfo { ITEM_Name = "Pot", IDENTIFIER = "P-1", Description = "crisp 'n' dry", MARKER1 = "x", MARKER1_ForeColor = "#ff0000" });
                // The item is saved with an empty name, and the assertion below expects it to read
                // back as its own ID.
                long coin = items.InsertData(new ItemInfo { ITEM_Name = "", IDENTIFIER = "C-1" });
                long[] valueIds = { new ItemValueTask().InsertData(new ItemValueInfo { ITEM_ID = pot, Parameter_ID = 1, AlphaNumeric = "4.5" }), new ItemValueTask().InsertData(new ItemValueInfo { ITEM_ID = pot, Parameter_ID = 2, AlphaNumeric = "Troy" }) };
                new LinkItemTask().InsertData(new LinkItemInfo { ITEM_ID = pot, ITEM_LINK_ID = coin });

                ItemInfo read = new ItemTask { Item_Id = pot }.SelectAll().Single();
                // MARKER1_BackColor was never set, so it reads back as the "#FFFFFF" default.
                Assert.Equal(new[] { "Pot", "crisp 'n' dry", "#ff0000", "#FFFFFF" }, new[] { read.ITEM_Name, read.Description, read.MARKER1_ForeColor, read.MARKER1_BackColor });
                Assert.Equal(coin.ToString(), new ItemTask { Item_Id = coin }.SelectAll().Single().ITEM_Name);
                Assert.Equal("4.5", new ItemValueTask().SelectAll().Single(v => v.ITEM_ID == pot && v.Parameter_ID == 1).AlphaNumeric);
                // The IDs that InsertData returned are the ones SelectAll lists, in the same
                // order.
                Assert.Equal(valueIds, new ItemValueTask().SelectAll().Select(v => v.ITEMVALUE_ID));
                Assert.Equal(coin, new LinkItemTask { ITEM_ID = pot }.SelectAll().Single().ITEM_LINK_ID);
                // Given "coin, x", GetLinkedIdentifiers yields only Coin's identifier "C-1", and
                // the "x" entry adds nothing.
                Assert.Equal("C-1", items.GetLinkedIdentifiers(coin + ", x"));

                read.Note = "rim only";
                // UpdateData takes a raw WHERE clause built by string concatenation.
                items.UpdateData(read, " WHERE ITEM_ID = " + pot);
                Assert.Equal("rim only", new ItemTask { Item_Name = "Pot" }.SelectAll().Single().Note);

                // Deleting an item takes the links from and to it, as the Items screen does.
                new LinkItemTask().InsertData(new LinkItemInfo { ITEM_ID = coin, ITEM_LINK_ID = pot });
                // A self-link on an ID that belongs to neither item has to survive the delete
                // below.
                new LinkItemTask().InsertData(new LinkItemInfo { ITEM_ID = pot + coin, ITEM_LINK_ID = pot + coin });
                // The two ? placeholders are bound in order to coin and coin, so both the
                // pot-to-coin and coin-to-pot links go.
                new LinkItemTask().DeleteData(" Where [Item_ID] = ? Or [Item_Link_ID] = ?", coin, coin);
                Assert.Equal(new[] { pot + coin }, new LinkItemTask().SelectAll().Select(l => l.ITEM_ID));
            }
        }

        /// <summary>
        /// Entries for two queries are inserted, and a delete filtered on query 1 must leave the
        /// other query's entry.
        /// </summary>
        [Fact]
        public void DeletedItemsAreSavedPerQuery()
        {
            using (new TaskDataset())
            {
                var task = new DeletedItemsTask();
                task.InsertData(new DeletedItemsInfo { ITEM_ID = 3, QUERY_ID = 1, IS_TEMPORARY = true });
                task.InsertData(new DeletedItemsInfo { ITEM_ID = 4, QUERY_ID = 2 });
                // IS_TEMPORARY, left unset on the second entry, reads back False.
                Assert.Equal(new[] { "3 1 True", "4 2 False" }, task.SelectAll().Select(d => $"{d.ITEM_ID} {d.QUERY_ID} {d.IS_TEMPORARY}"));
                task.DeleteData(" WHERE QUERY_ID = 1");
                Assert.Equal(4, task.SelectAll().Single().ITEM_ID);
            }
        }

        /// <summary>
        /// Colours are filtered by query, item and parameter together, and permutations by query
        /// alone. Query 2 matches nothing in either table.
        /// </summary>
        [Fact]
        public void QueryColoursAndPermutationsAreReadBackByQuery()
        {
            using (new TaskDataset())
            {
                new SaveQueryColorTask().InsertData(new SaveQueryColorInfo { QUERY_ID = 1, Item_Id = 2, Parameter_Id = 3, ForeColor = "#ff0000" });
                new SaveQueryResultTask().InsertData(new SaveQueryResultInfo { QUERY_ID = 1, Name = "Deep first", PermutationNumber = 5 });

                SaveQueryColorInfo colour = new SaveQueryColorTask { Query_ID = 1, Item_Id = 2, Parameter_Id = 3 }.SelectAll().Single();
                // BackColor was never set, so it reads back as the "#FFFFFF" default.
                Assert.Equal(new[] { "#ff0000", "#FFFFFF" }, new[] { colour.ForeColor, colour.BackColor });
                Assert.Empty(new SaveQueryColorTask { Query_ID = 2, Item_Id = 2, Parameter_Id = 3 }.SelectAll());
                Assert.Equal(new[] { "Deep first 5" }, new SaveQueryResultTask { Query_ID = 1 }.SelectAll().Select(r => r.Name + " " + r.PermutationNumber));
                Assert.Empty(new SaveQueryResultTask { Query_ID = 2 }.SelectAll());
            }
        }

        /// <summary>
        /// Saving "/data/a.cdm" a second time adds no row, and the list keeps the order of the
        /// first saves.
        /// </summary>
        [Fact]
        public void ExistingDatasetsAreListedOnceInTheSample()
        {
            using (new TaskDataset())
            {
                new ExistingDatasetTask().Save("/data/a.cdm");
                new ExistingDatasetTask().Save("/data/b.cdm");
                new ExistingDatasetTask().Save("/data/a.cdm");
                Assert.Equal(new[] { "/data/a.cdm", "/data/b.cdm" }, new ExistingDatasetTask().SelectAll().Select(d => d.FilePath));
            }
        }

        [Fact]
        public void SettingsAreSavedAndLoaded()
        {
            using (var dataset = new TaskDataset())
            {
                // The configuration is mapped to a file inside the test's temp folder, so saving
                // writes there.
                ApplicationConfiguration.ConfigFileMap = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(dataset.Folder, "Reason.config") };
                ApplicationConfiguration.ReasonConfig = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(ApplicationConfiguration.ConfigFileMap, System.Configuration.ConfigurationUserLevel.None);
                var settings = new SettingTask();
                // The defaults are created again before loading. The loaded values then have to
                // come from the file: ShowLinksColumn false and the saved path, with ManualSaving
                // expected true though the test never sets it.
                settings.CreateDefaultSettings();
                ApplicationConfiguration.ShowLinksColumn = false;
                ApplicationConfiguration.LastDatasetPath = Path.Combine(dataset.Folder, "test.cdm");
                settings.SaveApplicationConfiguration();

                settings.CreateDefaultSettings();
                settings.LoadApplicationConfiguration();
                Assert.False(ApplicationConfiguration.ShowLinksColumn);
                Assert.True(ApplicationConfiguration.ManualSaving);
                Assert.Equal(Path.Combine(dataset.Folder, "test.cdm"), ApplicationConfiguration.LastDatasetPath);

                // A saved dataset that is gone falls back to the sample.
                File.Delete(ApplicationConfiguration.LastDatasetPath);
                settings.LoadApplicationConfiguration();
                Assert.Equal(ApplicationConfiguration.SampleDatasetPath, ApplicationConfiguration.LastDatasetPath);
            }
        }
    }
}
