/*
 * Describes an operation row for the "Operation" table: an AUTOINCREMENT (1, 1) OPERATION_ID, a
 * Text(50) Name, a Long ParameterType_ID and a Text(50) Opration, with the last three marked
 * IncludeInQuery.
 */
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class OperationInfo : BaseEntity
    {
        /// <summary>
        /// ConditionInfo stores an OPERATION_ID of the same name and casts it to OperationType.
        /// </summary>
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long OPERATION_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(50)")]
        public string Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Long)]
        public long ParameterType_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(50)")]
        public string Opration { get; set; }

        public override string TableName => "Operation";
    }
}
