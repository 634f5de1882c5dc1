// Stand-in for Syncfusion.UI.Xaml.Utility.BaseCommand: a command that runs an action with the command
// parameter, optionally guarded by a can-execute predicate; WPF re-queries the guard through the
// CommandManager.
using System;
using System.Windows.Input;

namespace Syncfusion.UI.Xaml.Utility
{
    public class BaseCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public BaseCommand(Action<object> execute) : this(execute, null)
        {
        }

        public BaseCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
