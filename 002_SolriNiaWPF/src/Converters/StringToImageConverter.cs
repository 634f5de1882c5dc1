/*
 * Turns an image file name into a bitmap from the relative Images folder.
 */
using PrinoVia.Helpers;
using System;
using System.Windows.Data;

namespace SolriNia.WPF.Converters
{
    public class StringToImageConverter : System.Windows.Data.IValueConverter
    {
        private string imagePath;

        public StringToImageConverter()
        {
            this.imagePath = $@"\Images\";
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value is appended as text, so "a.png" becomes the relative URI
            // "\Images\a.png"; a new bitmap is created on each call.
            return new System.Windows.Media.Imaging.BitmapImage(new Uri(imagePath + value, UriKind.Relative));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
