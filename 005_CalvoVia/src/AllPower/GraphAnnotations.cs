/*
 * Protobuf contract for one annotation line in a graph. It holds whether the line is on, its kind,
 * color, thickness and dash pattern, a fixed y value or percent, label text and alignment, and
 * whether to show the value and skip null values at the start or end.
 */
using System;
using ProtoBuf;
using CalvoVia.Appearance;

namespace CalvoVia.AllPower {
    [ProtoContract()]
    public class GraphAnnotations {

        public GraphAnnotations() {
        }

        /// <summary>
        /// Average to Free count from 0 to 3, and the last member is set explicitly to 4,
        /// continuing the same run without a gap.
        /// </summary>
        public enum EAnnotationType {
            Average, // 0
            Median, // 1
            Percent, // 2
            Free, // 3
            FestelinieQuer___3 = 4
        }

        [ProtoMember(1)]
        public bool Activated { get; set; }
        [ProtoMember(2)]
        public EAnnotationType Type { get; set; }
        [ProtoMember(3)]
        public ArgbColor Color { get; set; }
        [ProtoMember(4)]
        public int LineThickness { get; set; }
        [ProtoMember(5)]
        public int LineDottedWidth { get; set; }
        [ProtoMember(6)]
        public int LineDottedSpace { get; set; }
        [ProtoMember(7)]
        public double FixedYValue { get; set; }
        [ProtoMember(8)]
        public string Text { get; set; }
        [ProtoMember(9)]
        public double PercentValue { get; set; }
        [ProtoMember(10)]
        public bool ShowValue { get; set; }
        [ProtoMember(11)]
        public bool SkipLeadingNullValues { get; set; }
        [ProtoMember(12)]
        public bool SkipTrackingNullValues { get; set; }
        [ProtoMember(13)]
        public PresAppearance.HAlign TextHAlign { get; set; }
    }
}
