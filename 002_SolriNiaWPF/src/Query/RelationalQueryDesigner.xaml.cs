/*
 * Hosts the relational query designer markup and follows the standard dispose pattern around a
 * SafeHandle that it owns.
 */
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace SolriNia.WPF.Query
{
    /// <summary>
    /// Interaction logic for RelationalQueryDesigner.xaml
    /// </summary>
    public partial class RelationalQueryDesigner : UserControl, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        #region C-Tor(s)

        public RelationalQueryDesigner()
        {
            InitializeComponent();
        }

        #endregion

        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag makes repeated calls do nothing. The handle is released only on the
        /// explicit Dispose path, where pmDisposing is true.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed) return;
            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }
            this.rtDisposed = true;
        }

        #endregion
    }
}
