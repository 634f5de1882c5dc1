using CalvoVia.Functions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
    /// <summary>
    /// Shows an enum value by its first declared name, not by whichever alias ToString picks; any
    /// other value is passed through.
    /// </summary>
    public class EnumFirstNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum e ? EnumUtils.FirstName(e) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
