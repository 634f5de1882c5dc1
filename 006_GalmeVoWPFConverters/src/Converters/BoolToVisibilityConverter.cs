/*
 * Maps a bool to Visible or Collapsed, and IsReverted can flip the mapping.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
  public class BoolToVisibilityConverter : IValueConverter
  {
    #region Properties

    /// <summary>
    /// When true, false shows the content and true collapses it.
    /// </summary>
    public bool IsReverted { get; set; }

    #endregion

    #region Methods and Implement 

    #region Methods

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Anything that is not a boxed true, including null, counts as false, so it yields Collapsed
      // unless IsReverted is set.
      var showContent = value is bool && (bool) value;

      if (IsReverted)
      {
        showContent = !showContent;
      }

      return showContent
               ? Visibility.Visible
               : Visibility.Collapsed;
    }

    public object ConvertBack(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // Only a Visibility is accepted on the way back; any other value throws.
      if (value is not Visibility visibility)
      {
        throw new ArgumentException("Value should be type of Visibility");
      }

      if (!IsReverted)
      {
        return visibility;
      }

      return Visibility.Collapsed;
    }

    #endregion

    #endregion
  }
}
