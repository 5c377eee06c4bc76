/*
 * Drives the main window's menus, toolbar and screen switching. Menu and toolbar clicks go through
 * MenuCommand_Executed and ToolbarCommand_Executed into DisplayMenuControl, which resets menu and
 * button state and picks a ViewName or PopupViewName. It then broadcasts a NotificationMessage
 * that the views act on. The menu tree is built from MenuName entries whose underscore-separated
 * names give the nesting, and many checks compare enum values as ranges, so the declaration order
 * of MenuName and ToolbarName is part of the logic. Dataset files are opened, created, copied and
 * migrated here, with ApplicationConfiguration holding the shared last-dataset path and
 * SettingTask persisting it. LoadControl must run before any command, because it creates the menu
 * and toolbar collections and the toolbar-to-menu map that the handlers read.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Messaging;
using Reason.Common;
using Reason.Common.Attributes;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;

#endregion

namespace Reason.ViewModel
{
    /// <summary>
    /// Shell view model. ChildViewControl holds the screen now hosted, and the helpers that forward
    /// work to it act only when it is a ResultViewModel or QueryViewModel, doing nothing for any
    /// other screen. Entity carries the query handed to the query screen.
    /// </summary>
    public class MainViewModel : BaseModelClass
    {
        #region Property

        /// <summary>
        /// Pairs of toolbar button and menu, loaded by SetAssociatedMenu during LoadControl. A
        /// toolbar click found here is turned into the matching menu action.
        /// </summary>
        private IList<AssociateMenu> _associateMenus { get; set; }
        /// <summary>
        /// Help links, filled by LoadHelpData after the help task has checked its prepopulated
        /// data.
        /// </summary>
        public IList<HelpInfo> helpURLs { get; set; }
        /// <summary>
        /// Backing value for CurrentToolbar.
        /// </summary>
        private ToolbarName _toolbarName { get; set; }
        /// <summary>
        /// When true, DisplayMenuControl sends any menu from Data through QueryResult_EditItem to
        /// the About popup instead of opening a dataset screen.
        /// </summary>
        public Boolean IsDemoPeriodExpired { get; set; }

        /// <summary>
        /// Screen view model currently shown inside the shell; query and result actions are
        /// forwarded to it.
        /// </summary>
        public BaseChildViewModel ChildViewControl { get; set; }

        /// <summary>
        /// Root menu items built by LoadMenuData. This is null until LoadControl runs, and every
        /// menu setting helper walks this tree.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> MenuItems { get; set; }
        /// <summary>
        /// One button per ToolbarName entry with a key above zero, built by SetToolBarItems.
        /// </summary>
        public ObservableCollection<ToolbarItemViewModel> ToolbarItems { get; set; }

        /// <summary>
        /// Full path of the open dataset file, set to empty at main-window startup;
        /// CurrentDatasetName and the heading are derived from it.
        /// </summary>
        private string _currentDataset;
        private MenuName _currentMenu;

        /// <summary>
        /// Changing the menu also notifies ApplicationHeading, because the heading ends with the
        /// menu's display name. Setting the same value again raises nothing.
        /// </summary>
        public MenuName CurrentMenu
        {
            get
            {
                return _currentMenu;
            }
            set
            {
                if (_currentMenu != value)
                {
                    _currentMenu = value;
                    RaisePropertyChanged(() => CurrentMenu);
                    RaisePropertyChanged(() => ApplicationHeading);
                }
            }
        }
        /// <summary>
        /// Last toolbar button pressed, or the colour button that a colour menu stands for. The
        /// colour message text is read from this value.
        /// </summary>
        public ToolbarName CurrentToolbar
        {
            get
            {
                return _toolbarName;
            }
            set
            {
                if (_toolbarName != value)
                {
                    _toolbarName = value;
                    RaisePropertyChanged(() => CurrentToolbar);
                }
            }
        }

        /// <summary>
        /// A new path raises change notices for the path, the short name and the heading, since the
        /// last two are computed from it.
        /// </summary>
        public string CurrentDataset
        {
            get
            {
                return _currentDataset;
            }
            set
            {
                if (_currentDataset != value)
                {
                    _currentDataset = value;
                    RaisePropertyChanged(() => CurrentDataset);
                    RaisePropertyChanged(() => CurrentDatasetName);
                    RaisePropertyChanged(() => ApplicationHeading);
                }
            }
        }

        /// <summary>
        /// File name without folder or .cdm text. For example, C:\Data\dig.cdm gives dig. A path
        /// with no backslash, or one only at index 0, yields an empty string. Replace is
        /// case-sensitive and removes every .cdm occurrence in the name, not only the extension.
        /// </summary>
        public string CurrentDatasetName
        {
            get
            {
                string currentDatasetName = string.Empty;
                if (_currentDataset.LastIndexOf("\\") > 0)
                    currentDatasetName = _currentDataset.Substring(_currentDataset.LastIndexOf("\\") + 1).Replace(".cdm", "");
                return currentDatasetName;
            }
        }

        public string ApplicationHeading
        {
            get
            {
                // Reads MenuDisplayAttribute from the enum field named by CurrentMenu; the array
                // is empty when that field carries no such attribute.
                MenuDisplayAttribute[] attributes =
                CurrentMenu.GetType().GetField(CurrentMenu.ToString()).GetCustomAttributes(typeof(MenuDisplayAttribute), true) as MenuDisplayAttribute[];

                string applName = "Reason";
                // Trial mode adds a suffix to the application name in every heading.
                if (SecurityUtilities.IsTrialMode())
                {
                    applName += " (Trial)";
                }

                // With no menu or no attribute, the heading is the application name and dataset
                // name joined by " - ". Otherwise the attribute's Name follows, with every
                // underscore removed, so a Name such as _Queries shows as Queries.
                if (CurrentMenu == MenuName.None || attributes == null || attributes.Count() == 0)
                    return string.Format("{0} - {1}", applName, CurrentDatasetName);
                return string.Format("{0} - {1} - {2}", applName, CurrentDatasetName, attributes.FirstOrDefault().Name.Replace("_", ""));
            }
        }

        /// <summary>
        /// Bound to menu items; the handler expects the clicked MenuItemViewModel as its parameter.
        /// </summary>
        public DelegateCommand MenuCommand { get; set; }
        /// <summary>
        /// Bound to toolbar buttons; the handler expects the clicked ToolbarItemViewModel as its
        /// parameter.
        /// </summary>
        public DelegateCommand ToolbarCommand { get; set; }

        /// <summary>
        /// Screen chosen by the last DisplayMenuControl call. Its name is appended to the broadcast
        /// message that listeners use to swap views.
        /// </summary>
        public ViewName ViewName { get; set; }
        /// <summary>
        /// Popup chosen by the Tools and Help menus; menus in the dataset range reset it to None.
        /// </summary>
        public PopupViewName PopupViewName { get; set; }

        /// <summary>
        /// True for a secondary window. LoadControl then skips the startup file work and only
        /// mirrors the last dataset path.
        /// </summary>
        public bool IsSeprateWindow { get; set; }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Main-window constructor: no menu and not a separate window, so LoadControl runs the full
        /// startup.
        /// </summary>
        public MainViewModel()
            : this(MenuName.None, false) { }

        /// <summary>
        /// Commands are created first so bindings find them, and IsSeprateWindow is set before
        /// LoadControl because LoadControl branches on it. An exception thrown in these steps is
        /// logged and reported in a message box, and the object is left only partly set up.
        /// </summary>
        public MainViewModel(MenuName menuName, bool isSeprateWindow)
        {
            try
            {
                CommandSetting();
                IsSeprateWindow = isSeprateWindow;
                CurrentMenu = menuName;

                LoadControl();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        #endregion Constructor

        #region Command

        /// <summary>
        /// Routes a menu click. It first closes a query popup for the menu range, then sends query
        /// actions to the hosted query or result view, and mark and result-item actions to the
        /// result view. Everything else goes to DisplayMenuControl. A null argument, or a parameter
        /// that is not a MenuItemViewModel, is ignored.
        /// </summary>
        private void MenuCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (e == null)
                return;
            MenuItemViewModel menuItem = e.Parameter as MenuItemViewModel;
            if (menuItem != null)
            {
                MenuName name = menuItem.MenuName;

                // Relies on MenuName declaration order. Every menu declared before
                // QueryResult_EditItem first closes an open query popup.
                if (name >= MenuName.None && name < MenuName.QueryResult_EditItem)
                {
                    CloseQueryPopup();
                }

                // The three query actions work on the hosted screen rather than switching screens.
                // The one exception is New Query when neither a query nor a result view is hosted,
                // which opens the query screen.
                switch (name)
                {
                    case MenuName.Queries_NewQuery:
                    case MenuName.Queries_DeleteQuery:
                    case MenuName.Queries_SaveQuery:
                        if (ChildViewControl is QueryViewModel)
                        {
                            QueryViewModel queryViewModel = ChildViewControl as QueryViewModel;
                            if (name == MenuName.Queries_NewQuery)
                            {
                                queryViewModel.NewQuery();
                            }
                            else if (name == MenuName.Queries_DeleteQuery)
                            {
                                queryViewModel.DeleteQuery();
                            }
                            else if (name == MenuName.Queries_SaveQuery)
                            {
                                queryViewModel.SaveData();
                            }
                        }
                        else if (ChildViewControl is ResultViewModel)
                        {
                            // On the result screen, New Query is passed to the child view as an
                            // OpenMenuControl action, so the result view decides how to open the
                            // query screen.
                            if (name == MenuName.Queries_NewQuery)
                            {
                                ChildViewControl.ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenMenuControl, MenuItem = MenuName.Queries_NewQuery });
                            }
                            if (ChildViewControl is QueryViewModel)
                            {
                                (ChildViewControl as QueryViewModel).NewQuery();
                            }
                        }
                        else if (name == MenuName.Queries_NewQuery)
                        {
                            DisplayMenuControl(name);
                        }
                        break;

                    default:
                        // Range checks on MenuName depend on enum order. Mark_MarkAll marks items,
                        // and any other value in this range unmarks them.
                        if (name >= MenuName.Mark_MarkAll && name <= MenuName.Mark_UnmarkAll)
                        {
                            MarkUnMarkItems(name == MenuName.Mark_MarkAll);
                        }
                        else if (name >= MenuName.QueryResult_EditItem && name <= MenuName.QueryResult_DeleteCheckedItems)
                        {
                            if (name == MenuName.QueryResult_EditItem)
                            {
                                EditViewItem();
                            }
                            else if (name == MenuName.QueryResult_DeleteCheckedItems)
                            {
                                RemoveViewItem();
                            }
                        }
                        else
                        {
                            switch (name)
                            {
                                case MenuName.File_ExistingDataset:
                                    // The header stored the path with underscores doubled. For
                                    // example, a header of C:\Data\my__site.cdm opens
                                    // C:\Data\my_site.cdm. After opening, the menus return to the
                                    // no-screen state.
                                    OpenFile(menuItem.MenuHeadingFullPath.Replace("__", "_"));
                                    DisplayMenuControl(MenuName.None);
                                    break;

                                case MenuName.Queries_EditQuery:
                                case MenuName.Queries_Close:
                                    if (ChildViewControl is ResultViewModel)
                                    {
                                        DisplayMenuControl(name);
                                    }
                                    else
                                    {
                                        DisplayMenuControl(name);
                                    }
                                    break;

                                default:
                                    DisplayMenuControl(name);
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles a toolbar click. The button is stored in CurrentToolbar, and a button tied to a
        /// menu runs that menu through DisplayMenuControl. The rest act directly on the result view
        /// or broadcast a colour request. None is ignored after the popup check.
        /// </summary>
        private void ToolbarCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (e == null)
                return;
            CurrentToolbar = (e.Parameter as ToolbarItemViewModel).ToolbarName;
            // Depends on ToolbarName order. Toolbar buttons from New through BuildQuery close the
            // query popup first.
            if (CurrentToolbar >= ToolbarName.New && CurrentToolbar <= ToolbarName.BuildQuery)
            {
                CloseQueryPopup();
            }

            if (CurrentToolbar != ToolbarName.None)
            {
                // The first mapping for this button wins. A button with no mapping falls through
                // to the switch below.
                AssociateMenu associateMenu = _associateMenus.FirstOrDefault(q => q.ToolbarName == CurrentToolbar);
                if (associateMenu != null)
                {
                    if (CurrentToolbar == ToolbarName.BuildQuery)
                    {
                        // BuildQuery is ignored while the query edit view is already showing.
                        if (CurrentMenu == MenuName.Modeling_Query)
                        {
                            return;
                        }
                        else if (CurrentMenu == MenuName.Queries_RunQuery)
                        {
                            // From the result screen, BuildQuery carries the selected query into
                            // Entity so the query screen opens on it. With no selection, Entity
                            // keeps its earlier value.
                            if (SelectedResultQuery() != null)
                            {
                                Entity = SelectedResultQuery();
                            }
                        }
                    }
                    // The mapped menu then behaves exactly as if it had been clicked, apart from
                    // the popup check made above.
                    DisplayMenuControl(associateMenu.MenuName);
                }
                else
                {
                    // Buttons without a menu mapping; any value not listed here does nothing.
                    switch (CurrentToolbar)
                    {
                        case ToolbarName.TextColor:
                        case ToolbarName.BackColor:
                            // Colour requests are broadcast with the toolbar name as the message
                            // text, and listeners match on that text.
                            Messenger.Default.Send(new NotificationMessage(null, this, CurrentToolbar.ToString()));
                            break;

                        case ToolbarName.RemoveItem:
                            RemoveViewItem();
                            break;

                        case ToolbarName.MarkAll:
                        case ToolbarName.UnmarkAll:
                            MarkUnMarkItems(CurrentToolbar == ToolbarName.MarkAll);
                            break;

                        case ToolbarName.CycleToolbar:
                            ShowCycleToolbar();
                            break;
                    }
                }
            }
        }

        #endregion Command

        #region Function

        /// <summary>
        /// Closes the popup window (if any) for the Query Editor.
        /// </summary>
        private void CloseQueryPopup()
        {
            // Only the result screen and the item edit screen can own a query popup; on any other
            // menu this does nothing.
            if (this.CurrentMenu == MenuName.Queries_RunQuery || this.CurrentMenu == MenuName.QueryResult_EditItem)
            {
                this.ChildViewControl.ExecuteChildViewModelEvent(new ChildViewModelAction { ActionType = ActionType.ClosePopupWindow });
            }
        }

        /// <summary>
        /// The query selected on the result screen, or null on any other screen.
        /// </summary>
        private QueryInfo SelectedResultQuery()
        {
            // Used for Edit Query and BuildQuery, so the query screen can open on the row chosen
            // in the results.
            ResultViewModel resultView = ChildViewControl as ResultViewModel;
            return resultView != null ? resultView.SelectedQuery : null;
        }

        /// <summary>
        /// Edit, remove, toolbar toggle and mark all act only on a hosted ResultViewModel and are
        /// silent for any other screen.
        /// </summary>
        private void EditViewItem()
        {
            ResultViewModel resultView = ChildViewControl as ResultViewModel;
            if (resultView != null)
                resultView.EditItem();
        }

        private void RemoveViewItem()
        {
            ResultViewModel resultView = ChildViewControl as ResultViewModel;
            if (resultView != null)
                resultView.RemoveItem();
        }

        /// <summary>
        /// Flips the result view's own toolbar on each press, so two presses restore the earlier
        /// state.
        /// </summary>
        private void ShowCycleToolbar()
        {
            ResultViewModel resultView = ChildViewControl as ResultViewModel;
            if (resultView != null)
                resultView.IsShowToolbar = !resultView.IsShowToolbar;
        }

        /// <summary>
        /// Points the heading at the configured last dataset and asks the schema task to check the
        /// open dataset. With no configured path nothing changes, CurrentDataset included.
        /// </summary>
        private void LoadLastDataset()
        {
            if (!string.IsNullOrEmpty(ApplicationConfiguration.LastDatasetPath))
            {
                CurrentDataset = ApplicationConfiguration.LastDatasetPath;
                DatasetSchemaTask datasetSchemaTask = new DatasetSchemaTask();
                datasetSchemaTask.CheckOpenDataset();
            }
        }

        /// <summary>
        /// Wires both commands to their handlers. This runs once, in the constructor, so each click
        /// raises its handler once.
        /// </summary>
        private void CommandSetting()
        {
            MenuCommand = new DelegateCommand();
            MenuCommand.Executed += MenuCommand_Executed;
            ToolbarCommand = new DelegateCommand();
            ToolbarCommand.Executed += ToolbarCommand_Executed;
        }

        /// <summary>
        /// Builds one level of the menu tree from enum names, where an underscore marks a child.
        /// For parent "", names with no underscore after index 0 are top level, such as File. For
        /// parent File_, File_New stays, because removing File_ leaves New with no underscore,
        /// while File_X_Y is left for the call with File_X_. Contains matches the parent text
        /// anywhere in a name, not only at its start.
        /// </summary>
        private List<MenuItemViewModel> GetMenuItems(Dictionary<int, string> menus, string parentMenuName)
        {
            IEnumerable<KeyValuePair<int, string>> submenus = menus.Where(q => q.Value.Contains(parentMenuName));
            if (string.IsNullOrWhiteSpace(parentMenuName))
                submenus = submenus.Where(q => q.Value.LastIndexOf("_") <= 0);
            else
                submenus = submenus.Where(q => q.Value.Replace(parentMenuName, "").LastIndexOf("_") <= 0);
            List<MenuItemViewModel> subMenus = new List<MenuItemViewModel>();
            foreach (var menu in submenus)
            {
                // The File_ExistingDataset enum entry does not become a single item. It is replaced by
                // one entry per known dataset file.
                if (menu.Key == (int)MenuName.File_ExistingDataset)
                {
                    AddExistingDatasetList(subMenus);
                }
                else
                {
                    // Its children come from recursing with this item's name plus "_".
                    subMenus.Add(new MenuItemViewModel((MenuName)menu.Key, GetMenuItems(menus, menu.Value + "_")));
                }
            }
            return subMenus;
        }

        /// <summary>
        /// Fills the File menu with recent datasets. The stored list comes first, then each .cdm
        /// file in the data folder whose full path is not already listed, compared as exact
        /// strings. Folder files get Id 0.
        /// </summary>
        private void AddExistingDatasetList(List<MenuItemViewModel> fileSubMenu)
        {
            ExistingDatasetTask task = new ExistingDatasetTask();
            var existingDatasets = task.SelectAll();

            DirectoryInfo dInfo = new DirectoryInfo(ApplicationConfiguration.ApplicationDataFolder);
            List<ExistingDatasetInfo> files = dInfo.GetFiles("*.cdm")
                .Select(q => new ExistingDatasetInfo { Id = 0, FilePath = q.FullName }).ToList();

            existingDatasets.AddRange(files.Where(q => !existingDatasets.Any(w => w.FilePath == q.FilePath)));

            foreach (var existingDataset in existingDatasets)
            {
                // WPF menu headers treat a single underscore as an access-key marker. Doubling it
                // makes the underscore show as a literal character, and the menu command undoes
                // the doubling.
                fileSubMenu.Add(new MenuItemViewModel(MenuName.File_ExistingDataset, existingDataset.FilePath.Replace("_", "__")));
            }
        }

        private void SetToolBarItems()
        {
            // Replaces the whole collection, so earlier button state is lost. Entries with key 0
            // or below get no button.
            ToolbarItems = new ObservableCollection<ToolbarItemViewModel>();
            foreach (var item in Common.Extention.GetEnumData(typeof(ToolbarName)).Where(q => q.Key > 0))
            {
                this.ToolbarItems.Add(new ToolbarItemViewModel((ToolbarName)item.Key));
            }
        }

        /// <summary>
        /// Loads the toolbar-to-menu pairs that ToolbarCommand_Executed searches on each click.
        /// </summary>
        private void SetAssociatedMenu()
        {
            AssociateMenuTask associateMenuTask = new AssociateMenuTask();
            _associateMenus = associateMenuTask.GetAssociateMenu();
        }

        /// <summary>
        /// Central screen switch: it adjusts menus and toolbar, sets ViewName or PopupViewName,
        /// then broadcasts the notification. File menus recurse with None, and so do the close
        /// menus when the child view agrees to close, so such a call sends two messages, the inner
        /// one first. Errors anywhere, including in file dialogs and copies, are caught here,
        /// logged and reported.
        /// </summary>
        public void DisplayMenuControl(MenuName menuName)
        {
            try
            {
                // Default message kind; File_Exit and the popup menus replace it.
                NotificationMessages notification = NotificationMessages.DisplayMenuControl;

                // With the trial expired, or the installation not valid, no dataset screen opens;
                // About tells the trial hours instead.
                if (IsDemoPeriodExpired && menuName >= MenuName.Data && menuName <= MenuName.QueryResult_EditItem)
                {
                    menuName = MenuName.Help_AboutReason;
                }

                // Depends on MenuName order. Any menu from Data through QueryResult_EditItem resets
                // the current view and popup, and hides the data menus and toolbars before the
                // specific setting below applies.
                if (menuName >= MenuName.Data
                    && menuName <= MenuName.QueryResult_EditItem)
                {
                    // CurrentMenu is updated only inside this range, so menus outside it leave the
                    // heading's menu part unchanged.
                    CurrentMenu = menuName;
                    ViewName = ViewName.None;
                    PopupViewName = PopupViewName.None;
                    BasicSetting();
                }

                switch (menuName)
                {
                    case MenuName.None:
                        NoneSetting();
                        break;

                    case MenuName.File:
                    case MenuName.File_New:
                    case MenuName.File_Open:
                    case MenuName.File_Copy:
                        FileSetting(menuName);
                        break;

                    // Clearing the list changes the File menu only; the screen and the other menus
                    // are left as they are.
                    case MenuName.File_ClearMRU:
                        ClearMRU();
                        break;

                    // Loads the sample dataset, then restores the no-screen menus whatever the
                    // outcome, since OpenFile reports its own errors.
                    case MenuName.File_SampleOpen:
                        OpenSampleFile();
                        NoneSetting();
                        break;

                    // Only the message kind changes here; closing the application is left to
                    // whatever handles the File_Exit message.
                    case MenuName.File_Exit:
                        notification = NotificationMessages.File_Exit;
                        break;

                    case MenuName.Data:
                    case MenuName.Data_Parameters:
                    case MenuName.Data_Values:
                    case MenuName.Data_Items:
                        DataMenuSetting(menuName);
                        break;

                    case MenuName.Parameters_Save:
                    case MenuName.Values_Save:
                    case MenuName.Items_Save:
                        // Saving happens only if the child view agrees to close. A false result
                        // leaves everything as it is; otherwise the main screen is shown.
                        if (ChildViewControl.CloseControl())
                            ChildViewControl.ExecuteChildViewModelEvent(new ChildViewModelAction { ActionType = ActionType.OpenMenuControl, Entity = Entity, MenuItem = MenuName.None });
                        break;

                    // Opens the query editor on the query held in Entity, if any.
                    case MenuName.Modeling_Query:
                        // A new query left by Queries_NewQuery is not opened again as new.
                        if (Entity is QueryInfo && (Entity as QueryInfo).QUERY_ID == 0)
                            Entity = null;
                        QuerySetting();
                        break;

                    // Edit Query from the result screen opens the selected query. New Query, or
                    // Edit Query with nothing selected, starts an empty QueryInfo.
                    case MenuName.Queries_NewQuery:
                    case MenuName.Queries_EditQuery:
                        if (menuName == MenuName.Queries_EditQuery
                            && SelectedResultQuery() != null)
                        {
                            /* For: Result View:Goto "New" query:The View Query screen will default to the selected query record */
                            Entity = SelectedResultQuery();
                        }
                        else
                        {
                            Entity = new QueryInfo(); /* To create new query */
                        }
                        QuerySetting();
                        break;

                    // Running a query shows the result screen with its menus and full toolbar.
                    case MenuName.Queries_RunQuery:
                        ViewSetting();
                        break;

                    // The stack view changes only ViewName; the menus keep the reset from
                    // BasicSetting.
                    case MenuName.Queries_Stack:
                        ViewName = ViewName.StackView;
                        break;

                    // Item editing reached from the result screen.
                    case MenuName.QueryResult_EditItem:
                        ItemsSetting();
                        break;

                    case MenuName.QueryResult_SetTextColor:
                    case MenuName.QueryResult_SetBackgroundColor:
                        // The colour menus open the colour picker as their toolbar buttons do.
                        CurrentToolbar = menuName == MenuName.QueryResult_SetTextColor ? ToolbarName.TextColor : ToolbarName.BackColor;
                        Messenger.Default.Send(new NotificationMessage(null, this, CurrentToolbar.ToString()));
                        // Returns before the final message, so the colour menus send no
                        // screen-change notification.
                        return;

                    // Closing depends on the child view's consent. A refusal leaves the screen and
                    // menus as they are; consent resets them to the no-screen state.
                    case MenuName.Parameters_Close:
                    case MenuName.Values_Close:
                    case MenuName.Items_Close:
                    case MenuName.Queries_Close:
                        if (ChildViewControl.CloseControl())
                        {
                            CurrentMenu = MenuName.None;
                            DisplayMenuControl(MenuName.None);
                        }
                        break;

                    // Popup menus set PopupViewName and send a PopupWindow message, and ViewName
                    // keeps whatever value it already had.
                    case MenuName.Tools_Options:
                        PopupViewName = PopupViewName.OptionView;
                        notification = NotificationMessages.PopupWindow;
                        break;

                    case MenuName.Tools_Calendar:
                        PopupViewName = PopupViewName.CalenderView;
                        notification = NotificationMessages.PopupWindow;
                        break;

                    case MenuName.Help_GettingStarted:
                        PopupViewName = PopupViewName.GetStartedView;
                        notification = NotificationMessages.PopupWindow;
                        break;

                    case MenuName.Help_AboutReason:
                        PopupViewName = PopupViewName.AboutReasonView;
                        notification = NotificationMessages.PopupWindow;
                        break;
                }
                // Listeners receive "<notification>:<ViewName>", for example
                // "DisplayMenuControl:QueryView". ViewName is whatever the setting methods above
                // left in place.
                Messenger.Default.Send(new NotificationMessage(notification.ToString() + ":" + ViewName.ToString()));
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while navigating to a new window.");
            }
        }

        private void OpenSampleFile()
        {
            OpenFile(ApplicationConfiguration.SampleDatasetPath);
        }

        /// <summary>
        /// Prunes the recent-dataset entries in the File menu, then calls DeleteData on the
        /// recent-dataset task. The File menu must exist in MenuItems, because First throws
        /// otherwise.
        /// </summary>
        private void ClearMRU()
        {
            DirectoryInfo dInfo = new DirectoryInfo(ApplicationConfiguration.ApplicationDataFolder);
            List<ExistingDatasetInfo> files = dInfo.GetFiles("*.cdm")
                .Select(q => new ExistingDatasetInfo { Id = 0, FilePath = q.FullName }).ToList();

            // Clearing the MRU keeps only dataset entries whose path matches a .cdm file still
            // present in the application data folder. All other File_ExistingDataset entries are
            // removed from the File menu.
            MenuItems.First(q => q.MenuName.Equals(MenuName.File)).SubMenuItems.Remove(
                item => item.MenuName == MenuName.File_ExistingDataset && !files.Any(q => q.FilePath == item.MenuHeadingFullPath.Replace("__", "_")));
            ExistingDatasetTask task = new ExistingDatasetTask();
            task.DeleteData("");
        }

        #region Setting

        /// <summary>
        /// Called before each per-screen setting, so every screen starts from the same hidden state
        /// and switches on only what it needs.
        /// </summary>
        private void BasicSetting()
        {
            // Depends on MenuName order. All top-level menus before QueryResult_EditItem except
            // File are hidden and enabled, ready to be switched on per screen.
            var dataItems = this.MenuItems.Where(q => q.MenuName != MenuName.File && (int)q.MenuName < (int)MenuName.QueryResult_EditItem);
            dataItems.Update(q => q.IsVisible = false);
            dataItems.Update(q => q.IsEnabled = true);

            // Depends on ToolbarName order. Only toolbar buttons strictly between Open and
            // Print are reset.
            var toolbars = this.ToolbarItems.Where(q => q.ToolbarName > ToolbarName.Open && q.ToolbarName < ToolbarName.Print);
            toolbars.Update(q => q.IsVisible = false);
            toolbars.Update(q => q.IsEnabled = true);

            // Splitters are recomputed after the visibility changes, since each one follows the
            // buttons it separates.
            ToolBarSplitterSetting();
        }

        /// <summary>
        /// No-screen state: the File, Data and Modeling menus are shown, and screen-specific menus
        /// and result buttons are hidden. Order matters here. DataToolbarItemSetting enables the
        /// five data buttons, and the lines at the end then keep them visible but enabled only when
        /// a last dataset path is set. A blank path, for example, leaves Save shown but greyed.
        /// </summary>
        private void NoneSetting()
        {
            MenuItemSetting(MenuName.File, true, true);
            MenuItemSetting(MenuName.Data, true, true);
            MenuItemSetting(MenuName.Modeling, true, true);
            MenuItemSetting(MenuName.Parameters, false, false);
            MenuItemSetting(MenuName.Values, false, false);
            MenuItemSetting(MenuName.Items, false, false);
            ToolBarItemSetting(ToolbarName.TextColor, false, false);
            ToolBarItemSetting(ToolbarName.BackColor, false, false);
            ToolBarItemSetting(ToolbarName.RemoveItem, false, false);
            ToolBarItemSetting(ToolbarName.MarkAll, false, false);
            ToolBarItemSetting(ToolbarName.UnmarkAll, false, false);
            ToolBarItemSetting(ToolbarName.CycleToolbar, false, false);
            MenuItemSetting(MenuName.Queries, false, false);
            MenuItemSetting(MenuName.QueryResult, false, false);
            MenuItemSetting(MenuName.Mark, false, false);
            DataToolbarItemSetting();
            // The five data buttons stay visible through the later calls, so the splitters
            // computed here remain correct.
            ToolBarSplitterSetting();

            // Data and Modeling entries and the data buttons depend on there being a dataset to
            // act on.
            bool isEnabled = !string.IsNullOrWhiteSpace(ApplicationConfiguration.LastDatasetPath);

            LastDatasetPathSetting(MenuName.Data, isEnabled);
            LastDatasetPathSetting(MenuName.Modeling, isEnabled);

            ToolBarItemSetting(ToolbarName.Save, true, isEnabled);
            ToolBarItemSetting(ToolbarName.ConfigureParameter, true, isEnabled);
            ToolBarItemSetting(ToolbarName.ConfigureValue, true, isEnabled);
            ToolBarItemSetting(ToolbarName.ConfigureItem, true, isEnabled);
            ToolBarItemSetting(ToolbarName.BuildQuery, true, isEnabled);
        }

        /// <summary>
        /// Enables or disables only the children of a top-level menu, never the menu itself. An
        /// absent menu, or one without children, is left alone.
        /// </summary>
        private void LastDatasetPathSetting(MenuName menuName, bool isEnabled)
        {
            if (MenuItems.Any(q => q.MenuName == menuName) && MenuItems.FirstOrDefault(q => q.MenuName == menuName).SubMenuItems != null
                && MenuItems.FirstOrDefault(q => q.MenuName == menuName).SubMenuItems.Count > 0)
                MenuItems.FirstOrDefault(q => q.MenuName == menuName).SubMenuItems.Update(q => q.IsEnabled = isEnabled);
        }

        /// <summary>
        /// Runs the file action, then always resets to the no-screen state, even when a dialog was
        /// cancelled. ViewName is set to None first, so both the inner and outer messages carry
        /// None.
        /// </summary>
        private void FileSetting(MenuName menuName)
        {
            ViewName = ViewName.None;

            switch (menuName)
            {
                case MenuName.File_New:
                    MenuFileNew();
                    break;

                case MenuName.File_Open:
                    MenuFileOpen();
                    break;

                case MenuName.File_Copy:
                    MenuFileCopy();
                    break;

                case MenuName.File_ClearMRU:
                    ClearMRU();
                    break;

                case MenuName.File:
                    break;
            }
            DisplayMenuControl(MenuName.None);
        }

        /// <summary>
        /// Each splitter is shown only if at least one button in its group is visible.
        /// </summary>
        private void ToolBarSplitterSetting()
        {
            HideShowToolbarSplitter(ToolbarName.GridSplitterFile, new List<ToolbarName> { ToolbarName.New, ToolbarName.Open, ToolbarName.Save });
            HideShowToolbarSplitter(ToolbarName.GridSplitterData, new List<ToolbarName> { ToolbarName.ConfigureParameter, ToolbarName.ConfigureValue, ToolbarName.ConfigureItem });
            HideShowToolbarSplitter(ToolbarName.GridSplitterQuery, new List<ToolbarName> { ToolbarName.BuildQuery });
            HideShowToolbarSplitter(ToolbarName.GridSplitterResult, new List<ToolbarName> { ToolbarName.RemoveItem, ToolbarName.Print, ToolbarName.Preview, ToolbarName.EmailPDF, ToolbarName.MarkAll, ToolbarName.UnmarkAll, ToolbarName.CycleToolbar });
        }

        /// <summary>
        /// Enabled state is ignored. With only Save visible in its group, for example,
        /// GridSplitterFile is shown. A splitter that is not in ToolbarItems is skipped.
        /// </summary>
        private void HideShowToolbarSplitter(ToolbarName toolbarName, List<ToolbarName> _dependentToolbars)
        {
            var item = ToolbarItems.FirstOrDefault(q => q.ToolbarName == toolbarName);
            if (item != null)
                item.IsSplitterVisible = ToolbarItems.Any(q => q.IsVisible && _dependentToolbars.Any(x => x == q.ToolbarName));
        }

        /// <summary>
        /// Shows and enables the file and data buttons: Save, the three configure buttons and
        /// BuildQuery.
        /// </summary>
        private void DataToolbarItemSetting()
        {
            ToolBarItemSetting(ToolbarName.Save, true, true);
            ToolBarItemSetting(ToolbarName.ConfigureParameter, true, true);
            ToolBarItemSetting(ToolbarName.ConfigureValue, true, true);
            ToolBarItemSetting(ToolbarName.ConfigureItem, true, true);
            ToolBarItemSetting(ToolbarName.BuildQuery, true, true);
            ToolBarSplitterSetting();
        }

        /// <summary>
        /// While a data screen is open, the Data menu is hidden but stays enabled, and the matching
        /// Parameters, Values or Items menu is shown. Only the parameter screen offers the text and
        /// back colour buttons. Plain Data sets no ViewName, so it stays None from the reset.
        /// </summary>
        private void DataMenuSetting(MenuName menuName)
        {
            MenuItemSetting(MenuName.Data, false, true);

            switch (menuName)
            {
                case MenuName.Data_Parameters:
                    MenuItemSetting(MenuName.Parameters, true, true);
                    ToolBarItemSetting(ToolbarName.TextColor, true, true);
                    ToolBarItemSetting(ToolbarName.BackColor, true, true);
                    ViewName = ViewName.ParameterView;
                    break;

                case MenuName.Data_Values:
                    MenuItemSetting(MenuName.Values, true, true);
                    ViewName = ViewName.ParameterValueView;
                    break;

                case MenuName.Data_Items:
                    MenuItemSetting(MenuName.Items, true, true);
                    ViewName = ViewName.ItemView;
                    break;
            }
            DataToolbarItemSetting();
            ToolBarSplitterSetting();
        }

        /// <summary>
        /// Query editor: the Queries menu is shown with Edit Query hidden, since a query is already
        /// being edited.
        /// </summary>
        private void QuerySetting()
        {
            ViewName = ViewName.QueryView;
            MenuItemSetting(MenuName.Queries, true, true);
            MenuItemSetting(MenuName.Queries_EditQuery, false, true);
            // Depends on ToolbarName order. Buttons up to BuildQuery and from Print on are
            // shown and enabled, and the range in between keeps its state.
            this.ToolbarItems.Where(q => q.ToolbarName <= ToolbarName.BuildQuery || q.ToolbarName >= ToolbarName.Print).Update(q => q.IsEnabled = true);
            this.ToolbarItems.Where(q => q.ToolbarName <= ToolbarName.BuildQuery || q.ToolbarName >= ToolbarName.Print).Update(q => q.IsVisible = true);
            ToolBarSplitterSetting();
        }

        /// <summary>
        /// ViewName stays ItemView because NoneSetting does not touch it, while the menus and
        /// buttons return to the no-screen state.
        /// </summary>
        private void ItemsSetting()
        {
            ViewName = ViewName.ItemView;
            NoneSetting();
        }

        /// <summary>
        /// Result screen: every toolbar button is shown and enabled. The result item menus are
        /// shown but disabled, and Delete, Save and Run Query are hidden while Edit Query is
        /// offered. ChangeMenuAndToolbarItem can adjust these states later.
        /// </summary>
        private void ViewSetting()
        {
            ViewName = ViewName.ResultView;
            MenuItemSetting(MenuName.Queries, true, true);
            MenuItemSetting(MenuName.QueryResult, true, true);
            MenuItemSetting(MenuName.Mark, true, true);
            MenuItemSetting(MenuName.Queries_EditQuery, true, true);
            MenuItemSetting(MenuName.Queries_DeleteQuery, false, true);
            MenuItemSetting(MenuName.Queries_SaveQuery, false, true);
            MenuItemSetting(MenuName.Queries_RunQuery, false, true);
            MenuItemSetting(MenuName.QueryResult_EditItem, true, false);
            MenuItemSetting(MenuName.QueryResult_DeleteCheckedItems, true, false);
            MenuItemSetting(MenuName.QueryResult_SetTextColor, true, false);
            MenuItemSetting(MenuName.QueryResult_SetBackgroundColor, true, false);
            this.ToolbarItems.Update(q => q.IsEnabled = true);
            this.ToolbarItems.Update(q => q.IsVisible = true);
            ToolBarSplitterSetting();
        }

        /// <summary>
        /// Unknown names are ignored. Splitters are not recomputed here, so callers do that
        /// afterwards.
        /// </summary>
        private void ToolBarItemSetting(ToolbarName toolbarName, bool isVisible, bool isEnable)
        {
            ToolbarItemViewModel item = this.ToolbarItems.FirstOrDefault(q => q.ToolbarName == toolbarName);
            if (item != null)
            {
                item.IsVisible = isVisible;
                item.IsEnabled = isEnable;
            }
        }

        /// <summary>
        /// Searches the whole menu tree from the root items.
        /// </summary>
        private void MenuItemSetting(MenuName menuName, bool isVisible, bool isEnable)
        {
            MenuItemSetting(this.MenuItems, menuName, isVisible, isEnable);
        }

        /// <summary>
        /// Depth-first search. A match at the current level is set and ends the search at that
        /// level; otherwise every child list is searched, so a name matched in several branches is
        /// set in each.
        /// </summary>
        private void MenuItemSetting(ObservableCollection<MenuItemViewModel> menuItems, MenuName menuName, bool isVisible, bool isEnable)
        {
            var menu = menuItems.FirstOrDefault(q => q.MenuName == menuName);
            if (menu != null)
            {
                menu.IsVisible = isVisible;
                menu.IsEnabled = isEnable;
            }
            else
            {
                foreach (var item in menuItems)
                {
                    if (item.SubMenuItems != null && item.SubMenuItems.Count > 0)
                    {
                        MenuItemSetting(item.SubMenuItems, menuName, isVisible, isEnable);
                    }
                }
            }
        }

        #endregion Setting

        #region File Menu

        /// <summary>
        /// Creates a dataset by copying the blank template to the chosen path, overwriting any file
        /// already there, then opens it. A cancelled dialog does nothing. A failing copy throws to
        /// the catch in DisplayMenuControl.
        /// </summary>
        private void MenuFileNew()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "Norbenor Reason files (*.cdm)|*.cdm";
            saveFile.InitialDirectory = ApplicationConfiguration.ApplicationDataFolder;
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                File.Copy(ApplicationConfiguration.BlankDatasetPath, saveFile.FileName, true);
                OpenFile(saveFile.FileName);
            }
        }

        /// <summary>
        /// A cancelled dialog leaves the open dataset unchanged; a chosen file goes through
        /// OpenFile.
        /// </summary>
        private void MenuFileOpen()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Norbenor Reason files (*.cdm)|*.cdm";
            openFileDialog.InitialDirectory = ApplicationConfiguration.ApplicationDataFolder;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                OpenFile(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Copies the open dataset to a new file and opens the copy. If the copy fails,
        /// LastDatasetPath is put back, while OpenFile deals with its own failures. No initial
        /// folder is set for this dialog.
        /// </summary>
        private void MenuFileCopy()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "Norbenor Reason files (*.cdm)|*.cdm";
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                var prevDataset = ApplicationConfiguration.LastDatasetPath;
                try
                {
                    File.Copy(ApplicationConfiguration.LastDatasetPath, saveFile.FileName, true);
                    OpenFile(saveFile.FileName);
                }
                catch (Exception ex)
                {
                    ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                    MessageBox.Show("File can not be copied");
                    ApplicationConfiguration.LastDatasetPath = prevDataset;
                }
            }
        }

        #endregion File Menu

        #region Other Function

        /// <summary>
        /// Switches the open dataset in this order: record the old path as recent, set and persist
        /// the new path, load it, reset the menu. The previous value is captured first so the catch
        /// can restore it.
        /// </summary>
        private void OpenFile(string filePath)
        {
            var prevDataset = ApplicationConfiguration.LastDatasetPath;
            try
            {
                // An empty path (the sample was missing at start) names no dataset to load.
                if (string.IsNullOrEmpty(filePath))
                    throw new FileNotFoundException("No dataset path.");
                // The dataset open until now becomes a recent one; with none open, none is added.
                if (!string.IsNullOrEmpty(ApplicationConfiguration.LastDatasetPath))
                    (new ExistingDatasetTask()).Save(ApplicationConfiguration.LastDatasetPath);
                ApplicationConfiguration.LastDatasetPath = filePath;

                (new SettingTask()).SaveApplicationConfiguration();

                LoadLastDataset();
                CurrentMenu = MenuName.None;

                MessageBox.Show("The file was successfully loaded.", Path.GetFileName(filePath));
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);

                MessageBox.Show("The selected file could not be loaded.", Path.GetFileName(filePath));
                // On any failure, the file that was open before stays the last dataset: in
                // memory, in the title and in the saved configuration.
                ApplicationConfiguration.LastDatasetPath = CurrentDataset = prevDataset;
                (new SettingTask()).SaveApplicationConfiguration();
            }
        }

        /// <summary>
        /// Help data is checked and prepopulated before it is read, so the list is filled even on a
        /// first run.
        /// </summary>
        private void LoadHelpData()
        {
            var helpTask = new HelpTask();
            helpTask.CheckPrepopulateData();
            helpURLs = helpTask.SelectAll();
        }

        /// <summary>
        /// The root call with an empty parent builds the whole menu tree from every MenuName entry.
        /// </summary>
        private void LoadMenuData()
        {
            MenuItems = new ObservableCollection<MenuItemViewModel>(
                                GetMenuItems(Common.Extention.GetEnumData(typeof(MenuName)), ""));
        }

        /// <summary>
        /// true marks every result row and false unmarks them; other screens ignore the request.
        /// </summary>
        private void MarkUnMarkItems(bool markAll)
        {
            ResultViewModel resultView = ChildViewControl as ResultViewModel;
            if (resultView != null)
                resultView.MarkUnMarkItems(markAll);
        }

        /// <summary>
        /// Lets other view models apply lists of menu and button states. Null lists are skipped,
        /// unknown toolbar names are ignored, and splitters are recomputed only when toolbars were
        /// given. Menus go through MenuItemSetting, so a name is found anywhere in the tree.
        /// </summary>
        public void ChangeMenuAndToolbarItem(List<MenuItemViewModel> menuitems, List<ToolbarItemViewModel> toolbars)
        {
            if (menuitems != null)
            {
                foreach (var item in menuitems)
                {
                    MenuItemSetting(item.MenuName, item.IsVisible, item.IsEnabled);
                }
            }

            if (toolbars != null)
            {
                foreach (var toolbar in toolbars)
                {
                    if (ToolbarItems.Any(q => q.ToolbarName == toolbar.ToolbarName))
                    {
                        var toolbarItem = ToolbarItems.FirstOrDefault(q => q.ToolbarName == toolbar.ToolbarName);
                        if (toolbarItem != null)
                        {
                            toolbarItem.IsEnabled = toolbar.IsEnabled;
                            toolbarItem.IsVisible = toolbar.IsVisible;
                        }
                    }
                }
                ToolBarSplitterSetting();
            }
        }

        /// <summary>
        /// Startup file setup. It looks for the sample dataset in the data folder and the blank
        /// template beside the executing assembly, and sets each path to empty with a warning when
        /// the file is missing. Migration runs next, since it needs the blank path, and the saved
        /// configuration is loaded last.
        /// </summary>
        private void ApplicationSetting()
        {
            string sampleFile = Path.Combine(ApplicationConfiguration.ApplicationDataFolder, "archeologist.cdm");
            if (File.Exists(sampleFile))
            {
                ApplicationConfiguration.SampleDatasetPath = sampleFile;
            }
            else
            {
                ExceptionLogManager.Instance.LogInformation(string.Format("Sample database could not be found - looking here: {0}", sampleFile), GetType().FullName);
                MessageBox.Show(string.Format("The sample database is missing and the application may not function properly.  Please install Reason again or email Norbenor at {0} for assistance.", "support@vendor.example"), "Reason", MessageBoxButtons.OK);
                ApplicationConfiguration.SampleDatasetPath = string.Empty;
            }

            // The template is looked up in a Database subfolder of the directory that holds this
            // assembly.
            string blankDataset = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Database\\blank.cdm");
            if (File.Exists(blankDataset))
            {
                ApplicationConfiguration.BlankDatasetPath = blankDataset;
            }
            else
            {
                ExceptionLogManager.Instance.LogInformation(string.Format("Blank database could not be found - looking here: {0}", blankDataset), GetType().FullName);
                MessageBox.Show(string.Format("The blank database is missing and the application may not function properly.  Please install Reason again email Norbenor at {0} for assistance.", "support@vendor.example"), "Reason", MessageBoxButtons.OK);
                ApplicationConfiguration.BlankDatasetPath = string.Empty;
            }

            DataMigration();

            SettingTask setting = new SettingTask();
            setting.LoadApplicationConfiguration();
        }

        /// <summary>
        /// Converts old .rsn files in the data folder, other than sample.rsn in any letter case,
        /// into .cdm datasets and records each new one as recent.
        /// </summary>
        private void DataMigration()
        {
            DirectoryInfo di = new DirectoryInfo(ApplicationConfiguration.ApplicationDataFolder);
            DatasetSchemaTask datasetTask = new DatasetSchemaTask();
            foreach (FileInfo fileInfo in di.GetFiles())
            {
                if (fileInfo.Extension.Equals(".rsn", StringComparison.OrdinalIgnoreCase)
                    && !fileInfo.Name.Equals("sample.rsn", StringComparison.OrdinalIgnoreCase))
                {
                    ApplicationConfiguration.MigrationDatasetPath = fileInfo.FullName;
                    // The concatenation has no separator, so ApplicationDataFolder must end with
                    // one: a folder ending in a backslash plus dig.rsn gives that folder plus
                    // dig.cdm. Each matching file overwrites MigrationDatasetPath and
                    // LastDatasetPath, so the last file checked stays set.
                    ApplicationConfiguration.LastDatasetPath = string.Format("{0}{1}", ApplicationConfiguration.ApplicationDataFolder, Path.ChangeExtension(fileInfo.Name, ".cdm"));
                    // A .rsn file is migrated only when its .cdm counterpart does not exist yet.
                    // Running this again at each startup therefore skips files that are already
                    // converted. The migration starts from the blank template, so without it
                    // nothing is migrated.
                    if (!File.Exists(ApplicationConfiguration.LastDatasetPath) && File.Exists(ApplicationConfiguration.BlankDatasetPath))
                    {
                        try
                        {
                            datasetTask.DataMigration();
                        }
                        catch (Exception)
                        {
                            // The new dataset is left blank and the older file stays as it is.
                            MessageBox.Show(string.Format("{0} could not be migrated, so {1} is blank.", fileInfo.Name, Path.GetFileName(ApplicationConfiguration.LastDatasetPath)), "Reason", MessageBoxButtons.OK);
                        }
                        (new ExistingDatasetTask()).Save(ApplicationConfiguration.LastDatasetPath);
                    }
                }
            }
        }

        #endregion Other Function

        #endregion Function

        #region public Function

        /// <summary>
        /// Called when the main shell form is loaded.
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                // The main window runs startup: file setup, migration and configuration, then it
                // either reopens the last dataset or clears the path so nothing opens. A separate
                // window only shows the path the main window already set.
                if (!IsSeprateWindow)
                {
                    _currentDataset = "";
                    ApplicationSetting();
                    if (ApplicationConfiguration.LoadLastDataset)
                    {
                        LoadLastDataset();
                    }
                    else
                    {
                        ApplicationConfiguration.LastDatasetPath = "";
                    }
                }
                else
                {
                    this.CurrentDataset = ApplicationConfiguration.LastDatasetPath;
                }
                // The toolbar and menu collections must exist before BasicSetting and NoneSetting
                // change their items, and the map must exist before any toolbar click.
                SetToolBarItems();
                SetAssociatedMenu();
                LoadMenuData();
                BasicSetting();
                NoneSetting();
                // Last, so that a missing sample dataset costs only the help links.
                LoadHelpData();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("There was an expected error during the application startup.");
            }
        }

        /// <summary>
        /// The shell holds no data of its own, so saving and closing always succeed and never block
        /// a close.
        /// </summary>
        public override bool SaveData()
        {
            return true;
        }

        public override bool CloseControl()
        {
            return true;
        }

        #region ItemAndLinkItemInfo

        /// <summary>
        /// Gets the detail about an Item
        /// </summary>
        public ItemInfo GetItemDetail(long item_Id)
        {
            // Fetches the items for the id. When one is found, the first gets its link items
            // attached and is returned. When none is found, an empty ItemInfo is returned rather
            // than null.
            List<ItemInfo> items =
                new ItemTask
                {
                    Item_Id = item_Id
                }.SelectAll();
            if (items != null && items.Count > 0)
            {
                ItemInfo item = items.FirstOrDefault();
                item.LinkItems =
                    new LinkItemTask
                    {
                        ITEM_ID = item_Id
                    }.SelectAll();
                return items.FirstOrDefault();
            }
            else
            {
                return new ItemInfo();
            }
        }

        /// <summary>
        /// Asks listeners to refresh with a message of the form RefreshItemView:&lt;ViewName&gt;,
        /// such as RefreshItemView:ItemView.
        /// </summary>
        public void RefreshItemView()
        {
            Messenger.Default.Send(new NotificationMessage("RefreshItemView:" + this.ViewName.ToString()));
        }

        #endregion ItemAndLinkItemInfo

        #endregion public Function
    }
}
