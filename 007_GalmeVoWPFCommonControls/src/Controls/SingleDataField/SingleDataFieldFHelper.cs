/*
 * Static helpers for SingleDataFieldElements that merge an edited StarDataCell into a cell list
 * and decide whether a cell carries any non-default setting. Two cells count as the same when both
 * ColKey1 and RowCaption are non-null and equal. A matching cell is removed and the new one is
 * appended at the end. A cell counts as modified when its appearance differs from the defaults
 * checked here, or when it uses one of the listed period options or cell types.
 */
using CalvoVia.MetaInfos;
using System.Collections.Generic;

namespace GalmeVo.WPF.CommonControls.Controls.SingleDataField
{
	internal static class SingleDataFieldFHelper
    {
        /// <summary>
        /// A null list becomes a new list holding currentCell. Otherwise the first identical cell
        /// is removed and currentCell is appended if it is not null. Example: with list [A, B] and
        /// C identical to A, the result is [B, C].
        /// </summary>
        public static List<StarDataCell> UpdatedStarDatacels(List<StarDataCell> starDataCells, StarDataCell currentCell)
		{
			if (starDataCells == null)
			{
				starDataCells = new List<StarDataCell>();
				starDataCells.Add(currentCell);
			}
			else
			{
				StarDataCell identicalCell = null;
				foreach (StarDataCell cell in starDataCells)
				{
					if (CellsIdentical(currentCell, cell))
					{
						identicalCell = cell;
						break;
					}
				}
				if (identicalCell != null)
				{
					starDataCells.Remove(identicalCell);
				}
				if (currentCell != null)
				{
					starDataCells.Add(currentCell);
				}
			}
			return starDataCells;
		}

		/// <summary>
		/// Cells with a null ColKey1 or RowCaption never match, so merging such a cell always
		/// appends it instead of replacing one.
		/// </summary>
		private static bool CellsIdentical(StarDataCell starDataCell1In, StarDataCell starDataCell2In)
		{
			bool identical = false;

			if (starDataCell1In != null &&
				starDataCell2In != null &&
				starDataCell1In.ColKey1 != null &&
				starDataCell2In.ColKey1 != null &&
				starDataCell1In.ColKey1.Equals(starDataCell2In.ColKey1) &&
				starDataCell1In.RowCaption != null &&
				starDataCell2In.RowCaption != null &&
				starDataCell1In.RowCaption.Equals(starDataCell2In.RowCaption))
			{
				identical = true;
			}

			return identical;
		}

		/// <summary>
		/// Any one of the three checks below is enough to return true.
		/// </summary>
		public static bool CheckIfCellWasModified(StarDataCell starDataCell)
		{
			bool modified = false;

			modified = CheckIfFontWasModified(starDataCell.CellAppearance);

			if (starDataCell.PeriodOption == CalvoVia.AllPower.StarAnalysisOptions.EPLanravanPeriodOption.zPOFiscalPerToFiscalPer ||
				starDataCell.PeriodOption == CalvoVia.AllPower.StarAnalysisOptions.EPLanravanPeriodOption.zPOTimespetToNbTimepet ||
				starDataCell.PeriodOption == CalvoVia.AllPower.StarAnalysisOptions.EPLanravanPeriodOption.zPOTimespetToTimespet)
			{
				modified = true;
			}

			if (starDataCell.StarDataCellType == EStarDataCellType.zSDCTDifference1_2 ||
				starDataCell.StarDataCellType == EStarDataCellType.zSDCTRatio1_2 ||
				starDataCell.StarDataCellType == EStarDataCellType.zSDCTValue1_minus_p_multiply_2
				)
			{
				modified = true;
			}

			if (starDataCell.PeriodOption == CalvoVia.AllPower.StarAnalysisOptions.EPLanravanPeriodOption.zPODefinitionSelectionInSingleData && starDataCell.StarDataCellType == EStarDataCellType.zSDCTValue1 && CheckIfFontWasModified(starDataCell.CellAppearance))
			{
				modified = true;
			}

			return modified;
		}

		/// <summary>
		/// A null appearance counts as unmodified. Otherwise any of these counts as modified: a
		/// size other than -1, a name other than "Default", bold, italic, or a changed back, border
		/// or fore color.
		/// </summary>
		private static bool CheckIfFontWasModified(CalvoVia.Appearance.PresAppearance cellAppearance)
		{
			if (cellAppearance != null)
			{
				bool ret = false;
				if (cellAppearance.Font.SizeInPoints != -1.0f)
				{
					ret = true;
				}
				else if (cellAppearance.Font.Name != "Default")
				{
					ret = true;
				}
				else if (cellAppearance.FontData.Bold || cellAppearance.FontData.Italic || CheckIfColorWasModified(cellAppearance.BackColor) || CheckIfColorWasModified(cellAppearance.BorderColor) || CheckIfColorWasModified(cellAppearance.ForeColor))
				{
					ret = true;
				}

				return ret;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Only two combinations count as unmodified: A, B, Brightness and G all 0xFF, or A 0xFF
		/// with B, Brightness and G all 0. Anything else, for example A 0x80, counts as modified.
		/// </summary>
		private static bool CheckIfColorWasModified(CalvoVia.Appearance.ArgbColor color)
		{
			if (color.A == 0xFF && color.B == 0xFF && color.Brightness == 0xFF && color.G == 0xFF)
			{
				return false;
			}
			else if (color.A == 0xFF && color.B == 0x0 && color.Brightness == 0x0 && color.G == 0x0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
