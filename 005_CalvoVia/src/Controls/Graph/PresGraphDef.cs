/*
 * Holds the stored settings of a graph control as a protobuf-net contract. Each ProtoMember tag
 * ties a property to its place in the serialized form, so stored definitions are matched by tag
 * number and not by property name. The nested enums give several names to the same stacking mode
 * and legend side, so views using different names share one stored number. The untagged properties
 * near the end exist only in memory. HideIfNoDataRows reads the tag 101 flag, and Clone hands the
 * object to the shared cloning helper.
 */
using System.Collections.Generic;

using CalvoVia.AllPower;
using CalvoVia.Appearance;

using ProtoBuf;

namespace CalvoVia.Controls.Graph
{
    [ProtoContract]
    public class PresGraphDef : AllPowerDef
    {
        #region StackedChartType

        /// <summary>
        /// Several names share each of the values 0 to 3; for example Estacked100, ePercentageBased
        /// and Vollstacked_horizontal___2 are all 2, so comparing against any of them gives the
        /// same result. ToString on such a value may return any of its names, so compare values
        /// rather than text.
        /// </summary>
        public enum EStackedChartType
        {
            Estandard,
            Estacked,
            Estacked100,
            Esidebyside,
            STANDARD = Estandard,
            Stacked = Estacked,
            ePercentageBased = Estacked100,
            // other names the chart views use for the stacking
            Elementary = Estandard,
            CUMULATED = Estacked,
            Vollstacked_horizontal___2 = Estacked100,
            SIDE_BY_SIDE = Esidebyside
        }

        /// <summary>
        /// protobuf-net stores the number and not the name, so a new stacking mode must take a new
        /// value such as 4. Inserting one before Esidebyside would shift 1 to 3 and change the
        /// meaning of stored charts. An unset value reads as 0, which is Estandard.
        /// </summary>
        [ProtoMember(1)]
        public EStackedChartType StackedChartType { get; set; }

        #endregion

        #region LegendPos

        /// <summary>
        /// Left, Top, Right and Bottom take 0 to 3, and every later name is an alias of one of
        /// them. Enum.Parse of either "left" or "Left" yields 0, and an unset LegendPos means Left.
        /// </summary>
        public enum EDockarea
        {
            Left,
            Top,
            Right,
            Bottom,
            eBottom = Bottom,
            eLeft = Left,
            eRight = Right,
            eTop = Top,
            // other names the chart views use for the legend's side
            EdLeft = Left,
            EdTop = Top,
            EdRight = Right,
            EdBottom = Bottom,
            dockareaLeft = Left,
            dockareaRight = Right,
            left = Left,
            right = Right
        }

        /// <summary>
        /// Only the number 0 to 3 is stored, so which alias a view writes does not change the
        /// stored data.
        /// </summary>
        [ProtoMember(2)]
        public EDockarea LegendPos { get; set; }

        #endregion

        #region ChartType

        /// <summary>
        /// Independent of ChartTypeUwp at tag 111; setting one does not change the other.
        /// </summary>
        [ProtoMember(3)]
        public EChartType ChartType { get; set; }

        #endregion

        #region SecondaryYaxis

        /// <summary>
        /// The flag, the row id and the row caption at tags 4 to 6 are stored separately. The id
        /// and caption stay null unless they are assigned, whatever the flag says.
        /// </summary>
        [ProtoMember(4)]
        public bool SecondaryYaxis { get; set; }

        [ProtoMember(5)]
        public string SecondaryYaxisRowID { get; set; }

        [ProtoMember(6)]
        public string SecondaryYaxisRowCaption { get; set; }

        #endregion

        #region View3D

        /// <summary>
        /// View3D and View2D at tag 85 are independent flags, so both can be true, or both false,
        /// at the same time.
        /// </summary>
        [ProtoMember(7)]
        public bool View3D { get; set; }

        #endregion

        #region ScrollX

        [ProtoMember(8)]
        public bool ScrollX { get; set; }

        #endregion

        #region ScrollY

        [ProtoMember(9)]
        public bool ScrollY { get; set; }

        #endregion

        #region UseIndividualColors

        [ProtoMember(10)]
        public bool UseIndividualColors { get; set; }

        #endregion

        #region ShowDataPointLabels

        [ProtoMember(11)]
        public bool ShowDataPointLabels { get; set; }

        #endregion

