/*
 * Builds, for the objects selected in the dashboard designer, a set of lines showing which page
 * objects their actions affect or are affected by. Three things trigger a rebuild through
 * RefreshActionReferences: the ShowActionReferences switch, and the SelectionChanged and
 * ActionChanged events of DesignerEvents. Each rebuild first disposes and clears the current
 * lines, and builds new ones only while the switch is on. Building runs four passes per selected
 * object (targeted actions out and in, targetless actions out and in) into one dictionary keyed by
 * object pair. Link kinds for the same pair are merged with a bitwise OR, and each entry becomes
 * one line view model.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using BelveRio.Helpers;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.Views.DashboardDesigner
{
    /// <summary>
    /// Interaction logic for ActionReferencesView.xaml
    /// </summary>
    public partial class ActionReferencesView : UserControl
    {
        /// <summary>
        /// Turning this on or off triggers a full refresh through
        /// ShowActionReferencesPropertyChanged; it defaults to false, so no lines are built until a
        /// host sets it.
        /// </summary>
        public bool ShowActionReferences
        {
            get { return (bool)GetValue(ShowActionReferencesProperty); }
            set { SetValue(ShowActionReferencesProperty, value); }
        }
        public static readonly DependencyProperty ShowActionReferencesProperty =
            DependencyProperty.Register("ShowActionReferences", typeof(bool), typeof(ActionReferencesView),
                                        new PropertyMetadata(false, new PropertyChangedCallback(ShowActionReferencesPropertyChanged)));

        /// <summary>
        /// Every page object searched when matching targets; the passes iterate this collection
        /// directly, so it must be set before a refresh runs with a non-null selection.
        /// </summary>
        public ObservableCollection<StarObjectViewModelWrapper> PageObjectsViewModels
        {
            get { return (ObservableCollection<StarObjectViewModelWrapper>)GetValue(PageObjectsViewModelsProperty); }
            set { SetValue(PageObjectsViewModelsProperty, value); }
        }
        public static readonly DependencyProperty PageObjectsViewModelsProperty =
            DependencyProperty.Register("PageObjectsViewModels", typeof(ObservableCollection<StarObjectViewModelWrapper>), typeof(ActionReferencesView),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Used to re-read the current selection when the switch flips or an action changes; if it
        /// is null, the refresh only clears lines.
        /// </summary>
        public DashboardDesignerSelectionManager SelectionManager
        {
            get { return (DashboardDesignerSelectionManager)GetValue(SelectionManagerProperty); }
            set { SetValue(SelectionManagerProperty, value); }
        }
        public static readonly DependencyProperty SelectionManagerProperty =
            DependencyProperty.Register("SelectionManager", typeof(DashboardDesignerSelectionManager), typeof(ActionReferencesView),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Source of SelectionChanged and ActionChanged; swapping it moves both handlers from the
        /// old instance to the new one.
        /// </summary>
        public DashboardDesignerEvents DesignerEvents
        {
            get { return (DashboardDesignerEvents)GetValue(DesignerEventsProperty); }
            set { SetValue(DesignerEventsProperty, value); }
        }
        public static readonly DependencyProperty DesignerEventsProperty =
            DependencyProperty.Register("DesignerEvents", typeof(DashboardDesignerEvents), typeof(ActionReferencesView), 
                                        new PropertyMetadata(null, new PropertyChangedCallback(DesignerEventsPropertyChanged)));

        /// <summary>
        /// Lines bound by the view; each entry is disposed before removal in
        /// ClearActionReferenceLines.
        /// </summary>
        public ObservableCollection<ActionReferenceLineViewModel> ActionReferences { get; private set; }

        /// <summary>
        /// Action types that need no TargetName; an object holding any of them is linked to every
        /// object whose type is in _objectTypesNotTargetedDirectly.
        /// </summary>
        private readonly EActionType[] _actionWithoutTargets;
        private readonly EObjectType[] _objectTypesNotTargetedDirectly;

        /// <summary>
        /// A change in either direction refreshes: turning it off leaves the list empty because
        /// RefreshActionReferences clears before checking the flag.
        /// </summary>
        public static void ShowActionReferencesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ActionReferencesView control = (ActionReferencesView)d;

            control.RefreshActionReferences(control.SelectionManager?.SelectedItems);
        }

        public static void DesignerEventsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ActionReferencesView control = (ActionReferencesView)d;

            // Unsubscribing from the old instance keeps a replaced events object from still
            // driving refreshes on this control.
            if (e.OldValue is DashboardDesignerEvents oldDesignerEvents)
            {
                oldDesignerEvents.SelectionChanged -= control._dashboardEvents_SelectionChanged;
                oldDesignerEvents.ActionChanged -= control._dashboardEvents_ActionChanged;
            }

            if (e.NewValue is DashboardDesignerEvents newDesignerEvents)
            {
                newDesignerEvents.SelectionChanged += control._dashboardEvents_SelectionChanged;
                newDesignerEvents.ActionChanged += control._dashboardEvents_ActionChanged;
            }
        }

        /// <summary>
        /// Removes both event handlers and then this handler itself, so it runs at most once per
        /// subscription.
        /// </summary>
        private void ActionReferencesView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.DesignerEvents != null)
            {
                this.DesignerEvents.SelectionChanged -= _dashboardEvents_SelectionChanged;
                this.DesignerEvents.ActionChanged -= _dashboardEvents_ActionChanged;
            }

            this.Unloaded -= ActionReferencesView_Unloaded;
        }

        /// <summary>
        /// The selection passed with the event is used as is, rather than re-reading
        /// SelectionManager.
        /// </summary>
        private void _dashboardEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> selectedElements)
        {
            RefreshActionReferences(selectedElements);
        }

        /// <summary>
        /// An action edit carries no selection, so the current one is taken from SelectionManager.
        /// </summary>
        private void _dashboardEvents_ActionChanged(object sender, EventArgs e)
        {
            RefreshActionReferences(SelectionManager?.SelectedItems);
        }

        /// <summary>
        /// Always clears first, so stale lines never remain, even when the switch is off or the
        /// selection is null.
        /// </summary>
        private void RefreshActionReferences(IEnumerable<StarObjectViewModelWrapper> selectedElements)
        {
            this.ClearActionReferenceLines();

            if (this.ShowActionReferences)
            {
                this.CreateActionReferenceLines(selectedElements);
            }
        }

        private void CreateActionReferenceLines(IEnumerable<StarObjectViewModelWrapper> selectedElements)
        {
            if (selectedElements == null)
            {
                return;
            }

            // One entry per object pair; several actions between the same two objects collapse
            // into a single line whose kind combines all of them.
            Dictionary<StarObjectPairKey, ActionReferenceType> actionsLinks = new Dictionary<StarObjectPairKey, ActionReferenceType>();
            foreach (StarObjectViewModelWrapper selectedObject in selectedElements)
            {
                this.AddObjectOutgoingTargetActions(selectedObject, actionsLinks);
                this.AddObjectIncomingTargetActions(selectedObject, actionsLinks);
                this.AddOutgoingActionsWithoutTarget(selectedObject, actionsLinks);
                this.AddIncomingActionsWithoutTarget(selectedObject, actionsLinks);
            }

            // Lines are added only after all four passes finish, so each pair yields exactly one
            // line with its merged kind.
            foreach(var actionsLink in actionsLinks)
            {
                this.ActionReferences.Add(new ActionReferenceLineViewModel(actionsLink.Key.StarObject1,
                                                                            actionsLink.Key.StarObject2,
                                                                            actionsLink.Value));
            }
        }

        private void AddObjectOutgoingTargetActions(
            StarObjectViewModelWrapper selectedObject,
            Dictionary<StarObjectPairKey, ActionReferenceType> actionsLinks)
        {
            // Actions with a blank or whitespace TargetName are skipped here; targetless action
            // types are handled by AddOutgoingActionsWithoutTarget.
            foreach (var action in selectedObject.StarObject.PresObj.Actions.Where(x => !string.IsNullOrWhiteSpace(x.TargetName)))
            {
                // Matches by name against non-layout objects only and takes the first match, so if
                // two objects share a name only the first gets the link.
                var targetedObject = PageObjectsViewModels.Where(x => x.StarObject.PresObj.Name == action.TargetName
                                                              && !x.IsLayoutObject)
                                                          .FirstOrDefault();

                // A target that cannot be found, or an action targeting its own object, adds no
                // line.
                if (targetedObject != null && targetedObject != selectedObject)
                {
                    if (action.DisableAction)
                    {
                        AddActionLink(actionsLinks, selectedObject.StarObject, targetedObject.StarObject, ActionReferenceType.Inactive);
                    }
                    else
                    {
                        AddActionLink(actionsLinks, selectedObject.StarObject, targetedObject.StarObject, ActionReferenceType.Outgoing);
                    }
                }
            }
        }

        private void AddObjectIncomingTargetActions(
            StarObjectViewModelWrapper selectedObject,
            Dictionary<StarObjectPairKey, ActionReferenceType> actionsLinks)
        {
            // Scans all other page objects for actions whose TargetName equals the selected
            // object's name; the pair is still keyed with the selected object first, as in the
            // outgoing pass.
            foreach (var page_object_vm in this.PageObjectsViewModels)
            {
                if (page_object_vm != selectedObject)
                {
                    foreach (var action in page_object_vm.StarObject.PresObj.Actions)
                    {
                        if (!string.IsNullOrWhiteSpace(action.TargetName) && selectedObject.StarObject.PresObj.Name == action.TargetName)
                        {
                            if (action.DisableAction)
                            {
                                AddActionLink(actionsLinks, selectedObject.StarObject, page_object_vm.StarObject, ActionReferenceType.Inactive);
                            }
                            else
                            {
                                AddActionLink(actionsLinks, selectedObject.StarObject, page_object_vm.StarObject, ActionReferenceType.Incoming);
                            }
                        }
                    }
                }
            }
        }

        private void AddOutgoingActionsWithoutTarget(
            StarObjectViewModelWrapper selectedObject,
            Dictionary<StarObjectPairKey, ActionReferenceType> actionsLinks)
        {
            // Runs only if the selected object has at least one targetless action.
            if (selectedObject.StarObject.PresObj.Actions.Where(x => x.ActionType.IsAnyOf(_actionWithoutTargets)).Any())
            {
                foreach (var page_object_vm in this.PageObjectsViewModels.Where(x => !x.IsLayoutObject
                                                                                  && x.StarObject.PresObj.ObjectType.IsAnyOf(_objectTypesNotTargetedDirectly)))
                {
                    if (page_object_vm != selectedObject)
                    {
                        // A data cell with IgnoreSetSlicerForAllActions set is left out; when
                        // StarDataCell is null the ?? false keeps it in.
                        if (page_object_vm.StarObject.PresObj.ObjectType == EObjectType.StarDataCell)
                        {
                            if (page_object_vm.StarObject.PresObj.StarDataCell?.IgnoreSetSlicerForAllActions ?? false)
                            {
                                continue;
                            }
                        }

                        // A single disabled targetless action makes the whole link Inactive, even
                        // if another targetless action on the same object is enabled.
                        if (selectedObject.StarObject.PresObj.Actions.Where(x => x.ActionType.IsAnyOf(_actionWithoutTargets) && x.DisableAction).Any())
                        {
                            AddActionLink(actionsLinks, selectedObject.StarObject, page_object_vm.StarObject, ActionReferenceType.Inactive);
                        }
                        else
                        {
                            AddActionLink(actionsLinks, selectedObject.StarObject, page_object_vm.StarObject, ActionReferenceType.WithoutTarget);
                        }
                    }
                }
            }
        }

        private void AddIncomingActionsWithoutTarget(
            StarObjectViewModelWrapper selectedObject,
            Dictionary<StarObjectPairKey, ActionReferenceType> actionsLinks)
        {
            // Mirror of the outgoing pass: only objects of a not-directly-targeted type can
            // receive targetless actions. Unlike that pass, the loop here does not exclude layout
            // objects.
            if (selectedObject.StarObject.PresObj.ObjectType.IsAnyOf(_objectTypesNotTargetedDirectly))
            {
                foreach (var page_object_vm in this.PageObjectsViewModels)
                {
                    if (page_object_vm != selectedObject)
                    {
                        // This check depends only on the selected object, so when it holds every
                        // iteration continues and no incoming targetless link is added.
                        if (selectedObject.StarObject.PresObj.ObjectType == EObjectType.StarDataCell)
                        {
                            if (selectedObject.StarObject.PresObj.StarDataCell?.IgnoreSetSlicerForAllActions ?? false)
                            {
                                continue;
                            }
                        }

                        if (page_object_vm.StarObject.PresObj.Actions.Where(x => x.ActionType.IsAnyOf(_actionWithoutTargets)).Any())
                        {
                            if (page_object_vm.StarObject.PresObj.Actions.Where(x => x.ActionType.IsAnyOf(_actionWithoutTargets) && x.DisableAction).Any())
                            {
                                AddActionLink(actionsLinks, selectedObject.StarObject, page_object_vm.StarObject, ActionReferenceType.Inactive);
                            }
                            else
                            {
                                AddActionLink(actionsLinks, selectedObject.StarObject, page_object_vm.StarObject, ActionReferenceType.WithoutTarget);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges a kind into any kind already stored for the pair. Example: an Outgoing link and
        /// then an Incoming link for the same pair stores Outgoing | Incoming.
        /// </summary>
        private void AddActionLink(Dictionary<StarObjectPairKey, ActionReferenceType> actionLinks, StarObj starObject1, StarObj starObject2, ActionReferenceType actionReferenceTypeToAdd)
        {
            var newKey = new StarObjectPairKey(starObject1, starObject2);

            // When the pair is absent, TryGetValue leaves currentLinkType at the enum's default,
            // so the OR stores just the new kind.
            actionLinks.TryGetValue(newKey, out ActionReferenceType currentLinkType);

            actionLinks[newKey] = currentLinkType | actionReferenceTypeToAdd;
        }

        /// <summary>
        /// Each line is disposed before the collection is emptied; the Clear comes after the loop
        /// because changing the collection while enumerating it would throw.
        /// </summary>
        private void ClearActionReferenceLines()
        {
            foreach (var refLine in this.ActionReferences)
            {
                refLine.Dispose();
            }

            this.ActionReferences.Clear();
        }

    }
}
