/*
 * Carries item values over from an older dataset and rewrites their IDs to match the target.
 * DataMigrationQuery joins the old values to their properties, and FillEntityDetails maps each row
 * into an ItemValueInfo. MigrateData resolves each row's item and parameter by name through
 * ItemTask and ParameterTask before inserting it.
 */
using Reason.Common;
using Enums = Reason.Common.Enums;
using Reason.Model;
using Reason.Model.Extension;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class ItemValueTask : BaseTask<ItemValueInfo>
    {
        internal override string DataMigrationQuery
        {
            get
            {
                // The IIF chain picks the value column by Property.TYPE_ID: 1 reads VALUE_ANUM, 2
                // reads VALUE_NUMBER, 3 reads VALUE_DATE, and anything else gives an empty string.
                // The INNER JOIN drops values whose property row is missing.
                return @"SELECT 
   tempvalues.Item_ID 
    , tempvalues.ITEM_IDENTIFIER AS Item_Name 
    , tempvalues.Property_ID as Parameter_ID 
    , Property.PROPERTY_NAME as Parameter_Name 
    , tempvalues.VALUE_ID 
    , ( IIF( Property.TYPE_ID = 1, tempvalues.VALUE_ANUM, IIF( Property.TYPE_ID = 2, tempvalues.VALUE_NUMBER, IIF( Property.TYPE_ID = 3, tempvalues.VALUE_DATE, '' ) ) ) ) as [AlphaNumeric] 
 FROM tempvalues
 INNER JOIN Property ON Property.Property_ID = tempvalues.Property_ID";
            }
        }

        protected override ItemValueInfo FillEntityDetails(OleDbDataReader dr)
        {
            return new ItemValueInfo()
            {
                // The migration query has no ITEMVALUE_ID column, so it reads 0 there.
                ITEMVALUE_ID = long.Parse(dr.GetDataReadValue("ITEMVALUE_ID").ToObjectString(0)),
                ITEM_ID = long.Parse(dr["ITEM_ID"].ToString()),
                VALUE_ID = long.Parse(dr["VALUE_ID"].ToString()),
                AlphaNumeric = dr["AlphaNumeric"].ToObjectString(),
                Parameter_ID = long.Parse(dr["Parameter_ID"].ToObjectString(0)),
                Item_Name = dr.GetDataReadValue("Item_Name"),
                Parameter_Name = dr.GetDataReadValue("Parameter_Name"),
            };
        }

        internal void MigrateData()
        {
            //fetch Data from Source , from where Data Needs to Migrate ... 
            List<ItemValueInfo> itemValueInfoList = DataMigrationData();
            if (itemValueInfoList != null && itemValueInfoList.Count > 0)
            {
                base.DatasetName = ApplicationConfiguration.LastDatasetPath;

                foreach (var itemValueInfo in itemValueInfoList)
                {
                    // Three lookups are built for every row, so each migrated value costs three
                    // queries.
                    ItemTask itemTask = new ItemTask { Item_Name = itemValueInfo.Item_Name };
                    ParameterTask parameterTask = new ParameterTask { Name = itemValueInfo.Parameter_Name };
                    ParameterValueTask parameterValueTask = new ParameterValueTask { Value = itemValueInfo.AlphaNumeric };

                    List<ItemInfo> itemInfoList = itemTask.SelectAll();
                    List<ParameterInfo> parameterInfoList = parameterTask.SelectAll();
                    List<ParameterValueInfo> parameterValueInfoList = parameterValueTask.SelectAll();

                    // Rows whose item or parameter name finds nothing are skipped, so items and
                    // parameters have to be present before this runs. When names repeat, the first
                    // match is used.
                    if (itemInfoList.Any() && parameterInfoList.Any())
                    {
                        itemValueInfo.ITEM_ID = itemInfoList.FirstOrDefault().ITEM_ID;
                        itemValueInfo.Parameter_ID = parameterInfoList.FirstOrDefault().Parameter_ID;

                        // VALUE_ID is replaced only for alphanumeric parameters that have a
                        // matching stored value; otherwise it keeps the ID read from the source.
                        if (parameterInfoList.FirstOrDefault().ParameterType_ID == Enums.ParameterType.Alphanumeric && parameterValueInfoList.Any())
                            itemValueInfo.VALUE_ID = parameterValueInfoList.FirstOrDefault().VALUE_ID;

                        //Insert Migration Data Into Database 
                        this.InsertData(itemValueInfo);
                    }
                }
            }
        }
    }
}
