using Reason.Common;
using Reason.Model;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    /// <summary>
    /// View model for editing an item description.
    /// </summary>
    public class ItemDescriptionViewModel : BasePopupViewModel
    {
        #region Variable declaration

        /// <summary>
        /// Edits go straight into the entity passed in, and the same object is what gets saved.
        /// </summary>
        private ItemInfo _itemInfo { get; set; }

        /// <summary>
        /// Description as it was on open, put back when the window is closed without saving.
        /// </summary>
        private string originalDescription { get; set; }

        public string Description
        {
            get
            {
                return _itemInfo.Description;
            }
            set
            {
                _itemInfo.Description = value;

                RaisePropertyChanged(() => Description);
            }
        }

        public DelegateCommand SaveDescription { get; set; }
        public DelegateCommand ClosePopupwindow { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// This method load all control operation.
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                _itemInfo = Entity as ItemInfo;

                // A missing or wrong-type entity is replaced with a new ItemInfo so the
                // Description binding has something to read and write.
                if (_itemInfo == null)
                {
                    _itemInfo = new ItemInfo();
                }
                originalDescription = _itemInfo.Description;
                SaveDescription = new DelegateCommand();
                SaveDescription.Executed += SaveDescription_Executed;

                ClosePopupwindow = new DelegateCommand();
                ClosePopupwindow.Executed += ClosePopupwindow_Executed;
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in load data");

            }
        }

       
        /// <summary>
        /// This code executes on save click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveDescription_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Entity is saved, not _itemInfo; when Entity was not an ItemInfo, the edited
                // description is not part of what is saved.
                SavePopupValue(Entity);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in save description");
            }

        }

        /// <summary>
        /// This code executes in on close click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClosePopupwindow_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Edits were made on the item itself, so closing without Save undoes them.
                Description = originalDescription;
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in close popup");
            }

        }

        #endregion;
    }
}
