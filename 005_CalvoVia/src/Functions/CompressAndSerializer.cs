/*
 * Turns objects into byte arrays and back, choosing the serializer by ESerializerType:
 * protobuf-net for the protobuf kinds, and data contract serializers writing JSON, text XML or
 * binary XML for the kinds from BinFormatter on. Serialize writes first and then runs QuickLZ
 * level 1 for the four QuickLZ kinds; Deserialize decompresses first and then reads. Both add byte
 * counts to static running totals. The overloads without a kind read the static SerializerType, so
 * changing it changes every such caller. Compress and Decompress offer the compression step alone,
 * and Equal compares objects by their protobuf bytes.
 */
using System;
using System.Text;
using System.IO;
using ProtoBuf;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml;

namespace CalvoVia.Functions
{
    public static class CompressAndSerializer
    {
        #region "CompressType"

        /// <summary>
        /// Selects the codec for Compress and Decompress; any other value cast to this enum leaves
        /// their result null.
        /// </summary>
        public enum ECompressType
        {
            MiniLZO = 0,
            QuickLZLevel1 = 1,
            QuickLZLevel3 = 2
        }
        #endregion

        #region "SerializerType"

        /// <summary>
        /// Serialize and Deserialize produce or read data for the four ProtoBuf kinds and for the
        /// kinds from BinFormatter on, which the server connector uses (see IsDataContractKind).
        /// For the other kinds they return null.
        /// </summary>
        public enum ESerializerType
        {
            oldPolenterMiniLZO = 0,
            ProtoBufMiniLZO = 1,
            oldPolenterQuickLZ = 2,
            ProtoBufQuickLZ = 3,
            NetBinaryQuickLZ = 4,
            SilverlightSerializerQuickLZ = 5,
            NetBinaryMiniLZO = 6,
            SilverlightSerializerMiniLZO = 7,
            ProtoBuf = 8,
            oldPolenter = 9,
            NetBinary = 10,
            ProtoBufQuickLZEx = 11,
            BinFormatter = 12,
            Binary = 13,
            BinaryFormatter = 14,
            Bond = 15,
            BufferedXml = 16,
            CompressedBinary = 17,
            DataContract = 18,
            DataContractSerializer = 19,
            Json = 20,
            Json3 = 21,
            Json8 = 22,
            MessagePack = 23,
            NET = 24,
            NewtonsoftCompression = 25,
            Normal = 26,
            ProtoSerializer = 27,
            /// <summary>
            /// Protobuf is a second name for value 8, so the protobuf branches treat it exactly as
            /// ProtoBuf, and EnumUtils.FirstName gives ProtoBuf for it.
            /// </summary>
            Protobuf = ProtoBuf,
            SERIALIZER_PROTOBUF = 28,
            SerializerProtobuf = 29,
            Xml = 30,
            BinarySerializerWithIdent = 31
        }

        /// <summary>
        /// Used by the overloads that take no kind: the protobuf kind their callers' contracts are
        /// written for.
        /// </summary>
        public static ESerializerType SerializerType { get; set; } = ESerializerType.ProtoBuf;
        #endregion

        #region "Serialize/Deserialize Helpers"
        /// <summary>
        /// Running byte counts that Serialize and Deserialize add to on each call; nothing in this
        /// class resets them. For kinds without QuickLZ, the compressed and uncompressed counts
        /// grow by the same amount.
        /// </summary>
        public static int TotalSerializedCompressedSize { get; set; }
        public static int TotalSerializedUncompressedSize { get; set; }
        public static int TotalDeserializedCompressedSize { get; set; }
        public static int TotalDeserializedUncompressedSize { get; set; }


        public static string GetSerializerTypeString
        {
            get { return "s"; }
        }

        /// <summary>
        /// Only these four kinds pass through QuickLZ; every other kind, ProtoBufMiniLZO included,
        /// goes to and from the serializer uncompressed.
        /// </summary>
        private static bool HasQuickLZCompression(ESerializerType type)
        {
            return type == ESerializerType.NetBinaryQuickLZ || type == ESerializerType.SilverlightSerializerQuickLZ ||
                type == ESerializerType.ProtoBufQuickLZ || type == ESerializerType.ProtoBufQuickLZEx;
        }

