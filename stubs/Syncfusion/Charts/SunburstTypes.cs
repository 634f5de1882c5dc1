// Stand-in for Syncfusion.UI.Xaml.SunburstChart: plain controls and data holders with the members the program's code uses; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.SunburstChart
{
    public class SfSunburstChart : Control
    {
    }

    public class SunburstLegend : ItemsControl
    {
    }

    public class SunburstSegment : DependencyObject
    {
    }

    public class SunburstToolTipBehavior : DependencyObject
    {
    }

    public class SunburstHierarchicalLevel : DependencyObject
    {
    }

    public class SunburstDataLabelInfo : DependencyObject
    {
    }

    public class SunburstColorModel : DependencyObject
    {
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
