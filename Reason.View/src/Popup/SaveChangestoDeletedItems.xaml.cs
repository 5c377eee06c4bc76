/*
 * Code-behind for a popup user control whose only work is loading the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for SaveChangestoDeletedItems.xaml
    /// </summary>
    public partial class SaveChangestoDeletedItems : UserControl
    {
        public SaveChangestoDeletedItems()
        {
            InitializeComponent();
        }
    }
}
