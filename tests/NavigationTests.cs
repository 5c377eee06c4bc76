/*
 * Drives MainViewModel through its menu and toolbar commands and reads back what it exposes and
 * sends: the current menu, toolbar and popup names, which top menus turn visible, and the
 * notification text of the last message recorded by ViewModelDataset. Every test that builds a
 * MainViewModel does so inside a ViewModelDataset using block, so Messages.Last() is the message
 * sent by the call just made. The last test uses reflection, with no dataset, to check that each
 * view and popup name has a view-model type named after it.
 */
namespace Reason.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Reason.Common;
    using Reason.Common.Enums;
    using Reason.ViewModel;
    using Xunit;

    /// <summary>
    /// The menu and toolbar of MainViewModel and the names they hand to MainView. MenuCommand
    /// itself names ResultViewModel, whose WPF fields cannot load under Mono, so the menus are
    /// run through DisplayMenuControl, where MenuCommand sends them.
    /// </summary>
    public class NavigationTests
    {
        [Fact]
        public void MenuTreeNestsMenuNamesAndListsTheRecentDatasets()
        {
            using (var data = new ViewModelDataset())
            {
                // The file is copied into the dataset folder before MainViewModel is built, so
                // that it can appear among the recent datasets.
                string underscored = Path.Combine(data.Data.Folder, "my_set.cdm");
                File.Copy(ApplicationConfiguration.BlankDatasetPath, underscored);
                var main = new MainViewModel();

                // MenuItems holds every top menu, None first; before any screen is opened only
                // five of them are visible.
                Assert.Equal("None File Data Parameters Values Items Modeling Queries QueryResult Mark Tools Help", string.Join(" ", main.MenuItems.Select(m => m.MenuName)));
                Assert.Equal("File Data Modeling Tools Help", string.Join(" ", main.MenuItems.Where(m => m.IsVisible).Select(m => m.MenuName)));
                Assert.Equal("Data_Parameters Data_Values Data_Items", string.Join(" ", main.MenuItems.Single(m => m.MenuName == MenuName.Data).SubMenuItems.Select(m => m.MenuName)));

                var file = main.MenuItems.Single(m => m.MenuName == MenuName.File).SubMenuItems;
                Assert.Equal(MenuName.File_Exit, file.Last().MenuName);
                // A separator is listed like any other entry but cannot be chosen.
                Assert.False(file.Single(m => m.MenuName == MenuName.File_Seprator1).IsEnabled);
                // One entry per dataset file, with its underscores doubled for the menu header.
                var recent = file.Where(m => m.MenuName == MenuName.File_ExistingDataset).Select(m => m.MenuHeadingFullPath).ToList();
                // Three files are listed: the copy made above and two more already in the folder.
                Assert.Equal(3, recent.Count);
                // In a WPF menu header a single underscore marks an access key, so a literal
                // underscore has to be written as two.
                Assert.Contains(underscored.Replace("_", "__"), recent);
            }
        }

        [Fact]
        public void EachMenuOpensTheScreenOrPopupItsTextNames()
        {
            using (var data = new ViewModelDataset())
            {
                var main = new MainViewModel();
                // Each tuple holds the menu chosen, the view named in the notification, and the
                // top menu that must then be visible; Queries_Stack reveals File and
                // QueryResult_EditItem reveals Data.
                var screens = new[]
                {
                    Tuple.Create(MenuName.Data_Parameters, ViewName.ParameterView, MenuName.Parameters),
                    Tuple.Create(MenuName.Data_Values, ViewName.ParameterValueView, MenuName.Values),
                    Tuple.Create(MenuName.Data_Items, ViewName.ItemView, MenuName.Items),
                    Tuple.Create(MenuName.Modeling_Query, ViewName.QueryView, MenuName.Queries),
                    Tuple.Create(MenuName.Queries_NewQuery, ViewName.QueryView, MenuName.Queries),
                    Tuple.Create(MenuName.Queries_RunQuery, ViewName.ResultView, MenuName.QueryResult),
                    Tuple.Create(MenuName.Queries_Stack, ViewName.StackView, MenuName.File),
                    Tuple.Create(MenuName.QueryResult_EditItem, ViewName.ItemView, MenuName.Data),
                };
                foreach (var screen in screens)
                {
                    main.DisplayMenuControl(screen.Item1);
                    // The notification is the text DisplayMenuControl, a colon, then the view
                    // name.
                    Assert.Equal("DisplayMenuControl:" + screen.Item2, data.Messages.Last().Notification);
                    Assert.Equal(screen.Item1, main.CurrentMenu);
                    Assert.True(main.MenuItems.Single(m => m.MenuName == screen.Item3).IsVisible, screen.Item1 + " shows " + screen.Item3);
                }

                // Tools and Help entries open popups instead of screens: they set PopupViewName
                // and send a PopupWindow notification, and only its prefix is checked.
                var popups = new[]
                {
                    Tuple.Create(MenuName.Tools_Options, PopupViewName.OptionView),
                    Tuple.Create(MenuName.Tools_Calendar, PopupViewName.CalenderView),
                    Tuple.Create(MenuName.Help_GettingStarted, PopupViewName.GetStartedView),
                    Tuple.Create(MenuName.Help_AboutReason, PopupViewName.AboutReasonView),
                };
                foreach (var popup in popups)
                {
                    main.DisplayMenuControl(popup.Item1);
                    Assert.Equal(popup.Item2, main.PopupViewName);
                    Assert.StartsWith(NotificationMessages.PopupWindow + ":", data.Messages.Last().Notification);
                }

                // A colour entry selects a toolbar instead. Its notification is just the toolbar
                // name, and the message targets MainViewModel itself.
                main.DisplayMenuControl(MenuName.QueryResult_SetBackgroundColor);
                Assert.Equal(ToolbarName.BackColor, main.CurrentToolbar);
                Assert.Equal(ToolbarName.BackColor.ToString(), data.Messages.Last().Notification);
                Assert.Same(main, data.Messages.Last().Target);

                // Exit only sends its notification; the text after the colon is not checked.
                main.DisplayMenuControl(MenuName.File_Exit);
                Assert.StartsWith(NotificationMessages.File_Exit + ":", data.Messages.Last().Notification);
            }
        }

        [Fact]
        public void ToolbarButtonsReachTheJobOfTheirTooltip()
        {
            using (var data = new ViewModelDataset())
            {
                var main = new MainViewModel();
                // Executes ToolbarCommand with the toolbar item itself as the command parameter.
                Action<ToolbarName> click = name => main.ToolbarCommand.Execute(main.ToolbarItems.Single(t => t.ToolbarName == name));

                click(ToolbarName.ConfigureValue);
                Assert.Equal("DisplayMenuControl:ParameterValueView", data.Messages.Last().Notification);
                // Opening the value screen from the toolbar also makes the Save button visible.
                Assert.True(main.ToolbarItems.Single(t => t.ToolbarName == ToolbarName.Save).IsVisible);

                click(ToolbarName.BuildQuery);
                Assert.Equal("DisplayMenuControl:QueryView", data.Messages.Last().Notification);
                // The toolbar route sets the same current menu that choosing Modeling_Query from
                // the menu would.
                Assert.Equal(MenuName.Modeling_Query, main.CurrentMenu);

                click(ToolbarName.Calendar);
                Assert.Equal(PopupViewName.CalenderView, main.PopupViewName);

                // TextColor behaves like the colour menu entries: it selects a toolbar and sends
                // its name.
                click(ToolbarName.TextColor);
                Assert.Equal(ToolbarName.TextColor, main.CurrentToolbar);
                Assert.Equal(ToolbarName.TextColor.ToString(), data.Messages.Last().Notification);
            }
        }

        [Fact]
        public void AnExpiredTrialOpensAboutInsteadOfADatasetScreen()
        {
            using (var data = new ViewModelDataset())
            {
                // Once the trial is flagged as expired, a dataset screen request opens the About
                // popup and the view does not switch to ItemView.
                var main = new MainViewModel { IsDemoPeriodExpired = true };
                main.DisplayMenuControl(MenuName.Data_Items);
                Assert.Equal(PopupViewName.AboutReasonView, main.PopupViewName);
                Assert.NotEqual(ViewName.ItemView, main.ViewName);
            }
        }

        [Fact]
        public void EveryViewAndPopupNameHasTheViewModelTheFactoriesBuild()
        {
            var assembly = typeof(MainViewModel).Assembly;
            // Each ViewName except None must match a type named Reason.ViewModel.<name>Model, and
            // the assertion message names any that is missing.
            foreach (ViewName view in Enum.GetValues(typeof(ViewName)))
            {
                if (view != ViewName.None)
                    Assert.True(assembly.GetType($"Reason.ViewModel.{view}Model") != null, view.ToString());
            }
            // A popup model may live in either namespace; the Popup namespace is tried first.
            foreach (PopupViewName popup in Enum.GetValues(typeof(PopupViewName)))
            {
                // ItemView and StackView are hosted as their screens; nothing opens NewQuery.
                if (popup != PopupViewName.None && popup != PopupViewName.NewQuery)
                    Assert.True((assembly.GetType($"Reason.ViewModel.Popup.{popup}Model") ?? assembly.GetType($"Reason.ViewModel.{popup}Model")) != null, popup.ToString());
            }
        }
    }
}
