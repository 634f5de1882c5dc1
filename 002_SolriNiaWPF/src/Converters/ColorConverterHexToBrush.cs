/*
 * WPF binding converter that turns a "#AARRGGBB" string into a solid brush; converting back gives
 * null.
 */
using PrinoVia.Helpers;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace SolriNia.WPF.Converters
{
    public class ColorConverterHexToBrush : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            {
                string s = (string)value;
                // Index 0 is skipped and each pair is read as hex: "#FF00FF00" gives an opaque
                // green, while a string shorter than nine characters makes Substring throw.
                byte alpha = System.Convert.ToByte(s.Substring(1, 2), 16);
                byte red = System.Convert.ToByte(s.Substring(3, 2), 16);
                byte green = System.Convert.ToByte(s.Substring(5, 2), 16);
                byte blue = System.Convert.ToByte(s.Substring(7, 2), 16);
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(alpha, red, green, blue));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
