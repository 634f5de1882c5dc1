/*
 * Settings view for the colour options of a PresGraphDef: standard colours, a predefined palette
 * picked from CmbColorPalettes and shown on a doughnut preview, or a custom list of ARGB colours
 * edited in CtlDataGrid. SetData stores a copy of the definition, and Init builds three colour
 * models, loads the controls from that copy, wires the grid events and disables options that
 * step-line charts cannot use. Custom colour edits (add, delete, move, tap to pick) change
 * rtGraphDef.ColorCollection in place and then rebuild the grid through FillCustomColors.
 * UpdateData writes the radio and checkbox state back into the same copy and passes it to the
 * caller's callback. SetData, and for non-step-line charts the AllPowerResult setter, have to run
 * before Init, because the loading code reads both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Unity;

namespace SolriNia.WPF.GraphicOptions
{
    /// <summary>
    /// Interaction logic for GraphOptionsFormat.xaml
    /// </summary>
    public partial class GraphOptionsFormat
        : UserControl, ISettingsView<PresGraphDef>, IDisposable, IInitializableSettingsView
    {

        #region private vars

        /// <summary>
        /// Palette shown by the preview doughnut. CmbColorPalettes_SelectionChanged sets it to
        /// Custom for the three GALRENIA entries and otherwise parses the selected name.
        /// rbPredefinedColors_Checked applies it again.
        /// </summary>
        private ChartColorPalette chartColorPalette;

        /// <summary>
        /// Zero-based position in ColorCollection of the row last tapped. Grid row indices are one
        /// higher than collection positions, so the code subtracts one.
        /// </summary>
        private int rtDataGridActRowIndex = -1;
        /// <summary>
        /// Working copy that every handler edits in place and that UpdateData hands back to the
        /// caller.
        /// </summary>
        private PresGraphDef rtGraphDef;
        private AllPowerResult rtAllPowerResult;
        /// <summary>
        /// Items bound to CtlDataGrid, rebuilt by FillCustomColors (custom colours) and
        /// FillStarlightColors (standard colours). Null entries in ColorCollection are skipped when
        /// it is built, so positions line up with ColorCollection only while that list holds no
        /// nulls.
        /// </summary>
        private ObservableCollection<ColorEntry> rtOcColorEntries;
        /// <summary>
        /// Handle over IntPtr.Zero that owns its handle; Dispose(bool) releases it.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Item type for the doughnut preview. rbPredefinedColors_Checked creates ten of them, all
        /// with Value 3 and named "1" to "10".
        /// </summary>
        public class SimpleValue
        {
            public int Value { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// The dark color model
        /// </summary>
        ChartColorModel U4ColorModelDark;
        /// <summary>
        /// The normal color model
        /// </summary>
        ChartColorModel U4ColorModelNormal;
        /// <summary>
        /// The light color model
        /// </summary>
        ChartColorModel U4ColorModelLight;
        /// <summary>
        /// Used only by ShowColorPickerDialog to show the colour picker modally.
        /// </summary>
        private readonly IDialogService _dialogService;

        #endregion private vars

        #region constructor

        public GraphOptionsFormat()
        {
            InitializeComponent();
            // Resolved from the static container, so that container must already be set up when
            // the control is constructed.
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        }

        #endregion constructor

        #region public properties

        /// <summary>
        /// Returns the working copy, not the object passed to SetData. The setter replaces it
        /// without copying.
        /// </summary>
        public PresGraphDef GraphDef
        {
            get => rtGraphDef;
            set => rtGraphDef = value;
        }

        /// <summary>
        /// Write-only. FillSfColorPalettes reads its analysis options to detect pie chart mode, so
        /// it must be set before Init unless the chart is a step-line chart.
        /// </summary>
        public AllPowerResult AllPowerResult
        {
            set => rtAllPowerResult = value;
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// The callback may be null. It receives rtGraphDef after the control state has been copied
        /// into it.
        /// </summary>
        public void UpdateData(Action<PresGraphDef> afterUpdateAction)
        {
            UpdateGraphDef();
            afterUpdateAction?.Invoke(rtGraphDef);
        }

        public void UpdateDataTileControl()
        {
            // can not support it
        }

        /// <summary>
        /// Stores the result of ProtobufHelper.Clone rather than data itself, and all later edits
        /// go to that result. Init has to be called afterwards to show the values.
        /// </summary>
        public void SetData(PresGraphDef data)
        {
            rtGraphDef = ProtobufHelper.Clone(data);
        }

        /// <summary>
        /// Checks the radios in a fixed order and the first checked one wins. Standard sets
        /// UseIndividualColors false and SfColorPalette -1. Predefined sets true and the combo
        /// index. Otherwise (custom) it sets true and -1. A null IsChecked counts as not checked.
        /// ColorCollection is not written here because the handlers already edited it in place.
        /// </summary>
        public void UpdateGraphDef()
        {
            if (cbKeepColorsOnDrilldown.IsChecked.HasValue)
            {
                rtGraphDef.KeepColorsOnDrillDown = cbKeepColorsOnDrilldown.IsChecked.Value;
            }

            // Default for both the predefined and custom outcomes; only the standard branch resets
            // it.
            rtGraphDef.UseIndividualColors = true;

            if (rbStandardColors.IsChecked.HasValue)
            {
                if (rbStandardColors.IsChecked.Value)
                {
                    rtGraphDef.UseIndividualColors = false;
                    rtGraphDef.SfColorPalette = -1;
                    return;
                }
            }

            if (rbPredefinedColors.IsChecked.HasValue)
            {
                if (rbPredefinedColors.IsChecked.Value)
                {
                    // The stored value is a position in CmbColorPalettes. That list is the
                    // ChartColorPalette names without None and Custom, followed by the three
                    // GALRENIA entries, so the meaning depends on that enum's order.
                    rtGraphDef.SfColorPalette = CmbColorPalettes.SelectedIndex;
                    return;
                }
            }

            // Custom colours, or no radio checked. With UseIndividualColors true,
            // FillSfColorPalettes reads -1 back as custom.
            rtGraphDef.SfColorPalette = -1;
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Grid-initiated deletion, for example by keyboard; it uses the same removal logic as
        /// BtnDelete_Click. Grid row indices minus one give collection positions. Removing in
        /// descending order keeps earlier removals from shifting later positions: rows 2 and 4 give
        /// positions 1 and 3, removed as 3 then 1.
        /// </summary>
        private void CtlDataGridRecordDeleting(object sender, RecordDeletingEventArgs args)
        {
            List<int> delIds = new();
            foreach (var rt in CtlDataGrid.SelectionController.SelectedRows)
            {
                delIds.Add(rt.RowIndex - 1);
            }

            delIds.Sort(new DescendingIntComparer());

            // Detached before the collection is changed; FillCustomColors binds a fresh
            // collection.
            CtlDataGrid.ItemsSource = null;

            foreach (var i in delIds)
            {
                // Skips indices outside the collection, such as a header row (-1) or a stale
                // selection.
                if (i > -1 && i < rtGraphDef.ColorCollection.Count)
                {
                    rtGraphDef.ColorCollection.RemoveAt(i);
                }
            }
            FillCustomColors();
        }


        /// <summary>
        /// Updates the Up, Down and Delete buttons only in custom mode, or when the radio state is
        /// null. Example with 3 colours and index 2 selected: Delete and Up are enabled and Down is
        /// not. With two or more rows selected, only Delete is enabled.
        /// </summary>
        private void CtlDataGridSelectionChanged(object pmSender, GridSelectionChangedEventArgs pmE)
        {
            if (rbCustomColors.IsChecked.HasValue)
            {
                if (!(bool)rbCustomColors.IsChecked)
                {
                    return;
                }
            }

            BtnUp.IsEnabled = false;
            BtnDown.IsEnabled = false;
            BtnDelete.IsEnabled = false;

            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                BtnDelete.IsEnabled = true;

                if (CtlDataGrid.SelectedIndex > 0)
                {
                    BtnUp.IsEnabled = true;
                }

                if (CtlDataGrid.SelectedIndex < rtGraphDef.ColorCollection.Count - 1)
                {
                    BtnDown.IsEnabled = true;
                }
            }
            else
            {
                if (CtlDataGrid.SelectedItems.Count > 1)
                {
                    BtnDelete.IsEnabled = true;
                }
            }
        }


        /// <summary>
        /// Returns early when SetData has not provided a definition. Otherwise it sets the
        /// checkbox, fills the custom colours, and then lets FillSfColorPalettes choose the radio
        /// and palette.
        /// </summary>
        private void FillGraphOptions()
        {
            if (rtGraphDef == null)
            {
                return;
            }

            cbKeepColorsOnDrilldown.IsChecked = rtGraphDef.KeepColorsOnDrillDown;

            FillCustomColors();

            FillSfColorPalettes(rtGraphDef.UseIndividualColors, rtGraphDef.SfColorPalette, rtGraphDef.ChartType);
        }

        /// <summary>
        /// Custom mode: hides the preview, enables Add and the button panel, shows the editable
        /// colours and allows deleting rows.
        /// </summary>
        private void rbCustomColors_Checked(object sender, RoutedEventArgs e)
        {
            // hide the Syncfusion chart UI control
            CtlChart.Visibility = System.Windows.Visibility.Hidden;

            SetCustomControls(EColorType.Custom);
            FillCustomColors();
            SetButtonsEnabled(true);

            CtlDataGrid.AllowDeleting = true;
        }

        /// <summary>
        /// Predefined mode: enables the combo, empties the grid, disables the button panel, and
        /// fills the doughnut preview with the current palette.
        /// </summary>
        private void rbPredefinedColors_Checked(object sender, RoutedEventArgs e)
        {
            SetCustomControls(EColorType.Predefined);
            FillPredefinedPaletteColors();
            SetButtonsEnabled(false);

            CtlDataGrid.AllowDeleting = false;

            //prepare data for syncfusion preview
            var col = new List<SimpleValue>();
            // Runs for i = 1 to 10, so the preview has ten entries.
            for (int i = 1; i < 11; i++)
            {
                col.Add(new SimpleValue { Value = 3, Name = i.ToString() });
            }

            DoughnutSeries.ItemsSource = col;

            // Set the Palette property.
            DoughnutSeries.Palette = chartColorPalette;

            CtlChart.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Standard mode: hides the preview and shows the Starlight palette read-only, with
        /// deletion and buttons disabled.
        /// </summary>
        private void rbStandardColors_Checked(object pmSender, RoutedEventArgs pmE)
        {
            // hide the Syncfusion chart UI control
            CtlChart.Visibility = Visibility.Hidden;

            SetCustomControls(EColorType.Standard);
            FillStarlightColors();

            CtlDataGrid.AllowDeleting = false;
            SetButtonsEnabled(false);
        }

        /// <summary>
        /// The three GALRENIA entries have no ChartColorPalette value. They use the Custom palette
        /// with one of the colour models built in Init. Any other name is parsed as an enum value.
        /// </summary>
        private void CmbColorPalettes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox && (sender as ComboBox).SelectedItem is string)
            {
                if ((sender as ComboBox).SelectedItem as string == "GALRENIA dark")
                {
                    // Set the color model of the Doughnut series.
                    chartColorPalette = ChartColorPalette.Custom;
                    DoughnutSeries.ColorModel = U4ColorModelDark;
                }
                else if ((sender as ComboBox).SelectedItem as string == "GALRENIA normal")
                {
                    // Set the color model of the Doughnut series.
                    chartColorPalette = ChartColorPalette.Custom;
                    DoughnutSeries.ColorModel = U4ColorModelNormal;
                }
                else if ((sender as ComboBox).SelectedItem as string == "GALRENIA light")
                {
                    // Set the color model of the Doughnut series.
                    chartColorPalette = ChartColorPalette.Custom;
                    DoughnutSeries.ColorModel = U4ColorModelLight;
                }
                else
                {
                    // An unknown name makes TryParse fail and set chartColorPalette to the enum's
                    // default value. DoughnutSeries.ColorModel keeps whatever model was set last.
                    Enum.TryParse((sender as ComboBox).SelectedItem as string, out chartColorPalette);
                }
                // Set the Palette property.
                DoughnutSeries.Palette = chartColorPalette;
            }
        }


        /// <summary>
        /// Clears the grid because predefined palettes are shown in the preview chart, not as rows.
        /// The row height is 22 here versus 25 in custom mode.
        /// </summary>
        private void FillPredefinedPaletteColors()
        {
            CtlDataGrid.RowHeight = 22;

            CtlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Center;

            CtlDataGrid.ItemsSource = null;
        }

        /// <summary>
        /// The combo is enabled only for predefined mode and Add only for custom mode. Up, Down and
        /// Delete start disabled until a grid selection enables them.
        /// </summary>
        private void SetCustomControls(EColorType pmColorType)
        {
            CmbColorPalettes.IsEnabled = pmColorType == EColorType.Predefined;
            BtnUp.IsEnabled = false;
            BtnDown.IsEnabled = false;
            BtnDelete.IsEnabled = false;
            BtnAdd.IsEnabled = pmColorType == EColorType.Custom;
        }

        private void SetButtonsVisibility(Visibility visible)
        {
            BtnUp.Visibility = visible;
            BtnDown.Visibility = visible;
            BtnAdd.Visibility = visible;
            BtnDelete.Visibility = visible;
        }

        /// <summary>
        /// Toggles the whole spButtons panel. In WPF a disabled parent disables its children
        /// regardless of their own IsEnabled.
        /// </summary>
        private void SetButtonsEnabled(bool enabled)
        {
            spButtons.IsEnabled = enabled;
        }

        /// <summary>
        /// Swaps the selected colour with the one above it and moves the selection along. Example:
        /// ix = 2 swaps positions 1 and 2 and then selects 1.
        /// </summary>
        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            if (CtlDataGrid.SelectedItems.Count == 1 &&
                CtlDataGrid.SelectedIndex > 0 &&
                CtlDataGrid.SelectedIndex <= rtGraphDef.ColorCollection.Count - 1)
            {
                int ix = CtlDataGrid.SelectedIndex;

                this.CtlDataGrid.ItemsSource = null;

                ArgbColor tmpDef = rtGraphDef.ColorCollection[ix - 1];
                rtGraphDef.ColorCollection[ix - 1] = rtGraphDef.ColorCollection[ix];
                rtGraphDef.ColorCollection[ix] = tmpDef;
                // FillCustomColors restores the old selection index, and the next line replaces it
                // with the new position.
                FillCustomColors();

                CtlDataGrid.SelectedIndex = ix - 1;
                ScrollSelectedRowIntoView();
            }
        }

        /// <summary>
        /// Swaps the selected colour with the one below it. Example: ix = 0 in a list of 3 swaps
        /// positions 0 and 1 and selects 1.
        /// </summary>
        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            if (CtlDataGrid.SelectedItems.Count == 1 &&
                CtlDataGrid.SelectedIndex < rtGraphDef.ColorCollection.Count - 1)
            {
                int ix = CtlDataGrid.SelectedIndex;

                this.CtlDataGrid.ItemsSource = null;

                ArgbColor tmpDef = rtGraphDef.ColorCollection[ix + 1];
                rtGraphDef.ColorCollection[ix + 1] = rtGraphDef.ColorCollection[ix];
                rtGraphDef.ColorCollection[ix] = tmpDef;
                FillCustomColors();

                CtlDataGrid.SelectedIndex = ix + 1;
                ScrollSelectedRowIntoView();
            }
        }

        /// <summary>
        /// Creates ColorCollection if it is null. The new colour is chosen by taking the current
        /// count modulo StyleHelper.UIColors.Count, so added colours cycle through UIColors.
        /// Example: with 8 UIColors and 9 colours already present, index 1 is used.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (rtGraphDef.ColorCollection == null)
            {
                rtGraphDef.ColorCollection = new List<ArgbColor>();
            }

            int i = rtGraphDef.ColorCollection.Count % StyleHelper.UIColors.Count;

            var nextColor = StyleHelper.UIColors[i];

            // ArgbColor is constructed here with R, G, B, A in that order.
            rtGraphDef.ColorCollection.Add(new ArgbColor(nextColor.Color.R, nextColor.Color.G, nextColor.Color.B, nextColor.Color.A));

            FillCustomColors();
            SelectLastRow();
        }

        /// <summary>
        /// Same descending removal as CtlDataGridRecordDeleting. The last row is selected
        /// afterwards even when nothing was selected or deleted.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
            {
                List<int> delIds = new();
                foreach (var rt in CtlDataGrid.SelectionController.SelectedRows)
                {
                    delIds.Add(rt.RowIndex - 1);
                }

                delIds.Sort(new DescendingIntComparer());

                CtlDataGrid.ItemsSource = null;

                foreach (var i in delIds)
                {
                    if (i > -1 && i < rtGraphDef.ColorCollection.Count)
                    {
                        rtGraphDef.ColorCollection.RemoveAt(i);
                    }
                }
                FillCustomColors();
            }

            SelectLastRow();
        }

        /// <summary>
        /// When the grid is empty pos is -1, which clears the selection, and
        /// ScrollSelectedRowIntoView then does nothing.
        /// </summary>
        private void SelectLastRow()
        {
            int pos = CtlDataGrid.View.Records.Count - 1;
            CtlDataGrid.SelectedIndex = pos;
            ScrollSelectedRowIntoView();
        }

        /// <summary>
        /// Adding one turns the item index into a grid row index, the inverse of the RowIndex - 1
        /// used elsewhere.
        /// </summary>
        private void ScrollSelectedRowIntoView()
        {
            if (CtlDataGrid.SelectedIndex > -1)
            {
                CtlDataGrid.ScrollInView(new RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
            }
        }

        /// <summary>
        /// Converts each non-null ArgbColor to an #AARRGGBB string for the grid. Example: A=255,
        /// R=16, G=32, B=48 gives "#FF102030". An empty or null collection leaves the grid with no
        /// rows.
        /// </summary>
        private void FillCustomColors()
        {
            // fills the DataGrid with the color collection data
            rtOcColorEntries = new ObservableCollection<ColorEntry>();

            if (rtGraphDef.ColorCollection != null &&
                rtGraphDef.ColorCollection.Count > 0)
            {
                for (int i = 0; i < rtGraphDef.ColorCollection.Count; i++)
                {
                    if (rtGraphDef.ColorCollection[i] != null)
                    {
                        string lcColor = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", rtGraphDef.ColorCollection[i].A, rtGraphDef.ColorCollection[i].R, rtGraphDef.ColorCollection[i].G, rtGraphDef.ColorCollection[i].B);
                        rtOcColorEntries.Add(new ColorEntry(lcColor));
                    }
                }
            }
            CtlDataGrid.RowHeight = 25;

            // Captured before the new ItemsSource is bound and re-applied afterwards, so the
            // current row stays selected across the rebuild.
            int ix = CtlDataGrid.SelectedIndex;

            CtlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Center;

            CtlDataGrid.ItemsSource = rtOcColorEntries;

            CtlDataGrid.SelectedIndex = ix;
            ScrollSelectedRowIntoView();
        }

        /// <summary>
        /// Only active in custom mode and only for the "Farbe" column. The tapped row opens the
        /// colour picker. On OK the colour is written to ColorCollection and to the grid entry at
        /// the same position, and the grid is rebound.
        /// </summary>
        private void ColorsDataGridColors_CellTapped(object sender, GridCellTappedEventArgs pmArgs)
        {
            if (rbCustomColors.IsChecked.HasValue)
            {
                if (!(bool)rbCustomColors.IsChecked)
                {
                    return;
                }
            }

            // Maps the tapped cell's column index to a position in CtlDataGrid.Columns before the
            // mapping name is checked.
            int columnIndex = GridIndexResolver.ResolveToGridVisibleColumnIndex(CtlDataGrid, pmArgs.RowColumnIndex.ColumnIndex);

            if (CtlDataGrid.Columns[columnIndex].MappingName.Equals("Farbe"))
            {
                rtDataGridActRowIndex = pmArgs.RowColumnIndex.RowIndex - 1;

                var lcColor = ShowColorPickerDialog(rtGraphDef.ColorCollection[rtDataGridActRowIndex]);

                if (lcColor != null)
                {
                    this.CtlDataGrid.ItemsSource = null;

                    rtGraphDef.ColorCollection[rtDataGridActRowIndex] = lcColor;

                    string newColor = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}",
                        lcColor.A, lcColor.R, lcColor.G, lcColor.B);

                    rtOcColorEntries[rtDataGridActRowIndex] =
                        new ColorEntry(newColor);

                    CtlDataGrid.ItemsSource = rtOcColorEntries;
                }
            }
        }

        /// <summary>
        /// Shows a fixed-size 680x540 picker preset to fixedColor and waits for the asynchronous
        /// dialog by blocking on GetResult. Returns the picked colour on OK and null for any other
        /// result.
        /// </summary>
        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            ArgbColor rt = null;
            var lcCp = new ColorPickerDialog();

            lcCp.Init(fixedColor);

            var res = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                DialogType = DialogType.Default,
                Content = lcCp,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            }).ConfigureAwait(true).GetAwaiter().GetResult();
            if (res == DialogResult.OK)
            {
                rt = lcCp.GetData();
            }

            return rt;
        }

        /// <summary>
        /// Rebuilds the combo from the ChartColorPalette names except None and Custom, followed by
        /// the three GALRENIA entries, so N enum names give N+1 items. It then picks a mode: no
        /// individual colours means standard; index -1 means custom; an index at or past the item
        /// count means standard; anything else means predefined with that index. Step-line and pie
        /// chart rules then override the choice.
        /// </summary>
        private void FillSfColorPalettes(bool pmUseIndividualColors, int pmSelIndex, EChartType pmChartTypeIn)
        {
            CmbColorPalettes.IsEnabled = false;
            rbPredefinedColors.IsEnabled = true;
            rbCustomColors.IsEnabled = true;

            if (CmbColorPalettes.Items != null)
            {
                CmbColorPalettes.Items.Clear();

                foreach (var name in Enum.GetNames(typeof(ChartColorPalette)))
                {
                    if (!name.Equals(Enum.GetName(typeof(ChartColorPalette), ChartColorPalette.None)) &&
                        !name.Equals(Enum.GetName(typeof(ChartColorPalette), ChartColorPalette.Custom)))
                    {
                        CmbColorPalettes.Items.Add(name);
                    }
                }
                CmbColorPalettes.Items.Add("GALRENIA dark");
                CmbColorPalettes.Items.Add("GALRENIA normal");
                CmbColorPalettes.Items.Add("GALRENIA light");

                // All three radios are cleared first, so exactly one is checked by the branch
                // below.
                rbStandardColors.IsChecked = false;
                rbPredefinedColors.IsChecked = false;
                rbCustomColors.IsChecked = false;

                if (!pmUseIndividualColors)
                {
                    CmbColorPalettes.SelectedIndex = 0;

                    // set default value
                    rbStandardColors.IsChecked = true;
                    FillStarlightColors();
                }
                else if (pmSelIndex == -1)
                {
                    CmbColorPalettes.SelectedIndex = 0;
                    rbCustomColors.IsChecked = true;
                }
                else if (pmSelIndex >= CmbColorPalettes.Items.Count)
                {
                    CmbColorPalettes.SelectedIndex = 0;
                    rbStandardColors.IsChecked = true;
                }
                else
                {
                    CmbColorPalettes.SelectedIndex = CmbColorPalettes.Items.Count > pmSelIndex ? pmSelIndex : 0;
                    rbPredefinedColors.IsChecked = true;

                    CmbColorPalettes.IsEnabled = true;
                }
            }


            // for StepLine charts, different rules apply !
            //e.g. for these charts predefined colors are not allowed
            if (pmChartTypeIn == EChartType.StepLine ||
                pmChartTypeIn == EChartType.StepLineSp)
            {
                if (rbPredefinedColors.IsChecked.HasValue)
                {
                    if (rbPredefinedColors.IsChecked.Value)
                    {
                        rbPredefinedColors.IsChecked = false;
                        rbStandardColors.IsChecked = true;
                    }
                }

                // gray out all controls, not necessary at StepLine
                CmbColorPalettes.IsEnabled = false;
                rbPredefinedColors.IsEnabled = false;
            }
            else
            {
                // if PIE MODE is selected, only standard colors are allowed
                if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(
                    StarAnalysisOptions.EPLanravanDataOption.PieChartMode))
                {
                    rbStandardColors.IsChecked = true;
                    rbPredefinedColors.IsChecked = false;
                    CmbColorPalettes.IsEnabled = false;
                    rbPredefinedColors.IsEnabled = false;
                    rbCustomColors.IsChecked = false;
                    rbCustomColors.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Shows the colours of GraphicViewControl.StarlightPalette as #AARRGGBB rows. Each brush
        /// is cast to SolidColorBrush, so any other brush type makes the cast throw.
        /// </summary>
        private void FillStarlightColors()
        {
            rtOcColorEntries = new ObservableCollection<ColorEntry>();

            for (int i = 0; i < GraphicViewControl.StarlightPalette.CustomBrushes.Count; i++)
            {
                ArgbColor rtArgbCol = StyleHelper.GetArgbColorFromBrush(
                    (SolidColorBrush)GraphicViewControl.StarlightPalette.CustomBrushes[i]);

                string actColor = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}",
                    rtArgbCol.A, rtArgbCol.R, rtArgbCol.G, rtArgbCol.B);

                rtOcColorEntries.Add(new ColorEntry(actColor));
            }

            CtlDataGrid.RowHeight = 22;

            CtlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Center;

            CtlDataGrid.ItemsSource = rtOcColorEntries;
        }


        /// <summary>
        /// Reads the chart type through GraphDef. For step-line charts it also disables the
        /// keep-colours-on-drilldown checkbox, which FillSfColorPalettes leaves enabled.
        /// </summary>
        private void GrayOptionsOut()
        {
            EChartType chartType = GraphDef.ChartType;

            // StepLine charts can not have predefined colors
            // and can not support "keep colors on drilldown"
            if (chartType == EChartType.StepLine ||
                chartType == EChartType.StepLineSp)
            {
                rbPredefinedColors.IsEnabled = false;
                CmbColorPalettes.IsEnabled = false;
                cbKeepColorsOnDrilldown.IsEnabled = false;
            }

        }
        #endregion private methods

        #region IDataUpdateView

        /// <summary>
        /// Check if all input data are correct or are not filled in correct way
        /// </summary>
        /// <returns>True if ok, false if not</returns>
        public bool CheckUpdateData()
        {
            // No validation is done; any state of the controls is accepted.
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool rtDisposed = false;

        /// <summary>
        /// Guarded by rtDisposed, so repeated calls do nothing. The handle and the grid are
        /// disposed only on the explicit Dispose path.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle?.Dispose();
                CtlDataGrid?.Dispose();
            }

            rtDisposed = true;
        }
        #endregion IDataUpdateView

        /// <summary>
        /// Creates the three GALRENIA colour models with eight brushes each before
        /// FillGraphOptions, so they exist by the time CmbColorPalettes_SelectionChanged can assign
        /// one to the preview. It then loads the definition, wires the grid events and applies the
        /// step-line restrictions.
        /// </summary>
        public void Init()
        {
            // Additional dark color model
            U4ColorModelDark = new ChartColorModel();
            U4ColorModelDark.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFAFC836"));
            U4ColorModelDark.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FF38ADD1"));
            U4ColorModelDark.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFE87D19"));
            U4ColorModelDark.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FF3A83D6"));
            U4ColorModelDark.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFC13bdb"));
            U4ColorModelDark.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FF17D196"));
            U4ColorModelDark.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFDB4BA6"));
            U4ColorModelDark.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFEBBF3B"));

            // Additional normal color model
            U4ColorModelNormal = new ChartColorModel();
            U4ColorModelNormal.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFD2E575"));
            U4ColorModelNormal.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FF80D8F2"));
            U4ColorModelNormal.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFF9AF6D"));
            U4ColorModelNormal.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FF7BB6F8"));
            U4ColorModelNormal.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFE37BF8"));
            U4ColorModelNormal.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FF5EEBBE"));
            U4ColorModelNormal.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFF286CB"));
            U4ColorModelNormal.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFFCDD81"));

            // Additional light color model
            U4ColorModelLight = new ChartColorModel();
            U4ColorModelLight.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFF2F8D8"));
            U4ColorModelLight.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFDBF4FB"));
            U4ColorModelLight.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFFDE8D5"));
            U4ColorModelLight.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFD9EAFD"));
            U4ColorModelLight.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFF7D9FD"));
            U4ColorModelLight.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFD1F9EC"));
            U4ColorModelLight.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFFBDCF0"));
            U4ColorModelLight.CustomBrushes.Add(StyleHelper.GetSolidColorBrushFromHexValue("#FFFEF5DB"));

            FillGraphOptions();// read values from the graph definition

            // Wired after the controls are filled. From here on the button states follow the grid
            // selection.
            this.CtlDataGrid.SelectionChanged += CtlDataGridSelectionChanged;

            GrayOptionsOut();

            // do not allow to mark individual colors
            if (rbStandardColors.IsChecked.GetValueOrDefault())
            {
                CtlDataGrid.AllowDeleting = false;
            }
            else
            {
                CtlDataGrid.AllowDeleting = true;
            }

            // Wired last, so grid deletions go through the same position-based removal as the
            // Delete button.
            CtlDataGrid.RecordDeleting += CtlDataGridRecordDeleting;
        }
    }
}
