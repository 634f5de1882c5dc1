/*
 * Holds one dimension subset for protobuf serialization: its subset elements, an attribute set,
 * the dimension id, queries and a flag for a subset left empty by user rights. StarDimSubsets
 * wraps a list of these subsets. The constructors create the element list and the attribute set,
 * so neither is null on a new object. MemsList and Dim have no ProtoMember and are ignored as data
 * members, so they are filled at run time.
 */
using ProtoBuf;
using System.Collections.Generic;
using CalvoVia.AllPower;

namespace CalvoVia.MetaInfos
{
    [ProtoContract]
    public class StarDimSubset
    {
        public StarDimSubset() 
        {
            SyreVoAttributes = new StarAttributes();
            SubsetElements = new List<StarSubsetElement>();
        }

        [ProtoMember(1)]
		public List<StarSubsetElement> SubsetElements { get; set; }

        [ProtoMember(2)]
        public StarAttributes SyreVoAttributes { get; set; }

        /// <summary>
        /// Empty subset caused by user rights
        /// </summary>
        [ProtoMember(3)]
        public bool EmptyByUserRights { get; set; }
        
        [ProtoMember(5)]
        public DimId DimId { get; set; } 

        [ProtoMember(6)]
        public StarQuerys Queries { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public List<StarElement> MemsList { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public StarDim Dim { get; set; }
    }
    [ProtoContract]
    public class StarDimSubsets
    {
        public StarDimSubsets() 
        {
            Subsets = new List<StarDimSubset>();
        }
        [ProtoMember(1)]
        public List<StarDimSubset> Subsets { get; set; }        
	}
}
