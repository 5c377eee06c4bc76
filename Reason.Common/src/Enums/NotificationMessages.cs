namespace Reason.Common.Enums
{
    /// <summary>
    /// Notification messages for displaying popup controls.
    /// </summary>
    public enum NotificationMessages
    {
        /// <summary>
        /// Set the view type of the control.
        /// </summary>
        SetViewType,

        /// <summary>
        /// Set previous query execution result.
        /// </summary>
        SetPreviousQuery,

        /// <summary>
        /// Show link column in result set.
        /// </summary>
        ShowLink,

        /// <summary>
        /// Hide the link column.
        /// </summary>
        HideLink,

        /// <summary>
        /// Enable or disable the column freeze option.
        /// </summary>
        ColumnFreezeUnFreeze,

        /// <summary>
        /// Print current result set.
        /// </summary>
        Print,

        /// <summary>
        /// Capture all queries in dataset.
        /// </summary>
        Capture,

        /// <summary>
        /// Display menu based on user interaction.
        /// </summary>
        DisplayMenuControl,

        /// <summary>
        /// Exit menu file related notification message.
        /// </summary>
        File_Exit,

        /// <summary>
        /// Notification message for popup window.
        /// </summary>
        PopupWindow,

        /// <summary>
        /// Display getting started window.
        /// </summary>
        Help_GettingStarted,

        /// <summary>
        /// Display conceptual basis information.
        /// </summary>
        Help_ConceptualBasis
    }
}
