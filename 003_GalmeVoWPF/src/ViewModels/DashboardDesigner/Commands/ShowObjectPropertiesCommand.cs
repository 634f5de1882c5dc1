/*
 * Keeps the properties tab tied to a single selected designer item. Each SelectionChanged notice
 * records whether exactly one item is selected and, if so, which one. It then raises
 * CanExecuteChanged so bound controls query CanExecute again. Execute narrows the selection to
 * that stored item and switches to the properties tab.
 */
using GalmeVo.WPF.Helpers;
using VelnoNia.PresInterfaces;
using System.Collections.Generic;
using System.Linq;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    /// <summary>
    /// A command that shows the tab to manipulate the designer item
    /// </summary>
    public class ShowObjectPropertiesCommand : ADesignerModeCommand
    {
        private TabSelectionViewModel tabSelectionViewModel;
        private DashboardDesignerSelectionManager selectionManager;
        private StarObjectViewModelWrapper objectViewModelWrapper;
        private bool isOneSelected;

        public ShowObjectPropertiesCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager _selectionManager, TabSelectionViewModel _tabSelectionViewModel) : base(starSettings)
        {
            tabSelectionViewModel = _tabSelectionViewModel;
            selectionManager = _selectionManager;
            designerEvents.SelectionChanged += DesignerEvents_SelectionChanged;
        }

        private void DesignerEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> e)
        {
            // Count() walks the whole sequence, so a selection of two items yields false and
            // CanExecute stays false until a selection of exactly one arrives.
            isOneSelected = e.Count() == 1;

            if (isOneSelected)
            {
                objectViewModelWrapper = e.First();
            }

            InvokeCanExecuteChanged(null, null);
        }

        public override bool CanExecute(object parameter)
        {
            return isOneSelected;
        }

        public override void Execute(object parameter, object parameter2)
        {
        }

        public override void Execute(object parameter)
        {
            if (objectViewModelWrapper != null)
            {
                // Making the stored item the only selection before the tab is selected means the
                // tab opens on that item.
                selectionManager.ChangeSelectionTo(new[] { objectViewModelWrapper });
                tabSelectionViewModel.IsObjectPropertiesTabSelected = true;
            }
        }
    }
}
