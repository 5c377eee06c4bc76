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
        /// Cells show through the ValueCell template, as on the result screen.
        /// </summary>
        private void dgStack_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            ResultView.ShowCellsThrough(e, this.Resources["ValueCell"]);
        }
    }
}
