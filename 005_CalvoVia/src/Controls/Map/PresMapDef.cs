/*
 * Map definition derived from AllPowerDef and stored by protobuf-net. It covers titles and the
 * footnote with their translations and alignments, appearances, background and gradient colours,
 * the legend, the start view, KMZ and KML input, templates, value ranges, overlay items and
 * traffic-light definitions. The constructor creates MapRanges and TrafficLightDefsList; every
 * other reference member starts null. SpecialRefresh is the only member without a ProtoMember, so
 * it never survives storage.
 */
using System;
using System.Collections.Generic;
using Lanravan.StarLight.Controls;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using ProtoBuf;

namespace CalvoVia.Controls.Map
{
	[ProtoContract]
	public class PresMapDef : AllPowerDef
	{
		public PresMapDef()
		{
			MapRanges = new MapRanges();
			TrafficLightDefsList  = new List<TrafficLights>();
		}

		/// <summary>
		/// No member of this class uses the numbers 1, 2, 8, 36, 41 or 42; a new member needs a
		/// number not already used in this class.
		/// </summary>
		[ProtoMember(3)]
		public PresAppearance Appearance { get; set; }

		[ProtoMember(4)]
		public PresAppearance CaptionAppearance { get; set; }

		[ProtoMember(5)] 
		public PresAppearance HeaderAppearance { get; set; }

		/// <summary>
		/// Holds the KMZ content as raw bytes inside the definition, so its size adds directly to
		/// every stored copy.
		/// </summary>
		[ProtoMember(6)]
		public byte[] KmzFile { get; set; }

        [ProtoMember(7)]
        public string KmlFile { get; set; }

		/// <summary>
		/// A single range set; MapRangesList (field 43) holds several, and the two are separate
		/// members.
		/// </summary>
		[ProtoMember(9)]
		public MapRanges MapRanges { get; set; }

		/// <summary>
		/// Starts null, unlike MapRanges, so it has to be created before items are added.
		/// </summary>
		[ProtoMember(10)]
		public MapItemObjects MapItemObjects { get; set; }
        
		[ProtoMember(11)]
		public bool MapPoiFormat { get; set; }

        [ProtoMember(12)]
        public EMapSource MapSource { get; set; }

		[ProtoMember(13)]
		public string SetPageName { get; set; }

		/// <summary>
		/// MapRanges carries its own Zoom, StartLattitude and StartLongitude; these three are
		/// separate values, and nothing here copies between them.
		/// </summary>
		[ProtoMember(14)]
		public double Zoom { get; set; }

		[ProtoMember(15)]
		public double StartLongitude { get; set; }

        [ProtoMember(16)]
        public double StartLattitude { get; set; }

		[ProtoMember(17)]
		public bool ShowTitle { get; set; }

		[ProtoMember(18)]
		public bool ShowOptionsText { get; set; }

		[ProtoMember(19)]
		public bool ShowYScale { get; set; }

		[ProtoMember(20)]
		public bool ShowYGrid { get; set; }

		[ProtoMember(21)]
		public PresAppearance Title1Appearance { get; set; }

		[ProtoMember(22)]
		public PresAppearance Title2Appearance { get; set;}

		[ProtoMember(23)]
		public PresAppearance OptionsTextAppearance { get; set; }

		[ProtoMember(24)] 
		public bool DataLabelsSum { get; set; }

        [ProtoMember(25)]
        public ArgbColor BackGroundColor { get; set; }

        [ProtoMember(26)]
        public ArgbColor GradientBackGroundStartColor { get; set; }

        [ProtoMember(27)]
        public ArgbColor GradientBackGroundEndColor { get; set; }

        [ProtoMember(28)]
        public bool GradientBackground { get; set; }

        [ProtoMember(29)]
        public EGradientStyle GradientType { get; set; }

        [ProtoMember(30)]
        public string Title1 { get; set; }

        [ProtoMember(31)]
        public string TitleAdditional { get; set; }

        [ProtoMember(32)]
        public PresAppearance TitleAdditionalAppearance { get; set; }

        [ProtoMember(33)] 
        public bool NoTemplates { get; set; }

        [ProtoMember(34)] 
        public string TemplateMapId {get; set;}

        [ProtoMember(35)]
        public string TemplateMapName { get; set; }

        [ProtoMember(37)] 
        public bool ShowUnitTitle { get; set; }

        [ProtoMember(38)]
        public string FootNote { get; set; }

        [ProtoMember(39)]
        public bool ShowFootNote { get; set; }

        /// <summary>
        /// HAlign values are stored as their numbers, like the other enums in this class, so
        /// reordering them changes saved alignments.
        /// </summary>
        [ProtoMember(40)] 
        public PresAppearance.HAlign FootNoteTextHAlign { get; set; }

