/*
 * Describes one element excluded from a subset entry, using the same spec, number, restriction,
 * id, dimension id and key fields as StarSubsetElement. It also defines a list type that holds
 * exclusions and shows only their count as text.
 */
using System;
using System.Collections.Generic;
using CalvoVia.AllPower;
using ProtoBuf;

namespace CalvoVia.MetaInfos
{
    [ProtoContract]
    public class StarSubsetElementExclusion
    {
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

        /// <summary>
        /// Works like ResolvedDisplayedLevel on StarSubsetElement: it exposes Nummer as text for
        /// DimLevel and an empty string otherwise. Input that does not parse is stored as 0, and
        /// the setter does nothing for other specs.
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
    }

    public class StarSubsetElementExclusions : List<StarSubsetElementExclusion>
    {
        /// <summary>
        /// Returns "Exclusions " followed by the count, for example "Exclusions 3" for three
        /// entries.
        /// </summary>
        public override string ToString()
        {
            return ("Exclusions " + this.Count.ToString());
        } 
    }
}
