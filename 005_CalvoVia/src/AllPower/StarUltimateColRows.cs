/*
 * Groups StarUltimateColRow items with a caption list, a master cube id, a UseKeysForFormulas
 * flag, two further column subset settings and planner definitions, as a protobuf-net contract.
 * The constructor starts both lists empty, while the two subset settings and PlannerDefs stay null
 * until assigned. Guid is generated on first read, cached, and not serialized.
 */
using System;
using System.Collections.Generic;

namespace CalvoVia.AllPower
{
    [ProtoBuf.ProtoContract()]
    public class StarUltimateColRows
    {
        public StarUltimateColRows()
        {
            Items = new List<StarUltimateColRow>();
            ItemsCaptions = new List<string>();
        }
        [ProtoBuf.ProtoMember(1)]
        public string MasterCubeID { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public List<StarUltimateColRow> Items { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public bool UseKeysForFormulas { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public StarUltimateFurtherColSubset StarUltimateFurtherColSubset2 { get; set; }
        [ProtoBuf.ProtoMember(5)]
        public StarUltimateFurtherColSubset StarUltimateFurtherColSubset3 { get; set; }
        [ProtoBuf.ProtoMember(6)]
        public CalvoVia.Planner.StarPlannerDefs PlannerDefs { get; set; }
        [ProtoBuf.ProtoMember(7)]
        public List<string> ItemsCaptions { get; set; }

        private string guid;
        public string Guid
        {
            get
            {
                if (guid == null)
                {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }
    }
}
