using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for ParameterValueView.xaml
    /// </summary>
    public partial class ParameterValueView : UserControl
    {
        public ParameterValueView()
        {
            InitializeComponent();
        }
    }
}
