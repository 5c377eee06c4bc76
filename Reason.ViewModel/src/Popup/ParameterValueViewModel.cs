/*
 * Runs a two-list picker for one condition's parameter values. LoadControl takes the condition
 * from Entity, or a new one, and copies its chosen values into RightPanel. LoadItems then fills
 * LeftPanel with the parameter's values that RightPanel lacks. Add, Remove, AddAll and RemoveAll
 * move the same item objects between the two collections. OK writes RightPanel back to the
 * condition, passes it to SavePopupValue and sets the summary strings, while Cancel only closes
 * the popup. The commands exist only after LoadControl reaches CommandSetting, and every handler
 * logs an exception and shows a message box.
 */
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class ParameterValueViewModel : BasePopupViewModel
    {
        #region Public Members

        #region Properties

        /// <summary>
        /// The condition being edited; after LoadControl it is never null, since a new
        /// ConditionInfo is used when Entity is not one.
        /// </summary>
        private Model.ConditionInfo _conditionInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Values still free to pick; the move commands shift the same objects between this and
        /// RightPanel rather than creating new ones.
        /// </summary>
        public ObservableCollection<ConditionParameterValueInfo> LeftPanel { get; set; }

        /// <summary>
        /// Values chosen for the condition; LoadControl makes it non-null, and empty when the
        /// condition had no collection.
        /// </summary>
        public ObservableCollection<ConditionParameterValueInfo> RightPanel { get; set; }

        /// <summary>
        /// Values read by LoadItems, from which LeftPanel is built; the move commands never change
        /// it.
        /// </summary>
        public ObservableCollection<ParameterValueInfo> _parameterValues = new ObservableCollection<ParameterValueInfo>();

        /// <summary>
        /// The LeftPanel item that AddCommand moves; when null, Add does nothing.
        /// </summary>
        public ConditionParameterValueInfo existingItem { get; set; }

        /// <summary>
        /// The RightPanel item that RemoveCommand moves; when null, Remove does nothing.
        /// </summary>
        public ConditionParameterValueInfo RightPanelConditionparametervalues { get; set; }

        #endregion

        #region Commands

        public DelegateCommand OKCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand AddCommand { get; set; }

        public DelegateCommand RemoveCommand { get; set; }

        public DelegateCommand AddAllCommand { get; set; }

        public DelegateCommand RemoveAllCommand { get; set; }
        #endregion

        #endregion

        #region Private Members


        /// <summary>
        /// Must run before any command is used. An exception skips every later step, so LoadItems
        /// or CommandSetting may not run; the error is logged and a message shown instead.
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                // An Entity of any other type gives null here, so a new, empty condition is edited
                // instead.
                _conditionInfo = Entity as ConditionInfo;
                if (_conditionInfo == null)
                {
                    _conditionInfo = new ConditionInfo();
                }
                // RightPanel is a copy of the condition's collection, so Add and Remove change the
                // condition only when OK is pressed, and Cancel leaves it as it was.
                RightPanel = _conditionInfo.ConditionParameterValues == null ? null : new ObservableCollection<ConditionParameterValueInfo>(_conditionInfo.ConditionParameterValues);

                // Needed because the move commands add to it without a null check.
                if (RightPanel == null)
                {
                    RightPanel = new ObservableCollection<ConditionParameterValueInfo>();
                }
                LoadItems();
                CommandSetting();
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        /// <summary>
        /// Fills _parameterValues, then builds LeftPanel from it. Example: values A, B, C for the
        /// parameter, with B already in RightPanel, give a LeftPanel of A and C.
        /// </summary>
        private void LoadItems()
        {
            var parameterValueTask = new ParameterValueTask()
            {
            };

            // A PARAMETER_ID of zero or below takes values from the task above, which has no
            // Parameter_ID set.
            if (_conditionInfo.PARAMETER_ID > 0)
            {
                _parameterValues = new ObservableCollection<ParameterValueInfo>(GetParametersValuesByParameterID(_conditionInfo.PARAMETER_ID));
            }
            else
            {
                _parameterValues = new ObservableCollection<ParameterValueInfo>(parameterValueTask.SelectAll());
            }

            if (RightPanel == null)
            {
                LeftPanel = new ObservableCollection<ConditionParameterValueInfo>(_parameterValues.Select(parameterValues => new ConditionParameterValueInfo { Parameter_ID = parameterValues.Parameter_ID, ParameterValue_ID = parameterValues.VALUE_ID, ParameterValue_Name = parameterValues.Value }).ToList());
            }
            else
            {
                // A value is left out only when RightPanel holds an item matching both its
                // Parameter_ID and its VALUE_ID; the Any scan runs once per value.
                LeftPanel = new ObservableCollection<ConditionParameterValueInfo>(_parameterValues.Where(parameterValues => !RightPanel.Any(x => x.ParameterValue_ID == parameterValues.VALUE_ID && x.Parameter_ID == parameterValues.Parameter_ID)).Select(parameterValues => new ConditionParameterValueInfo { Parameter_ID = parameterValues.Parameter_ID, ParameterValue_ID = parameterValues.VALUE_ID, ParameterValue_Name = parameterValues.Value }).ToList());
            }
        }

        /// <summary>
        /// Reads values through a ParameterValueTask given this Parameter_ID; LoadItems wraps the
        /// result in another new collection.
        /// </summary>
        public ObservableCollection<ParameterValueInfo> GetParametersValuesByParameterID(long Parameter_ID)
        {
            var parameterValueTask = new ParameterValueTask()
            {
                Parameter_ID = Parameter_ID,
            };
            return new ObservableCollection<ParameterValueInfo>(parameterValueTask.SelectAll());
        }

        #endregion

        #region Private Functions

        private void CommandSetting()
        {
            OKCommand = new DelegateCommand();
            OKCommand.Executed += OKCommand_Executed;
            CancelCommand = new DelegateCommand();
            CancelCommand.Executed += CancelCommand_Executed;
            AddCommand = new DelegateCommand();
            AddCommand.Executed += AddCommand_Executed;
            RemoveCommand = new DelegateCommand();
            RemoveCommand.Executed += RemoveCommand_Executed;
            AddAllCommand = new DelegateCommand();
            AddAllCommand.Executed += AddAllCommand_Executed;
            RemoveAllCommand = new DelegateCommand();
            RemoveAllCommand.Executed += RemoveAllCommand_Executed;
        }

        /// <summary>
        /// Commits the choice, then writes the summary. Example: one chosen value named X gives
        /// "Set" and "EQUAL X"; three give "Set" and "Multi".
        /// </summary>
        private void OKCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Only RightPanel is handed back to the caller and kept on the condition; values
                // left in LeftPanel are dropped.
                _conditionInfo.ConditionParameterValues = RightPanel;
                // OfType keeps only BaseEntity items, and the new collection is separate from
                // RightPanel, so later panel moves do not change what was passed on.
                EntityList = new ObservableCollection<BaseEntity>(RightPanel.OfType<BaseEntity>());
                SavePopupValue(EntityList);
                // The summary counts the condition's collection, which holds the values chosen.
                // With no values chosen the summary reads "All" and the condition is treated as
                // unfiltered.
                if (_conditionInfo.ConditionParameterValues.Count == 0)
                {
                    _conditionInfo.setValueNameString = "All";
                    _conditionInfo.setValueNameStringWithValue = "All";
                }
                else if (_conditionInfo.ConditionParameterValues.Count == 1)
                {
                    _conditionInfo.setValueNameString = "Set";
                    // ConditionParameterValues is RightPanel itself, so a count of one means
                    // SingleOrDefault returns that single item.
                    _conditionInfo.setValueNameStringWithValue = "EQUAL " + RightPanel.SingleOrDefault().ParameterValue_Name;
                }
                else if (_conditionInfo.ConditionParameterValues.Count > 1)
                {
                    _conditionInfo.setValueNameString = "Set";
                    _conditionInfo.setValueNameStringWithValue = "Multi";
                }
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in ok command");
            }
        }

        /// <summary>
        /// Only closes the popup; nothing reaches SavePopupValue.
        /// </summary>
        private void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                ClosePopup();
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in cancel command");
            }
        }

        /// <summary>
        /// Appends the chosen items to the end of LeftPanel in their RightPanel order, then empties
        /// RightPanel; clearing after the loop keeps foreach from seeing the collection change,
        /// which would throw.
        /// </summary>
        private void RemoveAllCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                foreach (ConditionParameterValueInfo conditionParameterValues in RightPanel)
                {
                    LeftPanel.Add(conditionParameterValues);
                }
                RightPanel.Clear();
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in remove all");
            }
        }

        /// <summary>
        /// Mirror of RemoveAll: LeftPanel items go to the end of RightPanel in order, and LeftPanel
        /// is cleared after the loop for the same reason.
        /// </summary>
        private void AddAllCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                foreach (ConditionParameterValueInfo leftPanelConditionparametervalues in LeftPanel)
                {
                    RightPanel.Add(leftPanelConditionparametervalues);
                }
                LeftPanel.Clear();
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in add all");
            }
        }

        /// <summary>
        /// The item goes to the end of LeftPanel, not back to its first place; Remove finds it in
        /// RightPanel by Equals.
        /// </summary>
        private void RemoveCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (RightPanelConditionparametervalues != null)
                {
                    LeftPanel.Add(RightPanelConditionparametervalues);
                    RightPanel.Remove(RightPanelConditionparametervalues);
                }
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in remove command");
            }
        }

        /// <summary>
        /// Moves existingItem to the end of RightPanel and takes the same object out of LeftPanel,
        /// found by Equals.
        /// </summary>
        private void AddCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (existingItem != null)
                {
                    RightPanel.Add(existingItem);
                    LeftPanel.Remove(existingItem);
                }
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in add command");
            }
        }

        #endregion
    }
}
