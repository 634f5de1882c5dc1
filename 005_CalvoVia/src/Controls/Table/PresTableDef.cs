/*
 * Holds the settings of a table control as an AllPowerDef whose members protobuf-net reads and
 * writes by their ProtoMember numbers. The settings cover appearances, row and column layout,
 * fixed widths, input limits, print headers and footers, drill-down, comments, templates, borders,
 * translations and the relational data source. Nested enums give the hierarchy modes and two sets
 * of data-source kinds, several of which hold alias names that share values. Members without a tag
 * live only in memory: the map-colour settings, GridDef and the private guid. Guid fills that
 * field on first read, and Clone copies the instance through CloneFunction.
 */
using System;
using System.Collections.Generic;

using CalvoVia.AllPower;
using CalvoVia.Appearance;

using ProtoBuf;
using System.Runtime.CompilerServices;
using CalvoVia.MetaInfos;


namespace CalvoVia.Controls.Table
{
    [ProtoContract]
    public class PresTableDef : AllPowerDef
    {
        #region COLUMNS_OF_OLD_AND_NEW_DISTINCT_ROW_SELECTORS

        /// <summary>
        /// This and the next three members carry no ProtoMember tag, so protobuf-net neither writes
        /// nor reads them. A loaded or cloned instance keeps only the values set when it is
        /// created: false here, 0 for MapKeyFigure, and null for both lists, which have no
        /// initializer.
        /// </summary>
        public bool ShowRowSelectorsMapColor { get; set; } = false;
        public List<ArgbColor> MapRangeColors { get; set; } // farben der rangebars
        public List<double> MapRangeStops { get; set; } // stoppzahlen der rangebars (3 stück z.b. Bei A, B und C)
        public int MapKeyFigure { get; set; } = 0; // Index der Spalte, in der die Schlüsselzahl steht, die benutzt werden soll, um die richtige Farbe zu finden


        #endregion COLUMNS_OF_OLD_AND_NEW_DISTINCT_ROW_SELECTORS

        #region FIELDS
        /// <summary>
        /// After Horizontal the values are set explicitly and leave gaps (6, 10 and 17 among them),
        /// so a new member needs a number that is not already listed. Yes shares 16 with Standard,
        /// so a value set as Yes compares equal to Standard and is stored as the same number.
        /// ToString on 16 may give either name.
        /// </summary>
        public enum EHierarchie : int
        {
            None = 0,
            Vertical,
            Horizontal,
            Default = 3,
            HorizontalHierarchy = 4,
            Linear = 5,
            LowestVisibleObject_WithoutChildren = 7,
            Managed = 8,
            MultiRow = 9,
            NoStructure = 11,
            Normal = 12,
            PlotPartitioned = 13,
            Row = 14,
            Rows = 15,
            Standard = 16,
            TreeNative = 18,
            VARIABLE = 19,
            ehHierarchieEx = 20,
            hbSfHierachieRows = 21,
            true_Element = 22,
            // the table view's name for the standard hierarchy
            Yes = Standard
        }

        /// <summary>
        /// LanravanEtl is pinned at 1000, apart from the implicit 0 to 7 range. New source types can
        /// be appended after Odbc32 without reaching it.
        /// </summary>
        public enum ERelDatasourceType : int
        {
            /// <summary>
            /// CSV, MSSQL, MsSqlAdHoc, Query and SqlView reuse the values of Csv (1) and MsSql (2),
            /// so they can't be told apart once set. A table saved with Query stores 2 and reads
            /// back as MsSql, and a switch can't list both MsSql and Query as case labels. None,
            /// Text and noDatasource sit at 1002, 1005 and 1006, above LanravanEtl.
            /// </summary>
            Olap = 0,
            Csv,
            MsSql,
            OleDb,
            Oracle,
            OracleODT,
            Odbc,
            Odbc32,
            LanravanEtl = 1000,
            CSV = Csv,
            MSSQL = MsSql,
            MsSqlAdHoc = MsSql,
            None = 1002,
            Query = MsSql,
            SqlView = MsSql,
            Text = 1005,
            noDatasource = 1006
        }

        /// <summary>
        /// Shares numbers with ERelDatasourceType only for Olap, Csv and MsSql. Here Text is 3 and
        /// noDatasource is 4, against 1005 and 1006 there, so a numeric cast of Text from this enum
        /// gives OleDb in the other. Any mapping between the two has to go by name.
        /// </summary>
        public enum ERelDatasourceTypeStarlightPlus : int
        {
            Olap = 0,
            Csv,
            MsSql,
            Text = 3,
            noDatasource = 4
        }

