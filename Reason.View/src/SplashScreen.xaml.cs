using System.Windows;

namespace Reason.View
{
    /// <summary>
    /// Shown while the main view model loads, when ShowSplashScreen is set.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
