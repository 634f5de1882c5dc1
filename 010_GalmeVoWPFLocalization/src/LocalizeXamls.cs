/*
 * Exposes one shared StringsToTranslate instance and, on construction, sets that resource class's
 * culture to the default thread culture.
 */
using System.Windows;

namespace GalmeVo.WPF.Localization
{
    public class LocalizeXamls
    {
        /// <summary>
        /// Static, so every LocalizeXamls instance returns the same object from Res.
        /// </summary>
        private static readonly Localization.StringsToTranslate _res = new Localization.StringsToTranslate();

        public LocalizeXamls()
        {
            LoadCurrentCulture();
        }

        public void LoadCurrentCulture()
        {
            Localization.StringsToTranslate.Culture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
        }

        public Localization.StringsToTranslate Res
        {
            get { return _res; }
        }
    }
}
