using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Identifies a cube by its id within the database named by DatabaseCaption.
    /// </summary>
    [ProtoContract]
    public class CubeId
    {
        [ProtoMember(1)]
        public string ID { get; set; }

        [ProtoMember(2)]
        public string DatabaseCaption { get; set; }
    }
}
