/*
 * Reads and writes item rows, and carries items over from an older table layout. SelectQuery
 * narrows reads by ID or name, and DataMigrationQuery reshapes the older tables into the same
 * column names, so one FillEntityDetails serves both; IsDataMigration decides how marker colours
 * are read. MigrateData sets that flag, reads the older rows, then points DatasetName at the last
 * dataset path and inserts each one. GetLinkedIdentifiers turns a comma-separated list of item IDs
 * into their identifiers.
 */
using Reason.Common;
using Reason.Model;
using Reason.Model.Extension;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Text;

namespace Reason.Task
{
    public class ItemTask : BaseTask<ItemInfo>
    {
        /// <summary>
        /// Set by MigrateData and read in FillEntityDetails to decide whether the colour columns
        /// are converted to hex text.
        /// </summary>
        private bool IsDataMigration { get; set; }
        public long Item_Id { get; set; }

        public string Item_Name { get; set; }

        internal override string SelectQuery
        {
            get
            {
                string qry;
                // Item_Id wins over Item_Name: with Item_Id 5 and a name also set, only WHERE
                // Item_id = 5 is added. Every branch is then sorted by name and then by ID.
                if (Item_Id > 0)
                {
                    qry = string.Format("{0} WHERE Item_id = {1}", base.SelectQuery, Item_Id);
                }
                else if (!string.IsNullOrWhiteSpace(Item_Name))
                {
                    // Single quotes are doubled, so a name such as a'b becomes the literal 'a''b'
                    // and stays one string.
                    qry = string.Format("{0} WHERE Item_Name = '{1}'", base.SelectQuery, Item_Name.Replace("'", "''"));
                }
                else
                {
                    qry = base.SelectQuery;
                }

                return string.Format($"{qry} ORDER BY ITEM_Name, ITEM_ID");
            }
        }

