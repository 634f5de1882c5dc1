/*
 * An immutable set of three strings, set once in the constructor, that names a map polygon, its
 * layer and its data value.
 */
namespace SolriNia.WPF.Map
{
    public class MapPolygonTag
    {
        public MapPolygonTag(string pmLayerName, string pmName, string pmDataValueString)
        {
            LayerName = pmLayerName;
            Name = pmName;
            DataValueString = pmDataValueString;
        }

        public string Name { get; }

        public string LayerName { get; }

        public string DataValueString { get; }
    }
}
