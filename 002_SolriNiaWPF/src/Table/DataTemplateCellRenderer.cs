/*
 * Syncfusion grid cell renderer that shows each cell's value in a ContentControl through a
 * DataTemplate. The template is either found as a resource by key or taken directly from the cell
 * style.
 */
using Syncfusion.Windows.Controls.Grid;
using System.Windows.Controls;

namespace SolriNia.WPF.Table
{
    public class DataTemplateCellRenderer : GridVirtualizingCellRenderer<System.Windows.Controls.ContentControl>
    {
        public DataTemplateCellRenderer()
        {
            this.IsFocusable = true;
            // A recycled element is reused for other cells, so CreateRendererElement sets both
            // template and content again on every call.
            this.AllowRecycle = true;
        }
        public override void OnInitializeContent(ContentControl uiElement, GridRenderStyleInfo style)
        {
        }
        public override void CreateRendererElement(ContentControl uiElement, GridRenderStyleInfo style)
        {
            // The keyed template wins. A null key, a missing resource, or a resource that is not a
            // DataTemplate falls back to CellItemTemplate.
            bool lcKeySuccess = false;
            if (style.CellItemTemplateKey != null)
            {
                var lcTemplate= style.GridControl.TryFindResource(style.CellItemTemplateKey) as System.Windows.DataTemplate;
                lcKeySuccess = lcTemplate != null;
                if (lcKeySuccess)
                {
                    uiElement.ContentTemplate = lcTemplate;
                }
            }

            if (!lcKeySuccess)
            {
                uiElement.ContentTemplate = style.CellItemTemplate;
            }
            uiElement.Content = style.CellValue;

            base.CreateRendererElement(uiElement, style);
        }
    }
}
