/*
 * Converts a bound value to true only when it is a string that is not blank. For example, "x"
 * gives true, while "  ", null or 5 give false. A target type other than bool throws
 * InvalidOperationException. ConvertBack returns the value unchanged, or an empty string for null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.CommonControls.Helpers{
    public class ViewModelSelectedValueToBool : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                if (targetType != typeof(bool)) {
                    throw new InvalidOperationException("The target must be a boolean");
                }

                string stringValue = value is string? value.ToString() : null; 
                return value is string && !string.IsNullOrWhiteSpace(stringValue);
            } catch (Exception) {
                
                throw;
            }
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                return value ?? "";
            } catch (Exception) {
                throw;
            }
            
        }
    }
}
