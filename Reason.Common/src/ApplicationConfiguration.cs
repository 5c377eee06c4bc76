namespace Reason.Common
{
    using System;
    using System.Configuration;

    /// <summary>
    /// Contains the main application settings.  Uses config file functionality but allows for different properties to
    /// be loaded as user or machine settings depending on whether multiple computers need to share the same settings.
    /// </summary>
    public static class ApplicationConfiguration
    {
        /// <summary>
        /// Define if manual save option should be used.
        /// </summary>
        public static bool ManualSaving { get; set; }

        /// <summary>
        /// Define if the last used database should be loaded.
        /// </summary>
        public static bool LoadLastDataset { get; set; }

        /// <summary>
        /// Define if sound should be played.
        /// </summary>
        public static bool IsPlaySound { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether splash screen to be displayed.
        /// </summary>
        public static bool ShowSplashScreen { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether links columns to be shown in data window.
        /// </summary>
        public static bool ShowLinksColumn { get; set; }

        /// <summary>
        /// Gets or sets the last used dataset path.
        /// </summary>
        public static string LastDatasetPath { get; set; }

        /// <summary>
        /// Gets or sets the Sample dataset path.
        /// </summary>
        public static string SampleDatasetPath { get; set; }

        /// <summary>
        /// Gets or sets the blank dataset path.
        /// </summary>
        public static string BlankDatasetPath { get; set; }

        /// <summary>
        /// Gets or sets the application data folder.
        /// </summary>
        public static string ApplicationDataFolder { get; set; }

        /// <summary>
        /// Gets or sets the application data folder for V1.
        /// </summary>
        public static string ApplicationDataFolderForV1 { get; set; }

        /// <summary>
        /// Gets or sets the migration dataset path.
        /// </summary>
        public static string MigrationDatasetPath { get; set; }

        /// <summary>
        /// Gets or sets the config file map.
        /// </summary>
        public static ExeConfigurationFileMap ConfigFileMap { get; set; }

        /// <summary>
        /// Gets or sets the reason application configuration.
        /// </summary>
        public static Configuration ReasonConfig { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether you are an organization.
        /// </summary>
        public static bool IsOrganization { get; set; }

        /// <summary>
        /// Gets or sets the registered name.
        /// </summary>
        public static string RegisteredName { get; set; }

        /// <summary>
        /// Gets or sets the registered email.
        /// </summary>
        public static string RegisteredEmail { get; set; }

        /// <summary>
        /// Gets or sets the registered user name.
        /// </summary>
        public static string RegisteredUserName { get; set; }

        /// <summary>
        /// Gets or sets the registered key which is used to delay the change the application to a non-trial version.
        /// </summary>
        public static string RegisteredKey { get; set; }

        /// <summary>
        /// Gets or sets the installation date which is used to delay the change the application to a non-
        /// trial version.
        /// </summary>
        public static DateTime InstallationDate { get; set; }

        /// <summary>
        /// Gets the application icon.
        /// </summary>
        public static Uri ApplicationIconPath => new Uri(@"pack://application:,,,/Reason;component/Images\reason.png", UriKind.RelativeOrAbsolute);
    }
}
