/*
 * Checks the dataset, period and variable references of data rows against dimension metadata,
 * clears each reference that does not resolve, and returns readable messages about it. The public
 * list check calls the per-row check for each row. The per-row check runs the private reference
 * check once per reference and puts the row's resolved key in front of any findings. Rows passed
 * in are changed in place.
 */
using GalmeVo.WPF.Localization;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using static GalmeVo.WPF.Localization.Localization.LocalizationFuncs;

namespace SolriNia.WPF.Helpers
{
  public class ExtDefHelper
  {
    /// <summary>
    /// Returns one line per row that had findings, each ending in a newline; a null or empty list,
    /// or rows without findings, give an empty string.
    /// </summary>
    public static string Check(List<StarUltimateColRow> pmStarUltimateColRows, IStarHelper pmStarHelper)
    {
      StringBuilder xlResult = new StringBuilder();
      if ((pmStarUltimateColRows != null) && (pmStarUltimateColRows.Count > 0))
      {
        foreach (var xlStarUltimateColRow in pmStarUltimateColRows)
        {
          var xlCheckForOtherColElements = CheckForOtherColElements(xlStarUltimateColRow, pmStarHelper);
          if (!string.IsNullOrEmpty(xlCheckForOtherColElements))
          {
            xlResult.Append(xlCheckForOtherColElements + "\n");
          }
        }
      }
      return xlResult.ToString();
    }

    public static string CheckForOtherColElements(StarUltimateColRow pmStarUltimateColRow, IStarHelper pmStarHelper)
    {
      StringBuilder xlResult = new StringBuilder();

      // A null row or a row of any type other than Data is skipped and yields an empty string.
      if ((pmStarUltimateColRow != null) && (pmStarUltimateColRow.ColRowType == ColRowDefinition.EColRowType.Data))
      {
        var xlResultText = Check("Dataset", pmStarUltimateColRow.DatasetId, pmStarHelper);
        if (!string.IsNullOrEmpty(xlResultText))
        {
          if (xlResult.Length > 0)
          {
            xlResult.Append(", ");
          }
          xlResult.Append(xlResultText).Append(", ").Append(ResourceExtensions.GetLocalized("Removed"));
          // The message is built before the reference is cleared, so it still shows the original
          // id; once cleared, a second run reports nothing for this dimension.
          pmStarUltimateColRow.DatasetId = "";
        }

        xlResultText = Check("Period", pmStarUltimateColRow.PeriodId, pmStarHelper);
        if (!string.IsNullOrEmpty(xlResultText))
        {
          if (xlResult.Length > 0)
          {
            xlResult.Append(", ");
          }
          xlResult.Append(xlResultText).Append(", ").Append(ResourceExtensions.GetLocalized("Removed"));
          pmStarUltimateColRow.PeriodId = "";
        }

        xlResultText = Check("Variables", pmStarUltimateColRow.VariableId, pmStarHelper);
        if (!string.IsNullOrEmpty(xlResultText))
        {
          if (xlResult.Length > 0)
          {
            xlResult.Append(", ");
          }
          xlResult.Append(xlResultText).Append(", ").Append(ResourceExtensions.GetLocalized("Removed"));
          pmStarUltimateColRow.VariableId = "";
        }
      }

      if (xlResult.Length > 0)
      {
        // The header is added only when something was found, e.g. with the default text, row key K
        // and a bad period give "Check other elements -> K:Invalid Period DimID 'P', Removed".
        xlResult.Insert(0, string.Format(GetTs("CheckOtherElements", "Check other elements -> {0}:"), ResolvedKey(pmStarUltimateColRow)));
      }

      return xlResult.ToString();
    }

    private static string Check(string pmDimType, string pmDimDotMem, IStarHelper pmStarHelper)
    {
      if (!string.IsNullOrEmpty(pmDimDotMem))
      {
        // Only the part before the first dot names the dimension, so "D.M" looks up MasterId "D"
        // while the full "D.M" is searched as the element id; a value without a dot uses the whole
        // string for both.
        string[] xlDatasetDotDimMem = pmDimDotMem.Split('.');
        DimId xlDimId = new DimId { MasterId = xlDatasetDotDimMem[0] };
        StarDim xlStarDimCol = pmStarHelper.GetDimFromDimId(xlDimId, true);

        if (xlStarDimCol != null)
        {
          // Elements are looked up in the cached metadata; when that has no element list, the
          // reference counts as valid.
          xlStarDimCol = pmStarHelper.MetaDataFromCache(xlStarDimCol);
          if (xlStarDimCol.Elements == null) return "";      //hack für fehlendes ArithmeticMapping in DimMetaData (bzw im PrivateServer )   

          if (xlStarDimCol.GetElementById(pmDimDotMem) == null)
          {
            return string.Format("Invalid {0} ElementID '{1}'", pmDimType, pmDimDotMem);
          }
        }
        else
        {
          // An unknown dimension is reported with only its dimension part, not the whole
          // reference.
          return string.Format("Invalid {0} DimID '{1}'", pmDimType, xlDatasetDotDimMem[0]);
        }
      }
      // A null or empty reference is never reported.
      return "";
    }

    /// <summary>
    /// if exists - take the FixedKey (fixed from ExpertDefinition - exactly the src on the UltimateColRow to calculates the key - otherwise calculated key is different)
    /// </summary>
    /// <param name="pmStarUltimateColRow"></param>
    /// <returns></returns>
    public static string ResolvedKey(StarUltimateColRow pmStarUltimateColRow)
    {
      return string.IsNullOrEmpty(pmStarUltimateColRow.FixedKey) ? pmStarUltimateColRow.Key : pmStarUltimateColRow.FixedKey;
    }
  }
}
