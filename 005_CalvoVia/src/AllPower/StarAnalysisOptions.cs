/*
 * Holds one analysis's settings as a protobuf-net contract: chosen data options, a period option,
 * scaling and decimals, marked row and column ids, combination settings, and slicer flags, colors
 * and appearances, each property identified on the wire by its ProtoMember tag. The nested enums
 * give many options several names, because alias members reuse the number of an earlier member, so
 * two differently named values can be one and the same. Three comparison methods test different
 * member sets: EqualsWithoutComboCheck the data, period, scaling, sum and marked-cell settings,
 * EqualsOnlyComboCheck the combination and slicer settings, and Equals the union of both. Clone
 * copies through a shared helper, while Guid creates a per-instance identifier on first read.
 */
#region Using

using System;
using System.Collections.Generic;
using ProtoBuf;

#endregion

namespace CalvoVia.AllPower
{
    /// <summary>
    ///     To encapsulate analysis specific indicators.
    /// </summary>  
	[ProtoContract]
    public class StarAnalysisOptions
    {
        // One enumeration value must have number 0 as the no data value!!!!!
        /// <summary>
        ///     LANRAVAN Data option enum
        /// for Default=staTop10=&H21
        ///     ="_LANRAVAN.SortRowsDown,_LANRAVAN.ComparisonPrevYear,_LANRAVAN.ShowNumberOfChildren,_LANRAVAN.NoAutoCalc,_LANRAVAN.SortRowsFirstComparison"
        /// </summary>
        public enum EPLanravanDataOption
        {
            /// <summary>
            /// No Data
            /// </summary>
            None = 0,
            /// <summary>
            ///     compare COL, NormCols
            ///     to change value according to selected COL value
            /// </summary>
            NormCols = 1,
            /// <summary>
            ///     compare ROW, NormRows
            ///     to change value according to selected ROW value
            /// </summary>
            NormRows = 2,
            /// <summary>
            /// Each member states its number explicitly, so reordering declarations changes no
            /// value; Index through Randomize take 3 to 7, and aliases further down reuse these,
            /// for example CUMULATIVE, Cumulate and Cumulation all equal ColCumulate (6).
            /// </summary>
            Index = 3,
            RelativeDeviation = 4,
            AbsoluteDeviation = 5,
            ColCumulate = 6,
            Randomize = 7,
            /// <summary>
            /// Do not create columns with all zeros. Filter value= starAttu3406.
            /// <remarks>A known bug is still not fixed, so if AutoCalc refresh is done using this option,
            /// no SuppressSums structures are built.
            /// Therefore it is a question, whether this filter is supported at all or not.</remarks>
            /// </summary>
            SuppressZeroCols = 8,
            /// <summary>
            /// Do not create rows with all zero values. This filter is not supported on server.
            /// </summary>
            SuppressZeroRowsOnServer = 40,
            /// <summary>
            /// Do not create rows with all zero values.  Filter value= starAttu3405.
            /// </summary>
            SuppressZeroRows = 9,
            /// <summary>
            /// The sort members form two parallel blocks, rows 10 to 13 and columns 14 to 17, each
            /// in the order reverse, up, down, alphabet, so a column option is its row counterpart
            /// plus 4, for example SortRowsUp 11 and SortColsUp 15.
            /// </summary>
            SortRowsReverse = 10,
            /// <summary>
            /// Do SortRowsByKey Up Filter value= starAttu3417.
            /// </summary>
            SortRowsUp = 11,
            /// <summary>
            /// Do SortRowsByKey Down
            /// </summary>
            SortRowsDown = 12,
            SortRowsAlphabet = 13,
            SortColsReverse = 14,
            /// <summary>
            /// Sort cols up by default
            /// </summary>
            SortColsUp = 15,
            /// <summary>
            ///  Sort cols down
            /// </summary>
            SortColsDown = 16,
            SortColsAlphabet = 17,
            /// <summary>
            /// AbcAnalysis (18) is also reachable as ABCAnalysis and EAbcAnalysis, while
            /// ABCDAnalysis and Abcd further down carry their own numbers 42 and 43 and do not
            /// compare equal to it.
            /// </summary>
            AbcAnalysis = 18,
            TrafficLight = 19,
            TrafficLightPrevYear = 20,
            TrafficLightPrevPer = 21,
            TrafficLightScenario = 22,
            /// <summary>
            /// CompareToPreviousYear further down aliases ComparisonPrevYear (23), just as
            /// CompareToPreviousPeriod aliases ComparisonPrevPer (25) and CompareScenario aliases
            /// ComparisonScenario (26).
            /// </summary>
            ComparisonPrevYear = 23,
            ComparisonPrevYearMulti = 24,
            ComparisonPrevPer = 25,
            ComparisonScenario = 26,
            /// <summary>
            /// Internal used option, do not change values above this value
            /// </summary>
            ComparisonFreedDim = 27,

            /// <summary>
            /// AutoCalc Option is set by mouse click above data area.
            /// This option make refresh faster if NumPad-Enter is pressed and nothing is changed
            /// In fact, server is not asked
            /// </summary>
            NoAutoCalc = 28,

            ShowNumberOfChildren = 29,
            SortRowsFirstComparison = 30,

