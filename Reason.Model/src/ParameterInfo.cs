/*
 * Describes a parameter row for the "Parameter" table: an AUTOINCREMENT (1, 1) Parameter_ID, then
 * name, type, precision, sort order and fore and back colours, all marked IncludeInQuery.
 */
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class ParameterInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long Parameter_ID { get; set; }
        
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(50)")]
        public string Name { get; set; }

        /// <summary>
        /// ParameterType_ID is typed as the ParameterType enum but declared as a Long field,
        /// whereas ParameterTypeInfo derives its int id from the enum.
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public Reason.Common.Enums.ParameterType ParameterType_ID { get; set; }

        /// <summary>
        /// PRESCISION is a byte, so it can hold only 0 to 255; it is declared as a Byte field.
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Byte)]
        public byte PRESCISION { get; set; }

        /// <summary>
        /// SORTORDER is an int declared as a Long field.
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public int SORTORDER { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(255)")]
        public string ForeColor { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(255)")]
        public string BackColor { get; set; }

        public override string TableName => "Parameter";
    }
}
