/*
 * Lets the user add and delete values of alphanumeric parameters, check them for duplicates, save
 * them, or move to another screen. LoadControl must run before any command or selection: it loads
 * every stored value into ParameterValues and the alphanumeric parameters into Parameters, then
 * selects the first parameter. The list shown for the selected parameter is rebuilt from
 * ParameterValues on every read, and each read also selects that list's first value. Because of
 * this, add and delete change ParameterValues, raise a change for that list, and only then set the
 * selection. ChangesMade is the shared pending-changes flag: the navigation commands check for
 * duplicates and ask to save through CloseControl only when it is set.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Reason.ViewModel
{
    public class ParameterValueViewModel : BaseChildViewModel
    {

        private ParameterInfo _selectedParameter;

        /// <summary>
        /// Backing list for the current parameter's values, replaced on every read of
        /// SelectParameterParameterValues.
        /// </summary>
        private ObservableCollection<ParameterValueInfo> _SelectParameterParameterValues;

        private ParameterValueInfo _selectedParameterValue;

        /// <summary>
        /// Highest number used so far when naming new values; newValueNumber advances it and a
        /// delete resets it to zero. It is not reset when the selected parameter changes.
        /// </summary>
        private long newValueCount;
        private ObservableCollection<ParameterInfo> _parameters;

        private bool _issorting;

        /// <summary>
        /// Only the commands are wired here; the data arrives later through LoadControl, so
        /// ParameterValues and Parameters stay null until then.
        /// </summary>
        public ParameterValueViewModel()
        {


            CommandSetting();
            ChangesMade = false;
        }

        /// <summary>
        /// Set by add and delete, and cleared by CloseControl after a successful save; it decides
        /// whether navigation checks for duplicates and asks to save.
        /// </summary>
        public bool ChangesMade { get; set; }


        /// <summary>
        /// Sets and gets the ParameterValues property.
        /// </summary>


        public ObservableCollection<ParameterValueInfo> ParameterValues
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the Parameters property.
        /// Setting it refreshes the button states.
        /// </summary>

        public ObservableCollection<ParameterInfo> Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
                RaisePropertyChanged(() => Parameters);
                // Must be set before any value selection, because CheckButtonNavigation reads
                // Parameters.Count and the selectedParameterValue setter calls it.
                CheckButtonNavigation();
            }
        }
        /// <summary>
        /// Sets and gets the IsSorting property: values are saved in alphabetical order when set.
        /// </summary>
        public bool IsSorting
        {
            get { return _issorting; }
            set { _issorting = value; RaisePropertyChanged(() => IsSorting); }
        }
        private bool _isEnableAddButton;
        public bool IsEnableAddButton
        {
            get
            {
                return _isEnableAddButton;
            }

            set
            {
                _isEnableAddButton = value;
                RaisePropertyChanged(() => IsEnableAddButton);
            }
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
                RaisePropertyChanged(() => IsEnableDeleteButton);
            }
        }


        /// <summary>
        /// Changing the parameter also raises a change for its value list; a binding that re-reads
        /// that list gets the new parameter's values, and the selection moves to their first one.
        /// </summary>
        public ParameterInfo selectedParameter
        {
            get
            {
                return _selectedParameter;
            }
            set
            {
                _selectedParameter = value;
                RaisePropertyChanged(() => selectedParameter);
                RaisePropertyChanged(() => SelectParameterParameterValues);
            }
        }

        public ObservableCollection<ParameterValueInfo> SelectParameterParameterValues
        {
            get
            {
                // Each read filters ParameterValues by the selected Parameter_ID into a new
                // collection. As a side effect, it selects that collection's first value (null
                // when empty), which also refreshes the button states.
                if (selectedParameter != null)
                {
                    _SelectParameterParameterValues = new ObservableCollection<ParameterValueInfo>(ParameterValues.Where(x => x.Parameter_ID == selectedParameter.Parameter_ID).ToList());
                    selectedParameterValue = _SelectParameterParameterValues.FirstOrDefault();
                }
                else
                {
                    // With no parameter selected, the list is null and the current value selection
                    // is left as it was.
                    _SelectParameterParameterValues = null;
                }

                return _SelectParameterParameterValues;
            }

            set
            {
                // The getter rebuilds the list on every read, so a list assigned here lasts only
                // until the next read.
                _SelectParameterParameterValues = value;
                RaisePropertyChanged(() => SelectParameterParameterValues);
            }

        }
        public ParameterValueInfo selectedParameterValue
        {
            get
            {
                return _selectedParameterValue;
            }
            set
            {
                _selectedParameterValue = value;
                RaisePropertyChanged(() => selectedParameterValue);
                // Delete is enabled exactly when a value is selected.
                CheckButtonNavigation();
            }
        }



        public DelegateCommand AddCommand { get; set; }

        public DelegateCommand DeleteCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }

        public DelegateCommand ParametersCommand { get; set; }
        public DelegateCommand ItemsCommand { get; set; }
        private void DeleteCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (selectedParameterValue != null)
                {
                    // Values with a positive VALUE_ID need confirmation before removal; others are
                    // removed without asking. Both paths then take the same steps.
                    if (selectedParameterValue.VALUE_ID > 0)
                    {
                        if (System.Windows.Forms.MessageBox.Show("Delete Selected value?", "Delete Value", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Removal is from the full ParameterValues list; raising the change
                            // lets the view rebuild the filtered list without the removed value.
                            ParameterValues.Remove(selectedParameterValue);
                            RaisePropertyChanged(() => SelectParameterParameterValues);
                            // Reading the list re-selects its first value, which this line then
                            // replaces with the last remaining value, or null when none remain,
                            // which disables Delete.
                            selectedParameterValue = SelectParameterParameterValues.LastOrDefault();
                            // Resetting the counter lets the next new value reuse the lowest free
                            // number: with New Value2 left after deleting New Value1, the next add
                            // is named New Value1.
                            newValueCount = 0;
                            ChangesMade = true;
                        }
                    }
                    else {
                        ParameterValues.Remove(selectedParameterValue);
                        RaisePropertyChanged(() => SelectParameterParameterValues);
                        selectedParameterValue = SelectParameterParameterValues.LastOrDefault();
                        newValueCount = 0;
                        ChangesMade = true;
                    }
                }
            }
            catch (Exception _exception)
            {

                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("An unexpected error happened while deleting a Parameter Value.");

            }
        }
        private void AddCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                var parameterValue = new ParameterValueInfo();
                // Nothing is added without a selected parameter; the new value is tied to that
                // parameter through Parameter_ID.
                if (selectedParameter != null)
                {
                    parameterValue.Parameter_ID = selectedParameter.Parameter_ID;
                    // The name is New Value plus the next unused number; newValueNumber also reads
                    // the list, which briefly selects its first value.
                    parameterValue.Value = "New Value" + newValueNumber(newValueCount).ToString();
                    ParameterValues.Add(parameterValue);
                    // Raising the change before selecting means a re-read of the list, which
                    // selects its first value, cannot override the selection of the new value.
                    RaisePropertyChanged(() => SelectParameterParameterValues);
                    selectedParameterValue = parameterValue;
                    ChangesMade = true;
                }

            }
            catch (Exception _exception)
            {

                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("An unexpected error happened while adding a Parameter Value.");

            }
        }
        private void ParametersCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {

            try
            {

                //validate entry before executing the command
                if (ParameterValuesHaveChanged())
                {
                    // Duplicates block navigation before any save prompt, and the duplicate
                    // returned by validate becomes the dialog caption.
                    var errorMessage = validate();
                    if (errorMessage != "")
                    {
                        System.Windows.Forms.MessageBox.Show("A duplicate value was found.\nEach value for the selected parameter should be unique.", errorMessage, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return;
                    }
                    //Ask to save
                    if (!CloseControl()) return;
                }

                // Reached when there were no changes, or when CloseControl returned true because
                // the user saved, chose No (the changes stay marked but unsaved), or automatic
                // saving succeeded. Then the Parameters screen is requested.
                ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenMenuControl, Entity = Entity, MenuItem = MenuName.Data_Parameters });
            }
            catch (Exception _exception)
            {

                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("An unexpected error happened while duplicating a Parameter Value.");

            }
        }

        private bool ParameterValuesHaveChanged()
        {
            return ChangesMade;
        }

        private void CloseCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {

                //validate entry before executing the command
                if (ParameterValuesHaveChanged())
                {
                    var errorMessage = validate();
                    if (errorMessage != "")
                    {
                        System.Windows.Forms.MessageBox.Show("A duplicate value was found.\nEach value for the selected parameter should be unique.", errorMessage, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return;
                    }
                    //Ask to save
                    if (!CloseControl()) return;
                }

                // Same checks as the Parameters command, but MenuName.None is passed as the target
                // instead of a data screen.
                ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenMenuControl, Entity = Entity, MenuItem = MenuName.None });
            }
            catch (Exception _exception)
            {

                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("An unexpected error happened while closing the Parameter Value window.");

            }
        }
        private void ItemsCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {

                //validate entry before executing the command
                if (ParameterValuesHaveChanged())
                {
                    var errorMessage = validate();
                    if (errorMessage != "")
                    {
                        System.Windows.Forms.MessageBox.Show("A duplicate value was found.\nEach value for the selected parameter should be unique.", errorMessage, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return;
                    }
                    //Ask to save
                    if (!CloseControl()) return;
                }

                // Same flow again, with the Items screen as the target.
                ExecuteChildViewModelEvent(new ChildViewModelAction() { ActionType = ActionType.OpenMenuControl, Entity = Entity, MenuItem = MenuName.Data_Items });
            }
            catch (Exception _exception)
            {

                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("An unexpected error happened while navigating to the Parameter Items information.");

            }
        }
        private void LoadParameterValue()
        {
            // ParameterValues must be filled before selectedParameter is set, because selecting a
            // parameter leads to a filter over ParameterValues.
            var task = new ParameterValueTask();
            ParameterValues = new ObservableCollection<ParameterValueInfo>(task.SelectAll());
            ParameterTask ptask = new ParameterTask();
            ptask.SelectAll();
            // Only alphanumeric parameters are offered; setting Parameters here also sets the Add
            // button before the selection below calls CheckButtonNavigation again.
            Parameters = new ObservableCollection<ParameterInfo>(ptask.SelectAll().Where(x => x.ParameterType_ID == ParameterType.Alphanumeric).ToList());
            // Selects the first parameter, or null when there are none; in that case the value
            // list reads as null and IsSorting is left unchanged.
            selectedParameter = Parameters.FirstOrDefault();
            if (SelectParameterParameterValues != null)
            {
                // Sorting is switched on when any value of the first parameter has a SortOrder
                // above zero; this code never switches it off.
                if (SelectParameterParameterValues.Where(x => x.SortOrder > 0).Count() > 0)
                {
                    IsSorting = true;
                }
            }
        }
        /// <summary>
        /// Each command is a new DelegateCommand whose Executed event runs the matching handler;
        /// this runs once, from the constructor.
        /// </summary>
        private void CommandSetting()
        {
            AddCommand = new DelegateCommand();
            AddCommand.Executed += new DelegateCommandExecutedEventHandler(AddCommand_Executed);
            DeleteCommand = new DelegateCommand();
            DeleteCommand.Executed += new DelegateCommandExecutedEventHandler(DeleteCommand_Executed);
            ParametersCommand = new DelegateCommand();
            ParametersCommand.Executed += new DelegateCommandExecutedEventHandler(ParametersCommand_Executed);
            CloseCommand = new DelegateCommand();
            CloseCommand.Executed += new DelegateCommandExecutedEventHandler(CloseCommand_Executed);
            ItemsCommand = new DelegateCommand();
            ItemsCommand.Executed += new DelegateCommandExecutedEventHandler(ItemsCommand_Executed);
        }
        /// <summary>
        /// The search starts one above the current counter, so lower numbers are not rechecked:
        /// after reaching 3 on one parameter, the first new value of another parameter is New
        /// Value4 unless a delete has reset the counter.
        /// </summary>
        private long newValueNumber(long newValueNo)
        {
            // Checks whether New Value plus the next number is already taken among the selected
            // parameter's values. Example: with New Value1 and New Value2 present and the counter
            // at 0, the checks for 1 and 2 succeed and the check for 3 fails, so the counter ends
            // at 3 and New Value3 is used.
            if (SelectParameterParameterValues.Where(list => list.Value == "New Value" + (newValueNo + 1)).Count() > 0)
            {
                newValueCount += 1;
                // The recursive call changes the field directly, and the return below reads that field,
                // which is why the value returned by the call is not needed.
                newValueNumber(newValueCount);
            }
            else
            {
                // Only the call that finds a free number reaches this branch, and counting that
                // number here makes the counter equal the number to use.
                newValueCount += 1;

            }
            return newValueCount;

        }
        /// <summary>
        /// Returns an empty string when the values of every parameter are valid. Otherwise it
        /// returns the first duplicate value from the task, which is then shown as the dialog
        /// caption.
        /// </summary>
        private string validate()
        {
            var ptask = new ParameterValueTask();
            var errorMessage = "";
            // Every parameter is checked, as SaveData saves every parameter's values.
            foreach (ParameterInfo parameter in Parameters)
            {
                // Each parameter's values are passed separately, so the same text under two
                // parameters is not a duplicate; the loop stops at the first parameter that
                // returns text, and with no parameters the result stays empty.
                errorMessage = ptask.ValidateDuplicate(ParameterValues.Where(x => x.Parameter_ID == parameter.Parameter_ID).ToList());
                if (errorMessage != "")
                    break;
            }

            return errorMessage;
        }

        private void CheckButtonNavigation()
        {
            // Parameters must not be null here, because this runs from the setters of both
            // Parameters and selectedParameterValue.
            if (Parameters.Count == 0)
            {
                IsEnableAddButton = false;
            }
            else
            {
                IsEnableAddButton = true;
            }
            if (selectedParameterValue != null)
            {
                IsEnableDeleteButton = true;
            }
            else
            {
                IsEnableDeleteButton = false;
            }
        }
        #region Control Mandatory Functions
        /// <summary>
        /// Load control data
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                // A failure while loading is logged and reported, leaving the collections as far
                // as they had been set.
                LoadParameterValue();
            }
            catch (Exception _exception)
            {

                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("An unexpected error happened while loading the Parameter Value information.");

            }
        }

        /// <summary>
        /// Check if there is any change made and ask user to save
        /// </summary>
        /// <returns>False if user cancelled or the save failed</returns>
        public override bool CloseControl()
        {
            bool isSuccess = true;
            // With no pending changes, the screen can close at once and true is returned.
            if (ChangesMade)
            {
                //If manual saving is true, then ask user. Otherwise, auto save
                if (ApplicationConfiguration.ManualSaving)
                {
                    // Yes saves; No returns true without saving and leaves ChangesMade set; Cancel
                    // returns false, so the caller stays on this screen.
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("The Value information has changed.\n\nSave changes?", "Save Parameter Values", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {

                        isSuccess = SaveData();
                        // Changes stay marked when the save failed, so the screen stays open.
                        ChangesMade = !isSuccess;
                    }
                    else if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return false;
                    }
                }
                else
                {
                    // Automatic saving follows the same rule: a failed save keeps the changes
                    // marked and returns false.
                    isSuccess = SaveData();
                    ChangesMade = !isSuccess;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Add/Update/Patch Calls to DB.
        /// </summary>
        /// <returns>False if the save failed; errors are logged and reported to the user</returns>
        public override bool SaveData()
        {
            try
            {
                var task = new ParameterValueTask();
                // ChangesMade covers every parameter, so every parameter's values are saved, not
                // only those of the one selected last.
                foreach (ParameterInfo parameter in Parameters)
                {
                    // Each parameter's values go in one call with its ID and the single IsSorting
                    // flag, which applies to every parameter; a parameter with no values is passed
                    // an empty list.
                    task.SaveParametersValues(ParameterValues.Where(x => x.Parameter_ID == parameter.Parameter_ID).ToList(), parameter.Parameter_ID, IsSorting);
                }
                return true;
            }
            catch (Exception _exception)
            {
                ExceptionLogManager.Instance.LogError(_exception, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("An unexpected error happened while saving the Parameter Value information.");
            }
            // A failed save returns false, so closing stops and the changes are kept.
            return false;
        }
        #endregion

    }
}
