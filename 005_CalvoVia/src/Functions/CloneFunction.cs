/*
 * Copies an object by round-tripping it through CompressAndSerializer in ProtoBufQuickLZ mode,
 * discarding the returned out mode value.
 */
namespace CalvoVia.Functions
{
    public static class CloneFunction
    {
        public static T CloneInstance<T>(this T obj) 
        {
            int mode;
            
            return (T)CompressAndSerializer.Deserialize<T>(CompressAndSerializer.Serialize<T>(obj, CompressAndSerializer.ESerializerType.ProtoBufQuickLZ), out mode, CompressAndSerializer.ESerializerType.ProtoBufQuickLZ);
        }
    }
}
