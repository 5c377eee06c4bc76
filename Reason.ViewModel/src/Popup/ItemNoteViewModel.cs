/*
 * Edits the note of one item. LoadControl binds to the ItemInfo in Entity, or a new one, remembers
 * the note as it was, and creates the commands. Note writes straight into the item, so Save only
 * passes Entity to SavePopupValue. Clear empties the note. Cancel writes the remembered text back
 * before it closes the popup.
 */
using Reason.Model;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class ItemNoteViewModel : BasePopupViewModel
    {
        private ItemInfo _itemInfo { get; set; }

        /// <summary>
        /// Note text at load time, which Cancel writes back.
        /// </summary>
        private string originalNote { get; set; }

        public string Note
        {
            // Reads and writes the item directly, so it is only usable after LoadControl has set
            // _itemInfo.
            get { return _itemInfo.Note; }
            set { _itemInfo.Note = value; RaisePropertyChanged(() => Note); }
        }

        public DelegateCommand SaveNote { get; set; }
        public DelegateCommand CancelPopupWindow { get; set; }
        public DelegateCommand ClearNote { get; set; }

        public override void LoadControl()
        {
            try
            {
                _itemInfo = Entity as ItemInfo;
                if (_itemInfo == null)
                {
                    _itemInfo = new ItemInfo();
                }

                // Captured before any edit, because every change through Note alters the shared
                // item at once.
                originalNote = _itemInfo.Note;

                SaveNote = new DelegateCommand();
                SaveNote.Executed += SaveNote_Executed;

                CancelPopupWindow = new DelegateCommand();
                CancelPopupWindow.Executed += CancelPopupWindow_Executed;

                ClearNote = new DelegateCommand();
                ClearNote.Executed += ClearNote_Executed;
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while loading the Note information.");
            }
        }

        private void SaveNote_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {

            try
            {

                SavePopupValue(Entity);
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while saving the Note information.");
            }


        }

        private void ClearNote_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            // Setting the property rather than the item raises the change notice, so the bound
            // text box empties too.
            Note = string.Empty;
        }

        private void CancelPopupWindow_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Without this step the item would keep any text typed before Cancel, because
                // edits are not buffered.
                Note = originalNote;
                ClosePopup();
            }
            catch (Exception ex)
            {
                Common.ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("An unexpected error happened while closing the Note window.");
            }
        }
    }
}
