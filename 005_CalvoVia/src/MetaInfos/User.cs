/*
 * Protobuf-serializable user record holding a caption, an ID, a logged-in flag and an email as
 * fields 1 to 4.
 */
namespace CalvoVia.MetaInfos
{
    [ProtoBuf.ProtoContractAttribute()]
    public class User   
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string Caption { get; set; }
        [ProtoBuf.ProtoMemberAttribute(2)]
        public string ID { get; set; }
        [ProtoBuf.ProtoMemberAttribute(3)]
        public bool loggedIn { get; set; }
        [ProtoBuf.ProtoMemberAttribute(4)]
        public string Email { get; set; }
    }
}
