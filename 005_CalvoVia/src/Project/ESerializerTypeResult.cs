/*
 * Serializer choices numbered 0 to 10 by position; the single-word names ProtoBuf, Polenter and
 * NetBinary are 8, 9 and 10.
 */
namespace CalvoVia.Project
{
   public enum ESerializerTypeResult
    {
        PolenterMiniLZO,
        ProtoBufMiniLZO,
        PolenterQuickLZ,
        ProtoBufQuickLZ,
        NetBinaryQuickLZ,
        SilverlightSerializerQuickLZ,
        NetBinaryMiniLZO,
        SilverlightSerializerMiniLZO,
        ProtoBuf,
        Polenter,
        NetBinary
    }
}
