using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for ItemLinkView.xaml
    /// </summary>
    public partial class ItemLinkView : UserControl
    {
        public ItemLinkView()
        {
            InitializeComponent();
        }
    }
}
