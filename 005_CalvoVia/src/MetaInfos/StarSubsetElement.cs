/*
 * Holds one entry of a subset definition for protobuf serialization. The entry carries the element
 * or its id and key, a spec and restriction, a number, the dimension id, and lists of extensions
 * and exclusions. The constructor creates all of these lists and the DimId, so none is null on a
 * new object. ResolvedDisplayedLevel exposes Nummer as text, but only for the DimLevel spec.
 */
using System;
using System.Collections.Generic;
using CalvoVia.AllPower;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    [ProtoContract]
    public class StarSubsetElement
    {
        public StarSubsetElement()
        {
            Extensions = new StarSubsetElementExtensions();
            StarAttributes = new List<StarAttribute>();
            Exclusions = new StarSubsetElementExclusions();
            DimId = new DimId();
        }
        [ProtoMember(1)]
        public StarElement Element { get; set; }

        [ProtoMember(2)]
        public EStarSubsetElementSpec SubsetElementSpec { get; set; }

        [ProtoMember(3)]
        public int Nummer { get; set; }

        [ProtoMember(4)]
        public EStarSubsetElementRestriction SubsetElementRestriction { get; set; }
        
        [ProtoMember(5)]
        public String ElementId { get; set; }

        [ProtoMember(6)]
        public DimId DimId { get; set; }

        [ProtoMember(7)]
        public string Key { get; set; }

        [ProtoMember(8)]
        public StarSubsetElementExtensions Extensions { get; set; }

        [ProtoMember(9)]
        public StarSubsetElementExclusions Exclusions { get; set; }

        /// <summary>
        /// Has no ProtoMember, so protobuf leaves this attribute list out.
        /// </summary>
        public List<StarAttribute> StarAttributes { get; set; }

        public bool Handled { get; set; }

        /// <summary>
        /// Reads and writes Nummer as text only when the spec is DimLevel. Otherwise the getter
        /// returns an empty string and the setter does nothing. Text that does not parse, such as
        /// "x", stores 0, and "3" stores 3.
        /// </summary>
        public string ResolvedDisplayedLevel
        {
            get
            {
                if (SubsetElementSpec == EStarSubsetElementSpec.DimLevel)
                {
                    return Nummer.ToString();
                }
                return "";
            }
            set
            {
                if (SubsetElementSpec == EStarSubsetElementSpec.DimLevel)
                {
                    int test;
                    if (!Int32.TryParse(value, out test))
                    {
                        test = 0;
                    }
                    Nummer = test;
                }
            }
        }

        public string ResolvedDisplayedYear { get; set; }
        public int ResolvedDisplayedYearOffset { get; set; }
    }
}
