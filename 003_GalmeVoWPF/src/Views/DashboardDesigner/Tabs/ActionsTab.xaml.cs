/*
 * Handles deleting and editing the server action selected in cmbActionList for the object held by
 * the tab's view model. Both handlers read DashboardActionsTabViewModel from DataContext and use
 * the dialog service resolved in the constructor to confirm or collect input. After an OK they
 * insert an ActionChange history entry before touching PresObj.Actions, match actions by UiD, and
 * set the shared DashboardDesignerHelper.Changed flag. Last, they call DoRefreshCount and
 * InvokeObjectActionChanged on the view model so it can update after the list changed.
 */
using System.Windows.Controls;
using BelveRio.Infrastructure;
using CalvoVia.Server;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.Wiring;
using Unity;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs;

/// <summary>
/// Interaction logic for ActionsTab.xaml
/// </summary>
public partial class ActionsTab : UserControl
{
    // ReSharper disable once InconsistentNaming
    private readonly IDialogService _dialogService;
    private readonly IUnityContainer _container;
    // ReSharper disable once InconsistentNaming
    private DashboardActionsTabViewModel dashboardActionsTabViewModel;

    public ActionsTab()
    {
        InitializeComponent();
        // The dialog service is resolved once here and reused by both handlers.
        _container = WpfContainerManager.Container;
        // Dependency
        _dialogService = _container.Resolve<IDialogService>();
    }

    /// <summary>
    /// BtnDeleteAction_Click event method <br />
    /// Deletes selected action
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">RoutedEventArgs</param>
    private void BtnDeleteAction_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // The localized text is used as a format string whose placeholder receives the action type
        // name below.
        var delSelDataString = "DeleteAction".GetLocalized();

        dashboardActionsTabViewModel = DataContext as DashboardActionsTabViewModel;

        // If nothing is selected or the item is not a ServerAction, the cast yields null and the
        // handler does nothing.
        var ServerObj = cmbActionList.SelectedItem as ServerAction;

        if (ServerObj != null)
        {
            var question = string.Format(delSelDataString, CalvoVia.Functions.EnumUtils.FirstName(ServerObj.ActionType));
            // GetAwaiter().GetResult() blocks the handler until the Yes/No dialog returns its
            // result.
            var result = _dialogService!.ShowDialogWithResultAsync(new DialogPar
            {
                Content = question,
                DialogType = DialogType.YesNo,
                DialogIcon = DialogIcon.AskMark,
                CanDownSize = false,
                CanMaximize = false,
                Width = 500,
                Height = 200
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            // Only a result equal to DialogResult.OK deletes; any other result leaves the action
            // list untouched.
            if (result == DialogResult.OK)
            {
                // The view model's StarObj owns the PresObj.Actions list that is edited below.
                StarObj? starObject = dashboardActionsTabViewModel.StarObj;


                // The history entry is inserted before the list changes.
                dashboardActionsTabViewModel
                    ._dashboardDesignerMenuViewModel
                    .InsertHistory(DashboardHistoryWork.ActionChange, starObject);

                // The scan runs over the whole list; each action whose UiD equals the selected one
                // is removed and the Changed flag set.
                for (var i = 0; i < starObject.PresObj.Actions.Count; i++)
                {
                    var action = starObject.PresObj.Actions[i];
                    if (ServerObj.UiD == action.UiD)
                    {
                        starObject.PresObj.Actions.RemoveAt(i);
                        DashboardDesignerHelper.Changed = true;
                    }
                }

                // Delete passes null here, while edit passes the updated action.
                dashboardActionsTabViewModel.DoRefreshCount(null);
                dashboardActionsTabViewModel.InvokeObjectActionChanged();
            }
        }
    }


    /// <summary>
    /// BtnEditAction_Click event method <br />
    /// Edit selected action
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">RoutedEventArgs</param>
    private async void BtnEditAction_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        var selectedAction = cmbActionList.SelectedItem as ServerAction;
        if (selectedAction != null)
        {
            dashboardActionsTabViewModel = DataContext as DashboardActionsTabViewModel;
            // The null-forgiving operator assumes DataContext holds a DashboardActionsTabViewModel
            // whenever an action is selected.
            var starObj = dashboardActionsTabViewModel!.StarObj;

            FillAction fillAction = new(_dialogService, true);
            // The dialog must be filled before it is shown; the returned task is awaited here.
            await fillAction.SetDataAsync(starObj, selectedAction, dashboardActionsTabViewModel.StarMainPage).ConfigureAwait(true);

            // The editor's Validate4ok is handed to the dialog as Validate4OK; the call blocks
            // until the OK/Cancel dialog closes.
            var result = _dialogService!.ShowDialogWithResultAsync(new DialogPar
            {
                Content = fillAction,
                DialogType = DialogType.OKCancel,
                CanDownSize = false,
                CanMaximize = false,
                Width = 860,
                Height = 700,
                Validate4OK = fillAction.Validate4ok,
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            if (result == DialogResult.OK)
            {
                dashboardActionsTabViewModel
                    ._dashboardDesignerMenuViewModel
                    .InsertHistory(DashboardHistoryWork.ActionChange, starObj);

                // The action returned by the editor replaces the entry with the same UiD; e.g.
                // with three actions and the match at index 1, index 1 is overwritten and the loop
                // stops, so only the first match is replaced.
                selectedAction = fillAction.GetData();
                for (var i = 0; i < starObj.PresObj.Actions.Count; i++)
                {
                    var action = starObj.PresObj.Actions[i];
                    if (selectedAction.UiD == action.UiD)
                    {

                        starObj.PresObj.Actions[i] = selectedAction;
                        DashboardDesignerHelper.Changed = true;
                        break; //for
                    }
                }

                dashboardActionsTabViewModel.DoRefreshCount(selectedAction);
                dashboardActionsTabViewModel.InvokeObjectActionChanged();
            }
        }
    }
}
