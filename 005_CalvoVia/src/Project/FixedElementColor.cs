/*
 * Protobuf-net contract tying a dimension element and a view id to a fixed ARGB color.
 */
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class FixedElementColor
    {
        [ProtoMember(1)]
        public StarDim Dimension { get; set; }
        [ProtoMember(2)]
        public StarElement Element { get; set; }
        [ProtoMember(3)]
        public string ViewId { get; set; }
        /// <summary>
        /// This attribute applies to FixedColor despite the blank line in between.
        /// </summary>
        [ProtoMember(4)]

        public ArgbColor FixedColor { get; set; }
    }
}
