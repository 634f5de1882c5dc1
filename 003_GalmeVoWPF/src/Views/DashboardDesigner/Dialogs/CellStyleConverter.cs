/*
 * Maps a role string to a color name for cell styling, with YellowGreen for any other value; it
 * converts one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;


namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    public class CellStyleConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            // A value that is not a string becomes null and so falls through to YellowGreen.
            var role = value as string;
            if (role == "SoftwareEngineer")
            {
                return "CadetBlue";
            }
            else if (role == "SalesRepresentative")
            {
                return "OrangeRed";
            }

            return "YellowGreen";
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported and throws.
            throw new NotImplementedException();
        }
    }
}
