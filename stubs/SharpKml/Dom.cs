// Stand-in for SharpKml.Dom: the KML element tree (kml root, Document, Folder, Placemark, Point,
// Polygon with its outer boundary ring, MultiGeometry, coordinates) that the map code reads,
// builds and splits. Each element reads itself from and writes itself to XML; KML content the
// tree has no class for is kept as it was read and written back in place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public abstract class Element
    {
        internal static readonly XNamespace Kml22 = "http://www.opengis.net/kml/2.2";

        private static readonly HashSet<string> KmlNamespaces = new HashSet<string>
        {
            string.Empty,
            "http://www.opengis.net/kml/2.2",
            "http://earth.google.com/kml/2.2",
            "http://earth.google.com/kml/2.1",
            "http://earth.google.com/kml/2.0",
        };

        // Child elements and attributes read but not modelled, written back unchanged.
        private readonly List<XElement> unknownChildren = new List<XElement>();
        private readonly List<XAttribute> unknownAttributes = new List<XAttribute>();

        internal abstract string TagName { get; }

        /// <summary>Whether an unmodelled child is written after the modelled trailing ones.</summary>
        internal virtual bool WritesAfterTrailing(XElement unknownChild)
        {
            return false;
        }

        /// <summary>The modelled child elements, in document order.</summary>
        internal virtual IEnumerable<Element> ChildElements => Enumerable.Empty<Element>();

        internal static bool IsKml(XName name)
        {
            return KmlNamespaces.Contains(name.NamespaceName);
        }

        internal static Element Read(XElement source)
        {
            Element element = IsKml(source.Name) ? Create(source.Name.LocalName) : null;
            if (element == null)
            {
                return new UnknownElement(source);
            }

            element.ReadFrom(source);
            return element;
        }

        /// <summary>
        /// Only these tag names get a model class. SharpKml also has classes for styles, extended
        /// data, views, network links and overlays. Here those come back as UnknownElement, or stay
        /// unknown children of their parent, and none of their values can be read through a
        /// property.
        /// </summary>
        private static Element Create(string localName)
        {
            switch (localName)
            {
                case "kml": return new Kml();
                case "Document": return new Document();
                case "Folder": return new Folder();
                case "Placemark": return new Placemark();
                case "Point": return new Point();
                case "Polygon": return new Polygon();
                case "LinearRing": return new LinearRing();
                case "MultiGeometry": return new MultipleGeometry();
                // SharpKml reads LineString and Model into classes with their own properties, such
                // as the Coordinates of a LineString. Here they become OtherGeometry, which reads
                // none of its children, so their content is kept only as unknown XML and written
                // back.
                case "LineString":
                case "Model":
                case "Track":
                case "MultiTrack":
                    return new OtherGeometry(localName);
                default: return null;
            }
        }

        internal virtual void ReadFrom(XElement source)
        {
            foreach (var attribute in source.Attributes())
            {
                if (!attribute.IsNamespaceDeclaration && !ReadAttribute(attribute))
                {
                    unknownAttributes.Add(new XAttribute(attribute));
                }
            }

            foreach (var child in source.Elements())
            {
                if (!IsKml(child.Name) || !ReadChild(child))
                {
                    unknownChildren.Add(new XElement(child));
                }
            }
        }

        /// <summary>Takes a KML child element into the model; false leaves it unknown.</summary>
        internal virtual bool ReadChild(XElement child)
        {
            return false;
        }

        internal virtual bool ReadAttribute(XAttribute attribute)
        {
            return false;
        }

        internal virtual XElement Write()
        {
            var target = new XElement(Kml22 + TagName);
            target.Add(unknownAttributes.Select(a => new XAttribute(a)));
            WriteAttributes(target);
            target.Add(WriteLeading());
            target.Add(unknownChildren.Where(c => !WritesAfterTrailing(c)).Select(ToKml22));
            target.Add(WriteTrailing());
            target.Add(unknownChildren.Where(WritesAfterTrailing).Select(ToKml22));
            return target;
        }

        internal virtual void WriteAttributes(XElement target)
        {
        }

        /// <summary>Modelled children that KML puts before the unmodelled ones.</summary>
        internal virtual IEnumerable<XElement> WriteLeading()
        {
            return Enumerable.Empty<XElement>();
        }

        /// <summary>Modelled children that KML puts after the unmodelled ones.</summary>
        internal virtual IEnumerable<XElement> WriteTrailing()
        {
            return Enumerable.Empty<XElement>();
        }

        /// <summary>A copy of a read element with KML names moved into the KML 2.2 namespace.</summary>
        internal static XElement ToKml22(XElement source)
        {
            var name = IsKml(source.Name) ? Kml22 + source.Name.LocalName : source.Name;
            var copy = new XElement(name, source.Attributes().Where(a => !a.IsNamespaceDeclaration).Select(a => new XAttribute(a)));
            foreach (var node in source.Nodes())
            {
                copy.Add(node is XElement child ? ToKml22(child) : node);
            }
            return copy;
        }

        internal static XElement TextElement(string localName, string value)
        {
            return new XElement(Kml22 + localName, value);
        }
    }

    /// <summary>An element of a kind the model does not know, kept as read.</summary>
    internal sealed class UnknownElement : Element
    {
        private readonly XElement source;

        public UnknownElement(XElement source)
        {
            this.source = new XElement(source);
        }

        internal override string TagName => source.Name.LocalName;

        internal override XElement Write()
        {
            return ToKml22(source);
        }
    }

    public abstract class KmlObject : Element
    {
        public string Id { get; set; }

        internal override bool ReadAttribute(XAttribute attribute)
        {
            // Only id is read. SharpKml's KmlObject also exposes targetId, which this stub keeps
            // as an unknown attribute.
            if (attribute.Name == "id")
            {
                Id = attribute.Value;
                return true;
            }
            return false;
        }

        internal override void WriteAttributes(XElement target)
        {
            if (Id != null)
            {
                target.SetAttributeValue("id", Id);
            }
        }
    }

    /// <summary>The kml root element, holding one feature.</summary>
    public sealed class Kml : Element
    {
        public Feature Feature { get; set; }

        internal override string TagName => "kml";

        internal override IEnumerable<Element> ChildElements
        {
            get
            {
                if (Feature != null)
                {
                    yield return Feature;
                }
            }
        }

        internal override bool ReadChild(XElement child)
        {
            if (Feature == null && Read(child) is Feature feature)
            {
                Feature = feature;
                return true;
            }
            return false;
        }

        internal override IEnumerable<XElement> WriteTrailing()
        {
            if (Feature != null)
            {
                yield return Feature.Write();
            }
        }
    }

    /// <summary>The text of a feature's description element.</summary>
    public sealed class Description : Element
    {
        public string Text { get; set; }

        internal override string TagName => "description";

        internal override void ReadFrom(XElement source)
        {
            Text = source.Value;
        }

        internal override XElement Write()
        {
            return TextElement(TagName, Text);
        }
    }

    public abstract class Feature : KmlObject
    {
        public string Name { get; set; }

        public Description Description { get; set; }

        public bool? Visibility { get; set; }

        internal override bool ReadChild(XElement child)
        {
            // Only name, description and visibility are modelled. SharpKml's Feature also has
            // properties for open, address, snippet, styleUrl, extended data and more. Here those
            // stay unknown children with no property to reach them.
            switch (child.Name.LocalName)
            {
                case "name":
                    Name = child.Value;
                    return true;
                case "description":
                    Description = new Description { Text = child.Value };
                    return true;
                case "visibility":
                    var value = child.Value.Trim();
                    Visibility = value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
                    return true;
                default:
                    return false;
            }
        }

        internal override IEnumerable<XElement> WriteLeading()
        {
            if (Name != null)
            {
                yield return TextElement("name", Name);
            }
            if (Visibility != null)
            {
                yield return TextElement("visibility", Visibility.Value ? "1" : "0");
            }
            if (Description != null)
            {
                yield return Description.Write();
            }
        }
    }

    public abstract class Container : Feature
    {
        private readonly List<Feature> features = new List<Feature>();

        public IEnumerable<Feature> Features => features;

        internal override IEnumerable<Element> ChildElements => features;

        public void AddFeature(Feature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException(nameof(feature));
            }
            features.Add(feature);
        }

        internal override bool ReadChild(XElement child)
        {
            if (base.ReadChild(child))
            {
                return true;
            }
            // SharpKml also reads NetworkLink and the overlay elements as features. Here they stay
            // unknown children and never appear in Features.
            if (child.Name.LocalName is "Document" or "Folder" or "Placemark")
            {
                features.Add((Feature)Read(child));
                return true;
            }
            return false;
        }

        internal override IEnumerable<XElement> WriteTrailing()
        {
            return features.Select(f => f.Write());
        }
    }

    public sealed class Document : Container
    {
        internal override string TagName => "Document";
    }

    public sealed class Folder : Container
    {
        internal override string TagName => "Folder";
    }

    public sealed class Placemark : Feature
    {
        private static readonly HashSet<string> GeometryNames = new HashSet<string>
        {
            "Point", "Polygon", "LinearRing", "MultiGeometry", "LineString", "Model", "Track", "MultiTrack",
        };

        public Geometry Geometry { get; set; }

        internal override string TagName => "Placemark";

        internal override IEnumerable<Element> ChildElements
        {
            get
            {
                if (Geometry != null)
                {
                    yield return Geometry;
                }
            }
        }

        internal override bool ReadChild(XElement child)
        {
            if (base.ReadChild(child))
            {
                return true;
            }
            if (Geometry == null && GeometryNames.Contains(child.Name.LocalName))
            {
                Geometry = (Geometry)Read(child);
                return true;
            }
            return false;
        }

        internal override IEnumerable<XElement> WriteTrailing()
        {
            if (Geometry != null)
            {
                yield return Geometry.Write();
            }
        }
    }

    public abstract class Geometry : KmlObject
    {
    }

    /// <summary>A geometry the model reads no content of (LineString, Model, tracks), kept as read.</summary>
    internal sealed class OtherGeometry : Geometry
    {
        private readonly string tagName;

        public OtherGeometry(string tagName)
        {
            this.tagName = tagName;
        }

        internal override string TagName => tagName;
    }

    public sealed class Point : Geometry
    {
        public Vector Coordinate { get; set; }

        internal override string TagName => "Point";

        internal override bool ReadChild(XElement child)
        {
            // SharpKml's Point also exposes extrude and altitudeMode. This stub reads only
            // coordinates, and leaves those other children as unknown XML.
            if (child.Name.LocalName == "coordinates")
            {
                Coordinate = CoordinateCollection.Parse(child.Value).FirstOrDefault();
                return true;
            }
            return false;
        }

        internal override IEnumerable<XElement> WriteTrailing()
        {
            if (Coordinate != null)
            {
                yield return TextElement("coordinates", CoordinateCollection.Format(Coordinate));
            }
        }
    }

    public sealed class LinearRing : Geometry
    {
        public CoordinateCollection Coordinates { get; set; }

        internal override string TagName => "LinearRing";

        internal override IEnumerable<Element> ChildElements
        {
            get
            {
                if (Coordinates != null)
                {
                    yield return Coordinates;
                }
            }
        }

        internal override bool ReadChild(XElement child)
        {
            if (child.Name.LocalName == "coordinates")
            {
                Coordinates = new CoordinateCollection(CoordinateCollection.Parse(child.Value));
                return true;
            }
            return false;
        }

        internal override IEnumerable<XElement> WriteTrailing()
        {
            if (Coordinates != null)
            {
                yield return Coordinates.Write();
            }
        }
    }

    /// <summary>The outerBoundaryIs element of a polygon, holding its outer ring.</summary>
    public sealed class OuterBoundary : Element
    {
        public LinearRing LinearRing { get; set; }

        internal override string TagName => "outerBoundaryIs";

        internal override IEnumerable<Element> ChildElements
        {
            get
            {
                if (LinearRing != null)
                {
                    yield return LinearRing;
                }
            }
        }

        internal override bool ReadChild(XElement child)
        {
            if (LinearRing == null && child.Name.LocalName == "LinearRing")
            {
                LinearRing = (LinearRing)Read(child);
                return true;
            }
            return false;
        }

        internal override IEnumerable<XElement> WriteTrailing()
        {
            if (LinearRing != null)
            {
                yield return LinearRing.Write();
            }
        }
    }

    /// <summary>
    /// A polygon. Its outer boundary is modelled; inner boundaries (holes) are kept as read and
    /// written after it, the other unmodelled children (extrude, tessellate, altitudeMode) before.
    /// </summary>
    public sealed class Polygon : Geometry
    {
        public OuterBoundary OuterBoundary { get; set; }

        internal override string TagName => "Polygon";

        internal override bool WritesAfterTrailing(XElement unknownChild)
        {
            return unknownChild.Name.LocalName == "innerBoundaryIs";
        }

        internal override IEnumerable<Element> ChildElements
        {
            get
            {
                if (OuterBoundary != null)
                {
                    yield return OuterBoundary;
                }
            }
        }

        /// <summary>
        /// SharpKml's Polygon has properties for its inner boundaries, extrude, tessellate and
        /// altitudeMode. Here only the outer boundary can be reached through the object, and the
        /// rest exists only as XML that is written back.
        /// </summary>
        internal override bool ReadChild(XElement child)
        {
            if (OuterBoundary == null && child.Name.LocalName == "outerBoundaryIs")
            {
                var boundary = new OuterBoundary();
                boundary.ReadFrom(child);
                OuterBoundary = boundary;
                return true;
            }
            return false;
        }

        internal override IEnumerable<XElement> WriteTrailing()
        {
            if (OuterBoundary != null)
            {
                yield return OuterBoundary.Write();
            }
        }
    }

    /// <summary>The MultiGeometry element: a geometry made of several geometries.</summary>
    public sealed class MultipleGeometry : Geometry
    {
        private readonly List<Geometry> geometries = new List<Geometry>();

        public IEnumerable<Geometry> Geometry => geometries;

        internal override string TagName => "MultiGeometry";

        internal override IEnumerable<Element> ChildElements => geometries;

        internal override bool ReadChild(XElement child)
        {
            if (Read(child) is Geometry geometry)
            {
                geometries.Add(geometry);
                return true;
            }
            return false;
        }

        internal override IEnumerable<XElement> WriteTrailing()
        {
            return geometries.Select(g => g.Write());
        }
    }

    /// <summary>
    /// The coordinates element: whitespace-separated "longitude,latitude[,altitude]" tuples.
    /// </summary>
    public sealed class CoordinateCollection : Element, ICollection<Vector>
    {
        private readonly List<Vector> points;

        public CoordinateCollection(IEnumerable<Vector> points)
        {
            this.points = new List<Vector>(points);
        }

        public int Count => points.Count;

        public bool IsReadOnly => false;

        internal override string TagName => "coordinates";

        public void Add(Vector item) => points.Add(item);

        public void Clear() => points.Clear();

        public bool Contains(Vector item) => points.Contains(item);

        public void CopyTo(Vector[] array, int arrayIndex) => points.CopyTo(array, arrayIndex);

        public bool Remove(Vector item) => points.Remove(item);

        public IEnumerator<Vector> GetEnumerator() => points.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override XElement Write()
        {
            return TextElement(TagName, string.Join(" ", points.Select(Format)));
        }

        /// <summary>Reads the tuples; a tuple with fewer than two numbers is skipped.</summary>
        internal static IEnumerable<Vector> Parse(string text)
        {
            var result = new List<Vector>();
            var tuples = text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var tuple in tuples)
            {
                var parts = tuple.Split(',');
                if (parts.Length < 2
                    || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude)
                    || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude))
                {
                    continue;
                }

                var vector = new Vector(latitude, longitude);
                if (parts.Length > 2 && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var altitude))
                {
                    vector.Altitude = altitude;
                }
                result.Add(vector);
            }
            return result;
        }

        internal static string Format(Vector vector)
        {
            var builder = new StringBuilder();
            builder.Append(vector.Longitude.ToString("R", CultureInfo.InvariantCulture));
            builder.Append(',');
            builder.Append(vector.Latitude.ToString("R", CultureInfo.InvariantCulture));
            if (vector.Altitude != null)
            {
                builder.Append(',');
                builder.Append(vector.Altitude.Value.ToString("R", CultureInfo.InvariantCulture));
            }
            return builder.ToString();
        }
    }
}
