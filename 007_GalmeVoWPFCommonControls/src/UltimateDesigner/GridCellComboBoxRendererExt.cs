/*
 * Combo box cell renderer that opens the drop-down list as soon as the edit element loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner
{
    public class GridCellComboBoxRendererExt: Syncfusion.UI.Xaml.Grid.Cells.GridCellComboBoxRenderer
    {
        protected override void OnEditElementLoaded(object sender, RoutedEventArgs e)
        {
            base.OnEditElementLoaded(sender, e);
            (sender as ComboBox).IsDropDownOpen = true;
			
        }
    }
}
