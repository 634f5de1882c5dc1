/*
 * Ignores the bound value and always gives the same table icon from the relative Images folder.
 */
using PrinoVia.Helpers;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SolriNia.WPF.Converters
{
    public class MapDefinitionFileImageConvertor : System.Windows.Data.IValueConverter
    {

        private string imagePath;

        public MapDefinitionFileImageConvertor()
        {
            // Relative folder prefix that the fixed file name is appended to.
            this.imagePath = $@"\Images\";
        }
        public object Convert(object value, System.Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // A new bitmap is created on every call, pointing at the same relative URI.
            return new BitmapImage(new Uri((imagePath + "table-25.png"), UriKind.Relative));
        }

        public object ConvertBack(object value, System.Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
