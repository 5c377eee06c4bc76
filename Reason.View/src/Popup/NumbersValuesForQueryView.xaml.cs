/*
 * Code-behind for a popup user control; its only logic is building the content its XAML declares.
 */
using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for NumbersValuesForQueryView.xaml
    /// </summary>
    public partial class NumbersValuesForQueryView : UserControl
    {
        public NumbersValuesForQueryView()
        {
            InitializeComponent();
        }
    }
}
