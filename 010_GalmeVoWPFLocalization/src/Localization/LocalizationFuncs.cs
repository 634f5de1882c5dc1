using System.Globalization;
using System.Resources;
using System.Text;

namespace GalmeVo.WPF.Localization.Localization
{
    /// <summary>
    /// Looks up translated strings ("Ts"). Keys are the resource names; a key given as display
    /// text (with spaces, umlauts or punctuation) is also tried in its cut form, the way the
    /// resource names were made from such texts ("Erste Ebene darf nicht gelöscht werden." is
    /// looked up as "ErsteEbenedarfnichtgeloeschtwerden").
    /// </summary>
    public static class LocalizationFuncs
    {
        /// <summary>
        /// Returns the translation of textIn, looked up with its cut forms too; null when no
        /// resource holds it.
        /// </summary>
        public static string GetTs(ResourceManager rm, string textIn)
        {
            return GetTs(rm, textIn, true);
        }

        /// <summary>
        /// Returns the translation stored under resTextIn; textIn when no resource holds it.
        /// </summary>
        public static string GetTs(this ResourceManager rm, string resTextIn, string textIn)
        {
            var result = GetTs(rm, resTextIn, false);
            return string.IsNullOrEmpty(result) ? textIn : result;
        }

        /// <summary>
        /// Returns the translation stored under resTextIn; with cutSpacesAndMoreIn the key is
        /// also tried without spaces, then without punctuation and with umlauts spelt out. Null
        /// when no resource holds it.
        /// </summary>
        public static string GetTs(ResourceManager rm, string resTextIn, bool cutSpacesAndMoreIn)
        {
            if (string.IsNullOrEmpty(resTextIn))
            {
                return null;
            }

            var result = GetString(rm, resTextIn);
            if (result == null && cutSpacesAndMoreIn)
            {
                var key = CutSpaces(resTextIn);
                if (key != resTextIn)
                {
                    result = GetString(rm, key);
                }

                var key2 = CutSpacesAndMore(resTextIn);
                if (result == null && key2 != key && key2.Length > 0)
                {
                    result = GetString(rm, key2);
                }
            }
            return result;
        }

        /// <summary>
        /// Looks resTextIn up in the interface's strings (StringsToTranslate); textIn when they
        /// do not hold it.
        /// </summary>
        public static string GetTs(string resTextIn, string textIn)
        {
            return GetTs(null, resTextIn, textIn);
        }

        /// <summary>
        /// Removes all white space.
        /// </summary>
        public static string CutSpaces(string textIn)
        {
            var sb = new StringBuilder(textIn.Length);
            foreach (var c in textIn)
            {
                if (!char.IsWhiteSpace(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Removes white space and punctuation and spells umlauts and ß out (ä -> ae, ß -> ss);
        /// letters, digits and the placeholders' braces stay.
        /// </summary>
        public static string CutSpacesAndMore(string textIn)
        {
            var sb = new StringBuilder(textIn.Length);
            foreach (var c in textIn)
            {
                switch (c)
                {
                    case 'ä': sb.Append("ae"); break;
                    case 'ö': sb.Append("oe"); break;
                    case 'ü': sb.Append("ue"); break;
                    case 'Ä': sb.Append("Ae"); break;
                    case 'Ö': sb.Append("Oe"); break;
                    case 'Ü': sb.Append("Ue"); break;
                    case 'ß': sb.Append("ss"); break;
                    default:
                        if (char.IsLetterOrDigit(c) || c == '_' || c == '{' || c == '}')
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// rm null means the interface's strings. A manager whose resources are not shipped
        /// falls back to the interface's strings.
        /// </summary>
        private static string GetString(ResourceManager rm, string key)
        {
            var culture = StringsToTranslate.Culture;
            var main = StringsToTranslate.ResourceManager;
            if (rm != null && rm != main)
            {
                try
                {
                    return rm.GetString(key, culture);
                }
                catch (MissingManifestResourceException)
                {
                }
            }
            return main.GetString(key, culture);
        }
    }
}
