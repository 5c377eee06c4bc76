using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for AboutReasonView.xaml
    /// </summary>
    public partial class AboutReasonView : UserControl
    {
        public AboutReasonView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A popup is not a navigation host, so the site link is opened in the default browser.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
    }
}
