/*
 * Reads links between items and carries them over from an older dataset. SelectQuery can narrow
 * reads to one ITEM_ID, and DataMigrationQuery pulls each old link with the identifiers of both
 * ends. MigrateData looks both ends up by name through ItemTask and swaps in the target IDs before
 * inserting.
 */
using Reason.Common;
using Reason.Model;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class LinkItemTask : BaseTask<LinkItemInfo>
    {
        public long ITEM_ID { get; set; }

        internal override string SelectQuery
        {
            get
            {
                string basicQry = base.SelectQuery;
                // An ITEM_ID of zero or less returns every link.
                if (ITEM_ID > 0)
                {
                    basicQry = $"{basicQry} WHERE ITEM_ID={ITEM_ID}";
                }

                return basicQry;
            }
        }

        internal override string DataMigrationQuery
        {
            get
            {
                // LINK_ID is fixed at 0 so the column FillEntityDetails reads is present. ItemSet
                // is joined twice to name both ends, and the INNER JOINs drop links where either
                // end is missing.
                return @"SELECT 
   0 as LINK_ID 
    , Hyperlink.Item_Id 
    , ItemSet.ITEM_IDENTIFIER as Item_Name 
    , Hyperlink.Item_Link_Id 
    , LinkItem.ITEM_IDENTIFIER as Item_Link_Name
FROM 
( Hyperlink INNER JOIN ItemSet ON ItemSet.Item_ID = Hyperlink.Item_Id )
   INNER JOIN ItemSet as LinkItem ON LinkItem.Item_ID = Hyperlink.Item_Link_Id ";
            }
        }

        protected override LinkItemInfo FillEntityDetails(OleDbDataReader dr)
        {
            return new LinkItemInfo()
            {
                LINK_ID = long.Parse(dr["LINK_ID"].ToString()),
                ITEM_ID = long.Parse(dr["ITEM_ID"].ToString()),
                ITEM_LINK_ID = long.Parse(dr["ITEM_LINK_ID"].ToString()),
                Item_Name = dr.GetDataReadValue("Item_Name"),
                Item_Link_Name = dr.GetDataReadValue("Item_Link_Name"),
            };
        }

        internal void MigrateData()
        {
            //fetch Data from Source , from where Data Needs to Migrate ... 
            List<LinkItemInfo> linkItemInfoList = DataMigrationData();
            if (linkItemInfoList != null && linkItemInfoList.Count > 0)
            {
                base.DatasetName = ApplicationConfiguration.LastDatasetPath;

                foreach (var linkItemInfo in linkItemInfoList)
                {
                    // These names are old identifiers, which ItemTask's migration also stores as
                    // ITEM_Name, so the two can match.
                    ItemTask itemTask = new ItemTask { Item_Name = linkItemInfo.Item_Name };
                    ItemTask itemTaskLink = new ItemTask { Item_Name = linkItemInfo.Item_Link_Name };

                    List<ItemInfo> itemInfoList = itemTask.SelectAll();
                    List<ItemInfo> itemInfoListLink = itemTaskLink.SelectAll();

                    // A link is inserted only when both names match an item. The first match is
                    // used for each end, and the old IDs are replaced.
                    if (itemInfoList.Any() && itemInfoListLink.Any())
                    {
                        linkItemInfo.ITEM_ID = itemInfoList.FirstOrDefault().ITEM_ID;
                        linkItemInfo.ITEM_LINK_ID = itemInfoListLink.FirstOrDefault().ITEM_ID;

                        //Insert Migration Data Into Database 
                        this.InsertData(linkItemInfo);
                    }
                }
            }
        }
    }
}
