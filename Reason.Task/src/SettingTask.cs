/*
 * Keeps application settings in a Reason.config file under the user's Personal folder and moves
 * them between that file and the static ApplicationConfiguration. ConfigureSettingsFile must run
 * first, because loading and saving both go through the ApplicationConfiguration.ReasonConfig it
 * opens. Loading uses defaults for missing keys and replaces a dataset path whose file no longer
 * exists. Saving writes all six keys back.
 */
using Reason.Common;
using System;
using System.Configuration;
using System.Data.OleDb;
using System.IO;
using Reason.Model;

namespace Reason.Task
{
    public class SettingTask : BaseTask<SettingInfo>
    {
        /// <summary>
        /// Each flag is parsed from its text with Convert.ToBoolean, so an empty or NULL column
        /// throws a FormatException.
        /// </summary>
        protected override SettingInfo FillEntityDetails( OleDbDataReader dr )
        {
            return new SettingInfo
            {
                ManualSaving = Convert.ToBoolean( dr[ "ManualSaving" ].ToString() ) ,
                LoadLastDataset = Convert.ToBoolean( dr[ "LoadLastDataset" ].ToString() ) ,
                IsPlaySound = Convert.ToBoolean( dr[ "IsPlaySound" ].ToString() ) ,
                ShowSplashScreen = Convert.ToBoolean( dr[ "ShowSplashScreen" ].ToString() ) ,
                ShowLinksColumn = Convert.ToBoolean( dr[ "ShowLinksColumn" ].ToString() ) ,
                LastDatasetPath = dr[ "LastDatasetPath" ].ToString()
            };
        }
        #region PUBLIC METHODS        
        public void ConfigureSettingsFile()
        {
            // Create application configuration data directory
            ApplicationConfiguration.ApplicationDataFolder = CreateAndGetApplicationFolderPath( "Reason" );

            // The folder path already ends with a backslash, and Path.Combine joins it without
            // adding another.
            string configPath = Path.Combine( ApplicationConfiguration.ApplicationDataFolder, "Reason.config" );

            ApplicationConfiguration.ConfigFileMap = new ExeConfigurationFileMap();
            ApplicationConfiguration.ConfigFileMap.ExeConfigFilename = configPath;

            ApplicationConfiguration.ReasonConfig = ConfigurationManager
            .OpenMappedExeConfiguration( ApplicationConfiguration.ConfigFileMap , ConfigurationUserLevel.None );
        }

        //Create and get application folder path
        private string CreateAndGetApplicationFolderPath( string folderName )
        {
            // SpecialFolder.Personal is the user's documents folder, so the settings live in a
            // Reason folder there.
            string applicationFoldersPath = string.Format( "{0}\\{1}\\" , Environment.GetFolderPath( Environment.SpecialFolder.Personal ) , folderName );

            if ( !Directory.Exists( applicationFoldersPath ) )
            {
                // CreateDirectory also creates any missing parent folders, and the existence check
                // means repeated calls do nothing.
                Directory.CreateDirectory( applicationFoldersPath );
            }

            return applicationFoldersPath;
        }

        /// <summary>
        /// Changes only the in-memory values, and nothing reaches the file until
        /// SaveApplicationConfiguration. The dataset path is empty here, while loading defaults it
        /// to the sample dataset.
        /// </summary>
        public void CreateDefaultSettings()
        {
            ApplicationConfiguration.ManualSaving = true;
            ApplicationConfiguration.LoadLastDataset = true;
            ApplicationConfiguration.IsPlaySound = true;
            ApplicationConfiguration.ShowSplashScreen = true;
            ApplicationConfiguration.ShowLinksColumn = true;
            ApplicationConfiguration.LastDatasetPath = string.Empty;
        }

        public void LoadApplicationConfiguration()
        {
            ApplicationConfiguration.ManualSaving = GetBooleanSavedOrDefaultValue( "ManualSaving" , true );
            ApplicationConfiguration.LoadLastDataset = GetBooleanSavedOrDefaultValue( "LoadLastDataset" , true );
            ApplicationConfiguration.IsPlaySound = GetBooleanSavedOrDefaultValue( "IsPlaySound" , true );
            ApplicationConfiguration.ShowSplashScreen = GetBooleanSavedOrDefaultValue( "ShowSplashScreen" , true );
            ApplicationConfiguration.ShowLinksColumn = GetBooleanSavedOrDefaultValue( "ShowLinksColumn" , true );
            ApplicationConfiguration.LastDatasetPath = GetStringSavedOrDefaultValue( "LastDatasetPath" , ApplicationConfiguration.SampleDatasetPath );

            // An empty path, or one whose file has been moved or deleted, is replaced by the
            // sample dataset and saved at once, so the file no longer names the missing path.
            if ( !File.Exists( ApplicationConfiguration.LastDatasetPath ) )
            {
                ApplicationConfiguration.LastDatasetPath = ApplicationConfiguration.SampleDatasetPath;
                SaveApplicationConfiguration();
            }
        }

        /// <summary>
        /// Only an absent key gives the default. A present key whose text is not True or False
        /// makes Convert.ToBoolean throw.
        /// </summary>
        private bool GetBooleanSavedOrDefaultValue( string key , bool defaultValue )
        {
            KeyValueConfigurationElement setting = ApplicationConfiguration.ReasonConfig.AppSettings.Settings[ key ];
            if ( setting == null )
            {
                return defaultValue;
            }
            return Convert.ToBoolean( setting.Value );
        }

        private string GetStringSavedOrDefaultValue( string key , string defaultValue )
        {
            KeyValueConfigurationElement setting = ApplicationConfiguration.ReasonConfig.AppSettings.Settings[ key ];
            if ( setting == null )
            {
                return defaultValue;
            }
            return setting.Value;
        }

        /// <summary>
        /// Booleans are written with ToString as True or False, which Convert.ToBoolean reads back
        /// on load.
        /// </summary>
        public void SaveApplicationConfiguration()
        {
            KeyValueConfigurationCollection settings = ApplicationConfiguration.ReasonConfig.AppSettings.Settings;

            UpdateSingleConfigurationValue( settings , "ManualSaving" , ApplicationConfiguration.ManualSaving.ToString() );
            UpdateSingleConfigurationValue( settings , "LoadLastDataset" , ApplicationConfiguration.LoadLastDataset.ToString() );
            UpdateSingleConfigurationValue( settings , "IsPlaySound" , ApplicationConfiguration.IsPlaySound.ToString() );
            UpdateSingleConfigurationValue( settings , "ShowSplashScreen" , ApplicationConfiguration.ShowSplashScreen.ToString() );
            UpdateSingleConfigurationValue( settings , "ShowLinksColumn" , ApplicationConfiguration.ShowLinksColumn.ToString() );
            UpdateSingleConfigurationValue( settings , "LastDatasetPath" , ApplicationConfiguration.LastDatasetPath );

            // ConfigurationSaveMode.Modified writes only the properties that changed.
            ApplicationConfiguration.ReasonConfig.Save( ConfigurationSaveMode.Modified );
            ConfigurationManager.RefreshSection( ApplicationConfiguration.ReasonConfig.AppSettings.SectionInformation.Name );
        }

        /// <summary>
        /// Adds the key when it is absent, so the first save creates every entry. Otherwise it
        /// overwrites the existing value in place.
        /// </summary>
        private void UpdateSingleConfigurationValue( KeyValueConfigurationCollection settings , string key , string value )
        {
            if ( settings[ key ] == null )
            {
                settings.Add( key , value );
                return;
            }
            settings[ key ].Value = value;
        }

        #endregion
    }
}
