/*
 * Copies deleted-item records from the older dataset into the current one. MigrateData checks the
 * source for a Deleted_Items table, reads its rows through the migration query, then points
 * DatasetName back at the new dataset. Each row's item and query are found again by name there,
 * and the row is inserted with the new keys. A row whose item or query has no match is dropped.
 */
using Reason.Model;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    /// <summary>
    /// Moves the per-query deleted-item records over from the older dataset.
    /// </summary>
    public class DeletedItemsTask : BaseTask<DeletedItemsInfo>
    {
        #region Abstract Methods

        internal override string DataMigrationQuery
        {
            get
            {

                // ID is 0 because a new key is made on insert; items and queries are matched again
                // by name.
                return
@"SELECT
  0 as ID
 , Queries.Query_ID
 , Queries.QUERY_NAME
 , ItemSet.Item_Id
 , ItemSet.ITEM_IDENTIFIER as Item_Name
 , Deleted_Items.IS_TEMPORARY
FROM ((
   Deleted_Items
  INNER JOIN Queries ON Queries.Query_ID = Deleted_Items.Query_ID
  )
  INNER JOIN ItemSet ON ItemSet.Item_ID = Deleted_Items.DELETED_ITEM_ID
)";
            }
        }

        /// <summary>
        /// The numeric fields go through long.Parse, so a null one reads as an empty string and
        /// throws; a null IS_TEMPORARY likewise makes Convert.ToBoolean throw.
        /// </summary>
        protected override DeletedItemsInfo FillEntityDetails(OleDbDataReader dr)
        {
            return new DeletedItemsInfo
            {
                ID = long.Parse(dr["ID"].ToString()),
                ITEM_ID = long.Parse(dr["ITEM_ID"].ToString()),
                Item_Name = dr.GetDataReadValue("Item_Name"),
                QUERY_ID = long.Parse(dr["QUERY_ID"].ToString()),
                QUERY_NAME = dr.GetDataReadValue("QUERY_NAME"),
                IS_TEMPORARY = System.Convert.ToBoolean(dr["IS_TEMPORARY"].ToString())
            };
        }

        #endregion

        internal void MigrateData()
        {
            // Checked first because the older dataset may have no Deleted_Items table, and
            // selecting from it would throw.
            this.DatasetName = Reason.Common.ApplicationConfiguration.MigrationDatasetPath;
            System.Data.DataTable _ExistingTables = GetExistingTableList();

            // GetSchema("tables") lists one row per table, so this filter keeps a row only when
            // the source has exactly that table name.
            _ExistingTables.DefaultView.RowFilter = "Table_Name='Deleted_Items'";
            if (_ExistingTables.DefaultView.Count > 0)
            {
                var _deletedItems = DataMigrationData();

                if (_deletedItems != null && _deletedItems.Count > 0)
                {
                    // Switching here makes the name lookups and InsertData below run against the
                    // new dataset, not the source.
                    this.DatasetName = Reason.Common.ApplicationConfiguration.LastDatasetPath;

                    foreach (DeletedItemsInfo deleteItem in _deletedItems)
                    {
                        // Fresh tasks for each row, so one row's name filter never carries into
                        // the next.
                        ItemTask itemTask = new ItemTask();
                        QueryTask queryTask = new QueryTask(true);

                        itemTask.Item_Name = deleteItem.Item_Name;
                        queryTask.Name = deleteItem.QUERY_NAME;

                        var _items = itemTask.SelectAll();
                        var _queries = queryTask.SelectAll();

                        if (_items.Any() && _queries.Any())
                        {
                            // When names repeat, the first match supplies the new key.
                            deleteItem.ITEM_ID = _items.FirstOrDefault().ITEM_ID;
                            deleteItem.QUERY_ID = _queries.FirstOrDefault().QUERY_ID;
                            this.InsertData(deleteItem);
                        }
                    }
                }
            }
        }
    }
}
