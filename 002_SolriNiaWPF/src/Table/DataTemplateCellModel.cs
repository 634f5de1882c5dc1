/*
 * Grid cell model that binds grid cells to DataTemplateCellRenderer.
 */
using Syncfusion.Windows.Controls.Grid;

namespace SolriNia.WPF.Table
{
    public class DataTemplateCellModel : GridCellModel<DataTemplateCellRenderer>
    {
    }
}
