/*
 * Records one compiler message with its file, line, column and isError flag, serialized by
 * protobuf-net under tags 1 to 5.
 */
using System.Xml.Serialization;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class StarCompileError
    {
        [ProtoMember(1)]
        public bool isError { get; set; }
        [ProtoMember(2)]
        public int Line { get; set; }
        [ProtoMember(3)]
        public int Col { get; set; }
        [ProtoMember(4)]
        public string Message { get; set; }
        [ProtoMember(5)]
        public string FileName { get; set; }
    }
}
