/*
 * Older protobuf form of per-column or per-row formatting. It holds the traffic-light, chart,
 * spark line, size, appearance, span and threshold values that ColRowDefinition also has, but
 * under field numbers of its own, so bytes stored for one type cannot be read as the other. Both
 * constructors create fresh appearances, and the bool overload also sets NrDecimals to -1.
 */
using System;
using ProtoBuf;
using CalvoVia.Appearance;

namespace CalvoVia.AllPower
{
    // OLD -> in ColRowDefinition Patchen  // App: PresentationBase\AllPower\Texts\OldDataFormat.cs
    [ProtoContract()]
    public class OldDataFormat
    {
        public OldDataFormat() {
            this.Appearance = new PresAppearance();
            HeaderAppearance = new PresAppearance();
        }
        /// <summary>
        /// The value of default1 is never read. True and false both give NrDecimals -1, while the
        /// parameterless constructor leaves it at 0.
        /// </summary>
        public OldDataFormat(bool default1) : this() {
            // -1 is not the int default, so protobuf-net writes it and it survives a round trip.
            // An instance left at 0 writes nothing for this field.
            NrDecimals = -1; // um nicht versehentlich die Nachkommastellen zu löschen
        }

        [ProtoMember(1)]
        public TrafficLights TrafficLightDefs { get; set; }

        [ProtoMember(2)]
        public EChartType GraphGallery { get; set; }

        [ProtoMember(3)]
        public bool ShowDataLabels { get; set; }

        [ProtoMember(4)]
        public EStarLightColType StarLightColType { get; set; }

        [ProtoMember(5)]
        public ESparkLineType SparkLineType { get; set; }

        [ProtoMember(6)]
        public EWaterFallColumn WaterFallColumn { get; set; }

        [ProtoMember(7)]
        public ArgbColor SparkLineColor { get; set; }

        [ProtoMember(8)] // alt ([OnDeserializing]) : if not beginning with '[', assume old '*'_format
        public string SparkLineColStart { get; set; }

        [ProtoMember(9)] // alt ([OnDeserializing]) : if not beginning with '[', assume old '*'_format
        public string SparkLineColEnd { get; set; }

        [ProtoMember(10)]
        public bool ReverseAmpel { get; set; }

        /// <summary>
        /// Index has no ProtoMember, so it is lost on a round trip and reads back as 0.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Here CellFormat is field 12, while ColRowDefinition stores it as 122. Moving data
        /// between the two types has to go through the properties, not the stored bytes.
        /// </summary>
        [ProtoMember(12)]
        public ECellFormat CellFormat { get; set; }

        [ProtoMember(13)]
        public bool Hidden { get; set; }

        [ProtoMember(14)]
        public bool ReadOnly { get; set; }

        [ProtoMember(15)]
        public int NrDecimals { get; set; }

        [ProtoMember(16)]
        public int Width { get; set; }

        [ProtoMember(17)]
        public bool ShowDataLabelsWithinAmpel { get; set; }

        /// <summary>
        /// The thresholds are plain doubles, and nothing checks their order.
        /// </summary>
        [ProtoMember(18)]
        public double RedStart { get; set; }

        [ProtoMember(19)]
        public double YellowStart { get; set; }

        [ProtoMember(20)]
        public double GreenStart { get; set; }

        [ProtoMember(21)]
        public double GreenEnd { get; set; }


        /// <summary>
        /// Both constructors create this, so a new or read-back instance has an appearance even
        /// when none was stored.
        /// </summary>
        [ProtoMember(22)]
        public PresAppearance Appearance { get; set; }

        /// <summary>
        /// das nur für die Kopfzeile
        /// </summary>
        [ProtoMember(23)]
        public PresAppearance HeaderAppearance { get; set; }

        [ProtoMember(24)]
        public bool isEmpty { get; set; }

        [ProtoMember(25)]
        public EChartType RowChartType { get; set; }

        [ProtoMember(26)]
        public int SpanX { get; set; }

        [ProtoMember(27)]
        public int SpanY { get; set; }

        [ProtoMember(28)]
        public int StartX { get; set; }

        [ProtoMember(29)]
        public int StartY { get; set; }

        [ProtoMember(30)]
        public string LayoutStickToColKey { get; set; }

        [ProtoMember(31)]
        public StarAnalysisOptions.EScaleType ScaleType { get; set; }

        [ProtoMember(32)]
        public double AlternateRedStart { get; set; }
    
        [ProtoMember(33)]
        public double AlternateYellowStart { get; set; }

        [ProtoMember(34)]
        public double AlternateGreenStart { get; set; }

        [ProtoMember(35)]
        public double AlternateGreenEnd { get; set; }

        [ProtoMember(36)]
        public bool ShowAlternateTrafficLight { get; set; }

        [ProtoMember(37)]
        public TrafficLights AlternateTrafficLightDefs { get; set; }

        [ProtoMember(38)]
        public int ForceToElementLevel { get; set; }
    }
}
