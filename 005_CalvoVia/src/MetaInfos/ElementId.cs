using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Identifies an element by its id within the dimension given by DimId.
    /// </summary>
    [ProtoContract]
    public class ElementId
    {
        [ProtoMember(1)]
        public string ID { get; set; }

        [ProtoMember(2)]
        public DimId DimId { get; set; }
    }
}
