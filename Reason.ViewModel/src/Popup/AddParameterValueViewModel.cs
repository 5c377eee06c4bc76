/*
 * Prepares a new value for a parameter and hands it back to the caller on OK. The value gets a
 * default name not yet taken and a sort order after the existing values. LoadControl reads all
 * stored values of the parameter once and uses them for both defaults. The commands exist only
 * after LoadControl has run.
 */
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class AddParameterValueViewModel : BasePopupViewModel
    {
        #region Property

        private ParameterValueInfo _parameterValueInfo { get; set; }
        public string Value
        {
            get => _parameterValueInfo.Value;
            set
            {
                _parameterValueInfo.Value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        public DelegateCommand OKCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        #endregion

        #region Public Method

        public override void LoadControl()
        {
            try
            {
                _parameterValueInfo = Entity as ParameterValueInfo;
                if (_parameterValueInfo == null)
                {
                    // Value's setter writes into this object, so it must exist before the default
                    // name is set below.
                    _parameterValueInfo = new ParameterValueInfo();
                }
                var parameterValueTask = new ParameterValueTask() { Parameter_ID = _parameterValueInfo.Parameter_ID };
                List<ParameterValueInfo> allValues= parameterValueTask.SelectAll();
                // With stored values named New Value1 and New Value2, the helper returns 3, giving
                // New Value3 with no space before the number.
                Value = "New Value" + newValueNumber(allValues,0).ToString();
                // The next sort order is one above the highest stored one, so no stored values
                // gives 1.
                _parameterValueInfo.SortOrder = allValues.Select(x => x.SortOrder).DefaultIfEmpty(0).Max() + 1;
                CommandSetting();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        private object newValueNumber(List<ParameterValueInfo> values, long newValueNo)
        {
            // Tries New Value1, New Value2 and so on by recursion, one step per taken name, and
            // returns the first free number boxed as a long. Names must match exactly to count as
            // taken.
            var matchCount = values.Where(list => list.Value == "New Value" + (newValueNo +1).ToString()).Count();
            if (matchCount > 0)
            {
                return newValueNumber(values, newValueNo + 1);
            }
            return newValueNo + 1;
        }
        #endregion

        #region Private Method

        private void CommandSetting()
        {
            OKCommand = new DelegateCommand();
            OKCommand.Executed += OKCommand_Executed;
            CancelCommand = new DelegateCommand();
            CancelCommand.Executed += CancelCommand_Executed;
        }

        protected void OKCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // A blank name leaves the popup open without saving. The value edited is handed back,
            // also when it was built here for want of an entity.
            if (!string.IsNullOrWhiteSpace(Value))
            {
                SavePopupValue(_parameterValueInfo);
            }
        }

        protected void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            ClosePopup();
        }
        #endregion
    }
}
