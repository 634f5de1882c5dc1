namespace GalmeVo.WPF.Localization.Localization {
    using System;
    
    
    public partial class StringsToTranslate {
  
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sortierung aufheben {0} ähnelt.
        /// </summary>
        public static string SortObjectsByZIndexConfirm {
            get {
                // The text carries a "{0}" placeholder, so callers pass it through string.Format
                // with one argument. Every translation must keep "{0}", or formatting drops the
                // value or throws on a malformed brace.
                return ResourceManager.GetString("SortObjectsByZIndexConfirm", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aus ähnelt.
        /// </summary>
        public static string SortOff {
            get {
                // Each getter passes its key as a literal, so the compiler cannot check it against
                // the resource file. A typo shows up only at run time, when the lookup fails.
                return ResourceManager.GetString("SortOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abstand zwischen following Spalten, Prozent ähnelt.
        /// </summary>
        public static string SpacingBetweenColSegPercent {
            get {
                return ResourceManager.GetString("SpacingBetweenColSegPercent", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spalten ähnelt.
        /// </summary>
        public static string Spalten {
            get {
                return ResourceManager.GetString("Spalten", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spalten und Zeilen ähnelt.
        /// </summary>
        public static string SpaltenUndZeilen {
            get {
                return ResourceManager.GetString("SpaltenUndZeilen", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ende ähnelt.
        /// </summary>
        public static string SparklineEnd {
            get {
                return ResourceManager.GetString("SparklineEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kleine Charts ähnelt.
        /// </summary>
        public static string Sparklines {
            get {
                return ResourceManager.GetString("Sparklines", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start ähnelt.
        /// </summary>
        public static string SparklineStart {
            get {
                return ResourceManager.GetString("SparklineStart", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kleinem Chart Typ ähnelt.
        /// </summary>
        public static string SparklineType {
            get {
                return ResourceManager.GetString("SparklineType", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Avg ähnelt.
        /// </summary>
        public static string SpecialAverage {
            get {
                // This short form is used as a label. Translations should stay short so column
                // headers keep their width.
                return ResourceManager.GetString("SpecialAverage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cnt ähnelt.
        /// </summary>
        public static string SpecialCount {
            get {
                return ResourceManager.GetString("SpecialCount", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Max ähnelt.
        /// </summary>
        public static string SpecialMax {
            get {
                return ResourceManager.GetString("SpecialMax", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Min ähnelt.
        /// </summary>
        public static string SpecialMin {
            get {
                return ResourceManager.GetString("SpecialMin", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Σ ähnelt.
        /// </summary>
        public static string SpecialSummary {
            get {
                // The text is a single symbol with no translation. It still goes through the
                // lookup, so a culture may override it.
                return ResourceManager.GetString("SpecialSummary", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Σ Row ähnelt.
        /// </summary>
        public static string SpecialSummaryRow {
            get {
                // The text mixes the Σ symbol with an English word, and each culture may replace
                // either part.
                return ResourceManager.GetString("SpecialSummaryRow", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sonderzeichen ähnelt.
        /// </summary>
        public static string SpecialSymbol {
            get {
                return ResourceManager.GetString("SpecialSymbol", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aufsplashen mit Referenzschlüsseln ähnelt.
        /// </summary>
        public static string SplashenMitReferenzschlüsseln {
            get {
                // The key contains "ü" and must match the resource entry character for character,
                // so it must not be transliterated to "ue".
                return ResourceManager.GetString("SplashenMitReferenzschlüsseln", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aufsplashen über vorhandene Werte ähnelt.
        /// </summary>
        public static string SplashenÜberVorhandeneWerte {
            get {
                // The key begins "SplashenÜber" with a capital umlaut and must match the resource
                // entry exactly, so it must not be transliterated to "Ue".
                return ResourceManager.GetString("SplashenÜberVorhandeneWerte", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Split ähnelt.
        /// </summary>
        public static string SpreadDimension {
            get {
                return ResourceManager.GetString("SpreadDimension", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aufsplashen ähnelt.
        /// </summary>
        public static string SpreadYearValue {
            get {
                return ResourceManager.GetString("SpreadYearValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SQL-Password ähnelt.
        /// </summary>
        public static string SqlPassword {
            get {
                return ResourceManager.GetString("SqlPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenbank Server ähnelt.
        /// </summary>
        public static string SQLServer {
            get {
                return ResourceManager.GetString("SQLServer", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SQL-Username ähnelt.
        /// </summary>
        public static string SqlUsername {
            get {
                return ResourceManager.GetString("SqlUsername", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einmalanmeldung aktiviert ähnelt.
        /// </summary>
        public static string SSOActivated {
            get {
                return ResourceManager.GetString("SSOActivated", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nebeneinander ähnelt.
        /// </summary>
        public static string StackingSideBySide {
            get {
                return ResourceManager.GetString("StackingSideBySide", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gestapelt ähnelt.
        /// </summary>
        public static string StackingStacked {
            get {
                return ResourceManager.GetString("StackingStacked", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gestapelt 100% ähnelt.
        /// </summary>
        public static string StackingStacked100 {
            get {
                return ResourceManager.GetString("StackingStacked100", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Normal ähnelt.
        /// </summary>
        public static string StackingStandard {
            get {
                return ResourceManager.GetString("StackingStandard", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Standard-Belegungen ähnelt.
        /// </summary>
        public static string StandardDefinitions {
            get {
                return ResourceManager.GetString("StandardDefinitions", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vereinheitlichen ähnelt.
        /// </summary>
        public static string Standardize {
            get {
                return ResourceManager.GetString("Standardize", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stapelungstyp ähnelt.
        /// </summary>
        public static string Stapelungstyp {
            get {
                return ResourceManager.GetString("Stapelungstyp", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Starlight ähnelt.
        /// </summary>
        public static string Starlight {
            get {
                return ResourceManager.GetString("Starlight", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Starlight Plus ähnelt.
        /// </summary>
        public static string StarlightPlus {
            get {
                return ResourceManager.GetString("StarlightPlus", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StarMultiDoc ähnelt.
        /// </summary>
        public static string StarMultiDoc {
            get {
                return ResourceManager.GetString("StarMultiDoc", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die (Unbekannt) ähnelt.
        /// </summary>
        public static string StarServerUndefined {
            get {
                return ResourceManager.GetString("StarServerUndefined", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startwinkel ähnelt.
        /// </summary>
        public static string StartAngle {
            get {
                return ResourceManager.GetString("StartAngle", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erste Spalte in Tabelle ähnelt.
        /// </summary>
        public static string StartCol {
            get {
                return ResourceManager.GetString("StartCol", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Am Anfang beginnen falls am Ende gefunden ähnelt.
        /// </summary>
        public static string StartFromBeginningAtEnd {
            get {
                return ResourceManager.GetString("StartFromBeginningAtEnd", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startseite nicht gefunden. Neue Seite angelegt! ähnelt.
        /// </summary>
        public static string StartNotFoundNewPage {
            get {
                return ResourceManager.GetString("StartNotFoundNewPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startseite nicht gefunden! Neue Seite angelegt. ähnelt.
        /// </summary>
        public static string StartNotFoundNewPage2 {
            get {
                return ResourceManager.GetString("StartNotFoundNewPage2", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startseite ähnelt.
        /// </summary>
        public static string StartPage {
            get {
                return ResourceManager.GetString("StartPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Definition der Startseite ist über das Projektmenü verfügbar ähnelt.
        /// </summary>
        public static string StartPageTooltip {
            get {
                return ResourceManager.GetString("StartPageTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startposition: Latitude ähnelt.
        /// </summary>
        public static string StartPositionLatitude {
            get {
                return ResourceManager.GetString("StartPositionLatitude", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startposition: Longitude ähnelt.
        /// </summary>
        public static string StartPositionLongitude {
            get {
                return ResourceManager.GetString("StartPositionLongitude", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erste Zeile in Tabelle ähnelt.
        /// </summary>
        public static string StartRow {
            get {
                return ResourceManager.GetString("StartRow", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Startseite nicht gefunden! ähnelt.
        /// </summary>
        public static string Startseitenichtgefunden_ {
            get {
                // The key keeps the exclamation mark, while the property name ends in an
                // underscore because an identifier cannot hold "!". Renaming the property must
                // leave this key as it is, or the lookup will no longer match the resource entry.
                return ResourceManager.GetString("Startseitenichtgefunden!", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beginnt mit ähnelt.
        /// </summary>
        public static string StartsWith {
            get {
                return ResourceManager.GetString("StartsWith", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzeige ab ähnelt.
        /// </summary>
        public static string StartThreshold {
            get {
                return ResourceManager.GetString("StartThreshold", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Starte Ultimate Designer ähnelt.
        /// </summary>
        public static string StartUltimateDesigner {
            get {
                return ResourceManager.GetString("StartUltimateDesigner", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start-Wert ähnelt.
        /// </summary>
        public static string StartValue {
            get {
                return ResourceManager.GetString("StartValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Beim Start von Xylona mit Sheetname als Parameter werden die Datenkuben nicht automatisch berechnet ähnelt.
        /// </summary>
        public static string StartXylonaWithSheetInParameter {
            get {
                return ResourceManager.GetString("StartXylonaWithSheetInParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zoom-Faktor beim Start ähnelt.
        /// </summary>
        public static string StartZoomFactor {
            get {
                return ResourceManager.GetString("StartZoomFactor", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Statisch ähnelt.
        /// </summary>
        public static string Static {
            get {
                return ResourceManager.GetString("Static", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Statische Tabelle ähnelt.
        /// </summary>
        public static string StatischeTabelle {
            get {
                return ResourceManager.GetString("StatischeTabelle", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Statistikkalender ähnelt.
        /// </summary>
        public static string Statistics {
            get {
                return ResourceManager.GetString("Statistics", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Status ähnelt.
        /// </summary>
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strecken ähnelt.
        /// </summary>
        public static string Stretch {
            get {
                return ResourceManager.GetString("Stretch", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorhandene Spaltennamen verwenden ähnelt.
        /// </summary>
        public static string String1 {
            get {
                // The key names String1, String2 and String3 say nothing about their use. Only the
                // key text matters for the lookup, so renaming a property alone is fine, but
                // renaming the key needs the resource files to change too.
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spaltennamen verwenden ähnelt.
        /// </summary>
        public static string String2 {
            get {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle LANRAVAN-Objekten setzen Sie als &quot;keine Spaltenursprünge als Kinder&quot; ähnelt.
        /// </summary>
        public static string String2SetColChildrenForAllLanravanObjects {
            get {
                return ResourceManager.GetString("String2SetColChildrenForAllLanravanObjects", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spaltenursprünge in Spaltenköpfen-Bereich ähnelt.
        /// </summary>
        public static string String3 {
            get {
                return ResourceManager.GetString("String3", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeichenfolgen-Parameter. Geben Sie hier durch Semikolon getrennt mehrere Platzhalter ein. ähnelt.
        /// </summary>
        public static string StringParameter {
            get {
                // The text tells the user to separate several placeholders with semicolons. If the
                // parsing separator changes, this text must change in every culture.
                return ResourceManager.GetString("StringParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strichstärke ähnelt.
        /// </summary>
        public static string StrokeWidth {
            get {
                return ResourceManager.GetString("StrokeWidth", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Design ähnelt.
        /// </summary>
        public static string Style {
            get {
                // This text reads the same as the one behind Theme. The two separate keys let a
                // culture translate them differently, so neither should be merged into the other.
                return ResourceManager.GetString("Style", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bestätigen ähnelt.
        /// </summary>
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Subsetbeschriftung ähnelt.
        /// </summary>
        public static string SubsetCaption {
            get {
                return ResourceManager.GetString("SubsetCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenreihen-Definition ähnelt.
        /// </summary>
        public static string SubsetDefinition {
            get {
                return ResourceManager.GetString("SubsetDefinition", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spaltenbelegung ähnelt.
        /// </summary>
        public static string SubsetDefinitionForColumns {
            get {
                return ResourceManager.GetString("SubsetDefinitionForColumns", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeilenbelegung ähnelt.
        /// </summary>
        public static string SubsetDefinitionForRows {
            get {
                return ResourceManager.GetString("SubsetDefinitionForRows", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Belegungen sind im Ultimate Designer nicht unterstützt; Sie können im Ultimate Designer nur vordefinierte Belegungen verwenden ähnelt.
        /// </summary>
        public static string SubsetDesignerNotAvailableForUltimateDesigner {
            get {
                return ResourceManager.GetString("SubsetDesignerNotAvailableForUltimateDesigner", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die bisher signifikantesten Ebenen der Subsets sind nicht kompatibel! Bitte auswählen! ähnelt.
        /// </summary>
        public static string SubsetLevelsAreNotCompatibel {
            get {
                return ResourceManager.GetString("SubsetLevelsAreNotCompatibel", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Belegungen zur markierten Zeile/Spalte: ähnelt.
        /// </summary>
        public static string SubsetLstForAssignedPages {
            get {
                return ResourceManager.GetString("SubsetLstForAssignedPages", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Subset NICHT gespeichert! ähnelt.
        /// </summary>
        public static string SubsetNotSaved {
            get {
                return ResourceManager.GetString("SubsetNotSaved", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Subset gespeichert ähnelt.
        /// </summary>
        public static string SubsetSaved {
            get {
                return ResourceManager.GetString("SubsetSaved", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Belegungsauswahl ähnelt.
        /// </summary>
        public static string SubsetSelection {
            get {
                return ResourceManager.GetString("SubsetSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zu ändernde Position ähnelt.
        /// </summary>
        public static string SubstringToBeChanged {
            get {
                return ResourceManager.GetString("SubstringToBeChanged", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Subsystem ähnelt.
        /// </summary>
        public static string Subsystem {
            get {
                return ResourceManager.GetString("Subsystem", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erfolg ähnelt.
        /// </summary>
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Folgegeschwister ähnelt.
        /// </summary>
        public static string Successor {
            get {
                return ResourceManager.GetString("Successor", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nachfolgendes Geschwister ähnelt.
        /// </summary>
        public static string SuccessorSibling {
            get {
                return ResourceManager.GetString("SuccessorSibling", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Relationale Tabellen in Datenbank gefunden ähnelt.
        /// </summary>
        public static string SucessRelationalTablesFound {
            get {
                return ResourceManager.GetString("SucessRelationalTablesFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Summe der Werte ähnelt.
        /// </summary>
        public static string Summary {
            get {
                return ResourceManager.GetString("Summary", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sunburst ähnelt.
        /// </summary>
        public static string Sunburst {
            get {
                return ResourceManager.GetString("Sunburst", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzahl Ringe im Zentrum ähnelt.
        /// </summary>
        public static string SunburstMaxBurnlevel {
            get {
                return ResourceManager.GetString("SunburstMaxBurnlevel", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Viertel werden normalerweise von Innen anch Aussen gelesen; Einspaltung in spaltenführenden Dimensionen von Aussen nach Innen ähnelt.
        /// </summary>
        public static string SunburstShowColumnDimTooltip {
            get {
                return ResourceManager.GetString("SunburstShowColumnDimTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anfangswerte = 0 unterdrücken ähnelt.
        /// </summary>
        public static string SupprInitZeroValuesInLineGraph {
            get {
                return ResourceManager.GetString("SupprInitZeroValuesInLineGraph", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abschlagsnachlasswerte in der aktuellen Periode = 0 unterdrücken ähnelt.
        /// </summary>
        public static string SupprTrackingZeroValuesInAccPeriodInLineGraph {
            get {
                return ResourceManager.GetString("SupprTrackingZeroValuesInAccPeriodInLineGraph", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nachzüglerwerte = 0 unterdrücken ähnelt.
        /// </summary>
        public static string SupprTrackingZeroValuesInLineGraph {
            get {
                return ResourceManager.GetString("SupprTrackingZeroValuesInLineGraph", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achsen vertauscht ähnelt.
        /// </summary>
        public static string SwapAxes {
            get {
                return ResourceManager.GetString("SwapAxes", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausschnittswinkel ähnelt.
        /// </summary>
        public static string SweepAngle {
            get {
                return ResourceManager.GetString("SweepAngle", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zwischen den verschiedenen Betriebsmodi umschalten ähnelt.
        /// </summary>
        public static string SwitchTooltip {
            get {
                return ResourceManager.GetString("SwitchTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schweiz ähnelt.
        /// </summary>
        public static string SwitzerlandLanguage {
            get {
                return ResourceManager.GetString("SwitzerlandLanguage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisation ähnelt.
        /// </summary>
        public static string Sync {
            get {
                return ResourceManager.GetString("Sync", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisieren nach, aber in vier verschiedenen Ausprägungen: ähnelt.
        /// </summary>
        public static string SyncDim {
            get {
                return ResourceManager.GetString("SyncDim", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Drilldown-Ebenen ähnelt.
        /// </summary>
        public static string SyncDrilldown {
            get {
                return ResourceManager.GetString("SyncDrilldown", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Achsen nach Historienchart & des Wertefensters ähnelt.
        /// </summary>
        public static string SyncDrilldownUpColsAllGraphs {
            get {
                return ResourceManager.GetString("SyncDrilldownUpColsAllGraphs", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Ebenen nach bei Tabellen bzw. Tabellenpakete im Tabellensammeldokument ähnelt.
        /// </summary>
        public static string SyncDrilldownUpColsAllTables {
            get {
                return ResourceManager.GetString("SyncDrilldownUpColsAllTables", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Ebenen nach bei Selektiertem Diagramm ähnelt.
        /// </summary>
        public static string SyncDrilldownUpColsSelectedGraph {
            get {
                return ResourceManager.GetString("SyncDrilldownUpColsSelectedGraph", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Ebenen nach bei Selektiertem Diagramm bzw. Selektierter Tabelle im Tabellensammeldokument ähnelt.
        /// </summary>
        public static string SyncDrilldownUpColsSelectedGraphOrTable {
            get {
                return ResourceManager.GetString("SyncDrilldownUpColsSelectedGraphOrTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Achsen nach Historienchart, Bereichschart und des Wertefensters ähnelt.
        /// </summary>
        public static string SyncDrilldownUpRowsAllGraphs {
            get {
                return ResourceManager.GetString("SyncDrilldownUpRowsAllGraphs", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Ebenen nach bei Tabellen bzw. Tabellenpakete im Tabellensammeldokument ähnelt.
        /// </summary>
        public static string SyncDrilldownUpRowsAllTables {
            get {
                // This text is the same as the one behind SyncDrilldownUpColsAllTables, with a
                // separate key so row and column wording can diverge per culture.
                return ResourceManager.GetString("SyncDrilldownUpRowsAllTables", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Ebenen nach bei Selektiertem Diagramm bzw. Selektierter Tabelle im Tabellensammeldokument ähnelt.
        /// </summary>
        public static string SyncDrilldownUpRowsSelectedGraphOrTable {
            get {
                // This text matches the one behind SyncDrilldownUpColsSelectedGraphOrTable, but it
                // is looked up under its own key.
                return ResourceManager.GetString("SyncDrilldownUpRowsSelectedGraphOrTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Scroll-Chart- and Pareto Current Page-Indizes ähnelt.
        /// </summary>
        public static string SyncScroll {
            get {
                return ResourceManager.GetString("SyncScroll", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Synchronisiere Stile ähnelt.
        /// </summary>
        public static string SyncStyle {
            get {
                return ResourceManager.GetString("SyncStyle", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SysAuth ähnelt.
        /// </summary>
        public static string SysAuth {
            get {
                return ResourceManager.GetString("SysAuth", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Schriftart ist systemweit installiert. ähnelt.
        /// </summary>
        public static string SystemExistsFonts {
            get {
                return ResourceManager.GetString("SystemExistsFonts", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verbindung ähnelt.
        /// </summary>
        public static string Tabbed {
            get {
                return ResourceManager.GetString("Tabbed", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tabelle ähnelt.
        /// </summary>
        public static string Table {
            get {
                return ResourceManager.GetString("Table", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tabellenaktionen ähnelt.
        /// </summary>
        public static string TableActions {
            get {
                return ResourceManager.GetString("TableActions", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erste (Spalte|Zeile) = Periode; Vergleichsverfahren; Formel; Jahreserweiterung ähnelt.
        /// </summary>
        public static string TableInputWithComparisonAndYearExtension {
            get {
                // The text describes a semicolon-separated layout in a fixed order: period,
                // comparison method, formula, year extension. It must stay in step with the code
                // that reads that input.
                return ResourceManager.GetString("TableInputWithComparisonAndYearExtension", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tabellennahme noch nicht in Zieldatenbank vorhanden ähnelt.
        /// </summary>
        public static string TablenameMissingInTarget {
            get {
                return ResourceManager.GetString("TablenameMissingInTarget", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Relational ähnelt.
        /// </summary>
        public static string TableRelational {
            get {
                return ResourceManager.GetString("TableRelational", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Relational mit Points Of Interest ähnelt.
        /// </summary>
        public static string TableRelationalPoi {
            get {
                return ResourceManager.GetString("TableRelationalPoi", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Starlight konfigurierbare Tabellen ähnelt.
        /// </summary>
        public static string TableSettingsStandard {
            get {
                return ResourceManager.GetString("TableSettingsStandard", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die StarlightPlus konfigurierbare Tabellen ähnelt.
        /// </summary>
        public static string TableSettingsUltimate {
            get {
                return ResourceManager.GetString("TableSettingsUltimate", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tachometer ähnelt.
        /// </summary>
        public static string Tacho {
            get {
                return ResourceManager.GetString("Tacho", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schlechter Bereich ähnelt.
        /// </summary>
        public static string TachoBadTicks {
            get {
                return ResourceManager.GetString("TachoBadTicks", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Flexibler ähnelt.
        /// </summary>
        public static string TachoCounterTicks {
            get {
                return ResourceManager.GetString("TachoCounterTicks", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Klassischer ähnelt.
        /// </summary>
        public static string TachoDefaultTicks {
            get {
                return ResourceManager.GetString("TachoDefaultTicks", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Aufbereitung kann einen Moment dauern... ähnelt.
        /// </summary>
        public static string TakeSomeTime {
            get {
                return ResourceManager.GetString("TakeSomeTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ziel ähnelt.
        /// </summary>
        public static string Target {
            get {
                return ResourceManager.GetString("Target", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die (Ziel nicht gefunden) ähnelt.
        /// </summary>
        public static string Target4ActionNotFound {
            get {
                return ResourceManager.GetString("Target4ActionNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zielobjekt ähnelt.
        /// </summary>
        public static string TargetObject {
            get {
                return ResourceManager.GetString("TargetObject", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Targetobjekt mit &apos;{0}&apos; existiert nicht! ähnelt.
        /// </summary>
        public static string TargetObjectMissing {
            get {
                // The text holds "{0}" inside quotes for the missing target's name, so it needs
                // string.Format with one argument. Translations must keep exactly one "{0}".
                return ResourceManager.GetString("TargetObjectMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Targetobjekt nicht gefunden ähnelt.
        /// </summary>
        public static string TargetObjectNotFound {
            get {
                return ResourceManager.GetString("TargetObjectNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Einheit für Unternehmensbereich ähnelt.
        /// </summary>
        public static string tbAUnit4Company {
            get {
                return ResourceManager.GetString("tbAUnit4Company", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TCHF ähnelt.
        /// </summary>
        public static string TCHF {
            get {
                // This is a currency-unit label held per culture, so it can be localised even
                // though the default text is an abbreviation.
                return ResourceManager.GetString("TCHF", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TDollar ähnelt.
        /// </summary>
        public static string TDollar {
            get {
                return ResourceManager.GetString("TDollar", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Temp ähnelt.
        /// </summary>
        public static string Temp {
            get {
                return ResourceManager.GetString("Temp", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorlage ähnelt.
        /// </summary>
        public static string Template {
            get {
                return ResourceManager.GetString("Template", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorlagenformat ähnelt.
        /// </summary>
        public static string TemplateFormat {
            get {
                return ResourceManager.GetString("TemplateFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorlagenformate ähnelt.
        /// </summary>
        public static string TemplateFormats {
            get {
                return ResourceManager.GetString("TemplateFormats", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorlagenformate (Ultimate Designer) ähnelt.
        /// </summary>
        public static string TemplateFormatsUltimate {
            get {
                return ResourceManager.GetString("TemplateFormatsUltimate", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorlagenformate (Ultimate Designer) ähnelt.
        /// </summary>
        public static string TemplateFormatsUltimateConfigurator {
            get {
                // This text is the same as the one behind TemplateFormatsUltimate. Each key must
                // still exist in the resources, because each property looks up only its own key.
                return ResourceManager.GetString("TemplateFormatsUltimateConfigurator", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorlagen ähnelt.
        /// </summary>
        public static string Templates {
            get {
                return ResourceManager.GetString("Templates", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Temporäre Sprache ohne Speicherung ähnelt.
        /// </summary>
        public static string TemporaryLanguage {
            get {
                return ResourceManager.GetString("TemporaryLanguage", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Temp-Ordner ähnelt.
        /// </summary>
        public static string TempPath {
            get {
                return ResourceManager.GetString("TempPath", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Test ähnelt.
        /// </summary>
        public static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verbindung testen ähnelt.
        /// </summary>
        public static string TestConnection {
            get {
                return ResourceManager.GetString("TestConnection", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Test-Mail konnte leider nicht verschickt werden. Prüfen Sie die Serveradresse und den Port sowie ggf. Benutzername und Passwort. ähnelt.
        /// </summary>
        public static string TestMailNotSent {
            get {
                return ResourceManager.GetString("TestMailNotSent", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ergebnis ähnelt.
        /// </summary>
        public static string TestResult {
            get {
                return ResourceManager.GetString("TestResult", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TEuro ähnelt.
        /// </summary>
        public static string TEuro {
            get {
                return ResourceManager.GetString("TEuro", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text ähnelt.
        /// </summary>
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textbox ähnelt.
        /// </summary>
        public static string Textbox {
            get {
                return ResourceManager.GetString("Textbox", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textfarbe ähnelt.
        /// </summary>
        public static string TextColor {
            get {
                return ResourceManager.GetString("TextColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textwürfel ähnelt.
        /// </summary>
        public static string Textcubes {
            get {
                return ResourceManager.GetString("Textcubes", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Textersatz ähnelt.
        /// </summary>
        public static string TextReplacement {
            get {
                return ResourceManager.GetString("TextReplacement", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Design ähnelt.
        /// </summary>
        public static string Theme {
            get {
                // This text is the same as the one behind Style but is held under its own key.
                // Changing one does not change the other.
                return ResourceManager.GetString("Theme", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erstelle unter dem gewählten Element ähnelt.
        /// </summary>
        public static string ThemeCreateBelow {
            get {
                return ResourceManager.GetString("ThemeCreateBelow", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erstelle im Root-Verzeichnis ähnelt.
        /// </summary>
        public static string ThemeCreateInRoot {
            get {
                return ResourceManager.GetString("ThemeCreateInRoot", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Erstelle auf der gleichen Ebene ähnelt.
        /// </summary>
        public static string ThemeCreateSameLevel {
            get {
                return ResourceManager.GetString("ThemeCreateSameLevel", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wenn das ausgewählte Design noch nicht benutzt wird, wird es nach dem Schließen dieses Dialoges geöffnet. ähnelt.
        /// </summary>
        public static string ThemeDoOpen {
            get {
                return ResourceManager.GetString("ThemeDoOpen", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ist das Design ausgeblendet? ähnelt.
        /// </summary>
        public static string ThemeHidden {
            get {
                return ResourceManager.GetString("ThemeHidden", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ist das Design als Zusatzdesign sichtbar? ähnelt.
        /// </summary>
        public static string ThemeIsAddionalVisible {
            get {
                return ResourceManager.GetString("ThemeIsAddionalVisible", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ist das Design schreibgeschützt? ähnelt.
        /// </summary>
        public static string ThemeIsReadOnly {
            get {
                return ResourceManager.GetString("ThemeIsReadOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Design mit dem Name &apos;{0}&apos; wurde nicht gefunden ähnelt.
        /// </summary>
        public static string ThemeItemNotFound {
            get {
                // The placeholder "{0}" receives the design name that was not found. Every
                // culture's text must keep it so the formatted message still names the item.
                return ResourceManager.GetString("ThemeItemNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Der Designname muss eindeutig sein - dieser ist bereits im gesamten Designbaum vorhanden. ähnelt.
        /// </summary>
        public static string ThemeNameNotUnique {
            get {
                return ResourceManager.GetString("ThemeNameNotUnique", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Design ist nicht gesetzt ähnelt.
        /// </summary>
        public static string ThemeNotSet {
            get {
                return ResourceManager.GetString("ThemeNotSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rechts ähnelt.
        /// </summary>
        public static string ThemeRight {
            get {
                return ResourceManager.GetString("ThemeRight", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Designs ähnelt.
        /// </summary>
        public static string Themes {
            get {
                return ResourceManager.GetString("Themes", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Designbereich ähnelt.
        /// </summary>
        public static string ThemesArea {
            get {
                return ResourceManager.GetString("ThemesArea", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verzeichnisname für neue Designs ähnelt.
        /// </summary>
        public static string ThemeSelectedFolder {
            get {
                return ResourceManager.GetString("ThemeSelectedFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alle ausgeblendeten Designs ähnelt.
        /// </summary>
        public static string ThemesHidden {
            get {
                return ResourceManager.GetString("ThemesHidden", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Themes ähnelt.
        /// </summary>
        public static string Themespanel {
            get {
                return ResourceManager.GetString("Themespanel", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Themes mit dunklen Icons ähnelt.
        /// </summary>
        public static string ThemesWithDarkIcons {
            get {
                return ResourceManager.GetString("ThemesWithDarkIcons", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Projekt &apos;{0}&apos; existiert schon. Im Fall eines neuen Projektes mit gleichem Namen muss der LANRAVAN.starlightServer neu gestartet werden! ähnelt.
        /// </summary>
        public static string Theproject__0__doesalreadyexist_Incaseofanewproject_youhavetorestarttheLANRAVAN_starlightServer_ {
            // The property name replaces each character of the key that is not allowed in an
            // identifier with an underscore. The key on the return line is the one that counts for
            // the lookup.
            get {
                // The key is the whole English sentence, with its apostrophes, dots, commas and
                // exclamation mark. It is split into two literals only to keep the line short, and
                // the compiler joins them into one constant. Every character must match the
                // resource entry, so a reflowed or retyped key will miss the lookup.
                return ResourceManager.GetString("Theproject\'{0}\'doesalreadyexist.Incaseofanewproject,youhavetorestarttheLANRAVAN.starli" +
                        "ghtServer!", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Es gibt invalide Bezeichnungen. ähnelt.
        /// </summary>
        public static string ThereAreInvalidEntries {
            get {
                return ResourceManager.GetString("ThereAreInvalidEntries", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Drittes Level ähnelt.
        /// </summary>
        public static string ThirdLevel {
            get {
                return ResourceManager.GetString("ThirdLevel", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tausend ähnelt.
        /// </summary>
        public static string Thousand {
            get {
                return ResourceManager.GetString("Thousand", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schwellwert Spalte ähnelt.
        /// </summary>
        public static string ThresholdValueColumns {
            get {
                return ResourceManager.GetString("ThresholdValueColumns", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Schwellwert Zeile ähnelt.
        /// </summary>
        public static string ThresholdValueRows {
            get {
                return ResourceManager.GetString("ThresholdValueRows", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strichlänge ähnelt.
        /// </summary>
        public static string TickLength {
            get {
                return ResourceManager.GetString("TickLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strichfarbe ähnelt.
        /// </summary>
        public static string TickStroke {
            get {
                return ResourceManager.GetString("TickStroke", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Strichstärke ähnelt.
        /// </summary>
        public static string TickStrokeThickness {
            get {
                // This text is the same as the one behind StrokeWidth, yet it stays a separate
                // entry so each context can be translated on its own.
                return ResourceManager.GetString("TickStrokeThickness", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenansicht zeigen ähnelt.
        /// </summary>
        public static string TileView {
            get {
                return ResourceManager.GetString("TileView", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeit ähnelt.
        /// </summary>
        public static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Auszuliefernde Zeit (Sekunden) ähnelt.
        /// </summary>
        public static string TimeOutInSec {
            get {
                return ResourceManager.GetString("TimeOutInSec", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Titel ähnelt.
        /// </summary>
        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Titel 1 ähnelt.
        /// </summary>
        public static string Title1 {
            get {
                return ResourceManager.GetString("Title1", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Titel 2 ähnelt.
        /// </summary>
        public static string Title2 {
            get {
                return ResourceManager.GetString("Title2", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Titelbildhöhe ähnelt.
        /// </summary>
        public static string TitleImageHeight {
            get {
                return ResourceManager.GetString("TitleImageHeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Titel ähnelt.
        /// </summary>
        public static string Titles {
            get {
                // This text matches the one behind Title. The plural key lets languages that do
                // inflect give it a different form.
                return ResourceManager.GetString("Titles", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anzuzeigender Titel ähnelt.
        /// </summary>
        public static string TitleToShow {
            get {
                return ResourceManager.GetString("TitleToShow", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Bis ähnelt.
        /// </summary>
        public static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximiert umschalten ähnelt.
        /// </summary>
        public static string ToggleMaximize {
            get {
                return ResourceManager.GetString("ToggleMaximize", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Offene Dokumente umschalten ähnelt.
        /// </summary>
        public static string ToggleOpenedDocuments {
            get {
                return ResourceManager.GetString("ToggleOpenedDocuments", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Werte einblenden ähnelt.
        /// </summary>
        public static string ToggleRows {
            get {
                return ResourceManager.GetString("ToggleRows", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Designer umschalten ähnelt.
        /// </summary>
        public static string ToggleToDesigner {
            get {
                return ResourceManager.GetString("ToggleToDesigner", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Token-Info in der Statusleiste ein-/ausblenden ähnelt.
        /// </summary>
        public static string ToggleTokenInfoInStatusBar {
            get {
                return ResourceManager.GetString("ToggleTokenInfoInStatusBar", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zur Laufzeit umschalten ähnelt.
        /// </summary>
        public static string ToggleToRuntime {
            get {
                return ResourceManager.GetString("ToggleToRuntime", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeigt / versteckt alle sichtbaren Objekte ähnelt.
        /// </summary>
        public static string ToggleVisibleObjects {
            get {
                return ResourceManager.GetString("ToggleVisibleObjects", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tooltip ähnelt.
        /// </summary>
        public static string Tooltip {
            get {
                return ResourceManager.GetString("Tooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Versieht jede Spaltendimension mit einer Ultimate-Belegung, in der alle Attribute aktiv geschalten sind ähnelt.
        /// </summary>
        public static string TooltipActivateUltimateDefinitionCols {
            get {
                return ResourceManager.GetString("TooltipActivateUltimateDefinitionCols", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Versieht jede Zeilendimension mit einer Ultimate-Belegung, in der alle Attribute aktiv geschalten sind ähnelt.
        /// </summary>
        public static string TooltipActivateUltimateDefinitionRows {
            get {
                return ResourceManager.GetString("TooltipActivateUltimateDefinitionRows", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeigt eine Vorschau im selben Fenster an ähnelt.
        /// </summary>
        public static string TooltipCheckboxShowPreview {
            get {
                return ResourceManager.GetString("TooltipCheckboxShowPreview", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Die Seite wird nicht gescriptet sondern statisch bei Aktualisierung geladen ähnelt.
        /// </summary>
        public static string TooltipDeactivatePageScript {
            get {
                return ResourceManager.GetString("TooltipDeactivatePageScript", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Definitionen gelten für die markierten Zeilen/Spalten auf dem Starlight-, Content- oder Info-Objekt. Bei Clientseiten mit OnDemand-Objekt vor diesem Button gilt die Definition für die markierten Zeilen/Spalten auf auf dem OnDemand-Objekt ähnelt.
        /// </summary>
        public static string TooltipObjectPropertyTooltip {
            // The long text refers to specific object kinds and button placement, so it must be
            // revised whenever those screens change. Nothing in the code ties the two together.
            get {
                return ResourceManager.GetString("TooltipObjectPropertyTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorschau mit Zeitstempelanhängung aktualisieren ähnelt.
        /// </summary>
        public static string TooltipRefreshPreview {
            get {
                return ResourceManager.GetString("TooltipRefreshPreview", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Mit diesem Button wird Xylona mit dem markierten Blatt im Parameter gestartet ähnelt.
        /// </summary>
        public static string TooltipStartXylonaWithSheetInParameter {
            get {
                return ResourceManager.GetString("TooltipStartXylonaWithSheetInParameter", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verwendet zwingend das SLPlus-Protokoll &amp; überschreibt damit ggf. den Protokoll-Eintrag in den Verbindungen. ähnelt.
        /// </summary>
        public static string TooltipUseSLPlusProtocol {
            get {
                // The text in the resource holds a plain "&", and the "&amp;" appears only in the
                // XML documentation. Translators should write the character itself.
                return ResourceManager.GetString("TooltipUseSLPlusProtocol", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die In einem Buch sind nur maximal {0} Datensätze möglich ähnelt.
        /// </summary>
        public static string TooManyDataPoints {
            get {
                // "{0}" stands for the record limit and is filled by string.Format. Translations
                // must keep the placeholder rather than write a fixed number.
                return ResourceManager.GetString("TooManyDataPoints", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Top ähnelt.
        /// </summary>
        public static string Top {
            get {
                return ResourceManager.GetString("Top", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zur Runtime-Ebene wechseln ähnelt.
        /// </summary>
        public static string ToRuntimeMode {
            get {
                return ResourceManager.GetString("ToRuntimeMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wechsel zum Modus Runtime (um die Darstellung der Seite zu überprüfen) ähnelt.
        /// </summary>
        public static string ToRuntimeModeTooltip {
            get {
                return ResourceManager.GetString("ToRuntimeModeTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Gesamt ähnelt.
        /// </summary>
        public static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Summe Kumulation des Jahres: ähnelt.
        /// </summary>
        public static string TotalYearsCumulation {
            get {
                return ResourceManager.GetString("TotalYearsCumulation", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Viewnodes ähnelt.
        /// </summary>
        public static string ToViewnodes {
            get {
                return ResourceManager.GetString("ToViewnodes", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TPound ähnelt.
        /// </summary>
        public static string TPound {
            get {
                return ResourceManager.GetString("TPound", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ampel ähnelt.
        /// </summary>
        public static string TrafficLight {
            get {
                return ResourceManager.GetString("TrafficLight", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ampelsystem ähnelt.
        /// </summary>
        public static string TrafficLightAlternative {
            get {
                return ResourceManager.GetString("TrafficLightAlternative", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Verfügbare Ampeldefinitionen ähnelt.
        /// </summary>
        public static string TrafficLightControlAvailableTrafficLightDefinitions {
            get {
                return ResourceManager.GetString("TrafficLightControlAvailableTrafficLightDefinitions", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Icon löschen ähnelt.
        /// </summary>
        public static string TrafficLightControlDeleteIcon {
            get {
                return ResourceManager.GetString("TrafficLightControlDeleteIcon", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Immer als Fallback an das SL-Ampelsystem senden ähnelt.
        /// </summary>
        public static string TrafficLightControlGetDefaultTrafficLightsFromSlOld {
            get {
                // The key ends in "Old" while the text speaks of a fallback. The key and the text
                // are linked only by the resource entry.
                return ResourceManager.GetString("TrafficLightControlGetDefaultTrafficLightsFromSlOld", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausgewählten Schwellenwert runter ähnelt.
        /// </summary>
        public static string TrafficLightControlMoveDownSelectedTreshold {
            get {
                return ResourceManager.GetString("TrafficLightControlMoveDownSelectedTreshold", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausgewählten Schwellenwert hoch ähnelt.
        /// </summary>
        public static string TrafficLightControlMoveUpSelectedTreshold {
            get {
                return ResourceManager.GetString("TrafficLightControlMoveUpSelectedTreshold", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Farbe übernehmen ähnelt.
        /// </summary>
        public static string TrafficLightControlSetColor {
            get {
                return ResourceManager.GetString("TrafficLightControlSetColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Icon übernehmen ähnelt.
        /// </summary>
        public static string TrafficLightControlSetIcon {
            get {
                return ResourceManager.GetString("TrafficLightControlSetIcon", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ampelpunkte ähnelt.
        /// </summary>
        public static string TrafficLightControlTrafficLightItems {
            get {
                return ResourceManager.GetString("TrafficLightControlTrafficLightItems", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Spaltenbelegung für Ampeln ähnelt.
        /// </summary>
        public static string TrafficlightDefinitionColumn {
            get {
                return ResourceManager.GetString("TrafficlightDefinitionColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zeilenbelegung für Ampeln ähnelt.
        /// </summary>
        public static string TrafficlightDefinitionRow {
            get {
                return ResourceManager.GetString("TrafficlightDefinitionRow", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Vorhandene Ampeleinträge löschen ähnelt.
        /// </summary>
        public static string TrafficLightDeleteExistingEntries {
            get {
                return ResourceManager.GetString("TrafficLightDeleteExistingEntries", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Maximale Anzahl (10) erreicht ähnelt.
        /// </summary>
        public static string TrafficLightMaxNumberReached {
            get {
                // The "10" is literal text, not a placeholder. If the allowed maximum changes, the
                // text must be edited in every culture, because nothing here ties it to the limit.
                return ResourceManager.GetString("TrafficLightMaxNumberReached", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Das Ampelmodell ist im alten SL enthalten, im neuen jedoch nicht!\nWollen Sie das neue Ampelmodell trotzdem übernehmen? ähnelt.
        /// </summary>
        public static string TrafficLightNoCompatibility {
            get {
                // The text contains a backslash sequence meant as a line break. Whether it shows
                // as a break depends on how the caller renders the string, since the lookup
                // returns it unchanged.
                return ResourceManager.GetString("TrafficLightNoCompatibility", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ampeln ähnelt.
        /// </summary>
        public static string TrafficLights {
            get {
                return ResourceManager.GetString("TrafficLights", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wenn aktiviert, dann wird immer die SL1-Ampel berechnet &amp; in die Daten übernommen ähnelt.
        /// </summary>
        public static string TrafficLightsFromSlOldTooltip {
            get {
                // The text says the older traffic-light calculation is always applied when the
                // option is active. That wording must match what the option does.
                return ResourceManager.GetString("TrafficLightsFromSlOldTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ampelsystem übernehmen ähnelt.
        /// </summary>
        public static string TrafficLightTakeOver {
            get {
                return ResourceManager.GetString("TrafficLightTakeOver", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Projektstruktur ähnelt.
        /// </summary>
        public static string Tree {
            get {
                return ResourceManager.GetString("Tree", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alphabet ähnelt.
        /// </summary>
        public static string TreeItemAbc {
            get {
                return ResourceManager.GetString("TreeItemAbc", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Achsen &amp; Skalierung ähnelt.
        /// </summary>
        public static string TreeItemAxes {
            get {
                return ResourceManager.GetString("TreeItemAxes", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hintergrund ähnelt.
        /// </summary>
        public static string TreeItemBackground {
            get {
                return ResourceManager.GetString("TreeItemBackground", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Farben &amp; Design ähnelt.
        /// </summary>
        public static string TreeItemColors {
            get {
                return ResourceManager.GetString("TreeItemColors", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kombinationsdiagramme ähnelt.
        /// </summary>
        public static string TreeItemCombos {
            get {
                return ResourceManager.GetString("TreeItemCombos", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Kopie ähnelt.
        /// </summary>
        public static string TreeItemCopy {
            get {
                return ResourceManager.GetString("TreeItemCopy", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Anpassungen ähnelt.
        /// </summary>
        public static string TreeItemCustom {
            get {
                return ResourceManager.GetString("TreeItemCustom", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datenbeschriftung &amp; Legende ähnelt.
        /// </summary>
        public static string TreeItemDataLabelsLegend {
            get {
                return ResourceManager.GetString("TreeItemDataLabelsLegend", resourceCulture);
            }
        }
    }
}
