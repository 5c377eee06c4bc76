namespace Reason.Common
{
    using Microsoft.Win32;
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Text;

    /// <summary>
    /// Security utilities class to handle encryption based stuffs.
    /// </summary>
    public static class SecurityUtilities
    {
        /// <summary>
        /// Initial install tag.
        /// </summary>
        private const string INITIAL_INSTALL_TAG = "InitialInstall";

        /// <summary>
        /// Setting count.
        /// </summary>
        private const int SETTINGS_COUNT = 4;

        /// <summary>
        /// Date installed setting.
        /// </summary>
        private const int DATE_INSTALLED_SETTING = 0;

        /// <summary>
        /// Date of first usage setting.
        /// </summary>
        private const int DATE_FIRST_USED_SETTING = 1;

        /// <summary>
        /// Date of last usage setting.
        /// </summary>
        private const int DATE_LAST_USED_SETTING = 2;

        /// <summary>
        /// Minutes the used setting.
        /// </summary>
        private const int MINUTES_USED_SETTING = 3;

        /// <summary>
        /// Encryption key for data stream.
        /// </summary>
        private static readonly string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Gets the registry key.
        /// </summary>
        /// <returns>Registry key.</returns>
        public static string GetRegistryKey()
        {
            // Builds root\section\organization\application name, a full path that
            // Registry.GetValue and SetValue accept.
            return $"{Constants.UserRoot}\\{Constants.Section}\\{Constants.Organization}\\{Constants.ApplicationName}";
        }

        /// <summary>
        /// Gets the registry value.
        /// </summary>
        /// <param name="item">Item to get the data from registry.</param>
        /// <returns>Registry value.</returns>
        public static object GetRegistryValue(string item)
        {
            return Microsoft.Win32.Registry.GetValue(GetRegistryKey(), item, null);
        }

        /// <summary>
        /// Gets the registry string value.
        /// </summary>
        /// <param name="item">Item to get the string data from registry.</param>
        /// <returns>String value from registry.</returns>
        public static string GetRegistryStringValue(string item)
        {
            // Throws NullReferenceException when the key or value is absent, because GetValue then
            // returns null.
            return Microsoft.Win32.Registry.GetValue(GetRegistryKey(), item, null).ToString();
        }

        /// <summary>
        /// Determines whether the reason registry values exist.
        /// </summary>
        /// <returns>Whether the exists or not.</returns>
        public static bool ReasonRegistryValuesExist()
        {
            var appSettings = GetRegistryValue(Constants.SettingsKey);
            var dateInstalled = GetRegistryValue(Constants.DateInstalledKey);

            return appSettings != null && dateInstalled != null;
        }

        /// <summary>
        ///  Determines whether the application runs for the first time or not.
        /// </summary>
        /// <returns>Whether it is the first run or not.</returns>
        public static bool ApplicationFirstRun()
        {
            var appSettings = GetRegistryStringValue(Constants.SettingsKey);

            // Before the first run, the settings value holds the plain install tag.
            // SaveIntialInstallSettings then replaces it with the encrypted four-field string.
            bool isFirstRun = appSettings != null && appSettings.Length == INITIAL_INSTALL_TAG.Length && appSettings == INITIAL_INSTALL_TAG;
            if (isFirstRun)
            {
                // Update the setting values with the proper data the first time
                SaveIntialInstallSettings();
            }

            return isFirstRun;
        }

        /// <summary>
        /// Checks whether the installation of legal or not.
        /// </summary>
        /// <returns>Whether the installation is legal or not.</returns>
        public static bool ValidInstallation()
        {
            var appSettings = LoadDecryptedSettingsFromRegistry();
            var dateInstalled = GetRegistryStringValue(Constants.DateInstalledKey);

            // The decrypted settings hold "dateInstalled|firstUsed|lastUsed|minutes", read by the
            // index constants above.
            var settings = appSettings.Split('|');
            var systemDate = DateTime.Now;
            var dateCopied = DateTime.Parse(settings[DATE_FIRST_USED_SETTING]);

            // Valid only when the DateInstalled value equals field 0 and the clock is not earlier
            // than the first-use date.
            return dateInstalled == settings[DATE_INSTALLED_SETTING] && systemDate >= dateCopied;
        }

        /// <summary>
        /// Determines whether it is trial mode or not.
        /// </summary>
        /// <returns>Whether it is on trial mode or not.</returns>
        public static bool IsTrialMode()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the trial mode has been expired or not.
        /// </summary>
        /// <returns>Whether trial mode expired or not.</returns>
        public static bool TrialModeExpired()
        {
            // Starts as true, so any exception, such as a missing value or an unparsable date,
            // reports the trial as expired.
            var expired = true;
            try
            {
                if (IsTrialMode())
                {
                    var appSettings = LoadDecryptedSettingsFromRegistry();
                    var settings = appSettings.Split('|');

                    if (settings != null)
                    {
                        var dateCopied = DateTime.Parse(settings[DATE_FIRST_USED_SETTING]);
                        // With a limit of 48, a first use 50 hours ago gives 50 >= 48, which means
                        // expired.
                        expired = CalculateTrialModeHours(dateCopied) >= Constants.TrialPeriodHours;
                    }
                }
                else
                {
                    expired = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, "TrialModeExpired");
            }

            return expired;
        }

        /// <summary>
        /// Gets the trial mode hours.
        /// </summary>
        /// <returns>Trial mode hours.</returns>
        public static double TrialModeHours()
        {
            // Returns 0 when the settings cannot be read.
            var trialHours = 0.0;
            try
            {
                var appSettings = LoadDecryptedSettingsFromRegistry();
                var settings = appSettings.Split('|');
                if (settings != null)
                {
                    var dateFirstUsed = DateTime.Parse(settings[DATE_FIRST_USED_SETTING]);
                    trialHours = CalculateTrialModeHours(dateFirstUsed);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, "TrialModeHours");
            }

            return trialHours;
        }

        /// <summary>
        /// Calculates hours after using trial mode.
        /// </summary>
        /// <param name="firstUsedDate">First used date.</param>
        /// <returns>Hours trial mode used.</returns>
        private static double CalculateTrialModeHours(DateTime firstUsedDate)
        {
            var dateDiff = DateTime.Now - firstUsedDate;
            return dateDiff.TotalHours;
        }

        /// <summary>
        /// Saves the initial installation settings.
        /// </summary>
        private static void SaveIntialInstallSettings()
        {
            var dateInstalled = GetRegistryStringValue(Constants.DateInstalledKey);
            var dateCopied = DateTime.Now.ToString();
            // The first-used and last-used fields start as the same time, and minutes start at 0.
            // Dates are written with the current culture and parsed back with it.
            SaveEncryptedSettingsToRegistry($"{dateInstalled}|{dateCopied}|{dateCopied}|0");
        }

        /// <summary>
        /// Saves current usage.
        /// </summary>
        /// <param name="appStartTime">Application start time value.</param>
        public static void SaveCurrentUsage(DateTime? appStartTime)
        {
            // A null start time records nothing.
            if (appStartTime.HasValue)
            {
                var appSettings = LoadDecryptedSettingsFromRegistry();
                var settings = appSettings.Split(new[] { '|' });
                // Only a string with exactly four fields is updated; anything else is left
                // untouched.
                if (settings != null && settings.Length == SETTINGS_COUNT)
                {
                    var dateNow = DateTime.Now;
                    var lastAccess = dateNow.ToString();

                    settings[DATE_LAST_USED_SETTING] = lastAccess;
                    var minutesUsed = Convert.ToDouble(settings[MINUTES_USED_SETTING]);
                    var totalMinutesUsed = dateNow - appStartTime.GetValueOrDefault(dateNow);
                    // Adds whole minutes for this session: 120 stored plus 45.4 elapsed gives
                    // "165".
                    settings[MINUTES_USED_SETTING] = (minutesUsed + Math.Round(totalMinutesUsed.TotalMinutes)).ToString();
                    SaveEncryptedSettingsToRegistry(string.Join("|", settings));
                }
            }
        }

        /// <summary>
        /// Loads decrypted setting from registry.
        /// </summary>
        /// <returns>Decryption data.</returns>
        private static string LoadDecryptedSettingsFromRegistry()
        {
            return Decrypt(GetRegistryStringValue(Constants.SettingsKey));
        }

        /// <summary>
        /// Saves the encrypted setting value to registry.
        /// </summary>
        /// <param name="settingsValue">Setting value.</param>
        private static void SaveEncryptedSettingsToRegistry(string settingsValue)
        {
            Microsoft.Win32.Registry.SetValue(GetRegistryKey(), Constants.SettingsKey, Encrypt(settingsValue));
        }

        /// <summary>
        /// Encrypt the text using AES encryption with a given key.
        /// </summary>
        /// <param name="clearText">The base 64 encoded string.</param>
        /// <returns>The encrypted text.</returns>
        public static string Encrypt(string clearText)
        {
            // Encrypt and Decrypt must both use UTF-16 (Encoding.Unicode).
            var clearBytes = Encoding.Unicode.GetBytes(clearText);
            using (var prng = RandomNumberGenerator.Create())
            using (var encryptor = Aes.Create())
            {
                // A fresh random 15-byte salt per call, so the same text encrypts differently each
                // time.
                var salt = new byte[15];
                prng.GetBytes(salt);
                var pdb = new Rfc2898DeriveBytes(EncryptionKey, salt);
                // Key and IV come from one derivation stream in this order: 32 key bytes, then 16
                // IV bytes. Decrypt must draw them the same way.
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        cs.Close();
                    }

                    // 15 salt bytes Base64-encode to exactly 20 characters with no padding, which
                    // lets Decrypt split at character 20.
                    clearText = Convert.ToBase64String(salt) + Convert.ToBase64String(ms.ToArray());
                }
            }

            return clearText;
        }

        /// <summary>
        /// Decrypt the given text using AES encryption with a given key.
        /// </summary>
        /// <param name="cipherText">The base 64 encoded string.</param>
        /// <returns>The decrypted text.</returns>
        public static string Decrypt(string cipherText)
        {
            // The first 20 characters are the salt written by Encrypt; a shorter string throws.
            var salt = Convert.FromBase64String(cipherText.Substring(0, 20));
            // Spaces are mapped back to '+', the Base64 character some transports turn into a
            // space.
            cipherText = cipherText.Substring(20).Replace(" ", "+");

            var cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes encryptor = Aes.Create())
            {
                var pdb = new Rfc2898DeriveBytes(EncryptionKey, salt);
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (var ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }

                    cipherText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }

            return cipherText;
        }
    }
}
