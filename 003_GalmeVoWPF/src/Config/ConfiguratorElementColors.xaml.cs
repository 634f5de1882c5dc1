/*
 * Edits the fixed element colours of a StarGenSettings object in a Syncfusion data grid. The grid
 * has a Dimension combo column, an Element cell that opens an element tree popup, and a Color cell
 * that opens a colour picker dialog. The settings list FixedElementColors is the working store:
 * edit handlers change that list and then call InitRows, which rebuilds the grid's
 * ObservableCollection of ColorEntry rows from it and flags rows whose element is not in its
 * dimension. SetStarHelper and SetData must run before Init, because Init reads the star helper
 * and InitRows reads the settings. UpdateData copies grid rows back into the settings before
 * passing them on, and CheckUpdateData returns false while any row is in error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Config.Models;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Cells;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.TreeGrid;
using Unity;

namespace GalmeVo.WPF.Config
{
    public sealed partial class ConfiguratorElementColors : IConfiguratorElementColors, ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private StarHelper rtStarHelper;
        private StarGenSettings rtStarGenSettings;
        /// <summary>
        /// Filled by InitColumns with sorted clones of all dimensions. It is the Dimension column's
        /// items source and supplies the dimension for the first entry added to an empty list.
        /// </summary>
        private StarDims rtAllStarDims;
        /// <summary>
        /// Popup holding the element tree for the tapped Element cell. It is replaced on each tap,
        /// closed when a selection arrives or another popup opens, and its child is disposed in
        /// Dispose.
        /// </summary>
        private Popup rtElementSelectionPopup;
        private IWcfConnector _wcfConnector;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// List index of the last tapped row, which is the grid row index minus one. It is -1 until
        /// a cell is tapped, and ProcessChangeButtonElement writes the chosen element to this
        /// entry.
        /// </summary>
        private int rtDataGridActRowIndex = -1;
        /// <summary>
        /// Guard so that repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool rtDisposed;

        // ==== Construct ===============================================================================
        public ConfiguratorElementColors()
        {
            InitializeComponent();
            
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            
            // The existing ComboBox renderer is removed first so the key can be registered again
            // with a renderer that calls ComboDropDownClosed when a dropdown closes.
            CtlDataGrid.CellRenderers.Remove("ComboBox");
            CtlDataGrid.CellRenderers.Add("ComboBox", new OneClickDropDownComboBoxRenderer(ComboDropDownClosed));
            
            CtlDataGrid.MouseUp += CtlDataGridOnMouseUp;
        }

        private void CtlDataGridOnMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        // ==== Event Handlers ===========================================================================

        public void SetStarHelper(string pmDatabaseName, StarHelper pmStarHelper)
        {
            rtStarHelper = pmStarHelper;
        }

        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // Rows are written back into the settings first, so the callback sees edits made in
            // the grid.
            UpdateElementColors();
            afterUpdateAction.Invoke(rtStarGenSettings);
        }
        public void UpdateDataTileControl()
        {
            // We do nothing here.
        }

        public void SetData(StarGenSettings starGenSettings)
        {
            // Only stores the reference; the grid is filled later by Init, and every later edit
            // changes this same settings object.
            rtStarGenSettings = starGenSettings;
        }

        /// <summary>
        ///     This initializes the configurator Elementcolors view.
        /// </summary>
        public void Init()
        {
            // Resolved here rather than in the constructor, because InitColumns and InitRows both
            // read metadata through it and must run after it is set.
            _wcfConnector = WpfContainerManager.Container.Resolve<IWcfConnector>();
            InitColumns();
            InitRows();

            BtnUp.IsEnabled = false;
            BtnDown.IsEnabled = false;
            BtnDelete.IsEnabled = false;

            // Unsubscribing before the conditional subscribe below keeps repeated Init calls from
            // attaching the selection handler more than once.
            CtlDataGrid.SelectionChanged -= CtlDataGridSelectionChanged;

            // With no cubes, adding is turned off and cell taps are detached. The selection
            // handler stays detached too, so Up, Down and Delete stay disabled.
            if (rtStarHelper.AllStarCubes.Count == 0)
            {
                BtnAdd.IsEnabled = false;
                CtlDataGrid.CellTapped -= ColorsDataGridColors_CellTappedAsync;
            }
            else
            {
                CtlDataGrid.SelectionChanged += CtlDataGridSelectionChanged;
            }
        }

        

        private void ComboDropDownClosed()
        {
            // Called by the combo renderer after a dropdown closes; rebuilding the rows shows the
            // settings list as it now stands.
            CtlDataGrid.ClearSelections(false);
            InitRows();
        }

        private void InitColumns()
        {
            if (rtAllStarDims == null)
            {
                rtAllStarDims = new StarDims();
            }
            else
            {
                rtAllStarDims.Clear();
            }

            // Each dimension is looked up again by its id and cloned through ProtobufHelper, and
            // the caption change below is made on those clones.
            var lcDimsClone = ProtobufHelper.Clone<List<StarDim>>(_wcfConnector.ExtendedUserInfos.MetaData.Dims
                    .Select(x => _wcfConnector.ExtendedUserInfos.MetaData.Dims.GetDimByDimId(x.DimId)).ToList());

            // With more than one database the database id is appended. For example, a dimension
            // captioned Region in database 2 shows as "Region (2)", so same-named dimensions can
            // be told apart.
            if (_wcfConnector.ExtendedUserInfos.MetaData.Databases.Count > 1)
            {
                foreach (var lcStarDim in lcDimsClone)
                {
                    lcStarDim.Caption += " (" + lcStarDim.DimId.DatabaseId + ")";
                }
            }

            // Sorted by the possibly suffixed caption, using culture-sensitive string comparison.
            lcDimsClone.Sort(new StarDimComparer());

            rtAllStarDims.AddRange(lcDimsClone);

            // An existing Dimension column is removed and a new one is inserted at position 0, so
            // calling Init again does not add a second column.
            var lcGridColBak = CtlDataGrid.Columns.FirstOrDefault(x => x.MappingName == "Dimension");
            if (lcGridColBak != null)
            {
                CtlDataGrid.Columns.Remove(lcGridColBak);
            }

            CtlDataGrid.Columns.Insert(0, new GridComboBoxColumn
            {
                // ReSharper disable once LocalizableElement
                HeaderText = "ConfiguratorElementColorsDimension".GetLocalized(),
                MappingName = "Dimension",
                ColumnMemberType = typeof(StarDim),
                ItemsSource = rtAllStarDims,
                Width = 200,
                VerticalAlignment = VerticalAlignment.Center
            });

            // Editing is only switched on when there is at least one dimension to choose;
            // otherwise the column keeps its default.
            if (rtAllStarDims.Count > 0)
            {
                CtlDataGrid.Columns[0].AllowEditing = true;
            }
        }

        /// <summary>
        ///     This initializes the elementcolors items.
        ///     Reinitializes the entire list (e.g. after spending element button click).
        /// </summary>
        private void UpdateElementColors()
        {
            // Rebuilds the settings list from the grid rows in grid order, dropping rows without a
            // dimension. If ItemsSource is not an ObservableCollection of ColorEntry, for example
            // while it is null, the list is left unchanged.
            if (rtStarGenSettings.FixedElementColors == null)
            {
                rtStarGenSettings.FixedElementColors = new List<FixedElementColor>();
            }

            if (CtlDataGrid.ItemsSource is ObservableCollection<ColorEntry> lcOcColorEntries)
            {
                rtStarGenSettings.FixedElementColors.Clear();

                foreach (var lcColorItem in lcOcColorEntries)
                {
                    if (lcColorItem.Dimension != null)
                    {
                        var lcFixedElementColor = new FixedElementColor
                        {
                            Dimension = lcColorItem.Dimension,
                            ViewId = lcColorItem.Dimension.DimId.ViewId,
                            Element = lcColorItem.Element,
                            FixedColor = StyleHelper.GetArgbColorFromHexValue(lcColorItem.Color)
                        };
                        rtStarGenSettings.FixedElementColors.Add(lcFixedElementColor);
                    }
                }
            }
        }

        /// <summary>
        ///     Initializes the Fixed Element Colors Rows.
        ///     Sets captions of Fixed Element Colors Entries.
        /// </summary>
        private async void InitRows()
        {
            // The grid is detached first and only gets the new collection at the end. Being async
            // void, this method returns to its caller at its first await that does not finish at
            // once.
            CtlDataGrid.SelectedItems.Clear();
            CtlDataGrid.ItemsSource = null;

            var lcOcColorEntries = new ObservableCollection<ColorEntry>();
            var hasErrors = false;

            // A wait cursor shows while dimension metadata may be loaded below.
            Mouse.OverrideCursor = Cursors.Wait;
            if (rtStarGenSettings.FixedElementColors != null)
            {

                //Assure Dims of Dim-Element combinations.
                for (var i = 0; i < rtStarGenSettings.FixedElementColors.Count; i++)
                {
                    // Entries whose element has no dimension get the entry's dimension. A
                    // dimension without an element list is then loaded, so the containment check
                    // further down has data to check.
                    var lcElement = rtStarGenSettings.FixedElementColors[i].Element;
                    if (lcElement.Dim == null)
                    {
                        lcElement.Dim = rtStarGenSettings.FixedElementColors[i].Dimension;
                        if (lcElement.Dim != null && lcElement.Dim.Elements == null)
                        {
                            // ConfigureAwait(true) resumes on the UI thread, which the grid and
                            // cursor updates after the loop need.
                            lcElement.Dim = await rtStarHelper.AssureMetaData(lcElement.Dim).ConfigureAwait(true);
                        }
                    }
                }

                foreach (var lcEntry in rtStarGenSettings.FixedElementColors)
                {

                    var hasError = false;
                    // Formatted as #AARRGGBB; for example A=255, R=0, G=0, B=255 gives
                    // "#FF0000FF". UpdateElementColors and CtlDataGrid_OnRecordDeleted parse this
                    // string back.
                    var lcColorItem = $"#{lcEntry.FixedColor.A:X2}{lcEntry.FixedColor.R:X2}{lcEntry.FixedColor.G:X2}{lcEntry.FixedColor.B:X2}";

                    // A row is marked in error when its dimension has no element list or the list
                    // lacks the element; hasErrors collects this for the error text.
                    if (lcEntry.Element.Dim?.Elements == null)
                    {
                        hasError = hasErrors = true;
                    } else if (!lcEntry.Element.Dim.Elements.Contains(lcEntry.Element))
                    {
                        hasError = hasErrors = true;
                    }

                    // With several databases the row gets a clone with the database suffix. The
                    // check avoids a double suffix when the stored dimension already carries one,
                    // such as a dimension picked from the suffixed combo list.
                    if (_wcfConnector.ExtendedUserInfos.MetaData.Databases.Count > 1)
                    {
                        var lcStarDim = ProtobufHelper.Clone<StarDim>(lcEntry.Dimension);
                        if (!lcStarDim.Caption.Contains(" (" + lcStarDim.DimId.DatabaseId + ")"))
                        {
                            lcStarDim.Caption += " (" + lcStarDim.DimId.DatabaseId + ")";
                        }

                        lcOcColorEntries.Add(new ColorEntry(lcStarDim, lcEntry.Element, lcColorItem, hasError));
                    }
                    else
                    {
                        lcOcColorEntries.Add(new ColorEntry(lcEntry.Dimension, lcEntry.Element, lcColorItem, hasError));
                    }
                }
            }

            Mouse.OverrideCursor = null;
            
            CtlDataGrid.ItemsSource = lcOcColorEntries;
            // Passing false hides the error text again when every row is valid.
            ShowErrorText(hasErrors);
        }

        private void ElementButtonClickAsync(object pmSender, StarElement pmStarElement)
        {
            // Any open popup is closed before a new one is built for the tapped cell.
            if (rtElementSelectionPopup != null)
            {
                if (rtElementSelectionPopup.IsOpen)
                {
                    rtElementSelectionPopup.IsOpen = false;
                }
            }

            // Only a GridCell sender can anchor the popup; other senders open nothing.
            if (pmSender is GridCell)
            {
                ShowTreeViewPopup(pmSender as GridCell, pmStarElement);
            }
        }


        /// <summary>
        ///     Gets a FixedElementColor.
        /// </summary>
        /// <returns></returns>
        private ArgbColor ShowColorPickerDialog(ArgbColor fixedColor)
        {
            var lcColorPicker = new ColorPickerDialog();
            lcColorPicker.Init(fixedColor);
            var lcDialogPar = new DialogPar
            {
                DialogType = DialogType.MyUserControl,
                Content = lcColorPicker,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            };
            // Blocks on the dialog task until it ends. Ok returns the picked colour and any other
            // result returns null, which callers treat as no change.
            var lcDialogTask = _dialogService.ShowDialogWithResultAsync(lcDialogPar);
            var lcResult = lcDialogTask.ConfigureAwait(true).GetAwaiter().GetResult();
            return lcResult == DialogResult.Ok ? lcColorPicker.GetData() : null;
        }

        private void PopupListBoxSelectionChanged(object pmSender, SelectedElementTreeRowChangedEventArgs pmE)
        {
            // The popup closes on any selection change, but only a single added element tree row
            // is applied.
            rtElementSelectionPopup.IsOpen = false;
            if (pmE.AddedItems.Count == 1 && pmSender is ElementTreeControl)
            {
                if (pmE.AddedItems[0] is TreeGridRowInfo lcTreeGridRowInfo)
                {
                    if (lcTreeGridRowInfo.RowData is ElementTreeGridRow lcElementTreeGridRow)
                    {
                        var lcStarElement = lcElementTreeGridRow.StarElement;
                        ProcessChangeButtonElement(lcStarElement);
                    }
                }
            }
        }

        private void ProcessChangeButtonElement(StarElement pmStarElement)
        {
            // The element goes to the last tapped row's entry. With no tapped row or a null
            // element the list is unchanged, but the rows are still rebuilt.
            if (rtDataGridActRowIndex >= 0)
            {
                if (pmStarElement != null)
                {
                    rtStarGenSettings.FixedElementColors[rtDataGridActRowIndex].Element = pmStarElement;
                }
            }

            InitRows();
        }

        private void ShowTreeViewPopup(GridCell pmGridCell, StarElement pmStarElement)
        {
            // The tapped cell is kept in Tag, and the tree opens at the cell's current element.
            var lcElementTreeControl = new ElementTreeControl {Tag = pmGridCell};
            lcElementTreeControl.Init(null, pmStarElement, rtStarHelper, null, false);
            lcElementTreeControl.SelectionChanged += PopupListBoxSelectionChanged;

            lcElementTreeControl.MaxHeight = 300;
            lcElementTreeControl.MinHeight = 300;
            // Fixed 300 px height and at least as wide as the tapped cell.
            lcElementTreeControl.MinWidth = pmGridCell.ActualWidth;

            lcElementTreeControl.BorderThickness = new Thickness(0.75);

            // The border brush is applied only if the resource exists and is a SolidColorBrush.
            var lcBorderBrush = Application.Current.TryFindResource("LanravanGrey65Brush");
            if (lcBorderBrush != null)
            {
                if (lcBorderBrush is SolidColorBrush lcBorderBrushSc)
                {
                    lcElementTreeControl.BorderBrush = lcBorderBrushSc;
                }
            }
            
            // StaysOpen false closes the popup on an outside click; custom placement defers the
            // position to CustomPopupPlacementCallback.
            rtElementSelectionPopup = new Popup
            {
                Child = lcElementTreeControl,
                StaysOpen = false,
                PlacementTarget = pmGridCell,
                Placement = PlacementMode.Custom
            };

            rtElementSelectionPopup.CustomPopupPlacementCallback += CustomPopupPlacementCallback;
            rtElementSelectionPopup.IsOpen = true;
        }

        private CustomPopupPlacement[] CustomPopupPlacementCallback(
            Size pmPopupsize, Size pmTargetsize, Point pmOffset)
        {
            // Puts the popup's top-left corner at the target's bottom-left corner. For example, a
            // 24 px high cell places the popup 24 px below the cell's top edge. The vertical
            // primary axis lets WPF shift it vertically if the screen edge obscures it.
            var lcPt = new Point(0, pmTargetsize.Height);

            var lcCp = new CustomPopupPlacement(lcPt, PopupPrimaryAxis.Vertical);

            var result = new CustomPopupPlacement[1];

            result[0] = lcCp;

            return result;
        }

        private async void ColorsDataGridColors_OnCurrentCellDropDownSelectionChanged(object pmSender,
            CurrentCellDropDownSelectionChangedEventArgs pmE)
        {
            // Only column index 1 is handled. Row index minus one addresses both the grid
            // collection and the settings list, which InitRows keeps in the same order.
            if (pmE.RowColumnIndex.ColumnIndex == 1)
            {
                var lcRow =
                    ((ObservableCollection<ColorEntry>) CtlDataGrid.ItemsSource)[pmE.RowColumnIndex.RowIndex - 1];
                var lcStarDim = lcRow.Dimension;
                // The bound row already holds the newly picked dimension, which is copied into the
                // settings entry.
                rtStarGenSettings.FixedElementColors[pmE.RowColumnIndex.RowIndex - 1].Dimension = lcStarDim;
                if (lcStarDim.Elements == null)
                {
                    // Elements are loaded when missing, so the entry's element can be reset to one
                    // of the new dimension.
                    lcStarDim = await rtStarHelper.AssureMetaData(lcStarDim);
                }

                if (lcStarDim.Elements != null && lcStarDim.Elements.Count > 0)
                {
                    //Set Element to index 0, assuming it's element matches the new selected dim's.
                    rtStarGenSettings.FixedElementColors[pmE.RowColumnIndex.RowIndex - 1].Element =
                        lcStarDim.Elements[0];
                }

                InitRows();
            }
        }

        private async void ColorsDataGridColors_CellTappedAsync(object pmSender, GridCellTappedEventArgs pmE)
        {
            try
            {
                // Grid row index minus one gives the list index; for example, grid row 3 maps to
                // entry 2. Indices past the end of the list are ignored.
                rtDataGridActRowIndex = pmE.RowColumnIndex.RowIndex - 1;

                if (rtDataGridActRowIndex < rtStarGenSettings.FixedElementColors.Count)
                {
                    // The tapped column index is converted to an index into Columns before reading
                    // its MappingName.
                    var lcColIdx =
                        GridIndexResolver.ResolveToGridVisibleColumnIndex(CtlDataGrid, pmE.RowColumnIndex.ColumnIndex);
                    var lcMappingName = CtlDataGrid.Columns[lcColIdx].MappingName;
                    if (lcMappingName.Equals("Color"))
                    {
                        // The row is rebuilt only when the dialog returns a colour.
                        var lcNewFixedColor =
                            ShowColorPickerDialog(rtStarGenSettings.FixedElementColors[rtDataGridActRowIndex]
                                .FixedColor);
                        if (lcNewFixedColor != null)
                        {
                            rtStarGenSettings.FixedElementColors[rtDataGridActRowIndex].FixedColor = lcNewFixedColor;
                            InitRows();
                        }
                    }
                    else if (lcMappingName.Equals("Element"))
                    {
                        // The element's dimension and element list are made available before the
                        // tree opens, so the tree can show the current element.
                        var lcStarElement = rtStarGenSettings.FixedElementColors[rtDataGridActRowIndex].Element;
                        if (lcStarElement.Dim == null)
                        {
                            lcStarElement.Dim = rtStarGenSettings.FixedElementColors[rtDataGridActRowIndex].Dimension;
                            if (lcStarElement.Dim?.Elements == null)
                            {
                                lcStarElement.Dim = await rtStarHelper.AssureMetaData(lcStarElement.Dim);
                            }
                        }

                        if (pmE.OriginalSender != null)
                        {
                            if (lcStarElement != null)
                            {
                                ElementButtonClickAsync(pmE.OriginalSender, lcStarElement);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Logger.Log(e);
            }
        }

        /// <summary>
        ///     Forces validation of data.
        ///     For example there can be no empty (null) cells.
        ///     Invalid cells are handled implicitly on the UI by throwing exceptions.
        /// </summary>
        /// <returns></returns>
        public bool CheckUpdateData()
        {
            // Stops at the first row in error, shows the error text and returns false. With no row
            // collection bound, it returns true.
            if (CtlDataGrid.ItemsSource is ObservableCollection<ColorEntry> lcOcColorEntries)
            {
                foreach (var lcColorEntry in lcOcColorEntries)
                {
                    if (lcColorEntry.HasError)
                    {
                        ShowErrorText(true);
                        return false;
                    }
                }
            }

            return true;
        }

        private void ShowErrorText(bool onOff)
        {
            // ReSharper disable once LocalizableElement
            tbErrors.Text = "ThereAreInvalidEntries".GetLocalized();
            // The text is set on every call, and onOff only toggles its visibility.
            tbErrors.Visibility = onOff ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                // Managed cleanup closes the popup, disposes its child when that child is
                // IDisposable, and detaches the child.
                rtHandle.Dispose();
                // Free managed resources
                if (rtElementSelectionPopup != null)
                {
                    rtElementSelectionPopup.IsOpen = false;
                    if (rtElementSelectionPopup.Child != null)
                    {
                        if (rtElementSelectionPopup.Child is IDisposable lcDisposable)
                        {
                            lcDisposable.Dispose();
                        }

                        rtElementSelectionPopup.Child = null;
                    }
                }
            }

            rtDisposed = true;
        }

        private void BtnDeleteClick(object pmSender, RoutedEventArgs pmE)
        {
            // Selected entries are removed and the rows rebuilt. The last row is then selected
            // even when nothing was selected before.
            if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
            {
                DeleteSelectedRows();
                InitRows();
            }
            SelectLastRow();
        }

        private void DeleteSelectedRows()
        {
            if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
            {
                var lcActDelRowIndices = new List<int>();
                foreach (var lcSelectedRow in CtlDataGrid.SelectionController.SelectedRows)
                {
                    lcActDelRowIndices.Add(lcSelectedRow.RowIndex - 1);
                }

                // Descending order keeps pending indices valid while removing. For example, with
                // list indices 1 and 3 selected, 3 is removed before 1.
                lcActDelRowIndices.Sort(new SolriNia.WPF.Helpers.DescendingIntComparer());

                CtlDataGrid.ItemsSource = null;
                foreach (var lcIndex in lcActDelRowIndices)
                {
                    // The bounds check skips indices outside the list, such as -1.
                    if (lcIndex > -1 && lcIndex < rtStarGenSettings.FixedElementColors.Count)
                    {
                        rtStarGenSettings.FixedElementColors.RemoveAt(lcIndex);
                    }
                }
            }
        }

        private async void BtnAddClick(object pmSender, RoutedEventArgs pmE)
        {
            // Grid rows are written back first, so grid edits survive the rebuild that follows.
            UpdateElementColors();

            var lcNewColorEntry = new FixedElementColor();

            var lcNewElementIndex = 0;
            StarDim lcNewDim;
            // A new entry copies the last entry's dimension and takes the element after the last
            // entry's element. For example, a last element at index 4 gives index 5.
            if (rtStarGenSettings.FixedElementColors != null && rtStarGenSettings.FixedElementColors.Count > 0)
            {
                lcNewDim = rtStarGenSettings.FixedElementColors[rtStarGenSettings.FixedElementColors.Count - 1]
                    .Dimension;
                var lcIndex = await rtStarHelper.GetElementIndexFromCaption(lcNewDim,
                    rtStarGenSettings.FixedElementColors[rtStarGenSettings.FixedElementColors.Count - 1].Element
                        .Caption);
                lcNewElementIndex = lcIndex + 1;
            }
            else
            {
                // An empty list takes the first dimension by sorted caption. Init disables Add
                // when there are no cubes.
                lcNewDim = rtAllStarDims[0];
                rtStarGenSettings.FixedElementColors = new List<FixedElementColor>();
            }

            lcNewColorEntry.Dimension = lcNewDim;
            lcNewColorEntry.ViewId = lcNewDim.ActualViewID;
            if (lcNewDim.Elements == null)
            {
                lcNewDim = await rtStarHelper.AssureMetaData(lcNewDim);
            }

            if (lcNewDim.Elements != null && lcNewDim.Elements.Count > 0)
            {
                // Past the end the index wraps to 0. For example, index 9 of 10 elements becomes
                // 10, which wraps to 0.
                if (lcNewElementIndex >= lcNewDim.Elements.Count)
                {
                    lcNewElementIndex = 0;
                }

                lcNewColorEntry.Element = lcNewDim.Elements[lcNewElementIndex];
            }
            else
            {
                InitRows();
                return;
            }
            lcNewColorEntry.FixedColor = new ArgbColor(255,0,0,255);

            rtStarGenSettings.FixedElementColors.Add(lcNewColorEntry);

            InitRows();

            // The new entry is last in the list, so selecting the last row selects it.
            SelectLastRow();
        }

        private void SelectLastRow()
        {

            // With no records this gives -1, and ScrollSelectedRowIntoView then does nothing.
            var lcLastRow = CtlDataGrid.View.Records.Count - 1;
            CtlDataGrid.SelectedIndex = lcLastRow;
            ScrollSelectedRowIntoView();
        }

        private void ScrollSelectedRowIntoView()
        {
            if (CtlDataGrid.SelectedIndex > -1)
            {
                // Adding one turns the record index into a grid row index; for example, record 0
                // is grid row 1.
                var lcRowColumnIndex = new RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0);
                CtlDataGrid.ScrollInView(lcRowColumnIndex);
            }
        }

        private void BtnUpClick(object pmSender, RoutedEventArgs pmE)
        {
            // Moving needs exactly one selected row, and the first row cannot move up.
            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                var lcCurrIdx = CtlDataGrid.SelectedIndex;
                if (lcCurrIdx > 0)
                {
                    CtlDataGrid.ItemsSource = null;

                    var lcElementOneUp = rtStarGenSettings.FixedElementColors[lcCurrIdx - 1];

                    // The entry is swapped with the one above it in the settings list, the rows
                    // are rebuilt, and the moved row is selected again.
                    rtStarGenSettings.FixedElementColors[lcCurrIdx - 1] = rtStarGenSettings.FixedElementColors[lcCurrIdx];
                    rtStarGenSettings.FixedElementColors[lcCurrIdx] = lcElementOneUp;

                    InitRows();

                    CtlDataGrid.SelectedIndex = lcCurrIdx - 1;

                    ScrollSelectedRowIntoView();
                }
            }
        }

        private void BtnDownClick(object pmSender, RoutedEventArgs pmE)
        {
            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                var lcCurrIdx = CtlDataGrid.SelectedIndex;
                // The last row cannot move down; otherwise the entry is swapped with the one below
                // it.
                if (lcCurrIdx < rtStarGenSettings.FixedElementColors.Count - 1)
                {
                    CtlDataGrid.ItemsSource = null;

                    var lcElementOneDown = rtStarGenSettings.FixedElementColors[lcCurrIdx + 1];

                    rtStarGenSettings.FixedElementColors[lcCurrIdx + 1] = rtStarGenSettings.FixedElementColors[lcCurrIdx];
                    rtStarGenSettings.FixedElementColors[lcCurrIdx] = lcElementOneDown;

                    InitRows();

                    CtlDataGrid.SelectedIndex = lcCurrIdx + 1;

                    ScrollSelectedRowIntoView();

                }
            }
        }

        private void CtlDataGridSelectionChanged(object pmSender, GridSelectionChangedEventArgs pmE)
        {
            // With no selection all three buttons stay off. A single selection enables Delete and,
            // by position, Up and Down; several selected rows enable only Delete.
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
                if (CtlDataGrid.SelectedIndex < rtStarGenSettings.FixedElementColors.Count - 1)
                {
                    BtnDown.IsEnabled = true;
                }
            }
            else if (CtlDataGrid.SelectedItems.Count > 1)
            {
                BtnDelete.IsEnabled = true;
            }
        }

        private void CtlDataGrid_OnRecordDeleted(object pmSender, RecordDeletedEventArgs pmE)
        {
            // Runs after the grid itself removed records. Only when rows are selected is the
            // settings list updated, by matching content, before the rows are rebuilt.
            if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
            {
                CtlDataGrid.ItemsSource = null;
                var lcSelectedRows = pmE.Items;
                // Each deleted record is matched to the first settings entry with the same
                // dimension id, element caption and ARGB colour. Only that one entry is
                // removed, so of two identical entries only one goes per deleted record.
                foreach (var lcSelectedRow in lcSelectedRows)
                {
                    var lcColorEntry = lcSelectedRow as ColorEntry;
                    for (var i = 0; i < rtStarGenSettings.FixedElementColors.Count; i++)
                    {
                        var lcEntryInList = rtStarGenSettings.FixedElementColors[i];
                        // Parses the #AARRGGBB string that InitRows produced for this row.
                        var color = (Color) ColorConverter.ConvertFromString(lcColorEntry.Color);
                        var lcIsMatch =
                            color.A == lcEntryInList.FixedColor.A 
                            && color.R == lcEntryInList.FixedColor.R
                                                           && color.G == lcEntryInList.FixedColor.G 
                                                           && color.B == lcEntryInList.FixedColor.B;
                        if (lcColorEntry.Dimension.DimId.Equals(lcEntryInList.Dimension.DimId)
                            && lcColorEntry.Element.Caption == lcEntryInList.Element.Caption
                            && lcIsMatch
                        )
                        {
                            rtStarGenSettings.FixedElementColors.RemoveAt(i);
                            break;
                        }
                    }
                }

                InitRows();
            }
            SelectLastRow();
        }
        /// <summary>
        /// Orders dimensions by caption with culture-sensitive comparison; a null caption sorts
        /// before any other.
        /// </summary>
        private class StarDimComparer : IComparer<StarDim>
        {
            public int Compare(StarDim x, StarDim y)
            {
                return string.Compare(x.Caption, y.Caption);
            }
        }

    }
}
