/*
 * Holds one item's value for one parameter in the "ItemValue" table. ITEM_ID, VALUE_ID and
 * Parameter_ID are Long fields and AlphaNumeric is Text(50), all marked IncludeInQuery, with
 * ITEMVALUE_ID as AUTOINCREMENT (1, 1). Item_Name and Parameter_Name carry no attributes.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class ItemValueInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long ITEMVALUE_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long ITEM_ID { get; set; }

        public string Item_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long VALUE_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(50)")]
        public string AlphaNumeric { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long Parameter_ID { get; set; }

        public string Parameter_Name { get; set; }

        public override string TableName => "ItemValue";
    }
}
