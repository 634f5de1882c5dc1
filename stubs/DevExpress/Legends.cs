// Stand-in for the DevExpress.Xpf.Map legends: plain controls with the header, corner and layer
// that the map view sets; they draw nothing.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DevExpress.Xpf.Map
{
    public class MapDependencyObjectCollectionBase<T> : Collection<T>
    {
    }

    public class MapLegendCollection : MapDependencyObjectCollectionBase<MapLegendBase>
    {
    }

    public enum LegendAlignment
    {
        TopRight,
    }

    public abstract class MapLegendBase : Control
    {
        public object Header { get; set; }

        public LegendAlignment Alignment { get; set; }
    }

    public abstract class ItemsLayerLegend : MapLegendBase
    {
        public LayerBase Layer { get; set; }
    }

    public class ColorListLegend : ItemsLayerLegend
    {
    }
}
