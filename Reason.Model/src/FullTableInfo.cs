/*
 * Holds one row for the "FullTable" table: an AUTOINCREMENT (1, 1) FULL_ID, a Long ITEM_ID, and
 * Name, Address, City and Phone as Text(255) fields. Every property except FULL_ID is marked
 * IncludeInQuery.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class FullTableInfo : BaseEntity
    {
        /// <summary>
        /// FULL_ID has no IncludeInQuery mark, like the other AUTOINCREMENT ids in these models.
        /// </summary>
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long FULL_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long ITEM_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string Address { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string City { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string Phone { get; set; }

        public override string TableName => "FullTable";
    }
}
