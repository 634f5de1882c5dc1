/*
 * Places an object in a grid by column, row and their spans, with widths and heights as doubles,
 * alignments as plain ints and four margins as shorts, all stored under tags 1 to 14.
 */
using ProtoBuf;
using CalvoVia.Appearance;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class StarObjGridInfo
    {
        [ProtoMember(1)]
        public int Column { get; set; }
        [ProtoMember(2)]
        public int ColumnSpan { get; set; }
        [ProtoMember(3)]
        public int Row { get; set; }
        [ProtoMember(4)]
        public int RowSpan { get; set; }
        [ProtoMember(5)]
        public double Width { get; set; }
        [ProtoMember(6)]
        public double MinWidth { get; set; }
        [ProtoMember(7)]
        public double Height { get; set; }
        [ProtoMember(8)]
        public double MinHeight { get; set; }
        /// <summary>
        /// Alignments are raw integers with no enum here, so any int is accepted and stored.
        /// </summary>
        [ProtoMember(9)]
        public int HorizontalAlignment { get; set; }
        [ProtoMember(10)]
        public int VerticalAlignment { get; set; }
        [ProtoMember(11)]
        public short MarginTop { get; set; }
        [ProtoMember(12)]
        public short MarginLeft { get; set; }
        [ProtoMember(13)]
        public short MarginButton { get; set; }
        [ProtoMember(14)]
        public short MarginRight { get; set; }

    }
}
