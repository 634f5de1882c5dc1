using ProtoBuf;

namespace CalvoVia.Project
{
    /// <summary>
    /// Extra credentials carried in LoginInfos.SecondaryLogins.
    /// </summary>
    [ProtoContract]
    public class SecondaryLoginInfos
    {
        [ProtoMember(1)]
        public string Database { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public string Password { get; set; }

    }

}
