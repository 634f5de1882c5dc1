/*
 * Hosts any given UserControl inside a popup shell and releases its handle once on Dispose; the
 * model pairs a fixed theme item with a result that is filled in later.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using CalvoVia.AllPower;
using CalvoVia.Themes;

namespace SolriNia.WPF.Graphic
{
    public partial class GraphicPopupControl : UserControl, IDisposable
    {
        #region Private Properties

        private bool rtDisposed = false;

        // Allocate the actual unmanaged resource.
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        #endregion //Private Properties

        public GraphicPopupControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent has created
        /// CtlContentControl before the given control is placed in it.
        /// </summary>
        public GraphicPopupControl(UserControl pmUserControl): this()
        {
            CtlContentControl.Content = pmUserControl;
        }
        #region IDisposable

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes a second Dispose a no-op, so the handle is released only once.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed == true)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }

        #endregion // IDisposable
    }

    public class GraphicPopupModel
    {
        public LanravanThemeItem LanravanThemeItem { get; }

        public AllPowerResult AllPowerResult { get; set; }

        /// <summary>
        /// The theme item is fixed at construction, while AllPowerResult starts null and is set
        /// later through its public setter.
        /// </summary>
        public GraphicPopupModel(LanravanThemeItem pmLanravanThemeItem)
        {
            LanravanThemeItem = pmLanravanThemeItem;

            AllPowerResult = null;
        }
    }
}
