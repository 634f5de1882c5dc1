using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    ///     Interaction logic for FontFamilySelectorControl.xaml: font name and size in points.
    /// </summary>
    public partial class FontFamilySelectorControl : UserControl, IDisposable
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        /// <summary>
        /// Preset sizes in points offered in the size list.
        /// </summary>
        private static readonly float[] FontSizes = { 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        public FontFamilySelectorControl()
        {
            this.InitializeComponent();
            // Names sorted by the current culture's string comparison.
            this.CbFontName.ItemsSource = Fonts.SystemFontFamilies.Select(x => x.Source).OrderBy(x => x).ToList();
            this.CbFontSize.ItemsSource = FontSizes;
        }

        /// <summary>The chosen font name; an empty string when none is chosen.</summary>
        public string FontName
        {
            get => this.CbFontName.SelectedItem as string ?? string.Empty;
            set => this.CbFontName.SelectedItem = value;
        }

        /// <summary>The chosen size; 0 when none is chosen or the typed text is no number.</summary>
        public float FontSizeInPoints
        {
            // Parsed with the current culture, as the setter writes it; for example 10.5 written
            // as "10,5" under a comma culture reads back as 10.5.
            get => float.TryParse(this.CbFontSize.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var size) ? size : 0f;
            set => this.CbFontSize.Text = value.ToString(CultureInfo.CurrentCulture);
        }

        public void Reset()
        {
            this.CbFontName.SelectedItem = null;
            // Empty text makes FontSizeInPoints read 0.
            this.CbFontSize.Text = string.Empty;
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
