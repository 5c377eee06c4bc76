/*
 * Holds one query row for the "Query" table: an AUTOINCREMENT (1, 1) QUERY_ID, plus a Text(255)
 * Name and a Long USER_ORDER, both marked IncludeInQuery. Conditions, SortOrder and IsCancelPopup
 * carry no attributes, and the two collections stay null until assigned.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;
using System.Collections.ObjectModel;

namespace Reason.Model
{
    public class QueryInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long QUERY_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long USER_ORDER { get; set; }

        public ObservableCollection<ConditionInfo> Conditions { get; set; }

        public ObservableCollection<SortOrderInfo> SortOrder { get; set; }
        
        public override string TableName => "Query";

        public bool IsCancelPopup { get; set; }
    }
}
