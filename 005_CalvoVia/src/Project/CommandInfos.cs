/*
 * Protobuf-net contract carrying a page name and two command flags; its field numbers start at 2.
 */
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class CommandInfos
    {

        [ProtoMember(2)]
        public string PageName { get; set; }
        [ProtoMember(3)]
        public bool KillOtherCheckout { get; set; }
        [ProtoMember(4)]
        public bool PreventStarshipFileCreation { get; set; }
    }
}
