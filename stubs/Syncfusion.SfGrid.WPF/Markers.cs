// Stand-in for Syncfusion namespaces that the program's code names in using directives but takes nothing from.
namespace Syncfusion.UI.Xaml.Grid.IGCommands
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