            /// <summary>
            /// Calculate sums in frontend is not used any more because sums are calculated on server.
            /// Starting with S+L release 4.3, this option is only used to show support/HOR/Boss  dialog
            /// to switch from ExecQuery to ExecQueryWithActions.
            /// </summary>
            CalcSumInFrontend = 31,
            FixedColors = 32,
            /// <summary>
            /// V I P    I N D I C A T O R
            /// will be bold and big
            /// </summary>
            Vip = 33,
            Top10 = 34,
            FulfillmentDegree = 35,
            NormColsFromBack = 36,
            PeriodRolling = 37,
            ClearPeriodsAfterActualPeriod = 38,
            /// <summary>
            /// RevertSign ends the consecutive run 28 to 39; 40 is already held by
            /// SuppressZeroRowsOnServer, declared further up between 8 and 9, so the next free
            /// number after 39 is 41, which the dummy below takes.
            /// </summary>
            RevertSign = 39,
            /// <summary>
            /// not for real use. Special fake start dummy to switch the first
            /// automatically deactivatedsum+lLAL option on later again
            /// </summary>
            CalcSumInFrontendSLDummy = 41,
            /// <summary>
            /// From here on, members either alias an earlier member and add no new value, or take a
            /// fresh number starting at 42; == between an alias and its target yields true, and
            /// Enum.ToString on such a shared value may return any of the names that carry it.
            /// </summary>
            ABCAnalysis = AbcAnalysis,
            ABCDAnalysis = 42,
            Abcd = 43,
            AddVersionBaseData = 44,
            AnaliseSirasi = 45,
            AscendingCols = SortColsUp,
            AscendingColsName = SortColsAlphabet,
            AscendingRows = SortRowsUp,
            AscendingRowsName = SortRowsDown,
            CUMULATIVE = ColCumulate,
            /// <summary>
            /// Fresh numbers in this enum skip 46, 47, 57, 62 to 65, 83, 85 to 87, 91, 94, 95 and
            /// 97 to 102, and no alias points to them, so no member carries those values.
            /// </summary>
            ChangesOfDataset = 48,
            ChangesOfTableDefinition = 49,
            CompareFinYearMonth = 50,
            CompareMonths = 51,
            CompareScenario = ComparisonScenario,
            CompareToPreviousPeriod = ComparisonPrevPer,
            CompareToPreviousYear = ComparisonPrevYear,
            CompareToPreviousYearSameDate = 52,
            CompareWithVIP = Vip,
            Cumulate = ColCumulate,
            Cumulation = ColCumulate,
            DataInSupportedNotUnsupportedOdbcSettings = 53,
            DatasetFm = 54,
            DatasetPrevPeriod = 55,
            DatasetPrevYear = 56,
            DescendingCols = SortColsDown,
            DescendingRowsName = SortRowsAlphabet,
            DevAbsolute = AbsoluteDeviation,
            DevPercentage = RelativeDeviation,
            DeviationAbsolute = AbsoluteDeviation,
            DeviationPercentage = RelativeDeviation,
            DiffInAbs = AbsoluteDeviation,
            DiffInPercent = RelativeDeviation,
            DifferencesToAllDataSets = 58,
            DifferencesToFirstDataset = 59,
            DifferencesToLastDataset = 60,
            EAbcAnalysis = AbcAnalysis,
            ECalcSumInFrontEnd = CalcSumInFrontend,
            ExlcudeDisplayOnly = 61,
            FulFillPlanRate = FulfillmentDegree,
            FulFillment = FulfillmentDegree,
            HAlphabetically = SortColsAlphabet,
            /// <summary>
            /// Like the other aliases, HAscending and HDescending take the numbers of the members
            /// they name: HAscending is SortColsDown (16) and HDescending is SortColsUp (15).
            /// </summary>
            HAscending = SortColsDown,
            HDescending = SortColsUp,
            HReverse = SortColsReverse,
            HStandardization = 66,
            HideEmptyColumns = SuppressZeroCols,
            HideEmptyLines = SuppressZeroRows,
            INCLUDINGREFERENCES = 67,
            IndicateCols = 68,
            LineColumnCGroup = 69,
            NoZeroCols = SuppressZeroCols,
            NoZeros = 70,
            ONLYFIXVALUES = 71,
            ONLYMODIFIEDLEAFS = 72,
            ONLYSAVES = 73,
            Operator = 74,
            PERCENTSTKCHART = 75,
            PercentageDeviation = RelativeDeviation,
            PercentualDeviation = RelativeDeviation,
            PieChartMode = 76,
            PivotQueryCached = 77,
            RandomData = Randomize,
            RangeGroupCompare = 78,
            ResidualDeviation = 79,
            ReturnZeroCols = 80,
            ReturnZeroRows = 81,
            ReverseCols = SortColsReverse,
            ReverseOrder = 82,
            ReverseRows = SortRowsReverse,
            ReverseSign = RevertSign,
            ReverseSignOtherItems = RevertSign,
            Rolling = PeriodRolling,
            RollingCumulationPeriod = 84,
            SAlphabetically = SortRowsAlphabet,
            /// <summary>
            /// SAscending is SortRowsDown (12) and SDescending is SortRowsUp (11), the row-block
            /// counterparts of HAscending and HDescending, which sit 4 higher.
            /// </summary>
            SAscending = SortRowsDown,
            SDescending = SortRowsUp,
            SHOWDROPLINES = 88,
            SIDEWAY = 89,
            SIgnInputOutput = 90,
            SReverse = SortRowsReverse,
            SheetPerAreaAndCommentPerCell = 92,
            ShowHistHorizontal = 93,
            SortAbsOnCol = SortColsUp,
            SortAbsOnRow = SortRowsUp,
            SortByFirstRow = 96,
            SortRelOnCol = SortColsDown,
            SortRelOnRow = SortRowsDown,
            SortRevOnCol = SortColsReverse,
            SortRevOnRow = SortRowsReverse,
            SortStrOnCol = SortColsAlphabet,
            SortStrOnRow = SortRowsAlphabet,
            SortbyFirstCompare = 103,
            SortbyOtherCompare = 104,
            Standardization = 105,
            Standardize = 106,
            StandardizeCols = 107,
            SwitchRowsToCols = 108,
            VStandardization = 109,
            VersionDoesNotExistInModel = 110,
            eTotalInFrontEnd = CalcSumInFrontend,
            m10_Randomizer = Randomize,
            ShowFreeComparison = 111,
            ShowHierarchy = 112,
            Superslicers = 113,
            // Statistical comparisons, set one at a time like the EStarComparison values of the
            // same names
            COMPMEANPERCENTCHANGE = 114,
            /// <summary>
            /// The statistical comparison members run consecutively, COMPMEANPERCENTCHANGE at 114
            /// through COMPTIMEFUNCTIONPLOT at 118.
            /// </summary>
            COMPMEANPERCENTPOINTSCHANGE = 115,
            COMPMEANZ = 116,
            COMPPERCENTCHANGE = 117,
            COMPTIMEFUNCTIONPLOT = 118,
            // other names the table views use for these options
            OneRandomLevel = Randomize,
            markedCellSort_asc = SortRowsDown,
            /// <summary>
            /// The last member is an alias of SortRowsUp (11); a member appended after it without
            /// an initializer would get 12 by C# numbering rules and so equal SortRowsDown, so a
            /// new member needs an explicit unused number.
            /// </summary>
            markedCellSort_desc = SortRowsUp
        }

