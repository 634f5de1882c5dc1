using System.Collections.Generic;
using CalvoVia.Project;
using ProtoBuf;

namespace CalvoVia.Server
{
    /// <summary>
    /// A batch of actions exchanged in one message. Items are serialized in list order.
    /// </summary>
    [ProtoContract]
    public class ServerActions:List<ServerAction>
    {
        [ProtoMember(1)]
        public bool ServerMutiThreading { get; set; }
    }
}
