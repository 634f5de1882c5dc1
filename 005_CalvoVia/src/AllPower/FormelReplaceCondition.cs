/*
 * Protobuf contract for one replacement rule in a formula: a replacement text, a condition kind
 * with a value or a condition formula, and the flags ResultFormel and IsCorrect. All values are
 * stored as given, with no logic of their own.
 */
using ProtoBuf;

namespace CalvoVia.AllPower {
    // in LanravanServiceBase.AllPower.Formula ist eine gleichnamige Klasse, siehe StarUltimatePlusCellFormula
    [ProtoContract()]
    public class FormelReplaceCondition { // ab 11.00 R2ß

        [ProtoMember(1)]
        public string ReplaceText { get; set; }

        [ProtoMember(2)]
        public double ConditionValue { get; set; }

        [ProtoMember(3)]
        public EStarFormulaCondition Condition { get; set; }

        [ProtoMember(4)]
        public string ConditionFormel { get; set; }

        [ProtoMember(5)]
        public bool ResultFormel { get; set; }

        [ProtoMember(6)]
        public bool IsCorrect { get; set; }
    }
}
