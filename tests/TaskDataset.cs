namespace Reason.Tests
{
    using System;
    using System.IO;
    using Reason.Common;
    using Reason.Task;

    /// <summary>
    /// A temp data folder set up as the program sets it: the blank and sample datasets shipped next
    /// to the binaries, and a copy of the blank as the open dataset (its schema checked unless asked not to).
    /// </summary>
    sealed class TaskDataset : IDisposable
    {
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(TaskDataset).Assembly.CodeBase).LocalPath);

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "reason-" + Guid.NewGuid().ToString("N"));

        public TaskDataset(bool checkSchema = true)
        {
            Directory.CreateDirectory(Folder);
            ApplicationConfiguration.ApplicationDataFolder = Folder + Path.DirectorySeparatorChar;
            ApplicationConfiguration.BlankDatasetPath = Path.Combine(Bin, "Database", "blank.cdm");
            ApplicationConfiguration.SampleDatasetPath = Path.Combine(Folder, "archeologist.cdm");
            File.Copy(Path.Combine(Bin, "archeologist.cdm"), ApplicationConfiguration.SampleDatasetPath);
            ApplicationConfiguration.LastDatasetPath = Path.Combine(Folder, "test.cdm");
            File.Copy(ApplicationConfiguration.BlankDatasetPath, ApplicationConfiguration.LastDatasetPath);
            if (checkSchema)
                new DatasetSchemaTask().CheckOpenDataset();
        }

        /// <summary>Runs SQL on the open dataset through the task layer.</summary>
        public static void Execute(params string[] sql)
        {
            var task = new DatasetSchemaTask();
            foreach (string statement in sql)
                task.ExecuteStatement(statement);
        }

        public void Dispose() => Directory.Delete(Folder, true);
    }
}
