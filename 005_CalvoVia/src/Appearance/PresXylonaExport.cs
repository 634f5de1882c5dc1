using ProtoBuf;

namespace CalvoVia.Appearance
{
    /// <summary>
    /// Field numbers here are the stored format; gaps at 7, 8 and 30 to 39 are not used by the
    /// shown members.
    /// </summary>
    [ProtoContract]
    public class PresXylonaExport
    {

        public enum EStarXylonaParamsType { Default, Name, Key, Alias };
        public enum EStarThreeStateBool { Default, True, False, Auto = Default, No = False, Off = Default, Yes = True, vtsFalse = False, vtsTrue = True, vtsUndefined = Default };

        public PresXylonaExport()
        {
            // Shared by the constructor and by reset, so both start from the same defaults.
            Clear();
        }

        public void Clear()
        {
            Activate = false;
            ShowSlicer = EStarThreeStateBool.Default;
            ShowTitle = EStarThreeStateBool.Default;
            ShowAnalyseOptions = false;
            ShowDocumentName = false;
            ShowDateTime = false;
            ExportHiddenCols = false;
            ExportHiddenRows = false;
            CreateParamsType = EStarXylonaParamsType.Default;
            CreateParamsTypeNr = 0;
            ShowNegativeNumbersRed = EStarThreeStateBool.Default;
            CreateDrilldownCmds = EStarThreeStateBool.Default;
            CreateFullHeader = EStarThreeStateBool.Default;
            CreateSpace = EStarThreeStateBool.Default;
            ColumnOffset = 0;
            RowOffset = 0;
            // Zero stands for no scaling, as does 1.
            DataFactor = 0;
            UseBasisColor = EStarThreeStateBool.Default;
            UseCalcedColor = EStarThreeStateBool.Default;
            // Colors and appearances are cleared to null, so consumers must treat null as not set.
            BasisColor = null;
            CalcColor = null;
            CaptionAppearance = null;
            HeaderAppearance = null;
            RowAppearance = null;
            RowAlternateAppearance = null;
            BasisRowAppearance = null;
            AggregatedRowAppearance = null;

            Title1 = null;
            Title2 = null;
            ShowSlicerInTitle = false;
            ShowAnalysisOptionsInTitle = false;
            IgnoreOriginalTableStyles = false;
        }

        /// <summary>
        /// Colors and appearances are deep-copied when present, unlike PresAppearance.Clone, so the
        /// copy can be edited independently.
        /// </summary>
        public PresXylonaExport Clone()
        {
            PresXylonaExport XES = new PresXylonaExport()
            {
                Activate = Activate,
                ShowSlicer = ShowSlicer,
                ShowTitle = ShowTitle,
                ShowAnalyseOptions = ShowAnalyseOptions,
                ShowDocumentName = ShowDocumentName,
                ShowDateTime = ShowDateTime,
                ExportHiddenCols = ExportHiddenCols,
                ExportHiddenRows = ExportHiddenRows,
                CreateParamsType = CreateParamsType,
                CreateParamsTypeNr = CreateParamsTypeNr,
                ShowNegativeNumbersRed = ShowNegativeNumbersRed,
                CreateDrilldownCmds = CreateDrilldownCmds,
                CreateFullHeader = CreateFullHeader,
                CreateSpace = CreateSpace,
                ColumnOffset = ColumnOffset,
                RowOffset = RowOffset,
                DataFactor = DataFactor,
                UseBasisColor = UseBasisColor,
                UseCalcedColor = UseCalcedColor,
                BasisColor = BasisColor != null ? BasisColor.CloneIt() : null,
                CalcColor = CalcColor != null ? CalcColor.CloneIt() : null,
                CaptionAppearance = CaptionAppearance != null ? CaptionAppearance.Clone() : null,
                HeaderAppearance = HeaderAppearance != null ? HeaderAppearance.Clone() : null,
                RowAppearance = RowAppearance != null ? RowAppearance.Clone() : null,
                RowAlternateAppearance = RowAlternateAppearance != null ? RowAlternateAppearance.Clone() : null,
                BasisRowAppearance = BasisRowAppearance != null ? BasisRowAppearance.Clone() : null,
                AggregatedRowAppearance = AggregatedRowAppearance != null ? AggregatedRowAppearance.Clone() : null,
                Title1 = Title1,
                Title2 = Title2,
                ShowSlicerInTitle = ShowSlicerInTitle,
                ShowAnalysisOptionsInTitle = ShowAnalysisOptionsInTitle,
                IgnoreOriginalTableStyles = IgnoreOriginalTableStyles
            };

            return XES;
        }

        /// <summary>
        /// Gibt alleinig an, ob dieses Objekt Verwendung findet
        /// </summary>
        [ProtoMember(1)]
        public bool Activate { get; set; }

        /// <summary>
        /// Gibt an, ob Filter beschreibungen exportiert werden sollen
        /// </summary>
        [ProtoMember(2)]
        public EStarThreeStateBool ShowSlicer { get; set; }

        /// <summary>
        /// Gibt an, ob Title exportiert werden sollen
        /// </summary>
        [ProtoMember(3)]
        public EStarThreeStateBool ShowTitle { get; set; }

        /// <summary>
        /// Gibt an, ob Analyseoptionen exportiert werden sollen
        /// </summary>
        [ProtoMember(4)]
        public bool ShowAnalyseOptions { get; set; }

