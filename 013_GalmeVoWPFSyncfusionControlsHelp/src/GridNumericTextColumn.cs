/*
 * Text column whose cells use the "NumericTextBox" cell type's renderer.
 */
using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.SyncfusionControls.Helpers
{
	public class GridNumericTextColumn : GridTextColumn
	{
		public GridNumericTextColumn()
		{
			SetCellType("NumericTextBox");
		}
	}
}
