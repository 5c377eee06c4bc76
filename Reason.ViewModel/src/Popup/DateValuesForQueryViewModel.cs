/*
 * Edits the operation and the one or two date arguments of a date condition in a query popup,
 * writing every change straight onto the condition object. LoadControl takes the condition from
 * Entity and records its operation id and dates. LoadItems then loads the operations for the
 * condition's parameter type, selects one and fills missing dates with the current time. Choosing
 * an operation named between enables the second date. OK passes the condition to SavePopupValue
 * and sets its two summary strings; Cancel writes the recorded values back and closes.
 */
using Reason.Common;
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
    public class DateValuesForQueryViewModel : BasePopupViewModel
    {
        #region Variable declaration

        /// <summary>
        /// Drives whether the second date can be edited; true only while the selected operation is
        /// named between, compared without regard to case.
        /// </summary>
        private bool _isEnableSecondNo;

        public ObservableCollection<OperationInfo> Operations { get; set; }
        /// <summary>
        /// Starts as an empty operation, and the setter swaps null for another empty one, so
        /// SelectedOperation never returns null.
        /// </summary>
        private OperationInfo _selectedOperation = new OperationInfo();

        /// <summary>
        /// The condition being edited, or a new one when Entity is not a ConditionInfo; the date
        /// properties read and write it directly.
        /// </summary>
        private ConditionInfo _conditionInfo { get; set; }

        /// <summary>
        /// Operation and dates as they were on open, put back on Cancel: edits are made on the
        /// condition itself.
        /// </summary>
        private long originalOperationId;
        private DateTime? originalDate1, originalDate2;

        public bool IsEnableSecondNo
        {
            get { return _isEnableSecondNo; }
            set
            {
                _isEnableSecondNo = value;
                RaisePropertyChanged(() => IsEnableSecondNo);
            }
        }

        /// <summary>
        /// Choosing an operation writes its id to the condition right away; Cancel puts the
        /// opening one back.
        /// </summary>
        public OperationInfo SelectedOperation
        {
            get { return _selectedOperation; }
            set
            {
                _selectedOperation = value;
                // A null choice leaves OPERATION_ID as it was, so a stored id with no listed
                // operation survives until another operation is chosen.
                if (_selectedOperation != null)
                {
                    _conditionInfo.OPERATION_ID = _selectedOperation.OPERATION_ID;
                    if (_selectedOperation.Name.ToLower() == "BETWEEN".ToLower())
                        IsEnableSecondNo = true;
                    else
                        IsEnableSecondNo = false;
                }
                else
                {
                    _selectedOperation = new OperationInfo();
                    IsEnableSecondNo = false;
                }
                RaisePropertyChanged(() => SelectedOperation);
            }
        }

        /// <summary>
        /// No backing field: the value lives only on the condition, which is why Cancel must reset
        /// it there.
        /// </summary>
        public DateTime? ArgumentDate1
        {
            get
            {
                return _conditionInfo.Argument_Date1;
            }
            set
            {
                _conditionInfo.Argument_Date1 = value;

                RaisePropertyChanged(() => ArgumentDate1);
            }
        }
        public DateTime? ArgumentDate2
        {
            get
            {
                return _conditionInfo.Argument_Date2;
            }
            set
            {
                _conditionInfo.Argument_Date2 = value;

                RaisePropertyChanged(() => ArgumentDate2);
            }
        }

        public DelegateCommand OKCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        #endregion
        #region Methods

        public override void LoadControl()
        {
            try
            {
                _conditionInfo = Entity as ConditionInfo;

                if (_conditionInfo == null)
                {
                    _conditionInfo = new ConditionInfo();
                }
                // Originals are read after the fallback, so they come from the object actually
                // edited, and before LoadItems, which writes an operation id and default dates
                // onto it; read any later, Cancel would put those defaults back.
                originalOperationId = _conditionInfo.OPERATION_ID;
                originalDate1 = _conditionInfo.Argument_Date1;
                originalDate2 = _conditionInfo.Argument_Date2;

                LoadItems();
                CommandSetting();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while opening the window.");
            }
        }

        /// <summary>
        /// Load data from database tables i.e. all operators.
        /// </summary>
        private void LoadItems()
        {
            // Only operations for the condition's parameter type are offered; the ParameterType
            // value is cast to long to set the filter.
            OperationTask operationTask = new Task.OperationTask();
            operationTask.ParameterType_ID = (long)_conditionInfo.ParameterType;
            Operations = new ObservableCollection<OperationInfo>(operationTask.SelectAll());

            // An id of 0 means none was chosen, so the first listed operation is taken; a stored
            // id with no match yields null, which the setter turns into the empty operation.
            if (_conditionInfo.OPERATION_ID == 0)
            {
                SelectedOperation = Operations.FirstOrDefault();
            }
            else
            {
                SelectedOperation = Operations.FirstOrDefault(q => q.OPERATION_ID == _conditionInfo.OPERATION_ID);
            }
           
            if (_conditionInfo.Argument_Date1.HasValue)
            {
                // Assigning the same value back still raises the change notification for the bound
                // date.
                ArgumentDate1 = _conditionInfo.Argument_Date1;
            }
            else
            {
                // A missing date is filled with the current date and time on the condition itself,
                // not just on screen.
                ArgumentDate1 = DateTime.Now;
            }

            // The empty operation may have no name, so this check keeps ToLower from being called
            // on null.
            if (SelectedOperation.Name!=null)
            {
                if (SelectedOperation.Name.ToLower() == ("BETWEEN".ToLower()))
                    IsEnableSecondNo = true;
                else
                    IsEnableSecondNo = false;
            }

            if (_conditionInfo.Argument_Date2.HasValue)
            {
                ArgumentDate2 = _conditionInfo.Argument_Date2;
            }
            else
            {
                ArgumentDate2 = DateTime.Now;
            }
        }

        private void CommandSetting()
        {
            OKCommand = new DelegateCommand();
            OKCommand.Executed += OKCommand_Executed;

            CancelCommand = new DelegateCommand();
            CancelCommand.Executed += CancelCommand_Executed;
        }


        /// <summary>
        /// Ok button click will save the selected operator name into database and close the popup window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OKCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // The summaries are set after SavePopupValue, on the same condition object.
                SavePopupValue(_conditionInfo);

                // An operation named none, or the empty one that stands for a stored id not
                // listed, means no filter, so both summaries read All.
                if (SelectedOperation.Name == null || SelectedOperation.Name.ToLower() == "none")
                {
                    _conditionInfo.setValueNameString = "All";
                    _conditionInfo.setValueNameStringWithValue = "All";
                }
                else
                {
                    _conditionInfo.setValueNameString = "Set";
                    // Dates are formatted as two-digit month, two-digit day and four-digit year,
                    // and are read with .Value, relying on LoadItems having filled both. A between
                    // condition joins its two dates with AND; any other operation shows only the
                    // first.
                    if (SelectedOperation.Name.ToLower() != "between")
                    {
                        _conditionInfo.setValueNameStringWithValue = SelectedOperation.Name +" "+ _conditionInfo.Argument_Date1.Value.ToString("MM/dd/yyyy");
                    }
                    else
                    {
                        _conditionInfo.setValueNameStringWithValue = SelectedOperation.Name + " " + _conditionInfo.Argument_Date1.Value.ToString("MM/dd/yyyy") + " AND " + _conditionInfo.Argument_Date2.Value.ToString("MM/dd/yyyy");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving the changes.");
            }
        }

        /// <summary>
        /// Cancel button click will close the window without saving the selected operator name into database.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // The operation id is written to the condition directly rather than through
                // SelectedOperation, while the dates go through their properties so bound fields
                // refresh before closing.
                _conditionInfo.OPERATION_ID = originalOperationId;
                ArgumentDate1 = originalDate1;
                ArgumentDate2 = originalDate2;
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while closing the window.");
            }
        }

        #endregion
    }
}