        // SLAL_STAR_VARS.
        /// <summary>
        ///     LANRAVAN Period option enum
        /// </summary>
        public enum EPLanravanPeriodOption
        {
            /// <summary>
            /// No option
            /// </summary>
            None = 0,
            /// <summary>
            /// Cumulate
            /// </summary>
            Cumulation = 1,
            /// <summary>
            /// Calculate Average
            /// </summary>
            Average = 2,
            /// <summary>
            /// Moving cumulation
            ///  based on period=ALL using count of periods set with option MovingPeriodOptionCount 
            /// </summary>
            MovingCumulation = 3,
            /// <summary>
            /// moving average
            ///  based on period=ALL using count of periods set with option MovingPeriodOptionCount 
            /// </summary>
            MovingAverage = 4,
            /// <summary>
            /// Decumulation (5) has the alias Decumulate further down; both names stand for the
            /// same stored integer.
            /// </summary>
            Decumulation = 5,
            /// <summary>
            /// cumulation between two periods of one year (test application only
            /// </summary>
            GjCumulation = 6,
            /// <summary>
            /// cumulation inside actual month
            /// </summary>
            MonthCumulation = 7,
            /// <summary>
            /// cumulate inside actual year
            /// </summary>
            AllYearCumulation = 8,
            /// <summary>
            /// reserved placeholder
            /// </summary>
            Reserved1 = 9,
            /// <summary>
            /// reserved placeholder
            /// </summary>
            Reserved2 = 10,
            /// <summary>
            /// reserved placeholder
            /// </summary>
            Reserved3 = 11,
            /// <summary>
            /// reserved placeholder
            /// </summary>
            Reserved4 = 12,
            /// <summary>
            /// reserved placeholder
            /// </summary>
            Reserved5 = 13,
            /// <summary>
            /// Internal used period option
            /// depends on Period_from if not eq None
            /// </summary>
            Default = 14,
            /// <summary>
            /// Aliases below reuse earlier values, for example BusinessYearCumulation equals
            /// GjCumulation (6) and TotalYearsCumulation equals AllYearCumulation (8), while fresh
            /// numbers start at 17, leaving 15 and 16 to no member.
            /// </summary>
            BusinessYearCumulation = GjCumulation,
            Cumulate = Cumulation,
            DPJ_Actual = 17,
            Decumulate = Decumulation,
            EPMOAverage = Average,
            EPMOCumulate = Cumulation,
            /// <summary>
            /// Between 17 and 38 only 17, 21, 22, 25 to 27, 31 and 35 to 38 are fresh numbers; the
            /// other values in that range belong to no member.
            /// </summary>
            EPMONotValid = 21,
            MonthlyCumulationOnDayPeriods = 22,
            MovingAvg = MovingAverage,
            MovingCum = MovingCumulation,
            MovingPeriods = 25,
            NotAvailable = 26,
            OptionA = 27,
            PeriodAverage = Average,
            /// <summary>
            /// RollingCumulationPeriod and RollingPeriodCumulation both equal MovingCumulation (3),
            /// as does MovingCum, so these four names are one value.
            /// </summary>
            RollingCumulationPeriod = MovingCumulation,
            RollingPeriodCumulation = MovingCumulation,
            StackStd = 31,
            /// <summary>
            /// Standard, StandardPeriod, StandardOption and _NONE all resolve to None (0), the
            /// value the constructor assigns and the value an unassigned enum field holds, so five
            /// names describe the unset state.
            /// </summary>
            Standard = None,
            StandardPeriod = None,
            TotalYearsCumulation = AllYearCumulation,
            zPODefinitionSelectionInSingleData = 35,
            zPOFiscalPerToFiscalPer = 36,
            zPOTimespetToNbTimepet = 37,
            zPOTimespetToTimespet = 38,
            StandardOption = Standard,
            /// <summary>
            /// A member appended after _NONE without an initializer would get 1 and thereby equal
            /// Cumulation, so a new member needs an explicit unused number.
            /// </summary>
            _NONE = None

        };

        /// <summary>
        /// Scale type
        /// </summary>
        public enum EScaleType
        {
            /// <summary>
            /// Automatic scaling
            /// </summary>
            Auto,
            /// <summary>
            /// Scale in billions
            /// </summary>
            Billion,
            /// <summary>
            /// Scale in millions
            /// </summary>
            Million,
            /// <summary>
            /// Scale in thousands
            /// </summary>
            Thousand,
            /// <summary>
            /// No scaling
            /// </summary>
            None,
            /// <summary>
            /// Auto through None are numbered implicitly 0 to 4 by declaration order, and the
            /// aliases keep those numbers, so Billions, Milliard, Milliarde and Milliarden are all
            /// 1; inserting a member above None would shift None and every alias tied to it.
            /// </summary>
            Billions = Billion,
            /// <summary>
            /// Classical, Default, Normal, PercOfTotal and Singular carry fresh numbers 5 to 9; a
            /// new StarAnalysisOptions holds Auto (0), because the constructor does not set
            /// ScaleType.
            /// </summary>
            Classical = 5,
            Default = 6,
            /// <summary>
            /// KeineSkalierung, NoScale, OFF and Originalskala all equal None (4).
            /// </summary>
            KeineSkalierung = None,
            Milliard = Billion,
            Milliarde = Billion,
            Milliarden = Billion,
            Millionen = Million,
            Millions = Million,
            NoScale = None,
            Normal = 7,
            OFF = None,
            Originalskala = None,
            PercOfTotal = 8,
            Tausend = Thousand,
            Thousands = Thousand,
            Singular = 9
        };

        /// <summary>
        /// Index of a scaling choice in the scaling combo lists: None, Units (automatic), Thousand,
        /// Million, Milliard
        /// </summary>
        public enum EAnalysisScalingOptions
        {
            /// <summary>
            /// Numbered implicitly 0 to 4 as combo indexes, which do not line up with EScaleType:
            /// here Thousand is 2 and Million 3, there Thousand is 3 and Million 2, so casting
            /// Thousand from this enum to EScaleType yields Million.
            /// </summary>
            None,
            Units,
            Thousand,
            Million,
            Milliard
        };

        /// <summary>
        /// Index of the decimals choice in the decimals combo lists; None is the first entry
        /// </summary>
        public enum EAnalysisDecimalOptions
        {
            /// <summary>
            /// Its only member is None with value 0, the first combo index.
            /// </summary>
            None
        };

