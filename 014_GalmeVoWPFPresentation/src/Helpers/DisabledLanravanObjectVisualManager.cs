/*
 * Dims a WPF element while it is disabled by lowering its Opacity, and reapplies this when the
 * element loads and whenever IsEnabled changes. The constructor subscribes both handlers and
 * Dispose removes them; until then, the element's events keep this manager alive.
 */
using System;
using System.Windows;

namespace GalmeVo.WPF.Presentation.Helpers
{
    public class DisabledLanravanObjectVisualManager : IDisposable
    {
        private readonly FrameworkElement _lanravanObjectUiElement;
        private readonly double _disabledOpacity;

        public DisabledLanravanObjectVisualManager(FrameworkElement lanravanObjectUiElement, double disabledOpacity = .75)
        {
            _disabledOpacity = disabledOpacity;
            _lanravanObjectUiElement = lanravanObjectUiElement;

            // Loaded reapplies the opacity, so an element created disabled is dimmed once it
            // appears even if IsEnabled never changes.
            _lanravanObjectUiElement.Loaded += ManageOnLoadedLoaded;
            _lanravanObjectUiElement.IsEnabledChanged += ManageOnIsEnabledChanged;
        }

        private void ManageOnLoadedLoaded(object sender, RoutedEventArgs e)
        {
            this.ManageDisabledOpacity();
        }

        private void ManageOnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.ManageDisabledOpacity();
        }

        private void ManageOnLanravanEnabledChanged(object sender, bool e)
        {
            this.ManageDisabledOpacity();
        }

        private void ManageDisabledOpacity()
        {
            // Overwrites any Opacity set elsewhere: an enabled element gets 1, and a disabled one
            // gets the constructor value, 0.75 by default.
            _lanravanObjectUiElement.Opacity = _lanravanObjectUiElement.IsEnabled == true ? 1 : _disabledOpacity;

        }

        #region IDisposable

        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        private bool rtDisposed;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated calls do nothing; with pmDisposing false only the flag is set,
        /// and the element's handlers stay attached.
        /// </summary>
        protected virtual void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
                return;

            if (pmDisposing)
            {
                this.rtHandle.Dispose();

                _lanravanObjectUiElement.Loaded -= ManageOnLoadedLoaded;
                _lanravanObjectUiElement.IsEnabledChanged -= ManageOnIsEnabledChanged;
            }

            this.rtDisposed = true;
        }

        #endregion IDisposable
    }
}
