// Stand-in for SharpKml.Base: the Parser that reads KML text into the element tree of
// SharpKml.Dom, the Serializer that writes such a tree back as KML 2.2, and the Vector that one
// coordinate tuple of a <coordinates> list holds.
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Base
{
    /// <summary>One coordinate: KML writes it as "longitude,latitude[,altitude]".</summary>
    public sealed class Vector
    {
        public Vector(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Altitude { get; set; }
    }

    /// <summary>
    /// Reads KML. Elements are matched by local name, so KML 2.0 to 2.2 namespaces (or none) are
    /// read alike; elements the model has no class for are kept and written back unchanged.
    /// </summary>
    public sealed class Parser
    {
        public Element Root { get; private set; }

        public void Parse(Stream input)
        {
            using (var reader = XmlReader.Create(input, ReaderSettings()))
            {
                Load(reader);
            }
        }

        public void Parse(TextReader input)
        {
            using (var reader = XmlReader.Create(input, ReaderSettings()))
            {
                Load(reader);
            }
        }

        private static XmlReaderSettings ReaderSettings()
        {
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, IgnoreComments = true };
        }

        private void Load(XmlReader reader)
        {
            var document = XDocument.Load(reader);
            Root = document.Root == null ? null : Element.Read(document.Root);
        }
    }

    /// <summary>Writes an element tree as KML 2.2 into Xml.</summary>
    public sealed class Serializer
    {
        public string Xml { get; private set; }

        public void Serialize(Element root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }

            var builder = new StringBuilder();
            var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            using (var writer = XmlWriter.Create(builder, settings))
            {
                root.Write().WriteTo(writer);
            }

            Xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + builder;
        }
    }
}
