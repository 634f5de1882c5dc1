/*
 * Edits the object selected first in the dashboard designer. The command refreshes its enabled
 * state whenever the designer's selection changes and unhooks that handler in Dispose. For
 * item-based objects, execution reruns the fill dialog, records history and refills the object
 * through a StarObjectEditor created in the constructor. For any other object it only switches the
 * view to the properties tab.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Wiring;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using BelveRio.Infrastructure;
using CalvoVia.Controls.ItemObjects;
using Unity;
using CalvoVia;
using CalvoVia.Server;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32.SafeHandles;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class EditObjectCommand : ADesignerModeCommand, IDisposable
    {
        private bool _disposedValue;
        private SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);
        protected readonly DashboardDesignerSelectionManager _selectionManager;
        protected readonly TabSelectionViewModel _tabSelectionViewModel;
        protected readonly DashboardDesignerEvents _designerEvents;
        protected readonly StarObjectEditor _starObjectEditor;
        protected readonly DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;


        public EditObjectCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, StarMainPage starMainPage, TabSelectionViewModel tabSelectionViewModel, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel) : base(starSettings)
        {
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
            // The editor is built here from the main page, the events and the menu view model
            // rather than being passed in, and it is held for the command's lifetime.
            _starObjectEditor = new StarObjectEditor(starMainPage, designerEvents, dashboardDesignerMenuViewModel);
            _selectionManager = selectionManager;
            _designerEvents = designerEvents;
            _tabSelectionViewModel = tabSelectionViewModel;
            // This subscription keeps the command in the event's handler list until Dispose
            // removes it.
            _designerEvents.SelectionChanged += _designerEvents_SelectionChanged;
        }

        private void _designerEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> e)
        {
            InvokeCanExecuteChanged(null, null);
        }

        /// <summary>
        /// Edits the single selected object. An object filled from a dimension or subset gets the
        /// fill dialog again and is refilled on OK; any other object shows its properties tab.
        /// </summary>
        public override void Execute(object parameter)
        {
            // Only the first selected item is used; an empty selection ends the command without
            // effect.
            var viewModelWrapper = _selectionManager.SelectedItems.FirstOrDefault();
            if (viewModelWrapper == null)
            {
                return;
            }

            StarObj starObj = viewModelWrapper.StarObject;
            if (starObj.PresObj is ItemsBasisObj basisObj)
            {
                var dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
                var control = new FillDimsOrSubset(basisObj, starObj.StarMainPage, starObj.WcfConnector.StarHelper);
                // The call blocks until the 800 by 600 dialog closes, and the OK button follows
                // the control's canExecute check.
                DialogResult result = dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = control, DialogType = DialogType.OkCancel, CanDownSize = false, CanMaximize = false,
                    Width = 800, Height = 600, CanExecuteOkFunc = control.canExecute
                }).ConfigureAwait(true).GetAwaiter().GetResult();
                // Cancel or any other non-OK result leaves the object unchanged.
                if (result != DialogResult.Ok)
                {
                    return;
                }

                // A null result is treated like cancel and leaves the object as it was.
                ItemsBasisObj newObj = control.GetData();
                if (newObj == null)
                {
                    return;
                }

                // History is recorded before the dimension and items are overwritten; with no menu
                // view model, no history entry is written.
                _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ChangeDimOrSubset, starObj);
                // The existing object instance is kept; only these two values are taken from the
                // dialog's result before the object is refilled.
                basisObj.StarDim = newObj.StarDim;
                basisObj.ItemInfos = newObj.ItemInfos;
                _starObjectEditor.FillStarObjectWithData(starObj);
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
            }
            else
            {
                _tabSelectionViewModel.IsObjectPropertiesTabSelected = true;
            }
        }

        public override void Execute(object parameter, object parameter2)
        {
        }
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated calls harmless for this class's own resources, while the
            // base Dispose still runs on each call.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    _designerEvents.SelectionChanged -= _designerEvents_SelectionChanged;
                }

                _disposedValue = true;
            }
            base.Dispose(disposing);
        }

    }
}
