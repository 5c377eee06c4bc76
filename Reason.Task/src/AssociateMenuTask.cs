/*
 * Builds a fixed list that pairs each of eight menu entries with a toolbar button, in the order of
 * the Add calls below. The list is made in memory only, with no database access.
 */
using Reason.Common.Enums;
using Reason.Model;
using System.Collections.Generic;

namespace Reason.Task
{
    public class AssociateMenuTask
    {
        /// <summary>
        /// Returns a new list on each call, so a caller may change it without affecting later
        /// calls. Each menu entry appears once, and the order of the entries is the order of the
        /// Add calls.
        /// </summary>
        public IList<AssociateMenu> GetAssociateMenu()
        {
            List<AssociateMenu> _AssociateMenus = new List<AssociateMenu>();

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.File_Open,
                ToolbarName = ToolbarName.Open
            });

            // The save menu entry here is Parameters_Save, not a File entry, and it is paired with
            // the Save toolbar button.
            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.Parameters_Save,
                ToolbarName = ToolbarName.Save
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.File_New,
                ToolbarName = ToolbarName.New
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.Modeling_Query,
                ToolbarName = ToolbarName.BuildQuery
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.Data_Parameters,
                ToolbarName = ToolbarName.ConfigureParameter
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.Data_Values,
                ToolbarName = ToolbarName.ConfigureValue
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.Data_Items,
                ToolbarName = ToolbarName.ConfigureItem
            });

            _AssociateMenus.Add(new Model.AssociateMenu
            {
                MenuName = MenuName.Tools_Calendar,
                ToolbarName = ToolbarName.Calendar
            });

            return _AssociateMenus;
        }
    }
}
