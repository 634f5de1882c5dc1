// Stand-in for Syncfusion.UI.Xaml.Maps: shape file layers and settings with the members the program's
// code uses; no drawing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Maps
{
    /// <summary>A map layer read from a shape file.</summary>
    public class ShapeFileLayer : ItemsControl
    {
        public static readonly DependencyProperty UriProperty = DependencyProperty.Register(nameof(Uri), typeof(string), typeof(ShapeFileLayer), new PropertyMetadata(null));
        public string Uri { get => (string)GetValue(UriProperty); set => SetValue(UriProperty, value); }
    }

    /// <summary>A layer of shapes given by points.</summary>
    public class SubShapeFileLayer : ItemsControl
    {
        public static readonly DependencyProperty ShapeTypeProperty = DependencyProperty.Register(nameof(ShapeType), typeof(ShapeType), typeof(SubShapeFileLayer), new PropertyMetadata(ShapeType.Polygon));
        public ShapeType ShapeType { get => (ShapeType)GetValue(ShapeTypeProperty); set => SetValue(ShapeTypeProperty, value); }
        public static readonly DependencyProperty ShapeSettingsProperty = DependencyProperty.Register(nameof(ShapeSettings), typeof(ShapeSetting), typeof(SubShapeFileLayer), new PropertyMetadata(null));
        public ShapeSetting ShapeSettings { get => (ShapeSetting)GetValue(ShapeSettingsProperty); set => SetValue(ShapeSettingsProperty, value); }

        public ObservableCollection<Point> Points { get; set; } = new ObservableCollection<Point>();
    }

    /// <summary>The look of a layer's shapes.</summary>
    public class ShapeSetting : DependencyObject
    {
        public static readonly DependencyProperty ShapeFillProperty = DependencyProperty.Register(nameof(ShapeFill), typeof(Brush), typeof(ShapeSetting), new PropertyMetadata(null));
        public Brush ShapeFill { get => (Brush)GetValue(ShapeFillProperty); set => SetValue(ShapeFillProperty, value); }
    }

    public enum ShapeType
    {
        Polygon    }
}
