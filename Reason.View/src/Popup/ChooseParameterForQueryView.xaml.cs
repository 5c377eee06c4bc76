/*
 * A popup view whose code-behind only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for ChooseParameterForQueryView.xaml
    /// </summary>
    public partial class ChooseParameterForQueryView : UserControl
    {
        public ChooseParameterForQueryView()
        {
            InitializeComponent();
        }
    }
}
