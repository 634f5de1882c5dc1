/*
 * Protobuf-net contract holding a dimension's elements, the current element id and caption, a
 * stamp, key and attribute flags, and a view id.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class StorageDim
    {
        public StorageDim()
        {
            // Elements starts empty; field number 6 is unused.
            Elements = new List<StarElement>();
        }
        [ProtoMember(1)]
        public string DimID { get; set; }
        [ProtoMember(2)]
        public List<StarElement> Elements { get; set; }


        [ProtoMember(3)]
        public string ActualElementID { get; set; }

        [ProtoMember(4)]
        public string ActualElementCaption { get; set; }
        [ProtoMember(5)]
        public string Stamp { get; set; }
        [ProtoMember(7)]
        public bool NeedsKeys { get; set; }
        [ProtoMember(8)]
        public bool NeedsAttributes { get; set; }
        [ProtoMember(9)]
        public string ViewId { get; set; }

    }

}
