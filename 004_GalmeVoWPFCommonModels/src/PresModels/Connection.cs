/*
 * Holds one saved server connection as a protobuf-net contract: name, user, server address,
 * password, project, server type and display flags. The constructor sets every string member to ""
 * so a new instance has no null strings, while the bool and enum members keep their defaults.
 */
using VelnoNia.PresInterfaces;
using ProtoBuf;

namespace GalmeVo.WPF.CommonModels.PresModels;

[ProtoContract]
public class Connection
{
    public Connection()
    {
        ConnectionName = "";
        UserName = "";
        ServerAddress = "";
        Password = "";
        SyreVoUid = "";
        ProjectName = "";
    }

    /// <summary>
    /// The field numbers skip 7. Each number, not the member name, identifies a value in the
    /// serialized data.
    /// </summary>
    [ProtoMember(1)]
    public string ConnectionName { get; set; }
    [ProtoMember(2)]
    public string UserName { get; set; }
    [ProtoMember(3)]
    public string ServerAddress { get; set; }
    [ProtoMember(4)]
    public string Password { get; set; }
    [ProtoMember(5)]
    public bool Scale { get; set; }
    [ProtoMember(6)]
    public bool MainTainSettings { get; set; }
    [ProtoMember(8)]
    public string SyreVoUid { get; set; }
    [ProtoMember(9)]
    public bool ServerCheck { get; set; }
    [ProtoMember(10)]
    public EServerType ServerType { get; set; }
    [ProtoMember(11)]
    public string ProjectName { get; set; }
    [ProtoMember(12)]
    public bool HideConnection { get; set; }
}
