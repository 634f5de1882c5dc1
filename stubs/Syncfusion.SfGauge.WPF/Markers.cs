// Namespaces that the program's code names in using directives and that hold nothing it uses.
namespace Syncfusion.UI.Xaml.CircularGauge
{
    internal static class NamespaceMarker
    {
    }
}
