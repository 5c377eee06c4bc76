using System;
using System.Windows.Input;

namespace Reason.ViewModel.Command
{
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// The command has no execute logic of its own; handlers of Executed do the work, and
        /// CanExecuteCore alone decides whether it can run.
        /// </summary>
        private Boolean _canExecuteCore;
        /// <summary>
        /// Indicates whether a command can be executed.
        /// </summary>
        public Boolean CanExecuteCore
        {
            get { return _canExecuteCore; }
            set
            {
                this._canExecuteCore = value;
                // Raised on every assignment, even when the value does not change, so bound
                // controls query CanExecute again.
                this.OnCanExecuteChanged();
            }
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raises the CanExecuteChanged event handler.
        /// </summary>
        protected void OnCanExecuteChanged()
        {
            // Copies the handler to a local so it cannot become null between the check and the
            // call.
            EventHandler eventHandler = this.CanExecuteChanged;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the command is invoked.
        /// </summary>
        public event DelegateCommandExecutedEventHandler Executed;

        /// <summary>
        /// Raises the Executed event handler.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameter"></param>
        protected void OnExecuted(DelegateCommand command, object parameter)
        {
            DelegateCommandExecutedEventHandler eventHandler = this.Executed;
            if (eventHandler != null)
            {
                eventHandler(this, new DelegateCommandExecutedEventArgs(command, parameter));
            }
        }   

        /// <summary>
        /// DelegateCommand empty-parameter constructor.
        /// </summary>
        public DelegateCommand()
        {
            // A new command can execute until CanExecuteCore is set to false.
            this.CanExecuteCore = true;
        }

        /// <summary>
        /// Executes when <see cref="Reason.ViewModel.Command.DelegateCommand"/> is executed.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public Boolean CanExecute(Object parameter)
        {
            return this.CanExecuteCore;
        }

        /// <summary>
        /// calls OnExecuted method.
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(Object parameter)
        {
            // Raises Executed without checking CanExecute; callers that bypass the binding must
            // check it themselves.
            this.OnExecuted(this, parameter);
        }
    }
}
