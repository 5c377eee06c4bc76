using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for QueryParameterView.xaml
    /// </summary>
    public partial class QueryParameterView : UserControl
    {
        public QueryParameterView()
        {
            InitializeComponent();
        }
    }
}
