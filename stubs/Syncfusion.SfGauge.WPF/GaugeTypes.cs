// Stand-in for Syncfusion.UI.Xaml.Gauges: circular and linear gauges, scales, pointers and ranges with the
// members the program's code and XAML use; no drawing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Gauges
{
    /// <summary>A circular gauge stand-in.</summary>
    public class SfCircularGauge : Control
    {
        public ObservableCollection<CircularScale> Scales { get; set; } = new ObservableCollection<CircularScale>();
    }

    public class CircularScale : Control
    {
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register(nameof(StartValue), typeof(double), typeof(CircularScale), new PropertyMetadata(0d));
        public double StartValue { get => (double)GetValue(StartValueProperty); set => SetValue(StartValueProperty, value); }
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register(nameof(EndValue), typeof(double), typeof(CircularScale), new PropertyMetadata(100d));
        public double EndValue { get => (double)GetValue(EndValueProperty); set => SetValue(EndValueProperty, value); }
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(nameof(Interval), typeof(double), typeof(CircularScale), new PropertyMetadata(10d));
        public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(nameof(StartAngle), typeof(double), typeof(CircularScale), new PropertyMetadata(130d));
        public double StartAngle { get => (double)GetValue(StartAngleProperty); set => SetValue(StartAngleProperty, value); }
        public static readonly DependencyProperty SweepAngleProperty = DependencyProperty.Register(nameof(SweepAngle), typeof(double), typeof(CircularScale), new PropertyMetadata(280d));
        public double SweepAngle { get => (double)GetValue(SweepAngleProperty); set => SetValue(SweepAngleProperty, value); }
        public static readonly DependencyProperty RimStrokeThicknessProperty = DependencyProperty.Register(nameof(RimStrokeThickness), typeof(double), typeof(CircularScale), new PropertyMetadata(1d));
        public double RimStrokeThickness { get => (double)GetValue(RimStrokeThicknessProperty); set => SetValue(RimStrokeThicknessProperty, value); }
        public static readonly DependencyProperty LabelPositionProperty = DependencyProperty.Register(nameof(LabelPosition), typeof(LabelPosition), typeof(CircularScale), new PropertyMetadata(LabelPosition.Default));
        public LabelPosition LabelPosition { get => (LabelPosition)GetValue(LabelPositionProperty); set => SetValue(LabelPositionProperty, value); }
        public static readonly DependencyProperty LabelStrokeProperty = DependencyProperty.Register(nameof(LabelStroke), typeof(Brush), typeof(CircularScale), new PropertyMetadata(null));
        public Brush LabelStroke { get => (Brush)GetValue(LabelStrokeProperty); set => SetValue(LabelStrokeProperty, value); }

        public TickSetting MajorTickSettings { get; set; } = new TickSetting();

        public MinorTickSetting MinorTickSettings { get; set; } = new MinorTickSetting();

        public ObservableCollection<CircularPointer> Pointers { get; set; } = new ObservableCollection<CircularPointer>();

        public ObservableCollection<CircularRange> Ranges { get; set; } = new ObservableCollection<CircularRange>();
    }

    public class CircularPointer : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(CircularPointer), new PropertyMetadata(0d));
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public static readonly DependencyProperty PointerTypeProperty = DependencyProperty.Register(nameof(PointerType), typeof(PointerType), typeof(CircularPointer), new PropertyMetadata(PointerType.NeedlePointer));
        public PointerType PointerType { get => (PointerType)GetValue(PointerTypeProperty); set => SetValue(PointerTypeProperty, value); }
        public static readonly DependencyProperty NeedlePointerTypeProperty = DependencyProperty.Register(nameof(NeedlePointerType), typeof(NeedlePointerType), typeof(CircularPointer), new PropertyMetadata(NeedlePointerType.Rectangle));
        public NeedlePointerType NeedlePointerType { get => (NeedlePointerType)GetValue(NeedlePointerTypeProperty); set => SetValue(NeedlePointerTypeProperty, value); }
        public static readonly DependencyProperty NeedlePointerStrokeProperty = DependencyProperty.Register(nameof(NeedlePointerStroke), typeof(Brush), typeof(CircularPointer), new PropertyMetadata(null));
        public Brush NeedlePointerStroke { get => (Brush)GetValue(NeedlePointerStrokeProperty); set => SetValue(NeedlePointerStrokeProperty, value); }
        public static readonly DependencyProperty NeedleLengthFactorProperty = DependencyProperty.Register(nameof(NeedleLengthFactor), typeof(double), typeof(CircularPointer), new PropertyMetadata(0.75d));
        public double NeedleLengthFactor { get => (double)GetValue(NeedleLengthFactorProperty); set => SetValue(NeedleLengthFactorProperty, value); }
        public static readonly DependencyProperty KnobFillProperty = DependencyProperty.Register(nameof(KnobFill), typeof(Brush), typeof(CircularPointer), new PropertyMetadata(null));
        public Brush KnobFill { get => (Brush)GetValue(KnobFillProperty); set => SetValue(KnobFillProperty, value); }
        public static readonly DependencyProperty KnobRadiusFactorProperty = DependencyProperty.Register(nameof(KnobRadiusFactor), typeof(double), typeof(CircularPointer), new PropertyMetadata(0.1d));
        public double KnobRadiusFactor { get => (double)GetValue(KnobRadiusFactorProperty); set => SetValue(KnobRadiusFactorProperty, value); }
        public static readonly DependencyProperty EnableAnimationProperty = DependencyProperty.Register(nameof(EnableAnimation), typeof(bool), typeof(CircularPointer), new PropertyMetadata(true));
        public bool EnableAnimation { get => (bool)GetValue(EnableAnimationProperty); set => SetValue(EnableAnimationProperty, value); }
    }

    public class CircularRange : Control
    {
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register(nameof(StartValue), typeof(double), typeof(CircularRange), new PropertyMetadata(0d));
        public double StartValue { get => (double)GetValue(StartValueProperty); set => SetValue(StartValueProperty, value); }
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register(nameof(EndValue), typeof(double), typeof(CircularRange), new PropertyMetadata(0d));
        public double EndValue { get => (double)GetValue(EndValueProperty); set => SetValue(EndValueProperty, value); }
        public static readonly DependencyProperty StartWidthProperty = DependencyProperty.Register(nameof(StartWidth), typeof(double), typeof(CircularRange), new PropertyMetadata(10d));
        public double StartWidth { get => (double)GetValue(StartWidthProperty); set => SetValue(StartWidthProperty, value); }
        public static readonly DependencyProperty EndWidthProperty = DependencyProperty.Register(nameof(EndWidth), typeof(double), typeof(CircularRange), new PropertyMetadata(10d));
        public double EndWidth { get => (double)GetValue(EndWidthProperty); set => SetValue(EndWidthProperty, value); }
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(CircularRange), new PropertyMetadata(null));
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    }

    /// <summary>A linear gauge stand-in.</summary>
    public class SfLinearGauge : Control
    {
        public static readonly DependencyProperty MainScaleProperty = DependencyProperty.Register(nameof(MainScale), typeof(LinearScale), typeof(SfLinearGauge), new PropertyMetadata(null));
        public LinearScale MainScale { get => (LinearScale)GetValue(MainScaleProperty); set => SetValue(MainScaleProperty, value); }
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(SfLinearGauge), new PropertyMetadata(Orientation.Horizontal));
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    }

    public class LinearScale : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(LinearScale), new PropertyMetadata(0d));
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(LinearScale), new PropertyMetadata(100d));
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(nameof(Interval), typeof(double), typeof(LinearScale), new PropertyMetadata(10d));
        public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
        public static readonly DependencyProperty MinorTicksPerIntervalProperty = DependencyProperty.Register(nameof(MinorTicksPerInterval), typeof(int), typeof(LinearScale), new PropertyMetadata(0));
        public int MinorTicksPerInterval { get => (int)GetValue(MinorTicksPerIntervalProperty); set => SetValue(MinorTicksPerIntervalProperty, value); }
        public static readonly DependencyProperty ScaleBarSizeProperty = DependencyProperty.Register(nameof(ScaleBarSize), typeof(double), typeof(LinearScale), new PropertyMetadata(10d));
        public double ScaleBarSize { get => (double)GetValue(ScaleBarSizeProperty); set => SetValue(ScaleBarSizeProperty, value); }

        public ObservableCollection<LinearPointer> Pointers { get; set; } = new ObservableCollection<LinearPointer>();

        public LinearRangeCollection Ranges { get; set; } = new LinearRangeCollection();
    }

    public class LinearPointer : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(LinearPointer), new PropertyMetadata(0d));
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public static readonly DependencyProperty PointerTypeProperty = DependencyProperty.Register(nameof(PointerType), typeof(LinearPointerType), typeof(LinearPointer), new PropertyMetadata(LinearPointerType.BarPointer));
        public LinearPointerType PointerType { get => (LinearPointerType)GetValue(PointerTypeProperty); set => SetValue(PointerTypeProperty, value); }
        public static readonly DependencyProperty BarPointerStrokeProperty = DependencyProperty.Register(nameof(BarPointerStroke), typeof(Brush), typeof(LinearPointer), new PropertyMetadata(null));
        public Brush BarPointerStroke { get => (Brush)GetValue(BarPointerStrokeProperty); set => SetValue(BarPointerStrokeProperty, value); }
        public static readonly DependencyProperty BarPointerStrokeThicknessProperty = DependencyProperty.Register(nameof(BarPointerStrokeThickness), typeof(double), typeof(LinearPointer), new PropertyMetadata(5d));
        public double BarPointerStrokeThickness { get => (double)GetValue(BarPointerStrokeThicknessProperty); set => SetValue(BarPointerStrokeThicknessProperty, value); }
        public static readonly DependencyProperty SymbolPointerHeightProperty = DependencyProperty.Register(nameof(SymbolPointerHeight), typeof(double), typeof(LinearPointer), new PropertyMetadata(10d));
        public double SymbolPointerHeight { get => (double)GetValue(SymbolPointerHeightProperty); set => SetValue(SymbolPointerHeightProperty, value); }
        public static readonly DependencyProperty SymbolPointerWidthProperty = DependencyProperty.Register(nameof(SymbolPointerWidth), typeof(double), typeof(LinearPointer), new PropertyMetadata(10d));
        public double SymbolPointerWidth { get => (double)GetValue(SymbolPointerWidthProperty); set => SetValue(SymbolPointerWidthProperty, value); }
        public static readonly DependencyProperty SymbolPointerPositionProperty = DependencyProperty.Register(nameof(SymbolPointerPosition), typeof(LinearSymbolPointersPosition), typeof(LinearPointer), new PropertyMetadata(LinearSymbolPointersPosition.Below));
        public LinearSymbolPointersPosition SymbolPointerPosition { get => (LinearSymbolPointersPosition)GetValue(SymbolPointerPositionProperty); set => SetValue(SymbolPointerPositionProperty, value); }
        public static readonly DependencyProperty SymbolPointerStrokeProperty = DependencyProperty.Register(nameof(SymbolPointerStroke), typeof(Brush), typeof(LinearPointer), new PropertyMetadata(null));
        public Brush SymbolPointerStroke { get => (Brush)GetValue(SymbolPointerStrokeProperty); set => SetValue(SymbolPointerStrokeProperty, value); }
    }

    public class LinearRange : Control
    {
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register(nameof(StartValue), typeof(double), typeof(LinearRange), new PropertyMetadata(0d));
        public double StartValue { get => (double)GetValue(StartValueProperty); set => SetValue(StartValueProperty, value); }
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register(nameof(EndValue), typeof(double), typeof(LinearRange), new PropertyMetadata(0d));
        public double EndValue { get => (double)GetValue(EndValueProperty); set => SetValue(EndValueProperty, value); }
        public static readonly DependencyProperty StartWidthProperty = DependencyProperty.Register(nameof(StartWidth), typeof(double), typeof(LinearRange), new PropertyMetadata(10d));
        public double StartWidth { get => (double)GetValue(StartWidthProperty); set => SetValue(StartWidthProperty, value); }
        public static readonly DependencyProperty EndWidthProperty = DependencyProperty.Register(nameof(EndWidth), typeof(double), typeof(LinearRange), new PropertyMetadata(10d));
        public double EndWidth { get => (double)GetValue(EndWidthProperty); set => SetValue(EndWidthProperty, value); }
        public static readonly DependencyProperty RangeStrokeProperty = DependencyProperty.Register(nameof(RangeStroke), typeof(Brush), typeof(LinearRange), new PropertyMetadata(null));
        public Brush RangeStroke { get => (Brush)GetValue(RangeStrokeProperty); set => SetValue(RangeStrokeProperty, value); }
    }

    public class LinearRangeCollection : ObservableCollection<LinearRange>
    {
    }

    /// <summary>The look of a scale's ticks.</summary>
    public class TickSetting : DependencyObject
    {
        public double Length { get; set; } = 10d;

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; } = 1d;
    }

    public class MinorTickSetting : TickSetting
    {
    }

    public enum LabelPosition
    {
        Default,
        Inside,
        Custom
    }

    public enum PointerType
    {
        /// <summary>
        /// Only NeedlePointer exists in this stub's enum, unlike Syncfusion's PointerType, which
        /// also has RangePointer and SymbolPointer, so code or XAML that names either of those
        /// fails here.
        /// </summary>
        NeedlePointer    }

    public enum LinearPointerType
    {
        BarPointer,
        SymbolPointer
    }

    public enum NeedlePointerType
    {
        Rectangle,
        Triangle,
        Tapered,
        Arrow,
        Image
    }

    public enum LinearSymbolPointersPosition
    {
        Below,
        Cross,
        Center
    }
}
