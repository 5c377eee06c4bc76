/*
 * Marks the parameter-value view model as having unsaved changes when the user edits a value text
 * box or toggles sorting. The view model is taken from DataContext once the control has loaded,
 * and both handlers do nothing before then.
 */
using System.Windows;
using System.Windows.Controls;
using Reason.ViewModel;

namespace Reason.View
{
    /// <summary>
    /// Interaction logic for ParameterValueView.xaml
    /// </summary>
    public partial class ParameterValueView : UserControl
    {
        /// <summary>
        /// Null until Loaded fires, and stays null if the DataContext is not a
        /// ParameterValueViewModel.
        /// </summary>
        ParameterValueViewModel parameterValueVM;

        public ParameterValueView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(ParameterValue_Loaded);
        }

        void ParameterValue_Loaded(object sender, RoutedEventArgs e)
        {
            parameterValueVM = (this.DataContext as ParameterValueViewModel);
        }

        private void ParameterValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBoxChanged = sender as TextBox;
            if (textBoxChanged != null && parameterValueVM != null && parameterValueVM.selectedParameterValue != null)
            {
                // Only text that differs from the stored value counts as a change; nothing here
                // ever sets ChangesMade back to false.
                if (parameterValueVM.selectedParameterValue.Value != textBoxChanged.Text)
                {
                    parameterValueVM.ChangesMade = true;
                }
            }
        }

        private void Sorting_Click(object sender, RoutedEventArgs e)
        {
            // Sorting on or off renumbers every value on save, so it is a change to save.
            if (parameterValueVM != null)
            {
                parameterValueVM.ChangesMade = true;
            }
        }
    }
}