        /// <summary>
        /// Backing field for Guid. It has no tag, so it is not stored, and each loaded or cloned
        /// instance starts with null here and gets a fresh value the first time Guid is read.
        /// </summary>
        string guid = null;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Each tag number, not the property name, identifies a value in stored data. Renaming a
        /// member keeps old data readable, while changing or reusing a number makes saved values
        /// land in another member.
        /// </summary>
        [ProtoMember(1)]
        public bool IndentHierarchyType { get; set; }

        /// <summary>
        /// A new instance holds None (0) until this is set.
        /// </summary>
        [ProtoMember(2)]
        public EHierarchie Hierarchie { get; set; }
        
        [ProtoMember(3)]
        public PresAppearance Appearance { get; set; }

        [ProtoMember(4)]
        public PresAppearance HeaderAppearance { get; set; }
        
        [ProtoMember(5)]
        public PresAppearance Title1Appearance { get; set; }
        
        [ProtoMember(6)]
        public PresAppearance CellAppearance { get; set; }

        [ProtoMember(7)]
        public PresAppearance ActiveCellAppearance { get; set; }

        [ProtoMember(8)]
        public PresAppearance RowAppearance { get; set; }

        [ProtoMember(9)]
        public PresAppearance AlternateRowAppearance { get; set; }

        [ProtoMember(10)]
        public int RowHeight { get; set; }

        [ProtoMember(11)]
        public bool ShowNegativeNumbersRed { get; set; }

        [ProtoMember(12)]
        public bool FirstColFilter { get; set; }

        [ProtoMember(13)]
        public bool ColumnSorting { get; set; }

        [ProtoMember(14)]
        public bool ShowRowNumbers { get; set; }

        [ProtoMember(15)]
        public bool ShowRowSelectors { get; set; }

        [ProtoMember(16)]
        public int NrFixedColumns { get; set; }

        [ProtoMember(17)]
        public int NrFixedRows { get; set; }

        [ProtoMember(18)]
        public int PagerRows { get; set; }

        [ProtoMember(19)]
        public int MaxCols { get; set; }

        [ProtoMember(20)]
        public bool HideCol1 { get; set; }

        [ProtoMember(21)]
        public bool HideCol2 { get; set; }

        [ProtoMember(22)]
        public bool WrapHeaders { get; set; }

        [ProtoMember(23)]
        public bool ShowColHeaders { get; set; }

        [ProtoMember(24)]
        public bool AllowDrillDown { get; set; }

        [ProtoMember(25)]
        public bool AllowEditing { get; set; }

        [ProtoMember(26)]
        public int NrHeaderLines { get; set; }

        /// <summary>
        /// No member uses tag 27, and none uses 31, 91, 99, 100 or 102 either.
        /// </summary>
        [ProtoMember(28)]
        public ArgbColor BasisColor { get; set; }

        [ProtoMember(29)]
        public ArgbColor AggregationColor { get; set; }

        [ProtoMember(30)]
        public bool ShowTitle { get; set; }

        [ProtoMember(32)]
        public PresAppearance AggregatedRowAppearance { get; set; }

        [ProtoMember(33)]
        public PresAppearance BasisRowAppearance { get; set; }

        [ProtoMember(34)]
        public bool ShowGrid { get; set; }

        [ProtoMember(35)]
        public bool IgnoreElementSettings { get; set; }

        [ProtoMember(36)]
        public bool AllowComments { get; set; }

        [ProtoMember(37)]
        public PresAppearance CommentAppearance { get; set; }

        [ProtoMember(38)]
        public bool BatchWrite { get; set; }

        [ProtoMember(39)]
        public bool SearchButton { get; set; }

        [ProtoMember(40)]
        public bool MergeCells { get; set; }

        [ProtoMember(41)]
        public bool ShowZeroAsNull { get; set; }

        [ProtoMember(42)]
        public int LoadOnDemandRows { get; set; }

        [ProtoMember(43)]
        public int RowCaptionSubStringIndex { get; set; }

        [ProtoMember(44)]
        public int RowCaptionSubStringLength { get; set; }

        [ProtoMember(45)]
        public string RowSubStringBeginsWith { get; set; }

