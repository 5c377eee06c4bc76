/*
 * Maps query rows to QueryInfo and, outside migration mode, fills each query's conditions and sort
 * orders through ConditionTask and SortOrderTask, keyed by the query's ID. SelectQuery builds the
 * filter from Name or QUERY_ID. DeleteQuery removes a query and its dependent rows from several
 * tables using one where clause supplied by the caller. MigrateData reads the old Queries table
 * and inserts the rows into the current dataset. The migration flag comes only from the
 * constructor, so the instance must be built with true before migrating if child lists should not
 * be loaded.
 */
using Reason.Common;
using Reason.Model;
using Reason.Model.Extension;
using System;
using System.Collections.ObjectModel;
using System.Data.OleDb;

namespace Reason.Task
{
    /// <summary>
    /// Loads, saves, deletes and migrates queries. Name takes precedence over QUERY_ID as the
    /// filter.
    /// </summary>
    public class QueryTask : BaseTask<QueryInfo>
    {
        /// <summary>
        /// Fixed when the object is built; FillEntityDetails checks it on every row.
        /// </summary>
        private bool _isDataMigration;
        #region PROPERTY
        public long QUERY_ID { get; set; }
        public QueryTask()
        {
            _isDataMigration = false;
        }
        /// <summary>
        /// In migration mode no conditions or sort orders are loaded, because the old layout has
        /// none to read.
        /// </summary>
        public QueryTask(bool isDataMigration)
        {
            _isDataMigration = isDataMigration;
        }
        public string Name { get; set; }
        #endregion PROPERTY
        #region QUERIES
        internal override string DataMigrationQuery { get { return "" +
             "SELECT " +
             "   QUERY_ID " +
             "  , QUERY_NAME AS Name " +
             "  , USER_ORDER " +
             " FROM Queries"; } }
        internal override string SelectQuery
        {
            get
            {
                if ( !string.IsNullOrWhiteSpace( Name ) )
                {
                    // Single quotes are doubled so a name containing a quote stays inside the
                    // string literal.
                    return string.Format( "{0} WHERE Name = '{1}'" , base.SelectQuery , Name.Replace( "'" , "''" ) );
                }
                if ( QUERY_ID > 0 )
                {
                    // Reached only when Name is blank; e.g. Name "" and QUERY_ID 5 give "... WHERE
                    // QUERY_ID = 5".
                    return string.Format( "{0} WHERE QUERY_ID = {1}" , base.SelectQuery , QUERY_ID );
                }
                // A blank Name with QUERY_ID 0 or below returns every query, unfiltered and
                // unordered.
                return base.SelectQuery;
            }
        }
        #endregion QUERIES

        protected override QueryInfo FillEntityDetails( OleDbDataReader dr )
        {
            QueryInfo queryInfo = new QueryInfo();
            queryInfo.QUERY_ID = long.Parse( dr[ "QUERY_ID" ].ToString() );
            queryInfo.Name = dr[ "Name" ].ToString();
            // A missing USER_ORDER counts as 0.
            queryInfo.USER_ORDER = long.Parse(dr["USER_ORDER"].ToObjectString(0));
            // Each loaded query runs two more selects, so loading n queries issues 2n extra reads.
            if (!_isDataMigration)
            {
                var conditionTask = new ConditionTask();
                conditionTask.QUERY_ID = queryInfo.QUERY_ID;
                queryInfo.Conditions = new ObservableCollection<ConditionInfo>(conditionTask.SelectAll());
                var sortOrderTask = new SortOrderTask();
                sortOrderTask.QUERY_ID = queryInfo.QUERY_ID;
                queryInfo.SortOrder = new ObservableCollection<SortOrderInfo>(sortOrderTask.SelectAll());
            }
            return queryInfo;
        }

        /// <summary>
        /// whereCondition has to fit every listed table, e.g. " WHERE QUERY_ID = 5". Condition
        /// values are removed before the conditions they refer to.
        /// </summary>
        public void DeleteQuery( QueryInfo objQueryInfo , string whereCondition )
        {
            // With " WHERE QUERY_ID = 5" the subquery becomes "SELECT CONDITION_ID FROM Condition
            // WHERE QUERY_ID = 5", which still finds rows because the conditions are deleted only
            // afterwards.
            string sqlDelete = string.Format( "DELETE FROM ConditionParameterValue " + 
                " WHERE [Condition_ID] IN (SELECT CONDITION_ID FROM Condition {0} " +  ")" , whereCondition );
            ExecuteStatement( sqlDelete );

            string sqlConditionDelete = string.Format( "DELETE FROM Condition {0}" , whereCondition );
            ExecuteStatement( sqlConditionDelete);

            string sqlQueryDelete = string.Format( "DELETE FROM QUERY {0}" , whereCondition );
            ExecuteStatement(sqlQueryDelete);

            string sqlSortOrderDelete = string.Format("DELETE FROM SortOrder {0}" , whereCondition);
            ExecuteStatement(sqlSortOrderDelete);

            string sqlSaveQueryResultDelete = string.Format( "DELETE FROM SaveQueryResult {0}" , whereCondition );
            ExecuteStatement(sqlSaveQueryResultDelete);

        }

        /// <summary>
        /// Copies queries from the old layout into the current dataset. Conditions are not
        /// migrated.
        /// </summary>
        internal void MigrateData()
        {
            var resultData = DataMigrationData();

            // With no old rows, DatasetName stays unchanged and nothing is inserted.
            if (resultData != null && resultData.Count>0)
            {
                // Switched only after the old rows are read, so the inserts go to the current
                // dataset.
                DatasetName = ApplicationConfiguration.LastDatasetPath;
                foreach ( var result in resultData )
                {
                    InsertData( result );
                }
            }
        }
    }
}
