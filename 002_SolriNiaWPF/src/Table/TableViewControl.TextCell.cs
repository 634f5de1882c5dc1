/*
 * Formats and styles single cells of a Syncfusion grid while the grid queries cell info, using the
 * shared result in rtAllPowerResult, which holds a table definition and a dataset of column and
 * row definitions. CreateTextCell writes the text and then layers several appearance sources in a
 * fixed order, so a later write overrides an earlier one for the same property. It ends by handing
 * the cell to CheckForEdit, which swaps the cell at the stored edit position to an edit template.
 * CreateSpecialSummaryTextCell picks a row or column number format and builds the text through
 * GetFormattedCellValue, which converts the number and appends a unit suffix. RemoveSpecialChars
 * strips those suffixes again, using GetSpecialCellFormatAppendix, which must stay in step with
 * the suffix switch. Both cell builders catch and log exceptions, so a failing cell does not end
 * the grid query.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation;
using GalmeVo.WPF.StaticHelpers;
using BelveRio;
using VelnoNia.CtrlInterfaces;
using CalvoVia.Appearance;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Cells;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Controls.Table;

namespace SolriNia.WPF.Table
{
    /// <summary>
    /// Interaction logic for TableViewControl.xaml
    /// </summary>
    public partial class TableViewControl: UserControl, IDisposable, ITableViewControl
    {
        /// <summary>
        /// Applies the per-cell appearance of the StarDataCell that GetSingleField finds at the
        /// given dataset column and row. When any one attribute passes the gate below, every style
        /// property is written, with fallbacks for unset values. So this call also replaces the
        /// alignment, font and decorations set earlier from the table-level CellAppearance.
        /// </summary>
        private void ApplySingleDataFieldAppearance(GridQueryCellInfoEventArgs pmE, int pmOlapArrayColIndex, int pmOlapArrayRowIndex)
        {
            // With no StarDataCells the method does nothing and the cell keeps its current style.
            if (rtAllPowerResult.TableDef?.StarDataCells?.Count > 0)
            {
                StarDataCell foundCell = GetSingleField(pmOlapArrayColIndex, pmOlapArrayRowIndex, rtAllPowerResult.TableDef.StarDataCells);
                if (foundCell?.CellAppearance != null)
                {
                    // Gate: non-Auto alignment, a fore or back colour that is neither white nor
                    // empty, a border that is neither transparent nor empty, or a true result from
                    // CompareAllMembers on a new WinFontData and the cell's FontData. If none
                    // holds, no style is written.
                    if (foundCell.CellAppearance.TextHAlign != PresAppearance.HAlign.Auto 
                        || foundCell.CellAppearance.TextVAlign != PresAppearance.VAlign.Auto
                        || !foundCell.CellAppearance.ForeColor.isWhite && !foundCell.CellAppearance.ForeColor.isEmpty
                        || !foundCell.CellAppearance.BackColor.isWhite && !foundCell.CellAppearance.BackColor.isEmpty
                        || !StyleHelper.IsTransparent(foundCell.CellAppearance.BorderColor) && !foundCell.CellAppearance.BorderColor.isEmpty
                        || ProtobufHelper.CompareAllMembers<PresAppearance.WinFontData>(new PresAppearance.WinFontData(), foundCell.CellAppearance.FontData))
                    {
                        // Maps the stored horizontal alignment onto the WPF value for the three
                        // explicit cases.
                        if (foundCell.CellAppearance.TextHAlign == PresAppearance.HAlign.Left)
                        {
                            pmE.Style.HorizontalAlignment = HorizontalAlignment.Left;
                        }
                        else if (foundCell.CellAppearance.TextHAlign == PresAppearance.HAlign.Center)
                        {
                            pmE.Style.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                        else if (foundCell.CellAppearance.TextHAlign == PresAppearance.HAlign.Right)
                        {
                            pmE.Style.HorizontalAlignment = HorizontalAlignment.Right;
                        }
                        else
                        {
                            // Auto and any other value fall back to right alignment.
                            pmE.Style.HorizontalAlignment = HorizontalAlignment.Right;
                        }

                        // Same mapping for vertical alignment, except that the fallback below is
                        // Center, not an edge.
                        if (foundCell.CellAppearance.TextVAlign == PresAppearance.VAlign.Top)
                        {
                            pmE.Style.VerticalAlignment = VerticalAlignment.Top;
                        }
                        else if (foundCell.CellAppearance.TextVAlign == PresAppearance.VAlign.Center)
                        {
                            pmE.Style.VerticalAlignment = VerticalAlignment.Center;
                        }
                        else if (foundCell.CellAppearance.TextVAlign == PresAppearance.VAlign.Bottom)
                        {
                            pmE.Style.VerticalAlignment = VerticalAlignment.Bottom;
                        }
                        else
                        {
                            pmE.Style.VerticalAlignment = VerticalAlignment.Center;
                        }
                        // Sizes are kept in points and turned into pixels. A size of zero or less
                        // falls back to 8 points.
                        if (foundCell != null && foundCell.CellAppearance.FontData.SizeInPoints > 0)
                        {
                            pmE.Style.Font.FontSize = StyleHelper.PointsToPixels((double)foundCell?.CellAppearance.FontData.SizeInPoints);
                        }
                        else
                        {
                            pmE.Style.Font.FontSize = StyleHelper.PointsToPixels(8);
                        }
                        if (!string.IsNullOrEmpty(foundCell?.CellAppearance.FontData.Name))
                        {
                            pmE.Style.Font.FontFamily = new FontFamily(foundCell?.CellAppearance.FontData.Name);
                        }
                        else
                        {
                            // An empty or null font name falls back to "Segoe UI".
                            pmE.Style.Font.FontFamily = new FontFamily("Segoe UI");
                        }

                        // Only empty colours are skipped here. A white back or fore colour is
                        // still applied when the gate passed because of another attribute.
                        if (foundCell.CellAppearance.BackColor?.isEmpty == false)
                        {
                            pmE.Style.Background = StyleHelper.GetSolidColorBrushFromArgbColor(foundCell.CellAppearance.BackColor);
                        }
                        if (foundCell.CellAppearance.ForeColor?.isEmpty == false)
                        {
                            pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(foundCell.CellAppearance.ForeColor);
                        }
                        if (foundCell.CellAppearance.BorderColor?.isEmpty == false
                            && !StyleHelper.IsTransparent(foundCell.CellAppearance.BorderColor))
                        {
                            // Draws one uniform 1.5-wide border on all four sides in the cell's
                            // border colour. ResetAll runs first, and the four pens are then set
                            // on the fresh CellBordersInfo before it replaces the style's borders.
                            CellBordersInfo borderInfo = new CellBordersInfo();
                            borderInfo.ResetAll();
                            
                            var borderBrush = StyleHelper.LanravanBrushes(foundCell.CellAppearance.BorderColor);
                            var borderWeight = 1.5;
                            borderInfo.Left   = new Pen(borderBrush, borderWeight);
                            borderInfo.Top    = new Pen(borderBrush, borderWeight);
                            borderInfo.Right  = new Pen(borderBrush, borderWeight);
                            borderInfo.Bottom = new Pen(borderBrush, borderWeight);

                            pmE.Style.Borders = borderInfo;
                        }
                        // Weight, style and underline are each set both ways, so a bold, italic or
                        // underlined font from an earlier layer is turned back to normal when this
                        // cell's font data does not ask for it.
                        if (foundCell.CellAppearance.FontData?.Bold ?? false)
                        {
                            pmE.Style.Font.FontWeight = FontWeights.Bold;
                        }
                        else
                        {
                            pmE.Style.Font.FontWeight = FontWeights.Normal;
                        }
                        if (foundCell.CellAppearance.FontData?.Italic ?? false)
                        {
                            pmE.Style.Font.FontStyle = FontStyles.Italic;
                        }
                        else
                        {
                            pmE.Style.Font.FontStyle = FontStyles.Normal;
                        }
                        // The decoration collection is created only when missing, and the
                        // underline is then added to it.
                        if (foundCell.CellAppearance.FontData?.Underline ?? false)
                        {
                            if (pmE.Style.Font.TextDecorations == null)
                            {
                                pmE.Style.Font.TextDecorations = new TextDecorationCollection();
                            }
                            pmE.Style.Font.TextDecorations.Add(new TextDecoration() { Location = TextDecorationLocation.Underline });
                        }
                        else
                        {
                            // Without underline the whole decoration collection is cleared, not
                            // just the underline.
                            pmE.Style.Font.TextDecorations = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the display text for a numeric summary cell. With applyOnlyFormatsIn set, the
        /// number is not taken from pmDoubleVal but parsed back from the text already in the cell,
        /// so an existing value can be reformatted.
        /// </summary>
        private void CreateSpecialSummaryTextCell(double pmDoubleVal, int pmOlapArrayColIndex, int pmOlapArrayRowIndex, GridQueryCellInfoEventArgs pmE, bool applyOnlyFormatsIn)
        {
            try
            {
                if (rtAllPowerResult?.StarDataset?.Cols != null)
                {
                    // go stays true unless a format-only call finds no parsable number in the
                    // cell. Even then the transparent background is still set.
                    bool go = true;
                    if (applyOnlyFormatsIn)
                    {
                        double xVal;
                        // The parameterless TryParse overload uses the current culture. Text that
                        // does not parse, or an empty cell, leaves the cell value untouched.
                        if (!string.IsNullOrEmpty(pmE.Style.CellValue as string) && double.TryParse(pmE.Style.CellValue as string, out xVal))
                        {
                            pmDoubleVal = xVal;
                        }
                        else
                        {
                            go = false;
                        }
                    }
                    if (go)
                    {
                        // Order of precedence: the row's format, if the row index lies inside
                        // Rows, the column does not ignore row formats, and the row sets
                        // CellFormat or NrDecimals. Otherwise the column's format, then the
                        // special cases below.
                        if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex
                            && rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex].IgnoreRowFormatInThisCol == false
                            && (rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.CellFormat != ECellFormat.NotSet
                            || rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.NrDecimals > -1))
                        {
                            pmE.Style.CellValue = GetFormattedCellValue(pmDoubleVal, rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]);
                        }
                        else if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.CellFormat != ECellFormat.NotSet
                        || rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.NrDecimals > -1)
                        {
                            pmE.Style.CellValue = GetFormattedCellValue(pmDoubleVal, rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]);
                        }
                        else if (pmOlapArrayRowIndex == rtAllPowerResult.StarDataset.Rows.Length)
                        {
                            pmE.Style.CellValue = "";
                        }
                        else
                        {
                            // Plain conversion with no column or row definition, in the language
                            // helper's number format.
                            pmE.Style.CellValue = ConvertDoubleToString(pmDoubleVal, null, LanguageHelper.NumberFormatInfo);
                        }
                    }
                    // Set whenever Cols is not null, whatever branch was taken above.
                    pmE.Style.Background = new SolidColorBrush(Colors.Transparent);
                }
            }
            catch (Exception ex)
            {
                // Any exception while formatting one cell is logged and swallowed, leaving the
                // cell in whatever partial state it reached.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Builds a text cell in layers, each of which can override the ones before it: table cell
        /// appearance and word wrap, then the single-field highlight or the per-cell appearance,
        /// then row striping, then column and row appearance, then the editing basis colour. After
        /// that come area-header blanking and the edit-template check. With applyOnlyFormatIn set,
        /// the cell value is left alone and the last two steps are skipped.
        /// </summary>
        private void CreateTextCell(string pmStringVal, int pmOlapArrayColIndex, int pmOlapArrayRowIndex, GridQueryCellInfoEventArgs pmE, bool applyOnlyFormatIn)
        {
            try
            {
                if (!applyOnlyFormatIn)
                {
                    pmE.Style.CellValue = pmStringVal;
                }
                // Tabellen-Definitions-Formatierung
                ApplyAppearance(pmE, rtAllPowerResult.TableDef?.CellAppearance);
                // Word wrap is only switched on here, never off, so a wrap set earlier on the
                // style stays.
                if (rtAllPowerResult.TableDef?.CellWordWrap ?? false)
                {
                    pmE.Style.TextWrapping = TextWrapping.Wrap;
                }
                // When the dataset is not a text cube and the table asks to show single-cell
                // presence, matching cells get the table's flat SingleField colours. Otherwise
                // ApplySingleDataFieldAppearance applies each cell's own stored appearance.
                if (rtAllPowerResult.StarDataset?.TextCube == false
                    && rtAllPowerResult.TableDef?.StarDataCells?.Count > 0
                    && (rtAllPowerResult.TableDef?.ShowMikdataCellPresence ?? false) 
                    && IsSingleField(pmOlapArrayColIndex, pmOlapArrayRowIndex, rtAllPowerResult.TableDef.StarDataCells))
                {
                    Logger.LogDebug($"CreateTextCell set style for singledatafield pmOlapArrayColIndex = {pmOlapArrayColIndex} pmOlapArrayRowIndex = {pmOlapArrayRowIndex}");
                    pmE.Style.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef?.SingleFieldBackColor);
                    pmE.Style.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef?.SingleFieldForeColor);
                }
                else
                {
                    ApplySingleDataFieldAppearance(pmE, pmOlapArrayColIndex, pmOlapArrayRowIndex);
                }

                // With an alternate row appearance set, odd row indexes get it and even ones get
                // RowAppearance. For example, row 3 takes the alternate and row 4 the normal one.
                // Without it, RowAppearance is applied only when not empty.
                if (StyleHelper.IsAppearanceSet(rtAllPowerResult.TableDef?.AlternateRowAppearance))
                {
                    if (pmOlapArrayRowIndex % 2 == 1)
                    {
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef?.AlternateRowAppearance);
                    }
                    else
                    {
                        ApplyAppearance(pmE, rtAllPowerResult.TableDef?.RowAppearance);
                    }
                }
                else if (rtAllPowerResult.TableDef?.RowAppearance?.isEmpty == false)
                {
                    ApplyAppearance(pmE, rtAllPowerResult.TableDef.RowAppearance);
                }

                // Column appearance comes before row appearance, so the row wins where both set a
                // property.
                ApplyAppearance(pmE, rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.Appearance);
                // A row index at or beyond Rows.Length skips the row appearance and logs a warning
                // instead of throwing.
                if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex)
                {
                    ApplyAppearance(pmE, rtAllPowerResult.StarDataset.Rows[pmOlapArrayRowIndex]?.Appearance);
                }
                else
                {
                    Logger.LogWarning($"CreateTextCell (1) wrong pmOlapArrayRowIndex = {pmOlapArrayRowIndex} RowsCount={rtAllPowerResult.StarDataset.Rows.Length}");
                }

                // In editable tables using the basis colour, editable columns without
                // SuppressInputColors get the basis brush. This replaces any background from the
                // layers above.
                if (rtAllPowerResult?.TableDef?.AllowEditing == true)
                {
                    if(rtAllPowerResult?.TableDef?.UseBasisColor == true)
                    {
                        if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.ReadOnly != true)
                        {
                            if (rtAllPowerResult.StarDataset.Cols[pmOlapArrayColIndex]?.SuppressInputColors != true)
                            {
                              pmE.Style.Background = rtTableDefHelper.BasisBrush;
                            }
                        }
                    }
                }

                // Cells in an area-header column or row keep their styling but show no text.
                if (!applyOnlyFormatIn)
                {
                    if (rtAllPowerResult?.StarDataset?.Cols[pmOlapArrayColIndex]?.ColRowType == ColRowDefinition.EColRowType.Areaheader)
                    {
                        pmE.Style.CellValue = "";
                    }
                    else
                    {
                        if (rtAllPowerResult.StarDataset.Rows.Length > pmOlapArrayRowIndex)
                        {
                            if (rtAllPowerResult?.StarDataset?.Rows[pmOlapArrayRowIndex]?.ColRowType == ColRowDefinition.EColRowType.Areaheader)
                            {
                                pmE.Style.CellValue = "";
                            }
                        }
                        else
                        {
                            Logger.Log($"CreateTextCell (2) wrong pmOlapArrayRowIndex = {pmOlapArrayRowIndex} RowsCount={rtAllPowerResult.StarDataset.Rows.Length}");
                        }
                    }
                    // Called with false, so a matching edit cell gets the text edit template
                    // rather than the data one.
                    CheckForEdit(pmE, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Turns the grid cell into a template cell when it is the one stored in
        /// rtEditCellColumnIndex and rtEditCellRowIndex and CellAllowEdit permits it. These use
        /// grid coordinates from pmE.Cell, not the dataset indexes the callers receive.
        /// </summary>
        private void CheckForEdit(GridQueryCellInfoEventArgs pmE, bool pmDataCell)
        {
            if (CellAllowEdit(pmE.Cell.ColumnIndex, pmE.Cell.RowIndex))
            {
                if (rtEditCellRowIndex == pmE.Cell.RowIndex)
                {
                    if (rtEditCellColumnIndex == pmE.Cell.ColumnIndex)
                    {
                        // Records whether the cell being edited is a data cell or a text cell.
                        // CheckForEdit sets this field on each matching query.
                        rtEditDataCell = pmDataCell;
                        Logger.LogDebug($"CheckForEdit {rtEditCellColumnIndex}/{rtEditCellRowIndex}");
                        // The DataTemplate cell type works with CellItemTemplateKey, which picks
                        // the data or text edit template by key.
                        pmE.Style.CellType = "DataTemplate";
                        if (pmDataCell)
                        {
                            pmE.Style.CellItemTemplateKey = "EditDataCellTemplate";
                        }
                        else
                        {
                            pmE.Style.CellItemTemplateKey = "EditTextCellTemplate";
                        }
                        // Removing the handler before adding it keeps repeated queries of the edit
                        // cell from stacking further KeyUp subscriptions.
                        CellGrid.KeyUp -= CellGridKeyUp;
                        CellGrid.KeyUp += CellGridKeyUp;
                    }
                }
            }
        }

        /// <summary>
        /// Formats a number by a column or row definition: scale, convert with the definition's
        /// settings, then append the suffix. NaN skips all of this and returns the value's own
        /// ToString.
        /// </summary>
        private string GetFormattedCellValue(double pmDoubleVal, ColRowDefinition pmColRowDefinition)
        {
            if (!double.IsNaN(pmDoubleVal))
            {
                // Percent formats store fractions and show them scaled. For example, 0.125 becomes
                // 12.5, which is converted and then gets " %".
                if (pmColRowDefinition.CellFormat == ECellFormat.ZahlProzent
                    || pmColRowDefinition.CellFormat == ECellFormat.PercentageChanges)
                {
                    pmDoubleVal *= 100; ;  
                }

                // The scaled value is converted with the definition passed in, unlike the null
                // definition used for unformatted summary cells.
                var numberAsText = ConvertDoubleToString(pmDoubleVal, pmColRowDefinition, LanguageHelper.NumberFormatInfo);

                // The overload below may also blank the number text, as it does for the date and
                // time formats.
                GetFormattedCellValue(ref numberAsText, out string appendix, pmColRowDefinition.CellFormat);
                
                return numberAsText + appendix;
            }
            else
            {
                // Uses the current culture's default formatting, not
                // LanguageHelper.NumberFormatInfo.
                return pmDoubleVal.ToString();
            }
        }

        /// <summary>
        /// Sets pmAppendix to the unit suffix for pmCellFormat and prefixes it with one space when
        /// it is not empty. Formats without a case keep the number and get no suffix. The suffixes
        /// match GetSpecialCellFormatAppendix case for case, so a change here must be made there
        /// too, or RemoveSpecialChars will no longer strip it.
        /// </summary>
        private void GetFormattedCellValue(ref string pmNumber, out string pmAppendix, ECellFormat pmCellFormat)
        {
            pmAppendix = "";
            switch (pmCellFormat)
            {
                // The date, timestamp and time formats drop the number text entirely. The cell
                // then shows the current local date or time, not anything taken from the value.
                case ECellFormat.Datum:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToShortDateString();
                    break;
                case ECellFormat.Zeitstempel:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToString(CultureInfo.CurrentCulture);
                    break;
                case ECellFormat.Uhrzeit:
                    pmNumber = "";
                    pmAppendix = DateTime.Now.ToShortTimeString();
                    break;
                // Both percent formats share the "%" suffix. GetFormattedCellValue(double, ...)
                // has already multiplied their value by 100.
                case ECellFormat.PercentageChanges:
                case ECellFormat.ZahlProzent:
                    pmAppendix = "%";
                    break;
                // The Millionen cases use the localized "Mrd" key and the Tausend cases the "Mio"
                // key. The 2DP variants use "Tsd", "Mio" or "Mrd" as their names show. The
                // currency sign or code is appended after a space.
                case ECellFormat.MillionenDollar:
                    pmAppendix = "Mrd".GetLocalized() + " $";
                    break;
                case ECellFormat.MillionenEuro:
                    pmAppendix = "Mrd".GetLocalized() + " €";
                    break;
                case ECellFormat.MillionenPfund:
                    pmAppendix = "Mrd".GetLocalized() + " £";
                    break;
                case ECellFormat.MillionenSchweizerFranken:
                    pmAppendix = "Mrd".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ZahlDollar:
                    pmAppendix = "$";
                    break;
                case ECellFormat.ZahlEuro:
                    pmAppendix = "€";
                    break;
                case ECellFormat.ZahlPfund:
                    pmAppendix = "GBP";
                    break;
                case ECellFormat.TausendDollar:
                    pmAppendix = "Mio".GetLocalized() + " $";
                    break;
                case ECellFormat.TausendPfund:
                    pmAppendix = "Mio".GetLocalized() + " £";
                    break;
                case ECellFormat.TausendEuro:
                    pmAppendix = "Mio".GetLocalized() + " €";
                    break;
                case ECellFormat.TausendSchweizerFranken:
                    pmAppendix = "Mio".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ZahlPfund2DP:
                    pmAppendix = "£";
                    break;
                case ECellFormat.ZahlSchweizerFranken:
                    pmAppendix = "CHF";
                    break;
                case ECellFormat.TausendSchweizerFranken2DP:
                    pmAppendix = "Tsd".GetLocalized() + " CHF";
                    break;
                case ECellFormat.MillionenSchweizerFranken2DP:
                    pmAppendix = "Mio".GetLocalized() + " CHF";
                    break;
                case ECellFormat.MilliardenSchweizerFranken2DP:
                    pmAppendix = "Mrd".GetLocalized() + " CHF";
                    break;
                case ECellFormat.TausendDollar2DP:
                    pmAppendix = "Tsd".GetLocalized() + " $";
                    break;
                case ECellFormat.TausendEuro2DP:
                    pmAppendix = "Tsd".GetLocalized() + " €";
                    break;
                case ECellFormat.TausendPfund2DP:
                    pmAppendix = "Tsd".GetLocalized() + " £";
                    break;
                case ECellFormat.TausendSchweizerFranken2DPCCU:
                    pmAppendix = "Tsd".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ZahlSchweizerFranken2DPCCU:
                    pmAppendix = "sFr";
                    break;
            }
            // The separating space goes in front of the suffix only. For example, "12,5" with
            // ZahlEuro becomes "12,5 €", while an unlisted format leaves "12,5" unchanged.
            if (!string.IsNullOrEmpty(pmAppendix))
            {
                pmAppendix = " " + pmAppendix;
            }
        }

        /// <summary>
        /// Removes "%" and every currency suffix from str and returns what is left, so displayed
        /// text can be read as a number again. The space that came before a suffix is kept, and str
        /// must not be null, since Contains is called on it.
        /// </summary>
        private string RemoveSpecialChars(string str)
        {
            // Order matters: each compound suffix, such as the localized "Mio $", comes before its
            // bare symbol "$". If "$" went first, the localized word would remain and the compound
            // pattern would no longer match. Date and time formats are not listed, so their text
            // is never stripped.
            string[] patterns = {
            "%",
            GetSpecialCellFormatAppendix(ECellFormat.MillionenDollar),
            GetSpecialCellFormatAppendix(ECellFormat.TausendDollar),
            GetSpecialCellFormatAppendix(ECellFormat.TausendDollar2DP),
            GetSpecialCellFormatAppendix(ECellFormat.ZahlDollar),
            GetSpecialCellFormatAppendix(ECellFormat.MillionenEuro),
            GetSpecialCellFormatAppendix(ECellFormat.TausendEuro),
            GetSpecialCellFormatAppendix(ECellFormat.TausendEuro2DP),
            GetSpecialCellFormatAppendix(ECellFormat.ZahlEuro),
            GetSpecialCellFormatAppendix(ECellFormat.MillionenPfund),
            GetSpecialCellFormatAppendix(ECellFormat.TausendPfund),
            GetSpecialCellFormatAppendix(ECellFormat.TausendPfund2DP),
            GetSpecialCellFormatAppendix(ECellFormat.ZahlPfund2DP),
            GetSpecialCellFormatAppendix(ECellFormat.ZahlPfund),
            GetSpecialCellFormatAppendix(ECellFormat.MillionenSchweizerFranken),
            GetSpecialCellFormatAppendix(ECellFormat.TausendSchweizerFranken),
            GetSpecialCellFormatAppendix(ECellFormat.TausendSchweizerFranken2DPCCU),
            GetSpecialCellFormatAppendix(ECellFormat.ZahlSchweizerFranken2DPCCU),
            GetSpecialCellFormatAppendix(ECellFormat.MilliardenSchweizerFranken2DP),
            GetSpecialCellFormatAppendix(ECellFormat.MillionenSchweizerFranken2DP),
            GetSpecialCellFormatAppendix(ECellFormat.TausendSchweizerFranken2DP),
            GetSpecialCellFormatAppendix(ECellFormat.ZahlSchweizerFranken)};

            // Each pattern is replaced everywhere it occurs in str, in list order.
            for (int i = 0; i < patterns.Length; i++)
            {
                if (str.Contains(patterns[i]))
                {
                    str = str.Replace(patterns[i], "");
                }
            }

            return str;
        }

        /// <summary>
        /// Returns the bare unit suffix for a format, with no leading space, or "" for any format
        /// without a case. It is the same mapping as the ref/out GetFormattedCellValue overload.
        /// </summary>
        private string GetSpecialCellFormatAppendix(ECellFormat pmCellFormat)
        {
            string appendix = "";
            switch (pmCellFormat)
            {
                // Date and time formats return the current local time as text, which changes from
                // call to call.
                case ECellFormat.Datum:
                    appendix = DateTime.Now.ToShortDateString();
                    break;
                case ECellFormat.Zeitstempel:
                    appendix = DateTime.Now.ToString(CultureInfo.CurrentCulture);
                    break;
                case ECellFormat.Uhrzeit:
                    appendix = DateTime.Now.ToShortTimeString();
                    break;
                case ECellFormat.PercentageChanges:
                case ECellFormat.ZahlProzent:
                    appendix = "%";
                    break;
                case ECellFormat.MillionenDollar:
                    appendix = "Mrd".GetLocalized() + " $";
                    break;
                case ECellFormat.MillionenEuro:
                    appendix = "Mrd".GetLocalized() + " €";
                    break;
                case ECellFormat.MillionenPfund:
                    appendix = "Mrd".GetLocalized() + " £";
                    break;
                case ECellFormat.MillionenSchweizerFranken:
                    appendix = "Mrd".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ZahlDollar:
                    appendix = "$";
                    break;
                case ECellFormat.ZahlEuro:
                    appendix = "€";
                    break;
                case ECellFormat.ZahlPfund:
                    appendix = "GBP";
                    break;
                case ECellFormat.TausendDollar:
                    appendix = "Mio".GetLocalized() + " $";
                    break;
                case ECellFormat.TausendPfund:
                    appendix = "Mio".GetLocalized() + " £";
                    break;
                case ECellFormat.TausendEuro:
                    appendix = "Mio".GetLocalized() + " €";
                    break;
                case ECellFormat.TausendSchweizerFranken:
                    appendix = "Mio".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ZahlPfund2DP:
                    appendix = "£";
                    break;
                case ECellFormat.ZahlSchweizerFranken:
                    appendix = "CHF";
                    break;
                case ECellFormat.TausendSchweizerFranken2DP:
                    appendix = "Tsd".GetLocalized() + " CHF";
                    break;
                case ECellFormat.MillionenSchweizerFranken2DP:
                    appendix = "Mio".GetLocalized() + " CHF";
                    break;
                case ECellFormat.MilliardenSchweizerFranken2DP:
                    appendix = "Mrd".GetLocalized() + " CHF";
                    break;
                case ECellFormat.TausendDollar2DP:
                    appendix = "Tsd".GetLocalized() + " $";
                    break;
                case ECellFormat.TausendEuro2DP:
                    appendix = "Tsd".GetLocalized() + " €";
                    break;
                case ECellFormat.TausendPfund2DP:
                    appendix = "Tsd".GetLocalized() + " £";
                    break;
                case ECellFormat.TausendSchweizerFranken2DPCCU:
                    appendix = "Tsd".GetLocalized() + " sFr";
                    break;
                case ECellFormat.ZahlSchweizerFranken2DPCCU:
                    appendix = "sFr";
                    break;
            }
            return appendix;
        }

        /// <summary>
        /// Reports whether an appearance carries nothing beyond the defaults. Null counts as
        /// default. Any colour set, a font size other than 8 or 0, bold, italic or underline, a
        /// font name other than "Verdana" or empty, or a non-Auto alignment makes it non-default.
        /// </summary>
        private bool IsAppearanceDefault(PresAppearance pmAppearance)
        {
            if (pmAppearance == null)
            {
                return true;
            }
            else
            {
                // Unlike the gate in ApplySingleDataFieldAppearance, white counts here: only an
                // empty colour is default.
                if (!pmAppearance.BackColor.isEmpty || !pmAppearance.ForeColor.isEmpty)
                {
                    return false;
                }
                // Both 8 and 0 count as default size. 0 stands for unset, and 8 matches the
                // fallback used when styling cells.
                if (pmAppearance.FontData.SizeInPoints != 8f && pmAppearance.FontData.SizeInPoints != 0f)
                {
                    return false;
                }
                if (pmAppearance.FontData.Bold || pmAppearance.FontData.Italic || pmAppearance.FontData.Underline)
                {
                    return false;
                }
                // An empty name and "Verdana" both count as default. The comparison is
                // case-sensitive.
                if (pmAppearance.FontData.Name != "Verdana" && !string.IsNullOrEmpty(pmAppearance.FontData.Name))
                {
                    return false;
                }
                if (pmAppearance.TextHAlign != PresAppearance.HAlign.Auto || pmAppearance.TextVAlign != PresAppearance.VAlign.Auto)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
