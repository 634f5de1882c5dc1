/*
 * Protobuf-net contract for a menu group. It holds a list of StarMenuBaseItem entries plus a
 * caption and three further captions, a key, item source, appearance, dimension and subset
 * references, group type, image type, action and a VB function name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CalvoVia.Appearance;
using CalvoVia.Server;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class StarMenuBaseGroup
    {
        public StarMenuBaseGroup()
        {
            // An empty list lets items be added at once.
            Items = new List<StarMenuBaseItem>();
        }
        [ProtoMember(1)]
        public List<StarMenuBaseItem> Items { get; set; }
        [ProtoMember(2)]
        public string Caption { get; set; }
        /// <summary>
        /// Field numbers need not follow source order: 3 is unused, and these captions use 16 to
        /// 18.
        /// </summary>
        [ProtoMember(16)]
        public string CaptionLang1 { get; set; }
        [ProtoMember(17)]
        public string CaptionLang2 { get; set; }
        [ProtoMember(18)]
        public string CaptionLang3 { get; set; }
        [ProtoMember(4)]
        public string Key { get; set; }
        /// <summary>
        /// Tag has no ProtoMember, so it is not serialized; IgnoreDataMember also keeps it out of
        /// data-contract serialization.
        /// </summary>
        [IgnoreDataMember]
        public object Tag { get; set; }
        [ProtoMember(5)]
        public PresItemInfos ItemInfos { get; set; }
        [ProtoMember(6)]
        public PresAppearance Appearance { get; set; }
        [ProtoMember(7)]
        public string AppearanceKey { get; set; }
        [ProtoMember(8)]
        public string SubsetCaption { get; set; }
        [ProtoMember(9)]
        public string DimCaption { get; set; }
        [ProtoMember(10)]
        public string DimId { get; set; }
        [ProtoMember(11)]
        public EMenuGroupType MenuGroupType { get; set; }
        [ProtoMember(12)]
        public EImageType MenuGroupImageType { get; set; }
        [ProtoMember(13)]
        public string StringParameter { get; set; }
        [ProtoMember(14)]
        public string VbFunctionName { get; set; }
        [ProtoMember(15)]
        public EMenuAction MenuGroupAction { get; set; }

        public override string ToString()
        {
            // When Caption is null or empty, this falls back to object.ToString, which returns the
            // full type name CalvoVia.Project.StarMenuBaseGroup.
            if (!string.IsNullOrEmpty(Caption))
            {
                return Caption;
            }
            else
            {
                return base.ToString();
            }
        }
    }
}
