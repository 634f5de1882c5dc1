/*
 * Defines an attached bool flag, "IsSumSeries", registered with ChartSeries as owner and
 * defaulting to false. It has no change callback, so it only stores a value for other code to
 * read.
 */
using Syncfusion.UI.Xaml.Charts;
using System.Windows;

namespace GalmeVo.WPF.SyncfusionControls.Helpers
{
	public class ChartSeriesAttachedProperties
	{
		public static readonly DependencyProperty IsSumSeriesProperty = DependencyProperty.RegisterAttached("IsSumSeries", typeof(bool), typeof(ChartSeries), new PropertyMetadata(false));

		public static bool GetIsSumSeries(DependencyObject obj) => (bool)obj.GetValue(IsSumSeriesProperty);

		public static void SetIsSumSeries(DependencyObject obj, bool value) => obj.SetValue(IsSumSeriesProperty, value);
	}
}
