/*
 * Shows a popup whose only command, Cancel, closes it; LoadControl has to run first, because it
 * creates that command.
 */
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class LicenseAgreementViewModel : BasePopupViewModel
    {
        

        public DelegateCommand CancelCommand { get; set; }
       
       

        public override void LoadControl()
        {
            try

            {

                CommandSetting();

            }

            catch (Exception ex)

            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in load data");
            }

        }

        private void CommandSetting()
        {
            CancelCommand = new DelegateCommand();
            CancelCommand.Executed += CancelCommand_Executed;
        }
             
       
        /// <summary>
        /// Closes the popup and returns no value; any error is logged and reported in a message
        /// box.
        /// </summary>
        protected void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {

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
