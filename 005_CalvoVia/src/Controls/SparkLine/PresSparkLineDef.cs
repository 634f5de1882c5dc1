/*
 * Holds the display settings of a sparkline as an AllPowerDef that protobuf-net stores by tag
 * number: appearances for the whole control, the title and the event parts, background and inside
 * colours with optional gradients, axis switches, and the chart and trend kinds. SparkLineBaseObj
 * owns one of these under its SparkLineDef member and supplies the nested enum types used here for
 * SparkLineType and TrendLineType.
 */
using System.Collections.Generic;

using CalvoVia.AllPower;
using CalvoVia.Appearance;

using ProtoBuf;


namespace CalvoVia.Controls.SparkLine
{
    [ProtoContract]
    public class PresSparkLineDef : AllPowerDef
    {
        #region PROPERTIES

        [ProtoMember(1)]
        public PresAppearance Appearance { get; set; }

        [ProtoMember(2)]
        public bool ShowTitle { get; set; }

        [ProtoMember(3)]
        public PresAppearance Title1Appearance { get; set; }

        [ProtoMember(4)]
        public ArgbColor BackGroundColor { get; set; }

        [ProtoMember(5)]
        public ArgbColor GradientBackGroundStartColor { get; set; }

        [ProtoMember(6)]
        public ArgbColor GradientBackGroundEndColor { get; set; }

        [ProtoMember(7)]
        public bool GradientBackground { get; set; }

        [ProtoMember(8)]
        public EGradientStyle GradientType { get; set; }

        [ProtoMember(9)]
        public PresAppearance EventTitleTopAppearance { get; set; }

        [ProtoMember(10)]
        public PresAppearance EventDetailsBottomAppearance { get; set; }

        [ProtoMember(11)]
        public PresAppearance EventDetailsTopAppearance { get; set; }

        [ProtoMember(12)]
        public PresAppearance EventSpanBottomAppearance { get; set; }

        /// <summary>
        /// A list with no initializer, so it is null on a new instance until assigned.
        /// </summary>
        [ProtoMember(13)]
        public List<PresAppearance> DateTimeLineAppearances { get; set; }

        #region AB_3_7 Additional properties

        /// <summary>
        /// Tags 14 to 22 continue after 13, and a new member needs a number not yet used in this
        /// class.
        /// </summary>
        [ProtoMember(14)]
        public string Title1 { get; set; }

        /// <summary>
        /// SparkLineBaseObj has its own SparkLineType, TrendLineType, ShowXAxis and ShowYAxis under
        /// tags 1 to 4. Tags are counted per class, so those four and the ones here are separate
        /// stored values, and nothing in either class keeps them equal.
        /// </summary>
        [ProtoMember(15)]
        public SparkLineBaseObj.ESparkLineType SparkLineType { get; set; }

        [ProtoMember(16)]
        public SparkLineBaseObj.ETrendLineType TrendLineType { get; set; }

        [ProtoMember(17)]
        public bool ShowXAxis { get; set; }

        [ProtoMember(18)] 
        public bool ShowYAxis { get; set; }

        [ProtoMember(19)]
        public ArgbColor InsideColor { get; set; }

        [ProtoMember(20)]
        public ArgbColor GradientInsideBackGroundStartColor { get; set; }

        [ProtoMember(21)]
        public ArgbColor GradientInsideBackGroundEndColor { get; set; }

        [ProtoMember(22)]
        public bool GradientInsideBackground { get; set; }

        #endregion AB_3_7 Additional properties

        #endregion PROPERTIES
    }
}
