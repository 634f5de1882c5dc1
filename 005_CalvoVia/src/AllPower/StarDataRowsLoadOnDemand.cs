/*
 * Protobuf-serialized holder of a StarDataRows collection plus Int32 start and end indexes;
 * construction gives Rows an empty, non-null instance.
 */
using System;
using ProtoBuf;

namespace CalvoVia.AllPower
{
    [ProtoContract]
    public class StarDataRowsLoadOnDemand
    {
        public StarDataRowsLoadOnDemand()
        {
            Rows = new StarDataRows();
        }
        [ProtoMember(1)]
        public StarDataRows Rows { get; set; }
        [ProtoMember(2)]
        public Int32 StartIndex { get; set; }
        [ProtoMember(3)]
        public Int32 EndIndex { get; set; }
    }
}
