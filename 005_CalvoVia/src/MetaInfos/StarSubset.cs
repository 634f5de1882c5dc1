using System;
using System.Collections.Generic;
using CalvoVia.AllPower;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// Subset stored as a dimension. Tags 1–6 here belong to this class's own contract.
    /// </summary>
    [ProtoContract]
    public class StarSubset : StarDim
    {
        public StarSubset() 
        {
            SyreVoAttributes = new StarAttributes();
            SubsetElements = new List<StarSubsetElement>();
        }        
        
        [ProtoMember(1)]
        public string SubsetID { get; set; }

        [ProtoMember(2)]
        public string SubsetCaption { get; set; }

        [ProtoMember(3)]
        public List<StarSubsetElement> SubsetElements { get; set; }

        [ProtoMember(4)]
        public string GroupID { get; set; }

        /// <summary>
        /// This Elements property carries its own ProtoMember; it holds the inherited list, which
        /// the data contract kinds (JSON refuses a member twice in one hierarchy) write in its place.
        /// </summary>
        [ProtoMember(5)]
        [System.Runtime.Serialization.IgnoreDataMember]
        public new List<StarElement> Elements { get => base.Elements; set => base.Elements = value; }

        [ProtoMember(6)]
        public StarAttributes SyreVoAttributes { get; set; }

        public bool IsNewSubset { get; set; }
        public string NewSubsetName { get; set; }

        public override string ToString()
        {
            if (!String.IsNullOrEmpty(Caption))
            {
                return Caption;
            }
            return base.ToString();
        }
    }
}
