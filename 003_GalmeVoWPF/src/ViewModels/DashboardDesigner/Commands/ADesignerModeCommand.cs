/*
 * Base for designer commands that are enabled only while the designer mode is Advanced. The
 * constructor subscribes to the settings' DesignerModeChanged event, and every mode change raises
 * CanExecuteChanged so bound controls query CanExecute again. Dispose removes that subscription.
 * Subclasses supply both Execute overloads and must call the base when they override
 * Dispose(bool).
 */
using VelnoNia.PresInterfaces;
using System;
using System.Windows.Input;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public abstract class ADesignerModeCommand : ICommand, IDisposable
    {
        protected readonly IStarSettings _starSettings;

        public ADesignerModeCommand(IStarSettings starSettings)
        {
            _starSettings = starSettings;
            _starSettings.DesignerModeChanged += _starSettings_DesignerModeChanged;
        }

        /// <summary>
        /// Fills in this command as sender and EventArgs.Empty as args, so callers can raise the
        /// event with no arguments.
        /// </summary>
        protected void InvokeCanExecuteChanged(object sender = null, EventArgs args = null)
        {
            CanExecuteChanged?.Invoke(sender ?? this, args ?? EventArgs.Empty);
        }

        private void _starSettings_DesignerModeChanged(object sender, EDesignerMode e)
        {
            InvokeCanExecuteChanged();
        }

        /// <summary>
        /// Subclasses narrow this by combining base.CanExecute with their own conditions.
        /// </summary>
        public virtual bool CanExecute(object parameter)
        {
            return _starSettings.DesignerMode == EDesignerMode.Advanced;
        }

        public abstract void Execute(object parameter);
        public abstract void Execute(object parameter, object parameter2);

        public event EventHandler CanExecuteChanged;

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        /// <summary>
        /// The rtDisposed guard makes a second call do nothing; the unsubscribe runs only when
        /// called with true.
        /// </summary>
        protected virtual void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();

                _starSettings.DesignerModeChanged -= _starSettings_DesignerModeChanged;
            }
            rtDisposed = true;
        }
    }
}
