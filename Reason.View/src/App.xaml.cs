using Reason.Common;
using Reason.Common.Enums;
using Reason.Task;
using Reason.View.Factory;
using Reason.ViewModel;
using System;
using System.Windows;

namespace Reason.View
{
    /// <summary>
    /// The start: settings file, trial check, licence on first run, splash, then the main window.
    /// </summary>
    public partial class App : Application
    {
        private DateTime _appStart;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _appStart = DateTime.Now;
            new SettingTask().ConfigureSettingsFile();

            // The installer writes the registry values; the first run turns them into the
            // encrypted usage record that the validity and trial checks read.
            bool firstRun = false;
            bool expired = true;
            try
            {
                if (!SecurityUtilities.ReasonRegistryValuesExist())
                {
                    MessageBox.Show("The installation of Reason is incomplete. Please install Reason again.", "Reason");
                }
                else
                {
                    firstRun = SecurityUtilities.ApplicationFirstRun();
                    if (!SecurityUtilities.ValidInstallation())
                    {
                        MessageBox.Show("The installation of Reason is not valid. Please install Reason again.", "Reason");
                    }
                    else if (expired = SecurityUtilities.TrialModeExpired())
                    {
                        MessageBox.Show("The trial period of Reason has expired.", "Reason");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
                MessageBox.Show("The installation of Reason is not valid. Please install Reason again.", "Reason");
            }

            if (firstRun)
            {
                new PopupWindow { PopupViewName = PopupViewName.LicenseAgreementView, Width = 600, Height = 500 }.ShowDialog();
            }

            // ShowSplashScreen is loaded with the other settings inside MainViewModel, so the key
            // is read here directly; a missing key means true, as there.
            SplashScreen splash = null;
            var showSplash = ApplicationConfiguration.ReasonConfig.AppSettings.Settings["ShowSplashScreen"];
            if (showSplash == null || Convert.ToBoolean(showSplash.Value))
            {
                splash = new SplashScreen { DataContext = new SplashScreenViewModel() };
                splash.Show();
            }

            var mainWindow = new MainWindow(MenuName.None) { DataContext = new MainViewModel { IsDemoPeriodExpired = expired } };
            MainWindow = mainWindow;
            Configration.Singleton.ParentWindow = mainWindow;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            splash?.Close();
            mainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                SecurityUtilities.SaveCurrentUsage(_appStart);
            }
            catch (Exception ex)
            {
                ExceptionLogManager.Instance.LogError(ex, GetType().FullName);
            }
            base.OnExit(e);
        }
    }
}
