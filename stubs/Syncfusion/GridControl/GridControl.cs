// Stand-in for Syncfusion.Windows.Controls.Grid (GridControl, its model, styles, ranges and events) and
// Syncfusion.Windows.Controls.Cells / Scroll: the cell store and members that the program's code uses; no
// drawing.
using System.Collections;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Scroll;

namespace Syncfusion.Windows.Controls.Cells
{
    using Syncfusion.Windows.Controls.Scroll;

    /// <summary>A row and column position in a cell grid.</summary>
    public struct RowColumnIndex : IEquatable<RowColumnIndex>
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public static RowColumnIndex Empty => new RowColumnIndex(-1, -1);

        public bool IsEmpty => RowIndex < 0 && ColumnIndex < 0;

        public bool Equals(RowColumnIndex other) => RowIndex == other.RowIndex && ColumnIndex == other.ColumnIndex;

        public override bool Equals(object obj) => obj is RowColumnIndex other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(RowIndex, ColumnIndex);
    }

    /// <summary>The four border pens of a cell.</summary>
    public class CellBordersInfo
    {
        private Pen rtAll;

        public Pen All
        {
            get => rtAll;
            set
            {
                rtAll = value;
                Left = Top = Right = Bottom = value;
            }
        }

        public Pen Left { get; set; }

        public Pen Top { get; set; }

        public Pen Right { get; set; }

        public Pen Bottom { get; set; }

        /// <summary>Clears all four borders.</summary>
        public void ResetAll()
        {
            rtAll = null;
            Left = Top = Right = Bottom = null;
        }
    }

    /// <summary>The margins of a cell.</summary>
    public class CellMarginsInfo
    {
        public CellMarginsInfo()
        {
        }

        public CellMarginsInfo(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }
    }

    /// <summary>A tool tip of a cell.</summary>
    public class ToolTip : System.Windows.Controls.ToolTip
    {
    }

    /// <summary>The sizes of the rows or columns of a grid, with hidden lines.</summary>
    public class LineSizeCollection : IPaddedEditableLineSizeHost
    {
        private readonly Dictionary<int, double> rtSizes = new Dictionary<int, double>();
        private readonly HashSet<int> rtHidden = new HashSet<int>();

        public double DefaultLineSize { get; set; } = 22d;

        public int LineCount { get; set; }

        /// <summary>The size of a line; 0 while it is hidden.</summary>
        public double this[int index]
        {
            get => rtHidden.Contains(index) ? 0d : rtSizes.TryGetValue(index, out double size) ? size : DefaultLineSize;
            set => rtSizes[index] = value;
        }

        public void SetHidden(int from, int to, bool hide)
        {
            for (int i = from; i <= to; i++)
            {
                if (hide)
                {
                    rtHidden.Add(i);
                }
                else
                {
                    rtHidden.Remove(i);
                }
            }
        }

        /// <summary>Whether the line is hidden; repeatCount tells how many lines from it on share that state.</summary>
        public bool GetHidden(int index, out int repeatCount)
        {
            bool hidden = rtHidden.Contains(index);
            repeatCount = 1;
            while (repeatCount < Math.Max(1, LineCount - index) && rtHidden.Contains(index + repeatCount) == hidden)
            {
                repeatCount++;
            }
            return hidden;
        }
    }
}

namespace Syncfusion.Windows.Controls.Scroll
{
    /// <summary>Line sizes that can be read and set by index.</summary>
    public interface IPaddedEditableLineSizeHost
    {
        double DefaultLineSize { get; set; }

        int LineCount { get; set; }

        double this[int index] { get; set; }

        void SetHidden(int from, int to, bool hide);

        bool GetHidden(int index, out int repeatCount);
    }

    /// <summary>A scroll bar's state.</summary>
    public class ScrollInfo
    {
        private double rtValue;

