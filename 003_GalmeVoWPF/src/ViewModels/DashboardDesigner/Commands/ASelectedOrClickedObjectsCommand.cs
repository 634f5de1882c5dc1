/*
 * Lets a command act on the clicked object when fewer than two items are selected, and on the
 * whole selection otherwise; subclasses implement only the typed Execute.
 */
using System.Collections.Generic;
using System.Linq;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Commands;
using GalmeVo.WPF.Helpers;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public abstract class ASelectedOrClickedObjectsCommand : ASelectedObjectsCommand
    {
        public ASelectedOrClickedObjectsCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager) : base(starSettings, designerEvents, selectionManager)
        {
        }

        public override void Execute(object parameter)
        {
            var actionObjects = _selectionManager.SelectedItems;
            var clickedObject = parameter as StarObjectViewModelWrapper;
            // Example: with A selected and B clicked, the command acts on B; with A and C
            // selected, it acts on both.
            if (actionObjects.Count() < 2 && clickedObject != null)
            {
                actionObjects = new[] { clickedObject };
            }
            // Binds to the protected IEnumerable overload because of the argument's static type.
            Execute(actionObjects);
        }

        protected abstract void Execute(IEnumerable<StarObjectViewModelWrapper> actionObjects);
    }
}