        #region ColorCollection

        /// <summary>
        /// An empty ColorCollection is written as nothing and reads back as null, not as an empty
        /// list.
        /// </summary>
        [ProtoMember(12)]
        public List<ArgbColor> ColorCollection { get; set; }

        #endregion

        #region MaxRows

        /// <summary>
        /// MaxRows and MaxCols default to 0 when never set; this class does not check their sign or
        /// range.
        /// </summary>
        [ProtoMember(13)]
        public int MaxRows { get; set; }

        #endregion

        #region MaxCols

        [ProtoMember(14)]
        public int MaxCols { get; set; }

        #endregion

        #region ShowTitle

        [ProtoMember(15)]
        public bool ShowTitle { get; set; }

        #endregion

        #region ShowOptionsText

        [ProtoMember(16)]
        public bool ShowOptionsText { get; set; }

        #endregion

        #region ShowLegend

        [ProtoMember(17)]
        public bool ShowLegend { get; set; }

        #endregion

        #region ShowYScale

        [ProtoMember(18)]
        public bool ShowYScale { get; set; }

        #endregion

        #region ShowYGrid

        [ProtoMember(19)]
        public bool ShowYGrid { get; set; }

        #endregion

        #region ShowXGrid

        [ProtoMember(20)]
        public bool ShowXGrid { get; set; }

        #endregion

        #region ShowMarker

        [ProtoMember(21)]
        public bool ShowMarker { get; set; }

        #endregion

        #region XAxisBorderThickness

        [ProtoMember(22)]
        public int XAxisBorderThickness { get; set; }

        #endregion

        #region XAxisAppearance

        [ProtoMember(23)]
        public PresAppearance XAxisAppearance { get; set; }

        #endregion

        #region YAxisAppearance

        [ProtoMember(24)]
        public PresAppearance YAxisAppearance { get; set; }

        #endregion

        #region Title1Appearance

        [ProtoMember(25)]
        public PresAppearance Title1Appearance { get; set; }

        #endregion

        #region Title2Appearance

        [ProtoMember(26)]
        public PresAppearance Title2Appearance { get; set; }

        #endregion

        #region OptionsTextAppearance

        [ProtoMember(27)]
        public PresAppearance OptionsTextAppearance { get; set; }

        #endregion

        #region MaxLegendWidthPercent

        /// <summary>
        /// Held as an int, so a share such as 12.5 must be cast and becomes 12.
        /// </summary>
        [ProtoMember(28)]
        public int MaxLegendWidthPercent { get; set; }

        #endregion

        #region BarCylinder

        /// <summary>
        /// BarCylinder and BarCone are separate flags; nothing here stops both from being true.
        /// </summary>
        [ProtoMember(29)]
        public bool BarCylinder { get; set; }

        #endregion

        #region BarCone

        [ProtoMember(30)]
        public bool BarCone { get; set; }

        #endregion

        #region MultiGraphStyle

        /// <summary>
        /// Values are 0, 1 and 2 in declaration order and are stored as numbers, so new styles
        /// belong at the end. An unset MultiGraphStyle is Horizontal.
        /// </summary>
        public enum EMultiGraphStyle
        {
            Horizontal,
            Vertical,
            Pyramid
        }

        [ProtoMember(31)]
        public EMultiGraphStyle MultiGraphStyle { get; set; }

        #endregion

        #region NrMultiGraphs

        [ProtoMember(32)]
        public int NrMultiGraphs { get; set; }

        #endregion

        #region SecondarYAxisRowHintID

        [ProtoMember(33)]
        public string SecondarYAxisRowHintID { get; set; }

        #endregion

        #region ShowXAxis

        [ProtoMember(34)]
        public bool ShowXAxis { get; set; }

        #endregion

        #region ShowYAxis

        [ProtoMember(35)]
        public bool ShowYAxis { get; set; }

        #endregion

        #region MaxYScale

        /// <summary>
        /// MaxYScale and MinYScale at tag 87 are set independently; this class does not keep
        /// MinYScale below MaxYScale.
        /// </summary>
        [ProtoMember(36)]
        public double MaxYScale { get; set; }

        #endregion

        #region DataLabelsSum

        [ProtoMember(37)]
        public bool DataLabelsSum { get; set; }

        #endregion

        #region LineWidth

        [ProtoMember(38)]
        public int LineWidth { get; set; }

        #endregion

