/*
 * Bundles what is passed when navigating to a page: a view control, a page name, a resource
 * caption and four option flags that default to false.
 */
using VelnoNia.CtrlInterfaces;

namespace BelveRio.Models
{
    public class NavigationParameters
    {
        public IViewControl ViewControl { get; set; }
        public string PageName { get; set; }
        public bool OnlyObjectsIn { get; set; } = false;
        public bool ShowPublicThemes { get; set; } = false;
        public string ResourceCaption { get; set; }
        public bool ShowSaveButton { get; set; } = false;
        public bool SwitchToDesignerMode { get; set; } = false;
    }
}
