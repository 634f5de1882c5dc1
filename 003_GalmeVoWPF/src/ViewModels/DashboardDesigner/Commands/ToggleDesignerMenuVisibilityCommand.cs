using VelnoNia;
using VelnoNia.PresInterfaces;
using System;
using System.Windows.Input;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    /// <summary>
    /// A command that shows or hides the designer menu.
    /// </summary>
    public class ToggleDesignerMenuVisibilityCommand : ICommand
    {
        /// <summary>
        /// Fixed at construction; CanExecuteChanged is never raised here, so the enabled state
        /// never changes afterwards.
        /// </summary>
        private bool _canExecute;
        private readonly IDashboardDesignerViewControl _dashboardDesignerViewControl;

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public ToggleDesignerMenuVisibilityCommand(IDashboardDesignerViewControl dashboardDesignerViewControl, bool canExecute)
        {
            if (dashboardDesignerViewControl == null)
            {
                throw new ArgumentNullException("dashboardDesignerViewControl");
            }
            _dashboardDesignerViewControl = dashboardDesignerViewControl;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.
        ///                 </param>
        public bool CanExecute(object parameter)
        {
            return _canExecute;
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.
        ///                 </param>
        public void Execute(object parameter)
        {
            // Toggles rather than sets, so two executions restore the original visibility.
            _dashboardDesignerViewControl.IsDashboardDesignerMenuVisible = !_dashboardDesignerViewControl.IsDashboardDesignerMenuVisible;
        }
    }
}