        /// <summary>
        /// The kinds from BinFormatter on go through the data contract serializers: the XML ones as
        /// text XML, the Json ones as JSON, the protobuf-named ones through protobuf, and the rest as
        /// binary XML.
        /// </summary>
        private static bool IsDataContractKind(ESerializerType type)
        {
            // Worked through: BinFormatter (12), Xml (30) and BinarySerializerWithIdent (31) pass;
            // ProtoSerializer (27), 28 and 29 fail the second test; ProtoBuf (8) and every other
            // kind below 12 fail the first.
            return type >= ESerializerType.BinFormatter && !IsProtoBufNamedKind(type);
        }

        private static bool IsProtoBufNamedKind(ESerializerType type)
        {
            return type == ESerializerType.ProtoSerializer || type == ESerializerType.SERIALIZER_PROTOBUF
                || type == ESerializerType.SerializerProtobuf;
        }

        /// <summary>
        /// The serializer for the instance's own type when one is given (an object passed as its interface), else for T.
        /// </summary>
        private static XmlObjectSerializer DataContractSerializerFor<T>(ESerializerType type, Type instanceType = null)
        {
            // Deserialize passes no instance type, so reading uses T; Serialize passes the runtime
            // type of a non-null instance.
            Type objectType = instanceType ?? typeof(T);
            // The four JSON-named kinds, NewtonsoftCompression among them, get the JSON
            // serializer, which is built without the type resolver.
            if (type == ESerializerType.Json || type == ESerializerType.Json3 || type == ESerializerType.Json8
                || type == ESerializerType.NewtonsoftCompression)
            {
                return new DataContractJsonSerializer(objectType);
            }
            return new DataContractSerializer(objectType, new DataContractSerializerSettings { DataContractResolver = new CalvoViaTypeResolver() });
        }

        /// <summary>
        /// Lets the XML kinds write and read an object held under a base type as its own CalvoVia
        /// type (a page's objects held as PresBaseObj), as protobuf does through ProtoInclude: such
        /// a type goes by its full name.
        /// </summary>
        private sealed class CalvoViaTypeResolver : DataContractResolver
        {
            private const string TypeNamespace = "CalvoVia";

            /// <summary>
            /// Asks the default resolver first, so any type it already names keeps its usual
            /// contract name. Otherwise only a type from this assembly is given a name, its full
            /// type name under the fixed namespace, and a type from any other assembly is left
            /// unresolved.
            /// </summary>
            public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
            {
                if (knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace))
                {
                    return true;
                }
                if (type.Assembly != typeof(CompressAndSerializer).Assembly)
                {
                    return false;
                }
                XmlDictionary dictionary = new XmlDictionary();
                typeName = dictionary.Add(type.FullName);
                typeNamespace = dictionary.Add(TypeNamespace);
                return true;
            }

            public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
            {
                // Reverses TryResolveType: a name under the CalvoVia namespace is looked up as a
                // full type name in this assembly, and any other name goes to the default
                // resolver. For example, a type written as CalvoVia.Controls.StarAnnotation in
                // namespace CalvoVia comes back through Assembly.GetType of that name, which gives
                // null when no such type exists there.
                return typeNamespace == TypeNamespace ? typeof(CompressAndSerializer).Assembly.GetType(typeName)
                    : knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
            }
        }

        /// <summary>
        /// Serialize and Deserialize test this together with the JSON check to choose between the
        /// plain stream and the binary XML reader or writer.
        /// </summary>
        private static bool IsTextXmlKind(ESerializerType type)
        {
            return type == ESerializerType.DataContract || type == ESerializerType.DataContractSerializer
                || type == ESerializerType.Xml || type == ESerializerType.BufferedXml;
        }
        #endregion


