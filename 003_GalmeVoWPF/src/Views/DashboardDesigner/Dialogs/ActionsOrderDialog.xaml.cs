/*
 * Edits a cloned copy of a list of server actions shown in a DataGrid, then hands the edited list
 * back. SetData clones each action, marks the ones whose target is missing, and turns on
 * single-row drag reordering only when there are two or more actions. The buttons sort by Order,
 * renumber Order, edit an action in a nested dialog or remove one. Every change goes through
 * actionList, and the grid is unbound before the change and rebound after it. CanExecute wraps
 * Validate, and both Validate and GetData depend on SetData having filled actionList first.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Unity;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Wiring;
using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using Syncfusion.UI.Xaml.Grid;
using CalvoVia.Server;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    /// <summary>
    /// Interaction logic for ActionsOrderDialog.xaml.
    /// Shows a copy of the given action list in a DataGrid.
    /// Provide edit, remove and ordering actions.
    /// </summary>
    public partial class ActionsOrderDialog : UserControl, IDisposable
    {
        /// <summary>
        /// Working list of clones built by SetData. It is null until SetData runs, and every
        /// handler changes this list and then rebinds the grid to it.
        /// </summary>
        private List<ServerAction> actionList;
        /// <summary>
        /// Number of enabled SetPage actions found by the most recent Validate call; reset to zero
        /// at the start of each call.
        /// </summary>
        private int hasSetPage;
        private readonly IDialogService _dialogService;
        private StarObj starObj;
        private IStarMainPage starMainPage;
        /// <summary>
        /// Set to Validate in the constructor so the host can check the list before accepting it;
        /// cleared on Dispose.
        /// </summary>
        public Func<bool> CanExecute;

        public ActionsOrderDialog(StarObj _starObject, IStarMainPage _starMainPage)
        {
            InitializeComponent();
            starObj = _starObject;
            starMainPage = _starMainPage;
            // The resolved dialog service opens both the edit dialog and the remove confirmation.
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            CanExecute = () => Validate();
        }

        /// <summary>
        /// Counts enabled SetPage actions and actions whose target is missing, then applies rules
        /// that can set the error text. Only the SetPage rules make the result false; missing
        /// targets only add a message. Example: [SetPage, Show] gives hasSetPage 1 with a last
        /// action that is not SetPage, so the order message shows and the result is false.
        /// </summary>
        private bool Validate()
        {
            tbError.Visibility = Visibility.Collapsed;
            bool retval = true;
            hasSetPage = 0;
            int HasMissingTarget = 0;
            foreach (ServerAction serverAction in actionList)
            {
                if (serverAction.ActionType == EActionType.SetPage && !serverAction.DisableAction)
                {
                    hasSetPage++;
                }
                if (ActionWithMissingTarget(serverAction))
                {
                    HasMissingTarget++;
                }
            }
            // With zero or one action, every rule is skipped and the result is true. The
            // missing-target column width is also left as it was.
            if (actionList.Count > 1)
            {
                if(hasSetPage > 0)
                {
                    if (hasSetPage > 1)
                    {
                        // The order check below writes its own text to tbError, so when both rules
                        // fail, only the order message stays visible.
                        string tmpMessage = ResourceExtensions.GetLocalized("ActionAlreadyPresent");
                        tbError.Text = string.Format(tmpMessage, CalvoVia.Functions.EnumUtils.FirstName(EActionType.SetPage));
                        tbError.Visibility = Visibility.Visible;
                        retval = false;
                    }
                    // Order condition.
                    if (actionList[actionList.Count - 1].ActionType != EActionType.SetPage)
                    {
                        tbError.Text = ResourceExtensions.GetLocalized("SetPageMustLastAction");
                        tbError.Visibility = Visibility.Visible;
                        retval = false;
                    }
                }
                if (HasMissingTarget > 0)
                {
                    // tbError.Text is never cleared in this method, so the Contains check stops
                    // the same missing-target suffix from being added again on each run.
                    if (!tbError.Text.Contains(ResourceExtensions.GetLocalized("ActionsWithoutTarget")))
                    {
                        tbError.Text += $" {ResourceExtensions.GetLocalized("ActionsWithoutTarget")} : {HasMissingTarget}";
                    }
                    tbError.Visibility = Visibility.Visible;
                }
                // The missing-target column is 60 wide only when at least one action lacks its
                // target; otherwise it is hidden at width 0.
                ColMissingTarget.Width = HasMissingTarget > 0 ? 60 : 0;
            }
            return retval;
        }

        /// <summary>
        /// A target is missing when the action names one and no StarObj on the active page has a
        /// presentation object with exactly that name. An action with a null or empty TargetName is
        /// never counted as missing.
        /// </summary>
        private bool ActionWithMissingTarget(ServerAction clonedServerAction)
        {
            bool retVal = false;
            if (!string.IsNullOrEmpty(clonedServerAction.TargetName))
            {
                retVal = true;
                foreach (IStarObj ctlObj in starMainPage.ActPage)
                {
                    if (ctlObj is StarObj && ctlObj.PresObj.Name.Equals(clonedServerAction.TargetName))
                    {
                        retVal = false;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Set the data.
        /// </summary>
        /// <param name="_actionList"> ServerAction list.</param>
        /// <param name="name"> StarObj name.</param>
        public void SetData(List<ServerAction> _actionList, string name)
        {
            // Works on protobuf clones so that edits do not change the caller's objects. Any clone
            // result that is not a ServerAction is dropped.
            actionList = new List<ServerAction>();
            foreach (ServerAction orig in _actionList)
            {
                if (PrinoVia.Helpers.ProtobufHelper.Clone<ServerAction>(orig) is ServerAction clonedServerAction)
                {
                    // The MissingTarget flag is set only here. Validate counts missing targets
                    // again but does not update this flag.
                    clonedServerAction.MissingTarget = ActionWithMissingTarget(clonedServerAction);
                    actionList.Add(clonedServerAction);
                }
            }
            // Activate sort function only if multiple action.
            if (actionList.Count > 1)
            {
                // Dragging and the drop handlers are turned on only for lists with more than one
                // action.
                CtlDataGrid.AllowDrop = CtlDataGrid.AllowDraggingRows = true;
                CtlDataGrid.RowDragDropController.DragStart += RowDragDropController_DragStart;
                CtlDataGrid.RowDragDropController.Dropped += RowDragDropController_Dropped;
                btnSetOrder.IsEnabled = true;
            }
            CtlDataGrid.ItemsSource = actionList;
            tbTitle.Text = $"{ResourceExtensions.GetLocalized("Order")} '{name}'";
        }

        /// <summary>
        /// Get back the data.
        /// </summary>
        public List<ServerAction> GetData()
        {
            return actionList;
        }

        /// <summary>
        /// Selection changed (enable/disable remove and edit buttons).
        /// </summary>
        private void CtlDataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            btnRemove.IsEnabled = btnEdit.IsEnabled = CtlDataGrid.SelectedItems.Count == 1;
        }

        /// <summary>
        /// Drag/Drop posible action.
        /// </summary>
        private void RowDragDropController_Dropped(object sender, GridRowDroppedEventArgs e)
        {
            if (e.DropPosition != DropPosition.None)
            {
                // Only the first dragged record is used, because DragStart cancels any drag that
                // is not a single row.
                ObservableCollection<object> draggedRecords = e.Data.GetData("Records") as ObservableCollection<object>;
                // The target action is captured before the source is removed, so its index is
                // looked up again after the removal shifts the list.
                ServerAction targetAction = actionList[(int)e.TargetRecord];
                if (draggedRecords[0] is ServerAction sourceAction)
                {
                    // Remove databinding to accelerate the task.
                    CtlDataGrid.ItemsSource = null;
                    actionList.Remove(sourceAction);
                    int InsertPos = actionList.IndexOf(targetAction);
                    // Example: for [A,B,C,D], dropping A below C removes A to give [B,C,D]. C is
                    // then at 1, so A is inserted at 2, giving [B,C,A,D].
                    int TargetPos = e.DropPosition == DropPosition.DropAbove ? InsertPos : InsertPos + 1;
                    actionList.Insert(TargetPos, sourceAction);
                    CtlDataGrid.ItemsSource = actionList;
                }
            }
        }

        /// <summary>
        /// Deny multiple rows drag/drop.
        /// </summary>
        private void RowDragDropController_DragStart(object sender, GridRowDragStartEventArgs e)
        {
            // Marking the event handled cancels the drag when zero or several rows are dragged.
            if (e.DraggingRecords.Count != 1)
                e.Handled = true;
        }

        /// <summary>
        /// Sort button.
        /// </summary>
        private void BtnSortButton_Click(object sender, RoutedEventArgs e)
        {
            CtlDataGrid.ItemsSource = null; /* Remove databinding to accelerate the task */
            // Sorts by ascending Order. List.Sort is not stable, so actions with equal Order may
            // change their relative position.
            actionList.Sort(new ServerActionComparer());
            CtlDataGrid.ItemsSource = actionList;
        }

        /// <summary>
        /// Edit given action.
        /// </summary>
        private async void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (CtlDataGrid.SelectedItem is ServerAction SelectedAction)
            {
                // The nested editor works on the selected clone, and its Validate4ok decides
                // whether OK is allowed.
                FillAction fillAction = new(_dialogService, false);
                await fillAction.SetDataAsync(starObj, SelectedAction, starMainPage as StarMainPage).ConfigureAwait(true);
                DialogPar dialogPar = new()
                {
                    Content = fillAction,
                    DialogType = DialogType.OkCancel,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 860,
                    Height = 700,
                    Validate4OK = fillAction.Validate4ok
                };
                // The action returned by the editor is written back only when the dialog result is
                // OK.
                if (_dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                {
                    // SelectedIndex is read after the dialog closes, and the entry at that
                    // position is replaced with the object the editor returns.
                    int TargetPos = CtlDataGrid.SelectedIndex;
                    // Remove databinding to accelerate the task.
                    CtlDataGrid.ItemsSource = null;
                    // Get data back into SelectedAction.
                    actionList[TargetPos] = fillAction.GetData();
                    CtlDataGrid.ItemsSource = actionList;
                }
            }
        }

        /// <summary>
        /// Remove selected action.
        /// </summary>
        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            // The selected row is removed only when the confirmation dialog returns OK.
            if (_dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = ResourceExtensions.GetLocalized("RemoveSingleObject"),
                DialogType = DialogType.YesNo,
                DialogIcon = DialogIcon.Question,
                CanMaximize = false,
                CanResize = false
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                int TargetPos = CtlDataGrid.SelectedIndex;
                // Remove databinding to accelerate the task.
                CtlDataGrid.ItemsSource = null;
                actionList.RemoveAt(TargetPos);
                CtlDataGrid.ItemsSource = actionList;
                // Validate runs again so the error text and the missing-target column match the
                // shorter list.
                Validate();
            }
        }

        /// <summary>
        /// Sets each Order to the action's current position, except entries whose Order is 999 or
        /// more, which keep their value. Example: Orders [5, 999, 2] become [0, 999, 2].
        /// </summary>
        private void btnSetOrder_Click(object sender, RoutedEventArgs e)
        {
            /* Remove databinding to accelerate the task */
            CtlDataGrid.ItemsSource = null;
            for (var i = 0; i < actionList.Count; i++)
            {
                if (actionList[i].Order < 999)
                {
                    actionList[i].Order = i;
                }
            }
            CtlDataGrid.ItemsSource = actionList;
        }

        #region Dispose

        /// <summary>
        /// Safe handle released on dispose.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Disposed flag.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// The dispose pattern implementation.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag makes repeated calls do nothing. Managed members are released only
        /// when pmDisposing is true.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                rtHandle.Dispose();
                // Clearing CanExecute drops the delegate that refers to this control.
                CanExecute = null;
                CtlDataGrid?.Dispose();
            }
            rtDisposed = true;
        }

        #endregion

        /// <summary>
        /// To sort action by order property.
        /// </summary>
        private class ServerActionComparer : IComparer<ServerAction>
        {
            /// <summary>
            /// Orders actions by ascending Order and returns 1, -1 or 0 for greater, smaller or
            /// equal.
            /// </summary>
            public int Compare(ServerAction x, ServerAction y)
            {
                if (x.Order > y.Order)
                {
                    return 1;
                }
                if (x.Order < y.Order)
                {
                    return -1;
                }
                return 0;
            }
        }
    }
}
