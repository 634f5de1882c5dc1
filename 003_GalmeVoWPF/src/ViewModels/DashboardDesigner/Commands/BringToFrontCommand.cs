/*
 * Raises a clicked object's z index above that of the objects it is compared with. Enablement
 * comes from the designer mode alone, so no selection is needed. The comparison set is every
 * selectable object on the page when nothing is selected or the clicked object is the only
 * selected one; otherwise it is the selection. The new value goes through the wrapper's ZIndex
 * setter, which also reorders the element on screen and marks the change.
 */
using GalmeVo.WPF.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Commands;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces;
using System.Linq;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class BringToFrontCommand : ADesignerModeCommand
    {
        private readonly DashboardDesignerSelectionManager _selectionManager;
        private readonly ISelectableObjectsProvider _pageObjectViewModelsProvider;

        public BringToFrontCommand(IStarSettings starSettings, DashboardDesignerSelectionManager selectionManager, ISelectableObjectsProvider pageObjectViewModelsProvider) : base(starSettings)
        {
            _selectionManager = selectionManager;
            _pageObjectViewModelsProvider = pageObjectViewModelsProvider;
        }

        public override void Execute(object parameter, object parameter2)
        {
            //not used
        }

        public override void Execute(object parameter)
        {
            // Anything other than a wrapper, including null, makes the command do nothing.
            var objectToBringToFront = parameter as StarObjectViewModelWrapper;
            if (objectToBringToFront != null)
            {
                IEnumerable<StarObjectViewModelWrapper> objects;
                if (_selectionManager.SelectedCount == 0 ||
                    (_selectionManager.SelectedCount == 1 && _selectionManager.SelectedItems.Contains(objectToBringToFront)))
                    objects = _pageObjectViewModelsProvider.SelectableObjects;
                else
                    objects = _selectionManager.SelectedItems;

                // Example: other objects at 3 and 7 with the clicked one at 5 give 8; a clicked
                // object at 9 keeps its index. A comparison set of one item changes nothing.
                if (objects.Count() > 1)
                {
                    var actualMaxZIndex = objects.Where(x => x != objectToBringToFront).Max(x => x.ZIndex);
                    if (objectToBringToFront.ZIndex <= actualMaxZIndex)
                        objectToBringToFront.ZIndex = actualMaxZIndex + 1;
                }
            }
        }
    }
}
