/*
 * Pairs one MenuName with one ToolbarName; plain settable properties with no behaviour.
 */
using Reason.Common.Enums;

namespace Reason.Model
{
    public class AssociateMenu
    {
        public MenuName MenuName { get; set; }
        public ToolbarName ToolbarName { get; set; }
    }

}
