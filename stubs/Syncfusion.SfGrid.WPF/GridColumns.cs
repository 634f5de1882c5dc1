// Stand-in for Syncfusion.UI.Xaml.Grid.SfDataGrid and its columns: properties, events and views that the
// program's code and XAML use; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid.Cells;
using Syncfusion.UI.Xaml.ScrollAxis;

namespace Syncfusion.UI.Xaml.Grid
{
    public enum GridSelectionMode
    {
        None,
        Single,
        Multiple,
        Extended
    }

    public enum NavigationMode
    {
        Cell,
        Row
    }

    /// <summary>
    /// This stub lists four of the library's sizing modes. Values the library also offers, such as
    /// SizeToHeader and AutoWithLastColumnFill, are missing here, so XAML or code that names them
    /// does not compile against this stub.
    /// </summary>
    public enum GridLengthUnitType
    {
        None,
        Auto,
        SizeToCells,
        Star
    }

    public enum EditTrigger
    {
        OnTap,
        OnDoubleTap
    }

    public enum FilterRowPosition
    {
        None,
        Top,
        Bottom
    }

    /// <summary>
    /// Only six conditions are declared here. The library's enum also has others, such as LessThan,
    /// GreaterThan and NotNull, which this stub cannot express.
    /// </summary>
    public enum FilterRowCondition
    {
        Equals,
        NotEquals,
        EndsWith,
        Contains,
        NotContains,
        Null    }

    public enum DropPosition
    {
        None,
        DropAbove,
        DropBelow,
        Default
    }

    public enum ExportMode
    {
        Value,
        Text
    }

    /// <summary>The columns of a grid.</summary>
    public class Columns : ObservableCollection<GridColumn>
    {
        public GridColumn this[string mappingName] => this.FirstOrDefault(c => c.MappingName == mappingName);
    }

    /// <summary>Base of the grid columns.</summary>
    public class GridColumnBase : DependencyObject
    {
        public static readonly DependencyProperty MappingNameProperty = DependencyProperty.Register(nameof(MappingName), typeof(string), typeof(GridColumnBase), new PropertyMetadata(null));
        public string MappingName { get => (string)GetValue(MappingNameProperty); set => SetValue(MappingNameProperty, value); }
        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(nameof(HeaderText), typeof(string), typeof(GridColumnBase), new PropertyMetadata(null));
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(nameof(Width), typeof(double), typeof(GridColumnBase), new PropertyMetadata(double.NaN));
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public static readonly DependencyProperty MinimumWidthProperty = DependencyProperty.Register(nameof(MinimumWidth), typeof(double), typeof(GridColumnBase), new PropertyMetadata(double.NaN));
        public double MinimumWidth { get => (double)GetValue(MinimumWidthProperty); set => SetValue(MinimumWidthProperty, value); }
        public static readonly DependencyProperty MaximumWidthProperty = DependencyProperty.Register(nameof(MaximumWidth), typeof(double), typeof(GridColumnBase), new PropertyMetadata(double.NaN));
        public double MaximumWidth { get => (double)GetValue(MaximumWidthProperty); set => SetValue(MaximumWidthProperty, value); }
        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(nameof(AllowEditing), typeof(bool), typeof(GridColumnBase), new PropertyMetadata(false));
        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public static readonly DependencyProperty AllowFilteringProperty = DependencyProperty.Register(nameof(AllowFiltering), typeof(bool), typeof(GridColumnBase), new PropertyMetadata(false));
        public bool AllowFiltering { get => (bool)GetValue(AllowFilteringProperty); set => SetValue(AllowFilteringProperty, value); }
        public static readonly DependencyProperty AllowSortingProperty = DependencyProperty.Register(nameof(AllowSorting), typeof(bool), typeof(GridColumnBase), new PropertyMetadata(true));
        public bool AllowSorting { get => (bool)GetValue(AllowSortingProperty); set => SetValue(AllowSortingProperty, value); }
        public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.Register(nameof(IsHidden), typeof(bool), typeof(GridColumnBase), new PropertyMetadata(false));
        public bool IsHidden { get => (bool)GetValue(IsHiddenProperty); set => SetValue(IsHiddenProperty, value); }
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(GridColumnBase), new PropertyMetadata(false));
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public static readonly DependencyProperty ShowToolTipProperty = DependencyProperty.Register(nameof(ShowToolTip), typeof(bool), typeof(GridColumnBase), new PropertyMetadata(false));
        public bool ShowToolTip { get => (bool)GetValue(ShowToolTipProperty); set => SetValue(ShowToolTipProperty, value); }
        public static readonly DependencyProperty ColumnSizerProperty = DependencyProperty.Register(nameof(ColumnSizer), typeof(GridLengthUnitType), typeof(GridColumnBase), new PropertyMetadata(GridLengthUnitType.None));
        public GridLengthUnitType ColumnSizer { get => (GridLengthUnitType)GetValue(ColumnSizerProperty); set => SetValue(ColumnSizerProperty, value); }
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(nameof(TextAlignment), typeof(TextAlignment), typeof(GridColumnBase), new PropertyMetadata(TextAlignment.Left));
        public TextAlignment TextAlignment { get => (TextAlignment)GetValue(TextAlignmentProperty); set => SetValue(TextAlignmentProperty, value); }
        public static readonly DependencyProperty CellTemplateProperty = DependencyProperty.Register(nameof(CellTemplate), typeof(DataTemplate), typeof(GridColumnBase), new PropertyMetadata(null));
        public DataTemplate CellTemplate { get => (DataTemplate)GetValue(CellTemplateProperty); set => SetValue(CellTemplateProperty, value); }
        public static readonly DependencyProperty FilterRowConditionProperty = DependencyProperty.Register(nameof(FilterRowCondition), typeof(FilterRowCondition), typeof(GridColumnBase), new PropertyMetadata(FilterRowCondition.Equals));
        public FilterRowCondition FilterRowCondition { get => (FilterRowCondition)GetValue(FilterRowConditionProperty); set => SetValue(FilterRowConditionProperty, value); }
        public static readonly DependencyProperty ImmediateUpdateColumnFilterProperty = DependencyProperty.Register(nameof(ImmediateUpdateColumnFilter), typeof(bool), typeof(GridColumnBase), new PropertyMetadata(false));
        public bool ImmediateUpdateColumnFilter { get => (bool)GetValue(ImmediateUpdateColumnFilterProperty); set => SetValue(ImmediateUpdateColumnFilterProperty, value); }
        public static readonly DependencyProperty FilterRowOptionsVisibilityProperty = DependencyProperty.Register(nameof(FilterRowOptionsVisibility), typeof(Visibility), typeof(GridColumnBase), new PropertyMetadata(Visibility.Visible));
        public Visibility FilterRowOptionsVisibility { get => (Visibility)GetValue(FilterRowOptionsVisibilityProperty); set => SetValue(FilterRowOptionsVisibilityProperty, value); }
        public static readonly DependencyProperty FilterRowEditorTypeProperty = DependencyProperty.Register(nameof(FilterRowEditorType), typeof(string), typeof(GridColumnBase), new PropertyMetadata(null));
        public string FilterRowEditorType { get => (string)GetValue(FilterRowEditorTypeProperty); set => SetValue(FilterRowEditorTypeProperty, value); }

        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register(nameof(VerticalAlignment), typeof(VerticalAlignment), typeof(GridColumnBase), new PropertyMetadata(VerticalAlignment.Center));
        public VerticalAlignment VerticalAlignment { get => (VerticalAlignment)GetValue(VerticalAlignmentProperty); set => SetValue(VerticalAlignmentProperty, value); }

