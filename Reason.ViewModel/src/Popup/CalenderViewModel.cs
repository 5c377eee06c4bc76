/*
 * Backs a popup whose OK and Cancel both only close it. TodaysDate is today's local date at
 * midnight, read afresh each time it is asked for. LoadControl has to run before binding, since
 * the commands are null until CommandSetting creates them.
 */
using Reason.Common;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class CalenderViewModel: BasePopupViewModel
    {
        #region Property
        public DateTime TodaysDate => DateTime.Now.Date;

        public DelegateCommand OKCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        #endregion

        #region Public Method

        public override void LoadControl()
        {
            try
            {                
                CommandSetting();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in load data");
            }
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
            // OK passes nothing back through SavePopupValue and closes exactly as Cancel does.
            ClosePopup();
        }

        protected void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            ClosePopup();
        }
        #endregion
    }
}
