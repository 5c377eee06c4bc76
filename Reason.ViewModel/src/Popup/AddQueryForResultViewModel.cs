/*
 * Saves a copy of an existing query under a new name, together with its conditions, their
 * parameter values and its sort orders. LoadControl keeps the entity passed in as the source. The
 * OK handler loads every query, checks the new name and finds the source by its id. It then
 * inserts the copy and each child record in parent-first order, so every child can point at the id
 * its parent just received. The copy is handed back through SavePopupValue; errors are logged and
 * shown while the popup stays open.
 */
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class AddQueryForResultViewModel : BasePopupViewModel
    {
        #region Property

        /// <summary>
        /// Null when the entity is not a QueryInfo. The OK handler's id lookup then throws on the
        /// first stored query it checks.
        /// </summary>
        private QueryInfo _queryInfo { get; set; }
        private ObservableCollection<QueryInfo> _queryAll = new ObservableCollection<QueryInfo>();
        public ObservableCollection<QueryInfo> QueryAll
        {
            get => _queryAll;
            set
            {
                _queryAll = value;
                RaisePropertyChanged(() => QueryAll);
            }
        }
        private string _queryName;
        public string QueryName
        {
            get
            {
                return _queryName;
            }
            set
            {
                _queryName = value;
                RaisePropertyChanged(() => QueryName);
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
                _queryInfo = Entity as QueryInfo;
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

                var queryTask = new QueryTask();
                // Queries are reloaded on every OK, so names saved since the popup opened are also
                // seen. The name check is exact and case-sensitive.
                QueryAll = new ObservableCollection<QueryInfo>(queryTask.SelectAll());

                // A missing, empty or blank name is rejected before the uniqueness check.
                if (string.IsNullOrWhiteSpace(QueryName))
                {
                    // The popup stays open after this message, and nothing else runs in the
                    // handler.
                    MessageBox.Show("Please, enter valid name.");
                }
                else if (QueryAll.Any(q => q.Name == QueryName))
                {
                    MessageBox.Show("Query with this name already exists");
                    return;
                }
                else
                {
                    // The query being copied is looked up by the id of the entity passed in.
                    var newquery = QueryAll.FirstOrDefault(c => c.QUERY_ID == _queryInfo.QUERY_ID);
                    // A query that is not stored (never saved, or deleted since) has nothing to copy.
                    if (newquery == null)
                    {
                        MessageBox.Show("The query to copy is not saved.");
                        return;
                    }

                    if (newquery != null && newquery.QUERY_ID > 0)
                    {
                        // The loaded source object itself is renamed and given the id returned by
                        // the insert. From here on it stands for the copy, and its child lists are
                        // inserted again under that id.
                        newquery.Name = QueryName;
                        newquery.QUERY_ID = queryTask.InsertData(newquery);
                    }

                    if (newquery.Conditions != null)
                    {
                        var conditionTask = new ConditionTask();
                        foreach (var condition in newquery.Conditions)
                        {
                            // Children are re-pointed only when the parent now has a positive id.
                            // Otherwise they are inserted with the ids they already carry.
                            if (newquery.QUERY_ID > 0)
                            {
                                condition.QUERY_ID = newquery.QUERY_ID;
                            }
                            // The condition's id is replaced with the new one before its values
                            // are inserted, since they take it below.
                            condition.CONDITION_ID = conditionTask.InsertData(condition);
                            if (condition.ConditionParameterValues != null)
                            {
                                var conditionValueTask = new ConditionParameterValueTask();
                                foreach (var conditionValue in condition.ConditionParameterValues)
                                {
                                    if (condition.CONDITION_ID > 0)
                                    {
                                        conditionValue.Condition_ID = condition.CONDITION_ID;
                                    }
                                    // The returned id is not kept, and nothing below uses it.
                                    conditionValueTask.InsertData(conditionValue);
                                }
                            }
                        }
                    }

                    if (newquery.SortOrder != null)
                    {
                        var sortOrder = new SortOrderTask();
                        foreach (var sorts in newquery.SortOrder)
                        {
                            if (newquery.QUERY_ID > 0)
                            {
                                sorts.QUERY_ID = newquery.QUERY_ID;
                            }
                            // Sort orders are inserted last, and their returned ids are not kept.
                            sortOrder.InsertData(sorts);
                        }
                    }
                    // The caller receives the copy with its new ids.
                    SavePopupValue(newquery);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("Error in save query");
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
                MessageBox.Show("Error in cancel popup");
            }
        }
        #endregion
    }
}
