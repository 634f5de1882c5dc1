/*
 * Defines the sparkline control object, a LanravanObjBaseObj subclass stored by protobuf-net,
 * together with the enums for chart kind, trend-line kind and marker shape. Its own members hold
 * the chart and trend kinds, axis switches, marker and the name of a parent table, and
 * SparkLineDef carries the fuller display settings. The parameter constructor passes name, uid,
 * text, position and size to the inherited Construct with the object type SparkLine.
 */
using System;

using CalvoVia.AllPower;
using CalvoVia.Appearance;

using ProtoBuf;
using CalvoVia.Controls.SparkLine;
using CalvoVia.Controls.LanravanObjects;


namespace CalvoVia.Controls.SparkLine
{
    [ProtoContract]
    public class SparkLineBaseObj : LanravanObjBaseObj
    {
        #region ENUMERATIONS
        /// <summary>
        /// Members count up from 0, so Line is the value of a new object and Area, Column and
        /// WinLoss are 1, 2 and 3. Protobuf-net stores the number, so reordering members changes
        /// how saved values are read.
        /// </summary>
        public enum ESparkLineType : int
        {
            Line = 0,
            Area,
            Column,
            WinLoss,
        }

        public enum ETrendLineType : int
        {
            None = 0,
            LinearFit,
            QuadraticFit,
            CubicFit,
            QuarticFit,
            QuinticFit,
            LogarithmicFit,
            ExponentialFit,
            PowerLawFit,
            SimpleAverage,
            ExponentialAverage,
            ModifiedAverage,
            CumulativeAverage,
            WeightedAverage,
        }

        /// <summary>
        /// Unset is 0 and None is 1, so a new object, or stored data without this member, reads as
        /// Unset, which is a different value from an explicit None.
        /// </summary>
        public enum EMarkerType : int
        {
            Unset = 0,
            None,
            Automatic,
            Circle,
            Triangle,
            Pyramid,
            Square,
            Diamond,
            Pentagon,
            Hexagon,
            Tetragram,
            Pentagram,
            Hexagram,
        }

        #endregion ENUMERATIONS

        #region CONSTRUCTORS

        public SparkLineBaseObj(String nameIn, String uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            this.Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, PresBaseObj.EObjectType.SparkLine);
        }

        public SparkLineBaseObj()
        {
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES

        [ProtoMember(1)]
        public ESparkLineType SparkLineType { get; set; }

        [ProtoMember(2)]
        public ETrendLineType TrendLineType { get; set; }

        [ProtoMember(3)]
        public bool ShowXAxis { get; set; }

        [ProtoMember(4)]
        public bool ShowYAxis { get; set; }

        [ProtoMember(5)]
        public String TableParentName { get; set; }

        [ProtoMember(6)]
        public EMarkerType MarkerType { get; set; }

        /// <summary>
        /// Tag 8 follows tag 6 in this class, and no member here uses tag 7.
        /// </summary>
        [ProtoMember(8)]
        public PresSparkLineDef SparkLineDef { get; set; }

        #endregion PROPERTIES
    }
}
