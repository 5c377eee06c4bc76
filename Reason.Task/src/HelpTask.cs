/*
 * Keeps the help-link table in the sample dataset in line with a built-in list of menu topics. The
 * constructor points DatasetName at the sample dataset before any query runs, and
 * FillEntityDetails maps each row back to a HelpInfo. CheckPrepopulateData inserts list entries
 * whose ID is absent and rewrites those already present.
 */
using Reason.Common;
using Reason.Common.Enums;
using Reason.Model;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class HelpTask : BaseTask<HelpInfo>
    {
        public HelpTask()
        {
            DatasetName = ApplicationConfiguration.SampleDatasetPath;
        }

        protected override HelpInfo FillEntityDetails(OleDbDataReader dr)
        {
            HelpInfo helpInfo = new HelpInfo { ID = int.Parse(dr["ID"].ToString()) };

            MenuName menuItem = default(MenuName);
            // Matching ignores case; text that names no MenuName leaves menuItem at its default
            // value instead of throwing.
            System.Enum.TryParse(dr["MenuItem"].ToString(), true /*ignorecase*/, out menuItem);
            helpInfo.MenuItem = menuItem;

            helpInfo.HelpURL = dr["HelpURL"].ToString();
            return helpInfo;
        }

        public void CheckPrepopulateData()
        {
            //Prepopulate static data in table
            List<HelpInfo> currentData = SelectAll();

            List<HelpInfo> dataCollection = new List<HelpInfo>
            {
                new HelpInfo { ID = 1, MenuItem = MenuName.Help_AboutReason, HelpURL = "http://help.example/Reason/help.html?Topic=202" },
                new HelpInfo { ID = 2, MenuItem = MenuName.File_Open, HelpURL = "http://help.example/Reason/help.html?Topic=203" },
                new HelpInfo { ID = 3, MenuItem = MenuName.Data_Items, HelpURL = "http://help.example/Reason/help.html?Topic=204" },
                new HelpInfo { ID = 4, MenuItem = MenuName.Data_Parameters, HelpURL = "http://help.example/Reason/help.html?Topic=205" },
                new HelpInfo { ID = 5, MenuItem = MenuName.Modeling_Query, HelpURL = "http://help.example/Reason/help.html?Topic=206" }
            };

            // currentData is read once before any insert, so an entry inserted here is not also
            // picked up by the update pass below.
            var Insert_newData = dataCollection.Where(_expacted => !currentData.Any(x => x.ID == _expacted.ID));

            if (Insert_newData.Count() > 0)
            {
                foreach (var data in Insert_newData) { this.InsertData(data); }
            }

            var Update_newData = dataCollection.Where(_expacted => currentData.Any(x => x.ID == _expacted.ID));

            if (Update_newData.Count() > 0)
            {
                // Existing rows are overwritten by ID, so editing an entry in this list changes
                // the stored row the next time this runs.
                foreach (var data in Update_newData) { this.UpdateData(data, " WHERE ID=" + data.ID.ToString()); }
            }
        }
    }
}
