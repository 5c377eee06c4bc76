/*
 * Records a named saved result of a query in the "SaveQueryResult" table. QUERY_ID and
 * PermutationNumber are Long fields and Name is Text(255), all marked IncludeInQuery, with Save_ID
 * as AUTOINCREMENT (1, 1).
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class SaveQueryResultInfo : BaseEntity
    {
        [IncludeInCreateQuery(FieldType = FieldType.AUTOINCREMENT, FieldLength = "(1, 1)")]
        public long Save_ID { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long QUERY_ID { get; set; }

        public string QUERY_NAME { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string Name { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Long)]
        public long PermutationNumber { get; set; }


        /// <summary>
        /// PermutationField carries no attribute, unlike PermutationNumber.
        /// </summary>
        public string PermutationField { get; set; }


        public override string TableName => "SaveQueryResult";

    }
}