        /// <summary>
        /// Null until assigned; an empty list is written as nothing and reads back as null.
        /// </summary>
        [ProtoMember(43)] 
        public List<MapRanges> MapRangesList { get; set; }

        [ProtoMember(44)] 
        public bool AllowDrillDown { get; set; }

        [ProtoMember(45)] 
        public bool ShowLegend { get; set; }

        [ProtoMember(46)] 
        public EDockarea LegendPos { get; set; }

        [ProtoMember(47)]
        public int MaxLines { get; set; }

        [ProtoMember(48)] 
        public bool DisableAnimation { get; set; }
        
        [ProtoMember(49)] 
        public bool EnableAnimation { get; set; }

        [ProtoMember(50)]
        public bool HideNavigationLayer { get; set; }

        [ProtoMember(51)] 
        public bool ShowValueInTooltip { get; set; }

        [ProtoMember(52)] 
        public bool ShowAdditionalTitle { get; set; }

        [ProtoMember(53)]
        public PresAppearance.HAlign MainTitleTextHAlign { get; set; }

        [ProtoMember(54)]
        public PresAppearance.HAlign AdditionalTitleTextHAlign { get; set; }

        [ProtoMember(55)] 
        public PresAppearance FootNoteAppearance { get; set; }

        [ProtoMember(56)] 
        public bool UseDefaultIconForPOIs { get; set; }

        [ProtoMember(57)] 
        public int MaxShapesCount { get; set; }

        [ProtoMember(58)] 
        public EShapeFilterCriterium ShapeFilterCriterium { get; set; }

        [ProtoMember(59)]
        public EMapStyle MapStyle { get; set; }

        [ProtoMember(60)] 
        public bool HideWebServices { get; set; }

        [ProtoMember(61)] 
        public bool HideKmzLayer { get; set; }

        /// <summary>
        /// One of three translation arrays (fields 62, 67 and 68); all three are null until
        /// assigned, so reading them needs a null check.
        /// </summary>
        [ProtoMember(62)] 
        public String[] Title1Translations { get; set; }

        [ProtoMember(63)]
        public bool ShowCoordinatesPanel { get; set; }

        [ProtoMember(64)]
        public bool ShowScalePanel { get; set; }

        [ProtoMember(65)]
        public bool ShowZoomScrollPanel { get; set; }

        [ProtoMember(66)]
        public bool CheckCoordinates { get; set; }

        [ProtoMember(67)]
        public String[] FootNoteTranslations { get; set; }

        [ProtoMember(68)]
        public String[] TitleAdditionalTranslations { get; set; }

        [ProtoMember(69)]
        public bool ShowMainTitlePrint { get; set; }

        [ProtoMember(70)]
        public bool ShowLabels { get; set; }

        [ProtoMember(71)]
        public string LabelPattern { get; set; }

        [ProtoMember(72)]
        public int RowKeyNr { get; set; }

        [ProtoMember(73)] 
        public int ColKeyNr { get; set; }

        [ProtoMember(74)]
        public int RowAliasNr { get; set; }

        [ProtoMember(75)]
        public int ColAliasNr { get; set; }

        [ProtoMember(76)]
        public string TableResourceID { get; set; }

        [ProtoMember(77)] 
        public string ThemeTreeItemResourceID { get; set; }

        [ProtoMember(78)]
        public string TableCaption { get; set; }

        /// <summary>
        /// Created in the constructor, so stored entries are appended to this list during loading.
        /// </summary>
        [ProtoMember(79)] 
        public List<TrafficLights> TrafficLightDefsList { get; set; }

        [ProtoMember(80)] 
        public bool BlockElementSettings { get; set; }

        [ProtoMember(81)]
        public bool PrintAdditionalTitle { get; set; }

        [ProtoMember(82)] 
        public bool PrintFootnote { get; set; }

        [ProtoMember(83)] 
        public ArgbColor BackGroundColorLegend { get; set; }

        [ProtoMember(84)]
        public bool ShowMapLegend { get; set; }

        [ProtoMember(85)]
        public bool ShowColumnDim { get; set; }

        [ProtoMember(86)]
        public int MaxLinkedMapFilesContextMenuCount { get; set; }

        [ProtoMember(87)]
        public bool ShowValues { get; set; }

        [ProtoMember(88)]
        public bool HideThousandSeparator { get; set; }

        [ProtoMember(89)]
        public bool ShowLinkedMapFilesAsHierarchy { get; set; }

        public bool SpecialRefresh { get; set; }

        /// <summary>
        /// Stored through LegendPos by number (Left 0, Top 1, Right 2, Bottom 3), so these names
        /// must keep their order.
        /// </summary>
        public enum EDockarea { Left, Top, Right, Bottom }

        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public PresMapDef Clone()
        {
            return Functions.CloneFunction.CloneInstance(this);
        }
	}
}
