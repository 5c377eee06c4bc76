/*
 * Edits a numeric query condition: an operation from the list for the condition's parameter type,
 * plus one number, or two for BETWEEN. Every edit writes straight into the ConditionInfo taken
 * from Entity. LoadControl first records the original operation and numbers so that Cancel can put
 * them back. OK passes the condition to SavePopupValue and fills its display strings, "All" when
 * no filter applies and otherwise text such as "Between 1 AND 5".
 */
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class NumbersValuesForQueryViewModel : BasePopupViewModel
    {
        /// <summary>
        /// True only while the selected operation's name is BETWEEN in any letter case; it enables
        /// the second number.
        /// </summary>
        private bool _isEnableSecondNo = false;
        /// <summary>
        /// Never null: the setter replaces null with a blank OperationInfo, whose Name the later
        /// checks test for null.
        /// </summary>
        private OperationInfo _selectedOperation = new OperationInfo();

        private ConditionInfo _conditionInfo { get; set; }

        /// <summary>
        /// Operation and numbers as they were on open, put back on Cancel: edits are made on the
        /// condition itself.
        /// </summary>
        private long originalOperationId;
        private float originalNumber1, originalNumber2;

        public bool IsEnableSecondNo
        {
            get { return _isEnableSecondNo; }
            set { _isEnableSecondNo = value; RaisePropertyChanged(() => IsEnableSecondNo); }
        }

        public ObservableCollection<OperationInfo> Operations { get; set; }
       
        public OperationInfo SelectedOperation
        {
            get
            {
                return _selectedOperation;
            }
            set
            {
                _selectedOperation = value;
                // A real operation also sets the condition's OPERATION_ID; a null selection leaves
                // that id unchanged.
                if (_selectedOperation != null)
                {
                    _conditionInfo.OPERATION_ID = _selectedOperation.OPERATION_ID;
                    // Compares without regard to case, so "Between" and "BETWEEN" both enable the
                    // second number.
                    if (_selectedOperation.Name.ToLower() == "BETWEEN".ToLower())
                    {
                        this.IsEnableSecondNo = true;
                    }
                    else
                    {
                        this.IsEnableSecondNo = false;
                    }
                }
                else
                {
                    _selectedOperation = new OperationInfo();
                    this.IsEnableSecondNo = false;
                }

                RaisePropertyChanged(() => SelectedOperation);
            }
        }

        public float ArgumentNumber1
        {
            // Both numbers are read from and written to the condition itself, not to a copy.
            get { return _conditionInfo.Argument_Number1; }
            set { _conditionInfo.Argument_Number1 = value; RaisePropertyChanged(() => ArgumentNumber1); }
        }

        public float ArgumentNumber2
        {
            get { return _conditionInfo.Argument_Number2; }
            set { _conditionInfo.Argument_Number2 = value; RaisePropertyChanged(() => ArgumentNumber2); }
        }

        public DelegateCommand OKCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        public override void LoadControl()
        {
            try
            {
                _conditionInfo = Entity as ConditionInfo;
                if (_conditionInfo == null)
                {
                    _conditionInfo = new ConditionInfo();
                }
                // Captured before LoadItems, which can change OPERATION_ID: an id of 0 becomes the
                // id of the first listed operation.
                originalOperationId = _conditionInfo.OPERATION_ID;
                originalNumber1 = _conditionInfo.Argument_Number1;
                originalNumber2 = _conditionInfo.Argument_Number2;
                LoadItems();
                CommandSetting();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        private void LoadItems()
        {
            OperationTask operationTask = new OperationTask();
            // Only operations for this condition's parameter type are loaded.
            operationTask.ParameterType_ID = (int)_conditionInfo.ParameterType;
            Operations = new ObservableCollection<OperationInfo>(operationTask.SelectAll());

            // An id of 0 means no operation is chosen yet, so the first one listed is picked; a
            // stored id not in the list yields null, which the setter turns into the blank
            // operation.
            if(_conditionInfo.OPERATION_ID == 0)
            {
                this.SelectedOperation = this.Operations.FirstOrDefault();
            }
            else
            {
                this.SelectedOperation = this.Operations.FirstOrDefault(q => q.OPERATION_ID == this._conditionInfo.OPERATION_ID);
            }

            // Assigning the values again does not change them, but raises change notices so the
            // bound fields show the loaded numbers.
            this.ArgumentNumber1 = _conditionInfo.Argument_Number1;
            // Repeats the check the setter already made; with the blank operation it keeps the
            // false value the setter set.
            if (this.SelectedOperation.Name != null)
            {
                if (this.SelectedOperation.Name.ToLower() == "BETWEEN".ToLower())
                {
                    this.IsEnableSecondNo = true;
                }
                else
                {
                    this.IsEnableSecondNo = false;
                }
            }
            this.ArgumentNumber2 = _conditionInfo.Argument_Number2;
        }

        private void CommandSetting()
        {
            OKCommand = new DelegateCommand();
            OKCommand.Executed += OKCommand_Executed;
            CancelCommand = new DelegateCommand();
            CancelCommand.Executed += CancelCommand_Executed;
        }

        private void OKCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                SavePopupValue(_conditionInfo);
                // A "none" operation, or none listed for the stored id, means no filter, shown as
                // "All".
                if (SelectedOperation.Name == null || SelectedOperation.Name.ToLower() == "none")
                {
                    _conditionInfo.setValueNameString = "All";
                    _conditionInfo.setValueNameStringWithValue = "All";
                }
                else
                {
                    _conditionInfo.setValueNameString = "Set";
                    if (SelectedOperation.Name.ToLower() != "between")
                    {
                        // For example, operation "Greater" with 3 gives "Greater 3"; the name
                        // keeps its own case.
                        _conditionInfo.setValueNameStringWithValue = SelectedOperation.Name + " "
                                + _conditionInfo.Argument_Number1.ToString();
                    }
                    else
                    {
                        // For example, "Between" with 1 and 5 gives "Between 1 AND 5"; the second
                        // number is used only here.
                        _conditionInfo.setValueNameStringWithValue = SelectedOperation.Name + " "
                            + _conditionInfo.Argument_Number1.ToString() + " AND "
                            + _conditionInfo.Argument_Number2.ToString();
                    }
                }

            }
            catch (Exception ex)
            {

                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in ok command");
            }
        }

        private void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Only the stored id is put back, not SelectedOperation, so the setter cannot
                // rewrite OPERATION_ID or the second-number flag.
                _conditionInfo.OPERATION_ID = originalOperationId;
                ArgumentNumber1 = originalNumber1;
                ArgumentNumber2 = originalNumber2;
                ClosePopup();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in cancel command");
            }
        }
    }
}
