/*
 * Signature of the handlers attached to each DelegateCommand's Executed event.
 */
namespace Reason.ViewModel.Command
{
    public delegate void DelegateCommandExecutedEventHandler(object sender, DelegateCommandExecutedEventArgs e);
}
