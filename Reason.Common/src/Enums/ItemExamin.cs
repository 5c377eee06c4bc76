namespace Reason.Common.Enums
{
    /// <summary>
    /// Enum for item details display options.
    /// </summary>
    public enum ItemExamin
    {
        /// <summary>
        /// All items in dataset.
        /// </summary>
        All_items_in_dataset = 0,

        /// <summary>
        /// All items in the current query.
        /// </summary>
        All_items_in_current_query = 1,

        /// <summary>
        /// All items in the current permutation.
        /// </summary>
        All_items_in_current_permutation = 2,

        /// <summary>
        /// Checked items in the permuation.
        /// </summary>
        Checked_item_in_permutation = 3
    }
}
