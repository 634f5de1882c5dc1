/*
 * A WPF dialog that gathers formatting options for a number of columns or rows: header and body
 * appearance templates, column width, a group id, period settings and a number format. The
 * constructor fills two appearance lists from the global templates on the WCF connector, putting a
 * localized "Without" default first. It wires the appearance combos and checkboxes only when such
 * templates exist; otherwise it disables those controls. Each checkbox, LostFocus and
 * SelectionChanged handler writes its result straight into a public property with a private
 * setter, which the caller reads once the dialog closes. Unchecking an option resets its property
 * to -1, null or false, and CanExecute goes through Validate, which requires at least one option
 * to be checked.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.StarAnalysisOptions;
using CalvoVia.Appearance;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs
{
    /// <summary>
    /// Interaction logic for AddAppearance.xaml
    /// </summary>
    public partial class AddAppearance
    {
        private bool isCol = false;
        /// <summary>
        /// Resolved from the Unity container in the constructor and used only to read the global
        /// appearance templates.
        /// </summary>
        private readonly VelnoNia.IWcfConnector _wcfConnector;
        /// <summary>
        /// Both lists end up holding the same PresAppearance objects in the same order, with the
        /// default entry at index 0.
        /// </summary>
        private List<PresAppearance> presAppearancesColRow;
        private List<PresAppearance> presAppearancesHeader;

        /// <summary>
        /// Set in the constructor to call Validate, so the dialog's command can run only while at
        /// least one option is checked.
        /// </summary>
        public Func<bool> CanExecute = null;

        #region properties
        public PresAppearance Appearance { get; private set; }
        public PresAppearance HeaderAppearance { get; private set; }
        /// <summary>
        /// -1 means no width is set. It starts at -1, and unchecking the width option puts it back
        /// to -1.
        /// </summary>
        public int ColWidth { get; private set; } = -1;
        public string GroupId { get; private set; }
        
        public bool SetPerioden { get; private set; }
        public int PeriodOffset { get; private set; }
        public EPLanravanPeriodOption PeriodSettings { get; private set; }
        public int YearOffset { get; private set; }
        
        public bool SetNumberFormat { get; private set; }
        public int NrDecimals { get; private set; }
        public ECellFormat CellFormat { get; private set; }
        public EScaleType ScaleType { get; private set; }
        #endregion

        /// <summary>
        /// count is used only in the title text, and withTemplate asks for the template combos to
        /// be offered at all.
        /// </summary>
        public AddAppearance(bool _isCol, int count, bool withTemplate)
        {
            InitializeComponent();
            presAppearancesColRow = new List<PresAppearance>();
            presAppearancesHeader = new List<PresAppearance>();

            // Because the lambda calls Validate on each query, it always reads the current
            // checkbox states and never a cached result.
            CanExecute = new Func<bool>(() =>
            {
                return Validate();
            });

            _wcfConnector = WcfStaticInstances.Container.Resolve<VelnoNia.IWcfConnector>();

            if (_isCol)
                tbTitle.Text += $" {ResourceExtensions.GetLocalized("Cols")} ({count})";
            else
                tbTitle.Text += $" {ResourceExtensions.GetLocalized("Rows")} ({count})";

            bool withAppearances = false;
            if (withTemplate)
            {
                // The ?. with > 0 treats both a null list and an empty one as having no templates,
                // so withAppearances stays false.
                if (_wcfConnector.StarGenSettings.GlobalAppearanceTemplates?.Count > 0)
                {
                    // 10.666667 is the WPF size of an 8-point font (8 × 96 / 72). Here it is
                    // stored as a point size, so FillPreviewText turns it into about 14.22
                    // device-independent units.
                    PresAppearance.WinFontData defaultFont = new PresAppearance.WinFontData()
                    {
                        Bold = false,
                        Italic = false,
                        SizeInPoints = 10.666667f,
                        Name = "Arial"
                    };

                    // The default entry uses the localized "Without" text as its key and is the
                    // one shown first in both combos.
                    PresAppearance defaultPres = new PresAppearance()
                    {
                        AppKey = ResourceExtensions.GetLocalized("Without"),
                        BackColor = StyleHelper.GetArgbColorFromBrush(Brushes.Transparent),
                        ForeColor = StyleHelper.GetArgbColorFromBrush(Brushes.Black),
                        TextHAlign = PresAppearance.HAlign.Default,
                        TextVAlign = PresAppearance.VAlign.Default,
                        FontData = defaultFont
                    };

                    //Default Appearance is added to Col-/RowTemplateList and headerAppearance
                    presAppearancesColRow.Add(defaultPres);
                    presAppearancesHeader.Add(defaultPres);

                    foreach (PresAppearance pres in _wcfConnector.StarGenSettings.GlobalAppearanceTemplates)
                    {
                        presAppearancesColRow.Add(pres);
                        presAppearancesHeader.Add(pres);
                    }
                    withAppearances = true;
                }
            }

            // Without templates the header and column/row appearance options are disabled and
            // unchecked, so Appearance and HeaderAppearance stay null.
            if (!withTemplate || !withAppearances)
            {
                cbHeader.IsEnabled = cmbHeader.IsEnabled = false;
                cbColRow.IsEnabled = cmbColRow.IsEnabled = false;
                cbHeader.IsChecked = cbColRow.IsChecked = false;
                tbHeader.Background = tbColRow.Background = Brushes.WhiteSmoke;
            }

            isCol = _isCol;
            GeneralHelper.FillComboWithEnum<EPLanravanPeriodOption>(cmbPeriodSettings);
            GeneralHelper.FillComboWithEnum<ECellFormat>(cmbCellFormat);
            GeneralHelper.FillComboWithEnum<EScaleType>(cmbScaleType);

            if(withTemplate && withAppearances)
            {
                if (_isCol)
                {
                    tbHeader.Text = ResourceExtensions.GetLocalized("ColHeaderFormat");
                    tbColRow.Text = ResourceExtensions.GetLocalized("ColFormat");

                    // These checkboxes are checked before their Checked and Unchecked handlers are
                    // attached near the end of the constructor, so this assignment does not run
                    // CbHeader_Checked or CbColRow_Checked.
                    cbColRow.IsChecked = cbHeader.IsChecked = true;
                }
                else
                {
                    tbHeader.Text = ResourceExtensions.GetLocalized("RowHeaderFormat");
                    tbColRow.Text = ResourceExtensions.GetLocalized("RowFormat");

                    cbHeader.IsChecked = cbColRow.IsChecked = cbGroupId.IsChecked = true;
                    // For rows the width option is turned off and locked, so ColWidth stays at -1.
                    cbWidth.IsChecked = false;
                    cbWidth.IsEnabled = false;
                    nupdWidth.IsEnabled = false;
                }

                //First Combobox = Header
                cmbHeader.ItemsSource = presAppearancesHeader;
                cmbHeader.DisplayMemberPath = "AppKey";
                // SelectedIndex is set before SelectionChanged is attached, so the handler does
                // not fire here. The preview and property are therefore set by hand just below.
                cmbHeader.SelectedIndex = 0;
                // Removing the handler before adding it keeps it from being attached twice.
                cmbHeader.SelectionChanged -= CmbHeader_SelectionChanged;
                cmbHeader.SelectionChanged += CmbHeader_SelectionChanged;

                FillPreviewText(presAppearancesHeader[0], tbHeader);
                Appearance = presAppearancesHeader[0];

                //Second Combobox = ColRow
                cmbColRow.ItemsSource = presAppearancesColRow;
                cmbColRow.DisplayMemberPath = "AppKey";
                cmbColRow.SelectedIndex = 0;
                cmbColRow.SelectionChanged -= CmbColRow_SelectionChanged;
                cmbColRow.SelectionChanged += CmbColRow_SelectionChanged;

                FillPreviewText(presAppearancesColRow[0], tbColRow);
                HeaderAppearance = presAppearancesColRow[0];

                cbHeader.Checked += CbHeader_Checked;
                cbHeader.Unchecked += CbHeader_Unchecked;

                cbColRow.Checked += CbColRow_Checked;
                cbColRow.Unchecked += CbColRow_Unchecked;
            }
        }

        private bool Validate()
        {
            // Any one checked option is enough. For example, only cbPerioden checked gives true,
            // and nothing checked falls through to the header checkbox alone.
            if (cbColRow.IsChecked.GetValueOrDefault() || cbGroupId.IsChecked.GetValueOrDefault() || cbWidth.IsChecked.GetValueOrDefault()
                || cbPerioden.IsChecked.GetValueOrDefault() || cbNumberFormat.IsChecked.GetValueOrDefault())
                return true;

            return cbHeader.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Copies an appearance's font, alignment, size and colors onto a TextBox so the user sees
        /// a live preview of the chosen template.
        /// </summary>
        private void FillPreviewText(PresAppearance presApp, System.Windows.Controls.TextBox tbPreview)
        {
            //Font
            tbPreview.FontStyle = presApp.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
            tbPreview.FontWeight = presApp.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;

            //TextHAlign
            switch (presApp.TextHAlign)
            {
                // Default maps to Center. Any value not listed here leaves the previous horizontal
                // alignment in place.
                case PresAppearance.HAlign.Default:
                    tbPreview.HorizontalContentAlignment = HorizontalAlignment.Center;
                    break;
                case PresAppearance.HAlign.Left:
                    tbPreview.HorizontalContentAlignment = HorizontalAlignment.Left;
                    break;
                case PresAppearance.HAlign.Center:
                    tbPreview.HorizontalContentAlignment = HorizontalAlignment.Center;
                    break;
                case PresAppearance.HAlign.Right:
                    tbPreview.HorizontalContentAlignment = HorizontalAlignment.Right;
                    break;
            }

            //TextVAlign
            switch (presApp.TextVAlign)
            {
                // Default and Middle both map to Center. Any value not listed here leaves the
                // previous vertical alignment in place.
                case PresAppearance.VAlign.Default:
                    tbPreview.VerticalContentAlignment = VerticalAlignment.Center;
                    break;
                case PresAppearance.VAlign.Top:
                    tbPreview.VerticalContentAlignment = VerticalAlignment.Top;
                    break;
                case PresAppearance.VAlign.Middle:
                    tbPreview.VerticalContentAlignment = VerticalAlignment.Center;
                    break;
                case PresAppearance.VAlign.Bottom:
                    tbPreview.VerticalContentAlignment = VerticalAlignment.Bottom;
                    break;
            }

            // A missing font name falls back to Arial, the same family as the default entry.
            if (!string.IsNullOrEmpty(presApp.FontData.Name))
                tbPreview.FontFamily = new FontFamily(presApp.FontData.Name);
            else
                tbPreview.FontFamily = new FontFamily("Arial");

            // Points are converted to device-independent pixels at 96 per inch, so 12 points × 96
            // / 72 = 16. A size of 0 or less uses 10.666667 directly, which is already in WPF
            // units.
            if (presApp.FontData.SizeInPoints > 0) //because this are points and not WPF device independed Pixel, we need to calculate:
                tbPreview.FontSize = presApp.FontData.SizeInPoints * 96.0 / 72.0;
            else
                tbPreview.FontSize = 10.666667f;

            tbPreview.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presApp.BackColor);
            tbPreview.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(presApp.ForeColor);
        }

        #region Events
        /// <summary>
        /// Setting index 0 raises SelectionChanged when the index was -1, and that refreshes the
        /// preview. HeaderAppearance is also set directly so it never depends on that event.
        /// </summary>
        private void CbHeader_Checked(object sender, RoutedEventArgs e)
        {
            if (cmbHeader != null)
            {
                cmbHeader.IsEnabled = true;
                cmbHeader.SelectedIndex = 0;
                HeaderAppearance = presAppearancesHeader[0];
            }
        }

        /// <summary>
        /// With the index set to -1, SelectionChanged sees a null SelectedItem and changes nothing.
        /// The property is then cleared, and the preview goes back to the default entry.
        /// </summary>
        private void CbHeader_Unchecked(object sender, RoutedEventArgs e)
        {
            cmbHeader.IsEnabled = false;
            cmbHeader.SelectedIndex = -1;
            HeaderAppearance = null;
            FillPreviewText(presAppearancesHeader[0], tbHeader);
        }

        private void CmbHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only for a ComboBoxAdv sender holding a PresAppearance. A null selection after
            // unchecking is ignored, so the cleared property stays null.
            if (sender is Syncfusion.Windows.Tools.Controls.ComboBoxAdv comboApp)
            {
                if (comboApp.SelectedItem is PresAppearance selectedPresApp)
                {
                    HeaderAppearance = selectedPresApp;
                    FillPreviewText(selectedPresApp, tbHeader);
                }
            }
        }

        /// <summary>
        /// Same pattern as the header checkbox, but for the body appearance and its preview.
        /// </summary>
        private void CbColRow_Checked(object sender, RoutedEventArgs e)
        {
            if (cmbColRow != null)
            {
                cmbColRow.IsEnabled = true;
                cmbColRow.SelectedIndex = 0;
                Appearance = presAppearancesColRow[0];
            }
        }

        /// <summary>
        /// Index -1 makes the following SelectionChanged a no-op, so Appearance stays null after
        /// this.
        /// </summary>
        private void CbColRow_Unchecked(object sender, RoutedEventArgs e)
        {
            cmbColRow.IsEnabled = false;
            cmbColRow.SelectedIndex = -1;
            Appearance = null;
            FillPreviewText(presAppearancesColRow[0], tbColRow);
        }

        /// <summary>
        /// Keeps Appearance and the column/row preview in step with the body combo.
        /// </summary>
        private void CmbColRow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is Syncfusion.Windows.Tools.Controls.ComboBoxAdv comboApp)
            {
                if (comboApp.SelectedItem is PresAppearance selectedPresApp)
                {
                    Appearance = selectedPresApp;
                    FillPreviewText(selectedPresApp, tbColRow);
                }
            }
        }

        private void CbWidth_Checked(object sender, RoutedEventArgs e)
        {
            nupdWidth.IsEnabled = true;
            // An empty up-down control leaves ColWidth unchanged.
            if (nupdWidth.Value.HasValue)
                ColWidth = (int)nupdWidth.Value.Value;
        }

        /// <summary>
        /// Unchecking restores the -1 value that means no width.
        /// </summary>
        private void CbWidth_Unchecked(object sender, RoutedEventArgs e)
        {
            nupdWidth.IsEnabled = false;
            ColWidth = -1;
        }

        /// <summary>
        /// Edits made while the option is checked reach ColWidth only when the control loses focus.
        /// An empty value keeps the last width.
        /// </summary>
        private void nupdWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            if (nupdWidth.Value.HasValue)
                ColWidth = (int)nupdWidth.Value.Value;
        }

        /// <summary>
        /// A null GroupId means no group is applied.
        /// </summary>
        private void CbGroupId_Unchecked(object sender, RoutedEventArgs e)
        {
            tbGroupId.IsEnabled = false;
            GroupId = null;
        }

        /// <summary>
        /// The text is taken at once, so a group id typed before checking still counts. Later edits
        /// come through TbGroupId_OnLostFocus.
        /// </summary>
        private void CbGroupId_Checked(object sender, RoutedEventArgs e)
        {
            tbGroupId.IsEnabled = true;
            GroupId = tbGroupId.Text;
        }

        private void TbGroupId_OnLostFocus(object sender, RoutedEventArgs e)
        {
            GroupId = tbGroupId.Text;
        }

        /// <summary>
        /// Clearing SetPerioden is enough. The offsets and period option keep their last values and
        /// must be ignored while it is false.
        /// </summary>
        private void CbPerioden_Unchecked(object sender, RoutedEventArgs e)
        {
            cmbPeriodSettings.IsEnabled = nupdPerOffset.IsEnabled = nupdYearOffset.IsEnabled = false;
            SetPerioden = false;
        }

        private void CbPerioden_Checked(object sender, RoutedEventArgs e)
        {
            cmbPeriodSettings.IsEnabled = nupdPerOffset.IsEnabled = nupdYearOffset.IsEnabled = true;
            // Both offsets start at -1 each time the option is checked, and the first period
            // option is selected. After that the properties update on LostFocus and
            // SelectionChanged.
            nupdPerOffset.Value = -1;
            nupdYearOffset.Value = -1;
            PeriodOffset = YearOffset = -1;
            // If the index was already 0, no SelectionChanged occurs and PeriodSettings keeps its
            // previous value.
            cmbPeriodSettings.SelectedIndex = 0;
            SetPerioden = true;
        }

        private void CmbPeriodSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Expects ComboBoxItem entries carrying the enum value in DataContext. Any other item
            // type leaves PeriodSettings unchanged.
            if (cmbPeriodSettings.SelectedItem is System.Windows.Controls.ComboBoxItem selItem)
                PeriodSettings = (EPLanravanPeriodOption)selItem.DataContext;
        }

        /// <summary>
        /// Each time it is checked, the number format goes back to the first cell format and scale
        /// type and to -1 decimals.
        /// </summary>
        private void CbNumberFormat_Checked(object sender, RoutedEventArgs e)
        {
            cmbCellFormat.IsEnabled = cmbScaleType.IsEnabled = nupdNrDecimals.IsEnabled = true;
            cmbCellFormat.SelectedIndex = 0;
            cmbScaleType.SelectedIndex = 0;
            nupdNrDecimals.Value = -1;
            NrDecimals = -1;
            SetNumberFormat = true;
        }

        /// <summary>
        /// Only the flag is cleared. CellFormat, ScaleType and NrDecimals keep their last values.
        /// </summary>
        private void CbNumberFormat_Unchecked(object sender, RoutedEventArgs e)
        {
            cmbCellFormat.IsEnabled = cmbScaleType.IsEnabled = nupdNrDecimals.IsEnabled = false;
            SetNumberFormat = false;
        }

        /// <summary>
        /// Same ComboBoxItem and DataContext convention as the period combo.
        /// </summary>
        private void CmbCellFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbCellFormat.SelectedItem is System.Windows.Controls.ComboBoxItem selItem)
                CellFormat = (ECellFormat)selItem.DataContext;
        }

        private void CmbScaleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbScaleType.SelectedItem is System.Windows.Controls.ComboBoxItem selItem)
                ScaleType = (EScaleType)selItem.DataContext;
        }

        /// <summary>
        /// Unlike the width control, an empty field is written back as 0. So clearing the box gives
        /// an offset of 0, not the initial -1.
        /// </summary>
        private void NupdPerOffset_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!nupdPerOffset.Value.HasValue)
                nupdPerOffset.Value = 0;

            PeriodOffset = (int)nupdPerOffset.Value.Value;
        }

        /// <summary>
        /// Same rule as the period offset: an empty field becomes 0 both in the control and in
        /// YearOffset.
        /// </summary>
        private void NupdYearOffset_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!nupdYearOffset.Value.HasValue)
                nupdYearOffset.Value = 0;

            YearOffset = (int)nupdYearOffset.Value.Value;
        }

        /// <summary>
        /// An empty decimals field becomes 0. -1 is kept only until the control first loses focus.
        /// </summary>
        private void NupdNrDecimals_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!nupdNrDecimals.Value.HasValue)
                nupdNrDecimals.Value = 0;

            NrDecimals = (int)nupdNrDecimals.Value.Value;
        }
        #endregion
    }
}
