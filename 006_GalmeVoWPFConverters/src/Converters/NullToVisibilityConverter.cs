/*
 * Shows an element when the bound value is null and collapses it otherwise; IsReverted swaps the
 * result, giving Visible for any non-null value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace GalmeVo.WPF.Converters.Converters
{
    public class NullToVisibilityConverter : IValueConverter
    {
        public bool IsReverted { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility output = Visibility.Collapsed;

            if (value == null)
            {
                output = Visibility.Visible;
            }

            // The flip runs after the null test; for example, a non-null value first gets
            // Collapsed, then becomes Visible when reverted.
            if (IsReverted)
            {
                if (output == Visibility.Collapsed)
                {
                    output = Visibility.Visible;
                }
                else if (output == Visibility.Visible)
                {
                    output = Visibility.Collapsed;
                }
            }

            return output;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
