/*
 * Menu view model for the ultimate designer tab whose only behaviour is the standard dispose
 * pattern, releasing its own handle once.
 */
using System;
using System.Runtime.InteropServices;
using BelveRio.MVVM;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.ViewModels.UltimateDesigner
{
    public class UltimateDesignerTabMenuViewModel : ViewModelBase, IDisposable
    {
        private readonly SafeHandle _handle = new SafeFileHandle(IntPtr.Zero, true);
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        private bool _disposed;
        
        /// <summary>
        /// Private and reached only from Dispose(), which then suppresses finalization; the flag
        /// makes repeat calls no-ops.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (_disposed) return;
            
            if (pmDisposing)
            {
                _handle.Dispose();
            }
            
            _disposed = true;
        }
    }
}
