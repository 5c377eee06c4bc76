/*
 * Records an item id and a query id with an IS_TEMPORARY flag for the "DeletedItems" table; ID is
 * the AUTOINCREMENT (1, 1) column, and Item_Name and QUERY_NAME carry no attributes.
 */
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class DeletedItemsInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public long ITEM_ID { get; set; }

        public string Item_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public long QUERY_ID { get; set; }

        public string QUERY_NAME { get; set; }

        /// <summary>
        /// IS_TEMPORARY is declared as a YesNo field, the only boolean column here.
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.YesNo)]
        public bool IS_TEMPORARY { get; set; }

        public override string TableName => "DeletedItems";
    }
}
