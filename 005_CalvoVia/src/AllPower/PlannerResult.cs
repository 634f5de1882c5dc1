using System.Collections.Generic;
using ProtoBuf;
using CalvoVia.MetaInfos;

namespace CalvoVia.AllPower {
    /// <summary>
    /// Counters and lists left unset stay 0 or null; check the lists for null before use.
    /// </summary>
    [ProtoContract()]
    public class PlannerResult {
        [ProtoMember(1)]
        public int NumberUsedValues { get; set; }
        [ProtoMember(2)]
        public int NumberDeletedValues { get; set; }
        [ProtoMember(3)]
        public int NumberErrors { get; set; }
        /// <summary>
        /// Duration in seconds as a double, so fractions are kept.
        /// </summary>
        [ProtoMember(4)]
        public double CalcTimeInSec { get; set; }
        [ProtoMember(5)]
        public string Protocol { get; set; }

        /// <summary>
        /// The ProtoMember attributes sit above the doc comments; the members stay serialized
        /// either way.
        /// </summary>
        [ProtoMember(6)]
        /// <summary>
        /// Liste der Elemente, die der Source-Dimension hinzugefügt wurden.
        /// </summary>
        public List<StarElement> SourceElements { get; set; }

        [ProtoMember(7)]
        /// <summary>
        /// Liste der Elemente, die der Ziel-Dimension hinzugefügt wurden.
        /// </summary>
        public List<StarElement> DestElements { get; set; }

        [ProtoMember(8)]
        /// <summary>
        /// Liste der Elemente, die es nur auf einer der beiden
        /// Dimensionen gibt.
        /// </summary>
        public List<StarElement> DiffElements { get; set; }

        [ProtoMember(9)]
        /// <summary>
        /// Liste der Elemente, bei denen nur der Verweis
        /// auf den Elements-Spaltenwert angepasst wurde
        /// </summary>
        public List<StarElement> RefElements { get; set; }

        /// <summary>
        /// True asks the caller to run planning again.
        /// </summary>
        [ProtoMember(10)]
        public bool DoMorePlanning { get; set; }

        [ProtoMember(11)]
        public string LastPlannerFunc { get; set; }

        [ProtoMember(12)]
        public string ErrorText { get; set; }

        /// <summary>
        /// IsError is kept alongside ErrorText, so check the flag and not whether the text is
        /// empty.
        /// </summary>
        [ProtoMember(13)]
        public bool IsError { get; set; }
    }
}