        /// <summary>The type of the values of the column.</summary>
        public Type ColumnMemberType { get; set; }

        /// <summary>The binding that reads the cell's display value.</summary>
        public BindingBase DisplayBinding { get; set; }

        /// <summary>The binding that reads and writes the cell's value.</summary>
        public BindingBase ValueBinding { get; set; }

        /// <summary>The renderer key of the column's cells.</summary>
        public string CellType { get; private set; }

        public ObservableCollection<FilterPredicate> FilterPredicates { get; } = new ObservableCollection<FilterPredicate>();

        /// <summary>Sets the key of the renderer that draws the column's cells.</summary>
        protected void SetCellType(string cellType)
        {
            CellType = cellType;
        }
    }

    /// <summary>
    /// ActualWidth is derived here, not measured. In the library the grid's column sizer sets it
    /// after layout. The stub gives Width when it is set, else MinimumWidth, else 0. For example,
    /// Width NaN and MinimumWidth 80 give 80, and both NaN give 0.
    /// </summary>
    public class GridColumn : GridColumnBase
    {
        /// <summary>The width the column is shown with: its width, else its minimum width.</summary>
        public double ActualWidth => !double.IsNaN(Width) ? Width : !double.IsNaN(MinimumWidth) ? MinimumWidth : 0d;
    }

    public class GridTextColumnBase : GridColumn
    {
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(nameof(TextWrapping), typeof(TextWrapping), typeof(GridTextColumnBase), new PropertyMetadata(TextWrapping.NoWrap));
        public TextWrapping TextWrapping { get => (TextWrapping)GetValue(TextWrappingProperty); set => SetValue(TextWrappingProperty, value); }
        public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register(nameof(TextTrimming), typeof(TextTrimming), typeof(GridTextColumnBase), new PropertyMetadata(TextTrimming.None));
        public TextTrimming TextTrimming { get => (TextTrimming)GetValue(TextTrimmingProperty); set => SetValue(TextTrimmingProperty, value); }
    }

    public class GridTextColumn : GridTextColumnBase
    {
        public GridTextColumn()
        {
            SetCellType("TextBox");
        }
    }

    public class GridTemplateColumn : GridTextColumnBase
    {
        public GridTemplateColumn()
        {
            SetCellType("Template");
        }
    }

    public class GridNumericColumn : GridTextColumnBase
    {
        public static readonly DependencyProperty NumberDecimalDigitsProperty = DependencyProperty.Register(nameof(NumberDecimalDigits), typeof(int), typeof(GridNumericColumn), new PropertyMetadata(2));
        public int NumberDecimalDigits { get => (int)GetValue(NumberDecimalDigitsProperty); set => SetValue(NumberDecimalDigitsProperty, value); }

        public GridNumericColumn()
        {
            SetCellType("Numeric");
        }
    }

    public class GridCheckBoxColumn : GridColumn
    {
        public GridCheckBoxColumn()
        {
            SetCellType("CheckBox");
        }
    }

    public class GridComboBoxColumn : GridColumn
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(GridComboBoxColumn), new PropertyMetadata(null));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(nameof(DisplayMemberPath), typeof(string), typeof(GridComboBoxColumn), new PropertyMetadata(null));
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(GridComboBoxColumn), new PropertyMetadata(false));
        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(nameof(ItemTemplate), typeof(DataTemplate), typeof(GridComboBoxColumn), new PropertyMetadata(null));
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        public GridComboBoxColumn()
        {
            SetCellType("ComboBox");
        }
    }

    /// <summary>A column of a grid row as the renderers see it.</summary>
    public class DataColumnBase
    {
    }
}
