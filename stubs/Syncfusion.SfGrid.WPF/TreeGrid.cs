// Stand-in for Syncfusion.UI.Xaml.TreeGrid (SfTreeGrid, its columns, nodes and events): properties, events
// and node bookkeeping that the program's code and XAML use; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;

namespace Syncfusion.UI.Xaml.TreeGrid
{
    public enum TreeColumnSizer
    {
        None,
        Auto,
        SizeToCells,
        Star
    }

    public enum AutoExpandMode
    {
        None,
        AllNodesExpanded
    }

    public enum FilterLevel
    {
        Root,
        All,
        Extended
    }

    /// <summary>A node of a tree grid.</summary>
    public class TreeNode
    {
        public TreeNode(object item, int level, TreeNode parentNode)
        {
            Item = item;
            Level = level;
            ParentNode = parentNode;
        }

        public object Item { get; }

        public int Level { get; }

        public TreeNode ParentNode { get; }

        public bool IsExpanded { get; set; }

        public List<TreeNode> ChildNodes { get; } = new List<TreeNode>();

        public bool HasChildNodes => ChildNodes.Count > 0;
    }

    /// <summary>The nodes of a tree grid.</summary>
    public class TreeNodes : List<TreeNode>
    {
    }

    /// <summary>The view of a tree grid: its nodes in display order, filtered by <see cref="Filter"/>.</summary>
    public class TreeGridView
    {
        private readonly SfTreeGrid rtTreeGrid;
        private Predicate<object> rtFilter;

        public TreeGridView(SfTreeGrid treeGrid)
        {
            rtTreeGrid = treeGrid;
        }

        public TreeNodes Nodes { get; } = new TreeNodes();

        public Predicate<object> Filter
        {
            get => rtFilter;
            set
            {
                rtFilter = value;
                RefreshFilter();
            }
        }

        public void RefreshFilter() => Refresh();

        /// <summary>Rebuilds the root nodes from the items source.</summary>
        public void Refresh()
        {
            Nodes.Clear();
            if (rtTreeGrid.ItemsSource is IEnumerable items)
            {
                foreach (var item in items)
                {
                    // Only root items are filtered here, whatever FilterLevel says. Children come
                    // in unfiltered. In Syncfusion, FilterLevel All or Extended also filters child
                    // nodes.
                    if (rtFilter == null || rtFilter(item))
                    {
                        Nodes.Add(rtTreeGrid.CreateNode(item, 0, null));
                    }
                }
            }
        }

        /// <summary>The node at a position of the flattened, expanded tree.</summary>
        public TreeNode GetNodeAt(int index)
        {
            int position = 0;
            foreach (var node in Flatten(Nodes))
            {
                if (position++ == index)
                {
                    return node;
                }
            }
            return null;
        }

        internal IEnumerable<TreeNode> Flatten(IEnumerable<TreeNode> nodes)
        {
            foreach (var node in nodes)
            {
                yield return node;
                if (node.IsExpanded)
                {
                    foreach (var child in Flatten(node.ChildNodes))
                    {
                        yield return child;
                    }
                }
            }
        }
    }

