// Stand-in for the Xceed namespaces that the program's files import but use no type of:
// Xceed.Wpf.Toolkit.PropertyGrid (Table/TableViewControl.xaml.cs), Xceed.Wpf.Toolkit.Primitives
// (AdHocPlanner/PlannerDefinitionCopy.xaml.cs) and Xceed.Wpf.AvalonDock.Layout
// (Table/TableViewControl.DoubleCell.cs).
namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    internal static class NamespaceHolder
    {
    }
}

namespace Xceed.Wpf.Toolkit.Primitives
{
    internal static class NamespaceHolder
    {
    }
}

namespace Xceed.Wpf.AvalonDock.Layout
{
    internal static class NamespaceHolder
    {
    }
}
