/*
 * Looks up localized strings from the StringsToTranslate resources through one shared
 * ResourceManager. It also gives fixed labels to abstract elements, finds a cube matching a
 * result, and wraps these lookups in services that switch the resource culture or delegate string
 * requests.
 */
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using System.Resources;

namespace GalmeVo.WPF.Localization
{
    public static class ResourceExtensions
    {
        /// <summary>
        /// The base name must match the resources embedded in the assembly that holds
        /// StringsToTranslate, or lookups find nothing.
        /// </summary>
        private static readonly ResourceManager? rm = new("GalmeVo.WPF.Localization.Localization.StringsToTranslate", typeof(Localization.StringsToTranslate).Assembly);

        public static string GetLocalized(this string resourceKey)
        {
            // Only the exact key "Cancel" is remapped to "cancel"; every other key is looked up as
            // given.
            if (resourceKey != null && (!string.IsNullOrEmpty(resourceKey)) && resourceKey.Equals("Cancel"))
            {
                resourceKey = "cancel";
            }
            var result = Localization.LocalizationFuncs.GetTs(rm, resourceKey);

            // A missing text shows as the key prefixed with "!", e.g. "Foo" becomes "!Foo",
            // instead of an empty string.
            if (string.IsNullOrEmpty(result))
            {
                return "!" + resourceKey;
            }

            return result;
        }

        /// <summary>
        /// These overloads return whatever GetTs yields, without the "!" fallback used by
        /// GetLocalized.
        /// </summary>
        public static string GetTs(string textIn)
        {
            return Localization.LocalizationFuncs.GetTs(rm, textIn);
        }

        public static string GetTs(this string resTextIn, string textIn)
        {
            return Localization.LocalizationFuncs.GetTs(rm, resTextIn, textIn);
        }

        public static string GetTs(string resTextIn, bool cutSpacesAndMoreIn)
        {
            return Localization.LocalizationFuncs.GetTs(rm, resTextIn, cutSpacesAndMoreIn);
        }

        /// <summary>
        /// Abstract elements of the current-period, local-currency, current-year and current-week
        /// dimension types get a fixed localized label; all others return their own Caption.
        /// </summary>
        public static string GetLocalized(this StarElement pmStarElement)
        {
            if (pmStarElement.isAbstract)
            {
                if (pmStarElement.Dim.Type == EStarDimType.CurrentPeriod)
                {
                    return GetLocalized("CurrentPeriod");
                }
                else if (pmStarElement.Dim.Type == EStarDimType.LocalCurrency)
                {
                    return GetLocalized("LocalCurrency");
                }
                else if (pmStarElement.Dim.Type == EStarDimType.CurrentYear)
                {
                    return GetLocalized("CurrentYear");
                }
                else if (pmStarElement.Dim.Type == EStarDimType.CurrentWeek)
                {
                    return GetLocalized("CurrentWeek");
                }
            }

            return pmStarElement.Caption;
        }

        /// <summary>
        /// Scans AllStarCubes in order and returns the first cube whose ID and database caption
        /// both match the result; null when none matches.
        /// </summary>
        public static StarCube GetCube(this IStarHelper pmStarHelper, AllPowerResult pmAllPowerResult)
        {
            StarCube result = null!;
            foreach (var item in pmStarHelper.AllStarCubes)
            {
                if (item.CubeId.ID == pmAllPowerResult.CubeID && item.CubeId.DatabaseCaption == pmAllPowerResult.StarDataset.DatabaseName)
                {
                    result = item;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// The resources changer is needed in the Syntax Editor
    /// </summary>
    public class ResourceLanguageChangerService : IResourceLanguageChangerService
    {
        /// <summary>
        /// Both resource classes get the same culture, so the syntax editor's strings switch
        /// together with the main strings; a name CultureInfo rejects throws before either culture
        /// changes.
        /// </summary>
        public void ChangeResourceLanguage(string cultureName)
        {
            var newCulture = new System.Globalization.CultureInfo(cultureName);
            GalmeVo.WPF.Localization.Localization.StringsToTranslate.Culture = newCulture;
            GalmeVo.WPF.Localization.LocalizationSyntaxEditor.StringsToTranslate.Culture = newCulture;
        }
    }

    public class ResourceService : IResourcesService
    {
        /// <summary>
        /// Goes through the extension method, so a missing key comes back prefixed with "!".
        /// </summary>
        public string GetLocalized(string res)
        {
            return res.GetLocalized();
        }

        public string GetTs(string resTextIn, string textIn)
        {
            return ResourceExtensions.GetTs(resTextIn, textIn);
        }

        public string GetTs(string resTextIn, bool cutSpacesAndMoreIn)
        {
            return ResourceExtensions.GetTs(resTextIn, cutSpacesAndMoreIn);
        }
    }
}
