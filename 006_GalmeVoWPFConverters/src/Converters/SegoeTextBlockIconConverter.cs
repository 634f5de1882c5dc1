/*
 * Builds a new centered TextBlock in the Segoe MDL2 Assets icon font, size 15, whose text is the
 * bound glyph string, so a binding can produce an icon element from a string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace GalmeVo.WPF.Converters.Converters
{
    public class SegoeTextBlockIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value throws InvalidCastException on this cast; null passes the cast
            // and then fails the whitespace check with ArgumentException.
            string stringIn = (string)value;
            if (string.IsNullOrWhiteSpace(stringIn)) { throw new ArgumentException("StringToImageConverter: Value should be not empty or whitespace"); }

            TextBlock tbIcon = new()
            {
                FontFamily = new FontFamily("Segoe MDL2 Assets"),
                FontSize = 15,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Text = stringIn,
            };
            return tbIcon;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null!;
        }
    }
}
