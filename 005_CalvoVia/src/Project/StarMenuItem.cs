/*
 * Describes one menu entry as a protobuf-net contract: captions, key, dimension and element
 * references, an image type, a menu action and a ServerAction. Tag has no ProtoMember and does not
 * survive serialization.
 */
using System;
using ProtoBuf;
using CalvoVia.Appearance;
using System.Xml.Serialization;
using CalvoVia.MetaInfos;
using CalvoVia.Server;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class StarMenuItem
    {

        /// <summary>
        /// DimId is created here, so it is not null on a new item, unlike the string members.
        /// </summary>
        public StarMenuItem()
        {
            DimId = new DimId();
        }

        [ProtoMember(1)]
        public String Caption { get; set; }
        [ProtoMember(2)]
        public String[] Captions { get; set; }
        [ProtoMember(3)]
        public String Key { get; set; }
        public Object Tag { get; set; }
        [ProtoMember(4)]
        public String DimCaption { get; set; }
        [ProtoMember(6)]
        public String ElementId { get; set; }
        [ProtoMember(7)]
        public String StringParameter { get; set; }
        [ProtoMember(8)]
        public String VbFunctionName { get; set; }
        [ProtoMember(9)]
        public EMenuAction MenuAction { get; set; }
        [ProtoMember(10)]
        public EImageType ImageType { get; set; }
        [ProtoMember(12)]
        public ServerAction Action { get; set; }
        [ProtoMember(13)]
        public DimId DimId { get; set; }
    }
}
