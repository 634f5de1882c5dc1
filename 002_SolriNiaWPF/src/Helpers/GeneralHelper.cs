/*
 * Fills WPF combo boxes with localized theme, analysis period, deviation, sorting and comparison
 * choices, and translates between those combo positions or captions and the analysis option enums,
 * mostly by using enum values as item indexes. Each fill method clears the box, adds captions in a
 * fixed order and then sets the selection from the current options, often through the matching
 * GetSelected method. ToolClickCumulationOptions reads a caption chosen in a box filled by
 * FillAnalysisItemsLocalized back into a period option. The chart helpers inspect a result's
 * ultimate rows or per-row deviant chart types to decide whether a chart mixes types, whether sums
 * should show and which type a row takes; they log any exception and fall back to false or
 * AutoDef. The rest reads file bytes, turns bytes into a frozen bitmap, builds the default
 * shape-file path and maps cell formats to unit labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using GalmeVo.WPF.Localization;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Themes;
using DataType = GalmeVo.WPF.Localization.DataType;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using FontFamily = System.Windows.Media.FontFamily;
using System.Reflection;

namespace SolriNia.WPF.Helpers
{
   /// <summary>
   /// Stateless static helpers: every method works only on its arguments, the localized resources
   /// and, for file and path work, the file system.
   /// </summary>
   public static class GeneralHelper
   {
      #region Base

      #region Themes

      /// <summary>
      /// Rebuilds the box from scratch so that a repeated call never doubles the entries. Each
      /// theme item carries its LanravanThemeItem as DataContext, so a handler can read the chosen
      /// theme back from the selected ComboBoxItem rather than from its caption.
      /// </summary>
      public static void FillComboBoxWithThemeItems(ComboBox pmComboBox, List<LanravanThemeItem> pmLThemes, string pmSelThemeId, bool pmShowInitItem = true)
      {
         if (pmComboBox.Items != null)
         {
            pmComboBox.Items.Clear();

            // The "----" placeholder goes in first and is selected, so it stays the selection
            // whenever pmSelThemeId is null or matches no theme.
            if (pmShowInitItem)
            {
               ComboBoxItem item = new ComboBoxItem();
               item.Content = "----";
               item.IsSelected = true;
               pmComboBox.Items.Add(item);
               pmComboBox.SelectedItem = item;
            }

            // fill combo, select theme from project, if exists
            foreach (LanravanThemeItem theme in pmLThemes)
            {
               ComboBoxItem item = new ComboBoxItem();
               item.DataContext = theme;
               item.Content = theme.Caption;

               pmComboBox.Items.Add(item);

               // A matching theme replaces the placeholder as the selection. If several themes
               // share the id, each later match overrides the earlier one, so the last match stays
               // selected.
               if (pmSelThemeId != null && theme.ResourceID.Equals(pmSelThemeId))
               {
                  item.IsSelected = true;
                  pmComboBox.SelectedItem = item;
               }
            }
         }
      }

      #endregion

      #region Comboboxes

      /// <summary>
      /// Überprüft ob ein Dim in der übergebenen Liste von ComboBoxen Settings vorhanden ist
      /// </summary>
      public static bool CheckDimFromComboElementSettings(StarDim pmDimIn, List<PresElementSetting> pmComboElementSettingsIn)
      {
         // Stays false for a null list, for an empty list and when no setting names the dimension.
         bool dimFound = false;
         if (pmComboElementSettingsIn != null)
         {
            foreach (PresElementSetting elementSetting in pmComboElementSettingsIn)
            {
               // Settings without a DimId cannot name a dimension and are skipped.
               if (elementSetting.DimId != null)
               {
                  CalvoVia.MetaInfos.DimId tempDimId = elementSetting.DimId;
                    // The first matching setting decides and the loop stops there: a match flagged
                    // DontShowCombo yields false even if a later setting for the same dimension
                    // would allow the combo.
                    if (pmDimIn.DimId.EqualsWoView(tempDimId))
                  {
                     dimFound = !elementSetting.DontShowCombo;
                     break;
                  }
               }
            }
         }

         return dimFound;
      }

      #endregion

      #region Analysis

      // ---------------------------------------------------------------------------
      //                              Analysis
      // ---------------------------------------------------------------------------

      public static int GetSelectedAnalysisScalingOption(StarAnalysisOptions.EScaleType pmScaleType)
      {
         // Units is the fallback, so any scale type missing from the switch below, such as Auto,
         // is shown as Units.
         int selectedOption = (int)CalvoVia.AllPower.StarAnalysisOptions.EAnalysisScalingOptions.Units;

         switch (pmScaleType)
         {
            case StarAnalysisOptions.EScaleType.None:
               selectedOption = (int)CalvoVia.AllPower.StarAnalysisOptions.EAnalysisScalingOptions.None;
               break;
            case StarAnalysisOptions.EScaleType.Thousand:
               selectedOption = (int)CalvoVia.AllPower.StarAnalysisOptions.EAnalysisScalingOptions.Thousand;
               break;
            case StarAnalysisOptions.EScaleType.Million:
               selectedOption = (int)CalvoVia.AllPower.StarAnalysisOptions.EAnalysisScalingOptions.Million;
               break;
            case StarAnalysisOptions.EScaleType.Milliard:
               selectedOption = (int)CalvoVia.AllPower.StarAnalysisOptions.EAnalysisScalingOptions.Milliard;
               break;
         }

         return selectedOption;
      }

      public static int GetSelectedAnalysisDecimalPlaces(StarAnalysisOptions pmAnalysisOptions, int pmMaxDecimal )
      {
         // A missing options object selects the None entry instead of throwing.
         if (pmAnalysisOptions == null)
         {
            return (int)CalvoVia.AllPower.StarAnalysisOptions.EAnalysisDecimalOptions.None;
         }

         //0 Ganze Zahl
         if (pmAnalysisOptions.Decimals < 0)
         {
            return (int)CalvoVia.AllPower.StarAnalysisOptions.EAnalysisDecimalOptions.None;
         }

        // Decimals above the allowed maximum are clamped to the last entry. Example with
        // pmMaxDecimal 4: Decimals 7 returns 5, Decimals 2 returns 3 and Decimals -1 returns the
        // None value.
        if (pmAnalysisOptions.Decimals > pmMaxDecimal)
         {
            return pmMaxDecimal+1;
         }


         // The result is shifted up by one, so Decimals 0 maps to 1 and never to the value
         // returned for null or negative input.
         return pmAnalysisOptions.Decimals + 1;

      }

      /// <summary>
      /// Reverses the localized captions back into a scale type. Tests run in order and the first
      /// caption equal to the string wins. A null string, or a caption from another language, falls
      /// through to None.
      /// </summary>
      public static StarAnalysisOptions.EScaleType GetEScaleTypeFromString(string pmScaleTypeAsString)
      {
         // Omit the CastToEnum-Extensionmethod ==> Doesn't work with the two enumvalues of type EScaleType which are named 'None' and 'One'!
         StarAnalysisOptions.EScaleType eEScaleType = StarAnalysisOptions.EScaleType.None;

         if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals(ResourceExtensions.GetLocalized(DataType.AnalysisScalingOptions.None)))
         {
            eEScaleType = StarAnalysisOptions.EScaleType.None;
         }
         else if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals(ResourceExtensions.GetLocalized(DataType.AnalysisScalingOptions.Auto)))
         {
            eEScaleType = StarAnalysisOptions.EScaleType.Auto;
         }
         else if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals(ResourceExtensions.GetLocalized(DataType.AnalysisScalingOptions.Thousand)))
         {
            eEScaleType = StarAnalysisOptions.EScaleType.Thousand;
         }
         else if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals(ResourceExtensions.GetLocalized(DataType.AnalysisScalingOptions.Million)))
         {
            eEScaleType = StarAnalysisOptions.EScaleType.Million;
         }
         else if (pmScaleTypeAsString != null && pmScaleTypeAsString.Equals(ResourceExtensions.GetLocalized(DataType.AnalysisScalingOptions.Milliard)))
         {
            eEScaleType = StarAnalysisOptions.EScaleType.Milliard;
         }

         return eEScaleType;
      }

      /// <summary>
      /// Unknown alignments, for example a justified value, fall back to Left, and the catch also
      /// answers Left so that the caller always gets a usable alignment.
      /// </summary>
      internal static System.Windows.TextAlignment GetHorizontalTextAlignmentFromHAlign(PresAppearance.HAlign pmHAlign)
      {
         try
         {
            switch (pmHAlign)
            {
               case PresAppearance.HAlign.Left:
                  return System.Windows.TextAlignment.Left;
               case PresAppearance.HAlign.Right:
                  return System.Windows.TextAlignment.Right;
               case PresAppearance.HAlign.Center:
                  return System.Windows.TextAlignment.Center;
               default:
                  return System.Windows.TextAlignment.Left;
            }
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return System.Windows.TextAlignment.Left;
         }
      }
      /// <summary>
      /// Only reacts to the control named "cmbAnalysis" with a selection. In every other case it
      /// returns false with the period option set to None. The out value is assigned on every path.
      /// </summary>
      internal static bool ToolClickCumulationOptions(ComboBox pmCmbAnalysis, string pmControlName, out StarAnalysisOptions.EPLanravanPeriodOption pmPeriodOption)
      {
         bool pmAnalysisPeriodChanged = false;
         StarAnalysisOptions.EPLanravanPeriodOption pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.None;

         // SelectedIndex -1 means no selection, so reading the item is skipped.
         if (pmControlName == "cmbAnalysis" && pmCmbAnalysis.SelectedIndex >= 0)
         {
            // The items must be plain strings, as FillAnalysisItemsLocalized adds them. Any other
            // item type makes this cast throw.
            string tmpString = (string)pmCmbAnalysis.SelectedItem;
            if (tmpString is not null)
            {
               // The rolling entries may carry a " (n)" suffix from FillAnalysisItemsLocalized.
               // Such a caption is matched by the localized name followed by that suffix.
               if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.None))))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.None;
               }
               else if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.Cumulation))))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Cumulate;
               }
               else if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.Average))))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Average;
               }
               else if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.RollingCumulation))) || tmpString.StartsWith(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.RollingCumulation)) + " (", StringComparison.Ordinal))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.MovingCum;
               }
               else if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.RollingAverage))) || tmpString.StartsWith(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.RollingAverage)) + " (", StringComparison.Ordinal))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.MovingAvg;
               }
               else if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.Decumulation))))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.Decumulate;
               }
               else if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.MonthlyCumulationOnDayPeriods))))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.MonthlyCumulationOnDayPeriods;
               }
               else if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.BusinessYearCumulation))))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.BusinessYearCumulation;
               }
               else if (tmpString.Equals(ResourceExtensions.GetLocalized(nameof(EAnalysisPeriodOptions.TotalYearsCumulation))))
               {
                  pmAnalysisPeriodOption = StarAnalysisOptions.EPLanravanPeriodOption.TotalYearsCumulation;
               }

            }
            // Reports a change whenever the analysis combo had a selection, even if the caption
            // matched no option and the out value stayed None.
            pmAnalysisPeriodChanged = true;
         }
         pmPeriodOption = pmAnalysisPeriodOption;
         return pmAnalysisPeriodChanged;
      }

      /// <summary>
      /// Rebuilds the period combo and selects the entry that matches pmAnalysisPeriodOptions. Any
      /// exception, including a null box, is logged and leaves the box as far as it was filled.
      /// </summary>
      internal static void FillAnalysisItemsLocalized(StarAnalysisOptions.EPLanravanPeriodOption pmAnalysisPeriodOptions, ComboBox pmComboBox, int movingCountIn = 0)
      {
         try
         {
            if (pmComboBox?.Items != null)
            {
               pmComboBox.Items.Clear();
               // Enum.GetNames returns the names ordered by value, and the values run 0 to 8
               // without gaps, so item position equals enum value. The selection code below relies
               // on that.
               var enumDataSource = Enum.GetNames(typeof(EAnalysisPeriodOptions));

               foreach (string strItem in enumDataSource)
               {
                  string strItemValue = ResourceExtensions.GetLocalized(strItem);

                  // With a positive moving count, the two rolling entries show it, for example
                  // "caption (3)" for a count of 3. ToolClickCumulationOptions accepts this
                  // suffixed form by prefix.
                  if (movingCountIn > 0)
                  {
                     var option = (EAnalysisPeriodOptions)Enum.Parse(typeof(EAnalysisPeriodOptions), strItem);
                     switch (option)
                     {
                        case EAnalysisPeriodOptions.RollingCumulation:
                        case EAnalysisPeriodOptions.RollingAverage:
                           strItemValue = string.Format("{0} ({1})", strItemValue, movingCountIn);
                           break;
                     }
                  }
                  pmComboBox.Items.Add(strItemValue);
               }

               // set selection
               int selectedOption = (int)EAnalysisPeriodOptions.None;

               // Maps the stored option to its combo position. An option not listed keeps position
               // 0, the None entry.
               switch (pmAnalysisPeriodOptions)
               {
                  case StarAnalysisOptions.EPLanravanPeriodOption.None:
                     selectedOption = (int)EAnalysisPeriodOptions.None;
                     break;
                  case StarAnalysisOptions.EPLanravanPeriodOption.Cumulate:
                     selectedOption = (int)EAnalysisPeriodOptions.Cumulation;
                     break;
                  case StarAnalysisOptions.EPLanravanPeriodOption.Average:
                     selectedOption = (int)EAnalysisPeriodOptions.Average;
                     break;
                  case StarAnalysisOptions.EPLanravanPeriodOption.MovingCum:
                     selectedOption = (int)EAnalysisPeriodOptions.RollingCumulation;
                     break;
                  case StarAnalysisOptions.EPLanravanPeriodOption.MovingAvg:
                     selectedOption = (int)EAnalysisPeriodOptions.RollingAverage;
                     break;
                  case StarAnalysisOptions.EPLanravanPeriodOption.Decumulate:
                     selectedOption = (int)EAnalysisPeriodOptions.Decumulation;
                     break;
                  case StarAnalysisOptions.EPLanravanPeriodOption.MonthlyCumulationOnDayPeriods:
                     selectedOption = (int)EAnalysisPeriodOptions.MonthlyCumulationOnDayPeriods;
                     break;
                  case StarAnalysisOptions.EPLanravanPeriodOption.BusinessYearCumulation:
                     selectedOption = (int)EAnalysisPeriodOptions.BusinessYearCumulation;
                     break;
                  case StarAnalysisOptions.EPLanravanPeriodOption.TotalYearsCumulation:
                     selectedOption = (int)EAnalysisPeriodOptions.TotalYearsCumulation;
                     break;
               }
               pmComboBox.SelectedIndex = selectedOption;
            }
         }
         catch (Exception ex)
         {
            Logger.LogError(ex);
         }
      }

      /// <summary>
      /// Adds one localized caption per deviation enum name in value order, so the item at each
      /// position matches the enum value used as SelectedIndex.
      /// </summary>
      public static void FillDeviationItemsLocalized(List<StarAnalysisOptions.EPLanravanDataOption> pmDataOptions, ComboBox pmComboBox)
      {
         if (pmComboBox.Items != null)
         {
            pmComboBox.Items.Clear();

            foreach (string strItem in Enum.GetNames(typeof(EAnalysisDeviationOptions)))
            {
               pmComboBox.Items.Add(ResourceExtensions.GetLocalized(strItem));
            }

            pmComboBox.SelectedIndex = GetSelectedAnalysisDeviationOption(pmDataOptions);
         }
      }

      /// <summary>
      /// Only one deviation is shown. If several flags are present, absolute beats percent and
      /// percent beats fulfillment. No flag gives None. pmDataOptions must not be null.
      /// </summary>
      public static int GetSelectedAnalysisDeviationOption(List<StarAnalysisOptions.EPLanravanDataOption> pmDataOptions)
      {
         int selectedOption = (int)EAnalysisDeviationOptions.None;

         if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DiffInAbs))
         {
            selectedOption = (int)EAnalysisDeviationOptions.DeviationAbsolute;
         }
         else if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.DiffInPercent))
         {
            selectedOption = (int)EAnalysisDeviationOptions.DeviationPercent;
         }
         else if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.FulFillPlanRate))
         {
            selectedOption = (int)EAnalysisDeviationOptions.FulFillment;
         }

         return selectedOption;
      }

      /// <summary>
      /// Returns null for a null path. File.Open with only a mode asks for read and write access
      /// without sharing, so a missing, read-only or locked file makes the call throw.
      /// </summary>
      internal static async Task<byte[]> ReadFromFileSystem(string filePath)
      {
         if (filePath is not null)
         {
            using (FileStream SourceStream = File.Open(filePath, FileMode.Open))
            {
               // The whole file is read into a buffer sized to its length in one ReadAsync call.
               byte[] result = new byte[SourceStream.Length];
               await SourceStream.ReadAsync(result, 0, (int)SourceStream.Length);
               return result;
            }
         }
         return null;
      }
      /// <summary>
      /// Row sorting follows a fixed precedence when several flags are set: absolute, then
      /// relative, then reverse, then alphabetical. No row flag gives None.
      /// </summary>
      public static int GetSelectedAnalysisSortRowOption(List<StarAnalysisOptions.EPLanravanDataOption> pmDataOptions)
      {
         int selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.None;

         if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortAbsOnRow))
         {
            selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.Size;
         }
         else if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortRelOnRow))
         {
            selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.RelativeSize;
         }
         else if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortRevOnRow))
         {
            selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.Reverse;
         }
         else if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortStrOnRow))
         {
            selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.Alphabetical;
         }

         return selectedOption;
      }

      /// <summary>
      /// Same precedence as for rows, applied to the column flags only, so row and column sorting
      /// can differ.
      /// </summary>
      public static int GetSelectedAnalysisSortColOption(List<StarAnalysisOptions.EPLanravanDataOption> pmDataOptions)
      {
         int selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.None;

         if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortAbsOnCol))
         {
            selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.Size;
         }
         else if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortRelOnCol))
         {
            selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.RelativeSize;
         }
         else if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortRevOnCol))
         {
            selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.Reverse;
         }
         else if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SortStrOnCol))
         {
            selectedOption = (int)CalvoVia.MetaInfos.EAnalysisSorting.Alphabetical;
         }

         return selectedOption;
      }

      /// <summary>
      /// pmIsCol picks which flag set decides the selection: the column flags for true, the row
      /// flags otherwise.
      /// </summary>
      public static void FillSortItemsLocalized(List<StarAnalysisOptions.EPLanravanDataOption> pmDataOptions, ComboBox pmCombo, bool pmIsCol = false)
      {
         if (pmCombo.Items != null)
         {
            pmCombo.Items.Clear();

            // Distinct keeps one entry per numeric value even if the enum has several names for
            // it, and EnumUtils.FirstName supplies the name that is localized.
            foreach (string strItem in Enum.GetValues<CalvoVia.MetaInfos.EAnalysisSorting>().Distinct().Select(CalvoVia.Functions.EnumUtils.FirstName))
            {
               pmCombo.Items.Add(ResourceExtensions.GetLocalized(strItem));
            }

            if (pmIsCol)
            {
               // The selection is the enum value cast to int. It lines up with the list only while
               // each distinct value equals its position in that list.
               pmCombo.SelectedIndex = GetSelectedAnalysisSortColOption(pmDataOptions);
            }
            else
            {
               pmCombo.SelectedIndex = GetSelectedAnalysisSortRowOption(pmDataOptions);
            }
         }
      }

      /// <summary>
      /// Same list as the overload above, but selects directly from a given sorting value instead
      /// of the data option flags.
      /// </summary>
      public static void FillSortItemsLocalized(CalvoVia.MetaInfos.EAnalysisSorting pmSortingOption, ComboBox pmCombo)
      {
         if (pmCombo.Items != null)
         {
            pmCombo.Items.Clear();

            foreach (string strItem in Enum.GetValues<CalvoVia.MetaInfos.EAnalysisSorting>().Distinct().Select(CalvoVia.Functions.EnumUtils.FirstName))
            {
               pmCombo.Items.Add(ResourceExtensions.GetLocalized(strItem));
            }

            pmCombo.SelectedIndex = (int)pmSortingOption;
         }
      }

      /// <summary>
      /// Uses ItemsSource instead of Items, so in WPF a box filled here cannot afterwards be
      /// cleared through Items.Clear, as the other fill methods do, until ItemsSource is reset.
      /// </summary>
      public static void FillComparisonItemsLocaliced(List<StarAnalysisOptions.EPLanravanDataOption> pmDataOptions, ComboBox pmComboBox, Button pmButton)
      {
         ToolTipService.SetToolTip(pmComboBox, ResourceExtensions.GetLocalized("ComparisonTypes"));

         List<string> strlst = new List<string>
         {
            ResourceExtensions.GetLocalized(DataType.ComparisonNone),
            ResourceExtensions.GetLocalized(DataType.ComparisonPreviousYear),
            ResourceExtensions.GetLocalized(DataType.ComparisonPreviousYearPlus),
            ResourceExtensions.GetLocalized(DataType.ComparisonPreviousPeriod),
            ResourceExtensions.GetLocalized(DataType.ComparisonScenario),
            ResourceExtensions.GetLocalized(DataType.ComparisonVIP)
         };

         pmComboBox.ItemsSource = strlst;
         // The button starts disabled and is enabled only for the comparison types that need more
         // input: previous year plus, scenario and VIP.
         pmButton.IsEnabled = false;

         // The flags are checked in list order, and the first one present sets the fixed index of
         // its caption and returns. With no comparison flag the None entry, index 0, is selected.
         if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.CompareToPreviousYear))
         {
            pmComboBox.SelectedIndex = 1;
            return;
         }

         if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.CompareToPreviousYearSameDate))
         {
            pmComboBox.SelectedIndex = 2;
            pmButton.IsEnabled = true;
            return;
         }

         if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.CompareToPreviousPeriod))
         {
            pmComboBox.SelectedIndex = 3;
            return;
         }

         if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.CompareScenario))
         {
            pmComboBox.SelectedIndex = 4;
            pmButton.IsEnabled = true;
            return;
         }

         if (pmDataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.CompareWithVIP))
         {
            pmComboBox.SelectedIndex = 5;
            pmButton.IsEnabled = true;
            return;
         }

         pmComboBox.SelectedIndex = 0;
      }

      #endregion

      #region General

      public static BitmapImage ConvertByteArrayToBitmapImage(byte[] imageData)
      {
         // Null or empty data yields null rather than an image.
         if (imageData == null || imageData.Length == 0)
         {
            return null;
         }
         else
         {
            var image = new BitmapImage();
            using (var mem = new MemoryStream(imageData))
            {
               mem.Position = 0;
               image.BeginInit();
               image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
               // OnLoad decodes the full image during EndInit, which is what allows the memory
               // stream to be disposed right after the using block.
               image.CacheOption = BitmapCacheOption.OnLoad;
               image.UriSource = null;
               image.StreamSource = mem;
               image.EndInit();
            }

            // Freezing makes the image read-only so it can be used from threads other than the one
            // that created it.
            image.Freeze();
            return image;
         }
      }

      #region Syncfusion

      /// <summary>
      /// Builds the path to the world shape file next to the running assembly. CodeBase is a URI,
      /// so its path part is unescaped before the directory is taken.
      /// </summary>
      public static string GetSycfusionDefaultMapUri()
      {
         UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
         string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));

         // The search is case-sensitive and finds the first "RUN" anywhere in the path, including
         // inside a longer folder name.
         int startIndex = path.IndexOf("RUN");

         if (startIndex == -1)
         {
            return path + "\\ShapeFiles\\world1.shp";
         }
         else
         {
            // Example: a directory of C:\dev\RUN\bin becomes
            // C:\dev\GalmeVo.WPF\ShapeFiles\world1.shp. Without "RUN" the shape file is expected
            // in a ShapeFiles folder under the assembly directory.
            return path.Substring(0, startIndex) + "GalmeVo.WPF\\ShapeFiles\\world1.shp";
         }
      }

      #endregion

      #region Chart

      /// <summary>
      /// True only when ultimate rows are in use and at least one of them sets its own chart type
      /// that is neither AutoDef nor the chart's main type. A null TempDataSource throws inside the
      /// try and ends as false.
      /// </summary>
      public static bool IsCombinationUltimateChart(CalvoVia.AllPower.AllPowerResult pmAllPowerResult)
      {
         try
         {
            bool isCombination = false;
            if (pmAllPowerResult.TempDataSource.UseUltimateRows == true)
            {
               for (int i = 0; i < pmAllPowerResult.TempDataSource.UltimateRows.Items.Count; i++)
               {
                  CalvoVia.AllPower.StarUltimateColRow ultiRow = pmAllPowerResult.TempDataSource.UltimateRows.Items[i];
                  if (ultiRow.GraphGallery != CalvoVia.AllPower.EChartType.AutoDef && ultiRow.GraphGallery != pmAllPowerResult.GraphDef.ChartType)
                  {
                     // Combination found
                     isCombination = true;
                     break;
                  }
               }
            }
            return isCombination;
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return false;
         }
      }

      public static bool IsCombinationUltimateChartOrHasDeviantRows(CalvoVia.AllPower.AllPowerResult pmAllPowerResult)
      {
         try
         {
            bool isCombination = false;
            // A missing data source is routed to the ultimate-row check, which then fails inside
            // its own try and returns false.
            if (pmAllPowerResult.TempDataSource == null || pmAllPowerResult.TempDataSource.UseUltimateRows == true)
            {
               return IsCombinationUltimateChart(pmAllPowerResult);
            }
            else
            {
               // Without ultimate rows, a row is combined when its first member id matches a
               // deviant entry whose type differs from the main chart type. Deviant entries for
               // ids that are absent from the dataset are ignored.
               if (pmAllPowerResult.GraphDef.ChartTypeDeviant?.Count > 0)
               {
                  foreach (var row in pmAllPowerResult.StarDataset.Rows)
                  {
                     foreach (var deviantChart in pmAllPowerResult.GraphDef.ChartTypeDeviant)
                     {
                        if (row.MemIdTupel[0].Equals(deviantChart.ElementId))
                        {
                           if (pmAllPowerResult.GraphDef.ChartType != deviantChart.ChartType)
                           {
                              // Combination found
                              return true;
                           }
                        }
                     }
                  }
               }
            }
            // Still false here, because a found combination has already returned true inside the
            // loop.
            return isCombination;
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return false;
         }
      }

      /// <summary>
      /// Same row test as the non-ultimate branch of IsCombinationUltimateChartOrHasDeviantRows,
      /// but a null TempDataSource throws and ends as false instead of being routed to the
      /// ultimate-row check.
      /// </summary>
      public static bool IsDeviantRowsChart(CalvoVia.AllPower.AllPowerResult pmAllPowerResult)
      {
         try
         {
            bool isDeviantRows = false;
            if (pmAllPowerResult.TempDataSource.UseUltimateRows != true)
            {
               if (pmAllPowerResult.GraphDef.ChartTypeDeviant?.Count > 0)
               {
                  foreach (var row in pmAllPowerResult.StarDataset.Rows)
                  {
                     foreach (var deviantChart in pmAllPowerResult.GraphDef.ChartTypeDeviant)
                     {
                        if (row.MemIdTupel[0].Equals(deviantChart.ElementId))
                        {
                           if (pmAllPowerResult.GraphDef.ChartType != deviantChart.ChartType)
                           {
                              // Combination found
                              return true;
                           }
                        }
                     }
                  }
               }
            }
            return isDeviantRows;
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return false;
         }
      }

      /// <summary>
      /// Charts without deviant rows always show the sum. For a deviant chart, the sum shows only
      /// if at least one dataset row keeps the main chart type.
      /// </summary>
      public static bool ShowSumForDeviantRowsChart(CalvoVia.AllPower.AllPowerResult pmAllPowerResult)
      {
         try
         {
            if (!IsDeviantRowsChart(pmAllPowerResult))
            {
               return true;
            }
            else
            {
               bool showSum = false;
               if (pmAllPowerResult.TempDataSource.UseUltimateRows != true)
               {
                  if (pmAllPowerResult.GraphDef.ChartTypeDeviant?.Count > 0)
                  {
                     // Example: rows A and B, main type Column, with a Line entry for A only. B is
                     // not deviant, so the method returns true. If B also had a Line entry, no row
                     // would return early and the result would be false.
                     foreach (var row in pmAllPowerResult.StarDataset.Rows)
                     {
                        bool deviantRow = false;
                        foreach (var deviantChart in pmAllPowerResult.GraphDef.ChartTypeDeviant)
                        {
                           if (row.MemIdTupel[0].Equals(deviantChart.ElementId))
                           {
                              if (pmAllPowerResult.GraphDef.ChartType != deviantChart.ChartType)
                              {
                                 // Deviant row found
                                 deviantRow = true;
                              }
                           }
                        }

                        if (!deviantRow)
                        {
                           return true;
                        }
                     }
                  }
               }
               return showSum;
            }
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return false;
         }
      }

      /// <summary>
      /// Returns the first deviant chart type for the given member id that differs from the main
      /// type. AutoDef means the row uses the main type, as it does when ultimate rows are in use
      /// or when the id is null.
      /// </summary>
      public static CalvoVia.AllPower.EChartType DeviantRowChartType(CalvoVia.AllPower.AllPowerResult pmAllPowerResult, string memIdTupel)
      {
         try
         {
            if (pmAllPowerResult.TempDataSource.UseUltimateRows != true)
            {
               if (pmAllPowerResult.GraphDef.ChartTypeDeviant?.Count > 0)
               {
                  foreach (var deviantChart in pmAllPowerResult.GraphDef.ChartTypeDeviant)
                  {
                     if (memIdTupel.Equals(deviantChart.ElementId))
                     {
                        if (pmAllPowerResult.GraphDef.ChartType != deviantChart.ChartType)
                        {
                           return deviantChart.ChartType;
                        }
                     }
                  }
               }
            }
            return CalvoVia.AllPower.EChartType.AutoDef;
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return CalvoVia.AllPower.EChartType.AutoDef;
         }
      }

      /// <summary>
      /// Unlike IsCombinationUltimateChart, this does not compare with the main chart type. Any
      /// ultimate row drawn as line, stock or area counts, even if the whole chart has that type.
      /// </summary>
      public static bool IsCombinationUltimateChartWithLineType(this CalvoVia.AllPower.AllPowerResult pmAllPowerResult)
      {
         try
         {
            
            if (pmAllPowerResult.TempDataSource.UseUltimateRows == true)
            {
               for (int i = 0; i < pmAllPowerResult.TempDataSource.UltimateRows.Items.Count; i++)
               {
                  CalvoVia.AllPower.StarUltimateColRow ultiRow = pmAllPowerResult.TempDataSource.UltimateRows.Items[i];

                  if (ultiRow.GraphGallery == CalvoVia.AllPower.EChartType.Line ||
                      ultiRow.GraphGallery == CalvoVia.AllPower.EChartType.Stock ||
                      ultiRow.GraphGallery == CalvoVia.AllPower.EChartType.Area)
                  {
                     // Combination found
                     return true;
                  }
               }
            }
            return false;
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return false;
         }
      }

      /// <summary>
      /// True when, without ultimate rows, a deviant entry of pmGraphDef that matches the first
      /// member id of a dataset row draws that row as a line, stock or area chart.
      /// </summary>
      public static bool HasLineTypeInDeviationRows(this CalvoVia.AllPower.AllPowerResult pmAllPowerResult, CalvoVia.Controls.Graph.PresGraphDef pmGraphDef)
      {
         // The null-conditional test treats a missing TempDataSource as having no ultimate rows.
         // The deviant list comes from pmGraphDef, not from the result's own GraphDef.
         try
         {
            if (pmAllPowerResult.TempDataSource?.UseUltimateRows != true && pmGraphDef?.ChartTypeDeviant?.Count > 0)
            {
               foreach (var row in pmAllPowerResult.StarDataset.Rows)
               {
                  foreach (var deviantChart in pmGraphDef.ChartTypeDeviant)
                  {
                     if (row.MemIdTupel[0].Equals(deviantChart.ElementId) &&
                         (deviantChart.ChartType == CalvoVia.AllPower.EChartType.Line ||
                          deviantChart.ChartType == CalvoVia.AllPower.EChartType.Stock ||
                          deviantChart.ChartType == CalvoVia.AllPower.EChartType.Area))
                     {
                        return true;
                     }
                  }
               }
            }
            return false;
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return false;
         }
      }

      /// <summary>
      /// Counts any ultimate row with its own chart type, even one equal to the main type. A null
      /// result or data source gives false without throwing.
      /// </summary>
      public static bool IsCombinationUltimateChartGenerally(CalvoVia.AllPower.AllPowerResult pmAllPowerResult)
      {
         try
         {
            bool isCombination = false;

            if (pmAllPowerResult != null)
            {
               if (pmAllPowerResult.TempDataSource?.UseUltimateRows == true)
               {
                  for (int i = 0; i < pmAllPowerResult.TempDataSource.UltimateRows.Items.Count; i++)
                  {
                     CalvoVia.AllPower.StarUltimateColRow ultiRow = pmAllPowerResult.TempDataSource.UltimateRows.Items[i];

                     if (ultiRow.GraphGallery != CalvoVia.AllPower.EChartType.AutoDef)
                     {
                        // Combination found
                        isCombination = true;
                        break;
                     }
                  }
               }
            }
            return isCombination;
         }
         catch (Exception ex)
         {
            Logger.Log(ex);
            return false;
         }
      }
      #endregion

      #region Toolbox

      /// <summary>
      /// The values are the item positions in the deviation combo, so changing or reordering them
      /// moves the selection that GetSelectedAnalysisDeviationOption sets.
      /// </summary>
      public enum EAnalysisDeviationOptions
      {
         None = 0,
         DeviationAbsolute = 1,
         DeviationPercent = 2,
         FulFillment = 3
      }
    
      /// <summary>
      /// The values are the item positions in the period combo, and the names are resource keys for
      /// the captions. New members need contiguous values, because FillAnalysisItemsLocalized lists
      /// names in value order and selects by value.
      /// </summary>
      public enum EAnalysisPeriodOptions
      {
         None = 0,
         Cumulation = 1,
         Average = 2,
         RollingCumulation = 3,
         RollingAverage = 4,
         Decumulation = 5,
         MonthlyCumulationOnDayPeriods = 6,
         BusinessYearCumulation = 7,
         TotalYearsCumulation = 8
      }
      #endregion

      /// <summary>
      /// Converts ECellFormat to string-Repräsentation
      /// </summary>
      public static string GetFormattedCellValue(CalvoVia.AllPower.ECellFormat pmCellFormat)
      {
         // Any format without a case, for example a plain number format, yields an empty label.
         string tmpString = "";
         switch (pmCellFormat)
         {

            // The date and time formats return the current clock time formatted in the current
            // culture, not a stored cell value.
            case CalvoVia.AllPower.ECellFormat.Date:
               tmpString = DateTime.Now.ToShortDateString();
               break;
            case CalvoVia.AllPower.ECellFormat.DateTime:
               tmpString = DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture);
               break;
            case CalvoVia.AllPower.ECellFormat.Time:
               tmpString = DateTime.Now.ToShortTimeString();
               break;
            case CalvoVia.AllPower.ECellFormat.Percent1:
            case CalvoVia.AllPower.ECellFormat.Percent2:
               tmpString = "%";
               break;
            case CalvoVia.AllPower.ECellFormat.MillardUSD:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mrd) + " $";
               break;
            case CalvoVia.AllPower.ECellFormat.MillardEuro:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mrd) + " €";
               break;
            case CalvoVia.AllPower.ECellFormat.MillardGBP:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mrd) + " £";
               break;
            case CalvoVia.AllPower.ECellFormat.MillardChf:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mrd) + " sFr";
               break;

            // Plain currency formats use a bare symbol or code, while the scaled ones prefix a
            // localized thousand, million or billion word.
            case CalvoVia.AllPower.ECellFormat.Usd:
               tmpString = "$";
               break;
            case CalvoVia.AllPower.ECellFormat.Euro:
               tmpString = "€";
               break;
            case CalvoVia.AllPower.ECellFormat.GBP:
               tmpString = "GBP";
               break;

            case CalvoVia.AllPower.ECellFormat.MioUSD:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mio) + " $";
               break;
            case CalvoVia.AllPower.ECellFormat.MioGBP:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mio) + " £";
               break;

            case CalvoVia.AllPower.ECellFormat.MioEuro:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mio) + " €";
               break;

            case CalvoVia.AllPower.ECellFormat.MioChf:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mio) + " sFr";
               break;
            case CalvoVia.AllPower.ECellFormat.GBPNotRound:
               tmpString = "£";
               break;

            // CHF and Chf are distinct formats with different labels: "CHF" for the first and
            // "sFr" for the second, and the same split holds for their scaled variants.
            case CalvoVia.AllPower.ECellFormat.CHF:
               tmpString = "CHF";
               break;
            case CalvoVia.AllPower.ECellFormat.TauCHF:
               tmpString = ResourceExtensions.GetLocalized(DataType.Tsd) + " CHF";
               break;
            case CalvoVia.AllPower.ECellFormat.MioCHF:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mio) + " CHF";
               break;
            case CalvoVia.AllPower.ECellFormat.MillardCHF:
               tmpString = ResourceExtensions.GetLocalized(DataType.Mrd) + " CHF";
               break;

            case CalvoVia.AllPower.ECellFormat.TauUSD:
               tmpString = ResourceExtensions.GetLocalized(DataType.Tsd) + " $";
               break;
            case CalvoVia.AllPower.ECellFormat.TauEURO:
               tmpString = ResourceExtensions.GetLocalized(DataType.Tsd) + " €";
               break;
            case CalvoVia.AllPower.ECellFormat.TauGBP:
               tmpString = ResourceExtensions.GetLocalized(DataType.Tsd) + " £";
               break;
            case CalvoVia.AllPower.ECellFormat.TauChf:
               tmpString = ResourceExtensions.GetLocalized(DataType.Tsd) + " sFr";
               break;
            case CalvoVia.AllPower.ECellFormat.Chf:
               tmpString = "sFr";
               break;
         }

         return tmpString;
      }

      #endregion Base

      #endregion Base
   }
}
