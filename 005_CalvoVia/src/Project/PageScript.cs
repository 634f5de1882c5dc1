/*
 * Protobuf-net contract wrapping one script string.
 */
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class PageScript
    {
        [ProtoMember(1)]
        public string Script { get; set; }

    }
}
