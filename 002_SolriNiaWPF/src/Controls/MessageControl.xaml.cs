/*
 * Shows a title and a message in two text blocks through write-only properties, and implements the
 * dispose pattern around a handle it creates itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;

namespace SolriNia.WPF.Controls
{
    public partial class MessageControl : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Wraps a zero pointer with ownsHandle set; it is released only through Dispose.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        private bool rtDisposed = false;

        public MessageControl()
        {
            InitializeComponent();
        }

        public string Title
        {
            set
            {
                TblTitle.Text = value;
            }
        }

        public string Message
        {
            set
            {
                TblMessage.Text = value;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by rtDisposed, so repeated calls do nothing; the handle is released only on the
        /// explicit Dispose path.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (disposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
