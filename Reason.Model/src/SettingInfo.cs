/*
 * Holds application options for the "Setting" table: five booleans declared as YesNo fields plus a
 * dataset path, all marked IncludeInQuery. The class has no id property.
 */
using Reason.Common.Enums;
using Reason.Model.Attributes;

namespace Reason.Model
{
    public class SettingInfo : BaseEntity
    {
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.YesNo)]
        public bool ManualSaving { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.YesNo)]
        public bool LoadLastDataset { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.YesNo)]
        public bool IsPlaySound { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.YesNo)]
        public bool ShowSplashScreen { get; set; }

        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.YesNo)]
        public bool ShowLinksColumn { get; set; }

        /// <summary>
        /// LastDatasetPath is declared as Text(255), the same length as
        /// ExistingDatasetInfo.FilePath.
        /// </summary>
        [IncludeInQuery(IsInclude = true)]
        [IncludeInCreateQuery(FieldType = FieldType.Text, FieldLength = "(255)")]
        public string LastDatasetPath { get; set; }

        /// <summary>
        /// IsRegisterUser carries no attribute, unlike every other property in this class.
        /// </summary>
        public bool IsRegisterUser { get; set; }

        public override string TableName => "Setting";
    }
}
