// Stand-in for Syncfusion namespaces that the program's code names in using directives but takes nothing from.
namespace Syncfusion.UI.Xaml.CircularGauge
{
    internal static class NamespaceMarker
    {
    }
}
