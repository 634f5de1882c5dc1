/*
 * Backs the dashboard designer's actions tab for the single selected object. On each selection
 * change it records the object, copies its actions into ActionItems sorted by Order and selects
 * the first one. InsertActionCommand receives DoRefreshCount so it can rebuild that list and
 * select a given action. The selected action drives the parameter and target fields, whose setters
 * write straight into that action and mark the designer as changed. MissingTargetBorderBrush flags
 * actions whose target object is absent from the active page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Commands;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Server;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public class DashboardActionsTabViewModel: ADashboardDesignerSelectionViewModelBase
    {
        internal StarMainPage StarMainPage;
        
        private readonly SafeHandle _handle = new SafeFileHandle(IntPtr.Zero, true);
        
        private bool hasActionExecute = false;
        
        /// <summary>
        /// Orders actions ascending by Order. Equal orders compare as zero, and List.Sort is not
        /// stable, so actions sharing an order may change their relative position.
        /// </summary>
        private class ActionComparer : IComparer<ServerAction>
        {
            public int Compare(ServerAction x, ServerAction y)
            {
                if (x.Order > y.Order)
                {
                    return 1;
                }

                if (x.Order == y.Order)
                {
                    return 0;
                }

                return -1;
            }
        }
        
        internal StarObj StarObj;

        private ServerAction _selectedAction;
        
        public DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel { get; private set; }
        
        public int SelectedObjectActionsCount
        {
            get => StarObj?.PresObj.Actions.Count ?? 0;
        }

        /// <summary>
        /// A lifted comparison: with no object selected the left side is null and the result is
        /// false.
        /// </summary>
        public bool HasAnyActions => StarObj?.PresObj.Actions.Count > 0;

        public bool CanPaste => false;

        public bool HasActionExecute
        {
            get => hasActionExecute;
            set
            {
                if (hasActionExecute != value)
                {
                    hasActionExecute = value;
                    OnPropertyChanged("HasActionExecute");
                }
            }
        }
        
        internal ObservableCollection<ServerAction> actionItems = new ObservableCollection<ServerAction>();
        
        public ObservableCollection<ServerAction> ActionItems
        {
            get => actionItems;
        }

        public InsertActionCommand InsertActionCommand { get; }
        
        public EditObjectScriptCommand EditObjectVBExecuteCommand { get; }
        
        public ServerAction? SelectedAction
        {
            get => _selectedAction; 
            set
            {
                // Besides storing the value, refreshes HasActionExecute and raises notifications
                // for each property derived from the selection, so bound fields follow it.
                Set(ref _selectedAction, value);
                HasActionExecute = _selectedAction?.ActionType == EActionType.Execute;
                OnPropertyChanged("IsAnyActionSelected");
                OnPropertyChanged("MissingTargetBorderBrush");
                OnPropertyChanged("ActionParameter");
                OnPropertyChanged("ActionTargetName");
            }
        }
        
        public bool IsAnyActionSelected => SelectedAction != null;

        public SolidColorBrush MissingTargetBorderBrush
        {
            get
            {
                // Returns red as soon as any action names a target for which no StarObj on the
                // active page has that name. Actions with an empty target are skipped, and with no
                // actions the brush is black.
                if (this.SelectedObjectActionsCount > 0)
                {
                    foreach (ServerAction action in StarObj?.PresObj.Actions)
                    {
                        if (!string.IsNullOrEmpty(action.TargetName))
                        {
                            // Stays true until a StarObj with the target name is found, so true
                            // here means the target is missing.
                            bool found = true;
                            foreach (IStarObj starObj in StarMainPage.ActPage)
                            {
                                if (starObj is StarObj && starObj.PresObj.Name.Equals(action.TargetName))
                                {
                                    found = false;
                                    break;
                                }
                            }

                            if (found)
                            {
                                return new(Colors.Red);
                            }
                        }
                    }
                }

                return new(Colors.Black);
            }
        }

        public string? ActionParameter 
        {
            get => SelectedAction?.Parameter; 
            set
            {
                // Writes into the selected action object and sets the shared
                // DashboardDesignerHelper.Changed flag; the getter yields null when nothing is
                // selected.
                SelectedAction.Parameter = value;
                DashboardDesignerHelper.Changed = true;
            }
        }
        public string? ActionTargetName 
        {
            get => SelectedAction?.TargetName; 
            set
            {
                SelectedAction.TargetName = value;
                DashboardDesignerHelper.Changed = true;
            }
        }

        public DashboardActionsTabViewModel(IStarSettings starSettings, IStarMainPage starMainPage, DashboardDesignerEvents dashboardEvents, DashboardDesignerSelectionManager selectionManager, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel)
            :base(starSettings, starMainPage, dashboardEvents, selectionManager)
        {
            // Cast to the concrete StarMainPage because MissingTargetBorderBrush enumerates its
            // active page; any other IStarMainPage implementation makes this cast throw
            // InvalidCastException.
            StarMainPage = (StarMainPage)starMainPage;

            if (selectionManager.SelectedItems != null && selectionManager.SelectedItems.Any())
            {
                // Picks up an object that was already selected before this tab was created;
                // ActionItems is not filled here but on the next selection change.
                StarObj = selectionManager.SelectedItems.FirstOrDefault()?.StarObject;
                this.ActionItems.Clear();
            }
            
            this._dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
            
            // DoRefreshCount is handed to the insert command as its refresh callback.
            this.InsertActionCommand = new InsertActionCommand(starSettings, _dashboardEvents, selectionManager, starMainPage, DoRefreshCount, _dashboardDesignerMenuViewModel);
            this.EditObjectVBExecuteCommand = new EditObjectScriptCommand(starSettings, StarMainPage, dashboardEvents, selectionManager);
        }
        
        protected override void SelectionChanged(StarObjectViewModelWrapper? selection)
        {
            // Null means zero or several objects are selected; StarObj is cleared and ActionItems
            // keeps its current contents.
            if (selection == null)
            {
                StarObj = null;
            }
            else
            {
                StarObj = selection.StarObject;
                FillComboActions();
            }
            OnPropertyChanged(nameof(SelectedObjectActionsCount));
            OnPropertyChanged(nameof(HasAnyActions));
            if (ActionItems.Count > 0)
            {
                SelectedAction = ActionItems[0];
                HasActionExecute = SelectedAction.ActionType == EActionType.Execute;
            }
        }

        private void FillComboActions()
        {
            // Copies the actions into a list first because ObservableCollection has no Sort
            // method, then adds the sorted items one by one.
            ActionItems.Clear();
            List<ServerAction> sortableList = new List<ServerAction>();

            sortableList.AddRange(StarObj.PresObj.Actions);
            sortableList.Sort(new ActionComparer());

            foreach (ServerAction action in sortableList)
            {
                ActionItems.Add(action);
            }
        }

        /// <summary>
        /// Rebuilds the list after an action is added and selects the given action, or the first
        /// one when it is null; nothing is selected when the object has no actions. Finally lets
        /// the script command re-query CanExecute.
        /// </summary>
        public void DoRefreshCount(ServerAction serverAction)
        {
            ActionItems.Clear();
            FillComboActions();

            OnPropertyChanged(nameof(SelectedObjectActionsCount));
            OnPropertyChanged(nameof(HasAnyActions));

            if (ActionItems.Count > 0)
            {
                if (serverAction != null)
                {
                    SelectedAction = serverAction;
                }
                else
                {
                    SelectedAction = ActionItems[0];
                }
            }

            EditObjectVBExecuteCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Forwards to the shared designer events so other listeners learn that an action changed.
        /// </summary>
        public void InvokeObjectActionChanged()
        {
            this._dashboardEvents.InvokeActionChanged();
        }
    }
}
