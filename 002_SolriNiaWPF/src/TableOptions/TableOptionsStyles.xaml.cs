/*
 * Edits the look of a table definition, section by section: general, header, row, alternate row,
 * basis row, aggregated row, row selector, cell and active cell. Each section has alignment combo
 * boxes, a font panel and three color buttons. The caller sets rtAllPowerResult and calls SetData,
 * which stores a clone, and then calls Init, which loads that clone into the controls, sets
 * tooltips and texts, and disables some sections for relational datasets. The user's edits live
 * only in the controls until UpdateData reads every section back into the clone, rebuilds the
 * border flags and stroke width, and passes the clone to the caller's callback. Each color button
 * keeps its color in its Background brush, and both its tooltip and the saved value are read from
 * that brush.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using Microsoft.Win32.SafeHandles;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using Syncfusion.Windows.Tools.Controls;
using Unity;
using Control = System.Windows.Controls.Control;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

// ReSharper disable PossibleNullReferenceException

namespace SolriNia.WPF.TableOptions
{
    /// <summary>
    /// Interaction logic for TableOptionsStyles.xaml
    /// </summary>
    public partial class TableOptionsStyles : UserControl, ISettingsView<PresTableDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Wraps IntPtr.Zero with ownsHandle set to true; nothing here reads it, and Dispose(bool)
        /// releases it.
        /// </summary>
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// The button whose color the picker is editing; ColorButton_Click sets it and writes the
        /// chosen brush back to it.
        /// </summary>
        Button rtActiveColorButton;
        /// <summary>
        /// Working copy of the definition made by SetData. FillOptions reads it into the controls
        /// (and may adjust its border colors), UpdateOptionsStyles overwrites it from the controls,
        /// and UpdateData hands it out. It stays null until SetData runs; FillOptions and
        /// UpdateOptionsStyles would then only log the resulting exception.
        /// </summary>
        PresTableDef rtTableDef;
        /// <summary>
        /// Must be set before Init: Init reads StarDataset.IsRelational from it outside any try
        /// block, so a null here makes Init throw after the controls are already filled.
        /// </summary>
        public AllPowerResult rtAllPowerResult;

        /// <summary>
        /// InitializeComponent creates the named controls used by every other method, so it has to
        /// come first; the dialog service is then resolved once from the static container and kept
        /// for the color picker.
        /// </summary>
        public TableOptionsStyles()
        {
            InitializeComponent();

            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }

        /// <summary>
        /// Resolved in the constructor and used by ColorButton_Click; ButtonReset_Click resolves
        /// its own instance from the container instead.
        /// </summary>
        readonly IDialogService _dialogService;

        /// <summary>
        /// Expects SetData and rtAllPowerResult to be set first. The InitFonts calls run before
        /// FillOptions writes font names and sizes into the same panels, and FillOptions runs
        /// before SetToolTipsColors because the tooltips are built from the button brushes that
        /// FillOptions assigns.
        /// </summary>
        public void Init()
        {
            LabelHeaderAppearancePanel.InitFonts();
            LabelRowAppearancePanel.InitFonts();
            LabelAlternativeRowAppearancePanel.InitFonts();
            LabelBasisRowAppearancePanel.InitFonts();
            LabelAggregatedRowAppearancePanel.InitFonts();

            LabelGeneralAppearancePanel.InitFonts();

            LabelAlternativeRowAppearancePanel.InitFonts();
            LabelBasisRowAppearancePanel.InitFonts();
            LabelAggregatedRowAppearancePanel.InitFonts();

            LabelRowSelectorAppearancePanel.InitFonts();
            LabelCellAppearancePanel.InitFonts();
            LabelActiveCellAppearancePanel.InitFonts();

            FillOptions();
            SetToolTipsColors();
            Localize();

            // For a relational dataset, every basis row, aggregated row and active cell control is
            // disabled, and so is the checkbox that switches those rows on; for other datasets
            // they are enabled.
            BasisRowAppearanceHorizontal.IsEnabled =
                !rtAllPowerResult.StarDataset.IsRelational;
            BasisRowAppearanceVertical.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            LabelBasisRowAppearancePanel.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            BasisRowAppearanceColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            BasisRowAppearanceBackgroundColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            BasisRowAppearanceBorderColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            BasisRowAppearanceReset.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            CheckBoxUseBasisAggregatedNeu.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;

            AggregatedRowAppearanceColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            AggregatedRowAppearanceBackgroundColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            AggregatedRowAppearanceBorderColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            AggregatedRowAppearanceReset.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            AggregatedRowAppearanceHorizontal.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            AggregatedRowAppearanceVertical.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            LabelAggregatedRowAppearancePanel.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            ActiveCellAppearanceHorizontal.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            ActiveCellAppearanceVertical.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            LabelActiveCellAppearancePanel.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            ActiveCellAppearanceColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            ActiveCellAppearanceBackgroundColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            ActiveCellAppearanceBorderColor.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;
            ActiveCellAppearanceReset.IsEnabled = !rtAllPowerResult.StarDataset.IsRelational;

            // The two grids follow the checkbox that FillOptions set from ApplyRowLevelApperance.
            // Because a disabled parent disables its children in WPF, a relational dataset keeps
            // those controls disabled even when this sets the grid enabled. IsChecked.Value
            // requires a non-null check state.
            GridBasisRowAppearance.IsEnabled = CheckBoxUseBasisAggregatedNeu.IsChecked.Value;
            GridAggregatedRowAppearance.IsEnabled = CheckBoxUseBasisAggregatedNeu.IsChecked.Value;
        }

        /// <summary>
        /// The clone keeps edits away from the caller's object until UpdateData returns it. This
        /// does not refresh the controls; Init (through FillOptions) must run afterwards to show
        /// the new data.
        /// </summary>
        public void SetData(PresTableDef data)
        {
            rtTableDef = ProtobufHelper.Clone(data);
        }

        /// <summary>
        /// Copies the controls into the clone first, so the callback always receives the current UI
        /// state. A null callback is skipped, but the clone is still updated.
        /// </summary>
        public void UpdateData(Action<PresTableDef> afterUpdateAction)
        {
            UpdateOptionsStyles();
            afterUpdateAction?.Invoke(rtTableDef);
        }

        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Picks the section to reset by the sender's x:Name; a name not listed does nothing.
        /// Because this is async void and nothing awaits it, any exception, including one from the
        /// confirmation dialog, is caught and logged here instead of escaping to the dispatcher.
        /// </summary>
        async void ButtonReset_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            try
            {
                if (pmSender is Button rtButton)
                {
                    switch (rtButton.Name)
                    {
                        // The general section also returns the border type to index 0 and the
                        // stroke width to index 0, which UpdateOptionsStyles saves as width 1.
                        case "GeneralAppearanceReset":
                            ResetSettings(GeneralAppearanceHorizontal, GeneralAppearanceVertical,
                                LabelGeneralAppearancePanel, GeneralAppearanceColor, GeneralAppearanceBorderColor,
                                GeneralAppearanceBackgroundColor);
                            GeneralBorderAppearance.SelectedIndex = 0;
                            ComboboxStrokeWidthNeu.SelectedIndex = 0;
                            break;
                        // The header reset also unchecks the header border option; the other
                        // sections reset only their alignment, font and colors.
                        case "HeaderAppearanceReset":
                            ResetSettings(HeaderAppearanceHorizontal, HeaderAppearanceVertical,
                                LabelHeaderAppearancePanel, HeaderAppearanceColor, HeaderAppearanceBorderColor,
                                HeaderAppearanceBackgroundColor);
                            CheckBoxUseHeaderBorder.IsChecked = false;
                            break;
                        case "RowAppearanceReset":
                            ResetSettings(RowAppearanceHorizontal, RowAppearanceVertical, LabelRowAppearancePanel,
                                RowAppearanceColor, RowAppearanceBorderColor, RowAppearanceBackgroundColor);
                            break;
                        case "CellAppearanceReset":
                            ResetSettings(CellAppearanceHorizontal, CellAppearanceVertical, LabelCellAppearancePanel,
                                CellAppearanceColor, CellAppearanceBorderColor, CellAppearanceBackgroundColor);
                            break;
                        case "ActiveCellAppearanceReset":
                            ResetSettings(ActiveCellAppearanceHorizontal, ActiveCellAppearanceVertical,
                                LabelActiveCellAppearancePanel, ActiveCellAppearanceColor,
                                ActiveCellAppearanceBorderColor, ActiveCellAppearanceBackgroundColor);
                            break;
                        case "AggregatedRowAppearanceReset":
                            ResetSettings(AggregatedRowAppearanceHorizontal, AggregatedRowAppearanceVertical,
                                LabelAggregatedRowAppearancePanel, AggregatedRowAppearanceColor,
                                AggregatedRowAppearanceBorderColor, AggregatedRowAppearanceBackgroundColor);
                            break;
                        case "AlternativeRowAppearanceReset":
                            ResetSettings(AlternativeRowAppearanceHorizontal, AlternativeRowAppearanceVertical,
                                LabelAlternativeRowAppearancePanel, AlternativeRowAppearanceColor,
                                AlternativeRowAppearanceBorderColor, AlternativeRowAppearanceBackgroundColor);
                            break;
                        case "BasisRowAppearanceReset":
                            ResetSettings(BasisRowAppearanceHorizontal, BasisRowAppearanceVertical,
                                LabelBasisRowAppearancePanel, BasisRowAppearanceColor, BasisRowAppearanceBorderColor,
                                BasisRowAppearanceBackgroundColor);
                            break;
                        case "RowSelectorAppearanceReset":
                            ResetSettings(RowSelectorAppearanceHorizontal, RowSelectorAppearanceVertical,
                                LabelRowSelectorAppearancePanel, RowSelectorAppearanceColor,
                                RowSelectorAppearanceBorderColor, RowSelectorAppearanceBackgroundColor);
                            break;
                        // Resets every section, but only after the user confirms in a dialog whose
                        // content is this wrapping text block.
                        case "AllAppearancesReset":
                            TextBlock rtTextBlockContent = new TextBlock
                            {
                                TextWrapping = TextWrapping.WrapWithOverflow,
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Text = ResourceExtensions.GetLocalized("ResetAllAppearances")
                            };
              
                            // The 400 by 200 dialog gets localized labels for its two buttons.
                            // Only DialogResult.Result1 performs the reset; any other result
                            // leaves all controls unchanged.
                            if (await WcfStaticInstances.Container.Resolve<IDialogService>().ShowDialogWithResultAsync(rtTextBlockContent,
                                    ResourceExtensions.GetLocalized("Reset"),
                                    ResourceExtensions.GetLocalized("cancel"), 400, 200) ==
                                DialogResult.Result1)
                            {
                                // Repeats the individual section resets in the same order,
                                // including the extra border type, stroke width and header border
                                // steps.
                                ResetSettings(GeneralAppearanceHorizontal, GeneralAppearanceVertical,
                                    LabelGeneralAppearancePanel, GeneralAppearanceColor, GeneralAppearanceBorderColor,
                                    GeneralAppearanceBackgroundColor);
                                GeneralBorderAppearance.SelectedIndex = 0;
                                ComboboxStrokeWidthNeu.SelectedIndex = 0;
                                ResetSettings(HeaderAppearanceHorizontal, HeaderAppearanceVertical,
                                    LabelHeaderAppearancePanel, HeaderAppearanceColor, HeaderAppearanceBorderColor,
                                    HeaderAppearanceBackgroundColor);
                                CheckBoxUseHeaderBorder.IsChecked = false;
                                ResetSettings(RowAppearanceHorizontal, RowAppearanceVertical, LabelRowAppearancePanel,
                                    RowAppearanceColor, RowAppearanceBorderColor, RowAppearanceBackgroundColor);
                                ResetSettings(CellAppearanceHorizontal, CellAppearanceVertical,
                                    LabelCellAppearancePanel, CellAppearanceColor, CellAppearanceBorderColor,
                                    CellAppearanceBackgroundColor);
                                ResetSettings(ActiveCellAppearanceHorizontal, ActiveCellAppearanceVertical,
                                    LabelActiveCellAppearancePanel, ActiveCellAppearanceColor,
                                    ActiveCellAppearanceBorderColor, ActiveCellAppearanceBackgroundColor);
                                ResetSettings(AggregatedRowAppearanceHorizontal, AggregatedRowAppearanceVertical,
                                    LabelAggregatedRowAppearancePanel, AggregatedRowAppearanceColor,
                                    AggregatedRowAppearanceBorderColor, AggregatedRowAppearanceBackgroundColor);
                                ResetSettings(AlternativeRowAppearanceHorizontal, AlternativeRowAppearanceVertical,
                                    LabelAlternativeRowAppearancePanel, AlternativeRowAppearanceColor,
                                    AlternativeRowAppearanceBorderColor, AlternativeRowAppearanceBackgroundColor);
                                ResetSettings(BasisRowAppearanceHorizontal, BasisRowAppearanceVertical,
                                    LabelBasisRowAppearancePanel, BasisRowAppearanceColor,
                                    BasisRowAppearanceBorderColor, BasisRowAppearanceBackgroundColor);
                                ResetSettings(RowSelectorAppearanceHorizontal, RowSelectorAppearanceVertical,
                                    LabelRowSelectorAppearancePanel, RowSelectorAppearanceColor,
                                    RowSelectorAppearanceBorderColor, RowSelectorAppearanceBackgroundColor);
                            }
                            break;
                    }
                }
            }
            catch (Exception rtE)
            {
                // Logs and swallows the error so a failed reset or dialog leaves the control
                // usable.
                Logger.Log(rtE);
            }
        }

        /// <summary>
        /// Opens the color picker seeded with the clicked button's current color. Any Button can be
        /// the sender, because the color is read from and written to that button's Background
        /// brush.
        /// </summary>
        void ColorButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            if (pmSender is Button)
            {
                rtActiveColorButton = pmSender as Button;
                // The `as` cast yields null when the background is not a SolidColorBrush, and that
                // null is passed to GetArgbColorFromBrush.
                ArgbColor rtColor = StyleHelper.GetArgbColorFromBrush((rtActiveColorButton.Background as SolidColorBrush));

                ColorPickerDialog colorPickerDialog = new ColorPickerDialog();
                colorPickerDialog.Init(rtColor);

                // Blocks this synchronous handler until the fixed-size (680 by 540) picker dialog
                // closes and then compares its result.
                if (_dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    DialogType = DialogType.SingleButtonsNoIcon,
                    Content = colorPickerDialog,
                    Width = 680,
                    Height = 540,
                    CanResize = false,
                    CanMaximize = false
                }).ConfigureAwait(true).GetAwaiter()
                    .GetResult() == DialogResult.Result1)
                {
                    // Only Result1 applies the picked color. All tooltips are then rebuilt, not
                    // only this button's tooltip, so its color name updates.
                    rtActiveColorButton.Background =
                        StyleHelper.GetSolidColorBrushFromArgbColor(colorPickerDialog.GetData());
                    SetToolTipsColors();
                }
            }
        }

        /// <summary>
        /// Moves the clone's values into the controls: the checkboxes, the border type and stroke
        /// width of the general section, then every section's appearance. Any exception is logged
        /// and stops the remaining steps.
        /// </summary>
        void FillOptions()
        {
            try
            {
                CheckBoxUseBasisAggregatedNeu.IsChecked = rtTableDef.ApplyRowLevelApperance;
                CheckBoxUseHeaderBorder.IsChecked = rtTableDef.UseHeaderBorderColor;
                // Reduces the four border flags to two: top or bottom set makes rtStarlightTop
                // true, and left or right set makes rtStarlightSides true.
                var rtStarlightTop = rtTableDef.StarlightBorderTop || rtTableDef.StarlightBorderBottom;
                var rtStarlightSides = rtTableDef.StarlightBorderLeft || rtTableDef.StarlightBorderRight;
                var rtCollectiveBorderColor = false;
                // rtCollectiveBorderColor is true only when the general border color is set, is
                // not transparent and no border flag is on. In that case the border type combo
                // shows index 1 further down.
                if (!rtTableDef.Appearance.BorderColor.isEmpty &&
                    !StyleHelper.IsTransparent(rtTableDef.Appearance.BorderColor))
                {
                    if (!rtStarlightTop && !rtStarlightSides)
                        rtCollectiveBorderColor = true;
                    else if (rtTableDef.Appearance.BorderColor.isEmpty && !rtTableDef.StarlightBorderColor.isEmpty)
                        rtTableDef.Appearance.BorderColor = rtTableDef.StarlightBorderColor;
                }

                // Only the general section gets a fallback: an empty back color shows as white
                // instead of the brush made from the empty color.
                GetControlsFromPresAppearance(rtTableDef.Appearance, GeneralAppearanceHorizontal,
                    GeneralAppearanceVertical, LabelGeneralAppearancePanel, GeneralAppearanceColor,
                    GeneralAppearanceBorderColor, GeneralAppearanceBackgroundColor, Colors.White);

                // A non-empty, non-transparent StarlightBorderColor replaces the border button
                // color that the line above took from Appearance.BorderColor. Otherwise, if the
                // general border color is empty, the button gets the brush that
                // GetSolidColorBrushFromHexValue builds from the literal shown.
                if (!rtTableDef.StarlightBorderColor.isEmpty &&
                    !StyleHelper.IsTransparent(rtTableDef.StarlightBorderColor))
                {
                    GeneralAppearanceBorderColor.Background =
                        StyleHelper.GetSolidColorBrushFromArgbColor(rtTableDef.StarlightBorderColor);
                }
                else if (rtTableDef.Appearance.BorderColor.isEmpty)
                {
                    GeneralAppearanceBorderColor.Background =
                        StyleHelper.GetSolidColorBrushFromHexValue("x00000000");
                }

                // Index mapping used here and reversed in UpdateOptionsStyles: 0 means no flags, 1
                // all four, 2 left and right, 3 top and bottom. For example, Top alone gives
                // rtStarlightTop true and rtStarlightSides false, so index 3 is chosen, which
                // UpdateOptionsStyles then saves as Top and Bottom. In the collective case,
                // StarlightBorderColor also takes the general border color if it was empty or
                // transparent.
                if (rtCollectiveBorderColor)
                {
                    GeneralBorderAppearance.SelectedIndex = 1;

                    if (rtTableDef.StarlightBorderColor.isEmpty ||
                        StyleHelper.IsTransparent(rtTableDef.StarlightBorderColor))
                        rtTableDef.StarlightBorderColor = rtTableDef.Appearance.BorderColor;
                }
                else if (!rtStarlightTop && !rtStarlightSides)
                    GeneralBorderAppearance.SelectedIndex = 0;
                else if (rtStarlightTop && rtStarlightSides)
                    GeneralBorderAppearance.SelectedIndex = 1;
                else if (rtStarlightSides)
                    GeneralBorderAppearance.SelectedIndex = 2;
                else if (rtStarlightTop)
                    GeneralBorderAppearance.SelectedIndex = 3;
                // Stroke width N selects index N − 1. For example, width 3 selects index 2, and
                // width 0 gives −1 (no selection), which UpdateOptionsStyles saves back as 0.
                ComboboxStrokeWidthNeu.SelectedIndex = rtTableDef.StarlightBorderStrokeWidth - 1;

                // Only the general and header sections keep a visible border color button. Each
                // other section's border button is collapsed before it is filled, although its
                // value is still loaded and later saved.
                GetControlsFromPresAppearance(rtTableDef.HeaderAppearance, HeaderAppearanceHorizontal,
                    HeaderAppearanceVertical, LabelHeaderAppearancePanel, HeaderAppearanceColor,
                    HeaderAppearanceBorderColor, HeaderAppearanceBackgroundColor);
                RowAppearanceBorderColor.Visibility = Visibility.Collapsed;
                GetControlsFromPresAppearance(rtTableDef.RowAppearance, RowAppearanceHorizontal,
                    RowAppearanceVertical, LabelRowAppearancePanel, RowAppearanceColor,
                    RowAppearanceBorderColor, RowAppearanceBackgroundColor);
                CellAppearanceBorderColor.Visibility = Visibility.Collapsed;
                GetControlsFromPresAppearance(rtTableDef.CellAppearance, CellAppearanceHorizontal,
                    CellAppearanceVertical, LabelCellAppearancePanel, CellAppearanceColor,
                    CellAppearanceBorderColor, CellAppearanceBackgroundColor);
                ActiveCellAppearanceBorderColor.Visibility = Visibility.Collapsed;
                GetControlsFromPresAppearance(rtTableDef.ActiveCellAppearance, ActiveCellAppearanceHorizontal,
                    ActiveCellAppearanceVertical, LabelActiveCellAppearancePanel, ActiveCellAppearanceColor,
                    ActiveCellAppearanceBorderColor, ActiveCellAppearanceBackgroundColor);
                AggregatedRowAppearanceBorderColor.Visibility = Visibility.Collapsed;
                GetControlsFromPresAppearance(rtTableDef.AggregatedRowAppearance, AggregatedRowAppearanceHorizontal,
                    AggregatedRowAppearanceVertical, LabelAggregatedRowAppearancePanel,
                    AggregatedRowAppearanceColor, AggregatedRowAppearanceBorderColor,
                    AggregatedRowAppearanceBackgroundColor);
                AlternativeRowAppearanceBorderColor.Visibility = Visibility.Collapsed;
                GetControlsFromPresAppearance(rtTableDef.AlternateRowAppearance, AlternativeRowAppearanceHorizontal,
                    AlternativeRowAppearanceVertical, LabelAlternativeRowAppearancePanel,
                    AlternativeRowAppearanceColor, AlternativeRowAppearanceBorderColor,
                    AlternativeRowAppearanceBackgroundColor);
                BasisRowAppearanceBorderColor.Visibility = Visibility.Collapsed;
                GetControlsFromPresAppearance(rtTableDef.BasisRowAppearance, BasisRowAppearanceHorizontal,
                    BasisRowAppearanceVertical, LabelBasisRowAppearancePanel, BasisRowAppearanceColor,
                    BasisRowAppearanceBorderColor, BasisRowAppearanceBackgroundColor);
                RowSelectorAppearanceBorderColor.Visibility = Visibility.Collapsed;
                GetControlsFromPresAppearance(rtTableDef.RowSelectorAppearance, RowSelectorAppearanceHorizontal,
                    RowSelectorAppearanceVertical, LabelRowSelectorAppearancePanel, RowSelectorAppearanceColor,
                    RowSelectorAppearanceBorderColor, RowSelectorAppearanceBackgroundColor);
            }
            catch (Exception rtE)
            {
                Logger.Log(rtE);
            }
        }

        /// <summary>
        /// Copies one PresAppearance into one section's controls. When the appearance is null or
        /// isEmpty, nothing is touched and the controls keep their current state, for example the
        /// XAML defaults.
        /// </summary>
        void GetControlsFromPresAppearance(PresAppearance pmPresAppearance, ComboBoxAdv pmHorizontal,
            ComboBoxAdv pmVertical, FontDataPanel pmFontDataPanel, Button pmColorButton, Button pmBorderColorButton,
            Button pmBackgroundColorButton, Color? fallbackBackgroundColorIfEmpty = null)
        {
            var rtNewPresAppearance = pmPresAppearance;
            if (rtNewPresAppearance != null && !rtNewPresAppearance.isEmpty)
            {
                // Every color goes through its button's Background brush, which SetToolTipsColors
                // and GetPresAppearanceFromControls read later.
                pmColorButton.Background =
                    StyleHelper.GetSolidColorBrushFromArgbColor(rtNewPresAppearance.ForeColor);
                pmBorderColorButton.Background =
                    StyleHelper.GetSolidColorBrushFromArgbColor(rtNewPresAppearance.BorderColor);
                // When a fallback is given and the back color is empty, the fallback color is
                // used. Without a fallback, an empty back color is converted like any other color.
                if (fallbackBackgroundColorIfEmpty.HasValue)
                    pmBackgroundColorButton.Background = rtNewPresAppearance.BackColor.isEmpty
                        ? new SolidColorBrush(fallbackBackgroundColorIfEmpty.Value)
                        : StyleHelper.GetSolidColorBrushFromArgbColor(rtNewPresAppearance.BackColor);
                else pmBackgroundColorButton.Background =
                    StyleHelper.GetSolidColorBrushFromArgbColor(rtNewPresAppearance.BackColor);

                // Copies the bold, italic and underline states straight into the font panel's
                // toggle buttons.
                pmFontDataPanel.ToggleButtonFontDataBold.IsChecked = rtNewPresAppearance.FontData.Bold;
                pmFontDataPanel.ToggleButtonFontDataItalic.IsChecked = rtNewPresAppearance.FontData.Italic;
                pmFontDataPanel.ToggleButtonFontDataUnderline.IsChecked = rtNewPresAppearance.FontData.Underline;
                // A missing font name leaves the selection alone and shows the localized
                // placeholder text instead.
                if (string.IsNullOrEmpty(rtNewPresAppearance.FontData.Name))
                    pmFontDataPanel.ComboBoxFontDataFontName.DefaultText =
                        ResourceExtensions.GetLocalized("FontName");
                else
                    pmFontDataPanel.ComboBoxFontDataFontName.SelectedItem = rtNewPresAppearance.FontData.Name;
                // A size of zero or below counts as unset and shows the size placeholder.
                if (rtNewPresAppearance.FontData.SizeInPoints <= 0f)
                    pmFontDataPanel.ComboBoxFontDataFontSize.DefaultText =
                        ResourceExtensions.GetLocalized("FontSize");
                else
                {
                    // The combo item is first selected by the size text read from
                    // Font.SizeInPoints, then by index from the truncated FontData size. The index
                    // list is 8 through 14, then even sizes 16 to 32, then 36, 48 and 72. For
                    // example, 12 selects index 4 and 10.5 truncates to 10, selecting index 2. A
                    // size not in the list, such as 15, leaves only the text-based selection.
                    pmFontDataPanel.ComboBoxFontDataFontSize.SelectedItem =
                        rtNewPresAppearance.Font.SizeInPoints.ToString();
                    switch ((int)rtNewPresAppearance.FontData.SizeInPoints)
                    {
                        case 8: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 0; break;
                        case 9: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 1; break;
                        case 10: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 2; break;
                        case 11: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 3; break;
                        case 12: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 4; break;
                        case 13: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 5; break;
                        case 14: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 6; break;
                        case 16: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 7; break;
                        case 18: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 8; break;
                        case 20: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 9; break;
                        case 22: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 10; break;
                        case 24: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 11; break;
                        case 26: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 12; break;
                        case 28: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 13; break;
                        case 30: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 14; break;
                        case 32: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 15; break;
                        case 36: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 16; break;
                        case 48: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 17; break;
                        case 72: pmFontDataPanel.ComboBoxFontDataFontSize.SelectedIndex = 18; break;
                    }
                }

                // The combo items are ordered left, center, right and top, middle, bottom. Any
                // other value sets index −1, which clears the selection.
                switch ((int)rtNewPresAppearance.TextHAlign)
                {
                    case (int)PresAppearance.HAlign.Left: pmHorizontal.SelectedIndex = 0; break;
                    case (int)PresAppearance.HAlign.Center: pmHorizontal.SelectedIndex = 1; break;
                    case (int)PresAppearance.HAlign.Right: pmHorizontal.SelectedIndex = 2; break;
                    default: pmHorizontal.SelectedIndex = -1; break;
                }

                switch ((int)rtNewPresAppearance.TextVAlign)
                {
                    case (int)PresAppearance.VAlign.Top: pmVertical.SelectedIndex = 0; break;
                    case (int)PresAppearance.VAlign.Middle: pmVertical.SelectedIndex = 1; break;
                    case (int)PresAppearance.VAlign.Bottom: pmVertical.SelectedIndex = 2; break;
                    default: pmVertical.SelectedIndex = -1; break;
                }
            }
        }

        /// <summary>
        /// Builds a new PresAppearance from one section's controls; UpdateOptionsStyles calls it
        /// once per section. The button and panel parameters may be null, and each one then gets a
        /// fixed empty value.
        /// </summary>
        PresAppearance GetPresAppearanceFromControls(ComboBoxAdv pmHorizontal, ComboBoxAdv pmVertical,
            FontDataPanel pmFontDataPanel, Button pmColorButton, Button pmBorderColorButton,
            Button pmBackgroundColorButton)
        {
            PresAppearance rtNewPresAppearance = new PresAppearance();
            ComboBoxItemAdv rtAlignment;

            // Alignment is read from the selected item's Content text. A null selection or an item
            // that is not a ComboBoxItemAdv leaves TextHAlign at the new object's default, and
            // unmatched text gives aNone. The item text must therefore stay "Left", "Center" and
            // "Right" in the XAML.
            rtAlignment = pmHorizontal.SelectedItem as ComboBoxItemAdv;
            if (rtAlignment?.Content != null)
            {
                switch (rtAlignment.Content.ToString())
                {
                    case "Left":
                        rtNewPresAppearance.TextHAlign = PresAppearance.HAlign.aLeft;
                        break;
                    case "Center":
                        rtNewPresAppearance.TextHAlign = PresAppearance.HAlign.aCenter;
                        break;
                    case "Right":
                        rtNewPresAppearance.TextHAlign = PresAppearance.HAlign.aRight;
                        break;
                    default:
                        rtNewPresAppearance.TextHAlign = PresAppearance.HAlign.aNone;
                        break;
                }
            }

            // Same rule for vertical alignment, matching "Top", "Middle" and "Bottom".
            rtAlignment = pmVertical.SelectedItem as ComboBoxItemAdv;
            if (rtAlignment?.Content != null)
            {
                switch (rtAlignment.Content.ToString())
                {
                    case "Top":
                        rtNewPresAppearance.TextVAlign = PresAppearance.VAlign.aTop;
                        break;
                    case "Middle":
                        rtNewPresAppearance.TextVAlign = PresAppearance.VAlign.aMiddle;
                        break;
                    case "Bottom":
                        rtNewPresAppearance.TextVAlign = PresAppearance.VAlign.aBottom;
                        break;
                    default:
                        rtNewPresAppearance.TextVAlign = PresAppearance.VAlign.aNone;
                        break;
                }
            }

            // A transparent white font color (R, G and B 255, alpha 0), which ResetSettings gives
            // every section except the general one, is saved as the all-zero ArgbColor, the same
            // value stored when there is no button.
            if (pmColorButton != null)
            {
                rtNewPresAppearance.ForeColor = StyleHelper.GetArgbColorFromBrush(pmColorButton.Background);
                if (rtNewPresAppearance.ForeColor.R == 255 && rtNewPresAppearance.ForeColor.G == 255 &&
                    rtNewPresAppearance.ForeColor.B == 255 && rtNewPresAppearance.ForeColor.A == 0)
                    rtNewPresAppearance.ForeColor = new ArgbColor(0, 0, 0, 0);
                
            }
            else rtNewPresAppearance.ForeColor = new ArgbColor(0, 0, 0, 0);

            // A missing border button saves the color parsed from "#00FFFFFF", and a missing
            // background button saves the all-zero color.
            if (pmBorderColorButton != null)
                rtNewPresAppearance.BorderColor = StyleHelper.GetArgbColorFromBrush(pmBorderColorButton.Background);
            else rtNewPresAppearance.BorderColor = StyleHelper.GetArgbColorFromHexValue("#00FFFFFF");

            if (pmBackgroundColorButton != null)
                rtNewPresAppearance.BackColor =
                    StyleHelper.GetArgbColorFromBrush(pmBackgroundColorButton.Background);
            else rtNewPresAppearance.BackColor = new ArgbColor(0, 0, 0, 0);

            // The bold and italic states decide whether all three flags are copied; if either is
            // null, all three are saved as false.
            if (pmFontDataPanel != null)
            {
                if (pmFontDataPanel.ToggleButtonFontDataBold.IsChecked != null &&
                    pmFontDataPanel.ToggleButtonFontDataItalic.IsChecked != null)
                {
                    rtNewPresAppearance.FontData.Bold = (bool)pmFontDataPanel.ToggleButtonFontDataBold.IsChecked;
                    rtNewPresAppearance.FontData.Italic = (bool)pmFontDataPanel.ToggleButtonFontDataItalic.IsChecked;
                    rtNewPresAppearance.FontData.Underline = (bool)pmFontDataPanel.ToggleButtonFontDataUnderline.IsChecked;
                }
                else
                {
                    rtNewPresAppearance.FontData.Bold = false;
                    rtNewPresAppearance.FontData.Italic = false;
                    rtNewPresAppearance.FontData.Underline = false;
                }

                // An unselected font name is saved as null, which GetControlsFromPresAppearance
                // shows again as the placeholder.
                if (pmFontDataPanel.ComboBoxFontDataFontName.SelectedItem != null)
                    rtNewPresAppearance.FontData.Name = pmFontDataPanel.ComboBoxFontDataFontName.SelectedItem.ToString();
                else rtNewPresAppearance.FontData.Name = null;
                // The size is parsed from the selected item's text with float.Parse, which uses
                // the current culture. Text that does not parse throws, and UpdateOptionsStyles'
                // catch logs it and skips the sections after this one. No selection saves 0, shown
                // later as the size placeholder.
                if (pmFontDataPanel.ComboBoxFontDataFontSize.SelectedItem != null)
                    rtNewPresAppearance.FontData.SizeInPoints = float.Parse(pmFontDataPanel.ComboBoxFontDataFontSize.SelectedItem.ToString()!);
                else rtNewPresAppearance.FontData.SizeInPoints = 0;
            }

            return rtNewPresAppearance;
        }

        /// <summary>
        /// Fills section titles, checkbox captions and the alignment placeholders from localized
        /// resources. It runs from both Init and the Loaded handler, so the texts are set whichever
        /// comes first. The general section's alignment combos get no placeholder here.
        /// </summary>
        void Localize()
        {
            LabelGeneralAppearanceNeu.Text = ResourceExtensions.GetLocalized("General");

            LabelHeaderAppearanceNeu.Text = ResourceExtensions.GetLocalized("ColHeader");
            HeaderAppearanceHorizontal.DefaultText = ResourceExtensions.GetLocalized("Horizontal");
            HeaderAppearanceVertical.DefaultText = ResourceExtensions.GetLocalized("Vertical");

            LabelRowAppearanceNeu.Text = ResourceExtensions.GetLocalized("Row");
            RowAppearanceHorizontal.DefaultText = ResourceExtensions.GetLocalized("Horizontal");
            RowAppearanceVertical.DefaultText = ResourceExtensions.GetLocalized("Vertical");

            LabelAlternateRowAppearanceNeu.Text = ResourceExtensions.GetLocalized("AlternativeRow");
            AlternativeRowAppearanceHorizontal.DefaultText = ResourceExtensions.GetLocalized("Horizontal");
            AlternativeRowAppearanceVertical.DefaultText = ResourceExtensions.GetLocalized("Vertical");

            LabelBasisRowAppearanceNeu.Text = ResourceExtensions.GetLocalized("BasisRow");
            BasisRowAppearanceHorizontal.DefaultText = ResourceExtensions.GetLocalized("Horizontal");
            BasisRowAppearanceVertical.DefaultText = ResourceExtensions.GetLocalized("Vertical");

            LabelAggregatedRowAppearanceNeu.Text = ResourceExtensions.GetLocalized("AggregatedRow");
            CheckBoxUseBasisAggregatedNeu.Content = ResourceExtensions.GetLocalized("UseBaseAggregated");
            CheckBoxUseHeaderBorder.Content = ResourceExtensions.GetLocalized("UseHeaderBorder");
            AggregatedRowAppearanceHorizontal.DefaultText = ResourceExtensions.GetLocalized("Horizontal");
            AggregatedRowAppearanceVertical.DefaultText = ResourceExtensions.GetLocalized("Vertical");

            LabelRowSelectorAppearanceNeu.Text = ResourceExtensions.GetLocalized("RowSelector");
            RowSelectorAppearanceHorizontal.DefaultText = ResourceExtensions.GetLocalized("Horizontal");
            RowSelectorAppearanceVertical.DefaultText = ResourceExtensions.GetLocalized("Vertical");

            LabelCellAppearanceNeu.Text = ResourceExtensions.GetLocalized("Cell");
            CellAppearanceHorizontal.DefaultText = ResourceExtensions.GetLocalized("Horizontal");
            CellAppearanceVertical.DefaultText = ResourceExtensions.GetLocalized("Vertical");

            LabelActiveCellAppearanceNeu.Text = ResourceExtensions.GetLocalized("ActiveCell");
            ActiveCellAppearanceHorizontal.DefaultText = ResourceExtensions.GetLocalized("Horizontal");
            ActiveCellAppearanceVertical.DefaultText = ResourceExtensions.GetLocalized("Vertical");

            LabelResetAllAppearances.Text = ResourceExtensions.GetLocalized("ResetAllAppearances");

            LabelStrokeWidthNeu.Text = ResourceExtensions.GetLocalized("StrokeWidth");
        }

        /// <summary>
        /// Restores one section's default look: no alignment, plain font with placeholder texts,
        /// default colors. It then rebuilds only the three tooltips of that section.
        /// </summary>
        void ResetSettings(ComboBoxAdv pmHorizontal, ComboBoxAdv pmVertical, FontDataPanel pmFontDataPanel,
            Button pmColorButton, Button pmBorderColorButton, Button pmBackgroundColorButton)
        {
            pmHorizontal.SelectedItem = null;
            pmVertical.SelectedItem = null;
            pmFontDataPanel.ToggleButtonFontDataBold.IsChecked = false;
            pmFontDataPanel.ToggleButtonFontDataItalic.IsChecked = false;
            pmFontDataPanel.ToggleButtonFontDataUnderline.IsChecked = false;
            pmFontDataPanel.ComboBoxFontDataFontName.SelectedItem = null;
            pmFontDataPanel.ComboBoxFontDataFontName.DefaultText = ResourceExtensions.GetLocalized("FontName");
            pmFontDataPanel.ComboBoxFontDataFontSize.SelectedItem = null;
            pmFontDataPanel.ComboBoxFontDataFontSize.DefaultText = ResourceExtensions.GetLocalized("FontSize");
            // The general section resets to an opaque black font color. Every other section resets
            // to transparent white, which GetPresAppearanceFromControls saves as the all-zero
            // color.
            if (pmColorButton.Name.Equals("GeneralAppearanceColor"))
                pmColorButton.Background =
                    StyleHelper.GetSolidColorBrushFromArgbColor(StyleHelper.GetArgbColorFromHexValue("#FF000000"));
            else
                pmColorButton.Background =
                    StyleHelper.GetSolidColorBrushFromArgbColor(StyleHelper.GetArgbColorFromHexValue("#00FFFFFF"));
            // Border and background both reset to the color parsed from "#00000000".
            pmBorderColorButton.Background =
                StyleHelper.GetSolidColorBrushFromArgbColor(StyleHelper.GetArgbColorFromHexValue("#00000000"));
            pmBackgroundColorButton.Background =
                StyleHelper.GetSolidColorBrushFromArgbColor(StyleHelper.GetArgbColorFromHexValue("#00000000"));

            // Each tooltip is rebuilt right after its brush changes, so it names the reset color.
            SetToolTipsColors(pmColorButton, ResourceExtensions.GetLocalized("FontColor") + ":\n");
            SetToolTipsColors(pmBorderColorButton, ResourceExtensions.GetLocalized("BorderColor") + ":\n");
            SetToolTipsColors(pmBackgroundColorButton, ResourceExtensions.GetLocalized("BackgroundColor") + ":\n");
        }

        /// <summary>
        /// Sets the tooltip to the prefix followed by the name of the button's background color. A
        /// background that is not a SolidColorBrush fails the cast; the error is logged and the old
        /// tooltip stays.
        /// </summary>
        void SetToolTipsColors(Button pmButton, string pmString)
        {
            try
            {
                pmButton.SetValue(ToolTipService.ToolTipProperty,
                    pmString + StyleHelper.GetColorName((SolidColorBrush)(pmButton.Background)));
            }
            catch (Exception rtE)
            {
                Logger.Log(rtE);
            }
        }

        /// <summary>
        /// Rebuilds all 27 color tooltips (font, border and background for each of the nine
        /// sections). An error on one button is caught inside the single-button overload, so the
        /// others still update; this outer catch only sees errors from building the prefixes.
        /// </summary>
        void SetToolTipsColors()
        {
            try
            {
                var rtFontColorString = ResourceExtensions.GetLocalized("FontColor") + ":\n";
                SetToolTipsColors(GeneralAppearanceColor, rtFontColorString);
                SetToolTipsColors(HeaderAppearanceColor, rtFontColorString);
                SetToolTipsColors(RowAppearanceColor, rtFontColorString);
                SetToolTipsColors(CellAppearanceColor, rtFontColorString);
                SetToolTipsColors(ActiveCellAppearanceColor, rtFontColorString);
                SetToolTipsColors(AggregatedRowAppearanceColor, rtFontColorString);
                SetToolTipsColors(AlternativeRowAppearanceColor, rtFontColorString);
                SetToolTipsColors(BasisRowAppearanceColor, rtFontColorString);
                SetToolTipsColors(RowSelectorAppearanceColor, rtFontColorString);
                var rtBorderColorString = ResourceExtensions.GetLocalized("BorderColor") + ":\n";
                SetToolTipsColors(GeneralAppearanceBorderColor, rtBorderColorString);
                SetToolTipsColors(HeaderAppearanceBorderColor, rtBorderColorString);
                SetToolTipsColors(RowAppearanceBorderColor, rtBorderColorString);
                SetToolTipsColors(CellAppearanceBorderColor, rtBorderColorString);
                SetToolTipsColors(ActiveCellAppearanceBorderColor, rtBorderColorString);
                SetToolTipsColors(AggregatedRowAppearanceBorderColor, rtBorderColorString);
                SetToolTipsColors(AlternativeRowAppearanceBorderColor, rtBorderColorString);
                SetToolTipsColors(BasisRowAppearanceBorderColor, rtBorderColorString);
                SetToolTipsColors(RowSelectorAppearanceBorderColor, rtBorderColorString);
                var rtBackgroundColorString = ResourceExtensions.GetLocalized("BackgroundColor") + ":\n";
                SetToolTipsColors(GeneralAppearanceBackgroundColor, rtBackgroundColorString);
                SetToolTipsColors(HeaderAppearanceBackgroundColor, rtBackgroundColorString);
                SetToolTipsColors(RowAppearanceBackgroundColor, rtBackgroundColorString);
                SetToolTipsColors(CellAppearanceBackgroundColor, rtBackgroundColorString);
                SetToolTipsColors(ActiveCellAppearanceBackgroundColor, rtBackgroundColorString);
                SetToolTipsColors(AggregatedRowAppearanceBackgroundColor, rtBackgroundColorString);
                SetToolTipsColors(AlternativeRowAppearanceBackgroundColor, rtBackgroundColorString);
                SetToolTipsColors(BasisRowAppearanceBackgroundColor, rtBackgroundColorString);
                SetToolTipsColors(RowSelectorAppearanceBackgroundColor, rtBackgroundColorString);
            }
            catch (Exception rtE)
            {
                Logger.Log(rtE);
            }
        }

        /// <summary>
        /// Loaded can fire more than once, for example when the control is re-added to the tree;
        /// each time the texts are simply written again.
        /// </summary>
        void TableOptionsStyles_OnLoaded(object sender, RoutedEventArgs e)
        {
            Localize();
        }

        /// <summary>
        /// Inverse of FillOptions: writes the checkboxes, all nine appearances, the border flags,
        /// border color and stroke width into the clone. An exception is logged, and whatever was
        /// assigned before it remains in the clone that UpdateData still passes on.
        /// </summary>
        void UpdateOptionsStyles()
        {
            try
            {
                // A null check state leaves the stored flag as it was.
                if (CheckBoxUseBasisAggregatedNeu.IsChecked != null)
                    rtTableDef.ApplyRowLevelApperance = (bool)CheckBoxUseBasisAggregatedNeu.IsChecked;
                if (CheckBoxUseHeaderBorder.IsChecked != null)
                    rtTableDef.UseHeaderBorderColor = (bool)CheckBoxUseHeaderBorder.IsChecked;
                // Every section is replaced with a fresh PresAppearance, so any value not
                // represented by the controls is dropped from the clone.
                rtTableDef.Appearance = GetPresAppearanceFromControls(GeneralAppearanceHorizontal,
                    GeneralAppearanceVertical, LabelGeneralAppearancePanel, GeneralAppearanceColor,
                    GeneralAppearanceBorderColor, GeneralAppearanceBackgroundColor);
                rtTableDef.HeaderAppearance = GetPresAppearanceFromControls(HeaderAppearanceHorizontal,
                    HeaderAppearanceVertical, LabelHeaderAppearancePanel, HeaderAppearanceColor,
                    HeaderAppearanceBorderColor, HeaderAppearanceBackgroundColor);

                rtTableDef.RowAppearance = GetPresAppearanceFromControls(RowAppearanceHorizontal,
                    RowAppearanceVertical, LabelRowAppearancePanel, RowAppearanceColor, RowAppearanceBorderColor,
                    RowAppearanceBackgroundColor);
                rtTableDef.CellAppearance = GetPresAppearanceFromControls(CellAppearanceHorizontal,
                    CellAppearanceVertical, LabelCellAppearancePanel, CellAppearanceColor, CellAppearanceBorderColor,
                    CellAppearanceBackgroundColor);
                rtTableDef.ActiveCellAppearance = GetPresAppearanceFromControls(ActiveCellAppearanceHorizontal,
                    ActiveCellAppearanceVertical, LabelActiveCellAppearancePanel, ActiveCellAppearanceColor,
                    ActiveCellAppearanceBorderColor, ActiveCellAppearanceBackgroundColor);
                rtTableDef.AggregatedRowAppearance = GetPresAppearanceFromControls(
                    AggregatedRowAppearanceHorizontal, AggregatedRowAppearanceVertical,
                    LabelAggregatedRowAppearancePanel, AggregatedRowAppearanceColor,
                    AggregatedRowAppearanceBorderColor, AggregatedRowAppearanceBackgroundColor);

                rtTableDef.AlternateRowAppearance = GetPresAppearanceFromControls(AlternativeRowAppearanceHorizontal,
                    AlternativeRowAppearanceVertical, LabelAlternativeRowAppearancePanel,
                    AlternativeRowAppearanceColor, AlternativeRowAppearanceBorderColor,
                    AlternativeRowAppearanceBackgroundColor);
                rtTableDef.BasisRowAppearance = GetPresAppearanceFromControls(BasisRowAppearanceHorizontal,
                    BasisRowAppearanceVertical, LabelBasisRowAppearancePanel, BasisRowAppearanceColor,
                    BasisRowAppearanceBorderColor, BasisRowAppearanceBackgroundColor);

                rtTableDef.RowSelectorAppearance = GetPresAppearanceFromControls(RowSelectorAppearanceHorizontal,
                    RowSelectorAppearanceVertical, LabelRowSelectorAppearancePanel, RowSelectorAppearanceColor,
                    RowSelectorAppearanceBorderColor, RowSelectorAppearanceBackgroundColor);

                // All four flags are cleared first, so the combo index alone decides them; an
                // index of −1 or above 3 leaves them all off.
                rtTableDef.StarlightBorderTop = false;
                rtTableDef.StarlightBorderBottom = false;
                rtTableDef.StarlightBorderLeft = false;
                rtTableDef.StarlightBorderRight = false;
                if (GeneralBorderAppearance.SelectedIndex == 1)
                {
                    rtTableDef.StarlightBorderTop = true;
                    rtTableDef.StarlightBorderBottom = true;
                    rtTableDef.StarlightBorderLeft = true;
                    rtTableDef.StarlightBorderRight = true;
                }
                else if (GeneralBorderAppearance.SelectedIndex == 2)
                {
                    rtTableDef.StarlightBorderLeft = true;
                    rtTableDef.StarlightBorderRight = true;
                }
                else if (GeneralBorderAppearance.SelectedIndex == 3)
                {
                    rtTableDef.StarlightBorderTop = true;
                    rtTableDef.StarlightBorderBottom = true;
                }
                else if (GeneralBorderAppearance.SelectedIndex == 0 &&
                         !StyleHelper.ColorIsTransparent(rtTableDef.Appearance.BorderColor))
                {
                    // Index 0 still turns all four borders on when the general border color is not
                    // transparent. This matches FillOptions, which shows that state as index 1
                    // through rtCollectiveBorderColor. For example, index 0 with an opaque border
                    // color saves the same four flags as index 1.
                    rtTableDef.StarlightBorderTop = true;
                    rtTableDef.StarlightBorderBottom = true;
                    rtTableDef.StarlightBorderLeft = true;
                    rtTableDef.StarlightBorderRight = true;
                }

                // The border color is always mirrored from the general appearance, so it follows
                // the general border button whichever index is chosen.
                rtTableDef.StarlightBorderColor = rtTableDef.Appearance.BorderColor;
                // Index N saves width N + 1. For example, index 0 saves 1 and no selection (−1)
                // saves 0.
                rtTableDef.StarlightBorderStrokeWidth = ComboboxStrokeWidthNeu.SelectedIndex + 1;
            }
            catch (Exception rtE)
            {
                Logger.Log(rtE);
            }
        }

        /// <summary>
        /// Keeps the basis and aggregated row grids in step with the checkbox; IsChecked.Value
        /// requires a non-null state, which holds while the checkbox is two-state.
        /// </summary>
        void CheckBoxUseBasisAggregatedNeu_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            GridBasisRowAppearance.IsEnabled = CheckBoxUseBasisAggregatedNeu.IsChecked.Value;
            GridAggregatedRowAppearance.IsEnabled = CheckBoxUseBasisAggregatedNeu.IsChecked.Value;
        }

        /// <summary>
        /// No validation is done; the view always reports that its data can be updated.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        #region Implementation of IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            // Runs the managed cleanup once and keeps the runtime from running a finalizer for
            // this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set at the end of Dispose(bool) so repeated Dispose calls return immediately.
        /// </summary>
        bool rtDisposed;

        void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            // Owned objects are released only on the explicit Dispose path; with pmDisposing
            // false, only the flag is set.
            if (pmDisposing)
            {
                // Releases the handle that wraps IntPtr.Zero.
                rtHandle.Dispose();

                // The null-conditional calls skip panels that were never created, such as when
                // InitializeComponent failed.
                LabelGeneralAppearancePanel?.Dispose();
                LabelHeaderAppearancePanel?.Dispose();
                LabelRowAppearancePanel?.Dispose();
                LabelCellAppearancePanel?.Dispose();
                LabelActiveCellAppearancePanel?.Dispose();
                LabelAggregatedRowAppearancePanel?.Dispose();
                LabelAlternativeRowAppearancePanel?.Dispose();
                LabelBasisRowAppearancePanel?.Dispose();
                LabelRowSelectorAppearancePanel?.Dispose();

                // Detaches the popup's content so the popup no longer holds its child element.
                PreviewPopup.Child = null;
            }

            // Set after the cleanup, so an exception during cleanup leaves the flag false and a
            // later Dispose tries again.
            rtDisposed = true;
        }

        #endregion
    }
}
