/*
 * Subclasses the Syncfusion pie series so that, after its template is applied, the series'
 * non-public AdornmentPresenter canvas is clipped to PieClipRect.
 */
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Charts;

namespace SolriNia.WPF.Graphic
{
    // this is needed to force clip of labels outside of pie
    public class PieSeriesExt : PieSeries
    {
        public RectangleGeometry PieClipRect { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Reflection is used because the property is not public, so it must exist under this
            // exact name. A null PieClipRect leaves the canvas unclipped.
            if (GetType().GetProperty("AdornmentPresenter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this) is Canvas canvas)
            {
                canvas.Clip = PieClipRect;
            }
        }
    }
}
