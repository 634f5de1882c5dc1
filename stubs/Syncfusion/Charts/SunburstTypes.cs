// Stand-in for Syncfusion.UI.Xaml.SunburstChart: plain controls and data holders with the members the
// program's code uses; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.SunburstChart
{
    /// <summary>A sunburst chart stand-in.</summary>
    public class SfSunburstChart : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(SfSunburstChart), new PropertyMetadata(null));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty ValueMemberPathProperty = DependencyProperty.Register(nameof(ValueMemberPath), typeof(string), typeof(SfSunburstChart), new PropertyMetadata(null));
        public string ValueMemberPath { get => (string)GetValue(ValueMemberPathProperty); set => SetValue(ValueMemberPathProperty, value); }
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object), typeof(SfSunburstChart), new PropertyMetadata(null));
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public static readonly DependencyProperty LegendProperty = DependencyProperty.Register(nameof(Legend), typeof(SunburstLegend), typeof(SfSunburstChart), new PropertyMetadata(null));
        public SunburstLegend Legend { get => (SunburstLegend)GetValue(LegendProperty); set => SetValue(LegendProperty, value); }
        public static readonly DependencyProperty PaletteProperty = DependencyProperty.Register(nameof(Palette), typeof(SunburstColorPalette), typeof(SfSunburstChart), new PropertyMetadata(SunburstColorPalette.Metro));
        public SunburstColorPalette Palette { get => (SunburstColorPalette)GetValue(PaletteProperty); set => SetValue(PaletteProperty, value); }
        public static readonly DependencyProperty ColorModelProperty = DependencyProperty.Register(nameof(ColorModel), typeof(SunburstColorModel), typeof(SfSunburstChart), new PropertyMetadata(null));
        public SunburstColorModel ColorModel { get => (SunburstColorModel)GetValue(ColorModelProperty); set => SetValue(ColorModelProperty, value); }
        public static readonly DependencyProperty DataLabelInfoProperty = DependencyProperty.Register(nameof(DataLabelInfo), typeof(SunburstDataLabelInfo), typeof(SfSunburstChart), new PropertyMetadata(null));
        public SunburstDataLabelInfo DataLabelInfo { get => (SunburstDataLabelInfo)GetValue(DataLabelInfoProperty); set => SetValue(DataLabelInfoProperty, value); }
        public static readonly DependencyProperty InnerRadiusProperty = DependencyProperty.Register(nameof(InnerRadius), typeof(double), typeof(SfSunburstChart), new PropertyMetadata(0.25d));
        public double InnerRadius { get => (double)GetValue(InnerRadiusProperty); set => SetValue(InnerRadiusProperty, value); }

        public ObservableCollection<SunburstHierarchicalLevel> Levels { get; } = new ObservableCollection<SunburstHierarchicalLevel>();

        public ObservableCollection<SunburstBehavior> Behaviors { get; } = new ObservableCollection<SunburstBehavior>();
    }

    public class SunburstLegend : ItemsControl
    {
        public static readonly DependencyProperty DockPositionProperty = DependencyProperty.Register(nameof(DockPosition), typeof(ChartDock), typeof(SunburstLegend), new PropertyMetadata(ChartDock.Top));
        public ChartDock DockPosition { get => (ChartDock)GetValue(DockPositionProperty); set => SetValue(DockPositionProperty, value); }
    }

    /// <summary>A drawn slice of a sunburst.</summary>
    public class SunburstSegment : DependencyObject
    {
        public object Category { get; set; }

        public double Value { get; set; }
    }

    public class SunburstBehavior : DependencyObject
    {
    }

    /// <summary>
    /// Behaviors added to the chart are only stored in this stub, so no tooltip ever opens and
    /// ShowToolTip, ShowDuration and ToolTipTemplate have no effect, unlike Syncfusion's sunburst
    /// tooltip behavior, which shows the template over the segment under the pointer.
    /// </summary>
    public class SunburstToolTipBehavior : SunburstBehavior
    {
        public bool ShowToolTip { get; set; } = true;

        public int ShowDuration { get; set; } = 5000;

        public DataTemplate ToolTipTemplate { get; set; }
    }

    /// <summary>One ring of a sunburst, grouped by a member.</summary>
    public class SunburstHierarchicalLevel : DependencyObject
    {
        public string GroupMemberPath { get; set; }
    }

    /// <summary>The data labels of a sunburst.</summary>
    public class SunburstDataLabelInfo : DependencyObject
    {
        public bool ShowLabel { get; set; }

        public FontFamily FontFamily { get; set; }

        public double FontSize { get; set; } = 12d;

        public FontWeight FontWeight { get; set; } = FontWeights.Normal;

        public Brush Foreground { get; set; }
    }

    public class SunburstColorModel : DependencyObject
    {
        public ObservableCollection<Brush> CustomBrushes { get; set; } = new ObservableCollection<Brush>();
    }

    public enum SunburstColorPalette
    {
        Metro,
        Custom
    }

    public enum ChartDock
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
