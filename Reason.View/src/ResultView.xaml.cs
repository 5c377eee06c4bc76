using GalaSoft.MvvmLight.Messaging;
using Reason.Common.Enums;
using Reason.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Reason.View
{
    public partial class ResultView : UserControl
    {
        ResultViewModel _dataContext;

        public ResultView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(ResultView_Loaded);
            Messenger.Default.Register<NotificationMessage>(this, NotificationMessageReceived);
        }

        void ResultView_Loaded(object sender, RoutedEventArgs e)
        {
            _dataContext = this.DataContext as ResultViewModel;

            // Both index 0 and index 1 are accessed, so the grid must have at least two columns.
            if (dgResult.Columns.Count >= 2)
            {
                dgResult.Columns[0].MinWidth = 0.0;
                dgResult.Columns[1].MinWidth = 0.0;
            }
            // The first grid was built before this view listened, so the links option is applied now.
            _dataContext.ShowHideLinks();
        }

        /// <summary>
        /// The Select column shows its cells through the CheckCell template, the others through ValueCell.
        /// </summary>
        private void dgResult_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            ShowCellsThrough(e, this.Resources[e.PropertyName == "Select" ? "CheckCell" : "ValueCell"]);
        }

        /// <summary>
        /// The generated column would show the cell object's type name; it is replaced by a column
        /// that shows the cell through the template, under the same header and binding.
        /// </summary>
        internal static void ShowCellsThrough(DataGridAutoGeneratingColumnEventArgs e, object template)
        {
            FrameworkElementFactory cell = new FrameworkElementFactory(typeof(ContentPresenter));
            cell.SetBinding(ContentPresenter.ContentProperty, ((DataGridBoundColumn)e.Column).Binding);
            cell.SetValue(ContentPresenter.ContentTemplateProperty, template);

            e.Column = new DataGridTemplateColumn { Header = e.Column.Header, CellTemplate = new DataTemplate { VisualTree = cell } };
        }

        private void NotificationMessageReceived(NotificationMessage msg)
        {
            if (msg.Notification.Equals(NotificationMessages.SetViewType.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                // This branch, unlike the ColumnFreezeUnFreeze branch, does not check _dataContext
                // for null, so the message must not arrive before Loaded.
                ViewTypeCombobox.SelectedValue = _dataContext.SelectedViewTypes;
                ViewTypeCombobox.Text = ViewType.All.ToString();
            }
            else if (msg.Notification.Equals(NotificationMessages.ShowLink.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                if (dgResult.Columns.Count >= 2)
                {
                    foreach (var c in dgResult.Columns)
                        c.MinWidth = 0.0;  // we need to cancel any pre-existing MinWidth values first
                    // ShowLink caps column 1 (the links) at 50 wide. HideLink caps it at 0, which
                    // hides it.
                    dgResult.Columns[1].MaxWidth = 50;
                }
            }
            else if (msg.Notification.Equals(NotificationMessages.HideLink.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                if (dgResult.Columns.Count >= 2)
                {
                    foreach (var c in dgResult.Columns)
                        c.MinWidth = 0.0;
                    dgResult.Columns[1].MaxWidth = 0.0;
                }
            }
            else if (msg.Notification.Equals(NotificationMessages.SetPreviousQuery.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                // The query was switched back without its setter, so the box only reads it again.
                QueryNameSelection.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateTarget();
            }
            else if (msg.Notification.StartsWith("RefreshItemView") && IsLoaded)
            {
                // An item was saved in the item window: the result shown reads its values again.
                _dataContext.RefreshData(null);
            }
            else if (msg.Notification.Equals(NotificationMessages.ColumnFreezeUnFreeze.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                if (_dataContext != null && _dataContext.DisplayDataView.Count > 0)
                {
                    // A column is read-only exactly when its header text appears in FreezeColumns;
                    // every other column is made editable again. Nothing changes while
                    // DisplayDataView has no rows, and a column with a null Header would throw
                    // here.
                    for (var columnIndex = 0; columnIndex < dgResult.Columns.Count; columnIndex++)
                    {
                        dgResult.Columns[columnIndex].IsReadOnly = _dataContext.FreezeColumns
                                                                    .Any(x => x == dgResult.Columns[columnIndex].Header.ToString());
                    }
                }
            }
        }
    }
}
