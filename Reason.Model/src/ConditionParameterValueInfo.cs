/*
 * Links a condition to one parameter value for the "ConditionParameterValue" table. Parameter_ID,
 * ParameterValue_ID and Condition_ID are marked IncludeInQuery as Long fields, the id is
 * AUTOINCREMENT (1, 1), and the name strings carry no attributes.
 */
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class ConditionParameterValueInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long ConditionParameterValue_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public long Parameter_ID { get; set; }

        public string Parameter_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public long ParameterValue_ID { get; set; }

        public string ParameterValue_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public long Condition_ID { get; set; }

        /// <summary>
        /// QUERY_ID carries no attribute here, unlike Condition_ID above.
        /// </summary>
        public long QUERY_ID { get; set; }

        public string Query_Name { get; set; }

        public override string TableName => "ConditionParameterValue";
    }
}
