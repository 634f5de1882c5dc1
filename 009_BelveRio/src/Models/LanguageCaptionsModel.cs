namespace TalveTroLanguage
{
    /// <summary>
    /// One login language with the caption of a new item in that language.
    /// </summary>
    public class LanguageCaptionsModel
    {
        public LanguageCaptionsModel(string languageCode, string languageCaption, string translationText)
        {
            LanguageCode = languageCode;
            LanguageCaption = languageCaption;
            TranslationText = translationText;
        }

        public string LanguageCode { get; }

        public string LanguageCaption { get; }

        public string TranslationText { get; set; }
    }
}
