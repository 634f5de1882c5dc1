/*
 * Turns a "#AARRGGBB" string into a solid brush by reading four two-digit hex pairs after the
 * leading character.
 */
using PrinoVia.Helpers;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace SolriNia.WPF.Converters
{
    public class ColorConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Only this string-language overload parses; it is not the CultureInfo signature that WPF
        /// bindings call through the interface.
        /// </summary>
        public object Convert(object pmValue, Type pmTargetType, object pmParameter, string pmLanguage)
        {
            string s = (string)pmValue;
            // Example: "#80FF0000" gives alpha 128, red 255, green 0, blue 0, a half-transparent
            // red; strings shorter than nine characters make Substring throw.
            byte alpha = System.Convert.ToByte(s.Substring(1, 2), 16);
            byte red = System.Convert.ToByte(s.Substring(3, 2), 16);
            byte green = System.Convert.ToByte(s.Substring(5, 2), 16);
            byte blue = System.Convert.ToByte(s.Substring(7, 2), 16);
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(alpha, red, green, blue));
        }

        /// <summary>
        /// The interface's CultureInfo overloads throw NotImplementedException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
