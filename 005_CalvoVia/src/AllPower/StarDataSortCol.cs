#if SERVERSIDE
#else
using SharpKit.JavaScript;
#endif

namespace CalvoVia.AllPower
{
    [ProtoBuf.ProtoContract]
    public class StarDataSortCol
    {
        [ProtoBuf.ProtoMember(1)]
        public int Row { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public double Val { get; set; }

        public StarDataSortCol()
        {
        }
    }
}
