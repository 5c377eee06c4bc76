/*
 * xUnit tests of MainViewModel's File, Tools and Help jobs and of the option and calendar popups.
 * Each test runs inside a ViewModelDataset scope, and many wrap a MessageBoxAnswer whose Captions
 * list the message boxes that were shown. The tests check how opening the sample or a non-dataset
 * file changes the last dataset path, both in memory and in the saved configuration. They also
 * check that clearing the recent list rebuilds the File menu, that older .rsn files are migrated
 * at start, that help links are seeded once, and that options are kept only on OK.
 */
namespace Reason.Tests
{
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Reason.Common;
    using Reason.Common.Enums;
    using Reason.Model;
    using Reason.Task;
    using Reason.ViewModel;
    using Reason.ViewModel.Popup;
    using Xunit;

    /// <summary>
    /// File, Tools and Help jobs of MainViewModel and their popups; the file dialogs are left out.
    /// </summary>
    public class FileMenuTests
    {
        [Fact]
        public void OpenSampleMakesTheOpenDatasetARecentOneAndSavesTheChoice()
        {
            using (var data = new ViewModelDataset())
            using (var boxes = new MessageBoxAnswer())
            {
                var main = new MainViewModel();
                // A dataset is made the open one first, so that opening the sample turns it into
                // the single recent entry checked below.
                string previous = ApplicationConfiguration.LastDatasetPath = Path.Combine(data.Data.Folder, "test.cdm");

                main.DisplayMenuControl(MenuName.File_SampleOpen);

                Assert.Equal(new[] { "archeologist.cdm" }, boxes.Captions);
                Assert.Equal(ApplicationConfiguration.SampleDatasetPath, ApplicationConfiguration.LastDatasetPath);
                // This reads the configuration object as well as the property, so the choice must
                // have been written into the app settings.
                Assert.Equal(ApplicationConfiguration.SampleDatasetPath, ApplicationConfiguration.ReasonConfig.AppSettings.Settings["LastDatasetPath"].Value);
                // Only the dataset that was open before is listed; the sample itself does not
                // become a recent entry.
                Assert.Equal(new[] { previous }, new ExistingDatasetTask().SelectAll().Select(d => d.FilePath));

                // The sample holds a saved query that selects its deep finds, sorted by depth.
                Assert.Equal("Bronze dagger,Gold mask,Diadem,Amphora", QueryTests.Rows(new QueryTask().SelectAll().Single().QUERY_ID));
            }
        }

