/*
 * Formats the cells of a Syncfusion grid as it asks for cell data. One method fills and styles the
 * row-selector column, and another fills the element (row caption) column. Two helpers fold the
 * table's appearances into a standalone GridStyleInfo for one dataset row. Grid rows past the end
 * of the dataset reuse the last valid row's index, so they take that row's styling without its
 * value. In the element column, appearances are applied one after another in a fixed order, ending
 * with the row's own appearance and word wrap.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using Syncfusion.Windows.Controls.Grid;
using SolriNia.WPF.Map;
using BelveRio;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;

namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : ITableViewControl
    {
        /// <summary>
        /// Fills the row-selector cell. cellRowIndex counts grid rows, so subtracting
        /// rtHeaderRowsCount gives the dataset row; for example, grid row 3 with 2 header rows is
        /// dataset row 1.
        /// </summary>
        private void ApplyFormatSelectorColumn(GridQueryCellInfoEventArgs pmE, int cellRowIndex, int lastValidRowIndexIn)
        {
            int lcRowIndex = cellRowIndex - rtHeaderRowsCount;
            bool lcNoFormatIsWellerioGradNr15 = false;

            // Rows past the dataset end borrow lastValidRowIndexIn for styling, and the flag stops
            // a value from being written. If lastValidRowIndexIn is negative, the index is left as
            // it is.
            if (lcRowIndex >= rtAllPowerResult.StarDataset.Rows.Length && lastValidRowIndexIn >= 0)
            {
                lcRowIndex = lastValidRowIndexIn;
                lcNoFormatIsWellerioGradNr15 = true;
            }

            // A number is shown only when row selectors and row numbers are both on and the table
            // is not shown as a data field; otherwise the cell gets an empty string. Borrowed rows
            // get no value at all.
            if (lcNoFormatIsWellerioGradNr15 == false)
            {
                if ((rtAllPowerResult.TableDef?.ShowRowSelectors??false))
                {
                    if ((rtAllPowerResult.TableDef?.ShowRowNumbers ?? false))
                    {
                        if (rtAllPowerResult.TableDef?.ShowTableAsDataField == false)
                        {
                            // rtShownDatasetRowIndexes maps the shown position to a dataset row,
                            // +1 makes the number one-based, and PrintRowOffset shifts it; for
                            // example, dataset row 4 with offset 10 shows 15.
                            pmE.Style.CellValue = rtShownDatasetRowIndexes[lcRowIndex] + 1 + PrintRowOffset;
                        }
                        else
                        {
                            pmE.Style.CellValue = "";
                        }
                    }
                    else
                    {
                        pmE.Style.CellValue = "";
                    }
                }
                else
                {
                    pmE.Style.CellValue = "";
                }
            }

            // Sets base colours from the table appearance, falling back to black on white, before
            // the row-selector appearance and general borders are applied.
            if (rtAllPowerResult?.TableDef?.Appearance?.ForeColor?.isEmpty == false)
            {
                pmE.Style.Foreground = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(
                    rtAllPowerResult.TableDef.Appearance.ForeColor);
            }
            else
            {
                pmE.Style.Foreground = Brushes.Black;
            }

            if (rtAllPowerResult?.TableDef?.Appearance?.BackColor?.isEmpty == false)
            {
                pmE.Style.Background = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(
                    rtAllPowerResult.TableDef.Appearance.BackColor);
            }
            else
            {
                pmE.Style.Background = Brushes.White;
            }

            ApplyAppearance(pmE, rtAllPowerResult.TableDef?.RowSelectorAppearance, false, false);
            ApplyGeneralBorders(pmE);

            // In map-colour mode the background comes from the row's colour for the map key
            // figure. Because it uses lcRowIndex, borrowed rows show the last valid row's colour.
            // Without range stops or colours, a light grey border is drawn instead.
            if (rtAllPowerResult.TableDef?.ShowRowSelectorsMapColor ?? false)
            {
                if (rtAllPowerResult.TableDef?.MapRangeStops != null && rtAllPowerResult.TableDef?.MapRangeColors != null)
                {
                    pmE.Style.Background = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(
                        GetArgbColorForRow(rtAllPowerResult.TableDef.MapKeyFigure, lcRowIndex));
                }
                else
                {
                    pmE.Style.Borders.All = new Pen(Brushes.LightGray, 1);
                }
            }
        }

        /// <summary>
        /// Fills the element column; lcOlapArrayRowIndex is already a dataset row index. There are
        /// three cases: additional-info rows below the data, other rows past the end that borrow
        /// the last valid row, and real dataset rows, which get a caption or a hierarchy expander.
        /// </summary>
        private void ApplyFormatElementColumn(GridQueryCellInfoEventArgs pmE, int lcOlapArrayRowIndex, int lastValidRowIndexIn)
        {
            bool lcNoFormatIsWellerioGradNr15 = false;

            if (rtAdditionalInfosRowsCount > 0 && lcOlapArrayRowIndex >= rtAllPowerResult.StarDataset.Rows.Length && lastValidRowIndexIn >= 0)
            {
                try
                {
                    // Captions are indexed from the dataset end, so the first row after the data
                    // uses caption 0, and that row (lastValidRowIndexIn + 1) is bold. The early
                    // return skips every appearance layer. If the lookup throws, the code falls
                    // through with the index unchanged and no value set.
                    pmE.Style.CellValue = rtAdditionalInfosRowsRowCaptions[lcOlapArrayRowIndex - rtAllPowerResult.StarDataset.Rows.Length];
                    if (lcOlapArrayRowIndex == lastValidRowIndexIn + 1)
                    {
                        pmE.Style.Font.FontWeight = FontWeights.Bold;
                    }
                    ApplyGeneralBorders(pmE);
                    return;
                }
                catch (Exception)
                {
                    // Additional infos rows
                }
            }
            else if (lcOlapArrayRowIndex >= rtAllPowerResult.StarDataset.Rows.Length && lastValidRowIndexIn >= 0)
            {
                lcOlapArrayRowIndex = lastValidRowIndexIn;
                lcNoFormatIsWellerioGradNr15 = true;
            }

            // Borders are applied on every path that did not return early.
            ApplyGeneralBorders(pmE);
            if (lcOlapArrayRowIndex < rtAllPowerResult.StarDataset.Rows.Length)
            {
                if (rtAllPowerResult?.TableDef != null)
                {
                    // Hierarchical tables render the cell through the DataTemplate cell type with
                    // a HierarchyExpanderModel as its value; borrowed rows keep the template but
                    // get no model.
                    if (rtAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.hbSfHierachieRows ||
                        rtAllPowerResult.TableDef.HierarchyEx)
                    {
                        pmE.Style.CellType = "DataTemplate";
                        pmE.Style.CellItemTemplateKey = HierarchyExpanderCellTypeName;
                        if (lcNoFormatIsWellerioGradNr15 == false)
                        {
                            pmE.Style.CellValue = new HierarchyExpanderModel(this, lcOlapArrayRowIndex, rtAllPowerResult.TableDef);
                        }
                    }
                    else
                    {
                        if (lcNoFormatIsWellerioGradNr15 == false)
                        {
                            pmE.Style.CellValue = GetCaption(rtAllPowerResult, rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex],
                                rtAllPowerResult.TableDef);
                        }
                    }

                    // A row is bold when its caption meets BoldRowSubstring under
                    // BoldRowFilterCondition, or else when FatherElementsBold is set and the row
                    // has children.
                    if (rtAllPowerResult.TableDef.BoldRows &&
                        !string.IsNullOrEmpty(rtAllPowerResult.TableDef.BoldRowSubstring) &&
                        ConditionMet(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].Caption, rtAllPowerResult.TableDef.BoldRowSubstring,
                            rtAllPowerResult.TableDef.BoldRowFilterCondition))
                    {
                        pmE.Style.Font.FontWeight = FontWeights.Bold;
                    }
                    else if (rtAllPowerResult.TableDef.FatherElementsBold && rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].HasChildren)
                    {
                        pmE.Style.Font.FontWeight = FontWeights.Bold;
                    }
                }

                // Without a row-selector column, or in data-field mode, the element column takes
                // the table background itself, with white as the fallback.
                if (rtAllPowerResult?.TableDef?.ShowRowSelectors == false || rtAllPowerResult?.TableDef?.ShowTableAsDataField == true)
                {
                    if (rtAllPowerResult?.TableDef?.Appearance?.BackColor?.isEmpty == false)
                    {
                        pmE.Style.Background = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(
                            rtAllPowerResult.TableDef.Appearance.BackColor);
                    }
                    else
                    {
                        pmE.Style.Background = Brushes.White;
                    }
                }
            }

            // Rows of type bemerkungszeileUnten get a transparent background, which is set before
            // the appearance layers below.
            if (rtAllPowerResult.StarDataset.Rows.Length > lcOlapArrayRowIndex &&
                rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].ColRowType == ColRowDefinition.EColRowType.bemerkungszeileUnten)
            {
                pmE.Style.Background = Brushes.Transparent;
            }

            // The cell appearance comes first, then one of the three row-level choices, then the
            // dataset's row-items format, and last the row's own appearance and header appearance.
            ApplyAppearance(pmE, rtAllPowerResult.TableDef?.CellAppearance, false, false);

            // Row-level mode picks the basis or aggregated appearance by the child count of the
            // star element looked up from the row's first member id and the first row dimension's
            // view. Rows past the dataset get null and no row-level appearance.
            if (rtAllPowerResult.TableDef?.ApplyRowLevelApperance == true)
            {
                var starElement = lcOlapArrayRowIndex < rtAllPowerResult.StarDataset.Rows.Length
                    ? GetStarElement(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].MemIdTupel[0],
                        rtAllPowerResult.StarDataset.RowDimIDs[0].ViewId, rtAllPowerResult.StarDataset.DatabaseName)
                    : null;

                if (starElement != null)
                {
                    if (starElement.NrChilds == 0)
                    {
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef.BasisRowAppearance, false, false);
                    }
                    else
                    {
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef.AggregatedRowAppearance, false, false);
                        // Only aggregated rows, meaning elements with children, are passed to
                        // AddAggregatedRowAppearance.
                        AddAggregatedRowAppearance(lcOlapArrayRowIndex);
                    }
                }
            }
            else if (GalmeVo.WPF.StaticHelpers.StyleHelper.IsAppearanceSet(rtAllPowerResult.TableDef?.AlternateRowAppearance))
            {
                // Odd indexes take the alternate appearance and even ones the plain row
                // appearance; index 0 is even, so the first data row uses RowAppearance.
                if ((lcOlapArrayRowIndex % 2) == 1)
                {
                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.AlternateRowAppearance, false, false);
                }
                else
                {
                    ApplyAppearance(pmE, rtAllPowerResult.TableDef?.RowAppearance, false, false);
                }
            }
            else
            {
                if (rtAllPowerResult.TableDef?.RowAppearance?.isEmpty == false)
                {
                    ApplyAppearance(pmE, rtAllPowerResult.TableDef.RowAppearance, false, false);
                }
            }

            // RowItemsFormat is read without a null check, so the dataset must supply it.
            ColRowDefinition starRowElem = rtAllPowerResult.StarDataset.RowItemsFormat;
            ApplyAppearance(pmE, starRowElem.Appearance, false, false);
            if (rtAllPowerResult.StarDataset.Rows.Length > lcOlapArrayRowIndex)
            {
                ApplyAppearance(pmE, rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex]?.Appearance, false, false);
                ApplyAppearance(pmE, rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex]?.HeaderAppearance, false, false);
            }

            if (rtAllPowerResult.TableDef?.CellWordWrap ?? false)
            {
                pmE.Style.TextWrapping = TextWrapping.Wrap;
            }
        }

        /// <summary>
        /// Builds a standalone style for one dataset row from table-level appearances, starting
        /// from a black foreground. It mirrors the row-level choice in ApplyFormatElementColumn,
        /// but decides between aggregated and basis by membership in
        /// rtAggregatedRowAppearanceIndexes rather than by child count.
        /// </summary>
        private GridStyleInfo GetAllGridStyleInfosFromAppearances(int pmOlapArrayRowIndex)
        {
            GridStyleInfo ausgabeGridStyleInfo = new GridStyleInfo();
            ausgabeGridStyleInfo.Foreground = Brushes.Black;
            // The cell appearance is folded in only when it has a non-empty back colour.
            if (rtAllPowerResult.TableDef?.CellAppearance?.BackColor != null && !rtAllPowerResult.TableDef.CellAppearance.BackColor.isEmpty)
            {
                ausgabeGridStyleInfo = GetGridStyleInfoFromAppearance(rtAllPowerResult.TableDef.CellAppearance, ausgabeGridStyleInfo);
            }

            // Row-level mode needs both the basis and aggregated appearances and the index list;
            // if any is missing, the alternate or plain branches are used instead.
            if (rtAllPowerResult.TableDef?.ApplyRowLevelApperance == true && rtAllPowerResult.TableDef.BasisRowAppearance != null &&
                rtAllPowerResult.TableDef.AggregatedRowAppearance != null && rtAggregatedRowAppearanceIndexes != null)
            {
                if (rtAggregatedRowAppearanceIndexes.Contains(pmOlapArrayRowIndex))
                {
                    ausgabeGridStyleInfo = GetGridStyleInfoFromAppearance(rtAllPowerResult.TableDef.AggregatedRowAppearance,
                        ausgabeGridStyleInfo);
                }
                else
                {
                    ausgabeGridStyleInfo = GetGridStyleInfoFromAppearance(rtAllPowerResult.TableDef.BasisRowAppearance,
                        ausgabeGridStyleInfo);
                }
            }
            else if (GalmeVo.WPF.StaticHelpers.StyleHelper.IsAppearanceSet(rtAllPowerResult.TableDef?.AlternateRowAppearance))
            {
                // The same odd/even split as in the element column, so both paths agree on which
                // rows alternate.
                if ((pmOlapArrayRowIndex % 2) == 1)
                {
                    ausgabeGridStyleInfo = GetGridStyleInfoFromAppearance(rtAllPowerResult.TableDef.AlternateRowAppearance,
                        ausgabeGridStyleInfo);
                }
                else
                {
                    ausgabeGridStyleInfo = GetGridStyleInfoFromAppearance(rtAllPowerResult.TableDef.RowAppearance, ausgabeGridStyleInfo);
                }
            }
            else
            {
                if (rtAllPowerResult.TableDef?.RowAppearance?.isEmpty == false)
                {
                    ausgabeGridStyleInfo = GetGridStyleInfoFromAppearance(rtAllPowerResult.TableDef.RowAppearance, ausgabeGridStyleInfo);
                }
            }

            return ausgabeGridStyleInfo;
        }

        /// <summary>
        /// Copies only the parts of the appearance that are set onto the given style and returns
        /// that same instance, so calls can be chained. Colours are skipped when transparent, null
        /// or empty.
        /// </summary>
        private GridStyleInfo GetGridStyleInfoFromAppearance(PresAppearance pmPresAppearance, GridStyleInfo pmGridStyleInfo)
        {
            if (!GalmeVo.WPF.StaticHelpers.StyleHelper.ColorIsTransparent(pmPresAppearance.ForeColor) && pmPresAppearance.ForeColor != null && !pmPresAppearance.ForeColor.isEmpty)
            {
                pmGridStyleInfo.Foreground = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(pmPresAppearance.ForeColor);
            }

            if (!GalmeVo.WPF.StaticHelpers.StyleHelper.ColorIsTransparent(pmPresAppearance.BackColor) && pmPresAppearance.BackColor != null && !pmPresAppearance.BackColor.isEmpty)
            {
                pmGridStyleInfo.Background = GalmeVo.WPF.StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(pmPresAppearance.BackColor);
            }

            // The font size is applied only when the point size, converted to int, is above 5, and
            // it is scaled by rtFontSizeFactor; for example, 10 points with a factor of 1.25 gives
            // 12.5.
            if (GalmeVo.WPF.StaticHelpers.StyleHelper.ConvertDoubleToInt32( pmPresAppearance.FontData.SizeInPoints) > 5)
            {
                pmGridStyleInfo.Font.FontSize = pmPresAppearance.FontData.SizeInPoints *
                                                rtFontSizeFactor;
            }

            if (!string.IsNullOrEmpty(pmPresAppearance.FontData.Name))
            {
                pmGridStyleInfo.Font.FontFamily = new FontFamily(pmPresAppearance.FontData.Name);
            }

            // Bold and italic are only ever switched on, so a weight or style set by an earlier
            // appearance stays in place when this appearance has the flag off.
            if (pmPresAppearance.FontData.Bold)
            {
                pmGridStyleInfo.Font.FontWeight = FontWeights.Bold;
            }

            if (pmPresAppearance.FontData.Italic)
            {
                pmGridStyleInfo.Font.FontStyle = FontStyles.Italic;
            }

            return pmGridStyleInfo;
        }
    }
}
