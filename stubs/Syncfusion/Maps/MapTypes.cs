// Stand-in for Syncfusion.UI.Xaml.Maps: plain controls and data holders with the members the program's code uses; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Maps
{
    public class ShapeFileLayer : ItemsControl
    {
    }

    public class SubShapeFileLayer : ItemsControl
    {
    }

    public class ShapeSetting : DependencyObject
    {
    }

    public enum ShapeType
    {
        Polygon,
        Polyline,
        Point
    }

}
