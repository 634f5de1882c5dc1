/*
 * Edit command that first makes the object passed as parameter the only selection, then runs the
 * inherited edit logic on it.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class SelectAndEditObjectCommand : EditObjectCommand
    {
        public SelectAndEditObjectCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, StarMainPage starMainPage, TabSelectionViewModel tabSelectionViewModel, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel) : base(starSettings, designerEvents, selectionManager, starMainPage, tabSelectionViewModel, dashboardDesignerMenuViewModel)
        {
        }

        #region Overrides of ADesignerModeCommand
        public override bool CanExecute(object parameter)
        {
            // Needs exactly one selected object and the designer in edit mode.
            return _selectionManager.SelectedCount == 1 && _starSettings.DesignerMode == EDesignerMode.Edit;
        }

        public override void Execute(object parameter)
        {
            // Any parameter that is not an object wrapper does nothing, and the selection stays as
            // it was.
            if (parameter is StarObjectViewModelWrapper viewModelWrapper)
            {
                _selectionManager.ChangeSelectionTo(new[] { viewModelWrapper });
                base.Execute(parameter);
            }
        }

        #endregion
    }
}
