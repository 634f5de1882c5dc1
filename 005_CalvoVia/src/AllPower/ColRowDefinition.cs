/*
 * Describes one column or row of a presentation table as a protobuf contract: its type and key,
 * the element it shows, hierarchy level, number format, traffic-light thresholds, chart and spark
 * line settings, layout span and position, and setting flags. Both constructors create fresh
 * Appearance and HeaderAppearance objects, and the int overload also sets NrDecimals. Properties
 * with a ProtoMember are stored under their field numbers. Index and the members after Settings
 * hold runtime state only, such as the element, the control tag, filter state and row indexes, and
 * Text is a second name for Caption.
 */
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace CalvoVia.AllPower
{
    [ProtoContract()]
    public class ColRowDefinition
    { // App: PresentationBase\AllPower\Texts\ColRowDefinition.cs


        /// <summary>
        /// Runs the parameterless constructor first, so both appearances exist before NrDecimals is
        /// set. For example, new ColRowDefinition(2) gives two decimals.
        /// </summary>
        public ColRowDefinition(int nrDecimals)
            : this() {
            NrDecimals = nrDecimals;
        }

        /// <summary>
        /// protobuf-net also runs this constructor when reading. A stored definition without
        /// appearance data therefore still comes back with empty appearances rather than null ones.
        /// </summary>
        public ColRowDefinition()
        {
            this.Appearance = new PresAppearance();
            HeaderAppearance = new PresAppearance();
        }

        /// <summary>
        /// The enum is stored as its int value, so existing numbers must not change. Several names
        /// share a value: FormulaCol and FormulaRow are 1 like Formula, LayoutCol is 2 like Layout,
        /// Normal is 0 like Data, and NotSet is 83 like Unspecified. A test for either name matches
        /// the same rows, a switch cannot list both names as separate cases, and ToString may
        /// return either name.
        /// </summary>
        public enum EColRowType
        {
            Data, // 0
            Formula, // 1
            Layout, // 2
            Empty, // 3
            ElementsColumn, // 4
            Unit, // 5
            InputFormula, // 6
            DummyData, // 7
            FirstCol, // 8
            SQL, // 9
            /// <summary>
            /// RowSum and Text have no explicit value and follow SQL as 10 and 11. From 12 onwards
            /// every value is explicit.
            /// </summary>
            RowSum,
            Text,
            AdditionalHeadingElement = 12,
            Aggregate = 13,
            Areaheader = 14,
            BackText = 15,
            CalcAndDisplayData = 16,
            ColGroup = 17,
            ColHead = 18,
            CollapsibleGroup = 19,
            Comment = 20,
            Comments = 21,
            CrossText = 22,
            DataCol = 23,
            DataPoint = 24,
            Default = 25,
            DiffNotAmounted = 26,
            Dim = 27,
            DisplayTextInCells = 28,
            EMPTYROW = 29,
            Element = 30,
            ElementCol = 31,
            EmtyBoard = 32,
            Fact = 33,
            Filter = 34,
            Footer = 35,
            /// <summary>
            /// Alias of Formula with value 1, so no separate value is ever stored for it.
            /// </summary>
            FormulaCol = Formula,
            FormulaRow = Formula,
            Gruppe = 38,
            HandleArea = 39,
            Heading = 40,
            IfThen = 41,
            Intern = 42,
            LabelPoint = 43,
            Labeling = 44,
            /// <summary>
            /// Alias of Layout with value 2.
            /// </summary>
            LayoutCol = Layout,
            LayoutInputManuelAdd = 46,
            MaskHead = 47,
            MeasureSpecial = 48,
            NameColRow = 49,
            // The table's name for a plain data column or row (its cells take input, IsBasis).
            Normal = Data,
            Parameter = 51,
            ParameterSelection = 52,
            PartitionAggregate = 53,
            PartitionLeftHeader = 54,
            Picture = 55,
            PreFinalResult = 56,
            PureText = 57,
            ReferenceText = 58,
            RowGroup = 59,
            Seperator = 60,
            Slicer = 61,
            Slider = 62,
            SplittingHelp = 63,
            StarUltimate = 64,
            StaticData = 65,
            String = 66,
            StringNextline = 67,
            SubElement = 68,
            SuppCol = 69,
            TEXT_FIELD = 70,
            TextCube = 71,
            TextField = 72,
            TopArea = 73,
            TopCaption = 74,
            Total = 75,
            Type = 76,
            Ueberschrift = 77,
            UeberschriftKey = 78,
            UeberschriftKeySplit = 79,
            UltimateColRow = 80,
            UltimateDataField = 81,
            UnitVirtual = 82,
            Unspecified = 83,
            VUnitCol = 84,
            Value = 85,
            ValueUnit = 86,
            VarList = 87,
            Variable = 88,
            bemerkungszeileUnten = 89,
            didComparison = 90,
            didElement1 = 91,
            figureAddition = 92,
            figureKey = 93,
            specialaddition = 94,
            st = 95,
            eFix = 96,
            eHie_Any_Hi = 97,
            eHie_Sel_Hi = 98,
            eHierFix = 99,
            eHierSum = 100,
            eHierVar = 101,
            eStaticVal = 102,
            eText = 103,
            eVar = 104,
            // the input dialog's name for a row or column of no type
            NotSet = Unspecified
        }
        /// <summary>
        /// Values run from 0 to 4 without gaps: Caption 0, Key 1 and Alias 2, then ShortText and
        /// none set explicitly to 3 and 4.
        /// </summary>
        public enum EElementColType
        {
            Caption, // 0
            Key,             // geändert von NumID auf Key für den Planner
            Alias,
            ShortText = 3,
            none = 4
        }


        [ProtoMember(1)]
        public EColRowType ColRowType { get; set; }
        [ProtoMember(2)]
        public string Key { get; set; }
        /// <summary>
        /// wird nur für die Aufbereitung (also in der Funktion CreateColInfos) gebraucht
        /// danach ist das was bei GetElementID steht in this.ElementID
        /// NumID wird für den Planner gebraucht, danach auf Key gestellt
        /// </summary>
        [ProtoMember(3)]
        public int ElementNumID { get; set; }

        /// <summary>
        /// Level is the hierarchy depth, counted from 0 up. The setter stores any int as given, so
        /// a negative level is not rejected here.
        /// </summary>
        private int level;
        [ProtoMember(4)]
        public int Level // Hierarchiestufe
        {
            get {
                return level;
            }
            set {
                level = value;
            }
        } // 0..n

        [ProtoMember(5)]
        public bool HasChildren { get; set; }

        [ProtoMember(6)]
        public string Caption { get; set; }

        [ProtoMember(9)]
        public bool NoComment { get; set; }

        [ProtoMember(10)]
        public int OrigLevel { get; set; }

        [ProtoMember(11)]
        public TrafficLights TrafficLightDefs { get; set; }

        [ProtoMember(12)]
        public EChartType GraphGallery { get; set; }

        [ProtoMember(13)]
        public bool ShowDataLabels { get; set; }

        [ProtoMember(14)]
        public EStarLightColType StarLightColType { get; set; }

        [ProtoMember(15)]
        public ESparkLineType SparkLineType { get; set; }

        [ProtoMember(16)]
        public EWaterFallColumn WaterFallColumn { get; set; }

        [ProtoMember(17)]
        public ArgbColor SparkLineColor { get; set; }

        [ProtoMember(18)] // alt ([OnDeserializing]) : if not beginning with '[', assume old '*'_format
        public string SparkLineColStart { get; set; }

        [ProtoMember(19)] // alt ([OnDeserializing]) : if not beginning with '[', assume old '*'_format
        public string SparkLineColEnd { get; set; }

        [ProtoMember(20)]
        public bool ReverseAmpel { get; set; }

        /// <summary>
        /// Index has no ProtoMember, so it is not stored and reads back as 0 after deserializing.
        /// </summary>
        public int Index { get; set; } // Column- or RowIndex in TableArray


        [ProtoMember(23)]
        public bool Hidden { get; set; }

        [ProtoMember(24)]
        public bool ReadOnly { get; set; }

        [ProtoMember(25)]
        public int NrDecimals { get; set; }

        [ProtoMember(26)]
        public int Width { get; set; }

        [ProtoMember(27)]
        public bool ShowDataLabelsWithinAmpel { get; set; }

        /// <summary>
        /// RedStart, YellowStart, GreenStart and GreenEnd are kept as given. Nothing here checks
        /// that they rise in that order.
        /// </summary>
        [ProtoMember(28)]
        public double RedStart { get; set; }

        [ProtoMember(29)]
        public double YellowStart { get; set; }

        [ProtoMember(30)]
        public double GreenStart { get; set; }

        [ProtoMember(31)]
        public double GreenEnd { get; set; }


        [ProtoMember(32)]
        public PresAppearance Appearance { get; set; }

        /// <summary>
        /// das nur für die Kopfzeile
        /// </summary>
        [ProtoMember(33)]
        public PresAppearance HeaderAppearance { get; set; }

        [ProtoMember(34)]
        public bool isEmpty { get; set; }

        [ProtoMember(35)]
        public EChartType RowChartType { get; set; }

        /// <summary>
        /// The span and start values in X and Y are plain ints without range checks. A definition
        /// that never set them reads back 0.
        /// </summary>
        [ProtoMember(36)]
        public int SpanX { get; set; }
        [ProtoMember(37)]
        public int SpanY { get; set; }
        [ProtoMember(38)]
        public int StartX { get; set; }
        [ProtoMember(39)]
        public int StartY { get; set; }

        [ProtoMember(40)]
        public string LayoutStickToColKey { get; set; }

        [ProtoMember(41)]
        public StarAnalysisOptions.EScaleType ScaleType { get; set; }

        /// <summary>
        /// A second threshold set, used together with ShowAlternateTrafficLight and
        /// AlternateTrafficLightDefs. As with the first set, its order is not checked here.
        /// </summary>
        [ProtoMember(42)]
        public double AlternateRedStart { get; set; }

        [ProtoMember(43)]
        public double AlternateYellowStart { get; set; }

        [ProtoMember(44)]
        public double AlternateGreenStart { get; set; }

        [ProtoMember(45)]
        public double AlternateGreenEnd { get; set; }

        [ProtoMember(46)]
        public bool ShowAlternateTrafficLight { get; set; }

        [ProtoMember(47)]
        public TrafficLights AlternateTrafficLightDefs { get; set; }

        [ProtoMember(48)]
        public int ForceToElementLevel { get; set; }

        [ProtoMember(49)]
        public double MinVal { get; set; }
        [ProtoMember(50)]
        public double MaxVal { get; set; }

        [ProtoMember(51)]
        public string ActionListName { get; set; }

        [ProtoMember(52)]
        public string[] CaptionTranslations { get; set; }

        [ProtoMember(53)]
        public int Height { get; set; }

        [ProtoMember(54)]
        public StarUltimateColRow FormatStarUltimateColRow { get; set; } // nur für Layout-Definitionen

        [ProtoMember(55)]
        public bool CopyFormatToChilds { get; set; } // nur für Layout-Definitionen

        [ProtoMember(56)]
        public bool IgnoreRowFormatInThisCol { get; set; } // nur für Layout-Definitionen

        [ProtoMember(57)]
        public bool NonPrintable { get; set; } // nur für Layout-Definitionen

        [ProtoMember(58)]
        public int RowSpacingBefore { get; set; } // nur für Layout-Definitionen

        [ProtoMember(59)]
        public int RowSpacingAfter { get; set; } // nur für Layout-Definitionen

        [ProtoMember(60)]
        public bool ShowNegativeValuesRed { get; set; } // nur für Layout-Definitionen

        [ProtoMember(61)]
        public bool SuppressInputColors { get; set; } // nur für Layout-Definitionen

        [ProtoMember(62)]
        public string ToolTipText { get; set; } // nur für Layout-Definitionen

        [ProtoMember(63)]
        public string HintMemId { get; set; } // nur für Layout-Definitionen

        /// <summary>
        /// No constructor creates this list, so it can be null. protobuf writes nothing for an
        /// empty list, so an empty list also reads back as null.
        /// </summary>
        [ProtoMember(64)]
        public List<string> MemIdTupel { get; set; } // nur für Layout-Definitionen

        [ProtoMember(65)]
        public bool UseTrafficLightDefs { get; set; }

        [ProtoMember(66)]
        public bool ShowPositiveValuesRed { get; set; }

        [ProtoMember(67)]
        public CalvoVia.Appearance.ArgbColor NegativeNumberColor { get; set; }

        [ProtoMember(68)]
        public CalvoVia.Appearance.ArgbColor PositiveNumberColor { get; set; }

        /// <summary>
        /// Field numbers, not the order in the class, decide where a value sits in stored data.
        /// CellFormat stays readable at 122 wherever the property is moved, but renumbering it
        /// breaks reading of older data.
        /// </summary>
        [ProtoMember(122)]
        public CalvoVia.AllPower.ECellFormat CellFormat { get; set; }

        [ProtoMember(123)]
        public bool DisableRowTrafficLight { get; set; }

        /// <summary>
        /// Setting flags of this column or row, read through StarDataset.GetRowColSettings; values
        /// are multiples of 0x80 times an EStarDatasetRowColSetting.
        /// </summary>
        [ProtoMember(124)]
        public int[] Settings { get; set; }

        // nicht serialisieren
        public StarElement Element { get; set; }

        public string ElementID { get; set; } // if only ID and Caption of element aviable (Planner)

        public object Tag { get; set; } // Control

        /// <summary>
        /// Filter state is runtime only: neither Filtered nor the list of filtering column indexes
        /// is stored, and the list starts as null.
        /// </summary>
        public bool Filtered { get; set; }

        public List<int> FilteredByColIndexes { get; set; }

        /// <summary>
        /// Text reads and writes Caption directly, so the two never differ, and setting Text
        /// changes the stored Caption.
        /// </summary>
        public string Text
        {
            get
            {
                return Caption;
            }
            set
            {
                Caption = value;
            }
        }

        /// <summary>
        /// Loaded, TableRowIndex and GridRowIndex are not stored, so a read-back definition starts
        /// with false and 0 for all three.
        /// </summary>
        public bool Loaded { get; set; }

        public int TableRowIndex { get; set; }

        public int GridRowIndex { get; set; }

    }

}