        [Fact]
        public void AFileThatIsNotADatasetLeavesThePreviousOneOpenAndSaved()
        {
            using (var data = new ViewModelDataset())
            using (var boxes = new MessageBoxAnswer())
            {
                var main = new MainViewModel();
                string previous = main.CurrentDataset;
                string notes = Path.Combine(data.Data.Folder, "notes.cdm");
                // The file has the dataset extension but plain text content, so opening it has to
                // fail.
                File.WriteAllText(notes, "notes");

                // OpenFile is private, so reflection calls it with the path directly and skips the
                // file dialog.
                typeof(MainViewModel).GetMethod("OpenFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { notes });

                Assert.Equal(new[] { "notes.cdm" }, boxes.Captions);
                Assert.Equal(previous, main.CurrentDataset);
                Assert.Equal(previous, ApplicationConfiguration.LastDatasetPath);
                // The configuration is read again from its file, so this checks what was saved to
                // disk, not the in-memory copy.
                var saved = ConfigurationManager.OpenMappedExeConfiguration(ApplicationConfiguration.ConfigFileMap, ConfigurationUserLevel.None);
                Assert.Equal(previous, saved.AppSettings.Settings["LastDatasetPath"].Value);
            }
        }

        [Fact]
        public void ClearRecentKeepsOnlyTheDatasetsOfTheDataFolder()
        {
            using (var data = new ViewModelDataset())
            {
                string underscored = Path.Combine(data.Data.Folder, "my_set.cdm");
                File.Copy(ApplicationConfiguration.BlankDatasetPath, underscored);
                // A recent entry outside the data folder is saved so that clearing has something
                // to drop.
                new ExistingDatasetTask().Save("/elsewhere/gone.cdm");
                var main = new MainViewModel();
                var file = main.MenuItems.Single(m => m.MenuName == MenuName.File).SubMenuItems;
                Assert.Equal(4, file.Count(m => m.MenuName == MenuName.File_ExistingDataset));

                main.DisplayMenuControl(MenuName.File_ClearMRU);

                // The menu loses one dataset entry. The datasets found in the data folder stay
                // listed even though the recent list below is empty.
                Assert.Equal(3, file.Count(m => m.MenuName == MenuName.File_ExistingDataset));
                // In the menu heading, each underscore of the file path is doubled.
                Assert.Contains(file, m => m.MenuHeadingFullPath == underscored.Replace("_", "__"));
                Assert.Empty(new ExistingDatasetTask().SelectAll());
            }
        }

        [Fact]
        public void OlderDatasetsAreMigratedAtStartUnlessTheBlankIsMissing()
        {
            using (var data = new ViewModelDataset())
            {
                // Empty .rsn files stand for older datasets found in the data folder at start.
                File.WriteAllBytes(Path.Combine(data.Data.Folder, "dig.rsn"), new byte[0]);
                File.WriteAllBytes(Path.Combine(data.Data.Folder, "sample.rsn"), new byte[0]);
                // dig.rsn holds no tables: the start tells that it could not be migrated.
                using (var boxes = new MessageBoxAnswer())
                {
                    new MainViewModel();
                    Assert.Equal(new[] { "Reason" }, boxes.Captions);
                }
                Assert.True(File.Exists(Path.Combine(data.Data.Folder, "dig.cdm")));
                // sample.rsn is not turned into sample.cdm, while dig.rsn is.
                Assert.False(File.Exists(Path.Combine(data.Data.Folder, "sample.cdm")));
                Assert.Equal(new[] { data.Data.Folder + "/dig.cdm" }, new ExistingDatasetTask().SelectAll().Select(d => d.FilePath));

                // Without the blank template the start warns, migrates nothing and still builds
                // its menus.
                File.Delete(Path.Combine(data.Data.Folder, "dig.cdm"));
                string blank = ApplicationConfiguration.BlankDatasetPath, moved = blank + ".moved";
                // The blank template is moved away and restored in finally, so later tests still
                // find it even if an assertion fails.
                File.Move(blank, moved);
                try
                {
                    using (var boxes = new MessageBoxAnswer())
                    {
                        var main = new MainViewModel();
                        Assert.Equal(new[] { "Reason" }, boxes.Captions);
                        Assert.NotEmpty(main.MenuItems);
                        Assert.False(File.Exists(Path.Combine(data.Data.Folder, "dig.cdm")));
                    }
                }
                finally
                {
                    File.Move(moved, blank);
                }
            }
        }

        [Fact]
        public void HelpLinksAreSeededOnceAndLoadedAtStart()
        {
            using (var data = new ViewModelDataset())
            {
                new MainViewModel();
                // The first start seeds the help links and the second loads them. The count stays
                // at five, so the links were not seeded twice.
                var main = new MainViewModel();
                Assert.Equal(5, main.helpURLs.Count);
                Assert.EndsWith("Topic=204", main.helpURLs.Single(h => h.MenuItem == MenuName.Data_Items).HelpURL);
            }
        }

        [Fact]
        public void OptionsAreSavedOnOkOnlyAndTheCalendarCloses()
        {
            using (var data = new ViewModelDataset())
            {
                // The setting starts true, so that a change to false shows whether it was saved.
                ApplicationConfiguration.ShowLinksColumn = true;
                BaseEntity saved = null;
                bool closed = false;
                var options = new OptionViewModel();
                options.SavePopupControlValueEvent += entity => saved = entity;
                options.ClosePopupControlEvent += () => closed = true;
                options.LoadControl();
                options.SettingInfo.ShowLinksColumn = false;
                // Cancel closes the popup but keeps the stored setting unchanged.
                options.CancelCommand.Execute(null);
                Assert.True(closed);
                Assert.True(ApplicationConfiguration.ShowLinksColumn);

                // OK raises the save event and writes the new value to the saved app settings as
                // the text "False".
                options.OKCommand.Execute(null);
                Assert.NotNull(saved);
                Assert.False(ApplicationConfiguration.ShowLinksColumn);
                Assert.Equal("False", ApplicationConfiguration.ReasonConfig.AppSettings.Settings["ShowLinksColumn"].Value);

                var calendar = new CalenderViewModel();
                closed = false;
                calendar.ClosePopupControlEvent += () => closed = true;
                calendar.LoadControl();
                // The calendar's OK only needs to close its popup.
                calendar.OKCommand.Execute(null);
                Assert.True(closed);
            }
        }
    }
}
