/*
 * Builds the list of caption choices as StarCaptionType wrappers, one per caption type and in a
 * fixed display order, and gives each a localized label. The constructor appends 33 entries
 * through AddOne, from Individuell first to Reserviert last. Each StarCaptionType turns its
 * CaptionType into a German key and passes it through GetLocalized. It does this on every ToString
 * call, and StarCaptionTypeName returns that same text for bindings. Every value added in the
 * constructor has a case in the switch, so every list entry gets a label.
 */
using System.Collections.Generic;
using GalmeVo.WPF.Localization;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Helpers {
    public class StarCaptionTypes : List<StarCaptionType> {
        /// <summary>
        /// The order of these calls is the order of the list; the list holds 33 entries.
        /// </summary>
        public StarCaptionTypes() {
            this.AddOne(StarUltimateColRow.EStarCaptionType.Individuell);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Keine);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Hauptdimension);
            this.AddOne(StarUltimateColRow.EStarCaptionType.AlleEigene);
            this.AddOne(StarUltimateColRow.EStarCaptionType.AlleElemente);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Datenart);
            this.AddOne(StarUltimateColRow.EStarCaptionType.AndereElemente);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Periode);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Year);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Var);
            this.AddOne(StarUltimateColRow.EStarCaptionType.YearWeek);
            this.AddOne(StarUltimateColRow.EStarCaptionType.original);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias1);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias2);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias4);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias5);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias6);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias7);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias8);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias9);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Alias10);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel1);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel2);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel3);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel4);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel5);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel6);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel7);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel8);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Schluessel9);
            this.AddOne(StarUltimateColRow.EStarCaptionType.Reserviert);
        }

        /// <summary>
        /// Wraps one enum value in a fresh StarCaptionType and appends it. There is no duplicate
        /// check, so adding the same value twice gives two entries.
        /// </summary>
        private void AddOne(StarUltimateColRow.EStarCaptionType specIn) {
            StarCaptionType newSpec = new StarCaptionType{
                CaptionType = specIn
            };
            this.Add(newSpec);
        }
    }

    /// <summary>
    /// Pairs one caption type with its display text; the text is not stored but computed from
    /// CaptionType each time it is asked for.
    /// </summary>
    public class StarCaptionType {
        public StarUltimateColRow.EStarCaptionType CaptionType { get; set; }

        /// <summary>
        /// A read-only property that returns ToString, so bindings can show the label through a
        /// property path; it is recomputed on every read.
        /// </summary>
        public string StarCaptionTypeName {
            get {
                return this.ToString();
            }
        }

        /// <summary>
        /// Looks up the label on each call rather than caching it. A CaptionType with no case here
        /// returns the empty string without going through GetLocalized.
        /// </summary>
        public override string ToString() {
            string returnValue = "";
            switch (this.CaptionType) {
                case StarUltimateColRow.EStarCaptionType.Keine:
                    returnValue = "Keine".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Hauptdimension:
                    returnValue = "Element Hauptdimension".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Periode:
                    returnValue = "Periode".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Datenart:
                    returnValue = "Datenart".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Year:
                    returnValue = "Jahr".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Var:
                    returnValue = "Variable".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Individuell:
                    returnValue = "Individuell".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.AlleEigene:
                    returnValue = "Alle eigenen Elemente".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.AlleElemente:
                    returnValue = "Alle Elemente".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.AndereElemente:
                    returnValue = "Andere Elemente".GetLocalized();
                    break;
                //Schlüssel, etc.
                case StarUltimateColRow.EStarCaptionType.Schluessel:
                    returnValue = "Schluessel1".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel1:
                    returnValue = "Schluessel2".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel2:
                    returnValue = "Schluessel3".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel3:
                    returnValue = "Schluessel4".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel4:
                    returnValue = "Schluessel5".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel5:
                    returnValue = "Schluessel6".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel6:
                    returnValue = "Schluessel7".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel7:
                    returnValue = "Schluessel8".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel8:
                    returnValue = "Schluessel9".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Schluessel9:
                    returnValue = "Schluessel10".GetLocalized();
                    break;
                // The first alias values shift the same way and use a space: Alias gives "Alias
                // 1", Alias1 gives "Alias 2" and Alias2 gives "Alias 3".
                case StarUltimateColRow.EStarCaptionType.Alias:
                    returnValue = "Alias 1".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Alias1:
                    returnValue = "Alias 2".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Alias2:
                    returnValue = "Alias 3".GetLocalized();
                    break;
                // The lower-case enum member original maps to the key "Originales Element".
                case StarUltimateColRow.EStarCaptionType.original:
                    returnValue = "Originales Element".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.YearWeek:
                    returnValue = "Woche".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Reserviert:
                    returnValue = "Reserviert".GetLocalized();
                    break;
                // From Alias4 on, the key number equals the enum suffix: Alias4 gives "Alias 4",
                // up to Alias10, which gives "Alias 10".
                case StarUltimateColRow.EStarCaptionType.Alias4:
                    returnValue = "Alias 4".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Alias5:
                    returnValue = "Alias 5".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Alias6:
                    returnValue = "Alias 6".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Alias7:
                    returnValue = "Alias 7".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Alias8:
                    returnValue = "Alias 8".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Alias9:
                    returnValue = "Alias 9".GetLocalized();
                    break;
                case StarUltimateColRow.EStarCaptionType.Alias10:
                    returnValue = "Alias 10".GetLocalized();
                    break;
            }

            return returnValue;
        }
    }
}
