using BelveRio.MVVM;
using System;

namespace GalmeVo.WPF.CommonControls.Models.UltimateDesigner
{
    /// <summary>
    /// Holds only the flag that tells whether the panel shows columns or rows; IsColumns raises no
    /// change notification.
    /// </summary>
    public class ColumnOrRowPanelViewModel: ViewModelBase, IDisposable
    {
        public bool IsColumns { get; set; }
        #region Dispose

        /// <summary>
        /// Wraps a zero handle with ownership; it is released only through Dispose.
        /// </summary>
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Zusätzlicher Parameter zur Unterscheidung, ob die Objekte innerhalb von Disposed verwaltet werden dürfen.
        private void Dispose(bool pmDisposing)
        {
            // Prüfung, ob Dispose bereits aufgerufen wurde
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // Diese Handles können aufgeräumt werden...
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }

        #endregion
    }
}
