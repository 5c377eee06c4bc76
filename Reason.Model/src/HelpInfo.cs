/*
 * Maps a MenuName value to a help URL for the "Help" table. ID is a Long field marked
 * IncludeInQuery rather than an AUTOINCREMENT column, in the same way as MenuItem and HelpURL.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class HelpInfo : BaseEntity
    {
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public int ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public MenuName MenuItem { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string HelpURL { get; set; }

        public override string TableName => "Help";
    }
}
