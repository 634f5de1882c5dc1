/*
 * Shows an EStarSubsetElementRestriction as localized text. Each enum member is looked up in a
 * settable dictionary of resource keys and the key is resolved through the localization extension.
 * A member missing from the dictionary is logged and passed through unchanged.
 */
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace GalmeVo.WPF.Converters.Converters
{
  public class EStarSubsetElementRestrictionTranslationConverter : IValueConverter
  {
    #region Properties

    /// <summary>
    /// Maps each member to a resource key; XAML can replace the whole dictionary, and any member
    /// left out is reported below.
    /// </summary>
    public Dictionary<EStarSubsetElementRestriction, string> Dictionary { get; set; } =
      new()
      {
        {EStarSubsetElementRestriction.Leaves, "EStarSubsetElementRestriction.Leaves"},
        {EStarSubsetElementRestriction.None, "EStarSubsetElementRestriction.None"},
        {EStarSubsetElementRestriction.NonLeaves, "EStarSubsetElementRestriction.NonLeaves"},
        {
          EStarSubsetElementRestriction.LeavesWithoutReferences,
          "EStarSubsetElementRestriction.LeavesWithoutReferences"
        }
      };

    #endregion

    #region Methods and Implement 

    #region Methods

    public object Convert(
      object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      // Null passes through, so an empty binding source shows nothing.
      if (value == null)
      {
        return null;
      }

      if (value is EStarSubsetElementRestriction e)
      {
        if (Dictionary.ContainsKey(e))
        {
          return Localization.ResourceExtensions.GetLocalized(Dictionary[e]);
        }

        // After logging, the raw enum value is returned so the binding still shows its name.
        Logger.LogError($"Developer error: Translation dictionary {nameof(Dictionary)} does not contain Enum: {e}");
      }

      // Values of any other type are also handed back untouched.
      return value;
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
