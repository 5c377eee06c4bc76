using System;

namespace Reason.ViewModel.Command
{
    /// <summary>
    /// Carries the command and its parameter to Executed handlers.
    /// </summary>
    public class DelegateCommandExecutedEventArgs : EventArgs
    {
        /// <summary>
        /// get and set the DelegateCommand.
        /// <seealso cref="Reason.ViewModel.Command.DelegateCommand"/>
        /// </summary>
        public DelegateCommand Command { get; set; }

        /// <summary>
        /// get and set the parameter name.
        /// </summary>
        public object Parameter { get; set; }

        /// <summary>
        /// DelegateCommandExecutedEventArgs constructor.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameter"></param>
        public DelegateCommandExecutedEventArgs(DelegateCommand command, object parameter)
        {
            this.Command = command;
            this.Parameter = parameter;
        }
    }
}
