// Stand-in for the chart classes of Syncfusion.UI.Xaml.Charts: plain controls and data holders with the
// members the program's code and XAML use; no drawing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Charts
{
    /// <summary>A chart stand-in: holds its series, axes, legend and behaviors.</summary>
    [ContentProperty(nameof(Series))]
    public class SfChart : Control
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object), typeof(SfChart), new PropertyMetadata(null));
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public static readonly DependencyProperty LegendProperty = DependencyProperty.Register(nameof(Legend), typeof(object), typeof(SfChart), new PropertyMetadata(null));
        public object Legend { get => GetValue(LegendProperty); set => SetValue(LegendProperty, value); }
        public static readonly DependencyProperty PaletteProperty = DependencyProperty.Register(nameof(Palette), typeof(ChartColorPalette), typeof(SfChart), new PropertyMetadata(ChartColorPalette.Metro));
        public ChartColorPalette Palette { get => (ChartColorPalette)GetValue(PaletteProperty); set => SetValue(PaletteProperty, value); }
        public static readonly DependencyProperty ColorModelProperty = DependencyProperty.Register(nameof(ColorModel), typeof(ChartColorModel), typeof(SfChart), new PropertyMetadata(null));
        public ChartColorModel ColorModel { get => (ChartColorModel)GetValue(ColorModelProperty); set => SetValue(ColorModelProperty, value); }
        public static readonly DependencyProperty PrimaryAxisProperty = DependencyProperty.Register(nameof(PrimaryAxis), typeof(ChartAxisBase2D), typeof(SfChart), new PropertyMetadata(null));
        public ChartAxisBase2D PrimaryAxis { get => (ChartAxisBase2D)GetValue(PrimaryAxisProperty); set => SetValue(PrimaryAxisProperty, value); }
        public static readonly DependencyProperty SecondaryAxisProperty = DependencyProperty.Register(nameof(SecondaryAxis), typeof(RangeAxisBase), typeof(SfChart), new PropertyMetadata(null));
        public RangeAxisBase SecondaryAxis { get => (RangeAxisBase)GetValue(SecondaryAxisProperty); set => SetValue(SecondaryAxisProperty, value); }

        public ChartSeriesCollection Series { get; set; } = new ChartSeriesCollection();

        public ChartAxisCollection Axes { get; } = new ChartAxisCollection();

        public ChartBehaviorsCollection Behaviors { get; set; } = new ChartBehaviorsCollection();

        public AnnotationCollection Annotations { get; set; } = new AnnotationCollection();

        /// <summary>
        /// Nothing in this stub raises ZoomChanging or ZoomChanged, since nothing here zooms;
        /// Syncfusion's SfChart raises them when the user zooms or pans.
        /// </summary>
        public event EventHandler<ZoomChangingEventArgs> ZoomChanging;

        public event EventHandler<ZoomChangedEventArgs> ZoomChanged;

        /// <summary>The position of a value along an axis, from the axis range and the chart size.</summary>
        public double ValueToPoint(ChartAxis axis, double value)
        {
            // Unlike Syncfusion, which maps a value on any axis type from the axis's computed
            // range and plot area, this stub gives NaN unless the axis is a NumericalAxis with
            // both Minimum and Maximum set and Maximum above Minimum, and it measures across the
            // chart's whole ActualWidth or ActualHeight. With Minimum 0, Maximum 100, value 25 and
            // an ActualWidth of 400, a horizontal axis gives 0.25 × 400 = 100; a vertical axis
            // with an ActualHeight of 200 gives 200 − 50 = 150, counted down from the top.
            if (axis is NumericalAxis numerical && numerical.Minimum.HasValue && numerical.Maximum.HasValue && numerical.Maximum > numerical.Minimum)
            {
                double length = axis.Orientation == Orientation.Horizontal ? ActualWidth : ActualHeight;
                double ratio = (value - numerical.Minimum.Value) / (numerical.Maximum.Value - numerical.Minimum.Value);
                return axis.Orientation == Orientation.Horizontal ? ratio * length : length - ratio * length;
            }
            return double.NaN;
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public class ChartAxisCollection : ObservableCollection<ChartAxis>
    {
    }

    public class ChartBehaviorsCollection : ObservableCollection<ChartBehavior>
    {
    }

    public class AdornmentSeries : ChartSeries
    {
        public static readonly DependencyProperty AdornmentsInfoProperty = DependencyProperty.Register(nameof(AdornmentsInfo), typeof(ChartAdornmentInfo), typeof(AdornmentSeries), new PropertyMetadata(null));
        public ChartAdornmentInfo AdornmentsInfo { get => (ChartAdornmentInfo)GetValue(AdornmentsInfoProperty); set => SetValue(AdornmentsInfoProperty, value); }
    }

    public class CartesianSeries : AdornmentSeries
    {
        public static readonly DependencyProperty YAxisProperty = DependencyProperty.Register(nameof(YAxis), typeof(RangeAxisBase), typeof(CartesianSeries), new PropertyMetadata(null));
        public RangeAxisBase YAxis { get => (RangeAxisBase)GetValue(YAxisProperty); set => SetValue(YAxisProperty, value); }
    }

    public class XyDataSeries : CartesianSeries
    {
        public static readonly DependencyProperty YBindingPathProperty = DependencyProperty.Register(nameof(YBindingPath), typeof(string), typeof(XyDataSeries), new PropertyMetadata(null));
        public string YBindingPath { get => (string)GetValue(YBindingPathProperty); set => SetValue(YBindingPathProperty, value); }
    }

    public class ColumnSeries : XyDataSeries
    {
        public static readonly DependencyProperty SegmentSpacingProperty = DependencyProperty.Register(nameof(SegmentSpacing), typeof(double), typeof(ColumnSeries), new PropertyMetadata(0d));
        public double SegmentSpacing { get => (double)GetValue(SegmentSpacingProperty); set => SetValue(SegmentSpacingProperty, value); }
    }

    public class BarSeries : XyDataSeries
    {
    }

    public class LineSeries : XyDataSeries
    {
        public static readonly DependencyProperty CustomTemplateProperty = DependencyProperty.Register(nameof(CustomTemplate), typeof(DataTemplate), typeof(LineSeries), new PropertyMetadata(null));
        public DataTemplate CustomTemplate { get => (DataTemplate)GetValue(CustomTemplateProperty); set => SetValue(CustomTemplateProperty, value); }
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
        public static readonly DependencyProperty ScatterWidthProperty = DependencyProperty.Register(nameof(ScatterWidth), typeof(double), typeof(ScatterSeries), new PropertyMetadata(20d));
        public double ScatterWidth { get => (double)GetValue(ScatterWidthProperty); set => SetValue(ScatterWidthProperty, value); }
        public static readonly DependencyProperty ScatterHeightProperty = DependencyProperty.Register(nameof(ScatterHeight), typeof(double), typeof(ScatterSeries), new PropertyMetadata(20d));
        public double ScatterHeight { get => (double)GetValue(ScatterHeightProperty); set => SetValue(ScatterHeightProperty, value); }
    }

    public class BubbleSeries : XyDataSeries
    {
        /// <summary>The path of the bubble size value.</summary>
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(nameof(Size), typeof(string), typeof(BubbleSeries), new PropertyMetadata(null));
        public string Size { get => (string)GetValue(SizeProperty); set => SetValue(SizeProperty, value); }
    }

    public class WaterfallSeries : XyDataSeries
    {
        public static readonly DependencyProperty SummaryBindingPathProperty = DependencyProperty.Register(nameof(SummaryBindingPath), typeof(string), typeof(WaterfallSeries), new PropertyMetadata(null));
        public string SummaryBindingPath { get => (string)GetValue(SummaryBindingPathProperty); set => SetValue(SummaryBindingPathProperty, value); }
        public static readonly DependencyProperty NegativeSegmentBrushProperty = DependencyProperty.Register(nameof(NegativeSegmentBrush), typeof(Brush), typeof(WaterfallSeries), new PropertyMetadata(null));
        public Brush NegativeSegmentBrush { get => (Brush)GetValue(NegativeSegmentBrushProperty); set => SetValue(NegativeSegmentBrushProperty, value); }
        public static readonly DependencyProperty SummarySegmentBrushProperty = DependencyProperty.Register(nameof(SummarySegmentBrush), typeof(Brush), typeof(WaterfallSeries), new PropertyMetadata(null));
        public Brush SummarySegmentBrush { get => (Brush)GetValue(SummarySegmentBrushProperty); set => SetValue(SummarySegmentBrushProperty, value); }
    }

    public class BoxAndWhiskerSeries : XyDataSeries
    {
    }

    public class StackingSeriesBase : XyDataSeries
    {
    }

    public class StackingColumnSeries : StackingSeriesBase
    {
        public static readonly DependencyProperty SegmentSpacingProperty = DependencyProperty.Register(nameof(SegmentSpacing), typeof(double), typeof(StackingColumnSeries), new PropertyMetadata(0d));
        public double SegmentSpacing { get => (double)GetValue(SegmentSpacingProperty); set => SetValue(SegmentSpacingProperty, value); }
    }

    public class StackingBarSeries : StackingSeriesBase
    {
        public static readonly DependencyProperty SegmentSpacingProperty = DependencyProperty.Register(nameof(SegmentSpacing), typeof(double), typeof(StackingBarSeries), new PropertyMetadata(0d));
        public double SegmentSpacing { get => (double)GetValue(SegmentSpacingProperty); set => SetValue(SegmentSpacingProperty, value); }
    }

    public class StackingAreaSeries : StackingSeriesBase
    {
    }

    public class FastStackingColumnBitmapSeries : StackingSeriesBase
    {
    }

    public class AccumulationSeriesBase : AdornmentSeries
    {
        public static readonly DependencyProperty ExplodeIndexProperty = DependencyProperty.Register(nameof(ExplodeIndex), typeof(int), typeof(AccumulationSeriesBase), new PropertyMetadata(-1));
        public int ExplodeIndex { get => (int)GetValue(ExplodeIndexProperty); set => SetValue(ExplodeIndexProperty, value); }
        public static readonly DependencyProperty ExplodeAllProperty = DependencyProperty.Register(nameof(ExplodeAll), typeof(bool), typeof(AccumulationSeriesBase), new PropertyMetadata(false));
        public bool ExplodeAll { get => (bool)GetValue(ExplodeAllProperty); set => SetValue(ExplodeAllProperty, value); }
        public static readonly DependencyProperty YBindingPathProperty = DependencyProperty.Register(nameof(YBindingPath), typeof(string), typeof(AccumulationSeriesBase), new PropertyMetadata(null));
        public string YBindingPath { get => (string)GetValue(YBindingPathProperty); set => SetValue(YBindingPathProperty, value); }
    }

    public class CircularSeriesBase : AccumulationSeriesBase
    {
        public static readonly DependencyProperty EnableSmartLabelsProperty = DependencyProperty.Register(nameof(EnableSmartLabels), typeof(bool), typeof(CircularSeriesBase), new PropertyMetadata(false));
        public bool EnableSmartLabels { get => (bool)GetValue(EnableSmartLabelsProperty); set => SetValue(EnableSmartLabelsProperty, value); }
        public static readonly DependencyProperty LabelPositionProperty = DependencyProperty.Register(nameof(LabelPosition), typeof(CircularSeriesLabelPosition), typeof(CircularSeriesBase), new PropertyMetadata(CircularSeriesLabelPosition.Inside));
        public CircularSeriesLabelPosition LabelPosition { get => (CircularSeriesLabelPosition)GetValue(LabelPositionProperty); set => SetValue(LabelPositionProperty, value); }
        public static readonly DependencyProperty ConnectorTypeProperty = DependencyProperty.Register(nameof(ConnectorType), typeof(ConnectorMode), typeof(CircularSeriesBase), new PropertyMetadata(ConnectorMode.Line));
        public ConnectorMode ConnectorType { get => (ConnectorMode)GetValue(ConnectorTypeProperty); set => SetValue(ConnectorTypeProperty, value); }
        public static readonly DependencyProperty ConnectorLinePositionProperty = DependencyProperty.Register(nameof(ConnectorLinePosition), typeof(ConnectorLinePosition), typeof(CircularSeriesBase), new PropertyMetadata(ConnectorLinePosition.Center));
        public ConnectorLinePosition ConnectorLinePosition { get => (ConnectorLinePosition)GetValue(ConnectorLinePositionProperty); set => SetValue(ConnectorLinePositionProperty, value); }
    }

    public class PieSeries : CircularSeriesBase
    {
        public static readonly DependencyProperty PieCoefficientProperty = DependencyProperty.Register(nameof(PieCoefficient), typeof(double), typeof(PieSeries), new PropertyMetadata(0.8d));
        public double PieCoefficient { get => (double)GetValue(PieCoefficientProperty); set => SetValue(PieCoefficientProperty, value); }
    }

    public class DoughnutSeries : CircularSeriesBase
    {
        public static readonly DependencyProperty DoughnutCoefficientProperty = DependencyProperty.Register(nameof(DoughnutCoefficient), typeof(double), typeof(DoughnutSeries), new PropertyMetadata(0.8d));
        public double DoughnutCoefficient { get => (double)GetValue(DoughnutCoefficientProperty); set => SetValue(DoughnutCoefficientProperty, value); }
    }

    public class TriangularSeriesBase : AccumulationSeriesBase
    {
        public static readonly DependencyProperty GapRatioProperty = DependencyProperty.Register(nameof(GapRatio), typeof(double), typeof(TriangularSeriesBase), new PropertyMetadata(0d));
        public double GapRatio { get => (double)GetValue(GapRatioProperty); set => SetValue(GapRatioProperty, value); }
    }

    public class FunnelSeries : TriangularSeriesBase
    {
    }

    public class PyramidSeries : TriangularSeriesBase
    {
    }

    public class PolarRadarSeriesBase : AdornmentSeries
    {
        public static readonly DependencyProperty YBindingPathProperty = DependencyProperty.Register(nameof(YBindingPath), typeof(string), typeof(PolarRadarSeriesBase), new PropertyMetadata(null));
        public string YBindingPath { get => (string)GetValue(YBindingPathProperty); set => SetValue(YBindingPathProperty, value); }
    }

    public class PolarSeries : PolarRadarSeriesBase
    {
    }

    public class RadarSeries : PolarRadarSeriesBase
    {
    }

    /// <summary>One drawn part of a series: a bar, a line piece, a slice.</summary>
    public class ChartSegment : DependencyObject, INotifyPropertyChanged
    {
        public object Item { get; set; }

        public ChartSeriesBase Series { get; set; }

        public Brush Interior { get; set; }

        public double XData { get; set; }

        public double YData { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Takes the segment's values.</summary>
        public virtual void SetData(params double[] values)
        {
        }
    }

    public class ColumnSegment : ChartSegment
    {
        public double Width { get; set; }

        /// <summary>Takes left, right, top and bottom.</summary>
        public override void SetData(params double[] values)
        {
            // Only the first two values are used: Width becomes right minus left (left 2 and right
            // 5 give 3), top and bottom are ignored, and fewer than two values leave Width as it
            // was. Syncfusion's column segment keeps all four edges to place the column.
            if (values.Length >= 2)
            {
                Width = values[1] - values[0];
            }
        }
    }

    public class BarSegment : ColumnSegment
    {
    }

    public class LineSegment : ChartSegment
    {
        public double X1 { get; set; }

        public double Y1 { get; set; }

        public double X2 { get; set; }

        public double Y2 { get; set; }

        /// <summary>The data values of the segment's two points (X1..Y2 are their positions).</summary>
        public double X1Value { get; set; }

        public double Y1Value { get; set; }

        public double X2Value { get; set; }

        public double Y2Value { get; set; }

        /// <summary>Takes x1, y1, x2 and y2.</summary>
        public override void SetData(params double[] values)
        {
            // Positions are set equal to the data values here because the stub applies no axis
            // transform, while Syncfusion computes X1..Y2 from the axes when it draws the segment.
            // Fewer than four values change nothing.
            if (values.Length >= 4)
            {
                X1 = X1Value = values[0];
                Y1 = Y1Value = values[1];
                X2 = X2Value = values[2];
                Y2 = Y2Value = values[3];
            }
        }
    }

    public class SplineSegment : ChartSegment
    {
        public double X1 { get; set; }

        public double Y1 { get; set; }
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
        public double Width { get; set; }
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

    /// <summary>Base of the chart axes.</summary>
    public class ChartAxis : Control
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object), typeof(ChartAxis), new PropertyMetadata(null));
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public static readonly DependencyProperty HeaderPositionProperty = DependencyProperty.Register(nameof(HeaderPosition), typeof(AxisHeaderPosition), typeof(ChartAxis), new PropertyMetadata(AxisHeaderPosition.Near));
        public AxisHeaderPosition HeaderPosition { get => (AxisHeaderPosition)GetValue(HeaderPositionProperty); set => SetValue(HeaderPositionProperty, value); }
        public static readonly DependencyProperty LabelRotationAngleProperty = DependencyProperty.Register(nameof(LabelRotationAngle), typeof(double), typeof(ChartAxis), new PropertyMetadata(0d));
        public double LabelRotationAngle { get => (double)GetValue(LabelRotationAngleProperty); set => SetValue(LabelRotationAngleProperty, value); }
        public static readonly DependencyProperty LabelStyleProperty = DependencyProperty.Register(nameof(LabelStyle), typeof(LabelStyle), typeof(ChartAxis), new PropertyMetadata(null));
        public LabelStyle LabelStyle { get => (LabelStyle)GetValue(LabelStyleProperty); set => SetValue(LabelStyleProperty, value); }
        public static readonly DependencyProperty LabelTemplateProperty = DependencyProperty.Register(nameof(LabelTemplate), typeof(DataTemplate), typeof(ChartAxis), new PropertyMetadata(null));
        public DataTemplate LabelTemplate { get => (DataTemplate)GetValue(LabelTemplateProperty); set => SetValue(LabelTemplateProperty, value); }
        public static readonly DependencyProperty LabelFormatProperty = DependencyProperty.Register(nameof(LabelFormat), typeof(string), typeof(ChartAxis), new PropertyMetadata(null));
        public string LabelFormat { get => (string)GetValue(LabelFormatProperty); set => SetValue(LabelFormatProperty, value); }
        /// <summary>What the axis does with overlapping labels; takes the program's own intersect action values.</summary>
        public static readonly DependencyProperty LabelsIntersectActionProperty = DependencyProperty.Register(nameof(LabelsIntersectAction), typeof(Enum), typeof(ChartAxis), new PropertyMetadata(null));
        public Enum LabelsIntersectAction { get => (Enum)GetValue(LabelsIntersectActionProperty); set => SetValue(LabelsIntersectActionProperty, value); }
        public static readonly DependencyProperty ShowGridLinesProperty = DependencyProperty.Register(nameof(ShowGridLines), typeof(bool), typeof(ChartAxis), new PropertyMetadata(true));
        public bool ShowGridLines { get => (bool)GetValue(ShowGridLinesProperty); set => SetValue(ShowGridLinesProperty, value); }
        public static readonly DependencyProperty OpposedPositionProperty = DependencyProperty.Register(nameof(OpposedPosition), typeof(bool), typeof(ChartAxis), new PropertyMetadata(false));
        public bool OpposedPosition { get => (bool)GetValue(OpposedPositionProperty); set => SetValue(OpposedPositionProperty, value); }
        public static readonly DependencyProperty PlotOffsetProperty = DependencyProperty.Register(nameof(PlotOffset), typeof(double), typeof(ChartAxis), new PropertyMetadata(0d));
        public double PlotOffset { get => (double)GetValue(PlotOffsetProperty); set => SetValue(PlotOffsetProperty, value); }
        public static readonly DependencyProperty PlotOffsetStartProperty = DependencyProperty.Register(nameof(PlotOffsetStart), typeof(double), typeof(ChartAxis), new PropertyMetadata(0d));
        public double PlotOffsetStart { get => (double)GetValue(PlotOffsetStartProperty); set => SetValue(PlotOffsetStartProperty, value); }
        public static readonly DependencyProperty PlotOffsetEndProperty = DependencyProperty.Register(nameof(PlotOffsetEnd), typeof(double), typeof(ChartAxis), new PropertyMetadata(0d));
        public double PlotOffsetEnd { get => (double)GetValue(PlotOffsetEndProperty); set => SetValue(PlotOffsetEndProperty, value); }
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(ChartAxis), new PropertyMetadata(Orientation.Horizontal));
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

        /// <summary>
        /// No code in this stub raises ActualRangeChanged, LabelCreated or LabelClicked, because
        /// nothing here computes ranges, creates labels or takes clicks; Syncfusion's axes raise
        /// them as they do each of these.
        /// </summary>
        public event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged;

        public event EventHandler<LabelCreatedEventArgs> LabelCreated;

        public event EventHandler<AxisLabelClickedEventArgs> LabelClicked;
    }

    public class ChartAxisBase2D : ChartAxis
    {
        public static readonly DependencyProperty EnableScrollBarProperty = DependencyProperty.Register(nameof(EnableScrollBar), typeof(bool), typeof(ChartAxisBase2D), new PropertyMetadata(false));
        public bool EnableScrollBar { get => (bool)GetValue(EnableScrollBarProperty); set => SetValue(EnableScrollBarProperty, value); }
        public static readonly DependencyProperty EnableScrollBarResizingProperty = DependencyProperty.Register(nameof(EnableScrollBarResizing), typeof(bool), typeof(ChartAxisBase2D), new PropertyMetadata(true));
        public bool EnableScrollBarResizing { get => (bool)GetValue(EnableScrollBarResizingProperty); set => SetValue(EnableScrollBarResizingProperty, value); }
        public static readonly DependencyProperty EnableTouchModeProperty = DependencyProperty.Register(nameof(EnableTouchMode), typeof(bool), typeof(ChartAxisBase2D), new PropertyMetadata(false));
        public bool EnableTouchMode { get => (bool)GetValue(EnableTouchModeProperty); set => SetValue(EnableTouchModeProperty, value); }
        public static readonly DependencyProperty ZoomFactorProperty = DependencyProperty.Register(nameof(ZoomFactor), typeof(double), typeof(ChartAxisBase2D), new PropertyMetadata(1d));
        public double ZoomFactor { get => (double)GetValue(ZoomFactorProperty); set => SetValue(ZoomFactorProperty, value); }
        public static readonly DependencyProperty MultiLevelLabelsBorderTypeProperty = DependencyProperty.Register(nameof(MultiLevelLabelsBorderType), typeof(BorderType), typeof(ChartAxisBase2D), new PropertyMetadata(BorderType.Rectangle));
        public BorderType MultiLevelLabelsBorderType { get => (BorderType)GetValue(MultiLevelLabelsBorderTypeProperty); set => SetValue(MultiLevelLabelsBorderTypeProperty, value); }

        public ObservableCollection<ChartMultiLevelLabel> MultiLevelLabels { get; } = new ObservableCollection<ChartMultiLevelLabel>();

        /// <summary>The area the axis was laid out in.</summary>
        public Rect ArrangeRect => new Rect(new Point(0, 0), RenderSize);
    }

    public class RangeAxisBase : ChartAxisBase2D
    {
        public static readonly DependencyProperty ShowOriginProperty = DependencyProperty.Register(nameof(ShowOrigin), typeof(bool), typeof(RangeAxisBase), new PropertyMetadata(false));
        public bool ShowOrigin { get => (bool)GetValue(ShowOriginProperty); set => SetValue(ShowOriginProperty, value); }
    }

    public class NumericalAxis : RangeAxisBase
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double?), typeof(NumericalAxis), new PropertyMetadata(null));
        public double? Minimum { get => (double?)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double?), typeof(NumericalAxis), new PropertyMetadata(null));
        public double? Maximum { get => (double?)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    }

    public class CategoryAxis : ChartAxisBase2D
    {
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(nameof(Interval), typeof(double?), typeof(CategoryAxis), new PropertyMetadata(null));
        public double? Interval { get => (double?)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
    }

    public class DateTimeCategoryAxis : ChartAxisBase2D
    {
    }

    /// <summary>One label of an axis.</summary>
    public class ChartAxisLabel : DependencyObject
    {
        public object LabelContent { get; set; }

        public double Position { get; set; }
    }

    /// <summary>A label spanning a range of an axis.</summary>
    public class ChartMultiLevelLabel : DependencyObject
    {
        public double Start { get; set; }

        public double End { get; set; }

        public int Level { get; set; }

        public string Text { get; set; }

        public LabelAlignment LabelAlignment { get; set; }
    }

    /// <summary>The look of axis labels.</summary>
    public class LabelStyle : DependencyObject
    {
        public Brush Foreground { get; set; }

        public FontFamily FontFamily { get; set; }

        public double FontSize { get; set; } = 12d;

        public FontStyle FontStyle { get; set; }

        public FontWeight FontWeight { get; set; }
    }

    /// <summary>The data labels and markers of a series.</summary>
    public class ChartAdornmentInfo : DependencyObject
    {
        public static readonly DependencyProperty ShowLabelProperty = DependencyProperty.Register(nameof(ShowLabel), typeof(bool), typeof(ChartAdornmentInfo), new PropertyMetadata(false));
        public bool ShowLabel { get => (bool)GetValue(ShowLabelProperty); set => SetValue(ShowLabelProperty, value); }
        public static readonly DependencyProperty ShowMarkerProperty = DependencyProperty.Register(nameof(ShowMarker), typeof(bool), typeof(ChartAdornmentInfo), new PropertyMetadata(false));
        public bool ShowMarker { get => (bool)GetValue(ShowMarkerProperty); set => SetValue(ShowMarkerProperty, value); }
        public static readonly DependencyProperty ShowConnectorLineProperty = DependencyProperty.Register(nameof(ShowConnectorLine), typeof(bool), typeof(ChartAdornmentInfo), new PropertyMetadata(false));
        public bool ShowConnectorLine { get => (bool)GetValue(ShowConnectorLineProperty); set => SetValue(ShowConnectorLineProperty, value); }
        public static readonly DependencyProperty ConnectorHeightProperty = DependencyProperty.Register(nameof(ConnectorHeight), typeof(double), typeof(ChartAdornmentInfo), new PropertyMetadata(0d));
        public double ConnectorHeight { get => (double)GetValue(ConnectorHeightProperty); set => SetValue(ConnectorHeightProperty, value); }
        public static readonly DependencyProperty ConnectorRotationAngleProperty = DependencyProperty.Register(nameof(ConnectorRotationAngle), typeof(double), typeof(ChartAdornmentInfo), new PropertyMetadata(0d));
        public double ConnectorRotationAngle { get => (double)GetValue(ConnectorRotationAngleProperty); set => SetValue(ConnectorRotationAngleProperty, value); }
        public static readonly DependencyProperty AdornmentsPositionProperty = DependencyProperty.Register(nameof(AdornmentsPosition), typeof(AdornmentsPosition), typeof(ChartAdornmentInfo), new PropertyMetadata(AdornmentsPosition.Top));
        public AdornmentsPosition AdornmentsPosition { get => (AdornmentsPosition)GetValue(AdornmentsPositionProperty); set => SetValue(AdornmentsPositionProperty, value); }
        public static readonly DependencyProperty LabelPositionProperty = DependencyProperty.Register(nameof(LabelPosition), typeof(AdornmentsLabelPosition), typeof(ChartAdornmentInfo), new PropertyMetadata(AdornmentsLabelPosition.Default));
        public AdornmentsLabelPosition LabelPosition { get => (AdornmentsLabelPosition)GetValue(LabelPositionProperty); set => SetValue(LabelPositionProperty, value); }
        public static readonly DependencyProperty LabelRotationAngleProperty = DependencyProperty.Register(nameof(LabelRotationAngle), typeof(double), typeof(ChartAdornmentInfo), new PropertyMetadata(0d));
        public double LabelRotationAngle { get => (double)GetValue(LabelRotationAngleProperty); set => SetValue(LabelRotationAngleProperty, value); }
        public static readonly DependencyProperty LabelTemplateProperty = DependencyProperty.Register(nameof(LabelTemplate), typeof(DataTemplate), typeof(ChartAdornmentInfo), new PropertyMetadata(null));
        public DataTemplate LabelTemplate { get => (DataTemplate)GetValue(LabelTemplateProperty); set => SetValue(LabelTemplateProperty, value); }
        public static readonly DependencyProperty SegmentLabelContentProperty = DependencyProperty.Register(nameof(SegmentLabelContent), typeof(LabelContent), typeof(ChartAdornmentInfo), new PropertyMetadata(LabelContent.YValue));
        public LabelContent SegmentLabelContent { get => (LabelContent)GetValue(SegmentLabelContentProperty); set => SetValue(SegmentLabelContentProperty, value); }
        public static readonly DependencyProperty SegmentLabelFormatProperty = DependencyProperty.Register(nameof(SegmentLabelFormat), typeof(string), typeof(ChartAdornmentInfo), new PropertyMetadata(null));
        public string SegmentLabelFormat { get => (string)GetValue(SegmentLabelFormatProperty); set => SetValue(SegmentLabelFormatProperty, value); }
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register(nameof(Symbol), typeof(ChartSymbol), typeof(ChartAdornmentInfo), new PropertyMetadata(ChartSymbol.Custom));
        public ChartSymbol Symbol { get => (ChartSymbol)GetValue(SymbolProperty); set => SetValue(SymbolProperty, value); }
        public static readonly DependencyProperty SymbolWidthProperty = DependencyProperty.Register(nameof(SymbolWidth), typeof(double), typeof(ChartAdornmentInfo), new PropertyMetadata(8d));
        public double SymbolWidth { get => (double)GetValue(SymbolWidthProperty); set => SetValue(SymbolWidthProperty, value); }
        public static readonly DependencyProperty SymbolHeightProperty = DependencyProperty.Register(nameof(SymbolHeight), typeof(double), typeof(ChartAdornmentInfo), new PropertyMetadata(8d));
        public double SymbolHeight { get => (double)GetValue(SymbolHeightProperty); set => SetValue(SymbolHeightProperty, value); }
        public static readonly DependencyProperty SymbolInteriorProperty = DependencyProperty.Register(nameof(SymbolInterior), typeof(Brush), typeof(ChartAdornmentInfo), new PropertyMetadata(null));
        public Brush SymbolInterior { get => (Brush)GetValue(SymbolInteriorProperty); set => SetValue(SymbolInteriorProperty, value); }
        public static readonly DependencyProperty SymbolStrokeProperty = DependencyProperty.Register(nameof(SymbolStroke), typeof(Brush), typeof(ChartAdornmentInfo), new PropertyMetadata(null));
        public Brush SymbolStroke { get => (Brush)GetValue(SymbolStrokeProperty); set => SetValue(SymbolStrokeProperty, value); }
        public static readonly DependencyProperty UseSeriesPaletteProperty = DependencyProperty.Register(nameof(UseSeriesPalette), typeof(bool), typeof(ChartAdornmentInfo), new PropertyMetadata(false));
        public bool UseSeriesPalette { get => (bool)GetValue(UseSeriesPaletteProperty); set => SetValue(UseSeriesPaletteProperty, value); }
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register(nameof(Background), typeof(Brush), typeof(ChartAdornmentInfo), new PropertyMetadata(null));
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register(nameof(Foreground), typeof(Brush), typeof(ChartAdornmentInfo), new PropertyMetadata(null));
        public Brush Foreground { get => (Brush)GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register(nameof(FontFamily), typeof(FontFamily), typeof(ChartAdornmentInfo), new PropertyMetadata(null));
        public FontFamily FontFamily { get => (FontFamily)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register(nameof(FontSize), typeof(double), typeof(ChartAdornmentInfo), new PropertyMetadata(12d));
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register(nameof(FontStyle), typeof(FontStyle), typeof(ChartAdornmentInfo), new PropertyMetadata(FontStyles.Normal));
        public FontStyle FontStyle { get => (FontStyle)GetValue(FontStyleProperty); set => SetValue(FontStyleProperty, value); }
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register(nameof(HorizontalAlignment), typeof(HorizontalAlignment), typeof(ChartAdornmentInfo), new PropertyMetadata(HorizontalAlignment.Center));
        public HorizontalAlignment HorizontalAlignment { get => (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); set => SetValue(HorizontalAlignmentProperty, value); }
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register(nameof(VerticalAlignment), typeof(VerticalAlignment), typeof(ChartAdornmentInfo), new PropertyMetadata(VerticalAlignment.Center));
        public VerticalAlignment VerticalAlignment { get => (VerticalAlignment)GetValue(VerticalAlignmentProperty); set => SetValue(VerticalAlignmentProperty, value); }
    }

    /// <summary>One data label of a series.</summary>
    public class ChartAdornment : DependencyObject
    {
        public object Item { get; set; }

        public ChartSeriesBase Series { get; set; }

        public double XData { get; set; }

        public double YData { get; set; }

        public Brush Foreground { get; set; }
    }

    /// <summary>A chart legend.</summary>
    public class ChartLegend : ItemsControl
    {
        public static readonly DependencyProperty DockPositionProperty = DependencyProperty.Register(nameof(DockPosition), typeof(ChartDock), typeof(ChartLegend), new PropertyMetadata(ChartDock.Top));
        public ChartDock DockPosition { get => (ChartDock)GetValue(DockPositionProperty); set => SetValue(DockPositionProperty, value); }
        public static readonly DependencyProperty LegendPositionProperty = DependencyProperty.Register(nameof(LegendPosition), typeof(LegendPosition), typeof(ChartLegend), new PropertyMetadata(LegendPosition.Outside));
        public LegendPosition LegendPosition { get => (LegendPosition)GetValue(LegendPositionProperty); set => SetValue(LegendPositionProperty, value); }
        public static readonly DependencyProperty ToggleSeriesVisibilityProperty = DependencyProperty.Register(nameof(ToggleSeriesVisibility), typeof(bool), typeof(ChartLegend), new PropertyMetadata(false));
        public bool ToggleSeriesVisibility { get => (bool)GetValue(ToggleSeriesVisibilityProperty); set => SetValue(ToggleSeriesVisibilityProperty, value); }
        public static readonly DependencyProperty CheckBoxVisibilityProperty = DependencyProperty.Register(nameof(CheckBoxVisibility), typeof(Visibility), typeof(ChartLegend), new PropertyMetadata(Visibility.Collapsed));
        public Visibility CheckBoxVisibility { get => (Visibility)GetValue(CheckBoxVisibilityProperty); set => SetValue(CheckBoxVisibilityProperty, value); }
    }

    public class ChartBehavior : DependencyObject
    {
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
        public TooltipPosition Position { get; set; }

        public Style Style { get; set; }
    }

    /// <summary>
    /// Reset has an empty body in this stub, so it leaves the axes as they are, whereas
    /// Syncfusion's ChartZoomPanBehavior.Reset returns every axis to its full range.
    /// </summary>
    public class ChartZoomPanBehavior : ChartBehavior
    {
        /// <summary>Zooms the chart's axes back out to their whole range.</summary>
        public void Reset()
        {
        }
    }

    /// <summary>Tool tip settings of chart elements.</summary>
    public class ChartTooltip : DependencyObject
    {
        public static readonly DependencyProperty ShowDurationProperty = DependencyProperty.RegisterAttached("ShowDuration", typeof(int), typeof(ChartTooltip), new PropertyMetadata(5000));
        public static void SetShowDuration(DependencyObject obj, int value) => obj.SetValue(ShowDurationProperty, value);
    }

    /// <summary>Custom brushes of a chart's palette.</summary>
    public class ChartColorModel : DependencyObject
    {
        public ChartColorModel()
        {
        }

        public ChartColorPalette Palette { get; set; }

        public ObservableCollection<Brush> CustomBrushes { get; set; } = new ObservableCollection<Brush>();

        /// <summary>The brush for the series or point at an index, repeating the palette's brushes.</summary>
        public Brush GetBrush(int index)
        {
            var brushes = GetBrushes(Palette);
            return brushes.Count == 0 || index < 0 ? null : brushes[index % brushes.Count];
        }

        /// <summary>The brushes of a palette; the custom palette gives <see cref="CustomBrushes"/>.</summary>
        public List<Brush> GetBrushes(ChartColorPalette palette)
        {
            if (palette == ChartColorPalette.Custom)
            {
                return new List<Brush>(CustomBrushes);
            }
            // Only None, AutumnBrights and FloraHues have their own lists here, and every other
            // palette, Metro included, falls through to the last list. Syncfusion gives each named
            // palette its own set of brushes. None gives an empty list, so GetBrush returns null
            // for it.
            var colors = palette switch
            {
                ChartColorPalette.None => new string[0],
                ChartColorPalette.AutumnBrights => new[] { "#FFFD8C00", "#FFE34D22", "#FFC81F1F", "#FFB01515", "#FF8C0000", "#FFEDAF00", "#FFD6941C", "#FFB86E19", "#FF9C5B1F", "#FF7A4417" },
                ChartColorPalette.FloraHues => new[] { "#FFC9E28D", "#FFA1D46C", "#FF73B44A", "#FF4E943C", "#FF2A6627", "#FFE6F2B7", "#FFB6D98B", "#FF8AC167", "#FF5FA04B", "#FF387B35" },
                _ => new[] { "#FF1BA1E2", "#FFA05000", "#FF339933", "#FFA2C139", "#FFD80073", "#FFF09609", "#FFE671B8", "#FFE51400", "#FF8CBF26", "#FF00ABA9" }
            };
            return colors.Select(c => (Brush)new SolidColorBrush((Color)ColorConverter.ConvertFromString(c))).ToList();
        }
    }

    /// <summary>Base of the sparklines.</summary>
    public class SparklineBase : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(SparklineBase), new PropertyMetadata(null));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty YBindingPathProperty = DependencyProperty.Register(nameof(YBindingPath), typeof(string), typeof(SparklineBase), new PropertyMetadata(null));
        public string YBindingPath { get => (string)GetValue(YBindingPathProperty); set => SetValue(YBindingPathProperty, value); }

        /// <summary>Raised while the mouse moves over the sparkline, with the point under it.</summary>
        public event System.EventHandler<SparklineMouseMoveEventArgs> SparklineMouseMove;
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
        public object OriginalSource { get; set; }

        public Panel RootPanel { get; set; }

        /// <summary>The point under the mouse: X along the sparkline, Y its value there.</summary>
        public Point Value { get; set; }
    }

    public class Annotation : DependencyObject
    {
        public object X1 { get; set; }

        public object Y1 { get; set; }

        public object X2 { get; set; }

        public object Y2 { get; set; }
    }

    public class TextAnnotation : Annotation
    {
        public string Text { get; set; }
    }

    public class AnnotationCollection : ObservableCollection<Annotation>
    {
    }

    public class ChartDataPoint : DependencyObject
    {
        public object Item { get; set; }
    }

    public class DataPoint : DependencyObject
    {
        public object Item { get; set; }
    }

    public class DataLabelSettings : DependencyObject
    {
    }

    public class ZoomChangedEventArgs : EventArgs
    {
        public double CurrentFactor { get; set; }
    }

    public class ZoomChangingEventArgs : ZoomChangedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class ActualRangeChangedEventArgs : EventArgs
    {
        public object ActualMinimum { get; set; }

        public object ActualMaximum { get; set; }

        public object VisibleMinimum { get; set; }

        public object VisibleMaximum { get; set; }

        public double ActualInterval { get; set; }
    }

    public class AxisLabelClickedEventArgs : EventArgs
    {
    }

    public class LabelCreatedEventArgs : EventArgs
    {
        public ChartAxisLabel AxisLabel { get; set; }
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
        Outside    }

    public enum ConnectorMode
    {
        Line,
        Bezier    }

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

    /// <summary>
    /// This stub has only Outside, whereas Syncfusion's LegendPosition also has Inside.
    /// </summary>
    public enum LegendPosition
    {
        Outside
    }

    /// <summary>
    /// This stub has only the four edges, whereas Syncfusion's ChartDock also has a Floating value.
    /// </summary>
    public enum ChartDock
    {
        Left,
        Top,
        Right,
        Bottom    }

    public enum ChartLegendIcon
    {
        None,
        Rectangle,
        Circle,
        VerticalLine,
        Diamond,
        Pentagon,
        Hexagon,
        Triangle,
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

    /// <summary>
    /// This stub has only YValue and LabelContentPath, whereas Syncfusion's LabelContent also
    /// offers other choices, such as XValue and Percentage.
    /// </summary>
    public enum LabelContent
    {
        YValue,
        LabelContentPath
    }

    public enum AxisHeaderPosition
    {
        Near,
        Far,
        Center
    }

    public enum LabelAlignment
    {
        Center,
        Start    }

    public enum BorderType
    {
        Rectangle,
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
        /// <summary>
        /// Nothing in this stub adds to this list, so Count is always 0 and enumerating gives no
        /// elements, whereas Syncfusion's recycler creates and reuses elements as a chart part is
        /// drawn.
        /// </summary>
        private readonly List<T> rtElements = new List<T>();

        public int Count => rtElements.Count;

        public T this[int index] => rtElements[index];

        public IEnumerator<T> GetEnumerator() => rtElements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
