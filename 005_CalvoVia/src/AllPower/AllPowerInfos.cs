using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using System;

namespace CalvoVia.AllPower
{
    /// <summary>
    /// Diese Parameter werden benötigt, um ein Dokument 
    /// dynamisch neu zu generieren (z.B. für ein Refresh am Server)
    /// </summary>
    public class AllPowerInfos
    {

        /// <summary>
        /// The trailing numbers give the order of the parameters; this class carries no
        /// ProtoContract, so they are not protobuf tags.
        /// </summary>
        public EPresResourceType PresResourceType { get; set; }   // 0
        /// <summary>
        ///  0 Unbekannt
        ///  1 PowerOLAP
        ///  2 Wundereinstein
        ///  3 KORT
        ///  4 Fusion
        ///  5 Chirurgie
        ///  6 DashBoard
        ///  7 Calc
        /// </summary>
        public string GroupID { get; set; }               // 1

        /// <summary>
        /// Fürs WWW: Die ID der Vorlage (Projekt: aus der Db),
        /// für die lokale Lanravan-App: die ID in den Ressourcen,
        /// oder ein Dateipfad (ab 10.70.000 R4)
        /// </summary>
        public string ResourceID { get; set; }            // 2

        /// <summary>
        /// Nur für Web- Aufrufe:
        /// an sich völlig überflüssig, aber bei den Wundereinsteinen
        /// sehr nett zu Testzwecken
        /// </summary>
        public string ResourceCaption { get; set; }            // 3

        public string StarLightName { get; set; }         // 4

        /// <summary>
        /// Kein Abgleich mit der DB, benötigt um grafische
        /// elemente auf Formularbasis umzustellen (ab 10.71.000 R2)
        /// </summary>
        public bool NoCalc { get; set; }                  // 5

        /// <summary>
        /// ab 10.70.000 R7 (gibt den Page-Index für 
        /// Ref9-Export-Seiten als Unicode-Excel-Sheets an)
        /// </summary>
        public int PageObjIndex { get; set; }             // 6
        /// <summary>
        /// Order 7; 8 and 9 follow.
        /// </summary>
        public int SpeedBytesPerSecond { get; set; }      // 7

        /// <summary>
        /// ab 10.80.350 Binary (für Docu-Inf-Seiten)
        /// </summary>
        public string LanguageGui { get; set; }           // 8       
        /// <summary>
        /// Kept separate from LanguageGui, so GUI language and number format can differ.
        /// </summary>
        public string CultureNumberFormat { get; set; }   // 9

        /// <summary>
        /// ab 10.81.270
        /// </summary>
        public bool IgnorePrivateThemes { get; set; }     // 10
    }
}
