/*
 * Describes a formula row for the "Formula" table: an AUTOINCREMENT (1, 1) FORMULA_ID, a Text(255)
 * Name, a Long ParameterType_ID and a Text(50) SQLFunction, with the last three marked
 * IncludeInQuery.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class FormulaInfo : BaseEntity
    {
        /// <summary>
        /// ConditionInfo.FORMULA_ID reads this value from its SelectedFormula.
        /// </summary>
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long FORMULA_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long ParameterType_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(50)")]
        public string SQLFunction { get; set; }

        public override string TableName => "Formula";
    }
}
