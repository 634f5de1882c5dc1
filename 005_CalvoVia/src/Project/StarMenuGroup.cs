/*
 * Describes a menu group and the items it holds as a protobuf-net contract, along with captions,
 * appearance, dimension references, an image type and a menu action. Tag is the only property left
 * without a ProtoMember, so whatever it holds is lost when a group is serialized and read back.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using CalvoVia.Appearance;
using System.Xml.Serialization;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class StarMenuGroup
    {

        /// <summary>
        /// Items starts as an empty list, so a new group can take items at once.
        /// </summary>
        public StarMenuGroup()
        {
            Items = new List<StarMenuItem>();
        }

        [ProtoMember(1)]
        public List<StarMenuItem> Items { get; set; }

        [ProtoMember(2)]
        public String Caption { get; set; }
        [ProtoMember(3)]
        public String[] Captions { get; set; }
        [ProtoMember(4)]
        public String Key { get; set; }

        public Object Tag { get; set; }
        [ProtoMember(5)]
        public PresItemInfos ItemInfos { get; set; }

        [ProtoMember(6)]
        public PresAppearance Appearance { get; set; }
        [ProtoMember(7)]
        public String AppearanceKey { get; set; }

        [ProtoMember(8)]
        public String SubsetCaption { get; set; }
        [ProtoMember(9)]
        public String DimCaption { get; set; }
        [ProtoMember(10)]
        public String DimId { get; set; }
        [ProtoMember(11)]
        public EMenuGroupType MenuGroupType { get; set; }
        [ProtoMember(12)]
        public EImageType MenuGroupImageType { get; set; }
        [ProtoMember(13)]
        public String StringParameter { get; set; }
        [ProtoMember(14)]
        public String VbFunctionName { get; set; }
        [ProtoMember(15)]
        public EMenuAction MenuGroupAction { get; set; }

        /// <summary>
        /// When Caption is null or empty, falls back to object.ToString, which gives the full type
        /// name CalvoVia.Project.StarMenuGroup; otherwise it returns the caption as is.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(Caption))
                return Caption;
            return base.ToString();
        }

    }
}
