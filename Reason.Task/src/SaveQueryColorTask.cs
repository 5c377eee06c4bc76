/*
 * Reads and writes colour settings for a query, one row per query, item and parameter. The three
 * ID properties narrow SelectQuery to a single cell's colour. MigrateData reads rows from the
 * Colors, Queries, ItemSet and Property tables through DataMigrationQuery, resolves each row's
 * query, item and parameter by name through other tasks, and inserts the row with the IDs it
 * found. FillEntityDetails serves both paths and converts raw colour values with ToHexConvertor
 * only while IsDataMigration is set.
 */
using Reason.Common;
using Reason.Model;
using Reason.Model.Extension;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Threading.Tasks;

namespace Reason.Task
{
	public class SaveQueryColorTask : BaseTask<SaveQueryColorInfo>
	{
		public long Query_ID { get; set; }
		public long Item_Id { get; set; }
		public long Parameter_Id { get; set; }

		/// <summary>
		/// Set by MigrateData and not cleared afterwards, so later reads on the same instance also
		/// convert colours with ToHexConvertor.
		/// </summary>
		bool IsDataMigration { get; set; }

		internal override string SelectQuery
		{
			get
			{
				// All three IDs should be set first; any left unset filters for 0.
				return string.Format("{0} WHERE Query_ID={1} and Item_Id={2} and Parameter_Id={3}", base.SelectQuery, Query_ID, Item_Id, Parameter_Id);
			}
		}
		internal override string DataMigrationQuery
		{
			get
			{
				// Names are selected next to the IDs because MigrateData matches rows by name; ID
				// 0 fills the column FillEntityDetails parses.
				return @"SELECT
    0 as ID
    , Colors.Object_ID3 as QUERY_ID
    , Queries.QUERY_NAME
    , Colors.Object_ID as Item_Id
    , ItemSet.ITEM_IDENTIFIER as Item_Name
    , Colors.Object_ID2 as Parameter_Id
    , Property.PROPERTY_NAME as Parameter_Name
    , Colors.Color_BG as BackColor
    , Colors.Color_FG as ForeColor
FROM ((Colors
    INNER JOIN Queries ON Colors.Object_ID3 = Queries.QUERY_ID)
    INNER JOIN ItemSet ON ItemSet.Item_ID = Colors.Object_ID)
    INNER JOIN Property ON Property.PROPERTY_ID = Colors.Object_ID2";
			}
		}

		protected override SaveQueryColorInfo FillEntityDetails(OleDbDataReader dr)
		{
			// long.Parse throws if any ID column is null or not numeric.
			SaveQueryColorInfo saveQueryColor = new SaveQueryColorInfo() { ID = long.Parse(dr["ID"].ToString()), QUERY_ID = long.Parse(dr["QUERY_ID"].ToString()), Item_Id = long.Parse(dr["Item_Id"].ToString()), Parameter_Id = long.Parse(dr["Parameter_Id"].ToString()), QUERY_NAME = dr.GetDataReadValue("QUERY_NAME"), Item_Name = dr.GetDataReadValue("Item_Name"), Parameter_Name = dr.GetDataReadValue("Parameter_Name") };
			
			string _foreColor = "";
			string _backColor = "";

			if (IsDataMigration)
			{
				_foreColor = dr["ForeColor"].ToHexConvertor();
				_backColor = dr["BackColor"].ToHexConvertor();
			}
			else
			{
				_foreColor = dr["ForeColor"].ToObjectString("");
				_backColor = dr["BackColor"].ToObjectString("");
			}

			// ToObjectString is given #000000 as the foreground fallback and #FFFFFF as the
			// background fallback.
			saveQueryColor.ForeColor = _foreColor.ToObjectString("#000000");
			saveQueryColor.BackColor = _backColor.ToObjectString("#FFFFFF"); 

			return saveQueryColor;
		}

		internal void MigrateData()
		{
			// Must be set before DataMigrationData, whose rows are filled through
			// FillEntityDetails.
			IsDataMigration = true;
			List<SaveQueryColorInfo> queryColors = DataMigrationData();
			if (queryColors != null && queryColors.Count > 0)
			{
				// Set after the migration rows are read, so the InsertData calls that follow run
				// with DatasetName set to the configured last dataset path.
				DatasetName = ApplicationConfiguration.LastDatasetPath;
				foreach (SaveQueryColorInfo q in queryColors)
				{
					QueryTask queryTask = new QueryTask(true);
					ItemTask itemTask = new ItemTask();
					ParameterTask parameterTask = new ParameterTask();

					queryTask.Name = q.QUERY_NAME;
					itemTask.Item_Name = q.Item_Name;
					parameterTask.Name = q.Parameter_Name;

					List<QueryInfo> queries = queryTask.SelectAll();
					List<ItemInfo> items = itemTask.SelectAll();
					List<ParameterInfo> parameters = parameterTask.SelectAll();

					// A row is inserted only when its query, item and parameter names all find a
					// match; the first match of each is used.
					if (queries.Any() && items.Any() && parameters.Any())
					{
						q.QUERY_ID = queries.FirstOrDefault().QUERY_ID;
						q.Item_Id = items.FirstOrDefault().ITEM_ID;
						q.Parameter_Id = parameters.FirstOrDefault().Parameter_ID;
						InsertData(q);
					}
				}
			}
		}
	}
}
