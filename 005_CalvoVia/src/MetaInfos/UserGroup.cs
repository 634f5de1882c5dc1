/*
 * Protobuf-serializable user group record with only a caption and an ID, as fields 1 and 2.
 */
namespace CalvoVia.MetaInfos
{
    [ProtoBuf.ProtoContractAttribute()]
    public class UserGroup
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string Caption { get; set; }
        [ProtoBuf.ProtoMemberAttribute(2)]
        public string ID { get; set; }
    }
}
