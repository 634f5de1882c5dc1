/*
 * Decides whether a tree node should be expanded. It compares the node's StarElement level with a
 * threshold level from the second bound value, and answers true only when the element sits above
 * that depth.
 */
using CalvoVia.MetaInfos;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
  public class CaptionToExpandConverterWithParameter : IMultiValueConverter
  {
    #region Methods and Implement 

    #region Methods

    /// <summary>
    /// values[0] is either a TreeViewItem whose DataContext is a StarElement, or the StarElement
    /// itself; values[1] is the threshold.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      StarElement elem = null;

      if (values[0] is TreeViewItem item)
      {
        elem = item.DataContext as StarElement;
      }
      else if (values[0] is StarElement starElement)
      {
        elem = starElement;
      }

      if (null != elem)
      {
        // Stays 0 when the threshold is null, of another type or not parseable; 0 expands only
        // elements with a negative Lvl.
        var level = 0;

        // Reading values[1] also happens inside this try, so a missing second value is swallowed
        // like a parse failure.
        try
        {
          if (null != values[1])
          {
            if (values[1] is int i)
            {
              level = i;
            }
            else if (values[1] is string s)
            {
              level = int.Parse(s);
            }
          }
        }
        catch
        {
          // ignored
        }

        // Example: Lvl 1 and threshold "3" give true; Lvl 3 and threshold 3 give false.
        if (elem.Lvl < level && level >= 0)
        {
          return true;
        }
      }

      return false;
    }

    public object[] ConvertBack(
      object value,
      Type[] targetTypes,
      object parameter,
      CultureInfo culture) => throw new NotImplementedException();

    #endregion

    #endregion
  }
}
