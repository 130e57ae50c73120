/*
 * Adapts typed or parameterless actions to DelegateBaseCommand's object-based delegates; when
 * canExecute is omitted, it always returns true.
 */
using System;

namespace MVVMHelpers.Commands
{
    public class DelegateCommand<T> : DelegateBaseCommand
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, x => true)
        {
        }

        /// <summary>
        /// Each call casts the object parameter to T. An argument of another type throws
        /// InvalidCastException, and null throws when T is a value type.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecute)
            : base(param => executeMethod((T)param), param => canExecute((T)param))
        {
        }

        public void Execute(T parameter)
        {
            Execute((object)parameter);
        }

        public bool CanExecute(T parameter)
        {
            return CanExecute((object)parameter);
        }
    }

    public class DelegateCommand : DelegateBaseCommand
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        /// <summary>
        /// The parameter is discarded, so any argument behaves like the null passed by Execute().
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecute)
            : base(_ => executeMethod(), _ => canExecute())
        {
        }

        public void Execute()
        {
            Execute(null);
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }
    }
}
