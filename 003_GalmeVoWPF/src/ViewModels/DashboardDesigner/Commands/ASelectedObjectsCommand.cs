/*
 * Narrows the designer-mode commands to those that need a selection: CanExecute is true only in
 * Advanced mode with at least one selected item. In addition to the base's mode subscription, the
 * constructor subscribes to the designer's SelectionChanged event, so enablement is evaluated
 * again on every selection change.
 */
using GalmeVo.WPF.Helpers;
using VelnoNia.PresInterfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public abstract class ASelectedObjectsCommand : ADesignerModeCommand
    {
        protected readonly DashboardDesignerSelectionManager _selectionManager;
        protected readonly DashboardDesignerEvents _designerEvents;
        public ASelectedObjectsCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager) : base(starSettings)
        {
            _selectionManager = selectionManager;
            _designerEvents = designerEvents;
            _designerEvents.SelectionChanged += _designerEvents_SelectionChanged;
        }

        private void _designerEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> e)
        {
            InvokeCanExecuteChanged();
        }

        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && _selectionManager.SelectedCount > 0;
        }

        private bool _disposedValue;
        private SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// The _disposedValue guard covers only the selection unsubscribe. The base call runs every
        /// time and checks its own flag, so the mode subscription is released as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
