/*
 * Carries one snapshot of a server's health as a protobuf-net message: machine name, state, busy
 * sessions, error and warning counts, RAM, CPU and disk figures, and the InitServerFailure and
 * LastFailure texts. Each value is matched on the wire by its ProtoMember number, not by its name
 * or its position.
 */
using ProtoBuf;

namespace CalvoVia.Server
{
    [ProtoContract]
    public class GeneralServerStatistics
    {
        [ProtoMember(1)]
        public string PcName { get; set; }
        [ProtoMember(2)]
        public EServerState ServerState { get; set; }
        [ProtoMember(3)]
        public int NrBusySessions { get; set; }
        [ProtoMember(4)]
        public int NrErrors { get; set; }
        [ProtoMember(5)]
        public int NrWarnings { get; set; }
        [ProtoMember(6)]
        public double AvailableRam { get; set; }
        [ProtoMember(7)]
        public double TotalRam { get; set; }
        [ProtoMember(8)]
        public double CpuUsage { get; set; }
        [ProtoMember(9)]
        public int ServerDiscGBytes { get; set; }
        [ProtoMember(10)]
        public int UsedServerDiscGBytes { get; set; }
        [ProtoMember(11)]
        public string InitServerFailure { get; set; }
        [ProtoMember(12)]
        public string LastFailure { get; set; }
    }
}
