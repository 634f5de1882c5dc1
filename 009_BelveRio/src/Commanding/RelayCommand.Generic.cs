/*
 * Wraps a typed execute action and an optional typed predicate as an ICommand. The explicit
 * ICommand members cast the untyped parameter to T and forward to the public typed CanExecute and
 * Execute. CanExecuteChanged is raised only through RaiseCanExecuteChanged, so callers must call
 * it whenever the predicate's inputs change.
 */
using System;
using System.Windows.Input;

namespace BelveRio.Commanding
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Func<T, bool> _canExecuteMethod;

        private readonly Action<T> _executeMethod;

        public RelayCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public RelayCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        bool ICommand.CanExecute(object parameter)
        {
            // A failed cast or an exception thrown by the predicate is reported as not executable;
            // for example, a string parameter on a RelayCommand<int> returns false.
            try
            {
                return CanExecute((T)parameter);
            }
            catch
            {
                return false;
            }
        }

        void ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }

        public bool CanExecute(T parameter)
        {
            // With no predicate the command is always executable.
            return (_canExecuteMethod == null) || _canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            if (_executeMethod != null)
            {
                _executeMethod(parameter);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged(EventArgs.Empty);
        }

        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from leaving it null
            // between the check and the call.
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
