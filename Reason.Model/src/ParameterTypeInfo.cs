/*
 * Names one ParameterType value for the "ParameterType" table. ParameterType_ID is read-only and
 * is recomputed as the enum's int on each read, so it changes only through ParameterType.
 */
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class ParameterTypeInfo : BaseEntity
    {
        public Common.Enums.ParameterType ParameterType { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public int ParameterType_ID => (int)ParameterType;

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(50)")]
        public string Name { get; set; }

        public override string TableName => "ParameterType";
    }
}
