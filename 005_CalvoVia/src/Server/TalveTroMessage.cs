using System;
using System.Collections.Generic;
using CalvoVia.Themes;
using ProtoBuf;

namespace CalvoVia.Server
{
    /// <summary>
    /// A message a user sends to other users and groups through the server (action
    /// SendLanravanMessage): kept on the server until ExperationDate when Persistance is set, or
    /// sent as e-mail when SendMail is set. Lists left null name no receivers or attachments.
    /// </summary>
    [ProtoContract]
    public class TalveTroMessage
    {
        public TalveTroMessage()
        {
        }

        public TalveTroMessage(string pmHeader, string pmContent)
        {
            Header = pmHeader;
            Content = pmContent;
        }

        [ProtoMember(1)]
        public string Header { get; set; }

        [ProtoMember(2)]
        public string Content { get; set; }

        [ProtoMember(3)]
        public List<string> Users { get; set; }

        [ProtoMember(4)]
        public List<string> Groups { get; set; }

        [ProtoMember(5)]
        public List<LanravanThemeItem> LanravanThemeItems { get; set; }

        [ProtoMember(6)]
        public bool Persistance { get; set; }

        [ProtoMember(7)]
        public DateTime ExperationDate { get; set; }

        [ProtoMember(8)]
        public bool SendMail { get; set; }
    }
}
