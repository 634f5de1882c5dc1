using ProtoBuf;

namespace CalvoVia.Server
{
    /// <summary>
    /// Slicer information sent with a server action.
    /// </summary>
    [ProtoContract]
    public class SlicerInfo
    {
    }
}
