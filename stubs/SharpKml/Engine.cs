// Stand-in for SharpKml.Engine: KmlFile (a parsed KML document), KmzFile (a zipped KML archive)
// and the Flatten extension that walks an element and everything below it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SharpKml.Base;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    public sealed class KmlFile
    {
        private KmlFile(Element root)
        {
            Root = root;
        }

        public Element Root { get; }

        public static KmlFile Load(Stream input)
        {
            var parser = new Parser();
            parser.Parse(input);
            return new KmlFile(parser.Root);
        }

        public static KmlFile Load(TextReader input)
        {
            var parser = new Parser();
            parser.Parse(input);
            return new KmlFile(parser.Root);
        }
    }

    /// <summary>A KMZ archive read into memory.</summary>
    public sealed class KmzFile
    {
        private readonly byte[] archive;

        private KmzFile(byte[] archive)
        {
            this.archive = archive;
        }

        /// <summary>Reads the whole stream; throws InvalidDataException when it is no zip archive.</summary>
        public static KmzFile Open(Stream input)
        {
            using (var copy = new MemoryStream())
            {
                input.CopyTo(copy);
                var bytes = copy.ToArray();
                using (new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                {
                }
                return new KmzFile(bytes);
            }
        }

        /// <summary>
        /// The text of the archive's KML: the entry "doc.kml", else the first entry whose name ends
        /// in ".kml" (any case); null when the archive holds none.
        /// </summary>
        public string ReadKml()
        {
            using (var zip = new ZipArchive(new MemoryStream(archive), ZipArchiveMode.Read))
            {
                var entry = zip.GetEntry("doc.kml")
                    ?? zip.Entries.FirstOrDefault(e => e.Name.EndsWith(".kml", StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                {
                    return null;
                }

                using (var reader = new StreamReader(entry.Open(), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }

    public static class ElementExtensions
    {
        /// <summary>The element and all elements below it, depth first in document order.</summary>
        public static IEnumerable<Element> Flatten(this Element element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            var pending = new Stack<Element>();
            pending.Push(element);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                yield return current;
                foreach (var child in current.ChildElements.Reverse())
                {
                    pending.Push(child);
                }
            }
        }
    }
}
