namespace Reason.Common.Enums
{
    /// <summary>
    /// Type of field to be identified.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Auto increment field.
        /// </summary>
        AUTOINCREMENT,

        /// <summary>
        /// Long field.
        /// </summary>
        Long,

        /// <summary>
        /// Text field.
        /// </summary>
        Text,

        /// <summary>
        /// Numeric field.
        /// </summary>
        Double,

        /// <summary>
        /// Date field.
        /// </summary>
        DateTime,

        /// <summary>
        /// Bollean field.
        /// </summary>
        YesNo,

        /// <summary>
        /// Byte field.
        /// </summary>
        Byte
    }
}
