// Stand-in for the chart classes of Syncfusion.UI.Xaml.Charts: plain controls and data holders with the members the program's code and XAML use; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Charts
{
    public class SfChart : Control
    {
    }

    public class AdornmentSeries : ChartSeries
    {
    }

    public class CartesianSeries : AdornmentSeries
    {
    }

    public class XyDataSeries : CartesianSeries
    {
    }

    public class ColumnSeries : XyDataSeries
    {
    }

    public class BarSeries : XyDataSeries
    {
    }

    public class LineSeries : XyDataSeries
    {
    }

    public class SplineSeries : XyDataSeries
    {
    }

    public class StepLineSeries : XyDataSeries
    {
    }

    public class AreaSeries : XyDataSeries
    {
    }

    public class SplineAreaSeries : XyDataSeries
    {
    }

    public class ScatterSeries : XyDataSeries
    {
    }

    public class BubbleSeries : XyDataSeries
    {
    }

    public class WaterfallSeries : XyDataSeries
    {
    }

    public class BoxAndWhiskerSeries : XyDataSeries
    {
    }

    public class StackingSeriesBase : XyDataSeries
    {
    }

    public class StackingColumnSeries : StackingSeriesBase
    {
    }

    public class StackingBarSeries : StackingSeriesBase
    {
    }

    public class StackingAreaSeries : StackingSeriesBase
    {
    }

    public class FastStackingColumnBitmapSeries : StackingSeriesBase
    {
    }

    public class AccumulationSeriesBase : AdornmentSeries
    {
    }

    public class CircularSeriesBase : AccumulationSeriesBase
    {
    }

    public class PieSeries : CircularSeriesBase
    {
    }

    public class DoughnutSeries : CircularSeriesBase
    {
    }

    public class TriangularSeriesBase : AccumulationSeriesBase
    {
    }

    public class FunnelSeries : TriangularSeriesBase
    {
    }

    public class PyramidSeries : TriangularSeriesBase
    {
    }

    public class PolarRadarSeriesBase : AdornmentSeries
    {
    }

    public class PolarSeries : PolarRadarSeriesBase
    {
    }

    public class RadarSeries : PolarRadarSeriesBase
    {
    }

    public class ChartSegment : DependencyObject
    {
    }

    public class ColumnSegment : ChartSegment
    {
    }

    public class BarSegment : ColumnSegment
    {
    }

    public class LineSegment : ChartSegment
    {
    }

    public class SplineSegment : ChartSegment
    {
    }

    public class StepLineSegment : ChartSegment
    {
    }

    public class SplineAreaSegment : ChartSegment
    {
    }

    public class StackingAreaSegment : ChartSegment
    {
    }

    public class StackingBarSegment : ChartSegment
    {
    }

    public class StackingColumnSegment : ChartSegment
    {
    }

    public class PieSegment : ChartSegment
    {
    }

    public class DoughnutSegment : ChartSegment
    {
    }

    public class FunnelSegment : ChartSegment
    {
    }

    public class PyramidSegment : ChartSegment
    {
    }

    public class FastLineSegment : ChartSegment
    {
    }

    public class FastPolylineSegment : ChartSegment
    {
    }

    public class FastStepLineSegment : ChartSegment
    {
    }

    public class ChartAxis : Control
    {
    }

    public class ChartAxisBase2D : ChartAxis
    {
    }

    public class RangeAxisBase : ChartAxisBase2D
    {
    }

    public class NumericalAxis : RangeAxisBase
    {
    }

    public class CategoryAxis : ChartAxisBase2D
    {
    }

    public class DateTimeCategoryAxis : ChartAxisBase2D
    {
    }

    public class ChartAxisLabel : DependencyObject
    {
    }

    public class ChartMultiLevelLabel : DependencyObject
    {
    }

    public class LabelStyle : DependencyObject
    {
    }

    public class ChartAdornmentInfo : DependencyObject
    {
    }

    public class ChartAdornment : DependencyObject
    {
    }

    public class ChartLegend : ItemsControl
    {
    }

    public class ChartBehavior : DependencyObject
    {
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
    }

    public class ChartTooltip : DependencyObject
    {
    }

    public class ChartColorModel : DependencyObject
    {
    }

    public class SparklineBase : Control
    {
    }

    public class SfLineSparkline : SparklineBase
    {
    }

    public class SfColumnSparkline : SparklineBase
    {
    }

    public class SfAreaSparkline : SparklineBase
    {
    }

    public class SparklineMouseMoveEventArgs : EventArgs
    {
    }

    public class Annotation : DependencyObject
    {
    }

    public class TextAnnotation : Annotation
    {
    }

    public class AnnotationCollection : ObservableCollection<Annotation>
    {
    }

    public class ChartDataPoint : DependencyObject
    {
    }

    public class DataPoint : DependencyObject
    {
    }

    public class DataLabelSettings : DependencyObject
    {
    }

    public class ZoomChangedEventArgs : EventArgs
    {
    }

    public class ZoomChangingEventArgs : EventArgs
    {
    }

    public class ActualRangeChangedEventArgs : EventArgs
    {
    }

    public class AxisLabelClickedEventArgs : EventArgs
    {
    }

    public class LabelCreatedEventArgs : EventArgs
    {
    }

    public enum AdornmentsPosition
    {
        Top,
        Bottom,
        TopAndBottom
    }

    public enum AdornmentsLabelPosition
    {
        Auto,
        Inner,
        Outer,
        Default,
        Center
    }

    public enum CircularSeriesLabelPosition
    {
        Inside,
        Outside,
        OutsideExtended
    }

    public enum ConnectorMode
    {
        Line,
        Bezier,
        StraightLine
    }

    public enum ConnectorLinePosition
    {
        Center,
        Auto
    }

    public enum ChartSymbol
    {
        Custom,
        Ellipse,
        Cross,
        Diamond,
        Hexagon,
        HorizontalLine,
        InvertedTriangle,
        Pentagon,
        Plus,
        Square,
        Triangle,
        VerticalLine
    }

    public enum LegendPosition
    {
        Inside,
        Outside
    }

    public enum ChartDock
    {
        Left,
        Top,
        Right,
        Bottom,
        Floating
    }

    public enum ChartLegendIcon
    {
        None,
        Rectangle,
        Circle,
        StraightLine,
        VerticalLine,
        Diamond,
        Pentagon,
        Hexagon,
        Triangle,
        InvertedTriangle,
        Cross,
        Plus,
        SeriesType
    }

    public enum ChartColorPalette
    {
        None,
        Metro,
        AutumnBrights,
        FloraHues,
        Pineapple,
        TomatoSpectrum,
        RedChrome,
        PurpleChrome,
        BlueChrome,
        GreenChrome,
        Elite,
        SandyBeach,
        LightCandy,
        Custom
    }

    public enum LabelContent
    {
        XValue,
        YValue,
        Percentage,
        YofTot,
        DateTime,
        LabelContentPath
    }

    public enum AxisHeaderPosition
    {
        Near,
        Far
    }

    public enum LabelAlignment
    {
        Center,
        Far,
        Near,
        Start,
        End
    }

    public enum BorderType
    {
        Rectangle,
        Brace,
        WithoutTopAndBottomBorder,
        None
    }

    public enum TooltipPosition
    {
        Auto,
        Pointer
    }


    /// <summary>The reused elements of a chart part.</summary>
    public class UIElementsRecycler<T> : IEnumerable<T> where T : UIElement
    {
        private readonly List<T> rtElements = new List<T>();

        public int Count => rtElements.Count;

        public T this[int index] => rtElements[index];

        public IEnumerator<T> GetEnumerator() => rtElements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
