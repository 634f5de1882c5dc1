/*
 * Holds per-page hidden and disabled flags keyed by page name, stored under tags 1, 4 and 5.
 */
using ProtoBuf;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class ObjectPageVisibility
    {
        [ProtoMember(1)]
        public string PageName { get; set; }

        [ProtoMember(4)]
        public bool Hidden { get; set; }

        [ProtoMember(5)]
        public bool Disabled { get; set; }
    }
}
