/*
 * Fills a TextBlock with a font icon parsed from a string and returns the TextBlock's Tag as the
 * bound value. values[0] is the TextBlock and values[1] the icon description.
 */
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.MultiValueConverters
{
  public class FontIconSelfConverter : IMultiValueConverter
  {
    #region Methods and Implement 

    #region Methods

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // A non-string second value, null included, makes the binding use its fallback value.
      if (!typeof(string).IsInstanceOfType(values[1]))
      {
        return DependencyProperty.UnsetValue;
      }

      var textBlock = values[0] as TextBlock;
      var s = (string) values[1];

      // A blank description or a missing TextBlock gives null and leaves the control untouched.
      if (string.IsNullOrWhiteSpace(s))
      {
        return null;
      }

      if (null == textBlock)
      {
        return null;
      }

      var model = FontIconModelHelper.BuildModelFromString(s);
      if (null != model)
      {
        // Sets the glyph, font and colour directly on the TextBlock as a side effect; a string
        // that yields no model leaves the control unchanged.
        textBlock.Text = model.Code;
        textBlock.FontFamily = new(model.Font);
        textBlock.Foreground = StyleHelper.GetSolidColorBrushFromHexValue(model.IconHexColor);
      }

      // The Tag is returned in every case once the checks above pass, so the bound property gets
      // whatever the TextBlock carries there.
      return textBlock.Tag;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
      throw new NotImplementedException();

    #endregion

    #endregion
  }
}
