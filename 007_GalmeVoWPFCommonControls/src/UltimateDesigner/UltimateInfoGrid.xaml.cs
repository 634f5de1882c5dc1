/*
 * Edits one ordered list of column or row definitions (a StarUltimateColRows collection, picked by
 * isCol) in a Syncfusion data grid, with each model item wrapped in a ColRowData grid row. Callers
 * first hand over the designer view and the collection through SetInfos or SetItemsSourceForGrid.
 * Structural edits (add, clone, delete, move up or down, drag and drop, appearance templates)
 * change starUltimateColRows.Items directly and then call BuildItemSource, which rebuilds every
 * grid row from the model. Column items get letter keys (A, B, … AA) and row items get numeric
 * keys. Formulas refer to column keys as bracketed tags, so moves rewrite those tags and deletions
 * check for them. In column mode the item at index 0 is kept out of key numbering and cannot be
 * deleted on its own, and in both modes no drag may drop a row at position 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Unity;
using Syncfusion.UI.Xaml.Grid;
using GalmeVo.WPF.CommonControls.Controls.Element;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;
using GalmeVo.WPF.Localization;
using BelveRio.Commanding;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using static CalvoVia.Controls.PresBaseObj;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    public partial class UltimateInfoGrid : UserControl, IDisposable
    {
        /// <summary>
        /// Alphabet that GetAbcKeyFromCol indexes into to build spreadsheet-style column keys, so
        /// position 0 gives "A" and position 25 gives "Z".
        /// </summary>
        private const string Counter26 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        private IDocumentViewControl documentViewControl;
        public IDocumentViewControl DocumentViewControl { get => documentViewControl; set => documentViewControl = value; }

        /// <summary>
        /// Exposed read-only through CalledFromGridToolbar.
        /// </summary>
        private bool _calledFromGridToolbar;

        public bool CalledFromGridToolbar => _calledFromGridToolbar;

        public IUltimateDesignerView UltimateDesignerView { get; set; }

        /// <summary>
        /// Resolved from the container in the constructor and used for every confirmation, message
        /// and editor dialog this control opens.
        /// </summary>
        readonly IDialogService _dialogService;
        /// <summary>
        /// Exposes whichever collection SetInfos or SetItemsSourceForGrid last assigned, so it is
        /// null until one of them has run.
        /// </summary>
        public StarUltimateColRows AllStarUltimateColRows => starUltimateColRows;

        /// <summary>
        /// True when the grid edits columns (letter keys, first item kept out of numbering), false
        /// when it edits rows (numeric keys). Almost every handler branches on it.
        /// </summary>
        bool isCol;

        /// <summary>
        /// Set by SetInfos.
        /// </summary>
        private int indexToSelect = -1;
        /// <summary>
        /// The model collection this grid edits. Grid index i is treated as Items index i
        /// throughout, so grid rows and Items line up only while Items holds no null entry, because
        /// BuildItemSource skips nulls.
        /// </summary>
        StarUltimateColRows starUltimateColRows;
        /// <summary>
        /// Items for the "Type" combo column, refilled by FillComboColRowComboItems. Being
        /// observable, a refill shows up in a column already bound to it.
        /// </summary>
        private readonly ObservableCollection<string> typTableColCollection = new ObservableCollection<string>();
        private readonly ObservableCollection<string> typTableRowCollection = new ObservableCollection<string>();
        private readonly ObservableCollection<string> typGraphCollection = new ObservableCollection<string>();
        private readonly ObservableCollection<string> typMapCollection = new ObservableCollection<string>();

        /// <summary>
        /// Dimensions whose first element seeds a newly added column or row. The Add button is
        /// enabled only when the matching dimension has elements.
        /// </summary>
        StarDim lanravanDimCols;
        StarDim lanravanDimRows;

        /// <summary>
        /// Linear search over the cube's dimensions that returns the first whose DimId.MasterId
        /// equals dimIn. It returns null when the cube is null or when nothing matches.
        /// </summary>
        private static StarDim GetDimFromMasterId(StarCube aktCube, string dimIn)
        {
            StarDim retval = null;
            if (aktCube != null)
            {
                foreach (StarDim dim in aktCube.Dims)
                {
                    if (dim.DimId.MasterId.Equals(dimIn))
                    {
                        retval = dim;
                        break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Star object, connector and helper are set in SetItemsSourceForGrid. BuildItemSource and
        /// the element editor read them, so that method has to run before either.
        /// </summary>
        IStarObj starObj;
        IWcfConnector wcfConnector;
        IStarHelper starHelper;

        /// <summary>
        /// Set when an editor was opened by a double click in the preview. Each editor that closes
        /// with OK then clicks the navigation's refresh-preview button so the preview shows the
        /// change.
        /// </summary>
        bool isFromPreview;
        /// <summary>
        /// Set through SetNavigationUltimate. It is read only with a null-conditional, so the
        /// preview refresh is skipped when it was never set.
        /// </summary>
        private LanravanNavigationUltimate lanravanNavigationUltimate;
        /// <summary>
        /// Released once by Dispose(bool), guarded by rtDisposed.
        /// </summary>
        readonly SafeFileHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private bool rtDisposed = false;
        /// <summary>
        /// The constructor swaps the grid's "ComboBox" cell renderer for
        /// GridCellComboBoxRendererExt, so every combo cell, including the Type column added later,
        /// uses the extended renderer.
        /// </summary>
        public UltimateInfoGrid()
        {
            InitializeComponent();
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            UltimateRowColumnCommand = new RelayCommand<object>(UltimateRowColumnButtonClick);
            CtlDataGrid.CellRenderers.Remove("ComboBox");
            CtlDataGrid.CellRenderers.Add("ComboBox", new GridCellComboBoxRendererExt());
            // Row dragging is turned on here, and the four drag-drop handlers below restrict it to
            // single, non-EmtyBoard records that never land at position 0.
            CtlDataGrid.AllowDrop = CtlDataGrid.AllowDraggingRows = true;
            CtlDataGrid.RowDragDropController.Dropped += RowDragDropController_Dropped;
            CtlDataGrid.RowDragDropController.DragStart += RowDragDropController_DragStart;
            CtlDataGrid.RowDragDropController.Drop += RowDragDropController_Drop;
            CtlDataGrid.RowDragDropController.DragOver += RowDragDropController_DragOver;
            // Handled on key-up at preview level, so the grid sees the shortcut keys after this
            // control has acted on them.
            PreviewKeyUp += UltimateInfoGrid_PreviewKeyUp;
        }

        /// <summary>
        /// Maps Delete, Insert and Ctrl+V to the Delete, Add and Clone buttons by raising their
        /// Click events, so shortcuts follow the same enablement rules as the buttons. The key is
        /// marked handled even when the button is disabled.
        /// </summary>
        private void UltimateInfoGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (BtnDelete.IsEnabled)
                    BtnDelete.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, BtnDelete));
                e.Handled = true;
            }
            else if (e.Key == Key.Insert)
            {
                if (BtnAdd.IsEnabled)
                    BtnAdd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, BtnAdd));
                e.Handled = true;
            }
            else if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (BtnClone.IsEnabled)
                    BtnClone.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, BtnClone));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Fills the Type combo item lists from the object type of the designer view. Returns at
        /// once if no view is set, so SetInfos assigns the view before calling it.
        /// </summary>
        private void FillComboColRowComboItems()
        {
            if (UltimateDesignerView is null)
                return;
            // Table and log-window objects get separate column and row lists. With a text cube the
            // column list is reduced to ElementCol, Layout and Type, and the row list to
            // ElementCol and Type.
            if (UltimateDesignerView.ObjType.IsAnyOf(EObjectType.Table, EObjectType.LogWindow))
            {
                typTableColCollection.Clear();
                typTableColCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.ElementCol));

                if (!UltimateDesignerView.TableHasTextCube)
                    typTableColCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.Formula));

                typTableColCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.Layout));
                typTableColCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.Type));

                if (!UltimateDesignerView.TableHasTextCube)
                {
                    typTableColCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.ColGroup));
                    typTableColCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.IfThen));
                    typTableColCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.RowGroup));
                }

                typTableRowCollection.Clear();
                typTableRowCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.ElementCol));

                if (!UltimateDesignerView.TableHasTextCube)
                    typTableRowCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.Formula));

                typTableRowCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.Type));
            }

            // Graph and map lists are refilled on every call, whatever the object type. The table
            // lists are refreshed only for table-like types.
            typGraphCollection.Clear();
            typGraphCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.ElementCol));
            typGraphCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.Formula));
            typGraphCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.Type));

            typMapCollection.Clear();
            typMapCollection.Add(CalvoVia.Functions.EnumUtils.FirstName(ColRowDefinition.EColRowType.ElementCol));
        }

        #region Events

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Supplies the navigation control whose refresh-preview button is clicked after an editor
        /// opened from the preview closes with OK.
        /// </summary>
        public void SetNavigationUltimate(LanravanNavigationUltimate navigationUltimate)
        {
            lanravanNavigationUltimate = navigationUltimate;
        }

        /// <summary>
        /// Second initialisation path. It stores the mode and both dimensions, rebuilds the Type
        /// combo column, resolves the connector and helper, picks StarCols or StarRows from the
        /// view, and fills the grid. Nothing happens when no designer view is set yet.
        /// </summary>
        public void SetItemsSourceForGrid(bool _isCol, StarDim starDimCol, StarDim starDimRow)
        {
            if (UltimateDesignerView is null)
                return;
            isCol = _isCol;
            lanravanDimCols = starDimCol;
            lanravanDimRows = starDimRow;
            // Must follow the isCol assignment, because FillCombo4Typ picks the column or row
            // combo list from it.
            FillCombo4Typ();
            wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
            starHelper = wcfConnector.StarHelper;
            starObj = UltimateDesignerView.DesignerStarObj;

            if (isCol)
            {
                starUltimateColRows = UltimateDesignerView.StarCols;
            }
            else
            {
                starUltimateColRows = UltimateDesignerView.StarRows;
            }

            // BeginInit and EndInit wrap the rebuild so the control treats it as one
            // initialisation step.
            this.BeginInit();
            BuildItemSource();
            this.EndInit();
        }

        /// <summary>
        /// Rebuilds the third grid column (index 2) as a "Type" combo bound to ResolvedTyp.
        /// Removing any existing column at index 2 first makes repeated calls replace that column
        /// instead of stacking new ones.
        /// </summary>
        private void FillCombo4Typ()
        {
            // The column at index 2 is removed whenever more than two columns exist, even when no
            // replacement is built below for the current object type.
            if (CtlDataGrid.Columns.Count > 2)
                CtlDataGrid.Columns.RemoveAt(2);

            GridComboBoxColumn gridComboColumn = null;
            // Width, alignment and item list depend on object type and mode. Table columns use 100
            // wide and centred text, table rows 90 wide and left-aligned text, and graph, chart
            // and map 100 wide and centred text.
            if (UltimateDesignerView.ObjType.IsAnyOf(EObjectType.Table, EObjectType.LogWindow))
            {
                if (isCol)
                {
                    gridComboColumn = new GridComboBoxColumn()
                    {
                        HeaderText = "Type",
                        MappingName = "ResolvedTyp",
                        Width = 100,
                        ColumnMemberType = typeof(string),
                        AllowEditing = true,
                        ItemsSource = typTableColCollection,
                        VerticalAlignment = VerticalAlignment.Center,
                        TextAlignment = TextAlignment.Center,
                    };
                }
                else
                {
                    gridComboColumn = new GridComboBoxColumn()
                    {
                        HeaderText = "Type",
                        MappingName = "ResolvedTyp",
                        Width = 90,
                        ColumnMemberType = typeof(string),
                        AllowEditing = true,
                        ItemsSource = typTableRowCollection,
                        VerticalAlignment = VerticalAlignment.Center,
                        TextAlignment = TextAlignment.Left,
                    };
                }
            }
            else if (UltimateDesignerView.ObjType.IsAnyOf(EObjectType.Graph, EObjectType.Chart))
            {
                gridComboColumn = new GridComboBoxColumn()
                {
                    HeaderText = "Type",
                    MappingName = "ResolvedTyp",
                    Width = 100,
                    ColumnMemberType = typeof(string),
                    AllowEditing = true,
                    ItemsSource = typGraphCollection,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextAlignment = TextAlignment.Center
                };

            }
            else if (UltimateDesignerView.ObjType == EObjectType.Maps)
            {
                gridComboColumn = new GridComboBoxColumn()
                {
                    HeaderText = "Type",
                    MappingName = "ResolvedTyp",
                    Width = 100,
                    ColumnMemberType = typeof(string),
                    AllowEditing = true,
                    ItemsSource = typMapCollection,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextAlignment = TextAlignment.Center
                };
            }
            else
            {
                gridComboColumn = null;
            }

            // Object types not handled above end up with no Type column at all.
            if (gridComboColumn != null)
            {
                CtlDataGrid.Columns.Insert(2, gridComboColumn);
            }
        }

        /// <summary>
        /// Selects the grid row that matches a click in the preview. It works only in column mode;
        /// in row mode nothing happens. colIndex is 1-based among non-Layout items. Example: items
        /// [ElementCol, Layout, Formula] and colIndex 2 count ElementCol as 1 and Formula as 2, so
        /// index 2 is selected.
        /// </summary>
        public void SetColRowFromPreview(bool doubleClick, int rowIndex, int colIndex, bool isLayoutCol)
        {
            if (isCol)
            {
                if (!isLayoutCol)
                {
                    // The cast result is not null-checked, so this relies on the grid having been
                    // filled by BuildItemSource.
                    ObservableCollection<ColRowData> source = CtlDataGrid.ItemsSource as ObservableCollection<ColRowData>;
                    int no = 0;
                    for (int i = 0; i < source.Count; i++)
                    {
                        if (source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.Layout)
                        {
                            no++;
                            if (no == colIndex)
                            {
                                CtlDataGrid.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Layout items match on position instead: the first visible Layout item whose
                    // StartX equals colIndex and whose StartY equals rowIndex is selected. When
                    // nothing matches, the selection stays as it was.
                    ObservableCollection<ColRowData> source2 = CtlDataGrid.ItemsSource as ObservableCollection<ColRowData>;
                    for (int i = 0; i < source2.Count; i++)
                    {
                        ColRowData data = source2[i];
                        if (data.StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.Layout)
                        {
                            if (!data.StarUltimateColRow.Hidden && data.StarUltimateColRow.StartX == colIndex &&
                                data.StarUltimateColRow.StartY == rowIndex)
                            {
                                CtlDataGrid.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                // Grid row index 0 is the header, so SelectedIndex + 1 is the selected record.
                // Scrolling to +2 and +3 as well brings the next two records into view.
                CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
                CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 2, 0));
                CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 3, 0));

                // A double click opens the editor for the row just selected. isFromPreview is set
                // first so the editor refreshes the preview on OK.
                if (doubleClick)
                {
                    isFromPreview = true;
                    UltimateRowColumnButtonClick(CtlDataGrid.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid's ColRowData collection from starUltimateColRows.Items. Along the way
        /// it resolves missing elements and dimensions, sets GridKey and computes captions and
        /// button texts. Every editing handler calls it after changing the model.
        /// </summary>
        private void BuildItemSource()
        {
            // The previous selection index is captured before ItemsSource is cleared, and is
            // restored by index once the new rows are bound.
            int selectedIndex = CtlDataGrid.SelectedIndex;

            ObservableCollection<ColRowData> source = new ObservableCollection<ColRowData>();
            CtlDataGrid.ItemsSource = null;
            // Null items are skipped, so the grid has fewer rows than Items whenever Items holds
            // nulls.
            foreach (var starUltimateColRow in starUltimateColRows.Items)
            {
                if (starUltimateColRow != null)
                {
                    // EmtyBoard items get no element lookup. They still get a key and a grid row.
                    if (starUltimateColRow.ColRowType != ColRowDefinition.EColRowType.EmtyBoard)
                    {
                        // A missing element is looked up by ElementId in the first column or row
                        // dimension view of the dataset. The GetDims result is discarded, and any
                        // exception from the lookup is swallowed so the row is still shown.
                        if (starUltimateColRow.Element == null)
                        {
                            _ = starHelper.GetDims(
                                starObj.LanravanObj.AllPowerData.StarDataset.DatabaseName,
                                starObj.LanravanObj.AllPowerData.StarDataset.CubeID, true);

                            try
                            {

                                starUltimateColRow.Element =
                                    starHelper.GetStarElement(starUltimateColRow.ElementId,
                                        isCol ? starObj.LanravanObj.AllPowerData.StarDataset.ColDimIDs[0].ViewId :
                                            starObj.LanravanObj.AllPowerData.StarDataset.RowDimIDs[0].ViewId,
                                    starObj.LanravanObj.AllPowerData.StarDataset.DatabaseName);
                            }
                            catch { }
                        }

                        // A second attempt runs when the element or its dimension is still
                        // missing. Every dimension of the current cube is searched by ElementId,
                        // and the dimension is attached through GetDimFromMasterId using the
                        // element's TempSmallDimID.
                        if (starUltimateColRow?.Element?.Dim == null)
                        {
                            var aktCube = starHelper.GetStarCube(starObj.LanravanObj.AllPowerData);

                            if (aktCube != null)
                            {
                                // An element that exists but has no Dim only gets its dimension
                                // attached. With no element and an empty ElementId nothing is
                                // resolved.
                                if (starUltimateColRow.Element == null)
                                {
                                    if (!string.IsNullOrEmpty(starUltimateColRow.ElementId))
                                    {
                                        foreach (var dim in aktCube.Dims)
                                        {
                                            var el = dim.GetElementById(starUltimateColRow.ElementId);

                                            if (el != null)
                                            {
                                                starUltimateColRow.Element = el;

                                                starUltimateColRow.Element.Dim =
                                                    GetDimFromMasterId(aktCube, starUltimateColRow.Element.TempSmallDimID);

                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    starUltimateColRow.Element.Dim =
                                        GetDimFromMasterId(aktCube, starUltimateColRow.Element.TempSmallDimID);
                                }
                            }
                        }
                    }

                    starUltimateColRow.GridKey = starUltimateColRow.Key;

                    // A non-empty FixedKey overrides the generated Key in the grid. Example: Key
                    // "C" with FixedKey "Total" shows "Total".
                    if (!string.IsNullOrEmpty(starUltimateColRow.FixedKey))
                    {
                        starUltimateColRow.GridKey = starUltimateColRow.FixedKey;
                    }
                    else
                    {
                        starUltimateColRow.GridKey = starUltimateColRow.Key;
                    }

                    // With a Native caption type the element's caption wins if it is not empty,
                    // otherwise the item's own caption is used. Every other caption type uses the
                    // item's caption.
                    var caption = starUltimateColRow.StarCaptionType1 == StarUltimateColRow.EStarCaptionType.Native
                        ? string.IsNullOrEmpty(starUltimateColRow.Element?.Caption)
                            ? starUltimateColRow.Caption
                            : starUltimateColRow.Element.Caption
                        : starUltimateColRow.Caption;

                    // Each row carries a RebuildKeys command bound to RebuildKeysInGrid, so a row
                    // template can renumber keys without reloading the model.
                    var ciIn = new ColRowData()
                    {
                        StarUltimateColRow = starUltimateColRow,
                        ResolvedTyp = CalvoVia.Functions.EnumUtils.FirstName(starUltimateColRow.ColRowType),
                        TextForButton = SetButtonString(starUltimateColRow),
                        Caption = caption,
                        Key = starUltimateColRow.GridKey,
                        RebuildKeys = new RelayCommand(RebuildKeysInGrid)
                    };
                    source.Add(ciIn);
                }
            }
            CtlDataGrid.ItemsSource = source;

            // A restored index beyond the new row count is passed to the grid as it is. With no
            // earlier selection the first row is selected when there is one.
            if (selectedIndex >= 0)
            {
                CtlDataGrid.SelectedIndex = selectedIndex;
            }
            else if (source.Any())
            {
                CtlDataGrid.SelectedIndex = 0;
            }
            CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
        }

        /// <summary>
        /// Builds the short text shown on a row's editor button from its type. Types without a case
        /// here show "-".
        /// </summary>
        private string SetButtonString(StarUltimateColRow starUltimateColRowIn)
        {
            var s = "-";
            switch (starUltimateColRowIn.ColRowType)
            {
                // ElementCol shows the element caption, or nothing when no element is resolved.
                case ColRowDefinition.EColRowType.ElementCol:
                    if (starUltimateColRowIn.Element != null)
                    {
                        s = starUltimateColRowIn.Element.Caption;
                    }
                    else
                    {
                        s = string.Empty;
                    }

                    break;

                // Formulas longer than four characters are cut to five characters plus "...".
                // Example: "[A]+[B]" shows as "[A]+[...", while "[A]" shows in full and an empty
                // formula shows "-".
                case ColRowDefinition.EColRowType.Formula:
                    if (string.IsNullOrEmpty(starUltimateColRowIn.Formula))
                    {
                        s = "-";
                    }
                    else
                    {
                        if (starUltimateColRowIn.Formula.Length < 5)
                        {
                            s = starUltimateColRowIn.Formula;
                        }
                        else
                        {
                            s = starUltimateColRowIn.Formula.Substring(0, 5) + "...";
                        }
                    }

                    break;

                // Layout text gives the localized row word, a row range when SpanY is above 1, and
                // then the column start and span. Example: StartY 2, SpanY 3, StartX 4, SpanX 1
                // gives "Row 2-4 Col=4, Span=1".
                case ColRowDefinition.EColRowType.Layout:
                    var columnText = string.Format("{0}={1}, Span={2}", ResourceExtensions.GetLocalized("Col"),
                        starUltimateColRowIn.StartX, starUltimateColRowIn.SpanX);
                    if (starUltimateColRowIn.SpanY > 1)
                    {

                        s = ResourceExtensions.GetLocalized("Row") + " " +
                            starUltimateColRowIn.StartY + "-" + (starUltimateColRowIn.StartY + starUltimateColRowIn.SpanY - 1) +
                            " " + columnText;
                    }
                    else
                    {
                        s = ResourceExtensions.GetLocalized("Row") + " " +
                            starUltimateColRowIn.StartY + " " + columnText;
                    }

                    break;

                // ColGroup shows the localized name of its ElementColType enum value.
                case ColRowDefinition.EColRowType.ColGroup:
                    s = ResourceExtensions.GetLocalized(Enum.GetName(typeof(ColRowDefinition.EElementColType), starUltimateColRowIn.ElementColType));
                    break;
            }

            return s;
        }

        /// <summary>
        /// Turns a zero-based column number into a letter key like spreadsheet columns: 0 gives
        /// "A", 25 gives "Z", 26 gives "AA", 701 gives "ZZ". Negative input returns the empty
        /// string.
        /// </summary>
        private string GetAbcKeyFromCol(int colnr)
        {
            string res = string.Empty;

            if (colnr >= 0)
            {
                if (colnr < 26)
                {
                    res = Counter26.Substring(colnr, 1);
                }
                else if (colnr <= 701)
                {
                    // Two-letter keys: the quotient picks the first letter (shifted by one) and
                    // the remainder picks the second. Example: 27 gives once 1 and remaining 1, so
                    // "AB".
                    int once = colnr / 26;
                    int remaining = colnr % 26;
                    res = Counter26.Substring(once - 1, 1) + Counter26.Substring(remaining, 1);
                }
                else
                {
                    // Three-letter keys split the number by 676 and then by 26. Example: 728 gives
                    // threes 1, others 52, once 2, remaining 0, so "ABA". When a Substring call
                    // throws, the message is logged and the empty string is returned.
                    try
                    {
                        int threes = colnr / (26 * 26);
                        int others = colnr % (26 * 26);
                        int once = others / 26;
                        int remaining = others % 26;
                        res = Counter26.Substring(threes - 1, 1) + Counter26.Substring(once - 1, 1) + Counter26.Substring(remaining, 1);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.Message);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Counts the items among the first indexIn grid rows that take a letter key, skipping
        /// EmtyBoard, Layout, ColGroup, RowGroup and Type. Example: rows [ElementCol, Formula,
        /// Layout, ElementCol] with indexIn 4 give 3, which GetAbcKeyFromCol turns into "D".
        /// </summary>
        private int GetModifedIndex(int indexIn)
        {
            int no = 0;
            for (int i = 0; i < indexIn; i++)
            {
                // The ItemsSource is read afresh on each pass. With no ColRowData collection bound
                // the count stays 0.
                ObservableCollection<ColRowData> source = CtlDataGrid.ItemsSource as ObservableCollection<ColRowData>;
                if (source != null)
                {
                    if (source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.EmtyBoard &&
                        source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.Layout &&
                        source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.ColGroup &&
                        source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.RowGroup &&
                        source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.Type)
                    {
                        no++;
                    }
                }
            }

            return no;
        }

        /// <summary>
        /// Deep-copies an item through a protobuf round trip. When the copy has no element, a
        /// message dialog is started without waiting and null is returned, and the caller skips
        /// that item.
        /// </summary>
        private StarUltimateColRow CloneRolRow(ColRowData mapColRow)
        {
            StarUltimateColRow newClonedCol = ProtobufHelper.Clone<StarUltimateColRow>(mapColRow.StarUltimateColRow);
            if (newClonedCol.Element == null)
            {
                _dialogService.ShowDialogWithResultAsync(new DialogPar() { Content = "ViewNoteNotFound", IsLocalized = false, PrimaryButtonText = "OK", CanMaximize = false, CanResize = false }).ConfigureAwait(true);
                return null;
            }

            // The dimension and its element list are cloned separately, so the copy does not share
            // a Dim object or element list with the source item.
            if (mapColRow.StarUltimateColRow.Element?.Dim != null)
            {
                newClonedCol.Element.Dim = ProtobufHelper.Clone<StarDim>(mapColRow.StarUltimateColRow.Element.Dim);
                newClonedCol.Element.Dim.Elements = ProtobufHelper.Clone<List<StarElement>>(mapColRow.StarUltimateColRow.Element.Dim.Elements);
            }

            return newClonedCol;
        }

        /// <summary>
        /// A new item starts on the first element of the column or row dimension, with a Native
        /// caption taken from that element and the DPJ_Actual period option. It relies on the
        /// dimension having at least one element, which the Add button's enablement checks.
        /// </summary>
        private StarUltimateColRow CreateNewColRow()
        {
            var element = isCol ? lanravanDimCols.Elements[0] : lanravanDimRows.Elements[0];

            StarUltimateColRow ultimateColRow = new StarUltimateColRow(-1)
            {
                Appearance = new PresAppearance(),
                StarCaptionType1 = StarUltimateColRow.EStarCaptionType.Native,
                PeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.DPJ_Actual,
                StarCaptionType2 = StarUltimateColRow.EStarCaptionType.Empty,
                Caption2 = string.Empty,
                NativeCaption2 = string.Empty,
                Element = element,
                ElementId = element.ID,
                Caption = element.Caption,
                NativeCaption = element.Caption,
            };
            return ultimateColRow;
        }

        /// <summary>
        /// Renumbers keys directly on the grid rows and their model items, keeping GridKey and
        /// ColRowData.Key in step. Unlike RebuildKeys it does not set the view's KeysModified
        /// flags.
        /// </summary>
        private void RebuildKeysInGrid()
        {
            var source = CtlDataGrid.ItemsSource as ObservableCollection<ColRowData>;
            if (source != null)
            {
                // Column mode starts at index 1, so the first item keeps its key. Example: [first,
                // ElementCol, Layout, Formula] becomes first unchanged, "A", empty, "B".
                if (isCol)
                {
                    int colNumber1 = 0;
                    for (int i = 1; i < source.Count; i++)
                    {
                        if (source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.Type &&
                            source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.Layout &&
                            source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.RowGroup &&
                            source[i].StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.ColGroup)
                        {
                            source[i].StarUltimateColRow.Key =
                                GetAbcKeyFromCol(colNumber1++);

                            // A FixedKey stays the displayed key while the generated letter key is
                            // still stored in Key. In that branch GridKey is left as it was.
                            if (!string.IsNullOrEmpty(source[i].StarUltimateColRow.FixedKey))
                            {
                                source[i].Key = source[i].StarUltimateColRow.FixedKey;
                            }
                            else
                            {
                                source[i].Key = source[i].StarUltimateColRow.GridKey = source[i].StarUltimateColRow.Key;
                            }
                        }
                        else
                        {
                            source[i].StarUltimateColRow.GridKey =
                            source[i].Key =
                            source[i].StarUltimateColRow.Key = string.Empty;
                        }
                    }
                }
                else
                {
                    // Row mode numbers from 1, skipping Type items. Example: [ElementCol, Type,
                    // Formula] gives "1", "", "2". The type is read from Items at the same index
                    // as the grid row, so both lists must have the same order.
                    int no = 0;
                    for (int i = 0; i < source.Count; i++)
                    {
                        if (starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.Type)
                        {
                            source[i].StarUltimateColRow.GridKey = source[i].Key = source[i].StarUltimateColRow.Key = (++no).ToString();
                        }
                        else
                        {
                            source[i].StarUltimateColRow.GridKey = source[i].Key = source[i].StarUltimateColRow.Key = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renumbers Key on the model items alone, with the same rules as RebuildKeysInGrid, then
        /// flags the view so it knows the column or row keys changed. GridKey is refreshed by the
        /// following BuildItemSource.
        /// </summary>
        private void RebuildKeys()
        {
            int no = 0;
            if (isCol)
            {
                for (int i = 1; i < starUltimateColRows.Items.Count; i++)
                {
                    if (starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.Type &&
                        starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.Layout &&
                        starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.RowGroup &&
                        starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.ColGroup)
                    {
                        starUltimateColRows.Items[i].Key =
                            GetAbcKeyFromCol(no++);
                    }
                    else
                    {
                        starUltimateColRows.Items[i].Key = string.Empty;
                    }
                }

                // Tells the designer view that column keys changed.
                UltimateDesignerView.KeysModifiedCols = true;
            }
            else
            {
                for (int i = 0; i < starUltimateColRows.Items.Count; i++)
                {
                    if (starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.Type)
                    {
                        starUltimateColRows.Items[i].Key = (++no).ToString();
                    }
                    else
                    {
                        starUltimateColRows.Items[i].Key = string.Empty;
                    }
                }

                UltimateDesignerView.KeysModifiedRows = true;
            }
        }

        /// <summary>
        /// Appends a new item seeded from the dimension's first element, gives it the next free
        /// key, marks the object as changed and selects the new row.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ColRowData> source = CtlDataGrid.ItemsSource as ObservableCollection<ColRowData>;
            if (source != null)
            {
                int selectedIndex = CtlDataGrid.SelectedIndex;
                StarUltimateColRow temp;

                if ((temp = CreateNewColRow()) == null)
                {
                    return;
                }

                // Column keys come from the number of letter-keyed rows already present. Row keys
                // are the current row count plus one. Example: 4 rows give key "5".
                string key;
                if (isCol)
                {
                    int no1 = GetModifedIndex(source.Count);
                    key = GetAbcKeyFromCol(no1);
                }
                else
                {
                    key = (source.Count + 1).ToString();
                }

                // When an existing item already holds the chosen key, the key falls back to a
                // letter from the selected index plus one, in both modes. Example: selected index
                // 2 gives "D".
                foreach (var t in source)
                {
                    // set key by index:
                    if (t.StarUltimateColRow.Key == key)
                    {
                        key = GetAbcKeyFromCol(selectedIndex + 1);
                    }
                }

                temp.Key = key;
                temp.FixedKey = string.Empty;

                // The item goes to the end of the model. BuildItemSource then creates its grid
                // row.
                starUltimateColRows.Items.Add(temp);

                if (starObj != null)
                    starObj.LanravanObj.HasChanged = true;

                BuildItemSource();

                // source is the collection from before the rebuild, so its Count equals the index
                // of the appended row. Example: 4 old rows select index 4, the new one.
                CtlDataGrid.SelectedIndex = source.Count;
                CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
                CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 2, 0));
                CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 3, 0));
            }
        }

        /// <summary>
        /// Clones every selected row to the end of the list with fresh keys. Rows whose clone has
        /// no element are skipped after a message.
        /// </summary>
        private void BtnClone_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ColRowData> source = CtlDataGrid.ItemsSource as ObservableCollection<ColRowData>;
            if (source != null)
            {
                StarUltimateColRow temp;
                // In column mode any EmtyBoard item in the selection cancels the whole clone.
                if (isCol)
                {
                    foreach (var item in CtlDataGrid.SelectedItems)
                    {
                        if (item is ColRowData data)
                        {
                            if (data.StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.EmtyBoard)
                            {
                                return;
                            }
                        }
                    }
                }

                var isSingleSelectedItem = CtlDataGrid.SelectedItems.Count == 1;

                // The selection can be read while Items grows because the grid is not rebuilt
                // until after the loop.
                for (int i = 0; i < CtlDataGrid.SelectedItems.Count; i++)
                {
                    if ((temp = CloneRolRow(CtlDataGrid.SelectedItems[i] as ColRowData)) != null)
                    {
                        string key;
                        // source does not yet include the clones, so the offset i keeps their keys
                        // apart. Example: 3 letter-keyed rows and 2 clones give "D" and "E"; in
                        // row mode 6 rows give "7" and "8".
                        if (isCol)
                        {
                            int no = GetModifedIndex(source.Count);
                            key = GetAbcKeyFromCol(no + i);
                        }
                        else
                        {
                            key = (source.Count + 1 + i).ToString();
                        }

                        temp.Key = key;
                        temp.FixedKey = string.Empty;

                        starUltimateColRows.Items.Add(temp);

                        if (starObj != null)
                            starObj.LanravanObj.HasChanged = true;

                    }
                }

                BuildItemSource();

                // One clone is selected and scrolled into view, using the old Count as its index.
                // Cloning several clears the selection.
                if (isSingleSelectedItem)
                {
                    CtlDataGrid.SelectedIndex = source.Count;
                    CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
                    CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 2, 0));
                    CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 3, 0));
                }
                else
                {
                    CtlDataGrid.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Opens the appearance template dialog and applies its choices to each selected row: body
        /// and header appearance, period settings, number format, column width and group. It blocks
        /// on the dialog result.
        /// </summary>
        private void BtnTemplate_Click(object sender, RoutedEventArgs e)
        {
            var hasTextMember =
                UltimateDesignerView.ObjType.IsAnyOf(EObjectType.Table, EObjectType.LogWindow);

            var dialog = new AddAppearance(isCol, CtlDataGrid.SelectedItems.Count, hasTextMember);

            if (_dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = dialog,
                DialogType = DialogType.OK_Cancel,
                IsLocalized = true,
                CanMaximize = false,
                CanResize = false,
                Height = 465,
                Width = 500,
                CanExecuteOkFunc = dialog.CanExecute
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                var data = dialog.Appearance;
                var dataHeader = dialog.HeaderAppearance;

                // The localized "Without" choice becomes an empty AppKey, which below means
                // restoring the saved appearance.
                if (data != null && data.AppKey == ResourceExtensions.GetLocalized("Without"))
                    data.AppKey = string.Empty;

                if (dataHeader != null && dataHeader.AppKey == ResourceExtensions.GetLocalized("Without"))
                    dataHeader.AppKey = string.Empty;

                // Grid row indexes count the header as row 0, so RowIndex - 1 is the Items index.
                foreach (GridRowInfo info in CtlDataGrid.SelectionController.SelectedRows)
                {
                    var index = info.RowIndex - 1;

                    if (data != null)
                    {
                        // Removing a template clears the key and restores the appearance saved
                        // before the first template was applied, when such a copy exists.
                        if (String.IsNullOrEmpty(data.AppKey))
                        {
                            starUltimateColRows.Items[index].Appearance.AppKey = string.Empty;
                            if (starUltimateColRows.Items[index].SaveAppearance != null)
                                starUltimateColRows.Items[index].Appearance =
                                    starUltimateColRows.Items[index].SaveAppearance.Clone();
                        }
                        else
                        {
                            // The original appearance is saved only once, so applying several
                            // templates in a row still restores the first, hand-made appearance.
                            if (starUltimateColRows.Items[index].SaveAppearance == null)
                                starUltimateColRows.Items[index].SaveAppearance =
                                    starUltimateColRows.Items[index].Appearance.Clone();

                            starUltimateColRows.Items[index].Appearance = data.Clone();
                            // Applied template keys are stored with a "Global»" prefix in front of
                            // the dialog's AppKey.
                            starUltimateColRows.Items[index].Appearance.AppKey = "Global»" + data.AppKey;
                        }
                    }

                    if (dataHeader != null)
                    {
                        if (String.IsNullOrEmpty(dataHeader.AppKey))
                        {
                            starUltimateColRows.Items[index].HeaderAppearance.AppKey = string.Empty;
                            if (starUltimateColRows.Items[index].SaveHeaderAppearance != null)
                                starUltimateColRows.Items[index].HeaderAppearance =
                                    starUltimateColRows.Items[index].SaveHeaderAppearance.Clone();
                        }
                        else
                        {
                            if (starUltimateColRows.Items[index].SaveHeaderAppearance == null)
                                starUltimateColRows.Items[index].SaveHeaderAppearance =
                                    starUltimateColRows.Items[index].HeaderAppearance.Clone();

                            starUltimateColRows.Items[index].HeaderAppearance = dataHeader.Clone();
                            starUltimateColRows.Items[index].HeaderAppearance.AppKey = "Global»" + dataHeader.AppKey;
                        }
                    }

                    if (dialog.SetPerioden)
                    {
                        starUltimateColRows.Items[index].PeriodOffset = dialog.PeriodOffset;
                        starUltimateColRows.Items[index].PeriodOption = dialog.PeriodSettings;
                        starUltimateColRows.Items[index].YearOffset = dialog.YearOffset;
                    }

                    if (dialog.SetNumberFormat)
                    {
                        starUltimateColRows.Items[index].NrDecimals = dialog.NrDecimals;
                        starUltimateColRows.Items[index].CellFormat = dialog.CellFormat;
                        starUltimateColRows.Items[index].ScaleType = dialog.ScaleType;
                    }

                    // A column width of -1 means the dialog set no width. Width is applied only in
                    // column mode.
                    if (isCol && dialog.ColWidth != -1)
                    {
                        starUltimateColRows.Items[index].Width = dialog.ColWidth;
                    }

                    if (dialog.GroupId != null)
                    {
                        starUltimateColRows.Items[index].GroupId = dialog.GroupId;
                    }
                }
                // This rebuild is the only refresh here, and HasChanged is not set in this
                // handler.
                BuildItemSource();
            }
        }

        /// <summary>
        /// Deletes every row by selecting all and running the Delete handler, which sees this
        /// button as the sender and skips its column-0 guard and formula checks.
        /// </summary>
        private void BtnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            // The current selection is copied first so it can be restored if the confirmation is
            // declined.
            var temporaryList = new GridRowInfo[CtlDataGrid.SelectionController.SelectedRows.Count];
            CtlDataGrid.SelectionController.SelectedRows.CopyTo(temporaryList);

            CtlDataGrid.SelectionController.SelectAll(true);
            BtnDelete_Click(sender, e);

            // The Delete handler sets Handled when the user does not confirm, and the earlier
            // selection is then reselected row by row.
            if (e.Handled)
            {
                CtlDataGrid.SelectionController.ClearSelections(false, true);
                foreach (var gridRowInfo in temporaryList)
                {
                    CtlDataGrid.SelectionController.SelectRows(gridRowInfo.RowIndex, gridRowInfo.RowIndex);
                }
            }
            else
            {
                // After a confirmed delete-all, ultimate columns or rows are switched off on both
                // the view and its data source, the data source gets a new empty collection, and
                // the view clears the matching subset.
                if (isCol)
                {
                    UltimateDesignerView.UseUltimateCols = UltimateDesignerView.DataSource.UseUltimateCols = false;
                    UltimateDesignerView.DataSource.UltimateCols = new StarUltimateColRows();
                }
                else
                {
                    UltimateDesignerView.UseUltimateRows = UltimateDesignerView.DataSource.UseUltimateRows = false;
                    UltimateDesignerView.DataSource.UltimateRows = new StarUltimateColRows();
                }
                UltimateDesignerView.ClearSubsetForColOrRow(isCol, false);
            }
        }

        /// <summary>
        /// Deletes the selected rows after a Yes/No confirmation, renumbers keys and rebuilds the
        /// grid. In column mode it also warns about formulas that used a deleted key.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var selectedIndex = CtlDataGrid.SelectedIndex;
            var isDeleted = false;

            // Only a call whose sender is the Delete All button sets isDeleted, which switches off
            // the column guards below.
            if (sender is Button b)
            {
                // delete all called
                if (b == BtnDeleteAll)
                {
                    isDeleted = true;
                }
            }

            // Grid row indexes are turned into Items indexes (header row removed) and sorted
            // ascending.
            List<int> indexes = new List<int>();

            foreach (GridRowInfo info in CtlDataGrid.SelectionController.SelectedRows)
            {
                indexes.Add(info.RowIndex - 1);
            }

            indexes.Sort();

            // In column mode a single selection of the first item is ignored without any prompt.
            if (isCol && indexes.Count == 1 && indexes[0] == 0)
            {
                return;
            }

            // One row uses the singular confirmation text. Several rows use the plural text
            // formatted with the count.
            string text;
            if (indexes.Count == 1)
                text = isCol
                    ? ResourceExtensions.GetLocalized("DeletingConfirmationCol")
                    : ResourceExtensions.GetLocalized("DeletingConfirmationRow");
            else
                text = string.Format(
                    isCol ? ResourceExtensions.GetLocalized("DeletingConfirmationCols") : ResourceExtensions.GetLocalized("DeletingConfirmationRows"),
                    indexes.Count);

            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = text,
                DialogType = DialogType.YesNo,
                Width = 500,
                CanMaximize = false,
                CanDownSize = false
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            // Anything other than DialogResult.OK cancels, and Handled tells BtnDeleteAll_Click to
            // restore its selection.
            if (result != DialogResult.OK)
            {
                e.Handled = true;
                return;
            }

            List<string> abcToDelete = new List<string>();
            // Removing from the highest index down keeps the lower indexes valid. Example: indexes
            // [2, 5] remove 5 first, then 2.
            for (int i = indexes.Count - 1; i >= 0; i--)
            {
                if (isCol)
                {
                    if (isDeleted)
                    {
                        starUltimateColRows.Items.RemoveAt(indexes[i]);
                    }
                    else
                    {
                        // Outside delete-all, index 0 is skipped even within a larger selection.
                        // The bracketed GridKey of each removed column is kept for the formula
                        // check.
                        if (indexes[i] > 0)
                        {
                            abcToDelete.Add("[" + starUltimateColRows.Items[indexes[i]].GridKey + "]");
                            starUltimateColRows.Items.RemoveAt(indexes[i]);
                        }
                    }
                }
                else
                {
                    starUltimateColRows.Items.RemoveAt(indexes[i]);
                }
            }

            // Keys are renumbered on the model before the rebuild, so the remaining rows close the
            // gaps.
            RebuildKeys();

            BuildItemSource();

            if (starObj != null)
                starObj.LanravanObj.HasChanged = true;

            // Every Formula item is checked for the bracketed key of each deleted column. Each hit
            // opens a message without waiting, and the formula itself is left as it is.
            if (isCol && isDeleted == false)
            {
                // check if a formula contains a deleted abc cell -tag
                foreach (var starUltimateColRow in starUltimateColRows.Items)
                {
                    if (starUltimateColRow.ColRowType == ColRowDefinition.EColRowType.Formula)
                    {
                        foreach (string abcCol in abcToDelete)
                        {
                            if (!string.IsNullOrEmpty(starUltimateColRow.Formula) && starUltimateColRow.Formula.Contains(abcCol))
                            {
                                var message = $"Fehler in Formel {starUltimateColRow.Formula}\nKey {abcCol} gelöscht.";
                                _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                {
                                    Content = message,
                                    IsLocalized = false,
                                    DialogType = DialogType.Message,
                                    Width = 500,
                                    CanMaximize = false,
                                    CanDownSize = false,
                                    DialogIcon = DialogIcon.Information
                                }).ConfigureAwait(true);
                            }
                        }
                    }
                }
            }

            // The selection moves back one row when the old index is still within the new item
            // count. Example: index 3 with 5 items left selects 2.
            if (selectedIndex <= starUltimateColRows.Items.Count)
            {
                selectedIndex--;
            }
            CtlDataGrid.SelectedIndex = selectedIndex;
            // Scrolling errors, for example from an index of -1, are swallowed.
            try
            {
                CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex, 0));
                CtlDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
            }
            catch { }

            // Outside delete-all, emptying the list brings up a warning message.
            if (!isDeleted && starUltimateColRows.Items.Count == 0)
            {
                _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = "PleaseDisableUltimateUse",
                    IsLocalized = false,
                    DialogType = DialogType.Message,
                    Width = 500,
                    CanMaximize = false,
                    CanDownSize = false,
                    DialogIcon = DialogIcon.Warning
                }).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Swaps the selected item with the next one in the model, together with their keys and the
        /// formula tags that refer to them. It relies on the Down button being enabled only when
        /// the selected row is not the last.
        /// </summary>
        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            int index = CtlDataGrid.SelectedIndex;
            if (index > -1)
            {
                string keyback;
                string keyForw;
                StarUltimateColRow sucrBack = starUltimateColRows.Items[index];
                keyback = sucrBack.Key;

                var sucrForw = starUltimateColRows.Items[index + 1];
                keyForw = sucrForw.Key;

                bool keysOk = false;
                // Keys are swapped only when both items have one. Formulas are rewritten only in
                // that case.
                if (!string.IsNullOrEmpty(sucrBack.Key) && !string.IsNullOrEmpty(sucrForw.Key))
                {
                    sucrBack.Key = keyForw;
                    sucrForw.Key = keyback;
                    keysOk = true;
                }


                starUltimateColRows.Items[index + 1] = sucrBack;
                starUltimateColRows.Items[index] = sucrForw;

                if (keysOk)
                {
                    ChangeAllRowsWithFormulars(keyback, keyForw);
                }

                // BuildItemSource restores the old selection index, so adding one makes the
                // selection follow the moved item.
                BuildItemSource();

                var id = CtlDataGrid;
                id.SelectedIndex = id.SelectedIndex + 1;

                if (starObj != null)
                    starObj.LanravanObj.HasChanged = true;
            }
        }

        /// <summary>
        /// Mirror of BtnDown_Click using the previous item. In column mode the Up button is enabled
        /// only from index 2, so the first item is never swapped down here.
        /// </summary>
        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            int index = CtlDataGrid.SelectedIndex;
            if (index > -1)
            {
                string keyback;
                string keyForw;
                StarUltimateColRow sucrBack = starUltimateColRows.Items[index];
                keyback = sucrBack.Key;

                var sucrForw = starUltimateColRows.Items[index - 1];
                keyForw = sucrForw.Key;

                bool keysOk = false;
                if (!string.IsNullOrEmpty(sucrBack.Key) && !string.IsNullOrEmpty(sucrForw.Key))
                {
                    sucrBack.Key = keyForw;
                    sucrForw.Key = keyback;
                    keysOk = true;
                }

                starUltimateColRows.Items[index - 1] = sucrBack;
                starUltimateColRows.Items[index] = sucrForw;

                if (keysOk)
                {
                    ChangeAllRowsWithFormulars(keyback, keyForw);
                }

                BuildItemSource();

                var id = CtlDataGrid;
                // Moves the selection to where the item now sits, one row higher.
                id.SelectedIndex = id.SelectedIndex - 1;

                if (starObj != null)
                    starObj.LanravanObj.HasChanged = true;
            }
        }

        /// <summary>
        /// Swaps two keys in every formula by way of a placeholder. Example: von "A", nach "B"
        /// turns "[A]+[B]" into "[!]+[B]", then "[!]+[A]", then "[B]+[A]"; without the placeholder
        /// both tags would end up with the same key.
        /// </summary>
        private void ChangeAllRowsWithFormulars(string von, string nach)
        {
            foreach (var starUltimateColRow in starUltimateColRows.Items)
            {
                if (starUltimateColRow.ColRowType == ColRowDefinition.EColRowType.Formula)
                {
                    // change ABC to Temp:
                    ChangeFormular(von, "!", starUltimateColRow);
                    // change old ABC to new ABC:
                    ChangeFormular(nach, von, starUltimateColRow);
                    // change temp to abc:
                    ChangeFormular("!", nach, starUltimateColRow);
                }
            }
        }

        /// <summary>
        /// Replaces every bracketed occurrence of one key with another. An empty or null formula is
        /// left alone.
        /// </summary>
        private void ChangeFormular(string von, string nach, StarUltimateColRow starUltimateColRow)
        {
            if (!string.IsNullOrEmpty(starUltimateColRow.Formula))
            {
                von = "[" + von + "]";
                nach = "[" + nach + "]";
                starUltimateColRow.Formula = starUltimateColRow.Formula.Replace(von, nach);
            }
        }

        #endregion

        #region private methods - initialize

        /// <summary>
        /// First initialisation path. It stores the view, mode, the one dimension for that mode,
        /// the index to select and the collection, then fills the Type combo lists. The view is set
        /// first because FillComboColRowComboItems returns when it is null.
        /// </summary>
        public void SetInfos(StarDim lanravanDimIn, StarUltimateColRows starUltimateColRowsIn, bool isColIn,
            IUltimateDesignerView ultimateDesigner, int indexToSelectIn)
        {
            UltimateDesignerView = ultimateDesigner;

            isCol = isColIn;
            if (isCol)
            {
                lanravanDimCols = lanravanDimIn;
            }
            else
            {
                lanravanDimRows = lanravanDimIn;
            }

            indexToSelect = indexToSelectIn;

            starUltimateColRows = starUltimateColRowsIn;

            FillComboColRowComboItems();
        }

        /// <summary>
        /// get selected item as lanravanCol if selecteditems = 1, other wise null
        /// </summary>
        /// <returns></returns>
        public object GetSelectedItemAsStarUltimateColRow()
        {
            if (CtlDataGrid != null)
            {
                if (CtlDataGrid.SelectedItems.Count > 1)
                {
                    return null;
                }

                if (CtlDataGrid.SelectedItem is ColRowData a)
                {
                    return a.StarUltimateColRow;
                }

                return null;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Recomputes button enablement and notifies the designer view on every selection change.
        /// </summary>
        private void CtlDataGrid_OnSelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            // SetButtons returns early when ultimate columns or rows are switched off, leaving
            // Delete, Clone, Up and Down as they were; those four are set only in the branches
            // below.
            SetButtons(false);

            BtnAdd.IsEnabled = false;
            if (isCol)
            {
                // Add depends only on the mode's dimension having elements, whatever is selected.
                if (lanravanDimCols.Elements?.Count > 0)
                    BtnAdd.IsEnabled = true;
            }

            if (!isCol)
            {
                if (lanravanDimRows.Elements?.Count > 0)
                    BtnAdd.IsEnabled = true;
            }

            // Template and Delete All are offered whenever the collection has items, even with
            // nothing selected.
            BtnTemplate.IsEnabled = BtnDeleteAll.IsEnabled = (AllStarUltimateColRows.Items.Count > 0);

            if (CtlDataGrid.SelectedItems.Count == 1)
            {
                if (CtlDataGrid.SelectedItem is ColRowData a)
                {
                    if (a.StarUltimateColRow.ColRowType != ColRowDefinition.EColRowType.EmtyBoard)
                    {
                        BtnClone.IsEnabled = true;
                        BtnDelete.IsEnabled = true;
                        // Down is offered unless the last item is selected.
                        if (CtlDataGrid.SelectedIndex < starUltimateColRows.Items.Count - 1)
                        {
                            BtnDown.IsEnabled = true;
                        }

                        // Up needs index above 1 in column mode, so nothing moves into position 0,
                        // but above 0 in row mode.
                        if (isCol)
                        {
                            if (CtlDataGrid.SelectedIndex > 1)
                            {
                                BtnUp.IsEnabled = true;
                            }
                        }
                        else
                        {
                            if (CtlDataGrid.SelectedIndex > 0)
                            {
                                BtnUp.IsEnabled = true;
                            }
                        }
                    }

                    // A single selection is passed to the view for its detail pane, even when it
                    // is an EmtyBoard row.
                    UltimateDesignerView?.RefreshUltimateDesignerMain(CtlDataGrid.SelectedItem);
                }
            }
            else if (CtlDataGrid.SelectedItems.Count > 1)
            {
                BtnDelete.IsEnabled = true;
                // With several rows selected Delete is enabled. Clone is blocked in column mode
                // when any selected row is EmtyBoard. The view is given null since no single item
                // applies.
                if (isCol)
                {
                    bool enableClone = true;
                    foreach (var item in CtlDataGrid.SelectedItems)
                    {
                        if (((ColRowData)item).StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.EmtyBoard)
                        {
                            enableClone = false;
                        }
                    }

                    BtnClone.IsEnabled = enableClone;
                }
                else
                {
                    BtnClone.IsEnabled = true;
                }

                UltimateDesignerView?.RefreshUltimateDesignerMain(null);
            }
        }

        /// <summary>
        /// Sets cell tooltips by item type: the full formula (tooltip disabled when empty), Layout
        /// start and span, localized subset spec and restriction names for ElementCol, or otherwise
        /// the caption.
        /// </summary>
        private void ctlTreeGridOP_CellToolTipOpening(object sender, Syncfusion.UI.Xaml.Grid.GridCellToolTipOpeningEventArgs e)
        {
            if (e.Record is ColRowData d)
            {
                if (d.StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.Formula)
                {
                    if (string.IsNullOrEmpty(d.StarUltimateColRow.Formula))
                    {
                        e.ToolTip.IsEnabled = false;
                    }
                    else
                    {
                        e.ToolTip.Content = d.StarUltimateColRow.Formula;
                    }
                }
                else if (d.StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.Layout)
                {
                    e.ToolTip.Content = $"Start = {d.StarUltimateColRow.StartX}, Span = {d.StarUltimateColRow.SpanX}";
                }
                else if (d.StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.ElementCol)
                {
                    // Resource keys are built from the enum type name and the first name of the
                    // value, then looked up in the localized resources.
                    var subsetText = "EStarSubsetElementSpec." + CalvoVia.Functions.EnumUtils.FirstName(d.StarUltimateColRow.StarSubsetType);

                    var subsetRestrictionText = "EStarSubsetElementRestriction." + CalvoVia.Functions.EnumUtils.FirstName(d.StarUltimateColRow.StarSubsetRestriction);

                    e.ToolTip.Content = ResourceExtensions.GetLocalized(subsetText) + " / " +
                                        ResourceExtensions.GetLocalized(subsetRestrictionText);
                }
                else if (!string.IsNullOrEmpty(d.StarUltimateColRow.Caption) ||
                         d.StarUltimateColRow.Element == null)
                {
                    // The element's member caption is used only when the item's own caption is
                    // empty and an element exists.
                    e.ToolTip.Content = d.StarUltimateColRow.Caption;
                }
                else
                {
                    e.ToolTip.Content = d.StarUltimateColRow.Element?.Member?.Caption;
                }
            }
        }

        /// <summary>
        /// Sets Delete, Clone, Down and Up together. Nothing changes while the view's data source
        /// has ultimate use for this mode switched off.
        /// </summary>
        private void SetButtons(bool yesNo)
        {
            if (isCol && UltimateDesignerView?.DataSource?.UseUltimateCols == false)
            {
                return;
            }

            if (!isCol && UltimateDesignerView?.DataSource?.UseUltimateRows == false)
            {
                return;
            }

            BtnDelete.IsEnabled = BtnClone.IsEnabled = BtnDown.IsEnabled = BtnUp.IsEnabled = yesNo;
        }

        public void Refresh()
        {
            BuildItemSource();
        }

        /// <summary>
        /// Called when a key changes elsewhere: swaps the two keys in all formulas, then renumbers
        /// keys on the current grid rows.
        /// </summary>
        public void RefreshFormular(string von, string nach)
        {
            ChangeAllRowsWithFormulars(von, nach);
            RebuildKeysInGrid();
        }

        /// <summary>
        /// Updates only the selected row's displayed caption; the model item is not touched here.
        /// </summary>
        public void RefreshCaption(string caption)
        {
            if (CtlDataGrid.SelectedItem is ColRowData d)
            {
                d.Caption = caption;
            }
        }

        /// <summary>
        /// Shown when the element editor finds no dimension to browse. The dialog is started
        /// without waiting for it.
        /// </summary>
        private void ShowMessageWhenElementNull()
        {
            _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = "ViewNoteNotFound2",
                DialogType = DialogType.Message,
                DialogIcon = DialogIcon.Warning,

                IsLocalized = false,
                CanMaximize = false,
                CanResize = false
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// Bound to each row's editor button. It is created in the constructor and runs
        /// UltimateRowColumnButtonClick with the row as parameter.
        /// </summary>
        public ICommand UltimateRowColumnCommand { get; set; }

        /// <summary>
        /// Opens the editor dialog that matches the row's type and, on OK, writes the result back
        /// into the row's model item. It then refreshes the button text, marks the object as
        /// changed and refreshes the preview if the call came from there.
        /// </summary>
        private void UltimateRowColumnButtonClick(object obj)
        {
            // Nothing happens while no row is selected, whatever row the button belongs to.
            if (CtlDataGrid.SelectedIndex < 0)
                return;

            if (obj is ColRowData data)
            {
                switch (data.StarUltimateColRow.ColRowType)
                {
                    case ColRowDefinition.EColRowType.Formula:
                        {
                            var control = new FormulaDialog(_dialogService);

                            control.Init(data.StarUltimateColRow, starUltimateColRows, isCol);

                            // Each editor is shown by waiting synchronously on ShowDialogAsync, so
                            // this handler returns only after the dialog closes.
                            if (ShowDialogAsync(control, 800, 630).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                            {
                                control.GetData(data);
                                data.TextForButton = SetButtonString(data.StarUltimateColRow);
                                if (starObj != null)
                                    starObj.LanravanObj.HasChanged = true;

                                // The preview's own refresh button is clicked so the preview
                                // redraws with the edited item.
                                if (isFromPreview)
                                {
                                    lanravanNavigationUltimate?.BtnRefreshPreview.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, lanravanNavigationUltimate.BtnRefreshPreview));
                                }
                            }
                        }
                        break;
                    case ColRowDefinition.EColRowType.Type:
                        {
                            var control = new TypeDialog(data.StarUltimateColRow);

                            if (ShowDialogAsync(control, 430, 430).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                            {
                                control.GetData(data.StarUltimateColRow);
                                data.TextForButton = SetButtonString(data.StarUltimateColRow);
                                if (starObj != null)
                                    starObj.LanravanObj.HasChanged = true;

                                if (isFromPreview)
                                {
                                    lanravanNavigationUltimate?.BtnRefreshPreview.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, lanravanNavigationUltimate.BtnRefreshPreview));
                                }
                            }
                        }
                        break;

                    case ColRowDefinition.EColRowType.ColGroup:
                        {
                            var control = new ElementColTypeDialog(data.StarUltimateColRow);

                            if (ShowDialogAsync(control, 430, 280).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                            {
                                control.GetData(data.StarUltimateColRow);
                                data.TextForButton = SetButtonString(data.StarUltimateColRow);
                                if (starObj != null)
                                    starObj.LanravanObj.HasChanged = true;

                                if (isFromPreview)
                                {
                                    lanravanNavigationUltimate?.BtnRefreshPreview.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, lanravanNavigationUltimate.BtnRefreshPreview));
                                }
                            }
                        }
                        break;

                    case ColRowDefinition.EColRowType.Layout:
                        {
                            var control = new LayoutColDialog(data.StarUltimateColRow);
                            if (ShowDialogAsync(control, 350, 320).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                            {
                                control.GetData(data.StarUltimateColRow);
                                data.TextForButton = SetButtonString(data.StarUltimateColRow);

                                if (starObj != null)
                                    starObj.LanravanObj.HasChanged = true;

                                if (isFromPreview)
                                {
                                    lanravanNavigationUltimate?.BtnRefreshPreview.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, lanravanNavigationUltimate.BtnRefreshPreview));
                                }
                            }
                        }
                        break;

                    // Every type without its own case, ElementCol included, opens the element
                    // picker.
                    default:
                        {
                            var control = new ElementDialog();

                            // The picker needs a dimension. The element's Dim is used first;
                            // otherwise the dataset's first column or row DimId is looked up among
                            // the cube's dimensions, and lookup exceptions leave dim null.
                            var dim = data.StarUltimateColRow.Element?.Dim;
                            if (dim == null)
                            {
                                DimId dimId = isCol
                                    ? starObj.LanravanObj.AllPowerData.StarDataset.ColDimIDs[0]
                                    : starObj.LanravanObj.AllPowerData.StarDataset.RowDimIDs[0];

                                var dimensions = starHelper.GetDims(
                                    starObj.LanravanObj.AllPowerData.StarDataset.DatabaseName,
                                    starObj.LanravanObj.AllPowerData.StarDataset.CubeID, true);

                                try
                                {
                                    dim = dimensions.GetDimByDimId(dimId);

                                }
                                catch
                                {
                                }
                            }

                            // Without a dimension a warning is shown and the editor is not opened.
                            if (dim != null)
                            {
                                control.Init(dim, data.TextForButton, data.StarUltimateColRow);
                            }
                            else
                            {
                                ShowMessageWhenElementNull();
                                return;
                            }

                            if (ShowDialogAsync(control, 600, 620).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                            {
                                ElementTreeGridRow treeNode = null;
                                // treeNode is used as soon as GetData has filled it, so on OK the
                                // picker is expected to return a node.
                                control.GetData(ref treeNode, data.StarUltimateColRow);
                                data.StarUltimateColRow.Element = treeNode.StarElement;
                                // A Native caption follows the newly picked element in the model
                                // and in the grid row. Other caption types keep their text.
                                if (data.StarUltimateColRow.StarCaptionType1 == StarUltimateColRow.EStarCaptionType.Native)
                                {
                                    data.StarUltimateColRow.NativeCaption = treeNode.StarElement.Caption;
                                    data.StarUltimateColRow.Caption = treeNode.StarElement.Caption;
                                    data.Caption = treeNode.StarElement.Caption;
                                }
                                data.TextForButton = SetButtonString(data.StarUltimateColRow);

                                if (starObj != null)
                                    starObj.LanravanObj.HasChanged = true;

                                UltimateDesignerView?.RefreshUltimateDesignerMain(CtlDataGrid.SelectedItem);
                                if (isFromPreview)
                                {
                                    lanravanNavigationUltimate?.BtnRefreshPreview.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, lanravanNavigationUltimate.BtnRefreshPreview));
                                }
                            }

                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Shows an editor as an OK/Cancel dialog with fixed size, without maximise or shrink. Only
        /// ElementDialog also passes its CanExecuteOkFunc, so its OK button can be held back until
        /// it is ready.
        /// </summary>
        private async Task<DialogResult> ShowDialogAsync(UserControl control, double width, double height)
        {
            DialogResult res;
            if (control is ElementDialog ele)
            {
                res = await _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = ele,
                    DialogType = DialogType.OK_Cancel,
                    Width = (int)width,
                    Height = (int)height,
                    CanMaximize = false,
                    CanDownSize = false,
                    CanExecuteOkFunc = ele.CanExecuteOkFunc
                });
            }
            else
            {
                res = await _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = control,
                    DialogType = DialogType.OK_Cancel,
                    Width = (int)width,
                    Height = (int)height,
                    CanMaximize = false,
                    CanDownSize = false,
                });
            }

            return res;
        }

        /// <summary>
        /// Caps the grid height at the control height minus the toolbar, so the grid scrolls inside
        /// the space left.
        /// </summary>
        private void UltimateInfoGrid_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CtlDataGrid.MaxHeight = ActualHeight - ToolbarUltimatInfoGrid.ActualHeight;
        }

        /// <summary>
        /// Computes where the drag would insert the row (before the target for DropAbove, otherwise
        /// after it) and hides the drag indicator when that position is 0. Example: target 0 with
        /// DropAbove gives 0 and is refused; DropBelow gives 1 and is allowed.
        /// </summary>
        private void RowDragDropController_DragOver(object sender, Syncfusion.UI.Xaml.Grid.GridRowDragOverEventArgs e)
        {
            if (CtlDataGrid.ItemsSource is ObservableCollection<ColRowData> source)
            {
                var record = source[(int)e.TargetRecord];
                int currentIndex = source.IndexOf(record);
                int newIndex = e.DropPosition == Syncfusion.UI.Xaml.Grid.DropPosition.DropAbove ? currentIndex : currentIndex + 1;
                if (newIndex == 0)
                {
                    e.ShowDragUI = false;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same position rule as DragOver: a drop that would land at index 0 is marked handled.
        /// </summary>
        private void RowDragDropController_Drop(object sender, Syncfusion.UI.Xaml.Grid.GridRowDropEventArgs e)
        {
            if (CtlDataGrid.ItemsSource is ObservableCollection<ColRowData> source)
            {
                var record = source[(int)e.TargetRecord];
                int currentIndex = source.IndexOf(record);
                int newIndex = e.DropPosition == Syncfusion.UI.Xaml.Grid.DropPosition.DropAbove ? currentIndex : currentIndex + 1;
                if (newIndex == 0)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Only single-row drags are allowed, and EmtyBoard rows cannot be dragged.
        /// </summary>
        private void RowDragDropController_DragStart(object sender, Syncfusion.UI.Xaml.Grid.GridRowDragStartEventArgs e)
        {
            if (e.DraggingRecords.Count != 1)
            {
                e.Handled = true;
                return;
            }

            if (e.DraggingRecords[0] is ColRowData d)
            {
                if (d.StarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.EmtyBoard)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Moves the dragged row in the grid collection, copies the new order into the model,
        /// renumbers keys, rewrites formula tags for changed column keys, then rebuilds.
        /// </summary>
        private void RowDragDropController_Dropped(object sender, Syncfusion.UI.Xaml.Grid.GridRowDroppedEventArgs e)
        {
            if (e.DropPosition != Syncfusion.UI.Xaml.Grid.DropPosition.None)
            {
                if (CtlDataGrid.ItemsSource is ObservableCollection<ColRowData> source)
                {
                    // The dragged records come from the drag data; only the first one is used,
                    // which DragStart guarantees is the only one.
                    ObservableCollection<object> records = e.Data.GetData("Records") as ObservableCollection<object>;
                    var record = source[(int)e.TargetRecord];
                    if (records[0] is ColRowData rec)
                    {
                        // The dragged row is removed before the target's index is read, so
                        // newIndex reflects the list without it.
                        source.Remove(rec);
                        int currentIndex = source.IndexOf(record);
                        int newIndex = e.DropPosition == Syncfusion.UI.Xaml.Grid.DropPosition.DropAbove ? currentIndex : currentIndex + 1;
                        // A position of 0 is refused here too; the rebuild brings back the dragged
                        // row from the unchanged model.
                        if (newIndex == 0)
                        {
                            BuildItemSource();
                            return;
                        }

                        source.Insert(newIndex, rec);

                        // The model is overwritten index by index from the reordered grid rows,
                        // which assumes both lists have the same length.
                        for (int i = 0; i < starUltimateColRows.Items.Count; i++)
                        {
                            starUltimateColRows.Items[i] = source[i].StarUltimateColRow;
                        }

                        int no = 0;

                        // Column mode skips index 0 and gives letter keys to the key-bearing
                        // items. For each changed key the old and new tags are swapped in all
                        // formulas.
                        if (isCol)
                        {
                            for (int i = 1; i < starUltimateColRows.Items.Count; i++)
                            {
                                if (starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.Type &&
                                    starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.Layout &&
                                    starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.ColGroup &&
                                    starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.RowGroup)
                                {
                                    var key = GetAbcKeyFromCol(no++);
                                    if (starUltimateColRows.Items[i].Key != key)
                                    {
                                        var oldKey = starUltimateColRows.Items[i].Key;
                                        starUltimateColRows.Items[i].Key = key;
                                        ChangeAllRowsWithFormulars(oldKey, key);
                                    }
                                }
                            }

                            UltimateDesignerView.KeysModifiedCols = true;
                        }
                        else
                        {
                            // Row mode renumbers from 1, with Type items left without a key, as in
                            // RebuildKeys.
                            for (int i = 0; i < starUltimateColRows.Items.Count; i++)
                            {
                                if (starUltimateColRows.Items[i].ColRowType != ColRowDefinition.EColRowType.Type)
                                {
                                    starUltimateColRows.Items[i].Key = (++no).ToString();
                                }
                                else
                                {
                                    starUltimateColRows.Items[i].Key = string.Empty;
                                }
                            }
                            UltimateDesignerView.KeysModifiedRows = true;
                        }

                        if (starObj != null)
                            starObj.LanravanObj.HasChanged = true;
                        BuildItemSource();
                    }
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern. The finaliser is suppressed after releasing the handle.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Repeated calls do nothing once the flag is set, and the handle is released only for
            // an explicit dispose.
            if (rtDisposed) return;
            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }
    }
}
