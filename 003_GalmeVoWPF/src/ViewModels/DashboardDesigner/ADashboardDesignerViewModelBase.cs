/*
 * Common base for dashboard designer tab view models that validates its two dependencies and
 * exposes an IsEnabled flag. It keeps that flag equal to IsTabActive by recomputing it in the
 * constructor and on every designer-mode change. Derived classes narrow IsTabActive and chain
 * their own Dispose(bool) into this one.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces;
using BelveRio.MVVM;
using VelnoNia;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public abstract class ADashboardDesignerViewModelBase: ViewModelBase, IDisposable, IIsEnabled
    {
        private bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }
        
        protected readonly IStarSettings _starSettings;
        
        protected readonly IStarMainPage _starMainPage;
        
        private readonly SafeHandle _handle = new SafeFileHandle(IntPtr.Zero, true);

        protected ADashboardDesignerViewModelBase(IStarSettings starSettings, IStarMainPage starMainPage)
        {
            _starSettings = starSettings ?? throw new ArgumentNullException(nameof(starSettings));
            _starMainPage = starMainPage ?? throw new ArgumentNullException(nameof(starMainPage));
            _starSettings.DesignerModeChanged += DesignerModeChanged;
            // Calls the virtual IsTabActive while derived constructors have not yet run, so
            // overrides see only the fields assigned here.
            IsEnabled = IsTabActive();
        }

        protected virtual bool IsTabActive()
        {
            return _starSettings.DesignerMode == EDesignerMode.Dashboard;
        }

        private void DesignerModeChanged(object sender, EDesignerMode e)
        {
            IsEnabled = IsTabActive();
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        private bool _disposed;

        /// <summary>
        /// The _disposed guard makes repeated calls no-ops. On the disposing path it releases the
        /// handle, clears both navigation handlers and detaches from DesignerModeChanged, so the
        /// settings no longer reference this view model.
        /// </summary>
        protected virtual void Dispose(bool pmDisposing)
        {
            if (_disposed) return;

            if (pmDisposing)
            {
                _handle.Dispose();

                OnNavigatedToHandler = null;
                OnNavigatedFromHandler = null;
                
                _starSettings.DesignerModeChanged -= DesignerModeChanged;
            }

            _disposed = true;
        }
    }
}