        #region "Conversion Routines"
        /// <summary>
        /// Maps each byte to the char with the same code, one char per byte, so 65 gives 'A' and
        /// 233 gives 'é'. The result is as long as the input, and a null array throws in the
        /// foreach.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                Char c = Convert.ToChar(b);
                sb.Append(c.ToString());
            }
            return sb.ToString();
        }
        #endregion
        #region "Compress/Decompress"
        public static byte[] Compress(byte[] uncompressed)
        {
            return Compress(uncompressed, ECompressType.MiniLZO);
        }
        /// <summary>
        /// A type value outside the three named ones matches no branch and returns null.
        /// </summary>
        public static byte[] Compress(byte[] uncompressed, ECompressType type)
        {
            byte[] ret = null;
            if (type == ECompressType.MiniLZO)
            {
                ret = uncompressed.Compress();
            }
            else if (ECompressType.QuickLZLevel1 == type)
            {
                ret = QuickLZ.compress(uncompressed, 1);
            }
            else if (ECompressType.QuickLZLevel3 == type)
            {
                ret = QuickLZ.compress(uncompressed, 3);
            }

            return ret;
        }

        /// <summary>
        /// Level1 and Level3 run the same decompress call with no level passed, so either value
        /// gives the same result for the same bytes.
        /// </summary>
        public static byte[] Decompress(byte[] compressed, ECompressType type)
        {
            byte[] ret = null;
            if (type == ECompressType.MiniLZO)
            {
                ret = compressed.Decompress();
            }
            else if (ECompressType.QuickLZLevel1 == type)
            {
                ret = QuickLZ.decompress(compressed);
            }
            else if (ECompressType.QuickLZLevel3 == type)
            {
                ret = QuickLZ.decompress(compressed);
            }

            return ret;
        }
        public static byte[] Decompress(byte[] compressed)
        {
            return Decompress(compressed, ECompressType.MiniLZO);
        }
        #endregion

        #region "Deserialize"

        public static Object Deserialize<T>(byte[] compressed, out int uncompressedlen)
        {
            return Deserialize<T>(compressed, out uncompressedlen, SerializerType);
        }
        /// <summary>
        /// Uses the static SerializerType and discards the uncompressed length.
        /// </summary>
        public static Object Deserialize<T>(byte[] compressed)
        {
            int len;
            return Deserialize<T>(compressed, out len, SerializerType);
        }

        public static Object Deserialize<T>(byte[] compressed, out int uncompressedlen, ESerializerType type)
        {
            return Deserialize<T>(compressed, out uncompressedlen, type, "");
        }
        public static Object Deserialize<T>(byte[] compressed, out int uncompressedlen, ESerializerType type, string pw)
        {

            uncompressedlen = 0;
            Object ret = null;
            byte[] uncomp = null;

            // Decompression is tried only for the QuickLZ kinds, and null or empty input skips it.
            // If QuickLZ throws, the bytes are read as they came, so uncompressed data under a
            // QuickLZ kind still deserializes.
            if (HasQuickLZCompression(type))
            {
                try
                {
                    if (compressed != null && compressed.Length > 0)
                    {
                        uncomp = QuickLZ.decompress(compressed);
                    }
                    else
                    {
                        uncomp = compressed;
                    }
                }
                catch
                {
                    uncomp = compressed;
                }
            }
            else
            {
                uncomp = compressed;
            }
            try
            {
                // uncompressedlen is the byte count handed to the serializer: the decompressed
                // length for QuickLZ kinds and the input length otherwise.
                uncompressedlen = uncomp.Length;

                if (IsDataContractKind(type))
                {
                    XmlObjectSerializer serializer = DataContractSerializerFor<T>(type);
                    using MemoryStream stream = new MemoryStream(uncomp);
                    // JSON and the four text XML kinds read straight from the stream; the rest
                    // read through a binary XML reader with maximum quotas, so no reader quota
                    // limits the size of what is read.
                    if (serializer is DataContractJsonSerializer || IsTextXmlKind(type))
                        ret = (T)serializer.ReadObject(stream);
                    else
                        ret = (T)serializer.ReadObject(XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max));
                }
                else if (type == ESerializerType.ProtoBuf || type == ESerializerType.ProtoBufMiniLZO
                    || type == ESerializerType.ProtoBufQuickLZ || type == ESerializerType.ProtoBufQuickLZEx || IsProtoBufNamedKind(type))
                {
                    // The bytes are copied into a new stream and rewound to position 0, so
                    // protobuf-net reads from the start.
                    MemoryStream stream = new MemoryStream();
                    stream.Write(uncomp, 0, uncomp.Length);
                    stream.Seek(0, 0);
                    ret = ProtoBuf.Serializer.Deserialize<T>(stream);
                    stream.Dispose();
                }
            }
            catch (System.Exception exp)
            {
                throw exp;

            }

            // Totals are added only after a successful read, since an exception leaves the method
            // before this point.
            TotalDeserializedUncompressedSize += uncompressedlen;
            TotalDeserializedCompressedSize += compressed.Length;
            
            return ret;
        }

        #endregion

        #region "Serialize"

        /// <summary>
        /// Writes with the static SerializerType, which is ProtoBuf unless it has been changed.
        /// </summary>
        public static byte[] Serialize<T>(T instance)
        {
            return Serialize<T>(instance, SerializerType);
        }
       

        public static byte[] Serialize<T>(T instance,ESerializerType type)
        {
            int unc;
            return Serialize<T>(instance, out unc,type);
        }
        public static byte[] Serialize<T>(T instance, out int unc, ESerializerType type)
        {
            return Serialize<T>(instance, out unc, type, "");
        }
        public static byte[] Serialize<T>(T instance,out int unc, ESerializerType type, string pw)
        {

            byte[] ret = null;
            unc = 0;
              
            // Data contract kinds are written for the instance's runtime type, so a derived object
            // passed as T is written with its own contract.
            if (IsDataContractKind(type))
            {
                XmlObjectSerializer serializer = DataContractSerializerFor<T>(type, instance?.GetType());
                using MemoryStream stream = new MemoryStream();
                if (serializer is DataContractJsonSerializer || IsTextXmlKind(type))
                {
                    serializer.WriteObject(stream, instance);
                }
                else
                {
                    using XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, false);
                    // The writer is created with ownsStream false, so disposing it at the end of
                    // this else block flushes the bytes without closing the stream, which
                    // stream.ToArray then reads.
                    serializer.WriteObject(writer, instance);
                }
                ret = stream.ToArray();
            }
            else if (type == ESerializerType.ProtoBuf || type == ESerializerType.ProtoBufMiniLZO
                || type == ESerializerType.ProtoBufQuickLZ || type == ESerializerType.ProtoBufQuickLZEx || IsProtoBufNamedKind(type))
            {
                
                // protobuf-net writes into a memory stream, which is rewound and read back whole
                // into an array of the stream's length.
                MemoryStream stream = new MemoryStream();
                ProtoBuf.Serializer.Serialize(stream, instance);
                stream.Seek(0, 0);
                ret = new byte[stream.Length];
                stream.Read(ret, 0, ret.Length);
                stream.Dispose();
            }

            byte[] comp = null;
            // Compression runs only on a non-null result and always at level 1; the QuickLZ
            // decompress in Deserialize takes no level.
            if (HasQuickLZCompression(type) && ret != null)
            {
                comp = QuickLZ.compress(ret, 1);
            }
            else
            {
                comp = ret;
            }

            // For a kind without a branch, unc stays 0 and the totals are unchanged.
            if (ret != null)
            {
                unc = ret.Length;
                TotalSerializedUncompressedSize += ret.Length;
                TotalSerializedCompressedSize += comp.Length;
            }

            return comp;
        }
        #endregion
        /// <summary>
        /// Compares the uncompressed protobuf bytes of both as T, so only ProtoMember properties take
        /// part. Two null results count as equal, one null as different.
        /// </summary>
        public static bool Equal<T>(T oldVersion, T newVersion)
        {
            // Both sides use the ProtoBuf kind, whatever SerializerType holds.
            byte[] arrold = Serialize(oldVersion, ESerializerType.ProtoBuf);
            byte[] arrnew = Serialize(newVersion, ESerializerType.ProtoBuf);

            // Different
            if (arrold == null && arrnew == null)
            {
                return true;
            }
            else if (arrold == null || arrnew == null)
            {
                return false;
            }
            else if (arrold.Length != arrnew.Length)
            {
                return false;
            }
            else
            {
                // Lengths are equal here, so one loop compares byte by byte and stops at the first
                // difference; for example, two five-byte arrays differing only in their last byte
                // return false on the fifth comparison.
                for (int i = 0; i < arrold.Length; i++)
                {
                    if (arrold[i] != arrnew[i])
                    {
                        return false;
                    }
                }
            }
            return true;


        }
    }
}
