/*
 * Holds one item row for the "Item" table: an AUTOINCREMENT (1, 1) ITEM_ID, then name, note,
 * identifier, three markers each with fore and back colours, a description, an IsLink flag and
 * IDENT. Every property except ITEM_ID is marked IncludeInQuery. The ItemExamins and LinkItems
 * lists carry no attributes and sit beside the stored columns. The class never creates them, so
 * both stay null until assigned.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;
using System.Collections.Generic;

namespace Reason.Model
{
    public class ItemInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long ITEM_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string ITEM_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string Note { get; set; }

        /// <summary>
        /// IDENTIFIER is declared as Text(50), while IDENT further down is Text(255).
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(50)")]
        public string IDENTIFIER { get; set; }

        /// <summary>
        /// Each marker and its two colour strings are declared as Text(16) fields.
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER1 { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER1_ForeColor { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER1_BackColor { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER2 { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER2_ForeColor { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER2_BackColor { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER3 { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER3_ForeColor { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(16)")]
        public string MARKER3_BackColor { get; set; }

        /// <summary>
        /// Description has the widest declared length in this class, Text(5000).
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(5000)")]
        public string Description { get; set; }

        /// <summary>
        /// IsLink is a YesNo field; the LinkItems list below is a separate member with no
        /// attribute.
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.YesNo)]
        public bool IsLink { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string IDENT { get; set; }

        /// <summary>
        /// Each ItemExaminInfo pairs an ItemExamin value with an Item_Id.
        /// </summary>
        public List<ItemExaminInfo> ItemExamins { get; set; }

        /// <summary>
        /// Each LinkItemInfo joins an ITEM_ID to an ITEM_LINK_ID.
        /// </summary>
        public List<LinkItemInfo> LinkItems { get; set; }

        public override string TableName => "Item";
    }
}
