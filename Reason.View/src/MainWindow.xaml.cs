using Reason.Common.Enums;
using Reason.Model;
using Reason.ViewModel;
using System.ComponentModel;
using System.Windows;

namespace Reason.View
{
    /// <summary>
    /// The shell: the menu and MainView in one Grid. MenuName.None is the main window; any other
    /// menu opens a separate window (the item spec window) with its own MainViewModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(MenuName menuName)
        {
            InitializeComponent();
            if (menuName != MenuName.None)
            {
                DataContext = new MainViewModel(menuName, true);
            }
        }

        /// <summary>
        /// Set on the application's main window while the item spec window is open.
        /// </summary>
        public bool ItemSpecPopupWindowActive { get; set; }

        /// <summary>
        /// Shows the entity in the current screen; before the screen is loaded it becomes the
        /// entity the screen loads with.
        /// </summary>
        public void RefreshData(BaseEntity entity)
        {
            var viewModel = (MainViewModel)DataContext;
            if (viewModel.ChildViewControl != null)
            {
                viewModel.ChildViewControl.RefreshData(entity);
            }
            else
            {
                viewModel.Entity = entity;
            }
        }

        /// <summary>
        /// The current screen may ask to save its changes, or cancel the close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            var viewModel = (MainViewModel)DataContext;
            if (viewModel.ChildViewControl != null && !viewModel.ChildViewControl.CloseControl())
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }
    }
}
