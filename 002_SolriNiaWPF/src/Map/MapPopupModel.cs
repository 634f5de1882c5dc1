/*
 * Pairs a theme item, fixed at construction, with a result that starts null and a key-figure index
 * that starts at 0.
 */
using CalvoVia.AllPower;
using CalvoVia.Themes;

namespace SolriNia.WPF.Map
{
    public class MapPopupModel
    {
        public MapPopupModel(LanravanThemeItem pmLanravanThemeItem)
        {
            LanravanThemeItem = pmLanravanThemeItem;
            AllPowerResult = null;
            IndexKeyFigure = 0;
        }

        public LanravanThemeItem LanravanThemeItem { get; }

        public AllPowerResult AllPowerResult { get; set; }

        public int IndexKeyFigure { get; set; }
    }
}
