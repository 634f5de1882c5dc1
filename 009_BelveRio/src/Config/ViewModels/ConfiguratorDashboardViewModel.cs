using Microsoft.Win32.SafeHandles;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.MVVM;
using VelnoNia.PresInterfaces;
using System;
using System.Runtime.InteropServices;
using Unity;

namespace BelveRio.Config.ViewModels
{
    /// <summary>
    /// View model for the dashboard configurator page. It exposes a three-state auto-scale checkbox
    /// and an IStarSettings reference. UpdateData forwards to UpdateConfiguratorSettings, and
    /// FillConfigurator is the entry point for loading the page.
    /// </summary>
    public class ConfiguratorDashboardViewModel : ViewModelBase, IDisposable
    {
        #region Construction

        public ConfiguratorDashboardViewModel()
        {
        }

        #endregion Construction

        /// <summary>
        /// The value is nullable so the checkbox can show an indeterminate state. The name string
        /// given to Set has to be edited whenever the property is renamed.
        /// </summary>
        public bool? GeneralCheckboxUserAutoScaleInDashboardIsChecked
        {
            get { return _generalCheckboxUserAutoScaleInDashboardIsChecked; }
            set
            {
                Set(ref _generalCheckboxUserAutoScaleInDashboardIsChecked, value, "GeneralCheckboxUserAutoScaleInDashboardIsChecked");
            }
        }
        private bool? _generalCheckboxUserAutoScaleInDashboardIsChecked;

        public IStarSettings StarSettings
        {
            get { return rtStarSettings; }
            // The private setter limits assignment to this class.
            private set { Set(ref rtStarSettings, value, "StarSettings"); }
        }
        private IStarSettings _starSettings;
        private IStarSettings rtStarSettings;

        public void FillConfigurator()
        {
        }

        public void UpdateData()
        {
            UpdateConfiguratorSettings();
        }

        private void UpdateConfiguratorSettings()
        {
        }

        #region DisposableSupport

        /// <summary>
        /// Dispose(true) releases this handle once. The rtDisposed flag makes every later Dispose
        /// call return at once.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        /// <summary>
        /// Dispose all member
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose already did the cleanup, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose member
        /// </summary>
        /// <param name="pmDisposing">dispose all members</param>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }

            this.rtDisposed = true;
        }

        #endregion DisposableSupport
    }
}
