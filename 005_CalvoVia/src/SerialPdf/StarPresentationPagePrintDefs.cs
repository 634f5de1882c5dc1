/*
 * Protobuf-net contract grouping print definitions under a caption with an IterationSubsetFirst
 * flag. The constructor creates an empty PrintDefs list so definitions can be added at once.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using ProtoBuf;

namespace CalvoVia.SerialPdf
{
    [ProtoContract]
    public class StarPresentationPagePrintDefs
    {
        public StarPresentationPagePrintDefs()
        {
            PrintDefs = new List<StarPresentationPagePrintDef>();
        }
        [ProtoMember(1)]
        public string Caption { get; set; }
        [ProtoMember(2)]
        public List<StarPresentationPagePrintDef> PrintDefs { get; set; }
        [ProtoMember(3)]
        public bool IterationSubsetFirst { get; set; }
    }
}
