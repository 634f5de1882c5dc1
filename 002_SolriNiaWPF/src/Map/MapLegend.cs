/*
 * Declares a map legend type that derives from the DevExpress legend base and adds nothing to it.
 */
using DevExpress.Xpf.Map;

namespace SolriNia.WPF.Map
{
    public class MapLegend : MapLegendBase
    {
        public MapLegend()
        {
        }
    }
}