        #region PointWidth

        [ProtoMember(39)]
        public int PointWidth { get; set; }

        #endregion

        #region BackGroundColor

        /// <summary>
        /// Tags 40 to 44 hold the first background set: a plain color, two gradient colors, the
        /// gradient switch and its style. Tags 45 to 48 repeat the color set for InsideColor
        /// without a style of its own.
        /// </summary>
        [ProtoMember(40)]
        public ArgbColor BackGroundColor { get; set; }
        #endregion

        #region GradientBackGroundStartColor

        [ProtoMember(41)]
        public ArgbColor GradientBackGroundStartColor { get; set; }
        #endregion

        #region GradientBackGroundEndColor

        [ProtoMember(42)]
        public ArgbColor GradientBackGroundEndColor { get; set; }
        #endregion

        #region GradientBackground

        [ProtoMember(43)]
        public bool GradientBackground { get; set; }
        #endregion

        #region GradientType

        [ProtoMember(44)]
        public EGradientStyle GradientType { get; set; }
        #endregion

        #region InsideColor

        [ProtoMember(45)]
        public ArgbColor InsideColor { get; set; }
        #endregion

        #region GradientInsideBackGroundStartColor

        [ProtoMember(46)]
        public ArgbColor GradientInsideBackGroundStartColor { get; set; }
        #endregion

        #region GradientInsideBackGroundEndColor

        [ProtoMember(47)]
        public ArgbColor GradientInsideBackGroundEndColor { get; set; }
        #endregion

        #region GradientInsideBackground

        [ProtoMember(48)]
        public bool GradientInsideBackground { get; set; }
        #endregion

        #region FixLegendWidth

        /// <summary>
        /// FixLegendWidth, MaxLegendWidthPixel and MaxLegendWidthPercent each have a separate Use
        /// flag at tags 127 to 129. The numbers are stored whatever the flags say, and this class
        /// does not link a number to its flag.
        /// </summary>
        [ProtoMember(49)]
        public int FixLegendWidth { get; set; }
        #endregion

        #region MaxLegendWidthPixel

        [ProtoMember(50)]
        public int MaxLegendWidthPixel { get; set; }
        #endregion

        #region MaxLines

        [ProtoMember(51)]
        public int MaxLines { get; set; }
        #endregion

        #region NrAxisDecimals

        [ProtoMember(52)]
        public int NrAxisDecimals { get; set; }
        #endregion

        #region YAxisFormat

        [ProtoMember(53)]
        public string YAxisFormat { get; set; }
        #endregion

        #region SecondYAxisColor

        /// <summary>
        /// The second y axis settings are spread over tags 54 to 57, 122, 123 and 166.
        /// SecondYAxisFixedScale does not force any order, and nothing here keeps SecondYAxisMin at
        /// or below SecondYAxisMax.
        /// </summary>
        [ProtoMember(54)]
        public ArgbColor SecondYAxisColor { get; set; }
        #endregion

        #region SecondYAxisFixedScale

        [ProtoMember(55)]
        public bool SecondYAxisFixedScale { get; set; }
        #endregion

        #region SecondYAxisMin

        [ProtoMember(56)]
        public double SecondYAxisMin { get; set; }
        #endregion

        #region SecondYAxisMax

        [ProtoMember(57)]
        public double SecondYAxisMax { get; set; }
        #endregion

        #region Title1

        /// <summary>
        /// Title1, FootNote and TitleAdditional each have a translations array at tags 131, 135 and
        /// 136. This class does not keep those arrays in step with the plain text.
        /// </summary>
        [ProtoMember(58)]
        public string Title1 { get; set; }
        #endregion

        #region TitleAdditional

        [ProtoMember(59)]
        public string TitleAdditional { get; set; }
        #endregion

        #region TitleAdditionalAppearance

        [ProtoMember(60)]
        public PresAppearance TitleAdditionalAppearance { get; set; }
        #endregion

        #region NoTemplates

        /// <summary>
        /// NoTemplates and the template id and name are stored apart, so a definition can carry a
        /// template id while NoTemplates is true.
        /// </summary>
        [ProtoMember(61)]
        public bool NoTemplates { get; set; }

        #endregion
        #region TemplateGraphId

        [ProtoMember(62)]
        public string TemplateGraphId { get; set; }

        #endregion
        #region TemplateGraphName

