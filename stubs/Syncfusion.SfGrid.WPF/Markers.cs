// Namespaces that the program's code names in using directives and that hold nothing it uses.
namespace Syncfusion.UI.Xaml.Grid.IGCommands
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.UI.Xaml.Utility
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.SfGrid.WPF
{
    internal static class NamespaceMarker
    {
    }
}