      /// <summary>
      /// Entry order matters: Equals and EqualsWithoutComboCheck compare the lists position by
      /// position, and the list accepts the same option more than once.
      /// </summary>
      [ProtoMember(1)]
        public List<EPLanravanDataOption> DataOptions { get; set; }
      /// <summary>
      /// This is serialized as its integer value. The enum numbers of EPLanravanPeriodOption
      /// therefore must not be changed.
      /// </summary>
      [ProtoMember(2)]
        public EPLanravanPeriodOption PeriodOption { get; set; }

      /// <summary>
      /// Marked ids are compared with string.Equals, which is ordinal and case-sensitive, and null
      /// differs from any string, so null against "" counts as a change.
      /// </summary>
      [ProtoMember(3)]
        public string MarkedColId { get; set; }
      [ProtoMember(4)]
        public string MarkedRowId { get; set; }
      /// <summary>
      /// No range check is applied in this class, so any int, negatives included, is stored and
      /// compared as given.
      /// </summary>
      [ProtoMember(5)]
        public int Decimals { get; set; }
      /// <summary>
      /// Compared by number, so an alias such as NoScale and None count as the same scale.
      /// </summary>
      [ProtoMember(6)]
        public EScaleType ScaleType { get; set; }
      /// <summary>
      /// Tags jump from 6 to 9, since no member in this class uses 7 or 8; protobuf identifies
      /// fields by tag, so a property keeps its stored data across a rename but not across a change
      /// of tag.
      /// </summary>
      [ProtoMember(9)]
        public bool NoSum { get; set; }
      [ProtoMember(10)]
        public bool NoOtherSums { get; set; }
      /// <summary>
      /// AllowCombos and IndividualCombos are tested by Equals and EqualsOnlyComboCheck but not by
      /// EqualsWithoutComboCheck.
      /// </summary>
      [ProtoMember(11)]
        public bool AllowCombos { get; set; }
      [ProtoMember(12)]
        public bool IndividualCombos { get; set; }
      /// <summary>
      /// Left null by the constructor; the comparison methods treat two nulls as equal and null
      /// against any list, even an empty one, as different.
      /// </summary>
      [ProtoMember(13)]
        public List<Project.PresElementSetting> ComboElementSettings { get; set; }

      /// <summary>
      /// Each Use...Color flag is compared separately from its color, so two instances differ when
      /// their colors differ even if both flags are false.
      /// </summary>
      [ProtoMember(14)]
        public bool UseTopElementColor { get; set; }
      [ProtoMember(15)]
        public Appearance.ArgbColor TopElementColor { get; set; }
      [ProtoMember(16)]
        public bool UseBaseElementColor { get; set; }
      [ProtoMember(17)]
        public Appearance.ArgbColor BaseElementColor { get; set; }
      [ProtoMember(18)]
        public int MovingPeriodOptionCount { get; set; }

      /// <summary>
      /// Slicer settings here are compared by Equals and EqualsOnlyComboCheck, not by
      /// EqualsWithoutComboCheck.
      /// </summary>
      [ProtoMember(19)]
        public bool SlicerShowVertical { get; set; }
      [ProtoMember(20)]
        public bool SlicerShowIconByDimType { get; set; }
      [ProtoMember(21)]
        public bool SlicerColorizeIconOnSpecial { get; set; }
      [ProtoMember(22)]
        public bool HideBorder { get; set; }
      /// <summary>
      /// Width and height are doubles compared with != in the comparison methods, so they must
      /// match exactly; a width computed as 0.1 + 0.2 and one stored as 0.3 count as different.
      /// </summary>
      [ProtoMember(23)]
        public double SlicerFixedWidth { get; set; }
      [ProtoMember(24)]
        public Appearance.ArgbColor SlicerColorSync { get; set; }
      [ProtoMember(25)]
        public Appearance.ArgbColor SlicerColorMultiselect { get; set; }
      [ProtoMember(26)]
        public Appearance.ArgbColor reserved { get; set; }
      [ProtoMember(27)]
        public bool SlicerHideTooltip { get; set; }
      [ProtoMember(28)]
        public bool SlicerShowButtonLeft { get; set; }
      [ProtoMember(29)]
      public Appearance.ArgbColor SlicerColorDefaultBg { get; set; }
      [ProtoMember(30)]
      public Appearance.ArgbColor SlicerColorDefaultFg { get; set; }
      [ProtoMember(31)]
      public double SlicerFixedHeight { get; set; }

      [ProtoMember(32)]
        public bool SlicerShowTopMemberButton { get; set; }
      [ProtoMember(33)]
        public bool HideViewnodeSelectionButton { get; set; }
      [ProtoMember(34)]
      public bool ShowSyncOrMultiSelectSymbol { get; set; }
      [ProtoMember(35)]
      public bool SlicerUseDefaultBgColor { get; set; }
      [ProtoMember(36)]
      public bool SlicerUseDefaultFgColor { get; set; }
      [ProtoMember(37)]
      public bool SlicerUseBorderColor { get; set; }
      [ProtoMember(38)]
      public bool SlicerUseSyncDimColor { get; set; }
      [ProtoMember(39)]
      public bool SlicerUseMultiSlicerColor { get; set; }
      [ProtoMember(40)]
      public Appearance.ArgbColor SlicerColorBorder { get; set; }
      [ProtoMember(41)]
      public bool SlicerColorizeFgOnSpecial { get; set; }

      /// <summary>
      /// The three appearance objects are compared only through
      /// Functions.CompressAndSerializer.Equal, with no null test of their own in these methods, so
      /// how a null appearance compares is left to that helper.
      /// </summary>
      [ProtoMember(42)]
      public Appearance.PresAppearance IndividualSlicerAppearanceDefault { get; set; }
      [ProtoMember(43)]
      public Appearance.PresAppearance IndividualSlicerAppearanceMulti { get; set; }
      [ProtoMember(44)]
      public Appearance.PresAppearance IndividualSlicerAppearanceSync { get; set; }
      [ProtoMember(45)]
      public bool UseIndivStyleMultiSlicer { get; set; }
      [ProtoMember(46)]
      public bool UseIndivStyleSyncDim { get; set; }
      [ProtoMember(47)]
      public bool SlicerShowPrevNextMemberButton { get; set; }

