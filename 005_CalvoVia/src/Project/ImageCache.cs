/*
 * Protobuf-net contract caching an image's bytes under an id, together with its width and height.
 */
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class ImageCache
    {
        [ProtoMember(1)]
        public string ImageUid { get; set; }
        [ProtoMember(2)]
        public byte[] Image { get; set; }
        [ProtoMember(3)]
        public int Width { get; set; }
        [ProtoMember(4)]
        public int Height { get; set; }
    }
}
