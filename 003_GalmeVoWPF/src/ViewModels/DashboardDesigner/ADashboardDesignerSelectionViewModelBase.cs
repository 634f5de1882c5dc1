/*
 * Base for dashboard designer tabs that act on exactly one selected object. It listens to the
 * shared designer events for selection changes and reduces each selection to a single wrapper or
 * null. It hands that to the derived tab through the abstract SelectionChanged overload, then
 * recomputes IsEnabled. The tab counts as active only in dashboard mode with one selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public abstract class ADashboardDesignerSelectionViewModelBase: ADashboardDesignerViewModelBase
    {
        protected readonly DashboardDesignerSelectionManager _selectionManager;
        protected readonly DashboardDesignerEvents _dashboardEvents;
        
        private bool _disposedValue;

        private readonly SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);
        
        protected ADashboardDesignerSelectionViewModelBase(IStarSettings starSettings, IStarMainPage starMainPage, DashboardDesignerEvents dashboardEvents, DashboardDesignerSelectionManager selectionManager)
            : base(starSettings, starMainPage)
        {
            _selectionManager = selectionManager;
            _dashboardEvents = dashboardEvents;
            
            _dashboardEvents.SelectionChanged += SelectionChanged;
        }

        protected override bool IsTabActive()
        {
            // Runs from the base constructor before _selectionManager is assigned; there the
            // null-conditional makes null == 1 false, so IsEnabled starts false until the first
            // selection event.
            return _starSettings.DesignerMode == EDesignerMode.Dashboard && _selectionManager?.SelectedCount == 1;
        }

        private void SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> e)
        {
            // Any count other than one, including zero, yields null, so derived tabs see a
            // multi-selection the same as no selection.
            StarObjectViewModelWrapper? item = e.Count() == 1 ? e.First() : null;
            SelectionChanged(item);
            IsEnabled = IsTabActive();
        }
        
        protected abstract void SelectionChanged(StarObjectViewModelWrapper selection);

        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    
                    _dashboardEvents.SelectionChanged -= SelectionChanged;
                }

                _disposedValue = true;

            }
            
            base.Dispose(disposing);
        }
    }
}