        [ProtoMember(63)]
        public string TemplateGraphName { get; set; }

        #endregion
        #region DataPointWidth

        /// <summary>
        /// DataPointWidth and DataPointWidthMax at tag 91 are doubles set independently; no clamp
        /// between them is applied here.
        /// </summary>
        [ProtoMember(66)]
        public double DataPointWidth { get; set; }

        #endregion
        #region ShowUnitTitle

        [ProtoMember(67)]
        public bool ShowUnitTitle { get; set; }

        #endregion
        #region RotateDataPointLabels

        [ProtoMember(68)]
        public bool RotateDataPointLabels { get; set; }

        #endregion
        #region AbcdDef

        /// <summary>
        /// A nested definition that stays null until it is assigned or read from a stream
        /// containing tag 69.
        /// </summary>
        [ProtoMember(69)]
        public AbcdDef AbcdDef { get; set; }

        #endregion
        #region ShowDataPointLabelsSum

        [ProtoMember(70)]
        public bool ShowDataPointLabelsSum { get; set; }

        #endregion
        #region TitleAdditionalResult

        [ProtoMember(71)]
        public string TitleAdditionalResult { get; set; }

        #endregion
        #region KeepColorsOnDrillDown

        [ProtoMember(72)]
        public bool KeepColorsOnDrillDown { get; set; }

        #endregion
        #region AllowDrillDown

        [ProtoMember(73)]
        public bool AllowDrillDown { get; set; }

        #endregion
        #region HideNullValuesInLineGraph

        /// <summary>
        /// HideNullValuesInLineGraph, its PerCum form at tag 88 and
        /// HideLeadingNullValuesInLineGraph at tag 125 are three independent flags.
        /// </summary>
        [ProtoMember(74)]
        public bool HideNullValuesInLineGraph { get; set; }

        #endregion
        #region DataLabelAppearance

        [ProtoMember(75)]
        public PresAppearance DataLabelAppearance { get; set; }

        #endregion
        #region LegendAppearance

        [ProtoMember(76)]
        public PresAppearance LegendAppearance { get; set; }

        #endregion
        #region SeriesGap

        [ProtoMember(77)]
        public int SeriesGap { get; set; }

        #endregion
        #region PieLabelsInside

        [ProtoMember(78)]
        public bool PieLabelsInside { get; set; }

        #endregion
        #region PieExplodeType

        /// <summary>
        /// None, All, First and Last are 0 to 3 and are stored by number. The default None applies
        /// to any stored chart without tag 79.
        /// </summary>
        public enum ExplodingMode
        {
            None,
            All,
            First,
            Last
        }

        [ProtoMember(79)]
        public ExplodingMode PieExplodeType { get; set; }

        #endregion
        #region DataSumLabelAppearance

        [ProtoMember(80)]
        public PresAppearance DataSumLabelAppearance { get; set; }

        #endregion
        #region UseFixedPointColor

        [ProtoMember(81)]
        public bool UseFixedPointColor { get; set; }

        #endregion
        #region XAxisInterval

        [ProtoMember(82)]
        public int XAxisInterval { get; set; }

        #endregion
        #region XAxisLableAngle

        /// <summary>
        /// XAxisLableAngle and YAxisLableAngle are ints, so an angle such as 22.5 cannot be kept
        /// exactly.
        /// </summary>
        [ProtoMember(83)]
        public int XAxisLableAngle { get; set; }

        #endregion
        #region YAxisLableAngle

        [ProtoMember(84)]
        public int YAxisLableAngle { get; set; }

        #endregion
        #region View2D

        [ProtoMember(85)]
        public bool View2D { get; set; }

        #endregion
        #region VisifireColorSetIndex

        [ProtoMember(86)]
        public int VisifireColorSetIndex { get; set; }

        #endregion
        #region MinYScale

        [ProtoMember(87)]
        public double MinYScale { get; set; }

        #endregion
        #region HideNullValuesInLineGraphPerCum

        [ProtoMember(88)]
        public bool HideNullValuesInLineGraphPerCum { get; set; }

        #endregion
        #region DataPointWidthMax

        [ProtoMember(91)]
        public double DataPointWidthMax { get; set; }

        #endregion
        #region ListHideDataPointLabelForRows

