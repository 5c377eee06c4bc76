/*
 * Holds one condition row for the "Condition" table. The parameter, query and operation ids, a
 * text argument, two numeric and two date arguments and the IS_MULTY flag are each marked
 * IncludeInQuery and given an IncludeInCreateQuery field type. The name strings, ParameterType,
 * the value and formula collections and the two display strings carry no attribute. OperationType
 * and FORMULA_ID are computed from other members rather than stored.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;
using System;
using System.Collections.ObjectModel;

namespace Reason.Model
{
    public class ConditionInfo : BaseEntity
    {
        public ConditionInfo()
        {

        }

        /// <summary>
        /// CONDITION_ID has IncludeInCreateQuery with AUTOINCREMENT and length (1, 1), but no
        /// IncludeInQuery mark, unlike the id columns below it.
        /// </summary>
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long CONDITION_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long PARAMETER_ID { get; set; }

        public string PARAMETER_Name { get; set; }

        public ParameterType ParameterType { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long QUERY_ID { get; set; }

        public string QUERY_NAME { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long OPERATION_ID { get; set; }

        /// <summary>
        /// Casts OPERATION_ID straight to the enum on each read with no range check, so an id that
        /// matches no member yields an unnamed enum value.
        /// </summary>
        public OperationType OperationType => (OperationType)OPERATION_ID;

        public string Opration { get; set; }

        public string OPERATION_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(50)")]
        public string Argument_AlphaNumeric { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Double)]
        public float Argument_Number1 { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.DateTime)]
        public DateTime? Argument_Date1 { get; set; }

        
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Double)]
        public float Argument_Number2 { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.DateTime)]
        public DateTime? Argument_Date2 { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.YesNo)]
        public bool IS_MULTY { get; set; }

        /// <summary>
        /// Read-only and derived from SelectedFormula: it gives that formula's FORMULA_ID, or 0
        /// when SelectedFormula is null, so assigning SelectedFormula is the only way to change it.
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long FORMULA_ID => SelectedFormula != null ? SelectedFormula.FORMULA_ID : 0;

        public ObservableCollection<ConditionParameterValueInfo> ConditionParameterValues { get; set; }

        public FormulaInfo SelectedFormula { get; set; }

        public ObservableCollection<FormulaInfo> Formula { get; set; }

        public string setValueNameString { get; set; }

        public string setValueNameStringWithValue { get; set; }

        public override string TableName => "Condition";
    }
}