      /// <summary>
      ///     Initializes a new instance of the StarAnalysisOptions class.
      /// </summary>
      public StarAnalysisOptions()
        {
         // Starting with an empty list lets callers add options at once and gives the DataOptions
         // count check in the comparison methods a list to read on a freshly built instance.
         DataOptions = new List<EPLanravanDataOption>();
         // None is 0, the same as an unassigned enum field; ScaleType, Decimals, the flags and the
         // colors are left at their defaults.
         PeriodOption = EPLanravanPeriodOption.None;
      }

      /// <summary>
      /// Backing field for Guid; with no ProtoMember attribute it is outside the serialized
      /// contract, so a deserialized instance starts with null here.
      /// </summary>
      private string guid;

      /// <summary>
      /// Has no setter, so the identifier cannot be assigned from outside; each instance obtains
      /// its own value the first time this getter runs.
      /// </summary>
      public string Guid
      {
          get
          {
              // The null test creates the value lazily, so an instance whose Guid is never read
              // never generates one, and later reads return the same string.
              if (guid == null)
              {
                  // Guid.ToString gives the default 36-character form of hex digit groups joined
                  // by hyphens.
                  guid = System.Guid.NewGuid().ToString();
              }
              return guid;
          }
      }



      /// <summary>
        /// Compare two StarAnalysisOption on all public fields
        /// </summary>
        /// <param name="pmStarAnalysisOptions"></param>
        /// <returns></returns>
        public bool Equals(StarAnalysisOptions pmStarAnalysisOptions)
        {
            // A null argument yields false; an instance method runs on an existing object, so only
            // the argument's null state decides this branch.
            if (this != null && pmStarAnalysisOptions == null || this == null && pmStarAnalysisOptions != null)
            {
                return false;
            }
            // For a non-null argument the checks below run in turn, and each return stops the
            // comparison, so members after the first difference are not read.
            if (this != null && pmStarAnalysisOptions != null)
            {
                // DataOptions
                if (DataOptions != null && pmStarAnalysisOptions != null)
                {
                    // Lists of different length differ at once, for example two options against
                    // three.
                    if (DataOptions.Count != pmStarAnalysisOptions.DataOptions.Count)
                        return false;
                    else
                    {
                        // Walks this list with foreach while indexing the other with i, so
                        // equality is positional: [SortRowsDown, Vip] against [Vip, SortRowsDown]
                        // passes the count check with 2 and 2 but fails at index 0.
                        var i = 0;
                        foreach (var option in DataOptions)
                        {
                            // Enum values compare by number, so an alias such as SAscending
                            // matches SortRowsDown at the same position.
                            if (option != pmStarAnalysisOptions.DataOptions[i])
                                return false;
                            i++;
                        }
                    }
                }

                // ComboElementSettings
                if (ComboElementSettings != null && pmStarAnalysisOptions.ComboElementSettings != null &&
                    !Functions.CompressAndSerializer.Equal(ComboElementSettings, pmStarAnalysisOptions.ComboElementSettings))
                {
                    // With both lists present, equality is decided by
                    // Functions.CompressAndSerializer.Equal.
                    return false;
                }
                else if (ComboElementSettings != null && pmStarAnalysisOptions.ComboElementSettings == null ||
                        ComboElementSettings == null && pmStarAnalysisOptions.ComboElementSettings != null)
                {
                    // Exactly one side null counts as a difference; when both are null neither
                    // branch fires and comparison continues, so two nulls count as equal.
                    return false;
                }

                // Scalar settings grouped in one short-circuit test; the first mismatch returns
                // false, for example Decimals 2 against 3, without reading the rest.
                if (AllowCombos != pmStarAnalysisOptions.AllowCombos ||
                    ScaleType != pmStarAnalysisOptions.ScaleType ||
                    PeriodOption != pmStarAnalysisOptions.PeriodOption ||
                    IndividualCombos != pmStarAnalysisOptions.IndividualCombos ||
                    Decimals != pmStarAnalysisOptions.Decimals ||
                    NoOtherSums != pmStarAnalysisOptions.NoOtherSums ||
                    NoSum != pmStarAnalysisOptions.NoSum)
                        return false;
              

                // One marked column id set and the other null counts as a difference.
                if (MarkedColId != null && pmStarAnalysisOptions.MarkedColId == null ||
                    MarkedColId == null && pmStarAnalysisOptions.MarkedColId != null)
                {
                    return false;
                }
                // With both ids set the comparison is ordinal and case-sensitive, so "C1" and "c1"
                // differ; two null ids fall through as equal.
                if (MarkedColId != null && pmStarAnalysisOptions.MarkedColId != null &&
                    !MarkedColId.Equals(pmStarAnalysisOptions.MarkedColId))
                    return false;

                // Same null and value rules as the marked column id.
                if (MarkedRowId != null && pmStarAnalysisOptions.MarkedRowId == null ||
                    MarkedRowId == null && pmStarAnalysisOptions.MarkedRowId != null)
                {
                    return false;
                }
                if (MarkedRowId != null && pmStarAnalysisOptions.MarkedRowId != null &&
                    !MarkedRowId.Equals(pmStarAnalysisOptions.MarkedRowId))
                    return false;

                // Border and slicer flags follow, each compared on its own with plain !=.
                if (HideBorder != pmStarAnalysisOptions.HideBorder)
                    return false;

                if (SlicerShowIconByDimType != pmStarAnalysisOptions.SlicerShowIconByDimType)
                    return false;
                if (SlicerShowTopMemberButton != pmStarAnalysisOptions.SlicerShowTopMemberButton)
                    return false;
                if (SlicerShowVertical != pmStarAnalysisOptions.SlicerShowVertical)
                    return false;
                if (SlicerHideTooltip != pmStarAnalysisOptions.SlicerHideTooltip)
                    return false;
                if (HideBorder != pmStarAnalysisOptions.HideBorder)
                    return false;
                if (ShowSyncOrMultiSelectSymbol != pmStarAnalysisOptions.ShowSyncOrMultiSelectSymbol)
                    return false;
                if (SlicerShowButtonLeft != pmStarAnalysisOptions.SlicerShowButtonLeft)
                    return false;
                if (SlicerFixedHeight != pmStarAnalysisOptions.SlicerFixedHeight)
                    return false;
                if (SlicerFixedWidth != pmStarAnalysisOptions.SlicerFixedWidth)
                    return false;
                if (HideViewnodeSelectionButton != pmStarAnalysisOptions.HideViewnodeSelectionButton)
                    return false;
                if (SlicerColorizeIconOnSpecial != pmStarAnalysisOptions.SlicerColorizeIconOnSpecial)
                    return false;
                if (SlicerColorizeFgOnSpecial != pmStarAnalysisOptions.SlicerColorizeFgOnSpecial)
                    return false;

                // The Use...Color flags are checked here, and the colors they refer to are
                // compared further down regardless of the flags.
                if (UseBaseElementColor != pmStarAnalysisOptions.UseBaseElementColor)
                    return false;
                if (UseTopElementColor != pmStarAnalysisOptions.UseTopElementColor)
                    return false;

                if (SlicerUseBorderColor != pmStarAnalysisOptions.SlicerUseBorderColor)
                    return false;
                if (SlicerUseDefaultBgColor != pmStarAnalysisOptions.SlicerUseDefaultBgColor)
                    return false;
                if (SlicerUseDefaultFgColor != pmStarAnalysisOptions.SlicerUseDefaultFgColor)
                    return false;
                if (SlicerUseMultiSlicerColor != pmStarAnalysisOptions.SlicerUseMultiSlicerColor)
                    return false;
                if (SlicerUseSyncDimColor != pmStarAnalysisOptions.SlicerUseSyncDimColor)
                    return false;

                if (UseIndivStyleMultiSlicer != pmStarAnalysisOptions.UseIndivStyleMultiSlicer)
                    return false;
                if (UseIndivStyleSyncDim != pmStarAnalysisOptions.UseIndivStyleSyncDim)
                    return false;

                if (SlicerShowPrevNextMemberButton != pmStarAnalysisOptions.SlicerShowPrevNextMemberButton)
                    return false;
                // A color matches only when alpha, red, green, blue and isTransparent all agree,
                // so two colors identical except for isTransparent count as a change.
                if (TopElementColor.A != pmStarAnalysisOptions.TopElementColor.A ||
                    TopElementColor.R != pmStarAnalysisOptions.TopElementColor.R ||
                    TopElementColor.G != pmStarAnalysisOptions.TopElementColor.G ||
                    TopElementColor.B != pmStarAnalysisOptions.TopElementColor.B ||
                    TopElementColor.isTransparent != pmStarAnalysisOptions.TopElementColor.isTransparent)
                    return false;

                if (BaseElementColor.A != pmStarAnalysisOptions.BaseElementColor.A ||
                    BaseElementColor.R != pmStarAnalysisOptions.BaseElementColor.R ||
                    BaseElementColor.G != pmStarAnalysisOptions.BaseElementColor.G ||
                    BaseElementColor.B != pmStarAnalysisOptions.BaseElementColor.B ||
                    BaseElementColor.isTransparent != pmStarAnalysisOptions.BaseElementColor.isTransparent)
                    return false;

                // The slicer border, default background and default foreground colors, and below
                // the multiselect and sync colors, use the same five-part test.
                if (SlicerColorBorder.A != pmStarAnalysisOptions.SlicerColorBorder.A ||
                    SlicerColorBorder.R != pmStarAnalysisOptions.SlicerColorBorder.R ||
                    SlicerColorBorder.G != pmStarAnalysisOptions.SlicerColorBorder.G ||
                    SlicerColorBorder.B != pmStarAnalysisOptions.SlicerColorBorder.B ||
                    SlicerColorBorder.isTransparent != pmStarAnalysisOptions.SlicerColorBorder.isTransparent)
                    return false;

                if (SlicerColorDefaultBg.A != pmStarAnalysisOptions.SlicerColorDefaultBg.A ||
                    SlicerColorDefaultBg.R != pmStarAnalysisOptions.SlicerColorDefaultBg.R ||
                    SlicerColorDefaultBg.G != pmStarAnalysisOptions.SlicerColorDefaultBg.G ||
                    SlicerColorDefaultBg.B != pmStarAnalysisOptions.SlicerColorDefaultBg.B ||
                    SlicerColorDefaultBg.isTransparent != pmStarAnalysisOptions.SlicerColorDefaultBg.isTransparent)
                    return false;

                if (SlicerColorDefaultFg.A != pmStarAnalysisOptions.SlicerColorDefaultFg.A ||
                    SlicerColorDefaultFg.R != pmStarAnalysisOptions.SlicerColorDefaultFg.R ||
                    SlicerColorDefaultFg.G != pmStarAnalysisOptions.SlicerColorDefaultFg.G ||
                    SlicerColorDefaultFg.B != pmStarAnalysisOptions.SlicerColorDefaultFg.B ||
                    SlicerColorDefaultFg.isTransparent != pmStarAnalysisOptions.SlicerColorDefaultFg.isTransparent)
                    return false;




                if (SlicerColorMultiselect.A != pmStarAnalysisOptions.SlicerColorMultiselect.A ||
                    SlicerColorMultiselect.R != pmStarAnalysisOptions.SlicerColorMultiselect.R ||
                    SlicerColorMultiselect.G != pmStarAnalysisOptions.SlicerColorMultiselect.G ||
                    SlicerColorMultiselect.B != pmStarAnalysisOptions.SlicerColorMultiselect.B ||
                    SlicerColorMultiselect.isTransparent != pmStarAnalysisOptions.SlicerColorMultiselect.isTransparent)
                    return false;

                if (SlicerColorSync.A != pmStarAnalysisOptions.SlicerColorSync.A ||
                    SlicerColorSync.R != pmStarAnalysisOptions.SlicerColorSync.R ||
                    SlicerColorSync.G != pmStarAnalysisOptions.SlicerColorSync.G ||
                    SlicerColorSync.B != pmStarAnalysisOptions.SlicerColorSync.B ||
                    SlicerColorSync.isTransparent != pmStarAnalysisOptions.SlicerColorSync.isTransparent)
                    return false;


                // The appearance comparisons close the method.
                if (!Functions.CompressAndSerializer.Equal(IndividualSlicerAppearanceDefault, pmStarAnalysisOptions.IndividualSlicerAppearanceDefault))
                    return false;
                if (!Functions.CompressAndSerializer.Equal(IndividualSlicerAppearanceMulti, pmStarAnalysisOptions.IndividualSlicerAppearanceMulti))
                    return false;
                if (!Functions.CompressAndSerializer.Equal(IndividualSlicerAppearanceSync, pmStarAnalysisOptions.IndividualSlicerAppearanceSync))
                    return false;
            }

            // Reached only after every test above has passed.
            return true;
        }


