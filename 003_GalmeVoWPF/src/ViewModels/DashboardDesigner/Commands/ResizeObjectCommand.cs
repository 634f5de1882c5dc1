/*
 * Opens a resize dialog for the selected dashboard objects and applies its result to the active
 * page. On a page that uses grid info, a grid dialog edits row and column definitions. On OK a
 * history entry is recorded, the page's grid definitions and the pages tab's row and column lists
 * are rebuilt, grid lines are redrawn, and the dialog writes back into the selected objects before
 * the selection is cleared. On other pages a plain resize dialog is shown, and its data is written
 * back only on OK when it reports a change.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Project;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands;

public class ResizeObjectCommand : ADesignerModeCommand
{
    #region Private fields
    private readonly IDialogService _dialogService;
    private readonly IDispatcherHelper _dispatcher;
    private readonly IStarMainPage _starMainPage;
    private readonly DashboardDesignerSelectionManager _selectionManager;
    private readonly DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;
    private readonly DashboardPagesTabViewModel _dashboardPagesTabViewModel;
    #endregion

    #region Constructors
    public ResizeObjectCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, IStarMainPage starMainPage, DashboardPagesTabViewModel pagesTabViewModel, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel) : base(starSettings)
    {
        _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
        _dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
        _starMainPage = starMainPage;
        _selectionManager = selectionManager;
        _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
        _dashboardPagesTabViewModel = pagesTabViewModel;

        // Re-evaluates availability on each selection change.
        designerEvents.SelectionChanged += _designerEvents_SelectionChanged;
    }
    #endregion

    #region Events
    private void _designerEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> e)
    {
        InvokeCanExecuteChanged(null, null);
    }
    #endregion

    #region Overrides of ADesignerModeCommand
    public override bool CanExecute(object parameter)
    {
        // Either at least two selected objects with the base check passing, or any selection on a
        // grid page: one selected object is enough on a grid page but not on a plain page.
        return (base.CanExecute(parameter) && _selectionManager.SelectedCount > 1) || (_starMainPage.ActPage.PresPage.UseGridInfo && _selectionManager.SelectedCount > 0);
    }
    #endregion

    #region Overrides of ASelectedObjectCommand
    public override void Execute(object parameter, object parameter2)
    {
    }
    public override void Execute(object parameter)
    {
        // Snapshot of the selected objects handed to the dialog's Init.
        List<StarObj> selectedObjects = _selectionManager.SelectedItems.Select(x => x.StarObject).ToList();
        if (_starMainPage.ActPage.PresPage.UseGridInfo)
        {
            ResizeDialog4Grid resizeDialog = new ResizeDialog4Grid(_starMainPage as StarMainPage);
            resizeDialog.Init(selectedObjects);
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = resizeDialog,
                DialogType = DialogType.OkCancel,
                CanDownSize = false,
                CanMaximize = false,
                Width = 1050,
                Height = 710,
            }).ConfigureAwait(true);
            // Blocks until the grid dialog closes; any other result leaves the page untouched.
            if (result.GetAwaiter().GetResult() == DialogResult.OK)
            {
                // History is recorded before the grid definitions are replaced.
                _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ChangeGridDefinition, _selectionManager.SelectedItems);

                _dashboardPagesTabViewModel.ListOfRows.Clear();
                // Rows are named Row1, Row2 and so on in dialog order; the same definition objects
                // go into both the tab list and the page's GridRowDefinitions.
                int lineNumber = 1;
                _starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Clear();
                foreach (GridRowDefinition grid in resizeDialog.viewModel.GridRowDefinitions)
                {
                    _dashboardPagesTabViewModel.ListOfRows.Add(new DashboardPagesTabViewModel.SimpleValue
                    {
                        Name = $"Row{lineNumber++}",
                        Object = grid
                    });
                    _starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Add(grid);
                }

                _dashboardPagesTabViewModel.ListOfCols.Clear();
                // Numbering restarts, so the first column is Col1.
                lineNumber = 1;
                _starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Clear();
                foreach (GridColDefinition grid in resizeDialog.viewModel.GridColDefinitions)
                {
                    _dashboardPagesTabViewModel.ListOfCols.Add(new DashboardPagesTabViewModel.SimpleValue
                    {
                        Name = $"Col{lineNumber++}",
                        Object = grid
                    });
                    _starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Add(grid);
                }
                // Grid lines are drawn only after both row and column lists are rebuilt.
                DashboardDesignerHelper.DrawGridLines(_starMainPage as StarMainPage, _dashboardPagesTabViewModel.ListOfRows, _dashboardPagesTabViewModel.ListOfCols);
                // GetData reads SelectedItems, so it must run before the selection is cleared.
                resizeDialog.GetData(_selectionManager.SelectedItems);
                _selectionManager.ClearSelection();
                _dashboardPagesTabViewModel.RefreshObjectWrapper();
            }
        }
        else
        {
            ResizeDialog resizeDialog = new ResizeDialog(_starMainPage as StarMainPage, _starSettings);
            resizeDialog.Init(selectedObjects);
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = resizeDialog,
                DialogType = DialogType.OkCancel,
                CanResize = false,
                CanMaximize = false,
                Width = 960,
                Height = 540,
            }).ConfigureAwait(true);
            // Both OK and a reported change are needed; an unchanged dialog adds no history entry
            // and writes nothing back.
            if (result.GetAwaiter().GetResult() == DialogResult.OK && resizeDialog.IsModified())
            {
                _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ChangeObject, _selectionManager.SelectedItems);

                resizeDialog.GetData(_selectionManager.SelectedItems);
            }
        }
    }
    #endregion
}
