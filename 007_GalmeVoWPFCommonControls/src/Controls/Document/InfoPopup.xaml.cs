/*
 * A popup control whose text block shows the string passed to its constructor, with a dispose
 * pattern that releases a placeholder handle once.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace GalmeVo.WPF.CommonControls.Controls.Document
{
    /// <summary>
    /// Interaction logic for InfoPopup.xaml.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public partial class InfoPopup : IDisposable
    {
        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so TbText exists before the text is
        /// assigned.
        /// </summary>
        public InfoPopup(string pmText)
            :this()
        {
            TbText.Text = pmText;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InfoPopup()
        {
            InitializeComponent();
            
        }

        /// <summary>Dispose of resource(s).</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>dispose of resources.</summary>
        private void Dispose(bool pmDisposing) {
            // The flag makes repeated Dispose calls harmless and ensures the handle is released at
            // most once.
            if (rtDisposed) {
                return;
            }
            if (pmDisposing) {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }
        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);





    }
}
