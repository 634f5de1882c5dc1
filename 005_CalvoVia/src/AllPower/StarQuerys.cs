/*
 * Defines a protobuf-serializable query setup. Each StarQuery pairs a StarElement with a relation,
 * operand, comparison mode and a MinValue/MaxValue range, and StarQuerys bundles a list of them
 * with activation, result limit and sort settings. Neither class holds logic; both only carry
 * values between serializer and callers.
 */
using System;
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Annotations;
using ProtoBuf;

namespace CalvoVia.AllPower
{
    [ProtoContract]
    public class StarQuery
    {
        [ProtoMember(1)]
        public StarElement StarElement { get; set; }
        [ProtoMember(2)]
        public EStarQueryRelation Relation { get; set; }
        [ProtoMember(3)]
        public string Caption { get; set; }
        [ProtoMember(4)]
        public StarElement RefMem { get; set; }
        [ProtoMember(5)]
        public EStarQueryOperand Operand { get; set; }
        [ProtoMember(6)]
        public double MinValue { get; set; }
        [ProtoMember(7)]
        public double MaxValue { get; set; }

        [ProtoMember(8)]
        public EStarQueryComparison Comparison { get; set; }
        [ProtoMember(9)]
        public StarElement ComparisonMem { get; set; }
        [ProtoMember(10)]
        public Boolean Cumulated { get; set; }        
    }

    [ProtoContract]
    public class StarQuerys
    {
        /// <summary>
        /// A new instance starts with an empty, non-null Queries list, so callers can add queries
        /// without a null check.
        /// </summary>
        public StarQuerys()
        {
            Queries = new List<StarQuery>();
        }
        [ProtoMember(1)]
        public List<StarQuery> Queries { get; set; }
        [ProtoMember(2)]
        public Boolean Activate { get; set; }
        [ProtoMember(3)]
        public int MaxNumberResults { get; set; }
        [ProtoMember(4)]
        public Boolean DoSort { get; set; }
        [ProtoMember(5)]
        public Boolean Ascending { get; set; }


    }
}
