// Stand-in for Syncfusion.UI.Xaml.Grid.SfDataGrid: a plain control with the properties, events and helpers
// that the program's code and XAML use; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid.Cells;
using Syncfusion.UI.Xaml.ScrollAxis;

namespace Syncfusion.UI.Xaml.Grid
{
    /// <summary>A data grid stand-in: holds its columns, items, selection and view.</summary>
    public class SfDataGrid : Control, IDisposable
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), new PropertyMetadata(null, (d, e) => ((SfDataGrid)d).OnItemsSourceChanged(e.OldValue, e.NewValue)));
        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SfDataGrid), new PropertyMetadata(null, (d, e) => ((SfDataGrid)d).Selection?.ItemChanged(e.NewValue)));
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(SfDataGrid), new PropertyMetadata(-1, (d, e) => ((SfDataGrid)d).Selection?.IndexChanged((int)e.NewValue)));
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        /// <summary>
        /// The stub never sets CurrentItem itself. In the library it follows the current cell's
        /// record; here it changes only when code or a binding writes it, and selecting rows leaves
        /// it untouched.
        /// </summary>
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(nameof(CurrentItem), typeof(object), typeof(SfDataGrid), new PropertyMetadata(null));
        public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(nameof(AllowEditing), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(false));
        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public static readonly DependencyProperty AllowDeletingProperty = DependencyProperty.Register(nameof(AllowDeleting), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(false));
        public bool AllowDeleting { get => (bool)GetValue(AllowDeletingProperty); set => SetValue(AllowDeletingProperty, value); }
        public static readonly DependencyProperty AllowFilteringProperty = DependencyProperty.Register(nameof(AllowFiltering), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(false));
        public bool AllowFiltering { get => (bool)GetValue(AllowFilteringProperty); set => SetValue(AllowFilteringProperty, value); }
        public static readonly DependencyProperty AllowSortingProperty = DependencyProperty.Register(nameof(AllowSorting), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(true));
        public bool AllowSorting { get => (bool)GetValue(AllowSortingProperty); set => SetValue(AllowSortingProperty, value); }
        public static readonly DependencyProperty AllowDraggingRowsProperty = DependencyProperty.Register(nameof(AllowDraggingRows), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(false));
        public bool AllowDraggingRows { get => (bool)GetValue(AllowDraggingRowsProperty); set => SetValue(AllowDraggingRowsProperty, value); }
        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register(nameof(AutoGenerateColumns), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(true));
        public bool AutoGenerateColumns { get => (bool)GetValue(AutoGenerateColumnsProperty); set => SetValue(AutoGenerateColumnsProperty, value); }
        public static readonly DependencyProperty AutoExpandGroupsProperty = DependencyProperty.Register(nameof(AutoExpandGroups), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(false));
        public bool AutoExpandGroups { get => (bool)GetValue(AutoExpandGroupsProperty); set => SetValue(AutoExpandGroupsProperty, value); }
        public static readonly DependencyProperty ShowToolTipProperty = DependencyProperty.Register(nameof(ShowToolTip), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(false));
        public bool ShowToolTip { get => (bool)GetValue(ShowToolTipProperty); set => SetValue(ShowToolTipProperty, value); }
        public static readonly DependencyProperty ShowRowHeaderProperty = DependencyProperty.Register(nameof(ShowRowHeader), typeof(bool), typeof(SfDataGrid), new PropertyMetadata(false));
        public bool ShowRowHeader { get => (bool)GetValue(ShowRowHeaderProperty); set => SetValue(ShowRowHeaderProperty, value); }
        public static readonly DependencyProperty ColumnSizerProperty = DependencyProperty.Register(nameof(ColumnSizer), typeof(GridLengthUnitType), typeof(SfDataGrid), new PropertyMetadata(GridLengthUnitType.None));
        public GridLengthUnitType ColumnSizer { get => (GridLengthUnitType)GetValue(ColumnSizerProperty); set => SetValue(ColumnSizerProperty, value); }
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(nameof(SelectionMode), typeof(GridSelectionMode), typeof(SfDataGrid), new PropertyMetadata(GridSelectionMode.Single));
        public GridSelectionMode SelectionMode { get => (GridSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public static readonly DependencyProperty NavigationModeProperty = DependencyProperty.Register(nameof(NavigationMode), typeof(NavigationMode), typeof(SfDataGrid), new PropertyMetadata(NavigationMode.Cell));
        public NavigationMode NavigationMode { get => (NavigationMode)GetValue(NavigationModeProperty); set => SetValue(NavigationModeProperty, value); }
        public static readonly DependencyProperty EditTriggerProperty = DependencyProperty.Register(nameof(EditTrigger), typeof(EditTrigger), typeof(SfDataGrid), new PropertyMetadata(EditTrigger.OnDoubleTap));
        public EditTrigger EditTrigger { get => (EditTrigger)GetValue(EditTriggerProperty); set => SetValue(EditTriggerProperty, value); }
        public static readonly DependencyProperty FilterRowPositionProperty = DependencyProperty.Register(nameof(FilterRowPosition), typeof(FilterRowPosition), typeof(SfDataGrid), new PropertyMetadata(FilterRowPosition.None));
        public FilterRowPosition FilterRowPosition { get => (FilterRowPosition)GetValue(FilterRowPositionProperty); set => SetValue(FilterRowPositionProperty, value); }
        public static readonly DependencyProperty RowHeightProperty = DependencyProperty.Register(nameof(RowHeight), typeof(double), typeof(SfDataGrid), new PropertyMetadata(24d));
        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public static readonly DependencyProperty HeaderRowHeightProperty = DependencyProperty.Register(nameof(HeaderRowHeight), typeof(double), typeof(SfDataGrid), new PropertyMetadata(24d));
        public double HeaderRowHeight { get => (double)GetValue(HeaderRowHeightProperty); set => SetValue(HeaderRowHeightProperty, value); }

        private ICollectionViewAdv rtView;
        private Columns rtColumns;

        public SfDataGrid()
        {
            SelectionController = new GridSelectionController(this);
            Selection = new GridSelection(this, SelectedItemProperty, SelectedIndexProperty, new ObservableCollection<object>(),
                () => View?.Records.Select(r => r.Data).ToList() ?? new List<object>(), () => SelectionController?.Update());
            Columns = new Columns();
        }

        /// <summary>The columns; a change of a column's filter predicates filters the view anew.</summary>
        public Columns Columns
        {
            get => rtColumns;
            set
            {
                rtColumns = value;
                foreach (var column in value)
                {
                    column.FilterPredicates.CollectionChanged += (s, e) => rtView?.RefreshFilter();
                }
                value.CollectionChanged += (s, e) =>
                {
                    foreach (GridColumn column in e.NewItems ?? Array.Empty<GridColumn>())
                    {
                        column.FilterPredicates.CollectionChanged += (s2, e2) => rtView?.RefreshFilter();
                    }
                };
            }
        }

        public ObservableCollection<object> SelectedItems => Selection.Items;

        internal GridSelection Selection { get; }

        /// <summary>The renderers of the cells, by cell type.</summary>
        public GridCellRendererCollection CellRenderers { get; } = new GridCellRendererCollection();

        /// <summary>The renderers of the filter row cells, by cell type.</summary>
        public GridCellRendererCollection FilterRowCellRenderers { get; } = new GridCellRendererCollection();

        public GridSelectionController SelectionController { get; set; }

        public GridRowDragDropController RowDragDropController { get; set; } = new GridRowDragDropController();

        public GridColumnSizer GridColumnSizer { get; set; } = new GridColumnSizer();

        public PrintSettings PrintSettings { get; set; } = new PrintSettings();

        /// <summary>The view over <see cref="ItemsSource"/>; built anew when the source changes.</summary>
        public ICollectionViewAdv View
        {
            get
            {
                if (rtView == null || !ReferenceEquals(rtView.SourceCollection, ItemsSource))
                {
                    rtView = ItemsSource is IEnumerable source ? new GridCollectionView(source, this) : null;
                }
                return rtView;
            }
        }

        /// <summary>
        /// This stub has no input handling, so it never raises CellTapped, CellDoubleTapped,
        /// CellToolTipOpening, CurrentCellBeginEdit, CurrentCellEndEdit,
        /// CurrentCellDropDownSelectionChanged or the RowDragDropController's drag events. In the
        /// library these follow the user's clicks, edits and drags.
        /// </summary>
        public event EventHandler<GridCellTappedEventArgs> CellTapped;

        public event EventHandler<GridCellDoubleTappedEventArgs> CellDoubleTapped;

        public event EventHandler<GridCellToolTipOpeningEventArgs> CellToolTipOpening;

        public event EventHandler<CurrentCellBeginEditEventArgs> CurrentCellBeginEdit;

        public event EventHandler<CurrentCellEndEditEventArgs> CurrentCellEndEdit;

        public event EventHandler<CurrentCellDropDownSelectionChangedEventArgs> CurrentCellDropDownSelectionChanged;

        /// <summary>
        /// SelectionChanging and SelectionChanged are never raised by the stub, not even when
        /// SelectedItems, SelectedItem or SelectedIndex change through the shared selection. The
        /// library raises them when the user changes the selection.
        /// </summary>
        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<GridSelectionChangingEventArgs> SelectionChanging;

        public event EventHandler<AutoGeneratingColumnArgs> AutoGeneratingColumn;

        /// <summary>
        /// RecordDeleting, RecordDeleted, FilterChanging, FilterChanged and QueryRowHeight are
        /// never raised here. A change of a column's FilterPredicates refilters the view without
        /// any event, whereas the library raises QueryRowHeight for rows as it measures them.
        /// </summary>
        public event EventHandler<RecordDeletedEventArgs> RecordDeleted;

        public event EventHandler<RecordDeletingEventArgs> RecordDeleting;

        public event EventHandler<GridFilterEventArgs> FilterChanged;

        public event EventHandler<GridFilterEventArgs> FilterChanging;

        public event EventHandler<GridItemsSourceChangedEventArgs> ItemsSourceChanged;

        public event EventHandler<QueryRowHeightEventArgs> QueryRowHeight;

        /// <summary>
        /// exceptCurrentRow is ignored. The stub always clears every selected item, while the
        /// library keeps the current row's selection when the argument is true.
        /// </summary>
        public void ClearSelections(bool exceptCurrentRow)
        {
            Selection.Select(Array.Empty<object>());
        }

        /// <summary>
        /// A new source drops the selection; where the page sets no columns, one text column is generated per public
        /// property of the item type (each offered to <see cref="AutoGeneratingColumn"/> first).
        /// </summary>
        private void OnItemsSourceChanged(object oldSource, object newSource)
        {
            Selection?.Select(Array.Empty<object>());
            if (AutoGenerateColumns && Columns.Count == 0 && newSource is IEnumerable items)
            {
                var itemType = newSource.GetType().GetInterfaces().Append(newSource.GetType())
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
                if (itemType == null || itemType == typeof(object))
                {
                    itemType = items.Cast<object>().FirstOrDefault(i => i != null)?.GetType();
                }
                foreach (var property in itemType?.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0) ?? Enumerable.Empty<System.Reflection.PropertyInfo>())
                {
                    // Every generated column is a GridTextColumn, whatever the property's type.
                    // The library instead picks a column type from the property type, such as a
                    // numeric or check box column.
                    var args = new AutoGeneratingColumnArgs { Column = new GridTextColumn { MappingName = property.Name, HeaderText = property.Name } };
                    AutoGeneratingColumn?.Invoke(this, args);
                    if (!args.Cancel)
                    {
                        Columns.Add(args.Column);
                    }
                }
            }
            ItemsSourceChanged?.Invoke(this, new GridItemsSourceChangedEventArgs { OldItemsSource = oldSource, NewItemsSource = newSource });
        }

        /// <summary>
        /// Empty in the stub; the library scrolls the given row and column into view.
        /// </summary>
        public void ScrollInView(RowColumnIndex rowColumnIndex)
        {
        }

        /// <summary>Maps a column index of <see cref="Columns"/> to the index among the visible columns.</summary>
        public int ResolveToGridVisibleColumnIndex(int columnIndex)
        {
            int visibleIndex = 0;
            for (int i = 0; i < columnIndex && i < Columns.Count; i++)
            {
                if (!Columns[i].IsHidden)
                {
                    visibleIndex++;
                }
            }
            return visibleIndex;
        }

        /// <summary>
        /// Print and ShowPrintPreview do nothing in this stub; the library prints the grid or opens
        /// a print preview window.
        /// </summary>
        public void Print()
        {
        }

        public void ShowPrintPreview()
        {
        }

        public void Dispose()
        {
            rtView = null;
        }
    }

    /// <summary>A context menu of the grid.</summary>
    public class AbstractMenu : ContextMenu
    {
    }

    /// <summary>Where the grid's localized texts come from.</summary>
    public static class GridResourceWrapper
    {
        public static System.Reflection.Assembly ResourceAssembly { get; private set; }

        public static string ResourceBaseName { get; private set; }

        /// <summary>Names the assembly and base name of the resources the grid's texts are read from.</summary>
        public static void SetResources(System.Reflection.Assembly assembly, string baseName)
        {
            ResourceAssembly = assembly;
            ResourceBaseName = baseName;
        }
    }

    /// <summary>The renderers of a grid by cell type.</summary>
    public class GridCellRendererCollection : Dictionary<string, GridCellRendererBase>
    {
        public new void Remove(string key) => base.Remove(key);
    }

    /// <summary>The selection of a grid.</summary>
    public class GridSelectionController
    {
        private readonly SfDataGrid rtDataGrid;

        public GridSelectionController(SfDataGrid dataGrid)
        {
            rtDataGrid = dataGrid;
        }

        public GridSelectionController()
        {
        }

        /// <summary>The grid's selected items as rows (row index counts the header row and a filter row).</summary>
        public GridSelectedRowsCollection SelectedRows { get; } = new GridSelectedRowsCollection();

        internal void Update()
        {
            SelectedRows.Clear();
            if (rtDataGrid == null)
            {
                return;
            }
            foreach (var item in rtDataGrid.SelectedItems)
            {
                SelectedRows.Add(new GridRowInfo(GridIndexResolver.ResolveToRowIndex(rtDataGrid, item), item, false));
            }
        }

        public void ClearSelections(bool exceptCurrentRow)
        {
            rtDataGrid?.ClearSelections(exceptCurrentRow);
        }

        public void ClearSelections(bool exceptCurrentRow, bool isSelectionChangedRaised)
        {
            ClearSelections(exceptCurrentRow);
        }

        public void SelectAll(bool canFocus)
        {
            SelectAll();
        }

        public void SelectAll()
        {
            rtDataGrid?.Selection.Select(rtDataGrid.View?.Records.Select(r => r.Data) ?? Enumerable.Empty<object>());
        }

        /// <summary>Adds the records of the rows from start to end to the selection.</summary>
        public void SelectRows(int startRowIndex, int endRowIndex)
        {
            var records = rtDataGrid?.View?.Records;
            if (records != null)
            {
                var added = Enumerable.Range(startRowIndex, Math.Max(0, endRowIndex - startRowIndex + 1))
                    .Select(i => GridIndexResolver.ResolveToRecordIndex(rtDataGrid, i))
                    .Where(i => i >= 0 && i < records.Count).Select(i => records[i].Data);
                rtDataGrid.Selection.Select(rtDataGrid.SelectedItems.Concat(added.Where(d => !rtDataGrid.SelectedItems.Contains(d))));
            }
        }
    }

    public class GridSelectedRowsCollection : ObservableCollection<GridRowInfo>
    {
        public void CopyTo(GridRowInfo[] array) => base.CopyTo(array, 0);
    }

    /// <summary>A selected row.</summary>
    public class GridRowInfo
    {
        public GridRowInfo(int rowIndex, object rowData, bool isAddNewRow)
        {
            RowIndex = rowIndex;
            RowData = rowData;
            IsAddNewRow = isAddNewRow;
        }

        public int RowIndex { get; }

        public object RowData { get; }

        public bool IsAddNewRow { get; }
    }

    /// <summary>A selected cell.</summary>
    public class GridCellInfo
    {
        public GridCellInfo(GridColumn column, object rowData, NodeEntry nodeEntry)
        {
            Column = column;
            RowData = rowData;
            NodeEntry = nodeEntry;
        }

        public GridColumn Column { get; }

        public object RowData { get; }

        public NodeEntry NodeEntry { get; }
    }

    /// <summary>The row drag and drop of a grid.</summary>
    public class GridRowDragDropController
    {
        public event EventHandler<GridRowDragStartEventArgs> DragStart;

        public event EventHandler<GridRowDragOverEventArgs> DragOver;

        public event EventHandler<GridRowDropEventArgs> Drop;

        public event EventHandler<GridRowDroppedEventArgs> Dropped;
    }

    /// <summary>The column sizing of a grid.</summary>
    public class GridColumnSizer
    {
        /// <summary>
        /// Refresh and ResetAutoCalculation are empty here. The library recomputes the column
        /// widths, and ResetAutoCalculation drops a column's cached automatic width so that it is
        /// measured again.
        /// </summary>
        public void Refresh()
        {
        }

        public void ResetAutoCalculation(GridColumn column)
        {
        }

        /// <summary>The stand-in measures no text, so it reports no height of its own.</summary>
        public bool GetAutoRowHeight(int rowIndex, GridRowSizingOptions options, out double autoHeight)
        {
            autoHeight = double.NaN;
            return false;
        }
    }

    /// <summary>The print settings of a grid.</summary>
    public class PrintSettings
    {
        public bool AllowRepeatHeaders { get; set; } = true;

        public PrintOrientation PrintPageOrientation { get; set; }

        public GridPrintManager PrintManagerBase { get; set; }
    }

    /// <summary>Prints a grid's rows; no output in the stand-in.</summary>
    public class GridPrintManager
    {
        public GridPrintManager(SfDataGrid grid)
        {
            Grid = grid;
        }

        public SfDataGrid Grid { get; }
    }

    /// <summary>A cell of a grid row.</summary>
    public class GridCell : ContentControl
    {
    }

    public enum AutoFitMode
    {
        Default,
        SmartFit
    }

    /// <summary>The options of the row height calculation.</summary>
    public class GridRowSizingOptions
    {
        public AutoFitMode AutoFitMode { get; set; }
    }

    /// <summary>
    /// Only Portrait is declared; the library's enum also has Landscape.
    /// </summary>
    public enum PrintOrientation
    {
        Portrait    }

    public class GridEventArgs : EventArgs
    {
        public GridEventArgs()
        {
        }

        public object OriginalSender { get; set; }
    }

    public class GridHandledEventArgs : GridEventArgs
    {
        public bool Handled { get; set; }
    }

    public class GridCellTappedEventArgs : GridEventArgs
    {
        public RowColumnIndex RowColumnIndex { get; set; }

        public GridColumn Column { get; set; }

        public object Record { get; set; }
    }

    public class GridCellDoubleTappedEventArgs : GridCellTappedEventArgs
    {
    }

    public class GridCellToolTipOpeningEventArgs : GridEventArgs
    {
        public GridColumn Column { get; set; }

        public object Record { get; set; }

        public ToolTip ToolTip { get; set; } = new ToolTip();
    }

    public class CurrentCellBeginEditEventArgs : GridEventArgs
    {
        public RowColumnIndex RowColumnIndex { get; set; }

        public GridColumn Column { get; set; }

        public bool Cancel { get; set; }
    }

    public class CurrentCellEndEditEventArgs : GridEventArgs
    {
        public RowColumnIndex RowColumnIndex { get; set; }
    }

    public class CurrentCellDropDownSelectionChangedEventArgs : GridEventArgs
    {
        public RowColumnIndex RowColumnIndex { get; set; }

        public object SelectedItem { get; set; }

        public int SelectedIndex { get; set; }
    }

    public class GridSelectionChangedEventArgs : GridEventArgs
    {
        public IList<object> AddedItems { get; set; } = new List<object>();

        public IList<object> RemovedItems { get; set; } = new List<object>();
    }

    public class GridSelectionChangingEventArgs : GridSelectionChangedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class AutoGeneratingColumnArgs : GridEventArgs
    {
        public GridColumn Column { get; set; }

        public bool Cancel { get; set; }
    }

    public class RecordDeletedEventArgs : GridEventArgs
    {
        public ObservableCollection<object> Items { get; set; } = new ObservableCollection<object>();
    }

    public class RecordDeletingEventArgs : RecordDeletedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class GridFilterEventArgs : GridEventArgs
    {
        public GridColumn Column { get; set; }

        public IList<FilterPredicate> FilterPredicates { get; set; } = new List<FilterPredicate>();
    }

    public class GridItemsSourceChangedEventArgs : GridEventArgs
    {
        public object OldItemsSource { get; set; }

        public object NewItemsSource { get; set; }
    }

    public class QueryRowHeightEventArgs : GridHandledEventArgs
    {
        public int RowIndex { get; set; }

        public double Height { get; set; }
    }

    public class GridRowDragStartEventArgs : GridHandledEventArgs
    {
        public ObservableCollection<object> DraggingRecords { get; set; } = new ObservableCollection<object>();
    }

    public class GridRowDragOverEventArgs : GridHandledEventArgs
    {
        public DropPosition DropPosition { get; set; }

        public object TargetRecord { get; set; }

        public bool ShowDragUI { get; set; } = true;

        public DataObject Data { get; set; }
    }

    public class GridRowDropEventArgs : GridRowDragOverEventArgs
    {
    }

    public class GridRowDroppedEventArgs : GridRowDragOverEventArgs
    {
    }
}

namespace Syncfusion.UI.Xaml.Grid.Helpers
{
    /// <summary>Finds cells of a grid.</summary>
    public static class SelectionHelper
    {
        /// <summary>The cell at a row and column index (row 0 is the header row); null outside the records.</summary>
        public static GridCellInfo GetGridCellInfo(SfDataGrid dataGrid, RowColumnIndex rowColumnIndex)
        {
            int recordIndex = rowColumnIndex.RowIndex - 1 - (dataGrid.FilterRowPosition != FilterRowPosition.None ? 1 : 0);
            var records = dataGrid.View?.Records;
            if (records == null || recordIndex < 0 || recordIndex >= records.Count || rowColumnIndex.ColumnIndex < 0 || rowColumnIndex.ColumnIndex >= dataGrid.Columns.Count)
            {
                return null;
            }
            return new GridCellInfo(dataGrid.Columns[rowColumnIndex.ColumnIndex], records[recordIndex].Data, records[recordIndex]);
        }
    }
}
