using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for GetStartedView.xaml
    /// </summary>
    public partial class GetStartedView : UserControl
    {
        public GetStartedView()
        {
            InitializeComponent();
        }
    }
}