        /// <summary>
        /// ListHideDataPointLabelForRows and ListShowDataPointLabelForRows at tag 143 are separate
        /// lists, so one row id can appear in both. An empty list reads back as null.
        /// </summary>
        [ProtoMember(92)]
        public List<string> ListHideDataPointLabelForRows { get; set; }

        #endregion
        #region FootNote

        [ProtoMember(93)]
        public string FootNote { get; set; }

        #endregion
        #region ShowFootNote

        [ProtoMember(94)]
        public bool ShowFootNote { get; set; }

        #endregion
        #region FootNoteTextHAlign

        /// <summary>
        /// Uses the HAlign enum nested in PresAppearance, as do the main and additional title
        /// alignments at tags 112 and 113.
        /// </summary>
        [ProtoMember(95)]
        public PresAppearance.HAlign FootNoteTextHAlign { get; set; }

        #endregion
        #region RowKeyNr

        /// <summary>
        /// RowKeyNr, ColKeyNr, RowAliasNr and ColAliasNr are plain ints that default to 0; no range
        /// is checked here.
        /// </summary>
        [ProtoMember(96)]
        public int RowKeyNr { get; set; }

        #endregion
        #region ColKeyNr

        [ProtoMember(97)]
        public int ColKeyNr { get; set; }

        #endregion
        #region RowAliasNr

        [ProtoMember(98)]
        public int RowAliasNr { get; set; }

        #endregion
        #region ColAliasNr

        [ProtoMember(99)]
        public int ColAliasNr { get; set; }

        #endregion
        #region YAxisScaleFactor

        /// <summary>
        /// YAxisScaleFactor and SecondYAxisScaleFactor at tag 166 are ints, so a factor such as 2.5
        /// cannot be stored.
        /// </summary>
        [ProtoMember(100)]
        public int YAxisScaleFactor { get; set; }

        #endregion
        #region ActivateServerZeroLinesZeroCols

        /// <summary>
        /// Read by HideIfNoDataRows below.
        /// </summary>
        [ProtoMember(101)]
        public bool ActivateServerZeroLinesZeroCols { get; set; }

        #endregion
        #region EmptyColsThreshold

        /// <summary>
        /// EmptyColsThreshold and EmptyRowsThreshold are stored but not read by any method of this
        /// class.
        /// </summary>
        [ProtoMember(102)]
        public int EmptyColsThreshold { get; set; }

        #endregion
        #region EmptyRowsThreshold

        [ProtoMember(103)]
        public int EmptyRowsThreshold { get; set; }

        /// <summary>
        /// Rows without data are left out of the chart when the server's zero-line suppression is on.
        /// </summary>
        public bool HideIfNoDataRows() => ActivateServerZeroLinesZeroCols;

        #endregion
        #region Unused0001

        /// <summary>
        /// protobuf-net rejects two members with the same tag, so while Unused0001 holds 104 no
        /// other property here can use that number.
        /// </summary>
        [ProtoMember(104)]
        public int Unused0001 { get; set; }

        #endregion
        #region SfMarkerSymbolIndex

        /// <summary>
        /// The Sf-prefixed settings at tags 105 to 107, 110, 115 to 117, 119 and 120 are ints or
        /// doubles with no range check here.
        /// </summary>
        [ProtoMember(105)]
        public int SfMarkerSymbolIndex { get; set; }

        #endregion
        #region SfGapRatio

        [ProtoMember(106)]
        public int SfGapRatio { get; set; }

        #endregion
        #region SfDoughnutCoeffizient

        [ProtoMember(107)]
        public int SfDoughnutCoeffizient { get; set; }

        #endregion
        #region AllowInput

        [ProtoMember(108)]
        public bool AllowInput { get; set; }

        #endregion
        #region ShowAdditionalTitle

        [ProtoMember(109)]
        public bool ShowAdditionalTitle { get; set; }

        #endregion
        #region SfColorPalette

        [ProtoMember(110)]
        public int SfColorPalette { get; set; }

        #endregion
        #region ChartTypeUwp

        [ProtoMember(111)]
        public EChartType ChartTypeUwp { get; set; }

        #endregion
        #region MainTitleTextHAlign

        [ProtoMember(112)]
        public PresAppearance.HAlign MainTitleTextHAlign { get; set; }

        #endregion
        #region AdditionalTitleTextHAlign

        [ProtoMember(113)]
        public PresAppearance.HAlign AdditionalTitleTextHAlign { get; set; }

        #endregion
        #region AllowTemporaryTableInput

