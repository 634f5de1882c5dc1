/*
 * Command that closes the Popup passed as its parameter. The one shared Instance can serve every
 * binding. Any other parameter makes CanExecute false and Execute do nothing.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GalmeVo.WPF.Behaviors
{
    public class ClosePopupCommand : ICommand
    {
        public static readonly ICommand Instance = new ClosePopupCommand();

        public bool CanExecute(object parameter)
        {
            return parameter is Popup;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                ((Popup)parameter).IsOpen = false;
        }
    }
}
