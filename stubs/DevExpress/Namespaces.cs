// Stand-in for the DevExpress namespaces that the program's files import but use no type of:
// DevExpress.Xpf.Grid, DevExpress.Xpf.Grid.LightweightTreeGrid.Native, DevExpress.Utils,
// DevExpress.Data.Utils.ServiceModel, DevExpress.XtraPrinting, DevExpress.XtraPrinting.Native
// (Graphic and Table views of 002) and DevExpress.Xpf.Editors.Helpers (ConfiguratorPerformance
// of 003).
namespace DevExpress.Xpf.Grid
{
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.Xpf.Grid.LightweightTreeGrid.Native
{
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.Utils
{
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.Data.Utils.ServiceModel
{
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.XtraPrinting
{
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.XtraPrinting.Native
{
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.Xpf.Editors.Helpers
{
    internal static class NamespaceHolder
    {
    }
}