        [ProtoMember(114)]
        public bool AllowTemporaryTableInput { get; set; }

        #endregion
        #region SfComparisonDimRatio

        [ProtoMember(115)]
        public int SfComparisonDimRatio { get; set; }

        #endregion
        #region SfShowHScrollTresholdMaxCols

        [ProtoMember(116)]
        public int SfShowHScrollTresholdMaxCols { get; set; }

        #endregion
        #region SfUseFastBitmapSeriesTreshold

        [ProtoMember(117)]
        public int SfUseFastBitmapSeriesTreshold { get; set; }

        #endregion
        #region FootNoteAppearance

        [ProtoMember(118)]
        public PresAppearance FootNoteAppearance { get; set; }

        #endregion
        #region SfDoughnutStartAngle

        /// <summary>
        /// SfDoughnutStartAngle and SfDoughnutEndAngle are set separately; nothing here keeps the
        /// start below the end.
        /// </summary>
        [ProtoMember(119)]
        public double SfDoughnutStartAngle { get; set; }

        #endregion
        #region SfDoughnutEndAngle

        [ProtoMember(120)]
        public double SfDoughnutEndAngle { get; set; }

        #endregion
        #region HideIntersectDataPointLabels

        [ProtoMember(121)]
        public bool HideIntersectDataPointLabels { get; set; }

        #endregion
        #region SecondYAxisNrDecimals

        [ProtoMember(122)]
        public int SecondYAxisNrDecimals { get; set; }

        #endregion
        #region SecondYAxisAppearance

        [ProtoMember(123)]
        public PresAppearance SecondYAxisAppearance { get; set; }

        #endregion
        #region YAxisScalingType

        /// <summary>
        /// An unset YAxisScalingType reads as the zero value of EAxisScalingType.
        /// </summary>
        [ProtoMember(124)]
        public EAxisScalingType YAxisScalingType { get; set; }

        #endregion
        #region HideLeadingNullValuesInLineGraph

        [ProtoMember(125)]
        public bool HideLeadingNullValuesInLineGraph { get; set; }

        #endregion
        #region XAxisPlotOffset

        /// <summary>
        /// The plot offsets at tags 126, 132, 133, 153 and 154 are separate ints; YAxisPlotOffset
        /// at 132 and YAxisPlotOffsetStart at 153 are not kept equal here.
        /// </summary>
        [ProtoMember(126)]
        public int XAxisPlotOffset { get; set; }

        #endregion
        #region UseFixLegendWidth

        [ProtoMember(127)]
        public bool UseFixLegendWidth { get; set; }

        #endregion
        #region UseMaxLegendWidthPixel

        [ProtoMember(128)]
        public bool UseMaxLegendWidthPixel { get; set; }

        #endregion
        #region UseMaxLegendWidthPercent

        [ProtoMember(129)]
        public bool UseMaxLegendWidthPercent { get; set; }

        #endregion
        #region ShowNegativeValuesRed

        [ProtoMember(130)]
        public bool ShowNegativeValuesRed { get; set; }

        #endregion
        #region Title1Translations

        /// <summary>
        /// An empty array is written as nothing and reads back as null, so test for null before
        /// indexing; the same holds for the other two translation arrays.
        /// </summary>
        [ProtoMember(131)]
        public string[] Title1Translations { get; set; }

        #endregion
        #region YAxisPlotOffset

        [ProtoMember(132)]
        public int YAxisPlotOffset { get; set; }

        #endregion
        #region XAxisPlotOffsetEnd

        [ProtoMember(133)]
        public int XAxisPlotOffsetEnd { get; set; }

        #endregion
        #region ShowTooltip

        [ProtoMember(134)]
        public bool ShowTooltip { get; set; }

        #endregion
        #region FootNoteTranslations

        [ProtoMember(135)]
        public string[] FootNoteTranslations { get; set; }

        #endregion
        #region TitleAdditionalTranslations

        [ProtoMember(136)]
        public string[] TitleAdditionalTranslations { get; set; }

        #endregion
        #region ShowMainTitlePrint

        [ProtoMember(137)]
        public bool ShowMainTitlePrint { get; set; }

        #endregion
        #region LineDottedWidth

        [ProtoMember(138)]
        public int LineDottedWidth { get; set; }

        #endregion
        #region LineDottedSpace

        [ProtoMember(139)]
        public int LineDottedSpace { get; set; }

