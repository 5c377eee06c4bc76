/*
 * Works on a list of DeletedItemsInfo entries handed in through EntityList. LoadControl copies
 * those entries and then creates the commands. Save stores each entry through DeletedItemsTask,
 * and Discard stores none; both empty the list and pass the empty result to SavePopupValue. Save
 * As opens the AddQueryForResultView popup for the entries' query, and Cancel passes a QueryInfo
 * marked IsCancelPopup.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;

namespace Reason.ViewModel.Popup
{
    public class SaveChangestoDeletedItemsModel : BasePopupViewModel
    {
        #region Public Members
        /// <summary>
        /// Filled in LoadControl; Save and Discard empty it, while Save As and Cancel leave it.
        /// </summary>
        public ObservableCollection<DeletedItemsInfo> DeletedItemsInfo { get; set; }

        #region Contol Commands

        public DelegateCommand SaveCommand { get; set; }

        public DelegateCommand SaveAsCommand { get; set; }

        public DelegateCommand DiscardCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        #endregion

        #endregion

        #region Private Functions
        public override void LoadControl()
        {
            try
            {
                // A null EntityList throws here, skipping CommandSetting; the error is then logged
                // and shown.
                DeletedItemsInfo = new ObservableCollection<Model.DeletedItemsInfo>(this.EntityList.OfType<Model.DeletedItemsInfo>());

                CommandSetting();
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in load data");
            }
        }

        private void CommandSetting()
        {
            SaveCommand = new DelegateCommand();
            SaveCommand.Executed += SaveCommand_Executed;
            SaveAsCommand = new DelegateCommand();
            SaveAsCommand.Executed += SaveAsCommand_Executed;
            DiscardCommand = new DelegateCommand();
            DiscardCommand.Executed += DiscardCommand_Executed;
            CancelCommand = new DelegateCommand();
            CancelCommand.Executed += CancelCommand_Executed;
        }

        private void SaveCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                foreach (Model.DeletedItemsInfo delItem in this.DeletedItemsInfo)
                {
                    // Each item is flagged IS_TEMPORARY and stored once under the key pair of
                    // ITEM_ID and QUERY_ID, replacing any row it had.
                    delItem.IS_TEMPORARY = true;
                    var itemDeletedTask = new DeletedItemsTask();
                    itemDeletedTask.DeleteData(string.Format(" Where [ITEM_ID] = {0} and [QUERY_ID] = {1}", delItem.ITEM_ID, delItem.QUERY_ID));
                    itemDeletedTask.InsertData(delItem);
                }
                // Cleared after the loop, since foreach walks this collection. If a write fails
                // midway, earlier items stay stored and the list is not cleared.
                this.DeletedItemsInfo.Clear();

                // Always empty here, as the list was just cleared, so the caller gets no items
                // back.
                EntityList = new ObservableCollection<BaseEntity>(this.DeletedItemsInfo.OfType<BaseEntity>());
                SavePopupValue(EntityList);
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in save data");
            }

        }
        private void SaveAsCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                var qryInfo = new QueryInfo();
                // The items all come from the query shown, so the first one names it; with none
                // listed the id stays zero.
                qryInfo.QUERY_ID = this.DeletedItemsInfo.Select(d => d.QUERY_ID).FirstOrDefault();

                // Nothing opens for an id of zero or below.
                if (qryInfo.QUERY_ID > 0)
                {
                    // The popup gets a QueryInfo holding only QUERY_ID; this handler neither calls
                    // SavePopupValue nor changes the list.
                    ShowPopupWindow(qryInfo, Common.Enums.PopupViewName.AddQueryForResultView);
                }
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in save data");
            }
        }


        private void DiscardCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // No DeletedItemsTask call is made, so nothing is stored before the list is
                // emptied.
                this.DeletedItemsInfo.Clear();

                EntityList = new ObservableCollection<BaseEntity>(this.DeletedItemsInfo.OfType<BaseEntity>());
                SavePopupValue(EntityList);
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in discard data");
            }
        }

        private void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                // Unlike Save and Discard, passes a QueryInfo with IsCancelPopup set rather than
                // an entity list, and keeps the list.
                SavePopupValue(new QueryInfo() { IsCancelPopup = true });
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                MessageBox.Show("Error in cancel command");
            }
        }

        #endregion
    }
}
