using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for ItemNoteView.xaml
    /// </summary>
    public partial class ItemNoteView : UserControl
    {
        public ItemNoteView()
        {
            InitializeComponent();
        }
    }
}
