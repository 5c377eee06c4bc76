/*
 * Names a saved permutation of a query result and stores it. LoadControl keeps the entity passed
 * in, which supplies the query id and permutation number. The OK handler reloads the saved results
 * for that query and refuses a name already used among them. Otherwise it inserts a new record and
 * hands it, with its new id, back through SavePopupValue. Errors in either handler are logged and
 * shown while the popup stays open.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;

namespace Reason.ViewModel.Popup
{
    public class AddPermutationModel : BasePopupViewModel
    {
        #region Property

        /// <summary>
        /// Null when the entity is not a SaveQueryResultInfo. The OK handler then fails on its
        /// first read and ends in its catch block.
        /// </summary>
        private SaveQueryResultInfo _saveQueryResultInfo { get; set; }

        public ObservableCollection<SaveQueryResultInfo> SavedQueryResultAll { get => _savedQueryResultAll;
            set {
                _savedQueryResultAll = value;
                RaisePropertyChanged(() => SavedQueryResultAll);
            }
        }

        private ObservableCollection<SaveQueryResultInfo> _savedQueryResultAll = new ObservableCollection<SaveQueryResultInfo>();  

        private string _permutationName;

        public string PermutationName
        {
            get
            {
                return _permutationName;
            }
            set
            {
                _permutationName = value;
                RaisePropertyChanged(() => PermutationName);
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
                _saveQueryResultInfo = Entity as SaveQueryResultInfo;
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

        private void OKCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                var _saveQueryResulTask = new SaveQueryResultTask();
                // A fresh record is built rather than changing the entity, so the caller's object
                // keeps its own name and id.
                var saveQueryResultInfo = new SaveQueryResultInfo();
                saveQueryResultInfo.QUERY_ID = _saveQueryResultInfo.QUERY_ID;
                saveQueryResultInfo.Name = PermutationName;
                saveQueryResultInfo.PermutationNumber = _saveQueryResultInfo.PermutationNumber;

                // The name check compares against the list SelectAll returns once the task carries
                // this query id. The comparison is exact and case-sensitive.
                _saveQueryResulTask.Query_ID = _saveQueryResultInfo.QUERY_ID;
                SavedQueryResultAll = new ObservableCollection<SaveQueryResultInfo>(_saveQueryResulTask.SelectAll());

                // On a duplicate the popup stays open so another name can be typed.
                if (SavedQueryResultAll.Any(q => q.Name == PermutationName))
                {
                    MessageBox.Show("Permutation with this name already exists");
                }
                else
                {
                    // The id returned by the insert is stored on the record, so the caller
                    // receives it already saved.
                    saveQueryResultInfo.Save_ID = _saveQueryResulTask.InsertData(saveQueryResultInfo);

                    SavePopupValue(saveQueryResultInfo);
                }
            
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in save permutation");
            }
        }

        private void CancelCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in cancel command");
            }
        }
        #endregion
    }
}
