using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for CalenderView.xaml
    /// </summary>
    public partial class CalenderView : UserControl
    {
        public CalenderView()
        {
            InitializeComponent();
        }
    }
}
