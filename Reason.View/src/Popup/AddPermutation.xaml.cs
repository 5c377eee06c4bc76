using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for AddPermutation.xaml
    /// </summary>
    public partial class AddPermutation : UserControl
    {
        public AddPermutation()
        {
            InitializeComponent();
        }
    }
}
