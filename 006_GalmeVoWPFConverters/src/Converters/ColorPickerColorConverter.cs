/*
 * Turns a colour-picker string into a SolidColorBrush; there is no reverse conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace GalmeVo.WPF.Converters.Converters
{
  public class ColorPickerColorConverter : IValueConverter
  {
    #region Methods and Implement 

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Only the first line is read, split on '-' into alpha, red, green, blue, so "255-0-128-64"
      // becomes A=255, R=0, G=128, B=64. A missing part or one outside 0–255 throws.
      var argb = ((string) value).Split('\n')[0].Split('-');

      return new SolidColorBrush(
        Color.FromArgb(
          System.Convert.ToByte(argb[0]),
          System.Convert.ToByte(argb[1]),
          System.Convert.ToByte(argb[2]),
          System.Convert.ToByte(argb[3])));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
      throw new NotImplementedException();

    #endregion
  }
}
