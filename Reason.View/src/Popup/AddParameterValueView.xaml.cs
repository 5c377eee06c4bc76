using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for AddParameterValueView.xaml
    /// </summary>
    public partial class AddParameterValueView : UserControl
    {
        public AddParameterValueView()
        {
            InitializeComponent();
        }
    }
}
