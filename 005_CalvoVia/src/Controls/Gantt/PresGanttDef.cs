/*
 * Stores how a Gantt chart is drawn as a protobuf-net contract with tags 1 to 18. It holds title
 * text and appearance, two sets of background color and gradient settings, and appearances for
 * event titles, details, spans and date-time lines. It has no logic, so each property stays null,
 * false or its enum's zero value until it is set or read from a stream.
 */
using System.Collections.Generic;
using CalvoVia.AllPower;
using CalvoVia.Appearance;

using ProtoBuf;

namespace CalvoVia.Controls.Gantt
{
    [ProtoContract]
    public class PresGanttDef : AllPowerDef
    {
        #region Appearance

        [ProtoMember(1)]
        public PresAppearance Appearance { get; set; }
        #endregion
        #region ShowTitle

        [ProtoMember(2)]
        public bool ShowTitle { get; set; }
        #endregion
        #region Title1Appearance

        [ProtoMember(3)]
        public PresAppearance Title1Appearance { get; set; }

        #endregion
        #region BackGroundColor

        /// <summary>
        /// BackGroundColor, the two gradient colors, GradientBackground and GradientType are
        /// separate members under tags 4 to 8. Nothing here makes one depend on another, so whoever
        /// draws the chart decides which to honor.
        /// </summary>
        [ProtoMember(4)]
        public ArgbColor BackGroundColor { get; set; }
        #endregion
        #region GradientBackGroundStartColor

        [ProtoMember(5)]
        public ArgbColor GradientBackGroundStartColor { get; set; }

        #endregion
        #region GradientBackGroundEndColor

        [ProtoMember(6)]
        public ArgbColor GradientBackGroundEndColor { get; set; }

        #endregion
        #region GradientBackground

        [ProtoMember(7)]
        public bool GradientBackground { get; set; }

        #endregion
        #region GradientType

        [ProtoMember(8)]
        public EGradientStyle GradientType { get; set; }

        #endregion
        #region EventTitleTopAppearance

        [ProtoMember(9)]
        public PresAppearance EventTitleTopAppearance { get; set; }

        #endregion
        #region EventDetailsBottomAppearance

        [ProtoMember(10)]
        public PresAppearance EventDetailsBottomAppearance { get; set; }

        #endregion
        #region EventDetailsTopAppearance

        [ProtoMember(11)]
        public PresAppearance EventDetailsTopAppearance { get; set; }

        #endregion
        #region EventSpanBottomAppearance

        [ProtoMember(12)]
        public PresAppearance EventSpanBottomAppearance { get; set; }

        #endregion
        #region DateTimeLineAppearances

        /// <summary>
        /// protobuf-net writes an empty list as no data at all, so an empty DateTimeLineAppearances
        /// comes back as null after a round trip; test for null before iterating.
        /// </summary>
        [ProtoMember(13)]
        public List<PresAppearance> DateTimeLineAppearances { get; set; }

        #endregion
        #region Title1

        [ProtoMember(14)]
        public string Title1 { get; set; }

        #endregion
        #region InsideColor

        /// <summary>
        /// Tags 15 to 18 repeat the color set of tags 4 to 7 for InsideColor, but there is no
        /// gradient style member of their own.
        /// </summary>
        [ProtoMember(15)]
        public ArgbColor InsideColor { get; set; }

        #endregion
        #region GradientInsideBackGroundStartColor

        [ProtoMember(16)]
        public ArgbColor GradientInsideBackGroundStartColor { get; set; }

        #endregion
        #region GradientInsideBackGroundEndColor

        [ProtoMember(17)]
        public ArgbColor GradientInsideBackGroundEndColor { get; set; }

        #endregion
        #region GradientInsideBackground

        [ProtoMember(18)]
        public bool GradientInsideBackground { get; set; }

        #endregion
    }
}
