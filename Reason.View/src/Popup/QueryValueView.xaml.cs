using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for QueryValueView.xaml
    /// </summary>
    public partial class QueryValueView : UserControl
    {
        public QueryValueView()
        {
            InitializeComponent();
        }
    }
}
