using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for DateValuesForQueryView.xaml
    /// </summary>
    public partial class DateValuesForQueryView : UserControl
    {
        public DateValuesForQueryView()
        {
            InitializeComponent();
        }
    }
}
