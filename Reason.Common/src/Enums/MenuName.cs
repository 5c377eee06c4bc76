namespace Reason.Common.Enums
{
    using Reason.Common.Attributes;

    /// <summary>
    /// Menu name constants declared as enum.
    /// </summary>
    public enum MenuName
    {
        /// <summary>
        /// None menu type.
        /// </summary>
        [MenuDisplay(Name = "None", Tooltip = "None")]
        None,

        /// <summary>
        /// The file menu.
        /// </summary>
        [MenuDisplay(Name = "_File", Tooltip = "File Menu")]
        File,

        /// <summary>
        /// New menu under file menu.
        /// </summary>
        [MenuDisplay(Name = "_New", Tooltip = "New dataset")]
        File_New,

        /// <summary>
        /// Open menu under file menu.
        /// </summary>
        [MenuDisplay(Name = "_Open", Tooltip = "Open dataset")]
        File_Open,

        /// <summary>
        /// Open sample menu under file menu.
        /// </summary>
        [MenuDisplay(Name = "O_pen sample dataset", Tooltip = "Open sample dataset")]
        File_SampleOpen,

        /// <summary>
        /// Duplicate current dataset menu under file menu.
        /// </summary>
        [MenuDisplay(Name = "_Duplicate current dataset", Tooltip = "Duplicate current dataset")]
        File_Copy,

        /// <summary>
        /// Clear recetn datasets.
        /// </summary>
        [MenuDisplay(Name = "_Clear recent datasets", Tooltip = "Clear recent datasets")]
        File_ClearMRU,

        /// <summary>
        /// File sepeartor for space between menu.
        /// </summary>
        File_Seprator1,

        /// <summary>
        /// Existing dataset menu.
        /// </summary>
        [MenuDisplay(Name = "_Existing Dataset")]
        File_ExistingDataset,

        /// <summary>
        /// File sepeartor 2 for space between menu.
        /// </summary>
        File_Seprator2,

        /// <summary>
        /// Exit menu under file dropdown.
        /// </summary>
        [MenuDisplay(Name = "E_xit", Tooltip = "Close the application")]
        File_Exit,

        /// <summary>
        /// Data menu.
        /// </summary>
        [MenuDisplay(Name = "_Data", Tooltip = "Data Menu")]
        Data,

        /// <summary>
        /// Parameter data menu.
        /// </summary>
        [MenuDisplay(Name = "_Parameters", Tooltip = "Parameters Menu")]
        Data_Parameters,

        /// <summary>
        /// Value data menu.
        /// </summary>
        [MenuDisplay(Name = "_Values", Tooltip = "Values Menu")]
        Data_Values,

        /// <summary>
        /// Item data menu.
        /// </summary>
        [MenuDisplay(Name = "_Items", Tooltip = "Items Menu")]
        Data_Items,

        /// <summary>
        /// Parameter menu.
        /// </summary>
        [MenuDisplay(Name = "_Parameters", Tooltip = "Parameters Menu")]
        Parameters,

        /// <summary>
        /// Parameter save menu.
        /// </summary>
        [MenuDisplay(Name = "_Save", Tooltip = "Parameters Save Menu")]
        Parameters_Save,

        /// <summary>
        /// Parameter close menu.
        /// </summary>
        [MenuDisplay(Name = "C_lose", Tooltip = "Parameters Close Menu")]
        Parameters_Close,

        /// <summary>
        /// Value menu.
        /// </summary>
        [MenuDisplay(Name = "_Values", Tooltip = "Values Menu")]
        Values,

        /// <summary>
        /// Value save menu.
        /// </summary>
        [MenuDisplay(Name = "_Save", Tooltip = "Values Save Menu")]
        Values_Save,

        /// <summary>
        /// Value close menu.
        /// </summary>
        [MenuDisplay(Name = "C_lose", Tooltip = "Values Close Menu")]
        Values_Close,

        /// <summary>
        /// Item menu.
        /// </summary>
        [MenuDisplay(Name = "_Items", Tooltip = "Items Menu")]
        Items,

        /// <summary>
        /// Item save menu.
        /// </summary>
        [MenuDisplay(Name = "_Save", Tooltip = "Items Save Menu")]
        Items_Save,

        /// <summary>
        /// Items close menu.
        /// </summary>
        [MenuDisplay(Name = "C_lose", Tooltip = "Items Close Menu")]
        Items_Close,

        /// <summary>
        /// Modelling menu.
        /// </summary>
        [MenuDisplay(Name = "_Modeling", Tooltip = "Modelling Menu")]
        Modeling,

        /// <summary>
        /// Query menu.
        /// </summary>
        [MenuDisplay(Name = "_Query", Tooltip = "Items Save Menu")]
        Modeling_Query,

        /// <summary>
        /// Queries menu.
        /// </summary>
        [MenuDisplay(Name = "_Queries", Tooltip = "Queries Menu")]
        Queries,

        /// <summary>
        /// New queries menu.
        /// </summary>
        [MenuDisplay(Name = "_New Query", Tooltip = "New Query Menu")]
        Queries_NewQuery,

        /// <summary>
        /// Edit queries menu.
        /// </summary>
        [MenuDisplay(Name = "_Edit Query", Tooltip = "Edit Query Menu")]
        Queries_EditQuery,

        /// <summary>
        /// Delete query menu.
        /// </summary>
        [MenuDisplay(Name = "_Delete Query", Tooltip = "Delete Query Menu")]
        Queries_DeleteQuery,

        /// <summary>
        /// Save query menu.
        /// </summary>
        [MenuDisplay(Name = "_Save Query", Tooltip = "Save Query Menu")]
        Queries_SaveQuery,

        /// <summary>
        /// Run queries menu.
        /// </summary>
        [MenuDisplay(Name = "_Table", Tooltip = "Run Query Menu")]
        Queries_RunQuery,

        /// <summary>
        /// Stack menu.
        /// </summary>
        [MenuDisplay(false, Name = "Stac_k", Tooltip = "Stack Menu")]
        Queries_Stack,

        /// <summary>
        /// Close queries menu.
        /// </summary>
        [MenuDisplay(Name = "C_lose", Tooltip = "Close the Query Menu")]
        Queries_Close,

        /// <summary>
        /// Resultview menu.
        /// </summary>
        [MenuDisplay(Name = "_Items", Tooltip = "Items Menu")]
        QueryResult,

        /// <summary>
        /// Edit item menu.
        /// </summary>
        [MenuDisplay(Name = "_Edit Item", Tooltip = "Edit Item Menu")]
        QueryResult_EditItem,

        /// <summary>
        /// Delete checked items.
        /// </summary>
        [MenuDisplay(Name = "_Delete checked items", Tooltip = "Delete checked items Menu")]
        QueryResult_DeleteCheckedItems,

        /// <summary>
        /// Set text color menu.
        /// </summary>
        [MenuDisplay(Name = "Set _Text Color", Tooltip = "Set Text Color Menu")]
        QueryResult_SetTextColor,

        /// <summary>
        /// Background color menu.
        /// </summary>
        [MenuDisplay(Name = "Set _Background Color", Tooltip = "Set Background Color Menu")]
        QueryResult_SetBackgroundColor,

        /// <summary>
        /// Mark menu.
        /// </summary>
        [MenuDisplay(Name = "_Mark", Tooltip = "Mark Menu")]
        Mark,

        /// <summary>
        /// Mark all menu.
        /// </summary>
        [MenuDisplay(Name = "_Mark All", Tooltip = "Mark All Menu")]
        Mark_MarkAll,

        /// <summary>
        /// Unmark all menu.
        /// </summary>
        [MenuDisplay(Name = "_Unmark All", Tooltip = "Unmark All Menu")]
        Mark_UnmarkAll,

        /// <summary>
        /// Tools menu.
        /// </summary>
        [MenuDisplay(Name = "_Tools", Tooltip = "Tools Menu")]
        Tools,

        /// <summary>
        /// Options settings menu.
        /// </summary>
        [MenuDisplay(Name = "_Options", Tooltip = "Options Menu")]
        Tools_Options,

        /// <summary>
        /// Calendar menu.
        /// </summary>
        [MenuDisplay(Name = "_Calendar", Tooltip = "Calendar Menu")]
        Tools_Calendar,

        /// <summary>
        /// Help menu.
        /// </summary>
        [MenuDisplay(Name = "_Help", Tooltip = "Help Menu")]
        Help,

        /// <summary>
        /// Getting started menu.
        /// </summary>
        [MenuDisplay(Name = "_How to Get Started", Tooltip = "How to Get Started Menu")]
        Help_GettingStarted,

        /// <summary>
        /// Reason information.
        /// </summary>
        [MenuDisplay(Name = "_About Reason", Tooltip = "About Reason Menu")]
        Help_AboutReason
    }
}
