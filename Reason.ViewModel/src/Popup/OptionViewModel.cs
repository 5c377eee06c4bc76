/*
 * Lets the user edit the application options. LoadOptions copies six values from
 * ApplicationConfiguration into a SettingInfo that the view binds to, so edits stay in that copy.
 * OK writes all six back, has SettingTask save the configuration, and then reports success through
 * SavePopupValue. Cancel only closes the popup, so ApplicationConfiguration keeps its earlier
 * values.
 */
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class OptionViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Working copy of the options; nothing reaches ApplicationConfiguration until OK.
        /// </summary>
        public SettingInfo SettingInfo { get; set; }
        public DelegateCommand OKCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        public override void LoadControl()
        {
            try
            {
                LoadOptions();
                CommandSetting();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }
        private void LoadOptions()
        {
            // LastDatasetPath is copied in as well, so OK writes it back unchanged unless the view
            // edits it.
            SettingInfo = new SettingInfo()
            {
                ManualSaving = ApplicationConfiguration.ManualSaving,
                LoadLastDataset = ApplicationConfiguration.LoadLastDataset,
                IsPlaySound = ApplicationConfiguration.IsPlaySound,
                ShowSplashScreen = ApplicationConfiguration.ShowSplashScreen,
                ShowLinksColumn = ApplicationConfiguration.ShowLinksColumn,
                LastDatasetPath= ApplicationConfiguration.LastDatasetPath,
            };
        }
        private void CommandSetting()
        {
            OKCommand = new DelegateCommand();
            OKCommand.Executed += OKCommand_Executed;
            CancelCommand = new DelegateCommand();
            CancelCommand.Executed += CancelCommand_Executed;
        }
        protected void OKCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // All six values are written back before the save call, so the save sees the
                // edited options.
                ApplicationConfiguration.ManualSaving = SettingInfo.ManualSaving;
                ApplicationConfiguration.LoadLastDataset = SettingInfo.LoadLastDataset;
                ApplicationConfiguration.IsPlaySound = SettingInfo.IsPlaySound;
                ApplicationConfiguration.ShowSplashScreen = SettingInfo.ShowSplashScreen;
                ApplicationConfiguration.ShowLinksColumn = SettingInfo.ShowLinksColumn;
                ApplicationConfiguration.LastDatasetPath= SettingInfo.LastDatasetPath;

                SettingTask settingTask = new SettingTask();
                settingTask.SaveApplicationConfiguration();

                // The popup result is a new, empty BaseEntity; the chosen options have already
                // been written and saved above.
                SavePopupValue(new BaseEntity());
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving the options.");
            }

        }
        protected void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {

                // Nothing is copied back here, so any edits held in SettingInfo are dropped.
                ClosePopup();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while closing the options window.");
            }
        }

    }
}
