/*
 * Puts an object behind the others by giving it a ZIndex one below the lowest ZIndex of a
 * comparison set. When that value would be 0 or less, the object gets 0 and the objects at the
 * bottom of the stack are moved up to make room.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces;
using VelnoNia.PresInterfaces;
using System.Linq;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class SendToBackCommand : ADesignerModeCommand
    {
        private readonly DashboardDesignerSelectionManager _selectionManager;
        private readonly ISelectableObjectsProvider _pageObjectViewModelsProvider;

        public SendToBackCommand(IStarSettings starSettings, DashboardDesignerSelectionManager selectionManager, ISelectableObjectsProvider pageObjectViewModelsProvider) : base(starSettings)
        {
            _selectionManager = selectionManager;

            _pageObjectViewModelsProvider = pageObjectViewModelsProvider;
        }

        #region Overrides of ASelectedObjectCommand
        public override void Execute(object parameter, object parameter2)
        {
        }

        public override void Execute(object parameter)
        {
            StarObjectViewModelWrapper objectToSendToBack = parameter as StarObjectViewModelWrapper;
            if (objectToSendToBack is not null)
            {
                // With no selection, or with only this object selected, all selectable objects are
                // compared; otherwise only the selection is.
                var useObject = _selectionManager.SelectedCount == 0 || _selectionManager.SelectedCount == 1 && _selectionManager.SelectedItems.Contains(objectToSendToBack)
                    ? _pageObjectViewModelsProvider.SelectableObjects
                    : _selectionManager.SelectedItems;

                // With fewer than two objects in the set there is nothing to move behind.
                if (useObject.Count() <= 1)
                {
                    return;
                }
                // If the lowest other ZIndex is 3, the object gets 2.
                int newZIndex = useObject.Where(x => x != objectToSendToBack).Min(x => x.ZIndex) - 1;
                if (newZIndex <= 0)
                {
                    newZIndex = 0;
                    int? previousZIndex = null;
                    // Walks objects by ascending ZIndex and raises each by one while it is at most
                    // one above the previous, stopping at the first bigger gap: ZIndex 0, 1, 2, 5
                    // become 1, 2, 3, 5.
                    foreach (StarObjectViewModelWrapper item in _pageObjectViewModelsProvider.SelectableObjects.OrderBy(x => x.ZIndex))
                    {
                        if (previousZIndex.HasValue)
                        {
                            if (item.ZIndex - previousZIndex <= 1)
                            {
                                previousZIndex = item.ZIndex;
                                item.ZIndex++;
                                continue;
                            }
                            break;
                        }
                        previousZIndex = item.ZIndex;
                        item.ZIndex++;
                    }
                }
                objectToSendToBack.ZIndex = newZIndex;
            }
        }
        #endregion
    }
}