        /// <summary>
        /// Check all entries that will sent with combinations to the server. Do not compare the options that
        /// will not sent.
        /// </summary>
        /// <param name="pmStarAnalysisOptions"></param>
        /// <returns></returns>
        public bool EqualsOnlyComboCheck(StarAnalysisOptions pmStarAnalysisOptions)
        {
            // Same null-argument rule as Equals: a null argument gives false.
            if (this != null && pmStarAnalysisOptions == null || this == null && pmStarAnalysisOptions != null)
            {
                return false;
            }
            if (this != null && pmStarAnalysisOptions != null)
            {
                // Unlike Equals, this method leaves out DataOptions, scale, period, decimals, the
                // sum flags and the marked ids, so two instances that differ only in Decimals
                // compare equal here.
                if (AllowCombos != pmStarAnalysisOptions.AllowCombos ||
                    IndividualCombos != pmStarAnalysisOptions.IndividualCombos)
                    return false;

                // ComboElementSettings
                if (ComboElementSettings != null && pmStarAnalysisOptions.ComboElementSettings != null &&
                    !Functions.CompressAndSerializer.Equal(ComboElementSettings, pmStarAnalysisOptions.ComboElementSettings))
                {
                    // With both lists present, equality is decided by
                    // Functions.CompressAndSerializer.Equal.
                    return false;
                }
                else if (ComboElementSettings != null && pmStarAnalysisOptions.ComboElementSettings == null ||
                         ComboElementSettings == null && pmStarAnalysisOptions.ComboElementSettings != null)
                {
                    // Exactly one side null is a difference, while two nulls pass as equal.
                    return false;
                }


                // From here the checks match the slicer, color and appearance block of Equals line
                // for line, so a member added to one block has to be added to the other to keep
                // the two methods in step.
                if (HideBorder != pmStarAnalysisOptions.HideBorder)
                    return false;

                if (SlicerShowIconByDimType != pmStarAnalysisOptions.SlicerShowIconByDimType)
                    return false;
                if (SlicerShowTopMemberButton != pmStarAnalysisOptions.SlicerShowTopMemberButton)
                    return false;
                if (SlicerShowVertical != pmStarAnalysisOptions.SlicerShowVertical)
                    return false;
                if (SlicerHideTooltip != pmStarAnalysisOptions.SlicerHideTooltip)
                    return false;
                if (HideBorder != pmStarAnalysisOptions.HideBorder)
                    return false;
                if (ShowSyncOrMultiSelectSymbol != pmStarAnalysisOptions.ShowSyncOrMultiSelectSymbol)
                    return false;
                if (SlicerShowButtonLeft != pmStarAnalysisOptions.SlicerShowButtonLeft)
                    return false;
                if (SlicerFixedHeight != pmStarAnalysisOptions.SlicerFixedHeight)
                    return false;
                if (SlicerFixedWidth != pmStarAnalysisOptions.SlicerFixedWidth)
                    return false;
                if (HideViewnodeSelectionButton != pmStarAnalysisOptions.HideViewnodeSelectionButton)
                    return false;
                if (SlicerColorizeIconOnSpecial != pmStarAnalysisOptions.SlicerColorizeIconOnSpecial)
                    return false;
                if (SlicerColorizeFgOnSpecial != pmStarAnalysisOptions.SlicerColorizeFgOnSpecial)
                    return false;

                if (UseBaseElementColor != pmStarAnalysisOptions.UseBaseElementColor)
                    return false;
                if (UseTopElementColor != pmStarAnalysisOptions.UseTopElementColor)
                    return false;

                if (SlicerUseBorderColor != pmStarAnalysisOptions.SlicerUseBorderColor)
                    return false;
                if (SlicerUseDefaultBgColor != pmStarAnalysisOptions.SlicerUseDefaultBgColor)
                    return false;
                if (SlicerUseDefaultFgColor != pmStarAnalysisOptions.SlicerUseDefaultFgColor)
                    return false;
                if (SlicerUseMultiSlicerColor != pmStarAnalysisOptions.SlicerUseMultiSlicerColor)
                    return false;
                if (SlicerUseSyncDimColor != pmStarAnalysisOptions.SlicerUseSyncDimColor)
                    return false;

                if (UseIndivStyleMultiSlicer != pmStarAnalysisOptions.UseIndivStyleMultiSlicer)
                    return false;
                if (UseIndivStyleSyncDim != pmStarAnalysisOptions.UseIndivStyleSyncDim)
                    return false;

                if (SlicerShowPrevNextMemberButton != pmStarAnalysisOptions.SlicerShowPrevNextMemberButton)
                    return false;
                // Colors use the same five-part test of alpha, red, green, blue and isTransparent
                // as in Equals.
                if (TopElementColor.A != pmStarAnalysisOptions.TopElementColor.A ||
                    TopElementColor.R != pmStarAnalysisOptions.TopElementColor.R ||
                    TopElementColor.G != pmStarAnalysisOptions.TopElementColor.G ||
                    TopElementColor.B != pmStarAnalysisOptions.TopElementColor.B ||
                    TopElementColor.isTransparent != pmStarAnalysisOptions.TopElementColor.isTransparent)
                    return false;

                if (BaseElementColor.A != pmStarAnalysisOptions.BaseElementColor.A ||
                    BaseElementColor.R != pmStarAnalysisOptions.BaseElementColor.R ||
                    BaseElementColor.G != pmStarAnalysisOptions.BaseElementColor.G ||
                    BaseElementColor.B != pmStarAnalysisOptions.BaseElementColor.B ||
                    BaseElementColor.isTransparent != pmStarAnalysisOptions.BaseElementColor.isTransparent)
                    return false;

                if (SlicerColorBorder.A != pmStarAnalysisOptions.SlicerColorBorder.A ||
                    SlicerColorBorder.R != pmStarAnalysisOptions.SlicerColorBorder.R ||
                    SlicerColorBorder.G != pmStarAnalysisOptions.SlicerColorBorder.G ||
                    SlicerColorBorder.B != pmStarAnalysisOptions.SlicerColorBorder.B ||
                    SlicerColorBorder.isTransparent != pmStarAnalysisOptions.SlicerColorBorder.isTransparent)
                    return false;

                if (SlicerColorDefaultBg.A != pmStarAnalysisOptions.SlicerColorDefaultBg.A ||
                    SlicerColorDefaultBg.R != pmStarAnalysisOptions.SlicerColorDefaultBg.R ||
                    SlicerColorDefaultBg.G != pmStarAnalysisOptions.SlicerColorDefaultBg.G ||
                    SlicerColorDefaultBg.B != pmStarAnalysisOptions.SlicerColorDefaultBg.B ||
                    SlicerColorDefaultBg.isTransparent != pmStarAnalysisOptions.SlicerColorDefaultBg.isTransparent)
                    return false;

                if (SlicerColorDefaultFg.A != pmStarAnalysisOptions.SlicerColorDefaultFg.A ||
                    SlicerColorDefaultFg.R != pmStarAnalysisOptions.SlicerColorDefaultFg.R ||
                    SlicerColorDefaultFg.G != pmStarAnalysisOptions.SlicerColorDefaultFg.G ||
                    SlicerColorDefaultFg.B != pmStarAnalysisOptions.SlicerColorDefaultFg.B ||
                    SlicerColorDefaultFg.isTransparent != pmStarAnalysisOptions.SlicerColorDefaultFg.isTransparent)
                    return false;




                if (SlicerColorMultiselect.A != pmStarAnalysisOptions.SlicerColorMultiselect.A ||
                    SlicerColorMultiselect.R != pmStarAnalysisOptions.SlicerColorMultiselect.R ||
                    SlicerColorMultiselect.G != pmStarAnalysisOptions.SlicerColorMultiselect.G ||
                    SlicerColorMultiselect.B != pmStarAnalysisOptions.SlicerColorMultiselect.B ||
                    SlicerColorMultiselect.isTransparent != pmStarAnalysisOptions.SlicerColorMultiselect.isTransparent)
                    return false;

                if (SlicerColorSync.A != pmStarAnalysisOptions.SlicerColorSync.A ||
                    SlicerColorSync.R != pmStarAnalysisOptions.SlicerColorSync.R ||
                    SlicerColorSync.G != pmStarAnalysisOptions.SlicerColorSync.G ||
                    SlicerColorSync.B != pmStarAnalysisOptions.SlicerColorSync.B ||
                    SlicerColorSync.isTransparent != pmStarAnalysisOptions.SlicerColorSync.isTransparent)
                    return false;

                // Appearances are compared through the same helper as in Equals, with no null test
                // of their own.
                if (!Functions.CompressAndSerializer.Equal(IndividualSlicerAppearanceDefault, pmStarAnalysisOptions.IndividualSlicerAppearanceDefault))
                    return false;
                if (!Functions.CompressAndSerializer.Equal(IndividualSlicerAppearanceMulti, pmStarAnalysisOptions.IndividualSlicerAppearanceMulti))
                    return false;
                if (!Functions.CompressAndSerializer.Equal(IndividualSlicerAppearanceSync, pmStarAnalysisOptions.IndividualSlicerAppearanceSync))
                    return false;
            }

            // Reached only after every combination, slicer, color and appearance test has passed.
            return true;
        }

