/*
 * Declares the protobuf-net contracts for one recalculation request. RecalcStarAllPower pairs a
 * RecalcType from its nested enum with a data source, a history, optional presentation definitions
 * for graph, table, tacho, map, timeline, bullet graph, Gantt and sparkline, an action list,
 * planner send data and identifiers for multi-object documents. SendData and SendValue carry a
 * list of cell changes, each with column, row, a Comp value, and new and old numeric and text
 * values. On the wire each property is identified by its ProtoMember tag and each enum member by
 * its integer value, so the numbers, not the names, decide whether stored or exchanged messages
 * still read correctly. None of the types holds logic: apart from the list that SendData's
 * constructor creates, all state is whatever the sender fills in.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CalvoVia.AllPower
{
    /// <summary>
    /// Only properties marked with ProtoMember are serialized. Any property the sender leaves unset
    /// arrives with its type default: null for references and arrays, false for the bools, and 0
    /// for RecalcType.
    /// </summary>
    [ProtoContract()]
    public class RecalcStarAllPower
    {

        /// <summary>
        /// Members without an initializer are numbered from 0 in declaration order, so
        /// SubsetColData is 0 and ChangeMultiDocDef, the 56th member, is 55. Because only the
        /// integer travels, inserting, removing or reordering a member in that implicit block
        /// shifts every later value and can collide with the explicit numbers that follow.
        /// </summary>
        public enum ERecalcStarAllPower
        {
            SubsetColData,
            SubsetRowData,
            UltimateColData,
            UltimateRowData,
            UltimateColAndRowData,
            AnalysisOptions,
            ChangeSlicerElement,
            ChangeSlicerElements,
            ChangeCube,
            MoveSlicerMemToAxis,
            DrillDownCol,
            DrillUpCol,
            DrillDownRow,
            DrillUpRow,
            Recalc,
            SetPeriodOption,
            SetDataOption,
            ClearDataOption,
            ClearAllDataOptions,
            ClearAllAnalysisOptions,
            SetScaleOption,
            ComparisonScenario,
            Pivot,
            ChangeGraphDef,
            ChangeTableDef,
            ChangeTachoDef,
            ChangeSortCol,
            ChangeSortRow,
            SetNumberDecimals,
            TogglePeriodOption,
            /// <summary>
            /// This is the 31st implicit member, so its value is 30; ActualHistoryData and
            /// ReGetFromHistory below are set to the same value.
            /// </summary>
            ShowFromHistory,
            FirstShow,
            DrillUpRowWithFather,
            UltimateColAndRowDataAndTableDef,
            ChangeMapDef,
            ExecuteActionList,
            ComparisonGlobalAttributes,
            /// <summary>
            /// This is the enum value 37, separate from the SendData class further down.
            /// </summary>
            SendData,
			CheckUltimateColAndRowData,
			ChangeGraphDefDoNotRecalc,
            ChangeTableDefDoNotRecalc,
            ChangeTachoDefDoNotRecalc,
            ChangeMapDefDoNotRecalc,
            ComparisonVip,
            ChangeXylona,
            ChangeTimeLineDef,
            ChangeBulletGraphDef,
            ChangeGanttDef,
            ChangeSparkLineDef,
            ChangeXlreport,
            DrillDownOther,
            ChangeFile,
            ChangeImage,
            MoveSlicerMemtoXAxis,
			DrillDownRowWithFather,
			ChangeMultiDocDef,
            /// <summary>
            /// Explicit numbering resumes right after the implicit block ends at 55. An implicit
            /// member added above would take 56 and share that value with this member.
            /// </summary>
            ATTRIBUTES_ANALYSIS_CHANGED = 56,
            ActColDef_Table_TopElement_TableDrillDown_DeDrill = 57,
            ActColDef_Table_TopElement_TableDrillDown_Drill = 58,
            ActRowDef_Table_4_TopElement_TableDrillDown_DrillWithFather = 59,
            ActRowDef_Table_TopElement_TableDrillDown_DeDrill = 60,
            ActRowDef_Table_TopElement_TableDrillDown_Drill = 61,
            /// <summary>
            /// This is an alias, not a new value: it equals ShowFromHistory (30), so a received 30
            /// cannot tell the two apart, and ToString may print either name.
            /// </summary>
            ActualHistoryData = ShowFromHistory,
            /// <summary>
            /// Value 62 is skipped and has no name.
            /// </summary>
            AllPowerCalcObject = 63,
            AllValuesAndCondColor = 64,
            AnalysisDataOptionsChanged = 65,
            AnalysisPeriod = 66,
            AnalysisSortRowChanged = 67,
            ApDrilldown = 68,
            AssignUserFavorites = 69,
            BackendRequest = 70,
            BrandNew = 71,
            COLAXIS = 72,
            COLSCOMPLETE = 73,
            COLSHEADERCLICK = 74,
            ChangeMapAnsicht = 75,
            ChangeMapKlasse = 76,
            ChangeMapLegende = 77,
            ChangeResourceResult = 78,
            ChangeSlicer = 79,
            ChangeSlicerListPivotViews = 80,
            ChangeUltValues = 81,
            ChangeVariante = 82,
            ChangesOfDatasetOrTable = 83,
            ChartArtAllgemeinBulletGraphUnabhGraficArtAendern = 84,
            ChartArtAllgemeinGanttUnabhGraficArtAendern = 85,
            ChartArtAllgemeinSparklineUnabhGraficArtAendern = 86,
            ChartArtAllgemeinTimeLineUnabhGraficArtAendern = 87,
            ChartArtSgAllgemein = 88,
            ChartArtSgAllgemeinMehrMetrics = 89,
            ChartArtWeiterGridVerzichten = 90,
            ChartArtWeiterGridVerzichtenMehrMetrics = 91,
            ChartArtWeiterGridVorsehen = 92,
            ChartArtWeiterGridVorsehenMehrMetrics = 93,
            ChartDirectDrillDown = 94,
            ChartDrillSwitch = 95,
            ClassifierUnabhGraficArtAendern = 96,
            ColAxis = COLAXIS,
            ColAxisUltimateDrillUp = 97,
            ColAxisUltimateSelect = 98,
            ColElementChangedWithInformations = 99,
            ColElementChangedWithInformationsNoStackDrillDown = 100,
            ColsAndRows = 101,
            ColsInfos = 102,
            ColsInfosTableDef = 103,
            ComparisonDataOptionsChanged = 104,
            CreateUserFavorite = 105,
            CtlGraphPropTreeMenu = 106,
            DATA_ANALYSIS_CHANGED = 107,
            DECIMAL_CHANGED = 108,
            DataDecimalPlaces = 109,
            DataOptionsChanged = 110,
            DataScale = 111,
            DefineCell = 112,
            DeleteUserFavorite = 113,
            Drill = 114,
            DrillDown = 115,
            DrillDownCols = 116,
            DrillDownForColumns = 117,
            /// <summary>
            /// Values 118 and 119 are skipped between DrillDownForColumns and DrillUp.
            /// </summary>
            DrillUp = 120,
            DrillUpCols = 121,
            DrillUpForColumns = 122,
            Drilldown = DrillDown,
            EDrillDownSlicer = 123,
            EDrillDownSlicerUltimate = 124,
            ERSAP_ChangedColorOfActiveSerie = 125,
            ERecalcTypeActuals = 126,
            ERecalcTypeUltimateAnalysis = 127,
            EmptyElem = 128,
            ExecuteListOfActions = 129,
            FilterColumnDimensionsRecalcData = 130,
            FilterRowDimensionsRecalcData = 131,
            FreezeSelection = 132,
            FreezeSelectionUndo = 133,
            FromRuntimePage = 134,
            GRAPHSAVE = 135,
            GetAreaList = 136,
            HEADERMULTICLICK_VARIANT = 137,
            HeaderFootnoteChange = 138,
            LOADED_NEW_CUBE = 139,
            LanguageChange = 140,
            LoadCube = 141,
            MAPSAVE = 142,
            ManipulateSetValue = 143,
            MapDefinition = 144,
            ON_BASIC_CHANGE_1 = 145,
            ON_COMPARISON_CHANGE_1_LIMITED = 146,
            ON_COMPARISON_CHANGE_3_TIME_FCT_PLOT = 147,
            ON_DATAATTRIBUTES_CHANGE_6 = 148,
            PCanvasChart = 149,
            PERIOD_ANALYSIS_CHANGED = 150,
            PLANNER = 151,
            PLANNERSEND = 152,
            PLANNER_CLEAR = 153,
            PLANNER_SAVE = 154,
            ProcDrillDown = 155,
            ProcThemeChanged = 156,
            ProtratayDruck = 157,
            QUERYCOLSORTORDERCHANGED = 158,
            QUERYROWSORTCORDERCHANGED = 159,
            ROWSAXIS = 160,
            ROWSCOMPLETE = 161,
            ROWSHEADERCLICK = 162,
            ReGetFromHistory = ShowFromHistory,
            /// <summary>
            /// Value 163 is not assigned; ReGetFromHistory above reuses 30 instead.
            /// </summary>
            RecalcInfo = 164,
            RecalculateRefreshLogic = 165,
            RefreshAnalysisData = 166,
            RefreshAttributes = 167,
            RefreshResult = 168,
            ReloadDataset = 169,
            ReloadDatasetAfterTimeDimChart = 170,
            RenameUserFavorite = 171,
            ResetActualDefs = 172,
            ResetActualGraphDefs = 173,
            ResetActualMapDefs = 174,
            ResetActualTableDefs = 175,
            ResetActualTachoDefs = 176,
            ResetHistory = 177,
            ResetNameAndOrganize = 178,
            RowAxis = ROWSAXIS,
            /// <summary>
            /// Value 179 is not assigned, because RowAxis reuses ROWSAXIS (160).
            /// </summary>
            RowAxisDrillUltimateUp = 180,
            RowAxisFirst = 181,
            RowAxisUltimateSelect = 182,
            RowColOrderChanged = 183,
            RowElementChangedWithInformations = 184,
            RowElementChangedWithInformationsNoStack = 185,
            RowElementChangedWithInformationsNoStackDrillDown = 186,
            RowsColsZero = 187,
            SCALE_ANALYSIS_CHANGED = 188,
            SaveDocTransition = 189,
            SetNewDocCol = 190,
            SetNewDocMapDef = 191,
            SetNewDocMapLayer = 192,
            SetNewDocMapPieDef = 193,
            SetNewDocMapPieLayer = 194,
            SetNewDocMapXylonaDef = 195,
            SetNewDocRow = 196,
            SetNewDocSlicer = 197,
            SetNewDocSource = 198,
            SetStandardColors = 199,
            Slice = 200,
            SortChange = 201,
            StarDataset = 202,
            StarObjectHelper_Start_Param = 203,
            SwitchPowerChartType = 204,
            TABLESAVE = 205,
            TACHOSAVE = 206,
            TableActualizeFormat = 207,
            TableRecalcDueToLinkChanges = 208,
            TableSortChange = 209,
            TachoActualizeFormat = 210,
            TachoSgAusblenden = 211,
            TopTenForRows = 212,
            Ultimate = 213,
            UltimateStarCube = 214,
            UnSortChange = 215,
            Undefined = 216,
            UseExistingUltimateCols = 217,
            WeiterDrillDownSg = 218,
            WeiterDrillDownSgIn = 219,
            WeiterDrillDownSgIn_SgVorhanden = 220,
            WeiterDrillDownSg_SgVorhanden = 221,
            WithoutRecalc = 222,
            eChangeColSubsets = 223,
            eChangeRowSubsets = 224,
            eChangeSlicer = 225,
            eChangeSlicers = 226,
            eDatasourceChangeDB = 227,
            eModifyMultiDoc = 228,
            ePivotRecalc = 229,
            rf_ChangeChartType = 230,
            rf_ChangeMultiDocDef = 231,
            rf_SetAnalyseDataFields = 232,
            rf_SetAnalyseOptions = 233,
            rf_SetAnalyseScaling = 234,
            rf_SetAttributesFromAnalyze = 235,
            rf_SetDecimalPlaces = 236,
            rf_SetFromSortCol = 237,
            rf_SetFromSortRow = 238,
            rf_SetOptions = 239,
            rf_SetPeriodFields = 240,
            rf_SetThreeXPeriods = 241,
            /// <summary>
            /// History entries of the document view: a document opened, slicers changed for
            /// filtering, a multi document confirmed.
            /// </summary>
            Opening = 242,
            CHANGEDFORSLICERFILTERING = 243,
            MULTISTARDOCCONFIRM = 244,
            // other names the document, map and tacho views use for these recalculations
            SwapAxes = Pivot,
            ChangeColSubset = eChangeColSubsets,
            ChangeRowSubset = eChangeRowSubsets,
            /// <summary>
            /// Each of these names is the same constant as its target, for example GetFont is 14
            /// like Recalc and SelectOtherCube is 8 like ChangeCube. A switch therefore cannot list
            /// an alias and its target as two separate cases.
            /// </summary>
            GetFont = Recalc,
            TachoDefChange = ChangeTachoDef,
            SelectOtherCube = ChangeCube,
            AnalysisRow = AnalysisDataOptionsChanged,
            /// <summary>
            /// AnalysisCol equals SetScaleOption (20), while AnalysisRow equals
            /// AnalysisDataOptionsChanged (65), so the pair is not adjacent in value.
            /// </summary>
            AnalysisCol = SetScaleOption,
            /// <summary>
            /// FilteredRows is 131 and FilteredCols is 130, the values of
            /// FilterRowDimensionsRecalcData and FilterColumnDimensionsRecalcData.
            /// </summary>
            FilteredRows = FilterRowDimensionsRecalcData,
            FilteredCols = FilterColumnDimensionsRecalcData
        }

        /// <summary>
        /// Tags 1 to 21 identify the properties on the wire. Renaming a property is harmless, but
        /// changing or reusing a tag breaks reading of messages written with the old tag.
        /// </summary>
        [ProtoMember(1)]
        public StarDataSource DataSource { get; set;}
        /// <summary>
        /// A message that omits this field leaves the value at 0, which is SubsetColData, not
        /// Undefined (216).
        /// </summary>
        [ProtoMember(2)]
        public ERecalcStarAllPower RecalcType { get; set;}
        [ProtoMember(3)]
        public string Name { get; set; }
        [ProtoMember(4)]
        public string ObjectUid { get; set; }
        /// <summary>
        /// The definitions at tags 5, 6, 7, 10 and 13 to 16 are independent. Nothing in this class
        /// ties them to RecalcType or requires exactly one of them to be set, so each may be null.
        /// </summary>
        [ProtoMember(5)]
        public CalvoVia.Controls.Graph.PresGraphDef GraphDef { get; set; }
        [ProtoMember(6)]
        public CalvoVia.Controls.Table.PresTableDef TableDef { get; set; }
        [ProtoMember(7)]
        public CalvoVia.Controls.Tacho.PresTachoDef TachoDef { get; set; }
        [ProtoMember(8)]
        public bool IsCols { get; set; }
        [ProtoMember(9)]
        public StarHistory History { get; set; }
        [ProtoMember(10)]
        public CalvoVia.Controls.Map.PresMapDef MapDef { get; set; }
        [ProtoMember(11)]
        public UltimateInitActionList ActionList { get; set; }
        /// <summary>
        /// This is typed as the SendData class below, not the enum member of the same name. It has
        /// no initializer, so it is null unless the sender sets it.
        /// </summary>
        [ProtoMember(12)]
        public SendData PlannerSendData { get; set; }
        [ProtoMember(13)]
        public CalvoVia.Controls.TimeLine.PresTimeLineDef TimeLineDef { get; set; }
        [ProtoMember(14)]
        public CalvoVia.Controls.BulletGraph.PresBulletGraphDef BulletGraphDef { get; set; }
        [ProtoMember(15)]
        public CalvoVia.Controls.Gantt.PresGanttDef GanttDef { get; set; }
        [ProtoMember(16)]
        public CalvoVia.Controls.SparkLine.PresSparkLineDef SparkLineDef { get; set; }
        [ProtoMember(17)]
        public bool DoSave { get; set; }

        /// <summary>
        /// The multi-object fields at tags 18 to 21 are plain strings and arrays with no link
        /// between them here; ActualObjectUidinMulti is not checked against ObjectUidsForMulti.
        /// </summary>
        [ProtoMember(18)]
        public string MultiObjectUid { get; set; }
        /// <summary>
        /// protobuf-net writes no field for an empty array, so an empty ObjectUidsForMulti or
        /// SyncDims reads back as null; readers should treat null and empty alike.
        /// </summary>
        [ProtoMember(19)]
        public string[] ObjectUidsForMulti { get; set; }
        [ProtoMember(20)]
        public string ActualObjectUidinMulti { get; set; }
        [ProtoMember(21)]
        public string[] SyncDims { get; set; }
    }

	/// <summary>
	/// Wraps the list of SendValue entries so that it travels as one nested message at tag 12 of
	/// RecalcStarAllPower.
	/// </summary>
	[ProtoContract]
	public class SendData
	{
		/// <summary>
		/// The list is created here so callers can add entries straight away without a null check.
		/// An empty list is written as no field, and because the constructor runs when reading, it
		/// comes back empty rather than null.
		/// </summary>
		public SendData()
		{
			Values = new List<SendValue>();
		}
		[ProtoMember(1)]
		public List<SendValue> Values { get; set; }
	}

	/// <summary>
	/// Holds one changed entry: the Col and Row position, a Comp value, the new Val and Text, and
	/// the OldVal and OldText they replace. The numeric and text parts are separate fields, and
	/// nothing here requires either to be set.
	/// </summary>
	[ProtoContract]
	public class SendValue
	{
		[ProtoMember(1)]
		public int Col { get; set; }
		[ProtoMember(2)]
		public int Row { get; set; }
		[ProtoMember(3)]
		public short Comp { get; set; }
		[ProtoMember(4)]
		public double Val { get; set; }
		/// <summary>
		/// OldVal defaults to 0 when it is not sent, so after deserialization a missing old value
		/// and a real 0 look the same.
		/// </summary>
		[ProtoMember(5)]
		public double OldVal { get; set; }
		[ProtoMember(6)]
		public string Text { get; set; }
		/// <summary>
		/// Likewise, a missing OldText arrives as null, so null cannot show whether an old text
		/// existed.
		/// </summary>
		[ProtoMember(7)]
		public string OldText { get; set; }
	}
}