        #endregion
        #region ChartTypeDeviant

        /// <summary>
        /// List of DeviantChartType entries stored under tag 140. It stays null until it is
        /// assigned or a stream with at least one entry is read.
        /// </summary>
        [ProtoMember(140)]
        public List<DeviantChartType> ChartTypeDeviant { get; set; }

        #endregion
        #region RotateDataPointLabelsAutomatically

        [ProtoMember(141)]
        public bool RotateDataPointLabelsAutomatically { get; set; }

        #endregion
        #region SyncDrillDown

        [ProtoMember(142)]
        public bool SyncDrillDown { get; set; }
        #endregion
        #region ListShowDataPointLabelForRows

        [ProtoMember(143)]
        public List<string> ListShowDataPointLabelForRows { get; set; }
        #endregion
        #region AnnotationsDefList

        /// <summary>
        /// Like ChartTypeDeviant, it is null unless assigned or read with at least one entry.
        /// </summary>
        [ProtoMember(144)]
        public List<GraphAnnotations> AnnotationsDefList { get; set; }
        #endregion
        #region HideConnectorLine

        [ProtoMember(145)]
        public bool HideConnectorLine { get; set; }
        #endregion
        #region RowSortingForPyramdFunnel

        /// <summary>
        /// Its type comes from MetaInfos; an unset value reads as that enum's zero value.
        /// </summary>
        [ProtoMember(146)]
        public MetaInfos.EAnalysisSorting RowSortingForPyramdFunnel { get; set; }

        #endregion
        #region CommentFormatted

        /// <summary>
        /// The comment settings at tags 147 to 150, 152, 155, 156 and 172 are independent;
        /// AllowComments does not gate the others within this class.
        /// </summary>
        [ProtoMember(147)]
        public bool CommentFormatted { get; set; }

        #endregion
        #region CommentCubeId

        [ProtoMember(148)]
        public string CommentCubeId { get; set; }

        #endregion
        #region AllowComments

        [ProtoMember(149)]
        public bool AllowComments { get; set; }

        #endregion
        #region CommentAppearance

        [ProtoMember(150)]
        public PresAppearance CommentAppearance { get; set; }

        #endregion
        #region CommentIndicatorAppearance

        [ProtoMember(152)]
        public PresAppearance CommentIndicatorAppearance { get; set; }

        #endregion
        #region YAxisPlotOffsetStart

        [ProtoMember(153)]
        public int YAxisPlotOffsetStart { get; set; }

        #endregion
        #region YAxisPlotOffsetEnd

        [ProtoMember(154)]
        public int YAxisPlotOffsetEnd { get; set; }

        #endregion
        #region ShowCommentAppearance

        [ProtoMember(155)]
        public bool ShowCommentAppearance { get; set; }

        #endregion
        #region ShowCommentIndicatorAppearance

        [ProtoMember(156)]
        public bool ShowCommentIndicatorAppearance { get; set; }

        #endregion
        #region DataDifferenceLabelAppearance

        /// <summary>
        /// Data difference label settings occupy tags 157 to 162 and 171.
        /// DataDifferenceLabelsPercent and DataDifferenceLabelsAbsolut are separate flags, so both
        /// can be true.
        /// </summary>
        [ProtoMember(157)]
        public PresAppearance DataDifferenceLabelAppearance { get; set; }

        #endregion
        #region ShowDataDifferenceLabels

        [ProtoMember(158)]
        public bool ShowDataDifferenceLabels { get; set; }

        #endregion
        #region DataDifferenceLabelsPercent

        [ProtoMember(159)]
        public bool DataDifferenceLabelsPercent { get; set; }

        #endregion
        #region DataDifferenceLabelWidth

        [ProtoMember(160)]
        public int DataDifferenceLabelWidth { get; set; }

        #endregion
        #region DataDifferenceLabelsAbsolut

        [ProtoMember(161)]
        public bool DataDifferenceLabelsAbsolut { get; set; }

        #endregion
        #region DataDifferenceLabelsNegativesInRed

        [ProtoMember(162)]
        public bool DataDifferenceLabelsNegativesInRed { get; set; }

        #endregion
        #region BlockElementSettings

        [ProtoMember(163)]
        public bool BlockElementSettings { get; set; }

        #endregion
        #region SunburstShowColumnDim

