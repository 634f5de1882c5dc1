namespace GalmeVo.WPF.Localization.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    public partial class StringsToTranslate {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove selected Page invisibility ähnelt.
        /// </summary>
        public static string RemoveSelectedPageInvisibility {
            get {
                return ResourceManager.GetString("RemoveSelectedPageInvisibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove selected synchronised dimension ähnelt.
        /// </summary>
        public static string RemoveSelectedSyncDimension {
            get {
                return ResourceManager.GetString("RemoveSelectedSyncDimension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove selected user group disabling ähnelt.
        /// </summary>
        public static string RemoveSelectedUserGroupDisabling {
            get {
                return ResourceManager.GetString("RemoveSelectedUserGroupDisabling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove selected user group invisibility ähnelt.
        /// </summary>
        public static string RemoveSelectedUserGroupInvisibility {
            get {
                return ResourceManager.GetString("RemoveSelectedUserGroupInvisibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove datafield ähnelt.
        /// </summary>
        public static string RemoveSingleDataField {
            get {
                return ResourceManager.GetString("RemoveSingleDataField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove those datafields ähnelt.
        /// </summary>
        public static string RemoveSingleDataFields {
            get {
                return ResourceManager.GetString("RemoveSingleDataFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove the selected entry ähnelt.
        /// </summary>
        public static string RemoveSingleEntry {
            get {
                return ResourceManager.GetString("RemoveSingleEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove object ähnelt.
        /// </summary>
        public static string RemoveSingleObject {
            get {
                return ResourceManager.GetString("RemoveSingleObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove Template ähnelt.
        /// </summary>
        public static string RemoveTemplate {
            get {
                return ResourceManager.GetString("RemoveTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rename ähnelt.
        /// </summary>
        public static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rename action into: ähnelt.
        /// </summary>
        public static string RenameActionButton {
            get {
                return ResourceManager.GetString("RenameActionButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rename this encoding into:  ähnelt.
        /// </summary>
        public static string RenameCustomItem {
            get {
                return ResourceManager.GetString("RenameCustomItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please enter the new name of the extended format: ähnelt.
        /// </summary>
        public static string RenameExtFormatCaption {
            get {
                return ResourceManager.GetString("RenameExtFormatCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please enter the new name of the format: ähnelt.
        /// </summary>
        public static string RenameFormatCaption {
            get {
                return ResourceManager.GetString("RenameFormatCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rename this format ähnelt.
        /// </summary>
        public static string RenameFormatTooltip {
            get {
                return ResourceManager.GetString("RenameFormatTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rename this object (alter the name of the object file) ähnelt.
        /// </summary>
        public static string RenameObjectTooltip {
            get {
                return ResourceManager.GetString("RenameObjectTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rename this page (alter the name of the page file) ähnelt.
        /// </summary>
        public static string RenamePageTooltip {
            get {
                return ResourceManager.GetString("RenamePageTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please enter the new name of the planner: ähnelt.
        /// </summary>
        public static string RenamePlannerAction {
            get {
                return ResourceManager.GetString("RenamePlannerAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please enter the new name of the action list: ähnelt.
        /// </summary>
        public static string RenamePlannerActionsList {
            get {
                return ResourceManager.GetString("RenamePlannerActionsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please enter the new name of the project definition: ähnelt.
        /// </summary>
        public static string RenamePlannerDefinition {
            get {
                return ResourceManager.GetString("RenamePlannerDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rename traffic light: ähnelt.
        /// </summary>
        public static string RenameTrafficLight {
            get {
                return ResourceManager.GetString("RenameTrafficLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Renaming the object requires recompiling the pagescript - go on? ähnelt.
        /// </summary>
        public static string Renamingtheobjectrequiresrecompilingthepagescript {
            get {
                return ResourceManager.GetString("Renamingtheobjectrequiresrecompilingthepagescript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Renaming the page requires recompiling the pagescript - go on? ähnelt.
        /// </summary>
        public static string Renamingthepagerequiresrecompilingthepagescript {
            get {
                return ResourceManager.GetString("Renamingthepagerequiresrecompilingthepagescript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reopen all docs ähnelt.
        /// </summary>
        public static string ReOpenDocs {
            get {
                return ResourceManager.GetString("ReOpenDocs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Replace ähnelt.
        /// </summary>
        public static string Replace {
            get {
                return ResourceManager.GetString("Replace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Replace all matches ähnelt.
        /// </summary>
        public static string ReplaceAll {
            get {
                return ResourceManager.GetString("ReplaceAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Replace with: ähnelt.
        /// </summary>
        public static string ReplaceWith {
            get {
                return ResourceManager.GetString("ReplaceWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reserved ähnelt.
        /// </summary>
        public static string Reserved {
            get {
                return ResourceManager.GetString("Reserved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reserviert1 ähnelt.
        /// </summary>
        public static string Reserviert1 {
            get {
                return ResourceManager.GetString("Reserviert1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reserviert2 ähnelt.
        /// </summary>
        public static string Reserviert2 {
            get {
                return ResourceManager.GetString("Reserviert2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset ähnelt.
        /// </summary>
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die All ähnelt.
        /// </summary>
        public static string ResetAll {
            get {
                return ResourceManager.GetString("ResetAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset all appearances ähnelt.
        /// </summary>
        public static string ResetAllAppearances {
            get {
                return ResourceManager.GetString("ResetAllAppearances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset client cache ähnelt.
        /// </summary>
        public static string ResetCache {
            get {
                return ResourceManager.GetString("ResetCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset client cache (all requested data will be requested again from the server and then shown) ähnelt.
        /// </summary>
        public static string ResetCacheTooltip {
            get {
                return ResourceManager.GetString("ResetCacheTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset the appearance of this cell ähnelt.
        /// </summary>
        public static string ResetCellAppearanceToolTip {
            get {
                return ResourceManager.GetString("ResetCellAppearanceToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset page ähnelt.
        /// </summary>
        public static string ResetPage {
            get {
                return ResourceManager.GetString("ResetPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset asdysdfasdf ähnelt.
        /// </summary>
        public static string ResetSelection {
            get {
                return ResourceManager.GetString("ResetSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset server ähnelt.
        /// </summary>
        public static string ResetServer {
            get {
                return ResourceManager.GetString("ResetServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset server cache ähnelt.
        /// </summary>
        public static string ResetServerCache {
            get {
                return ResourceManager.GetString("ResetServerCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset server  (all requested data will be requested again from the server and then shown) ähnelt.
        /// </summary>
        public static string ResetServerTooltip {
            get {
                return ResourceManager.GetString("ResetServerTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset sort ähnelt.
        /// </summary>
        public static string ResetSort {
            get {
                return ResourceManager.GetString("ResetSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you really wish to reset the styles? ähnelt.
        /// </summary>
        public static string ResetStylesQuestion {
            get {
                return ResourceManager.GetString("ResetStylesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset this ähnelt.
        /// </summary>
        public static string ResetThis {
            get {
                return ResourceManager.GetString("ResetThis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset client cache? ähnelt.
        /// </summary>
        public static string ResettingCache {
            get {
                return ResourceManager.GetString("ResettingCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset zooming  ähnelt.
        /// </summary>
        public static string ResetZooming {
            get {
                return ResourceManager.GetString("ResetZooming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restore height of column header ähnelt.
        /// </summary>
        public static string ResizeToFitColHeaderHeight {
            get {
                return ResourceManager.GetString("ResizeToFitColHeaderHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Resolve Abstract members ähnelt.
        /// </summary>
        public static string ResolveAbstractMembers {
            get {
                return ResourceManager.GetString("ResolveAbstractMembers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Resolved Excell path ähnelt.
        /// </summary>
        public static string ResolvedExcelPath {
            get {
                return ResourceManager.GetString("ResolvedExcelPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Resolve elements tag &quot;current period&quot; into &quot;from-to&quot; instances ähnelt.
        /// </summary>
        public static string ResolveElementsCurrentPeriodSetting {
            get {
                return ResourceManager.GetString("ResolveElementsCurrentPeriodSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The resource file could not be loaded ähnelt.
        /// </summary>
        public static string resourceFileMissing {
            get {
                return ResourceManager.GetString("resourceFileMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ID ähnelt.
        /// </summary>
        public static string ResourceId {
            get {
                return ResourceManager.GetString("ResourceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string ResourceName {
            get {
                return ResourceManager.GetString("ResourceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restart-Ergebnis:{0} ähnelt.
        /// </summary>
        public static string Restart_Ergebnis__0_ {
            get {
                return ResourceManager.GetString("Restart-Ergebnis:{0}", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Server is restarting ähnelt.
        /// </summary>
        public static string RestartingServer {
            get {
                return ResourceManager.GetString("RestartingServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restart now ähnelt.
        /// </summary>
        public static string RestartNow {
            get {
                return ResourceManager.GetString("RestartNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restart server! ähnelt.
        /// </summary>
        public static string RestartServer {
            get {
                return ResourceManager.GetString("RestartServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restore ähnelt.
        /// </summary>
        public static string Restore {
            get {
                return ResourceManager.GetString("Restore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The application was terminated abnormally. Shall the documents with unsaved changes be restored? ähnelt.
        /// </summary>
        public static string RestoreSaveDocuments {
            get {
                return ResourceManager.GetString("RestoreSaveDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restriction ähnelt.
        /// </summary>
        public static string Restriction {
            get {
                return ResourceManager.GetString("Restriction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result of import: {0} entries successfully imported, {1} entries aggregated, {2} periods updated, {3} entries not updated, {4} errors. ähnelt.
        /// </summary>
        public static string ResultImport {
            get {
                return ResourceManager.GetString("ResultImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result is bigger than the second operand.\r\n ähnelt.
        /// </summary>
        public static string ResultIsBigger {
            get {
                return ResourceManager.GetString("ResultIsBigger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result is bigger than or equal to the second operand.\r\n ähnelt.
        /// </summary>
        public static string ResultIsBiggerEqual {
            get {
                return ResourceManager.GetString("ResultIsBiggerEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result is equal to the second operand.\r\n ähnelt.
        /// </summary>
        public static string ResultIsEqual {
            get {
                return ResourceManager.GetString("ResultIsEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result is not equal to the second operand.\r\n ähnelt.
        /// </summary>
        public static string ResultIsNonEqual {
            get {
                return ResourceManager.GetString("ResultIsNonEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result is non zero.\r\n ähnelt.
        /// </summary>
        public static string ResultIsNonZero {
            get {
                return ResourceManager.GetString("ResultIsNonZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result is smaller than the second operand.\r\n ähnelt.
        /// </summary>
        public static string ResultIsSmaller {
            get {
                return ResourceManager.GetString("ResultIsSmaller", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result is smaller than or equal to the second operand.\r\n ähnelt.
        /// </summary>
        public static string ResultIsSmallerEqual {
            get {
                return ResourceManager.GetString("ResultIsSmallerEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Result is zero.\r\n ähnelt.
        /// </summary>
        public static string ResultIsZero {
            get {
                return ResourceManager.GetString("ResultIsZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die An error occured while resetting your client cache. Pease try again. ähnelt.
        /// </summary>
        public static string ResultResetCache {
            get {
                return ResourceManager.GetString("ResultResetCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reverse order ähnelt.
        /// </summary>
        public static string Reverse {
            get {
                return ResourceManager.GetString("Reverse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reverse sign of result ähnelt.
        /// </summary>
        public static string ReverseSign {
            get {
                return ResourceManager.GetString("ReverseSign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rich Textbox ähnelt.
        /// </summary>
        public static string RichTextbox {
            get {
                return ResourceManager.GetString("RichTextbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Right ähnelt.
        /// </summary>
        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rights ähnelt.
        /// </summary>
        public static string Rights {
            get {
                return ResourceManager.GetString("Rights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rim Thickness ähnelt.
        /// </summary>
        public static string RimThickness {
            get {
                return ResourceManager.GetString("RimThickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rolled ähnelt.
        /// </summary>
        public static string Rolled {
            get {
                return ResourceManager.GetString("Rolled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rolling ähnelt.
        /// </summary>
        public static string Rolling {
            get {
                return ResourceManager.GetString("Rolling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rolling average ähnelt.
        /// </summary>
        public static string RollingAverage {
            get {
                return ResourceManager.GetString("RollingAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rolling cumulation ähnelt.
        /// </summary>
        public static string RollingCumulation {
            get {
                return ResourceManager.GetString("RollingCumulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die rotate Data Labels ähnelt.
        /// </summary>
        public static string RotateDataLabels {
            get {
                return ResourceManager.GetString("RotateDataLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die rotate Data Labels automatically ähnelt.
        /// </summary>
        public static string RotateDataLabelsAutomatically {
            get {
                return ResourceManager.GetString("RotateDataLabelsAutomatically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rotation angle ähnelt.
        /// </summary>
        public static string RotationAngle {
            get {
                return ResourceManager.GetString("RotationAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row ähnelt.
        /// </summary>
        public static string Row {
            get {
                return ResourceManager.GetString("Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row alias number ähnelt.
        /// </summary>
        public static string RowAliasNumber {
            get {
                return ResourceManager.GetString("RowAliasNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row caption ähnelt.
        /// </summary>
        public static string RowCaption {
            get {
                return ResourceManager.GetString("RowCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die rows with substring ... (multiple with character &apos;,&apos;) ähnelt.
        /// </summary>
        public static string RowCaptionsWithSubstringMultipleWith {
            get {
                return ResourceManager.GetString("RowCaptionsWithSubstringMultipleWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row content appearance ähnelt.
        /// </summary>
        public static string RowContentAppearance {
            get {
                return ResourceManager.GetString("RowContentAppearance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row definition ähnelt.
        /// </summary>
        public static string RowDef {
            get {
                return ResourceManager.GetString("RowDef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row dimension ähnelt.
        /// </summary>
        public static string RowDimension {
            get {
                return ResourceManager.GetString("RowDimension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row element ähnelt.
        /// </summary>
        public static string RowElement {
            get {
                return ResourceManager.GetString("RowElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row exclusions ähnelt.
        /// </summary>
        public static string RowExclusions {
            get {
                return ResourceManager.GetString("RowExclusions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die restes ersetzen ähnelt.
        /// </summary>
        public static string RowFillValues {
            get {
                return ResourceManager.GetString("RowFillValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row format ähnelt.
        /// </summary>
        public static string RowFormat {
            get {
                return ResourceManager.GetString("RowFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row header Appearance ähnelt.
        /// </summary>
        public static string RowHeaderAppearance {
            get {
                return ResourceManager.GetString("RowHeaderAppearance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row header format ähnelt.
        /// </summary>
        public static string RowHeaderFormat {
            get {
                return ResourceManager.GetString("RowHeaderFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row height ähnelt.
        /// </summary>
        public static string RowHeight {
            get {
                return ResourceManager.GetString("RowHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rows ähnelt.
        /// </summary>
        public static string RowHeightOptionRows {
            get {
                return ResourceManager.GetString("RowHeightOptionRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Set height (unit in 1/100 of an inch / 100mm) of all selected rows to entered value ähnelt.
        /// </summary>
        public static string RowHeightTooltip {
            get {
                return ResourceManager.GetString("RowHeightTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row key number ähnelt.
        /// </summary>
        public static string RowKeyNumber {
            get {
                return ResourceManager.GetString("RowKeyNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row offset ähnelt.
        /// </summary>
        public static string RowOffset {
            get {
                return ResourceManager.GetString("RowOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row options ähnelt.
        /// </summary>
        public static string RowOptions {
            get {
                return ResourceManager.GetString("RowOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rows ähnelt.
        /// </summary>
        public static string Rows {
            get {
                return ResourceManager.GetString("Rows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rows are already ultimate rows because the row is uneven ähnelt.
        /// </summary>
        public static string RowsAlreadyUltimate {
            get {
                return ResourceManager.GetString("RowsAlreadyUltimate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row is already ultimate because it is uneven ähnelt.
        /// </summary>
        public static string RowsAlreadyUltimateImport {
            get {
                return ResourceManager.GetString("RowsAlreadyUltimateImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ultimate row definitions will be displayed as hierarchy ähnelt.
        /// </summary>
        public static string RowsAsHierarchy {
            get {
                return ResourceManager.GetString("RowsAsHierarchy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row definitions will be displayed as hierarchy and original row hierarchy will be kept if possible ähnelt.
        /// </summary>
        public static string RowsAsHierarchyEx {
            get {
                return ResourceManager.GetString("RowsAsHierarchyEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Definition of Rows ähnelt.
        /// </summary>
        public static string RowsDefinition {
            get {
                return ResourceManager.GetString("RowsDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row selector ähnelt.
        /// </summary>
        public static string RowSelector {
            get {
                return ResourceManager.GetString("RowSelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keep hierarchy of ultimate row definitions where possible ähnelt.
        /// </summary>
        public static string RowsKeepHierarchy {
            get {
                return ResourceManager.GetString("RowsKeepHierarchy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row subset ähnelt.
        /// </summary>
        public static string RowSubset {
            get {
                return ResourceManager.GetString("RowSubset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save as row subset ... ähnelt.
        /// </summary>
        public static string RowSubsetDotDotDot {
            get {
                return ResourceManager.GetString("RowSubsetDotDotDot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row sum ähnelt.
        /// </summary>
        public static string RowSum {
            get {
                return ResourceManager.GetString("RowSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row suppression ähnelt.
        /// </summary>
        public static string RowSuppression {
            get {
                return ResourceManager.GetString("RowSuppression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row is already ultimate and at the moment being active. Nothing will be changed. ähnelt.
        /// </summary>
        public static string RowUltimateActiveNoChangePossible {
            get {
                return ResourceManager.GetString("RowUltimateActiveNoChangePossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Row view ähnelt.
        /// </summary>
        public static string RowView {
            get {
                return ResourceManager.GetString("RowView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Run from Startpage ähnelt.
        /// </summary>
        public static string RunFromStartPage {
            get {
                return ResourceManager.GetString("RunFromStartPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Run import def ähnelt.
        /// </summary>
        public static string RunImportDef {
            get {
                return ResourceManager.GetString("RunImportDef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OLAP Import ähnelt.
        /// </summary>
        public static string RunOlapImport {
            get {
                return ResourceManager.GetString("RunOlapImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Run Plausi ähnelt.
        /// </summary>
        public static string RunPlausi {
            get {
                return ResourceManager.GetString("RunPlausi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Assume same height as below order object eleemnt ähnelt.
        /// </summary>
        public static string SameBelowTooltip {
            get {
                return ResourceManager.GetString("SameBelowTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Align bottom with other object ähnelt.
        /// </summary>
        public static string SameBottomTooltip {
            get {
                return ResourceManager.GetString("SameBottomTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die the row dimension cannot be also the column dimension. ähnelt.
        /// </summary>
        public static string SameColumnAndRowDimensionError {
            get {
                return ResourceManager.GetString("SameColumnAndRowDimensionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The two pages have the same already, please change one document name to another ähnelt.
        /// </summary>
        public static string SameDocumentNameError {
            get {
                return ResourceManager.GetString("SameDocumentNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Same height as ... ähnelt.
        /// </summary>
        public static string SameHeightTooltip {
            get {
                return ResourceManager.GetString("SameHeightTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Yes: aggregate data automatically (recommended) ähnelt.
        /// </summary>
        public static string SameKeyAuto {
            get {
                return ResourceManager.GetString("SameKeyAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Yes: aggregate data ä-f (set key number in the object editor) ähnelt.
        /// </summary>
        public static string SameKeyFixed {
            get {
                return ResourceManager.GetString("SameKeyFixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Align left with ... ähnelt.
        /// </summary>
        public static string SameLeftTooltip {
            get {
                return ResourceManager.GetString("SameLeftTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Align right with ... ähnelt.
        /// </summary>
        public static string SameRightTooltip {
            get {
                return ResourceManager.GetString("SameRightTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Same size ... ähnelt.
        /// </summary>
        public static string SameSizeTooltip {
            get {
                return ResourceManager.GetString("SameSizeTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Linie ausrichten mit ähnelt.
        /// </summary>
        public static string SameTopTooltip {
            get {
                return ResourceManager.GetString("SameTopTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Assume same width as other object ähnelt.
        /// </summary>
        public static string SameWidthTooltip {
            get {
                return ResourceManager.GetString("SameWidthTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save ähnelt.
        /// </summary>
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save all changes; this will apply all changes and send it to the server. ähnelt.
        /// </summary>
        public static string SaveAllChangesTooltip {
            get {
                return ResourceManager.GetString("SaveAllChangesTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save and compile ähnelt.
        /// </summary>
        public static string SaveAndCompile {
            get {
                return ResourceManager.GetString("SaveAndCompile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save dashboard and reset browser to this page; (all information not yet saved will be lost) ähnelt.
        /// </summary>
        public static string SaveAndResetTooltip {
            get {
                return ResourceManager.GetString("SaveAndResetTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save as dashboard ähnelt.
        /// </summary>
        public static string SaveAsDashboard {
            get {
                return ResourceManager.GetString("SaveAsDashboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save as ... ähnelt.
        /// </summary>
        public static string SaveAsDotDotDot {
            get {
                return ResourceManager.GetString("SaveAsDotDotDot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save multiple changes (every change will be saved as separated history entry). ähnelt.
        /// </summary>
        public static string SaveAsDotDotDotMulti {
            get {
                return ResourceManager.GetString("SaveAsDotDotDotMulti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save separated even if more than one first change of this document ähnelt.
        /// </summary>
        public static string SaveAsDotDotDotSingle {
            get {
                return ResourceManager.GetString("SaveAsDotDotDotSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save as logfile ähnelt.
        /// </summary>
        public static string SaveasLogFile {
            get {
                return ResourceManager.GetString("SaveasLogFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save as template ähnelt.
        /// </summary>
        public static string SaveAsTemplate {
            get {
                return ResourceManager.GetString("SaveAsTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save changes ähnelt.
        /// </summary>
        public static string SaveChanges {
            get {
                return ResourceManager.GetString("SaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save and compile ähnelt.
        /// </summary>
        public static string SaveCompile {
            get {
                return ResourceManager.GetString("SaveCompile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Saved ähnelt.
        /// </summary>
        public static string savedandreloadpage {
            get {
                return ResourceManager.GetString("savedandreloadpage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save dashboard ähnelt.
        /// </summary>
        public static string SaveDashboard {
            get {
                return ResourceManager.GetString("SaveDashboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save dashboard now. ähnelt.
        /// </summary>
        public static string SaveDashboardNow {
            get {
                return ResourceManager.GetString("SaveDashboardNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SAVED ähnelt.
        /// </summary>
        public static string SavedColumnSubsetDotDotDot {
            get {
                return ResourceManager.GetString("SavedColumnSubsetDotDotDot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nevertheless save ähnelt.
        /// </summary>
        public static string SaveDespiteError {
            get {
                return ResourceManager.GetString("SaveDespiteError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save document ähnelt.
        /// </summary>
        public static string SaveDocument {
            get {
                return ResourceManager.GetString("SaveDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SAVED ähnelt.
        /// </summary>
        public static string SavedRowSubsetDotDotDot {
            get {
                return ResourceManager.GetString("SavedRowSubsetDotDotDot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Saves the graphic in a newly created table for the you can select object options as for normal tables ähnelt.
        /// </summary>
        public static string SaveGraphicAsNewTable {
            get {
                return ResourceManager.GetString("SaveGraphicAsNewTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save last valid login ähnelt.
        /// </summary>
        public static string SaveLastValidLogin {
            get {
                return ResourceManager.GetString("SaveLastValidLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save named dashboard... ähnelt.
        /// </summary>
        public static string SaveNamedDashboard {
            get {
                return ResourceManager.GetString("SaveNamedDashboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save named subsets... ähnelt.
        /// </summary>
        public static string SaveNamedSubset {
            get {
                return ResourceManager.GetString("SaveNamedSubset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [-nam] Save this print definition under the same name ähnelt.
        /// </summary>
        public static string SavePrintDef {
            get {
                return ResourceManager.GetString("SavePrintDef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die [-sna] Save as ... ähnelt.
        /// </summary>
        public static string SavePrintDefAs {
            get {
                return ResourceManager.GetString("SavePrintDefAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you really wish to save the current project {0} as new project?&quot; ähnelt.
        /// </summary>
        public static string Saveproject_0_as {
            get {
                return ResourceManager.GetString("Saveproject{0}as", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mächtige Sprache ähnelt.
        /// </summary>
        public static string Saveprojectas {
            get {
                return ResourceManager.GetString("Saveprojectas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Powerful Language {0} ähnelt.
        /// </summary>
        public static string Saveprojectas_0_ {
            get {
                return ResourceManager.GetString("Saveprojectas{0}", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save show specials ähnelt.
        /// </summary>
        public static string SaveShowSpecials {
            get {
                return ResourceManager.GetString("SaveShowSpecials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save current show specials settings for the currently viewed graphic (only if it is stored as a template and therefore can be saved as user object) ähnelt.
        /// </summary>
        public static string SaveShowSpecialsTooltip {
            get {
                return ResourceManager.GetString("SaveShowSpecialsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save as new graphic ähnelt.
        /// </summary>
        public static string SaveTableAsNewGraphic {
            get {
                return ResourceManager.GetString("SaveTableAsNewGraphic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save text ähnelt.
        /// </summary>
        public static string SaveTableCellText {
            get {
                return ResourceManager.GetString("SaveTableCellText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you really whish to save the current project? ähnelt.
        /// </summary>
        public static string Savethecurrentproject {
            get {
                return ResourceManager.GetString("Savethecurrentproject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save the current connection under this: ähnelt.
        /// </summary>
        public static string SavingCurrentConnection {
            get {
                return ResourceManager.GetString("SavingCurrentConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scale ähnelt.
        /// </summary>
        public static string Scale {
            get {
                return ResourceManager.GetString("Scale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scaled input: ähnelt.
        /// </summary>
        public static string ScaledInput {
            get {
                return ResourceManager.GetString("ScaledInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scaling ähnelt.
        /// </summary>
        public static string Scaling {
            get {
                return ResourceManager.GetString("Scaling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scaling factor (%) ähnelt.
        /// </summary>
        public static string ScalingFactorPercent {
            get {
                return ResourceManager.GetString("ScalingFactorPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scenario ähnelt.
        /// </summary>
        public static string Scenario {
            get {
                return ResourceManager.GetString("Scenario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scope ähnelt.
        /// </summary>
        public static string Scope {
            get {
                return ResourceManager.GetString("Scope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Screenshot to PDF ähnelt.
        /// </summary>
        public static string ScreenshotToPDF {
            get {
                return ResourceManager.GetString("ScreenshotToPDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Script ähnelt.
        /// </summary>
        public static string Script {
            get {
                return ResourceManager.GetString("Script", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Script is activated ähnelt.
        /// </summary>
        public static string ScriptIsActivated {
            get {
                return ResourceManager.GetString("ScriptIsActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Script is not activated ähnelt.
        /// </summary>
        public static string ScriptIsNotActivated {
            get {
                return ResourceManager.GetString("ScriptIsNotActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Script name is empty ähnelt.
        /// </summary>
        public static string ScriptNameIsEmpty {
            get {
                return ResourceManager.GetString("ScriptNameIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Script options ähnelt.
        /// </summary>
        public static string ScriptOptions {
            get {
                return ResourceManager.GetString("ScriptOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scripts ähnelt.
        /// </summary>
        public static string Scripts {
            get {
                return ResourceManager.GetString("Scripts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scroll bar on x axis of table is visible, if the number of row dimensions is special ähnelt.
        /// </summary>
        public static string ScrollbOnXAxisOnNumOfCols {
            get {
                return ResourceManager.GetString("ScrollbOnXAxisOnNumOfCols", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scroll to bottom ähnelt.
        /// </summary>
        public static string ScrollToBottom {
            get {
                return ResourceManager.GetString("ScrollToBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scroll to top ähnelt.
        /// </summary>
        public static string ScrollToTop {
            get {
                return ResourceManager.GetString("ScrollToTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid value for offset of pdf output to right side ähnelt.
        /// </summary>
        public static string SDFColOffsetInvalid {
            get {
                return ResourceManager.GetString("SDFColOffsetInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid value for offset of pdf output to top ähnelt.
        /// </summary>
        public static string SDFRowOffsetInvalid {
            get {
                return ResourceManager.GetString("SDFRowOffsetInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Foreibn and background color are the same ähnelt.
        /// </summary>
        public static string SDFSameColorForeAndBack {
            get {
                return ResourceManager.GetString("SDFSameColorForeAndBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search ähnelt.
        /// </summary>
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search ähnelt.
        /// </summary>
        public static string SearchButtonTableSearch {
            get {
                return ResourceManager.GetString("SearchButtonTableSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search documentation ähnelt.
        /// </summary>
        public static string SearchDocs {
            get {
                return ResourceManager.GetString("SearchDocs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search excel manual ähnelt.
        /// </summary>
        public static string SearchExcelManual {
            get {
                return ResourceManager.GetString("SearchExcelManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search forward ähnelt.
        /// </summary>
        public static string SearchForward {
            get {
                return ResourceManager.GetString("SearchForward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No further hits found. Should the search continue at the beginning? ähnelt.
        /// </summary>
        public static string SearchForwardTextNotFound {
            get {
                return ResourceManager.GetString("SearchForwardTextNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search hits ähnelt.
        /// </summary>
        public static string SearchHits {
            get {
                return ResourceManager.GetString("SearchHits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search mode ähnelt.
        /// </summary>
        public static string SearchMode {
            get {
                return ResourceManager.GetString("SearchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search object ähnelt.
        /// </summary>
        public static string SearchObject {
            get {
                return ResourceManager.GetString("SearchObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search row ähnelt.
        /// </summary>
        public static string SearchRow {
            get {
                return ResourceManager.GetString("SearchRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search row ... ähnelt.
        /// </summary>
        public static string SearchRowDot {
            get {
                return ResourceManager.GetString("SearchRowDot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Find this text ähnelt.
        /// </summary>
        public static string SearchText {
            get {
                return ResourceManager.GetString("SearchText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No further hits found. ähnelt.
        /// </summary>
        public static string SearchTextNotFound {
            get {
                return ResourceManager.GetString("SearchTextNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Escape: target serch control of found text, Home: just adjust and do not search ähnelt.
        /// </summary>
        public static string SearchTooltipEscape {
            get {
                return ResourceManager.GetString("SearchTooltipEscape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search ähnelt.
        /// </summary>
        public static string SearchType {
            get {
                return ResourceManager.GetString("SearchType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search up ähnelt.
        /// </summary>
        public static string SearchUp {
            get {
                return ResourceManager.GetString("SearchUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select second Database (= destination) ähnelt.
        /// </summary>
        public static string SecondDB {
            get {
                return ResourceManager.GetString("SecondDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Second Level ähnelt.
        /// </summary>
        public static string SecondLevel {
            get {
                return ResourceManager.GetString("SecondLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The second operand is zero. This will yield to a division by zero.\&quot; ähnelt.
        /// </summary>
        public static string SecondOperandIsZero {
            get {
                return ResourceManager.GetString("SecondOperandIsZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Second y axis ähnelt.
        /// </summary>
        public static string SecondYAxis {
            get {
                return ResourceManager.GetString("SecondYAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Enter your secure password ähnelt.
        /// </summary>
        public static string SecurePwdEntry {
            get {
                return ResourceManager.GetString("SecurePwdEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Segment max width percent: ähnelt.
        /// </summary>
        public static string SegmentMaxWidthPercent {
            get {
                return ResourceManager.GetString("SegmentMaxWidthPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No suitable tables in your frequently opened documents; favorites can for example be added by &quot; drag and drop&quot; from the your documents window to the tab sheet &apos;A&apos; ähnelt.
        /// </summary>
        public static string SeiteFavoritenNichtvorhanden {
            get {
                return ResourceManager.GetString("SeiteFavoritenNichtvorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Favourites ähnelt.
        /// </summary>
        public static string SeiteFavoritenvorhanden {
            get {
                return ResourceManager.GetString("SeiteFavoritenvorhanden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select element(s) in view ähnelt.
        /// </summary>
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select all ähnelt.
        /// </summary>
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected ähnelt.
        /// </summary>
        public static string Selected {
            get {
                return ResourceManager.GetString("Selected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected color ähnelt.
        /// </summary>
        public static string SelectedColor {
            get {
                return ResourceManager.GetString("SelectedColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected column dimensions ähnelt.
        /// </summary>
        public static string SelectedColumnDim {
            get {
                return ResourceManager.GetString("SelectedColumnDim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected pages ähnelt.
        /// </summary>
        public static string SelectedPages {
            get {
                return ResourceManager.GetString("SelectedPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected row dimensions ähnelt.
        /// </summary>
        public static string SelectedRowDim {
            get {
                return ResourceManager.GetString("SelectedRowDim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected subset of this column ähnelt.
        /// </summary>
        public static string SelectedSubsetColumn {
            get {
                return ResourceManager.GetString("SelectedSubsetColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected subset of this row ähnelt.
        /// </summary>
        public static string SelectedSubsetRow {
            get {
                return ResourceManager.GetString("SelectedSubsetRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select entry in tree ähnelt.
        /// </summary>
        public static string SelectEntyInTree {
            get {
                return ResourceManager.GetString("SelectEntyInTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selected dialog type is not supported.\r\nPlease select folder dialog type. ähnelt.
        /// </summary>
        public static string SelectFillTyp {
            get {
                return ResourceManager.GetString("SelectFillTyp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select import file ähnelt.
        /// </summary>
        public static string SelectImportfile {
            get {
                return ResourceManager.GetString("SelectImportfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection ähnelt.
        /// </summary>
        public static string Selection {
            get {
                return ResourceManager.GetString("Selection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selection margin visible ähnelt.
        /// </summary>
        public static string SelectionMarginVisible {
            get {
                return ResourceManager.GetString("SelectionMarginVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select the local Excel path ähnelt.
        /// </summary>
        public static string SelectLocalExcelPath {
            get {
                return ResourceManager.GetString("SelectLocalExcelPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select multiple documents ähnelt.
        /// </summary>
        public static string SelectMultipleDocuments {
            get {
                return ResourceManager.GetString("SelectMultipleDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select none ähnelt.
        /// </summary>
        public static string SelectNone {
            get {
                return ResourceManager.GetString("SelectNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Is the object selected, it is automatically switched to &quot;on&quot; if it false ähnelt.
        /// </summary>
        public static string SelectOnHiddenLayoutObjectAutoShow {
            get {
                return ResourceManager.GetString("SelectOnHiddenLayoutObjectAutoShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Is the page selected, it is automatically switched to &quot;on&quot; if it false ähnelt.
        /// </summary>
        public static string SelectOnHiddenPageObjectAutoShow {
            get {
                return ResourceManager.GetString("SelectOnHiddenPageObjectAutoShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select page title ähnelt.
        /// </summary>
        public static string SelectPageTitle {
            get {
                return ResourceManager.GetString("SelectPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select view ähnelt.
        /// </summary>
        public static string SelectViewNode {
            get {
                return ResourceManager.GetString("SelectViewNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die send the current value of the cell to offset: set row and column in the tab offset  ähnelt.
        /// </summary>
        public static string SendCurrentCellValueToOffsetSetRrowAndColumn {
            get {
                return ResourceManager.GetString("SendCurrentCellValueToOffsetSetRrowAndColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sender address: ähnelt.
        /// </summary>
        public static string SenderAdress {
            get {
                return ResourceManager.GetString("SenderAdress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send input data ähnelt.
        /// </summary>
        public static string SendInputData {
            get {
                return ResourceManager.GetString("SendInputData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send input value directly after each input change ähnelt.
        /// </summary>
        public static string SendInputValueDirectlyAfterEachInputChange {
            get {
                return ResourceManager.GetString("SendInputValueDirectlyAfterEachInputChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send mail in addition ähnelt.
        /// </summary>
        public static string SendMailInAddition {
            get {
                return ResourceManager.GetString("SendMailInAddition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send message ähnelt.
        /// </summary>
        public static string SendMessage {
            get {
                return ResourceManager.GetString("SendMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send message as mail ähnelt.
        /// </summary>
        public static string SendMessageAsMail {
            get {
                return ResourceManager.GetString("SendMessageAsMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send a Mikpro-Mail ähnelt.
        /// </summary>
        public static string SendSyreVoMessageMail {
            get {
                return ResourceManager.GetString("SendSyreVoMessageMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Send a message ähnelt.
        /// </summary>
        public static string SendLanravanMessage {
            get {
                return ResourceManager.GetString("SendLanravanMessage", resourceCulture);
            }
        }
    }
}