        public double Value
        {
            get => rtValue;
            set
            {
                if (rtValue != value)
                {
                    rtValue = value;
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public event EventHandler ValueChanged;
    }
}

namespace Syncfusion.Windows.ComponentModel
{
    /// <summary>Routed event arguments of the Syncfusion controls.</summary>
    public class SyncfusionRoutedEventArgs : RoutedEventArgs
    {
        public SyncfusionRoutedEventArgs()
        {
        }
    }
}

namespace Syncfusion.Windows.Controls.Grid
{
    using Syncfusion.Windows.ComponentModel;

    public enum GridRangeInfoType
    {
        Empty,
        Cells,
        Rows,
        Cols,
        Table,
        Row = Rows,
        Col = Cols
    }

    [Flags]
    public enum CopyPaste
    {
        None = 0,
        Copy = 1,
        Cut = 2,
        Paste = 4
    }

    public enum GridSelectionMode
    {
        None,
        One    }

    [Flags]
    public enum GridSelectionFlags
    {
        None = 0,
        Row = 1,
        Column = 2,
        Table = 4,
        Cell = 8,
        Multiple = 16,
        Shift = 32,
        Keyboard = 64,
        AlphaBlend = 128,
        Default = Row | Column | Table | Cell | Multiple | Shift | Keyboard | AlphaBlend
    }

    [Flags]
    public enum GridCellActivateAction
    {
        None = 0,
        ClickOnCell = 2,
        DblClickOnCell = 4,
        DoNotActivateOnFocus = 8    }

    [Flags]
    public enum GridResizeToFitOptions
    {
        None = 0,
        ExcludeHeader = 1    }

    public enum GridResizeCellsReason
    {
        MouseMove,
        MouseUp,
        DoubleClick,
        Provider    }

    /// <summary>A range of cells, rows, columns or the whole table. Enumerating it gives its edges once
    /// (nothing when it is empty).</summary>
    public class GridRangeInfo : IEnumerable<GridRangeEdges>
    {
        private GridRangeInfo(GridRangeInfoType rangeType, int top, int left, int bottom, int right)
        {
            RangeType = rangeType;
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        public GridRangeInfoType RangeType { get; }

        public int Top { get; }

        public int Left { get; }

        public int Bottom { get; }

        public int Right { get; }

        public int Width => Right - Left + 1;

        public int Height => Bottom - Top + 1;

        public bool IsCells => RangeType == GridRangeInfoType.Cells;

        public bool IsRows => RangeType == GridRangeInfoType.Rows;

        public bool IsCols => RangeType == GridRangeInfoType.Cols;

        public bool IsTable => RangeType == GridRangeInfoType.Table;

        public bool IsEmpty => RangeType == GridRangeInfoType.Empty;

        public static GridRangeInfo Empty => new GridRangeInfo(GridRangeInfoType.Empty, 0, 0, -1, -1);

        public static GridRangeInfo Cell(int row, int column) => new GridRangeInfo(GridRangeInfoType.Cells, row, column, row, column);

        public static GridRangeInfo Cells(int top, int left, int bottom, int right) => new GridRangeInfo(GridRangeInfoType.Cells, Math.Min(top, bottom), Math.Min(left, right), Math.Max(top, bottom), Math.Max(left, right));

        public static GridRangeInfo Row(int row) => new GridRangeInfo(GridRangeInfoType.Rows, row, 0, row, int.MaxValue);

        public static GridRangeInfo Rows(int top, int bottom) => new GridRangeInfo(GridRangeInfoType.Rows, Math.Min(top, bottom), 0, Math.Max(top, bottom), int.MaxValue);

        public static GridRangeInfo Col(int column) => new GridRangeInfo(GridRangeInfoType.Cols, 0, column, int.MaxValue, column);

        /// <summary>The range from this range's top-left corner to the given bottom and right edges, of the same kind.</summary>
        public GridRangeInfo ExpandRange(int top, int left, int bottom, int right) => new GridRangeInfo(RangeType == GridRangeInfoType.Empty ? GridRangeInfoType.Cells : RangeType, Math.Min(Top, top), Math.Min(Left, left), Math.Max(Bottom, bottom), Math.Max(Right, right));

        public IEnumerator<GridRangeEdges> GetEnumerator()
        {
            if (!IsEmpty)
            {
                yield return new GridRangeEdges(Top, Left, Bottom, Right);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A list of ranges.</summary>
    public class GridRangeInfoList : List<GridRangeInfo>
    {
    }

    /// <summary>The selection of a grid model.</summary>
    public class GridModelSelections
    {
        public GridRangeInfoList Ranges { get; } = new GridRangeInfoList();

        public int Count => Ranges.Count;

        public void Add(GridRangeInfo range) => Ranges.Add(range);

        public void Clear() => Ranges.Clear();

        public void Clear(bool setCurrent) => Ranges.Clear();
    }

    /// <summary>The options of a grid model.</summary>
    public class GridModelOptions
    {
        public CopyPaste CopyPasteOption { get; set; } = CopyPaste.Copy | CopyPaste.Cut | CopyPaste.Paste;

        public GridSelectionMode ListBoxSelectionMode { get; set; }

        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Default;

        public GridCellActivateAction ActivateCurrentCellBehavior { get; set; } = GridCellActivateAction.ClickOnCell;
    }

    /// <summary>The font of a cell style.</summary>
    public class GridFontInfo
    {
        public double FontSize { get; set; } = 12d;

        public FontFamily FontFamily { get; set; }

        public FontWeight FontWeight { get; set; } = FontWeights.Normal;

        public FontStyle FontStyle { get; set; } = FontStyles.Normal;

        public TextDecorationCollection TextDecorations { get; set; }
    }

    /// <summary>The style and value of a cell.</summary>
    public class GridStyleInfo
    {
        public GridStyleInfo()
        {
        }

        /// <summary>A copy of another style.</summary>
        public GridStyleInfo(GridStyleInfo other)
        {
            if (other != null)
            {
                CellValue = other.CellValue;
                CellType = other.CellType;
                CellItemTemplateKey = other.CellItemTemplateKey;
                CellItemTemplate = other.CellItemTemplate;
                TooltipTemplateKey = other.TooltipTemplateKey;
                Background = other.Background;
                Foreground = other.Foreground;
                CommentBrush = other.CommentBrush;
                Comment = other.Comment;
                Font = new GridFontInfo { FontSize = other.Font.FontSize, FontFamily = other.Font.FontFamily, FontWeight = other.Font.FontWeight, FontStyle = other.Font.FontStyle, TextDecorations = other.Font.TextDecorations };
                Borders = new CellBordersInfo { Left = other.Borders.Left, Top = other.Borders.Top, Right = other.Borders.Right, Bottom = other.Borders.Bottom };
                BorderMargins = other.BorderMargins;
                TextMargins = other.TextMargins;
                HorizontalAlignment = other.HorizontalAlignment;
                VerticalAlignment = other.VerticalAlignment;
                TextWrapping = other.TextWrapping;
                ToolTip = other.ToolTip;
                ShowTooltip = other.ShowTooltip;
                Tag = other.Tag;
                ReadOnly = other.ReadOnly;
                Enabled = other.Enabled;
                GridControl = other.GridControl;
            }
        }

        public object CellValue { get; set; }

        /// <summary>The cell value as text.</summary>
        public string Text
        {
            get => Convert.ToString(CellValue, System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;
            set => CellValue = value;
        }

        public string CellType { get; set; } = "TextBox";

        public object CellItemTemplateKey { get; set; }

        public DataTemplate CellItemTemplate { get; set; }

        public object TooltipTemplateKey { get; set; }

        public Brush Background { get; set; }

        public Brush Foreground { get; set; }

        public Brush CommentBrush { get; set; }

        public string Comment { get; set; }

        public GridFontInfo Font { get; set; } = new GridFontInfo();

        public CellBordersInfo Borders { get; set; } = new CellBordersInfo();

        public CellMarginsInfo BorderMargins { get; set; } = new CellMarginsInfo();

        public CellMarginsInfo TextMargins { get; set; } = new CellMarginsInfo();

        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Left;

        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Center;

        public TextWrapping TextWrapping { get; set; } = TextWrapping.NoWrap;

        public object ToolTip { get; set; }

        public bool ShowTooltip { get; set; }

        public object Tag { get; set; }

        public bool ReadOnly { get; set; }

        public bool Enabled { get; set; } = true;

        /// <summary>The grid the style belongs to.</summary>
        public GridControl GridControl { get; set; }
    }

    /// <summary>The style a renderer draws a cell with.</summary>
    public class GridRenderStyleInfo : GridStyleInfo
    {
    }

    /// <summary>The model of a grid: sizes, styles, selection and the cell value query.</summary>
    public class GridModel
    {
        private readonly Dictionary<(int, int), GridStyleInfo> rtCells = new Dictionary<(int, int), GridStyleInfo>();
        private readonly Dictionary<int, GridStyleInfo> rtColStyles = new Dictionary<int, GridStyleInfo>();

        public GridModel(GridControl grid)
        {
            Grid = grid;
            ColStyles = new GridStyleInfoIndexer(rtColStyles);
        }

        public GridControl Grid { get; }

        public int RowCount
        {
            get => RowHeights.LineCount;
            set => RowHeights.LineCount = value;
        }

        public int ColumnCount
        {
            get => ColumnWidths.LineCount;
            set => ColumnWidths.LineCount = value;
        }

        public int HeaderColumns { get; set; } = 1;

        public int FrozenRows { get; set; }

        public int FrozenColumns { get; set; }

        public LineSizeCollection RowHeights { get; } = new LineSizeCollection();

        public LineSizeCollection ColumnWidths { get; } = new LineSizeCollection { DefaultLineSize = 65d };

        public GridStyleInfoIndexer ColStyles { get; }

        public GridStyleInfo TableStyle { get; } = new GridStyleInfo();

        public GridStyleInfo HeaderStyle { get; } = new GridStyleInfo();

        public GridModelOptions Options { get; } = new GridModelOptions();

        public GridModelSelections Selections { get; } = new GridModelSelections();

        public GridRangeInfoList SelectedRanges { get; } = new GridRangeInfoList();

        public GridRangeInfo SelectedCells { get; set; } = GridRangeInfo.Empty;

        public Dictionary<string, GridCellModelBase> CellModels { get; } = new Dictionary<string, GridCellModelBase>();

        public event GridQueryCellInfoEventHandler QueryCellInfo;

        /// <summary>
        /// This stub never raises this event, whereas the real grid model raises it when cells are
        /// copied to the clipboard.
        /// </summary>
        public event GridCutPasteEventHandler ClipboardCopy;

        /// <summary>The style of a cell: the stored one, completed by <see cref="QueryCellInfo"/>.</summary>
        public GridStyleInfo this[int row, int column]
        {
            get
            {
                if (!rtCells.TryGetValue((row, column), out var style))
                {
                    rtCells[(row, column)] = style = new GridStyleInfo { GridControl = Grid };
                }
                QueryCellInfo?.Invoke(this, new GridQueryCellInfoEventArgs(row, column, style));
                return style;
            }
        }

        /// <summary>
        /// Leaves the row heights unchanged in this stub, whereas the real model measures the cells
        /// in the range and sets the row heights to fit their content.
        /// </summary>
        public void ResizeRowsToFit(GridRangeInfo range)
        {
        }

        /// <summary>
        /// Leaves the column widths unchanged in this stub and ignores the options, whereas the
        /// real model sets the widths to fit the cell content.
        /// </summary>
        public void ResizeColumnsToFit(GridRangeInfo range, GridResizeToFitOptions options)
        {
        }

        public void InvalidateVisual()
        {
            Grid?.InvalidateVisual();
        }

        /// <summary>Writes the cell texts as semicolon-separated lines.</summary>
        public void ExportToCSV(string fileName)
        {
            var text = new StringBuilder();
            for (int row = 0; row < RowCount; row++)
            {
                var cells = new List<string>();
                for (int column = 0; column < ColumnCount; column++)
                {
                    string value = this[row, column].Text;
                    cells.Add(value.Contains(';') || value.Contains('"') ? "\"" + value.Replace("\"", "\"\"") + "\"" : value);
                }
                text.AppendLine(string.Join(";", cells));
            }
            File.WriteAllText(fileName, text.ToString());
        }
    }

    /// <summary>Styles by column index, made on first use.</summary>
    public class GridStyleInfoIndexer
    {
        private readonly Dictionary<int, GridStyleInfo> rtStyles;

        public GridStyleInfoIndexer(Dictionary<int, GridStyleInfo> styles)
        {
            rtStyles = styles;
        }

        public GridStyleInfo this[int index]
        {
            get
            {
                if (!rtStyles.TryGetValue(index, out var style))
                {
                    rtStyles[index] = style = new GridStyleInfo();
                }
                return style;
            }
            set => rtStyles[index] = value;
        }
    }

    /// <summary>The current cell of a grid.</summary>
    public class GridCurrentCell
    {
        public int RowIndex { get; private set; } = -1;

        public int ColumnIndex { get; private set; } = -1;

        /// <summary>
        /// Here every move succeeds and returns true, with no check of the indexes and no event
        /// raised, whereas the real current cell can refuse a move and then returns false.
        /// </summary>
        public bool MoveTo(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            return true;
        }
    }

    /// <summary>The covered (merged) cell ranges of a grid.</summary>
    public class CoveredCellInfo
    {
        public CoveredCellInfo(int top, int left, int bottom, int right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        public int Top { get; }

        public int Left { get; }

        public int Bottom { get; }

        public int Right { get; }
    }

    public class CoveredCellInfoCollection : List<CoveredCellInfo>
    {
    }

    /// <summary>A cell grid stand-in: holds its model, sizes and scroll state; no drawing.</summary>
    public class GridControl : Control, IDisposable
    {
        /// <summary>
        /// In this stub only the point-to-cell mapping reads the zoom and nothing is drawn, whereas
        /// GridControl draws its cells scaled by this factor.
        /// </summary>
        public static readonly DependencyProperty ZoomScaleProperty = DependencyProperty.Register(nameof(ZoomScale), typeof(double), typeof(GridControl), new PropertyMetadata(1d));
        public double ZoomScale { get => (double)GetValue(ZoomScaleProperty); set => SetValue(ZoomScaleProperty, value); }

        public GridControl()
        {
            Model = new GridModel(this);
        }

        public GridModel Model { get; set; }

        public LineSizeCollection RowHeights => Model.RowHeights;

        public LineSizeCollection ColumnWidths => Model.ColumnWidths;

        public int FrozenRows
        {
            get => Model.FrozenRows;
            set => Model.FrozenRows = value;
        }

        public int FrozenColumns
        {
            get => Model.FrozenColumns;
            set => Model.FrozenColumns = value;
        }

        public CoveredCellInfoCollection CoveredCells { get; } = new CoveredCellInfoCollection();

        public GridCurrentCell CurrentCell { get; } = new GridCurrentCell();

        public ScrollInfo VScrollBar { get; } = new ScrollInfo();

        public ScrollInfo HScrollBar { get; } = new ScrollInfo();

        public Dictionary<string, object> CellRenderers { get; } = new Dictionary<string, object>();

        public DataTemplate PrintHeaderTemplate { get; set; }

        public double PrintHeaderHeight { get; set; }

        public DataTemplate PrintFooterTemplate { get; set; }

        public double PrintFooterHeight { get; set; }

        public Thickness PrintPageMargin { get; set; }

        /// <summary>
        /// This stub never raises the click event or the editing, moved, key and resizing events
        /// below, whereas GridControl raises them on user clicks, edits, cell moves, key presses
        /// and row or column resizing.
        /// </summary>
        public event GridCellClickEventHandler CellClick;

        /// <summary>The model's cell value query.</summary>
        public event GridQueryCellInfoEventHandler QueryCellInfo
        {
            add => Model.QueryCellInfo += value;
            remove => Model.QueryCellInfo -= value;
        }

        public event EventHandler<SyncfusionRoutedEventArgs> CurrentCellEditingComplete;

        public event EventHandler<GridCurrentCellMovedEventArgs> CurrentCellMoved;

        public event EventHandler<GridCellKeyEventArgs> CurrentCellPreviewKeyDown;

        public event EventHandler<GridResizingRowsEventArgs> ResizingRows;

        public event EventHandler<GridResizingColumnsEventArgs> ResizingColumns;

        public void SetRowHeight(int row, double height) => Model.RowHeights[row] = height;

        public void SetColumnWidth(int column, double width) => Model.ColumnWidths[column] = width;

        public void InvalidateCells()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Does nothing in this stub, whereas GridControl scrolls so that the cell becomes visible.
        /// </summary>
        public void ScrollInView(RowColumnIndex rowColumnIndex)
        {
        }

        /// <summary>The cell under a point, from the row heights and column widths.</summary>
        public RowColumnIndex PointToCellRowColumnIndex(Point point)
        {
            var index = PointToCellRowColumnIndexOutsideCells(point);
            return index.RowIndex < Model.RowCount && index.ColumnIndex < Model.ColumnCount ? index : RowColumnIndex.Empty;
        }

        /// <summary>The row and column under a point, also past the last cell.</summary>
        public RowColumnIndex PointToCellRowColumnIndexOutsideCells(Point point)
        {
            // Lines are counted from row 0 and column 0 without the scroll bar values or frozen
            // lines, whereas GridControl maps the point through the current scroll position. With
            // 22-pixel rows, 65-pixel columns and zoom 1, the point (70, 50) gives row 2 and
            // column 1.
            return new RowColumnIndex(LineAt(Model.RowHeights, point.Y / ZoomScale), LineAt(Model.ColumnWidths, point.X / ZoomScale));
        }

        private static int LineAt(LineSizeCollection sizes, double offset)
        {
            int line = 0;
            double position = 0;
            while (true)
            {
                position += sizes[line];
                if (offset < position || line > 100000)
                {
                    return line;
                }
                line++;
            }
        }

        /// <summary>
        /// Opens no dialog and prints nothing in this stub, whereas GridControl shows a print
        /// dialog for the grid, using the print header, footer and margin settings.
        /// </summary>
        public void ShowPrintDialog()
        {
        }

        public void Dispose()
        {
        }
    }

    public delegate void GridQueryCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);

    public delegate void GridCellClickEventHandler(object sender, GridCellClickEventArgs e);

    public delegate void GridCutPasteEventHandler(object sender, GridCutPasteEventArgs e);

    public class GridQueryCellInfoEventArgs : EventArgs
    {
        public GridQueryCellInfoEventArgs(int row, int column, GridStyleInfo style) : this(new RowColumnIndex(row, column), style)
        {
        }

        public GridQueryCellInfoEventArgs(RowColumnIndex cell, GridStyleInfo style)
        {
            Cell = cell;
            Style = style;
        }

        public RowColumnIndex Cell { get; }

        public GridStyleInfo Style { get; }
    }

    public class GridCellClickEventArgs : SyncfusionRoutedEventArgs
    {
        public GridCellClickEventArgs()
        {
        }

        public GridCellClickEventArgs(int rowIndex, int columnIndex, int clickCount, MouseButtonEventArgs mouseEventArgs, object originalSource)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            ClickCount = clickCount;
            MouseEventArgs = mouseEventArgs;
            ClickSource = originalSource;
        }

        /// <summary>The element the click came from.</summary>
        public object ClickSource { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        public int ClickCount { get; set; }

        public MouseButtonEventArgs MouseEventArgs { get; set; }
    }

    public class GridCutPasteEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class GridCurrentCellMovedEventArgs : EventArgs
    {
        public RowColumnIndex Cell { get; set; }
    }

    public class GridCellKeyEventArgs : EventArgs
    {
        public Key Key { get; set; }
    }

    public class GridResizingRowsEventArgs : EventArgs
    {
        public GridResizeCellsReason Reason { get; set; }

        public GridRangeInfo Rows { get; set; }

        public double Height { get; set; }

        public bool Cancel { get; set; }
    }

    public class GridResizingColumnsEventArgs : EventArgs
    {
        public GridResizeCellsReason Reason { get; set; }

        public GridRangeInfo Columns { get; set; }

        public double Width { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>Turns the cell tool tips of a grid on or off.</summary>
    public class GridTooltipService
    {
        public static readonly DependencyProperty ShowTooltipsProperty = DependencyProperty.RegisterAttached("ShowTooltips", typeof(bool), typeof(GridTooltipService), new PropertyMetadata(false));
        /// <summary>
        /// Setting this shows no tool tips in this stub, whereas GridControl shows the cells' tool
        /// tips when it is true.
        /// </summary>
        public static void SetShowTooltips(DependencyObject obj, bool value) => obj.SetValue(ShowTooltipsProperty, value);
    }

    /// <summary>Base of the cell models, which name the renderer of a cell type.</summary>
    public abstract class GridCellModelBase
    {
    }

    /// <summary>A cell model whose cells are drawn by <typeparamref name="TRenderer"/>.</summary>
    public class GridCellModel<TRenderer> : GridCellModelBase
        where TRenderer : new()
    {
    }

    /// <summary>A renderer that shows each cell in an element of type <typeparamref name="T"/>.</summary>
    public class GridVirtualizingCellRenderer<T> where T : FrameworkElement, new()
    {
        public bool IsFocusable { get; set; }

        public bool AllowRecycle { get; set; }

        /// <summary>
        /// Nothing in this stub calls this hook or the one below, because no cell elements are
        /// created, whereas the real grid calls them when it creates and fills a cell's element.
        /// </summary>
        public virtual void OnInitializeContent(T uiElement, GridRenderStyleInfo style)
        {
        }

        public virtual void CreateRendererElement(T uiElement, GridRenderStyleInfo style)
        {
        }
    }

    /// <summary>The renderer of sortable header cells.</summary>
    public class GridCellSortHeaderRenderer
    {
    }
}
