// Stand-in for the cell renderers of Syncfusion.UI.Xaml.Grid.Cells and Syncfusion.UI.Xaml.Grid.RowFilter:
// the overridable steps that the program's renderers hook into; no drawing.
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.Grid.Cells
{
    /// <summary>Base of the cell renderers of a grid.</summary>
    public abstract class GridCellRendererBase
    {
        /// <summary>The grid the renderer belongs to.</summary>
        public SfDataGrid DataGrid { get; set; }

        public bool IsEditable { get; set; } = true;
    }

    /// <summary>A renderer that shows a display element and, while editing, an edit element.</summary>
    public abstract class GridVirtualizingCellRenderer<D, E> : GridCellRendererBase
        where D : FrameworkElement, new()
        where E : FrameworkElement, new()
    {
        public virtual void OnInitializeDisplayElement(DataColumnBase dataColumn, D uiElement, object dataContext)
        {
            uiElement.DataContext = dataContext;
        }

        public virtual void OnInitializeEditElement(DataColumnBase dataColumn, E uiElement, object dataContext)
        {
            uiElement.DataContext = dataContext;
            uiElement.Loaded += OnEditElementLoaded;
            uiElement.Unloaded += OnEditElementUnloaded;
        }

        protected virtual void OnEditElementLoaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnEditElementUnloaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnUnwireEditUIElement(E uiElement)
        {
            uiElement.Loaded -= OnEditElementLoaded;
            uiElement.Unloaded -= OnEditElementUnloaded;
        }

        protected virtual void SetFocus(FrameworkElement uiElement, bool needToFocus)
        {
            if (needToFocus)
            {
                uiElement?.Focus();
            }
        }
    }

    public class GridCellTextBoxRenderer : GridVirtualizingCellRenderer<TextBlock, TextBox>
    {
    }

    public class GridCellComboBoxRenderer : GridVirtualizingCellRenderer<ContentControl, ComboBox>
    {
    }

    public class GridCellTemplateRenderer : GridVirtualizingCellRenderer<ContentControl, ContentControl>
    {
    }
}

namespace Syncfusion.UI.Xaml.Grid.RowFilter
{
    using Syncfusion.UI.Xaml.Grid.Cells;

    /// <summary>The renderer of the text cells of the filter row.</summary>
    public class GridFilterRowTextBoxRenderer : GridVirtualizingCellRenderer<TextBlock, TextBox>
    {
        public virtual void InitializeDisplayElement(DataColumnBase dataColumn, TextBlock uiElement, object dataContext)
        {
            OnInitializeDisplayElement(dataColumn, uiElement, dataContext);
        }
    }
}
