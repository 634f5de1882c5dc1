namespace GalmeVo.WPF.Localization.Localization {
    public partial class StringsToTranslate {

        public static string ExportConnectionsQuestion {
            get {
                return ResourceManager.GetString("ExportConnectionsQuestion", resourceCulture);
            }
        }

        public static string ExportData {
            get {
                return ResourceManager.GetString("ExportData", resourceCulture);
            }
        }

        public static string ExportDateien {
            get {
                return ResourceManager.GetString("ExportDateien", resourceCulture);
            }
        }

        public static string ExportDone {
            get {
                return ResourceManager.GetString("ExportDone", resourceCulture);
            }
        }

        public static string ExportedConnections {
            get {
                return ResourceManager.GetString("ExportedConnections", resourceCulture);
            }
        }

        public static string ExportExcel {
            get {
                return ResourceManager.GetString("ExportExcel", resourceCulture);
            }
        }

        public static string ExportFile {
            get {
                return ResourceManager.GetString("ExportFile", resourceCulture);
            }
        }

        public static string ExportItem {
            get {
                return ResourceManager.GetString("ExportItem", resourceCulture);
            }
        }

        public static string ExportLoginConnections {
            get {
                return ResourceManager.GetString("ExportLoginConnections", resourceCulture);
            }
        }

        public static string ExportRelTableAsCsv {
            get {
                return ResourceManager.GetString("ExportRelTableAsCsv", resourceCulture);
            }
        }

        public static string ExportToCsv {
            get {
                return ResourceManager.GetString("ExportToCsv", resourceCulture);
            }
        }

        public static string ExportToStarlight {
            get {
                return ResourceManager.GetString("ExportToStarlight", resourceCulture);
            }
        }

        public static string ExportType {
            get {
                return ResourceManager.GetString("ExportType", resourceCulture);
            }
        }

        public static string ExportUltimate {
            get {
                return ResourceManager.GetString("ExportUltimate", resourceCulture);
            }
        }

        public static string ExportVBFile {
            get {
                return ResourceManager.GetString("ExportVBFile", resourceCulture);
            }
        }

        public static string ExportXylona {
            get {
                return ResourceManager.GetString("ExportXylona", resourceCulture);
            }
        }

        public static string ExTable {
            get {
                return ResourceManager.GetString("ExTable", resourceCulture);
            }
        }

        public static string ExTacho {
            get {
                return ResourceManager.GetString("ExTacho", resourceCulture);
            }
        }

        public static string ExtendedObject {
            get {
                return ResourceManager.GetString("ExtendedObject", resourceCulture);
            }
        }

        public static string ExtendedP0Definition {
            get {
                return ResourceManager.GetString("ExtendedP0Definition", resourceCulture);
            }
        }

        public static string ExtendedPages {
            get {
                return ResourceManager.GetString("ExtendedPages", resourceCulture);
            }
        }

        public static string ExtendedProject {
            get {
                return ResourceManager.GetString("ExtendedProject", resourceCulture);
            }
        }

        public static string ExtendedSearch {
            get {
                return ResourceManager.GetString("ExtendedSearch", resourceCulture);
            }
        }

        public static string ExtensionFor {
            get {
                return ResourceManager.GetString("ExtensionFor", resourceCulture);
            }
        }

        public static string Extensions {
            get {
                return ResourceManager.GetString("Extensions", resourceCulture);
            }
        }

        public static string ExternalConnectionName {
            get {
                return ResourceManager.GetString("ExternalConnectionName", resourceCulture);
            }
        }

        public static string ExternalConnections {
            get {
                return ResourceManager.GetString("ExternalConnections", resourceCulture);
            }
        }

        public static string ExtObjectsHierarchyLevel {
            get {
                return ResourceManager.GetString("ExtObjectsHierarchyLevel", resourceCulture);
            }
        }

        public static string ExtObjectsHierarchyLevelTooltip {
            get {
                return ResourceManager.GetString("ExtObjectsHierarchyLevelTooltip", resourceCulture);
            }
        }

        public static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }

        public static string FalscheSpalteOderZeile {
            get {
                return ResourceManager.GetString("FalscheSpalteOderZeile", resourceCulture);
            }
        }

        public static string falseAss {
            get {
                return ResourceManager.GetString("falseAss", resourceCulture);
            }
        }

        public static string falsePara1 {
            get {
                return ResourceManager.GetString("falsePara1", resourceCulture);
            }
        }

        public static string falseParax {
            get {
                return ResourceManager.GetString("falseParax", resourceCulture);
            }
        }

        public static string FastBitmapMode {
            get {
                return ResourceManager.GetString("FastBitmapMode", resourceCulture);
            }
        }

        public static string FastBitmapModeForGraph {
            get {
                return ResourceManager.GetString("FastBitmapModeForGraph", resourceCulture);
            }
        }

        public static string FastBitmapTooltip {
            get {
                return ResourceManager.GetString("FastBitmapTooltip", resourceCulture);
            }
        }

        public static string Fatal {
            get {
                return ResourceManager.GetString("Fatal", resourceCulture);
            }
        }

        public static string Favoriten {
            get {
                return ResourceManager.GetString("Favoriten", resourceCulture);
            }
        }

        public static string FavoriteRemoved {
            get {
                return ResourceManager.GetString("FavoriteRemoved", resourceCulture);
            }
        }

        public static string Favorites {
            get {
                return ResourceManager.GetString("Favorites", resourceCulture);
            }
        }

        public static string FehlerbeimExport {
            get {
                return ResourceManager.GetString("FehlerbeimExport", resourceCulture);
            }
        }

        public static string FehlerbeimExport0 {
            get {
                return ResourceManager.GetString("FehlerbeimExport0", resourceCulture);
            }
        }

        public static string FehlerbeimImport0 {
            get {
                return ResourceManager.GetString("FehlerbeimImport0", resourceCulture);
            }
        }

        public static string FehlerbeimLesenvonAllPower {
            get {
                return ResourceManager.GetString("FehlerbeimLesenvonAllPower", resourceCulture);
            }
        }

        public static string FehlerDimensionnichtgefunden {
            get {
                return ResourceManager.GetString("FehlerDimensionnichtgefunden", resourceCulture);
            }
        }

        public static string FehlerMapRelationalWrongColumns {
            get {
                return ResourceManager.GetString("FehlerMapRelationalWrongColumns", resourceCulture);
            }
        }

        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }

        public static string FileCleared {
            get {
                return ResourceManager.GetString("FileCleared", resourceCulture);
            }
        }

        public static string FileLocal {
            get {
                return ResourceManager.GetString("FileLocal", resourceCulture);
            }
        }

        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }

        public static string FileNameLocal {
            get {
                return ResourceManager.GetString("FileNameLocal", resourceCulture);
            }
        }

        public static string FilenameNotValidCSV {
            get {
                return ResourceManager.GetString("FilenameNotValidCSV", resourceCulture);
            }
        }

        public static string FileNotAvailable {
            get {
                return ResourceManager.GetString("FileNotAvailable", resourceCulture);
            }
        }

        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }

        public static string FileNotGiven {
            get {
                return ResourceManager.GetString("FileNotGiven", resourceCulture);
            }
        }

        public static string FileNotValidForPage {
            get {
                return ResourceManager.GetString("FileNotValidForPage", resourceCulture);
            }
        }

        public static string FileOpenError {
            get {
                return ResourceManager.GetString("FileOpenError", resourceCulture);
            }
        }

        public static string FileSuccessWritten {
            get {
                return ResourceManager.GetString("FileSuccessWritten", resourceCulture);
            }
        }

        public static string FillActionTitle {
            get {
                return ResourceManager.GetString("FillActionTitle", resourceCulture);
            }
        }

        public static string FillColumns {
            get {
                return ResourceManager.GetString("FillColumns", resourceCulture);
            }
        }

        public static string FillDotDotDot {
            get {
                return ResourceManager.GetString("FillDotDotDot", resourceCulture);
            }
        }

        public static string FillObjectWithDimsOrSubs {
            get {
                return ResourceManager.GetString("FillObjectWithDimsOrSubs", resourceCulture);
            }
        }

        public static string FillObjectWithItems {
            get {
                return ResourceManager.GetString("FillObjectWithItems", resourceCulture);
            }
        }

        public static string FillType {
            get {
                return ResourceManager.GetString("FillType", resourceCulture);
            }
        }

        public static string FillValues {
            get {
                return ResourceManager.GetString("FillValues", resourceCulture);
            }
        }

        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }

        public static string Filtered {
            get {
                return ResourceManager.GetString("Filtered", resourceCulture);
            }
        }

        public static string Filtering {
            get {
                return ResourceManager.GetString("Filtering", resourceCulture);
            }
        }

        public static string FilteringMultipleOn {
            get {
                return ResourceManager.GetString("FilteringMultipleOn", resourceCulture);
            }
        }

        public static string FilteringOn {
            get {
                return ResourceManager.GetString("FilteringOn", resourceCulture);
            }
        }

        public static string FilterMapPois {
            get {
                return ResourceManager.GetString("FilterMapPois", resourceCulture);
            }
        }

        public static string FilterMode {
            get {
                return ResourceManager.GetString("FilterMode", resourceCulture);
            }
        }

        public static string FilterOff {
            get {
                return ResourceManager.GetString("FilterOff", resourceCulture);
            }
        }

        public static string FilterShapesByData {
            get {
                return ResourceManager.GetString("FilterShapesByData", resourceCulture);
            }
        }

        public static string FindAll {
            get {
                return ResourceManager.GetString("FindAll", resourceCulture);
            }
        }

        public static string FindAndReplace {
            get {
                return ResourceManager.GetString("FindAndReplace", resourceCulture);
            }
        }

        public static string FindNext {
            get {
                return ResourceManager.GetString("FindNext", resourceCulture);
            }
        }

        public static string FindOptions {
            get {
                return ResourceManager.GetString("FindOptions", resourceCulture);
            }
        }

        public static string FindWhat {
            get {
                return ResourceManager.GetString("FindWhat", resourceCulture);
            }
        }

        public static string FinishFullScreen {
            get {
                return ResourceManager.GetString("FinishFullScreen", resourceCulture);
            }
        }

        public static string First {
            get {
                return ResourceManager.GetString("First", resourceCulture);
            }
        }

        public static string FirstCol {
            get {
                return ResourceManager.GetString("FirstCol", resourceCulture);
            }
        }

        public static string FirstFillSubsetElements {
            get {
                return ResourceManager.GetString("FirstFillSubsetElements", resourceCulture);
            }
        }

        public static string FirstLevel {
            get {
                return ResourceManager.GetString("FirstLevel", resourceCulture);
            }
        }

        public static string FirstOperandIsZero {
            get {
                return ResourceManager.GetString("FirstOperandIsZero", resourceCulture);
            }
        }

        public static string FirstPageReached {
            get {
                return ResourceManager.GetString("FirstPageReached", resourceCulture);
            }
        }

        public static string FixedKey {
            get {
                return ResourceManager.GetString("FixedKey", resourceCulture);
            }
        }

        public static string FixedLegendBoxHeightInPixel {
            get {
                return ResourceManager.GetString("FixedLegendBoxHeightInPixel", resourceCulture);
            }
        }

        public static string FixedLegendBoxWidthInPixel {
            get {
                return ResourceManager.GetString("FixedLegendBoxWidthInPixel", resourceCulture);
            }
        }

        public static string FixedPeriod {
            get {
                return ResourceManager.GetString("FixedPeriod", resourceCulture);
            }
        }

        public static string FixedSingleDataFields {
            get {
                return ResourceManager.GetString("FixedSingleDataFields", resourceCulture);
            }
        }

        public static string FixedWidthFirstColumn {
            get {
                return ResourceManager.GetString("FixedWidthFirstColumn", resourceCulture);
            }
        }

        public static string FixedWidthHeight {
            get {
                return ResourceManager.GetString("FixedWidthHeight", resourceCulture);
            }
        }

        public static string FixedWidthLastColumn {
            get {
                return ResourceManager.GetString("FixedWidthLastColumn", resourceCulture);
            }
        }

        public static string FixedWidthOtherColumns {
            get {
                return ResourceManager.GetString("FixedWidthOtherColumns", resourceCulture);
            }
        }

        public static string FktBeiDirekt {
            get {
                return ResourceManager.GetString("FktBeiDirekt", resourceCulture);
            }
        }

        public static string Float {
            get {
                return ResourceManager.GetString("Float", resourceCulture);
            }
        }

        public static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }

        public static string FollowingColsAffected {
            get {
                return ResourceManager.GetString("FollowingColsAffected", resourceCulture);
            }
        }

        public static string Font {
            get {
                return ResourceManager.GetString("Font", resourceCulture);
            }
        }

        public static string FontColor {
            get {
                return ResourceManager.GetString("FontColor", resourceCulture);
            }
        }

        public static string FontName {
            get {
                return ResourceManager.GetString("FontName", resourceCulture);
            }
        }

        public static string Fonts {
            get {
                return ResourceManager.GetString("Fonts", resourceCulture);
            }
        }

        public static string FontSize {
            get {
                return ResourceManager.GetString("FontSize", resourceCulture);
            }
        }

        public static string FontType {
            get {
                return ResourceManager.GetString("FontType", resourceCulture);
            }
        }

        public static string Footnote {
            get {
                return ResourceManager.GetString("Footnote", resourceCulture);
            }
        }

        public static string ForceScreenScaling {
            get {
                return ResourceManager.GetString("ForceScreenScaling", resourceCulture);
            }
        }

        public static string ForceScreenScalingTooltip {
            get {
                return ResourceManager.GetString("ForceScreenScalingTooltip", resourceCulture);
            }
        }

        public static string Foreground {
            get {
                return ResourceManager.GetString("Foreground", resourceCulture);
            }
        }

        public static string ForegroundColor {
            get {
                return ResourceManager.GetString("ForegroundColor", resourceCulture);
            }
        }

        public static string ForegroundColorWhite {
            get {
                return ResourceManager.GetString("ForegroundColorWhite", resourceCulture);
            }
        }

        public static string FormatForCellsWithComment {
            get {
                return ResourceManager.GetString("FormatForCellsWithComment", resourceCulture);
            }
        }

        public static string FormatForGraphSegmentsWithComment {
            get {
                return ResourceManager.GetString("FormatForGraphSegmentsWithComment", resourceCulture);
            }
        }

        public static string FormatHeader {
            get {
                return ResourceManager.GetString("FormatHeader", resourceCulture);
            }
        }

        public static string Formats {
            get {
                return ResourceManager.GetString("Formats", resourceCulture);
            }
        }

        public static string FormatStacking {
            get {
                return ResourceManager.GetString("FormatStacking", resourceCulture);
            }
        }

        public static string Formatting {
            get {
                return ResourceManager.GetString("Formatting", resourceCulture);
            }
        }

        public static string FormCond_ABS {
            get {
                return ResourceManager.GetString("FormCond_ABS", resourceCulture);
            }
        }

        public static string FormCond_CAGR {
            get {
                return ResourceManager.GetString("FormCond_CAGR", resourceCulture);
            }
        }

        public static string FormCond_ELEMENTINDEX {
            get {
                return ResourceManager.GetString("FormCond_ELEMENTINDEX", resourceCulture);
            }
        }

        public static string FormCond_IF {
            get {
                return ResourceManager.GetString("FormCond_IF", resourceCulture);
            }
        }

        public static string FormCond_POWER {
            get {
                return ResourceManager.GetString("FormCond_POWER", resourceCulture);
            }
        }

        public static string FormCond_SUM {
            get {
                return ResourceManager.GetString("FormCond_SUM", resourceCulture);
            }
        }

        public static string Formula {
            get {
                return ResourceManager.GetString("Formula", resourceCulture);
            }
        }

        public static string FormulaOptions {
            get {
                return ResourceManager.GetString("FormulaOptions", resourceCulture);
            }
        }

        public static string Formular {
            get {
                return ResourceManager.GetString("Formular", resourceCulture);
            }
        }

        public static string FormularCondition {
            get {
                return ResourceManager.GetString("FormularCondition", resourceCulture);
            }
        }

        public static string FormularDefinition {
            get {
                return ResourceManager.GetString("FormularDefinition", resourceCulture);
            }
        }

        public static string FormularDefintion {
            get {
                return ResourceManager.GetString("FormularDefintion", resourceCulture);
            }
        }

        public static string FormularOK {
            get {
                return ResourceManager.GetString("FormularOK", resourceCulture);
            }
        }

        public static string Formulas {
            get {
                return ResourceManager.GetString("Formulas", resourceCulture);
            }
        }

        public static string FoundElements {
            get {
                return ResourceManager.GetString("FoundElements", resourceCulture);
            }
        }

        public static string FoundReferences {
            get {
                return ResourceManager.GetString("FoundReferences", resourceCulture);
            }
        }

        public static string Free {
            get {
                return ResourceManager.GetString("Free", resourceCulture);
            }
        }

        public static string FrenchLanguage {
            get {
                return ResourceManager.GetString("FrenchLanguage", resourceCulture);
            }
        }

        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }

        public static string FromAlias1 {
            get {
                return ResourceManager.GetString("FromAlias1", resourceCulture);
            }
        }

        public static string FromAlias10 {
            get {
                return ResourceManager.GetString("FromAlias10", resourceCulture);
            }
        }

        public static string FromAlias2 {
            get {
                return ResourceManager.GetString("FromAlias2", resourceCulture);
            }
        }

        public static string FromAlias3 {
            get {
                return ResourceManager.GetString("FromAlias3", resourceCulture);
            }
        }

        public static string FromAlias4 {
            get {
                return ResourceManager.GetString("FromAlias4", resourceCulture);
            }
        }

        public static string FromAlias5 {
            get {
                return ResourceManager.GetString("FromAlias5", resourceCulture);
            }
        }

        public static string FromAlias6 {
            get {
                return ResourceManager.GetString("FromAlias6", resourceCulture);
            }
        }

        public static string FromAlias7 {
            get {
                return ResourceManager.GetString("FromAlias7", resourceCulture);
            }
        }

        public static string FromAlias8 {
            get {
                return ResourceManager.GetString("FromAlias8", resourceCulture);
            }
        }

        public static string FromAlias9 {
            get {
                return ResourceManager.GetString("FromAlias9", resourceCulture);
            }
        }

        public static string FromAllElements {
            get {
                return ResourceManager.GetString("FromAllElements", resourceCulture);
            }
        }

        public static string FromAllOwnElements {
            get {
                return ResourceManager.GetString("FromAllOwnElements", resourceCulture);
            }
        }

        public static string FromDataset {
            get {
                return ResourceManager.GetString("FromDataset", resourceCulture);
            }
        }

        public static string FromElement {
            get {
                return ResourceManager.GetString("FromElement", resourceCulture);
            }
        }

        public static string FromHeaderElements {
            get {
                return ResourceManager.GetString("FromHeaderElements", resourceCulture);
            }
        }

        public static string FromKey1 {
            get {
                return ResourceManager.GetString("FromKey1", resourceCulture);
            }
        }

        public static string FromKey10 {
            get {
                return ResourceManager.GetString("FromKey10", resourceCulture);
            }
        }

        public static string FromKey2 {
            get {
                return ResourceManager.GetString("FromKey2", resourceCulture);
            }
        }

        public static string FromKey3 {
            get {
                return ResourceManager.GetString("FromKey3", resourceCulture);
            }
        }

        public static string FromKey4 {
            get {
                return ResourceManager.GetString("FromKey4", resourceCulture);
            }
        }

        public static string FromKey5 {
            get {
                return ResourceManager.GetString("FromKey5", resourceCulture);
            }
        }

        public static string FromKey6 {
            get {
                return ResourceManager.GetString("FromKey6", resourceCulture);
            }
        }

        public static string FromKey7 {
            get {
                return ResourceManager.GetString("FromKey7", resourceCulture);
            }
        }

        public static string FromKey8 {
            get {
                return ResourceManager.GetString("FromKey8", resourceCulture);
            }
        }

        public static string FromKey9 {
            get {
                return ResourceManager.GetString("FromKey9", resourceCulture);
            }
        }

        public static string FromOrginalElement {
            get {
                return ResourceManager.GetString("FromOrginalElement", resourceCulture);
            }
        }

        public static string FromOtherElements {
            get {
                return ResourceManager.GetString("FromOtherElements", resourceCulture);
            }
        }

        public static string FromPeriod {
            get {
                return ResourceManager.GetString("FromPeriod", resourceCulture);
            }
        }

        public static string FromPositionLength {
            get {
                return ResourceManager.GetString("FromPositionLength", resourceCulture);
            }
        }

        public static string FromRowCol {
            get {
                return ResourceManager.GetString("FromRowCol", resourceCulture);
            }
        }

        public static string FromVariable {
            get {
                return ResourceManager.GetString("FromVariable", resourceCulture);
            }
        }

        public static string FromViewnodes {
            get {
                return ResourceManager.GetString("FromViewnodes", resourceCulture);
            }
        }

        public static string FromWeek {
            get {
                return ResourceManager.GetString("FromWeek", resourceCulture);
            }
        }

        public static string FromYear {
            get {
                return ResourceManager.GetString("FromYear", resourceCulture);
            }
        }

        public static string FulFillment {
            get {
                return ResourceManager.GetString("FulFillment", resourceCulture);
            }
        }

        public static string FullPound {
            get {
                return ResourceManager.GetString("FullPound", resourceCulture);
            }
        }

        public static string FullReducedContextMenus {
            get {
                return ResourceManager.GetString("FullReducedContextMenus", resourceCulture);
            }
        }

        public static string FullReducedContextMenusTooltip {
            get {
                return ResourceManager.GetString("FullReducedContextMenusTooltip", resourceCulture);
            }
        }

        public static string FullScreen {
            get {
                return ResourceManager.GetString("FullScreen", resourceCulture);
            }
        }

        public static string FunctionAborted {
            get {
                return ResourceManager.GetString("FunctionAborted", resourceCulture);
            }
        }

        public static string Functionrights {
            get {
                return ResourceManager.GetString("Functionrights", resourceCulture);
            }
        }

        public static string FunctionsRights {
            get {
                return ResourceManager.GetString("FunctionsRights", resourceCulture);
            }
        }

        public static string GapRatio {
            get {
                return ResourceManager.GetString("GapRatio", resourceCulture);
            }
        }

        public static string GaugeAppearance {
            get {
                return ResourceManager.GetString("GaugeAppearance", resourceCulture);
            }
        }

        public static string GaugeStyle {
            get {
                return ResourceManager.GetString("GaugeStyle", resourceCulture);
            }
        }

        public static string GaugeType {
            get {
                return ResourceManager.GetString("GaugeType", resourceCulture);
            }
        }

        public static string GeloeschteWerte {
            get {
                return ResourceManager.GetString("GeloeschteWerte", resourceCulture);
            }
        }

        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }

        public static string GeneralBackGround {
            get {
                return ResourceManager.GetString("GeneralBackGround", resourceCulture);
            }
        }

        public static string GeneralBackgroundColor {
            get {
                return ResourceManager.GetString("GeneralBackgroundColor", resourceCulture);
            }
        }

        public static string GeneralBackgroundColorTachoOptions {
            get {
                return ResourceManager.GetString("GeneralBackgroundColorTachoOptions", resourceCulture);
            }
        }

        public static string GeneralIcon {
            get {
                return ResourceManager.GetString("GeneralIcon", resourceCulture);
            }
        }

        public static string GeneralIconPreview {
            get {
                return ResourceManager.GetString("GeneralIconPreview", resourceCulture);
            }
        }

        public static string GeneralLoginMessage {
            get {
                return ResourceManager.GetString("GeneralLoginMessage", resourceCulture);
            }
        }

        public static string GenValidOptions {
            get {
                return ResourceManager.GetString("GenValidOptions", resourceCulture);
            }
        }

        public static string GermanLanguage {
            get {
                return ResourceManager.GetString("GermanLanguage", resourceCulture);
            }
        }

        public static string GetConnections {
            get {
                return ResourceManager.GetString("GetConnections", resourceCulture);
            }
        }

        public static string GetDataDotDotDot {
            get {
                return ResourceManager.GetString("GetDataDotDotDot", resourceCulture);
            }
        }

        public static string GetServers {
            get {
                return ResourceManager.GetString("GetServers", resourceCulture);
            }
        }

        public static string GjCumulation {
            get {
                return ResourceManager.GetString("GjCumulation", resourceCulture);
            }
        }

        public static string GlobalChartTemplate {
            get {
                return ResourceManager.GetString("GlobalChartTemplate", resourceCulture);
            }
        }

        public static string GlobalExcel {
            get {
                return ResourceManager.GetString("GlobalExcel", resourceCulture);
            }
        }

        public static string GlobalExcelPfad {
            get {
                return ResourceManager.GetString("GlobalExcelPfad", resourceCulture);
            }
        }

        public static string GlobalMapTemplate {
            get {
                return ResourceManager.GetString("GlobalMapTemplate", resourceCulture);
            }
        }

        public static string GlobalPeriodOption {
            get {
                return ResourceManager.GetString("GlobalPeriodOption", resourceCulture);
            }
        }

        public static string Globalprojectsettingsarealreadycheckedoutbyuser_ {
            get {
                return ResourceManager.GetString("Globalprojectsettingsarealreadycheckedoutbyuser:", resourceCulture);
            }
        }

        public static string GlobalScript {
            get {
                return ResourceManager.GetString("GlobalScript", resourceCulture);
            }
        }

        public static string GlobalScriptDotDotDot {
            get {
                return ResourceManager.GetString("GlobalScriptDotDotDot", resourceCulture);
            }
        }

        public static string GlobalScriptTooltip {
            get {
                return ResourceManager.GetString("GlobalScriptTooltip", resourceCulture);
            }
        }

        public static string GlobalTableTemplate {
            get {
                return ResourceManager.GetString("GlobalTableTemplate", resourceCulture);
            }
        }

        public static string GlobalTachoTemplate {
            get {
                return ResourceManager.GetString("GlobalTachoTemplate", resourceCulture);
            }
        }

        public static string GoBack {
            get {
                return ResourceManager.GetString("GoBack", resourceCulture);
            }
        }

        public static string GotLanravanEtlJobs {
            get {
                return ResourceManager.GetString("GotLanravanEtlJobs", resourceCulture);
            }
        }

        public static string GotoFirstViewNode {
            get {
                return ResourceManager.GetString("GotoFirstViewNode", resourceCulture);
            }
        }

        public static string GotOlapImportDefs {
            get {
                return ResourceManager.GetString("GotOlapImportDefs", resourceCulture);
            }
        }

        public static string GoToLayout {
            get {
                return ResourceManager.GetString("GoToLayout", resourceCulture);
            }
        }

        public static string GoToLayoutTooltip {
            get {
                return ResourceManager.GetString("GoToLayoutTooltip", resourceCulture);
            }
        }

        public static string GotoLine {
            get {
                return ResourceManager.GetString("GotoLine", resourceCulture);
            }
        }

        public static string GotoNextViewNode {
            get {
                return ResourceManager.GetString("GotoNextViewNode", resourceCulture);
            }
        }

        public static string GotoPrevViewNode {
            get {
                return ResourceManager.GetString("GotoPrevViewNode", resourceCulture);
            }
        }

        public static string GoToStart {
            get {
                return ResourceManager.GetString("GoToStart", resourceCulture);
            }
        }

        public static string GoToStartTooltip {
            get {
                return ResourceManager.GetString("GoToStartTooltip", resourceCulture);
            }
        }

        public static string Gradient {
            get {
                return ResourceManager.GetString("Gradient", resourceCulture);
            }
        }

        public static string Graphic {
            get {
                return ResourceManager.GetString("Graphic", resourceCulture);
            }
        }

        public static string Graphicoptions {
            get {
                return ResourceManager.GetString("Graphicoptions", resourceCulture);
            }
        }

        public static string GraphStyle {
            get {
                return ResourceManager.GetString("GraphStyle", resourceCulture);
            }
        }

        public static string GraphStyleTooltip {
            get {
                return ResourceManager.GetString("GraphStyleTooltip", resourceCulture);
            }
        }

        public static string GraphTypeArea {
            get {
                return ResourceManager.GetString("GraphTypeArea", resourceCulture);
            }
        }

        public static string GraphTypeBar {
            get {
                return ResourceManager.GetString("GraphTypeBar", resourceCulture);
            }
        }

        public static string GraphTypeBoxPlot {
            get {
                return ResourceManager.GetString("GraphTypeBoxPlot", resourceCulture);
            }
        }

        public static string GraphTypeCurve {
            get {
                return ResourceManager.GetString("GraphTypeCurve", resourceCulture);
            }
        }

        public static string GraphTypeCurveArea {
            get {
                return ResourceManager.GetString("GraphTypeCurveArea", resourceCulture);
            }
        }

        public static string GraphTypeDashedLine {
            get {
                return ResourceManager.GetString("GraphTypeDashedLine", resourceCulture);
            }
        }

        public static string GraphTypeDottedLine {
            get {
                return ResourceManager.GetString("GraphTypeDottedLine", resourceCulture);
            }
        }

        public static string GraphTypeDoughnut {
            get {
                return ResourceManager.GetString("GraphTypeDoughnut", resourceCulture);
            }
        }

        public static string GraphTypeFunnel {
            get {
                return ResourceManager.GetString("GraphTypeFunnel", resourceCulture);
            }
        }

        public static string GraphTypeGantt {
            get {
                return ResourceManager.GetString("GraphTypeGantt", resourceCulture);
            }
        }

        public static string GraphTypeLines {
            get {
                return ResourceManager.GetString("GraphTypeLines", resourceCulture);
            }
        }

        public static string GraphTypePie {
            get {
                return ResourceManager.GetString("GraphTypePie", resourceCulture);
            }
        }

        public static string GraphTypePolar {
            get {
                return ResourceManager.GetString("GraphTypePolar", resourceCulture);
            }
        }

        public static string GraphTypePolarline {
            get {
                return ResourceManager.GetString("GraphTypePolarline", resourceCulture);
            }
        }

        public static string GraphTypePortfolio {
            get {
                return ResourceManager.GetString("GraphTypePortfolio", resourceCulture);
            }
        }

        public static string GraphTypePyramid {
            get {
                return ResourceManager.GetString("GraphTypePyramid", resourceCulture);
            }
        }

        public static string GraphTypeRadar {
            get {
                return ResourceManager.GetString("GraphTypeRadar", resourceCulture);
            }
        }

        public static string GraphTypeRadarline {
            get {
                return ResourceManager.GetString("GraphTypeRadarline", resourceCulture);
            }
        }

        public static string GraphTypeStep {
            get {
                return ResourceManager.GetString("GraphTypeStep", resourceCulture);
            }
        }

        public static string GraphTypeSunburst {
            get {
                return ResourceManager.GetString("GraphTypeSunburst", resourceCulture);
            }
        }

        public static string GraphTypeWaterfall {
            get {
                return ResourceManager.GetString("GraphTypeWaterfall", resourceCulture);
            }
        }

        public static string GraphTypeWaterfallPlus {
            get {
                return ResourceManager.GetString("GraphTypeWaterfallPlus", resourceCulture);
            }
        }

        public static string GridLines {
            get {
                return ResourceManager.GetString("GridLines", resourceCulture);
            }
        }

        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
    }
}
