/*
 * Stores one file path for the "ExistingDataset" table: Id is AUTOINCREMENT (1, 1), and FilePath
 * is a Text(255) field marked IncludeInQuery.
 */
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class ExistingDatasetInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long Id { get; set; }

        [IncludeInCreateQuery(FieldType = Reason.Common.Enums.FieldType.Text, FieldLength = "(255)")]
        [IncludeInQuery(IsInclude = true)]
        public string FilePath { get; set; }

        public override string TableName => "ExistingDataset";
    }
}
