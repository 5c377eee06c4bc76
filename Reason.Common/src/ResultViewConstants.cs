namespace Reason.Common
{
    /// <summary>
    /// Result view constants contains result set specific column name information constants.
    /// </summary>
    public static class ResultViewConstants
    {
        /// <summary>
        /// Checkbox column name.
        /// </summary>
        public const string CheckboxColumnName = "Select";

        /// <summary>
        /// Link column name.
        /// </summary>
        public const string LinkColumnName = "Link";

        /// <summary>
        /// Item id column name.
        /// </summary>
        public const string ItemIDColumnName = "Item_Id";
    }
}
