/*
 * Translates a column keyword into localized display text by mapping it through Dictionary to a
 * resource key and localizing that key. Unknown keywords are logged and shown as they are, null
 * stays null, and non-string values pass through unchanged.
 */
using GalmeVo.WPF.Localization;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
    public class LanravanThemeItemRowTranslationConverter : IValueConverter
    {
        /// <summary>
        /// Keys are matched case-sensitively with the default comparer; because the property is
        /// settable, the map can be replaced from XAML.
        /// </summary>
        public Dictionary<string, string> Dictionary { get; set; } = new() { { "Document", "LanravanThemeItemRow_Document" }, { "Theme", "LanravanThemeItemRow_Theme" }, { "Type", "LanravanThemeItemRow_Type" }
                                                                       , { "Public", "LanravanThemeItemRow_Public" }, { "ResourceId", "LanravanThemeItemRow_ResourceId" }, { "Description", "LanravanThemeItemRow_Description" }
                                                                       , { "ReadCount", "ReadCount" }, { "WrittenCount", "WrittenCount" }, { "User", "User" }, { "LastModified", "LastModified" } };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning null here skips both the lookup and the log.
            if (value == null)
            {
                return null;
            }

            if (value is string keyword)
            {
                if (Dictionary.ContainsKey(keyword) == true)
                {
                    return Dictionary[keyword].GetLocalized();
                }
                else
                {
                    // After logging, control falls through to return the raw keyword, so the UI
                    // shows the untranslated key.
                    Logger.LogError("Developer error: Translation dictionary Dictionary does not contain string: " + keyword);
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
