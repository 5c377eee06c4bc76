/*
 * Holds one value of a parameter for the "ParameterValue" table. Parameter_ID, Value and SortOrder
 * are marked IncludeInQuery, and VALUE_ID is AUTOINCREMENT (1, 1). The remaining members carry no
 * attributes.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class ParameterValueInfo : BaseEntity
    {
        private string parameterValue;

        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long VALUE_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long Parameter_ID { get; set; }

        public string Parameter_Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(50)")]
        public string Value
        {
            get => parameterValue;
            // Only Value raises PropertyChanged, through BaseEntity.OnPropertyChanged. It does so
            // on every set, even when the new value equals the old one. Changes to IsChecked or
            // any other property raise no event.
            set
            {
                parameterValue = value;
                this.OnPropertyChanged("Value");
            }
        }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long SortOrder { get; set; }

        public ViewFieldType ViewFieldType { get; set; }

        public long Item_Id { get; set; }

        public long Query_Id { get; set; }

        public string ForeColor { get; set; }

        public string BackColor { get; set; }

        public bool IsChecked { get; set; }

        public override string TableName => "ParameterValue";
    }
}
