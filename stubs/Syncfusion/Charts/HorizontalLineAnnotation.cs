// Stand-in for Syncfusion.UI.Xaml.Charts.HorizontalLineAnnotation: a horizontal line across the chart at Y1,
// with its stroke and label text; a plain data holder, no drawing.
using System.Windows;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Charts
{
    public class HorizontalLineAnnotation : TextAnnotation
    {
        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        public DoubleCollection StrokeDashArray { get; set; }

        public HorizontalAlignment HorizontalTextAlignment { get; set; }
    }
}
