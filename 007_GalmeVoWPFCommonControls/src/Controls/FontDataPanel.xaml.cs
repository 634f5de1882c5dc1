/*
 * Panel for editing a WinFontData. Init fills the font name list from a connector resolved through
 * a Unity container, fills a fixed size list, and hides style toggles according to the Can flags.
 * It then copies the given data into the controls. GetFontData writes the current selections back
 * into that same object and returns it, creating one if Init was never called. The list-taking
 * InitFonts overload only replaces the font names, and disposal releases a private handle once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using CalvoVia.Appearance;
using VelnoNia;
using PrinoVia;
using PrinoVia.Helpers;
using Syncfusion.Windows.Tools.Controls;
using Unity;
using Binding = System.Windows.Data.Binding;

namespace GalmeVo.WPF.CommonControls.Controls
{
    /// <summary>
    /// Interaction logic for FontDataPanel.xaml
    /// </summary>
    public partial class FontDataPanel : UserControl, IDisposable
    {
        private PresAppearance.WinFontData? rtFontData;
        private PrinoVia.WcfConnector? _wcfConnector;
        /// <summary>
        /// The three Can flags are read only in InitFonts, so set them before calling Init or
        /// InitFonts. A hidden toggle is still read by GetFontData.
        /// </summary>
        public bool CanBold { get; set; } = true;
        public bool CanItalic { get; set; } = true;
        public bool CanUnderline { get; set; } = true;
        private bool rtDisposed;

        /// <summary>
        /// Owned handle over IntPtr.Zero, released in Dispose(bool) on the disposing path.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        public FontDataPanel()
        {
            this.InitializeComponent();
        }

        public void InitFonts()
        {
            this.ComboBoxFontDataFontName.Items.Clear();
            // The connector is resolved anew on each call and cast with as, so an implementation
            // other than WcfConnector gives null here.
            this._wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            foreach (string fontName in _wcfConnector.StarHelper.StarGenSettings.AvailableFontNames)
            {
                ComboBoxFontDataFontName.Items.Add(fontName);
            }

            this.ComboBoxFontDataFontSize.Items.Clear();
            this.FillComboboxSize();

            if (!CanBold)
            {
                this.ToggleButtonFontDataBold.Visibility = Visibility.Collapsed;
            }

            if (!CanItalic)
            {
                this.ToggleButtonFontDataItalic.Visibility = Visibility.Collapsed;
            }

            if (!CanUnderline)
            {
                this.ToggleButtonFontDataUnderline.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Replaces only the name list; sizes, toggle visibility and the stored font data are left
        /// as they are.
        /// </summary>
        public void InitFonts(List<string> updatedFontNames)
        {
            this.ComboBoxFontDataFontName.Items.Clear();
            foreach (string fontName in updatedFontNames)
            {
                ComboBoxFontDataFontName.Items.Add(fontName);
            }
        }

        /// <summary>
        /// Order matters: the lists must be filled before FillFontData selects entries in them.
        /// </summary>
        public void Init(PresAppearance.WinFontData pmFontData)
        {
            this.InitFonts();
            this.rtFontData = pmFontData;
            this.FillFontData();
        }

        /// <summary>
        /// Only fields with a value are overwritten. With no name or size selected, or a toggle in
        /// its null state, the stored value is kept.
        /// </summary>
        public PresAppearance.WinFontData GetFontData()
        {
            if (this.rtFontData == null)
            {
                this.rtFontData = new PresAppearance.WinFontData();
            }

            var selectedItem = this.ComboBoxFontDataFontName.SelectedItem;
            if (selectedItem is string)
            {
                this.rtFontData.Name = selectedItem as string;
            }

            var fontData = this.ComboBoxFontDataFontSize.SelectedItem;
            if (fontData is string)
            {
                // The selected item is one of the strings added by FillComboboxSize, such as "12".
                this.rtFontData.SizeInPoints = float.Parse(fontData as string);
            }

            if (ToggleButtonFontDataBold.IsChecked.HasValue)
            {
                rtFontData.Bold = ToggleButtonFontDataBold.IsChecked.Value;
            }

            if (this.ToggleButtonFontDataItalic.IsChecked.HasValue)
            {
                rtFontData.Italic = ToggleButtonFontDataItalic.IsChecked.Value;
            }

            if (this.ToggleButtonFontDataUnderline.IsChecked.HasValue)
            {
                rtFontData.Underline = ToggleButtonFontDataUnderline.IsChecked.Value;
            }

            return this.rtFontData;
        }

        /// <summary>
        /// Fixed point sizes from 8 to 72, stored as strings. FillFontData selects by matching
        /// these exact strings.
        /// </summary>
        private void FillComboboxSize()
        {
            if (this.ComboBoxFontDataFontSize.Items != null)
            {
                this.ComboBoxFontDataFontSize.Items.Add("8");
                this.ComboBoxFontDataFontSize.Items.Add("9");
                this.ComboBoxFontDataFontSize.Items.Add("10");
                this.ComboBoxFontDataFontSize.Items.Add("11");
                this.ComboBoxFontDataFontSize.Items.Add("12");
                this.ComboBoxFontDataFontSize.Items.Add("13");
                this.ComboBoxFontDataFontSize.Items.Add("14");
                this.ComboBoxFontDataFontSize.Items.Add("16");
                this.ComboBoxFontDataFontSize.Items.Add("18");
                this.ComboBoxFontDataFontSize.Items.Add("20");
                this.ComboBoxFontDataFontSize.Items.Add("22");
                this.ComboBoxFontDataFontSize.Items.Add("24");
                this.ComboBoxFontDataFontSize.Items.Add("26");
                this.ComboBoxFontDataFontSize.Items.Add("30");
                this.ComboBoxFontDataFontSize.Items.Add("36");
                this.ComboBoxFontDataFontSize.Items.Add("48");
                this.ComboBoxFontDataFontSize.Items.Add("72");
            }
        }

        private void FillFontData()
        {
            if (this.rtFontData != null)
            {
                this.ToggleButtonFontDataBold.IsChecked      = rtFontData.Bold;
                this.ToggleButtonFontDataItalic.IsChecked    = rtFontData.Italic;
                this.ToggleButtonFontDataUnderline.IsChecked = rtFontData.Underline;

                // An empty name or a size of zero or less clears the corresponding selection.
                if (string.IsNullOrEmpty(this.rtFontData.Name))
                {
                    this.ComboBoxFontDataFontName.SelectedItem = null;
                }
                else
                {
                    this.ComboBoxFontDataFontName.SelectedItem = this.rtFontData.Name;
                }

                if (this.rtFontData.SizeInPoints <= 0)
                {
                    this.ComboBoxFontDataFontSize.SelectedItem = null;
                }
                else
                {
                    // Selection works by string equality with the list: 12f formats as "12" and
                    // matches, while 10.5 gives "10.5", which is not among the entries.
                    this.ComboBoxFontDataFontSize.SelectedItem = $"{this.rtFontData.SizeInPoints}";
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by rtDisposed, so repeated calls do nothing; the handle is released only when
        /// pmDisposing is true.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (this.rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                this.rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
