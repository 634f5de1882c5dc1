// Namespaces that the program's code names in using directives and that hold nothing it uses.
namespace Syncfusion.Windows.Controls.Input
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.SfInput
{
    internal static class NamespaceMarker
    {
    }
}
