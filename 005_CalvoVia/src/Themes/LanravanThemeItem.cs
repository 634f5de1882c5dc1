/*
 * Protobuf contract for one theme entry. LanravanTheme keeps these entries in a flat list and uses
 * ThemeTreeLevel to link each one to its Children.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.Themes
{
    [ProtoContract]
    public class LanravanThemeItem
    {
        [ProtoMember(1)]
        public string Caption { get; set; }

        [ProtoMember(2)]
        public string Uid { get; set; }

        [ProtoMember(3)]
        public string ResourceID { get; set; }

        [ProtoMember(4)]
        public ELanravanThemeItemType Type { get; set; }

        [ProtoMember(5)]
        public string GroupId { get; set; }

        [ProtoMember(6)]
        public string UserId { get; set; }

        [ProtoMember(7)]
        public EStarUserRights UserRights { get; set; }

        [ProtoMember(8)]
        public string Description { get; set; }

        [ProtoMember(9)]
        public bool ThemeIsPublic { get; set; }

        [ProtoMember(10)]
        public EStarUserRights ThemeUserRights { get; set; }

        /// <summary>
        /// Depth in the flat list; LanravanTheme uses it to rebuild parent and child links.
        /// </summary>
        [ProtoMember(11)]
        public int ThemeTreeLevel { get; set; }

        /// <summary>
        /// This is a serialized value that FillHierElements neither reads nor writes.
        /// </summary>
        [ProtoMember(12)]
        public int NrChilds { get; set; }

        [ProtoMember(13)]
        public string FileName { get; set; }

        [ProtoMember(14)]
        public string[] CaptionList { get; set; }

        [ProtoMember(15)]
        public int RelDatasourceType { get; set; }

        [ProtoMember(16)]
        public string[] ExtendedInfos { get; set; }


        /// <summary>
        /// Not serialized; it is filled only by LanravanTheme.FillHierElements.
        /// </summary>
        public List<LanravanThemeItem> Children { get; set; }

        public override string ToString()
        {
            // For a null or empty Caption, it falls back to the default type name.
            if (!string.IsNullOrEmpty(Caption))
                return Caption;

            return base.ToString();
        }

        /// <summary>
        /// Children is left null in the clone, so its tree must be rebuilt by FillHierElements.
        /// </summary>
        public LanravanThemeItem Clone()
        {
            LanravanThemeItem clone = new LanravanThemeItem();
            clone.Caption = Caption;
            clone.Uid = Uid;
            clone.ResourceID = ResourceID;
            clone.Type = Type;
            clone.GroupId = GroupId;
            clone.UserId = UserId;
            clone.UserRights = UserRights;
            clone.Description = Description;
            clone.ThemeIsPublic = ThemeIsPublic;
            clone.ThemeUserRights = ThemeUserRights;
            clone.ThemeTreeLevel = ThemeTreeLevel;
            clone.NrChilds = NrChilds;
            clone.RelDatasourceType = RelDatasourceType;

            // Arrays get new storage, so replacing an element in the clone's arrays leaves the
            // original untouched.
            if (CaptionList != null)
            {
                clone.CaptionList=new string[CaptionList.Length];
                CaptionList.CopyTo(clone.CaptionList,0);
            }
            if (ExtendedInfos != null)
            {
                clone.ExtendedInfos = new string[ExtendedInfos.Length];
                ExtendedInfos.CopyTo(clone.ExtendedInfos, 0);
            }


            return clone;
        }
    }
}
