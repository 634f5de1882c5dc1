#pragma warning disable 1591

namespace GalmeVo.WPF.Localization.Localization {
    public partial class StringsToTranslate {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scripttooltip ähnelt.
        ///H&apos;Formatierung:&apos;
        ///
        ///`bgcolor=green`
        ///`bgcolor=red`
        ///`[+ -][0-9].[0-9][0-9]`
        ///
        ///z:B.
        ///
        ///`%as-num-text(^[0-9]*|,,,,+#,##0.00;-#,##0.00;`0.00`;)`
        ///
        ///`Text ist grün bei positivem Wert +1.11`
        ///`Text ist rot bei negativem Wert -1.11`
        ///`Text ist schwarz wenn nicht im Format`
        ///.
        /// </summary>
        public static string EarlyAfterActivatedScriptTooltap {
            get {
                return ResourceManager.GetString("EarlyAfterActivatedScriptTooltap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bearbeiten ähnelt.
        ///Bearbeiten.
        /// </summary>
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktionen bearbeiten ähnelt.
        ///Aktionen bearbeiten.
        /// </summary>
        public static string EditActions {
            get {
                return ResourceManager.GetString("EditActions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wert der Aktionsbearbeitung ähnelt.
        ///Wert der Aktionsbearbeitung.
        /// </summary>
        public static string EditActionTooltip {
            get {
                return ResourceManager.GetString("EditActionTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Browser-URL bearbeiten ähnelt.
        ///Browser-URL bearbeiten.
        /// </summary>
        public static string EditBrowserUrl {
            get {
                return ResourceManager.GetString("EditBrowserUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenfeld bearbeiten ähnelt.
        ///Datenfeld bearbeiten.
        /// </summary>
        public static string EditDataField {
            get {
                return ResourceManager.GetString("EditDataField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenquelle bearbeiten ähnelt.
        ///Datenquelle bearbeiten.
        /// </summary>
        public static string EditDataSource {
            get {
                return ResourceManager.GetString("EditDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bearbeiten... ähnelt.
        ///Bearbeiten....
        /// </summary>
        public static string EditDotDotDot {
            get {
                return ResourceManager.GetString("EditDotDotDot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Element bearbeiten ähnelt.
        ///Element bearbeiten.
        /// </summary>
        public static string EditElement {
            get {
                return ResourceManager.GetString("EditElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hinweis zum Bearbeiten des Elements ähnelt.
        ///Hinweis zum Bearbeiten des Elements.
        /// </summary>
        public static string EditElementTooltip {
            get {
                return ResourceManager.GetString("EditElementTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erste Aktion bearbeiten ähnelt.
        ///Erste Aktion bearbeiten.
        /// </summary>
        public static string EditFirstAction {
            get {
                return ResourceManager.GetString("EditFirstAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sprache bearbeiten ähnelt.
        ///Sprache bearbeiten.
        /// </summary>
        public static string EditLangueTitle {
            get {
                return ResourceManager.GetString("EditLangueTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bearbeiten ändern ähnelt.
        ///Bearbeiten ändern.
        /// </summary>
        public static string EditMenu {
            get {
                return ResourceManager.GetString("EditMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LanravanObjekt bearbeiten ähnelt.
        ///LanravanObjekt bearbeiten.
        /// </summary>
        public static string EditLanravanObject {
            get {
                return ResourceManager.GetString("EditLanravanObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Objekt bearbeiten ähnelt.
        ///Objekt bearbeiten.
        /// </summary>
        public static string EditObject {
            get {
                return ResourceManager.GetString("EditObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tooltip zum Bearbeiten von Objekten ähnelt.
        ///Tooltip zum Bearbeiten von Objekten.
        /// </summary>
        public static string EditObjectTooltip {
            get {
                return ResourceManager.GetString("EditObjectTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bildbox bearbeiten ähnelt.
        ///Bildbox bearbeiten.
        /// </summary>
        public static string EditPictureBox {
            get {
                return ResourceManager.GetString("EditPictureBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RadioButton bearbeiten ähnelt.
        ///RadioButton bearbeiten.
        /// </summary>
        public static string EditRadioButton {
            get {
                return ResourceManager.GetString("EditRadioButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Teilmenge zur Definition bearbeiten ähnelt.
        ///Teilmenge zur Definition bearbeiten.
        /// </summary>
        public static string EditSubsetToDefinition {
            get {
                return ResourceManager.GetString("EditSubsetToDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorlage bearbeiten ähnelt.
        ///Vorlage bearbeiten.
        /// </summary>
        public static string EditTemplate {
            get {
                return ResourceManager.GetString("EditTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achtung, wenn diese Einstellung durchgeführt wird, werden alle Client-Sessions gelöscht ähnelt.
        ///Achtung, wenn diese Einstellung durchgeführt wird, werden alle Client-Sessions gelöscht.
        /// </summary>
        public static string EditWillDestroyObjects {
            get {
                return ResourceManager.GetString("EditWillDestroyObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achtung: Der Eintrag wird gelöscht! ähnelt.
        ///Achtung: Der Eintrag wird gelöscht!.
        /// </summary>
        public static string EditWillDestroyObjectsWithSave {
            get {
                return ResourceManager.GetString("EditWillDestroyObjectsWithSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BeginswithÂ  ähnelt.
        ///Beginnt mit .
        /// </summary>
        public static string EFilterCondition_BeginsWith {
            get {
                return ResourceManager.GetString("EFilterCondition.BeginsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die EnthaltenÂ  ähnelt.
        ///Enthält .
        /// </summary>
        public static string EFilterCondition_Contains {
            get {
                return ResourceManager.GetString("EFilterCondition.Contains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die EndswithÂ  ähnelt.
        ///Endet mit .
        /// </summary>
        public static string EFilterCondition_EndsWith {
            get {
                return ResourceManager.GetString("EFilterCondition.EndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GleichÂ  ähnelt.
        ///Gleich .
        /// </summary>
        public static string EFilterCondition_Equal {
            get {
                return ResourceManager.GetString("EFilterCondition.Equal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GreaterÂ  ähnelt.
        ///Grösser .
        /// </summary>
        public static string EFilterCondition_Greater {
            get {
                return ResourceManager.GetString("EFilterCondition.Greater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GreaterEqualÂ  ähnelt.
        ///Grösser gleich .
        /// </summary>
        public static string EFilterCondition_GreaterEqual {
            get {
                return ResourceManager.GetString("EFilterCondition.GreaterEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keine ähnelt.
        /// </summary>
        public static string EFilterCondition_None {
            get {
                return ResourceManager.GetString("EFilterCondition.None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NotBeginswithÂ  ähnelt.
        ///Nicht Beginnt mit .
        /// </summary>
        public static string EFilterCondition_NotBeginsWith {
            get {
                return ResourceManager.GetString("EFilterCondition.NotBeginsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NotContainsÂ  ähnelt.
        ///Enthält nicht .
        /// </summary>
        public static string EFilterCondition_NotContains {
            get {
                return ResourceManager.GetString("EFilterCondition.NotContains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NotEqualÂ  ähnelt.
        ///Ungleich .
        /// </summary>
        public static string EFilterCondition_NotEqual {
            get {
                return ResourceManager.GetString("EFilterCondition.NotEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SmallerÂ  ähnelt.
        ///Kleiner .
        /// </summary>
        public static string EFilterCondition_Smaller {
            get {
                return ResourceManager.GetString("EFilterCondition.Smaller", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SmallerEqualÂ  ähnelt.
        ///Kleiner gleich .
        /// </summary>
        public static string EFilterCondition_SmallerEqual {
            get {
                return ResourceManager.GetString("EFilterCondition.SmallerEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BeginswithÂ  ähnelt.
        ///Beginnt mit .
        /// </summary>
        public static string EHighlightingFilterCondition_BeginsWith {
            get {
                return ResourceManager.GetString("EHighlightingFilterCondition.BeginsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die EnthaltenÂ  ähnelt.
        ///Enthï¿½lt .
        /// </summary>
        public static string EHighlightingFilterCondition_Contains {
            get {
                return ResourceManager.GetString("EHighlightingFilterCondition.Contains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die EndswithÂ  ähnelt.
        ///Endet mit .
        /// </summary>
        public static string EHighlightingFilterCondition_EndsWith {
            get {
                return ResourceManager.GetString("EHighlightingFilterCondition.EndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GleichÂ  ähnelt.
        ///Gleich .
        /// </summary>
        public static string EHighlightingFilterCondition_Equal {
            get {
                return ResourceManager.GetString("EHighlightingFilterCondition.Equal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NotBeginswithÂ  ähnelt.
        ///Beginnt Nicht  mit .
        /// </summary>
        public static string EHighlightingFilterCondition_NotBeginsWith {
            get {
                return ResourceManager.GetString("EHighlightingFilterCondition.NotBeginsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NotEndswithÂ  ähnelt.
        ///Endet nicht  mit.
        /// </summary>
        public static string EHighlightingFilterCondition_NotEndsWith {
            get {
                return ResourceManager.GetString("EHighlightingFilterCondition.NotEndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einfaches Splashen ähnelt.
        /// </summary>
        public static string EinfachesSplashen {
            get {
                return ResourceManager.GetString("EinfachesSplashen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler aufgetreten EingabeprivatesPasswortistfehlgeschlagen(0): ähnelt.
        ///Fehler aufgetreten EingabeprivatesPasswortistfehlgeschlagen(0):.
        /// </summary>
        public static string EingabeprivatesPasswortistfehlgeschlagen_0_ {
            get {
                return ResourceManager.GetString("EingabeprivatesPasswortistfehlgeschlagen_0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Elementfarben ähnelt.
        ///Elementfarben.
        /// </summary>
        public static string ElementColors {
            get {
                return ResourceManager.GetString("ElementColors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spalte aktivieren ähnelt.
        ///Spalte aktivieren.
        /// </summary>
        public static string ElementColumn {
            get {
                return ResourceManager.GetString("ElementColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzahl ähnelt.
        ///Anzahl.
        /// </summary>
        public static string ElementCount {
            get {
                return ResourceManager.GetString("ElementCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorregelung ähnelt.
        ///Vorregelung.
        /// </summary>
        public static string ElementPreSettings {
            get {
                return ResourceManager.GetString("ElementPreSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Elemente ähnelt.
        ///Elemente.
        /// </summary>
        public static string Elements {
            get {
                return ResourceManager.GetString("Elements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Elemente Spalte ähnelt.
        ///Elemente Spalte.
        /// </summary>
        public static string ElementsColumn {
            get {
                return ResourceManager.GetString("ElementsColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle Elemente aus der Bestimmung der Dimension des Analysenfelds anzuzeigen. ähnelt.
        ///Alle Elemente aus der Bestimmung der Dimension des Analysenfelds anzuzeigen..
        /// </summary>
        public static string ElementsComboBoxTooltip {
            get {
                return ResourceManager.GetString("ElementsComboBoxTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einstellung der Elementauswahl für das Vorjahr Plus ähnelt.
        ///Einstellung der Elementauswahl für das Vorjahr Plus.
        /// </summary>
        public static string ElementSelectionPrevYearPlus {
            get {
                return ResourceManager.GetString("ElementSelectionPrevYearPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einstellung der Elementauswahl für das Szenario ähnelt.
        ///Einstellung der Elementauswahl für das Szenario.
        /// </summary>
        public static string ElementSelectionScenario {
            get {
                return ResourceManager.GetString("ElementSelectionScenario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einstellung der Elementauswahl für die variable Anzeige von Elementen ähnelt.
        ///Einstellung der Elementauswahl für die variable Anzeige von Elementen.
        /// </summary>
        public static string ElementSelectionVIP {
            get {
                return ResourceManager.GetString("ElementSelectionVIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ElementEinstellungen ähnelt.
        ///Element-Einstellungen.
        /// </summary>
        public static string ElementSettings {
            get {
                return ResourceManager.GetString("ElementSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Element-Überschrift ähnelt.
        ///Element-Überschrift.
        /// </summary>
        public static string ElementTitle {
            get {
                return ResourceManager.GetString("ElementTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Element-Überschrift (Anzeigename) ähnelt.
        ///Element-Überschrift (Anzeigename).
        /// </summary>
        public static string ElementTitleViewName {
            get {
                return ResourceManager.GetString("ElementTitleViewName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BarPointerÂ  ähnelt.
        ///Stabzeiger.
        /// </summary>
        public static string ELinearPointerType_BarPointer {
            get {
                return ResourceManager.GetString("ELinearPointerType.BarPointer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SymbolPointerÂ  ähnelt.
        ///Symbolzeiger.
        /// </summary>
        public static string ELinearPointerType_SymbolPointer {
            get {
                return ResourceManager.GetString("ELinearPointerType.SymbolPointer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die eMail ähnelt.
        ///EMail.
        /// </summary>
        public static string EMail {
            get {
                return ResourceManager.GetString("EMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die E-Mail-Adresse ähnelt.
        ///E-Mail-Adresse.
        /// </summary>
        public static string EMailAdress {
            get {
                return ResourceManager.GetString("EMailAdress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achtung: Die E-Mail-Adresse muss dabei zwingend angegeben werden. Diese konnte nicht aus Ihrem Anmeldenamen abgeleitet werden. ähnelt.
        ///Achtung: Die E-Mail-Adresse muss dabei zwingend angegeben werden. Diese konnte nicht aus Ihrem Anmeldenamen abgeleitet werden..
        /// </summary>
        public static string EmailMissing {
            get {
                return ResourceManager.GetString("EmailMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die CommentÂ  ähnelt.
        ///Kommentieren.
        /// </summary>
        public static string ELanravanThemeItemType_Comment {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FileÂ  ähnelt.
        ///Kommentieren.
        /// </summary>
        public static string ELanravanThemeItemType_File {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FileLocalÂ  ähnelt.
        ///Datei lokal.
        /// </summary>
        public static string ELanravanThemeItemType_FileLocal {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.FileLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die GraphicÂ  ähnelt.
        ///Graphic.
        /// </summary>
        public static string ELanravanThemeItemType_Graphic {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Graphic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HtmlÂ  ähnelt.
        ///HTML.
        /// </summary>
        public static string ELanravanThemeItemType_Html {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Html", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ImageÂ  ähnelt.
        ///Bild.
        /// </summary>
        public static string ELanravanThemeItemType_Image {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MapÂ  ähnelt.
        ///Lageplan.
        /// </summary>
        public static string ELanravanThemeItemType_Map {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Map", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PdfÂ  ähnelt.
        ///PDF.
        /// </summary>
        public static string ELanravanThemeItemType_Pdf {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Pdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PptÂ  ähnelt.
        ///PPT.
        /// </summary>
        public static string ELanravanThemeItemType_Ppt {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Ppt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PresentationÂ  ähnelt.
        ///Präsentation.
        /// </summary>
        public static string ELanravanThemeItemType_Presentation {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Presentation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ReportÂ  ähnelt.
        ///Bericht.
        /// </summary>
        public static string ELanravanThemeItemType_Report {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SqlQueryÂ  ähnelt.
        ///SQL-Abfrage.
        /// </summary>
        public static string ELanravanThemeItemType_SqlQuery {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.SqlQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SqlViewÂ  ähnelt.
        ///SQL-Ansicht.
        /// </summary>
        public static string ELanravanThemeItemType_SqlView {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.SqlView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StarMultiDocÂ  ähnelt.
        ///STAR-MultiDoc.
        /// </summary>
        public static string ELanravanThemeItemType_StarMultiDoc {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.StarMultiDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TableÂ  ähnelt.
        ///Tabelle.
        /// </summary>
        public static string ELanravanThemeItemType_Table {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TableRelationalÂ  ähnelt.
        ///Relationale Tabelle.
        /// </summary>
        public static string ELanravanThemeItemType_TableRelational {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.TableRelational", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TachoÂ  ähnelt.
        ///Tacho.
        /// </summary>
        public static string ELanravanThemeItemType_Tacho {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Tacho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die WordÂ  ähnelt.
        ///WORD.
        /// </summary>
        public static string ELanravanThemeItemType_Word {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.Word", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die XlrTableÂ  ähnelt.
        ///XLR-Tabelle.
        /// </summary>
        public static string ELanravanThemeItemType_XlrTable {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.XlrTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die XlsSheetÂ  ähnelt.
        ///XLS-Sheet.
        /// </summary>
        public static string ELanravanThemeItemType_XlsSheet {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.XlsSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die XylonaSheetÂ  ähnelt.
        ///Xylona-Sheet.
        /// </summary>
        public static string ELanravanThemeItemType_XylonaSheet {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.XylonaSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die XylonaSheetLocalÂ  ähnelt.
        ///Xylona-Sheet lokal.
        /// </summary>
        public static string ELanravanThemeItemType_XylonaSheetLocal {
            get {
                return ResourceManager.GetString("ELanravanThemeItemType.XylonaSheetLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die leer ähnelt.
        ///leer.
        /// </summary>
        public static string Empty {
            get {
                return ResourceManager.GetString("Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es muss ein Endpunkt im Methodenaufruf enthalten sein ähnelt.
        ///Es muss ein Endpunkt im Methodenaufruf enthalten sein.
        /// </summary>
        public static string EmptyEndpoint {
            get {
                return ResourceManager.GetString("EmptyEndpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Formel zur Identifikation des Schalters darf nicht leer sein ähnelt.
        ///Die Formel zur Identifikation des Schalters darf nicht leer sein.
        /// </summary>
        public static string EmptyFormula {
            get {
                return ResourceManager.GetString("EmptyFormula", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Emptyname ähnelt.
        ///Emptyname.
        /// </summary>
        public static string Emptyname {
            get {
                return ResourceManager.GetString("Emptyname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die EmptyNamed ähnelt.
        ///EmptyNamed.
        /// </summary>
        public static string EmptyNamed {
            get {
                return ResourceManager.GetString("EmptyNamed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es muss ein Servername im Methodenaufruf enthalten sein ähnelt.
        ///Es muss ein Servername im Methodenaufruf enthalten sein.
        /// </summary>
        public static string EmptyServerName {
            get {
                return ResourceManager.GetString("EmptyServerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es muss ein valider Template Key gesetzt sein ähnelt.
        ///Es muss ein valider Template Key gesetzt sein.
        /// </summary>
        public static string EmptyTemplateKey {
            get {
                return ResourceManager.GetString("EmptyTemplateKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktivieren ähnelt.
        ///Aktivieren.
        /// </summary>
        public static string Enable {
            get {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktiviert ähnelt.
        ///Aktiviert.
        /// </summary>
        public static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Privatsphäre einschalten ähnelt.
        ///Privatsphäre einschalten.
        /// </summary>
        public static string EnablePrivacy {
            get {
                return ResourceManager.GetString("EnablePrivacy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sicheren Login erzwingen ähnelt.
        ///Sicheren Login erzwingen.
        /// </summary>
        public static string EnableSecureLogin {
            get {
                return ResourceManager.GetString("EnableSecureLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktivieren Sie SSL / TLS ähnelt.
        ///Aktivieren Sie SSL / TLS.
        /// </summary>
        public static string EnableSslTls {
            get {
                return ResourceManager.GetString("EnableSslTls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die EndetÂ  ähnelt.
        ///Endet mit .
        /// </summary>
        public static string EndsWith {
            get {
                return ResourceManager.GetString("EndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Endwert ähnelt.
        ///Endwert.
        /// </summary>
        public static string EndValue {
            get {
                return ResourceManager.GetString("EndValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Englische Sprache ähnelt.
        ///Englische Sprache.
        /// </summary>
        public static string EnglishLanguage {
            get {
                return ResourceManager.GetString("EnglishLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einträge ähnelt.
        ///Einträge.
        /// </summary>
        public static string Entries {
            get {
                return ResourceManager.GetString("Entries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AsPostfixÂ  ähnelt.
        ///Als Suffix.
        /// </summary>
        public static string ENumberFormatPosition_AsPostfix {
            get {
                return ResourceManager.GetString("ENumberFormatPosition.AsPostfix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AsPrefixÂ  ähnelt.
        ///Als Präfix.
        /// </summary>
        public static string ENumberFormatPosition_AsPrefix {
            get {
                return ResourceManager.GetString("ENumberFormatPosition.AsPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NoneÂ  ähnelt.
        ///Kein.
        /// </summary>
        public static string ENumberFormatPosition_None {
            get {
                return ResourceManager.GetString("ENumberFormatPosition.None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FullÂ  ähnelt.
        ///Voll.
        /// </summary>
        public static string ERadialGaugeType_Full {
            get {
                return ResourceManager.GetString("ERadialGaugeType.Full", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HorizontalHalfÂ  ähnelt.
        ///Horizontal Halb.
        /// </summary>
        public static string ERadialGaugeType_HorizontalHalf {
            get {
                return ResourceManager.GetString("ERadialGaugeType.HorizontalHalf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HorizontalHalfBottomÂ  ähnelt.
        ///Horizontal halb unten.
        /// </summary>
        public static string ERadialGaugeType_HorizontalHalfBottom {
            get {
                return ResourceManager.GetString("ERadialGaugeType.HorizontalHalfBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QuarterLeftBottomÂ  ähnelt.
        ///Viertel der linken Unterseite.
        /// </summary>
        public static string ERadialGaugeType_QuarterLeftBottom {
            get {
                return ResourceManager.GetString("ERadialGaugeType.QuarterLeftBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QuarterLeftTopÂ  ähnelt.
        ///Viertel nach links oben.
        /// </summary>
        public static string ERadialGaugeType_QuarterLeftTop {
            get {
                return ResourceManager.GetString("ERadialGaugeType.QuarterLeftTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QuarterRightBottomÂ  ähnelt.
        ///Viertel der rechten Unterseite.
        /// </summary>
        public static string ERadialGaugeType_QuarterRightBottom {
            get {
                return ResourceManager.GetString("ERadialGaugeType.QuarterRightBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QuarterRightTopÂ  ähnelt.
        ///Viertel rechts oben.
        /// </summary>
        public static string ERadialGaugeType_QuarterRightTop {
            get {
                return ResourceManager.GetString("ERadialGaugeType.QuarterRightTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VerticalHalfÂ  ähnelt.
        ///Vertikal halb.
        /// </summary>
        public static string ERadialGaugeType_VerticalHalf {
            get {
                return ResourceManager.GetString("ERadialGaugeType.VerticalHalf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VerticalHalfLeftÂ  ähnelt.
        ///Vertikal halb nach links.
        /// </summary>
        public static string ERadialGaugeType_VerticalHalfLeft {
            get {
                return ResourceManager.GetString("ERadialGaugeType.VerticalHalfLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler ähnelt.
        ///Fehler.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beim Import der Verbindungsliste ist ein Fehler aufgetreten! ähnelt.
        ///Beim Import der Verbindungsliste ist ein Fehler aufgetreten!.
        /// </summary>
        public static string ErrorConnectionListImport {
            get {
                return ResourceManager.GetString("ErrorConnectionListImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verbindung mit dem Server über den angegebenen Port konnte nicht hergestellt werden! ähnelt.
        ///Verbindung mit dem Server über den angegebenen Port konnte nicht hergestellt werden!.
        /// </summary>
        public static string ErrorConnTest {
            get {
                return ResourceManager.GetString("ErrorConnTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beim Kopieren des Splashs ist ein Fehler aufgetreten ähnelt.
        ///Beim Kopieren des Splashs ist ein Fehler aufgetreten.
        /// </summary>
        public static string ErrorCopySplash {
            get {
                return ResourceManager.GetString("ErrorCopySplash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Erstellen der CSV-Datei ähnelt.
        ///Fehler beim Erstellen der CSV-Datei.
        /// </summary>
        public static string ErrorCreatingCSV {
            get {
                return ResourceManager.GetString("ErrorCreatingCSV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeit:  ähnelt.
        ///Zeit:  .
        /// </summary>
        public static string ErrorDelCols {
            get {
                return ResourceManager.GetString("ErrorDelCols", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Löschen vom Plus-Cache. ähnelt.
        ///Fehler beim Löschen vom Plus-Cache..
        /// </summary>
        public static string Errordeletingspluscache {
            get {
                return ResourceManager.GetString("Errordeletingspluscache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeit:  ähnelt.
        ///Zeit:  .
        /// </summary>
        public static string ErrorDelRows {
            get {
                return ResourceManager.GetString("ErrorDelRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Ausführen der Aktionsliste ähnelt.
        ///Fehler beim Ausführen der Aktionsliste.
        /// </summary>
        public static string ErrorExecuteTableActionList {
            get {
                return ResourceManager.GetString("ErrorExecuteTableActionList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler bei Elementen auffüllen ähnelt.
        ///Fehler bei Elementen auffüllen.
        /// </summary>
        public static string ErrorFillRowWithChilds {
            get {
                return ResourceManager.GetString("ErrorFillRowWithChilds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Lesen des Zelltexts ähnelt.
        ///Fehler beim Lesen des Zelltexts.
        /// </summary>
        public static string ErrorGetCellText {
            get {
                return ResourceManager.GetString("ErrorGetCellText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Lesen des Zellwerts ähnelt.
        ///Fehler beim Lesen des Zellwerts.
        /// </summary>
        public static string ErrorGetCellValue {
            get {
                return ResourceManager.GetString("ErrorGetCellValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Lesen des Zellenwerts für die Spalte ähnelt.
        ///Fehler beim Lesen des Zellenwerts für die Spalte.
        /// </summary>
        public static string ErrorGetCellValueCol {
            get {
                return ResourceManager.GetString("ErrorGetCellValueCol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Wert der Zelle kann nicht ermittelt werden ähnelt.
        ///Der Wert der Zelle kann nicht ermittelt werden.
        /// </summary>
        public static string ErrorGetCellValueExt {
            get {
                return ResourceManager.GetString("ErrorGetCellValueExt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Lesen des Zellenwerts für die Zeile ähnelt.
        ///Fehler beim Lesen des Zellenwerts für die Zeile.
        /// </summary>
        public static string ErrorGetCellValueRow {
            get {
                return ResourceManager.GetString("ErrorGetCellValueRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Lesen der Elementinformationen ähnelt.
        ///Fehler beim Lesen der Elementinformationen.
        /// </summary>
        public static string ErrorItemInfos {
            get {
                return ResourceManager.GetString("ErrorItemInfos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Lesen des Objektreferenzverzeichnisses ähnelt.
        ///Fehler beim Lesen des Objektreferenzverzeichnisses.
        /// </summary>
        public static string ErrorItemsObj {
            get {
                return ResourceManager.GetString("ErrorItemsObj", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das neue Passworts konnte bei der Authentifizierung am PrinoVia-Wcf-Connector nicht gespeichert werden ähnelt.
        ///Das neue Passworts konnte bei der Authentifizierung am PrinoVia-Wcf-Connector nicht gespeichert werden.
        /// </summary>
        public static string ErrorLoginAtPrinoViaWcfConnector {
            get {
                return ResourceManager.GetString("ErrorLoginAtPrinoViaWcfConnector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anmeldung am PrinoVia-Wcf-Connector (localhost:80) nicht möglich ähnelt.
        ///Anmeldung am PrinoVia-Wcf-Connector (localhost:80) nicht möglich.
        /// </summary>
        public static string ErrorLoginSocketException {
            get {
                return ResourceManager.GetString("ErrorLoginSocketException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beim Zugriff auf Import-Files kam es zu einem Fehler ähnelt.
        ///Beim Zugriff auf Import-Files kam es zu einem Fehler.
        /// </summary>
        public static string ErrorReadingImportFiles {
            get {
                return ResourceManager.GetString("ErrorReadingImportFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Löschen der Prüfsummen-Datei ähnelt.
        ///Fehler beim Löschen der Prüfsummen-Datei.
        /// </summary>
        public static string ErrorRemoveProject {
            get {
                return ResourceManager.GetString("ErrorRemoveProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler ähnelt.
        ///Fehler.
        /// </summary>
        public static string Errors {
            get {
                return ResourceManager.GetString("Errors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeit:  ähnelt.
        ///Zeit:  .
        /// </summary>
        public static string errorScript2 {
            get {
                return ResourceManager.GetString("errorScript2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Verbindungstest ähnelt.
        ///Fehler beim Verbindungstest.
        /// </summary>
        public static string ErrorServertest {
            get {
                return ResourceManager.GetString("ErrorServertest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Verbindungstest Port ähnelt.
        ///Fehler beim Verbindungstest Port.
        /// </summary>
        public static string ErrorServertestPort {
            get {
                return ResourceManager.GetString("ErrorServertestPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Zelltext setzen ähnelt.
        ///Fehler beim Zelltext setzen.
        /// </summary>
        public static string ErrorSetCellText {
            get {
                return ResourceManager.GetString("ErrorSetCellText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Zellenwert festlegen ähnelt.
        ///Fehler beim Zellenwert festlegen.
        /// </summary>
        public static string ErrorSetCellValue {
            get {
                return ResourceManager.GetString("ErrorSetCellValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Festlegen des ersten Elements: Dimension ist leer ähnelt.
        ///Fehler beim Festlegen des ersten Elements: Dimension ist leer.
        /// </summary>
        public static string ErrorSetElementFirstMemNoMemberInDim {
            get {
                return ResourceManager.GetString("ErrorSetElementFirstMemNoMemberInDim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Festlegen des Elements: % annehmender Wert für die Spalten oder Zeilenbeschriftung ist nicht vergeben. Eventuell nicht existenter Wert für die Spalte / Zeile wurde angegeben. Parameter: %1 Typ, %2 Element, %3 ElemTitle, %4 ColTitle ähnelt.
        ///Fehler beim Festlegen des Elements: % annehmender Wert für die Spalten oder Zeilenbeschriftung ist nicht vergeben. Eventuell nicht existenter Wert für die Spalte / Zeile wurde angegeben. Parameter: %1 Typ, %2 Element, %3 ElemTitle, %4 ColTitle.
        /// </summary>
        public static string ErrorSetElementNoMemberCaption {
            get {
                return ResourceManager.GetString("ErrorSetElementNoMemberCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hinsetzenfehler.Betrifft dieses Problem alle Elemente? Eine temporäre Lösung ist die Datenanalyse der relevanten Elementplanungsaktionsanpassung. ähnelt.
        ///Hinsetzenfehler.Betrifft dieses Problem alle Elemente? Eine temporäre Lösung ist die Datenanalyse der relevanten Elementplanungsaktionsanpassung..
        /// </summary>
        public static string ErrorSetElementNoMemberInDim {
            get {
                return ResourceManager.GetString("ErrorSetElementNoMemberInDim", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler / Warnungen ähnelt.
        ///Fehler / Warnungen.
        /// </summary>
        public static string ErrorsWarnings {
            get {
                return ResourceManager.GetString("ErrorsWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die In der trafficlight Definition wurde ein offset für den Zeilenindex angegeben,  trafficlight in Datei ähnelt.
        ///In der trafficlight Definition wurde ein offset für den Zeilenindex angegeben,  trafficlight in Datei:.
        /// </summary>
        public static string ErrorTrafficLightColDefinitionOffset {
            get {
                return ResourceManager.GetString("ErrorTrafficLightColDefinitionOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die In der trafficlight Definition wurde ein offset für den Zeilenindex angegeben,  trafficlight in Datei ähnelt.
        ///In der trafficlight Definition wurde ein offset für den Zeilenindex angegeben,  trafficlight in Datei:.
        /// </summary>
        public static string ErrorTrafficLightRowDefinitionOffset {
            get {
                return ResourceManager.GetString("ErrorTrafficLightRowDefinitionOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeit: Fehler VB ähnelt.
        ///Zeit: Fehler VB.
        /// </summary>
        public static string ErrorVB {
            get {
                return ResourceManager.GetString("ErrorVB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeit: VB-Assemblierungsfehler ähnelt.
        ///Zeit: VB-Assemblierungsfehler.
        /// </summary>
        public static string ErrorVBAssembly {
            get {
                return ResourceManager.GetString("ErrorVBAssembly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeit: Fehler beim VB-Skript ähnelt.
        ///Zeit: Fehler beim VB-Skript.
        /// </summary>
        public static string ErrorVBScript {
            get {
                return ResourceManager.GetString("ErrorVBScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Schreiben der Datei ähnelt.
        ///Fehler beim Schreiben der Datei.
        /// </summary>
        public static string ErrorWriteFile {
            get {
                return ResourceManager.GetString("ErrorWriteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Fehler beim Blockieren der Höhenebene: Schreiben ähnelt.
        ///Fehler beim Blockieren der Höhenebene: Schreiben.
        /// </summary>
        public static string ErrorWritingToRepository {
            get {
                return ResourceManager.GetString("ErrorWritingToRepository", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erste Ebene darf nicht gelöscht werden ähnelt.
        ///Erste Ebene darf nicht gelöscht werden.
        /// </summary>
        public static string ErsteEbenedarfnichtgeloeschtwerden {
            get {
                return ResourceManager.GetString("ErsteEbenedarfnichtgeloeschtwerden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die HorizontalÂ  ähnelt.
        ///Horizontal.
        /// </summary>
        public static string ESmallGaugeAppearance_Horizontal {
            get {
                return ResourceManager.GetString("ESmallGaugeAppearance.Horizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RadialÂ  ähnelt.
        ///Radial.
        /// </summary>
        public static string ESmallGaugeAppearance_Radial {
            get {
                return ResourceManager.GetString("ESmallGaugeAppearance.Radial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VerticalÂ  ähnelt.
        ///Vertikal.
        /// </summary>
        public static string ESmallGaugeAppearance_Vertical {
            get {
                return ResourceManager.GetString("ESmallGaugeAppearance.Vertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nur Leaves ähnelt.
        ///Nur Leaves.
        /// </summary>
        public static string EStarSubsetElementRestriction_Leaves {
            get {
                return ResourceManager.GetString("EStarSubsetElementRestriction.Leaves", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nur Leaves ohne Referenzen ähnelt.
        ///Nur Leaves ohne Referenzen.
        /// </summary>
        public static string EStarSubsetElementRestriction_LeavesWithoutReferences {
            get {
                return ResourceManager.GetString("EStarSubsetElementRestriction.LeavesWithoutReferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keine ähnelt.
        /// </summary>
        public static string EStarSubsetElementRestriction_None {
            get {
                return ResourceManager.GetString("EStarSubsetElementRestriction.None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keine Blätter ähnelt.
        ///Keine Blätter.
        /// </summary>
        public static string EStarSubsetElementRestriction_NonLeaves {
            get {
                return ResourceManager.GetString("EStarSubsetElementRestriction.NonLeaves", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kinder ähnelt.
        ///Kinder.
        /// </summary>
        public static string EStarSubsetElementSpec_Children {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.Children", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nachkommen ähnelt.
        ///Nachkommen.
        /// </summary>
        public static string EStarSubsetElementSpec_Descendants {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.Descendants", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Allde Mitglieder ähnelt.
        ///Allde Mitglieder.
        /// </summary>
        public static string EStarSubsetElementSpec_DimAllMems {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.DimAllMems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Level ähnelt.
        ///Level.
        /// </summary>
        public static string EStarSubsetElementSpec_DimLevel {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.DimLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bichweis erste ähnelt.
        ///Bichweis erste.
        /// </summary>
        public static string EStarSubsetElementSpec_RangeFirst {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.RangeFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bichweis letzte ähnelt.
        ///Bichweis letzte.
        /// </summary>
        public static string EStarSubsetElementSpec_RangeLast {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.RangeLast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selbst ähnelt.
        ///Selbst.
        /// </summary>
        public static string EStarSubsetElementSpec_Self {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.Self", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selbst und Kinder ähnelt.
        ///Selbst.
        /// </summary>
        public static string EStarSubsetElementSpec_SelfAndChildren {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.SelfAndChildren", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Selbst und Nachkommen ähnelt.
        ///Selbst.
        /// </summary>
        public static string EStarSubsetElementSpec_SelfAndDescendants {
            get {
                return ResourceManager.GetString("EStarSubsetElementSpec.SelfAndDescendants", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Formeln ähnelt.
        ///Dim.Formeln.
        /// </summary>
        public static string EStarTableRecalcType_Formulas {
            get {
                return ResourceManager.GetString("EStarTableRecalcType.Formulas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gesamt ähnelt.
        ///Gesamt.
        /// </summary>
        public static string EStarTableRecalcType_Full {
            get {
                return ResourceManager.GetString("EStarTableRecalcType.Full", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keineneuberechnung ähnelt.
        ///Keine Neuberechnung.
        /// </summary>
        public static string EStarTableRecalcType_NoCalc {
            get {
                return ResourceManager.GetString("EStarTableRecalcType.NoCalc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verbergt ähnelt.
        ///Verbergt.
        /// </summary>
        public static string EStarUserRights_Hide {
            get {
                return ResourceManager.GetString("EStarUserRights.Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Keine ähnelt.
        /// </summary>
        public static string EStarUserRights_None {
            get {
                return ResourceManager.GetString("EStarUserRights.None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NurLesen ähnelt.
        ///Nur Lesen.
        /// </summary>
        public static string EStarUserRights_ReadOnly {
            get {
                return ResourceManager.GetString("EStarUserRights.ReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schreib-/Lesezugriff ähnelt.
        ///Schreib-/Lesezugriff.
        /// </summary>
        public static string EStarUserRights_ReadWrite {
            get {
                return ResourceManager.GetString("EStarUserRights.ReadWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ETL-Import Error ähnelt.
        ///ETL-Import Error.
        /// </summary>
        public static string EtlImportError {
            get {
                return ResourceManager.GetString("EtlImportError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ETL-Import OK ähnelt.
        ///ETL-Import OK.
        /// </summary>
        public static string EtlImportOK {
            get {
                return ResourceManager.GetString("EtlImportOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ETL Job nicht gefunden oder Quell-DB oder Ziel-DB ist null. ähnelt.
        ///ETL Job nicht gefunden oder Quell-DB oder Ziel-DB ist null..
        /// </summary>
        public static string ETLJobNotFound {
            get {
                return ResourceManager.GetString("ETLJobNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add ähnelt.
        ///Hinzufügen.
        /// </summary>
        public static string EWaterFallColumn_Add {
            get {
                return ResourceManager.GetString("EWaterFallColumn.Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auto ähnelt.
        ///Auto.
        /// </summary>
        public static string EWaterFallColumn_Auto {
            get {
                return ResourceManager.GetString("EWaterFallColumn.Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Base ähnelt.
        ///Base.
        /// </summary>
        public static string EWaterFallColumn_Base {
            get {
                return ResourceManager.GetString("EWaterFallColumn.Base", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Decrease ähnelt.
        /// </summary>
        public static string EWaterFallColumn_Decrease {
            get {
                return ResourceManager.GetString("EWaterFallColumn.Decrease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zugelassen ähnelt.
        ///Zugelassen.
        /// </summary>
        public static string ExcelAllowed {
            get {
                return ResourceManager.GetString("ExcelAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die blockiert ähnelt.
        ///Blockiert.
        /// </summary>
        public static string ExcelBlocked {
            get {
                return ResourceManager.GetString("ExcelBlocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pfad ähnelt.
        ///Pfad.
        /// </summary>
        public static string ExcelPfad {
            get {
                return ResourceManager.GetString("ExcelPfad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die statCSV ähnelt.
        ///statCSV.
        /// </summary>
        public static string ExcelStaticCsv {
            get {
                return ResourceManager.GetString("ExcelStaticCsv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die statXLS ähnelt.
        ///statXLS.
        /// </summary>
        public static string ExcelStaticXls {
            get {
                return ResourceManager.GetString("ExcelStaticXls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Austausch ähnelt.
        ///Austausch.
        /// </summary>
        public static string ExchangeResource {
            get {
                return ResourceManager.GetString("ExchangeResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausschlüsse ähnelt.
        ///Ausschlüsse.
        /// </summary>
        public static string Exclusions {
            get {
                return ResourceManager.GetString("Exclusions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausführen ähnelt.
        ///Ausführen.
        /// </summary>
        public static string Execute {
            get {
                return ResourceManager.GetString("Execute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausführungsliste ähnelt.
        ///Ausführungsliste.
        /// </summary>
        public static string ExecuteActionList {
            get {
                return ResourceManager.GetString("ExecuteActionList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Starten Sie die Animation ähnelt.
        ///Starten Sie die Animation.
        /// </summary>
        public static string ExecuteAnimation {
            get {
                return ResourceManager.GetString("ExecuteAnimation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beim Starten ausführen ähnelt.
        ///Beim Starten ausführen.
        /// </summary>
        public static string ExecuteEventOnInit {
            get {
                return ResourceManager.GetString("ExecuteEventOnInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achtung diese Eigenschaft ist, wenn falsch, noch nicht völlig stabil. Man sollte immer rollback für den Interaktion KRITISCH, sofern man falsch. ähnelt.
        ///Achtung diese Eigenschaft ist, wenn falsch, noch nicht völlig stabil. Man sollte immer rollback für den Interaktion KRITISCH, sofern man falsch..
        /// </summary>
        public static string ExecuteEventOnInitTooltip {
            get {
                return ResourceManager.GetString("ExecuteEventOnInitTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aktuelles Element Print-Merge ähnelt.
        ///Aktuelles Element Print-Merge.
        /// </summary>
        public static string ExecutePrintMerge {
            get {
                return ResourceManager.GetString("ExecutePrintMerge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Benanntes Element Print-Merge ähnelt.
        ///Benanntes Element Print-Merge.
        /// </summary>
        public static string ExecutePrintMergeWithName {
            get {
                return ResourceManager.GetString("ExecutePrintMergeWithName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Graph ähnelt.
        ///Graph.
        /// </summary>
        public static string ExGraph {
            get {
                return ResourceManager.GetString("ExGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Landkarten ähnelt.
        ///Landkarten.
        /// </summary>
        public static string ExisitngMap {
            get {
                return ResourceManager.GetString("ExisitngMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die vorhandene Graphen ähnelt.
        ///Vorhandene Graphen.
        /// </summary>
        public static string ExistingGraph {
            get {
                return ResourceManager.GetString("ExistingGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die vorhanden Tabelle ähnelt.
        ///Vorhandene Tabelle.
        /// </summary>
        public static string ExistingTable {
            get {
                return ResourceManager.GetString("ExistingTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die vorhanden Tacho ähnelt.
        ///Vorhanden Tacho.
        /// </summary>
        public static string ExistingTacho {
            get {
                return ResourceManager.GetString("ExistingTacho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achtung: Keine globale Script in Starlight vorhanden. ähnelt.
        ///Achtung: Keine globale Script in Starlight vorhanden..
        /// </summary>
        public static string ExistNoGlobalScriptInStarlight {
            get {
                return ResourceManager.GetString("ExistNoGlobalScriptInStarlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achtung: Kein Seiten-Script in Starlight vorhanden. ähnelt.
        ///Achtung: Kein Seiten-Script in Starlight vorhanden..
        /// </summary>
        public static string ExistNoPageScriptInStarlight {
            get {
                return ResourceManager.GetString("ExistNoPageScriptInStarlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verlassen ähnelt.
        ///Verlassen.
        /// </summary>
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anwendung beenden ähnelt.
        ///Anwendung beenden.
        /// </summary>
        public static string ExitApplication {
            get {
                return ResourceManager.GetString("ExitApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Landkarte ähnelt.
        ///Landkarte.
        /// </summary>
        public static string ExMap {
            get {
                return ResourceManager.GetString("ExMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle aufklappen ähnelt.
        ///Alle aufklappen.
        /// </summary>
        public static string ExpandAll {
            get {
                return ResourceManager.GetString("ExpandAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Knotenebene ähnelt.
        ///Knotenebene.
        /// </summary>
        public static string ExpandNodeLevel {
            get {
                return ResourceManager.GetString("ExpandNodeLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Knotenebene ähnelt.
        ///Maximal anzuzeigende Ebenen aufgeklappt (Enthaltene, Kinder).
        /// </summary>
        public static string ExpandNodeLevelTooltip {
            get {
                return ResourceManager.GetString("ExpandNodeLevelTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bei Hover aufklappen ähnelt.
        ///Bei Hover aufklappen.
        /// </summary>
        public static string ExpandOnHover {
            get {
                return ResourceManager.GetString("ExpandOnHover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AllÂ  ähnelt.
        ///Alle.
        /// </summary>
        public static string ExplodingMode_All {
            get {
                return ResourceManager.GetString("ExplodingMode.All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die FirstÂ  ähnelt.
        ///Erste.
        /// </summary>
        public static string ExplodingMode_First {
            get {
                return ResourceManager.GetString("ExplodingMode.First", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LastÂ  ähnelt.
        ///Neueste.
        /// </summary>
        public static string ExplodingMode_Last {
            get {
                return ResourceManager.GetString("ExplodingMode.Last", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die NoneÂ  ähnelt.
        ///Keiner.
        /// </summary>
        public static string ExplodingMode_None {
            get {
                return ResourceManager.GetString("ExplodingMode.None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Explosionswert ähnelt.
        ///Explosionswert.
        /// </summary>
        public static string ExplosionValue {
            get {
                return ResourceManager.GetString("ExplosionValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportieren ähnelt.
        ///Exportieren.
        /// </summary>
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportieren der Verbindungsliste in eine Datei ähnelt.
        ///Exportieren der Verbindungsliste in eine Datei.
        /// </summary>
        public static string ExportConnectionListToFile {
            get {
                return ResourceManager.GetString("ExportConnectionListToFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exportieren der Verbindungsliste auf den Server ähnelt.
        ///Exportieren der Verbindungsliste auf den Server.
        /// </summary>
        public static string ExportConnectionListToServer {
            get {
                return ResourceManager.GetString("ExportConnectionListToServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wollen Sie wirklich alle Verbindungen vom Server exportieren? ähnelt.
        ///Wollen Sie wirklich alle Verbindungen vom Server exportieren?.
        /// </summary>
        public static string ExportConnectionsFromServerQuestion {
            get {
                return ResourceManager.GetString("ExportConnectionsFromServerQuestion", resourceCulture);
            }
        }
    }
}
