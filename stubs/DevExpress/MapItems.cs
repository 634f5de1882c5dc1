// Stand-in for the DevExpress.Xpf.Map items: geographic points, the point collection of a shape,
// map items with their attribute lists, shapes (MapShape, MapPath, MapPolygon), custom elements and
// the stroke style. Plain data holders; nothing is drawn.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DevExpress.Map;

namespace DevExpress.Xpf.Map
{
    /// <summary>A geographic point; X is the longitude, Y the latitude.</summary>
    public class GeoPoint : CoordPoint
    {
        public GeoPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override double GetX()
        {
            return Longitude;
        }

        public override double GetY()
        {
            return Latitude;
        }
    }

    public class CoordPointCollection : Collection<CoordPoint>
    {
    }

    /// <summary>One named value of a map item, e.g. the KML placemark name under "name".</summary>
    public class MapItemAttribute
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class MapItemAttributeCollection : Collection<MapItemAttribute>
    {
        /// <summary>The attribute named name (case-sensitive), or null when the item has none.</summary>
        public MapItemAttribute this[string name]
        {
            get { return this.FirstOrDefault(a => a.Name == name); }
        }
    }

    public abstract class MapItem : DependencyObject
    {
        public MapItemAttributeCollection Attributes { get; } = new MapItemAttributeCollection();

        public string ToolTipPattern { get; set; }

        public bool EnableSelection { get; set; } = true;

        public object Tag { get; set; }
    }

    public class StrokeStyle
    {
        public double Thickness { get; set; } = 1;
    }

    public abstract class MapShape : MapItem
    {
        public Brush Fill { get; set; }

        public Brush Stroke { get; set; }

        public StrokeStyle StrokeStyle { get; set; }
    }

    /// <summary>A shape given by its outline points (one polygon ring).</summary>
    public class MapPath : MapShape
    {
        public CoordPointCollection Points { get; set; } = new CoordPointCollection();
    }

    public class MapPolygon : MapShape
    {
        public CoordPointCollection Points { get; set; } = new CoordPointCollection();
    }

    /// <summary>An item that shows any content at one location.</summary>
    public class MapCustomElement : MapItem
    {
        public CoordPoint Location { get; set; }

        public object Content { get; set; }

        public DataTemplate ContentTemplate { get; set; }
    }
}

namespace DevExpress.Xpf.Map.Native
{
    /// <summary>The content of the custom element that a KML point placemark loads as.</summary>
    public class KmlPointData
    {
        public KmlPointData(string name, DevExpress.Map.CoordPoint location)
        {
            Name = name;
            Location = location;
        }

        public string Name { get; }

        public DevExpress.Map.CoordPoint Location { get; }
    }
}
