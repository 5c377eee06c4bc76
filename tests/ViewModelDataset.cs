namespace Reason.Tests
{
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using GalaSoft.MvvmLight.Messaging;
    using Reason.Common;

    /// <summary>
    /// A temp data folder as SettingTask.ConfigureSettingsFile sets it (Reason.config in it), with
    /// the messages sent through the Messenger while it is in use.
    /// </summary>
    sealed class ViewModelDataset : System.IDisposable
    {
        public readonly TaskDataset Data = new TaskDataset();
        public readonly List<NotificationMessage> Messages = new List<NotificationMessage>();

        public ViewModelDataset()
        {
            ApplicationConfiguration.ConfigFileMap = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(Data.Folder, "Reason.config") };
            ApplicationConfiguration.ReasonConfig = ConfigurationManager.OpenMappedExeConfiguration(ApplicationConfiguration.ConfigFileMap, ConfigurationUserLevel.None);
            Messenger.Default.Register<NotificationMessage>(this, Messages.Add);
        }

        public void Dispose()
        {
            Messenger.Default.Unregister(this);
            Data.Dispose();
        }
    }
}
