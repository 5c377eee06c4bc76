using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for AddQueryForResultView.xaml
    /// </summary>
    public partial class AddQueryForResultView : UserControl
    {
        public AddQueryForResultView()
        {
            InitializeComponent();
        }
    }
}