        [ProtoMember(46)]
        public string OldRowSubstring { get; set; }

        [ProtoMember(47)]
        public string NewRowSubstring { get; set; }

        [ProtoMember(48)]
        public bool CheckMinInputValue { get; set; }

        [ProtoMember(49)]
        public bool CheckMaxInputValue { get; set; }

        /// <summary>
        /// Both limits start at 0.0 on a new instance, and their check flags above start at false.
        /// </summary>
        [ProtoMember(50)]
        public double MinInputValue { get; set; }

        [ProtoMember(51)]
        public double MaxInputValue { get; set; }

        [ProtoMember(52)]
        public bool NoCalcOptimizePresentation { get; set; }

        [ProtoMember(53)]
        public string PrintHeaderLeft { get; set; }

        [ProtoMember(54)]
        public string PrintHeaderCenter { get; set; }

        [ProtoMember(55)]
        public string PrintHeaderRight { get; set; }

        [ProtoMember(56)]
        public string PrintFooterLeft { get; set; }

        [ProtoMember(57)]
        public string PrintFooterCenter { get; set; }

        [ProtoMember(58)]
        public string PrintFooterRight { get; set; }

        [ProtoMember(59)]
        public bool HasFixedWithFirstCol { get; set; }

        [ProtoMember(60)]
        public bool HasFixedWithOtherCol { get; set; }

        [ProtoMember(61)]
        public int FixedWithFirstCol { get; set; }

        [ProtoMember(62)]
        public int FixedWithOtherCol { get; set; }

        [ProtoMember(63)]
        public int NrDecimalsForPercent { get; set; }
        
        [ProtoMember(64)]
        public int NrDecimalsForPercentStartRow { get; set; }

        [ProtoMember(65)]
        public int NrDecimalsForPercentEndRow { get; set; }
        
        [ProtoMember(66)]
        public bool ShowPositiveNumbersRed { get; set; }
        
        [ProtoMember(67)]
        public bool DrillDownWithFather { get; set; }
        
        [ProtoMember(68)]
        public bool DrillDownWithTree { get; set; }
        
        [ProtoMember(69)]
        public string DrillDownAttribute { get; set; }
        
        [ProtoMember(70)]
        public bool DrillReferenceToTarget { get; set; }
        
        [ProtoMember(71)]
        public bool BoldRows { get; set; }

        [ProtoMember(72)]
        public string BoldRowSubstring { get; set; }

        [ProtoMember(73)]
        public int SpaceRows { get; set; }

        [ProtoMember(74)]
        public bool NoTemplates { get; set; }

        [ProtoMember(75)]
        public string TemplateTableId { get; set; }

        [ProtoMember(76)]
        public string TemplateTableName { get; set;}

        [ProtoMember(77)]
        public bool TemplateWithoutRowFormats { get; set; }

        [ProtoMember(78)]
        public bool DontscrollCol1 { get; set; }

        [ProtoMember(79)]
        public bool DontscrollCol2 { get; set; }

        [ProtoMember(80)]
        public bool UseStyles { get; set; }

        [ProtoMember(81)]
        public bool UseIndividualStyles { get; set; }

        [ProtoMember(82)]
        public bool UseAppStyling { get; set; }

        [ProtoMember(83)]
        public string Title1 { get; set; }

        [ProtoMember(84)]
        public bool UseBasisColor { get; set; }

        [ProtoMember(85)]
        public bool UseCalcedColor { get; set; }

        [ProtoMember(86)]
        public bool CommentFormatted { get; set; }

        [ProtoMember(87)]
        public string CommentCubeId { get; set; }

        [ProtoMember(88)]
        public bool ShowHorizontalScrollbar { get; set; }

        [ProtoMember(89)]
        public bool ShowVerticalScrollbar { get; set; }

        [ProtoMember(90)]
        public bool BlockElementSettings { get; set; }

        [ProtoMember(92)]
        public bool ApplyRowLevelApperance { get; set; }

        /// <summary>
        /// A public field, not a property, which protobuf-net serializes like a tagged property.
        /// The initializer makes it an empty list rather than null on a new instance, unlike
        /// StarDataCells.
        /// </summary>
        [ProtoMember(93)]
        public List<int> ColWidthList = new List<int>();

        /// <summary>
        /// Also a field with an initializer, so a new instance always has an object here to add to.
        /// </summary>
        [ProtoMember(94)]
        public UltimateInitActionsList ActionsList = new UltimateInitActionsList();

