/*
 * Serializes objects to indented XML, as a string or as UTF-8 bytes, and turns an XML string back
 * into an object of a given type. Both serializers take their writer settings from one shared
 * factory. Every method logs any exception through the aliased helper logger and then rethrows it,
 * so callers still see the failure.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using StaticHelper = PrinoVia.Helpers;

namespace GalmeVo.WPF.StaticHelpers
{
    public static class SerializationExtensionMethods
    {
        /// <summary>
        /// XmlSerializer is built for the compile-time type T, not obj.GetType(), so T decides
        /// which members are written.
        /// </summary>
        public static string SerializeToString<T>(this T obj)
        {
            string ret = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

                var xmlWriterSettings = XmlWriterSettings<T>();

                // XmlWriter takes its declared encoding from the TextWriter, so a plain
                // StringWriter would write encoding="utf-16".
                using (StringWriter textWriter = new Utf8StringWriter())
                {
                    // Disposing xmlWriter before ToString flushes its buffered output into
                    // textWriter.
                    using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, xmlWriterSettings))
                    {
                        xmlSerializer.Serialize(xmlWriter, obj);
                    }
                    textWriter.Flush();
                    ret = textWriter.ToString();
                }
            }
            catch (Exception exc)
            {
                StaticHelper.Logger.Log(exc);
                throw;
            };
            return ret;
        }

        //Serialize XML string to byteArray directly in memory
        public static byte[] SerializeToByteArray<T>(this T obj)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

            var xmlWriterSettings = XmlWriterSettings<T>();


            byte[] ret = null;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Here the settings' Encoding.UTF8 applies directly, so the bytes begin with
                    // its byte order mark.
                    using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings))
                    {
                        xmlSerializer.Serialize(xmlWriter, obj);
                    }
                    memoryStream.Flush();
                    // ToArray copies only the bytes written, not the buffer's spare capacity.
                    ret = memoryStream.ToArray();
                }
            }
            catch (Exception exc)
            {
                StaticHelper.Logger.Log(exc);
                throw;
            };
            return ret;
        }

        /// <summary>
        /// This is not an extension method, so it is called as Deserialize&lt;T&gt;(xml); a null
        /// string fails in StringReader and is logged and rethrown.
        /// </summary>
        public static T Deserialize<T>(string str)
        {
            T ret = default(T);
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

                using (var strReader = new StringReader(str))
                {
                    ret = (T)xmlSerializer.Deserialize(strReader);
                }
            }
            catch (Exception exc)
            {
                StaticHelper.Logger.Log(exc);
                throw;
            };

            return ret;
        }

        /// <summary>
        /// NewLineOnAttributes only takes effect because Indent is true.
        /// </summary>
        static XmlWriterSettings XmlWriterSettings<T>() => new XmlWriterSettings { Indent = true, NewLineOnAttributes = true, Encoding = System.Text.Encoding.UTF8 };
    }
    
    public class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding => Encoding.UTF8;
    }
}
