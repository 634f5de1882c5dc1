/*
 * A user control that can wrap another UserControl as its content and implements the standard
 * dispose pattern. The only resource it releases is a SafeFileHandle built around a zero pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;


namespace SolriNia.WPF.Map
{
    public partial class MapPopupControl : UserControl, IDisposable 
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        public MapPopupControl()
        {
            this.InitializeComponent();
        }

        public MapPopupControl(UserControl pmUserControl)
            : this()
        {
            CtlContentControl.Content = pmUserControl;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(Boolean pmDisposing)
        {
            // The flag makes a second Dispose call a no-op. With false, only the flag is set and
            // the handle is left alone.
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }

    }
}
