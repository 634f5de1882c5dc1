/*
 * Protobuf-net contracts for map shading and overlays. MapRanges groups value bands with a default
 * colour, an SVG source and a start view. MapRange gives one band a text and a colour.
 * MapItemObject places an image, an ellipse or a Lanravan object at a latitude and longitude.
 */
using System.Collections.Generic;
using CalvoVia.Appearance;
using ProtoBuf;

namespace CalvoVia.Controls.Map
{
	[ProtoContract]
	public class MapRanges
	{
		[ProtoMember(1)]
		public List<MapRange> Ranges { get; set; }

        [ProtoMember(2)]
        public bool Percentage { get; set; }

        [ProtoMember(3)]
        public ArgbColor DefaultColor { get; set; }

        [ProtoMember(4)] 
        public string SvgName { get; set; }

        [ProtoMember(5)] 
        public byte[] SvgBytes { get; set; }

        [ProtoMember(6)]
        public double StartLattitude { get; set; }

        [ProtoMember(7)]
        public double StartLongitude { get; set; }

        [ProtoMember(8)]
        public double Zoom { get; set; }

        [ProtoMember(9)]
        public bool CheckCoordinates { get; set; }

        [ProtoMember(10)]
        public string SvgNameAlternative { get; set; }

        [ProtoMember(11)] 
        public int DrilldownLevel { get; set; }

		public MapRanges()
		{
			// Created empty; protobuf-net appends stored entries to an existing list instead of
			// replacing it.
			Ranges = new List<MapRange>();
		}
	}

	[ProtoContract]
	public class MapItemObject
	{
		[ProtoMember(1)]
		public string Caption { get; set; }
		[ProtoMember(2)]
		public string ReferencedObjectName { get; set; }
		[ProtoMember(3)]
		public int Width { get; set; }
		[ProtoMember(4)]
		public int Height { get; set; }
		[ProtoMember(5)]
		public double Latitude { get; set; }
		[ProtoMember(6)]
		public double Longitude { get; set; }

		[ProtoMember(7)]
		public EMapItemObjectType Type { get; set; }

		[ProtoMember(8)] 
		public byte[] Image { get; set; }

		[ProtoMember(9)] 
		public string ImageFileName { get; set; }

	    /// <summary>
	    /// Stored by numeric value (Image 0, Ellipse 1, LanravanObject 2), so reordering these
	    /// names changes what saved items mean.
	    /// </summary>
	    public enum EMapItemObjectType { Image, Ellipse, LanravanObject }
	}


	[ProtoContract]
	public class MapRange
	{
		[ProtoMember(1)]
		public string Text { get; set; }

		/// <summary>
		/// FromValue and ToValue are plain doubles; no check here keeps one below the other.
		/// </summary>
		[ProtoMember(2)]
		public double FromValue { get; set; }

		[ProtoMember(3)]
		public double ToValue { get; set; }

		[ProtoMember(4)]
		public ArgbColor QueryColor { get; set; }
	}
}
