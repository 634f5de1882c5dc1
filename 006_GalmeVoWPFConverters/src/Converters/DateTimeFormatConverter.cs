using System;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
  public class DateTimeFormatConverter : IValueConverter
  {
    #region Methods and Implement 

    /// <summary>
    /// Shows a date as date and short time of the binding's culture, or in the format the
    /// converter parameter names; any other value passes through.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
      value is DateTime dateTime ? dateTime.ToString(parameter as string ?? "g", culture) : value;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
      value is string text && DateTime.TryParse(text, culture, DateTimeStyles.None, out var dateTime) ? dateTime : value;

    #endregion
  }
}
