/*
 * Sets the width of the query grid's value column from the view model whenever a
 * ResizeTheValueColumn notification arrives through the default messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using Reason.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Reason.View
{
    public partial class QueryView : UserControl
    {
        /// <summary>
        /// Set on Loaded; until then, or if the DataContext is another type, resize messages are
        /// ignored.
        /// </summary>
        QueryViewModel _dataContext;

        public QueryView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(QueryView_Loaded);
            // The view registers itself as the recipient on the shared messenger, so every
            // QueryView that has been created receives the notification.
            Messenger.Default.Register<NotificationMessage>(this, NotificationMessageReceived);
        }

        void QueryView_Loaded(object sender, RoutedEventArgs e)
        {
            _dataContext = this.DataContext as QueryViewModel;
        }

        private void NotificationMessageReceived(NotificationMessage msg)
        {
            if (msg.Notification.Equals("ResizeTheValueColumn", StringComparison.OrdinalIgnoreCase)
                && _dataContext != null)
            {
                // Index 2 is the third column, so the grid must already have at least three
                // columns when the message arrives.
                QueryGrid.Columns[2].Width = _dataContext.ValueWidth;
            }
        }
    }
}
