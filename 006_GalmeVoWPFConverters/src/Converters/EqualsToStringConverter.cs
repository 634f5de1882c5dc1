/*
 * Chooses between two configured strings depending on whether the bound value equals the converter
 * parameter, and can localize the choice.
 */
using GalmeVo.WPF.Localization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
  public class EqualsToStringConverter : IValueConverter
  {
    #region Properties

    /// <summary>
    /// May be a resource key instead of display text when Localize is true.
    /// </summary>
    public string StringIfEqual { get; set; }

    public string StringIfNotEqual { get; set; }

    public bool Localize { get; set; }

    #endregion

    #region Methods and Implement 

    #region Methods

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Uses the value's own Equals, so a null value always counts as not equal, and an int 1
      // against a XAML string parameter "1" is not equal either.
      var returnValue = (value?.Equals(parameter) ?? false) ? StringIfEqual : StringIfNotEqual;

      if (!Localize)
      {
        return returnValue;
      }

      // Treats the chosen string as a localization key, for example StringIfEqual "Yes" is
      // resolved through GetLocalized.
      return returnValue.GetLocalized();
    }

    public object ConvertBack(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture) => throw new NotImplementedException();

    #endregion

    #endregion
  }
}
