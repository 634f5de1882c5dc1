/*
 * Applies a delegate supplied by the caller to each designer object that is currently selected.
 * The base class provides the selection manager and the CanExecute rule, and this class adds only
 * the per-object step.
 */
using GalmeVo.WPF.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Functions;
using System;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class MoveSelectedObjectCommand : ASelectedObjectsCommand
    {
        /// <summary>
        /// Runs once for each selected wrapper. The command holds no position logic itself, so what
        /// the move does comes entirely from the code that constructs it.
        /// </summary>
        private Action<StarObjectViewModelWrapper> _moveAction;

        public MoveSelectedObjectCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, Action<StarObjectViewModelWrapper> moveAction)
            : base(starSettings, designerEvents, selectionManager)
        {
            _moveAction = moveAction;
        }

        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter);
        }

        public override void Execute(object parameter, object parameter2)
        {

        }

        public override void Execute(object parameter)
        {
            // Visits the selection in the order the selection manager yields it. An empty
            // selection runs no action.
            foreach (StarObjectViewModelWrapper wrapper in _selectionManager.SelectedItems)
            {
                _moveAction(wrapper);
            }
        }
    }
}
