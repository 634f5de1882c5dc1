// Stand-in for the DevExpress.Xpf.Map data adapters that feed a vector layer: a storage of items
// built in code (MapItemStorage), a list bound through DataSource whose objects become custom
// elements at their mapped latitude/longitude (ListSourceDataAdapter), and the file adapters.
// KmlFileDataAdapter reads the placemarks of a KML stream into shapes: one MapPath per polygon
// outer ring, one MapCustomElement (content KmlPointData) per point, each carrying the placemark's
// name, description and extended data as attributes. ShapefileDataAdapter keeps its file address;
// the stand-in reads no shapefiles, so it gives no items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using DevExpress.Map;
using DevExpress.Xpf.Map.Native;

namespace DevExpress.Xpf.Map
{
    public abstract class MapDataAdapterBase : DependencyObject
    {
        /// <summary>The items the layer shows.</summary>
        public abstract IEnumerable<MapItem> DisplayItems { get; }
    }

    public class MapItemCollection : Collection<MapItem>
    {
    }

    public class MapItemStorage : MapDataAdapterBase
    {
        public MapItemCollection Items { get; } = new MapItemCollection();

        public override IEnumerable<MapItem> DisplayItems => Items;
    }

    public class ShapesLoadedEventArgs : EventArgs
    {
        public ShapesLoadedEventArgs(IList<MapItem> shapes)
        {
            Shapes = shapes;
        }

        /// <summary>The loaded shapes; a handler may remove shapes before the layer shows them.</summary>
        public IList<MapItem> Shapes { get; }
    }

    public abstract class MapGeoDataAdapter : MapDataAdapterBase
    {
        private List<MapItem> items = new List<MapItem>();

        public event EventHandler<ShapesLoadedEventArgs> ShapesLoaded;

        public override IEnumerable<MapItem> DisplayItems => items;

        /// <summary>Reads the shapes from the stream, raises ShapesLoaded, then shows what is left.</summary>
        public void LoadFromStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var loaded = ReadItems(stream);
            ShapesLoaded?.Invoke(this, new ShapesLoadedEventArgs(loaded));
            items = loaded;
        }

        protected abstract List<MapItem> ReadItems(Stream stream);
    }

    public class ShapefileDataAdapter : MapGeoDataAdapter
    {
        public Uri FileUri { get; set; }

        protected override List<MapItem> ReadItems(Stream stream)
        {
            throw new NotSupportedException("The map stand-in reads no shapefiles.");
        }
    }

    public class KmlFileDataAdapter : MapGeoDataAdapter
    {
        protected override List<MapItem> ReadItems(Stream stream)
        {
            // A seekable stream is read from its start, as the callers hand over a filled buffer.
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            XDocument document;
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
            {
                document = XDocument.Load(reader);
            }

            var items = new List<MapItem>();
            foreach (var placemark in document.Descendants().Where(e => e.Name.LocalName == "Placemark"))
            {
                var attributes = ReadAttributes(placemark).ToList();
                var name = Child(placemark, "name")?.Value;

                foreach (var geometry in placemark.Descendants())
                {
                    if (geometry.Name.LocalName == "Polygon")
                    {
                        var ring = Child(Child(geometry, "outerBoundaryIs"), "LinearRing");
                        var path = new MapPath();
                        foreach (var point in ReadCoordinates(Child(ring, "coordinates")?.Value))
                        {
                            path.Points.Add(point);
                        }
                        AddAttributes(path, attributes);
                        items.Add(path);
                    }
                    else if (geometry.Name.LocalName == "Point")
                    {
                        var location = ReadCoordinates(Child(geometry, "coordinates")?.Value).FirstOrDefault();
                        if (location != null)
                        {
                            var element = new MapCustomElement { Location = location, Content = new KmlPointData(name, location) };
                            AddAttributes(element, attributes);
                            items.Add(element);
                        }
                    }
                }
            }
            return items;
        }

        private static XElement Child(XElement parent, string localName)
        {
            return parent?.Elements().FirstOrDefault(e => e.Name.LocalName == localName);
        }

        /// <summary>name, description, ExtendedData/Data values and SchemaData/SimpleData values.</summary>
        private static IEnumerable<MapItemAttribute> ReadAttributes(XElement placemark)
        {
            foreach (var localName in new[] { "name", "description" })
            {
                var element = Child(placemark, localName);
                if (element != null)
                {
                    yield return new MapItemAttribute { Name = localName, Value = element.Value };
                }
            }

            var extendedData = Child(placemark, "ExtendedData");
            if (extendedData == null)
            {
                yield break;
            }

            foreach (var data in extendedData.Descendants())
            {
                var key = (string)data.Attribute("name");
                if (key == null)
                {
                    continue;
                }
                if (data.Name.LocalName == "Data")
                {
                    yield return new MapItemAttribute { Name = key, Value = Child(data, "value")?.Value };
                }
                else if (data.Name.LocalName == "SimpleData")
                {
                    yield return new MapItemAttribute { Name = key, Value = data.Value };
                }
            }
        }

        private static void AddAttributes(MapItem item, IEnumerable<MapItemAttribute> attributes)
        {
            foreach (var attribute in attributes)
            {
                item.Attributes.Add(new MapItemAttribute { Name = attribute.Name, Value = attribute.Value });
            }
        }

        /// <summary>KML tuples "longitude,latitude[,altitude]"; malformed tuples are skipped.</summary>
        private static IEnumerable<GeoPoint> ReadCoordinates(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                yield break;
            }

            foreach (var tuple in text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = tuple.Split(',');
                if (parts.Length >= 2
                    && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude))
                {
                    yield return new GeoPoint(latitude, longitude);
                }
            }
        }
    }

    public abstract class MapItemSettingsBase
    {
    }

    /// <summary>How ListSourceDataAdapter builds each custom element.</summary>
    public class MapCustomElementSettings : MapItemSettingsBase
    {
        public DataTemplate ContentTemplate { get; set; }
    }

    /// <summary>The names of the data object properties that hold an item's location.</summary>
    public class MapItemMappingInfo
    {
        public string Latitude { get; set; }

        public string Longitude { get; set; }
    }

    public class ListSourceDataAdapter : MapDataAdapterBase
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(object), typeof(ListSourceDataAdapter), new PropertyMetadata(null));

        public object DataSource
        {
            get => GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public MapItemSettingsBase ItemSettings { get; set; }

        public MapItemMappingInfo Mappings { get; set; }

        /// <summary>
        /// One custom element per object of DataSource, placed at the values of its mapped
        /// latitude and longitude properties, with the object as content; objects without both
        /// values are left out.
        /// </summary>
        public override IEnumerable<MapItem> DisplayItems
        {
            get
            {
                var template = (ItemSettings as MapCustomElementSettings)?.ContentTemplate;
                if (!(DataSource is IEnumerable source) || Mappings == null)
                {
                    yield break;
                }

                foreach (var data in source)
                {
                    var latitude = ReadNumber(data, Mappings.Latitude);
                    var longitude = ReadNumber(data, Mappings.Longitude);
                    if (latitude != null && longitude != null)
                    {
                        yield return new MapCustomElement
                        {
                            Location = new GeoPoint(latitude.Value, longitude.Value),
                            Content = data,
                            ContentTemplate = template,
                        };
                    }
                }
            }
        }

        private static double? ReadNumber(object data, string propertyName)
        {
            var property = propertyName == null ? null : data?.GetType().GetProperty(propertyName);
            var value = property?.GetValue(data);
            return value == null ? null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
