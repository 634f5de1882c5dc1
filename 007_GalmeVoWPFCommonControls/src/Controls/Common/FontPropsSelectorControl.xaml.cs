using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    ///     Interaction logic for FontPropsSelectorControl.xaml: bold and italic switches.
    /// </summary>
    public partial class FontPropsSelectorControl : UserControl, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        public FontPropsSelectorControl()
        {
            this.InitializeComponent();
        }

        /// <summary>Raised when the user switches bold or italic.</summary>
        public event ItemChanged OnItemChanged;

        public bool Bold
        {
            // IsChecked is nullable; an undetermined state reads as false.
            get => this.ToggleBold.IsChecked == true;
            set => this.ToggleBold.IsChecked = value;
        }

        public bool Italic
        {
            get => this.ToggleItalic.IsChecked == true;
            set => this.ToggleItalic.IsChecked = value;
        }

        public void Reset()
        {
            // Reset sets the toggles directly and raises no OnItemChanged, since that comes only
            // from a click.
            this.Bold = false;
            this.Italic = false;
        }

        private void ToggleButton_OnClick(object pmSender, RoutedEventArgs pmE)
        {
            // Nothing happens when no one is subscribed.
            OnItemChanged?.Invoke();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Later calls return here, so the handle is disposed only once.
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
