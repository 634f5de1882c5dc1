// Stand-in for Syncfusion.UI.Xaml.Gauges: plain controls and data holders with the members the program's code and XAML use; no drawing.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Gauges
{
    public class SfCircularGauge : Control
    {
    }

    public class CircularScale : Control
    {
    }

    public class CircularPointer : Control
    {
    }

    public class CircularRange : Control
    {
    }

    public class SfLinearGauge : Control
    {
    }

    public class LinearScale : Control
    {
    }

    public class LinearPointer : Control
    {
    }

    public class LinearRange : Control
    {
    }

    public class LinearRangeCollection : ObservableCollection<LinearRange>
    {
    }

    public enum PointerType
    {
        NeedlePointer,
        RangePointer,
        SymbolPointer
    }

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
        Above,
        Below,
        Cross,
        Center
    }

}
