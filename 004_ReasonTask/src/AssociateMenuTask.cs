using Reason.Common.Enums;
using Reason.Model;
using System.Collections.Generic;

namespace Reason.Task
{
    /// <summary>
    /// Pairs each menu entry with the toolbar button that does the same job, so the two can share
    /// one action.
    /// </summary>
    public class AssociateMenuTask
    {
        /// <summary>
        /// Returns a new list on every call, in a fixed order; callers get no shared state.
        /// </summary>
        public IList<AssociateMenu> GetAssociateMenu()
        {
            List<AssociateMenu> _AssociateMenus = new List<AssociateMenu>();

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.OpenRecent,
                ToolbarName = ToolbarName.Open
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.SaveAs,
                ToolbarName = ToolbarName.Save
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.ExistingDataset,
                ToolbarName = ToolbarName.Search
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.NewQuery,
                ToolbarName = ToolbarName.NewQuery
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.EditQuery,
                ToolbarName = ToolbarName.EditQuery
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.DeleteQuery,
                ToolbarName = ToolbarName.DeleteQuery
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.ChooseColumn,
                ToolbarName = ToolbarName.SelectFields
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.ColumnOrder,
                ToolbarName = ToolbarName.ResortColumns
            });

            return _AssociateMenus;
        }
    }
}
