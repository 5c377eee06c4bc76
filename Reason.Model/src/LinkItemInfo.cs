/*
 * Links one item to another in the "LinkItem" table: ITEM_ID and ITEM_LINK_ID are Long fields
 * marked IncludeInQuery, LINK_ID is AUTOINCREMENT (1, 1), and the two name strings carry no
 * attributes.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class LinkItemInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long LINK_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long ITEM_ID { get; set; }

        public string Item_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long ITEM_LINK_ID { get; set; }

        public string Item_Link_Name { get; set; }

        public override string TableName => "LinkItem";
    }
}
