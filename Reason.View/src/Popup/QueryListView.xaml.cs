/*
 * Code-behind for a popup list: on load it copies the view model's selected index into the list
 * box, and a button click asks the view model to open a new query.
 */
using Reason.ViewModel.Popup;
using System.Windows;
using System.Windows.Controls;

namespace Reason.View.Popup
{
    /// <summary>
    /// Interaction logic for QueryListView.xaml
    /// </summary>
    public partial class QueryListView : UserControl
    {
        private QueryListViewModel _dataContext;

        public QueryListView()
        {
            InitializeComponent();
            this.Loaded += QueryListView_Loaded;
        }

        private void QueryListView_Loaded(object sender, RoutedEventArgs e)
        {
            // Read at Loaded, after the factory has assigned DataContext.
            _dataContext = this.DataContext as QueryListViewModel;
            QueryListbox.SelectedIndex = _dataContext.SelectedIndex;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _dataContext.OpenNewQuery();
        }
    }

}
