// Stand-in for the series classes of Syncfusion.UI.Xaml.Charts: plain controls with the properties the
// program's code and XAML set; no drawing.
using System.Collections;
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
        public static readonly DependencyProperty IsSeriesVisibleProperty = DependencyProperty.Register(nameof(IsSeriesVisible), typeof(bool), typeof(ChartSeriesBase), new PropertyMetadata(true));
        public bool IsSeriesVisible { get => (bool)GetValue(IsSeriesVisibleProperty); set => SetValue(IsSeriesVisibleProperty, value); }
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

        public Brush Interior { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
