/*
 * Names the toolbar entries in order. Each button carries a ToolbarDisplay attribute with an image
 * path and tooltip. The GridSplitter members carry none and sit between groups of buttons:
 * GridSplitterFile follows New, Open and Save.
 */
using Reason.Common.Attributes;

namespace Reason.Common.Enums
{
    public enum ToolbarName
    {
        None = 0,

        /// <summary>
        /// Image paths are relative, and each doubled backslash in source is a single backslash in
        /// the string.
        /// </summary>
        [ToolbarDisplay(ImagePath = "Images\\new.png", Tooltip = "New dataset")]
        New = 1,

        /// <summary>
        /// Values after New count up implicitly: Open is 2, Save 3 and GridSplitterFile 4.
        /// Inserting or moving a member renumbers every member after it.
        /// </summary>
        [ToolbarDisplay(ImagePath = "Images\\open.png", Tooltip = "Open dataset")]
        Open,

        [ToolbarDisplay(ImagePath = "Images\\save.png", Tooltip = "Save")]
        Save,

        GridSplitterFile,//otherwise it would treated as a button and would throw exception 

        [ToolbarDisplay(ImagePath = "Images\\configure-parameters.png", Tooltip = "Configure parameters")]
        ConfigureParameter,

        [ToolbarDisplay(ImagePath = "Images\\configure-values.png", Tooltip = "Configure values")]
        ConfigureValue,

        [ToolbarDisplay(ImagePath = "Images\\configure-items.png", Tooltip = "Configure item specifications")]
        ConfigureItem,

        /// <summary>
        /// Like the other GridSplitter members it has no ToolbarDisplay attribute; it follows the
        /// three configure buttons.
        /// </summary>
        GridSplitterData,

        [ToolbarDisplay(ImagePath = "Images\\build-query.png", Tooltip = "Build query")]
        BuildQuery,

        GridSplitterQuery,//otherwise it would treated as a button and would throw exception

        [ToolbarDisplay(ImagePath = "Images\\remove-cheked-item.png", Tooltip = "Remove checked item")]
        RemoveItem,

        [ToolbarDisplay(ImagePath = "Images\\print.png", Tooltip = "Print")]
        Print,

        [ToolbarDisplay(ImagePath = "Images\\preview.png", Tooltip = "Print preview")]
        Preview,

        [ToolbarDisplay(ImagePath = "Images\\email-report-as-pdf.png", Tooltip = "Email report as PDF")]
        EmailPDF,

        [ToolbarDisplay(ImagePath = "Images\\mark-all.png", Tooltip = "Mark all items")]
        MarkAll,

        [ToolbarDisplay(ImagePath = "Images\\unmark-all.png", Tooltip = "Unmark all items")]
        UnmarkAll,

        [ToolbarDisplay(ImagePath = "Images\\cycle-toolbar.png", Tooltip = "Cycle toolbar")]
        CycleToolbar,

        /// <summary>
        /// Last splitter; the colour, calendar and capture buttons after it form a group with no
        /// splitter closing it.
        /// </summary>
        GridSplitterResult,

        [ToolbarDisplay(ImagePath = "Images\\set-text-color.png", Tooltip = "Set text color")]
        TextColor,

        [ToolbarDisplay(ImagePath = "Images\\set-backgroun-color.png", Tooltip = "Set background color")]
        BackColor,

        [ToolbarDisplay(ImagePath = "Images\\calendar.png", Tooltip = "Calendar")]
        Calendar,

        [ToolbarDisplay(ImagePath = "Images\\capture.png", Tooltip = "Capture")]
        Capture,
    }
}
