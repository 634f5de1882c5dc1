/*
 * Exposes fixed single-character strings as read-only instance properties, one per command, so a
 * caller needs an instance to read them; each getter returns the same literal on every call.
 */
namespace GalmeVo.WPF.StaticHelpers
{
    /// <summary>
    /// https://docs.microsoft.com/en-us/windows/uwp/style/segoe-ui-symbol-font
    /// </summary>
    public class IconHelper
    {
        public string ShowHideDesigner { get => "\uF259"; }
        public string ToggleDesignerMode { get => "\uF246"; }
        public string SaveAs { get => "\uE792"; }
        public string Remove { get => "\uE74D"; }
        public string Backup { get => "\uEA35"; }
        public string ImportDashbboardPage { get => "\uE8B5"; }
        public string SortDashboardTilesAZ { get => "\uE74B"; }
        public string SortDashboardTilesZA { get => "\uE74A"; }
        public string CopyDashboardName { get => "\uE8C8"; }
        public string ShowDashboardComment { get => "\uE8BD"; }
        public string ShowDashboardDevComment { get => "\uE943"; }
    }
}