        /// <summary>
        /// Check all entries that are sent with the 'ExecQuery'. 
        /// </summary>
        /// <param name="pmStarAnalysisOptions"></param>
        /// <returns></returns>
        public bool EqualsWithoutComboCheck(StarAnalysisOptions pmStarAnalysisOptions)
        {
            // A null argument gives false, as in the other two methods.
            if (this != null && pmStarAnalysisOptions == null || this == null && pmStarAnalysisOptions != null)
            {
                return false;
            }
            if (this != null && pmStarAnalysisOptions != null)
            {
                // DataOptions
                if (DataOptions != null && pmStarAnalysisOptions != null)
                {
                    // Length first, then position by position, so [SortRowsUp] against
                    // [SortRowsUp, Vip] fails on the count of 1 against 2.
                    if (DataOptions.Count != pmStarAnalysisOptions.DataOptions.Count)
                        return false;
                    else
                    {
                        var i = 0;
                        foreach (var option in DataOptions)
                        {
                            if (option != pmStarAnalysisOptions.DataOptions[i])
                                return false;
                            i++;
                        }
                    }
                }

                // The same scalar group as in Equals minus AllowCombos and IndividualCombos, so
                // changes to the combination settings do not affect the result here.
                if (ScaleType != pmStarAnalysisOptions.ScaleType ||
                    PeriodOption != pmStarAnalysisOptions.PeriodOption ||
                    Decimals != pmStarAnalysisOptions.Decimals ||
                    NoOtherSums != pmStarAnalysisOptions.NoOtherSums ||
                    NoSum != pmStarAnalysisOptions.NoSum)
                    return false;


                // One marked column id set and the other null counts as a difference; two nulls
                // pass.
                if (MarkedColId != null && pmStarAnalysisOptions.MarkedColId == null ||
                    MarkedColId == null && pmStarAnalysisOptions.MarkedColId != null)
                {
                    return false;
                }
                if (MarkedColId != null && pmStarAnalysisOptions.MarkedColId != null &&
                    !MarkedColId.Equals(pmStarAnalysisOptions.MarkedColId))
                    return false;

                if (MarkedRowId != null && pmStarAnalysisOptions.MarkedRowId == null ||
                    MarkedRowId == null && pmStarAnalysisOptions.MarkedRowId != null)
                {
                    return false;
                }
                // Marked row ids must match ordinally and case-sensitively when both are set.
                if (MarkedRowId != null && pmStarAnalysisOptions.MarkedRowId != null &&
                    !MarkedRowId.Equals(pmStarAnalysisOptions.MarkedRowId))
                    return false;
            }

            // Passing both this method and EqualsOnlyComboCheck covers the same members that
            // Equals tests.
            return true;
        }

        /// <summary>
        /// Deep copy through CloneFunction; members without ProtoMember keep their defaults.
        /// </summary>
        public StarAnalysisOptions Clone()
        {
            // Guid is not a serialized member and, per the summary, such members keep their
            // defaults in the copy, so the clone creates its own Guid on first read and cannot be
            // matched to its source by it.
            return Functions.CloneFunction.CloneInstance(this);
        }
    } // class StarAnalysisOptions

} // namespace CalvoVia.AllPower
