/*
 * Protobuf-net contract sent at login. It carries name and password, a TalveTroClient value,
 * session and log settings, machine id, culture, project, client version, and further logins for
 * other databases through SecondaryLoginInfos.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class LoginInfos
    {
        public LoginInfos()
        {

        }
        /// <summary>
        /// Sets only the runtime flag, name and password, storing mikbisruntimeIn in SyreVoRuntime;
        /// every other member keeps its default.
        /// </summary>
        public LoginInfos(string name, string pw, bool mikbisruntimeIn)
        {
            SyreVoRuntime = mikbisruntimeIn;
            Name = name;
            Password = pw;

        }
        [ProtoMember(1)]
        public ETalveTroClient TalveTroClient { get; set; }
        [ProtoMember(2)]
        public string Name { get; set; }
        [ProtoMember(3)]
        public string Password { get; set; }
        [ProtoMember(4)]
        public string Uid { get; set; }
        [ProtoMember(5)]
        public string SyreVoUid { get; set; }
        /// <summary>
        /// Field number 6 is unused, and the existing numbers must stay as they are so that stored
        /// data can still be read.
        /// </summary>
        [ProtoMember(7)]
        public bool NeedsPrivatePassword { get; set; }
        [ProtoMember(8)]
        public bool SyreVoPerformanceProtoccol { get; set; }
        [ProtoMember(9)]
        public int SessionID { get; set; }
        [ProtoMember(10)]
        public ESyreVoLogMsgType SyreVoLogMsgType { get; set; }
        [ProtoMember(11)]
        public bool SyreVoRuntime { get; set; }
        [ProtoMember(12)]
        public bool CalledFomOffice { get; set; }
        [ProtoMember(13)]
        public bool AllowLoadOnDemand { get; set; }
        [ProtoMember(14)]
        public bool Debugger { get; set; }
        [ProtoMember(15)]
        public string MachineId { get; set; }
        [ProtoMember(16)]
        public string ClientCulture { get; set; }
        [ProtoMember(17)]
        public bool NoSso { get; set; }
        [ProtoMember(18)]
        public string ProjectName { get; set; }
        [ProtoMember(19)]
        public string AuthInfo { get; set; }
        [ProtoMember(20)]
        public string ClientVersion { get; set; }
        /// <summary>
        /// Left null unless assigned, since no constructor creates it.
        /// </summary>
        [ProtoMember(21)]
        public List<SecondaryLoginInfos> SecondaryLogins { get; set; }


    }
}