        [ProtoMember(96)]
        public bool ShowOptionsText { get; set; }

        [ProtoMember(97)]
        public PresAppearance OptionsTextAppearance { get; set; }

        [ProtoMember(98)]
        public ArgbColor BackGroundColor { get; set; }

        [ProtoMember(101)]
        public bool GradientBackground { get; set; }

        [ProtoMember(103)]
        public bool ShowUnitTitle { get; set; }

        [ProtoMember(104)]
        public PresAppearance RowSelectorAppearance { get; set; }

        [ProtoMember(105)]
        public bool PrintMultiPages { get; set; }

        [ProtoMember(106)]
        public bool StarlightBorderBottom { get; set; }

        [ProtoMember(107)]
        public bool StarlightBorderTop { get; set; }

        [ProtoMember(108)]
        public bool StarlightBorderLeft { get; set; }

        [ProtoMember(109)]
        public bool StarlightBorderRight { get; set; }

        [ProtoMember(110)]
        public ArgbColor StarlightBorderColor { get; set; }

        [ProtoMember(111)]
        public ArgbColor SingleFieldBackColor { get; set; }

        [ProtoMember(112)]
        public bool AllowSingleFields { get; set; }

        [ProtoMember(113)]
        public bool ShowMikdataCellPresence { get; set; }

        /// <summary>
        /// No initializer, so this is null on a new instance until assigned, unlike ColWidthList.
        /// </summary>
        [ProtoMember(114)]
        public List<StarDataCell> StarDataCells { get; set; }

        [ProtoMember(115)]
        public AbcdDef AbcdDef { get; set; }

        [ProtoMember(116)]
        public int HierarchieLevel { get; set; }

        [ProtoMember(117)]
        public bool HasFixedWidthLastCol { get; set; }

        [ProtoMember(118)]
        public int FixedWidthLastCol { get; set; }

        [ProtoMember(119)]
        public bool ShowInputErrors { get; set; }

        [ProtoMember(120)]
        public double MultiPageWidth { get; set; }

        [ProtoMember(121)]
        public double MultiPageHeight { get; set; }

        [ProtoMember(122)]
        public bool FatherElementsBold { get; set; }

        [ProtoMember(123)]
        public int RowKeyNr { get; set; }

        [ProtoMember(124)]
        public int ColKeyNr { get; set; }

        [ProtoMember(125)]
        public int RowAliasNr { get; set; }

        [ProtoMember(126)]
        public int ColAliasNr { get; set; }

        [ProtoMember(127)]
        public ArgbColor SingleFieldForeColor { get; set; }

        [ProtoMember(128)]
        public bool CellWordWrap { get; set; }

        [ProtoMember(129)]
        public int ColHeaderHeight { get; set; }

        [ProtoMember(130)]
        public bool TitleCenter { get; set; }

        [ProtoMember(131)]
        public bool ShowExpanded { get; set; }

        [ProtoMember(132)]
        public bool RestoreExpanded { get; set; }

        /// <summary>
        /// An array with no initializer, null until assigned.
        /// </summary>
        [ProtoMember(133)]
        public bool[] RowsExpanded { get; set; }

        [ProtoMember(134)]
        public string OlapFormulaInfos { get; set; }

        [ProtoMember(135)]
        public string FootNote { get; set; }

        [ProtoMember(136)]
        public bool ShowFootNote { get; set; }

        [ProtoMember(137)]
        public PresAppearance.HAlign FootNoteTextHAlign { get; set; }

        /// <summary>
        /// A new instance holds Olap (0) here, not None, which is 1002.
        /// </summary>
        [ProtoMember(138)]
        public ERelDatasourceType RelDatasourceType { get; set; }

        /// <summary>
        /// Null until assigned; this class sets no length or order for the entries.
        /// </summary>
        [ProtoMember(139)]
        public string[] RelDatasourceSpecs { get; set; }

        [ProtoMember(140)]
        public bool OtherColFilter { get; set; }

        [ProtoMember(141)]
        public bool ActivateServerZeroLinesZeroCols { get; set; }

        [ProtoMember(142)]
        public int EmptyColsThreshold { get; set; }

        [ProtoMember(143)]
        public int EmptyRowsThreshold { get; set; }

        [ProtoMember(144)]
        public int SuppressRowColReference { get; set; }

