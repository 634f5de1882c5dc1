/*
 * Protobuf-net record of one developer history entry: user name, time as a string, and a comment.
 */
using CalvoVia.Server;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class DeveloperHistory
    {
        [ProtoMember(1)]
        public string UserName { get; set; }
        [ProtoMember(2)]
        public string Time { get; set; }
        [ProtoMember(3)]
        public string Comment { get; set; }
    }
}
