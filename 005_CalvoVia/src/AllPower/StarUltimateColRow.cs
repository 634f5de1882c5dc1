/*
 * Describes one row or column definition as a protobuf contract: layout spans and positions,
 * caption sources, traffic-light thresholds, input limits, formats, appearances and alternative
 * element cells. The constructors make sure Appearance, HeaderAppearance and the two lists exist.
 * Clone builds a new instance from them, copying value members, calling Clone or CloneIt on the
 * nested objects that offer it and sharing the remaining references. Only members with ProtoMember
 * tags travel through serialization; SaveAppearance, SaveHeaderAppearance, GridViewString and
 * GridKey stay local, and Clone carries over only the latter two.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalvoVia.MetaInfos;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Annotations;
using ProtoBuf;
using SharpKit.JavaScript;

namespace CalvoVia.AllPower
{
    [ProtoContract]
    public class StarUltimateColRow
    {
        /// <summary>
        /// Chains to the parameterless constructor first, so the appearances and lists already
        /// exist when NrDecimals is set; Clone relies on this to start from a populated instance.
        /// </summary>
        public StarUltimateColRow(int nrDecimals)
            : this()
        {
            NrDecimals = nrDecimals;
        }

        public StarUltimateColRow()
        {
            // Fresh instances get default appearance objects rather than null, and Clone keeps
            // these when the source's Appearance or HeaderAppearance is null.
            Appearance = new PresAppearance();
            HeaderAppearance = new PresAppearance();
            FormelReplaceConditionList = new List<FormelReplaceCondition>();
            // Starts empty, not with the 21 placeholder entries Clone builds for a null source
            // list; a newly constructed instance has Count 0 here, and cloning it shares that same
            // empty list.
            AppearancesForLevels = new List<PresAppearance>();
        }

        /// <summary>
        /// Each ProtoMember number names a member on the wire and need not follow declaration
        /// order, as AlternateTrafficLightDefs uses 59 next to 26; giving an existing number to
        /// another member would misread stored data.
        /// </summary>
        [ProtoMember(1)]
        public ColRowDefinition.EColRowType ColRowType { get; set; }
        [ProtoMember(2)]
        public string Key { get; set; }
        [ProtoMember(3)]
        public string ElementId { get; set; }
        [ProtoMember(4)]
        public Int32 Level { get; set; }
        [ProtoMember(5)]
        public Boolean HasChildren { get; set; }
        [ProtoMember(6)]
        public string Caption { get; set; }
        [ProtoMember(8)]
        public EChartType RowChartType { get; set; }
        [ProtoMember(9)]
        public int SpanX { get; set; }
        [ProtoMember(10)]
        public int SpanY { get; set; }
        [ProtoMember(11)]
        public int StartX { get; set; }
        [ProtoMember(12)]
        public int StartY { get; set; }
        [ProtoMember(13)]
        public string LayoutStickToColKey { get; set; }
        /// <summary>
        /// Clone passes this reference through unchanged, so source and copy point at the same
        /// StarElement.
        /// </summary>
        [ProtoMember(14)]
        public StarElement Element { get; set; }
        [ProtoMember(15)]
        public Boolean NoComment { get; set; }

        [ProtoMember(16)]
        public Boolean AltEmpty { get; set; }
        #region spezielle Strukturen
        [ProtoMember(17)]
        public EStarSubsetElementRestriction StarSubsetRestriction { get; set; }
        [ProtoMember(18)]
        public EStarSubsetElementSpec StarSubsetType { get; set; }
        /// <summary>
        /// Members without explicit values count up from 0, FromElement = 0 through FromKey10 = 32,
        /// and the explicit block continues at Alias = 33 up to original = 70, so no two names
        /// share a number. Serialization stores the number, so inserting a name in the implicit
        /// part shifts every later value and changes the meaning of saved data.
        /// </summary>
        public enum EStarCaptionType { FromElement, FromPeriod, FromDataset, FromYear, FromVariable, Individual, FromAllOwnElements, FromAllElements, FromOtherElements, None,
        FromKey1, FromKey2, FromKey3, FromAlias1, FromAlias2, FromAlias3, FromOrginalElement, FromWeek, Reserved,
FromAlias4, FromAlias5, FromAlias6, FromAlias7, FromAlias8, FromAlias9, FromAlias10,
FromKey4, FromKey5, FromKey6, FromKey7, FromKey8, FromKey9, FromKey10,
        Alias = 33,
        Alias1 = 34,
        Alias10 = 35,
        Alias2 = 36,
        Alias4 = 37,
        Alias5 = 38,
        Alias6 = 39,
        Alias7 = 40,
        Alias8 = 41,
        Alias9 = 42,
        AlleEigene = 43,
        AlleElemente = 44,
        AndereElemente = 45,
        Datenart = 46,
        DimensionCaption = 47,
        Element = 48,
        ElementCaption = 49,
        Empty = 50,
        Hauptdimension = 51,
        Individuell = 52,
        Keine = 53,
        Native = 54,
        Periode = 55,
        Reserviert = 56,
        Schluessel = 57,
        Schluessel1 = 58,
        Schluessel2 = 59,
        Schluessel3 = 60,
        Schluessel4 = 61,
        Schluessel5 = 62,
        Schluessel6 = 63,
        Schluessel7 = 64,
        Schluessel8 = 65,
        Schluessel9 = 66,
        Var = 67,
        Year = 68,
        YearWeek = 69,
        original = 70
        }
        /// <summary>
        /// Defaults to FromElement, the enum's 0 value, when never set; the same holds for
        /// StarCaptionType2.
        /// </summary>
        [ProtoMember(19)]
        public EStarCaptionType StarCaptionType1 { get; set; }
        [ProtoMember(20)]
        public int YearOffset { get; set; }
        [ProtoMember(21)]
        public string PeriodId { get; set; }
        [ProtoMember(22)]
        public string DatasetId { get; set; }
        [ProtoMember(23)]
        public string VariableId { get; set; }
        [ProtoMember(24)]
        public StarAnalysisOptions.EPLanravanPeriodOption PeriodOption { get; set; }
        [ProtoMember(25)]
        public string Formula { get; set; }
        #endregion
        #region Farben
        [ProtoMember(26)]
        public TrafficLights TrafficLightDefs { get; set; }
        [ProtoMember(59)]
        public TrafficLights AlternateTrafficLightDefs { get; set; }
        #endregion

        #region Graph
        [ProtoMember(27)]
        public EChartType GraphGallery { get; set; }
        [ProtoMember(28)]
        public Boolean ShowDataLabels { get; set; }
        [ProtoMember(29)]
        public EStarLightColType StarLightColType { get; set; }
        [ProtoMember(30)]
        public ESparkLineType SparkLineType { get; set; }
        [ProtoMember(31)]
        public EWaterFallColumn WaterFallColumn { get; set; }
        [ProtoMember(32)]
        public ArgbColor SparkLineColor { get; set; }
        [ProtoMember(33)]
        public string SparkLineColStart { get; set; }
        [ProtoMember(34)]
        public string SparkLineColEnd { get; set; }
        #endregion
        #region Ampel
        [ProtoMember(35)]
        public Boolean ReverseAmpel { get; set; }

        [ProtoMember(41)]
        public Boolean ShowDataLabelsWithinAmpel { get; set; }
        /// <summary>
        /// The four thresholds default to 0, and this class neither orders them nor checks them
        /// against each other.
        /// </summary>
        [ProtoMember(42)]
        public double RedStart { get; set; }
        [ProtoMember(43)]
        public double YellowStart { get; set; }
        [ProtoMember(44)]
        public double GreenStart { get; set; }
        [ProtoMember(45)]
        public double GreenEnd { get; set; }

        #region Input validation (real time type) Properties
        /// <summary>
        /// These flags default to false; nothing in this class compares a value against MaxInputVal
        /// or MinInputVal.
        /// </summary>
        [ProtoMember(67)]
        public Boolean CheckMaxInputVal { get; set; }
        [ProtoMember(68)]
        public Boolean CheckMinInputVal { get; set; }
        [ProtoMember(69)]
        public double MaxInputVal { get; set; }
        [ProtoMember(70)]
        public Boolean MaxInputValCheckOnlyWarning { get; set; }
        [ProtoMember(71)]
        public double MinInputVal { get; set; }
        [ProtoMember(72)]
        public Boolean MinInputValCheckOnlyWarning { get; set; }
        #endregion

        #endregion
        #region Formate
        [ProtoMember(36)]
        public ECellFormat CellFormat { get; set; }
        [ProtoMember(37)]
        public Boolean Hidden { get; set; }
        [ProtoMember(38)]
        public Boolean ReadOnly { get; set; }
        [ProtoMember(39)]
        public Int32 NrDecimals { get; set; }
        [ProtoMember(40)]
        public Int32 Width { get; set; }
        [ProtoMember(46)]
        public PresAppearance Appearance { get; set; }
        /// <summary>
        /// SaveAppearance and SaveHeaderAppearance have no ProtoMember tag, so they are not
        /// serialized; Clone does not copy them either, leaving both null in the copy.
        /// </summary>
        public PresAppearance SaveAppearance { get; set; }
        [ProtoMember(47)]
        public PresAppearance HeaderAppearance { get; set; }
        public PresAppearance SaveHeaderAppearance { get; set; }
        [ProtoMember(48)]
        public Boolean IsEmpty { get; set; }
        [ProtoMember(49)]
        public StarAnalysisOptions.EScaleType ScaleType { get; set; }
        [ProtoMember(50)]
        public Boolean UseAlternateTrafficLight { get; set; }

        [ProtoMember(51)]
        public Boolean AllowTrafficLight { get; set; }
        [ProtoMember(52)]
        public Boolean AllowAlternateTrafficLight { get; set; }

        [ProtoMember(53)]
        public string FixedKey { get; set; }
        #endregion
        [ProtoMember(54)]
        public int PeriodOffset { get; set; }

        [ProtoMember(55)]
        public string ReferenceToDataColId { get; set; }
        /// <summary>
        /// This and the six OtherElementsAlt cells start null; Clone duplicates each non-null one
        /// through its own Clone and leaves the others null.
        /// </summary>
        [ProtoMember(56)]
        public StarDataCell OtherElements { get; set; }
        [ProtoMember(87)]
        public StarDataCell OtherElementsAlt1 { get; set; }
        [ProtoMember(88)]
        public StarDataCell OtherElementsAlt2 { get; set; }
        [ProtoMember(89)]
        public StarDataCell OtherElementsAlt3 { get; set; }
        [ProtoMember(90)]
        public StarDataCell OtherElementsAlt4 { get; set; }
        [ProtoMember(91)]
        public StarDataCell OtherElementsAlt5 { get; set; }
        [ProtoMember(92)]
        public StarDataCell OtherElementsAlt6 { get; set; }

        [ProtoMember(93)]
        public Boolean ShowAlternativeElement1 { get; set; }
        [ProtoMember(94)]
        public Boolean ShowAlternativeElement2 { get; set; }
        [ProtoMember(95)]
        public Boolean ShowAlternativeElement3 { get; set; }
        [ProtoMember(96)]
        public Boolean ShowAlternativeElement4 { get; set; }
        [ProtoMember(97)]
        public Boolean ShowAlternativeElement5 { get; set; }
        [ProtoMember(98)]
        public Boolean ShowAlternativeElement6 { get; set; }

        [ProtoMember(99)]
        public string ViewId { get; set; }

        [ProtoMember(57)]
        public List<FormelReplaceCondition> FormelReplaceConditionList { get; set; }
        [ProtoMember(58)]
        public string ActionListName { get; set; }

        [ProtoMember(60)]
        public string GroupId { get; set; }
        /// <summary>
        /// Clone assigns this array reference directly, so both instances share one array;
        /// CaptionTranslations2 is handled the same way.
        /// </summary>
        [ProtoMember(61)]
        public string[] CaptionTranslations { get; set; }
        [ProtoMember(62)]
        public string NativeCaption { get; set; }
        [ProtoMember(63)]
        public Int32 Height { get; set; }
        [ProtoMember(64)]
        public ColRowDefinition.EElementColType ElementColType { get; set; }
        [ProtoMember(65)]
        public Int32 ElementColTypeIndex { get; set; }
        [ProtoMember(66)]
        public string DimCaption { get; set; }
        /// <summary>
        /// GridViewString and GridKey carry no ProtoMember tag and are dropped by serialization,
        /// yet Clone copies them.
        /// </summary>
        public string GridViewString { get; set; }
        public string GridKey { get; set; }
        [ProtoMember(73)]
        public bool CopyFormatToChilds { get; set; }
        [ProtoMember(75)]
        public bool IgnoreRowFormatInThisCol { get; set; }
        [ProtoMember(76)]
        public bool NonPrintable { get; set; }
        [ProtoMember(77)]
        public Int32 RowSpacingBefore { get; set; }

        [ProtoMember(78)]
        public Int32 RowSpacingAfter { get; set; }

        [ProtoMember(79)]
        public bool ShowNegativeValuesRed { get; set; }
        [ProtoMember(80)]
        public bool SuppressInputColors { get; set; }

        [ProtoMember(81)]
        public string ToolTip { get; set; }

        #region Formate pro Level
        /// <summary>
        /// When this list is non-null, Clone hands the same list to the copy, so changes to the
        /// copy's list or its entries also appear in the source.
        /// </summary>
        [ProtoMember(82)]
        public List<PresAppearance> AppearancesForLevels { get; set; }
        #endregion
        #region 2. Line Caption

        [ProtoMember(83)]
        public string Caption2 { get; set; }
        [ProtoMember(84)]
        public EStarCaptionType StarCaptionType2 { get; set; }
        [ProtoMember(85)]
        public string[] CaptionTranslations2 { get; set; }
        [ProtoMember(86)]
        public string NativeCaption2 { get; set; }
        #endregion 2. Line Caption

        [ProtoMember(100)]
        public bool ShowPositiveValuesRed { get; set; }
        /// <summary>
        /// Clone assigns NegativeValuesColor and PositiveValuesColor directly, while SparkLineColor
        /// goes through CloneIt.
        /// </summary>
        [ProtoMember(101)]
        public ArgbColor NegativeValuesColor { get; set; }
        [ProtoMember(102)]
        public ArgbColor PositiveValuesColor { get; set; }
        [ProtoMember(103)]
        public bool DisableColTrafficLight { get; set; }

        /// <summary>
        /// Builds the copy member by member, so a newly added property is only carried over once it
        /// gets its own line here. Nested objects with Clone or CloneIt are duplicated when
        /// non-null; other references are shared.
        /// </summary>
        public StarUltimateColRow Clone()
        {
            // This constructor supplies default Appearance, HeaderAppearance and lists, which the
            // following lines overwrite wherever the source has values.
            StarUltimateColRow retV = new StarUltimateColRow(this.NrDecimals);
            retV.ColRowType = ColRowType;
            retV.Key = Key;
            retV.ElementId = ElementId;
            retV.ViewId = ViewId;
            retV.Level = Level;
            retV.HasChildren = HasChildren;
            retV.Caption = Caption;
            retV.RowChartType = RowChartType;
            retV.SpanX = SpanX;
            retV.SpanY = SpanY;
            retV.StartX = StartX;
            retV.StartY = StartY;
            retV.LayoutStickToColKey = LayoutStickToColKey;
            retV.Element = Element;
            retV.NoComment = NoComment;
            retV.AltEmpty = AltEmpty;
            retV.StarSubsetRestriction = StarSubsetRestriction;
            retV.StarSubsetType = StarSubsetType;
            retV.StarCaptionType1 = StarCaptionType1;
            retV.YearOffset = YearOffset;
            retV.PeriodId = PeriodId;
            retV.DatasetId = DatasetId;
            retV.VariableId = VariableId;
            retV.PeriodOption = PeriodOption;
            retV.Formula = Formula;
            // TrafficLightDefs stays null in the copy when the source has none, because neither
            // constructor sets it.
            if (TrafficLightDefs != null)
            {
                retV.TrafficLightDefs = TrafficLightDefs.Clone();
            }
            retV.GraphGallery = GraphGallery;
            retV.ShowDataLabels = ShowDataLabels;
            retV.StarLightColType = StarLightColType;
            retV.SparkLineType = SparkLineType;
            retV.WaterFallColumn = WaterFallColumn;
            if (SparkLineColor != null)
            {
                retV.SparkLineColor = SparkLineColor.CloneIt();
            }
            retV.SparkLineColStart = SparkLineColStart;
            retV.SparkLineColEnd = SparkLineColEnd;
            retV.ReverseAmpel = ReverseAmpel;
            retV.CellFormat = CellFormat;
            retV.Hidden = Hidden;
            retV.ReadOnly = ReadOnly;
            retV.NrDecimals = NrDecimals;
            retV.Width = Width;
            retV.ShowDataLabelsWithinAmpel = ShowDataLabelsWithinAmpel;
            retV.RedStart = RedStart;
            retV.YellowStart = YellowStart;
            retV.GreenStart = GreenStart;
            retV.GreenEnd = GreenEnd;
            // If the source Appearance is null, the copy keeps the default PresAppearance from its
            // constructor instead of null.
            if (this.Appearance != null)
            {
                retV.Appearance = this.Appearance.Clone();
            }
            if (HeaderAppearance != null)
            {
                retV.HeaderAppearance = HeaderAppearance.Clone();
            }
            retV.IsEmpty = IsEmpty;
            retV.ScaleType = ScaleType;
            retV.UseAlternateTrafficLight = UseAlternateTrafficLight;
            retV.DisableColTrafficLight = DisableColTrafficLight;
            retV.AllowTrafficLight = AllowTrafficLight;
            retV.AllowAlternateTrafficLight = AllowAlternateTrafficLight;
            retV.FixedKey = FixedKey;
            retV.PeriodOffset = PeriodOffset;
            retV.ReferenceToDataColId = ReferenceToDataColId;
            if (OtherElements != null)
            {
                retV.OtherElements = OtherElements.Clone();
            }

            if (OtherElementsAlt1 != null)
            {
                retV.OtherElementsAlt1 = OtherElementsAlt1.Clone();
            }
            if (OtherElementsAlt2 != null)
            {
                retV.OtherElementsAlt2 = OtherElementsAlt2.Clone();
            }
            if (OtherElementsAlt3 != null)
            {
                retV.OtherElementsAlt3 = OtherElementsAlt3.Clone();
            }
            if (OtherElementsAlt4 != null)
            {
                retV.OtherElementsAlt4 = OtherElementsAlt4.Clone();
            }
            if (OtherElementsAlt5 != null)
            {
                retV.OtherElementsAlt5 = OtherElementsAlt5.Clone();
            }
            if (OtherElementsAlt6 != null)
            {
                retV.OtherElementsAlt6 = OtherElementsAlt6.Clone();
            }

            retV.ShowAlternativeElement1 = ShowAlternativeElement1;
            retV.ShowAlternativeElement2 = ShowAlternativeElement2;
            retV.ShowAlternativeElement3 = ShowAlternativeElement3;
            retV.ShowAlternativeElement4 = ShowAlternativeElement4;
            retV.ShowAlternativeElement5 = ShowAlternativeElement5;
            retV.ShowAlternativeElement6 = ShowAlternativeElement6;

            // Yields a new list holding the same FormelReplaceCondition objects; a null source
            // list sets the copy's list to null, replacing the empty list from the constructor.
            retV.FormelReplaceConditionList = CloneListFormelReplaceCondition(FormelReplaceConditionList);
            retV.ActionListName = ActionListName;
            if (AlternateTrafficLightDefs != null)
            {
                retV.AlternateTrafficLightDefs = AlternateTrafficLightDefs.Clone();
            }
            retV.GroupId = GroupId;
            retV.CaptionTranslations = CaptionTranslations; 
            retV.NativeCaption = NativeCaption; 
            retV.Height = Height; 
            retV.ElementColType = ElementColType; 
            retV.ElementColTypeIndex = ElementColTypeIndex;
            retV.DimCaption = DimCaption; 
            retV.GridViewString = GridViewString; 
            retV.GridKey = GridKey;
            retV.CheckMaxInputVal = CheckMaxInputVal;
            retV.CheckMinInputVal = CheckMinInputVal;
            retV.MaxInputVal = MaxInputVal;
            retV.MaxInputValCheckOnlyWarning = MaxInputValCheckOnlyWarning;
            retV.MinInputVal = MinInputVal;
            retV.MinInputValCheckOnlyWarning = MinInputValCheckOnlyWarning;

            retV.CopyFormatToChilds = CopyFormatToChilds;
            retV.IgnoreRowFormatInThisCol = IgnoreRowFormatInThisCol;
            retV.NonPrintable = NonPrintable;
            retV.RowSpacingBefore = RowSpacingBefore;
            retV.RowSpacingAfter = RowSpacingAfter;
            retV.ShowNegativeValuesRed = ShowNegativeValuesRed;
            retV.NegativeValuesColor = NegativeValuesColor;
            retV.ShowPositiveValuesRed = ShowPositiveValuesRed;
            retV.PositiveValuesColor = PositiveValuesColor;
            retV.SuppressInputColors = SuppressInputColors;
            retV.ToolTip = ToolTip;
            // A null source list yields 21 new PresAppearance entries, each with isEmpty set, so
            // indexes 0 through 20 exist in the copy; a source with 3 entries instead shares that
            // 3-entry list.
            if (AppearancesForLevels == null)
            {
                retV.AppearancesForLevels = new List<PresAppearance>();
                for (int i = 0; i < 21; i++)
                {
                    var app = new PresAppearance();
                    app.isEmpty = true;
                    retV.AppearancesForLevels.Add(app);
                }
            }
            else
            {
                retV.AppearancesForLevels = AppearancesForLevels;
            }
            retV.Caption2 = Caption2;
            retV.StarCaptionType2 = StarCaptionType2;
            retV.CaptionTranslations2 = CaptionTranslations2;
            retV.NativeCaption2 = NativeCaption2;
            return retV;
        }

        /// <summary>
        /// Copies only the list container: elements are added by reference, an empty input gives an
        /// empty list, and null gives null.
        /// </summary>
        List<FormelReplaceCondition> CloneListFormelReplaceCondition(List<FormelReplaceCondition> listIn)
        {
            List<FormelReplaceCondition> retV = null;
            if (listIn != null)
            {
                retV = new List<FormelReplaceCondition>();
                foreach (FormelReplaceCondition formelReplaceCondition in listIn)
                {
                    retV.Add(formelReplaceCondition);
                }
            }
            return retV;
        }
        public Boolean CheckEquals(StarUltimateColRow compStarUltimateColRow)
        {
            return false;
        }
    }
}
