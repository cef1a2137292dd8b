using System;
using System.Windows.Input;

namespace VHelper
{
    /// <summary>
    /// Command that hands its parameter to an action.
    /// </summary>
    public class AnotherCommandImplementation : ICommand
    {
        private readonly Action<object> execute;

        public AnotherCommandImplementation(Action<object> execute)
        {
            this.execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }

        /// <summary>
        /// CanExecute always returns true, so this event is never raised and handlers are dropped.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }
    }
}
