/*
 * Keeps a list of dataset file paths in the sample dataset file, not in the current dataset. Save
 * adds a path only if no stored row has exactly the same text, compared case-sensitively.
 */
using Reason.Common;
using Reason.Model;
using System.Data.OleDb;
using System.Linq;

namespace Reason.Task
{
    public class ExistingDatasetTask : BaseTask<ExistingDatasetInfo>
    {
        public ExistingDatasetTask()
        {
            // Overrides the field initializer, so every read and insert of this task goes to the
            // sample dataset.
            this.DatasetName = ApplicationConfiguration.SampleDatasetPath;
        }
        protected override ExistingDatasetInfo FillEntityDetails(OleDbDataReader dr)
        {
            return new ExistingDatasetInfo()
            {
                Id = long.Parse(dr["Id"].ToString()),
                FilePath = dr["FilePath"].ToString()
            };
        }

        public void Save(string filePath)
        {
            var _existingDatasets = this.SelectAll();

            // Each call first reads every stored row to check for the path.
            if (!_existingDatasets.Any(q => q.FilePath == filePath))
            {
                ExistingDatasetInfo _existing = new ExistingDatasetInfo();
                _existing.FilePath = filePath;

                this.InsertData(_existing);
            }
        }
    }
}
