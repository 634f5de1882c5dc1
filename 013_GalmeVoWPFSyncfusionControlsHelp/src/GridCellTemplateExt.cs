/*
 * Template cell renderer that moves focus to the grid when asked not to focus the cell. When asked
 * to focus the cell, it does nothing.
 */
using Syncfusion.UI.Xaml.Grid.Cells;
using System.Windows;

namespace GalmeVo.WPF.SyncfusionControls.Helpers
{
	public class GridCellTemplateExt : GridCellTemplateRenderer
	{
		protected override void SetFocus(FrameworkElement? uiElement, bool needToFocus)
		{
			if (!needToFocus)
			{
				DataGrid.Focus();
			}
		}
	}
}