        internal override string DataMigrationQuery
        {
            get
            {
                // Columns are aliased to the names FillEntityDetails reads; IsLink is fixed to
                // false, and both IDENT and ITEM_Name take the item identifier. LEFT JOINs keep
                // items that have no description or colour rows and leave those columns null. Each
                // of the three Colors joins picks its rows by its own OBJECT_TYPE value, which
                // comes from the three format arguments.
                return string.Format(@"SELECT 
	                                ItemSet.ITEM_ID     as ITEM_ID 
	                                , ItemSet.ITEM_NOTE as [Note] 
	                                , ItemSet.ITEM_IDENTIFIER AS IDENTIFIER 
	
	                                , ItemSet.ITEM_MARKER as MARKER1 
	                                , Mark1.Color_FG as MARKER1_ForeColor 
	                                , Mark1.Color_BG as MARKER1_BackColor 
	
	                                , ItemSet.ITEM_MARKER2 as MARKER2 
	                                , Mark2.Color_FG as MARKER2_ForeColor 
	                                , Mark2.Color_BG as MARKER2_BackColor 
	
	                                , ItemSet.ITEM_MARKER3 as MARKER3 
	                                , Mark3.Color_FG as MARKER3_ForeColor 
	                                , Mark3.Color_BG as MARKER3_BackColor 
	
	                                , Descriptions.DESCRIPTION as Description 
	                                , 'false' as IsLink 
	                                , ItemSet.ITEM_IDENTIFIER as IDENT 
	                                , ItemSet.ITEM_IDENTIFIER as ITEM_Name
                                FROM  
                                (
	                                (
		                                (
			                                ItemSet 
				                                LEFT JOIN Descriptions ON Descriptions.Item_Id = ItemSet.Item_Id 
		                                ) LEFT JOIN Colors AS Mark1 ON ( Mark1.Object_Id = ItemSet.Item_Id
			                                AND Mark1.OBJECT_TYPE = {0} ) 
	                                ) LEFT JOIN Colors AS Mark2 ON ( Mark2.Object_Id = ItemSet.Item_Id 
		                                AND Mark2.OBJECT_TYPE = {1} ) 
                                ) LEFT JOIN Colors AS Mark3 ON ( Mark3.Object_Id = ItemSet.Item_Id 
 AND Mark3.OBJECT_TYPE = {2} ) ", "21", "22", "23");
            }
        }

        protected override ItemInfo FillEntityDetails(OleDbDataReader dr)
        {
            ItemInfo itemInfo = new ItemInfo();

            itemInfo.ITEM_ID = long.Parse(dr["ITEM_ID"].ToString());

            itemInfo.ITEM_Name = dr["ITEM_Name"].ToObjectString();

            // An empty name falls back to the ID as text, so item 42 with no name is shown as 42.
            if (itemInfo.ITEM_Name == "")
                itemInfo.ITEM_Name = itemInfo.ITEM_ID.ToString();


            itemInfo.Note = dr["Note"].ToString();
            itemInfo.IDENTIFIER = dr["IDENTIFIER"].ToString();

            itemInfo.MARKER1 = dr["MARKER1"].ToObjectString();
            itemInfo.MARKER2 = dr["MARKER2"].ToObjectString();
            itemInfo.MARKER3 = dr["MARKER3"].ToObjectString();

            //for migration Data 
            var marker1ForeColor = "";
            var marker1BackColor = "";
            var marker2ForeColor = "";
            var marker2BackColor = "";
            var marker3ForeColor = "";
            var marker3BackColor = "";

            //This is for Data Migration
            if (this.IsDataMigration)
            {
                // Colours from the older layout go through ToHexConvertor; otherwise the stored
                // text is used as it is.
                marker1ForeColor = dr["MARKER1_ForeColor"].ToHexConvertor();
                marker1BackColor = dr["MARKER1_BackColor"].ToHexConvertor();
                marker2ForeColor = dr["MARKER2_ForeColor"].ToHexConvertor();
                marker2BackColor = dr["MARKER2_BackColor"].ToHexConvertor();
                marker3ForeColor = dr["MARKER3_ForeColor"].ToHexConvertor();
                marker3BackColor = dr["MARKER3_BackColor"].ToHexConvertor();

            }
            else
            {
                marker1ForeColor = dr["MARKER1_ForeColor"].ToObjectString();
                marker1BackColor = dr["MARKER1_BackColor"].ToObjectString();
                marker2ForeColor = dr["MARKER2_ForeColor"].ToObjectString();
                marker2BackColor = dr["MARKER2_BackColor"].ToObjectString();
                marker3ForeColor = dr["MARKER3_ForeColor"].ToObjectString();
                marker3BackColor = dr["MARKER3_BackColor"].ToObjectString();
            }


            // The argument is the value used when nothing was read, so a missing fore colour
            // becomes black (#000000) and a missing back colour becomes white (#FFFFFF).
            itemInfo.MARKER1_ForeColor = marker1ForeColor.ToObjectString("#000000");
            itemInfo.MARKER1_BackColor = marker1BackColor.ToObjectString("#FFFFFF");
            itemInfo.MARKER2_ForeColor = marker2ForeColor.ToObjectString("#000000");
            itemInfo.MARKER2_BackColor = marker2BackColor.ToObjectString("#FFFFFF");
            itemInfo.MARKER3_ForeColor = marker3ForeColor.ToObjectString("#000000");
            itemInfo.MARKER3_BackColor = marker3BackColor.ToObjectString("#FFFFFF");

            string desc = string.Empty;
            // The current dataset holds the description as text, an older one may hold bytes; a
            // description that cannot be read is logged and the item is kept with an empty one.
            try
            {
                if (dr["Description"] != DBNull.Value)
                {
                    // A byte[] value is decoded as it is; any other value is first turned into
                    // UTF-8 bytes, so both paths end in the same decode.
                    byte[] descriptionData = dr["Description"] as byte[] ?? Encoding.UTF8.GetBytes(dr["Description"].ToString());

                    if (descriptionData.Length != 0)
                    {
                        // Null characters are removed after decoding, and the text is then cut to
                        // 5000 characters, so a 6000-character description keeps its first 5000.
                        desc = Encoding.UTF8.GetString(descriptionData).Replace("\0", string.Empty);
                    }

                    if (desc.Length > 5000)
                    {
                        desc = desc.Substring(0, 5000);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, this.GetType().FullName);
            }

            itemInfo.Description = desc;
            // Convert.ToBoolean accepts true or false text in any letter case and throws
            // FormatException on other text.
            itemInfo.IsLink = Convert.ToBoolean(dr["IsLink"].ToString());
            itemInfo.IDENT = dr["IDENT"].ToObjectString();
            return itemInfo;
        }

        internal void MigrateData()
        {
            // The flag has to be set before DataMigrationData runs, so FillEntityDetails converts
            // the colour columns while the older rows are read.
            this.IsDataMigration = true;
            //fetch Data from Source , from where Data Needs to Migrate ... 
            List<ItemInfo> itemInfoList = DataMigrationData();
            if (itemInfoList != null && itemInfoList.Count > 0)
            {
                // DatasetName is switched only after the source rows have been read, and every
                // insert below uses the last dataset path.
                base.DatasetName = ApplicationConfiguration.LastDatasetPath;
                foreach (var itemInfo in itemInfoList)
                {
                    //Insert Migration Data Into Database 
                    this.InsertData(itemInfo);
                }
            }
        }

        /// <summary>
        /// To Get ItemIdentifiers against link IDS
        /// </summary>
        /// <param name="linkedIds"></param>
        /// <returns></returns>
        public string GetLinkedIdentifiers(string linkedIds)
        {
            if (string.IsNullOrEmpty(linkedIds))
                return string.Empty;

            // Each piece is trimmed and kept only if it parses as a long, so "3, x, 7" becomes
            // "3,7". When nothing is left, the method returns empty without querying.
            string safeIds = string.Join(",", linkedIds.Split(',')
                .Select(id => id.Trim())
                .Where(id => { long parsed; return long.TryParse(id, out parsed); }));
            if (safeIds.Length == 0)
                return string.Empty;

            StringBuilder stringBuilder = new StringBuilder();
            string qry = $"select IDENTIFIER from item where item_id in ({safeIds})";
            using (OleDbDataReader dr = this.ExecuteReader(qry))
            {
                while (dr.Read())
                {
                    // Each identifier is followed by ", " and the final TrimEnd removes the
                    // trailing one, giving for example "A, B". The order is the one the database
                    // returns, not the order of the input IDs.
                    stringBuilder.AppendFormat("{0}, ", dr["IDENTIFIER"]);
                }

                dr.Close();
            }
            // The connection used by ExecuteReader is closed here once the reader has been
            // disposed.
            this._connection.Close();
            return stringBuilder.ToString().TrimEnd(',',' ');
        }
    }
}