        /// <summary>
        /// Gibt an, ob Dokumenten (DB) Name exportiert werden soll
        /// </summary>
        [ProtoMember(5)]
        public bool ShowDocumentName { get; set; }

        /// <summary>
        /// Gibt an, ob Datum, Uhrzeit und wer exportiert werden soll
        /// </summary>
        [ProtoMember(6)]
        public bool ShowDateTime { get; set; }

        /// <summary>
        /// Gibt an, ob versteckte Zeilen auch exportiert werden sollen
        /// </summary>
        [ProtoMember(9)]
        public bool ExportHiddenRows { get; set; }

        /// <summary>
        /// Gibt an, ob versteckte Spalten auch exportiert werden sollen
        /// </summary>
        [ProtoMember(10)]
        public bool ExportHiddenCols { get; set; }

        /// <summary>
        /// Art der Param Ausgabe
        /// </summary>
        [ProtoMember(11)]
        public EStarXylonaParamsType CreateParamsType { get; set; }

        /// <summary>
        /// Nummer aus der Paramdatei der verwendet werden soll, 0 = default
        /// </summary>
        [ProtoMember(12)]
        public int CreateParamsTypeNr { get; set; }

        /// <summary>
        /// Gibt an, ob auch negative Zahlen rot formatiert werden
        /// </summary>
        [ProtoMember(13)]
        public EStarThreeStateBool ShowNegativeNumbersRed { get; set; }

        /// <summary>
        /// Gibt an, ob auch Drilldown Befehle mit exportiert werden sollen
        /// </summary>
        [ProtoMember(14)]
        public EStarThreeStateBool CreateDrilldownCmds { get; set; }

        /// <summary>
        /// Gibt an, ob Header in jedem Excel Blatt exportiert werden soll
        /// </summary>
        [ProtoMember(15)]
        public EStarThreeStateBool CreateFullHeader { get; set; }

        /// <summary>
        /// Gibt an, ob nach der Tabelle abschliessend Luft gelassen werden soll
        /// </summary>
        [ProtoMember(16)]
        public EStarThreeStateBool CreateSpace { get; set; }

        /// <summary>
        /// Diese Anzahl Spalten werden von links freigelassen
        /// </summary>
        [ProtoMember(17)]
        public int ColumnOffset { get; set; }

        /// <summary>
        /// Diese Anzahl Rewihen werden an der oberen Kante frei gelasse
        /// </summary>
        [ProtoMember(18)]
        public int RowOffset { get; set; }

        /// <summary>
        /// Ein Faktor, mit dem die Werte auf dem Export multipliziert weriden. "0" oder "1" heisst keine Multiplikation
        /// </summary>
        [ProtoMember(19)]
        public double DataFactor { get; set; }

        /// <summary>
        /// Gibt an, ob die Ergebniszeile eine andere Farbe benutzt
        /// </summary>
        [ProtoMember(20)]
        public EStarThreeStateBool UseBasisColor { get; set; }

        /// <summary>
        /// Gibt an, ob eine andere Farbe für die Prozentwerte benutzt werden soll
        /// </summary>
        [ProtoMember(21)]
        public EStarThreeStateBool UseCalcedColor { get; set; }

        /// <summary>
        /// Die Farbe die für den Anteil benutzt werden soll
        /// </summary>
        [ProtoMember(22)]
        public ArgbColor BasisColor { get; set; }

        /// <summary>
        /// Die Farbe die für die Prozentwerte benutzt werden soll
        /// </summary>
        [ProtoMember(23)]
        public ArgbColor CalcColor { get; set; }

        /// <summary>
        /// Die Zelljeign der Caption
        /// </summary>
        [ProtoMember(24)]
        public PresAppearance CaptionAppearance { get; set; }

        /// <summary>
        /// Die Zelljeight der Headers
        /// </summary>
        [ProtoMember(25)]
        public PresAppearance HeaderAppearance { get; set; }

        /// <summary>
        /// Die Zelljeight der Rows
        /// </summary>
        [ProtoMember(26)]
        public PresAppearance RowAppearance { get; set; }

        /// <summary>
        /// Die Zelljeight der Zeile bei alternierenden Farben
        /// </summary>
        [ProtoMember(27)]
        public PresAppearance RowAlternateAppearance { get; set; }

        /// <summary>
        /// Die Zelljeight der Zeile der Basiswerte
        /// </summary>
        [ProtoMember(28)]
        public PresAppearance BasisRowAppearance { get; set; }

        /// <summary>
        /// Die Zelljeight der der Summenzeile
        /// </summary>
        [ProtoMember(29)]
        public PresAppearance AggregatedRowAppearance { get; set; }

        /// <summary>
        /// erste Titelzeile
        /// </summary>
        [ProtoMember(40)]
        public string Title1 { get; set; }

        /// <summary>
        /// zweite Titelzeile
        /// </summary>
        [ProtoMember(41)]
        public string Title2 { get; set; }

        /// <summary>
        /// Filter in Title mitschreiben
        /// </summary>
        [ProtoMember(42)]
        public bool ShowSlicerInTitle { get; set; }

        /// <summary>
        /// Analysenoptionen in Title mitschreiben
        /// </summary>
        [ProtoMember(43)]
        public bool ShowAnalysisOptionsInTitle { get; set; }

        /// <summary>
        /// Originale Tabelle Stylings ignorieren
        /// </summary>
        [ProtoMember(44)]
        public bool IgnoreOriginalTableStyles { get; set; }

    }
}
