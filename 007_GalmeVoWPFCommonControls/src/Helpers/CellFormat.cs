/*
 * Turns an ECellFormat value into a display name and keeps a fixed list of the formats offered for
 * selection. ToString maps each enum value to a German resource key and looks it up through
 * LocalizationFuncs.GetTs, using a ResourceManager over the StringsToTranslate resources in this
 * assembly. CellFormats fills itself with one wrapper per offered format, in display order.
 * Equality and the hash code come only from the wrapped enum value, so separately built wrappers
 * for the same format match each other.
 */
using System.Collections.Generic;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Localization.Localization;
using CalvoVia.AllPower;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class CellFormat
    {
        /// <summary>
        /// Only code in this assembly can set this; CellFormats.AddOne sets it in an object
        /// initializer. Equals and GetHashCode read it, so changing it on an instance already held
        /// in a hashed collection leaves that instance under the wrong hash.
        /// </summary>
        internal ECellFormat TypeCellFormat { get; set; }

        /// <summary>
        /// This is recomputed through ToString on every read, so it always follows the current
        /// TypeCellFormat.
        /// </summary>
        internal string CellFormatName => ToString();

        public override string ToString()
        {
            // Any enum value without a case below returns this empty string.
            var fmtName = "";

            switch (TypeCellFormat)
            {
                case ECellFormat.BnDollar:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mrd. Dollar");
                    break;
                case ECellFormat.BnEuro:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mrd. Euro");
                    break;
                case ECellFormat.BnPound:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mrd. Pfund");
                    break;
                case ECellFormat.BnSfr:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mrd. sFr");
                    break;
                case ECellFormat.Date:
                    fmtName = LocalizationFuncs.GetTs(rm, "Datum");
                    break;
                case ECellFormat.DateTime:
                    fmtName = LocalizationFuncs.GetTs(rm, "Datum/Zeit");
                    break;
                case ECellFormat.Dollar:
                    fmtName = LocalizationFuncs.GetTs(rm, "Dollar");
                    break;
                case ECellFormat.Euro:
                    fmtName = LocalizationFuncs.GetTs(rm, "Euro");
                    break;
                case ECellFormat.FullPound:
                    fmtName = LocalizationFuncs.GetTs(rm, "FullPound");
                    break;
                case ECellFormat.MnDollar:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mio. Dollar");
                    break;
                case ECellFormat.MnPound:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mio. Pfund");
                    break;
                case ECellFormat.MnEuro:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mio. Euro");
                    break;
                case ECellFormat.MnSfr:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mio. sFr");
                    break;
                case ECellFormat.NoFormat:
                    fmtName = LocalizationFuncs.GetTs(rm, "Keine");
                    break;
                case ECellFormat.Percent:
                    fmtName = LocalizationFuncs.GetTs(rm, "Prozent");
                    break;
                case ECellFormat.PercentScalar:
                    fmtName = LocalizationFuncs.GetTs(rm, "Prozent ohne Faktor");
                    break;
                case ECellFormat.Pound:
                    fmtName = LocalizationFuncs.GetTs(rm, "Pound");
                    break;
                case ECellFormat.SpecialSymbol:
                    fmtName = LocalizationFuncs.GetTs(rm, "SpecialSymbol");
                    break;
                case ECellFormat.TnDollar:
                    fmtName = LocalizationFuncs.GetTs(rm, "Tsd. Dollar");
                    break;
                case ECellFormat.TnEuro:
                    fmtName = LocalizationFuncs.GetTs(rm, "Tsd. Euro");
                    break;
                case ECellFormat.TnPound:
                    fmtName = LocalizationFuncs.GetTs(rm, "Tsd. Pfund");
                    break;
                case ECellFormat.Time:
                    fmtName = LocalizationFuncs.GetTs(rm, "Zeit");
                    break;
                case ECellFormat.TnSfr:
                    fmtName = LocalizationFuncs.GetTs(rm, "Tsd. sFr");
                    break;
                case ECellFormat.Sfr:
                    // Sfr and Chf return fixed text without a resource lookup, so they read the
                    // same in every language.
                    fmtName = "sFr";
                    break;
                case ECellFormat.Chf:
                    fmtName = "CHF";
                    break;
                case ECellFormat.TnChf:
                    fmtName = LocalizationFuncs.GetTs(rm, "Tsd. CHF");
                    break;
                case ECellFormat.MnChf:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mio. CHF");
                    break;
                case ECellFormat.BnChf:
                    fmtName = LocalizationFuncs.GetTs(rm, "Mrd. CHF");
                    break;
            }

            return fmtName;
        }

        /// <summary>
        /// Equality compares against a bare ECellFormat value or another CellFormat: two
        /// CellFormat objects holding the same format are equal to each other, which matters
        /// for Contains, IndexOf and selection matching.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The "as" cast gives null both for a null argument and for other types, so both fall
            // through to the enum check; a null argument ends up returning false.
            var other = obj as CellFormat;
            if (other != null)
                return TypeCellFormat == other.TypeCellFormat;

            // A boxed ECellFormat compares directly against the wrapped value.
            if (obj is ECellFormat)
            {
                var o = (ECellFormat)obj;
                if (TypeCellFormat == o)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// This agrees with Equals between two CellFormat objects: equal formats give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return TypeCellFormat.GetHashCode();
        }

        /// <summary>
        /// Each instance creates its own ResourceManager, resolving the base name against the
        /// assembly that contains CellFormat.
        /// </summary>
        private readonly System.Resources.ResourceManager rm = new System.Resources.ResourceManager("GalmeVo.WPF.Localization.Localization.StringsToTranslate", typeof(CellFormat).Assembly);
    }

    public class CellFormats : List<CellFormat>
    {
        /// <summary>
        /// The list has NoFormat and the two percent formats, then one group per currency: the
        /// plain format followed by its Tn, Mn and Bn variants, with FullPound added after the
        /// pound group. Date, DateTime, Time and SpecialSymbol have names in ToString but are not
        /// added here.
        /// </summary>
        internal CellFormats()
        {
            AddOne(ECellFormat.NoFormat);
            AddOne(ECellFormat.Percent);
            AddOne(ECellFormat.PercentScalar);

            AddOne(ECellFormat.Euro);
            AddOne(ECellFormat.TnEuro);
            AddOne(ECellFormat.MnEuro);
            AddOne(ECellFormat.BnEuro);

            AddOne(ECellFormat.Dollar);
            AddOne(ECellFormat.TnDollar);
            AddOne(ECellFormat.MnDollar);
            AddOne(ECellFormat.BnDollar);

            AddOne(ECellFormat.Sfr);
            AddOne(ECellFormat.TnSfr);
            AddOne(ECellFormat.MnSfr);
            AddOne(ECellFormat.BnSfr);

            AddOne(ECellFormat.Chf);
            AddOne(ECellFormat.TnChf);
            AddOne(ECellFormat.MnChf);
            AddOne(ECellFormat.BnChf);

            AddOne(ECellFormat.Pound);
            AddOne(ECellFormat.TnPound);
            AddOne(ECellFormat.MnPound);
            AddOne(ECellFormat.BnPound);
            AddOne(ECellFormat.FullPound);
        }

        /// <summary>
        /// Each call adds a fresh wrapper; duplicates are not checked.
        /// </summary>
        private void AddOne(ECellFormat specIn)
        {
            CellFormat tmpCf = new CellFormat { TypeCellFormat = specIn };
            Add(tmpCf);
        }
    }

}
