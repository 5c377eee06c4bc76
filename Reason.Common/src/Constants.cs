namespace Reason.Common
{
    using System;

    /// <summary>
    /// Contains various constants used to identify file and folder locations.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Reason blank database name.
        /// </summary>
        public const string BlankDatabase = "blank.cdm";

        /// <summary>
        /// Archeologist sample database name.
        /// </summary>
        public const string SampleDatabase = "archeologist.cdm";

        /// <summary>
        /// File dialog string.
        /// </summary>
        public const string FileDialogString = "Norbenor Reason files (*.cdm)|*.cdm";

        /// <summary>
        /// Extension of reason file.
        /// </summary>
        public const string FileExtention = ".cdm";

        /// <summary>
        /// File extension of reason file for version 1.
        /// </summary>
        public const string FileExtentionForV1 = ".rsn";

        /// <summary>
        /// Organization name.
        /// </summary>
        public const string Organization = "Norbenor";

        /// <summary>
        /// Application name.
        /// </summary>
        public const string ApplicationName = "Reason";

        /// <summary>
        /// Application name for version 1.
        /// </summary>
        public const string ApplicationNameForV1 = "Reason";

        /// <summary>
        /// Trial period hours.
        /// </summary>
        public const int TrialPeriodHours = 48;

        /// <summary>
        /// Version number.
        /// </summary>
        public const string VersionNo = "Version 1.6";

        /// <summary>
        /// U.S patents.
        /// </summary>
        public const string USPatents = "US Patents 6,134,564; 6,216,139; 8,010,549; and other DRANEBEX patents";

        /// <summary>
        /// Copyright information.
        /// </summary>
        public const string Copyright = "";

        /// <summary>
        /// User Root information.
        /// </summary>
        public const string UserRoot = "HKEY_CURRENT_USER";

        /// <summary>
        /// Section information.
        /// </summary>
        public const string Section = "Software";

        /// <summary>
        /// Settings key.
        /// </summary>
        public const string SettingsKey = "Settings";

        /// <summary>
        /// Date installed key.
        /// </summary>
        public const string DateInstalledKey = "DateInstalled";

        /// <summary>
        /// Site url.
        /// </summary>
        public const string SiteURL = "https://www.vendor-site.example/";

        /// <summary>
        /// Display URL.
        /// </summary>
        public const string DisplayURL = "www.vendor-site.example";

        /// <summary>
        /// Email address.
        /// </summary>
        public const string EmailAddress = "support@vendor-site.example";

        /// <summary>
        /// Parameter deletion prompt.
        /// </summary>
        public const string deleteparameterprompt = "Deleting a Parameter will cause possible loss of all information associated with it. It will affect the associated data, queries, and permutation data.\n\nDelete anyway?";

        /// <summary>
        /// Parameter save prompt.
        /// </summary>
        public const string saveparameterprompt = "The Parameter information has changed.\n\nSave changes?";

        /// <summary>
        /// Duplicate parameter prompt.
        /// </summary>
        public const string duplicateparameterprompt = "A duplicate parameter name was found.\nEach parameter should have a unique name.";

        /// <summary>
        /// Value deletion prompt.
        /// </summary>
        public const string deleteprompt = "Delete Selected value?";

        /// <summary>
        /// Value save prompt.
        /// </summary>
        public const string saveprompt = "Value changed \n Save Changes?";

        /// <summary>
        /// Duplicate value prompt.
        /// </summary>
        public const string duplicateprompt = "A duplicate parameter value was found.\nEach value for the selected parameter should be unique.";

        /// <summary>
        /// Value save prompt.
        /// </summary>
        public const string savevalueprompt = "The Value information has changed.\n\nSave changes?";

        /// <summary>
        /// Duplicate value prompt.
        /// </summary>
        public const string duplicatevalueprompt = "A duplicate value was found.\nEach value for the selected parameter should be unique.";

        /// <summary>
        /// Item delete prompt.
        /// </summary>
        public const string deleteitemprompt = "Delete current Item?";

        /// <summary>
        /// Item save prompt.
        /// </summary>
        public const string saveitemprompt = "Changes have been made.\n\nSave changes?";

        /// <summary>
        /// Delete query prompt.
        /// </summary>
        public const string deletequeryprompt = "Continue deleting this query?";

        /// <summary>
        /// Save Query Prompt.
        /// </summary>
        public const string savequeryprompt = "Changes have been made.\n\nSave changes?";

        /// <summary>
        /// Save prompt for deleted items.
        /// </summary>
        public const string savefordeletedItems = "Some items were deleted from current query. Would you like to save changes?\n(This will not affect other queries.)";

        /// <summary>
        /// New query string.
        /// </summary>
        public const string NewQueryString = "#Open New Query#";
    }
}
