// Stand-in for Syncfusion namespaces that the program's code names in using directives but takes nothing from.
namespace Syncfusion.ComponentModel
{
    /// <summary>
    /// Each of these namespaces holds only an empty internal marker class here, so a using
    /// directive for it compiles, but no Syncfusion type from it can be named.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Data.Models
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Edit.Wpf
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Grid
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.GridExcelConverter.WPF
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Pdf.Graphics
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.PdfExport
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Shared
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.StarModernTheme.WPF
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.UI.Xaml.Charts.Helpers
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.UI.Xaml.Charts.Model
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.UI.Xaml.Charts.Palette
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.UI.Xaml.TreeMap
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.UI.Xaml.TreeNavigator
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.Cells.CellRenderers
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.ColorUI
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.ComponentModel
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.Gantt
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.Grid.ConditionalCells
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.Grid.Converter
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.Ribbon
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.RichTextBoxAdv
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.ScrollAxis
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Controls.TreeGrid
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.PresentationRuntime
{
    internal static class NamespaceMarker
    {
    }
}
namespace Syncfusion.Windows.Tools.Range
{
    internal static class NamespaceMarker
    {
    }
}
