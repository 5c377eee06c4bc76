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
    public class MainViewModel : BaseModelClass
    {
        #region Property

        private IList<AssociateMenu> _associateMenus { get; set; }
        public IList<HelpInfo> helpURLs { get; set; }
        public ToolbarName _toolbarName { get; set; }
        public Boolean IsDemoPeriodExpired { get; set; }

        public BaseChildViewModel ChildViewControl { get; set; }

        public ObservableCollection<MenuItemViewModel> MenuItems { get; set; }
        public ObservableCollection<ToolbarItemViewModel> ToolbarItems { get; set; }

        private string _currentDataset;
        private MenuName _currentMenu;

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

        public string CurrentDatasetName
        {
            get
            {
                string currentDatasetName = string.Empty;
                // The name is the text after the last backslash with ".cdm" removed. For example,
                // "C:\data\site.cdm" gives "site". A path with no backslash past index 0 gives an
                // empty name. The field must not be null.
                if (_currentDataset.LastIndexOf("\\") > 0)
                    currentDatasetName = _currentDataset.Substring(_currentDataset.LastIndexOf("\\") + 1).Replace(".cdm", "");
                return currentDatasetName;
            }
        }

        public string ApplicationHeading
        {
            get
            {
                MenuDisplayAttribute[] attributes =
                CurrentMenu.GetType().GetField(CurrentMenu.ToString()).GetCustomAttributes(typeof(MenuDisplayAttribute), true) as MenuDisplayAttribute[];

                string applName = string.Format("{0}", "Reason");
                if (SecurityUtilities.IsTrialMode())
                {
                    applName += " (Trial)";
                }

                // No menu suffix is shown for MenuName.None or for enum members without a
                // MenuDisplay attribute.
                if (CurrentMenu == MenuName.None || attributes == null || attributes.Count() == 0)
                    return string.Format("{0} - {1}", applName, CurrentDatasetName);
                // Shows the MenuDisplay attribute name of the current menu with underscores
                // removed. For example, "Result_View" becomes "ResultView".
                return string.Format("{0} - {1} - {2}", applName, CurrentDatasetName, attributes.FirstOrDefault().Name.Replace("_", ""));
            }
        }

        public DelegateCommand MenuCommand { get; set; }
        public DelegateCommand ToolbarCommand { get; set; }

        public ViewName ViewName { get; set; }
        public PopupViewName PopupViewName { get; set; }

        public bool IsSeprateWindow { get; set; }

        #endregion Property

        #region Constructor

        public MainViewModel()
            : this(MenuName.None, false) { }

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
                // Any startup failure is logged and reported, and the view model is left as far as
                // it got.
                ExceptionLogManager.Instance.LogError(ex, Convert.ToString(GetType().FullName));
                MessageBox.Show("Error in load data");
            }
        }

        #endregion Constructor

        #region Command

        private void MenuCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (e == null)
                return;
            MenuItemViewModel menuItem = e.Parameter as MenuItemViewModel;
            if (menuItem != null)
            {
                MenuName name = menuItem.MenuName;

                // Relies on MenuName declaration order. Every menu declared before
                // Result_View_Edit_Item first closes an open query popup.
                if (name >= MenuName.None && name < MenuName.Result_View_Edit_Item)
                {
                    CloseQueryPopup();
                }

                switch (name)
                {
                    case MenuName.New_Query:
                    case MenuName.Delete_Query:
                    case MenuName.Save_Query:
                        if (ChildViewControl is QueryViewModel)
                        {
                            QueryViewModel queryViewModel = ChildViewControl as QueryViewModel;
                            if (name == MenuName.New_Query)
                            {
                                queryViewModel.NewQuery();
                            }
                            else if (name == MenuName.Delete_Query)
                            {
                                queryViewModel.DeleteQuery();
                            }
                            else if (name == MenuName.Save_Query)
                            {
                                queryViewModel.SaveData();
                            }
                        }
                        else if (ChildViewControl is ResultViewModel)
                        {
                            if (name == MenuName.New_Query)
                            {
                                ChildViewControl.ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.SaveData, MenuItem = MenuName.New_Query });
                            }
                            if (ChildViewControl is QueryViewModel)
                            {
                                (ChildViewControl as QueryViewModel).NewQuery();
                            }
                        }
                        break;

                    default:
                        // Range checks on MenuName depend on enum order. Result_Mark marks items,
                        // and any other value in this range unmarks them.
                        if (name >= MenuName.Result_Mark && name <= MenuName.Result_UnMark)
                        {
                            MarkUnMarkItems(name == MenuName.Result_Mark ? true : false);
                        }
                        else if (name >= MenuName.Result_View_Edit_Item && name <= MenuName.Result_View_Remove_Item)
                        {
                            if (name == MenuName.Result_View_Edit_Item)
                            {
                                EditViewItem();
                            }
                            else if (name == MenuName.Result_View_Remove_Item)
                            {
                                RemoveViewItem();
                            }
                        }
                        else
                        {
                            switch (name)
                            {
                                case MenuName.Existing_Dataset:
                                    OpenFile(menuItem.MenuHeadingFullPath);
                                    DisplayMenuControl(MenuName.None);
                                    break;

                                case MenuName.Result_View_Query:
                                case MenuName.Result_Back_To_Main:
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

        private void ToolbarCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (e == null)
                return;
            // The command parameter must be a ToolbarItemViewModel; anything else makes this line
            // throw.
            CurrentToolbar = (e.Parameter as ToolbarItemViewModel).ToolbarName;
            // Depends on ToolbarName order. Toolbar buttons from New through Query_New close the
            // query popup first.
            if (CurrentToolbar >= ToolbarName.New && CurrentToolbar <= ToolbarName.Query_New)
            {
                CloseQueryPopup();
            }

            if (CurrentToolbar != ToolbarName.None)
            {
                // Toolbar buttons that have an associated menu navigate like that menu. All other
                // buttons are handled by the switch below.
                AssociateMenu associateMenu = _associateMenus.FirstOrDefault(q => q.ToolbarName == CurrentToolbar);
                if (associateMenu != null)
                {
                    if (CurrentToolbar == ToolbarName.Query_New)
                    {
                        // Query_New is ignored while the query edit view is already showing.
                        if (CurrentMenu == MenuName.Query_Edit_View)
                        {
                            return;
                        }
                        else if (CurrentMenu == MenuName.Query_Items_View)
                        {
                            if (ChildViewControl is ResultViewModel && (ChildViewControl as ResultViewModel).SelectedQuery != null)
                            {
                                // From the query items view, the new query screen starts from the
                                // selected query rather than a blank one.
                                Entity = (ChildViewControl as ResultViewModel).SelectedQuery;
                            }
                        }
                    }
                    DisplayMenuControl(associateMenu.MenuName);
                }
                else
                {
                    switch (CurrentToolbar)
                    {
                        case ToolbarName.Cycle_Mark:
                        case ToolbarName.Cycle_UnMark:
                            // Mark and unmark requests are broadcast with the toolbar name as the
                            // message text, and listeners match on that text.
                            Messenger.Default.Send(new NotificationMessage(null, this, CurrentToolbar.ToString()));
                            break;

                        case ToolbarName.Edit_View_Remove:
                            RemoveViewItem();
                            break;

                        case ToolbarName.Edit_View_Edit:
                            Messenger.Default.Send(new NotificationMessage(NotificationMessages.ShowEditOrViewItem.ToString()));
                            break;

                        case ToolbarName.Edit_Query:
                            Messenger.Default.Send(new NotificationMessage(NotificationMessages.EditQuery.ToString()));
                            break;

                        case ToolbarName.Query_All:
                        case ToolbarName.Query_Selected_Items:
                            MarkUnMarkItems(CurrentToolbar == ToolbarName.Query_All ? true : false);
                            break;

                        case ToolbarName.Query_Toggle_Hide:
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
            if (this.CurrentMenu == MenuName.Query_Items_View || this.CurrentMenu == MenuName.Query_Items_Edit_View)
            {
                this.ChildViewControl.ExecuteChildViewModelEvent(new ChildViewModelAction { ActionType = ActionType.CloseData });
            }
        }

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

        private void ShowCycleToolbar()
        {
            ResultViewModel resultView = ChildViewControl as ResultViewModel;
            if (resultView != null)
                resultView.IsShowToolbar = !resultView.IsShowToolbar;
        }

        private void LoadLastDataset()
        {
            if (!string.IsNullOrEmpty(ApplicationConfiguration.LastDatasetPath))
            {
                CurrentDataset = ApplicationConfiguration.LastDatasetPath;
                DatasetSchemaTask arTask = new DatasetSchemaTask();
                arTask.CheckOpenDataset();
            }
        }

        private void CommandSetting()
        {
            MenuCommand = new DelegateCommand();
            MenuCommand.Executed += MenuCommand_Executed;
            ToolbarCommand = new DelegateCommand();
            ToolbarCommand.Executed += ToolbarCommand_Executed;
        }

        private List<MenuItemViewModel> GetMenuItems(Dictionary<int, string> menus, string parentMenuName)
        {
            // The menu tree is built from MenuName enum names, with underscores marking nesting.
            // At top level (empty parent), only names with no underscore after the first character
            // are kept.
            IEnumerable<KeyValuePair<int, string>> submenus = menus.Where(q => q.Value.Contains(parentMenuName));
            if (string.IsNullOrWhiteSpace(parentMenuName))
                submenus = submenus.Where(q => q.Value.LastIndexOf("_") <= 0);
            else
                submenus = submenus.Where(q => q.Value.Replace(parentMenuName, "").LastIndexOf("_") <= 0);
            List<MenuItemViewModel> subMenus = new List<MenuItemViewModel>();
            foreach (var menu in submenus)
            {
                // The Existing_Dataset enum entry does not become a single item. It is replaced by
                // one entry per known dataset file.
                if (menu.Key == (int)MenuName.Existing_Dataset)
                {
                    AddExistingDatasetList(subMenus);
                }
                else
                {
                    if (menu.Key == (int)MenuName.Existing_Dataset_Has_Items
                        && subMenus.Any(q => q.MenuName == MenuName.Existing_Dataset && q.SubMenuItems.Count > 0))
                    {
                        // Both branches build the same item. Its children come from recursing with
                        // this item's name plus "_".
                        subMenus.Add(new MenuItemViewModel((MenuName)menu.Key, GetMenuItems(menus, menu.Value + "_")));
                    }
                    else
                    {
                        subMenus.Add(new MenuItemViewModel((MenuName)menu.Key, GetMenuItems(menus, menu.Value + "_")));
                    }
                }
            }
            return subMenus;
        }

        private void AddExistingDatasetList(List<MenuItemViewModel> fileSubMenu)
        {
            ExistingDatasetTask task = new ExistingDatasetTask();
            var existingDatasets = task.SelectAll();

            DirectoryInfo dInfo = new DirectoryInfo(ApplicationConfiguration.ApplicationDataFolder);
            List<ExistingDatasetInfo> files = dInfo.GetFiles("*.cdm")
                .Select(q => new ExistingDatasetInfo { Id = 0, FilePath = q.FullName }).ToList();

            // Datasets from the stored list come first. Any .cdm file in the application data
            // folder that is not already listed, compared by exact path, is appended with Id 0.
            existingDatasets.AddRange(files.Where(q => !existingDatasets.Any(w => w.FilePath == q.FilePath)));

            foreach (var existingDataset in existingDatasets)
            {
                // WPF menu headers treat a single underscore as an access-key marker. Doubling it
                // makes the underscore show as a literal character, and OpenFile undoes the
                // doubling.
                fileSubMenu.Add(new MenuItemViewModel(MenuName.Existing_Dataset, existingDataset.FilePath.Replace("_", "__")));
            }
        }

        private void SetToolBarItems()
        {
            ToolbarItems = new ObservableCollection<ToolbarItemViewModel>();
            foreach (var item in Common.Extention.GetEnumData(typeof(ToolbarName)).Where(q => q.Key > 0))
            {
                this.ToolbarItems.Add(new ToolbarItemViewModel((ToolbarName)item.Key));
            }
        }

        private void SetAssociatedMenu()
        {
            AssociateMenuTask associateMenuTask = new AssociateMenuTask();
            _associateMenus = associateMenuTask.GetAssociateMenu();
        }

        public void DisplayMenuControl(MenuName menuName)
        {
            try
            {
                NotificationMessages notification = NotificationMessages.DisplayDataview;

                // Depends on MenuName order. Any menu from Edit through Window resets the current
                // view and popup, and hides the data menus and toolbars before the specific
                // setting below applies.
                if (menuName >= MenuName.Edit
                    && menuName <= MenuName.Window)
                {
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

                    case MenuName.File_Clear_MRU:
                        ClearMRU();
                        break;

                    case MenuName.File_Open_Demo:
                        OpenSampleFile();
                        NoneSetting();
                        break;

                    case MenuName.Fields:
                        notification = NotificationMessages.DisplayFieldList;
                        break;

                    case MenuName.Edit:
                    case MenuName.Edit_Query:
                    case MenuName.Edit_Query_Items:
                    case MenuName.Edit_View:
                        DataMenuSetting(menuName);
                        break;

                    case MenuName.Query_Editor_Edit:
                    case MenuName.Item_Edit:
                    case MenuName.View_Edit:
                        // Pending changes in the current child view are saved before switching to
                        // another edit tab.
                        ChildViewControl.SaveData();
                        DataMenuSetting(menuName);
                        break;

                    case MenuName.Query_Editor_Save:
                    case MenuName.Item_Save:
                    case MenuName.View_Save:
                        // Saving happens only if the child view agrees to close. A false result
                        // leaves everything as it is.
                        if (ChildViewControl.CloseControl())
                            ChildViewControl.ExecuteChildViewModelEvent(new ChildViewModelAction { ActionType = ActionType.SaveData, Entity = Entity, MenuItem = MenuName.None });
                        break;

                    case MenuName.Query_Edit_View:
                        QuerySetting();
                        break;

                    case MenuName.New_Query:
                    case MenuName.Result_View_Query:
                        if (menuName == MenuName.Result_View_Query
                            && ChildViewControl is ResultViewModel && (ChildViewControl as ResultViewModel).SelectedQuery != null)
                        {
                            /* For: Result View:Goto "New" query:The View Query screen will default to the selected query record */
                            Entity = (ChildViewControl as ResultViewModel).SelectedQuery;
                        }
                        else
                        {
                            Entity = new QueryInfo(); /* To create new query */
                        }
                        QuerySetting();
                        break;

                    case MenuName.Query_Items_View:
                        ViewSetting();
                        break;

                    case MenuName.Query_Items_Edit_View:
                        ItemsSetting();
                        break;

                    case MenuName.Result_Back_To_Main:
                        // Returning to main needs the child view's consent. If it refuses, the
                        // result screen stays open.
                        if (ChildViewControl.CloseControl())
                        {
                            CurrentMenu = MenuName.None;
                            DisplayMenuControl(MenuName.None);
                        }
                        break;

                    case MenuName.Dataset_Settings:
                        PopupViewName = PopupViewName.DatasetSettings;
                        notification = NotificationMessages.DisplayPopupWindow;
                        break;

                    case MenuName.New_Item_Associated_List:
                        PopupViewName = PopupViewName.AssociateListForm;
                        notification = NotificationMessages.DisplayPopupWindow;
                        break;

                    case MenuName.Advanced_Find_Items:
                        PopupViewName = PopupViewName.AdvanceFind;
                        notification = NotificationMessages.DisplayPopupWindow;
                        break;

                    case MenuName.About_Reason:
                        PopupViewName = PopupViewName.AboutApplication;
                        notification = NotificationMessages.DisplayPopupWindow;
                        break;
                }
                // Listeners receive "<notification>:<ViewName>", for example
                // "DisplayDataview:TabContent4". ViewName is whatever the setting methods above
                // left in place.
                Messenger.Default.Send(new NotificationMessage(notification.ToString() + ":" + ViewName.ToString()));
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, Convert.ToString(GetType().FullName));
                // Navigation errors are logged and shown without rethrowing, so menu and toolbar
                // state may be half applied.
                MessageBox.Show("An unexpected error happened while navigating to a new window.");
            }
        }

        private void OpenSampleFile()
        {
            OpenFile(ApplicationConfiguration.SampleDatasetPath);
        }

        private void ClearMRU()
        {
            DirectoryInfo dInfo = new DirectoryInfo(ApplicationConfiguration.ApplicationDataFolder);
            List<ExistingDatasetInfo> files = dInfo.GetFiles("*.cdm")
                .Select(q => new ExistingDatasetInfo { Id = 0, FilePath = q.FullName }).ToList();

            // Clearing the MRU keeps only dataset entries whose path matches a .cdm file still
            // present in the application data folder. All other Existing_Dataset entries are
            // removed from the File menu.
            MenuItems.First(q => q.MenuName.Equals(MenuName.File)).SubMenuItems.Remove(
                item => item.MenuName == MenuName.Existing_Dataset && !files.Any(q => q.FilePath == item.MenuHeadingFullPath));
            ExistingDatasetTask task = new ExistingDatasetTask();
            // The stored dataset list is then cleared through the task layer, separately from the
            // menu update above.
            task.DeleteData("");
        }

        #region Setting

        private void BasicSetting()
        {
            // Depends on MenuName order. All top-level menus before Window except File are hidden
            // and enabled, ready to be switched on per screen.
            var dataItems = this.MenuItems.Where(q => q.MenuName != MenuName.File && (int)q.MenuName < (int)MenuName.Window);
            dataItems.Update(q => q.IsVisible = false);
            dataItems.Update(q => q.IsEnabled = true);

            // Depends on ToolbarName order. Only toolbar buttons strictly between Open and
            // Edit_View_Save are reset.
            var toolbars = this.ToolbarItems.Where(q => q.ToolbarName > ToolbarName.Open && q.ToolbarName < ToolbarName.Edit_View_Save);
            toolbars.Update(q => q.IsVisible = false);
            toolbars.Update(q => q.IsEnabled = true);

            ToolBarSplitterSetting();
        }

        private void NoneSetting()
        {
            MenuItemSetting(MenuName.File, true, true);
            MenuItemSetting(MenuName.Edit, true, true);
            MenuItemSetting(MenuName.Query_Editor, false, false);
            MenuItemSetting(MenuName.Item, false, false);
            MenuItemSetting(MenuName.View, false, false);
            ToolBarItemSetting(ToolbarName.Cycle_Mark, false, false);
            ToolBarItemSetting(ToolbarName.Cycle_UnMark, false, false);
            ToolBarItemSetting(ToolbarName.Edit_View_Remove, false, false);
            ToolBarItemSetting(ToolbarName.Edit_View_Edit, false, false);
            ToolBarItemSetting(ToolbarName.Edit_Item, false, false);
            ToolBarItemSetting(ToolbarName.Edit_New, false, false);
            ToolBarItemSetting(ToolbarName.Query_All, false, false);
            ToolBarItemSetting(ToolbarName.Query_Selected_Items, false, false);
            ToolBarItemSetting(ToolbarName.Query_Toggle_Hide, false, false);
            ToolBarItemSetting(ToolbarName.Edit_Query, false, false);
            MenuItemSetting(MenuName.Query, false, false);
            MenuItemSetting(MenuName.Result, false, false);
            DataToolbarItemSetting();
            ToolBarSplitterSetting();

            // Dataset-dependent menus and toolbar buttons stay visible but are disabled until a
            // dataset path is known.
            bool isEnabled = (!string.IsNullOrWhiteSpace(ApplicationConfiguration.LastDatasetPath)) ? true : false;

            LastDatasetPathSetting(MenuName.Edit, isEnabled);
            LastDatasetPathSetting(MenuName.Query, isEnabled);

            ToolBarItemSetting(ToolbarName.Save, true, isEnabled);
            ToolBarItemSetting(ToolbarName.Save_As, true, isEnabled);
            ToolBarItemSetting(ToolbarName.Close, true, isEnabled);
            ToolBarItemSetting(ToolbarName.Query_New, true, isEnabled);
        }

        private void LastDatasetPathSetting(MenuName menuName, bool isEnabled)
        {
            // The menu must exist and have submenus, otherwise nothing changes.
            if (MenuItems.Any(q => q.MenuName == menuName) && MenuItems.FirstOrDefault(q => q.MenuName == menuName).SubMenuItems != null
                && MenuItems.FirstOrDefault(q => q.MenuName == menuName).SubMenuItems.Count > 0)
                MenuItems.FirstOrDefault(q => q.MenuName == menuName).SubMenuItems.Update(q => q.IsEnabled = isEnabled);
        }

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

                case MenuName.File_Clear_MRU:
                    ClearMRU();
                    break;

                case MenuName.File:
                    break;
            }
            // Every File action ends by returning to the main screen settings, whether or not a
            // dialog was confirmed.
            DisplayMenuControl(MenuName.None);
        }

        private void ToolBarSplitterSetting()
        {
            HideShowToolbarSplitter(ToolbarName.Open_Separator, new List<ToolbarName> { ToolbarName.New, ToolbarName.Open, ToolbarName.Edit });
            HideShowToolbarSplitter(ToolbarName.Close_Separator, new List<ToolbarName> { ToolbarName.Save, ToolbarName.Save_As, ToolbarName.Close });
            HideShowToolbarSplitter(ToolbarName.Query_Separator, new List<ToolbarName> { ToolbarName.Query_New });
            HideShowToolbarSplitter(ToolbarName.Edit_Separator, new List<ToolbarName> { ToolbarName.Edit_View_Remove, ToolbarName.Edit_View_Edit, ToolbarName.Edit_Item, ToolbarName.Edit_New, ToolbarName.Query_All, ToolbarName.Query_Selected_Items, ToolbarName.Query_Toggle_Hide });
        }

        private void HideShowToolbarSplitter(ToolbarName toolbarName, List<ToolbarName> _dependentToolbars)
        {
            var item = ToolbarItems.FirstOrDefault(q => q.ToolbarName == toolbarName);
            if (item != null)
                item.IsSplitterVisible = ToolbarItems.Any(q => q.IsVisible && _dependentToolbars.Any(x => x == q.ToolbarName));
        }

        private void DataToolbarItemSetting()
        {
            ToolBarItemSetting(ToolbarName.Save, true, true);
            ToolBarItemSetting(ToolbarName.Save_As, true, true);
            ToolBarItemSetting(ToolbarName.Close, true, true);
            ToolBarItemSetting(ToolbarName.Query_New, true, true);
            ToolBarSplitterSetting();
        }

        private void DataMenuSetting(MenuName menuName)
        {
            MenuItemSetting(MenuName.Edit, false, true);

            switch (menuName)
            {
                case MenuName.Edit_Query:
                case MenuName.Query_Editor_Edit:
                    MenuItemSetting(MenuName.Query_Editor, true, true);
                    ToolBarItemSetting(ToolbarName.Cycle_Mark, true, true);
                    ToolBarItemSetting(ToolbarName.Cycle_UnMark, true, true);
                    ViewName = ViewName.TabContent3;
                    break;

                case MenuName.Edit_Query_Items:
                case MenuName.Item_Edit:
                    MenuItemSetting(MenuName.Item, true, true);
                    ViewName = ViewName.TabContent2;
                    break;

                case MenuName.Edit_View:
                case MenuName.View_Edit:
                    MenuItemSetting(MenuName.View, true, true);
                    ViewName = ViewName.TabContent1;
                    break;
            }
            DataToolbarItemSetting();
            ToolBarItemSetting(ToolbarName.Edit, true, true);
            ToolBarSplitterSetting();
        }

        private void QuerySetting()
        {
            ViewName = ViewName.TabContent4;
            MenuItemSetting(MenuName.Result, true, true);
            MenuItemSetting(MenuName.Result_View_Query, false, true);
            // Depends on ToolbarName order. Buttons up to Query_New and from Edit_View_Save on are
            // shown and enabled, and the range in between keeps its state.
            this.ToolbarItems.Where(q => q.ToolbarName <= ToolbarName.Query_New || q.ToolbarName >= ToolbarName.Edit_View_Save).Update(q => q.IsEnabled = true);
            this.ToolbarItems.Where(q => q.ToolbarName <= ToolbarName.Query_New || q.ToolbarName >= ToolbarName.Edit_View_Save).Update(q => q.IsVisible = true);
            ToolBarSplitterSetting();
            ToolBarItemSetting(ToolbarName.Edit_Query, false, false);
        }

        private void ItemsSetting()
        {
            ViewName = ViewName.TabContent1;
            NoneSetting();
        }

        private void ViewSetting()
        {
            ViewName = ViewName.TabContent5;
            MenuItemSetting(MenuName.Result, true, true);
            MenuItemSetting(MenuName.Query_Items, true, true);
            MenuItemSetting(MenuName.Advanced_Find, true, true);
            MenuItemSetting(MenuName.Result_View_Query, true, true);
            MenuItemSetting(MenuName.Delete_Query, false, true);
            MenuItemSetting(MenuName.Save_Query, false, true);
            MenuItemSetting(MenuName.Query_Items_View, false, true);
            // These result actions stay visible but disabled until the result view enables them.
            MenuItemSetting(MenuName.Result_View_Edit_Item, true, false);
            MenuItemSetting(MenuName.Result_View_Remove_Item, true, false);
            MenuItemSetting(MenuName.Result_View_Save, true, false);
            MenuItemSetting(MenuName.New_Item, true, false);
            this.ToolbarItems.Update(q => q.IsEnabled = true);
            this.ToolbarItems.Update(q => q.IsVisible = true);
            ToolBarSplitterSetting();
        }

        private void ToolBarItemSetting(ToolbarName toolbarName, bool isVisible, bool isEnable)
        {
            ToolbarItemViewModel item = this.ToolbarItems.FirstOrDefault(q => q.ToolbarName == toolbarName);
            if (item != null)
            {
                item.IsVisible = isVisible;
                item.IsEnabled = isEnable;
            }
        }

        private void MenuItemSetting(MenuName menuName, bool isVisible, bool isEnable)
        {
            MenuItemSetting(this.MenuItems, menuName, isVisible, isEnable);
        }

        /// <summary>
        /// The first match on a level wins. Only if no item on this level matches are the submenus
        /// searched, depth first, and the same name can be set in several branches.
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

        private void MenuFileNew()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "Norbenor Reason files (*.cdm)|*.cdm";
            saveFile.InitialDirectory = ApplicationConfiguration.ApplicationDataFolder;
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                // A new dataset is a copy of the blank template, overwriting any chosen existing
                // file. If the template was not found at startup, BlankDatasetPath is empty and
                // the copy throws.
                File.Copy(ApplicationConfiguration.BlankDatasetPath, saveFile.FileName, true);
                OpenFile(saveFile.FileName);
            }
        }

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

        private void MenuFileCopy()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "Norbenor Reason files (*.cdm)|*.cdm";
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                var prevDataset = ApplicationConfiguration.LastDatasetPath;
                try
                {
                    // The copy is taken from the currently configured dataset, overwriting any
                    // existing target file.
                    File.Copy(ApplicationConfiguration.LastDatasetPath, saveFile.FileName, true);
                    OpenFile(saveFile.FileName);
                }
                catch (Exception ex)
                {
                    ExceptionLogManager.Instance.LogError(ex, Convert.ToString(GetType().FullName));
                    MessageBox.Show("File can not be copied");
                    // Restores the previous path if the copy or the open fails. OpenFile also
                    // restores it when its own load fails.
                    ApplicationConfiguration.LastDatasetPath = prevDataset;
                }
            }
        }

        #endregion File Menu

        #region Other Function

        private void OpenFile(string filePath)
        {
            var prevDataset = ApplicationConfiguration.LastDatasetPath;
            try
            {
                // Menu headers store paths with each underscore doubled (see
                // AddExistingDatasetList), so this turns them back into real paths before anything
                // else uses them. For example, "C:\data\my__set.cdm" becomes "C:\data\my_set.cdm".
                filePath = filePath.Replace("__", "_");
                (new ExistingDatasetTask()).Save(ApplicationConfiguration.LastDatasetPath);
                ApplicationConfiguration.LastDatasetPath = filePath;

                (new SettingTask()).SaveApplicationConfiguration();

                // LoadLastDataset reads the path just saved to ApplicationConfiguration. The
                // assignment above must therefore come first.
                LoadLastDataset();
                CurrentMenu = MenuName.None;

                MessageBox.Show("The file was successfully loaded.", Path.GetFileName(filePath));
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, Convert.ToString(GetType().FullName));

                MessageBox.Show("The selected file could not be loaded.", Path.GetFileName(filePath));
                // On any failure, LastDatasetPath is put back to the file that was open before.
                // The configuration saved earlier in the try block is not rolled back here.
                ApplicationConfiguration.LastDatasetPath = prevDataset;
            }
        }

        private void LoadHelpData()
        {
            var helpTask = new HelpTask();
            helpURLs = helpTask.SelectAll();
        }

        private void LoadMenuData()
        {
            MenuItems = new ObservableCollection<MenuItemViewModel>(
                                GetMenuItems(Common.Extention.GetEnumData(typeof(MenuName)), ""));
        }

        private void MarkUnMarkItems(bool markAll)
        {
            ResultViewModel resultView = ChildViewControl as ResultViewModel;
            if (resultView != null)
                resultView.MarkUnMarkItems(markAll);
        }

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
                    // Toolbar names not present in ToolbarItems are skipped. Separators are
                    // recomputed once after all changes.
                    if (ToolbarItems.Any(q => q.ToolbarName == toolbar.ToolbarName))
                    {
                        var tooitem = ToolbarItems.FirstOrDefault(q => q.ToolbarName == toolbar.ToolbarName);
                        if (tooitem != null)
                        {
                            tooitem.IsEnabled = toolbar.IsEnabled;
                            tooitem.IsVisible = toolbar.IsVisible;
                        }
                    }
                }
                ToolBarSplitterSetting();
            }
        }

        private void ApplicationSetting()
        {
            string sampleFile = Path.Combine(ApplicationConfiguration.ApplicationDataFolder, "archeologist.cdm");
            if (File.Exists(sampleFile))
            {
                ApplicationConfiguration.SampleDatasetPath = sampleFile;
            }
            else
            {
                ExceptionLogManager.Instance.LogInformation(string.Format("Sample database could not be found - looking here: {0}", sampleFile), Convert.ToString(GetType().FullName));
                MessageBox.Show(string.Format("The sample database is missing and the application may not function properly.  Please install Reason again or email Norbenor at {0} for assistance.", "support@vendor.example"), "Reason", MessageBoxButtons.OK);
                // An empty path is stored when the sample is missing, so later opens of the demo
                // fail inside OpenFile's error handling.
                ApplicationConfiguration.SampleDatasetPath = string.Empty;
            }

            // The blank template is looked up in a Database folder next to the executable, not in
            // the application data folder.
            string blankDataset = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Database\\blank.cdm");
            if (File.Exists(blankDataset))
            {
                ApplicationConfiguration.BlankDatasetPath = blankDataset;
            }
            else
            {
                ExceptionLogManager.Instance.LogInformation(string.Format("Blank database could not be found - looking here: {0}", blankDataset), Convert.ToString(GetType().FullName));
                MessageBox.Show(string.Format("The blank database is missing and the application may not function properly.  Please install Reason again email Norbenor at {0} for assistance.", "support@vendor.example"), "Reason", MessageBoxButtons.OK);
                ApplicationConfiguration.BlankDatasetPath = string.Empty;
            }

            // Migration rewrites LastDatasetPath for each file it converts. The configuration is
            // loaded afterwards so that the stored last dataset replaces whatever migration left
            // behind.
            DataMigration();

            SettingTask setting = new SettingTask();
            setting.LoadApplicationConfiguration();
        }

        private void DataMigration()
        {
            DirectoryInfo di = new DirectoryInfo(ApplicationConfiguration.ApplicationDataFolder);
            DatasetSchemaTask datasetTask = new DatasetSchemaTask();
            foreach (FileInfo fileInfo in di.GetFiles())
            {
                // Every .rsn file in the data folder except sample.rsn is a migration candidate.
                // The extension and name checks ignore case.
                if (fileInfo.Extension.Equals(".rsn", StringComparison.OrdinalIgnoreCase)
                    && !fileInfo.Name.Equals("sample.rsn", StringComparison.OrdinalIgnoreCase))
                {
                    ApplicationConfiguration.MigrationDatasetPath = fileInfo.FullName;
                    // The path is built by plain concatenation, so ApplicationDataFolder must end
                    // with a path separator. For example, folder "C:\Data\" and "notes.rsn" give
                    // "C:\Data\notes.cdm".
                    ApplicationConfiguration.LastDatasetPath = string.Format("{0}{1}", ApplicationConfiguration.ApplicationDataFolder, fileInfo.Name.Replace(".rsn", ".cdm"));
                    // A .rsn file is migrated only when its .cdm counterpart does not exist yet.
                    // Running this again at each startup therefore skips files that are already
                    // converted.
                    if (!File.Exists(ApplicationConfiguration.LastDatasetPath))
                    {
                        datasetTask.DataMigration();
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
                if (!IsSeprateWindow)
                {
                    // Starts with an empty string rather than null, because CurrentDatasetName
                    // calls LastIndexOf on this field.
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
                // ToolbarItems and MenuItems are created here. BasicSetting and NoneSetting
                // enumerate both collections, so they must run after these calls.
                SetToolBarItems();
                SetAssociatedMenu();
                LoadMenuData();
                BasicSetting();
                NoneSetting();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, Convert.ToString(GetType().FullName));
                MessageBox.Show("There was an expected error during the application startup.");
            }
        }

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
            List<ItemInfo> items =
                new ItemTask
                {
                    Item_Id = item_Id
                }.SelectAll();
            if (items != null && items.Count > 0)
            {
                ItemInfo item = items.FirstOrDefault();
                // Links are loaded onto the first matching item, which is the same object returned
                // below.
                item.LinkItems =
                    new LinkItemTask
                    {
                        ITEM_ID = item_Id
                    }.SelectAll();
                return items.FirstOrDefault();
            }
            else
            {
                // An empty ItemInfo is returned instead of null when no item matches.
                return new ItemInfo();
            }
        }

        public void RefreshItemView()
        {
            // The message text is "RefreshItemView:" followed by the current ViewName, and
            // listeners match on it.
            Messenger.Default.Send(new NotificationMessage("RefreshItemView:" + this.ViewName.ToString()));
        }

        #endregion ItemAndLinkItemInfo

        #endregion public Function
    }
}
