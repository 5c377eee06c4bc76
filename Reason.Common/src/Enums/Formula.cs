namespace Reason.Common.Enums
{
    /// <summary>
    /// Formula types supported as a constants.
    /// </summary>
    public enum Formula
    {
        /// <summary>
        /// String type none formula.
        /// </summary>
        String_None = 1,

        /// <summary>
        /// Number type none formula.
        /// </summary>
        Number_None = 2,

        /// <summary>
        /// Date type none formula.
        /// </summary>
        Date_None = 3,

        /// <summary>
        /// Number type sum formula.
        /// </summary>
        Number_Sum = 4,

        /// <summary>
        /// Number type average formula.
        /// </summary>
        Number_AVERAGE = 5,

        /// <summary>
        /// Number type deviation formula.
        /// </summary>
        Number_DEVIATION = 6,

        /// <summary>
        /// Number type minimum formula.
        /// </summary>
        Number_MIN = 7,

        /// <summary>
        /// Number type maximum formula.
        /// </summary>
        Number_MAX = 8
    }
}