    /// <summary>A tree grid stand-in: holds its columns, items, nodes and selection.</summary>
    public class SfTreeGrid : Control, IDisposable
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(SfTreeGrid), new PropertyMetadata(null, (d, e) => ((SfTreeGrid)d).Repopulate()));
        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SfTreeGrid), new PropertyMetadata(null, (d, e) => ((SfTreeGrid)d).Selection?.ItemChanged(e.NewValue)));
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(SfTreeGrid), new PropertyMetadata(-1, (d, e) => ((SfTreeGrid)d).Selection?.IndexChanged((int)e.NewValue)));
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public static readonly DependencyProperty ChildPropertyNameProperty = DependencyProperty.Register(nameof(ChildPropertyName), typeof(string), typeof(SfTreeGrid), new PropertyMetadata(null, (d, e) => ((SfTreeGrid)d).Repopulate()));
        public string ChildPropertyName { get => (string)GetValue(ChildPropertyNameProperty); set => SetValue(ChildPropertyNameProperty, value); }
        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register(nameof(AutoGenerateColumns), typeof(bool), typeof(SfTreeGrid), new PropertyMetadata(true));
        public bool AutoGenerateColumns { get => (bool)GetValue(AutoGenerateColumnsProperty); set => SetValue(AutoGenerateColumnsProperty, value); }
        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(nameof(AllowEditing), typeof(bool), typeof(SfTreeGrid), new PropertyMetadata(false));
        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public static readonly DependencyProperty AllowSortingProperty = DependencyProperty.Register(nameof(AllowSorting), typeof(bool), typeof(SfTreeGrid), new PropertyMetadata(false));
        public bool AllowSorting { get => (bool)GetValue(AllowSortingProperty); set => SetValue(AllowSortingProperty, value); }
        public static readonly DependencyProperty AllowFilteringProperty = DependencyProperty.Register(nameof(AllowFiltering), typeof(bool), typeof(SfTreeGrid), new PropertyMetadata(false));
        public bool AllowFiltering { get => (bool)GetValue(AllowFilteringProperty); set => SetValue(AllowFilteringProperty, value); }
        public static readonly DependencyProperty AllowDraggingColumnsProperty = DependencyProperty.Register(nameof(AllowDraggingColumns), typeof(bool), typeof(SfTreeGrid), new PropertyMetadata(false));
        public bool AllowDraggingColumns { get => (bool)GetValue(AllowDraggingColumnsProperty); set => SetValue(AllowDraggingColumnsProperty, value); }
        public static readonly DependencyProperty AllowDraggingRowsProperty = DependencyProperty.Register(nameof(AllowDraggingRows), typeof(bool), typeof(SfTreeGrid), new PropertyMetadata(false));
        public bool AllowDraggingRows { get => (bool)GetValue(AllowDraggingRowsProperty); set => SetValue(AllowDraggingRowsProperty, value); }
        public static readonly DependencyProperty ColumnSizerProperty = DependencyProperty.Register(nameof(ColumnSizer), typeof(TreeColumnSizer), typeof(SfTreeGrid), new PropertyMetadata(TreeColumnSizer.None));
        public TreeColumnSizer ColumnSizer { get => (TreeColumnSizer)GetValue(ColumnSizerProperty); set => SetValue(ColumnSizerProperty, value); }
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(nameof(SelectionMode), typeof(GridSelectionMode), typeof(SfTreeGrid), new PropertyMetadata(GridSelectionMode.Single));
        public GridSelectionMode SelectionMode { get => (GridSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public static readonly DependencyProperty NavigationModeProperty = DependencyProperty.Register(nameof(NavigationMode), typeof(NavigationMode), typeof(SfTreeGrid), new PropertyMetadata(NavigationMode.Row));
        public NavigationMode NavigationMode { get => (NavigationMode)GetValue(NavigationModeProperty); set => SetValue(NavigationModeProperty, value); }
        public static readonly DependencyProperty AutoExpandModeProperty = DependencyProperty.Register(nameof(AutoExpandMode), typeof(AutoExpandMode), typeof(SfTreeGrid), new PropertyMetadata(AutoExpandMode.None));
        public AutoExpandMode AutoExpandMode { get => (AutoExpandMode)GetValue(AutoExpandModeProperty); set => SetValue(AutoExpandModeProperty, value); }
        public static readonly DependencyProperty FilterLevelProperty = DependencyProperty.Register(nameof(FilterLevel), typeof(FilterLevel), typeof(SfTreeGrid), new PropertyMetadata(FilterLevel.Root));
        public FilterLevel FilterLevel { get => (FilterLevel)GetValue(FilterLevelProperty); set => SetValue(FilterLevelProperty, value); }
        public static readonly DependencyProperty HeaderRowHeightProperty = DependencyProperty.Register(nameof(HeaderRowHeight), typeof(double), typeof(SfTreeGrid), new PropertyMetadata(24d));
        public double HeaderRowHeight { get => (double)GetValue(HeaderRowHeightProperty); set => SetValue(HeaderRowHeightProperty, value); }
        public static readonly DependencyProperty RowHeightProperty = DependencyProperty.Register(nameof(RowHeight), typeof(double), typeof(SfTreeGrid), new PropertyMetadata(24d));
        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }

        public SfTreeGrid()
        {
            View = new TreeGridView(this);
            Selection = new GridSelection(this, SelectedItemProperty, SelectedIndexProperty, new ObservableCollection<object>(),
                () => View.Flatten(View.Nodes).Select(n => n.Item).ToList(), null);
        }

        public TreeGridColumns Columns { get; set; } = new TreeGridColumns();

        /// <summary>The selected items; SelectedItem is the first of them and SelectedIndex its row among the shown nodes.</summary>
        public ObservableCollection<object> SelectedItems => Selection.Items;

        internal GridSelection Selection { get; }

        public TreeGridView View { get; }

        public TreeGridRowDragDropController RowDragDropController { get; set; } = new TreeGridRowDragDropController();

        public AutoScroller AutoScroller { get; } = new AutoScroller();

        /// <summary>
        /// Nothing in this stub raises CellDoubleTapped or CellTapped. Syncfusion raises them when
        /// a cell is tapped or double-tapped.
        /// </summary>
        public event EventHandler<TreeGridCellDoubleTappedEventArgs> CellDoubleTapped;

        public event EventHandler<TreeGridCellTappedEventArgs> CellTapped;

        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<TreeGridRequestTreeItemsEventArgs> RequestTreeItems;

        public event EventHandler<NodeExpandedEventArgs> NodeExpanded;

        public event EventHandler<NodeCollapsedEventArgs> NodeCollapsed;

        /// <summary>
        /// Columns are never generated here, even with AutoGenerateColumns true, so this event
        /// never fires. Syncfusion generates columns from the item type and raises it once for each
        /// column.
        /// </summary>
        public event EventHandler<TreeGridAutoGeneratingColumnEventArgs> AutoGeneratingColumn;

        /// <summary>
        /// Makes a node with its children: the item's <see cref="ChildPropertyName"/> collection where one is named,
        /// else what <see cref="RequestTreeItems"/> hands back.
        /// </summary>
        internal TreeNode CreateNode(object item, int level, TreeNode parent)
        {
            var node = new TreeNode(item, level, parent);
            IEnumerable children;
            if (!string.IsNullOrEmpty(ChildPropertyName))
            {
                children = item?.GetType().GetProperty(ChildPropertyName)?.GetValue(item) as IEnumerable;
            }
            else
            {
                // This stub raises RequestTreeItems eagerly for every item, down to the full
                // depth, when the nodes are built. Syncfusion raises it on demand as a node is
                // expanded, and with a null parent item for the root items when no ItemsSource is
                // set.
                var args = new TreeGridRequestTreeItemsEventArgs(item);
                RequestTreeItems?.Invoke(this, args);
                children = args.ChildItems;
            }
            if (children != null)
            {
                foreach (var child in children)
                {
                    node.ChildNodes.Add(CreateNode(child, level + 1, node));
                }
            }
            return node;
        }

        public void ExpandNode(TreeNode node)
        {
            if (node != null && !node.IsExpanded)
            {
                node.IsExpanded = true;
                NodeExpanded?.Invoke(this, new NodeExpandedEventArgs { Node = node });
            }
        }

        public void CollapseNode(TreeNode node)
        {
            if (node != null && node.IsExpanded)
            {
                node.IsExpanded = false;
                NodeCollapsed?.Invoke(this, new NodeCollapsedEventArgs { Node = node });
            }
        }

        public void ExpandAllNodes()
        {
            foreach (var node in View.Nodes)
            {
                SetExpanded(node, true);
            }
        }

        public void CollapseAllNodes()
        {
            foreach (var node in View.Nodes)
            {
                SetExpanded(node, false);
            }
        }

        /// <summary>Expands every node down to the given level (root nodes are level 0).</summary>
        public void ExpandAllNodes(int level)
        {
            foreach (var node in View.Nodes)
            {
                ExpandToLevel(node, level);
            }
        }

        private void ExpandToLevel(TreeNode node, int level)
        {
            if (node.Level > level)
            {
                return;
            }
            ExpandNode(node);
            foreach (var child in node.ChildNodes)
            {
                ExpandToLevel(child, level);
            }
        }

        /// <summary>Expands the node shown in the given row.</summary>
        public void ExpandNode(int rowIndex) => ExpandNode(TreeGridIndexResolver.GetNodeAtRowIndex(this, rowIndex));

        private void SetExpanded(TreeNode node, bool expanded)
        {
            if (expanded)
            {
                ExpandNode(node);
            }
            else
            {
                CollapseNode(node);
            }
            foreach (var child in node.ChildNodes)
            {
                SetExpanded(child, expanded);
            }
        }

        /// <summary>Builds the nodes anew from the items source.</summary>
        public void RepopulateTree()
        {
            View.Refresh();
        }

        /// <summary>A new source or child property builds the nodes anew and drops the selection.</summary>
        private void Repopulate()
        {
            // AutoExpandMode is ignored here, so nodes always start collapsed. In Syncfusion,
            // AllNodesExpanded expands the nodes once they are populated.
            View.Refresh();
            Selection?.Select(Array.Empty<object>());
        }

        /// <summary>
        /// Empty in this stub, unlike Syncfusion, which scrolls the given row and column into view.
        /// </summary>
        public void ScrollInView(RowColumnIndex rowColumnIndex)
        {
        }

        public void Dispose()
        {
            View.Nodes.Clear();
        }
    }

    /// <summary>The scroll bars a tree grid scrolls with while dragging.</summary>
    public class AutoScroller
    {
        public ScrollBar HScrollBar { get; set; }

        public ScrollBar VScrollBar { get; set; }
    }

    public class TreeGridColumns : ObservableCollection<TreeGridColumn>
    {
        public TreeGridColumn this[string mappingName] => this.FirstOrDefault(c => c.MappingName == mappingName);
    }

    /// <summary>A column of a tree grid.</summary>
    public class TreeGridColumn : GridColumnBase
    {
        public static readonly new DependencyProperty ColumnSizerProperty = DependencyProperty.Register(nameof(ColumnSizer), typeof(TreeColumnSizer), typeof(TreeGridColumn), new PropertyMetadata(TreeColumnSizer.None));
        public new TreeColumnSizer ColumnSizer { get => (TreeColumnSizer)GetValue(ColumnSizerProperty); set => SetValue(ColumnSizerProperty, value); }
    }

    public class TreeGridTextColumn : TreeGridColumn
    {
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(nameof(TextWrapping), typeof(TextWrapping), typeof(TreeGridTextColumn), new PropertyMetadata(TextWrapping.NoWrap));
        public TextWrapping TextWrapping { get => (TextWrapping)GetValue(TextWrappingProperty); set => SetValue(TextWrappingProperty, value); }
    }

    /// <summary>The column sizing of a tree grid.</summary>
    public class TreeGridColumnSizer
    {
        public TreeGridColumnSizer()
        {
        }

        public TreeGridColumnSizer(SfTreeGrid treeGrid)
        {
            TreeGrid = treeGrid;
        }

        public SfTreeGrid TreeGrid { get; }

        /// <summary>
        /// Returns the column's Width as it stands. Syncfusion's sizer measures the cell or header
        /// content to get the width.
        /// </summary>
        protected virtual double CalculateCellWidth(TreeGridColumn column) => column.Width;

        protected virtual double CalculateHeaderWidth(TreeGridColumn column) => column.Width;
    }

    /// <summary>The row drag and drop of a tree grid.</summary>
    public class TreeGridRowDragDropController
    {
        protected virtual void ProcessOnDragStarting(System.Windows.Input.MouseEventArgs args, RowColumnIndex rowColumnIndex)
        {
        }

        protected virtual void ProcessOnDrop(DragEventArgs args, RowColumnIndex rowColumnIndex)
        {
        }

        public bool CanAutoExpand { get; set; }

        public System.TimeSpan AutoExpandDelay { get; set; }

        /// <summary>The stand-in draws no rows, so no drop position is under the pointer.</summary>
        protected virtual DropPosition GetDropPosition(DragEventArgs args, RowColumnIndex rowColumnIndex)
        {
            return DropPosition.None;
        }

        protected virtual void CloseDragIndicators()
        {
        }

        public event EventHandler<TreeGridRowDragOverEventArgs> DragOver;

        public event EventHandler<TreeGridRowDropEventArgs> Drop;
    }

    /// <summary>A selected row of a tree grid.</summary>
    public class TreeGridRowInfo
    {
        public int RowIndex { get; }

        public object RowData { get; }
    }

    /// <summary>Maps between rows, nodes and items of a tree grid (row 0 is the header row).</summary>
    public static class TreeGridIndexResolver
    {
        public static int ResolveToRowIndex(SfTreeGrid treeGrid, object item)
        {
            int index = 0;
            foreach (var node in treeGrid.View.Flatten(treeGrid.View.Nodes))
            {
                if (Equals(node.Item, item))
                {
                    return index + 1;
                }
                index++;
            }
            return -1;
        }

        public static TreeNode GetNodeAtRowIndex(SfTreeGrid treeGrid, int rowIndex) => treeGrid.View.GetNodeAt(rowIndex - 1);

        public static int ResolveToStartColumnIndex(SfTreeGrid treeGrid) => 0;
    }

    public class TreeGridCellTappedEventArgs : GridEventArgs
    {
        public RowColumnIndex RowColumnIndex { get; set; }

        public TreeGridColumn Column { get; set; }

        public object Record { get; set; }

        public TreeNode Node { get; set; }
    }

    public class TreeGridCellDoubleTappedEventArgs : TreeGridCellTappedEventArgs
    {
    }

    public class TreeGridRequestTreeItemsEventArgs : EventArgs
    {
        public TreeGridRequestTreeItemsEventArgs(object parentItem)
        {
            ParentItem = parentItem;
        }

        public object ParentItem { get; }

        public IEnumerable ChildItems { get; set; }
    }

    public class NodeExpandedEventArgs : EventArgs
    {
        public TreeNode Node { get; set; }
    }

    public class NodeCollapsedEventArgs : NodeExpandedEventArgs
    {
    }

    public class TreeGridAutoGeneratingColumnEventArgs : EventArgs
    {
        public TreeGridColumn Column { get; set; }

        public bool Cancel { get; set; }
    }

    public class TreeGridRowDragOverEventArgs : GridHandledEventArgs
    {
        public DataObject Data { get; set; }
    }

    public class TreeGridRowDropEventArgs : TreeGridRowDragOverEventArgs
    {
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    /// <summary>Maps between the column and row indexes of a grid.</summary>
    public static class GridIndexResolver
    {
        public static int ResolveToGridVisibleColumnIndex(SfDataGrid dataGrid, int columnIndex) => dataGrid.ResolveToGridVisibleColumnIndex(columnIndex);

        public static bool IsFilterRowIndex(SfDataGrid dataGrid, int rowIndex) => dataGrid.FilterRowPosition != FilterRowPosition.None && rowIndex == 1;

        /// <summary>
        /// Only the header row and an optional filter row are counted here. Syncfusion's resolver
        /// also allows for other rows above the records, such as stacked headers and the add-new
        /// row.
        /// </summary>
        public static int ResolveToRecordIndex(SfDataGrid dataGrid, int rowIndex) => rowIndex - 1 - (dataGrid.FilterRowPosition != FilterRowPosition.None ? 1 : 0);

        public static int ResolveToRowIndex(SfDataGrid dataGrid, object record)
        {
            int index = dataGrid.View?.Records.IndexOfRecord(record) ?? -1;
            return index < 0 ? -1 : index + 1 + (dataGrid.FilterRowPosition != FilterRowPosition.None ? 1 : 0);
        }
    }
}

namespace Syncfusion.UI.Xaml.TreeGrid.Cells
{
    /// <summary>The data context of a tree grid cell.</summary>
    public class TreeGridDataContextHelper
    {
        public object Record { get; set; }

        public object Value { get; set; }
    }
}
