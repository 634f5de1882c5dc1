/*
 * Localizes EStarSubsetElementSpec values, either one member or a whole sequence of them. A single
 * member is looked up in the key dictionary and localized. A sequence becomes a new
 * ObservableCollection of localized strings, which is also stored in the public field. Unknown
 * members are logged; in a sequence they fall back to their enum name.
 */
using GalmeVo.WPF.Localization;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
  public class EStarSubsetElementSpecTranslationConverter : IValueConverter
  {
    #region Fields and Properties 

    /// <summary>
    /// Resource keys per member; XAML may swap this dictionary, and members left out are logged at
    /// conversion time.
    /// </summary>
    public Dictionary<EStarSubsetElementSpec, string> Dictionary { get; set; } =
      new()
      {
        {EStarSubsetElementSpec.Self, "EStarSubsetElementSpec.Self"},
        {EStarSubsetElementSpec.Children, "EStarSubsetElementSpec.Children"},
        {EStarSubsetElementSpec.SelfAndChildren, "EStarSubsetElementSpec.SelfAndChildren"},
        {EStarSubsetElementSpec.Descendants, "EStarSubsetElementSpec.Descendants"},
        {EStarSubsetElementSpec.SelfAndDescendants, "EStarSubsetElementSpec.SelfAndDescendants"},
        {EStarSubsetElementSpec.RangeFirst, "EStarSubsetElementSpec.RangeFirst"},
        {EStarSubsetElementSpec.RangeLast, "EStarSubsetElementSpec.RangeLast"},
        {EStarSubsetElementSpec.DimLevel, "EStarSubsetElementSpec.DimLevel"},
        {EStarSubsetElementSpec.DimAllMems, "EStarSubsetElementSpec.DimAllMems"}
      };

    /// <summary>
    /// Holds the latest result. Every collection conversion creates a new list,
    /// so each target bound through this instance keeps its own result.
    /// </summary>
    public ObservableCollection<string> EStarSubsetElementSpecsTranslated = new();

    #endregion

    #region Methods and Implement 

    #region Methods

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
      {
        return null;
      }

      if (value is EStarSubsetElementSpec e)
      {
        if (Dictionary.ContainsKey(e))
        {
          // Single member found: the localized string is returned and the collection path is
          // skipped.
          return Dictionary[e].GetLocalized();
        }

        // A single member is not an IEnumerable, so after logging it falls through and the method
        // returns null.
        Logger.LogError($"Developer error: Translation dictionary {nameof(Dictionary)} does not contain Enum: {e}");
      }

      // Anything that is neither a member nor a sequence of members, such as a list of another
      // enum, yields null.
      if (value is not IEnumerable<EStarSubsetElementSpec> lanravanEnumDescriptions)
      {
        return null;
      }

      // Replaced rather than cleared, so a list already handed to an earlier binding is never
      // changed by later calls.
      EStarSubsetElementSpecsTranslated = new();

      foreach (var description in lanravanEnumDescriptions)
      {
        var retval = "";

        if (Dictionary.ContainsKey(description))
        {
          retval = Dictionary[description].GetLocalized();
        }
        else
        {
          // Falls back to the enum name so the list keeps one entry per input item and the
          // positions still line up.
          retval = description.ToString();
          Logger.LogError($"Developer error: Translation dictionary {nameof(Dictionary)} does not contain Enum: {description}");
        }

        EStarSubsetElementSpecsTranslated.Add(retval);
      }

      return EStarSubsetElementSpecsTranslated;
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
