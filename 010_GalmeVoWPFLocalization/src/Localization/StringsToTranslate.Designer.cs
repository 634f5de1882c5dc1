namespace GalmeVo.WPF.Localization.Localization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class StringsToTranslate {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringsToTranslate() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GalmeVo.WPF.Localization.Localization.StringsToTranslate", typeof(StringsToTranslate).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string _0_name__1__containsinvalidcharacters_Namechangedto__2__ {
            get {
                return ResourceManager.GetString("{0}name\'{1}\'containsinvalidcharacters.Namechangedto\'{2}\'", resourceCulture);
            }
        }

        public static string _1er {
            get {
                return ResourceManager.GetString("_1er", resourceCulture);
            }
        }

        public static string _2er {
            get {
                return ResourceManager.GetString("_2er", resourceCulture);
            }
        }

        public static string _2erHorizontal {
            get {
                return ResourceManager.GetString("_2erHorizontal", resourceCulture);
            }
        }

        public static string _2erVertical {
            get {
                return ResourceManager.GetString("_2erVertical", resourceCulture);
            }
        }

        public static string _3er {
            get {
                return ResourceManager.GetString("_3er", resourceCulture);
            }
        }

        public static string _4er {
            get {
                return ResourceManager.GetString("_4er", resourceCulture);
            }
        }

        public static string _5er {
            get {
                return ResourceManager.GetString("_5er", resourceCulture);
            }
        }

        public static string _6er {
            get {
                return ResourceManager.GetString("_6er", resourceCulture);
            }
        }

        public static string Abbrechen {
            get {
                return ResourceManager.GetString("Abbrechen", resourceCulture);
            }
        }

        public static string ABC_ABCD_Analysis {
            get {
                return ResourceManager.GetString("ABC_ABCD_Analysis", resourceCulture);
            }
        }

        public static string ABCAnalysis {
            get {
                return ResourceManager.GetString("ABCAnalysis", resourceCulture);
            }
        }

        public static string AbcClassAPercentage {
            get {
                return ResourceManager.GetString("AbcClassAPercentage", resourceCulture);
            }
        }

        public static string AbcClassBPercentage {
            get {
                return ResourceManager.GetString("AbcClassBPercentage", resourceCulture);
            }
        }

        public static string AbcClassCPercentage {
            get {
                return ResourceManager.GetString("AbcClassCPercentage", resourceCulture);
            }
        }

        public static string AbcClassDPercentage {
            get {
                return ResourceManager.GetString("AbcClassDPercentage", resourceCulture);
            }
        }

        public static string Abort {
            get {
                return ResourceManager.GetString("Abort", resourceCulture);
            }
        }

        public static string AboutLine1 {
            get {
                return ResourceManager.GetString("AboutLine1", resourceCulture);
            }
        }

        public static string AboutLine2 {
            get {
                return ResourceManager.GetString("AboutLine2", resourceCulture);
            }
        }

        public static string AboutStarlightPlus {
            get {
                return ResourceManager.GetString("AboutStarlightPlus", resourceCulture);
            }
        }

        public static string Absolut {
            get {
                return ResourceManager.GetString("Absolut", resourceCulture);
            }
        }

        public static string AbsoluteAbweichung {
            get {
                return ResourceManager.GetString("AbsoluteAbweichung", resourceCulture);
            }
        }

        public static string AbsolutWert {
            get {
                return ResourceManager.GetString("AbsolutWert", resourceCulture);
            }
        }

        public static string AbsolutwerteUebernehmen {
            get {
                return ResourceManager.GetString("AbsolutwerteUebernehmen", resourceCulture);
            }
        }

        public static string Accept {
            get {
                return ResourceManager.GetString("Accept", resourceCulture);
            }
        }

        public static string AcceptChanges {
            get {
                return ResourceManager.GetString("AcceptChanges", resourceCulture);
            }
        }

        public static string AchievementLevelWarning {
            get {
                return ResourceManager.GetString("AchievementLevelWarning", resourceCulture);
            }
        }

        public static string ActDeferIsHandled {
            get {
                return ResourceManager.GetString("ActDeferIsHandled", resourceCulture);
            }
        }

        public static string ActDeferIsHandledTooltip {
            get {
                return ResourceManager.GetString("ActDeferIsHandledTooltip", resourceCulture);
            }
        }

        public static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }

        public static string ActionAlreadyPresent {
            get {
                return ResourceManager.GetString("ActionAlreadyPresent", resourceCulture);
            }
        }

        public static string ActionDefinitionCols {
            get {
                return ResourceManager.GetString("ActionDefinitionCols", resourceCulture);
            }
        }

        public static string ActionDefinitionRows {
            get {
                return ResourceManager.GetString("ActionDefinitionRows", resourceCulture);
            }
        }

        public static string ActionId {
            get {
                return ResourceManager.GetString("ActionId", resourceCulture);
            }
        }

        public static string ActionIdTooltip {
            get {
                return ResourceManager.GetString("ActionIdTooltip", resourceCulture);
            }
        }

        public static string ActionList {
            get {
                return ResourceManager.GetString("ActionList", resourceCulture);
            }
        }

        public static string ActionListMissing {
            get {
                return ResourceManager.GetString("ActionListMissing", resourceCulture);
            }
        }

        public static string ActionListNotExist {
            get {
                return ResourceManager.GetString("ActionListNotExist", resourceCulture);
            }
        }

        public static string ActionListNotProvided {
            get {
                return ResourceManager.GetString("ActionListNotProvided", resourceCulture);
            }
        }

        public static string ActionName {
            get {
                return ResourceManager.GetString("ActionName", resourceCulture);
            }
        }

        public static string ActionNotAllowedWithRelationalTable {
            get {
                return ResourceManager.GetString("ActionNotAllowedWithRelationalTable", resourceCulture);
            }
        }

        public static string ActionNotAllowedWithUltimate {
            get {
                return ResourceManager.GetString("ActionNotAllowedWithUltimate", resourceCulture);
            }
        }

        public static string ActionQuickAccess {
            get {
                return ResourceManager.GetString("ActionQuickAccess", resourceCulture);
            }
        }

        public static string Actions {
            get {
                return ResourceManager.GetString("Actions", resourceCulture);
            }
        }

        public static string ActionsChanged {
            get {
                return ResourceManager.GetString("ActionsChanged", resourceCulture);
            }
        }

        public static string ActionType {
            get {
                return ResourceManager.GetString("ActionType", resourceCulture);
            }
        }

        public static string Activate {
            get {
                return ResourceManager.GetString("Activate", resourceCulture);
            }
        }

        public static string ActivateAdditionalScriptCompilation {
            get {
                return ResourceManager.GetString("ActivateAdditionalScriptCompilation", resourceCulture);
            }
        }

        public static string ActivateAdditionalScriptCompilationTooltip {
            get {
                return ResourceManager.GetString("ActivateAdditionalScriptCompilationTooltip", resourceCulture);
            }
        }

        public static string ActivateColumnSorting {
            get {
                return ResourceManager.GetString("ActivateColumnSorting", resourceCulture);
            }
        }

        public static string ActivateColumnSortingTableOptions {
            get {
                return ResourceManager.GetString("ActivateColumnSortingTableOptions", resourceCulture);
            }
        }

        public static string ActivateCommentFunctionalityForCube {
            get {
                return ResourceManager.GetString("ActivateCommentFunctionalityForCube", resourceCulture);
            }
        }

        public static string Activated {
            get {
                return ResourceManager.GetString("Activated", resourceCulture);
            }
        }

        public static string ActivatedTooltip {
            get {
                return ResourceManager.GetString("ActivatedTooltip", resourceCulture);
            }
        }

        public static string ActivateFilterForElementColumn {
            get {
                return ResourceManager.GetString("ActivateFilterForElementColumn", resourceCulture);
            }
        }

        public static string ActivateFilterForElementColumns {
            get {
                return ResourceManager.GetString("ActivateFilterForElementColumns", resourceCulture);
            }
        }

        public static string ActivateFilterForFirstColumn {
            get {
                return ResourceManager.GetString("ActivateFilterForFirstColumn", resourceCulture);
            }
        }

        public static string ActivateFilterForOtherColumns {
            get {
                return ResourceManager.GetString("ActivateFilterForOtherColumns", resourceCulture);
            }
        }

        public static string ActivateHierarchy {
            get {
                return ResourceManager.GetString("ActivateHierarchy", resourceCulture);
            }
        }

        public static string ActivateInput {
            get {
                return ResourceManager.GetString("ActivateInput", resourceCulture);
            }
        }

        public static string ActivateLogLevel {
            get {
                return ResourceManager.GetString("ActivateLogLevel", resourceCulture);
            }
        }

        public static string ActivatePreview {
            get {
                return ResourceManager.GetString("ActivatePreview", resourceCulture);
            }
        }

        public static string ActivateScripts {
            get {
                return ResourceManager.GetString("ActivateScripts", resourceCulture);
            }
        }

        public static string ActivateScriptsTooltip {
            get {
                return ResourceManager.GetString("ActivateScriptsTooltip", resourceCulture);
            }
        }

        public static string ActivateTrafficLights {
            get {
                return ResourceManager.GetString("ActivateTrafficLights", resourceCulture);
            }
        }

        public static string ActivateUltimateDefinition {
            get {
                return ResourceManager.GetString("ActivateUltimateDefinition", resourceCulture);
            }
        }

        public static string ActivateUpdateCheck {
            get {
                return ResourceManager.GetString("ActivateUpdateCheck", resourceCulture);
            }
        }

        public static string ActiveCell {
            get {
                return ResourceManager.GetString("ActiveCell", resourceCulture);
            }
        }

        public static string ActiveOffset {
            get {
                return ResourceManager.GetString("ActiveOffset", resourceCulture);
            }
        }

        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }

        public static string AddAction {
            get {
                return ResourceManager.GetString("AddAction", resourceCulture);
            }
        }

        public static string AddActionButton {
            get {
                return ResourceManager.GetString("AddActionButton", resourceCulture);
            }
        }

        public static string AddActionDotDot {
            get {
                return ResourceManager.GetString("AddActionDotDot", resourceCulture);
            }
        }

        public static string AddCallAdHocTooltip {
            get {
                return ResourceManager.GetString("AddCallAdHocTooltip", resourceCulture);
            }
        }

        public static string AddChangeAllSlicersTooltip {
            get {
                return ResourceManager.GetString("AddChangeAllSlicersTooltip", resourceCulture);
            }
        }

        public static string AddDocument {
            get {
                return ResourceManager.GetString("AddDocument", resourceCulture);
            }
        }

        public static string AddDocumentDotDotDot {
            get {
                return ResourceManager.GetString("AddDocumentDotDotDot", resourceCulture);
            }
        }

        public static string AddElement {
            get {
                return ResourceManager.GetString("AddElement", resourceCulture);
            }
        }

        public static string AddElementTooltip {
            get {
                return ResourceManager.GetString("AddElementTooltip", resourceCulture);
            }
        }

        public static string AddEntryToolTip {
            get {
                return ResourceManager.GetString("AddEntryToolTip", resourceCulture);
            }
        }

        public static string AddExistsDotDot {
            get {
                return ResourceManager.GetString("AddExistsDotDot", resourceCulture);
            }
        }

        public static string AddExistsGraphTooltip {
            get {
                return ResourceManager.GetString("AddExistsGraphTooltip", resourceCulture);
            }
        }

        public static string AddExistsMapTooltip {
            get {
                return ResourceManager.GetString("AddExistsMapTooltip", resourceCulture);
            }
        }

        public static string AddExistsTableTooltip {
            get {
                return ResourceManager.GetString("AddExistsTableTooltip", resourceCulture);
            }
        }

        public static string AddExistsTachoTooltip {
            get {
                return ResourceManager.GetString("AddExistsTachoTooltip", resourceCulture);
            }
        }

        public static string AddExportToExcelTooltip {
            get {
                return ResourceManager.GetString("AddExportToExcelTooltip", resourceCulture);
            }
        }

        public static string AddFavorite {
            get {
                return ResourceManager.GetString("AddFavorite", resourceCulture);
            }
        }

        public static string AddFontToolTip {
            get {
                return ResourceManager.GetString("AddFontToolTip", resourceCulture);
            }
        }

        public static string AdditionalTitle {
            get {
                return ResourceManager.GetString("AdditionalTitle", resourceCulture);
            }
        }

        public static string AdditionalVisibilityTheme {
            get {
                return ResourceManager.GetString("AdditionalVisibilityTheme", resourceCulture);
            }
        }

        public static string AddLevel {
            get {
                return ResourceManager.GetString("AddLevel", resourceCulture);
            }
        }

        public static string AddLevelButtonToolTip {
            get {
                return ResourceManager.GetString("AddLevelButtonToolTip", resourceCulture);
            }
        }

        public static string AddLinkedMapFiles {
            get {
                return ResourceManager.GetString("AddLinkedMapFiles", resourceCulture);
            }
        }

        public static string AddLogoutTooltip {
            get {
                return ResourceManager.GetString("AddLogoutTooltip", resourceCulture);
            }
        }

        public static string AddMapColorRange {
            get {
                return ResourceManager.GetString("AddMapColorRange", resourceCulture);
            }
        }

        public static string AddMapping {
            get {
                return ResourceManager.GetString("AddMapping", resourceCulture);
            }
        }

        public static string AddLanravanObject {
            get {
                return ResourceManager.GetString("AddLanravanObject", resourceCulture);
            }
        }

        public static string AddLANRAVANObjects {
            get {
                return ResourceManager.GetString("AddLANRAVANObjects", resourceCulture);
            }
        }

        public static string AddNewCustomItem {
            get {
                return ResourceManager.GetString("AddNewCustomItem", resourceCulture);
            }
        }

        public static string AddNewDotDot {
            get {
                return ResourceManager.GetString("AddNewDotDot", resourceCulture);
            }
        }

        public static string AddNewGraphTooltip {
            get {
                return ResourceManager.GetString("AddNewGraphTooltip", resourceCulture);
            }
        }

        public static string AddNewMapTooltip {
            get {
                return ResourceManager.GetString("AddNewMapTooltip", resourceCulture);
            }
        }

        public static string AddNewPrintDef {
            get {
                return ResourceManager.GetString("AddNewPrintDef", resourceCulture);
            }
        }

        public static string AddNewQueryToolTip {
            get {
                return ResourceManager.GetString("AddNewQueryToolTip", resourceCulture);
            }
        }

        public static string AddNewSubset {
            get {
                return ResourceManager.GetString("AddNewSubset", resourceCulture);
            }
        }

        public static string AddNewTableTooltip {
            get {
                return ResourceManager.GetString("AddNewTableTooltip", resourceCulture);
            }
        }

        public static string AddNewTachoTooltip {
            get {
                return ResourceManager.GetString("AddNewTachoTooltip", resourceCulture);
            }
        }

        public static string AddNoSyncDim {
            get {
                return ResourceManager.GetString("AddNoSyncDim", resourceCulture);
            }
        }

        public static string AddObject {
            get {
                return ResourceManager.GetString("AddObject", resourceCulture);
            }
        }

        public static string AddPageToDefinition {
            get {
                return ResourceManager.GetString("AddPageToDefinition", resourceCulture);
            }
        }

        public static string AddPlannerAction {
            get {
                return ResourceManager.GetString("AddPlannerAction", resourceCulture);
            }
        }

        public static string AddPlannerActionsList {
            get {
                return ResourceManager.GetString("AddPlannerActionsList", resourceCulture);
            }
        }

        public static string AddPlannerDefinitionColumns {
            get {
                return ResourceManager.GetString("AddPlannerDefinitionColumns", resourceCulture);
            }
        }

        public static string AddPlannerDefinitionRows {
            get {
                return ResourceManager.GetString("AddPlannerDefinitionRows", resourceCulture);
            }
        }

        public static string AddPrintPageTooltip {
            get {
                return ResourceManager.GetString("AddPrintPageTooltip", resourceCulture);
            }
        }

        public static string AddPrintPDFTooltip {
            get {
                return ResourceManager.GetString("AddPrintPDFTooltip", resourceCulture);
            }
        }

        public static string AddProject {
            get {
                return ResourceManager.GetString("AddProject", resourceCulture);
            }
        }

        public static string AddRecalcAllObjectsTooltip {
            get {
                return ResourceManager.GetString("AddRecalcAllObjectsTooltip", resourceCulture);
            }
        }

        public static string AddSeitezuFavorit {
            get {
                return ResourceManager.GetString("AddSeitezuFavorit", resourceCulture);
            }
        }

        public static string AddSetPageTooltip {
            get {
                return ResourceManager.GetString("AddSetPageTooltip", resourceCulture);
            }
        }

        public static string AddStandardObjects {
            get {
                return ResourceManager.GetString("AddStandardObjects", resourceCulture);
            }
        }

        public static string AddSubsetToDefinition {
            get {
                return ResourceManager.GetString("AddSubsetToDefinition", resourceCulture);
            }
        }

        public static string AddTheme {
            get {
                return ResourceManager.GetString("AddTheme", resourceCulture);
            }
        }

        public static string AddTrafficLight {
            get {
                return ResourceManager.GetString("AddTrafficLight", resourceCulture);
            }
        }

        public static string AddVBScriptTooltip {
            get {
                return ResourceManager.GetString("AddVBScriptTooltip", resourceCulture);
            }
        }

        public static string AddViewNodeToAttribute {
            get {
                return ResourceManager.GetString("AddViewNodeToAttribute", resourceCulture);
            }
        }

        public static string AddViewNodeToSubset {
            get {
                return ResourceManager.GetString("AddViewNodeToSubset", resourceCulture);
            }
        }

        public static string AddVisibleBlocked {
            get {
                return ResourceManager.GetString("AddVisibleBlocked", resourceCulture);
            }
        }

        public static string AdhocAnalyse {
            get {
                return ResourceManager.GetString("AdhocAnalyse", resourceCulture);
            }
        }

        public static string AdHocAnalysis {
            get {
                return ResourceManager.GetString("AdHocAnalysis", resourceCulture);
            }
        }

        public static string AdhocSettings {
            get {
                return ResourceManager.GetString("AdhocSettings", resourceCulture);
            }
        }

        public static string AdhocTile {
            get {
                return ResourceManager.GetString("AdhocTile", resourceCulture);
            }
        }

        public static string AdhocUser {
            get {
                return ResourceManager.GetString("AdhocUser", resourceCulture);
            }
        }

        public static string AdminRights {
            get {
                return ResourceManager.GetString("AdminRights", resourceCulture);
            }
        }

        public static string AdoptSettingFromTableOptions {
            get {
                return ResourceManager.GetString("AdoptSettingFromTableOptions", resourceCulture);
            }
        }

        public static string AdoptValuesFromMainMap {
            get {
                return ResourceManager.GetString("AdoptValuesFromMainMap", resourceCulture);
            }
        }

        public static string AdxAddInDisabled {
            get {
                return ResourceManager.GetString("AdxAddInDisabled", resourceCulture);
            }
        }

        public static string After {
            get {
                return ResourceManager.GetString("After", resourceCulture);
            }
        }

        public static string AfterActivated {
            get {
                return ResourceManager.GetString("AfterActivated", resourceCulture);
            }
        }

        public static string AfterActivatedTooltip {
            get {
                return ResourceManager.GetString("AfterActivatedTooltip", resourceCulture);
            }
        }

        public static string AggregatedRow {
            get {
                return ResourceManager.GetString("AggregatedRow", resourceCulture);
            }
        }

        public static string AktivierungQueries {
            get {
                return ResourceManager.GetString("AktivierungQueries", resourceCulture);
            }
        }

        public static string AktuellesPasswort {
            get {
                return ResourceManager.GetString("AktuellesPasswort", resourceCulture);
            }
        }

        public static string Alias {
            get {
                return ResourceManager.GetString("Alias", resourceCulture);
            }
        }

        public static string Alignment {
            get {
                return ResourceManager.GetString("Alignment", resourceCulture);
            }
        }

        public static string AlignObjectTooltip {
            get {
                return ResourceManager.GetString("AlignObjectTooltip", resourceCulture);
            }
        }

        public static string AlignWith {
            get {
                return ResourceManager.GetString("AlignWith", resourceCulture);
            }
        }

        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }

        public static string AllCells {
            get {
                return ResourceManager.GetString("AllCells", resourceCulture);
            }
        }

        public static string AllCenterTooltip {
            get {
                return ResourceManager.GetString("AllCenterTooltip", resourceCulture);
            }
        }

        public static string AllColumns {
            get {
                return ResourceManager.GetString("AllColumns", resourceCulture);
            }
        }

        public static string AllCubes {
            get {
                return ResourceManager.GetString("AllCubes", resourceCulture);
            }
        }

        public static string AlleDatenFüllen {
            get {
                return ResourceManager.GetString("AlleDatenFüllen", resourceCulture);
            }
        }

        public static string AllFavoritesRemoved {
            get {
                return ResourceManager.GetString("AllFavoritesRemoved", resourceCulture);
            }
        }

        public static string AllFiles {
            get {
                return ResourceManager.GetString("AllFiles", resourceCulture);
            }
        }

        public static string AllGroups {
            get {
                return ResourceManager.GetString("AllGroups", resourceCulture);
            }
        }

        public static string AllowAutoScaling {
            get {
                return ResourceManager.GetString("AllowAutoScaling", resourceCulture);
            }
        }

        public static string AllowAutoScalingTooltip {
            get {
                return ResourceManager.GetString("AllowAutoScalingTooltip", resourceCulture);
            }
        }

        public static string AllowDefinitionOfSingleDataFieldsUsingContextMenu {
            get {
                return ResourceManager.GetString("AllowDefinitionOfSingleDataFieldsUsingContextMenu", resourceCulture);
            }
        }

        public static string AllowDrilldown {
            get {
                return ResourceManager.GetString("AllowDrilldown", resourceCulture);
            }
        }

        public static string AllowElementFavorites {
            get {
                return ResourceManager.GetString("AllowElementFavorites", resourceCulture);
            }
        }

        public static string AllowFormattingOfComments {
            get {
                return ResourceManager.GetString("AllowFormattingOfComments", resourceCulture);
            }
        }

        public static string AllowGraphDrilldown {
            get {
                return ResourceManager.GetString("AllowGraphDrilldown", resourceCulture);
            }
        }

        public static string AllowGraphDrilldownTooltip {
            get {
                return ResourceManager.GetString("AllowGraphDrilldownTooltip", resourceCulture);
            }
        }

        public static string AllowMapDrilldown {
            get {
                return ResourceManager.GetString("AllowMapDrilldown", resourceCulture);
            }
        }

        public static string AllowMapDrilldownTooltip {
            get {
                return ResourceManager.GetString("AllowMapDrilldownTooltip", resourceCulture);
            }
        }

        public static string AllowSyreVoBaseDocumentsByDashboard {
            get {
                return ResourceManager.GetString("AllowSyreVoBaseDocumentsByDashboard", resourceCulture);
            }
        }

        public static string AllowSyreVoBaseDocumentsByDashboardTooltip {
            get {
                return ResourceManager.GetString("AllowSyreVoBaseDocumentsByDashboardTooltip", resourceCulture);
            }
        }

        public static string AllowPrivacyMode {
            get {
                return ResourceManager.GetString("AllowPrivacyMode", resourceCulture);
            }
        }

        public static string AllowProjectCollaboration {
            get {
                return ResourceManager.GetString("AllowProjectCollaboration", resourceCulture);
            }
        }

        public static string AllowProjectCollaborationTooltip {
            get {
                return ResourceManager.GetString("AllowProjectCollaborationTooltip", resourceCulture);
            }
        }

        public static string AllowScreenScaling {
            get {
                return ResourceManager.GetString("AllowScreenScaling", resourceCulture);
            }
        }

        public static string AllowScreenScalingTooltip {
            get {
                return ResourceManager.GetString("AllowScreenScalingTooltip", resourceCulture);
            }
        }

        public static string AllowSecondLogin {
            get {
                return ResourceManager.GetString("AllowSecondLogin", resourceCulture);
            }
        }

        public static string AllowSetSlicerChangeViewByDashboard {
            get {
                return ResourceManager.GetString("AllowSetSlicerChangeViewByDashboard", resourceCulture);
            }
        }

        public static string AllowSetSlicerChangeViewByDashboardTooltip {
            get {
                return ResourceManager.GetString("AllowSetSlicerChangeViewByDashboardTooltip", resourceCulture);
            }
        }

        public static string AllowTableDrilldown {
            get {
                return ResourceManager.GetString("AllowTableDrilldown", resourceCulture);
            }
        }

        public static string AllowTableDrilldownTooltip {
            get {
                return ResourceManager.GetString("AllowTableDrilldownTooltip", resourceCulture);
            }
        }

        public static string AllowTableGraphSwitch {
            get {
                return ResourceManager.GetString("AllowTableGraphSwitch", resourceCulture);
            }
        }

        public static string AllSameHorizontalGap {
            get {
                return ResourceManager.GetString("AllSameHorizontalGap", resourceCulture);
            }
        }

        public static string AllSameVertikalGap {
            get {
                return ResourceManager.GetString("AllSameVertikalGap", resourceCulture);
            }
        }

        public static string AllSubsets {
            get {
                return ResourceManager.GetString("AllSubsets", resourceCulture);
            }
        }

        public static string AllSubsetsShown {
            get {
                return ResourceManager.GetString("AllSubsetsShown", resourceCulture);
            }
        }

        public static string AllUsers {
            get {
                return ResourceManager.GetString("AllUsers", resourceCulture);
            }
        }

        public static string AllYearCumulation {
            get {
                return ResourceManager.GetString("AllYearCumulation", resourceCulture);
            }
        }

        public static string Alphabetically {
            get {
                return ResourceManager.GetString("Alphabetically", resourceCulture);
            }
        }

        public static string AlphabeticAscending {
            get {
                return ResourceManager.GetString("AlphabeticAscending", resourceCulture);
            }
        }

        public static string AlphabeticDescending {
            get {
                return ResourceManager.GetString("AlphabeticDescending", resourceCulture);
            }
        }

        public static string AlternativeCaptions {
            get {
                return ResourceManager.GetString("AlternativeCaptions", resourceCulture);
            }
        }

        public static string AlternativeDatenFüllen {
            get {
                return ResourceManager.GetString("AlternativeDatenFüllen", resourceCulture);
            }
        }

        public static string AlternativeRow {
            get {
                return ResourceManager.GetString("AlternativeRow", resourceCulture);
            }
        }

        public static string AltesPasswortistfalsch {
            get {
                return ResourceManager.GetString("AltesPasswortistfalsch", resourceCulture);
            }
        }

        public static string AltesundneuesPasswortmüssenunterschiedlichsein {
            get {
                return ResourceManager.GetString("AltesundneuesPasswortmüssenunterschiedlichsein", resourceCulture);
            }
        }

        public static string AltLeft {
            get {
                return ResourceManager.GetString("AltLeft", resourceCulture);
            }
        }

        public static string AnalyseKmlFirstLevel {
            get {
                return ResourceManager.GetString("AnalyseKmlFirstLevel", resourceCulture);
            }
        }

        public static string AnalyseKmlSecondLevel {
            get {
                return ResourceManager.GetString("AnalyseKmlSecondLevel", resourceCulture);
            }
        }

        public static string AnalyseKmzFile {
            get {
                return ResourceManager.GetString("AnalyseKmzFile", resourceCulture);
            }
        }

        public static string Analysis {
            get {
                return ResourceManager.GetString("Analysis", resourceCulture);
            }
        }

        public static string AnalysisOptions {
            get {
                return ResourceManager.GetString("AnalysisOptions", resourceCulture);
            }
        }

        public static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }

        public static string AndOthers {
            get {
                return ResourceManager.GetString("AndOthers", resourceCulture);
            }
        }

        public static string AngleOfLabelInDegrees {
            get {
                return ResourceManager.GetString("AngleOfLabelInDegrees", resourceCulture);
            }
        }

        public static string AnnotationLineActivationTooltip {
            get {
                return ResourceManager.GetString("AnnotationLineActivationTooltip", resourceCulture);
            }
        }

        public static string AnnotationLineAppearance {
            get {
                return ResourceManager.GetString("AnnotationLineAppearance", resourceCulture);
            }
        }

        public static string AnnotationLineAppearanceTooltip {
            get {
                return ResourceManager.GetString("AnnotationLineAppearanceTooltip", resourceCulture);
            }
        }

        public static string AnnotationLineDottedSpace {
            get {
                return ResourceManager.GetString("AnnotationLineDottedSpace", resourceCulture);
            }
        }

        public static string Annotations {
            get {
                return ResourceManager.GetString("Annotations", resourceCulture);
            }
        }

        public static string AnnotationTypeNotUnique {
            get {
                return ResourceManager.GetString("AnnotationTypeNotUnique", resourceCulture);
            }
        }

        public static string AnyOperandIsZero {
            get {
                return ResourceManager.GetString("AnyOperandIsZero", resourceCulture);
            }
        }

        public static string AnzahlDocsnichtok {
            get {
                return ResourceManager.GetString("AnzahlDocsnichtok", resourceCulture);
            }
        }

        public static string AnzWeitereElemente {
            get {
                return ResourceManager.GetString("AnzWeitereElemente", resourceCulture);
            }
        }

        public static string AnzWeitereElementeCube {
            get {
                return ResourceManager.GetString("AnzWeitereElementeCube", resourceCulture);
            }
        }

        public static string Appearance {
            get {
                return ResourceManager.GetString("Appearance", resourceCulture);
            }
        }

        public static string ApplicationAboutToClose {
            get {
                return ResourceManager.GetString("ApplicationAboutToClose", resourceCulture);
            }
        }

        public static string ApplicationOptional {
            get {
                return ResourceManager.GetString("ApplicationOptional", resourceCulture);
            }
        }

        public static string ApplyAnalyseKmzFile {
            get {
                return ResourceManager.GetString("ApplyAnalyseKmzFile", resourceCulture);
            }
        }

        public static string ApplyColorsFromMainMap {
            get {
                return ResourceManager.GetString("ApplyColorsFromMainMap", resourceCulture);
            }
        }

        public static string ApplyColorsFromMainMapForAll {
            get {
                return ResourceManager.GetString("ApplyColorsFromMainMapForAll", resourceCulture);
            }
        }

        public static string Applyconditiontotheresultinthedatacell {
            get {
                return ResourceManager.GetString("Applyconditiontotheresultinthedatacell", resourceCulture);
            }
        }

        public static string ApplyGraphicTemplate {
            get {
                return ResourceManager.GetString("ApplyGraphicTemplate", resourceCulture);
            }
        }

        public static string ApplyMapTemplate {
            get {
                return ResourceManager.GetString("ApplyMapTemplate", resourceCulture);
            }
        }

        public static string ApplyOnlyForThisLanravanObject {
            get {
                return ResourceManager.GetString("ApplyOnlyForThisLanravanObject", resourceCulture);
            }
        }

        public static string ApplyTableTemplate {
            get {
                return ResourceManager.GetString("ApplyTableTemplate", resourceCulture);
            }
        }

        public static string ApplyTachoTemplate {
            get {
                return ResourceManager.GetString("ApplyTachoTemplate", resourceCulture);
            }
        }
    }
}
