/*
 * Provides a settings view for a gauge definition (PresTachoDef): it edits the scale, angles, rim
 * and appearance, plus a list of coloured value ranges shown in a Syncfusion data grid. SetData
 * stores a clone in rtTachoDef, and Init fills the controls from it, so SetData must run before
 * Init. Range edits (add, delete, move, recolour, threshold edits) go straight into
 * rtTachoDef.Ranges, and FillGaugeRanges then rebuilds the grid rows. The scalar controls are
 * written back only when UpdateData calls UpdateTachoSettings, which then passes rtTachoDef to the
 * caller's callback. While any of the start, end or interval values change, a message shows how
 * many ticks the scale would have.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls.Tacho;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.Windows.Tools.Controls;
using Unity;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using Range = CalvoVia.Controls.Tacho.Range;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;

namespace SolriNia.WPF.TachoOptions
{
    /// <summary>
    /// Interaction logic for TachoOptionsDefinition.xaml
    /// </summary>
    public partial class TachoOptionsDefinition : UserControl, ISettingsView<PresTachoDef>, IDisposable, IInitializableSettingsView
    {
        /// <summary>
        /// Rows bound to ctlDataGrid, one per drawable range; FillGaugeRanges replaces the
        /// collection and CtlDataGrid_CurrentCellEndEdit reads the edited values back from it.
        /// </summary>
        private ObservableCollection<GaugeRangeEntry> rtOcGaugeRangeEntries;

        /// <summary>
        /// The working definition: every edit in this view changes this object, and UpdateData
        /// hands it back.
        /// </summary>
        private PresTachoDef rtTachoDef;
        private readonly IDialogService _dialogService;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed;

        /// <summary>
        /// Index into rtTachoDef.Ranges of the row whose colour cell was last tapped; -1 until a
        /// colour cell is tapped.
        /// </summary>
        private int rtDataGridActRowIndex = -1;

        public TachoOptionsDefinition()
        {
            InitializeComponent();

            // Registers the renderer under the "NumericTextBox" key so grid columns that name it
            // can use it.
            ctlDataGrid.CellRenderers.Add("NumericTextBox", new GridCellNumericTextBoxRenderer());

            // All three scale controls share one handler, which works out from the sender which of
            // them changed.
            nupdScaleEndValue.ValueChanged += nupdValue_ValueChanged;
            nupdScaleInterval.ValueChanged += nupdValue_ValueChanged;
            nupdScaleStartValue.ValueChanged += nupdValue_ValueChanged;

            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        }

        public void Init()
        {
            // FillOptions reads rtTachoDef, so SetData must already have run; otherwise the
            // exception is caught and logged, and the controls stay unfilled.
            FillOptions();
            // No row is selected yet, so the row buttons start disabled until
            // CtlDataGridOnSelectionChanged turns them on.
            btnUp.IsEnabled = false;
            btnDown.IsEnabled = false;
            btnDelete.IsEnabled = false;
            // The handler is removed before it is added, so calling Init more than once still
            // leaves a single subscription.
            ctlDataGrid.SelectionChanged -= CtlDataGridOnSelectionChanged;
            ctlDataGrid.SelectionChanged += CtlDataGridOnSelectionChanged;
            Localize();
        }

        public void SetData(PresTachoDef tachoSettings)
        {
            // Later edits change the object returned by ProtobufHelper.Clone, not the
            // tachoSettings argument.
            rtTachoDef = ProtobufHelper.Clone(tachoSettings);
            // The numeric controls use the application-wide default culture when one is set, and
            // fall back to the current thread's culture otherwise.
            if (System.Globalization.CultureInfo.DefaultThreadCurrentCulture != null)
            {
                nupdScaleEndValue.Culture = nupdScaleStartValue.Culture = nupdScaleStartAngle.Culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            }
            else
            {
                nupdScaleEndValue.Culture = nupdScaleStartValue.Culture = nupdScaleStartAngle.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            }
            // Runs the tick check as if the interval had just changed, so the tick message
            // reflects the control values as they are now.
            nupdValue_ValueChanged(nupdScaleInterval, new RoutedPropertyChangedEventArgs<double?>(0, nupdScaleInterval.Value));
        }

        private void Localize()
        {
            lblScale.Text = "Scale".GetLocalized();
            lblGaugeAppearance.Text = "GaugeAppearance".GetLocalized();
            lblGaugeType.Text = "GaugeType".GetLocalized();
            lblScaleStartValue.Text = "StartValue".GetLocalized();
            lblScaleEndValue.Text = "EndValue".GetLocalized();
            lblScaleInterval.Text = "Interval".GetLocalized();
            lblScaleStartAngle.Text = "StartAngle".GetLocalized();
            lblScaleSweepAngle.Text = "SweepAngle".GetLocalized();
            lblScaleRadiusFactor.Text = "RadiusFactor".GetLocalized();
            lblScaleRimStrokeThickness.Text = "RimThickness".GetLocalized();
            lblRadialGaugeType.Text = "GaugeStyle".GetLocalized();
            btnAddLabel.Text = "Add".GetLocalized();
            btnDeleteLabel.Text = "Delete".GetLocalized();
            startValueColumn.HeaderText = "StartValue".GetLocalized();
            endValueColumn.HeaderText = "EndValue".GetLocalized();
        }

        /// <summary>
        /// Scalar control values reach rtTachoDef only here; range changes were already applied as
        /// they were made.
        /// </summary>
        public void UpdateData(Action<PresTachoDef> afterUpdateAction)
        {
            UpdateTachoSettings();
            afterUpdateAction?.Invoke(rtTachoDef);
        }

        public void UpdateDataTileControl()
        {
        }

        #region Event handlers

        #region Data grid handling

        /// <summary>
        /// A single selected row enables Delete, plus Up when it is not the first row and Down when
        /// it is not the last (for example, row 2 of 3 enables both). A multi-row selection enables
        /// only Delete, and no selection disables all three.
        /// </summary>
        private void CtlDataGridOnSelectionChanged(object pmSender, GridSelectionChangedEventArgs pmE)
        {
            btnUp.IsEnabled = false;
            btnDown.IsEnabled = false;
            btnDelete.IsEnabled = false;
            if (ctlDataGrid.SelectedItems.Count == 1)
            {
                btnDelete.IsEnabled = true;
                if (ctlDataGrid.SelectedIndex > 0)
                {
                    btnUp.IsEnabled = true;
                }

                if (ctlDataGrid.SelectedIndex < rtTachoDef.Ranges.Count - 1)
                {
                    btnDown.IsEnabled = true;
                }
            }
            else if (ctlDataGrid.SelectedItems.Count > 1)
            {
                btnDelete.IsEnabled = true;
            }
        }

        private void btnAdd_Click(object pmSender, RoutedEventArgs pmE)
        {
            // A definition that arrives with no Ranges gets an empty list on the first add.
            if (rtTachoDef.Ranges == null)
            {
                rtTachoDef.Ranges = new Ranges();
            }

            // The colour cycles through StyleHelper.UIColors by the current range count; for
            // example, with 7 ranges and 5 UI colours the new range gets colour index 2.
            int xlRandomColorIndex = rtTachoDef.Ranges.Count % StyleHelper.UIColors.Count;
            StyleHelper.NamedColor xlNamedColor = StyleHelper.UIColors[xlRandomColorIndex];

            // The new range's start and end values are left at whatever Range's initialiser gives
            // them; only the fill colour is set here.
            Range xlRange = new Range { FillColor = new ArgbColor(xlNamedColor.Color.R, xlNamedColor.Color.G, xlNamedColor.Color.B, xlNamedColor.Color.A) };

            rtTachoDef.Ranges.Add(xlRange);

            FillGaugeRanges();
            SelectLastRow();
        }

        private void btnDelete_Click(object pmSender, RoutedEventArgs pmE)
        {
            if (ctlDataGrid.SelectionController.SelectedRows.Count > 0)
            {
                List<int> xlDeleteRows = [];
                foreach (GridRowInfo xlSelected in ctlDataGrid.SelectionController.SelectedRows)
                {
                    // The code treats grid row indices as one ahead of the Ranges index, because
                    // row 0 is the header, so 1 is subtracted.
                    xlDeleteRows.Add(xlSelected.RowIndex - 1);
                }
                // Removing the highest indices first means each RemoveAt leaves the lower indices
                // that are still to be removed pointing at the same ranges.
                xlDeleteRows.Sort(new DescendingIntComparer());

                ctlDataGrid.ItemsSource = null;
                foreach (int xlNum in xlDeleteRows)
                {
                    // Indices outside the Ranges list are skipped rather than removed.
                    if (xlNum > -1 && xlNum < rtTachoDef.Ranges.Count)
                    {
                        rtTachoDef.Ranges.RemoveAt(xlNum);
                    }
                }

                FillGaugeRanges();
            }
            // Runs even when nothing was selected; after a deletion it selects the new last row,
            // or -1 if the list is empty.
            SelectLastRow();
        }

        private void btnDown_Click(object pmSender, RoutedEventArgs pmE)
        {
            if (ctlDataGrid.SelectedItems.Count == 1)
            {
                int xlAct = ctlDataGrid.SelectedIndex;
                if (xlAct < rtTachoDef.Ranges.Count - 1)
                {
                    // The grid is unbound before the swap, and FillGaugeRanges binds a fresh
                    // collection afterwards.
                    ctlDataGrid.ItemsSource = null;
                    // Swaps the selected range with the next one; CtlDataGridOnSelectionChanged
                    // disables Down on the last row, so xlAct + 1 is in range when the button is
                    // enabled.
                    Range xlAntecessor = rtTachoDef.Ranges[xlAct];
                    rtTachoDef.Ranges[xlAct] = rtTachoDef.Ranges[xlAct + 1];
                    rtTachoDef.Ranges[xlAct + 1] = xlAntecessor;

                    FillGaugeRanges();

                    // The selection follows the moved range to its new position.
                    ctlDataGrid.SelectedIndex = xlAct + 1;
                    ScrollSelectedRowIntoView();
                }
            }
        }

        private void btnSort_Click(object pmSender, RoutedEventArgs pmE)
        {
        }

        private void btnUp_Click(object pmSender, RoutedEventArgs pmE)
        {
            if (ctlDataGrid.SelectedItems.Count == 1)
            {
                int xlAct = ctlDataGrid.SelectedIndex;
                // Up is enabled only for SelectedIndex > 0 (see CtlDataGridOnSelectionChanged),
                // which keeps xlAct - 1 from being negative when it is reached through the button.
                if (xlAct <= rtTachoDef.Ranges.Count)
                {
                    ctlDataGrid.ItemsSource = null;
                    Range xlAntecessor = rtTachoDef.Ranges[xlAct - 1];
                    rtTachoDef.Ranges[xlAct - 1] = rtTachoDef.Ranges[xlAct];
                    rtTachoDef.Ranges[xlAct] = xlAntecessor;

                    FillGaugeRanges();

                    // The selection follows the moved range to its new position.
                    ctlDataGrid.SelectedIndex = xlAct - 1;
                    ScrollSelectedRowIntoView();
                }
            }
        }

        private void CtlDataGrid_CellTapped(object pmSender, GridCellTappedEventArgs pmArgs)
        {
            // The tapped column index is converted to a visible-column index before it is used to
            // look up Columns, so only taps on the column mapped to "Color" open the picker.
            int xlColN = GridIndexResolver.ResolveToGridVisibleColumnIndex(ctlDataGrid, pmArgs.RowColumnIndex.ColumnIndex);
            if (ctlDataGrid.Columns[xlColN].MappingName.Equals("Color"))
            {
                rtDataGridActRowIndex = pmArgs.RowColumnIndex.RowIndex - 1;
                ArgbColor xlFixedColor = ShowColorPickerDialog(rtTachoDef.Ranges[rtDataGridActRowIndex].FillColor);
                // A null result means the dialog was not confirmed with Ok, and the colour is left
                // unchanged.
                if (xlFixedColor != null)
                {
                    rtTachoDef.Ranges[rtDataGridActRowIndex].FillColor = xlFixedColor;
                    FillGaugeRanges();
                }
            }
        }

        private void CtlDataGrid_CurrentCellEndEdit(object pmSender, CurrentCellEndEditEventArgs pmE)
        {
            // Re-reads the bound collection, because FillGaugeRanges may have replaced it since it
            // was last stored.
            rtOcGaugeRangeEntries = ctlDataGrid.ItemsSource as ObservableCollection<GaugeRangeEntry>;
            if (rtOcGaugeRangeEntries != null)
            {
                // The grid row index minus one gives the position both in the bound rows and in
                // rtTachoDef.Ranges.
                GaugeRangeEntry xlCurrentItem = rtOcGaugeRangeEntries[pmE.RowColumnIndex.RowIndex - 1];
                rtTachoDef.Ranges[pmE.RowColumnIndex.RowIndex - 1].StartValue = xlCurrentItem.StartThreshold;
                rtTachoDef.Ranges[pmE.RowColumnIndex.RowIndex - 1].EndValue = xlCurrentItem.EndThreshold;
                // An end threshold above the scale maximum is kept, but it triggers a warning. The
                // dialog task is not awaited, so the handler returns straight away and the
                // dialog's result is not used.
                if (xlCurrentItem.EndThreshold > nupdScaleEndValue.Value)
                {
                    string xlMessage = "ValuesDoesNotFit".GetLocalized();
                    _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = string.Format(xlMessage, xlCurrentItem.EndThreshold, nupdScaleEndValue.Value), DialogType = DialogType.OkCancel, CanDownSize = false, CanMaximize = false }).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        ///     Fill data grid
        /// </summary>
        private void FillGaugeRanges()
        {
            // The grid is unbound first, so it never shows a half-built collection.
            ctlDataGrid.ItemsSource = null;
            rtOcGaugeRangeEntries = [];
            if (rtTachoDef.Ranges != null && rtTachoDef.Ranges.Count > 0)
            {
                for (int i = 0; i < rtTachoDef.Ranges.Count; i++)
                {
                    // Ranges that are null or have no FillColor get no row in the grid.
                    if (rtTachoDef.Ranges[i] != null && rtTachoDef.Ranges[i].FillColor != null)
                    {
                        // Formats the colour as #AARRGGBB in upper-case hex; for example, A=255,
                        // R=0, G=128, B=255 gives "#FF0080FF".
                        string xlStrColor = $"#{rtTachoDef.Ranges[i].FillColor.A:X2}{rtTachoDef.Ranges[i].FillColor.R:X2}{rtTachoDef.Ranges[i].FillColor.G:X2}{rtTachoDef.Ranges[i].FillColor.B:X2}";
                        rtOcGaugeRangeEntries.Add
                        (
                            new GaugeRangeEntry
                            (
                                rtTachoDef.Ranges[i].StartValue,
                                rtTachoDef.Ranges[i].EndValue,
                                xlStrColor
                            )
                        );
                    }
                }
            }

            // Row height and column alignment are set again on every refill, before the new rows
            // are bound.
            ctlDataGrid.RowHeight = 35;
            ctlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Stretch;
            ctlDataGrid.ItemsSource = rtOcGaugeRangeEntries;
        }

        #endregion

        #region Filling and updating options

        /// <summary>
        ///     Fill the options
        /// </summary>
        private void FillOptions()
        {
            try
            {
                cmbGaugeAppearance.Items.Clear();
                // The combo boxes are cleared before they are filled again, so repeated Init calls
                // do not add duplicate items.
                GeneralHelper.FillComboWithEnum<ESmallGaugeAppearance>(cmbGaugeAppearance, "ESmallGaugeAppearance");
                GeneralHelper.SelectItemInComboBox<ESmallGaugeAppearance>(cmbGaugeAppearance, rtTachoDef.GaugeAppearance);

                nupdScaleStartValue.Value = rtTachoDef.MainScaleMin;
                nupdScaleEndValue.Value = rtTachoDef.MainScaleMax;
                // Assumes the first tickmark entry exists; if it does not, the exception skips the
                // rest of the filling and is logged. Setting these three values also raises
                // nupdValue_ValueChanged.
                nupdScaleInterval.Value = rtTachoDef.Tickmarks.Tickmarks[0].Step;

                // The handler is detached while the combo is refilled and reselected, so filling
                // does not fire it; the angle controls are then enabled directly from rtTachoDef
                // below.
                cmbGaugeStyle.SelectionChanged -= CmbGaugeStyle_SelectionChanged;
                cmbGaugeStyle.Items.Clear();
                GeneralHelper.FillComboWithEnum<ERadialGaugeType>(cmbGaugeStyle, "ERadialGaugeType");
                GeneralHelper.SelectItemInComboBox<ERadialGaugeType>(cmbGaugeStyle, rtTachoDef.RadialGaugeType);
                cmbGaugeStyle.SelectionChanged += CmbGaugeStyle_SelectionChanged;

                nupdScaleStartAngle.IsEnabled = rtTachoDef.RadialGaugeType == ERadialGaugeType.Arc;
                nupdScaleSweepAngle.IsEnabled = rtTachoDef.RadialGaugeType == ERadialGaugeType.Arc;

                // The stored start angle is shown as 360 minus its value; for example, a stored
                // 225 is shown as 135, and a stored 0 is shown as 360.
                nupdScaleStartAngle.Value = 360 -  rtTachoDef.MainScaleStartAngle;
                // Sweep angles are stored as negative numbers and shown as positive; for example,
                // a stored -270 is shown as 270.
                nupdScaleSweepAngle.Value = Math.Abs(rtTachoDef.MainScaleSweepAngle);
                // A stored value of 0 is treated as unset and replaced by the defaults 0.7 for the
                // radius factor and 40 for the rim thickness.
                nupdScaleRadiusFactor.Value = rtTachoDef.RimRadiusFactor == 0 ? 0.7d : rtTachoDef.RimRadiusFactor;

                nupdScaleRimStrokeThickness.Value = rtTachoDef.RimStrokeThickness == 0? 40 : rtTachoDef.RimStrokeThickness;

                FillGaugeRanges();
            }
            catch (Exception xlEx)
            {
                Logger.Log(xlEx);
            }
        }

        /// <summary>
        ///     Update the tacho settings from the controls
        /// </summary>
        private void UpdateTachoSettings()
        {
            try
            {
                if (cmbGaugeAppearance.SelectedItem != null)
                {
                    // If the parse fails, TryParse sets the out value to the enum's default, and
                    // that value is still assigned.
                    Enum.TryParse((((ComboBoxItemAdv)cmbGaugeAppearance.SelectedItem).DataContext).ToString(), out ESmallGaugeAppearance xlGaugeAppearance);
                    rtTachoDef.GaugeAppearance = xlGaugeAppearance;
                }

                // Convert.ToInt32 on the boxed double? rounds half to even (2.5 becomes 2) and
                // turns a null into 0.
                rtTachoDef.MainScaleMin = Convert.ToInt32(nupdScaleStartValue.Value);
                rtTachoDef.MainScaleMax = Convert.ToInt32(nupdScaleEndValue.Value);
                rtTachoDef.Tickmarks.Tickmarks[0].Step = Convert.ToInt32(nupdScaleInterval.Value);

                if (cmbGaugeStyle.SelectedItem != null)
                {
                    Enum.TryParse((((ComboBoxItem)cmbGaugeStyle.SelectedItem).DataContext).ToString(), out ERadialGaugeType xlGaugeStyle);
                    rtTachoDef.RadialGaugeType = xlGaugeStyle;
                }

                // Reverses the display mapping of FillOptions: a shown 135 is stored as 225. A
                // shown 0 is stored as 0 rather than 360.
                rtTachoDef.MainScaleStartAngle = Convert.ToInt32(nupdScaleStartAngle.Value) == 0 ? 0 : 360 - Convert.ToInt32(nupdScaleStartAngle.Value);
                // Negates the shown sweep, so a shown 270 is stored as -270, matching the sign
                // that FillOptions strips with Math.Abs.
                rtTachoDef.MainScaleSweepAngle = -1 *  Convert.ToInt32(nupdScaleSweepAngle.Value);
                rtTachoDef.RimRadiusFactor = Convert.ToDouble(nupdScaleRadiusFactor.Value);

                rtTachoDef.RimStrokeThickness = Convert.ToInt32(nupdScaleRimStrokeThickness.Value);
            }
            catch (Exception xlEx)
            {
                PrinoVia.Helpers.Logger.Log(xlEx);
            }
        }

        #endregion

        private void nupdValue_ValueChanged(object pmSender, RoutedPropertyChangedEventArgs<double?> pmE)
        {
            // Colours are reset on every change, so a red warning from an earlier value does not
            // remain once the values become acceptable.
            if (pmSender is LanravanUpDown xlSenderCtl)
            {
                double xlStart = 0;
                double xlEnd = 0;
                double xlStep = 0;

                tbMessageIntervall.Background = System.Windows.Media.Brushes.Transparent;
                tbMessageIntervall.Foreground = System.Windows.Media.Brushes.Black;

                // A cleared control is set back to 0 before its value is read.
                if (!xlSenderCtl.Value.HasValue)
                {
                    xlSenderCtl.Value = 0;
                }

                // The sender's value is taken from the sender itself, and the other two values
                // come from their controls.
                if (xlSenderCtl == nupdScaleStartValue)
                {
                    xlStart = (double)xlSenderCtl.Value;
                    xlEnd = (double)nupdScaleEndValue.Value;
                    xlStep = (double)nupdScaleInterval.Value;
                }
                else if (xlSenderCtl == nupdScaleEndValue)
                {
                    xlStart = (double)nupdScaleStartValue.Value;
                    xlEnd = (double)xlSenderCtl.Value;
                    xlStep = (double)nupdScaleInterval.Value;
                }
                else if (xlSenderCtl == nupdScaleInterval)
                {
                    xlStart = (double)nupdScaleStartValue.Value;
                    xlEnd = (double)nupdScaleEndValue.Value;
                    xlStep = (double)xlSenderCtl.Value;
                }

                // A step of zero or less yields no tick count; the message says default ticks are
                // used, and TickLength is left unchanged.
                if (xlStep <= 0)
                {
                    tbMessageIntervall.Text = "TachoDefaultTicks".GetLocalized();
                }
                else
                {
                    // The tick count is (end - start) / step; for example, 0 to 200 with step 10
                    // gives 20 ticks, which is accepted, and step 5 gives 40, which shows the red
                    // warning.
                    double xlTicks = (xlEnd - xlStart) / xlStep;
                    if (xlTicks > 20)
                    {
                        string xlMessage = "TachoBadTicks".GetLocalized();
                        tbMessageIntervall.Text = string.Format(System.Globalization.CultureInfo.DefaultThreadCurrentCulture, xlMessage, xlTicks);
                        tbMessageIntervall.Background = System.Windows.Media.Brushes.Red;
                        tbMessageIntervall.Foreground = System.Windows.Media.Brushes.White;
                    }
                    else
                    {
                        string xlMessage = "TachoCounterTicks".GetLocalized();
                        tbMessageIntervall.Text = string.Format(System.Globalization.CultureInfo.DefaultThreadCurrentCulture, xlMessage, xlTicks);
                        // TickLength is updated only when the count is within the limit of 20; a
                        // rejected count leaves the previous value in place.
                        rtTachoDef.TickLength = xlTicks;
                    }
                }
            }
        }

        public bool CheckUpdateData()
        {
            // Always reports success, so the caller never blocks on validation from this view.
            return true;
        }
        #endregion

        private ArgbColor ShowColorPickerDialog(ArgbColor pmFixedColor)
        {
            ArgbColor xlColorResult = null;

            ColorPickerDialog xlColorPickerCtl = new ColorPickerDialog();
            xlColorPickerCtl.Init(pmFixedColor);
            DialogPar xlDialogPars = new DialogPar { DialogType = DialogType.OkCancelUserControl, Content = xlColorPickerCtl, Width = 680, Height = 540, CanResize = false, CanMaximize = false };
            // GetResult blocks the calling thread until the dialog finishes, so the method can
            // return the chosen colour synchronously.
            DialogResult xlDialogResult = _dialogService.ShowDialogWithResultAsync(xlDialogPars).ConfigureAwait(true).GetAwaiter().GetResult();
            if (xlDialogResult == DialogResult.Ok)
            {
                // The picker's value is read only after Ok; any other result returns null.
                xlColorResult = xlColorPickerCtl.GetData();
            }
            return xlColorResult;
        }

        #region IDisposable implements

        public void Dispose()
        {
            // SuppressFinalize tells the garbage collector not to run a finalizer for this
            // instance once its resources have been released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // The disposable controls and the handle are released only on an explicit Dispose,
                // not when pmDisposing is false.
                rtHandle.Dispose();
                nupdScaleStartAngle?.Dispose();
                nupdScaleSweepAngle?.Dispose();
                ctlDataGrid.Dispose();
            }

            rtDisposed = true;
        }

        #endregion

        private void cmbGaugeAppearance_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBoxAdv xlSenderCtl && xlSenderCtl.SelectedItem is ComboBoxItemAdv xlSelectedItem)
            {
                // The Knight and GreenBlack themes hide the radial-only settings, and Radial shows
                // them; any other appearance leaves their visibility unchanged.
                if ((ESmallGaugeAppearance)xlSelectedItem.DataContext == ESmallGaugeAppearance.KnightTheme || (ESmallGaugeAppearance)xlSelectedItem.DataContext == ESmallGaugeAppearance.GreenBlackTheme)
                {
                    spRadialGaugeSettings.Visibility = Visibility.Collapsed;
                }
                else if ((ESmallGaugeAppearance)xlSelectedItem.DataContext == ESmallGaugeAppearance.Radial)
                {
                    spRadialGaugeSettings.Visibility = Visibility.Visible;
                }
            }
        }

        private void CmbGaugeStyle_SelectionChanged(object pmSender, SelectionChangedEventArgs lEvent)
        {
            // With nothing selected, the style counts as Arc, so the angle controls stay enabled.
            ERadialGaugeType xlGaugeStyle = ERadialGaugeType.Arc;
            if (cmbGaugeStyle.SelectedItem != null)
            {
                Enum.TryParse(((ComboBoxItem)cmbGaugeStyle.SelectedItem).DataContext.ToString(), out xlGaugeStyle);
            }

            // Start and sweep angles are editable only for the Arc style.
            nupdScaleStartAngle.IsEnabled = xlGaugeStyle == ERadialGaugeType.Arc;
            nupdScaleSweepAngle.IsEnabled = xlGaugeStyle == ERadialGaugeType.Arc;
        }

        private void ScrollSelectedRowIntoView()
        {
            // Scrolling is skipped when nothing is selected (index -1); otherwise one is added to
            // move from the record index to the grid row index, past the header.
            if (ctlDataGrid.SelectedIndex > -1)
            {
                // Scrolls the row into view.
                ctlDataGrid.ScrollInView(new RowColumnIndex(ctlDataGrid.SelectedIndex + 1, 0));
            }
        }

        private void SelectLastRow()
        {
            // With an empty grid this gives -1, which clears the selection, and
            // ScrollSelectedRowIntoView then does nothing.
            int xlSelectedRow = ctlDataGrid.View.Records.Count - 1;
            ctlDataGrid.SelectedIndex = xlSelectedRow;
            ScrollSelectedRowIntoView();
        }

    }
}
