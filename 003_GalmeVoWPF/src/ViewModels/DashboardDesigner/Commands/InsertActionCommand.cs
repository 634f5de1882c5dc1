/*
 * Adds, edits and reorders the actions of the single object selected in the dashboard designer,
 * choosing the work from a string command parameter. Each path takes the selection from
 * _selectionManager, shows a dialog through the IDialogService resolved from the Unity container,
 * and waits for its result. After a confirmed change, the path records a history entry on the menu
 * view model and changes the object's PresObj.Actions list. It passes the new or edited action, or
 * null after a reorder, to the _action callback. It then raises ActionChanged on the designer
 * events and sets change flags on the main page, DashboardDesignerHelper and the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using CalvoVia.Server;
using Unity;
using WpfContainerManager = GalmeVo.WPF.Wiring.WpfContainerManager;
using VelnoNia.PresInterfaces;
using GalmeVo.WPF.ViewModels;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia;
using Microsoft.Win32;
using BelveRio;
using CalvoVia;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using static CalvoVia.Controls.PresBaseObj;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    /// <summary>
    /// Insert action command, create new action
    /// </summary>
    public class InsertActionCommand : ASelectedObjectsCommand
    {
        #region Properties
        /// <summary>
        /// Receives a history entry before each action change. The default and reorder paths
        /// tolerate null here, but EditFirstAction, SimpleAction and EditVBAction call it directly,
        /// so it must be set for them.
        /// </summary>
        private readonly DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;
        /// <summary>
        /// True when exactly one object is selected
        /// </summary>
        public bool IsOneObjectSelected => _selectionManager.SelectedItems.Count() == 1;

        /// <summary>
        /// star main page
        /// </summary>
        private readonly IStarMainPage _starMainPage;

        /// <summary>
        /// Shows every confirmation, error and edit dialog used by this command.
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Action helper for manipulate application user interface.
        /// </summary>
        Action<ServerAction> _action;

        #endregion

        #region Constructor
        /// <summary>
        /// New insert action command
        /// </summary>   
        public InsertActionCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents,
            DashboardDesignerSelectionManager selectionManager, IStarMainPage starMainPage, Action<ServerAction> action,
            DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel)
            : base(starSettings, designerEvents, selectionManager)
        {
            _starMainPage = starMainPage;
            // Resolved once at construction, so IDialogService must already be registered in the
            // container when this command is created.
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            _action = action;
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
        } 
        #endregion

        #region Commands

        /// <inheritdoc />
        public override bool CanExecute(object parameter)
        {
            //This command can be execute only in dashboard designer mode and only when one object is selected.
            if (_starSettings.DesignerMode != EDesignerMode.Design || _selectionManager.SelectedItems.Count() != 1)
            {
                // The Execute paths dereference the first selected item without a null check, so
                // they rely on this test having passed.
                return false;
            }

            // Once the mode and single-selection checks pass, every parameter, EditVBAction
            // included, ends in true.
            switch (parameter as string)
            {
                case "EditVBAction":
                    if (_selectionManager.SelectedItems.Count() == 1)
                    {
                        var starObjectViewModelWrapper = _selectionManager.SelectedItems.FirstOrDefault();
                        if (starObjectViewModelWrapper.StarObject.PresObj.Actions.Count > 0)
                        {
                            foreach (var action in starObjectViewModelWrapper.StarObject.PresObj.Actions)
                            {
                                if (action.ActionType == EActionType.Script)
                                {
                                    return true;
                                }
                            }

                        }                        
                    }
                    return true;
            }
            
            return true;
        }

        /// <summary>
        /// The parameter picks the work on the selected object: "EditVBAction" opens its script
        /// actions, "EditFirstAction" edits its first action, "SimpleAction" adds an action the
        /// simple way, "ActionsOrder" reorders its actions; anything else creates a new action with
        /// the fill action dialog.
        /// </summary>
        public override void Execute(object parameter)
        {
            switch (parameter as string)
            {
                case "EditVBAction":
                    MiAddExecuteAction();
                    break;
                case "EditFirstAction":
                    MiEditFirstAction(true);
                    break;
                case "SimpleAction":
                    MiEditFirstAction(false);
                    break;
                case "ActionsOrder":
                    CallActionsOrderDialog();
                    break;
                default:
                    // Null means the dialog was cancelled or a duplicate OnVBACode action was
                    // refused, and then nothing is changed or flagged.
                    var serverAction = CallFillAction();
                    if (serverAction == null)
                    {
                        return;
                    }

                    var starObjectViewModelWrapper = _selectionManager.SelectedItems.FirstOrDefault();
                    // The history entry is taken before the add, so it holds the object as it was
                    // before the new action.
                    _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ActionChange, starObjectViewModelWrapper.StarObject);
                    starObjectViewModelWrapper.StarObject.PresObj.Actions.Add(serverAction);
                    // The callback runs only after the action is in the list, so it sees the
                    // object with the action already attached.
                    _action.Invoke(serverAction);

                    // Notifies the designer first, then marks the page, the collaboration state,
                    // the helper and the project as changed so that the edit is saved and shared.
                    _designerEvents.InvokeActionChanged();
                    _starMainPage.ActPageContentChanged = true;
                    _starMainPage.ActPageContentForCollaborationChanged = true;

                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                    _starMainPage.PresProject.Changed = true;
                    break;
            }
        }

        /// <summary>
        /// The two-parameter overload does nothing for this command.
        /// </summary>
        public override void Execute(object parameter, object parameter2)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ask for page
        /// </summary>
        /// <param name="eActionType"></param>
        /// <returns></returns>
        private (string PageName, string PageUid) Ask4Page(EActionType eActionType)
        {
            // The dialog lists pages for the given action type and is filled from the main page
            // before it is shown.
            var dialogContent = new SelectDialog4Pages(eActionType);
            // SetData returning false means no page can be offered, so an error is shown instead
            // of the picker.
            if (!dialogContent.SetData(_starMainPage as StarMainPage))
            {
                // The error dialog is started without waiting for its result, and the method
                // returns at once.
                var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = ResourceExtensions.GetLocalized("NonPageForSetPageExists"),
                    IsLocalized = false,
                    DialogType = DialogType.Error,
                    DialogIcon = DialogIcon.Error,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 450

                }).ConfigureAwait(true);

                // Callers can tell the cases apart: (null, null) means no page was available,
                // while (empty, empty) below means the user cancelled.
                return (null, null);
            }

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = dialogContent,
                DialogType = DialogType.Ok_Cancel,
                IsOkButtonDefault = true,

                CanDownSize = false,
                CanMaximize = false,
                Width = 450,
                Height = 450

            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                // On OK, the pair comes from the user's choice in the dialog.
                return dialogContent.GetData();
            }

            return (string.Empty, string.Empty);
        }

        private bool Check4UniqueAction(StarObj starObj, EActionType actionType)
        {
            // Only enabled actions of the same type count, so a disabled OnVBACode action does not
            // block adding a new one.
            foreach (var action in starObj.PresObj.Actions)
            {
                if (action.ActionType == actionType && !action.DisableAction)
                {
                    // The localized text is a format string that gets the first name of the action
                    // type as its argument.
                    string strTemp = ResourceExtensions.GetLocalized("ActionAlreadyPresent");
                    var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = string.Format(strTemp, CalvoVia.Functions.EnumUtils.FirstName(actionType)),
                        DialogType = DialogType.Error,
                        DialogIcon = DialogIcon.Error,
                        CanResize = false,
                        CanMaximize = false

                    }).ConfigureAwait(true);
                    // Stops at the first match after showing the error, so at most one message
                    // appears.
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Create new action with the fill action dialog
        /// </summary>
        /// <returns></returns>
        private ServerAction CallFillAction()
        {
            // The second argument is false on this path; MiEditFirstAction passes true when it
            // edits an existing action.
            var fillActionForm = new FillAction(_dialogService, false);

            var serveraction = new ServerAction();
            var starObjectViewModelWrapper = _selectionManager.SelectedItems.FirstOrDefault();
            // The starting trigger depends on the object: buttons get OnMouseClick, infrared
            // receivers get OnIRReceived, and anything else gets OnChanged.
            if (starObjectViewModelWrapper.StarObject.PresObj.ObjectType.IsAnyOf(EObjectType.Button, EObjectType.Buttons))
            {
                serveraction.ActionType = EActionType.OnMouseClick;
            }
            else if (starObjectViewModelWrapper.StarObject.PresObj.ObjectType == EObjectType.InfraredReceiver)
            {
                serveraction.ActionType = EActionType.OnIRReceived;
            }
            else
            {
                serveraction.ActionType = EActionType.OnChanged;
            }
            // Places the new action after the existing ones: an object with 2 actions gives Order
            // 3.
            serveraction.Order = starObjectViewModelWrapper.StarObject.PresObj.Actions.Count + 1;
            fillActionForm.SetDataAsync(starObjectViewModelWrapper.StarObject, serveraction, _starMainPage as StarMainPage
    );

            // Validate4OK lets the form check its input before the dialog accepts OK.
            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = fillActionForm,
                DialogType = DialogType.Ok_Cancel,
                CanDownSize = false,
                CanMaximize = false,
                Width = 810,
                Height = 700,
                Validate4OK = fillActionForm.Validate4ok,

            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                // The form returns the action as the user edited it, which may differ from the
                // serveraction object passed in.
                var serverAction = fillActionForm.GetData();
                // Only a new OnVBACode action must be unique on the object; actions of other
                // types may repeat (FillAction itself reports a second SetPage).
                if (serverAction.ActionType != EActionType.OnVBACode || Check4UniqueAction(starObjectViewModelWrapper.StarObject, EActionType.OnVBACode))
                {
                    return serverAction;
                }

            }

            // Reached both when the dialog is cancelled and when the uniqueness check fails.
            return null;

        }

        /// <summary>
        /// Modify actions order
        /// </summary>
        private void CallActionsOrderDialog()
        {
            // Takes the first selected item, which CanExecute guarantees is the only one.
            var starObjectViewModelWrapper = _selectionManager.SelectedItems.FirstOrDefault();
            var actionOrderForm = new ActionsOrderDialog(starObjectViewModelWrapper.StarObject, _starMainPage);
            actionOrderForm.SetData(starObjectViewModelWrapper.StarObject.PresObj.Actions, starObjectViewModelWrapper.StarObject.PresObj.Name);

            // The height grows with the action count only between 6 and 19 actions: 10 actions
            // give 300 + 28 × 5 = 440. 6 actions give 328, below the 400 default, and 20 or more
            // stay at 400.
            int nHeight = 400;
            var cntActNumber = starObjectViewModelWrapper.StarObject.PresObj.Actions.Count;
            if (cntActNumber > 5 && cntActNumber < 20)
            {
                nHeight = 300 + (28 * (starObjectViewModelWrapper.StarObject.PresObj.Actions.Count - 5));
            }

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = actionOrderForm,
                DialogType = DialogType.Ok_Cancel,
                CanDownSize = false,
                CanMaximize = false,
                Width = 700,
                Height = nHeight,
                CanExecuteOkFunc = actionOrderForm.CanExecute

            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                // On this path the history entry receives the wrapper itself, while the other
                // paths pass its StarObject.
                _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ActionChange, starObjectViewModelWrapper);
                var serveraction = actionOrderForm.GetData();
                // The list is cleared and refilled in the order the dialog returns, so the
                // dialog's result is the complete new list.
                starObjectViewModelWrapper.StarObject.PresObj.Actions.Clear();
                starObjectViewModelWrapper.StarObject.PresObj.Actions.AddRange(serveraction);

                // Null tells the callback that the whole list changed rather than a single action.
                _action.Invoke(null);

                _designerEvents.InvokeActionChanged();
                DashboardDesignerHelper.Changed = true;
                _starMainPage.PresProject.Changed = true;
            }

            // Disposed whether the dialog ended with OK or Cancel.
            actionOrderForm.Dispose();
        }

        /// <summary>
        /// Create list all objects in page
        /// </summary>
        /// <returns></returns>
        private List<string> CountLanravanObject()
        {
            // Returns the names of the active page's objects in page order, with duplicates kept.
            List<string> listObj = new List<string>();
            foreach (var myItemObj in _starMainPage.ActPage.PresPage.PageObjects)
            {
                // Objects of any of the listed types are left out of the result.
                if (myItemObj.ObjectType != EObjectType.Area &&
                    myItemObj.ObjectType != EObjectType.MagicWidgetArea &&
                    myItemObj.ObjectType != EObjectType.FormArea &&
                    myItemObj.ObjectType != EObjectType.Title &&
                    myItemObj.ObjectType != EObjectType.NavigationLabel &&
                    myItemObj.ObjectType != EObjectType.Image &&
                    myItemObj.ObjectType != EObjectType.Timer &&
                    myItemObj.ObjectType != EObjectType.MediaPlayer &&
                    myItemObj.ObjectType != EObjectType.SyncFusionSample &&
                    myItemObj.ObjectType != EObjectType.Gradient &&
                    myItemObj.ObjectType != EObjectType.ListBox &&
                    myItemObj.ObjectType != EObjectType.ToggleButton &&
                    myItemObj.ObjectType != EObjectType.Clock &&
                    myItemObj.ObjectType != EObjectType.Connector &&
                    myItemObj.ObjectType != EObjectType.Webcam)
                {
                    listObj.Add(myItemObj.Name);
                }
            }

            return listObj;
        }

        /// <summary>
        /// Method for simple adding action from context menu, or from designer menu
        /// </summary>
        /// <param name="isFirstAction"></param>
        private async void MiEditFirstAction(bool isFirstAction)
        {
            // The two flags choose the path. bCreateRegIshAction means a new action is appended,
            // and bCreateSimpleActions means the object's first action is used or a first one is
            // created.
            var serverAction = (ServerAction)null;
            bool bCreateRegIshAction = false;
            bool bCreateSimpleActions = true;

            var starObjectViewModelWrapper = _selectionManager.SelectedItems.FirstOrDefault();

            // For SyncFusionSample with SimpleAction, a new OnChanged action is prepared directly,
            // without the confirmation asked below.
            if (starObjectViewModelWrapper.StarObject.PresObj.ObjectType == EObjectType.SyncFusionSample && !isFirstAction)
            {
                bCreateRegIshAction = true;
                bCreateSimpleActions = false;
                serverAction = new ServerAction
                {
                    ActionType = EActionType.OnChanged,
                    Order = starObjectViewModelWrapper.StarObject.PresObj.Actions.Count + 1
                };
            }

            if (bCreateSimpleActions)
            {
                // An object with no actions gets a prompt to create its first one.
                if (starObjectViewModelWrapper.StarObject.PresObj.Actions.Count == 0)
                {
                    var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = ResourceExtensions.GetLocalized("CreateFirstAction"),
                        DialogType = DialogType.Yes_No,
                        DialogIcon = DialogIcon.Warning,
                        CanResize = false,

                    }).ConfigureAwait(true).GetAwaiter().GetResult();

                    // Unless the dialog reports OK, the method returns without changing anything.
                    if (result != DialogResult.OK)
                        return;

                    // With no actions yet, Count + 1 gives this action Order 1.
                    serverAction = new ServerAction
                    {
                        ActionType = EActionType.OnChanged,
                        Order = starObjectViewModelWrapper.StarObject.PresObj.Actions.Count + 1
                    };

                    bCreateRegIshAction = true;

                }
                else
                {
                    // The first entry in the list is edited, taken by index rather than by its
                    // Order value.
                    serverAction = starObjectViewModelWrapper.StarObject.PresObj.Actions[0];
                }
            }

            // The second argument is true only when an existing action is being edited.
            var fillAction = new FillAction(_dialogService, !bCreateRegIshAction);
            // Because the method is async void, Execute returns to its caller once this await
            // suspends. The rest then runs on the captured UI context, and its exceptions are
            // raised there.
            await fillAction.SetDataAsync(starObjectViewModelWrapper.StarObject, serverAction, _starMainPage as StarMainPage).ConfigureAwait(true);

            var result1 = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = fillAction,
                DialogType = DialogType.Ok_Cancel,
                CanDownSize = false,
                CanMaximize = false,
                Width = 860,
                Height = 700,
                Validate4OK = fillAction.Validate4ok,

            }).ConfigureAwait(true);

            // Cancelling the edit dialog leaves the object and the history untouched.
            if (result1.GetAwaiter().GetResult() != DialogResult.OK)
                return;

            // Recorded before the list changes, so the entry holds the state before the edit.
            _dashboardDesignerMenuViewModel.InsertHistory(DashboardHistoryWork.ActionChange, starObjectViewModelWrapper.StarObject);

            serverAction = fillAction.GetData();
            // New actions are appended and passed to the callback.
            if (bCreateRegIshAction)
            {
                starObjectViewModelWrapper.StarObject.PresObj.Actions.Add(serverAction);
                _action.Invoke(serverAction);
            }
            else
            {
                // The edited action is matched by UiD and replaced in place. _action is invoked
                // for the replaced action only.
                for (int i = 0; i < starObjectViewModelWrapper.StarObject.PresObj.Actions.Count; i++)
                {
                    var myItem = starObjectViewModelWrapper.StarObject.PresObj.Actions[i];
                    if (myItem.UiD == serverAction.UiD)
                    {
                        // If no action has the same UiD, the list stays as it is, but the change
                        // notifications below still run.
                        starObjectViewModelWrapper.StarObject.PresObj.Actions[i] = serverAction;
                        _action.Invoke(serverAction);
                        break;
                    }
                }

            }

            _designerEvents.InvokeActionChanged();
            _starMainPage.ActPageContentChanged = true;
            _starMainPage.ActPageContentForCollaborationChanged = true;

            DashboardDesignerHelper.Changed = true;
            DashboardDesignerHelper.ChangedForCollaboration = true;
            _starMainPage.PresProject.Changed = true;
        }

        /// <summary>
        /// Execute vb script
        /// </summary>
        private void MiAddExecuteAction()
        {
            var serverAction = (ServerAction)null;

            var starObjectViewModelWrapper = _selectionManager.SelectedItems.FirstOrDefault();
            bool executeExists = false;
            // Checks whether the object already has at least one Script action.
            foreach (var action in starObjectViewModelWrapper.StarObject.PresObj.Actions)
            {
                if (action.ActionType == EActionType.Script)
                {
                    executeExists = true;
                }
            }
            if (!executeExists)
            {
                // With no Script action, the user is asked before one is created.
                var result1 = _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = ResourceExtensions.GetLocalized("CreateFirstExecuteAction"),
                    DialogType = DialogType.Yes_No,
                    DialogIcon = DialogIcon.Warning,
                    CanResize = false,

                }).ConfigureAwait(true);

                if (result1.GetAwaiter().GetResult() != DialogResult.OK)
                    return;

                // The new Script action fires OnStart, goes after the existing actions, and gets a
                // short id made of the first three characters of a new GUID string.
                serverAction = new ServerAction
                {
                    ActionType = EActionType.Script,
                    Order = starObjectViewModelWrapper.StarObject.PresObj.Actions.Count + 1,
                    ActionEvent = EActionEvent.OnStart,
                    UiD = Guid.NewGuid().ToString().Substring(0, 3)
                };

                // History is recorded before the add, so the entry holds the object without the
                // new script.
                _dashboardDesignerMenuViewModel.InsertHistory(DashboardHistoryWork.ActionChange, starObjectViewModelWrapper.StarObject);

                starObjectViewModelWrapper.StarObject.PresObj.Actions.Add(serverAction);
                _action.Invoke(serverAction);
                _designerEvents.InvokeActionChanged();
                _starMainPage.ActPageContentChanged = true;
                _starMainPage.ActPageContentForCollaborationChanged = true;

                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
                _starMainPage.PresProject.Changed = true;
                // Opens the script editor on the just-saved action, then returns so that the loop
                // below does not open it a second time.
                new EditObjectScriptCommand(_starSettings, _starMainPage as StarMainPage, _designerEvents, _selectionManager).Execute(serverAction);
                return;
            }
            // With existing Script actions, the script editor is opened for each of them in turn,
            // in list order.
            foreach (var action in starObjectViewModelWrapper.StarObject.PresObj.Actions)
            {
                if (action.ActionType == EActionType.Script)
                {
                    executeExists = true;
                    new EditObjectScriptCommand(_starSettings, _starMainPage as StarMainPage, _designerEvents, _selectionManager).Execute(action);
                }
            }
        }
        #endregion
    }
}
