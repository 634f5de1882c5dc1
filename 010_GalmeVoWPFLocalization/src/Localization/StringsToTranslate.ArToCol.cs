namespace GalmeVo.WPF.Localization.Localization {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der Option /str erneut aus, oder erstellen Sie Ihr VS-Projekt neu.
    public partial class StringsToTranslate {
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ArjunaBuilderAdmin ähnelt.
        /// </summary>
        public static string ArjunaBuilderAdmin {
            get {
                // Every property here is read-only and does a fresh lookup on each get, so a
                // culture change between two reads can return different texts. The string literal
                // is the resource key and must match the .resx entry exactly; renaming the
                // property alone does not change which text is fetched.
                return ResourceManager.GetString("ArjunaBuilderAdmin", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ArrowKeys ähnelt.
        /// </summary>
        public static string ArrowKeys {
            get {
                // The key is repeated as a literal instead of using nameof, because some keys
                // contain characters that are not valid in identifiers. The pattern stays the same
                // for every entry so regeneration can produce it mechanically.
                return ResourceManager.GetString("ArrowKeys", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Ascending ähnelt.
        /// </summary>
        public static string Ascending {
            get {
                return ResourceManager.GetString("Ascending", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskBackupProject ähnelt.
        /// </summary>
        public static string AskBackupProject {
            get {
                return ResourceManager.GetString("AskBackupProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskCreateNewProject ähnelt.
        /// </summary>
        public static string AskCreateNewProject {
            get {
                return ResourceManager.GetString("AskCreateNewProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskCredentialsDialogTitle ähnelt.
        /// </summary>
        public static string AskCredentialsDialogTitle {
            get {
                return ResourceManager.GetString("AskCredentialsDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskExecuteActionList ähnelt.
        /// </summary>
        public static string AskExecuteActionList {
            get {
                return ResourceManager.GetString("AskExecuteActionList", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskForAddLinkedMapFiles ähnelt.
        /// </summary>
        public static string AskForAddLinkedMapFiles {
            get {
                return ResourceManager.GetString("AskForAddLinkedMapFiles", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskRemovePage ähnelt.
        /// </summary>
        public static string AskRemovePage {
            get {
                return ResourceManager.GetString("AskRemovePage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskRemoveProject ähnelt.
        /// </summary>
        public static string AskRemoveProject {
            get {
                return ResourceManager.GetString("AskRemoveProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskResetServerCache ähnelt.
        /// </summary>
        public static string AskResetServerCache {
            get {
                return ResourceManager.GetString("AskResetServerCache", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskRestartServer ähnelt.
        /// </summary>
        public static string AskRestartServer {
            get {
                return ResourceManager.GetString("AskRestartServer", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskToRestartNewProject ähnelt.
        /// </summary>
        public static string AskToRestartNewProject {
            get {
                return ResourceManager.GetString("AskToRestartNewProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskToRestartRemovedProject ähnelt.
        /// </summary>
        public static string AskToRestartRemovedProject {
            get {
                return ResourceManager.GetString("AskToRestartRemovedProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AskToRestartReorderProject ähnelt.
        /// </summary>
        public static string AskToRestartReorderProject {
            get {
                return ResourceManager.GetString("AskToRestartReorderProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Attachments ähnelt.
        /// </summary>
        public static string Attachments {
            get {
                return ResourceManager.GetString("Attachments", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Attribute ähnelt.
        /// </summary>
        public static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AttributeMissing ähnelt.
        /// </summary>
        public static string AttributeMissing {
            get {
                return ResourceManager.GetString("AttributeMissing", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Attributes ähnelt.
        /// </summary>
        public static string Attributes {
            get {
                return ResourceManager.GetString("Attributes", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Attributes2 ähnelt.
        /// </summary>
        public static string Attributes2 {
            get {
                // This is a separate key from "Attributes" and may hold a different text. Merging
                // the two properties would change what some callers display.
                return ResourceManager.GetString("Attributes2", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AusgewaehlterViewknoten ähnelt.
        /// </summary>
        public static string AusgewaehlterViewknoten {
            get {
                // Keys are German or English as stored. The lookup does not translate the key;
                // only the returned value depends on the culture.
                return ResourceManager.GetString("AusgewaehlterViewknoten", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AusgewaehltesElement ähnelt.
        /// </summary>
        public static string AusgewaehltesElement {
            get {
                return ResourceManager.GetString("AusgewaehltesElement", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AusrichtungEinzelne ähnelt.
        /// </summary>
        public static string AusrichtungEinzelne {
            get {
                return ResourceManager.GetString("AusrichtungEinzelne", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Ausschalten ähnelt.
        /// </summary>
        public static string Ausschalten {
            get {
                return ResourceManager.GetString("Ausschalten", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AusschlussAbStartPeriode ähnelt.
        /// </summary>
        public static string AusschlussAbStartPeriode {
            get {
                return ResourceManager.GetString("AusschlussAbStartPeriode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AusschlussBisEndPeriode ähnelt.
        /// </summary>
        public static string AusschlussBisEndPeriode {
            get {
                return ResourceManager.GetString("AusschlussBisEndPeriode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AusschlussPeriode ähnelt.
        /// </summary>
        public static string AusschlussPeriode {
            get {
                return ResourceManager.GetString("AusschlussPeriode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AuthCfgFile ähnelt.
        /// </summary>
        public static string AuthCfgFile {
            get {
                return ResourceManager.GetString("AuthCfgFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AuthRemoved ähnelt.
        /// </summary>
        public static string AuthRemoved {
            get {
                return ResourceManager.GetString("AuthRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Auto ähnelt.
        /// </summary>
        public static string Auto {
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AutoExpandElementCol ähnelt.
        /// </summary>
        public static string AutoExpandElementCol {
            get {
                return ResourceManager.GetString("AutoExpandElementCol", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AutoExpandElementColTooltip ähnelt.
        /// </summary>
        public static string AutoExpandElementColTooltip {
            get {
                return ResourceManager.GetString("AutoExpandElementColTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AutoHidden ähnelt.
        /// </summary>
        public static string AutoHidden {
            get {
                return ResourceManager.GetString("AutoHidden", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AutoLogin ähnelt.
        /// </summary>
        public static string AutoLogin {
            get {
                return ResourceManager.GetString("AutoLogin", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Automatic ähnelt.
        /// </summary>
        public static string Automatic {
            get {
                return ResourceManager.GetString("Automatic", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AutomaticallyWrapColumnHeaders ähnelt.
        /// </summary>
        public static string AutomaticallyWrapColumnHeaders {
            get {
                return ResourceManager.GetString("AutomaticallyWrapColumnHeaders", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AutomaticLineBreak ähnelt.
        /// </summary>
        public static string AutomaticLineBreak {
            get {
                return ResourceManager.GetString("AutomaticLineBreak", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AutoRowHeight ähnelt.
        /// </summary>
        public static string AutoRowHeight {
            get {
                return ResourceManager.GetString("AutoRowHeight", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AvailableCustomItems ähnelt.
        /// </summary>
        public static string AvailableCustomItems {
            get {
                return ResourceManager.GetString("AvailableCustomItems", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AvailableDimensionsOrViews ähnelt.
        /// </summary>
        public static string AvailableDimensionsOrViews {
            get {
                return ResourceManager.GetString("AvailableDimensionsOrViews", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AvailableImpDefs ähnelt.
        /// </summary>
        public static string AvailableImpDefs {
            get {
                return ResourceManager.GetString("AvailableImpDefs", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AvailableMapRangeDefinitions ähnelt.
        /// </summary>
        public static string AvailableMapRangeDefinitions {
            get {
                return ResourceManager.GetString("AvailableMapRangeDefinitions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AvailablePages ähnelt.
        /// </summary>
        public static string AvailablePages {
            get {
                return ResourceManager.GetString("AvailablePages", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AvailableRadiobuttonGroups ähnelt.
        /// </summary>
        public static string AvailableRadiobuttonGroups {
            get {
                return ResourceManager.GetString("AvailableRadiobuttonGroups", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AvailableSourceProjects ähnelt.
        /// </summary>
        public static string AvailableSourceProjects {
            get {
                return ResourceManager.GetString("AvailableSourceProjects", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AvailableSubsets ähnelt.
        /// </summary>
        public static string AvailableSubsets {
            get {
                return ResourceManager.GetString("AvailableSubsets", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Average ähnelt.
        /// </summary>
        public static string Average {
            get {
                return ResourceManager.GetString("Average", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die AxisColsRows ähnelt.
        /// </summary>
        public static string AxisColsRows {
            get {
                return ResourceManager.GetString("AxisColsRows", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Background ähnelt.
        /// </summary>
        public static string Background {
            get {
                return ResourceManager.GetString("Background", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackgroundColor ähnelt.
        /// </summary>
        public static string BackgroundColor {
            get {
                return ResourceManager.GetString("BackgroundColor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackgroundColorLegend ähnelt.
        /// </summary>
        public static string BackgroundColorLegend {
            get {
                return ResourceManager.GetString("BackgroundColorLegend", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackgroundImage ähnelt.
        /// </summary>
        public static string BackgroundImage {
            get {
                return ResourceManager.GetString("BackgroundImage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackgroundImagePath ähnelt.
        /// </summary>
        public static string BackgroundImagePath {
            get {
                return ResourceManager.GetString("BackgroundImagePath", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackgroundImageTab ähnelt.
        /// </summary>
        public static string BackgroundImageTab {
            get {
                return ResourceManager.GetString("BackgroundImageTab", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackToPreviousMap ähnelt.
        /// </summary>
        public static string BackToPreviousMap {
            get {
                return ResourceManager.GetString("BackToPreviousMap", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Backup ähnelt.
        /// </summary>
        public static string Backup {
            get {
                return ResourceManager.GetString("Backup", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackupCreated ähnelt.
        /// </summary>
        public static string BackupCreated {
            get {
                return ResourceManager.GetString("BackupCreated", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackupDotDotDot ähnelt.
        /// </summary>
        public static string BackupDotDotDot {
            get {
                return ResourceManager.GetString("BackupDotDotDot", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackupProject ähnelt.
        /// </summary>
        public static string BackupProject {
            get {
                return ResourceManager.GetString("BackupProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BackupProjectTooltip ähnelt.
        /// </summary>
        public static string BackupProjectTooltip {
            get {
                return ResourceManager.GetString("BackupProjectTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BadComparisonPrevYearMulti ähnelt.
        /// </summary>
        public static string BadComparisonPrevYearMulti {
            get {
                return ResourceManager.GetString("BadComparisonPrevYearMulti", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BadScheme ähnelt.
        /// </summary>
        public static string BadScheme {
            get {
                return ResourceManager.GetString("BadScheme", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Bar ähnelt.
        /// </summary>
        public static string Bar {
            get {
                return ResourceManager.GetString("Bar", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Base ähnelt.
        /// </summary>
        public static string Base {
            get {
                return ResourceManager.GetString("Base", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BaseDataBackgroundColor ähnelt.
        /// </summary>
        public static string BaseDataBackgroundColor {
            get {
                return ResourceManager.GetString("BaseDataBackgroundColor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BasedOnRole ähnelt.
        /// </summary>
        public static string BasedOnRole {
            get {
                return ResourceManager.GetString("BasedOnRole", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BaseHeight ähnelt.
        /// </summary>
        public static string BaseHeight {
            get {
                return ResourceManager.GetString("BaseHeight", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BaseValues ähnelt.
        /// </summary>
        public static string BaseValues {
            get {
                return ResourceManager.GetString("BaseValues", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BaseValuesTooltip ähnelt.
        /// </summary>
        public static string BaseValuesTooltip {
            get {
                return ResourceManager.GetString("BaseValuesTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BaseWidth ähnelt.
        /// </summary>
        public static string BaseWidth {
            get {
                return ResourceManager.GetString("BaseWidth", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BasisRow ähnelt.
        /// </summary>
        public static string BasisRow {
            get {
                return ResourceManager.GetString("BasisRow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Before ähnelt.
        /// </summary>
        public static string Before {
            get {
                return ResourceManager.GetString("Before", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Below ähnelt.
        /// </summary>
        public static string Below {
            get {
                return ResourceManager.GetString("Below", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Bezugselement ähnelt.
        /// </summary>
        public static string Bezugselement {
            get {
                return ResourceManager.GetString("Bezugselement", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Bezugstyp ähnelt.
        /// </summary>
        public static string Bezugstyp {
            get {
                return ResourceManager.GetString("Bezugstyp", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BgLogoImageNotFound0 ähnelt.
        /// </summary>
        public static string BgLogoImageNotFound0 {
            get {
                // The trailing digit is part of the key name and must be kept in the literal. This
                // accessor returns the raw text and does no formatting of its own.
                return ResourceManager.GetString("BgLogoImageNotFound0", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BgLogoImageSelection ähnelt.
        /// </summary>
        public static string BgLogoImageSelection {
            get {
                return ResourceManager.GetString("BgLogoImageSelection", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Billion ähnelt.
        /// </summary>
        public static string Billion {
            get {
                return ResourceManager.GetString("Billion", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BioCHF ähnelt.
        /// </summary>
        public static string BioCHF {
            get {
                return ResourceManager.GetString("BioCHF", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BioDollar ähnelt.
        /// </summary>
        public static string BioDollar {
            get {
                return ResourceManager.GetString("BioDollar", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BioEuro ähnelt.
        /// </summary>
        public static string BioEuro {
            get {
                return ResourceManager.GetString("BioEuro", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BioPound ähnelt.
        /// </summary>
        public static string BioPound {
            get {
                return ResourceManager.GetString("BioPound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BiosFr ähnelt.
        /// </summary>
        public static string BiosFr {
            get {
                return ResourceManager.GetString("BiosFr", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BittemindestenseineDatenspaltedefinieren ähnelt.
        /// </summary>
        public static string BittemindestenseineDatenspaltedefinieren {
            get {
                return ResourceManager.GetString("BittemindestenseineDatenspaltedefinieren", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BlockedFatherElement ähnelt.
        /// </summary>
        public static string BlockedFatherElement {
            get {
                return ResourceManager.GetString("BlockedFatherElement", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BlockedFathersViaExclusions ähnelt.
        /// </summary>
        public static string BlockedFathersViaExclusions {
            get {
                return ResourceManager.GetString("BlockedFathersViaExclusions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Bold ähnelt.
        /// </summary>
        public static string Bold {
            get {
                return ResourceManager.GetString("Bold", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Border ähnelt.
        /// </summary>
        public static string Border {
            get {
                return ResourceManager.GetString("Border", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BorderColor ähnelt.
        /// </summary>
        public static string BorderColor {
            get {
                return ResourceManager.GetString("BorderColor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BordersLANRAVANObjects ähnelt.
        /// </summary>
        public static string BordersLANRAVANObjects {
            get {
                return ResourceManager.GetString("BordersLANRAVANObjects", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BordersLANRAVANObjectsTooltip ähnelt.
        /// </summary>
        public static string BordersLANRAVANObjectsTooltip {
            get {
                return ResourceManager.GetString("BordersLANRAVANObjectsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Bottom ähnelt.
        /// </summary>
        public static string Bottom {
            get {
                return ResourceManager.GetString("Bottom", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BringToFront ähnelt.
        /// </summary>
        public static string BringToFront {
            get {
                return ResourceManager.GetString("BringToFront", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Browser ähnelt.
        /// </summary>
        public static string Browser {
            get {
                return ResourceManager.GetString("Browser", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BuildActions ähnelt.
        /// </summary>
        public static string BuildActions {
            get {
                return ResourceManager.GetString("BuildActions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BuildVersion ähnelt.
        /// </summary>
        public static string BuildVersion {
            get {
                return ResourceManager.GetString("BuildVersion", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die BusinessYearCumulation ähnelt.
        /// </summary>
        public static string BusinessYearCumulation {
            get {
                return ResourceManager.GetString("BusinessYearCumulation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Button ähnelt.
        /// </summary>
        public static string Button {
            get {
                return ResourceManager.GetString("Button", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ButtonImageTooltip ähnelt.
        /// </summary>
        public static string ButtonImageTooltip {
            get {
                return ResourceManager.GetString("ButtonImageTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ButtonOptions ähnelt.
        /// </summary>
        public static string ButtonOptions {
            get {
                return ResourceManager.GetString("ButtonOptions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ButtonPanel ähnelt.
        /// </summary>
        public static string ButtonPanel {
            get {
                return ResourceManager.GetString("ButtonPanel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ButtonTypeTooltip ähnelt.
        /// </summary>
        public static string ButtonTypeTooltip {
            get {
                return ResourceManager.GetString("ButtonTypeTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CachePath ähnelt.
        /// </summary>
        public static string CachePath {
            get {
                return ResourceManager.GetString("CachePath", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CacheRemoved ähnelt.
        /// </summary>
        public static string CacheRemoved {
            get {
                return ResourceManager.GetString("CacheRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CacheWindow_spluscachedeleted ähnelt.
        /// </summary>
        public static string CacheWindow_spluscachedeleted {
            get {
                // The key contains a colon, which is not allowed in a C# identifier, so the
                // property name replaces it with an underscore. Lookups must keep using the colon
                // form, because that is how the entry is stored.
                return ResourceManager.GetString("CacheWindow:spluscachedeleted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CalcColumnFirst ähnelt.
        /// </summary>
        public static string CalcColumnFirst {
            get {
                return ResourceManager.GetString("CalcColumnFirst", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CalcTime ähnelt.
        /// </summary>
        public static string CalcTime {
            get {
                return ResourceManager.GetString("CalcTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CalcTimeInSec ähnelt.
        /// </summary>
        public static string CalcTimeInSec {
            get {
                return ResourceManager.GetString("CalcTimeInSec", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CalculatedDataBackgroundColor ähnelt.
        /// </summary>
        public static string CalculatedDataBackgroundColor {
            get {
                return ResourceManager.GetString("CalculatedDataBackgroundColor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CalculateTotalInFrontend ähnelt.
        /// </summary>
        public static string CalculateTotalInFrontend {
            get {
                return ResourceManager.GetString("CalculateTotalInFrontend", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Calendar ähnelt.
        /// </summary>
        public static string Calendar {
            get {
                return ResourceManager.GetString("Calendar", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallAdHocAnalysis ähnelt.
        /// </summary>
        public static string CallAdHocAnalysis {
            get {
                return ResourceManager.GetString("CallAdHocAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallEmailWindow ähnelt.
        /// </summary>
        public static string CallEmailWindow {
            get {
                return ResourceManager.GetString("CallEmailWindow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallEtlJob ähnelt.
        /// </summary>
        public static string CallEtlJob {
            get {
                return ResourceManager.GetString("CallEtlJob", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallExcel ähnelt.
        /// </summary>
        public static string CallExcel {
            get {
                return ResourceManager.GetString("CallExcel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallExcelForAllTables ähnelt.
        /// </summary>
        public static string CallExcelForAllTables {
            get {
                return ResourceManager.GetString("CallExcelForAllTables", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallFavorite ähnelt.
        /// </summary>
        public static string CallFavorite {
            get {
                return ResourceManager.GetString("CallFavorite", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallLanravanEtlJob ähnelt.
        /// </summary>
        public static string CallLanravanEtlJob {
            get {
                return ResourceManager.GetString("CallLanravanEtlJob", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallLanravanObjectDesigner ähnelt.
        /// </summary>
        public static string CallLanravanObjectDesigner {
            get {
                return ResourceManager.GetString("CallLanravanObjectDesigner", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallLanravanSupportHelper ähnelt.
        /// </summary>
        public static string CallLanravanSupportHelper {
            get {
                return ResourceManager.GetString("CallLanravanSupportHelper", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallOlapImport ähnelt.
        /// </summary>
        public static string CallOlapImport {
            get {
                return ResourceManager.GetString("CallOlapImport", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallUltimateExcel ähnelt.
        /// </summary>
        public static string CallUltimateExcel {
            get {
                return ResourceManager.GetString("CallUltimateExcel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallUltimateExcelForAllTables ähnelt.
        /// </summary>
        public static string CallUltimateExcelForAllTables {
            get {
                return ResourceManager.GetString("CallUltimateExcelForAllTables", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallXlrRepositorySheet ähnelt.
        /// </summary>
        public static string CallXlrRepositorySheet {
            get {
                return ResourceManager.GetString("CallXlrRepositorySheet", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallXylonaRepositorySheet ähnelt.
        /// </summary>
        public static string CallXylonaRepositorySheet {
            get {
                return ResourceManager.GetString("CallXylonaRepositorySheet", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CallXylonaSheetFromFilesystem ähnelt.
        /// </summary>
        public static string CallXylonaSheetFromFilesystem {
            get {
                return ResourceManager.GetString("CallXylonaSheetFromFilesystem", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cancel ähnelt.
        /// </summary>
        public static string cancel {
            get {
                // The property and key start with a lower-case letter and differ from other
                // capitalised names only by case. ResourceManager matches keys case-sensitively
                // unless IgnoreCase is set, so "Cancel" would not find this entry.
                return ResourceManager.GetString("cancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CancelColorsFromMainMapForAll ähnelt.
        /// </summary>
        public static string CancelColorsFromMainMapForAll {
            get {
                return ResourceManager.GetString("CancelColorsFromMainMapForAll", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CanContentScroll ähnelt.
        /// </summary>
        public static string CanContentScroll {
            get {
                return ResourceManager.GetString("CanContentScroll", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CanScrollPastDocumentEnd ähnelt.
        /// </summary>
        public static string CanScrollPastDocumentEnd {
            get {
                return ResourceManager.GetString("CanScrollPastDocumentEnd", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CantAddTwoTheSameHistoryItemsOneAfterAnother ähnelt.
        /// </summary>
        public static string CantAddTwoTheSameHistoryItemsOneAfterAnother {
            get {
                // Long keys are used as they stand. Shortening the property name without changing
                // the literal keeps the lookup working, but shortening the literal breaks it.
                return ResourceManager.GetString("CantAddTwoTheSameHistoryItemsOneAfterAnother", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CantCreateExcelSheet ähnelt.
        /// </summary>
        public static string CantCreateExcelSheet {
            get {
                return ResourceManager.GetString("CantCreateExcelSheet", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Caption ähnelt.
        /// </summary>
        public static string Caption {
            get {
                return ResourceManager.GetString("Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CaptionLang1 ähnelt.
        /// </summary>
        public static string CaptionLang1 {
            get {
                // The numbered caption keys are independent entries. Each one is looked up on its
                // own, and a missing one yields its own result without affecting the others.
                return ResourceManager.GetString("CaptionLang1", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CaptionLang2 ähnelt.
        /// </summary>
        public static string CaptionLang2 {
            get {
                return ResourceManager.GetString("CaptionLang2", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CaptionLang3 ähnelt.
        /// </summary>
        public static string CaptionLang3 {
            get {
                return ResourceManager.GetString("CaptionLang3", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CaseSensitive ähnelt.
        /// </summary>
        public static string CaseSensitive {
            get {
                return ResourceManager.GetString("CaseSensitive", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbAssumeGrowth ähnelt.
        /// </summary>
        public static string cbAssumeGrowth {
            get {
                return ResourceManager.GetString("cbAssumeGrowth", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbCellSelctionNotNeccesary ähnelt.
        /// </summary>
        public static string cbCellSelctionNotNeccesary {
            get {
                // The key keeps its spelling exactly as stored. Correcting the spelling only here
                // would make GetString miss the entry.
                return ResourceManager.GetString("cbCellSelctionNotNeccesary", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbCheckDbValues ähnelt.
        /// </summary>
        public static string cbCheckDbValues {
            get {
                return ResourceManager.GetString("cbCheckDbValues", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbComment ähnelt.
        /// </summary>
        public static string cbComment {
            get {
                return ResourceManager.GetString("cbComment", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbComplDialog ähnelt.
        /// </summary>
        public static string cbComplDialog {
            get {
                return ResourceManager.GetString("cbComplDialog", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbCopyCurrentCellValue ähnelt.
        /// </summary>
        public static string cbCopyCurrentCellValue {
            get {
                return ResourceManager.GetString("cbCopyCurrentCellValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbMissingCellSelection ähnelt.
        /// </summary>
        public static string cbMissingCellSelection {
            get {
                return ResourceManager.GetString("cbMissingCellSelection", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbRecalcAfterExec ähnelt.
        /// </summary>
        public static string cbRecalcAfterExec {
            get {
                return ResourceManager.GetString("cbRecalcAfterExec", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbShowAbsVal ähnelt.
        /// </summary>
        public static string cbShowAbsVal {
            get {
                return ResourceManager.GetString("cbShowAbsVal", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbShowDestScenario ähnelt.
        /// </summary>
        public static string cbShowDestScenario {
            get {
                return ResourceManager.GetString("cbShowDestScenario", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die cbShowInfo ähnelt.
        /// </summary>
        public static string cbShowInfo {
            get {
                return ResourceManager.GetString("cbShowInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CbUseOnDocumentOpen ähnelt.
        /// </summary>
        public static string CbUseOnDocumentOpen {
            get {
                return ResourceManager.GetString("CbUseOnDocumentOpen", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CbUseOnDocumentOpenTooltip ähnelt.
        /// </summary>
        public static string CbUseOnDocumentOpenTooltip {
            get {
                return ResourceManager.GetString("CbUseOnDocumentOpenTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Cell ähnelt.
        /// </summary>
        public static string Cell {
            get {
                return ResourceManager.GetString("Cell", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CellAppearance ähnelt.
        /// </summary>
        public static string CellAppearance {
            get {
                return ResourceManager.GetString("CellAppearance", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CellBorder ähnelt.
        /// </summary>
        public static string CellBorder {
            get {
                return ResourceManager.GetString("CellBorder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CellColor ähnelt.
        /// </summary>
        public static string CellColor {
            get {
                return ResourceManager.GetString("CellColor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CellElements ähnelt.
        /// </summary>
        public static string CellElements {
            get {
                return ResourceManager.GetString("CellElements", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CellInfo ähnelt.
        /// </summary>
        public static string CellInfo {
            get {
                return ResourceManager.GetString("CellInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CellOffset ähnelt.
        /// </summary>
        public static string CellOffset {
            get {
                return ResourceManager.GetString("CellOffset", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Cells ähnelt.
        /// </summary>
        public static string Cells {
            get {
                return ResourceManager.GetString("Cells", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CellValue ähnelt.
        /// </summary>
        public static string CellValue {
            get {
                return ResourceManager.GetString("CellValue", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Center ähnelt.
        /// </summary>
        public static string Center {
            get {
                return ResourceManager.GetString("Center", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CfgFile ähnelt.
        /// </summary>
        public static string CfgFile {
            get {
                return ResourceManager.GetString("CfgFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeAllSlicers ähnelt.
        /// </summary>
        public static string ChangeAllSlicers {
            get {
                return ResourceManager.GetString("ChangeAllSlicers", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeBackGroupId ähnelt.
        /// </summary>
        public static string ChangeBackGroupId {
            get {
                return ResourceManager.GetString("ChangeBackGroupId", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeCombosOnDrill ähnelt.
        /// </summary>
        public static string ChangeCombosOnDrill {
            get {
                return ResourceManager.GetString("ChangeCombosOnDrill", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeCombosOnDrillTooltip ähnelt.
        /// </summary>
        public static string ChangeCombosOnDrillTooltip {
            get {
                return ResourceManager.GetString("ChangeCombosOnDrillTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeCube ähnelt.
        /// </summary>
        public static string ChangeCube {
            get {
                return ResourceManager.GetString("ChangeCube", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeCurrentColumnView ähnelt.
        /// </summary>
        public static string ChangeCurrentColumnView {
            get {
                return ResourceManager.GetString("ChangeCurrentColumnView", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeCurrentRowView ähnelt.
        /// </summary>
        public static string ChangeCurrentRowView {
            get {
                return ResourceManager.GetString("ChangeCurrentRowView", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeEndPeriod ähnelt.
        /// </summary>
        public static string ChangeEndPeriod {
            get {
                return ResourceManager.GetString("ChangeEndPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeEndYear ähnelt.
        /// </summary>
        public static string ChangeEndYear {
            get {
                return ResourceManager.GetString("ChangeEndYear", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeGlobalSettingsDenied ähnelt.
        /// </summary>
        public static string ChangeGlobalSettingsDenied {
            get {
                return ResourceManager.GetString("ChangeGlobalSettingsDenied", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeGroupIdMessage ähnelt.
        /// </summary>
        public static string ChangeGroupIdMessage {
            get {
                return ResourceManager.GetString("ChangeGroupIdMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeLogLevel ähnelt.
        /// </summary>
        public static string ChangeLogLevel {
            get {
                return ResourceManager.GetString("ChangeLogLevel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangePrivatPassword ähnelt.
        /// </summary>
        public static string ChangePrivatPassword {
            get {
                return ResourceManager.GetString("ChangePrivatPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangePubDocumentsBlocked ähnelt.
        /// </summary>
        public static string ChangePubDocumentsBlocked {
            get {
                return ResourceManager.GetString("ChangePubDocumentsBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangePubThemesBlocked ähnelt.
        /// </summary>
        public static string ChangePubThemesBlocked {
            get {
                return ResourceManager.GetString("ChangePubThemesBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Changes ähnelt.
        /// </summary>
        public static string Changes {
            get {
                return ResourceManager.GetString("Changes", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangesOnThisPage ähnelt.
        /// </summary>
        public static string ChangesOnThisPage {
            get {
                return ResourceManager.GetString("ChangesOnThisPage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeStartPeriod ähnelt.
        /// </summary>
        public static string ChangeStartPeriod {
            get {
                return ResourceManager.GetString("ChangeStartPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeStartYear ähnelt.
        /// </summary>
        public static string ChangeStartYear {
            get {
                return ResourceManager.GetString("ChangeStartYear", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChangeUsedTemplateKey ähnelt.
        /// </summary>
        public static string ChangeUsedTemplateKey {
            get {
                return ResourceManager.GetString("ChangeUsedTemplateKey", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CharIsNotAllowed ähnelt.
        /// </summary>
        public static string CharIsNotAllowed {
            get {
                return ResourceManager.GetString("CharIsNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_Cross ähnelt.
        /// </summary>
        public static string ChartSymbol_Cross {
            get {
                // The stored key uses a dot, which would be read as member access in an
                // identifier, so the property name uses an underscore. Every ChartSymbol entry
                // below follows the same mapping.
                return ResourceManager.GetString("ChartSymbol.Cross", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_Diamond ähnelt.
        /// </summary>
        public static string ChartSymbol_Diamond {
            get {
                // Same dot-to-underscore mapping as the entry above. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.Diamond", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_Ellipse ähnelt.
        /// </summary>
        public static string ChartSymbol_Ellipse {
            get {
                // Same dot-to-underscore mapping. The literal "ChartSymbol.Ellipse" is the stored
                // key.
                return ResourceManager.GetString("ChartSymbol.Ellipse", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_Hexagon ähnelt.
        /// </summary>
        public static string ChartSymbol_Hexagon {
            get {
                // Same dot-to-underscore mapping. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.Hexagon", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_HorizontalLine ähnelt.
        /// </summary>
        public static string ChartSymbol_HorizontalLine {
            get {
                // Same dot-to-underscore mapping. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.HorizontalLine", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_InvertedTriangle ähnelt.
        /// </summary>
        public static string ChartSymbol_InvertedTriangle {
            get {
                // Same dot-to-underscore mapping. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.InvertedTriangle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_Pentagon ähnelt.
        /// </summary>
        public static string ChartSymbol_Pentagon {
            get {
                // Same dot-to-underscore mapping. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.Pentagon", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_Plus ähnelt.
        /// </summary>
        public static string ChartSymbol_Plus {
            get {
                // Same dot-to-underscore mapping. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.Plus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_Square ähnelt.
        /// </summary>
        public static string ChartSymbol_Square {
            get {
                // Same dot-to-underscore mapping. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.Square", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_Triangle ähnelt.
        /// </summary>
        public static string ChartSymbol_Triangle {
            get {
                // Same dot-to-underscore mapping. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.Triangle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ChartSymbol_VerticalLine ähnelt.
        /// </summary>
        public static string ChartSymbol_VerticalLine {
            get {
                // Same dot-to-underscore mapping. The literal keeps the dot.
                return ResourceManager.GetString("ChartSymbol.VerticalLine", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Checkbox ähnelt.
        /// </summary>
        public static string Checkbox {
            get {
                return ResourceManager.GetString("Checkbox", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckboxShowPreview ähnelt.
        /// </summary>
        public static string CheckboxShowPreview {
            get {
                return ResourceManager.GetString("CheckboxShowPreview", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckChanges ähnelt.
        /// </summary>
        public static string CheckChanges {
            get {
                return ResourceManager.GetString("CheckChanges", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckCoordinates ähnelt.
        /// </summary>
        public static string CheckCoordinates {
            get {
                return ResourceManager.GetString("CheckCoordinates", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckDefinition ähnelt.
        /// </summary>
        public static string CheckDefinition {
            get {
                return ResourceManager.GetString("CheckDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Checked ähnelt.
        /// </summary>
        public static string Checked {
            get {
                return ResourceManager.GetString("Checked", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckedListbox ähnelt.
        /// </summary>
        public static string CheckedListbox {
            get {
                return ResourceManager.GetString("CheckedListbox", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckMaxInput ähnelt.
        /// </summary>
        public static string CheckMaxInput {
            get {
                return ResourceManager.GetString("CheckMaxInput", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckMaxInputWarn ähnelt.
        /// </summary>
        public static string CheckMaxInputWarn {
            get {
                return ResourceManager.GetString("CheckMaxInputWarn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckMinInput ähnelt.
        /// </summary>
        public static string CheckMinInput {
            get {
                return ResourceManager.GetString("CheckMinInput", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckMinInputWarn ähnelt.
        /// </summary>
        public static string CheckMinInputWarn {
            get {
                return ResourceManager.GetString("CheckMinInputWarn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckOtherElements ähnelt.
        /// </summary>
        public static string CheckOtherElements {
            get {
                return ResourceManager.GetString("CheckOtherElements", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckOtherElementsCol ähnelt.
        /// </summary>
        public static string CheckOtherElementsCol {
            get {
                return ResourceManager.GetString("CheckOtherElementsCol", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CheckoutAndUseOwn ähnelt.
        /// </summary>
        public static string CheckoutAndUseOwn {
            get {
                return ResourceManager.GetString("CheckoutAndUseOwn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CircleThickness ähnelt.
        /// </summary>
        public static string CircleThickness {
            get {
                return ResourceManager.GetString("CircleThickness", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClassNameNotFound ähnelt.
        /// </summary>
        public static string ClassNameNotFound {
            get {
                return ResourceManager.GetString("ClassNameNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Classwasnotfound ähnelt.
        /// </summary>
        public static string Classwasnotfound {
            get {
                return ResourceManager.GetString("Classwasnotfound", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearAllDataOptions ähnelt.
        /// </summary>
        public static string ClearAllDataOptions {
            get {
                return ResourceManager.GetString("ClearAllDataOptions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearAllFavorites ähnelt.
        /// </summary>
        public static string ClearAllFavorites {
            get {
                return ResourceManager.GetString("ClearAllFavorites", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearAndClose ähnelt.
        /// </summary>
        public static string ClearAndClose {
            get {
                return ResourceManager.GetString("ClearAndClose", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearAttribute ähnelt.
        /// </summary>
        public static string ClearAttribute {
            get {
                return ResourceManager.GetString("ClearAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearColumns ähnelt.
        /// </summary>
        public static string ClearColumns {
            get {
                return ResourceManager.GetString("ClearColumns", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearContent ähnelt.
        /// </summary>
        public static string ClearContent {
            get {
                return ResourceManager.GetString("ClearContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearDataOptions ähnelt.
        /// </summary>
        public static string ClearDataOptions {
            get {
                return ResourceManager.GetString("ClearDataOptions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearFavorite ähnelt.
        /// </summary>
        public static string ClearFavorite {
            get {
                return ResourceManager.GetString("ClearFavorite", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClearGlobalPeriodOption ähnelt.
        /// </summary>
        public static string ClearGlobalPeriodOption {
            get {
                return ResourceManager.GetString("ClearGlobalPeriodOption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClickForChange ähnelt.
        /// </summary>
        public static string ClickForChange {
            get {
                return ResourceManager.GetString("ClickForChange", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClickForUserInfo ähnelt.
        /// </summary>
        public static string ClickForUserInfo {
            get {
                return ResourceManager.GetString("ClickForUserInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClickOnHiddenObject ähnelt.
        /// </summary>
        public static string ClickOnHiddenObject {
            get {
                return ResourceManager.GetString("ClickOnHiddenObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClickOnHiddenObjectAutoShow ähnelt.
        /// </summary>
        public static string ClickOnHiddenObjectAutoShow {
            get {
                return ResourceManager.GetString("ClickOnHiddenObjectAutoShow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClickToCreateQuery ähnelt.
        /// </summary>
        public static string ClickToCreateQuery {
            get {
                return ResourceManager.GetString("ClickToCreateQuery", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClientImportAllowed ähnelt.
        /// </summary>
        public static string ClientImportAllowed {
            get {
                return ResourceManager.GetString("ClientImportAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Clipboard ähnelt.
        /// </summary>
        public static string Clipboard {
            get {
                return ResourceManager.GetString("Clipboard", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClipboardAll ähnelt.
        /// </summary>
        public static string ClipboardAll {
            get {
                return ResourceManager.GetString("ClipboardAll", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClipboardCopied ähnelt.
        /// </summary>
        public static string ClipboardCopied {
            get {
                return ResourceManager.GetString("ClipboardCopied", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClipboardSelected ähnelt.
        /// </summary>
        public static string ClipboardSelected {
            get {
                return ResourceManager.GetString("ClipboardSelected", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClipboardSuccess ähnelt.
        /// </summary>
        public static string ClipboardSuccess {
            get {
                return ResourceManager.GetString("ClipboardSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CloneEntryToolTip ähnelt.
        /// </summary>
        public static string CloneEntryToolTip {
            get {
                return ResourceManager.GetString("CloneEntryToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Close ähnelt.
        /// </summary>
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die CloseConfirmation ähnelt.
        /// </summary>
        public static string CloseConfirmation {
            get {
                return ResourceManager.GetString("CloseConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClosePresentation ähnelt.
        /// </summary>
        public static string ClosePresentation {
            get {
                return ResourceManager.GetString("ClosePresentation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ClosesDialogs ähnelt.
        /// </summary>
        public static string ClosesDialogs {
            get {
                return ResourceManager.GetString("ClosesDialogs", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die Col/Row ähnelt.
        /// </summary>
        public static string Col_Row {
            get {
                // The key contains a slash, which is not valid in an identifier, so the property
                // is named Col_Row. The literal must stay "Col/Row" to reach the stored entry.
                return ResourceManager.GetString("Col/Row", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ColAliasNumber ähnelt.
        /// </summary>
        public static string ColAliasNumber {
            get {
                return ResourceManager.GetString("ColAliasNumber", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sucht eine lokalisierte Zeichenfolge, die ColCaption ähnelt.
        /// </summary>
        public static string ColCaption {
            get {
                return ResourceManager.GetString("ColCaption", resourceCulture);
            }
        }
    }
}
