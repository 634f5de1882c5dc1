// Stand-in for the DevExpress namespaces that the program's files import but use no type of:
// DevExpress.Xpf.Grid.LightweightTreeGrid.Native, DevExpress.Utils, DevExpress.Data.Utils.ServiceModel and
// DevExpress.XtraPrinting.Native (Graphic and Table views of 002), which bring their parents DevExpress.Xpf.Grid
// and DevExpress.XtraPrinting. DevExpress.Xpf.Editors.Helpers (ConfiguratorPerformance of 003) holds
// ObjectToDoubleConverter.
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

namespace DevExpress.XtraPrinting.Native
{
    internal static class NamespaceHolder
    {
    }
}
