/*
 * Maps an integer to Visibility: Collapsed when it equals ValueForCollapsing, Visible otherwise,
 * one-way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace GalmeVo.WPF.Converters.Converters
{
    public class IntToVisibilityCollapsedConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to 0, so unless it is set a zero count collapses the element.
        /// </summary>
        public int ValueForCollapsing { get; set; }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives an empty int? and hits the ArgumentException; a boxed non-int such as a
            // long throws InvalidCastException here instead.
            int? val = (int?)value;

            if (!val.HasValue) 
            {
                throw new ArgumentException("Value should be a number");
            }

            if (val.Value == ValueForCollapsing)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
