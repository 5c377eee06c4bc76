using System.Windows;
using System.Windows.Controls;
using Reason.ViewModel;

namespace Reason.View
{
    /// <summary>
    /// Interaction logic for ItemView.xaml
    /// </summary>
    public partial class ItemView : UserControl
    {
        public ItemView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(ItemView_Loaded);
        }

        void ItemView_Loaded(object sender, RoutedEventArgs e)
        {
            ItemViewModel itemVM = this.DataContext as ItemViewModel;
            if (itemVM != null)
            {
                itemVM.LoadedCommand.Execute(null);
            }
        }

        /// <summary>
        /// The view model colours the marker field that last took the focus: a marker box hands
        /// over its name and its colour bindings, any other field of this view clears them.
        /// Focus moving outside this view (toolbar, colour picker) keeps the marker active.
        /// </summary>
        private void ItemView_GotFocus(object sender, RoutedEventArgs e)
        {
            ItemViewModel itemVM = this.DataContext as ItemViewModel;
            if (itemVM == null)
            {
                return;
            }

            TextBox marker = e.OriginalSource as TextBox;
            if (marker != ItemMarker1 && marker != ItemMarker2 && marker != ItemMarker3)
            {
                marker = null;
            }

            itemVM.ActiveMarkerField = marker != null ? marker.Name : null;
            itemVM.ForeColorBinding = marker != null ? marker.GetBindingExpression(TextBox.ForegroundProperty) : null;
            itemVM.BackColorBinding = marker != null ? marker.GetBindingExpression(TextBox.BackgroundProperty) : null;
        }
    }
}
