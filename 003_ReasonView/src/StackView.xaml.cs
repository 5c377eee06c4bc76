using System.Windows;
using System.Windows.Controls;

namespace Reason.View
{
    /// <summary>
    /// Interaction logic for StackView.xaml
    /// </summary>
    public partial class StackView : UserControl
    {
        public StackView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The generated column would show the cell object's type name; it is replaced by a column
        /// that shows the cell through the ValueCell template, under the same header and binding.
        /// </summary>
        private void dgStack_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            FrameworkElementFactory cell = new FrameworkElementFactory(typeof(ContentPresenter));
            cell.SetBinding(ContentPresenter.ContentProperty, ((DataGridBoundColumn)e.Column).Binding);
            cell.SetValue(ContentPresenter.ContentTemplateProperty, this.Resources["ValueCell"]);

            e.Column = new DataGridTemplateColumn { Header = e.Column.Header, CellTemplate = new DataTemplate { VisualTree = cell } };
        }
    }
}
