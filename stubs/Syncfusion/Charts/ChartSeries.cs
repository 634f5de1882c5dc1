// Stand-in for the series classes of Syncfusion.UI.Xaml.Charts: plain controls with the properties the
// program's code and XAML set; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Charts
{
    /// <summary>Base of every chart series.</summary>
    public abstract class ChartSeriesBase : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeriesBase), new PropertyMetadata(null));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty XBindingPathProperty = DependencyProperty.Register(nameof(XBindingPath), typeof(string), typeof(ChartSeriesBase), new PropertyMetadata(null));
        public string XBindingPath { get => (string)GetValue(XBindingPathProperty); set => SetValue(XBindingPathProperty, value); }
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(string), typeof(ChartSeriesBase), new PropertyMetadata(null));
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public static readonly DependencyProperty InteriorProperty = DependencyProperty.Register(nameof(Interior), typeof(Brush), typeof(ChartSeriesBase), new PropertyMetadata(null));
        public Brush Interior { get => (Brush)GetValue(InteriorProperty); set => SetValue(InteriorProperty, value); }
        public static readonly DependencyProperty ShowTooltipProperty = DependencyProperty.Register(nameof(ShowTooltip), typeof(bool), typeof(ChartSeriesBase), new PropertyMetadata(false));
        public bool ShowTooltip { get => (bool)GetValue(ShowTooltipProperty); set => SetValue(ShowTooltipProperty, value); }
        public static readonly DependencyProperty VisibilityOnLegendProperty = DependencyProperty.Register(nameof(VisibilityOnLegend), typeof(Visibility), typeof(ChartSeriesBase), new PropertyMetadata(Visibility.Visible));
        public Visibility VisibilityOnLegend { get => (Visibility)GetValue(VisibilityOnLegendProperty); set => SetValue(VisibilityOnLegendProperty, value); }
        public static readonly DependencyProperty PaletteProperty = DependencyProperty.Register(nameof(Palette), typeof(ChartColorPalette), typeof(ChartSeriesBase), new PropertyMetadata(ChartColorPalette.None));
        public ChartColorPalette Palette { get => (ChartColorPalette)GetValue(PaletteProperty); set => SetValue(PaletteProperty, value); }
        public static readonly DependencyProperty ColorModelProperty = DependencyProperty.Register(nameof(ColorModel), typeof(ChartColorModel), typeof(ChartSeriesBase), new PropertyMetadata(null));
        public ChartColorModel ColorModel { get => (ChartColorModel)GetValue(ColorModelProperty); set => SetValue(ColorModelProperty, value); }
        public static readonly DependencyProperty TooltipTemplateProperty = DependencyProperty.Register(nameof(TooltipTemplate), typeof(DataTemplate), typeof(ChartSeriesBase), new PropertyMetadata(null));
        public DataTemplate TooltipTemplate { get => (DataTemplate)GetValue(TooltipTemplateProperty); set => SetValue(TooltipTemplateProperty, value); }
        public static readonly DependencyProperty LegendIconProperty = DependencyProperty.Register(nameof(LegendIcon), typeof(ChartLegendIcon), typeof(ChartSeriesBase), new PropertyMetadata(ChartLegendIcon.SeriesType));
        public ChartLegendIcon LegendIcon { get => (ChartLegendIcon)GetValue(LegendIconProperty); set => SetValue(LegendIconProperty, value); }
        public static readonly DependencyProperty LegendIconTemplateProperty = DependencyProperty.Register(nameof(LegendIconTemplate), typeof(DataTemplate), typeof(ChartSeriesBase), new PropertyMetadata(null));
        public DataTemplate LegendIconTemplate { get => (DataTemplate)GetValue(LegendIconTemplateProperty); set => SetValue(LegendIconTemplateProperty, value); }
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(ChartSeriesBase), new PropertyMetadata(1d));
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public static readonly DependencyProperty StrokeDashArrayProperty = DependencyProperty.Register(nameof(StrokeDashArray), typeof(DoubleCollection), typeof(ChartSeriesBase), new PropertyMetadata(null));
        public DoubleCollection StrokeDashArray { get => (DoubleCollection)GetValue(StrokeDashArrayProperty); set => SetValue(StrokeDashArrayProperty, value); }

        /// <summary>The drawn parts of the series.</summary>
        protected ObservableCollection<ChartSegment> Segments { get; } = new ObservableCollection<ChartSegment>();

        /// <summary>The data labels of the series.</summary>
        public ObservableCollection<ChartAdornment> Adornments { get; } = new ObservableCollection<ChartAdornment>();

        /// <summary>Makes a segment of the series' kind.</summary>
        protected virtual ChartSegment CreateSegment() => new ChartSegment { Series = this };
        public static readonly DependencyProperty ShowEmptyPointsProperty = DependencyProperty.Register(nameof(ShowEmptyPoints), typeof(bool), typeof(ChartSeriesBase), new PropertyMetadata(false));
        public bool ShowEmptyPoints { get => (bool)GetValue(ShowEmptyPointsProperty); set => SetValue(ShowEmptyPointsProperty, value); }

        /// <summary>The number of data points: the items of ItemsSource.</summary>
        public int DataCount
        {
            get
            {
                int count = 0;
                if (ItemsSource != null)
                {
                    foreach (object item in ItemsSource)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
    }

    /// <summary>A series of a chart.</summary>
    public abstract class ChartSeries : ChartSeriesBase
    {
    }

    /// <summary>One entry of a chart legend.</summary>
    public class LegendItem : DependencyObject, INotifyPropertyChanged
    {
        private string rtLabel;

        public string Label
        {
            get => rtLabel;
            set
            {
                rtLabel = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Label)));
            }
        }

        public ChartSeries Series { get; set; }

        /// <summary>
        /// Only Label raises PropertyChanged here. Changes to this and the icon and opacity
        /// properties below reach no binding, unlike the library's legend item, which notifies for
        /// them.
        /// </summary>
        public Brush Interior { get; set; }

        public double IconWidth { get; set; } = 8d;

        public double IconHeight { get; set; } = 8d;

        public Visibility IconVisibility { get; set; } = Visibility.Visible;

        public double Opacity { get; set; } = 1d;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
