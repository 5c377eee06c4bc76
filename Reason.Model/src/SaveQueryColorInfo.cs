/*
 * Stores fore and back colours for a query, item and parameter combination in the "SaveQueryColor"
 * table. QUERY_ID, Item_Id and Parameter_Id are Long fields and ForeColor and BackColor are
 * Text(50), all marked IncludeInQuery, with ID as AUTOINCREMENT (1, 1). The three name strings
 * carry no attributes.
 */
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class SaveQueryColorInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public long QUERY_ID { get; set; }

        public string QUERY_NAME { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public  long Item_Id { get; set; }

        public string Item_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public long Parameter_Id { get; set; }

        public string Parameter_Name { get; set; }

        /// <summary>
        /// These colour fields are declared as Text(50), while ParameterInfo declares its ForeColor
        /// and BackColor as Text(255).
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(50)")]
        public string ForeColor { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(50)")]
        public string BackColor { get; set; }

        public override string TableName => "SaveQueryColor";
    }
}
