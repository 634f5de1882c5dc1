namespace GalmeVo.WPF.Localization.Localization {
    using System;
    
    
    public partial class StringsToTranslate {
        
        public static string NoAvailableViews {
            get {
                return ResourceManager.GetString("NoAvailableViews", resourceCulture);
            }
        }
        
        public static string NoCachesFound {
            get {
                return ResourceManager.GetString("NoCachesFound", resourceCulture);
            }
        }
        
        public static string NoCommentAvailable {
            get {
                return ResourceManager.GetString("NoCommentAvailable", resourceCulture);
            }
        }
        
        public static string NoCondition {
            get {
                return ResourceManager.GetString("NoCondition", resourceCulture);
            }
        }
        
        public static string NoConfiguratorMapColorRangesDefined {
            get {
                return ResourceManager.GetString("NoConfiguratorMapColorRangesDefined", resourceCulture);
            }
        }
        
        public static string NoConfiguratorMapColorRangesDefinedCombobox {
            get {
                return ResourceManager.GetString("NoConfiguratorMapColorRangesDefinedCombobox", resourceCulture);
            }
        }
        
        public static string NoCumulation {
            get {
                return ResourceManager.GetString("NoCumulation", resourceCulture);
            }
        }
        
        public static string NoData {
            get {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }
        
        public static string NoDataDefined {
            get {
                return ResourceManager.GetString("NoDataDefined", resourceCulture);
            }
        }
        
        public static string NoDataFields {
            get {
                return ResourceManager.GetString("NoDataFields", resourceCulture);
            }
        }
        
        public static string NoDataFieldsTableOptions {
            get {
                return ResourceManager.GetString("NoDataFieldsTableOptions", resourceCulture);
            }
        }
        
        public static string NoDefaultTablesFound {
            get {
                return ResourceManager.GetString("NoDefaultTablesFound", resourceCulture);
            }
        }
        
        public static string NoDevCommentAvailable {
            get {
                return ResourceManager.GetString("NoDevCommentAvailable", resourceCulture);
            }
        }
        
        public static string NoDirWriteAccess {
            get {
                return ResourceManager.GetString("NoDirWriteAccess", resourceCulture);
            }
        }
        
        public static string NoDocFoundByType {
            get {
                return ResourceManager.GetString("NoDocFoundByType", resourceCulture);
            }
        }
        
        public static string NoDocOpened {
            get {
                return ResourceManager.GetString("NoDocOpened", resourceCulture);
            }
        }
        
        public static string NoElementSync {
            get {
                return ResourceManager.GetString("NoElementSync", resourceCulture);
            }
        }
        
        public static string NoErrorsOrHints {
            get {
                return ResourceManager.GetString("NoErrorsOrHints", resourceCulture);
            }
        }
        
        public static string NoExcel {
            get {
                return ResourceManager.GetString("NoExcel", resourceCulture);
            }
        }
        
        public static string noexcelfile {
            get {
                return ResourceManager.GetString("noexcelfile", resourceCulture);
            }
        }
        
        public static string noexcelfile2 {
            get {
                return ResourceManager.GetString("noexcelfile2", resourceCulture);
            }
        }
        
        public static string noexcelfile3 {
            get {
                return ResourceManager.GetString("noexcelfile3", resourceCulture);
            }
        }
        
        public static string NoExcelFound {
            get {
                return ResourceManager.GetString("NoExcelFound", resourceCulture);
            }
        }
        
        public static string NoFileAvailable {
            get {
                return ResourceManager.GetString("NoFileAvailable", resourceCulture);
            }
        }
        
        public static string NoFileFound {
            get {
                return ResourceManager.GetString("NoFileFound", resourceCulture);
            }
        }
        
        public static string NoFileFoundEmptyFN {
            get {
                return ResourceManager.GetString("NoFileFoundEmptyFN", resourceCulture);
            }
        }
        
        public static string NoGaugeRightAskAdmin {
            get {
                return ResourceManager.GetString("NoGaugeRightAskAdmin", resourceCulture);
            }
        }
        
        public static string NoGlobalPath {
            get {
                return ResourceManager.GetString("NoGlobalPath", resourceCulture);
            }
        }
        
        public static string NoGraphRightAskAdmin {
            get {
                return ResourceManager.GetString("NoGraphRightAskAdmin", resourceCulture);
            }
        }
        
        public static string NoImportDefSelected {
            get {
                return ResourceManager.GetString("NoImportDefSelected", resourceCulture);
            }
        }
        
        public static string NoLocalSheet {
            get {
                return ResourceManager.GetString("NoLocalSheet", resourceCulture);
            }
        }
        
        public static string NoMailGiven {
            get {
                return ResourceManager.GetString("NoMailGiven", resourceCulture);
            }
        }
        
        public static string NoMapData {
            get {
                return ResourceManager.GetString("NoMapData", resourceCulture);
            }
        }
        
        public static string NoMapFileFor {
            get {
                return ResourceManager.GetString("NoMapFileFor", resourceCulture);
            }
        }
        
        public static string NoMapRightAskAdmin {
            get {
                return ResourceManager.GetString("NoMapRightAskAdmin", resourceCulture);
            }
        }
        
        public static string NoModuleRight {
            get {
                return ResourceManager.GetString("NoModuleRight", resourceCulture);
            }
        }
        
        public static string NoNamedSubset {
            get {
                return ResourceManager.GetString("NoNamedSubset", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string NoneGroups {
            get {
                return ResourceManager.GetString("NoneGroups", resourceCulture);
            }
        }
        
        public static string NoneUsers {
            get {
                return ResourceManager.GetString("NoneUsers", resourceCulture);
            }
        }
        
        public static string NoNextOpenDocCountOpenTabs0 {
            get {
                return ResourceManager.GetString("NoNextOpenDocCountOpenTabs0", resourceCulture);
            }
        }
        
        public static string NonLeaves {
            get {
                return ResourceManager.GetString("NonLeaves", resourceCulture);
            }
        }
        
        public static string NonPageForSetPageExists {
            get {
                return ResourceManager.GetString("NonPageForSetPageExists", resourceCulture);
            }
        }
        
        public static string NoObject1 {
            get {
                return ResourceManager.GetString("NoObject1", resourceCulture);
            }
        }
        
        public static string NoObjecte4Target {
            get {
                return ResourceManager.GetString("NoObjecte4Target", resourceCulture);
            }
        }
        
        public static string NoOpenDocMaxOne {
            get {
                return ResourceManager.GetString("NoOpenDocMaxOne", resourceCulture);
            }
        }
        
        public static string NoOtherProjectAvailable {
            get {
                return ResourceManager.GetString("NoOtherProjectAvailable", resourceCulture);
            }
        }
        
        public static string NoParameters {
            get {
                return ResourceManager.GetString("NoParameters", resourceCulture);
            }
        }
        
        public static string NoPlanDef {
            get {
                return ResourceManager.GetString("NoPlanDef", resourceCulture);
            }
        }
        
        public static string NoPlannerRight {
            get {
                return ResourceManager.GetString("NoPlannerRight", resourceCulture);
            }
        }
        
        public static string NoPowerUserRole {
            get {
                return ResourceManager.GetString("NoPowerUserRole", resourceCulture);
            }
        }
        
        public static string NoPrevOpenDocCountOpenTabs0 {
            get {
                return ResourceManager.GetString("NoPrevOpenDocCountOpenTabs0", resourceCulture);
            }
        }
        
        public static string NoProjectsToSort {
            get {
                return ResourceManager.GetString("NoProjectsToSort", resourceCulture);
            }
        }
        
        public static string NoRestartWarning {
            get {
                return ResourceManager.GetString("NoRestartWarning", resourceCulture);
            }
        }
        
        public static string NoRightToCreatePublicDocuments {
            get {
                return ResourceManager.GetString("NoRightToCreatePublicDocuments", resourceCulture);
            }
        }
        
        public static string Normal {
            get {
                return ResourceManager.GetString("Normal", resourceCulture);
            }
        }
        
        public static string NoRotateDataLabels {
            get {
                return ResourceManager.GetString("NoRotateDataLabels", resourceCulture);
            }
        }
        
        public static string NoRowFormatsOnTemplates {
            get {
                return ResourceManager.GetString("NoRowFormatsOnTemplates", resourceCulture);
            }
        }
        
        public static string NoScript1 {
            get {
                return ResourceManager.GetString("NoScript1", resourceCulture);
            }
        }
        
        public static string NoScript3 {
            get {
                return ResourceManager.GetString("NoScript3", resourceCulture);
            }
        }
        
        public static string NoScript4 {
            get {
                return ResourceManager.GetString("NoScript4", resourceCulture);
            }
        }
        
        public static string NoServer {
            get {
                return ResourceManager.GetString("NoServer", resourceCulture);
            }
        }
        
        public static string NoSyncDimComboboxTooltip {
            get {
                return ResourceManager.GetString("NoSyncDimComboboxTooltip", resourceCulture);
            }
        }
        
        public static string NoTableRightAskAdmin {
            get {
                return ResourceManager.GetString("NoTableRightAskAdmin", resourceCulture);
            }
        }
        
        public static string NotAllowedPageAttribute {
            get {
                return ResourceManager.GetString("NotAllowedPageAttribute", resourceCulture);
            }
        }
        
        public static string NoTargetFound {
            get {
                return ResourceManager.GetString("NoTargetFound", resourceCulture);
            }
        }
        
        public static string NotCompiled {
            get {
                return ResourceManager.GetString("NotCompiled", resourceCulture);
            }
        }
        
        public static string NotContains {
            get {
                return ResourceManager.GetString("NotContains", resourceCulture);
            }
        }
        
        public static string NotEndsWith {
            get {
                return ResourceManager.GetString("NotEndsWith", resourceCulture);
            }
        }
        
        public static string NotEquals {
            get {
                return ResourceManager.GetString("NotEquals", resourceCulture);
            }
        }
        
        public static string NotForRelational {
            get {
                return ResourceManager.GetString("NotForRelational", resourceCulture);
            }
        }
        
        public static string NotFound {
            get {
                return ResourceManager.GetString("NotFound", resourceCulture);
            }
        }
        
        public static string NotFoundPrintDefName {
            get {
                return ResourceManager.GetString("NotFoundPrintDefName", resourceCulture);
            }
        }
        
        public static string NoThemeAvailable {
            get {
                return ResourceManager.GetString("NoThemeAvailable", resourceCulture);
            }
        }
        
        public static string NoThemeSelected {
            get {
                return ResourceManager.GetString("NoThemeSelected", resourceCulture);
            }
        }
        
        public static string NotInstalled {
            get {
                return ResourceManager.GetString("NotInstalled", resourceCulture);
            }
        }
        
        public static string NotInstalledExcel {
            get {
                return ResourceManager.GetString("NotInstalledExcel", resourceCulture);
            }
        }
        
        public static string NotLoadedPages {
            get {
                return ResourceManager.GetString("NotLoadedPages", resourceCulture);
            }
        }
        
        public static string NotPossibleDoc {
            get {
                return ResourceManager.GetString("NotPossibleDoc", resourceCulture);
            }
        }
        
        public static string NotValidScript {
            get {
                return ResourceManager.GetString("NotValidScript", resourceCulture);
            }
        }
        
        public static string NotYetImplemented {
            get {
                return ResourceManager.GetString("NotYetImplemented", resourceCulture);
            }
        }
        
        public static string NoValidAdressesCnt {
            get {
                return ResourceManager.GetString("NoValidAdressesCnt", resourceCulture);
            }
        }
        
        public static string NoValidForPrimaryDbPleaseSelectSecondDbUser {
            get {
                return ResourceManager.GetString("NoValidForPrimaryDbPleaseSelectSecondDbUser", resourceCulture);
            }
        }
        
        public static string NoXylonaRightAskAdmin {
            get {
                return ResourceManager.GetString("NoXylonaRightAskAdmin", resourceCulture);
            }
        }
        
        public static string NoYearOffsetForDest {
            get {
                return ResourceManager.GetString("NoYearOffsetForDest", resourceCulture);
            }
        }
        
        public static string NumberCubesData {
            get {
                return ResourceManager.GetString("NumberCubesData", resourceCulture);
            }
        }
        
        public static string NumberCubesText {
            get {
                return ResourceManager.GetString("NumberCubesText", resourceCulture);
            }
        }
        
        public static string NumberFixedRows {
            get {
                return ResourceManager.GetString("NumberFixedRows", resourceCulture);
            }
        }
        
        public static string NumberFormat {
            get {
                return ResourceManager.GetString("NumberFormat", resourceCulture);
            }
        }
        
        public static string NumberFormatPosition {
            get {
                return ResourceManager.GetString("NumberFormatPosition", resourceCulture);
            }
        }
        
        public static string NumberFormatString {
            get {
                return ResourceManager.GetString("NumberFormatString", resourceCulture);
            }
        }
        
        public static string NumberMapRangesTooltip {
            get {
                return ResourceManager.GetString("NumberMapRangesTooltip", resourceCulture);
            }
        }
        
        public static string NumberOfFixedColumns {
            get {
                return ResourceManager.GetString("NumberOfFixedColumns", resourceCulture);
            }
        }
        
        public static string NumberViewNodes {
            get {
                return ResourceManager.GetString("NumberViewNodes", resourceCulture);
            }
        }
        
        public static string ObjChangedPos {
            get {
                return ResourceManager.GetString("ObjChangedPos", resourceCulture);
            }
        }
        
        public static string Object {
            get {
                return ResourceManager.GetString("Object", resourceCulture);
            }
        }
        
        public static string ObjectNamesRequiredForVBScripts {
            get {
                return ResourceManager.GetString("ObjectNamesRequiredForVBScripts", resourceCulture);
            }
        }
        
        public static string ObjectPasteError {
            get {
                return ResourceManager.GetString("ObjectPasteError", resourceCulture);
            }
        }
        
        public static string ObjectProperties {
            get {
                return ResourceManager.GetString("ObjectProperties", resourceCulture);
            }
        }
        
        public static string Objects {
            get {
                return ResourceManager.GetString("Objects", resourceCulture);
            }
        }
        
        public static string ObjectsNeedFilledDataset {
            get {
                return ResourceManager.GetString("ObjectsNeedFilledDataset", resourceCulture);
            }
        }
        
        public static string ObjectsNeedFilledDatasetTooltip {
            get {
                return ResourceManager.GetString("ObjectsNeedFilledDatasetTooltip", resourceCulture);
            }
        }
        
        public static string ObjectsSeparated {
            get {
                return ResourceManager.GetString("ObjectsSeparated", resourceCulture);
            }
        }
        
        public static string ObjectWithDeletedTemplate {
            get {
                return ResourceManager.GetString("ObjectWithDeletedTemplate", resourceCulture);
            }
        }
        
        public static string ObjectWithoutValidElements {
            get {
                return ResourceManager.GetString("ObjectWithoutValidElements", resourceCulture);
            }
        }
        
        public static string ObjExportNotFound {
            get {
                return ResourceManager.GetString("ObjExportNotFound", resourceCulture);
            }
        }
        
        public static string ObjMoved {
            get {
                return ResourceManager.GetString("ObjMoved", resourceCulture);
            }
        }
        
        public static string ObjRenamedLower {
            get {
                return ResourceManager.GetString("ObjRenamedLower", resourceCulture);
            }
        }
        
        public static string ObsoletSearch {
            get {
                return ResourceManager.GetString("ObsoletSearch", resourceCulture);
            }
        }
        
        public static string Offset {
            get {
                return ResourceManager.GetString("Offset", resourceCulture);
            }
        }
        
        public static string OffsetColumns {
            get {
                return ResourceManager.GetString("OffsetColumns", resourceCulture);
            }
        }
        
        public static string OffsetRows {
            get {
                return ResourceManager.GetString("OffsetRows", resourceCulture);
            }
        }
        
        public static string OffsetYear {
            get {
                return ResourceManager.GetString("OffsetYear", resourceCulture);
            }
        }
        
        public static string ok {
            get {
                return ResourceManager.GetString("ok", resourceCulture);
            }
        }
        
        public static string OkConnTest {
            get {
                return ResourceManager.GetString("OkConnTest", resourceCulture);
            }
        }
        
        public static string OkServertest {
            get {
                return ResourceManager.GetString("OkServertest", resourceCulture);
            }
        }
        
        public static string OkServertestPort {
            get {
                return ResourceManager.GetString("OkServertestPort", resourceCulture);
            }
        }
        
        public static string Olap {
            get {
                return ResourceManager.GetString("Olap", resourceCulture);
            }
        }
        
        public static string OlapImport {
            get {
                return ResourceManager.GetString("OlapImport", resourceCulture);
            }
        }
        
        public static string OlapImportError {
            get {
                return ResourceManager.GetString("OlapImportError", resourceCulture);
            }
        }
        
        public static string OlapImportOK {
            get {
                return ResourceManager.GetString("OlapImportOK", resourceCulture);
            }
        }
        
        public static string OneCol {
            get {
                return ResourceManager.GetString("OneCol", resourceCulture);
            }
        }
        
        public static string OneRow {
            get {
                return ResourceManager.GetString("OneRow", resourceCulture);
            }
        }
        
        public static string OneWeitereElemente {
            get {
                return ResourceManager.GetString("OneWeitereElemente", resourceCulture);
            }
        }
        
        public static string OneWeitereElementeCube {
            get {
                return ResourceManager.GetString("OneWeitereElementeCube", resourceCulture);
            }
        }
        
        public static string OneWorksheet {
            get {
                return ResourceManager.GetString("OneWorksheet", resourceCulture);
            }
        }
        
        public static string OnlySyreVoBaseGroup {
            get {
                return ResourceManager.GetString("OnlySyreVoBaseGroup", resourceCulture);
            }
        }
        
        public static string OnlyOneLayoutRowPossible {
            get {
                return ResourceManager.GetString("OnlyOneLayoutRowPossible", resourceCulture);
            }
        }
        
        public static string OnlyRelationalCsv {
            get {
                return ResourceManager.GetString("OnlyRelationalCsv", resourceCulture);
            }
        }
        
        public static string OnlySelected {
            get {
                return ResourceManager.GetString("OnlySelected", resourceCulture);
            }
        }
        
        public static string Onlyspacesarenotallowedasname {
            get {
                return ResourceManager.GetString("Onlyspacesarenotallowedasname", resourceCulture);
            }
        }
        
        public static string OnlyWithAdmin {
            get {
                return ResourceManager.GetString("OnlyWithAdmin", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OpenChanges {
            get {
                return ResourceManager.GetString("OpenChanges", resourceCulture);
            }
        }
        
        public static string OpenDocumentAfterImport {
            get {
                return ResourceManager.GetString("OpenDocumentAfterImport", resourceCulture);
            }
        }
        
        public static string OpenExplorer {
            get {
                return ResourceManager.GetString("OpenExplorer", resourceCulture);
            }
        }
        
        public static string OpenFileDialog {
            get {
                return ResourceManager.GetString("OpenFileDialog", resourceCulture);
            }
        }
        
        public static string OpenLogfile {
            get {
                return ResourceManager.GetString("OpenLogfile", resourceCulture);
            }
        }
        
        public static string OpenLogFileEditor {
            get {
                return ResourceManager.GetString("OpenLogFileEditor", resourceCulture);
            }
        }
        
        public static string OpenMetaDataDialog {
            get {
                return ResourceManager.GetString("OpenMetaDataDialog", resourceCulture);
            }
        }
        
        public static string OpenMetaInfosDialog {
            get {
                return ResourceManager.GetString("OpenMetaInfosDialog", resourceCulture);
            }
        }
        
        public static string OpenMultiSelectionDialog {
            get {
                return ResourceManager.GetString("OpenMultiSelectionDialog", resourceCulture);
            }
        }
        
        public static string OpenNamedSubset {
            get {
                return ResourceManager.GetString("OpenNamedSubset", resourceCulture);
            }
        }
        
        public static string OpenProtocol {
            get {
                return ResourceManager.GetString("OpenProtocol", resourceCulture);
            }
        }
        
        public static string OpenQuery {
            get {
                return ResourceManager.GetString("OpenQuery", resourceCulture);
            }
        }
        
        public static string OpenSettings {
            get {
                return ResourceManager.GetString("OpenSettings", resourceCulture);
            }
        }
        
        public static string OpenSidebarWithDocument {
            get {
                return ResourceManager.GetString("OpenSidebarWithDocument", resourceCulture);
            }
        }
        
        public static string OpenSubsetForViewNodeSelection {
            get {
                return ResourceManager.GetString("OpenSubsetForViewNodeSelection", resourceCulture);
            }
        }
        
        public static string OpenSupportHelper {
            get {
                return ResourceManager.GetString("OpenSupportHelper", resourceCulture);
            }
        }
        
        public static string Openurl {
            get {
                return ResourceManager.GetString("Openurl", resourceCulture);
            }
        }
        
        public static string OperatorenUndControllzeichen {
            get {
                return ResourceManager.GetString("OperatorenUndControllzeichen", resourceCulture);
            }
        }
        
        public static string Optimisation {
            get {
                return ResourceManager.GetString("Optimisation", resourceCulture);
            }
        }
        
        public static string OptimiseHiddenLANRAVANObjects {
            get {
                return ResourceManager.GetString("OptimiseHiddenLANRAVANObjects", resourceCulture);
            }
        }
        
        public static string OptimiseHiddenLANRAVANObjectsTooltip {
            get {
                return ResourceManager.GetString("OptimiseHiddenLANRAVANObjectsTooltip", resourceCulture);
            }
        }
        
        public static string OptimizeBase {
            get {
                return ResourceManager.GetString("OptimizeBase", resourceCulture);
            }
        }
        
        public static string OptimizeBaseVariable {
            get {
                return ResourceManager.GetString("OptimizeBaseVariable", resourceCulture);
            }
        }
        
        public static string Option {
            get {
                return ResourceManager.GetString("Option", resourceCulture);
            }
        }
        
        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        
        public static string OptionsDotDotDot {
            get {
                return ResourceManager.GetString("OptionsDotDotDot", resourceCulture);
            }
        }
        
        public static string Or {
            get {
                return ResourceManager.GetString("Or", resourceCulture);
            }
        }
        
        public static string Order {
            get {
                return ResourceManager.GetString("Order", resourceCulture);
            }
        }
        
        public static string OrderDotDotDot {
            get {
                return ResourceManager.GetString("OrderDotDotDot", resourceCulture);
            }
        }
        
        public static string OrderList {
            get {
                return ResourceManager.GetString("OrderList", resourceCulture);
            }
        }
        
        public static string OrderPlannerAction {
            get {
                return ResourceManager.GetString("OrderPlannerAction", resourceCulture);
            }
        }
        
        public static string OrgDocName {
            get {
                return ResourceManager.GetString("OrgDocName", resourceCulture);
            }
        }
        
        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        
        public static string OtherActions {
            get {
                return ResourceManager.GetString("OtherActions", resourceCulture);
            }
        }
        
        public static string OtherElements {
            get {
                return ResourceManager.GetString("OtherElements", resourceCulture);
            }
        }
        
        public static string OtherElementsDotDotDot {
            get {
                return ResourceManager.GetString("OtherElementsDotDotDot", resourceCulture);
            }
        }
        
        public static string OtherElementsFixed {
            get {
                return ResourceManager.GetString("OtherElementsFixed", resourceCulture);
            }
        }
        
        public static string OtherMembers {
            get {
                return ResourceManager.GetString("OtherMembers", resourceCulture);
            }
        }
        
        public static string Others {
            get {
                return ResourceManager.GetString("Others", resourceCulture);
            }
        }
        
        public static string OthersRowItems {
            get {
                return ResourceManager.GetString("OthersRowItems", resourceCulture);
            }
        }
        
        public static string Outdent {
            get {
                return ResourceManager.GetString("Outdent", resourceCulture);
            }
        }
        
        public static string OutliningMarginVisible {
            get {
                return ResourceManager.GetString("OutliningMarginVisible", resourceCulture);
            }
        }
        
        public static string OutputFolder {
            get {
                return ResourceManager.GetString("OutputFolder", resourceCulture);
            }
        }
        
        public static string OverrideConnectionListServer {
            get {
                return ResourceManager.GetString("OverrideConnectionListServer", resourceCulture);
            }
        }
        
        public static string OverrideDashboardPage {
            get {
                return ResourceManager.GetString("OverrideDashboardPage", resourceCulture);
            }
        }
        
        public static string OverrideExistingSubset {
            get {
                return ResourceManager.GetString("OverrideExistingSubset", resourceCulture);
            }
        }
        
        public static string OverrideExistingSubsetForGroup {
            get {
                return ResourceManager.GetString("OverrideExistingSubsetForGroup", resourceCulture);
            }
        }
        
        public static string OverrideSubsetTooltip {
            get {
                return ResourceManager.GetString("OverrideSubsetTooltip", resourceCulture);
            }
        }
        
        public static string OverwriteSourceCodeForPage {
            get {
                return ResourceManager.GetString("OverwriteSourceCodeForPage", resourceCulture);
            }
        }
        
        public static string P0Bottom {
            get {
                return ResourceManager.GetString("P0Bottom", resourceCulture);
            }
        }
        
        public static string P0Down {
            get {
                return ResourceManager.GetString("P0Down", resourceCulture);
            }
        }
        
        public static string P0P1PleaseSaveOrDiscard {
            get {
                return ResourceManager.GetString("P0P1PleaseSaveOrDiscard", resourceCulture);
            }
        }
        
        public static string P0PleaseSaveOrDiscard {
            get {
                return ResourceManager.GetString("P0PleaseSaveOrDiscard", resourceCulture);
            }
        }
        
        public static string P0RowsP1Cols {
            get {
                return ResourceManager.GetString("P0RowsP1Cols", resourceCulture);
            }
        }
        
        public static string P0Top {
            get {
                return ResourceManager.GetString("P0Top", resourceCulture);
            }
        }
        
        public static string P0Up {
            get {
                return ResourceManager.GetString("P0Up", resourceCulture);
            }
        }
        
        public static string Page {
            get {
                return ResourceManager.GetString("Page", resourceCulture);
            }
        }
        
        public static string PageCanNotBeRemoved {
            get {
                return ResourceManager.GetString("PageCanNotBeRemoved", resourceCulture);
            }
        }
        
        public static string Pagecannotberemoved_ {
            get {
                return ResourceManager.GetString("Pagecannotberemoved!", resourceCulture);
            }
        }
        
        public static string PageCommentExt {
            get {
                return ResourceManager.GetString("PageCommentExt", resourceCulture);
            }
        }
        
        public static string PageCommentTooltip {
            get {
                return ResourceManager.GetString("PageCommentTooltip", resourceCulture);
            }
        }
        
        public static string Pagecouldnotbeimported_ {
            get {
                return ResourceManager.GetString("Pagecouldnotbeimported:", resourceCulture);
            }
        }
        
        public static string PageDisabling {
            get {
                return ResourceManager.GetString("PageDisabling", resourceCulture);
            }
        }
        
        public static string PageDisablingAdd {
            get {
                return ResourceManager.GetString("PageDisablingAdd", resourceCulture);
            }
        }
        
        public static string PageDisablingRemove {
            get {
                return ResourceManager.GetString("PageDisablingRemove", resourceCulture);
            }
        }
        
        public static string PageHistory {
            get {
                return ResourceManager.GetString("PageHistory", resourceCulture);
            }
        }
        
        public static string PageHistoryTooltip {
            get {
                return ResourceManager.GetString("PageHistoryTooltip", resourceCulture);
            }
        }
        
        public static string PageInvisibility {
            get {
                return ResourceManager.GetString("PageInvisibility", resourceCulture);
            }
        }
        
        public static string PageInvisibilityAdd {
            get {
                return ResourceManager.GetString("PageInvisibilityAdd", resourceCulture);
            }
        }
        
        public static string PageInvisibilityRemove {
            get {
                return ResourceManager.GetString("PageInvisibilityRemove", resourceCulture);
            }
        }
        
        public static string Pagename__0__isreserved_Pleasechangethepagename_ {
            get {
                return ResourceManager.GetString("Pagename'{0}'isreserved.Pleasechangethepagename!", resourceCulture);
            }
        }
        
        public static string PageNameChangeVBScripsWarning {
            get {
                return ResourceManager.GetString("PageNameChangeVBScripsWarning", resourceCulture);
            }
        }
        
        public static string pageNameForHistoryNotProvided {
            get {
                return ResourceManager.GetString("pageNameForHistoryNotProvided", resourceCulture);
            }
        }
        
        public static string Pagenamemustbenonemptyandhastobeginwithaletter_ {
            get {
                return ResourceManager.GetString("Pagenamemustbenonemptyandhastobeginwithaletter!", resourceCulture);
            }
        }
        
        public static string PageNotFound {
            get {
                return ResourceManager.GetString("PageNotFound", resourceCulture);
            }
        }
        
        public static string PageNotRead {
            get {
                return ResourceManager.GetString("PageNotRead", resourceCulture);
            }
        }
        
        public static string PageProperties {
            get {
                return ResourceManager.GetString("PageProperties", resourceCulture);
            }
        }
        
        public static string Pages {
            get {
                return ResourceManager.GetString("Pages", resourceCulture);
            }
        }
        
        public static string PagesComboBoxTooltip {
            get {
                return ResourceManager.GetString("PagesComboBoxTooltip", resourceCulture);
            }
        }
        
        public static string PageScript {
            get {
                return ResourceManager.GetString("PageScript", resourceCulture);
            }
        }
        
        public static string PageScriptDotDotDot {
            get {
                return ResourceManager.GetString("PageScriptDotDotDot", resourceCulture);
            }
        }
        
        public static string PageScriptEditObjectsNameCollision {
            get {
                return ResourceManager.GetString("PageScriptEditObjectsNameCollision", resourceCulture);
            }
        }
        
        public static string PageScriptTooltip {
            get {
                return ResourceManager.GetString("PageScriptTooltip", resourceCulture);
            }
        }
        
        public static string PageSelection {
            get {
                return ResourceManager.GetString("PageSelection", resourceCulture);
            }
        }
        
        public static string PagesOfCurrentProject {
            get {
                return ResourceManager.GetString("PagesOfCurrentProject", resourceCulture);
            }
        }
        
        public static string PagesOverview {
            get {
                return ResourceManager.GetString("PagesOverview", resourceCulture);
            }
        }
        
        public static string PageWithoutScript {
            get {
                return ResourceManager.GetString("PageWithoutScript", resourceCulture);
            }
        }
        
        public static string Pagewiththisnamedoesalreadyexist_ {
            get {
                return ResourceManager.GetString("Pagewiththisnamedoesalreadyexist!", resourceCulture);
            }
        }
        
        public static string PaletteComboBox {
            get {
                return ResourceManager.GetString("PaletteComboBox", resourceCulture);
            }
        }
        
        public static string PaletteStandard {
            get {
                return ResourceManager.GetString("PaletteStandard", resourceCulture);
            }
        }
        
        public static string PalleteWindowsColors {
            get {
                return ResourceManager.GetString("PalleteWindowsColors", resourceCulture);
            }
        }
        
        public static string Param {
            get {
                return ResourceManager.GetString("Param", resourceCulture);
            }
        }
        
        public static string ParameterIncorrext {
            get {
                return ResourceManager.GetString("ParameterIncorrext", resourceCulture);
            }
        }
        
        public static string ParameterMissing {
            get {
                return ResourceManager.GetString("ParameterMissing", resourceCulture);
            }
        }
        
        public static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PasswortdarfnichtleerseinNew1 {
            get {
                return ResourceManager.GetString("PasswortdarfnichtleerseinNew1", resourceCulture);
            }
        }
        
        public static string PasswortdarfnichtleerseinNew2 {
            get {
                return ResourceManager.GetString("PasswortdarfnichtleerseinNew2", resourceCulture);
            }
        }
        
        public static string PasswortdarfnichtleerseinOld {
            get {
                return ResourceManager.GetString("PasswortdarfnichtleerseinOld", resourceCulture);
            }
        }
        
        public static string PasswortundWiederholungsindnichtidentisch {
            get {
                return ResourceManager.GetString("PasswortundWiederholungsindnichtidentisch", resourceCulture);
            }
        }
        
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        public static string PasteActionTooltip {
            get {
                return ResourceManager.GetString("PasteActionTooltip", resourceCulture);
            }
        }
    }
}
