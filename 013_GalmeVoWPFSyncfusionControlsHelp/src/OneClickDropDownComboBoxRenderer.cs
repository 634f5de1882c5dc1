/*
 * Grid combo box renderer that opens the drop-down list as soon as the edit ComboBox loads, with
 * no further click needed. Each time the list closes, it calls the callback given to the
 * constructor. The close handler is attached on load and removed on unload, before the base unload
 * logic runs.
 */
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Cells;
using System.Windows;
using System.Windows.Controls;

namespace GalmeVo.WPF.SyncfusionControls.Helpers
{
	public class OneClickDropDownComboBoxRenderer : GridCellComboBoxRenderer
	{
		public delegate void ComboDropDownClosed();

		private readonly ComboDropDownClosed rtComboDropDownClosed;

		public OneClickDropDownComboBoxRenderer(ComboDropDownClosed pmDropDownClosed)
		{
			rtComboDropDownClosed = pmDropDownClosed;
		}

		protected override void OnEditElementLoaded(object sender, RoutedEventArgs e)
		{
			base.OnEditElementLoaded(sender, e);
			if (sender is ComboBox comboBox)
			{
				comboBox.IsDropDownOpen = true;
				comboBox.DropDownClosed += LcComboBoxDropDownClosed;
			}
		}

		protected override void OnEditElementUnloaded(object sender, RoutedEventArgs e)
		{
			if (sender is ComboBox comboBox)
			{
				// Detaching here stops an unloaded box from still calling the callback.
				comboBox.DropDownClosed -= LcComboBoxDropDownClosed;
			}
			base.OnEditElementUnloaded(sender, e);
		}

		private void LcComboBoxDropDownClosed(object? sender, object e)
		{
			// If the constructor received null, a closing list triggers no call.
			rtComboDropDownClosed?.Invoke();
		}
	}
}
