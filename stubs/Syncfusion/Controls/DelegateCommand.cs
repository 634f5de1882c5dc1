// Stand-in for Syncfusion.Windows.Shared.DelegateCommand: the same command as the BaseCommand stand-in (an action
// run with the command parameter, optionally guarded by a can-execute predicate).
using System;
using Syncfusion.UI.Xaml.Utility;

namespace Syncfusion.Windows.Shared
{
    public class DelegateCommand : BaseCommand
    {
        public DelegateCommand(Action<object> execute, Predicate<object> canExecute) : base(execute, canExecute)
        {
        }
    }
}
