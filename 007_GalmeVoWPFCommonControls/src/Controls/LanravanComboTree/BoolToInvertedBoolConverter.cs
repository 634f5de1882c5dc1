/*
 * A value converter that negates a bool; any non-bool input, null included, converts to false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.CommonControls.Controls.LanravanComboTree
{
    public class BoolToInvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return !((bool)value);
            }
            else
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back always throws, so only one-way bindings can use this converter.
            throw new NotImplementedException("ConvertBack() of BoolToInvertedBoolConverter is not implemented");
        }
    }
}
