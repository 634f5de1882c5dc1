/*
 * Localizes the bound value's string form and can upper-case its first character; null input
 * returns null, and conversion is one-way.
 */
using GalmeVo.WPF.Localization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
    public class TranslationConverter : IValueConverter
    {
        public bool CapitalizeFirstLetter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string convertedValue = value?.ToString().GetLocalized();
            
            if(CapitalizeFirstLetter == true && string.IsNullOrEmpty(convertedValue) == false)
            {
                // Example: "file" becomes "File"; char.ToUpper uses the current culture, not the
                // converter's culture argument, and the range takes the rest of the string.
                convertedValue = char.ToUpper(convertedValue[0]) + convertedValue[1..];
            }
            
            return convertedValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
