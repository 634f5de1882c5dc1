using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using CalvoVia.Appearance;
using ProtoBuf;

namespace CalvoVia.Controls.Tacho
    {
    /// <summary>
    /// contains methods and properties that are related to a gauge tickmark.
    ///</summary>
    [ProtoContract]
    public class GaugeTickmark
        {
        /// <summary>
        /// creates a new gaugetickmark
        /// </summary>
        public GaugeTickmark()
            {
            }

        /// <summary>
        /// gets or sets frequency of the gauge tickmarks.
        /// </summary>
        [ProtoMember(1)]
        public double Step { get; set; }


        }
    /// <summary>
    /// General class that contains Tickmarks
    /// </summary>
    [ProtoContract]
    public class GaugeTickmarks
        {
        /// <summary>
        /// Creates a new gaugetickmarks collection
        /// </summary>
        public GaugeTickmarks()
            {
            // Starts empty so callers can add without a null check; the protobuf-net default
            // constructor also runs here.
            Tickmarks = new List<GaugeTickmark>();
            }

        /// <summary>
        /// Gets or sets a collection of Tickmarks.
        /// </summary>
        [ProtoMember(1)]
        public List<GaugeTickmark> Tickmarks { get; set; }
        }
    /// <summary>
    /// Contains a range
    /// </summary>
    [ProtoContract]
    public class Range
        {
        /// <summary>
        /// Startvalue of the range
        /// </summary>
        [ProtoMember(1)]
        public double StartValue { get; set; }
        /// <summary>
        /// endvalue of the range
        /// </summary>
        [ProtoMember(2)]
        public double EndValue { get; set; }
        /// <summary>
        /// fillcolor of the range
        /// </summary>
        [ProtoMember(3)]
        public ArgbColor FillColor { get; set; }

        /// <summary>
        /// a caption for the range, should only be a letter, else it doesnt show up yet
        /// </summary>
        [ProtoMember(4)]        
        public string Caption { get; set; }
        }
    /// <summary>
    /// ranges collection
    /// </summary>
    [ProtoContract]
    public class Ranges : List<Range>
        {
        /// <summary>
        /// Creates a new ranges collection
        /// </summary>
        public Ranges()
            {
            }

        }

    /// <summary>
    /// A single scale
    /// </summary>
    [ProtoContract]
    public class Scale
        {

        /// <summary>
        /// startvalue
        /// </summary>
        [ProtoMember(1)]
        public double StartValue { get; set; }

        /// <summary>
        /// endvalue
        /// </summary>
        [ProtoMember(2)]
        public double EndValue { get; set; }

        /// <summary>
        /// the interval used, all labels are based on the this value
        /// </summary>
        [ProtoMember(3)]
        public double Interval { get; set; }

        }
    /// <summary>
    /// Collection of scales
    /// </summary>
    [ProtoContract]
    public class Scales : List<Scale>
        {

        /// <summary>
        /// Creates a new scales collection
        /// </summary>
        public Scales()
            {
            }

       }
    }
