/*
 * Lists saved queries and keeps one selected. LoadControl takes Queries from EntityList or, if
 * that leaves it null, reads them through QueryTask and turns on stack view; it then selects
 * Entity or the first query. Setting SelectedQuery raises notices for it, SelectedIndex and
 * QuerySelected, and looks up the query's first result item through ShowQueryFirstItem. Outside
 * stack view, it also passes the query itself to SavePopupValue. Delete asks first, removes a
 * stored query, moves the selection to a neighbour and drops the query from the list; New passes a
 * query with a fixed name to SavePopupValue.
 */
using Reason.Common;
using Reason.Model;
using Reason.Task;
using Reason.ViewModel.BaseModel;
using Reason.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Reason.ViewModel.Popup
{
    public class QueryListViewModel : BasePopupViewModel
    {
        #region Public Members

        #region Constructor

        public QueryListViewModel()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be set before SelectedQuery is, since SelectedIndex reads it.
        /// </summary>
        public ObservableCollection<QueryInfo> Queries { get; set; }

        #endregion

        #region Commands

        public DelegateCommand NewQueryCommand { get; set; }

        public DelegateCommand DeleteQueryCommand { get; set; }

        #endregion

        #region Property

        /// <summary>
        /// Expects a non-null query, as ShowQueryFirstItem reads its QUERY_ID. In stack view the
        /// query itself is never passed to SavePopupValue; only its first result item can be.
        /// </summary>
        public QueryInfo SelectedQuery
        {
            get
            {
                return _selectedQuery;
            }
            set
            {
                _selectedQuery = value;
                RaisePropertyChanged(() => SelectedQuery);
                RaisePropertyChanged(() => SelectedIndex);
                RaisePropertyChanged(() => QuerySelected);
                if (IsStackView)
                {
                    ShowQueryFirstItem();
                    return;
                }
                this.ShowQueryFirstItem();
                SavePopupValue(SelectedQuery);
            }
        }

        /// <summary>
        /// Matches by QUERY_ID, not by reference. Example: Queries with ids 5, 7, 9 and a separate
        /// object with id 7 give 1; a blank query with id 0 gives -1 when no listed query has id 0,
        /// so QuerySelected is false.
        /// </summary>
        public int SelectedIndex => Queries.IndexOf(Queries.FirstOrDefault(q => q.QUERY_ID == SelectedQuery.QUERY_ID));

        public bool QuerySelected => SelectedIndex >= 0;

        /// <summary>
        /// Turned on only by LoadQueries, which LoadControl calls when Queries is still null after
        /// the EntityList step.
        /// </summary>
        private bool IsStackView = false;

        #endregion
        #endregion

        #region Private Members
        private QueryInfo _selectedQuery;

        /// <summary>
        /// Creates the commands, fills Queries, then selects; the selection step reads Queries, so
        /// it must come last.
        /// </summary>
        public override void LoadControl()
        {
            try
            {
                NewQueryCommand = new DelegateCommand();
                NewQueryCommand.Executed += NewQueryCommand_Executed;
                DeleteQueryCommand = new DelegateCommand();
                DeleteQueryCommand.Executed += DeleteQueryCommand_Executed;

                if (this.EntityList != null)
                {
                    // Entries of other types are dropped.
                    Queries = new ObservableCollection<QueryInfo>(this.EntityList.OfType<QueryInfo>());
                }

                if (Queries == null)
                {
                    this.LoadQueries();
                }
                // A blank query (none picked yet) stands only when no query is saved.
                if (Entity is QueryInfo && ((Entity as QueryInfo).QUERY_ID > 0 || Queries.Count == 0))
                {
                    SelectedQuery = Entity as QueryInfo;
                }
                else
                {
                    // An empty list opens on a blank query, as deleting the last query leaves it.
                    SelectedQuery = Queries.FirstOrDefault() ?? new QueryInfo();
                }
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("Error in load data");
            }
        }

        #endregion

        #region Private Functions

        private void DeleteQueryCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            try
            {
                if (SelectedQuery != null)
                {
                    // Nothing changes unless the user answers Yes.
                    if (MessageBox.Show(string.Format("About to delete query named: {0}{1}{2}", SelectedQuery.Name, Environment.NewLine + Environment.NewLine, "Continue deleting this query?"), "Delete Query", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Only a query with a positive id is deleted through QueryTask; others are
                        // only taken off the list.
                        if (SelectedQuery.QUERY_ID > 0)
                        {
                            var qryTask = new QueryTask();
                            qryTask.DeleteQuery(SelectedQuery, string.Format(" Where [QUERY_ID] = {0}", SelectedQuery.QUERY_ID));
                        }
                        // Found by QUERY_ID, so an equal query handed in by the caller is found too.
                        int currentQueryIndex = SelectedIndex;
                        if (currentQueryIndex != -1)
                        {
                            // The next selection is chosen while the index is still valid.
                            // Example: with three queries, index 2 moves to index 1, index 0 or 1
                            // moves to the next one, and a lone query leaves a new blank
                            // QueryInfo.
                            if (Queries.Count - 1 == 0)
                            {
                                SelectedQuery = new QueryInfo();
                            }
                            else if (currentQueryIndex == Queries.Count - 1)
                            {
                                SelectedQuery = Queries.ElementAt(currentQueryIndex - 1);
                            }
                            else if (currentQueryIndex == 0)
                            {
                                SelectedQuery = Queries.ElementAt(currentQueryIndex + 1);
                            }
                            else
                            {
                                SelectedQuery = Queries.ElementAt(currentQueryIndex + 1);
                            }
                            // Uses the index saved before the selection moved, so it removes the
                            // deleted query, not the new selection.
                            Queries.RemoveAt(currentQueryIndex);
                            RaisePropertyChanged(() => Queries);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ExceptionLogManager.Instance.LogError(exp, this.GetType().FullName);
                System.Windows.Forms.MessageBox.Show("Error in delete query");
            }
        }

        private void NewQueryCommand_Executed(object sender, DelegateCommandExecutedEventArgs e)
        {
            this.OpenNewQuery();
        }

        /// <summary>
        /// Passes a QueryInfo carrying the fixed name "#Open New Query#" to SavePopupValue; Queries
        /// is not changed.
        /// </summary>
        public void OpenNewQuery()
        {
            SavePopupValue(new QueryInfo() { Name = "#Open New Query#" });
        }

        /// <summary>
        /// Runs the SelectedQuery setter for a QueryInfo and ignores null or other entities;
        /// Queries is not updated, so a query absent from it leaves SelectedIndex at -1.
        /// </summary>
        public override void RefreshData(BaseEntity entity)
        {
            if (entity != null && entity is QueryInfo)
            {
                SelectedQuery = entity as QueryInfo;
            }
        }

        #endregion

        #region Private Functions

        private void LoadQueries()
        {
            IsStackView = true;
            var qryTask = new QueryTask();
            Queries = new ObservableCollection<QueryInfo>(qryTask.SelectAll());
        }

        /// <summary>
        /// Gets the selected query's result through ResultViewTask and reads the first row's first
        /// cell as a ParameterValueInfo. When its Item_Id is positive, it passes the first item
        /// ItemTask returns to SavePopupValue. A null or empty table, a cell of another type or no
        /// item found sends nothing.
        /// </summary>
        public void ShowQueryFirstItem()
        {
            List<int> headerList = new List<int>();
            var resultViewTask = new ResultViewTask()
            {
                Query_ID = SelectedQuery.QUERY_ID
            };
            System.Data.DataTable dt = resultViewTask.GetQueryResult(headerList);
            if (dt != null && dt.Rows.Count > 0)
            {
                var item = dt.Rows[0][0] as ParameterValueInfo;
                if (item != null && item.Item_Id > 0)
                {
                    var itemTask = new ItemTask()
                    {
                        Item_Id = item.Item_Id
                    };
                    var items = itemTask.SelectAll();
                    if (items.Any())
                    {
                        var itemInfo = items.FirstOrDefault();
                        SavePopupValue(itemInfo);
                    }
                }
            }
        }

        #endregion
    }
}
