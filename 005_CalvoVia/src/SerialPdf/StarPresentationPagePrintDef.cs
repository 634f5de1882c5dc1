/*
 * Protobuf-net contract naming a presentation page to print, with a caption and a subset list that
 * is null unless assigned.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using ProtoBuf;

namespace CalvoVia.SerialPdf
{
    [ProtoContract]
    public class StarPresentationPagePrintDef
    {
        [ProtoMember(1)]
        public string Caption { get; set; }
        [ProtoMember(2)]
        public string PresPageName { get; set; }
        [ProtoMember(3)]
        public List<StarSubset> Subsets { get; set; }
    }
}
