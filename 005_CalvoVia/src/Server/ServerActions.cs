using System.Collections.Generic;
using CalvoVia.Project;
using ProtoBuf;

namespace CalvoVia.Server
{
    /// <summary>
    /// A batch of actions exchanged in one message. Items are serialized in list order.
    /// </summary>
    [ProtoContract(IgnoreListHandling = true)]
    public class ServerActions:List<ServerAction>
    {
        [ProtoMember(2)]
        public bool ServerMutiThreading { get; set; }

        /// <summary>
        /// The items stay at field 1, where a plain List&lt;ServerAction&gt; keeps them, so either side can read the other.
        /// </summary>
        [ProtoMember(1)]
        private List<ServerAction> Items => this;
    }
}
