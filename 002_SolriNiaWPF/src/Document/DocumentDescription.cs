/*
 * Holds a document's description, a NoExcel flag and a list of comments, and converts it to and
 * from an XML string with XmlSerializer. Errors in either direction are logged, not thrown:
 * serializing then yields an empty string, and reading yields null for empty input, or a default
 * instance for text that isn't XML or doesn't parse. The "&#x0;" character reference is stripped
 * in both directions, because XML 1.0 forbids the NUL character and the reader would reject it.
 */
using PrinoVia.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SolriNia.WPF.Document
{
    public class DocumentDescription
    {
        public bool NoExcel { get; set; }

        public List<DocumentComment> DocumentComments { get; set; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; it starts with NoExcel false
        /// and an empty list, so a new instance serializes with no nulls.
        /// </summary>
        public DocumentDescription()
        {
            NoExcel = false;
            DocumentComments = new List<DocumentComment>();
        }

        public string Update(List<DocumentComment> pmDocumentComments)
        {
            string serialized = "";
            try
            {
                // Stores the caller's list itself, not a copy, then returns its serialized form.
                DocumentComments = pmDocumentComments;
                return Serialize();
            }
            catch (System.Exception pmException)
            {
                Logger.Log(pmException);
            }
            return serialized;
        }

        public string Serialize()
        {
            string serialized = "";
            try
            {
                var serializer = new XmlSerializer(typeof(DocumentDescription));

                using (var writer = new StringWriter())
                {
                    serializer.Serialize(writer, this);
                    serialized = writer.ToString();
                    serialized = serialized.Replace("&#x0;", "");
                }
            }
            catch (System.Exception pmException)
            {
                Logger.Log(pmException);
            }

            return serialized;
        }

        public static DocumentDescription Deserialize(string pmSource)
        {
            if (string.IsNullOrEmpty(pmSource))
            {
                return null;
            }

            var documentDescription = new DocumentDescription();
            // Only text that begins with an XML declaration is parsed; any other text returns a
            // default instance rather than null.
            if (pmSource.StartsWith("<?xml version"))
            {
                try
                {
                    pmSource = pmSource.Replace("&#x0;", "");
                    var deSerializer = new XmlSerializer(typeof(DocumentDescription));
                    using var reader = new StringReader(pmSource);
                    documentDescription = (DocumentDescription)deSerializer.Deserialize(reader);
                    return documentDescription;
                }
                catch (System.Exception pmException)
                {
                    Logger.Log(pmException);
                }
            }
            return documentDescription;
        }

    }
}
