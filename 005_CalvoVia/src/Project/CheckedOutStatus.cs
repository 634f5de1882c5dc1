/*
 * Protobuf-net contract carrying the last change time and user, a changed flag, and checkout flags
 * with the checking-out user's name, id and machine id. Each new PageContent creates one.
 */
using System;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class CheckedOutStatus
    {
        [ProtoMember(1)]
        public DateTime LastChanged { get; set; }
        [ProtoMember(2)]
        public string LastChangeByUser { get; set; }
        [ProtoMember(3)]
        public bool Changed { get; set; }
        [ProtoMember(4)]
        public bool CheckedOut { get; set; }
        [ProtoMember(5)]
        public string CheckedChangeByUser { get; set; }
        [ProtoMember(6)]
        public string CheckedChangeByUserId { get; set; }
        [ProtoMember(7)]
        public bool CheckedOut2 { get; set; }
        [ProtoMember(8)]
        public string CheckedChangeByUserMachineId { get; set; }

    }
}
