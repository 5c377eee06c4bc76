/*
 * Reads sort-order rows for queries, each joined to its parameter's name and type, and turns
 * reader rows into SortOrderInfo objects through a single fill method. Results come back in
 * SORT_ORDER order, optionally limited to one query. A new query gets a default sort list that
 * numbers every parameter from 1. MigrateData reads rows from a source that uses Property and
 * Queries tables, matches each row's query and parameter by name in the current dataset, and
 * inserts only the rows where both names match.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

using Reason.Model;
using Reason.Common.Enums;
using Reason.Common;

namespace Reason.Task
{
    public class SortOrderTask : BaseTask<SortOrderInfo>
    {
        #region Property

        /// <summary>
        /// Filter used by SelectQuery; zero or a negative value adds no WHERE clause, so rows for
        /// all queries are returned.
        /// </summary>
        public long QUERY_ID { get; set; }

        #endregion  

        #region Constructors

        #endregion

        #region Implemented Abstract Methods

        internal override string SelectQuery
        {
            get
            {
                var query = " SELECT SortOrder.*" +
                  "    , Parameter.Name AS Parameter_Name" +
                  "    , Parameter.ParameterType_ID AS ParameterType_ID" +
                    " FROM SortOrder" +
                    "     INNER JOIN Parameter ON SortOrder.PARAMETER_ID = Parameter.PARAMETER_ID";

                // With QUERY_ID 7 the text ends "... WHERE SortOrder.QUERY_ID=7 Order by
                // SortOrder.SORT_ORDER"; the ORDER BY is added after the filter so it always comes
                // last.
                if( QUERY_ID > 0 )
                {
                    query = string.Format( "{0}  WHERE SortOrder.QUERY_ID={1}", query, QUERY_ID );
                }

                query += " Order by SortOrder.SORT_ORDER ";

                return query;
            }
        }

        /// <summary>
        /// The aliases rename the Property columns to PARAMETER_ID, PARAMETER_NAME and
        /// ParameterType_ID, which lets FillEntityDetails read rows from this query the same way it
        /// reads rows from SelectQuery.
        /// </summary>
        internal override string DataMigrationQuery
        {
            get
            {
                return "SELECT" +
                    "     SortOrder.SORT_ID" +
                    "     , SortOrder.SORT_ORDER" +
                    "     , SortOrder.PROPERTY_ID as PARAMETER_ID" +
                    "     , Property.PROPERTY_NAME as PARAMETER_NAME" +
                    "     , Property.TYPE_ID as ParameterType_ID" +
                    "     , SortOrder.QUERY_ID" +
                    "     , Queries.QUERY_NAME" +
                " FROM ( SortOrder" +
                    "     INNER JOIN Property ON Property.PROPERTY_ID = SortOrder.PROPERTY_ID )" +
                    "     INNER JOIN Queries ON Queries.QUERY_ID = SortOrder.QUERY_ID";
            }
        }

        #endregion

        #region User Defined Functions

        /// <summary>
        /// Numbers the parameters in the order SelectAll returns them, so three parameters get
        /// SORT_ORDER 1, 2 and 3. SORT_ID and QUERY_ID are left unset, and with no parameters the
        /// list is empty.
        /// </summary>
        public List<SortOrderInfo> GetSortOrderForNewQuery()
        {
            List<SortOrderInfo> result = new List<SortOrderInfo>();
            var taskParameter = new ParameterTask();
            var sortOrderNo = 1;

            foreach( var item in taskParameter.SelectAll() )
            {
                SortOrderInfo sortOrderItem = new SortOrderInfo()
                {
                    PARAMETER_ID = item.Parameter_ID,
                    PARAMETER_Name = item.Name,
                    ParameterType = item.ParameterType_ID,
                    SORT_ORDER = sortOrderNo
                };

                result.Add( sortOrderItem );
                sortOrderNo += 1;
            }

            return result;
        }

        #endregion

        #region Data Fill Method

        /// <summary>
        /// Each numeric column is read as text and parsed, so a missing or non-numeric SORT_ID,
        /// SORT_ORDER, PARAMETER_ID, QUERY_ID or ParameterType_ID throws here. The type id is cast
        /// straight to the ParameterType enum.
        /// </summary>
        protected override SortOrderInfo FillEntityDetails( OleDbDataReader dr )
        {
            return new SortOrderInfo()
            {
                SORT_ID = long.Parse( dr[ "SORT_ID" ].ToString() ),
                SORT_ORDER = System.Convert.ToInt32( dr[ "SORT_ORDER" ].ToString() ),
                PARAMETER_ID = long.Parse( dr[ "PARAMETER_ID" ].ToString() ),
                QUERY_ID = long.Parse( dr[ "QUERY_ID" ].ToString() ),
                PARAMETER_Name = dr[ "PARAMETER_Name" ].ToString(),
                ParameterType = ( ParameterType ) int.Parse( dr[ "ParameterType_ID" ].ToString() ),
                QUERY_NAME = dr.GetDataReadValue( "QUERY_NAME" )
            };
        }

        /// <summary>
        /// Changes each migrated row's ids to the matching query and parameter ids in the target
        /// dataset before inserting it.
        /// </summary>
        internal void MigrateData()
        {
            var dataListMigration = this.DataMigrationData();

            if( dataListMigration != null && dataListMigration.Count > 0 )
            {
                // Set Dataset Name
                this.DatasetName = ApplicationConfiguration.LastDatasetPath;

                foreach( var item in dataListMigration )
                {
                    // New task instances are made for every row, so the Name filters set below are
                    // never carried over from the previous row.
                    var taskQuery = new QueryTask( true );
                    var taskParameter = new ParameterTask();

                    taskQuery.Name = item.QUERY_NAME;
                    taskParameter.Name = item.PARAMETER_Name;

                    var querysList = taskQuery.SelectAll();
                    var parameterList = taskParameter.SelectAll();

                    // A row whose query name or parameter name has no match is skipped. If a name
                    // matches several records, the first one returned is used.
                    if( querysList.Any() && parameterList.Any() )
                    {
                        item.QUERY_ID = querysList.FirstOrDefault().QUERY_ID;
                        item.PARAMETER_ID = parameterList.FirstOrDefault().Parameter_ID;

                        this.InsertData( item );
                    }
                }
            }
        }

        #endregion
    }
}
