/*
 * Three protobuf-serialized strings, Level0 to Level2, as fields 1 to 3, with no behavior.
 */
namespace CalvoVia.AllPower
{
    [ProtoBuf.ProtoContract()]
    public class StarNestedColItems
    {
        [ProtoBuf.ProtoMember(1)]
        public string Level0 { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string Level1 { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public string Level2 { get; set; }
    }
}
