/*
 * Backs a screen that edits the list of parameters. It loads the stored parameters and parameter
 * types, wraps each parameter in a ParameterInfoWrapperViewModel, and lets the view add, delete
 * and reorder rows through DelegateCommands. Edits are tracked two ways: the ChangesMade flag
 * covers list-level changes, each wrapper's IsChange covers row edits, and ParametersHaveChanged
 * combines them. Leaving through the Values or Close command first checks names for duplicates,
 * then CloseControl saves or asks to save before the parent is told to open the next menu. A
 * second class wraps a QueryInfo for binding, with condition, parameter and formula collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Linq;
using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;

namespace Reason.ViewModel
{
    /// <summary>
    /// LoadControl must run before the commands are used, because Parameters stays null until
    /// LoadParameter fills it and most handlers read it.
    /// </summary>
    public class ParameterViewModel : BaseChildViewModel
    {
        /// <summary>
        /// Highest "New Value" suffix handed out since load or since the last delete; DeleteCommand
        /// resets it to 0 so freed numbers can be reused.
        /// </summary>
        private long newValueCount;
        /// <summary>
        /// Set by list-level edits (add, delete, move, type change); per-row field edits are seen
        /// through each wrapper's IsChange instead.
        /// </summary>
        private bool changesMade;
        private bool _isEnableUpButton = false;
        private bool _isEnableDownButton = false;
        private bool _isEnableDeleteButton = false;
        private ObservableCollection<ParameterInfoWrapperViewModel> _parameters;
        private ParameterInfoWrapperViewModel _selectedParameter;
        private int _selectedIndex;
        /// <summary>
        /// Commands are wired here rather than in LoadControl, so they exist before the view binds
        /// to them.
        /// </summary>
        public ParameterViewModel()
        {
            CommandSetting();
        }

        #region DelegateCommand
        public DelegateCommand AddCommand { get; set; }

        public DelegateCommand DeleteCommand { get; set; }

        public DelegateCommand UpCommand { get; set; }

        public DelegateCommand DownCommand { get; set; }

        public DelegateCommand ValueCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        #endregion

        #region View Binding
        /// <summary>
        /// CloseControl writes !saveResult here, so a successful save clears the flag and a failed
        /// one keeps it set.
        /// </summary>
        public bool ChangesMade
        {
            get { return changesMade; }
            set
            {
                changesMade = value;
                RaisePropertyChanged(() => ChangesMade);
            }
        }

        public bool IsEnableUpButton
        {
            get { return _isEnableUpButton; }
            set { _isEnableUpButton = value; RaisePropertyChanged(() => IsEnableUpButton); }
        }
        public bool IsEnableDownButton
        {
            get { return _isEnableDownButton; }
            set { _isEnableDownButton = value; RaisePropertyChanged(() => IsEnableDownButton); }
        }
        public bool IsEnableDeleteButton
        {
            get { return _isEnableDeleteButton; }
            set { _isEnableDeleteButton = value; RaisePropertyChanged(() => IsEnableDeleteButton); }
        }
        /// <summary>
        /// Filled by LoadPrecision with the choices 0 through 10.
        /// </summary>
        public List<int> objListPrecision { get; set; }
        public ObservableCollection<ParameterInfoWrapperViewModel> Parameters
        {
            get { return _parameters; }
            // Reassigning the collection re-evaluates the Up/Down/Delete buttons against the new
            // count.
            set { _parameters = value; RaisePropertyChanged(() => Parameters); CheckButtonNavigation(); }
        }


        public ObservableCollection<ParameterTypeInfo> ParameterTypes { get; set; }
        public ParameterInfoWrapperViewModel SelectedParameter
        {
            get { return _selectedParameter; }
            // SelectedParameterType is raised too, so the type picker follows the newly selected
            // row.
            set { _selectedParameter = value; RaisePropertyChanged(() => SelectedParameter); RaisePropertyChanged(() => SelectedParameterType); CheckButtonNavigation(); }
        }

        public Reason.Common.Enums.ParameterType SelectedParameterType
        {
            // With no selection the getter yields the enum's default value rather than throwing.
            get { return SelectedParameter != null ? SelectedParameter.ParameterType_ID : new Reason.Common.Enums.ParameterType(); }
            // Picking a type counts as a list-level change, so ChangesMade is set before the
            // wrapper is updated.
            set { ChangesMade = true; SelectedParameter.ParameterType_ID = value; RaisePropertyChanged(() => SelectedParameterType); }
        }
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            // This setter is the only place the index changes in this class, and it drives the
            // button states in CheckButtonNavigation.
            set { _selectedIndex = value; RaisePropertyChanged(() => SelectedIndex); CheckButtonNavigation(); }
        }
        #endregion

        public override void LoadControl()
        {
            try
            {
                LoadParameter();
                LoadPrecision();
                // The initial selection is a blank wrapper that is never added to Parameters;
                // DeleteCommand's Contains check leaves it alone.
                SelectedParameter = new ParameterInfoWrapperViewModel(new ParameterInfo());
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while loading the Parameter information.");
            }
        }

        public override void SetControlForeColor(string colorName)
        {
            try
            {
                // The color lives on the selected wrapper, so only the current row is recolored.
                SelectedParameter.ForeColor = colorName;
                // Raising SelectedParameter makes the bindings reread the wrapper, including its
                // new color.
                RaisePropertyChanged(() => SelectedParameter);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while setting the text color.");
            }
        }

        public override void SetControlBackColor(string colorName)
        {
            try
            {
                SelectedParameter.BackColor = colorName;
                RaisePropertyChanged(() => SelectedParameter);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while closing the background color..");
            }
        }

        public override bool CloseControl()
        {
            // Returns false when the user cancels or the save fails, which stops navigation. "No"
            // leaves the edits unsaved and still lets the caller go on.
            bool saveResult = true;
            // Nothing is saved or asked when neither the flag nor any row reports a change, and
            // the method returns true.
            if (ParametersHaveChanged())
            {
                if (ApplicationConfiguration.ManualSaving)
                {
                    // Yes saves, No falls through with saveResult still true, and Cancel returns
                    // false at once.
                    MessageBoxResult result = MessageBox.Show("The Parameter information has changed.\n\nSave changes?", "Save Parameters",
                        MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        saveResult = SaveData();
                        ChangesMade = !saveResult;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
                else
                {
                    // With manual saving off, changes are saved without a prompt.
                    saveResult = SaveData();
                    ChangesMade = !saveResult;
                }
            }

            return saveResult;
        }

        public override bool SaveData()
        {
            try
            {
                ParameterTask pTask = new ParameterTask();
                // GetParameters passes the wrapped models in the list's current order, so Up and
                // Down moves are part of what is saved.
                pTask.SaveParameters(GetParameters());
                // The rows now match the wrappers, so a second close (the Close menu after the
                // Close button) has nothing left to save or ask about.
                foreach (ParameterInfoWrapperViewModel p in Parameters)
                    p.IsChange = false;
                return true;
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving the Parameter information.");
            }
            // A failed save returns false, so callers stay on the screen with the edits kept.
            return false;
        }

        /// <summary>
        /// ParameterTypes is built before Parameters, because assigning Parameters raises change
        /// notifications that the view may answer by reading the type list.
        /// </summary>
        private void LoadParameter()
        {
            ParameterTask pTask = new ParameterTask();
            ParameterTypeTask pTypeTask = new ParameterTypeTask();
            ParameterTypes = new ObservableCollection<ParameterTypeInfo>(pTypeTask.SelectAll());

            List<ParameterInfoWrapperViewModel> list = new List<ParameterInfoWrapperViewModel>();
            foreach (ParameterInfo p in pTask.SelectAll())
            {

                list.Add(new ParameterInfoWrapperViewModel(p));
            }
            Parameters = new ObservableCollection<ParameterInfoWrapperViewModel>(list);
            // The view binds before LoadControl runs, so the type list is announced once loaded.
            RaisePropertyChanged(() => ParameterTypes);
        }

        private void CommandSetting()
        {
            AddCommand = new DelegateCommand();
            AddCommand.Executed += new DelegateCommandExecutedEventHandler(AddCommand_Executed);

            DeleteCommand = new DelegateCommand();
            DeleteCommand.Executed += new DelegateCommandExecutedEventHandler(DeleteCommand_Executed);

            UpCommand = new DelegateCommand();
            UpCommand.Executed += new DelegateCommandExecutedEventHandler(UpCommand_Executed);

            DownCommand = new DelegateCommand();
            DownCommand.Executed += new DelegateCommandExecutedEventHandler(DownCommand_Executed);

            ValueCommand = new DelegateCommand();
            ValueCommand.Executed += new DelegateCommandExecutedEventHandler(ValueCommand_Executed);

            CloseCommand = new DelegateCommand();
            CloseCommand.Executed += new DelegateCommandExecutedEventHandler(CloseCommand_Executed);
        }

        private void LoadPrecision()
        {
            objListPrecision = new List<int>();

            // The bounds are inclusive, so the list holds 11 entries, 0 through 10.
            for (int i = 0; i <= 10; i++)
            {
                objListPrecision.Add(i);
            }
            RaisePropertyChanged(() => objListPrecision);
        }

        /// <summary>
        /// Returns the first free "New Value" suffix above newValueCount, and updates newValueCount
        /// as it goes. Example: newValueCount is 0 and "New Value1" exists, so the count becomes 1
        /// and the recursive call checks "New Value2"; that name is free, so the count becomes 2
        /// and 2 is returned.
        /// </summary>
        private long newValueNumber(long newValueNo)
        {

            // The name checked is one past the number passed in, which equals newValueCount on
            // every call, so each step tests the next candidate.
            var itemCount = Parameters.Where(list => list.Name == "New Value" + (newValueNo + 1).ToString()).Count();

            if (itemCount > 0)
            {
                newValueCount += 1;
                // The recursive call's return value is not needed, because it already advanced the
                // shared field that the outer call returns.
                newValueNumber(newValueCount);
            }
            else
            {
                newValueCount += 1;
            }

            return newValueCount;
        }

        /// <summary>
        /// Unwraps each row to its ParameterInfo model for ParameterTask, which works with models
        /// rather than wrappers.
        /// </summary>
        private List<ParameterInfo> GetParameters()
        {
            List<ParameterInfo> listParameter = new List<ParameterInfo>();

            foreach (ParameterInfoWrapperViewModel p in Parameters)
            {
                listParameter.Add(p._parameterInfo);
            }

            return listParameter;
        }

        /// <summary>
        /// An empty string means no duplicate names were found; any other text is shown as the
        /// caption of the duplicate-name message.
        /// </summary>
        private string validate()
        {
            ParameterTask pTask = new ParameterTask();
            return pTask.ValidateDuplicate(GetParameters());
        }

        /// <summary>
        /// Example with three rows: index 0 disables Up only, index 2 disables Down only, and index
        /// 1 enables both. When the list is empty, the last block turns all three buttons off,
        /// whatever the earlier checks decided.
        /// </summary>
        private void CheckButtonNavigation()
        {
            if (SelectedIndex == 0)
                IsEnableUpButton = false;
            else
                IsEnableUpButton = true;

            if (SelectedIndex == Parameters.Count() - 1)
                IsEnableDownButton = false;
            else
                IsEnableDownButton = true;

            if (Parameters.Count == 0)
            {
                IsEnableDeleteButton = false;
                IsEnableUpButton = false;
                IsEnableDownButton = false;
            }
            else
                IsEnableDeleteButton = true;
        }
        #region Executed

        /// <summary>
        /// Each new row is a Number type with precision 0 and sort order 0, and its name is
        /// suffixed with the next free number from newValueNumber.
        /// </summary>
        private void AddCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                ParameterInfoWrapperViewModel newP = new ParameterInfoWrapperViewModel(new ParameterInfo()
                {
                    Name = "New Value" + newValueNumber(newValueCount).ToString(),
                    ParameterType_ID = Reason.Common.Enums.ParameterType.Number,
                    PRESCISION = 0,
                    SORTORDER = 0
                });
                Parameters.Add(newP);
                // Selecting the new row makes it the target of later Delete, Up and Down commands,
                // and refreshes the buttons.
                SelectedParameter = newP;
                ChangesMade = true;

            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while adding a new Parameter.");
            }
        }

        private void DeleteCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (SelectedParameter != null)
                {
                    // A positive Parameter_ID marks a row that is already stored, so the user must
                    // confirm because saving will affect related data; an unsaved row is removed
                    // without asking.
                    if (SelectedParameter.Parameter_ID > 0)//is Exist? delete off else just remove
                    {
                        if (MessageBox.Show("Deleting a Parameter will cause possible loss of all information associated with it. It will affect the associated data, queries, and permutation data.\n\nDelete anyway?",
                            "Delete Parameter",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            Parameters.Remove(SelectedParameter);
                            // Selection falls to the last remaining row, or to null when the list
                            // is now empty.
                            SelectedParameter = Parameters.LastOrDefault();
                            // Resetting the counter lets the next Add scan again from "New Value1"
                            // and fill a freed number.
                            newValueCount = 0;
                            ChangesMade = true;
                            if (Parameters.Count == 0)
                            {
                                // When the list becomes empty, Up, Down and Delete are all turned
                                // off.
                                CheckButtonNavigation();
                            }
                        }
                    }
                    else if (Parameters.Contains(SelectedParameter))//not the unlisted blank selected at load
                    {
                        Parameters.Remove(SelectedParameter);
                        SelectedParameter = Parameters.LastOrDefault();
                        newValueCount = 0;
                        ChangesMade = true;
                    }
                }
            }
            catch (Exception ex)
            {

                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while deleting a Parameter.");
            }
        }

        private void UpCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // The check below blocks a move from the top row and also handles -1, which
                // IndexOf returns when the selection is not in the list.
                var curr = Parameters.IndexOf(SelectedParameter);
                if (curr > 0)
                    Parameters.Move(curr, curr - 1);
                // Move changes only the collection's order, so the Parameters setter and
                // CheckButtonNavigation do not run here.
                RaisePropertyChanged(() => Parameters);
                // The flag is set even when no row moved, so leaving afterwards will still save or
                // prompt.
                ChangesMade = true;
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while moving a Parameter.");
            }


        }

        private void DownCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                var curr = Parameters.IndexOf(SelectedParameter);
                // Stops a move past the last row, and guards the -1 that IndexOf returns when
                // nothing in the list is selected, because Move(-1, 0) would throw.
                if (curr >= 0 && curr < Parameters.Count - 1)
                    Parameters.Move(curr, curr + 1);
                RaisePropertyChanged(() => Parameters);
                ChangesMade = true;
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while moving a Parameter.");
            }

        }

        /// <summary>
        /// Duplicate names are rejected before CloseControl runs, so a list with duplicates is
        /// neither saved nor left; with no changes, navigation to the Values screen happens
        /// straight away.
        /// </summary>
        private void ValueCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (ParametersHaveChanged())
                {
                    string strMessage = validate();
                    if (strMessage != "")
                    {
                        MessageBox.Show("A duplicate parameter name was found.\nEach parameter should have a unique name.", strMessage, MessageBoxButton.OK, MessageBoxImage.Stop);
                        return;
                    }
                    else
                    {
                        bool oResult = CloseControl();
                        // False means the user cancelled or the save failed, so the screen stays
                        // open with its edits kept.
                        if (!oResult)
                            return;
                    }
                }

                // The parent view model handles this action and opens the Values menu for the same
                // Entity.
                ExecuteChildViewModelEvent(new ChildViewModelAction
                {
                    MenuItem = MenuName.Data_Values,
                    ActionType = ActionType.OpenMenuControl,
                    Entity = this.Entity
                });
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while navigating to the Values screen.");
            }
        }

        /// <summary>
        /// Same flow as ValueCommand_Executed (duplicate check, then CloseControl, then
        /// navigation), but it asks the parent for the Parameters_Close menu item.
        /// </summary>
        private void CloseCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (ParametersHaveChanged())
                {
                    string strMessage = validate();
                    if (strMessage != "")
                    {
                        MessageBox.Show("A duplicate parameter name was found.\nEach parameter should have a unique name.", strMessage, MessageBoxButton.OK, MessageBoxImage.Stop);
                        return;
                    }
                    else
                    {
                        bool oResult = CloseControl();
                        if (!oResult)
                            return;
                    }
                }

                ExecuteChildViewModelEvent(new ChildViewModelAction
                {
                    MenuItem = MenuName.Parameters_Close,
                    ActionType = ActionType.OpenMenuControl,
                    Entity = this.Entity
                });
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
                MessageBox.Show("An unexpected error happened while closing the Parameter information.");
            }
        }
        #endregion
        #region ParameterInfoWrapper
        /// <summary>
        /// The flag is checked first, so the per-row scan runs only when no list-level change is
        /// recorded.
        /// </summary>
        private bool ParametersHaveChanged()
        {
            if (ChangesMade)
                return true;
            // Any single wrapper with IsChange set is enough to report a change.
            return (Parameters.Where(p => p.IsChange).ToList()).Count() > 0;

        }
        #endregion
    }

    #region Query
    /// <summary>
    /// Exposes a QueryInfo's ID, name and order for binding; each setter writes through to the
    /// wrapped model and raises its own change notification.
    /// </summary>
    public class QueryInfoWrapperViewModel : BaseChildViewModel
    {
        /// <summary>
        /// The model is set only by the constructor, and every scalar property reads and writes it
        /// directly.
        /// </summary>
        private Reason.Model.QueryInfo _queryInfo { get; set; }
        /// <summary>
        /// Conditions are held here, not in the wrapped QueryInfo, and start as an empty
        /// collection, so bindings never see null.
        /// </summary>
        private ObservableCollection<ConditionInfo> _condtion = new ObservableCollection<ConditionInfo>();

        public QueryInfoWrapperViewModel(QueryInfo objQueryInfo)
        {
            _queryInfo = objQueryInfo;
        }


        public long QUERY_ID
        {
            get { return _queryInfo.QUERY_ID; }
            set
            {
                _queryInfo.QUERY_ID = value;
                RaisePropertyChanged(() => QUERY_ID);
            }
        }
        public string Name
        {
            get { return _queryInfo.Name; }
            set
            {
                _queryInfo.Name = value; RaisePropertyChanged(() => Name);
            }
        }
        public long USER_ORDER
        {
            get { return _queryInfo.USER_ORDER; }
            set
            {
                _queryInfo.USER_ORDER = value; RaisePropertyChanged(() => USER_ORDER);
            }
        }
        public ObservableCollection<Reason.Model.ConditionInfo> Condition
        {
            get { return _condtion; }
            set { _condtion = value; RaisePropertyChanged(() => Condition); }
        }

        /// <summary>
        /// Like Condition, this list starts empty and is filled by whoever uses the wrapper.
        /// </summary>
        private ObservableCollection<Reason.Model.ParameterInfo> _parameter = new ObservableCollection<ParameterInfo>();
        public ObservableCollection<Reason.Model.ParameterInfo> Parameters
        {
            get { return _parameter; }
            set { _parameter = value; RaisePropertyChanged(() => Parameters); }
        }

        //For Formula Details
        private ObservableCollection<FormulaInfo> _formula = new ObservableCollection<FormulaInfo>();
        /// <summary>
        /// Setting a new collection raises Formula so bound lists switch to it.
        /// </summary>
        public ObservableCollection<FormulaInfo> Formula
        {
            get { return _formula; }
            set { _formula = value; RaisePropertyChanged(() => Formula); }
        }

        private FormulaInfo _selectedFormula;
        /// <summary>
        /// Holds the formula picked in the view; it is only stored and announced here.
        /// </summary>
        public FormulaInfo SelectedFormula
        {
            get { return _selectedFormula; }
            set { _selectedFormula = value; RaisePropertyChanged(() => SelectedFormula); }
        }
    }
    #endregion
}
