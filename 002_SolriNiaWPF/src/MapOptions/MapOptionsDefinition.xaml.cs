/*
 * Edits a map definition in a WPF settings view: a default colour, the colour of the first range,
 * the start position, zoom, coordinate checking, map style and a list of value thresholds with
 * colours shown in a Syncfusion grid. SetData wraps a protobuf clone of the incoming PresMapDef in
 * a settings provider. Init copies the provider's values into the controls, and UpdateData writes
 * them back, recomputes each range's upper bound and passes the edited definition to a callback.
 * Settings range 0 never appears as a grid row, so grid row n stands for settings range n+1. Most
 * editing handlers change the settings list and then rebuild the grid from it. Auto ranges derive
 * stepped thresholds from the AllPowerResult data or the numeric inputs, and take colours from a
 * configured template.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using Syncfusion.UI.Xaml.Grid;
using Unity;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Models;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Map;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Localization;

namespace SolriNia.WPF.MapOptions
{
    public partial class MapOptionsDefinition : IDisposable, ISettingsView<PresMapDef>, IInitializableSettingsView
    {
        /// <summary>
        /// Resolved once in the constructor. Used for the colour picker, the yes/no question and
        /// the warning popups.
        /// </summary>
        private readonly IDialogService _dialogService;
        private readonly IWcfConnector _wcfConnector;
        /// <summary>
        /// Source data for automatic range generation in btnAutoRanges_Click.
        /// </summary>
        private AllPowerResult rtAllPowerResult;
        /// <summary>
        /// Supplies the colour templates. Init and btnAutoRanges_Click dereference it, so
        /// StarGenSettings must be assigned before either runs.
        /// </summary>
        private StarGenSettings rtStarGenSettings;
        /// <summary>
        /// Grid rows. Entry i mirrors settings range i+1. FillMapRangesGrid replaces this instance,
        /// while Init clears it in place.
        /// </summary>
        private ObservableCollection<MapRangeOrTrafficLightEntry> rtOcMapRangeEntries;
        /// <summary>
        /// Grid row index of the last tapped Color or delete cell, or -1 before any tap. Grid row
        /// indices count the header, so the value equals a settings range index.
        /// </summary>
        private int rtDataGridActRowIndex = -1;
        /// <summary>
        /// Makes a second Dispose call return without disposing anything again.
        /// </summary>
        private bool rtDisposed;
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        #region Public interface
        /// <summary>
        /// Backed by PositionControlsVisibilityProperty, so it can be bound in XAML. It defaults to
        /// Collapsed.
        /// </summary>
        public Visibility PositionControlsVisibility
        {
            get { return (Visibility)GetValue(PositionControlsVisibilityProperty); }
            set { SetValue(PositionControlsVisibilityProperty, value); }
        }

        /// <summary>
        /// Applied to btnTakeValues only when Init runs. An unset value is Visibility.Visible, the
        /// enum's zero value.
        /// </summary>
        public Visibility ShowTakeValues { get; set; }

        public AllPowerResult AllPowerResult
        {
            get => rtAllPowerResult;
            set => rtAllPowerResult = value;
        }

        /// <summary>
        /// Write-only. Its value is used by Init and by the auto-range handler.
        /// </summary>
        public StarGenSettings StarGenSettings
        {
            set => rtStarGenSettings = value;
        }

        /// <summary>
        /// Holds the working copy that every handler reads and edits. It must be set, normally by
        /// SetData, before Init or any handler runs.
        /// </summary>
        public IMapDefinitionSettingsProvider MapDefinitionSettings { get; set; }

        public static readonly DependencyProperty PositionControlsVisibilityProperty =
            DependencyProperty.Register(
                nameof(PositionControlsVisibility),
                typeof(Visibility),
                typeof(MapOptionsDefinition),
                new PropertyMetadata(Visibility.Collapsed));
        #endregion

        /// <summary>
        /// Builds the controls, turns on row drag and drop within the grid, and resolves the two
        /// services from the static container.
        /// </summary>
        public MapOptionsDefinition()
        {
            InitializeComponent();

            rtOcMapRangeEntries = new ObservableCollection<MapRangeOrTrafficLightEntry>();

            #region Enable dragging and dropping between DataGrid rows
            ctlDataGrid.AllowDrop = true;
            ctlDataGrid.AllowDraggingRows = true;
            ctlDataGrid.RowDragDropController.Dropped += RowDragDropController_Dropped;
            #endregion

            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
        }

        #region Drag and drop rows within the DataGrid
        /// <summary>
        /// Reorders grid rows after a drag. The entries are moved inside the observable collection
        /// first, and only then are thresholds and colours copied back into the settings ranges by
        /// position.
        /// </summary>
        private void RowDragDropController_Dropped(object sender, GridRowDroppedEventArgs e)
        {
            if (e.DropPosition != DropPosition.None)
            {
                ObservableCollection<object> data = e.Data.GetData("Records") as ObservableCollection<object>;
                // The target record is looked up before the dragged entries are removed, so its
                // index still refers to the original order.
                MapRangeOrTrafficLightEntry targetRecord = rtOcMapRangeEntries[(int)e.TargetRecord];

                foreach (MapRangeOrTrafficLightEntry entry in data)
                {
                    rtOcMapRangeEntries.Remove(entry);
                }

                // The target's index is taken again after the removal, because the removed rows
                // may have come before it.
                int index = rtOcMapRangeEntries.IndexOf(targetRecord);
                int insertIndex = e.DropPosition == DropPosition.DropAbove ? index : index + 1;

                // Each record is inserted at the same index, from the last one to the first, so
                // the dragged rows keep their relative order. For example, dragging A,B inserts B
                // and then A, giving A,B.
                for (int i = data.Count - 1; i >= 0; i--)
                {
                    rtOcMapRangeEntries.Insert(insertIndex, data[i] as MapRangeOrTrafficLightEntry);
                }

                // Only FromValue and QueryColor are copied into the existing range objects, and
                // range 0 is skipped. Settings range i takes the values of entry i-1.
                for (int i = 1; i < MapDefinitionSettings.MapRanges.Ranges.Count; i++)
                {
                    MapDefinitionSettings.MapRanges.Ranges[i].FromValue = rtOcMapRangeEntries[i - 1].Threshold;
                    MapDefinitionSettings.MapRanges.Ranges[i].QueryColor = rtOcMapRangeEntries[i - 1].QueryColor;
                }
            }
        }
        #endregion

        #region Common methods
        /// <summary>
        /// Shows the map name in the title before running the plain Init.
        /// </summary>
        public void Init(string title)
        {
            tbTitle.Text = $"Map '{title}'";

            Init();
        }

        /// <summary>
        /// Loads the provider's values into the controls and rebuilds the grid. It also resets the
        /// auto-range inputs to 5 ranges and a last range of 0.
        /// </summary>
        public void Init()
        {
            if (MapDefinitionSettings.MapRanges != null)
            {
                btnDefaultColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(MapDefinitionSettings.MapRanges
                    .DefaultColor);
            }

            // The null-conditional chain gives a null count when anything is missing, and the
            // comparison with 1 is then false, so the button keeps its colour.
            if (MapDefinitionSettings.MapRanges?.Ranges?.Count >= 1)
            {
                btnUndefinedRangeColor.Background =
                    StyleHelper.GetSolidColorBrushFromArgbColor(MapDefinitionSettings.MapRanges.Ranges[0].QueryColor);
            }

            cbCheckCoordinates.IsChecked = MapDefinitionSettings.CheckCoordinates;
            nupdStartPositionLatitude.Value = MapDefinitionSettings.StartLattitude;
            nupdStartPositionLongitude.Value = MapDefinitionSettings.StartLongitude;
            nupdStartZoomFactor.Value = MapDefinitionSettings.Zoom;

            btnTakeValues.Visibility = ShowTakeValues;

            SetToolTipsColors();

            #region DataGrid
            // The source is detached before the collection is cleared, so the grid does not react
            // to each removal.
            ctlDataGrid.ItemsSource = null;

            rtOcMapRangeEntries.Clear();

            if (MapDefinitionSettings.MapRanges.Ranges != null &&
                MapDefinitionSettings.MapRanges.Ranges.Count >= 1)
            {
                // Range 0 is pinned to the span from double.MinValue to 0. A sort by FromValue
                // therefore keeps it first, and it is never listed as a row.
                MapDefinitionSettings.MapRanges.Ranges[0].FromValue = double.MinValue;
                MapDefinitionSettings.MapRanges.Ranges[0].ToValue = 0;

                for (int i = 1; i < MapDefinitionSettings.MapRanges.Ranges.Count; i++)
                {
                    if (MapDefinitionSettings.MapRanges.Ranges[i] != null)
                    {
                        if (MapDefinitionSettings.MapRanges.Ranges[i].QueryColor != null)
                        {
                            // Formats the colour as #AARRGGBB with two hex digits per channel. For
                            // example, A=255, R=0, G=128, B=0 gives #FF008000.
                            string sColor = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}",
                                MapDefinitionSettings.MapRanges.Ranges[i].QueryColor.A,
                                MapDefinitionSettings.MapRanges.Ranges[i].QueryColor.R,
                                MapDefinitionSettings.MapRanges.Ranges[i].QueryColor.G,
                                MapDefinitionSettings.MapRanges.Ranges[i].QueryColor.B);

                            // Ranges without a QueryColor get no entry. In that case the entry
                            // positions no longer match the settings indices for the rows after
                            // them.
                            MapRangeOrTrafficLightEntry lEntry =
                                new MapRangeOrTrafficLightEntry(
                                    MapDefinitionSettings.MapRanges.Ranges[i].FromValue,
                                    sColor,
                                    "dummy.png",
                                    "Delete32.png");
                            lEntry.QueryColor = MapDefinitionSettings.MapRanges.Ranges[i].QueryColor;
                            rtOcMapRangeEntries.Add(lEntry);
                        }
                    }
                }

                // There is no selection yet after a rebuild, so this normally disables Delete.
                btnDelete.IsEnabled = ctlDataGrid.SelectedItems.Count > 0;
                ctlDataGrid.RowHeight = 30;
                ctlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Stretch;
                ctlDataGrid.ItemsSource = rtOcMapRangeEntries;
            }

            // Sort is only enabled when at least one grid row exists, which means range 0 plus one
            // more.
            btnSortButton.IsEnabled = MapDefinitionSettings.MapRanges.Ranges != null &&
                                      MapDefinitionSettings.MapRanges.Ranges.Count > 1;
            #endregion

            // With templates present, the combo lists them by Name. Otherwise it shows one
            // localized placeholder item, and btnAutoRanges_Click then refuses to run.
            if (rtStarGenSettings.MapColorRangesList?.Count > 0)
            {
                cmbMapColorTemplate.ItemsSource = rtStarGenSettings.MapColorRangesList;
                cmbMapColorTemplate.DisplayMemberPath = "Name";
                cmbMapColorTemplate.SelectedIndex = 0;
            }
            else
            {
                cmbMapColorTemplate.Items.Clear();
                cmbMapColorTemplate.Items.Add("NoConfiguratorMapColorRangesDefinedCombobox".GetLocalized());
                cmbMapColorTemplate.SelectedIndex = 0;
            }

            nupdNumberRanges.Value = 5;
            nupdLastRange.Value = 0;
        }

        /// <summary>
        /// Writes the controls back into the provider and recalculates the upper bounds. UpdateData
        /// calls it before handing the definition on.
        /// </summary>
        public void UpdateMapDef()
        {
            if (MapDefinitionSettings.MapRanges != null)
            {
                // A missing list is created, and an empty list gets range 0 from double.MinValue
                // to 0, so the colour of the undefined-range button always has a range to land in.
                if (MapDefinitionSettings.MapRanges.Ranges == null)
                {
                    MapDefinitionSettings.MapRanges.Ranges = new List<MapRange>();
                }

                if (MapDefinitionSettings.MapRanges.Ranges.Count == 0)
                {
                    var lFstRange = new MapRange
                    {
                        FromValue = double.MinValue,
                        ToValue = 0
                    };
                    MapDefinitionSettings.MapRanges.Ranges.Add(lFstRange);
                }

                // The casts expect both button backgrounds to be SolidColorBrush, which the color
                // handlers always assign.
                MapDefinitionSettings.MapRanges.Ranges[0].QueryColor =
                    StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnUndefinedRangeColor.Background);
                MapDefinitionSettings.MapRanges.DefaultColor =
                    StyleHelper.GetArgbColorFromBrush((SolidColorBrush)btnDefaultColor.Background);

                MapDefinitionSettings.StartLattitude = Convert.ToDouble(nupdStartPositionLatitude.Value);
                MapDefinitionSettings.StartLongitude = Convert.ToDouble(nupdStartPositionLongitude.Value);
                MapDefinitionSettings.Zoom = Convert.ToDouble(nupdStartZoomFactor.Value);
                // The explicit cast requires IsChecked to hold a value.
                MapDefinitionSettings.CheckCoordinates = (bool)cbCheckCoordinates.IsChecked;
                if (cmbMapStyle.SelectedItem != null)
                {
                    MapDefinitionSettings.MapStyle = (EMapStyle)cmbMapStyle.SelectedItem;
                }
            }


            // This runs outside the null check, so it reads MapRanges.Ranges even when MapRanges
            // is null.
            CalculateMapRanges();
        }

        /// <summary>
        /// Fills in each range's ToValue from the FromValue of the next range in ascending order.
        /// The list's own order is left untouched.
        /// </summary>
        private void CalculateMapRanges()
        {
            if (MapDefinitionSettings.MapRanges.Ranges.Count == 0)
            {
                return;
            }

            // A single range covers the whole double axis.
            if (MapDefinitionSettings.MapRanges.Ranges.Count == 1)
            {
                MapDefinitionSettings.MapRanges.Ranges[0].FromValue = double.MinValue;
                MapDefinitionSettings.MapRanges.Ranges[0].ToValue = double.MaxValue;
            }
            else
            {
                // The step left between one range's end and the next range's start, so that
                // neighbouring ranges do not share a boundary value.
                double dlta = 0.00000001;

                // The sorted list holds the same range objects as the settings list. Setting
                // ToValue through it therefore changes the stored ranges, while the stored order
                // stays the same.
                List<MapRange> lNewRanges = MapDefinitionSettings.MapRanges.Ranges.OrderBy(pmMapRange =>
                    pmMapRange.FromValue).ToList();

                // For example, FromValues MinValue, 10 and 50 give ToValues 10-1e-8, 50-1e-8 and
                // double.MaxValue.
                MapDefinitionSettings.MapRanges.Ranges[0].ToValue = lNewRanges[1].FromValue - dlta;
                for (int i = 1; i < lNewRanges.Count - 1; i++)
                {
                    lNewRanges[i].ToValue = lNewRanges[i + 1].FromValue - dlta;
                }

                // The highest range is open-ended.
                lNewRanges[lNewRanges.Count - 1].ToValue = double.MaxValue;
            }

            for (int i = 0; i < MapDefinitionSettings.MapRanges.Ranges.Count; i++)
            {
                Logger.Log($"MapRange {i}: {MapDefinitionSettings.MapRanges.Ranges[i].FromValue}-{MapDefinitionSettings.MapRanges.Ranges[i].ToValue}");
            }
        }
        #endregion

        #region ISettingsView
        /// <summary>
        /// Stores a protobuf clone, so edits affect only the copy until UpdateData hands it back.
        /// </summary>
        void ISettingsView<PresMapDef>.SetData(PresMapDef data)
        {
            MapDefinitionSettings = new MainMapDefinitionSettingsProvider(ProtobufHelper.Clone(data));
        }

        /// <summary>
        /// The callback receives the provider's MapDef after UpdateMapDef has written the controls
        /// into it.
        /// </summary>
        void ISettingsView<PresMapDef>.UpdateData(Action<PresMapDef> afterUpdateAction)
        {
            UpdateMapDef();

            if (afterUpdateAction != null)
            {
                afterUpdateAction(MapDefinitionSettings.MapDef);
            }
        }
        #endregion

        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Commits an edited threshold to its settings range. If another row already has the same
        /// threshold, it shows a warning and leaves the setting unchanged, while the grid keeps the
        /// edited value.
        /// </summary>
        private void CtlDataGrid_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs pmE)
        {
            if (rtOcMapRangeEntries != null)
            {
                // RowIndex counts the header row, so entry RowIndex-1 belongs to settings range
                // RowIndex.
                var lEntry = rtOcMapRangeEntries[pmE.RowColumnIndex.RowIndex - 1];
                if (rtOcMapRangeEntries.Count > 1)
                {
                    var lFoundDouble = false;
                    for (int i = 0; i < rtOcMapRangeEntries.Count; i++)
                    {
                        if (i != (pmE.RowColumnIndex.RowIndex - 1))
                        {
                            // Thresholds are compared exactly with double.Equals, so 10 and
                            // 10.0000001 do not count as duplicates.
                            if (rtOcMapRangeEntries[i].Threshold.Equals(lEntry.Threshold))
                            {
                                lFoundDouble = true;
                                ShowMessagePopup("DefinitionContainsEntriesWithTheSameLimitValue".GetLocalized());
                                break;
                            }
                        }
                    }

                    if (!lFoundDouble)
                    {
                        MapDefinitionSettings.MapRanges.Ranges[pmE.RowColumnIndex.RowIndex].FromValue =
                            lEntry.Threshold;
                    }
                }
                else
                {
                    MapDefinitionSettings.MapRanges.Ranges[pmE.RowColumnIndex.RowIndex].FromValue = lEntry.Threshold;
                }
            }
        }

        /// <summary>
        /// Tapping the Color column opens the colour picker for that row. Tapping the delete icon
        /// column only records the row index.
        /// </summary>
        private void CtlDataGrid_CellTapped(object sender, GridCellTappedEventArgs pmArgs)
        {
            // Maps the tapped column index to the grid's visible column index before it looks up
            // the column.
            int lDisplayIndex = ctlDataGrid.ResolveToGridVisibleColumnIndex(pmArgs.RowColumnIndex.ColumnIndex);
            GridColumn lColumn = ctlDataGrid.Columns[lDisplayIndex];
            string lColName = lColumn.MappingName;

            if (lColName.Equals("Color"))
            {
                rtDataGridActRowIndex = pmArgs.RowColumnIndex.RowIndex;

                // RowIndex is used directly as the settings index, because the header row offsets
                // the grid rows by one.
                ArgbColor lNewColor =
                    ShowColorPickerDialog(MapDefinitionSettings.MapRanges.Ranges[pmArgs.RowColumnIndex.RowIndex].QueryColor);

                if (lNewColor != null)
                {
                    MapDefinitionSettings.MapRanges.Ranges[rtDataGridActRowIndex].QueryColor = lNewColor;

                    var lColor = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}",
                        MapDefinitionSettings.MapRanges.Ranges[rtDataGridActRowIndex].QueryColor.A,
                        MapDefinitionSettings.MapRanges.Ranges[rtDataGridActRowIndex].QueryColor.R,
                        MapDefinitionSettings.MapRanges.Ranges[rtDataGridActRowIndex].QueryColor.G,
                        MapDefinitionSettings.MapRanges.Ranges[rtDataGridActRowIndex].QueryColor.B);
                    MapRangeOrTrafficLightEntry lNewEntry =
                        new MapRangeOrTrafficLightEntry(MapDefinitionSettings.MapRanges.Ranges[rtDataGridActRowIndex].FromValue,
                            lColor,
                            "dummy.png",
                            "Delete32.png");
                    // The row is replaced with a new entry rather than updated in place, so the
                    // grid refreshes the colour cell. The new entry gets the new QueryColor, like the
                    // entries built in Init.
                    lNewEntry.QueryColor = lNewColor;
                    rtOcMapRangeEntries[rtDataGridActRowIndex - 1] = lNewEntry;
                }
            }

            if (lColName.Equals("IconNameDelButton"))
            {
                rtDataGridActRowIndex = pmArgs.RowColumnIndex.RowIndex;
            }
        }

        /// <summary>
        /// Opens a fixed-size OK/Cancel dialog around a ColorPickerDialog and waits for its result
        /// on the calling thread. It returns the picked colour, or null for any result other than
        /// Ok.
        /// </summary>
        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            var colorPicker = new ColorPickerDialog();
            colorPicker.Init(fixedColor);
            var lResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                DialogType = DialogType.DialogOkCancel,
                Content = colorPicker,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            }).ConfigureAwait(true).GetAwaiter().GetResult();
            if (lResult == DialogResult.Ok)
            {
                return colorPicker.GetData();
            }
            return null;
        }

        public bool CheckUpdateData()
        {
            return true;
        }

        /// <summary>
        /// Up is disabled on the first row and Down on the last row. With no selection,
        /// SelectedIndex is -1, so Up is disabled and Down stays enabled while any rows exist.
        /// </summary>
        private void ctlDataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            btnDelete.IsEnabled = ctlDataGrid.SelectedItems.Count > 0;
            btnDown.IsEnabled = ctlDataGrid.SelectedIndex < (rtOcMapRangeEntries.Count - 1);
            btnUp.IsEnabled = ctlDataGrid.SelectedIndex > 0;
        }

        #region Buttons
        /// <summary>
        /// Lets the user pick a new colour for the clicked button, starting from its current
        /// background. The tooltips are refreshed so that they name the new colour.
        /// </summary>
        private void ColorButton_Click(object pmSender, RoutedEventArgs pmEventArgs)
        {
            var lButton = pmSender as Button;
            if (lButton != null)
            {
                var lColor = StyleHelper.GetArgbColorFromBrush((SolidColorBrush)lButton.Background);

                var lNewColor = ShowColorPickerDialog(lColor);

                if (lNewColor != null)
                {
                    lButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor(lNewColor);
                    SetToolTipsColors();
                }
            }
        }

        /// <summary>
        /// Sets each colour button's tooltip to the name that StyleHelper derives from its current
        /// background.
        /// </summary>
        private void SetToolTipsColors()
        {
            ToolTipService.SetToolTip(btnDefaultColor, StyleHelper.GetColorName((SolidColorBrush)btnDefaultColor.Background));
            ToolTipService.SetToolTip(btnUndefinedRangeColor, StyleHelper.GetColorName((SolidColorBrush)btnUndefinedRangeColor.Background));
        }

        /// <summary>
        /// Moves a single selected row up by swapping its settings range with the range before it,
        /// then rebuilds the grid and reselects the moved row.
        /// </summary>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            if (ctlDataGrid.SelectedItems.Count == 1)
            {
                int lColIndex = ctlDataGrid.SelectedIndex;

                // Row 0 cannot move up. For example, with selected row 2, ranges 3 and 2 are
                // swapped and row 1 is then selected.
                if (lColIndex > 0 && lColIndex <= MapDefinitionSettings.MapRanges.Ranges.Count - 1)
                {
                    ctlDataGrid.ItemsSource = null;

                    // The selected grid row n is settings range n+1, so swapping n+1 with n moves
                    // the row up one place. Settings range 0 never takes part in this swap, as the
                    // first row is not moved up.
                    var temp = MapDefinitionSettings.MapRanges.Ranges[lColIndex + 1];
                    MapDefinitionSettings.MapRanges.Ranges[lColIndex + 1] = MapDefinitionSettings.MapRanges.Ranges[lColIndex];
                    MapDefinitionSettings.MapRanges.Ranges[lColIndex] = temp;

                    FillMapRangesGrid();

                    ctlDataGrid.SelectedIndex = lColIndex - 1;
                    ScrollSelectedRowIntoView();
                }
            }
        }

        /// <summary>
        /// Grid row indices include the header, so the selected data index is shifted by one.
        /// </summary>
        private void ScrollSelectedRowIntoView()
        {
            if (ctlDataGrid.SelectedIndex > -1)
            {
                ctlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(ctlDataGrid.SelectedIndex + 1, 0));
            }
        }

        /// <summary>
        /// Rebuilds the grid rows from settings ranges 1 onward into a new collection. If the list
        /// is null or empty, the grid is left with no source.
        /// </summary>
        private void FillMapRangesGrid()
        {
            ctlDataGrid.ItemsSource = null;

            rtOcMapRangeEntries = new ObservableCollection<MapRangeOrTrafficLightEntry>();

            if (MapDefinitionSettings.MapRanges.Ranges != null &&
                MapDefinitionSettings.MapRanges.Ranges.Count >= 1)
            {
                // Reapplies the pinning of range 0 to MinValue..0, as Init does, so that sorts and
                // recalculation keep it first.
                MapDefinitionSettings.MapRanges.Ranges[0].FromValue = double.MinValue;
                MapDefinitionSettings.MapRanges.Ranges[0].ToValue = 0;

                for (int i = 1; i < MapDefinitionSettings.MapRanges.Ranges.Count; i++)
                {
                    if (MapDefinitionSettings.MapRanges.Ranges[i] != null)
                    {
                        if (MapDefinitionSettings.MapRanges.Ranges[i].QueryColor != null)
                        {
                            string sColor = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}",
                                MapDefinitionSettings.MapRanges.Ranges[i].QueryColor.A,
                                MapDefinitionSettings.MapRanges.Ranges[i].QueryColor.R,
                                MapDefinitionSettings.MapRanges.Ranges[i].QueryColor.G,
                                MapDefinitionSettings.MapRanges.Ranges[i].QueryColor.B);

                            MapRangeOrTrafficLightEntry lEntry =
                                new MapRangeOrTrafficLightEntry(MapDefinitionSettings.MapRanges.Ranges[i].FromValue,
                                    sColor,
                                    "dummy.png",
                                    "Delete32.png");
                            lEntry.QueryColor = MapDefinitionSettings.MapRanges.Ranges[i].QueryColor;
                            rtOcMapRangeEntries.Add(lEntry);
                        }
                    }
                }

                ctlDataGrid.RowHeight = 30;
                ctlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Stretch;
                ctlDataGrid.ItemsSource = rtOcMapRangeEntries;
                // Refreshes Down and Sort for the new row count. Up and Delete keep their previous
                // state until the selection changes.
                btnDown.IsEnabled = ctlDataGrid.SelectedIndex < (rtOcMapRangeEntries.Count - 1);
                btnSortButton.IsEnabled = rtOcMapRangeEntries.Count > 1;
            }
        }

        /// <summary>
        /// Moves a single selected row down by swapping its settings range with the next one.
        /// </summary>
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            if (ctlDataGrid.SelectedItems.Count == 1)
            {
                int lColIndex = ctlDataGrid.SelectedIndex;

                // The last row cannot move down. For example, with 4 ranges there are 3 rows, and
                // only rows 0 and 1 pass the check.
                if (lColIndex < (MapDefinitionSettings.MapRanges.Ranges.Count - 2))
                {
                    ctlDataGrid.ItemsSource = null;

                    // Converts the row index to its settings index. Selected row 1 swaps ranges 2
                    // and 3, and the row is then reselected at index 2, where the moved range now
                    // appears.
                    lColIndex += 1;
                    var temp = MapDefinitionSettings.MapRanges.Ranges[lColIndex];
                    MapDefinitionSettings.MapRanges.Ranges[lColIndex] = MapDefinitionSettings.MapRanges.Ranges[lColIndex + 1];
                    MapDefinitionSettings.MapRanges.Ranges[lColIndex + 1] = temp;

                    FillMapRangesGrid();

                    ctlDataGrid.SelectedIndex = lColIndex;
                    ScrollSelectedRowIntoView();

                }
            }
        }


        private void btnSortButton_Click(object sender, RoutedEventArgs e)
        {
            if (MapDefinitionSettings.MapRanges.Ranges.Count > 1)
            {
                // Sorts all ranges, range 0 included. Because range 0 holds double.MinValue, it
                // stays first. OrderBy is stable, so equal thresholds keep their current order.
                MapDefinitionSettings.MapRanges.Ranges = MapDefinitionSettings.MapRanges.Ranges.OrderBy(r => r.FromValue).ToList();
                FillMapRangesGrid();
            }
        }

        /// <summary>
        /// Appends a range with the next palette colour. A duplicate threshold only causes a
        /// warning, and the add still goes ahead.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (MapDefinitionSettings.MapRanges == null)
            {
                MapDefinitionSettings.CreateNewMapRanges();
            }

            if (!CheckEntries())
            {
                ShowMessagePopup("DefinitionContainsEntriesWithTheSameLimitValue".GetLocalized());
            }

            int allColorsCount = StyleHelper.UIColors.Count;
            // The colour cycles through StyleHelper.UIColors by the current range count. For
            // example, with 8 colours and 3 ranges, colour 3 is used.
            int newColorNumber = MapDefinitionSettings.MapRanges.Ranges.Count % allColorsCount;
            StyleHelper.NamedColor lColors = StyleHelper.UIColors[newColorNumber];

            MapRange lNewMapRange = new MapRange
            {
                QueryColor = new ArgbColor(lColors.Color.R, lColors.Color.G, lColors.Color.B, lColors.Color.A),
            };

            MapDefinitionSettings.MapRanges.Ranges.Add(lNewMapRange);

            // When the index wraps to 0, which includes an empty list, a second range with colour
            // 1 is appended. On an empty list, the first range becomes range 0, which has no row,
            // so the second one gives the grid a visible row.
            if (newColorNumber == 0)
            {
                lColors = StyleHelper.UIColors[1];

                MapRange lTmpMapRange = new MapRange
                {
                    QueryColor = new ArgbColor(lColors.Color.R, lColors.Color.G, lColors.Color.B, lColors.Color.A),
                };

                MapDefinitionSettings.MapRanges.Ranges.Add(lTmpMapRange);
            }

            FillMapRangesGrid();
            SelectLastRow();
        }

        /// <summary>
        /// Replaces the working ranges and default colour with those in the provider's MapDef, then
        /// refreshes both colour buttons and the grid.
        /// </summary>
        private void btnTakeValues_Click(object sender, RoutedEventArgs e)
        {
            ctlDataGrid.ItemsSource = null;
            MapDefinitionSettings.MapRanges.Ranges.Clear();
            MapDefinitionSettings.MapRanges.DefaultColor = MapDefinitionSettings.MapDef.MapRanges.DefaultColor;
            btnDefaultColor.Background =
                StyleHelper.GetSolidColorBrushFromArgbColor(MapDefinitionSettings.MapRanges.DefaultColor);
            // The MapDef range objects themselves are added, not copies, so later edits change
            // them as well.
            foreach (var mapRange in MapDefinitionSettings.MapDef.MapRanges.Ranges)
            {
                MapDefinitionSettings.MapRanges.Ranges.Add(mapRange);
            }

            MapDefinitionSettings.MapRanges.Ranges[0].QueryColor =
                MapDefinitionSettings.MapDef.MapRanges.Ranges[0].QueryColor;
            btnUndefinedRangeColor.Background =
                StyleHelper.GetSolidColorBrushFromArgbColor(MapDefinitionSettings.MapRanges.Ranges[0].QueryColor);
            FillMapRangesGrid();
        }

        /// <summary>
        /// Selects the last grid record and scrolls to it. If the grid is empty, the index becomes
        /// -1 and nothing is scrolled.
        /// </summary>
        private void SelectLastRow()
        {
            var rowCount = ctlDataGrid.View.Records.Count;
            ctlDataGrid.SelectedIndex = rowCount - 1;
            ScrollSelectedRowIntoView();
        }

        /// <summary>
        /// Reports whether all FromValues are distinct. After sorting, any duplicates are
        /// neighbours, so one pass over adjacent pairs is enough.
        /// </summary>
        private bool CheckEntries()
        {
            if (MapDefinitionSettings.MapRanges.Ranges.Count <= 1)
            {
                return true;
            }

            List<MapRange> lNewList = MapDefinitionSettings.MapRanges.Ranges.OrderBy(pmMapRange =>
                pmMapRange.FromValue).ToList();

            for (int i = 1; i < lNewList.Count; i++)
            {
                if (lNewList[i].FromValue.Equals(lNewList[i - 1].FromValue))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts a warning dialog and returns without waiting for it to close.
        /// </summary>
        public void ShowMessagePopup(string pmText)
        {
            var lTask = _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = pmText,
                DialogType = DialogType.DialogOk,
                DialogIcon = DialogIcon.Warning,
                CanResize = false
            });
        }

        /// <summary>
        /// Removes every selected row's settings range, then rebuilds the grid and selects the last
        /// row.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (ctlDataGrid.SelectionController.SelectedRows
                .Count > 0)
            {
                var rowIndices = new List<int>();

                foreach (GridRowInfo selectedRow in ctlDataGrid.SelectionController.SelectedRows)
                {
                    rowIndices.Add(selectedRow.RowIndex);
                }

                // Removing from the highest index down keeps the lower indices valid. For example,
                // rows 2 and 4 are removed as 4, then 2.
                rowIndices.Sort(new SolriNia.WPF.Helpers.DescendingIntComparer());

                ctlDataGrid.ItemsSource = null;

                foreach (int rowIndex in rowIndices)
                {
                    // Remove the selected row from the data source

                    if (rowIndex > -1 && rowIndex < MapDefinitionSettings.MapRanges.Ranges.Count)
                    {
                        // A grid RowIndex equals the settings index of its range, so a data row is
                        // never mapped to range 0.
                        MapDefinitionSettings.MapRanges.Ranges.RemoveAt(rowIndex);
                    }
                }
                FillMapRangesGrid();
                SelectLastRow();
            }
        }

        #endregion

        #region Dispose logic
        /// <summary>
        /// Suppresses finalization, because all cleanup happens in the disposing branch.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed resources are released only when called from Dispose. The flag is set in both
        /// cases.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();

                ctlDataGrid?.Dispose();
                nupdStartPositionLatitude?.Dispose();
                nupdStartPositionLongitude?.Dispose();
                nupdStartZoomFactor?.Dispose();
            }

            rtDisposed = true;
        }
        #endregion

        /// <summary>
        /// Replaces ranges 1 onward with automatically computed thresholds and colours from the
        /// selected template, after the user confirms when rows already exist.
        /// </summary>
        private void btnAutoRanges_Click(object sender, RoutedEventArgs e)
        {
            if (rtStarGenSettings.MapColorRangesList == null || rtStarGenSettings.MapColorRangesList.Count == 0)
            {
                ShowMessagePopup("NoConfiguratorMapColorRangesDefined".GetLocalized());
                return;
            }

            // Uses the colours of the template selected in the combo. The placeholder item only
            // appears when there are no templates, and that case has already returned.
            List<ArgbColor> lArgbColors = rtStarGenSettings.MapColorRangesList[cmbMapColorTemplate.SelectedIndex].MapColors;

            // Check if there are ranges. If so, ask if they should be deleted (and delete them if the answer is yes)
            var lDeleteRanges = true;
            // Asks for confirmation only when at least one grid row exists. Any result other than
            // Ok keeps the current ranges.
            if (MapDefinitionSettings.MapRanges.Ranges.Count > 1)
            {
                var lResult = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = "DeleteMapRanges".GetLocalized(),
                    DialogType = DialogType.DialogYesNo,
                    DialogIcon = DialogIcon.Warning,
                    CanResize = false
                }).ConfigureAwait(true).GetAwaiter().GetResult();

                if (lResult != DialogResult.Ok)
                {
                    lDeleteRanges = false;
                }
            }

            if (lDeleteRanges)
            {

                double[,,] lCellArray = null;
                lCellArray = LanravanDataPoints.GetCellArrayFromAllPowerData(rtAllPowerResult);
                var lValues = new List<double>();

                if (lCellArray != null)
                {
                    // Collects the values along the second dimension of the cell array, with the
                    // first and third indices fixed at 0.
                    for (int cols = 0; cols < lCellArray.GetLength(1); cols++)
                    {
                        // use first dataset for now
                        lValues.Add(lCellArray[0, cols, 0]);
                    }
                    // A single value gets a 0 added to it, so the data has a spread and the bins
                    // can have a non-zero step.
                    if (lValues.Count == 1)
                    {
                        lValues.Add(0.0);
                    }
                }
                else
                {
                    // Without data, the values are 0 to N-1. A non-zero last range replaces the
                    // final value with its absolute value. For example, N=5 and last range -40
                    // give 0,1,2,3,40.
                    for (int i = 0; i < (int)nupdNumberRanges.Value; i++)
                    {
                        lValues.Add(i);
                    }

                    if ((int)nupdLastRange.Value != 0)
                    {
                        lValues[(int)nupdNumberRanges.Value - 1] = Math.Abs((int)nupdLastRange.Value);
                    }
                }

                lValues.Sort();

                if (lValues.Count == 0)
                {
                    ShowMessagePopup("NoMapData".GetLocalized());
                }
                else
                {
                    int numberRanges = (int)nupdNumberRanges.Value;
                    // Never asks for more ranges than the template has colours. GetARGBColors
                    // divides by numberRanges-1 only when numberRanges is above 1.
                    if (numberRanges > lArgbColors.Count)
                    {
                        numberRanges = lArgbColors.Count;
                    }

                    // The absolute value is used here. The sign only decides whether the bins are
                    // mirrored afterwards.
                    double maxRange = Math.Abs((int)nupdLastRange.Value);
                    if (maxRange != 0)
                    {
                        // Drops values above the limit. If every value exceeds it, no ranges are
                        // generated.
                        lValues = lValues.Where(v => v <= maxRange).ToList();
                        if (lValues.Count == 0)
                        {
                            ShowMessagePopup("NoMapData".GetLocalized());
                            return;
                        }
                    }

                    // Returns numberRanges boundaries: numberRanges-1 stepped ones and then a
                    // final one.
                    var bins = CalculateBins(lValues, numberRanges, maxRange);

                    // A negative last range mirrors the bins below zero. For example,
                    // 0,20,40,60,95 becomes -95,-60,-40,-20,0 after negating and sorting.
                    if ((int)nupdLastRange.Value < 0)
                    {
                        for (int i = 0; i < bins.Count; i++)
                        {
                            bins[i] = bins[i] * -1;
                        }
                        bins.Sort();
                    }

                    List<ArgbColor> lArgbColor = GetARGBColors(lArgbColors, numberRanges);

                    ctlDataGrid.ItemsSource = null;

                    // Keeps range 0 and its colour, and removes only the rows.
                    if (MapDefinitionSettings.MapRanges.Ranges.Count > 1)
                    {
                        MapDefinitionSettings.MapRanges.Ranges.RemoveRange(1, MapDefinitionSettings.MapRanges.Ranges.Count - 1);
                    }

                    // There is one colour per bin, because both lists have numberRanges items.
                    for (int i = 0; i < lArgbColor.Count; i++)
                    {
                        var lNewMapRange = new MapRange
                        {
                            QueryColor = lArgbColor[i],
                            FromValue = bins[i]
                        };
                        MapDefinitionSettings.MapRanges.Ranges.Add(lNewMapRange);
                    }

                    FillMapRangesGrid();
                }
            }

            // Selects the last row only if any grid rows exist.
            if (MapDefinitionSettings?.MapRanges.Ranges.Count > 1)
            {
                SelectLastRow();
            }
        }

        /// <summary>
        /// Picks numberColors colours spread over the list at integer steps of
        /// Count/(numberColors-1). For example, 10 colours and 4 wanted give interval 3 and indices
        /// 0,3,6,9. With 5 wanted, the interval is 2 and the indices are 0,2,4,6,8.
        /// </summary>
        public static List<ArgbColor> GetARGBColors(List<ArgbColor> allColors, int numberColors)
        {
            List<ArgbColor> selectedColors = new List<ArgbColor>();

            // A single colour gives interval 0, so only the first colour is returned.
            int interval = numberColors > 1 ? allColors.Count / (numberColors - 1) : 0;

            for (int i = 0; i < numberColors; i++)
            {
                int index = i * interval;
                index = Math.Min(index, allColors.Count - 1); // make sure we don't exceed the array size

                selectedColors.Add(allColors[index]);
            }

            return selectedColors;
        }

        /// <summary>
        /// Builds numberRanges lower boundaries from the smallest value upward with a rounded step.
        /// The last boundary is maxRange when it is set, and otherwise one more step.
        /// </summary>
        private static List<double> CalculateBins(List<double> values, int numberRanges, double maxRange)
        {
            double min = values.Min();
            double max;

            // Without a limit, the final boundary is min plus (numberRanges-1) rounded steps,
            // which can differ from the data maximum. For example, values 0..95 with 5 ranges end
            // at 80, not 95.
            if (maxRange == 0)
            {
                max = values.Max();
            }
            else
            {
                max = maxRange;
            }

            // The step is rounded to one significant digit. For example, min 0, max 95 and 5
            // ranges give 23.75, which rounds to 20, so the boundaries are 0,20,40,60 and then the
            // last one. When max equals min, the step is 0.
            double range = max == min ? 0 : RoundToNiceNumber((max - min) / (numberRanges - 1));
            var binBoundaries = new List<double>();
            double currentBoundary = min;

            // Adds numberRanges-1 stepped boundaries, starting at min. Values 0..4 with 5 ranges
            // give a step of 1, so the boundaries are 0,1,2,3 and then 4.
            for (int i = 0; i < (numberRanges - 1); i++)
            {
                binBoundaries.Add(currentBoundary);
                currentBoundary = currentBoundary + range;
            }

            if (maxRange != 0)
            {
                binBoundaries.Add(maxRange);
            }
            else
            {
                binBoundaries.Add(currentBoundary);
            }

            return binBoundaries;
        }

        /// <summary>
        /// Keeps one significant digit of a positive value. The caller never passes 0 here, because
        /// it checks max == min first.
        /// </summary>
        private static double RoundToNiceNumber(double value)
        {
            // This is the power of ten of the leading digit. For example, 0.0375 gives 0.01, so
            // the fraction is 3.75 and rounds to 4, which gives 0.04.
            double exponent = Math.Pow(10, Math.Floor(Math.Log10(value)));
            double fraction = value / exponent;

            // Math.Round uses banker's rounding by default, so a fraction of 2.5 becomes 2 and 3.5
            // becomes 4.
            return Math.Round(fraction) * exponent;
        }
    }
}
