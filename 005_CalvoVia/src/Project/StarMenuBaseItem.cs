/*
 * Protobuf-net contract for one menu entry: captions, key, dimension caption and id, element id,
 * parameter, VB function name, menu action, image type and a ServerAction.
 */
using System;
using System.Runtime.Serialization;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class StarMenuBaseItem
    {
        public StarMenuBaseItem()
        {
            // DimId is created here so it is never null on a new item.
            DimId = new DimId();
        }
        [ProtoMember(1)]
        public string Caption { get; set; }
        [ProtoMember(14)]
        public string CaptionLang1 { get; set; }
        [ProtoMember(15)]
        public string CaptionLang2 { get; set; }
        [ProtoMember(16)]
        public string CaptionLang3 { get; set; }
        /// <summary>
        /// Field numbers 2, 5 and 11 are unused.
        /// </summary>
        [ProtoMember(3)]
        public string Key { get; set; }
        /// <summary>
        /// Runtime-only value that is not serialized, because it has no ProtoMember.
        /// </summary>
        [IgnoreDataMember]
        public object Tag { get; set; }
        [ProtoMember(4)]
        public string DimCaption { get; set; }
        [ProtoMember(6)]
        public string ElementId { get; set; }
        [ProtoMember(7)]
        public string StringParameter { get; set; }
        [ProtoMember(8)]
        public string VbFunctionName { get; set; }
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
