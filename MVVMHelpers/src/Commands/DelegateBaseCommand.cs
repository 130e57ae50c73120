/*
 * Commands whose Execute and CanExecute forward the binding's parameter unchanged to the two
 * delegates given at construction.
 */
using System;
using System.Windows.Input;

namespace MVVMHelpers.Commands
{
    public abstract class DelegateBaseCommand : ICommand
    {
        private readonly Action<object> _executeMethod;
        private readonly Func<object, bool> _canExecuteMethod;

        protected DelegateBaseCommand(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public void Execute(object parameter)
        {
            _executeMethod(parameter);
        }

        public bool CanExecute(object parameter)
        {
            return _canExecuteMethod(parameter);
        }

        /// <summary>
        /// Handlers passed to add or remove are not stored, so no handler attached here is ever
        /// called.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }
    }
}
