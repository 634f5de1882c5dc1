/*
 * Protobuf-net contract for a small table. Each BaseValueTableItem row has four string cells, and
 * BaseValueTableItems holds the row list plus four column names and an NrCols count.
 */
using System.Collections.Generic;
using CalvoVia.Server;
using ProtoBuf;

namespace CalvoVia.Project
{
    [ProtoContract]
    public class BaseValueTableItem
    {
        [ProtoMember(1)]
        public string Col1 { get; set; }
        [ProtoMember(2)]
        public string Col2 { get; set; }
        [ProtoMember(3)]
        public string Col3 { get; set; }
        [ProtoMember(4)]
        public string Col4 { get; set; }
    }
    [ProtoContract]
    public class BaseValueTableItems
    {
        /// <summary>
        /// Starting with an empty list lets rows be added without a null check.
        /// </summary>
        public BaseValueTableItems()
        {
            Items = new List<BaseValueTableItem>();
        }

        /// <summary>
        /// ProtoMember numbers identify fields in stored data, so they must not be reused or
        /// renumbered.
        /// </summary>
        [ProtoMember(1)]
        public List<BaseValueTableItem> Items { get; set; }
        [ProtoMember(2)]
        public string ColName1 { get; set; }
        [ProtoMember(3)]
        public string ColName2 { get; set; }
        [ProtoMember(4)]
        public string ColName3 { get; set; }
        [ProtoMember(5)]
        public string ColName4 { get; set; }
        [ProtoMember(6)]
        public int NrCols { get; set; }

    }
}
