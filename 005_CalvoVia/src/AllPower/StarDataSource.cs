/*
 * Describes one star query as a protobuf-net contract with fields 1 to 17: cube and database ids,
 * column and row subsets, the ultimate column and row sets with flags that enable them, slicers,
 * comparison elements, analysis options and attributes. The constructor creates all collection and
 * option members except Slicers and ExtendedSlicers, which stay null until assigned or read from
 * data. Guid gives each instance an identifier on first read that is not part of the serialized
 * contract.
 */
using System;
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using CalvoVia.Appearance;

namespace CalvoVia.AllPower
{
    [ProtoBuf.ProtoContract()]
    public class StarDataSource
    {
        public StarDataSource()
        {
            ColSubsets = new StarDimSubsets();
            RowSubsets = new StarDimSubsets();
            UltimateCols = new StarUltimateColRows();
            UltimateRows = new StarUltimateColRows();
            AnalysisOptions = new StarAnalysisOptions();
            ComparisonElements = new List<StarSubsetElement>();
            this.StarAttributes = new StarAttributes();
        }
        [ProtoBuf.ProtoMember(1)]
        public string CubeId { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string DataBaseId { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public StarDimSubsets ColSubsets { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public StarDimSubsets RowSubsets { get; set; }
        [ProtoBuf.ProtoMember(5)]
        public StarUltimateColRows UltimateCols { get; set; }
        [ProtoBuf.ProtoMember(6)]
        public StarUltimateColRows UltimateRows { get; set; }
        /// <summary>
        /// Null after construction, unlike the members the constructor fills, so check it before
        /// enumerating.
        /// </summary>
        [ProtoBuf.ProtoMember(7)]
        public StarElement[] Slicers { get; set; }
        [ProtoBuf.ProtoMember(8)]
        public List<StarSubsetElement> ComparisonElements { get; set; }
        [ProtoBuf.ProtoMember(9)]
        public int SoftwareVersion { get; set; }
        [ProtoBuf.ProtoMember(10)]
        public string Uid { get; set; }
        [ProtoBuf.ProtoMember(11)]
        public StarAnalysisOptions AnalysisOptions { get; set; }
        [ProtoBuf.ProtoMember(12)]
        public bool UseUltimateCols { get; set; }
        [ProtoBuf.ProtoMember(13)]
        public bool UseUltimateRows { get; set; }
        [ProtoBuf.ProtoMember(14)]
        public int NumberDecimals { get; set; }
        [ProtoBuf.ProtoMember(15)]
        public StarAttributes StarAttributes { get; set; }
        /// <summary>
        /// Also null after construction; a List here, while StarDataset holds ExtendedSlicers as an
        /// array.
        /// </summary>
        [ProtoBuf.ProtoMember(16)]
        public List<StarDimSubset> ExtendedSlicers { get; set; }
        [ProtoBuf.ProtoMember(17)]
        public bool CalcColsFirst { get; set; }

        private string guid;
        public string Guid
        {
            // Generates the identifier on the first read and caches it in guid, so later reads of
            // the same instance return the same string.
            get
            {
                if (guid == null)
                {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }

        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public StarDataSource Clone()
        {
            return Functions.CloneFunction.CloneInstance(this);
        }
    }
}
