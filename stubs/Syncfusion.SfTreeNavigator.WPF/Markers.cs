// Namespaces that the program's code names in using directives and that hold nothing it uses.
namespace Syncfusion.Windows.Controls.Navigation
{
    internal static class NamespaceMarker
    {
    }
}
