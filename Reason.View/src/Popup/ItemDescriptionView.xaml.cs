using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for ItemDescriptionView.xaml
    /// </summary>
    public partial class ItemDescriptionView : UserControl
    {
        public ItemDescriptionView()
        {
            InitializeComponent();
        }
    }
}