        [ProtoMember(145)]
        public PresAppearance.HAlign MainTitleTextHAlign { get; set; }

        [ProtoMember(146)]
        public int StarlightBorderStrokeWidth { get; set; }

        [ProtoMember(147)]
        public PresAppearance FootNoteAppearance { get; set; }

        [ProtoMember(148)]
        public ArgbColor NegativeNumberColor { get; set; }

        [ProtoMember(149)]
        public ArgbColor PositiveNumberColor { get; set; }

        [ProtoMember(150)]
        public bool UseHeaderBorderColor { get; set; }

        [ProtoMember(151)]
        public bool ScaledInput { get; set; }

        [ProtoMember(152)]
        public EHighlightingFilterCondition BoldRowFilterCondition { get; set; }

        [ProtoMember(153)]
        public bool ShowLevelButtons { get; set; }

        [ProtoMember(154)]
        public bool HierarchyEx { get; set; }

        /// <summary>
        /// Like the other translation arrays further down, this is null until assigned.
        /// </summary>
        [ProtoMember(155)]
        public string[] Title1Translations { get; set; }

        [ProtoMember(156)]
        public bool CanContentScroll { get; set; }

        [ProtoMember(157)]
        public bool ShowSpecialSummary { get; set; }

        [ProtoMember(158)]
        public bool ShowSpecialAverage { get; set; }

        [ProtoMember(159)]
        public bool ShowSpecialCount { get; set; }

        [ProtoMember(160)]
        public bool ShowSpecialMin { get; set; }

        [ProtoMember(161)]
        public bool ShowSpecialMax { get; set; }

        [ProtoMember(162)]
        public bool SaveShowSpecials { get; set; }

        [ProtoMember(163)]
        public bool ShowTooltip { get; set; }

        [ProtoMember(164)]
        public bool ShowZeroAsNullForFormula { get; set; }

        [ProtoMember(165)]
        public bool RecalcAfterSendData { get; set; }

        [ProtoMember(166)]
        public string[] FootNoteTranslations { get; set; }

        [ProtoMember(167)]
        public string[] TitleAdditionalTranslations { get; set; }

        [ProtoMember(168)]
        public bool ShowMainTitlePrint { get; set; }

        [ProtoMember(169)]
        public ArgbColor FilterIndicatorColor { get; set; }

        [ProtoMember(170)]
        public bool HierarchyIdentChildNodes { get; set; }

        [ProtoMember(171)]
        public PresAppearance SingleDataFieldsAppearance { get; set; }

        [ProtoMember(172)]
        public bool SingleDataFieldsAppearanceIsConverted { get; set; }

        [ProtoMember(173)]
        public bool ShowTableAsDataField { get; set; }

        [ProtoMember(174)]
        public bool AutoExpandElementCol { get; set; }

        [ProtoMember(175)]
        public int AutoExpandMaxElementColWidth { get; set; }

        [ProtoMember(176)]
        public bool AllowAdvancedCommentFormatting { get; set; }

        [ProtoMember(177)]
        public bool PrintFootnote { get; set; }

        [ProtoMember(178)]
        public bool HideThousandSeparator { get; set; }


        /// <summary>
        /// GridDef has no ProtoMember tag, so it is not stored in the binary format and is null
        /// after loading; the data contract copies leave it out too.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public GridDef GridDef { get; set; }

        /// <summary>
        /// Declared after tag 178 but numbered 95: the tag, not the position in the source, decides
        /// where the value goes in stored data. 95 sits between ActionsList's 94 and
        /// ShowOptionsText's 96. Like the other list fields, it starts as a new, non-null object.
        /// </summary>
        [ProtoMember(95)]
        public UltimateActionButtonList ActionButtonList = new UltimateActionButtonList();

        /// <summary>
        /// Read-only and lazy: the first read creates a new GUID in its standard string form and
        /// keeps it in the field. Later reads on the same instance return the same text, and there
        /// is no setter.
        /// </summary>
        public string Guid
        {
            get
            {
                if (this.guid == null)
                {
                    this.guid = System.Guid.NewGuid().ToString();
                }

                return this.guid;
            }
        }

        #endregion PROPERTIES

        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public PresTableDef Clone()
        {
            // The copy's Guid differs from this one's, because the untagged guid field starts as
            // null in the copy. The map-colour settings also start over at their initial values
            // there.
            return Functions.CloneFunction.CloneInstance(this);
        }
    }
}
