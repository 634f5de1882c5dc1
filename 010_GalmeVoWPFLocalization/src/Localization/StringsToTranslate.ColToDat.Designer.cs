namespace GalmeVo.WPF.Localization.Localization {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class StringsToTranslate {

        public static string ColContentAppearance => ResourceManager.GetString("ColContentAppearance", resourceCulture);

        public static string ColDef => ResourceManager.GetString("ColDef", resourceCulture);

        public static string ColDimension => ResourceManager.GetString("ColDimension", resourceCulture);

        public static string ColExclusions => ResourceManager.GetString("ColExclusions", resourceCulture);

        public static string ColFormat => ResourceManager.GetString("ColFormat", resourceCulture);

        public static string ColHeader => ResourceManager.GetString("ColHeader", resourceCulture);

        public static string ColHeaderAppearance => ResourceManager.GetString("ColHeaderAppearance", resourceCulture);

        public static string ColHeaderFormat => ResourceManager.GetString("ColHeaderFormat", resourceCulture);

        public static string ColHeaderHeight => ResourceManager.GetString("ColHeaderHeight", resourceCulture);

        public static string ColIndexOutOfRange => ResourceManager.GetString("ColIndexOutOfRange", resourceCulture);

        public static string ColKeyNumber => ResourceManager.GetString("ColKeyNumber", resourceCulture);

        public static string CollapseAll => ResourceManager.GetString("CollapseAll", resourceCulture);

        public static string Color => ResourceManager.GetString("Color", resourceCulture);

        public static string ColorBaseDataCells => ResourceManager.GetString("ColorBaseDataCells", resourceCulture);

        public static string ColorCalculatedDataCells => ResourceManager.GetString("ColorCalculatedDataCells", resourceCulture);

        public static string ColorFill => ResourceManager.GetString("ColorFill", resourceCulture);

        public static string ColorForAllUndefinedRanger => ResourceManager.GetString("ColorForAllUndefinedRanger", resourceCulture);

        public static string ColorForAllUndefinedRanges => ResourceManager.GetString("ColorForAllUndefinedRanges", resourceCulture);

        public static string ColorForNonExistingValues => ResourceManager.GetString("ColorForNonExistingValues", resourceCulture);

        public static string ColorForNonExistingValues1 => ResourceManager.GetString("ColorForNonExistingValues1", resourceCulture);

        public static string ColorizeBaseElement => ResourceManager.GetString("ColorizeBaseElement", resourceCulture);

        public static string ColorizeDefaultBg => ResourceManager.GetString("ColorizeDefaultBg", resourceCulture);

        public static string ColorizeDefaultBorder => ResourceManager.GetString("ColorizeDefaultBorder", resourceCulture);

        public static string ColorizeDefaultFg => ResourceManager.GetString("ColorizeDefaultFg", resourceCulture);

        public static string ColorizeMultiSlicer => ResourceManager.GetString("ColorizeMultiSlicer", resourceCulture);

        public static string ColorizeSyncMultiSlicerFgSymbol => ResourceManager.GetString("ColorizeSyncMultiSlicerFgSymbol", resourceCulture);

        public static string ColorizeSyncView => ResourceManager.GetString("ColorizeSyncView", resourceCulture);

        public static string ColorizeTopElement => ResourceManager.GetString("ColorizeTopElement", resourceCulture);

        public static string ColorMarking => ResourceManager.GetString("ColorMarking", resourceCulture);

        public static string ColorPalette => ResourceManager.GetString("ColorPalette", resourceCulture);

        public static string Colors => ResourceManager.GetString("Colors", resourceCulture);

        public static string ColorSelection => ResourceManager.GetString("ColorSelection", resourceCulture);

        public static string Cols => ResourceManager.GetString("Cols", resourceCulture);

        public static string ColsAlreadyUltimate => ResourceManager.GetString("ColsAlreadyUltimate", resourceCulture);

        public static string ColsAlreadyUltimateImport => ResourceManager.GetString("ColsAlreadyUltimateImport", resourceCulture);

        public static string ColsDefinition => ResourceManager.GetString("ColsDefinition", resourceCulture);

        public static string ColSubset => ResourceManager.GetString("ColSubset", resourceCulture);

        public static string ColSubsetNotValidForABC => ResourceManager.GetString("ColSubsetNotValidForABC", resourceCulture);

        public static string ColType => ResourceManager.GetString("ColType", resourceCulture);

        public static string ColUltimateActiveNoChangePossible => ResourceManager.GetString("ColUltimateActiveNoChangePossible", resourceCulture);

        public static string Column => ResourceManager.GetString("Column", resourceCulture);

        public static string ColumnElement => ResourceManager.GetString("ColumnElement", resourceCulture);

        public static string ColumnExtension => ResourceManager.GetString("ColumnExtension", resourceCulture);

        public static string ColumnOffset => ResourceManager.GetString("ColumnOffset", resourceCulture);

        public static string ColumnOptions => ResourceManager.GetString("ColumnOptions", resourceCulture);

        public static string ColumnRow => ResourceManager.GetString("ColumnRow", resourceCulture);

        public static string Columns => ResourceManager.GetString("Columns", resourceCulture);

        public static string ColumnSubsetDotDotDot => ResourceManager.GetString("ColumnSubsetDotDotDot", resourceCulture);

        public static string ColumnType => ResourceManager.GetString("ColumnType", resourceCulture);

        public static string ColumnView => ResourceManager.GetString("ColumnView", resourceCulture);

        public static string ColumnViewNode => ResourceManager.GetString("ColumnViewNode", resourceCulture);

        public static string ComAddInDisabled => ResourceManager.GetString("ComAddInDisabled", resourceCulture);

        public static string ComAddinDisabledXylonaCall => ResourceManager.GetString("ComAddinDisabledXylonaCall", resourceCulture);

        public static string ComAddInNotRegistered => ResourceManager.GetString("ComAddInNotRegistered", resourceCulture);

        public static string CombiGraph => ResourceManager.GetString("CombiGraph", resourceCulture);

        public static string Combo => ResourceManager.GetString("Combo", resourceCulture);

        public static string Combobox => ResourceManager.GetString("Combobox", resourceCulture);

        public static string ComboOptions => ResourceManager.GetString("ComboOptions", resourceCulture);

        public static string Combos => ResourceManager.GetString("Combos", resourceCulture);

        public static string ComboTree => ResourceManager.GetString("ComboTree", resourceCulture);

        public static string Comment => ResourceManager.GetString("Comment", resourceCulture);

        public static string CommentForCell => ResourceManager.GetString("CommentForCell", resourceCulture);

        public static string CommentIndicator => ResourceManager.GetString("CommentIndicator", resourceCulture);

        public static string CommentLabelColor => ResourceManager.GetString("CommentLabelColor", resourceCulture);

        public static string CommentLines => ResourceManager.GetString("CommentLines", resourceCulture);

        public static string CommentNotWritable => ResourceManager.GetString("CommentNotWritable", resourceCulture);

        public static string CommentObject => ResourceManager.GetString("CommentObject", resourceCulture);

        public static string CommentObjectExt => ResourceManager.GetString("CommentObjectExt", resourceCulture);

        public static string Comments => ResourceManager.GetString("Comments", resourceCulture);

        public static string CommentTooltip => ResourceManager.GetString("CommentTooltip", resourceCulture);

        public static string Comparison => ResourceManager.GetString("Comparison", resourceCulture);

        public static string ComparisonDimRatio => ResourceManager.GetString("ComparisonDimRatio", resourceCulture);

        public static string ComparisonNone => ResourceManager.GetString("ComparisonNone", resourceCulture);

        public static string ComparisonPreviousPeriod => ResourceManager.GetString("ComparisonPreviousPeriod", resourceCulture);

        public static string ComparisonPreviousYear => ResourceManager.GetString("ComparisonPreviousYear", resourceCulture);

        public static string ComparisonPreviousYearPlus => ResourceManager.GetString("ComparisonPreviousYearPlus", resourceCulture);

        public static string ComparisonPrevPeriodNotAvailable => ResourceManager.GetString("ComparisonPrevPeriodNotAvailable", resourceCulture);

        public static string Comparisons => ResourceManager.GetString("Comparisons", resourceCulture);

        public static string ComparisonScenario => ResourceManager.GetString("ComparisonScenario", resourceCulture);

        public static string ComparisonTypes => ResourceManager.GetString("ComparisonTypes", resourceCulture);

        public static string ComparisonValue => ResourceManager.GetString("ComparisonValue", resourceCulture);

        public static string ComparisonVIP => ResourceManager.GetString("ComparisonVIP", resourceCulture);

        public static string CompatibilityMode => ResourceManager.GetString("CompatibilityMode", resourceCulture);

        public static string CompatibilityModeTooltip => ResourceManager.GetString("CompatibilityModeTooltip", resourceCulture);

        public static string compile => ResourceManager.GetString("compile", resourceCulture);

        public static string compileclose => ResourceManager.GetString("compileclose", resourceCulture);

        public static string CompileGlobalScriptFirst => ResourceManager.GetString("CompileGlobalScriptFirst", resourceCulture);

        public static string CompileNotOk => ResourceManager.GetString("CompileNotOk", resourceCulture);

        public static string CompileOk => ResourceManager.GetString("CompileOk", resourceCulture);

        public static string Condition => ResourceManager.GetString("Condition", resourceCulture);

        public static string ConditionBeginsWith => ResourceManager.GetString("ConditionBeginsWith", resourceCulture);

        public static string ConditionFormula => ResourceManager.GetString("ConditionFormula", resourceCulture);

        public static string Configurator => ResourceManager.GetString("Configurator", resourceCulture);

        public static string ConfiguratorElementColorsDimension => ResourceManager.GetString("ConfiguratorElementColorsDimension", resourceCulture);

        public static string ConfiguratorElementColorsElement => ResourceManager.GetString("ConfiguratorElementColorsElement", resourceCulture);

        public static string ConfiguratorElementPreSettingDimension => ResourceManager.GetString("ConfiguratorElementPreSettingDimension", resourceCulture);

        public static string ConfiguratorHeader4Admin => ResourceManager.GetString("ConfiguratorHeader4Admin", resourceCulture);

        public static string ConfiguratorHeader4User => ResourceManager.GetString("ConfiguratorHeader4User", resourceCulture);

        public static string ConfiguratorHeaderLogin => ResourceManager.GetString("ConfiguratorHeaderLogin", resourceCulture);

        public static string ConfiguratorResetSettings => ResourceManager.GetString("ConfiguratorResetSettings", resourceCulture);

        public static string ConfiguratorXylonaReset => ResourceManager.GetString("ConfiguratorXylonaReset", resourceCulture);

        public static string ConfirmChangeName => ResourceManager.GetString("ConfirmChangeName", resourceCulture);

        public static string ConfirmUsedTemplateKey => ResourceManager.GetString("ConfirmUsedTemplateKey", resourceCulture);

        public static string ConnectedDatabases => ResourceManager.GetString("ConnectedDatabases", resourceCulture);

        public static string ConnectedViaRDPSession => ResourceManager.GetString("ConnectedViaRDPSession", resourceCulture);

        public static string ConnectedWithDatabase => ResourceManager.GetString("ConnectedWithDatabase", resourceCulture);

        public static string ConnectedWithDatabases => ResourceManager.GetString("ConnectedWithDatabases", resourceCulture);

        public static string ConnectFailed => ResourceManager.GetString("ConnectFailed", resourceCulture);

        public static string Connection => ResourceManager.GetString("Connection", resourceCulture);

        public static string ConnectionFailureMsgFromServer => ResourceManager.GetString("ConnectionFailureMsgFromServer", resourceCulture);

        public static string ConnectionFailureMsgFromServerDE => ResourceManager.GetString("ConnectionFailureMsgFromServerDE", resourceCulture);

        public static string ConnectionFailureMsgFromServerEN => ResourceManager.GetString("ConnectionFailureMsgFromServerEN", resourceCulture);

        public static string ConnectionFailureMsgFromServerFR => ResourceManager.GetString("ConnectionFailureMsgFromServerFR", resourceCulture);

        public static string ConnectionListExported => ResourceManager.GetString("ConnectionListExported", resourceCulture);

        public static string ConnectionListImported => ResourceManager.GetString("ConnectionListImported", resourceCulture);

        public static string ConnectionName => ResourceManager.GetString("ConnectionName", resourceCulture);

        public static string ConnectionOK => ResourceManager.GetString("ConnectionOK", resourceCulture);

        public static string ConnectionTest => ResourceManager.GetString("ConnectionTest", resourceCulture);

        public static string ConnectToServer => ResourceManager.GetString("ConnectToServer", resourceCulture);

        public static string Contains => ResourceManager.GetString("Contains", resourceCulture);

        public static string Continue => ResourceManager.GetString("Continue", resourceCulture);

        public static string ContinueSearch => ResourceManager.GetString("ContinueSearch", resourceCulture);

        public static string ContinueWithoutObjectName => ResourceManager.GetString("ContinueWithoutObjectName", resourceCulture);

        public static string ConvertCodeFromStarlight => ResourceManager.GetString("ConvertCodeFromStarlight", resourceCulture);

        public static string ConvertCodeToStarlight => ResourceManager.GetString("ConvertCodeToStarlight", resourceCulture);

        public static string ConvertCols => ResourceManager.GetString("ConvertCols", resourceCulture);

        public static string ConvertGlobalScriptFromStarlight => ResourceManager.GetString("ConvertGlobalScriptFromStarlight", resourceCulture);

        public static string ConvertGlobalScriptFromStarlightOk => ResourceManager.GetString("ConvertGlobalScriptFromStarlightOk", resourceCulture);

        public static string ConvertGlobalScriptToStarlight => ResourceManager.GetString("ConvertGlobalScriptToStarlight", resourceCulture);

        public static string ConvertGlobalScriptToStarlightOk => ResourceManager.GetString("ConvertGlobalScriptToStarlightOk", resourceCulture);

        public static string ConvertPageScriptFromStarlight => ResourceManager.GetString("ConvertPageScriptFromStarlight", resourceCulture);

        public static string ConvertPageScriptFromStarlightOk => ResourceManager.GetString("ConvertPageScriptFromStarlightOk", resourceCulture);

        public static string ConvertPageScriptToStarlight => ResourceManager.GetString("ConvertPageScriptToStarlight", resourceCulture);

        public static string ConvertPageScriptToStarlightOk => ResourceManager.GetString("ConvertPageScriptToStarlightOk", resourceCulture);

        public static string ConvertRows => ResourceManager.GetString("ConvertRows", resourceCulture);

        public static string CopiedBuildversion => ResourceManager.GetString("CopiedBuildversion", resourceCulture);

        public static string CopiedUser => ResourceManager.GetString("CopiedUser", resourceCulture);

        public static string Copy => ResourceManager.GetString("Copy", resourceCulture);

        public static string Copy2 => ResourceManager.GetString("Copy2", resourceCulture);

        public static string CopyActionTooltip => ResourceManager.GetString("CopyActionTooltip", resourceCulture);

        public static string CopyClipboard => ResourceManager.GetString("CopyClipboard", resourceCulture);

        public static string CopyFormatToChildElements => ResourceManager.GetString("CopyFormatToChildElements", resourceCulture);

        public static string CopyNotPossible => ResourceManager.GetString("CopyNotPossible", resourceCulture);

        public static string CopyNotPossibleForCommentAndXylonaSheets => ResourceManager.GetString("CopyNotPossibleForCommentAndXylonaSheets", resourceCulture);

        public static string CopyObjectTooltip => ResourceManager.GetString("CopyObjectTooltip", resourceCulture);

        public static string CopyOfElementWithCurrencies => ResourceManager.GetString("CopyOfElementWithCurrencies", resourceCulture);

        public static string CopyPageTooltip => ResourceManager.GetString("CopyPageTooltip", resourceCulture);

        public static string CopySelectedObj => ResourceManager.GetString("CopySelectedObj", resourceCulture);

        public static string CopySpreadFunction => ResourceManager.GetString("CopySpreadFunction", resourceCulture);

        public static string CopyTableDataAndDocuments => ResourceManager.GetString("CopyTableDataAndDocuments", resourceCulture);

        public static string CopyTemplateFormatTooltip => ResourceManager.GetString("CopyTemplateFormatTooltip", resourceCulture);

        public static string CopyToClipboardFailed => ResourceManager.GetString("CopyToClipboardFailed", resourceCulture);

        public static string CopyToClipboardSuccess => ResourceManager.GetString("CopyToClipboardSuccess", resourceCulture);

        public static string CopyType => ResourceManager.GetString("CopyType", resourceCulture);

        public static string CorporateLanguage => ResourceManager.GetString("CorporateLanguage", resourceCulture);

        public static string CountViewNodes => ResourceManager.GetString("CountViewNodes", resourceCulture);

        public static string CreateAllRowColumnHeaders => ResourceManager.GetString("CreateAllRowColumnHeaders", resourceCulture);

        public static string Createbackupproject => ResourceManager.GetString("Createbackupproject", resourceCulture);

        public static string CreateClone => ResourceManager.GetString("CreateClone", resourceCulture);

        public static string CreateClonePlanner => ResourceManager.GetString("CreateClonePlanner", resourceCulture);

        public static string CreateDefaultMapColorRanges => ResourceManager.GetString("CreateDefaultMapColorRanges", resourceCulture);

        public static string CreateDefaultSubsetName => ResourceManager.GetString("CreateDefaultSubsetName", resourceCulture);

        public static string CreateDefinition => ResourceManager.GetString("CreateDefinition", resourceCulture);

        public static string CreateExtrapolation => ResourceManager.GetString("CreateExtrapolation", resourceCulture);

        public static string CreateFirstAction => ResourceManager.GetString("CreateFirstAction", resourceCulture);

        public static string CreateFirstExecuteAction => ResourceManager.GetString("CreateFirstExecuteAction", resourceCulture);

        public static string CreateForecast => ResourceManager.GetString("CreateForecast", resourceCulture);

        public static string CreateSyreVoDrilldownCommands => ResourceManager.GetString("CreateSyreVoDrilldownCommands", resourceCulture);

        public static string CreateNewDashboard => ResourceManager.GetString("CreateNewDashboard", resourceCulture);

        public static string CreateNewDashboardName => ResourceManager.GetString("CreateNewDashboardName", resourceCulture);

        public static string CreateNewDefinition => ResourceManager.GetString("CreateNewDefinition", resourceCulture);

        public static string Createnewpage => ResourceManager.GetString("Createnewpage", resourceCulture);

        public static string Createnewproject => ResourceManager.GetString("Createnewproject", resourceCulture);

        public static string CreateNewProject_0_ => ResourceManager.GetString("CreateNewProject{0}", resourceCulture);

        public static string CreatePhysicalFiles => ResourceManager.GetString("CreatePhysicalFiles", resourceCulture);

        public static string CreatePhysicalFilesError => ResourceManager.GetString("CreatePhysicalFilesError", resourceCulture);

        public static string CreateSlicer => ResourceManager.GetString("CreateSlicer", resourceCulture);

        public static string CreateThemeTreeItemIn => ResourceManager.GetString("CreateThemeTreeItemIn", resourceCulture);

        public static string CreateXLS => ResourceManager.GetString("CreateXLS", resourceCulture);

        public static string Csv => ResourceManager.GetString("Csv", resourceCulture);

        public static string CSVExport => ResourceManager.GetString("CSVExport", resourceCulture);

        public static string CsvFileStatic => ResourceManager.GetString("CsvFileStatic", resourceCulture);

        public static string CtrlC => ResourceManager.GetString("CtrlC", resourceCulture);

        public static string CtrlS => ResourceManager.GetString("CtrlS", resourceCulture);

        public static string CtrlTabKey => ResourceManager.GetString("CtrlTabKey", resourceCulture);

        public static string CtrlV => ResourceManager.GetString("CtrlV", resourceCulture);

        public static string CtrlX => ResourceManager.GetString("CtrlX", resourceCulture);

        public static string CtrlZ => ResourceManager.GetString("CtrlZ", resourceCulture);

        public static string Cube => ResourceManager.GetString("Cube", resourceCulture);

        public static string CubeDimError => ResourceManager.GetString("CubeDimError", resourceCulture);

        public static string CubeNotFound => ResourceManager.GetString("CubeNotFound", resourceCulture);

        public static string CubeSelection => ResourceManager.GetString("CubeSelection", resourceCulture);

        public static string Cumulate => ResourceManager.GetString("Cumulate", resourceCulture);

        public static string Cumulation => ResourceManager.GetString("Cumulation", resourceCulture);

        public static string CumulativeView => ResourceManager.GetString("CumulativeView", resourceCulture);

        public static string Currency => ResourceManager.GetString("Currency", resourceCulture);

        public static string Currencycubes => ResourceManager.GetString("Currencycubes", resourceCulture);

        public static string CurrentLineHighlightingEnabled => ResourceManager.GetString("CurrentLineHighlightingEnabled", resourceCulture);

        public static string Currently => ResourceManager.GetString("Currently", resourceCulture);

        public static string CurrentlyNoMessages => ResourceManager.GetString("CurrentlyNoMessages", resourceCulture);

        public static string CurrentPeriod => ResourceManager.GetString("CurrentPeriod", resourceCulture);

        public static string CurrentView => ResourceManager.GetString("CurrentView", resourceCulture);

        public static string CurrentWeek => ResourceManager.GetString("CurrentWeek", resourceCulture);

        public static string CurrentYear => ResourceManager.GetString("CurrentYear", resourceCulture);

        public static string Curve => ResourceManager.GetString("Curve", resourceCulture);

        public static string Custom => ResourceManager.GetString("Custom", resourceCulture);

        public static string Cut => ResourceManager.GetString("Cut", resourceCulture);

        public static string CutObjectTooltip => ResourceManager.GetString("CutObjectTooltip", resourceCulture);

        public static string CutSelectedObj => ResourceManager.GetString("CutSelectedObj", resourceCulture);

        public static string DashboardCollaboration => ResourceManager.GetString("DashboardCollaboration", resourceCulture);

        public static string DashboardDesigner => ResourceManager.GetString("DashboardDesigner", resourceCulture);

        public static string DashboardDesignerTooltip => ResourceManager.GetString("DashboardDesignerTooltip", resourceCulture);

        public static string DashboardError => ResourceManager.GetString("DashboardError", resourceCulture);

        public static string DashboardExists => ResourceManager.GetString("DashboardExists", resourceCulture);

        public static string DashboardHistory => ResourceManager.GetString("DashboardHistory", resourceCulture);

        public static string Data => ResourceManager.GetString("Data", resourceCulture);

        public static string Database => ResourceManager.GetString("Database", resourceCulture);

        public static string Datacubes => ResourceManager.GetString("Datacubes", resourceCulture);

        public static string DataField => ResourceManager.GetString("DataField", resourceCulture);

        public static string DataFormat => ResourceManager.GetString("DataFormat", resourceCulture);

        public static string DataInput => ResourceManager.GetString("DataInput", resourceCulture);

        public static string DataLabels => ResourceManager.GetString("DataLabels", resourceCulture);

        public static string DataLabelsLegend => ResourceManager.GetString("DataLabelsLegend", resourceCulture);

        public static string DataLabelsTextHAlign => ResourceManager.GetString("DataLabelsTextHAlign", resourceCulture);

        public static string DataLabelsTextVAlign => ResourceManager.GetString("DataLabelsTextVAlign", resourceCulture);

        public static string DatanartAusschluss => ResourceManager.GetString("DatanartAusschluss", resourceCulture);

        public static string DataNotValidForSunburst => ResourceManager.GetString("DataNotValidForSunburst", resourceCulture);

        public static string DataOption => ResourceManager.GetString("DataOption", resourceCulture);

        public static string DataOptionNotSupported => ResourceManager.GetString("DataOptionNotSupported", resourceCulture);

        public static string DataOptions => ResourceManager.GetString("DataOptions", resourceCulture);

        public static string DataScalingOption => ResourceManager.GetString("DataScalingOption", resourceCulture);

        public static string Dataset => ResourceManager.GetString("Dataset", resourceCulture);

        public static string DataSource => ResourceManager.GetString("DataSource", resourceCulture);

        public static string DataSourceEmpty => ResourceManager.GetString("DataSourceEmpty", resourceCulture);

        public static string DataSourceSelection => ResourceManager.GetString("DataSourceSelection", resourceCulture);

        public static string Date => ResourceManager.GetString("Date", resourceCulture);

        public static string Datenart => ResourceManager.GetString("Datenart", resourceCulture);

        public static string DatenKopieren => ResourceManager.GetString("DatenKopieren", resourceCulture);

        public static string DatenLöschen => ResourceManager.GetString("DatenLöschen", resourceCulture);
    }
}
