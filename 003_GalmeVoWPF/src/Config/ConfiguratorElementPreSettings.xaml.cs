/*
 * Edits an ordered list of dimension/element pairs for an AdhocConfigModel and shows them in a
 * Syncfusion data grid. SetData parses the model's semicolon-separated strings into
 * FixedElementColor entries, matching them against a sorted copy of the connector's dimension
 * metadata. UpdateData writes those entries back as strings and hands the model to a callback.
 * rtElementPreSettings is the working data: add, delete, move, dimension change and element pick
 * from a popup tree each change that list, then InitRows rebuilds the grid's PreSettingEntry
 * collection from it. SetStarHelper and SetData must run before Init, because Init reads
 * rtStarHelper and binds rtAllStarDims to the dimension column.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Config.Models;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Models;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Unity;
using TreeGridRowInfo = Syncfusion.UI.Xaml.TreeGrid.TreeGridRowInfo;

namespace GalmeVo.WPF.Config;

public sealed partial class ConfiguratorElementPreSettings : UserControl, IConfiguratorElementPreSettings {

    /// <summary>
    /// Zero-based index into rtElementPreSettings of the last tapped row (grid row index minus one
    /// for the header row); -1 until a cell is tapped, and ProcessChangeButtonElement ignores
    /// element picks while it is negative.
    /// </summary>
    private int rtDataGridActRowIndex = -1;
    /// <summary>
    /// Wraps IntPtr.Zero; its only use is being disposed in Dispose(bool).
    /// </summary>
    private readonly SafeHandle            rtHandle                 = new SafeFileHandle(IntPtr.Zero, true);
    private          StarHelper            rtStarHelper             = null!;
    private          AdhocConfigModel      rtAdhocConfigModel       = null!;
    /// <summary>
    /// Working list behind the grid; InitRows adds one grid record per entry in the same order, so
    /// grid record indexes are used directly as indexes into this list.
    /// </summary>
    private          List<FixedElementColor> rtElementPreSettings     = null!;
    /// <summary>
    /// All dimensions sorted by caption and used as the combo box items; it is created once, then
    /// cleared and refilled on later SetData calls.
    /// </summary>
    private          StarDims              rtAllStarDims            = null!;
    /// <summary>
    /// Kept so that a new tap can close the previous popup and Dispose can close and release it.
    /// </summary>
    private          Popup                 rtElementSelectionPopup  = null!;
    private          IWcfConnector        _wcfConnector            = null!;
    private          bool                  rtDisposed;

    public ConfiguratorElementPreSettings() {
        this.InitializeComponent();

        // Swaps the grid's ComboBox renderer for one that opens on a single click and calls
        // ComboDropDownClosed when the list closes.
        CtlDataGrid.CellRenderers.Remove("ComboBox");
        CtlDataGrid.CellRenderers.Add("ComboBox", new OneClickDropDownComboBoxRenderer(ComboDropDownClosed));
        CtlDataGrid.MouseUp += this.CtlDataGridOnMouseUp;
    }

    private void CtlDataGridOnMouseUp(object sender, MouseButtonEventArgs e) { }

    public void SetStarHelper(string pmDatabaseName, StarHelper pmStarHelper) {
        this.rtStarHelper = pmStarHelper;
    }

    /// <summary>
    /// Serializes each entry as "DatabaseId;MasterId;ViewId;ElementId", e.g. element "E7" of
    /// dimension db1/m/v becomes "db1;m;v;E7"; identical strings are stored once, so two rows with
    /// the same dimension and element are saved as one.
    /// </summary>
    public void UpdateData(Action<AdhocConfigModel> afterUpdateAction) {
        this.rtAdhocConfigModel.UseElementPreSettingsOnOpeningDocument = CbUseOnOpenDocument.IsChecked.GetValueOrDefault();
        // The list is replaced even when there are no entries, so an empty grid saves an empty
        // list rather than leaving the old settings.
        this.rtAdhocConfigModel.ElementSettings = new List<string>();
        if (this.rtElementPreSettings != null && this.rtElementPreSettings.Count > 0) {

            foreach (FixedElementColor elementPreSetting in this.rtElementPreSettings) {
                string lcStringValue = $"{elementPreSetting.Dimension.DimId.DatabaseId};{elementPreSetting.Dimension.DimId.MasterId};{elementPreSetting.Dimension.DimId.ViewId};{elementPreSetting.Element.ID}";
                if (!this.rtAdhocConfigModel.ElementSettings.Contains(lcStringValue)) {
                    this.rtAdhocConfigModel.ElementSettings.Add(lcStringValue);
                }
            }

        }
        // The callback receives the same model instance that SetData stored.
        afterUpdateAction.Invoke(this.rtAdhocConfigModel);
    }

    public void UpdateDataTileControl() { }

    public void SetData(AdhocConfigModel adhocConfigIn) {
        this.rtAdhocConfigModel = adhocConfigIn;
        CbUseOnOpenDocument.IsChecked = this.rtAdhocConfigModel.UseElementPreSettingsOnOpeningDocument;
        this._wcfConnector      = WpfContainerManager.Container.Resolve<IWcfConnector>();
        if (this.rtAllStarDims == null) {
            this.rtAllStarDims = new StarDims();
        } else {
            this.rtAllStarDims.Clear();
        }

        // Looks up each dimension by its own DimId and deep-copies the result through
        // ProtobufHelper, so the caption suffixes added below do not touch the connector's
        // metadata.
        var lcFormDimensions = ProtobufHelper.Clone<List<StarDim>>(this._wcfConnector.ExtendedUserInfos.MetaData.Dims.Select(x => this._wcfConnector.ExtendedUserInfos.MetaData.Dims.GetDimByDimId(x.DimId)).ToList()) ;

        // With more than one database, " (DatabaseId)" is appended to each caption so same-named
        // dimensions can be told apart in the combo box.
        if (this._wcfConnector.ExtendedUserInfos.MetaData.Databases.Count > 1) {

            foreach (StarDim starDim in lcFormDimensions!) {
                starDim.Caption = starDim.Caption + " (" + starDim.DimId.DatabaseId + ")";
            }
        }
        lcFormDimensions!.Sort(new StarDimComparer());
        this.rtAllStarDims.AddRange(lcFormDimensions!);

        this.rtElementPreSettings = new List<FixedElementColor>();
        if (this.rtAdhocConfigModel.ElementSettings != null) {

            foreach (string elementSetting in this.rtAdhocConfigModel.ElementSettings) {
                string[] lcDimEleIds = elementSetting.Split(';');
                // Strings with fewer than four fields are skipped; fields after the fourth are
                // ignored.
                if (lcDimEleIds.Length > 3) {
                    //DatabaseID; MasterId; ViewId; ElementId
                    DimId lcDimId = new DimId {
                                                  DatabaseId = lcDimEleIds[0],
                                                  MasterId   = lcDimEleIds[1],
                                                  ViewId     = lcDimEleIds[2]
                                              };
                    // Settings whose dimension is not in the copied list are dropped without
                    // notice.
                    StarDim? lcDimensionByDimId = this.rtAllStarDims.GetDimByMasterAndViewId(lcDimId);
                    if (lcDimensionByDimId != null) {

                        if (lcDimensionByDimId.Elements == null) {
                            // Elements are loaded synchronously here, and the dimension returned
                            // by AssureMetaData replaces the copy for this entry.
                            lcDimensionByDimId = AsyncHelpers.RunSync(() => _wcfConnector.StarHelper.AssureMetaData(lcDimId.MasterId, lcDimId.ViewId, lcDimId.DatabaseId));
                        }
                        StarElement? lcStarEle =
                            lcDimensionByDimId.GetElementById(lcDimEleIds[3]);
                        // Elements not found in the dimension are dropped, so they disappear from
                        // the model on the next UpdateData.
                        if (lcStarEle != null) {
                            this.rtElementPreSettings.Add(new FixedElementColor {
                                                                                    Dimension = lcDimensionByDimId,
                                                                                    Element   = lcStarEle,
                                                                                });
                        }
                    }
                }
            }

        }
    }

    public void Init() {
        this.InitColumns();
        this.InitRows();

        this.BtnUp.IsEnabled     = false;
        this.BtnDown.IsEnabled   = false;
        this.BtnDelete.IsEnabled = false;
        // Removing the handler before possibly adding it keeps repeated Init calls from attaching
        // it twice.
        CtlDataGrid.SelectionChanged -= this.CtlDataGridSelectionChanged;

        // With no cubes, adding is disabled and the CellTapped handler is removed, so element
        // cells no longer open the selection popup.
        if (this.rtStarHelper.AllStarCubes.Count == 0) {
            this.BtnAdd.IsEnabled = false;
            this.CtlDataGrid.CellTapped -= this.CtlDataGrid_CellTappedAsync;
        } else {
            this.CtlDataGrid.SelectionChanged += this.CtlDataGridSelectionChanged;
        }

    }

    /// <summary>
    /// Closing a dimension drop-down clears the selection and rebuilds the rows from
    /// rtElementPreSettings.
    /// </summary>
    private void ComboDropDownClosed() {
        this.CtlDataGrid.ClearSelections(false);
        this.InitRows();
    }

    /// <summary>
    /// Any existing "Dimension" column is removed before a new one is inserted at position 0, so
    /// calling Init again does not add a second column.
    /// </summary>
    private void InitColumns() {
        GridColumn? lcDimensionColumn = CtlDataGrid.Columns.FirstOrDefault(x => x.MappingName == "Dimension");
        if (lcDimensionColumn != null) {
            CtlDataGrid.Columns.Remove(lcDimensionColumn);
        }

        CtlDataGrid.Columns.Insert(0, new GridComboBoxColumn {
                                                                 HeaderText       = Localization.ResourceExtensions.GetLocalized("ConfiguratorElementPreSettingDimension"),
                                                                 MappingName      = "Dimension",
                                                                 ColumnMemberType = typeof(StarDim),
                                                                 ItemsSource      = this.rtAllStarDims,
                                                                 Width            = 200,
                                                                 VerticalAlignment = VerticalAlignment.Center
                                                             });

        // Dimension editing is turned on only when there is at least one dimension to choose.
        if (this.rtAllStarDims.Count > 0) {
            CtlDataGrid.Columns[0].AllowEditing = true;
        }

    }

    /// <summary>
    /// Runs synchronously unless metadata must be loaded; at the first await it returns to its
    /// caller and the grid stays empty until it resumes.
    /// </summary>
    private async void InitRows() {
        CtlDataGrid.SelectedItems.Clear();
        CtlDataGrid.ItemsSource = null;

        var lcPreSettingsEntries = new ObservableCollection<PreSettingEntry>();
        bool hasErrors           = false;
        Mouse.OverrideCursor = Cursors.Wait;
        if (this.rtElementPreSettings != null) {

            for (var i = 0; i < this.rtElementPreSettings.Count; i++) {
                var lcStarElement = this.rtElementPreSettings[i].Element;
                // Elements without a Dim get their entry's dimension, loading its elements first
                // when they are missing, so the check below can test membership.
                if (lcStarElement != null && lcStarElement.Dim == null) {
                    lcStarElement.Dim = this.rtElementPreSettings[i].Dimension;
                    if (lcStarElement.Dim != null && lcStarElement.Dim.Elements == null) {
                        lcStarElement.Dim = await this.rtStarHelper.AssureMetaData(lcStarElement.Dim);
                    }
                }
            }

            foreach (FixedElementColor elementPreSetting in this.rtElementPreSettings) {
                var lcElementHasError = false;
                // A row is flagged when its dimension has no elements or the element is not in
                // that dimension's element list; any flagged row shows the error text.
                if (elementPreSetting.Element.Dim?.Elements == null) {
                    lcElementHasError = hasErrors = true;
                } else if (!elementPreSetting.Element.Dim.Elements.Contains(elementPreSetting.Element) ) {
                    lcElementHasError = hasErrors = true;
                }

                if (this._wcfConnector.ExtendedUserInfos.MetaData.Databases.Count > 1) {

                    // For several databases the dimension is copied so the caption suffix affects
                    // only the displayed record; the check avoids doubling a suffix already added
                    // in SetData.
                    if (ProtobufHelper.Clone<StarDim>(elementPreSetting.Dimension) is StarDim lcStarDim) {

                        if (!lcStarDim.Caption.Contains(" (" + lcStarDim.DimId.DatabaseId + ")")) {
                            lcStarDim.Caption = lcStarDim.Caption + " (" + lcStarDim.DimId.DatabaseId + ")";
                        }

                        lcPreSettingsEntries.Add(new PreSettingEntry(lcStarDim, elementPreSetting.Element, lcElementHasError));
                    }
                } else {
                    lcPreSettingsEntries.Add(new PreSettingEntry(elementPreSetting.Dimension, elementPreSetting.Element, lcElementHasError));
                }

            }
        }
        Mouse.OverrideCursor    = null;
        CtlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Stretch;
        CtlDataGrid.ItemsSource = lcPreSettingsEntries;
        this.ShowErrorText(hasErrors);
    }

    //Show popup for element selection in edit mode
    private void ElementButtonClickAsync(object pmSender, StarElement? pmStarElement) {

        // Only one selection popup is open at a time; an open one is closed before the next is
        // built.
        if (this.rtElementSelectionPopup != null && this.rtElementSelectionPopup.IsOpen) {
            this.rtElementSelectionPopup.IsOpen = false;
        }

        if (pmSender is GridCell) {
            this.ShowTreeViewPopup(pmSender as GridCell, pmStarElement);
        }

    }

    //Handle selection change in element popup selection
    private void PopupListBoxSelectionChanged(object pmSender, SelectedElementTreeRowChangedEventArgs pmE) {
        // The popup closes on any selection change, but only a single added ElementTreeGridRow is
        // applied.
        this.rtElementSelectionPopup.IsOpen = false;

        if (pmE.AddedItems.Count == 1 && pmSender is ElementTreeControl) {
            var lcAddedItem = pmE.AddedItems[0] as TreeGridRowInfo;

            if (lcAddedItem != null && lcAddedItem.RowData is ElementTreeGridRow row) {
                var lcElement = row.StarElement;
                this.ProcessChangeButtonElement(lcElement);
            }

        }
    }

    // Change the element of the actually selected row

    private void ProcessChangeButtonElement(StarElement? pmStarElement) {
        // The picked element replaces the element of the row recorded by the last cell tap; the
        // grid is rebuilt even when nothing changed.
        if (this.rtDataGridActRowIndex >= 0 && pmStarElement != null) {
            this.rtElementPreSettings[this.rtDataGridActRowIndex].Element = pmStarElement;
        }
        this.InitRows();
    }

    private void ShowTreeViewPopup(GridCell? pmGridCell, StarElement? pmStarElement) {
        // The tree gets the tapped cell as Tag and starts with the current element.
        ElementTreeControl lcElementTreeControl = new ElementTreeControl { Tag = pmGridCell };

        lcElementTreeControl.Init(null, pmStarElement, this.rtStarHelper, null, false);

        lcElementTreeControl.SelectionChanged += this.PopupListBoxSelectionChanged;

        lcElementTreeControl.MaxHeight    = 300;
        lcElementTreeControl.MinHeight    = 300;
        // Requires a cell; the popup is made at least as wide as that cell.
        lcElementTreeControl.MinWidth     = pmGridCell!.ActualWidth;
        lcElementTreeControl.BorderThickness = new Thickness(0.75);
        // The border brush is set only when the application resource exists; otherwise the default
        // is kept.
        if (Application.Current.TryFindResource("LanravanGrey65Brush") is SolidColorBrush lcBorderBrush) {
            lcElementTreeControl.BorderBrush = lcBorderBrush;
        }

        // StaysOpen = false closes the popup when the user clicks outside it.
        this.rtElementSelectionPopup = new Popup {
                                                     Child                    = lcElementTreeControl,
                                                     StaysOpen                = false,
                                                     PlacementTarget          = pmGridCell,
                                                     Placement                = PlacementMode.Custom,
                                                     CustomPopupPlacementCallback = this.CustomPopupPlacementCallback
                                                 };

        this.rtElementSelectionPopup.IsOpen = true;
    }

    /// <summary>
    /// Places the popup's top-left corner at the target's bottom-left, e.g. a 24-pixel-high cell
    /// gives the point (0, 24).
    /// </summary>
    private CustomPopupPlacement[] CustomPopupPlacementCallback(Size pmPopupsize, Size pmTargetsize, Point pmOffset) {
        CustomPopupPlacement placement1 = new CustomPopupPlacement(new Point(0F, pmTargetsize.Height), PopupPrimaryAxis.Vertical);

        return new[] { placement1 };
    }

    private async void CtlDataGrid_OnCurrentCellDropDownSelectionChanged(
        object pmSender,
        CurrentCellDropDownSelectionChangedEventArgs pmE) {

        // Only column index 1 is handled as a dimension change; other columns just get their width
        // recalculated.
        if (pmE.RowColumnIndex.ColumnIndex == 1)
        {
            if (CtlDataGrid.ItemsSource is ObservableCollection<PreSettingEntry> lcPreSettingsCollection) {
                // The grid has already written the chosen dimension into the PreSettingEntry; it
                // is copied into the entry at the same index, one below the grid row index.
                StarDim lcNewDim = lcPreSettingsCollection[pmE.RowColumnIndex.RowIndex - 1].Dimension;
                this.rtElementPreSettings[pmE.RowColumnIndex.RowIndex - 1].Dimension = lcNewDim;

                if (lcNewDim != null && lcNewDim.Elements == null) {
                    lcNewDim = await this.rtStarHelper.AssureMetaData(lcNewDim);
                }

                if (lcNewDim != null && lcNewDim.Elements != null && lcNewDim.Elements.Count > 0) {
                    // The element is reset to the dimension's first element; when the dimension
                    // has no elements the previous element stays.
                    this.rtElementPreSettings[pmE.RowColumnIndex.RowIndex - 1].Element = lcNewDim.Elements[0];
                }
                this.InitRows();

            }

        }

        // Runs for every drop-down change so the column width follows the new content.
        CtlDataGrid.GridColumnSizer.ResetAutoCalculation(CtlDataGrid.Columns[pmE.RowColumnIndex.ColumnIndex]);
        CtlDataGrid.GridColumnSizer.Refresh();
    }

    private async void CtlDataGrid_CellTappedAsync(object pmSender, GridCellTappedEventArgs pmE) {
        try {
            // Taps on rows past the end of the list are ignored by the check below.
            this.rtDataGridActRowIndex = pmE.RowColumnIndex.RowIndex - 1;
            if (this.rtDataGridActRowIndex < this.rtElementPreSettings.Count) {

                // The grid's column index is resolved to a visible column index before its
                // MappingName is read.
                int lcColumnIndex =
                    GridIndexResolver.ResolveToGridVisibleColumnIndex(CtlDataGrid, pmE.RowColumnIndex.ColumnIndex);

                if (this.CtlDataGrid.Columns[lcColumnIndex].MappingName.Equals("Element")) //column Element
                {
                    StarElement lcStarElement = this.rtElementPreSettings[this.rtDataGridActRowIndex].Element;
                    // The element needs its dimension with loaded elements before the tree popup
                    // can show them.
                    if (lcStarElement.Dim == null) {
                        lcStarElement.Dim = this.rtElementPreSettings[this.rtDataGridActRowIndex].Dimension;
                        if (lcStarElement.Dim.Elements == null) {
                            lcStarElement.Dim = await this.rtStarHelper.AssureMetaData(lcStarElement.Dim);
                        }
                    }

                    if (pmE.OriginalSender != null) {
                        this.ElementButtonClickAsync(pmE.OriginalSender, lcStarElement);
                    }

                }

            }
        } catch (Exception ex) {
            // Exceptions are written to the console and logged instead of leaving the async void
            // handler.
            Console.WriteLine(ex);
            Logger.Log(ex);
        }

    }

    private void ShowErrorText(bool onOff) {
        // The text is always set; only its visibility depends on onOff.
        this.tbErrors.Text = Localization.ResourceExtensions.GetLocalized("ThereAreInvalidEntries");
        this.tbErrors.Visibility = onOff ? Visibility.Visible : Visibility.Collapsed;
    }

    public bool CheckUpdateData() {
        // Always reports success, so nothing in this control stops saving.
        return true;
    }

    public void Dispose() {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing) {
        // Makes repeated Dispose calls do nothing after the first.
        if (this.rtDisposed) {
            return;
        }

        if (pmDisposing) {
            this.rtHandle.Dispose();

            // Closes the popup, disposes its tree control when it is disposable and detaches it
            // from the popup.
            if (this.rtElementSelectionPopup != null) {
                this.rtElementSelectionPopup.IsOpen = false;
                if (this.rtElementSelectionPopup.Child != null) {
                    IDisposable? lcDispose = this.rtElementSelectionPopup.Child as IDisposable;
                    lcDispose?.Dispose();
                    this.rtElementSelectionPopup.Child = null;
                }
            }

        }

        this.rtDisposed = true;
    }

    private void BtnDeleteClick(object pmSender, RoutedEventArgs pmE) {
        if (CtlDataGrid.SelectionController.SelectedRows.Count > 0) {
            this.DeleteSelectedRows();
            this.InitRows();
        }
        // Runs even when nothing was selected, so the last row is selected after every delete
        // click.
        this.SelectLastRow();
    }

    private void DeleteSelectedRows() {
        if (CtlDataGrid.SelectionController.SelectedRows.Count > 0) {
            List<int> lcRowIndices = new List<int>();
            foreach (GridRowInfo selectedRow in CtlDataGrid.SelectionController.SelectedRows) {
                // Grid row indexes are converted to list indexes by subtracting the header row.
                lcRowIndices.Add(selectedRow.RowIndex - 1);
            }

            // Removing from the highest index down keeps the lower indexes valid, e.g. removing 1
            // then 3 in ascending order would delete the original fourth entry instead of the
            // third.
            lcRowIndices.Sort(new SolriNia.WPF.Helpers.DescendingIntComparer());
            // The grid is detached before the list is changed underneath it.
            CtlDataGrid.ItemsSource = null;
            foreach (int lcIndex in lcRowIndices) {
                if (lcIndex > -1 && lcIndex < this.rtElementPreSettings.Count) {
                    this.rtElementPreSettings.RemoveAt(lcIndex);
                }
            }
        }
    }

    /// <summary>
    /// A new entry continues from the last row: same dimension, next element after the last row's
    /// element, wrapping to the first element at the end; e.g. index 4 in a five-element dimension
    /// gives 5, which becomes 0.
    /// </summary>
    private async void BtnAddClick(object pmSender, RoutedEventArgs pmE) {

        FixedElementColor lcNewColorEntry = new FixedElementColor();

        int lcNewElementIndex = 0;
        StarDim?     lcNewDim;
        if (this.rtElementPreSettings.Count > 0) {
            lcNewDim = this.rtElementPreSettings[this.rtElementPreSettings.Count - 1].Dimension;

            // calculation for element index of new entry
            int? lcActElementindex = await this.rtStarHelper.GetElementIndexFromCaption(lcNewDim, this.rtElementPreSettings[this.rtElementPreSettings.Count - 1].Element.Caption);
            // The caption must be found; .Value throws InvalidOperationException when the index is
            // null.
            lcNewElementIndex = lcActElementindex!.Value + 1;
        } else {
            // With an empty list, the first dimension in caption order that has elements is used;
            // without one nothing is added.
            lcNewDim = await this.searchFirstValidDim();
            if (lcNewDim == null) {
                return;
            }

            this.rtElementPreSettings = new List<FixedElementColor>();
        }

        lcNewColorEntry.Dimension = lcNewDim;
        // The view id is taken from the dimension before its elements are loaded.
        lcNewColorEntry.ViewId = lcNewDim.ActualViewID;
        if (lcNewDim!.Elements == null) {
            lcNewDim = await this.rtStarHelper.AssureMetaData(lcNewDim);
        }

        // When the dimension still has no elements the entry is discarded.
        if (lcNewDim is { Elements: not null } && lcNewDim.Elements.Count > 0) {
            if (lcNewElementIndex >= lcNewDim.Elements.Count) {
                lcNewElementIndex = 0;
            }
            lcNewColorEntry.Element =
                lcNewDim.Elements[lcNewElementIndex];

        } else {
            return;
        }

        this.rtElementPreSettings.Add(lcNewColorEntry);
        this.InitRows();
        this.SelectLastRow();
    }

    /// <summary>
    /// Loads metadata for each dimension lacking elements and checks dim.Elements again afterwards;
    /// AssureMetaData's return value is not used, and null means no dimension has elements.
    /// </summary>
    private async Task<StarDim?> searchFirstValidDim() {
        //search for first valid dimension
        foreach (StarDim dim in rtAllStarDims) {
            if (dim.Elements == null || dim.Elements.Count == 0) {
                await rtStarHelper.AssureMetaData(dim);
            }

            if (dim.Elements?.Count > 0) {
                return dim;
            }
        }

        return null;
    }

    private void SelectLastRow() {
        // With an empty grid this is -1, and ScrollSelectedRowIntoView then does nothing.
        var lcLastRowIndex = CtlDataGrid.View.Records.Count - 1;
        this.CtlDataGrid.SelectedIndex = lcLastRowIndex;
        this.ScrollSelectedRowIntoView();
    }

    private void ScrollSelectedRowIntoView() {
        if (this.CtlDataGrid.SelectedIndex > -1) {
            this.CtlDataGrid.ScrollInView(new RowColumnIndex(this.CtlDataGrid.SelectedIndex + 1, 0)); // dirty trick +1 as work-around for scroll inview bug
        }
    }

    private void BtnUpClick(object pmSender, RoutedEventArgs pmE) {
        // Moving works only with exactly one selected row; the entry swaps places with the one
        // above and the selection follows it.
        if (this.CtlDataGrid.SelectedItems.Count == 1) {
            var i = this.CtlDataGrid.SelectedIndex;
            if (i > 0) {
                CtlDataGrid.ItemsSource = null;
                FixedElementColor lcTempFixedElementColor =
                    this.rtElementPreSettings[i - 1];
                this.rtElementPreSettings[i - 1] = this.rtElementPreSettings[i];
                this.rtElementPreSettings[i]     = lcTempFixedElementColor;
                this.InitRows();
                this.CtlDataGrid.SelectedIndex = i - 1;
                this.ScrollSelectedRowIntoView();
            }
        }
    }

    private void BtnDownClick(object pmSender, RoutedEventArgs pmE) {
        if (this.CtlDataGrid.SelectedItems.Count == 1) {
            var i = this.CtlDataGrid.SelectedIndex;
            // The last entry cannot move down; otherwise it swaps with the entry below and the
            // selection follows it.
            if (i < this.rtElementPreSettings.Count - 1) {
                CtlDataGrid.ItemsSource = null;
                FixedElementColor lcTempFixedElementColor =
                    this.rtElementPreSettings[i + 1];
                this.rtElementPreSettings[i + 1] = this.rtElementPreSettings[i];
                this.rtElementPreSettings[i]     = lcTempFixedElementColor;
                this.InitRows();
                this.CtlDataGrid.SelectedIndex = i + 1;
                this.ScrollSelectedRowIntoView();
            }
        }
    }

    /// <summary>
    /// Delete is enabled for one or more selected rows, while up and down are enabled only for a
    /// single row that is not already first or last.
    /// </summary>
    private void CtlDataGridSelectionChanged(object pmSender, GridSelectionChangedEventArgs pmE) {
        this.BtnUp.IsEnabled      = false;
        this.BtnDown.IsEnabled    = false;
        this.BtnDelete.IsEnabled  = false;
        if (this.CtlDataGrid.SelectedItems.Count == 1) {
            this.BtnDelete.IsEnabled = true;
            if (this.CtlDataGrid.SelectedIndex > 0) {
                this.BtnUp.IsEnabled = true;
            }

            if (this.CtlDataGrid.SelectedIndex < this.rtElementPreSettings.Count - 1) {
                this.BtnDown.IsEnabled = true;
            }
        } else if (this.CtlDataGrid.SelectedItems.Count > 1) {
            this.BtnDelete.IsEnabled = true;
        }
    }

    /// <summary>
    /// The grid has already removed these records, so grid indexes no longer match list positions
    /// and entries are found by value instead.
    /// </summary>
    private void CtlDataGrid_OnRecordDeleted(object pmSender, RecordDeletedEventArgs pmE) {
        if (this.CtlDataGrid.SelectionController.SelectedRows.Count > 0) {
            CtlDataGrid.ItemsSource = null;
            foreach (PreSettingEntry lcRecordItem in pmE.Items) {
                for (var j = 0; j < this.rtElementPreSettings.Count; j++) {
                    FixedElementColor? lcCurrentElementPreSetting =
                        this.rtElementPreSettings[j];
                    // Entries are matched by dimension id and element caption, and only the first
                    // match is removed. With two identical rows, the earlier one goes.
                    if (lcRecordItem.Dimension.DimId.DatabaseId == lcCurrentElementPreSetting.Dimension.DimId.DatabaseId &&
                           lcRecordItem.Dimension.DimId.MasterId == lcCurrentElementPreSetting.Dimension.DimId.MasterId &&
                           lcRecordItem.Dimension.DimId.ViewId == lcCurrentElementPreSetting.Dimension.DimId.ViewId &&
                           lcRecordItem.Element.Caption == lcCurrentElementPreSetting.Element.Caption) {
                        this.rtElementPreSettings.RemoveAt(j);
                        break;
                    }
                }
            }

            this.InitRows();
        }

        // Runs even when nothing was selected.
        this.SelectLastRow();
    }

    /// <summary>
    /// Orders dimensions by caption with a culture-sensitive string.Compare; SetData uses it to
    /// sort the combo box items.
    /// </summary>
    private class StarDimComparer : IComparer<StarDim> {
        public int Compare(StarDim? x, StarDim? y) {
            return string.Compare(x!.Caption, y!.Caption);
        }
    }
}
