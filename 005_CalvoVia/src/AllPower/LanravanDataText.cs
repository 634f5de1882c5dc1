/*
 * Protobuf contract for one text placed at a column and row, with a short Comp value stored
 * alongside it. The class has no logic.
 */
using ProtoBuf;
using CalvoVia.MetaInfos;
using CalvoVia.Appearance;

namespace CalvoVia.AllPower {
    [ProtoContract]
    public class LanravanDataText {
        [ProtoMember(1)]
        public int Col { get; set; }
        [ProtoMember(2)]
        public int Row { get; set; }
        [ProtoMember(3)]
        public short Comp { get; set; }
        [ProtoMember(4)]
        public string Text { get; set; } // text


    }
}
