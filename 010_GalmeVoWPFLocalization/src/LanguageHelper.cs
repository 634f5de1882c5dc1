/*
 * Holds process-wide static state for the UI language, the caption language index and the number
 * format, and uses that state to pick translated captions for cubes, slicer buttons, dimensions
 * and elements. A language or culture passed in as an argument takes precedence over the one set
 * in normal flow. Caption lookups read entry LanguageIndex from each caption list and fall back to
 * the existing or default caption when the list is null, too short or holds an empty string. The
 * dimension and element helpers change the caption on the objects passed in rather than on copies.
 */
using CalvoVia;
using CalvoVia.MetaInfos;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace GalmeVo.WPF.Localization
{
    public static class LanguageHelper
    {
        /// <summary>
        /// Null until SetArgumentCultureNumberFormat or SetHideThousandSeparator(false) assigns it,
        /// so SetHideThousandSeparator(true) relies on one of those having run first.
        /// </summary>
        public static NumberFormatInfo NumberFormatInfo;
        public static CultureInfo CultureInfo;
        /// <summary>
        /// Only SetArgumentCultureNumberFormat sets this, and nothing in this class sets it back to
        /// false.
        /// </summary>
        public static bool NumberFormatInfoIsSet = false;

        public static string Language { get; set; }
        /// <summary>
        /// Once non-null, this wins over Language in both SetLanguage and GetLanguage.
        /// </summary>
        public static string ArgumentLanguage { get; set; }
        public static string ArgumentCultureNumberFormat { get; set; }

        /// <summary>
        /// Position read from every caption list in the index-based lookups here;
        /// SetMetaInfosLanguageIndex is the only method in this class that assigns it.
        /// </summary>
        public static int LanguageIndex { get; set; }
        public static int ArgumentLanguageIndex { get; set; }

        /// <summary>
        /// If an argument language exists, pmLanguage is ignored and Language takes the argument
        /// value instead.
        /// </summary>
        public static void SetLanguage(string pmLanguage)
        {
            if (ArgumentLanguage != null)
            {
                Language = ArgumentLanguage;
                return;
            }
            Language = pmLanguage;
        }

        public static void SetMetaInfosLanguageIndex(int pmLanguageIndex)
        {
            LanguageIndex = pmLanguageIndex;
        }

        /// <summary>
        /// Writes to the project-wide settings, not to LanguageIndex, so the caption lookups in
        /// this class do not see this value; the maximum defaults to 0.
        /// </summary>
        public static void SetDashboardLanguageIndex(int pmLanguageIndex, int pmMaxLanguageIndex = 0)
        {
            CalvoVia.Project.ProjectGloableSettings.LanguageIndex = pmLanguageIndex;
            CalvoVia.Project.ProjectGloableSettings.MaxLanguageIndex = pmMaxLanguageIndex;
        }

        public static void SetArgumentGuiLangauge(string pmArgumentLangauge)
        {
            ArgumentLanguage = pmArgumentLangauge;
        }

        /// <summary>
        /// ArgumentCultureNumberFormat is stored before the CultureInfo constructor runs, so a name
        /// the constructor rejects leaves the new name stored while CultureInfo, NumberFormatInfo
        /// and the flag keep their old values.
        /// </summary>
        public static void SetArgumentCultureNumberFormat(string pmArgumentCultureNumberFormat)
        {
            ArgumentCultureNumberFormat = pmArgumentCultureNumberFormat;
            CultureInfo = new CultureInfo(ArgumentCultureNumberFormat);
            NumberFormatInfo = CultureInfo.NumberFormat;
            NumberFormatInfoIsSet = true;
        }

        public static void SetHideThousandSeparator(bool hideThousandSeparator)
        {
            if (hideThousandSeparator == true)
            {
                // With an empty group separator, formatting 1234567 with a group-separated format
                // prints no separators between the digit groups.
                NumberFormatInfo.NumberGroupSeparator = "";
            }
            else
            {
                // Without an argument culture, the culture is rebuilt from the current language;
                // with one, the CultureInfo already held is reused.
                if (ArgumentCultureNumberFormat == null)
                {
                    CultureInfo = new CultureInfo(GetLanguage());
                }

                NumberFormatInfo = CultureInfo.NumberFormat;
            }
        }

        /// <summary>
        /// Same precedence as SetLanguage: the argument language, else Language.
        /// </summary>
        public static string GetLanguage()
        {
            return ArgumentLanguage ?? Language;
        }

        #region Cube
        /// <summary>
        /// Example: with LanguageIndex 1, ["Sales","Umsatz"] gives "Umsatz", while ["Sales",""],
        /// ["Sales"] or null give defaultCaption.
        /// </summary>
        public static string GetCaptionFromIndex(List<string> captions, string defaultCaption)
        {
            if ((captions != null) && (captions.Count > LanguageIndex))
            {
                string translatedCaption = captions[LanguageIndex];
                return translatedCaption != "" ? translatedCaption : defaultCaption;
            }
            return defaultCaption;
        }

        public static string GetCubeCaption(this List<string> captions, string defaultCaption)
        {
            return GetCaptionFromIndex(captions, defaultCaption);
        }

        public static string GetSlicerButtonCaption(List<string> captions, string defaultCaption)
        {
            return GetCaptionFromIndex(captions, defaultCaption);
        }
        #endregion

        #region TableHeaderTranslation
        /// <summary>
        /// Always returns defaultCaption; the only extra effect is a message box when a non-null
        /// but empty array is passed, and null shows nothing.
        /// </summary>
        public static string GetTableHeaderTranslation(string[] captionTranslations, string defaultCaption)
        {
            if (captionTranslations != null && captionTranslations.Length == 0)
            {
                MessageBox.Show("Captions need to be added for this table");
                return defaultCaption;
            }
            return defaultCaption;
        }
        #endregion

        #region Dimension

        /// <summary>
        /// Chooses the entry by language name, not by LanguageIndex: "en-US" reads entry 2, "de-DE"
        /// entry 1 and any other language entry 0, so the list must be long enough for that
        /// position. Dimensions are changed in place and the same objects are collected, in order,
        /// into the new StarDims.
        /// </summary>
        public static StarDims GetDimensionsCaptions(StarDims dimensions)
        {
            StarDims translatedDimensions = new();

            foreach (StarDim dimension in dimensions)
                if (dimension.Captions != null)
                {
                    string translatedCaption;
                    switch (Language)
                    {
                        case "en-US":
                            translatedCaption = dimension.Captions[2];
                            break;
                        case "de-DE":
                            translatedCaption = dimension.Captions[1];
                            break;
                        default:
                            translatedCaption = dimension.Captions[0];
                            break;
                    }
                    if (translatedCaption != "")
                        dimension.Caption = translatedCaption;
                    translatedDimensions.Add(dimension);
                }
                else
                    translatedDimensions.Add(dimension);
            return translatedDimensions;
        }

        /// <summary>
        /// Like GetDimensionsCaptions but reads entry LanguageIndex, and skips the lookup when the
        /// list is too short instead of reading past it.
        /// </summary>
        public static StarDims GetDimensionsCaptionsFromIndex(StarDims dimensions)
        {
            StarDims translatedDimensions = new StarDims();

            foreach (StarDim dimension in dimensions)
                if ((dimension.Captions != null) && (dimension.Captions.Count > LanguageIndex))
                {
                    string translatedCaption = dimension.Captions[LanguageIndex];
                    if (translatedCaption != "")
                        dimension.Caption = translatedCaption;
                    translatedDimensions.Add(dimension);
                }
                else
                {
                    translatedDimensions.Add(dimension);
                }
            return translatedDimensions;
        }
        #endregion

        #region Element
        public static StarElement GetElementCaptions(StarElement pmStarElement)
        {

            return GetElementCaptionsFromIndex(pmStarElement);
        }

        public static StarElement GetElementCaptionsFromIndex(StarElement pmStarElement)
        {
            // This is the same object as the argument, so the caption change is seen by the
            // caller.
            StarElement translatedElement = pmStarElement;

            if ((pmStarElement.Captions != null) && (translatedElement.Captions != null) && (translatedElement.Captions.Count > LanguageIndex))
            {
                string translatedCaption = translatedElement.Captions[LanguageIndex];
                if (translatedCaption != "")
                {
                    translatedElement.Caption = translatedCaption;
                }
            }
            return translatedElement;
        }

        /// <summary>
        /// Duplicates are judged on the translated caption with exact string equality: for captions
        /// "A","B","A" the result holds the first two elements and pmDoubleStarElements holds "A".
        /// </summary>
        public static List<StarElement> GetElementCaptions(List<StarElement> pmStarElements, out List<string> pmDoubleStarElements)
        {
            List<StarElement> translatedStarElements = new();
            List<string> oldStarElements = new();
            pmDoubleStarElements = new();
            foreach (var element in pmStarElements)
            {
                var translatedElement = GetElementCaptionsFromIndex(element);
                if (oldStarElements.Contains(translatedElement.Caption) == false)
                {
                    oldStarElements.Add(translatedElement.Caption);
                    translatedStarElements.Add(translatedElement);
                }
                else
                {
                    pmDoubleStarElements.Add(translatedElement.Caption);
                }
            }
            return translatedStarElements;
        }
        #endregion
    }
}
