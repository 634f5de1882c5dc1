/*
 * Protobuf contract that bundles user information, metadata and two theme collections. Field
 * numbers go 1, 2, 3 and then 6, and those tags fix the wire layout.
 */
#region using

using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Themes;
using ProtoBuf;

#endregion

namespace CalvoVia.Server
{
    [ProtoContract]
    public class ExtendedUserInfos
    {
        [ProtoMember(1)]
        public UserInfos UserInfos { get; set; }

        [ProtoMember(2)]
        public MetaData MetaData { get; set; }

        [ProtoMember(3)]
        public LanravanThemes Themes { get; set; }

        [ProtoMember(6)]
        public LanravanThemes ThemesColRows { get; set; }

    }
}
