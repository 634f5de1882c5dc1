/*
 * Pairs an element id with its DimId as a protobuf-net contract under tags 1 and 2.
 */
using ProtoBuf;
using System.Xml.Serialization;
using CalvoVia.Controls;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Server;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class StarElementFavorite
    {
        [ProtoMember(1)]
        public string ElementId { get; set; }
        [ProtoMember(2)]
        public DimId DimId { get; set; }
    }
}