        [ProtoMember(164)]
        public bool SunburstShowColumnDim { get; set; }

        #endregion
        #region SunburstMaxBurnLevel

        /// <summary>
        /// An int that defaults to 0; no lower or upper bound is applied here.
        /// </summary>
        [ProtoMember(165)]
        public int SunburstMaxBurnLevel { get; set; }

        #endregion
        #region SecondYAxisScaleFactor

        [ProtoMember(166)]
        public int SecondYAxisScaleFactor { get; set; }

        #endregion
        #region YAxisFixedScale

        [ProtoMember(167)]
        public bool YAxisFixedScale { get; set; }

        #endregion
        #region YAxisFixedScaleInitialized

        /// <summary>
        /// Stored at tag 168 beside YAxisFixedScale. This class never sets it, so it stays false
        /// until a caller or a stream does.
        /// </summary>
        [ProtoMember(168)]
        public bool YAxisFixedScaleInitialized { get; set; }

        #endregion
        #region YAxisPlotOffsetEndInitializedForDataDiffernceLabels

        [ProtoMember(169)]
        public bool YAxisPlotOffsetEndInitializedForDataDiffernceLabels { get; set; }

        #endregion
        #region ToggleRows

        [ProtoMember(170)]
        public bool ToggleRows { get; set; }

        #endregion
        #region NegativeDataDifferenceLabelAppearance

        [ProtoMember(171)]
        public PresAppearance NegativeDataDifferenceLabelAppearance { get; set; }

        #endregion
        #region AllowAdvancedCommentFormatting

        [ProtoMember(172)]
        public bool AllowAdvancedCommentFormatting { get; set; }

        #endregion
        #region PrintAdditionalTitle

        /// <summary>
        /// PrintAdditionalTitle and PrintFootnote at 174 are separate from ShowAdditionalTitle at
        /// 109 and ShowFootNote at 94, so each pair can differ.
        /// </summary>
        [ProtoMember(173)]
        public bool PrintAdditionalTitle { get; set; }

        #endregion
        #region PrintFootnote

        [ProtoMember(174)]
        public bool PrintFootnote { get; set; }

        #endregion
        #region SuppressZeroLine

        /// <summary>
        /// SuppressZeroLine and MinZeroLinePercent are stored apart; MinZeroLinePercent is a double
        /// with no range check here.
        /// </summary>
        [ProtoMember(175)]
        public bool SuppressZeroLine { get; set; }

        #endregion
        #region MinZeroLinePercent

        [ProtoMember(176)]
        public double MinZeroLinePercent { get; set; }

        #endregion
        #region AxisLabelsIntersectAction

        [ProtoMember(177)]
        public AxisLabelsIntersectAction AxisLabelsIntersectAction { get; set; }

        #endregion
        #region HideThousandSeparator

        [ProtoMember(178)]
        public bool HideThousandSeparator { get; set; }

        #endregion
        #region AutoRotateDataPointLabels

        /// <summary>
        /// This property, and every one below it down to Clone, lacks ProtoMember, so protobuf-net
        /// neither writes nor reads it. These values live only in memory and start at their
        /// defaults after deserialization.
        /// </summary>
        public bool AutoRotateDataPointLabels { get; set; }

        #endregion
        #region ActHideDataPointLabelForRow

        public string ActHideDataPointLabelForRow { get; set; }

        #endregion
        #region DrillDownColor

        public ArgbColor DrillDownColor { get; set; }

        #endregion
        #region DrillDownColorsForElements

        /// <summary>
        /// DrillDownColorsForElements and DrillDownColorsIndexForElements are separate lists. This
        /// class does not keep their lengths equal, and both start as null.
        /// </summary>
        public List<ArgbColor> DrillDownColorsForElements { get; set; }

        #endregion
        #region DrillDownColorsIndexForElements

        public List<int> DrillDownColorsIndexForElements { get; set; }

        #endregion
        #region PreviousStackedChartType

        /// <summary>
        /// Typed as EStackedChartType, so it can hold any stacking value from 0 to 3; it starts as
        /// Estandard.
        /// </summary>
        public EStackedChartType PreviousStackedChartType { get; set; }

        #endregion
        #region HasGenSettingsElementColors

        public bool HasGenSettingsElementColors { get; set; }

        #endregion

        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public PresGraphDef Clone()
        {
            return Functions.CloneFunction.CloneInstance(this);
        }
    }
}
