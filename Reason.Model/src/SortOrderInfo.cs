/*
 * Maps sort-order settings to the SortOrder table for the reflection-based query builders.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class SortOrderInfo : BaseEntity
    {
        /// <summary>
        /// SORT_ID has no IncludeInQuery, so Insert and Update never write it, and it appears only
        /// in CREATE TABLE as an auto-increment column.
        /// </summary>
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long SORT_ID { get; set; }
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public int SORT_ORDER { get; set; }
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long PARAMETER_ID { get; set; }
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long QUERY_ID { get; set; }
        /// <summary>
        /// These three carry no attributes, so every generated statement ignores them.
        /// </summary>
        public string QUERY_NAME { get; set; }
        public string PARAMETER_Name { get; set; }
        public ParameterType ParameterType { get; set; }

        public override string TableName => "SortOrder";
    }
}
