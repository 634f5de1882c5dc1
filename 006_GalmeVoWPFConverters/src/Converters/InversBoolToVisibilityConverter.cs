/*
 * Turns a bool into Visibility, inverting it by default so true collapses the element and false
 * shows it.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace GalmeVo.WPF.Converters.Converters
{
    public class InversBoolToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to true; set it to false for a plain true-to-Visible mapping.
        /// </summary>
        public bool IsReverted { get; set; } = true;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool counts as false, so with the default inversion it yields
            // Visible.
            bool val = value is bool b ? b : false;

            if (IsReverted)
            {
                val = !val;
            }

            return val ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility v;

            // ConvertBack accepts only a Visibility; any other value, including null, throws
            // ArgumentException.
            if (value is Visibility visibility)
            {
                v = visibility;
            }
            else
            {
                throw new ArgumentException("Value should be type of Visibility");
            }

            if (!IsReverted)
            {
                return v;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }
    }
}
