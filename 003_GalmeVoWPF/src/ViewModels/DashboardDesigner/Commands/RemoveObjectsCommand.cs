/*
 * Removes the selected or clicked designer objects from the active page after the user confirms in
 * a yes/no dialog. Before asking, it scans the other objects on the page for actions that target
 * any object being removed and lists them in the dialog text. On confirmation the removal runs
 * through the dispatcher. It records a history entry, removes each object from the page's object
 * list, the page and the main page, then deletes the targeting actions into the same history
 * entry. Finally it raises the objects-removed event. GetOrDeleteReferences serves both the
 * listing and the deletion, switched by its doRemove flag.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Unity;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class RemoveObjectsCommand : ASelectedOrClickedObjectsCommand, IDisposable
    {
        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcher;
        private readonly IStarMainPage _starMainPage;

        private DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;

        public RemoveObjectsCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, IStarMainPage starMainPage, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel)
            : base(starSettings, designerEvents, selectionManager)
        {
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>(); ;
            _dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
            _starMainPage = starMainPage;
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
        }

        public override void Execute(object parameter, object parameter2)
        {

        }

        /// <summary>
        /// The dialog is not awaited, so this method returns at once and the deletion happens later
        /// in the continuation.
        /// </summary>
        protected override void Execute(IEnumerable<StarObjectViewModelWrapper> actionObjects)
        {

            var hasReferences = GetOrDeleteReferences(actionObjects, out StringBuilder referencesMessage);

            // Example: three objects give the localized "RemoveMultipleObjects" text formatted
            // with 3, while one object gives "RemoveSingleObject".
            var content = actionObjects.Count() > 1 ? String.Format(ResourceExtensions.GetLocalized("RemoveMultipleObjects"), actionObjects.Count()) :
                ResourceExtensions.GetLocalized("RemoveSingleObject");
            // The final text is the question, a blank line, the "FoundReferences" header and a
            // blank line, followed by one line per reference.
            if (referencesMessage.Length > 0)
            {
                referencesMessage.Insert(0, string.Format("{0}: \n\n", ResourceExtensions.GetLocalized("FoundReferences")));
                referencesMessage.Insert(0, content + "\n\n");
            }
            else
            {
                referencesMessage.Append(content);
            }

            // The dialog height grows by 15 per text line. For example, 6 lines give 200 + 6 × 15
            // = 290.
            _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = referencesMessage.ToString(),
                DialogType = DialogType.yesno,
                DialogIcon = DialogIcon.quest,
                CanMaximize = false,
                CanResize = true,
                Height = 200 + referencesMessage.ToString().Split('\n').Length * 15
            }).ContinueWith((dialogResult) =>
            {
                // Any result other than ok leaves the page untouched.
                if (dialogResult.Result == DialogResult.ok)
                {
                    // Page changes from the continuation are run through the dispatcher rather
                    // than directly.
                    _dispatcher.Run(() =>
                    {
                        var removedObjects = actionObjects.Select(x => x.StarObject).ToList();
                        // The history entry is created before anything is removed, so the
                        // reference pass below can add its RemovedAction records to it.
                        var history = _dashboardDesignerMenuViewModel.InsertHistory(DashboardHistoryWork.DelObject, removedObjects);
                        foreach (var actionObj in actionObjects)
                        {
                            // Each object is taken out of the page's PresObj list, the active
                            // page, and the main page.
                            _starMainPage.ActPage.PresPage.PageObjects.Remove(actionObj.StarObject.PresObj);
                            _starMainPage.ActPage.Remove(actionObj.StarObject);
                            ((StarMainPage)_starMainPage).RemoveObject(actionObj.StarObject);
                            DashboardDesignerHelper.Changed = true;
                            DashboardDesignerHelper.ChangedForCollaboration = true;
                        }

                        // GetOrDeleteReferences returns true on every path, so this pass runs on
                        // each confirmed removal.
                        if (hasReferences)
                        {
                            // Runs the same scan with doRemove set, deleting the matching actions
                            // and logging each one into history.
                            GetOrDeleteReferences(actionObjects, out _, true, history);
                        }
                        _selectionManager.ClearSelection();

                        _designerEvents.InvokeObjectsRemoved(removedObjects);
                    });
                }

            });
        }

        /// <summary>
        /// For each object being removed, it scans every object on the active page. When listing,
        /// it skips objects whose names match one being removed; when deleting, it checks them all.
        /// With doRemove set, history must be non-null whenever a matching action is found.
        /// </summary>
        private bool GetOrDeleteReferences(IEnumerable<StarObjectViewModelWrapper> actionObjects, out StringBuilder message, bool doRemove = false, DashboardHistory history = null)
        {


            if (doRemove)
            {
                message = null;
            }
            else
            {
                message = new StringBuilder();
            }

            var removeCount = 0;

            foreach (var removedElement in actionObjects)
            {
                foreach (StarObj presObj in _starMainPage.ActPage)
                {
                    if (doRemove || actionObjects.Where(x => x.Name == presObj.PresObj.Name).Count() == 0)
                    {
                        //remaining objects
                        for (int i = presObj.PresObj.Actions.Count - 1; i >= 0; i--)
                        {
                            // Iterating from the last index down lets RemoveAt(i) drop an entry
                            // without skipping the next one. ImportPageNo actions are never listed
                            // or deleted, even when they name the target.
                            ServerAction action = presObj.PresObj.Actions[i];
                            if (action.ActionType != EActionType.ImportPageNo
                                && action.TargetName != null && action.TargetName.Equals(removedElement.Name))
                            {
                                if (doRemove)
                                {
                                    // The record keeps the owning object's AAGuid, the action
                                    // itself and the removed target's name.
                                    history.Add(new RemovedAction() { Uid = presObj.AAGuid, ServerAction = action, ObjName = removedElement.Name });
                                    removeCount++;
                                    presObj.PresObj.Actions.RemoveAt(i);
                                }
                                else
                                {
                                    // Each reference is written as "type/name [event] -> Target
                                    // 'name'" on its own line.
                                    message.AppendLine($"{CalvoVia.Functions.EnumUtils.FirstName(presObj.PresObj.ObjectType)}/{presObj.PresObj.Name} [{CalvoVia.Functions.EnumUtils.FirstName(action.ActionEvent)}] -> Target '{action.TargetName}'");
                                }
                            }
                        }
                    }
                }
            }

            if (removeCount > 0)
            {
                // Example: two deleted actions append " (2 Actions)" to the history text.
                history.InfoText += " (" + removeCount + " Actions)";
            }

            // The result is true regardless of whether any reference was found.
            return true;
        }
    }
}
