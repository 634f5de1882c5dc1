/*
 * Lets a binding move between an ArgbColor value and a SolidColorBrush, handing both directions to
 * StyleHelper.
 */
using GalmeVo.WPF.StaticHelpers;
using CalvoVia.Appearance;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace GalmeVo.WPF.Converters.Converters
{
  public class ArgbColorToSolidColorBrushConverter : IValueConverter
  {
    #region Methods and Implement 

    /// <summary>
    /// The value is cast without a type check, so a source that is not an ArgbColor throws instead
    /// of falling back.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
      StyleHelper.SolidColorBrushFromArgbColor((ArgbColor) value);

    /// <summary>
    /// Expects the target to hold a SolidColorBrush; any other brush type fails the cast.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
      StyleHelper.GetArgbColorFromBrush((SolidColorBrush) value);

    #endregion
  }
}
