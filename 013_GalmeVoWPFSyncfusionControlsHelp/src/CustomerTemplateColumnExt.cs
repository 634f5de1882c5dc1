/*
 * Grid template column whose cells use the "TemplateExt" cell type's renderer.
 */
using Syncfusion.UI.Xaml.Grid;

namespace GalmeVo.WPF.SyncfusionControls.Helpers
{
	public class CustomerTemplateColumnExt : GridTemplateColumn
	{
		public CustomerTemplateColumnExt()
		{
			SetCellType("TemplateExt");
		}
	}
}
