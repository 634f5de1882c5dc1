namespace GalmeVo.WPF.StaticHelpers
{
    using System;
    using CalvoVia.Controls;

    public static class LanguagePresHelper
    {
        /// <summary>
        /// we need this static functions because in the constructor the Pres objects Content/Text is already set and we do not want it to be overwritten.
        /// therefore this is called from within the constructors of the Pres Objects.
        /// </summary>
        /// <param name="defaultText"></param>
        /// <param name="presBaseObj"></param>
        /// <returns></returns>
        public static string SetLanguageOnCreation(string defaultText, PresBaseObj presBaseObj)
        {
            if (presBaseObj?.Captions == null)
            {
                return defaultText;
            }

            string result = "";
            try
            {
                // An entry that is null is treated like an empty one below and gives the default
                // text.
                result = CalvoVia.Project.ProjectGloableSettings.LanguageIndex >= 0 && presBaseObj.Captions.Length > CalvoVia.Project.ProjectGloableSettings.LanguageIndex ? presBaseObj.Captions[CalvoVia.Project.ProjectGloableSettings.LanguageIndex] : "";
            }
            catch (Exception)
            {
            }

            if (string.IsNullOrEmpty(result))
            {
                return defaultText;
            }

            return result;
        }
    }
}
