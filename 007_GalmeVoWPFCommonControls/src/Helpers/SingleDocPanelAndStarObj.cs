/*
 * Bundles a star object, an IsActual flag and a theme item into one plain property holder.
 */
using VelnoNia.PresInterfaces;
using CalvoVia.Themes;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class SingleDocPanelAndStarObj
    {
        public IStarObj SingleStarObj { get; set; }

        public bool IsActual { get; set; }

        public LanravanThemeItem LanravanThemeItem { get; set; }
    }
}
