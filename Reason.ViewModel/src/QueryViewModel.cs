/*
 * Backs the query editor screen. It loads every stored query through QueryTask, keeps one
 * selected, and exposes that query's condition and sort-order lists for binding. The constructor
 * creates the commands and wires each to a handler. A handler either edits the in-memory queries,
 * opens a popup, or asks the host to open another menu control through ExecuteChildViewModelEvent.
 * Edits set the shared IsChange flag, and the navigation commands check it and go through
 * CloseControl, which saves through SaveData: each query is written, then its condition,
 * condition-value and sort-order rows are replaced. Changing Queries, SelectedQuery or
 * SelectedIndex reruns CheckButtonNavigation, which sets the toolbar enable flags and notifies the
 * host.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;


namespace Reason.ViewModel
{
    public class QueryViewModel : BaseChildViewModel
    {
        //Properties
        private bool _IsChange = false;
        /// <summary>
        /// CommandSetting creates each command and attaches its handler, and the constructor runs
        /// it. The setters are public, so a command object assigned later arrives without a handler
        /// attached.
        /// </summary>
        public DelegateCommand NewCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand ItemsCommand { get; set; }
        public DelegateCommand TableCommand { get; set; }
        public DelegateCommand StackCommand { get; set; }
        public DelegateCommand TableStackCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand MultipleValuePopup { get; set; }
        public DelegateCommand ChooseParametersToView { get; set; }
        public DelegateCommand ShowDetailCommand { get; set; }
        public DelegateCommand SaveCommand { get; set; }
        public DelegateCommand UpCommand { get; set; }
        public DelegateCommand DownCommand { get; set; }
        public DelegateCommand SaveAsCommand { get; set; }
        /// <summary>
        /// Page-wide unsaved-edits flag. Renaming, reordering, filtering, new, delete and Save As
        /// set it. A successful save in CloseControl and SaveCondition clear it. The navigation
        /// handlers read it to decide whether to save before leaving. It raises no change notice.
        /// </summary>
        public bool IsChange
        {
            get { return _IsChange; }
            set { _IsChange = value; }
        }

        /// <summary>
        /// Only the Table Stack handler sets it, before its unsaved-edits check, so it stays true
        /// even when that navigation is then cancelled.
        /// </summary>
        public bool bViewItemClicked { get; set; } = false;

        private bool _isEnableUpButton;
        /// <summary>
        /// Set by CheckButtonNavigation from SelectedIndex, and forced off there when Queries is
        /// empty.
        /// </summary>
        public bool IsEnableUpButton
        {
            get
            {
                return _isEnableUpButton;
            }
            set
            {
                _isEnableUpButton = value;
                RaisePropertyChanged(() => this.IsEnableUpButton);
            }
        }

        private bool _isEnableDownButton;
        public bool IsEnableDownButton
        {
            get
            {
                return _isEnableDownButton;
            }
            set
            {
                _isEnableDownButton = value;
                RaisePropertyChanged(() => this.IsEnableDownButton);
            }
        }

        private bool _isShowDetail;
        /// <summary>
        /// True narrows the value column to 50 and labels the button "Show Detail". False widens it
        /// to 150 and labels it "Hide Detail". Because the label setter also sends the resize
        /// message, every assignment here ends in a resize notice, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsShowDetail
        {
            get
            {
                return _isShowDetail;
            }
            set
            {
                _isShowDetail = value;
                if (value)
                {
                    this.ValueWidth = 50;
                    this.BtnShowDetailText = "Show Detail";
                }
                else
                {
                    this.ValueWidth = 150;
                    this.BtnShowDetailText = "Hide Detail";
                }
                RaisePropertyChanged(() => this.IsShowDetail);
            }
        }

        private string _btnShowDetailText;
        public string BtnShowDetailText
        {
            get
            {
                return _btnShowDetailText;
            }
            set
            {
                _btnShowDetailText = value;
                RaisePropertyChanged(() => this.BtnShowDetailText);
                // Sent on every assignment, including one that keeps the same text. A recipient
                // registered with the default messenger gets it after ValueWidth has already
                // changed, because IsShowDetail sets the width before the text.
                Messenger.Default.Send(new NotificationMessage("ResizeTheValueColumn"));
            }
        }

        /// <summary>
        /// Only wires the commands; LoadControl fills Queries later, so Queries stays null until
        /// then.
        /// </summary>
        public QueryViewModel()
        {
            CommandSetting();
        }

        private bool _isEnableDeleteButton;
        public bool IsEnableDeleteButton
        {
            get
            {
                return _isEnableDeleteButton;
            }
            set
            {
                _isEnableDeleteButton = value;
                RaisePropertyChanged(() => this.IsEnableDeleteButton);
            }
        }

        private bool _isEnableSaveButton;
        public bool IsEnableSaveButton
        {
            get
            {
                return _isEnableSaveButton;
            }
            set
            {
                _isEnableSaveButton = value;
                RaisePropertyChanged(() => this.IsEnableSaveButton);
            }
        }

        private bool _isEnableChooseParameterButton;
        public bool IsEnableChooseParameterButton
        {
            get
            {
                return _isEnableChooseParameterButton;
            }
            set
            {
                _isEnableChooseParameterButton = value;
                RaisePropertyChanged(() => this.IsEnableChooseParameterButton);
            }
        }

        private bool _isEnableShowDetailButton;
        public bool IsEnableShowDetailButton
        {
            get
            {
                return _isEnableShowDetailButton;
            }
            set
            {
                _isEnableShowDetailButton = value;
                RaisePropertyChanged(() => this.IsEnableShowDetailButton);
            }
        }

        private bool _isEnableSaveAsButton;
        public bool IsEnableSaveAsButton
        {
            get
            {
                return _isEnableSaveAsButton;
            }
            set
            {
                _isEnableSaveAsButton = value;
                RaisePropertyChanged(() => this.IsEnableSaveAsButton);
            }
        }

        private ObservableCollection<QueryInfo> _queries;
        /// <summary>
        /// Must not be set to null: the setter reruns CheckButtonNavigation, which reads
        /// Queries.Count. An empty list turns delete, save and the other toolbar flags off. The
        /// setter raises no change notice of its own.
        /// </summary>
        public ObservableCollection<QueryInfo> Queries
        {
            get
            {
                return _queries;
            }
            set
            {
                _queries = value;
                CheckButtonNavigation();
            }
        }

        /// <summary>
        /// Starts as a blank QueryInfo assigned to the field directly, so the setter and its button
        /// check do not run before Queries exists.
        /// </summary>
        private QueryInfo _selectedQuery= new QueryInfo();
        /// <summary>
        /// Conditions, SortOrder and IsEnableStackAndView are computed from the selected query and
        /// have no fields of their own, so the setter raises their notices here. It then runs
        /// CheckButtonNavigation, so Queries must be loaded before any query is selected.
        /// </summary>
        public QueryInfo SelectedQuery
        {
            get
            {
                return _selectedQuery;
            }
            set
            {
                _selectedQuery = value;
                RaisePropertyChanged(() => this.SelectedQuery);
                RaisePropertyChanged(() => this.Conditions);
                RaisePropertyChanged(() => this.SortOrder);
                RaisePropertyChanged(() => this.IsEnableStackAndView);
                CheckButtonNavigation();
            }
        }

        /// <summary>
        /// Null when no query is selected. FilterAfterChooseParameterToView and MultipleValuePopup
        /// use it without a null check, so they assume a selection exists.
        /// </summary>
        public ObservableCollection<ConditionInfo> Conditions
        {
            get
            {
                if (SelectedQuery == null)
                    return null;
                return SelectedQuery.Conditions;
            }
        }

        private double _valueWidth;
        /// <summary>
        /// Set to 50 or 150 by IsShowDetail.
        /// </summary>
        public double ValueWidth
        {
            get
            {
                return _valueWidth;
            }
            set
            {
                _valueWidth = value;
                RaisePropertyChanged(() => this.ValueWidth);
            }
        }

        private ConditionInfo _selectedCondition;
        public ConditionInfo SelectedCondition
        {
            get
            {
                return _selectedCondition;
            }
            set
            {
                _selectedCondition = value;
                RaisePropertyChanged(() => this.SelectedCondition);
            }
        }

        /// <summary>
        /// Passes through to the selected query's list. The setter does nothing when no query is
        /// selected. Otherwise it replaces the list and notifies the sort grid, the selected row
        /// and the conditions. ChangeSortOrderPosition relies on this setter to store its reordered
        /// list.
        /// </summary>
        public ObservableCollection<SortOrderInfo> SortOrder
        {
            get
            {
                if (SelectedQuery == null)
                    return null;
                return SelectedQuery.SortOrder;
            }
            set
            {
                if (SelectedQuery != null)
                {
                    SelectedQuery.SortOrder = value;
                    RaisePropertyChanged(() => this.SortOrder);
                    RaisePropertyChanged(() => this.SelectedSortOrder);
                    RaisePropertyChanged(() => this.SelectedQuery.Conditions);
                }
            }
        }

        private SortOrderInfo _selectedSortOrder;
        /// <summary>
        /// The row that Up and Down move; ChangeSortOrderPosition does nothing while this is null.
        /// </summary>
        public SortOrderInfo SelectedSortOrder
        {
            get
            {
                return _selectedSortOrder;
            }
            set
            {
                _selectedSortOrder = value;
                RaisePropertyChanged(() => this.SelectedSortOrder);
            }
        }

        private int _selectedIndex;
        /// <summary>
        /// CheckButtonNavigation treats this as an index into SortOrder, with -1 for no selection.
        /// Up is disabled at 0 and at -1, and Down is disabled at SortOrder.Count() - 1 and at -1.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                RaisePropertyChanged(() => this.SelectedIndex);
                CheckButtonNavigation();
            }
        }

        private string _tempQueryName;
        /// <summary>
        /// Name editor binding. The getter shows the selected query's name and uses the stored
        /// field only when nothing is selected. The setter also stores the value in the field,
        /// writes it through to the selected query and sets IsChange. It raises the SelectedQuery
        /// notice rather than its own.
        /// </summary>
        public string TempQueryName
        {
            get
            {
                if (SelectedQuery != null)
                    return SelectedQuery.Name;
                else
                    return _tempQueryName;
            }
            set
            {
                _tempQueryName = value;
                if (SelectedQuery != null)
                {
                    SelectedQuery.Name = value;
                    IsChange = true;
                }
                RaisePropertyChanged(() => this.SelectedQuery);
            }
        }
        /// <summary>
        /// True only when at least one query is loaded and one is selected. Its notice is raised
        /// only from the SelectedQuery setter.
        /// </summary>
        public bool IsEnableStackAndView
        {
            get
            {
                return ((Queries!=null &&  Queries.Count > 0) && SelectedQuery != null); 
            }
        }

        /// <summary>
        /// Sets IsShowDetail first, so the value column opens at width 50 with the "Show Detail"
        /// label. It then loads Queries before choosing a selection, because the SelectedQuery
        /// setter reads Queries.
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                IsShowDetail = true;
                QueryTask queryTask = new QueryTask();
                Queries = new ObservableCollection<QueryInfo>(queryTask.SelectAll());
                // Opens on the query passed in when it has a stored ID; a query without one (Queries >
                // New Query) opens a new query. Otherwise it opens on the first query, or on null when
                // the list is empty.
                if (Entity != null && Entity is QueryInfo && (Entity as QueryInfo).QUERY_ID > 0)
                {
                    // FirstOrDefault gives null when the ID is not among the loaded queries, and
                    // the page then opens with nothing selected.
                    SelectedQuery = Queries.FirstOrDefault(q => q.QUERY_ID == (Entity as QueryInfo).QUERY_ID);
                }
                else if (Entity is QueryInfo)
                {
                    // NewQuery selects a blank QueryInfo and sets IsChange at once. The query it
                    // builds replaces the blank one only when it has at least one condition.
                    NewQuery();
                }
                else
                {
                    SelectedQuery = Queries.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while loading the Query window.");
            }
        }

        /// <summary>
        /// Returns true when there is nothing to save. With ManualSaving off, edits are saved with
        /// no prompt. For example, with ManualSaving on and the user choosing Yes, a failed
        /// SaveData returns false here and leaves IsChange true.
        /// </summary>
        public override bool CloseControl()
        {
            bool bolRetVal = true;
            // Returns false when the user cancels or the save fails. Choosing No leaves IsChange set
            // and still allows the close.
            if (IsChange)
            {
                if (ApplicationConfiguration.ManualSaving)
                {
                    var result = MessageBox.Show("Changes have been made.\n\nSave changes?", "Save Changes", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        bolRetVal = SaveData();
                        // A successful save clears the flag, and a failed one keeps it set, so the
                        // next navigation check still sees unsaved work.
                        IsChange = !bolRetVal;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
                else
                {
                    bolRetVal = SaveData();
                    IsChange = !bolRetVal;
                }
            }
            return bolRetVal;
        }

        /// <summary>
        /// Writes every loaded query, not only the selected one. A QUERY_ID of 0 means never
        /// stored, so that query is inserted and takes the ID the insert returns. Any other ID is
        /// updated. The ID must be in place before the child rows are saved, because SaveCondition
        /// and SaveSortOrder copy it onto each row.
        /// </summary>
        public override bool SaveData()
        {
            try
            {
                QueryTask queryTask = new QueryTask();
                // A null list, as before LoadControl runs, saves nothing and still returns true.
                if (Queries != null)
                {
                    foreach (var query in Queries)
                    {
                        if (query.QUERY_ID == 0)
                        {
                            // The ID is stored back on the object, so a later SaveData updates
                            // this query instead of inserting it again.
                            query.QUERY_ID = queryTask.InsertData(query);
                        }
                        else
                        {
                            queryTask.UpdateData(query, string.Format(" Where [QUERY_ID] = {0}", query.QUERY_ID));
                        }
                        if (query.Conditions != null)
                        {
                            // Child rows are replaced on every save for every query whose lists
                            // are not empty, whether or not that query was edited.
                            SaveCondition(query.Conditions, query);
                        }
                        if (query.SortOrder != null)
                        {
                            SaveSortOrder(query.SortOrder, query);
                        }
                    }
                }
                // Errors inside SaveCondition and SaveSortOrder are reported there and passed on,
                // so a failure in either ends in the catch below and returns false.
                return true;
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving a Query.");
                // SaveCondition may have cleared it before the step that failed.
                IsChange = true;
            }
            return false;
        }

        #region Commands always Subscribe

        /// <summary>
        /// Most handlers below log an error and show a message rather than let it escape the
        /// command. Show Detail is the one with no such wrapper.
        /// </summary>
        private void NewCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                NewQuery();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while creating a new Query.");
            }
        }

        private void DeleteCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                DeleteQuery();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while deleting a Query.");
            }
        }

        private void ItemsCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // CloseControl saves or prompts here. A false result, from Cancel or a failed
                // save, keeps the user on this page. With no edits, navigation goes straight
                // through.
                if (IsChange && !CloseControl())
                    return;
                ExecuteChildViewModelEvent(new ChildViewModelAction()
                {
                    ActionType = Common.Enums.ActionType.OpenMenuControl,
                    Entity = Entity,
                    MenuItem = Common.Enums.MenuName.Data_Items
                });
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while navigating away from the Query window.");
            }
        }

        private void TableCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (IsChange && !CloseControl())
                    return;
                // Table and Stack views get the selected query. The Items and Close actions pass
                // on the entity this window was opened with.
                ExecuteChildViewModelEvent(new ChildViewModelAction()
                {
                    ActionType = Common.Enums.ActionType.OpenMenuControl,
                    Entity = SelectedQuery,
                    MenuItem = Common.Enums.MenuName.Queries_RunQuery
                });
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while navigating away from the Query window (Table).");
            }
        }

        private void StackCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // SelectedQuery can be null here when the list is empty; the action carries it as
                // it is.
                if (IsChange && !CloseControl())
                    return;
                ExecuteChildViewModelEvent(new ChildViewModelAction()
                {
                    ActionType = Common.Enums.ActionType.OpenMenuControl,
                    Entity = SelectedQuery,
                    MenuItem = Common.Enums.MenuName.Queries_Stack
                });
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while navigating away from the Query window (Stack).");
            }
        }

        private void TableStackCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            bViewItemClicked = true;
            try
            {
                if (IsChange && !CloseControl())
                    return;
                // Same target menu as the Table command, with StackView added as the popup to
                // open.
                ExecuteChildViewModelEvent(new ChildViewModelAction()
                {
                    ActionType = Common.Enums.ActionType.OpenMenuControl,
                    Entity = SelectedQuery,
                    MenuItem = Common.Enums.MenuName.Queries_RunQuery,
                    PopupItem=Common.Enums.PopupViewName.StackView
                });
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while navigating away from the Query window (Table Stack).");
            }
        }

        private void CloseCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Closing goes through the same save check, so a cancelled prompt keeps the page
                // open.
                if (IsChange && !CloseControl()) return;
                ExecuteChildViewModelEvent(new ChildViewModelAction()
                {
                    ActionType = Common.Enums.ActionType.OpenMenuControl,
                    Entity = Entity,
                    MenuItem = Common.Enums.MenuName.Queries_Close
                });
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while closing the Query window.");
            }
        }

        /// <summary>
        /// Expects the clicked ConditionInfo as the command parameter. Any other parameter leaves
        /// SelectedCondition null, and reading its type throws into the catch below. Alphanumeric,
        /// number and date conditions each open their own value popup. Any other type opens none
        /// but still rebuilds the list.
        /// </summary>
        private void MultipleValuePopup_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                SelectedCondition = e.Parameter as ConditionInfo;
                if (SelectedCondition.ParameterType == ParameterType.Alphanumeric)
                {
                    ExecuteChildViewModelEvent(new ChildViewModelAction()
                    {
                        ActionType = Common.Enums.ActionType.OpenPopupWindow,
                        Entity = SelectedCondition,
                        PopupItem = PopupViewName.ParameterValueView
                    });
                }
                else if (SelectedCondition.ParameterType == ParameterType.Number)
                {
                    ExecuteChildViewModelEvent(new ChildViewModelAction()
                    {
                        ActionType = Common.Enums.ActionType.OpenPopupWindow,
                        Entity = SelectedCondition,
                        PopupItem = PopupViewName.NumbersValuesForQueryView
                    });

                }
                else if (SelectedCondition.ParameterType == ParameterType.Date)
                {
                    ExecuteChildViewModelEvent(new ChildViewModelAction()
                    {
                        ActionType = Common.Enums.ActionType.OpenPopupWindow,
                        Entity = SelectedCondition,
                        PopupItem = PopupViewName.DateValuesForQueryView
                    });
                }
                // The popup changed the condition in place; a new list makes the grid read its
                // summary again.
                SelectedQuery.Conditions = new ObservableCollection<ConditionInfo>(Conditions);
                RaisePropertyChanged(() => this.Conditions);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while opening a Query option window (Value).");
            }
        }

        private void ChooseParametersToView_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // The chooser receives a new collection holding the same sort-order objects, typed
                // as BaseEntity. FilterAfterChooseParameterToView is the public step that brings
                // the conditions into line with SortOrder afterwards.
                ObservableCollection<BaseEntity> fields = new ObservableCollection<BaseEntity>(SortOrder.OfType<BaseEntity>());
                ExecuteChildViewModelEvent(new ChildViewModelAction()
                {
                    ActionType = Common.Enums.ActionType.OpenPopupWindow,
                    Entities=fields,
                    PopupItem = PopupViewName.ChooseParameterForQueryView
                });
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while opening a Query option window (Parameter).");
            }
        }

        private void ShowDetailCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // Toggling goes through the IsShowDetail setter, so width, label and resize message
            // change together.
            IsShowDetail = !IsShowDetail;
        }

        private void SaveCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // SaveData logs and reports its own failures and returns false, and that result is
                // not used here.
                SaveData();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("Error in save data");
            }
        }

        private void UpCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // -1 moves the selected row one place earlier in SORT_ORDER.
                ChangeSortOrderPosition(-1);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while sorting the Query window (Up).");
            }
        }

        private void DownCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // +1 moves it one place later.
                ChangeSortOrderPosition(1);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while sorting the Query window (Down).");
            }
        }
        #endregion Commands always Subscribe

        #region Method

        /// <summary>
        /// Runs once, from the constructor; each property gets a new command with one handler
        /// attached.
        /// </summary>
        private void CommandSetting()
        {
            NewCommand = new DelegateCommand();
            NewCommand.Executed += NewCommand_Executed;
            DeleteCommand = new DelegateCommand();
            DeleteCommand.Executed += DeleteCommand_Executed;
            ItemsCommand = new DelegateCommand();
            ItemsCommand.Executed += ItemsCommand_Executed;
            TableCommand = new DelegateCommand();
            TableCommand.Executed += TableCommand_Executed;
            StackCommand = new DelegateCommand();
            StackCommand.Executed += StackCommand_Executed;
            TableStackCommand = new DelegateCommand();
            TableStackCommand.Executed += TableStackCommand_Executed;
            CloseCommand = new DelegateCommand();
            CloseCommand.Executed += CloseCommand_Executed;
            MultipleValuePopup = new DelegateCommand();
            MultipleValuePopup.Executed += MultipleValuePopup_Executed;
            ChooseParametersToView = new DelegateCommand();
            ChooseParametersToView.Executed += ChooseParametersToView_Executed;
            ShowDetailCommand = new DelegateCommand();
            ShowDetailCommand.Executed += ShowDetailCommand_Executed;
            SaveCommand = new DelegateCommand();
            SaveCommand.Executed += SaveCommand_Executed;
            UpCommand = new DelegateCommand();
            UpCommand.Executed += UpCommand_Executed;
            DownCommand = new DelegateCommand();
            DownCommand.Executed += DownCommand_Executed;
            SaveAsCommand = new DelegateCommand();
            SaveAsCommand.Executed += SaveAsCommand_Executed;
        }

        /// <summary>
        /// Brings the selected query's conditions into line with its sort order. Conditions whose
        /// parameter is missing from SortOrder are dropped. Each sort-order parameter without a
        /// condition gets a new "All" condition, loaded with its formulas and first operation.
        /// SortOrder is then limited to parameters that have a condition. Example: sort rows on
        /// parameters 3 and 5 with conditions on 3 and 7 end with conditions on 3 and 5, the one on
        /// 5 new, and the same two sort rows.
        /// </summary>
        public void FilterAfterChooseParameterToView()
        {
            try
            {
                var conditions = Conditions.Where(con => SortOrder.Any(x => (x.PARAMETER_ID == con.PARAMETER_ID)));
                // From here Conditions returns this filtered list, so the next step creates
                // conditions only for sort-order parameters it lacks.
                SelectedQuery.Conditions = new ObservableCollection<ConditionInfo>(conditions.ToList());

                ConditionParameterValueTask conditionParameterValueTask = new ConditionParameterValueTask();
                FormulaTask formulaTask = new FormulaTask();

                var newCon = new ObservableCollection<ConditionInfo>(SortOrder
                .Where(srtOdr => !Conditions.Any(x => x.PARAMETER_ID == srtOdr.PARAMETER_ID))
                .Select(srtOdr => new ConditionInfo
                {
                    PARAMETER_ID = srtOdr.PARAMETER_ID,
                    ParameterType = srtOdr.ParameterType,
                    PARAMETER_Name = srtOdr.PARAMETER_Name,
                    QUERY_ID = srtOdr.QUERY_ID,
                    setValueNameString = "All",
                    setValueNameStringWithValue = "All"
                }));

                if (newCon.Count > 0)
                {
                    foreach (ConditionInfo con in newCon)
                    {
                        // ParameterType is copied from the sort row above, and both lookups need
                        // it, since they fetch rows by the parameter type.
                        GetFormula(con);
                        GetOperationID(con);
                        SelectedQuery.Conditions.Add(con);
                    }
                }

                // By now each sort-order parameter has a matching condition, so this keeps every
                // row, in the same order, in a new list.
                var filterSortOrder = SortOrder.Where(_filterSortOrder => Conditions.Any(x => x.PARAMETER_ID == _filterSortOrder.PARAMETER_ID));
                SelectedQuery.SortOrder = new ObservableCollection<SortOrderInfo>(filterSortOrder.ToList());

                // The filter counts as an edit, so leaving the page later saves or prompts.
                IsChange= true;
                RaisePropertyChanged(() => this.SelectedQuery.Conditions);
                RaisePropertyChanged(() => this.SelectedQuery.SortOrder);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while filtering the Query window.");
            }
        }

        /// <summary>
        /// Replaces the condition's formula list with the rows FormulaTask returns after its
        /// ParameterType_ID is set to the numeric value of the condition's ParameterType.
        /// </summary>
        private void GetFormula(ConditionInfo entity)
        {
            FormulaTask formulaTask = new FormulaTask();
            formulaTask.ParameterType_ID = (long)entity.ParameterType;
            entity.Formula = new ObservableCollection<FormulaInfo>(formulaTask.SelectAll());
        }

        /// <summary>
        /// Gives the condition the OPERATION_ID of the first operation returned for its parameter
        /// type. The lookup must return at least one row. Otherwise FirstOrDefault yields null,
        /// reading OPERATION_ID throws, and the filter step ends in its catch.
        /// </summary>
        private void GetOperationID(ConditionInfo entity)
        {
            OperationTask operationTask = new OperationTask();
            operationTask.ParameterType_ID = (long)entity.ParameterType;
            var operations = new ObservableCollection<OperationInfo>(operationTask.SelectAll());
            entity.OPERATION_ID = operations.FirstOrDefault().OPERATION_ID;
        }

        /// <summary>
        /// Swaps SORT_ORDER numbers between the selected row and its neighbour, then rebuilds the
        /// list ordered by SORT_ORDER. Example: moving the row numbered 2 up with -1 gives the row
        /// holding 1 the number 2 and the selected row 1. When no row holds the target number, as
        /// with the first row moved up, only the selected row's number changes. The row's position
        /// in the list then stays as it was.
        /// </summary>
        private void ChangeSortOrderPosition(int incrementDecrment)
        {
            if (SelectedSortOrder != null)
            {
                int currentSortOrder = SelectedSortOrder.SORT_ORDER;

                int nextSortOrder = currentSortOrder + incrementDecrment;

                // The neighbour is renumbered before the selected row. Otherwise the match on
                // nextSortOrder would also pick up the selected row and set it back.
                SortOrder.Where(q => q.SORT_ORDER == nextSortOrder).Update(q => q.SORT_ORDER = currentSortOrder);
                SelectedSortOrder.SORT_ORDER = nextSortOrder;

                // Assigning through the SortOrder setter stores the new list on the selected query
                // and raises the grid notices.
                SortOrder = new ObservableCollection<SortOrderInfo>(SortOrder.OrderBy(q => q.SORT_ORDER).ToList());

                IsChange = true;
            }
        }

        /// <summary>
        /// Replaces the stored conditions of one query. When the list has rows, it deletes every
        /// stored condition of the query, and for each condition already holding an ID it deletes
        /// that condition's stored values. It then inserts each condition, takes the new
        /// CONDITION_ID from the insert and saves that condition's values under it. An empty list
        /// deletes nothing, so stored rows stay. On success it clears IsChange.
        /// </summary>
        private void SaveCondition(ObservableCollection<ConditionInfo> ConditionInfoList, QueryInfo entityRefQuery)
        {
            try
            {
                ConditionTask conditionTask = new ConditionTask();
                if (ConditionInfoList.Count > 0)
                {
                    // Old value rows are found through the IDs still on the objects, so they must
                    // be deleted before the inserts below overwrite those IDs.
                    conditionTask.DeleteData(string.Format(" Where [QUERY_ID] = {0}", entityRefQuery.QUERY_ID));

                    foreach (ConditionInfo conditionInfo in ConditionInfoList)
                    {
                        ConditionParameterValueTask conditionParameterValueTask = new ConditionParameterValueTask();
                        if (conditionInfo.CONDITION_ID > 0)
                        {
                            conditionParameterValueTask.DeleteData(string.Format(" Where [Condition_ID] = {0}", conditionInfo.CONDITION_ID));
                        }
                    }
                }
                foreach (ConditionInfo conditionInfo in ConditionInfoList)
                {
                    if (entityRefQuery.QUERY_ID > 0)
                    {
                        conditionInfo.QUERY_ID = entityRefQuery.QUERY_ID;
                    }
                    // The new ID replaces the old one on the object, and
                    // SaveConditionParameterValue copies it onto each value row.
                    conditionInfo.CONDITION_ID = conditionTask.InsertData(conditionInfo);
                    if (conditionInfo.ConditionParameterValues != null)
                    {
                        SaveConditionParameterValue(conditionInfo.ConditionParameterValues, conditionInfo);
                    }
                }
                IsChange = false;
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving the Query conditions.");
                throw;
            }
        }

        /// <summary>
        /// Only inserts, relying on SaveCondition having removed the old value rows first. A
        /// condition without a positive ID leaves each row's Condition_ID unchanged. Errors are
        /// reported and rethrown, so SaveCondition and then SaveData also see them.
        /// </summary>
        private void SaveConditionParameterValue(ObservableCollection<ConditionParameterValueInfo> objConditionParameterValues, ConditionInfo entityCondition)
        {
            try
            {
                ConditionParameterValueTask conditionParameterValueTask = new ConditionParameterValueTask();

                foreach (ConditionParameterValueInfo conditionParameterValue in objConditionParameterValues)
                {
                    if (entityCondition.CONDITION_ID > 0)
                    {
                        conditionParameterValue.Condition_ID = entityCondition.CONDITION_ID;
                    }
                    conditionParameterValueTask.InsertData(conditionParameterValue);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving the Query conditions parameters.");
                throw;
            }
        }

        /// <summary>
        /// Same replace pattern as SaveCondition, without a child level. A non-empty list deletes
        /// every stored row for the query and inserts each row again in list order. An empty list
        /// leaves stored rows in place. Unlike SaveCondition, it does not touch IsChange.
        /// </summary>
        private void SaveSortOrder(ObservableCollection<SortOrderInfo> SortOrderInfoList, QueryInfo entityRefQuery)
        {
            try
            {
                SortOrderTask sortOrderTask = new SortOrderTask();
                if (SortOrderInfoList.Count > 0)
                {
                    sortOrderTask.DeleteData(string.Format(" Where [QUERY_ID] = {0}", entityRefQuery.QUERY_ID));
                }
                foreach (SortOrderInfo sortOrderInfo in SortOrderInfoList)
                {
                    if (entityRefQuery.QUERY_ID > 0)
                    {
                        sortOrderInfo.QUERY_ID = entityRefQuery.QUERY_ID;
                    }
                    sortOrderTask.InsertData(sortOrderInfo);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving the Query sort order.");
                throw;
            }
        }

        #endregion Method

        #region New & Delete

        /// <summary>
        /// Lets code outside this class mark the page as having unsaved edits.
        /// </summary>
        public void SetIsChange()
        {
            IsChange = true;
        }

        /// <summary>
        /// Sets IsChange before asking, so even a declined delete counts as an edit. A query with a
        /// stored ID is deleted in the database at once, without waiting for Save. An unsaved one
        /// is only taken off the list. The next selection is chosen while the deleted query is
        /// still listed.
        /// </summary>
        internal void DeleteQuery()
        {
            try
            {
                IsChange = true;
                QueryTask queryTask = new QueryTask();
                if (SelectedQuery != null && MessageBox.Show($"About to delete query named: {SelectedQuery.Name}{Environment.NewLine + Environment.NewLine}Continue deleting this query?", "Delete Query", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    if (SelectedQuery.QUERY_ID > 0)
                    {
                        queryTask.DeleteQuery(SelectedQuery, string.Format(" Where [QUERY_ID] = {0}", SelectedQuery.QUERY_ID));
                    }
                    // Taken before the selection moves, because RemoveAt below needs this position
                    // and SelectedQuery no longer points at the deleted query by then.
                    int indexQuery = Queries.IndexOf(SelectedQuery);
                    // Example: with A, B and C, deleting C selects B, and deleting A or B selects
                    // the query after it. Deleting the only query selects a fresh blank QueryInfo.
                    if (Queries.Count - 1 == 0) //When only one in collection
                    {
                        SelectedQuery = new QueryInfo();
                    }
                    else if (indexQuery == (Queries.Count - 1))  //when last item
                    {
                        SelectedQuery = Queries.ElementAt(Queries.IndexOf(SelectedQuery) - 1);
                    }
                    else if (indexQuery == 0)  //when first item
                    {
                        SelectedQuery = Queries.ElementAt(Queries.IndexOf(SelectedQuery) + 1);
                    }
                    else //when any other item
                    {
                        SelectedQuery = Queries.ElementAt(Queries.IndexOf(SelectedQuery) + 1);
                    }
                    // -1 means the selected query was not in the list, so nothing is removed.
                    if (indexQuery != -1)
                    {
                        Queries.RemoveAt(indexQuery);
                    }
                    // The button states were set with the deleted query still listed.
                    CheckButtonNavigation();
                    RaisePropertyChanged(() => this.Queries);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while deleting a Query.");
            }
        }

        /// <summary>
        /// Builds a query named "New Query" with ID 0, so SaveData will insert it. It is filled
        /// with the default conditions and sort order that the tasks supply for a new query. It is
        /// added and selected only when it has at least one condition. Otherwise a blank QueryInfo
        /// stays selected and Queries is unchanged.
        /// </summary>
        internal void NewQuery()
        {
            try
            {
                SelectedQuery = new QueryInfo();
                IsChange = true;
                QueryInfo query = new QueryInfo
                {
                    QUERY_ID = 0,
                    Name = "New Query",
                    USER_ORDER = 0
                };
                // The blank query is still selected here, so the name goes onto that blank object,
                // not the one built above, which already carries the same name.
                TempQueryName = "New Query";

                ConditionTask conditionTask = new ConditionTask();
                query.Conditions = new ObservableCollection<ConditionInfo>(conditionTask.GetConditionForNewQuery());

                SortOrderTask sortOrderTask = new SortOrderTask();
                query.SortOrder = new ObservableCollection<SortOrderInfo>(sortOrderTask.GetSortOrderForNewQuery());

                if (query.Conditions.Count > 0)
                {
                    // Queries must already be loaded, as LoadControl does before it can call this.
                    Queries.Add(query);
                    SelectedQuery = query;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while creating a new Query.");
            }
        }

        #endregion New & Delete

        #region Button Navigation

        /// <summary>
        /// Sets Up and Down from SelectedIndex against SortOrder. An empty Queries then turns those
        /// and every other toolbar flag off. A non-empty list enables delete, save, save as, choose
        /// parameter and show detail, and leaves Up and Down as set just above. Example:
        /// SelectedIndex 2 with four sort rows enables both Up and Down; index 3 disables Down.
        /// </summary>
        private void CheckButtonNavigation()
        {
            if (SelectedIndex == 0)
                IsEnableUpButton = false;
            else if (SelectedIndex == -1)
                IsEnableUpButton = false;
            else
                IsEnableUpButton = true;
            // With no query selected SortOrder is null, and the Down flag keeps its last value.
            if (SortOrder != null)
            {
                if (SelectedIndex == SortOrder.Count() - 1)
                    IsEnableDownButton = false;
                else if (SelectedIndex == -1)
                    IsEnableDownButton = false;
                else
                    IsEnableDownButton = true;
            }

            if (Queries.Count == 0)
            {
                IsEnableDeleteButton = false;
                IsEnableSaveButton = false;
                IsEnableSaveAsButton = false;
                IsEnableChooseParameterButton = false;
                IsEnableShowDetailButton = false;
                IsEnableUpButton = false;
                IsEnableDownButton = false;
            }
            else
            {
                IsEnableDeleteButton = true;
                IsEnableSaveButton = true;
                IsEnableSaveAsButton = true;
                IsEnableChooseParameterButton = true;
                IsEnableShowDetailButton = true;
            }
            // The message carries an empty toolbar list and no menu items. It is sent each time
            // this method runs, including from the Queries, SelectedQuery and SelectedIndex
            // setters.
            List<ToolbarItemViewModel> lstToolbarItemViewModel = new List<ToolbarItemViewModel>();

            ExecuteChildViewModelEvent(new ChildViewModelAction()
            {
                ActionType = Common.Enums.ActionType.UpdateMenuAndToolbarItem,
                MenuItems = null,
                ToolbarItems = lstToolbarItemViewModel
            });
        }

        #endregion Button Navigation

        /// <summary>
        /// Stores the selected query object itself as a new query. The insert gives it a new
        /// QUERY_ID, and each condition, condition value and sort-order row is inserted again under
        /// the new IDs, with nothing deleted. The name is not changed here, so the new row carries
        /// the current name.
        /// </summary>
        private void SaveAsCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                QueryTask queryTask = new QueryTask();
                QueryInfo queryInfo = new QueryInfo();
                // Kept before the insert overwrites QUERY_ID, so the stored original can be read
                // back afterwards. Example: a selected query stored as 12 at index 1 gets a new
                // ID. The row for 12 is then read back and inserted at index 1, which pushes the
                // copy to index 2. Single requires exactly one row from that read.
                long originalId = 0;
                if (SelectedQuery != null)
                {
                    originalId = SelectedQuery.QUERY_ID;
                    queryInfo = SelectedQuery;
                    queryInfo.QUERY_ID = queryTask.InsertData(queryInfo);
                }
                if (queryInfo.Conditions != null)
                {
                    ConditionTask conditionTask = new ConditionTask();
                    foreach (ConditionInfo conditionInfo in queryInfo.Conditions)
                    {
                        if (queryInfo.QUERY_ID > 0)
                        {
                            conditionInfo.QUERY_ID = queryInfo.QUERY_ID;
                        }
                        conditionInfo.CONDITION_ID = conditionTask.InsertData(conditionInfo);
                        if (conditionInfo.ConditionParameterValues != null)
                        {
                            ConditionParameterValueTask conditionParameterValueTask = new ConditionParameterValueTask();
                            foreach (ConditionParameterValueInfo conditionParameterValue in conditionInfo.ConditionParameterValues)
                            {
                                if (conditionInfo.CONDITION_ID > 0)
                                {
                                    conditionParameterValue.Condition_ID = conditionInfo.CONDITION_ID;
                                }
                                conditionParameterValueTask.InsertData(conditionParameterValue);
                            }
                        }
                    }
                }
                if (queryInfo.SortOrder != null)
                {
                    SortOrderTask sortOrderTask = new SortOrderTask();
                    foreach (SortOrderInfo sortOrderInfo in queryInfo.SortOrder)
                    {
                        if (queryInfo.QUERY_ID > 0)
                        {
                            sortOrderInfo.QUERY_ID = queryInfo.QUERY_ID;
                        }
                        sortOrderTask.InsertData(sortOrderInfo);
                    }
                }
                // The selected object is now the copy; a stored original is read back and listed
                // before it, so the list holds both.
                if (originalId > 0)
                    Queries.Insert(Queries.IndexOf(queryInfo), new QueryTask { QUERY_ID = originalId }.SelectAll().Single());
                else if (!Queries.Contains(queryInfo))
                    Queries.Add(queryInfo);
                // The same object is assigned again; the setter still raises its notices and
                // reruns the button check after the list change above.
                SelectedQuery = queryInfo;
                // Going through TempQueryName's setter also sets IsChange, so the page counts as
                // edited after Save As.
                TempQueryName = SelectedQuery.Name;
                RaisePropertyChanged(() => this.TempQueryName);

                RaisePropertyChanged(() => this.SelectedQuery);
                RaisePropertyChanged(() => this.SelectedQuery.Conditions);
                RaisePropertyChanged(() => this.SelectedQuery.SortOrder);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while using the Save As Query option.");
            }
        }
    }
}
