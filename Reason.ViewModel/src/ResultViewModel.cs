/*
 * Shows one stored query's result grid with its parameter columns arranged in one ordering at a
 * time, stepped by hand or on a timer, either over every ordering (All view) or only over the
 * saved ones (Saved view). Setting SelectedQuery loads the saved orderings and the result table,
 * then builds the first ordering. Each step sets CurrentNumber, and in Saved view also
 * SavedPosition, before PermutationCalculation rebuilds DisplayDataView and SetSelectedPermutation
 * syncs the saved selection. Checked ids, pending row removals and frozen-column flags are
 * reapplied on each rebuild. The host and the view learn of changes through child actions and
 * Messenger notifications.
 */
using GalaSoft.MvvmLight.Messaging;
using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Reason.ViewModel
{
    /// <summary>
    /// LoadControl is the entry point. LoadMenuItems and LoadToolbarItems must run before anything
    /// reaches MenuItemAndToolbarSettings, because that method reads both lists directly.
    /// </summary>
    public class ResultViewModel : BaseChildViewModel
    {
        #region properties
        /// <summary>
        /// True while a timed walk runs. Stop, reaching the last step and a restart each clear it,
        /// and the next tick stops the timer when it finds it false.
        /// </summary>
        private bool _isStartCheck;
        /// <summary>
        /// Set when the slider moves during a timed walk. The next tick clears it and restarts the
        /// walk with the new interval.
        /// </summary>
        private bool _isTimeChange;
        /// <summary>
        /// Bound to the Stack button. It is set true at construction and false once the stack
        /// window has been opened.
        /// </summary>
        private bool _isStackEnable;
        /// <summary>
        /// Only one timer is kept. StartTimedWalk stops the previous one before it creates a new
        /// one.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Item ids of the checked rows, without duplicates. They restore checks after each grid
        /// rebuild and enable the item menu entries.
        /// </summary>
        private List<long> _checkedItemIDs = new List<long>();
        /// <summary>
        /// Filled by LoadQuery from the same task as Queries.
        /// </summary>
        public ObservableCollection<QueryInfo> Querylist { get; set; }
        /// <summary>
        /// Query id shown before the last SelectedQuery change. SetPreviousQuery switches back to
        /// it.
        /// </summary>
        long _previouseQuery_Id = 0;
        private Visibility queryPanelVisibility = Visibility.Collapsed;
        /// <summary>
        /// Rebuilt on each EditItem call and handed over with the edited item.
        /// </summary>
        public List<ItemExaminInfo> ItemExamins { get; set; }
        /// <summary>
        /// The four query result menu entries. MenuItemAndToolbarSettings recomputes their
        /// IsEnabled.
        /// </summary>
        private List<MenuItemViewModel> _menuItems { get; set; }
        /// <summary>
        /// Toolbar entries for unmark all, remove, text color and back color. They are enabled the
        /// same way as the menu entries.
        /// </summary>
        private List<ToolbarItemViewModel> _toolbarItems { get; set; }
        #endregion

        #region public properties
        /// <summary>
        /// Number of steps to walk. In All view it is the count of orderings of the permutable
        /// columns; in Saved view it is the number of saves.
        /// </summary>
        private int _noOfPermutation { get; set; }

        public DelegateCommand StartCommand { get; set; }
        public DelegateCommand StopCommand { get; set; }
        public DelegateCommand PreviousCommand { get; set; }
        public DelegateCommand NextCommand { get; set; }
        public DelegateCommand ResetCommand { get; set; }
        public DelegateCommand NextEndCommand { get; set; }
        public DelegateCommand AddToSaveCommand { get; set; }
        public DelegateCommand RemoveFromSaveCommand { get; set; }
        public DelegateCommand SelectedCellCommand { get; set; }
        public DelegateCommand StackCommand { get; set; }
        /// <summary>
        /// Toggles whether the column named by the command parameter takes part in the orderings.
        /// </summary>
        public DelegateCommand GridColumnFreezeUnFreeze { get; set; }
        /// <summary>
        /// Captions of frozen columns. The list is reset to empty whenever a query's data is
        /// loaded.
        /// </summary>
        public List<string> FreezeColumns { get; set; }
        public bool IsStackEnable
        {
            get { return _isStackEnable; }
            set
            {
                _isStackEnable = value;

                RaisePropertyChanged(() => IsStackEnable);
            }
        }

        public Visibility QueryPanelVisibility
        {
            get { return queryPanelVisibility; }
            set
            {
                queryPanelVisibility = value;
                RaisePropertyChanged(() => QueryPanelVisibility);
            }
        }
        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        public List<long> CheckedItemIDs
        {
            get { return _checkedItemIDs; }
            set
            {
                _checkedItemIDs = value;
            }
        }
        DataView _displayDataView = new DataView();
        /// <summary>
        /// The grid binds to this view. PermutationCalculation replaces it on every step.
        /// </summary>
        public DataView DisplayDataView
        {
            get { return _displayDataView; }
            set
            {
                _displayDataView = value;
                RaisePropertyChanged(() => DisplayDataView);
            }
        }
        /// <summary>
        /// Result table as loaded for the query. Its column order is the reference for the indexes
        /// in _mainParameterColumns.
        /// </summary>
        DataTable _mainDataSource = new DataTable();
        public DataTable MainDataSource
        {
            get { return _mainDataSource; }
            set
            {
                _mainDataSource = value;
                RaisePropertyChanged(() => MainDataSource);
            }
        }
        bool _isShowToolbar { get; set; }
        public bool IsShowToolbar
        {
            get { return _isShowToolbar; }
            set
            {
                _isShowToolbar = value;
                RaisePropertyChanged(() => IsShowToolbar);
            }
        }
        /// <summary>
        /// Starts as an empty QueryInfo, so the setter can read the old QUERY_ID on the first
        /// assignment.
        /// </summary>
        QueryInfo _SelectedQuery = new QueryInfo();
        public QueryInfo SelectedQuery
        {
            get { return _SelectedQuery; }
            set
            {
                // Recorded before the switch so that a cancelled save of pending removals can
                // return to this query.
                _previouseQuery_Id = _SelectedQuery.QUERY_ID;
                _SelectedQuery = value;
                // The old selected cell belongs to the previous grid, so it and the toolbar are
                // cleared.
                SelectedResult = null;
                IsShowToolbar = false;
                RaisePropertyChanged(() => SelectedQuery);
                // Pending removals are offered for saving before the new query's data replaces the
                // grid.
                if (IsChangeDeltedItem)
                {
                    SaveDeletedItemsWithTrueStatus();
                    // Cancel went back to the previous query and Save As on to the new copy:
                    // either has already set the query shown.
                    if (_SelectedQuery != value)
                        return;
                }
                MainDataSource = new DataTable();
                DisplayDataView = new DataView();
                // Checks from the old grid are cleared before the new one is built, so no mark
                // carries over and item-based entries start disabled.
                CheckedItemIDs = new List<long>();

                // Saved orderings are loaded before the data because GetQueryData ends in
                // SetSelectedPermutation, which matches CurrentNumber against SavedQueryResult.
                GetSavedQueryResult();
                GetQueryData();
                // Buttons are recomputed for the final state, and the menu entries are refreshed
                // because the checked ids were just cleared.
                CheckButtonNavigation();
                MenuItemAndToolbarSettings();
            }
        }
        private ObservableCollection<ViewType> _viewTypes;
        public ObservableCollection<ViewType> ViewTypes
        {
            get
            {

                return _viewTypes;
            }

            set
            {
                _viewTypes = value;
            }
        }

        private ObservableCollection<SelectionType> _selectionTypes;
        public ObservableCollection<SelectionType> SelectionTypes
        {
            get
            {

                return _selectionTypes;
            }
            set
            {
                _selectionTypes = value;
            }
        }

        private ObservableCollection<QueryInfo> _queries;
        public ObservableCollection<QueryInfo> Queries
        {
            get
            {

                return _queries;
            }

            set
            {
                _queries = value;
            }
        }

        /// <summary>
        /// The default view is All, which walks every ordering starting from 1.
        /// </summary>
        ViewType _selectedViewTypes = ViewType.All;
        public ViewType SelectedViewTypes
        {
            get { return _selectedViewTypes; }
            set
            {
                _selectedViewTypes = value;
                RaisePropertyChanged(() => SelectedViewTypes);
                // Rebinding resets the step to the start of the chosen view.
                BindWithSavedQueryResult();
                CheckButtonNavigation();
            }
        }

        SelectionType _selectedSelectionTypes = SelectionType.Manual;
        public SelectionType SelectedSelectionTypes
        {
            get { return _selectedSelectionTypes; }
            set
            {
                _selectedSelectionTypes = value;
                RaisePropertyChanged(() => SelectedSelectionTypes);

                // Only button states change here; the ordering shown stays the same.
                CheckButtonNavigation();
            }
        }

        /// <summary>
        /// Saved orderings of the current query, in the order the task returns them. SavedPosition
        /// is a 1-based index into this list.
        /// </summary>
        ObservableCollection<SaveQueryResultInfo> _savedQueryResult = new ObservableCollection<SaveQueryResultInfo>();
        public ObservableCollection<SaveQueryResultInfo> SavedQueryResult
        {
            get { return _savedQueryResult; }
            set
            {
                _savedQueryResult = value;
                RaisePropertyChanged(() => SavedQueryResult);
            }
        }

        SaveQueryResultInfo _selectedSavedQueryResult = new SaveQueryResultInfo();
        /// <summary>
        /// The inequality guard also ends re-entry. SetSelectedPermutation, called from the Saved
        /// branch, assigns the same item back here, and the guard stops that assignment from
        /// recursing.
        /// </summary>
        public SaveQueryResultInfo SelectedSavedQueryResult
        {
            get { return _selectedSavedQueryResult; }
            set
            {
                if (_selectedSavedQueryResult != value)
                {
                    _selectedSavedQueryResult = value;
                    if (_selectedSavedQueryResult != null)
                    {
                        // In Saved view, CurrentNumber is the ordering number stored with the
                        // save. SavedPosition is its 1-based place in the saved list. The display
                        // shows place/count, e.g. "2/5" for the second of five saves.
                        if (SelectedViewTypes == ViewType.Saved)
                        {
                            CurrentNumber = Convert.ToInt32(_selectedSavedQueryResult.PermutationNumber);
                            SavedPosition = SavedQueryResult.IndexOf(_selectedSavedQueryResult) + 1;
                            // The grid is rebuilt for the save's ordering number before
                            // SetSelectedPermutation matches that number back to a save.
                            PermutationCalculation();
                            SetSelectedPermutation();
                            PermutationDisplay = string.Format("{0}/{1}", SavedPosition, NoOfPermutation);
                        }
                        else
                        {
                            // In All view, picking a save jumps straight to its ordering.
                            // SavedPosition stays 0, so the All navigation rule keeps applying.
                            CurrentNumber = Convert.ToInt32(_selectedSavedQueryResult.PermutationNumber);
                            PermutationCalculation();
                            PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
                        }
                        // In both views a selected save can be removed but not added again.
                        IsEnableAddToSaveButton = false;
                        IsEnableRemoveFromSaveButton = true;
                    }
                    // This is also raised when the selection is cleared to null; clearing leaves
                    // the step unchanged.
                    RaisePropertyChanged(() => SelectedSavedQueryResult);
                }
            }
        }

        string _permutationDisplay;
        public string PermutationDisplay
        {
            get { return _permutationDisplay; }
            set
            {
                _permutationDisplay = value;
                RaisePropertyChanged(() => PermutationDisplay);
            }
        }

        bool _isEnableSlider;
        public bool IsEnableSlider
        {
            get { return _isEnableSlider; }
            set
            {
                _isEnableSlider = value;
                RaisePropertyChanged(() => IsEnableSlider);
            }
        }

        bool _isEnableStartButton;
        public bool IsEnableStartButton
        {
            get { return _isEnableStartButton; }
            set
            {
                _isEnableStartButton = value;
                RaisePropertyChanged(() => IsEnableStartButton);
            }
        }

        bool _isEnableStopButton;
        public bool IsEnableStopButton
        {
            get { return _isEnableStopButton; }
            set
            {
                _isEnableStopButton = value;
                RaisePropertyChanged(() => IsEnableStopButton);
            }
        }

        bool _isEnablePreviousButton;
        public bool IsEnablePreviousButton
        {
            get { return _isEnablePreviousButton; }
            set
            {
                _isEnablePreviousButton = value;
                RaisePropertyChanged(() => IsEnablePreviousButton);
            }
        }

        bool _isEnableNextButton;
        public bool IsEnableNextButton
        {
            get { return _isEnableNextButton; }
            set
            {
                _isEnableNextButton = value;
                RaisePropertyChanged(() => IsEnableNextButton);
            }
        }

        bool _isEnableResetButton;
        public bool IsEnableResetButton
        {
            get { return _isEnableResetButton; }
            set
            {
                _isEnableResetButton = value;
                RaisePropertyChanged(() => IsEnableResetButton);
            }
        }

        bool _isEnableNextEndButton;
        public bool IsEnableNextEndButton
        {
            get { return _isEnableNextEndButton; }
            set
            {
                _isEnableNextEndButton = value;
                RaisePropertyChanged(() => IsEnableNextEndButton);
            }
        }

        bool _isEnableAddToSaveButton;
        public bool IsEnableAddToSaveButton
        {
            get { return _isEnableAddToSaveButton; }
            set
            {
                _isEnableAddToSaveButton = value;
                RaisePropertyChanged(() => IsEnableAddToSaveButton);
            }
        }

        bool _isEnableRemoveFromSaveButton;
        public bool IsEnableRemoveFromSaveButton
        {
            get { return _isEnableRemoveFromSaveButton; }
            set
            {
                _isEnableRemoveFromSaveButton = value;
                RaisePropertyChanged(() => IsEnableRemoveFromSaveButton);
            }
        }

        bool _isEnableSavedQueryResult;
        public bool IsEnableSavedQueryResult
        {
            get { return _isEnableSavedQueryResult; }
            set
            {
                _isEnableSavedQueryResult = value;
                RaisePropertyChanged(() => IsEnableSavedQueryResult);
            }
        }

        /// <summary>
        /// Private, so the view does not bind to it.
        /// </summary>
        int NoOfPermutation
        {
            get { return _noOfPermutation; }
            set
            {
                _noOfPermutation = value;
                // CurrentNumber, SavedPosition and NoOfPermutation each recompute the buttons on
                // assignment, so the button state is decided by whichever of them is set last in a
                // step.
                CheckButtonNavigation();
            }
        }

        int _currentNumber;
        /// <summary>
        /// 1-based number of the ordering shown. In All view, 1 is the first ordering and
        /// NoOfPermutation the last.
        /// </summary>
        public int CurrentNumber
        {
            get { return _currentNumber; }
            set
            {
                _currentNumber = value;
                CheckButtonNavigation();
            }
        }

        int _savedPosition;
        /// <summary>
        /// 0 in All view. In Saved view it is the 1-based index of the shown save in
        /// SavedQueryResult, and StartTimedWalk, the tick and CheckButtonNavigation choose their
        /// end test by whether it is 0.
        /// </summary>
        public int SavedPosition
        {
            get { return _savedPosition; }
            set
            {
                _savedPosition = value;
                CheckButtonNavigation();
            }
        }

        int _mySliderValue;
        /// <summary>
        /// Interval of the timed walk, in seconds.
        /// </summary>
        public int MySliderValue
        {
            get { return _mySliderValue; }
            set
            {
                _mySliderValue = value;
                // A change while a walk runs is only flagged here. The running timer picks up the
                // new interval at its next tick.
                if (_isStartCheck)
                {
                    _isTimeChange = true;
                }
                RaisePropertyChanged(() => MySliderValue);
            }
        }

        /// <summary>
        /// Indexes of the MainDataSource columns that are permuted. Freezing a column removes its
        /// index, and unfreezing appends it again.
        /// </summary>
        List<int> _mainParameterColumns = new List<int>();
        /// <summary>
        /// Captions of all result table columns at load time, then kept in step with freezing.
        /// </summary>
        List<string> _mainParameterColumnNames = new List<string>();
        private ResultParameterViewModel _selectedResult;
        /// <summary>
        /// The cell last clicked in the grid. The color setters act on it, and it enables the color
        /// entries when it is a Parameter cell.
        /// </summary>
        public ResultParameterViewModel SelectedResult
        {
            get { return _selectedResult; }
            set
            {
                _selectedResult = value;
                RaisePropertyChanged(() => SelectedResult);
            }
        }

        private bool _isVisibleGrid;
        public bool IsVisibleGrid
        {
            get { return _isVisibleGrid; }
            set
            {
                _isVisibleGrid = value;
                RaisePropertyChanged(() => IsVisibleGrid);
            }
        }

        private bool _isVisibleMessage;
        public bool IsVisibleMessage
        {
            get { return _isVisibleMessage; }
            set
            {
                _isVisibleMessage = value;
                RaisePropertyChanged(() => IsVisibleMessage);
            }
        }

        bool _isChangeDeltedItem;
        /// <summary>
        /// True once rows have been removed but not yet handed off for saving.
        /// </summary>
        public bool IsChangeDeltedItem
        {
            get { return _isChangeDeltedItem; }
            set
            {
                _isChangeDeltedItem = value;
            }
        }
        private ObservableCollection<DeletedItemsInfo> _deletedItemsInfoAll = new ObservableCollection<DeletedItemsInfo>();
        /// <summary>
        /// Removals pending across queries. Each entry keeps its QUERY_ID, so the rebuild for a
        /// query hides only that query's removed items.
        /// </summary>
        public ObservableCollection<DeletedItemsInfo> DeletedItemsInfoAll
        {
            get { return _deletedItemsInfoAll; }
            set
            {
                _deletedItemsInfoAll = value;
                RaisePropertyChanged(() => DeletedItemsInfoAll);
            }
        }

        #endregion

        /// <summary>
        /// Commands are wired before any binding can run them. Data is loaded later, by
        /// LoadControl.
        /// </summary>
        public ResultViewModel()
        {
            CommandSetting();
            IsStackEnable = true;
        }

        /// <summary>
        /// The menu and toolbar lists are built before LoadQueries, because its SelectedQuery
        /// assignment ends in MenuItemAndToolbarSettings, which reads them.
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                IsVisibleMessage = false;
                IsVisibleGrid = false;
                LoadMenuItems();
                LoadToolbarItems();

                LoadViewTypes();
                LoadSelectionTypes();
                LoadQueries();
                // Opens the query list popup with the current selection once the lists are ready.
                LoadQuery();

                // Sends the host an empty toolbar list and no menu items.
                List<ToolbarItemViewModel> toolbarItems = new List<ToolbarItemViewModel>();
                ExecuteChildViewModelEvent(new ChildViewModelAction()
                {
                    ActionType = ActionType.UpdateMenuAndToolbarItem,
                    MenuItems = null,
                    ToolbarItems = toolbarItems
                });

            }
            catch (Exception e)
            {
                // Errors are logged and shown, not rethrown, so the control stays with whatever
                // had loaded before the failure.
                ExceptionLogManager.Instance.LogError(e, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while preparing the query results.");
            }

        }


        /// <summary>
        /// All four entries start disabled. MenuItemAndToolbarSettings enables them from the
        /// checked ids and the selected cell.
        /// </summary>
        private void LoadMenuItems()
        {
            _menuItems = new List<MenuItemViewModel>();
            _menuItems.Add(new MenuItemViewModel(MenuName.QueryResult_EditItem, false));
            _menuItems.Add(new MenuItemViewModel(MenuName.QueryResult_DeleteCheckedItems, false));
            _menuItems.Add(new MenuItemViewModel(MenuName.QueryResult_SetTextColor, false));
            _menuItems.Add(new MenuItemViewModel(MenuName.QueryResult_SetBackgroundColor, false));
        }
        private void LoadToolbarItems()
        {
            _toolbarItems = new List<ToolbarItemViewModel>();
            _toolbarItems.Add(new ToolbarItemViewModel(ToolbarName.UnmarkAll));
            _toolbarItems.Add(new ToolbarItemViewModel(ToolbarName.RemoveItem));
            _toolbarItems.Add(new ToolbarItemViewModel(ToolbarName.TextColor));
            _toolbarItems.Add(new ToolbarItemViewModel(ToolbarName.BackColor));
        }

        /// <summary>
        /// Keeps one stored color record per query, item and parameter. Any stored record for the
        /// cell is deleted and a new one holding both colors is inserted, so setting the text color
        /// keeps the back color. Nothing happens without a selected cell.
        /// </summary>
        public override void SetControlForeColor(string colorName)
        {
            if (SelectedResult != null)
            {
                SelectedResult.ForeColor = colorName;
                SaveQueryColorInfo _saveQueryColor = new SaveQueryColorInfo();

                _saveQueryColor.QUERY_ID = SelectedResult.Query_Id;
                _saveQueryColor.Item_Id = SelectedResult.Item_Id;
                _saveQueryColor.Parameter_Id = SelectedResult.Parameter_ID;
                _saveQueryColor.BackColor = SelectedResult.BackColor;
                _saveQueryColor.ForeColor = SelectedResult.ForeColor;
                SaveQueryColorTask objSaveQueryColorTask = new SaveQueryColorTask();
                objSaveQueryColorTask.Query_ID = SelectedResult.Query_Id;
                objSaveQueryColorTask.Item_Id = SelectedResult.Item_Id;
                objSaveQueryColorTask.Parameter_Id = SelectedResult.Parameter_ID;
                var storedColors = new ObservableCollection<SaveQueryColorInfo>(objSaveQueryColorTask.SelectAll());
                // The old record is deleted only when SelectAll returns any record; the insert
                // runs in either case.
                if (storedColors.Count > 0)
                {
                    objSaveQueryColorTask.DeleteData(string.Format(" WHERE Query_ID={0} and Item_Id={1} and Parameter_Id={2}", SelectedResult.Query_Id, SelectedResult.Item_Id, SelectedResult.Parameter_ID));
                }
                objSaveQueryColorTask.InsertData(_saveQueryColor);
            }
        }

        /// <summary>
        /// Same replace-then-insert as SetControlForeColor, but it changes the back color and
        /// carries over the fore color.
        /// </summary>
        public override void SetControlBackColor(string colorName)
        {
            if (SelectedResult != null)
            {
                SelectedResult.BackColor = colorName;
                SaveQueryColorInfo _saveQueryColor = new SaveQueryColorInfo();

                _saveQueryColor.QUERY_ID = SelectedResult.Query_Id;
                _saveQueryColor.Item_Id = SelectedResult.Item_Id;
                _saveQueryColor.Parameter_Id = SelectedResult.Parameter_ID;
                _saveQueryColor.BackColor = SelectedResult.BackColor;
                _saveQueryColor.ForeColor = SelectedResult.ForeColor;
                SaveQueryColorTask objSaveQueryColorTask = new SaveQueryColorTask();
                objSaveQueryColorTask.Query_ID = SelectedResult.Query_Id;
                objSaveQueryColorTask.Item_Id = SelectedResult.Item_Id;
                objSaveQueryColorTask.Parameter_Id = SelectedResult.Parameter_ID;
                var storedColors = new ObservableCollection<SaveQueryColorInfo>(objSaveQueryColorTask.SelectAll());
                if (storedColors.Count > 0)
                {
                    objSaveQueryColorTask.DeleteData(string.Format(" WHERE Query_ID={0} and Item_Id={1} and Parameter_Id={2}", SelectedResult.Query_Id, SelectedResult.Item_Id, SelectedResult.Parameter_ID));
                }
                objSaveQueryColorTask.InsertData(_saveQueryColor);
            }
        }

        #region private methods
        /// <summary>
        /// The order of this list is the order of the view choices, with All first.
        /// </summary>
        private void LoadViewTypes()
        {
            ViewTypes = new ObservableCollection<ViewType>();
            ViewTypes.Add(ViewType.All);
            ViewTypes.Add(ViewType.Saved);
        }
        private void LoadSelectionTypes()
        {
            SelectionTypes = new ObservableCollection<SelectionType>();
            SelectionTypes.Add(SelectionType.Manual);
            SelectionTypes.Add(SelectionType.Auto);
        }

        /// <summary>
        /// An Entity that is a QueryInfo with a positive id is selected at once, which runs the
        /// full load through the SelectedQuery setter.
        /// </summary>
        private void LoadQueries()
        {
            QueryTask objQueryTask = new QueryTask();
            Queries = new ObservableCollection<QueryInfo>(objQueryTask.SelectAll());

            if (Entity != null && Entity is QueryInfo && (Entity as QueryInfo).QUERY_ID > 0)
            {
                SelectedQuery = (Entity as QueryInfo);
            }
        }

        /// <summary>
        /// The popup receives Queries as its list and SelectedQuery as its current entry.
        /// </summary>
        private void LoadQuery()
        {
            QueryTask objQueryTask = new QueryTask();
            Querylist = new ObservableCollection<QueryInfo>(objQueryTask.SelectAll());

            ExecuteChildViewModelEvent(new ChildViewModelAction()
            {
                ActionType = ActionType.OpenPopupWindow,
                Entities = new ObservableCollection<BaseEntity>(Queries.OfType<BaseEntity>().ToArray()),
                Entity = SelectedQuery,
                PopupItem = PopupViewName.QueryListView
            });
        }
        /// <summary>
        /// Loads the result table for SelectedQuery and shows its first ordering, or the no-data
        /// message when the table has no rows. Frozen columns are reset.
        /// </summary>
        private void GetQueryData()
        {
            _mainParameterColumns = new List<int>();
            FreezeColumns = new List<string>();
            _mainParameterColumnNames = new List<string>();
            // _mainParameterColumns is passed in new and empty and is read afterwards as the set
            // of columns to permute.
            MainDataSource = GetQueryResultData(_mainParameterColumns);

            foreach (DataColumn col in _mainDataSource.Columns)
            {
                _mainParameterColumnNames.Add(col.Caption);
            }

            // For a moment the grid shows the raw table. The column count below is taken from it
            // before PermutationCalculation replaces the view.
            DisplayDataView = _mainDataSource.DefaultView;

            if (DisplayDataView.Count > 0)
            {
                // SavedPosition is set to 0 first, so the following assignments use the All
                // navigation rule.
                SavedPosition = 0;
                // Three columns are outside the orderings. For example, a table of 7 columns gives
                // permut(4) = 24 orderings.
                NoOfPermutation = permut(DisplayDataView.Table.Columns.Count - 3);
                CurrentNumber = 1;
                PermutationCalculation();
                PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
                // Selects the save of ordering 1 when there is one and sets Add and Remove to
                // match.
                SetSelectedPermutation();
                IsVisibleGrid = true;
                IsVisibleMessage = false;
            }
            else
            {
                IsVisibleGrid = false;
                IsVisibleMessage = true;
            }
            ShowHideLinks();
        }

        /// <summary>
        /// The column list is handed to the result task together with the query id.
        /// </summary>
        private DataTable GetQueryResultData(List<int> parameterColumns)
        {
            ResultViewTask objResultViewTask = new ResultViewTask();
            objResultViewTask.Query_ID = SelectedQuery.QUERY_ID;
            return objResultViewTask.GetQueryResult(parameterColumns);
        }
        private void GetSavedQueryResult()
        {
            SaveQueryResultTask objSaveQueryResultTask = new SaveQueryResultTask();
            objSaveQueryResultTask.Query_ID = SelectedQuery.QUERY_ID;
            SavedQueryResult = new ObservableCollection<SaveQueryResultInfo>(objSaveQueryResultTask.SelectAll());
        }

        /// <summary>
        /// Switching to Saved view steps only through saved orderings, starting at the first
        /// saved one. All view steps through every ordering from 1.
        /// </summary>
        private void BindWithSavedQueryResult()
        {
            if (SelectedViewTypes == ViewType.Saved)
            {
                SaveQueryResultTask objSaveQueryResultTask = new SaveQueryResultTask();
                objSaveQueryResultTask.Query_ID = SelectedQuery.QUERY_ID;
                SavedQueryResult = new ObservableCollection<SaveQueryResultInfo>(objSaveQueryResultTask.SelectAll());

                if (SavedQueryResult.Count > 0)
                {
                    NoOfPermutation = SavedQueryResult.Count;
                    SavedPosition = 1;
                    CurrentNumber = Convert.ToInt32(SavedQueryResult.FirstOrDefault().PermutationNumber);
                    PermutationCalculation();
                    SetSelectedPermutation();
                    PermutationDisplay = string.Format("{0}/{1}", SavedPosition, NoOfPermutation);
                }
                else
                {
                    // With no saves, the view falls back to All through the field, so the
                    // setter and this method do not run again. The message lets the view update
                    // itself.
                    _selectedViewTypes = ViewType.All;
                    Messenger.Default.Send(new NotificationMessage(NotificationMessages.SetViewType.ToString()));
                }
            }
            else
            {
                SavedPosition = 0;
                if (DisplayDataView != null && DisplayDataView.Table != null && DisplayDataView.Table.Columns.Count > 0)
                {
                    NoOfPermutation = permut(DisplayDataView.Table.Columns.Count - 3);
                }
                CurrentNumber = 1;
                PermutationCalculation();
                PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
                SetSelectedPermutation();
            }
        }
        private void CommandSetting()
        {
            StartCommand = new DelegateCommand();
            StartCommand.Executed += StartCommand_Executed;

            StopCommand = new DelegateCommand();
            StopCommand.Executed += StopCommand_Executed;

            PreviousCommand = new DelegateCommand();
            PreviousCommand.Executed += PreviousCommand_Executed;

            NextCommand = new DelegateCommand();
            NextCommand.Executed += NextCommand_Executed;

            ResetCommand = new DelegateCommand();
            ResetCommand.Executed += ResetCommand_Executed;

            NextEndCommand = new DelegateCommand();
            NextEndCommand.Executed += NextEndCommand_Executed;

            AddToSaveCommand = new DelegateCommand();
            AddToSaveCommand.Executed += AddToSaveCommand_Executed;

            RemoveFromSaveCommand = new DelegateCommand();
            RemoveFromSaveCommand.Executed += RemoveFromSaveCommand_Executed;

            SelectedCellCommand = new DelegateCommand();
            SelectedCellCommand.Executed += SelectedCellCommand_Executed;

            StackCommand = new DelegateCommand();
            StackCommand.Executed += StackCommand_Executed;

            GridColumnFreezeUnFreeze = new DelegateCommand();
            GridColumnFreezeUnFreeze.Executed += GridColumnFreezeUnFreeze_Executed;
        }

        /// <summary>
        /// Returns input factorial for an input of 1 or more by multiplying current up to input,
        /// e.g. permut(3) = 1 * 2 * 3 = 6. For 0 it returns 0, because current 1 already passes
        /// input.
        /// </summary>
        private int permut(int input)
        {
            return permut(input, 1);
        }
        /// <summary>
        /// current counts up from 1, and the innermost call returns input itself.
        /// </summary>
        private int permut(int input, int current)
        {
            if (current >= input)
            {
                return input;
            }
            else
            {
                return current * permut(input, current + 1);
            }
        }

        /// <summary>
        /// Returns the column indexes of ordering number CurrentNumber, which is element
        /// CurrentNumber - 1 of PermuteUtils.Permute's sequence. A CurrentNumber of 0 or less skips
        /// nothing and gives the first ordering; a number past the end gives an empty list.
        /// </summary>
        private List<int> ShowPermutations<T>(IEnumerable<T> input)
        {
            if (input == null) return null;
            List<int> allGroups = new List<int>();
            var permList = Reason.Common.PermuteUtils.Permute(input, input.Count()).Skip(CurrentNumber - 1).Take(1);
            foreach (var list in permList)
            {
                foreach (var item in list)
                {
                    // Each item goes through ToString and int.Parse, so it must print as an
                    // integer.
                    allGroups.Add(int.Parse(item.ToString()));
                }
            }

            return allGroups;

        }
        /// <summary>
        /// Rebuilds DisplayDataView for CurrentNumber. The column order is Select, Link, the
        /// permuted columns in the order of the ordering, then the remaining columns from index 2
        /// in table order; e.g. permutable {2,3,4} in ordering 4,2,3 gives Select, Link, col4,
        /// col2, col3, col5.
        /// </summary>
        private void PermutationCalculation()
        {
            var tempColumns = ShowPermutations(_mainParameterColumns);
            if (tempColumns != null)
            {
                List<DataColumn> _displayColumns = new List<DataColumn>();
                _displayColumns.Add(new DataColumn("Select", typeof(ResultParameterViewModel)));
                _displayColumns.Add(new DataColumn("Link", typeof(ResultParameterViewModel)));
                foreach (var targetInt in tempColumns)
                {
                    _displayColumns.Add(new DataColumn(_mainDataSource.Columns[targetInt].Caption, typeof(ResultParameterViewModel)));
                }

                // Columns outside the ordering, which are the frozen ones and the last one, follow
                // in table order. The bound is taken from the grid table shown before this
                // rebuild.
                for (int _cols = 2; _cols <= _displayDataView.Table.Columns.Count - 1; _cols++)
                {
                    if (!tempColumns.Any(q => q == _cols))
                    {
                        _displayColumns.Add(new DataColumn(_mainDataSource.Columns[_cols].Caption, typeof(ResultParameterViewModel)));
                    }
                }

                var _resultDisplayViewModel = new ResultDisplayViewModel();

                // Data is fetched again with the ordered column indexes and given to a new
                // ResultDisplayViewModel. Its check event keeps CheckedItemIDs current.
                _resultDisplayViewModel.MainDataSource = GetQueryResultData(tempColumns);
                _resultDisplayViewModel.DisplayColumns = _displayColumns;
                _resultDisplayViewModel.IsCheckedEvent += _resultDisplayViewModel_IsCheckedEvent;
                DisplayDataView = _resultDisplayViewModel.GetDisplayDataView();

                // The rebuilt grid keeps this query's marks and its removals not yet saved.
                for (int i = DisplayDataView.Count - 1; i >= 0; i--)
                {
                    // Rows are walked from the end because deleting a row drops it from the view
                    // and shifts the later indexes.
                    ResultParameterViewModel _select = DisplayDataView[i]["Select"] as ResultParameterViewModel;
                    if (DeletedItemsInfoAll.Any(q => q.QUERY_ID == SelectedQuery.QUERY_ID && q.ITEM_ID == _select.Item_Id))
                        DisplayDataView[i].Delete();
                    else
                        _select.IsChecked = CheckedItemIDs.Contains(_select.Item_Id);
                }

                // Frozen flags are reapplied to the rebuilt grid.
                ApplyTooltipOnFreezeColumn();
                ShowHideLinks();
            }
        }

        /// <summary>
        /// Selects the save whose PermutationNumber equals CurrentNumber, if there is one, and sets
        /// Add and Remove to match: a saved ordering can be removed and an unsaved one added.
        /// Nothing changes while SavedQueryResult is null.
        /// </summary>
        private void SetSelectedPermutation()
        {
            if (SavedQueryResult != null)
            {
                if (SavedQueryResult.Any(q => q.PermutationNumber == CurrentNumber))
                {
                    // In Saved view this assignment runs the setter's rebuild for the same number.
                    // The setter's guard stops the repeat when this save is already selected.
                    SelectedSavedQueryResult = SavedQueryResult.FirstOrDefault(q => q.PermutationNumber == CurrentNumber);
                    IsEnableAddToSaveButton = false;
                    IsEnableRemoveFromSaveButton = true;
                }
                else
                {
                    SelectedSavedQueryResult = null;
                    IsEnableAddToSaveButton = true;
                    IsEnableRemoveFromSaveButton = false;
                }
            }
        }

        /// <summary>
        /// Manual selection allows only manual stepping (no slider or timer). Auto allows only
        /// the timer (slider and Start). In both, Reset and Next-to-end are disabled at the first
        /// and last step.
        /// </summary>
        private void CheckButtonNavigation()
        {
            if (SelectedSelectionTypes == SelectionType.Manual)
            {
                IsEnableSlider = false;
                IsEnableStartButton = false;
                IsEnableStopButton = false;
                IsEnablePreviousButton = true;
                IsEnableNextButton = true;
                IsEnableSavedQueryResult = true;

                // Same position rule as the timer: CurrentNumber is used when SavedPosition is 0,
                // otherwise SavedPosition.
                if (SavedPosition == 0)
                {
                    // For example, CurrentNumber 1 of 24 disables Reset and Previous, and 24 of 24
                    // disables Next and Next-to-end.
                    if (CurrentNumber > 1)
                    {
                        IsEnableResetButton = true;
                        IsEnablePreviousButton = true;
                    }
                    else
                    {
                        IsEnableResetButton = false;
                        IsEnablePreviousButton = false;
                    }
                }
                else
                {
                    if (SavedPosition > 1)
                    {
                        IsEnableResetButton = true;
                        IsEnablePreviousButton = true;
                    }
                    else
                    {
                        IsEnableResetButton = false;
                        IsEnablePreviousButton = false;
                    }
                }

                if (SavedPosition == 0)
                {
                    if (CurrentNumber == NoOfPermutation)
                    {
                        IsEnableNextEndButton = false;
                        IsEnableNextButton = false;
                    }
                    else
                    {
                        IsEnableNextEndButton = true;
                        IsEnableNextButton = true;
                    }
                }
                else
                {
                    if (SavedPosition == NoOfPermutation)
                    {
                        IsEnableNextEndButton = false;
                        IsEnableNextButton = false;
                    }
                    else
                    {
                        IsEnableNextEndButton = true;
                        IsEnableNextButton = true;
                    }
                }
            }
            else if (SelectedSelectionTypes == SelectionType.Auto)
            {
                IsEnableSlider = true;
                IsEnableStartButton = true;
                // Stop is enabled only once StartTimedWalk runs.
                IsEnableStopButton = false;
                IsEnablePreviousButton = false;
                IsEnableResetButton = false;
                IsEnableNextButton = false;
                IsEnableNextEndButton = false;
                IsEnableSavedQueryResult = true;
                // Add and Remove are turned off here, but SetSelectedPermutation may turn them on
                // again after a step.
                IsEnableAddToSaveButton = false;
                IsEnableRemoveFromSaveButton = false;

                if (SavedPosition == 0)
                {
                    if (CurrentNumber > 1)
                    {
                        IsEnableResetButton = true;
                    }
                    else
                    {
                        IsEnableResetButton = false;
                    }
                }
                else
                {
                    if (SavedPosition > 1)
                    {
                        IsEnableResetButton = true;
                    }
                    else
                    {
                        IsEnableResetButton = false;
                    }
                }

                if (SavedPosition == 0)
                {
                    if (CurrentNumber == NoOfPermutation)
                    {
                        IsEnableNextEndButton = false;
                    }
                    else
                    {
                        IsEnableNextEndButton = true;
                    }
                }
                else
                {
                    if (SavedPosition == NoOfPermutation)
                    {
                        IsEnableNextEndButton = false;
                    }
                    else
                    {
                        IsEnableNextEndButton = true;
                    }
                }
            }
        }

        /// <summary>
        /// Takes a new save, appends it to SavedQueryResult and selects it; other entity types are
        /// ignored. SavedPosition and NoOfPermutation keep their values.
        /// </summary>
        public void SetNewQueryResult(BaseEntity entity)
        {
            SaveQueryResultInfo _saveQueryResultInfo = entity as SaveQueryResultInfo;
            if (_saveQueryResultInfo != null)
            {
                SavedQueryResult.Add(_saveQueryResultInfo);
                // Selecting the save runs its setter, which in Saved view rebuilds the grid for
                // the save's number.
                SelectedSavedQueryResult = _saveQueryResultInfo;
                IsEnableAddToSaveButton = false;
                IsEnableRemoveFromSaveButton = true;
            }
        }

        /// <summary>
        /// Each row with an item id above 0 adds an Item and a Link entry, plus MarkItem when the
        /// row is checked. The item shown is the selected cell's (SelectedCellCommand sets it), or
        /// the first checked one when the menu asks with no cell selected.
        /// </summary>
        public void EditItem()
        {
            ItemExamins = new List<ItemExaminInfo>();
            foreach (DataRowView _dataRow in DisplayDataView)
            {
                ResultParameterViewModel _resultModel = _dataRow["Select"] as ResultParameterViewModel;
                if (_resultModel != null && _resultModel.Item_Id > 0)
                {
                    ItemExamins.Add(new ItemExaminInfo() { ItemExamin = ItemExamin.All_items_in_current_query, Item_Id = _resultModel.Item_Id });

                    ItemExamins.Add(new ItemExaminInfo() { ItemExamin = ItemExamin.All_items_in_current_permutation, Item_Id = _resultModel.Item_Id });

                    if (_resultModel.IsChecked)
                    {
                        ItemExamins.Add(new ItemExaminInfo() { ItemExamin = ItemExamin.Checked_item_in_permutation, Item_Id = _resultModel.Item_Id });
                    }
                }
            }
            // With no selected cell and no checked rows, FirstOrDefault gives item id 0.
            ExecuteChildViewModelEvent(new ChildViewModelAction
            {
                ActionType = ActionType.OpenMenuControl,
                Entity = new ItemInfo { ITEM_ID = SelectedResult != null ? SelectedResult.Item_Id : CheckedItemIDs.FirstOrDefault(), ItemExamins = ItemExamins },
                MenuItem = MenuName.QueryResult_EditItem,
                IsRefreshItemWindow = true
            });
        }

        /// <summary>
        /// Removes the checked rows from the grid only and records them as pending. Nothing is
        /// written to the store here.
        /// </summary>
        public void RemoveItem()
        {
            // Walked from the end because Delete drops the row from the view.
            for (int i = DisplayDataView.Count - 1; i >= 0; i--)
            {
                ResultParameterViewModel _resultModel = DisplayDataView[i]["Select"] as ResultParameterViewModel;
                if (_resultModel != null && _resultModel.IsChecked)
                {
                    // Marks that deletions are pending. The next query change hands them off
                    // through SaveDeletedItemsWithTrueStatus, listed with the item names.
                    IsChangeDeltedItem = true;
                    // The item name is read from the row's ItemID cell.
                    DeletedItemsInfoAll.Add(new DeletedItemsInfo { ITEM_ID = _resultModel.Item_Id, QUERY_ID = SelectedQuery.QUERY_ID, Item_Name = (DisplayDataView[i]["ItemID"] as ResultParameterViewModel).Value });
                    CheckedItemIDs.Remove(_resultModel.Item_Id);
                    DisplayDataView[i].Delete();
                }
            }
            // The removed ids have left CheckedItemIDs, so the item entries may turn off.
            MenuItemAndToolbarSettings();
        }

        /// <summary>
        /// Opens the save popup with all pending removals, for every query. Nothing happens when
        /// the list is empty.
        /// </summary>
        private void SaveDeletedItemsWithTrueStatus()
        {
            if (DeletedItemsInfoAll.Count > 0)
            {
                var entities = new ObservableCollection<BaseEntity>(DeletedItemsInfoAll.OfType<BaseEntity>().ToArray());
                ExecuteChildViewModelEvent(new ChildViewModelAction()
                {
                    ActionType = ActionType.OpenPopupWindow,
                    Entities = entities,
                    PopupItem = PopupViewName.SaveChangestoDeletedItems
                });
            }
        }

        /// <summary>
        /// Empties the pending removals, so later rebuilds stop hiding those rows and query changes
        /// stop offering them.
        /// </summary>
        public void AfterSaveChangestoDeletedItems()
        {
            DeletedItemsInfoAll.Clear();
            IsChangeDeltedItem = false;
        }

        /// <summary>
        /// Writes the field directly so the query is switched back without the setter reloading
        /// data; its removals stay pending. The message tells the view to show the restored query.
        /// </summary>
        public void SetPreviousQuery()
        {
              _SelectedQuery = Queries.FirstOrDefault(q => q.QUERY_ID == _previouseQuery_Id);
            Messenger.Default.Send(new NotificationMessage(NotificationMessages.SetPreviousQuery.ToString()));
        }

        /// <summary>
        /// Handles Save As for the pending removals. Each one is stored under the new query id and
        /// marked temporary, then the new query is added and selected.
        /// </summary>
        public void SetNewQuery(BaseEntity entity)
        {
            QueryInfo _queryInfo = entity as QueryInfo;
            if (_queryInfo != null)
            {
                // Cleared first, so the SelectedQuery assignment below does not offer the removals
                // again.
                IsChangeDeltedItem = false;
                // Save As: the removals are stored for the new copy, which then opens without them.
                foreach (DeletedItemsInfo _deletedItem in DeletedItemsInfoAll)
                {
                    _deletedItem.QUERY_ID = _queryInfo.QUERY_ID;
                    _deletedItem.IS_TEMPORARY = true;
                    new DeletedItemsTask().InsertData(_deletedItem);
                }
                Queries.Add(_queryInfo);
                SelectedQuery = _queryInfo;
                // Cleared only after the switch, because the rebuild inside it hides the rows
                // whose entries now carry the new query id.
                DeletedItemsInfoAll.Clear();
            }
        }

        public void SelectedQueryChange(QueryInfo queryInfo)
        {
            SelectedQuery = queryInfo;
        }

        /// <summary>
        /// The configuration decides whether the Link column is shown. This runs after every load
        /// and rebuild.
        /// </summary>
        public void ShowHideLinks()
        {
            if (ApplicationConfiguration.ShowLinksColumn)
            {
                Messenger.Default.Send(new NotificationMessage(NotificationMessages.ShowLink.ToString()));
            }
            else
            {
                Messenger.Default.Send(new NotificationMessage(NotificationMessages.HideLink.ToString()));
            }
        }

        #region EventHandler

        /// <summary>
        /// Keeps CheckedItemIDs a set: a check adds the id once and an uncheck removes it.
        /// </summary>
        void _resultDisplayViewModel_IsCheckedEvent(Int64 item_Id, bool isChecked)
        {
            if (isChecked)
            {
                if (!CheckedItemIDs.Any(q => q == item_Id))
                    CheckedItemIDs.Add(item_Id);
            }
            else
            {
                if (CheckedItemIDs.Any(q => q == item_Id))
                    CheckedItemIDs.Remove(item_Id);
            }
            MenuItemAndToolbarSettings();
        }

        void StartCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {

            StartTimedWalk();
        }

        /// <summary>
        /// Starts the timed walk through orderings, unless the walk is already at its last step.
        /// SavedPosition 0 means All stepping, where the end is CurrentNumber == NoOfPermutation.
        /// A SavedPosition of 1 or more means stepping through the saved list, where the end is
        /// SavedPosition == NoOfPermutation.
        /// </summary>
        private void StartTimedWalk()
        {
            // For example, CurrentNumber 24 of 24 in All view, or SavedPosition 5 of 5 in Saved
            // view, leaves the walk off and the buttons unchanged.
            if (CurrentNumber == NoOfPermutation && SavedPosition == 0)
            {
                _isStartCheck = false;
                return;
            }
            else if (SavedPosition == NoOfPermutation && SavedPosition >= 1)
            {
                _isStartCheck = false;
                return;
            }

            // A timer left from an earlier walk is stopped, so two timers never tick together.
            if (_timer != null)
            {
                _timer.Stop();
            }
            _isStartCheck = true;
            // Buttons that could change the position or the saves stay off for the length of the
            // walk.
            IsEnableStopButton = true;
            IsEnableStartButton = false;
            IsEnableNextEndButton = false;
            IsEnableResetButton = false;
            IsEnableAddToSaveButton = false;
            IsEnableRemoveFromSaveButton = false;
            IsEnableSavedQueryResult = false;
            if (_isStartCheck)
            {
                _timer = new System.Windows.Threading.DispatcherTimer();
                // A slider value of 3, for example, ticks every 3 seconds. The value is read only
                // here.
                _timer.Interval = TimeSpan.FromSeconds(MySliderValue);
                _timer.Tick -= _timer_Tick;
                _timer.Tick += _timer_Tick;
                _timer.Start();
            }
            else
            {
                IsEnableStopButton = false;
                _timer.Stop();
            }
        }

        /// <summary>
        /// The grid is rebuilt first, then the new CurrentNumber is matched to a save.
        /// </summary>
        private void DisplayCurrentPermutation()
        {
            PermutationCalculation();
            SetSelectedPermutation();
        }

        /// <summary>
        /// Shows the current ordering again from the dataset, e.g. after an item was saved in the
        /// item window.
        /// </summary>
        public override void RefreshData(BaseEntity entity)
        {
            DisplayCurrentPermutation();
        }

        /// <summary>
        /// Each tick advances one step as Next does and rebuilds the grid. It stops when Stop was
        /// pressed or the end is reached.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            if (SelectedViewTypes == ViewType.Saved)
            {
                // In Saved view the step moves only while saves remain after SavedPosition.
                if (SavedQueryResult.Count > SavedPosition)
                {
                    SavedPosition += 1;
                    // SavedPosition is 1-based, so element SavedPosition - 1 is the save now
                    // shown.
                    CurrentNumber = Convert.ToInt32(SavedQueryResult.ElementAt(SavedPosition - 1).PermutationNumber);
                    PermutationDisplay = string.Format("{0}/{1}", SavedPosition, NoOfPermutation);
                }
            }
            else
            {
                // All view increments here. The start check and the end test below keep the number
                // within NoOfPermutation.
                CurrentNumber += 1;
                PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
            }

            DisplayCurrentPermutation();
            IsEnableStopButton = true;
            IsEnableStartButton = false;
            IsEnableNextEndButton = false;
            IsEnableResetButton = false;
            IsEnableAddToSaveButton = false;
            IsEnableRemoveFromSaveButton = false;
            IsEnableSavedQueryResult = false;

            // For example, in All view the ticks move 1, 2, up to 24 and stop after the tick that
            // shows 24, and CheckButtonNavigation then restores the buttons.
            if (SavedPosition == 0)
            {
                if (!_isStartCheck || CurrentNumber == NoOfPermutation)
                {
                    _isStartCheck = false;
                    CheckButtonNavigation();
                    _timer.Stop();
                }
            }
            else
            {
                if (!_isStartCheck || SavedPosition == NoOfPermutation)
                {
                    _isStartCheck = false;
                    CheckButtonNavigation();
                    _timer.Stop();
                }
            }

            // The new interval takes effect by stopping this timer and starting a fresh walk.
            // StartTimedWalk does nothing if the step just shown was the last.
            if (_isTimeChange)
            {
                _isTimeChange = false;
                _isStartCheck = false;
                _timer.Stop();
                StartTimedWalk();
            }
        }

        /// <summary>
        /// Only clears the flags, also a pending slider change, which would otherwise start a new
        /// timer. The running timer sees it on its next tick and stops there, after showing one
        /// more step.
        /// </summary>
        void StopCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            _isStartCheck = false;
            _isTimeChange = false;
            CheckButtonNavigation();
        }

        /// <summary>
        /// In Saved view the step back needs SavedPosition &gt; 1, so the saved list index stays at
        /// 0 or above. In All view there is no lower bound here; it relies on the Previous
        /// button being disabled at 1.
        /// </summary>
        void PreviousCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (SelectedViewTypes == ViewType.Saved)
            {
                if (SavedQueryResult.Count >= SavedPosition && SavedPosition > 1)
                {
                    SavedPosition -= 1;
                    CurrentNumber = Convert.ToInt32(SavedQueryResult.ElementAt(SavedPosition - 1).PermutationNumber);
                    PermutationDisplay = string.Format("{0}/{1}", SavedPosition, NoOfPermutation);
                }
            }
            else
            {
                CurrentNumber -= 1;
                PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
            }
            DisplayCurrentPermutation();
        }

        /// <summary>
        /// In Saved view the step moves only while a later save exists. In All view there is no
        /// upper bound here; it relies on Next being disabled at the last ordering.
        /// </summary>
        void NextCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (SelectedViewTypes == ViewType.Saved)
            {
                if (SavedQueryResult.Count > SavedPosition)
                {
                    SavedPosition += 1;
                    CurrentNumber = Convert.ToInt32(SavedQueryResult.ElementAt(SavedPosition - 1).PermutationNumber);
                    PermutationDisplay = string.Format("{0}/{1}", SavedPosition, NoOfPermutation);
                }
            }
            else
            {
                CurrentNumber += 1;
                PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
            }
            DisplayCurrentPermutation();
        }

        /// <summary>
        /// Goes to the first save, or to ordering 1 in All view. In Saved view with no saves, only
        /// the rebuild runs.
        /// </summary>
        void ResetCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (SelectedViewTypes == ViewType.Saved)
            {
                if (SavedQueryResult.Count > 0)
                {
                    SavedPosition = 1;
                    CurrentNumber = Convert.ToInt32(SavedQueryResult.ElementAt(SavedPosition - 1).PermutationNumber);
                    PermutationDisplay = string.Format("{0}/{1}", SavedPosition, NoOfPermutation);
                }
            }
            else
            {
                CurrentNumber = 1;
                PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
            }
            DisplayCurrentPermutation();

        }

        /// <summary>
        /// In Saved view the end is the last save in the list; NoOfPermutation no longer equals
        /// the saved count once a save is removed or a column is frozen.
        /// </summary>
        void NextEndCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (SelectedViewTypes == ViewType.Saved)
            {
                if (SavedQueryResult.Count > 0)
                {
                    SavedPosition = SavedQueryResult.Count;
                    CurrentNumber = Convert.ToInt32(SavedQueryResult.ElementAt(SavedPosition - 1).PermutationNumber);
                    PermutationDisplay = string.Format("{0}/{1}", SavedPosition, NoOfPermutation);
                }
            }
            else
            {
                CurrentNumber = NoOfPermutation;
                PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
            }
            DisplayCurrentPermutation();
        }

        /// <summary>
        /// Stores nothing itself. The popup receives the query id and the ordering number shown.
        /// </summary>
        void AddToSaveCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            SaveQueryResultInfo _saveQueryResultInfo = new SaveQueryResultInfo();
            _saveQueryResultInfo.QUERY_ID = SelectedQuery.QUERY_ID;
            _saveQueryResultInfo.PermutationNumber = CurrentNumber;
            ExecuteChildViewModelEvent(new ChildViewModelAction()
            {
                ActionType = ActionType.OpenPopupWindow,
                Entity = _saveQueryResultInfo,
                PopupItem = PopupViewName.AddPermutation
            });
        }

        /// <summary>
        /// Deletes the selected save from the store by Save_ID and removes it from the list.
        /// SavedPosition and NoOfPermutation keep their values.
        /// </summary>
        void RemoveFromSaveCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            SaveQueryResultTask objSaveQueryResultTask = new SaveQueryResultTask();
            objSaveQueryResultTask.DeleteData(string.Format(" Where [Save_ID] = {0}", SelectedSavedQueryResult.Save_ID));
            SavedQueryResult.Remove(SelectedSavedQueryResult);
            SelectedSavedQueryResult = null;
            IsEnableAddToSaveButton = true;
            IsEnableRemoveFromSaveButton = false;
        }

        /// <summary>
        /// Any clicked cell becomes SelectedResult. An Item_ID cell also opens the item editor and
        /// brings that item to the front.
        /// </summary>
        void SelectedCellCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            ResultParameterViewModel _resultParameterViewModel = e.Parameter as ResultParameterViewModel;

            if (_resultParameterViewModel != null)
            {
                SelectedResult = _resultParameterViewModel;
            }
            if (_resultParameterViewModel != null && _resultParameterViewModel.ViewFieldType == ViewFieldType.Item_ID)
            {
                // SelectedResult is already set, so EditItem uses this cell's item.
                EditItem();
                ExecuteChildViewModelEvent(new ChildViewModelAction
                {
                    ActionType = ActionType.DisplayItemOnTop,
                    Entity = new ItemInfo() { ITEM_ID = _resultParameterViewModel.Item_Id }
                });
            }
            MenuItemAndToolbarSettings();
        }

        void StackCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                ExecuteChildViewModelEvent(new ChildViewModelAction
                {
                    ActionType = ActionType.OpenMenuControl,
                    Entity = Entity,
                    MenuItem = MenuName.Queries_Stack,
                    IsOpenInDiffrentWindow = true
                });
                // The Stack button is disabled only when the action went through without an
                // exception.
                IsStackEnable = false;
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while using the stack command for the query.");
            }
        }

        /// <summary>
        /// Finds the column whose caption matches the parameter, ignoring case, among indexes 2 to
        /// count - 2. The first two columns and the last column cannot be frozen.
        /// </summary>
        void GridColumnFreezeUnFreeze_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            if (e != null)
            {
                string _freezeColumnName = e.Parameter.ToString();
                int _columnIndex = -1;
                bool isFreezable = false;
                foreach (DataColumn column in MainDataSource.Columns)
                {
                    _columnIndex = _columnIndex + 1;
                    // The index counts MainDataSource columns, while the upper bound comes from
                    // DisplayDataView's table.
                    if (_columnIndex > 1 && _columnIndex < DisplayDataView.Table.Columns.Count - 1
                        && column.Caption.Equals(e.Parameter.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        isFreezable = true;
                        break;
                    }
                }

                if (isFreezable)
                {
                    // A frozen column is unfrozen and its index appended to the end of
                    // _mainParameterColumns. Any other column is frozen and its index removed.
                    if (FreezeColumns.Any(q => q == _freezeColumnName))
                    {
                        FreezeColumns.Remove(_freezeColumnName);
                        _mainParameterColumnNames.Add(_freezeColumnName);
                        _mainParameterColumns.Add(_columnIndex);
                    }
                    else
                    {
                        FreezeColumns.Add(_freezeColumnName);
                        _mainParameterColumnNames.Remove(_freezeColumnName);
                        _mainParameterColumns.Remove(_columnIndex);
                    }

                    // For example, 4 permutable columns give 24 orderings; freezing one leaves 3
                    // and so 6 orderings, and a CurrentNumber of 20 is clamped to 6. Freezing
                    // every column gives permut(0) = 0, and CurrentNumber becomes 0.
                    NoOfPermutation = permut(_mainParameterColumns.Count);

                    if (CurrentNumber > NoOfPermutation)
                    {
                        CurrentNumber = NoOfPermutation;
                    }
                    else if (CurrentNumber <= 0)
                    {
                        CurrentNumber = 1;
                    }
                    // The grid is not rebuilt here. Only the freeze flags and the display text
                    // change until the next step.
                    PermutationDisplay = string.Format("{0}/{1}", CurrentNumber, NoOfPermutation);
                    ApplyTooltipOnFreezeColumn();
                }
            }
        }

        /// <summary>
        /// Sets IsFreezeColumn true on each row's cells in frozen columns and false on cells in
        /// permutable columns, then notifies the view.
        /// </summary>
        private void ApplyTooltipOnFreezeColumn()
        {
            foreach (DataRowView dataRow in DisplayDataView)
            {

                foreach (string frezzeColumn in FreezeColumns)
                {
                    // A frozen caption whose cell is not a ResultParameterViewModel is skipped.
                    ResultParameterViewModel _resultParameterViewModel = dataRow[frezzeColumn] as ResultParameterViewModel;
                    if (_resultParameterViewModel != null)
                    {
                        _resultParameterViewModel.IsFreezeColumn = true;
                    }
                }

                foreach (int currentColumn in _mainParameterColumns)
                {
                    ResultParameterViewModel _resultParameterViewModel = dataRow[MainDataSource.Columns[currentColumn].Caption] as ResultParameterViewModel;
                    if (_resultParameterViewModel != null)
                    {
                        _resultParameterViewModel.IsFreezeColumn = false;
                    }
                }
            }

            Messenger.Default.Send(new NotificationMessage(NotificationMessages.ColumnFreezeUnFreeze.ToString()));
        }

        /// <summary>
        /// Item entries (edit, delete checked, unmark all) need at least one checked row, color
        /// entries need a selected Parameter cell, and Remove needs any row in the grid. The
        /// updated lists are then pushed to the host.
        /// </summary>
        private void MenuItemAndToolbarSettings()
        {
            bool _isEnableItem = CheckedItemIDs != null && CheckedItemIDs.Count > 0;
            bool _isEnableColor = SelectedResult != null && SelectedResult.ViewFieldType == ViewFieldType.Parameter;
            // The range test follows the declaration order of MenuName, so any entries declared
            // between these two bounds are included too.
            if (_menuItems.Any(q => q.MenuName >= MenuName.QueryResult_EditItem && q.MenuName <= MenuName.QueryResult_DeleteCheckedItems))
            {
                _menuItems.Where(q => q.MenuName >= MenuName.QueryResult_EditItem && q.MenuName <= MenuName.QueryResult_DeleteCheckedItems).Update(q => q.IsEnabled = _isEnableItem);
            }
            // This range holds only UnmarkAll.
            if (_toolbarItems.Any(q => q.ToolbarName >= ToolbarName.UnmarkAll && q.ToolbarName <= ToolbarName.UnmarkAll))
            {
                _toolbarItems.Where(q => q.ToolbarName >= ToolbarName.UnmarkAll && q.ToolbarName <= ToolbarName.UnmarkAll).Update(q => q.IsEnabled = _isEnableItem);
            }

            if (_menuItems.Any(q => q.MenuName >= MenuName.QueryResult_SetTextColor && q.MenuName <= MenuName.QueryResult_SetBackgroundColor))
            {
                _menuItems.Where(q => q.MenuName >= MenuName.QueryResult_SetTextColor && q.MenuName <= MenuName.QueryResult_SetBackgroundColor).Update(q => q.IsEnabled = _isEnableColor);
            }
            if (_toolbarItems.Any(q => q.ToolbarName >= ToolbarName.TextColor && q.ToolbarName <= ToolbarName.BackColor))
            {
                _toolbarItems.Where(q => q.ToolbarName >= ToolbarName.TextColor && q.ToolbarName <= ToolbarName.BackColor).Update(q => q.IsEnabled = _isEnableColor);
            }
            if (_toolbarItems.Any(q => q.ToolbarName >= ToolbarName.RemoveItem && q.ToolbarName <= ToolbarName.RemoveItem))
            {
                _toolbarItems.Where(q => q.ToolbarName >= ToolbarName.RemoveItem && q.ToolbarName <= ToolbarName.RemoveItem).Update(q => q.IsEnabled = DisplayDataView.Count > 0);
            }
            ExecuteChildViewModelEvent(new ChildViewModelAction()
            {
                ActionType = ActionType.UpdateMenuAndToolbarItem,

                MenuItems = _menuItems,
                ToolbarItems = _toolbarItems
            });
        }

        #endregion

        /// <summary>
        /// Sets every row's check to markAll. CheckedItemIDs is not changed directly here.
        /// </summary>
        internal void MarkUnMarkItems(bool markAll)
        {
            foreach (DataRowView dataRow in DisplayDataView)
            {
                ResultParameterViewModel _resultParameterViewModel = dataRow["Select"] as ResultParameterViewModel;
                if (_resultParameterViewModel != null)
                {
                    _resultParameterViewModel.IsChecked = markAll;
                }
            }
        }

        #endregion
    }
}
