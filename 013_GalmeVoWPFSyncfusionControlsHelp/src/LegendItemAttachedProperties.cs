/*
 * Defines an attached bool flag, "IsSumSeries", registered with LegendItem as owner and defaulting
 * to false. The Inherits option passes a value set on an element down to its descendants in the
 * element tree, unless a descendant sets its own value.
 */
using Syncfusion.UI.Xaml.Charts;
using System.Windows;

namespace GalmeVo.WPF.SyncfusionControls.Helpers
{
	public class LegendItemAttachedProperties
	{
		public static readonly DependencyProperty IsSumSeriesProperty =
			DependencyProperty.RegisterAttached("IsSumSeries", typeof(bool), typeof(LegendItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

		public static bool GetIsSumSeries(DependencyObject obj) => (bool)obj.GetValue(IsSumSeriesProperty);

		public static void SetIsSumSeries(DependencyObject obj, bool value) => obj.SetValue(IsSumSeriesProperty, value);
	}
}
