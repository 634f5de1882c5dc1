using System;
using System.Windows;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Interaction logic for SingleRowPropertyHeaderSwitchControl.xaml
    /// </summary>
    public partial class SingleRowPropertyHeaderSwitchControl : IDisposable
    {
        /// <summary>
        /// Label plus toggle; the content below shows only while the toggle is on.
        /// </summary>
        public SingleRowPropertyHeaderSwitchControl()
        {
            this.InitializeComponent();
            this.CtlToggleSwitch.Checked += this.CtlToggleSwitchOnChecked;
            this.CtlToggleSwitch.Unchecked += this.CtlToggleSwitchOnUnchecked;
        }

        public delegate void SwitchedOff();
        
        public event SwitchedOff OnSwitchedOff;
        /// <summary>
        /// Setter only; every assigned control is forced to a 30-pixel minimum height and must not
        /// be null.
        /// </summary>
        public System.Windows.Controls.Control Content{
            set { 
                value.MinHeight = 30;
                this.CcContent.Content = value; 
            } 
        }

        public bool IsOn
        {
            // An indeterminate or null toggle state reads as off.
            get { return this.CtlToggleSwitch.IsChecked.GetValueOrDefault(); }
            set { this.CtlToggleSwitch.IsChecked = value; }
        }

        public string Label
        {
            set { this.TblLabel.Text = value; }
        }

        /// <summary>
        /// Overrides the 150-pixel default label column.
        /// </summary>
        public double LabelWidth
        {
            set
            {
                this.RowSwitchGrid.ColumnDefinitions[0].Width = new GridLength(value);
            }
        }

        private void CtlToggleSwitchOnChecked(
            object pmSender,
            RoutedEventArgs pmE
        )
        {
            this.CcContent.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Listeners hear only about switching off; switching on raises no event.
        /// </summary>
        private void CtlToggleSwitchOnUnchecked(
            object pmSender,
            RoutedEventArgs pmE
        )
        {
            this.CcContent.Visibility = Visibility.Collapsed;
            if (this.OnSwitchedOff != null)
            {
                this.OnSwitchedOff();
            }
        }

        #region IDisposable Implementation

        private bool rtDisposed = false;
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// See http://www.codeproject.com/Articles/15360/Implementing-IDisposable-and-the-Dispose-Pattern-P,
        /// only discipline required to implement the following pattern of code.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);       // Remove from the finalise queue
        }
        #endregion 

        /// <summary>
        /// Dispose (private so cannot be accessed by external callers).
        /// </summary>
        /// <param name="disposing">True if called from Dispose(), false this has been called from the runtime finalize method.</param>
        private void Dispose(bool disposing)
        {
            // If we're already disposed then don't execute the disposal code.  Prevents unmanaged resources being
            // cleaned twice (already happened once during Dispose).
            if (this.rtDisposed) return;

            // Handlers are removed only on explicit Dispose; afterwards the toggle no longer shows
            // or hides the content.
            if (disposing)
            {
                // Free the managed resources
                this.rtHandle.Dispose();

                // Clean the event listener handlers
                this.CtlToggleSwitch.Checked -= this.CtlToggleSwitchOnChecked;
                this.CtlToggleSwitch.Unchecked -= this.CtlToggleSwitchOnUnchecked;
            }

            // No unmanaged resources here so no need to do anything in the finalize case.

            this.rtDisposed = true;
        }
    }

}
