namespace Reason.Common.Enums
{
    /// <summary>
    /// Types of action to be performed on the controls.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Open menu control action type.
        /// </summary>
        OpenMenuControl = 0,

        /// <summary>
        /// Open popup window action type.
        /// </summary>
        OpenPopupWindow = 1,

        /// <summary>
        /// Show help URL action type.
        /// </summary>
        ShowHelpURL = 2,

        /// <summary>
        /// Update menu and toolbar item action type.
        /// </summary>
        UpdateMenuAndToolbarItem = 3,

        /// <summary>
        /// Display item on top action type.
        /// </summary>
        DisplayItemOnTop = 4,

        /// <summary>
        /// Close popup window action type.
        /// </summary>
        ClosePopupWindow = 5,

        /// <summary>
        /// Close item specification popup window action type.
        /// </summary>
        CloseItemSpecPopup = 6
    }
}
