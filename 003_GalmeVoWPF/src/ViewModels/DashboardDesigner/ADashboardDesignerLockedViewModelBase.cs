/*
 * Keeps a dashboard designer tab enabled only while two things hold: the base dashboard-mode
 * condition, and the settings reporting that the developer owns the project. It re-evaluates on
 * each ownership change and unhooks that handler on dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32.SafeHandles;
using VelnoNia;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public abstract class ADashboardDesignerLockedViewModelBase: ADashboardDesignerViewModelBase
    {
        private bool _disposedValue;
        
        private readonly SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);
        
        protected ADashboardDesignerLockedViewModelBase(IStarSettings starSettings, IStarMainPage starMainPage)
            : base(starSettings, starMainPage)
        {
            _starSettings.DeveloperOwnsProjectChanged += DeveloperOwnsProjectChanged;
            // Recomputed here because the base constructor evaluates IsTabActive before this class
            // attaches its ownership handler; both calls read the _starSettings that the base has
            // already assigned.
            IsEnabled = IsTabActive();
        }

        protected override bool IsTabActive()
        {
            return base.IsTabActive() && _starSettings.DeveloperOwnsProject;
        }

        private void DeveloperOwnsProjectChanged(object sender, bool e)
        {
            IsEnabled = IsTabActive();
        }

        /// <summary>
        /// Releases this level's handle and ownership subscription once, then always defers to the
        /// base, which has its own guard and detaches the designer-mode handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    _starSettings.DeveloperOwnsProjectChanged -= DeveloperOwnsProjectChanged;
                }

                _disposedValue = true;
            }
            
            base.Dispose(disposing);
        }
    }
}
