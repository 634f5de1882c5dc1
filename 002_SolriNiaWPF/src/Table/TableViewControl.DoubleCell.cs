/*
 * Fills the Syncfusion cell style for one numeric value held in rtDoubleArray, addressed by
 * column, row and comparison index. The checks run in a fixed order: sparkline and data bar
 * columns first, then traffic-light definitions that use data bars, then column traffic-light
 * symbols, then row traffic-light symbols, and finally plain formatted text through
 * CreateTextCell. Each traffic-light path first tries a colour-code icon from rtTableDefHelper,
 * then a bitmap symbol, and falls back to text when no bitmap exists. The bitmap paths then layer
 * table, row and column appearances and may paint a traffic-light colour or an input colour as the
 * background. The method reads the shared fields rtAllPowerResult, rtDoubleArray, rtTableDefHelper
 * and rtAggregatedRowAppearanceIndexes and writes its result into e.Style.
 */
using DevExpress.Map;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting.Native;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Table.TrafficLightDataTemplates;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Unity;
using UIAutomation = System.Windows.Automation;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
using UserControl = System.Windows.Controls.UserControl;
using UIElement = System.Windows.UIElement;
using VelnoNia;
using CalvoVia;
using PrinoVia.Helpers;
using VelnoNia;
using Prism.Commands;
using Syncfusion.Windows.Controls.ColorUI;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.XlsIO;
using Newtonsoft.Json;
using Syncfusion.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using Brushes = System.Windows.Media.Brushes;
using LanguageHelper = GalmeVo.WPF.Localization.LanguageHelper;
using Syncfusion.Windows.Shared;
using DevExpress.Xpf.Map;
using DevExpress.Utils;
using PathGeometry = System.Windows.Media.PathGeometry;
using Point = System.Windows.Point;
using Syncfusion.Windows.Controls.RichTextBoxAdv;
using System.Windows.Documents;
using Syncfusion.ComponentModel;
using System.Windows.Threading;

namespace SolriNia.WPF.Table
{
    /// <summary>
    /// The table view control is the main Adhoc element and shows tables an switches between some interaction modes
    /// If the tableview control is collapsed, then it is in view control switching situtaion and may contact the old view control
    /// The tableview control contains the internal table, which is the Syncfusion grid.
    /// The underlaying table def has an internal table helper, which translates between different presentation classes, controls the lists of double and event lists and provides matching information
    /// </summary>
    public partial class TableViewControl : UserControl, ITableViewControl
    {
        #region private functions

        #region graphics

        /// <summary>
        /// The column and row indexes address both rtDoubleArray, as [column, row, comparison], and
        /// StarDataset.Cols and StarDataset.Rows. The method returns true only on the two
        /// colour-code icon paths. Sparklines, data bars, bitmap symbols, text fallbacks and
        /// out-of-range reads all return false. When applyOnlyFormatIn is set, no sparkline,
        /// data-bar cell or traffic-light symbol is built; the cell is blanked, left unchanged or
        /// passed to the text path with the flag.
        /// </summary>
        private bool CreateDoubleCell(GridQueryCellInfoEventArgs e, int lcOlapArrayColIndex, int lcOlapArrayRowIndex, int lcOlapArrayComparisonIndex, bool applyOnlyFormatIn)
        {
            // nothing special for the row headers

            if (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].StarLightColType == EStarLightColType.Sparkline)
            {
                // Heading rows and format-only passes get no chart. The template key and value are
                // set to empty strings instead, so the sparkline column shows nothing in those
                // cells.
                if (rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].ColRowType != ColRowDefinition.EColRowType.Heading && !applyOnlyFormatIn)
                {
                    //	Use the Seqence Chart
                    CreateSparklineCell(e, lcOlapArrayRowIndex, lcOlapArrayColIndex, lcOlapArrayComparisonIndex);
                }
                else
                {
                    e.Style.CellItemTemplateKey = "";
                    e.Style.CellValue = "";
                }
                // Sparkline columns stop here in every case, so none of the traffic-light or text
                // logic below applies to them.
                return false;
            }
            // A data bar column in a format-only pass is not stopped here. It continues to the
            // traffic-light checks and can end in the text path.
            if (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].StarLightColType == EStarLightColType.DataBar && !applyOnlyFormatIn)
            {
                CreateDataBarCell(e, lcOlapArrayRowIndex, lcOlapArrayColIndex, 0, lcOlapArrayComparisonIndex);
                return false;
            }
            // val stays 0 until one of the branches below reads it from rtDoubleArray, and it is
            // the value shown and passed to the colour helpers.
            double val = 0;

            // Traffic-light definitions that use data bars, on either the column or the row, end
            // the method with nothing written to e.Style, whatever applyOnlyFormatIn is. On the
            // row side the row index is first checked against StarDataset.Rows.Length.
            if ((rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].UseTrafficLightDefs == true &&
                 rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].TrafficLightDefs is not null &&
                 rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].TrafficLightDefs.UseDataBars == true) ||
                (rtAllPowerResult.StarDataset.Rows.Length > lcOlapArrayRowIndex &&
                 rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].UseTrafficLightDefs == true &&
                 rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].TrafficLightDefs is not null &&
                 rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].TrafficLightDefs.UseDataBars == true))
                return false;

            // Column traffic lights are tried before row traffic lights. If the inner condition
            // fails (no definitions, a heading row, symbols off, or a format-only pass), control
            // falls through to the row traffic-light check further down instead of returning.
            if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].UseTrafficLightDefs == true)
            {
                if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].TrafficLightDefs is not null &&
                   rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].ColRowType != ColRowDefinition.EColRowType.Heading &&
                   rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].TrafficLightDefs.UseSymbols == true &&
                   !applyOnlyFormatIn)
                {
                    // val is the value that is displayed. thresholdVal is the value that is compared
                    // against the thresholds. They differ only when an offset is configured.
                    val = rtDoubleArray[lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex];
                    
                    double thresholdVal = val;

                    // Example: column 3 with Offset -1 compares against column 2. Column 3 with
                    // Offset 2, in an array 5 columns wide, gives index 5. That fails the range
                    // check, logs the localized error and keeps thresholdVal equal to val. The
                    // GetLength results follow the same column, row, comparison order used for
                    // reads.
                    if (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].TrafficLightDefs.Offset != 0)
                    {
                        int offset = rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].TrafficLightDefs.Offset;
                        int colLength = rtDoubleArray.GetLength(0);
                        int rowLength = rtDoubleArray.GetLength(1);
                        int comparisonLength = rtDoubleArray.GetLength(2);

                        if (((lcOlapArrayColIndex + offset) < colLength) && ((lcOlapArrayColIndex + offset) >= 0) && (lcOlapArrayRowIndex < rowLength) && lcOlapArrayComparisonIndex < comparisonLength)
                            thresholdVal = rtDoubleArray[lcOlapArrayColIndex + offset, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex];
                        else
                            Logger.LogError(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ErrorTrafficLightColDefinitionOffset"));
                    }
                    // A non-empty colour code selects the icon path below. A null or empty code
                    // selects the bitmap path.
                    string colorCode = rtTableDefHelper.TrafficLightColorInfo(rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex], thresholdVal);

                    // Order matters here. The alternate lookup replaces the normal code, and
                    // DisableRowTrafficLight then overrides both by nulling it, which sends the
                    // cell to the bitmap path.
                    if (rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].ShowAlternateTrafficLight)
                        colorCode = rtTableDefHelper.AlternativeTrafficLightColorInfo(rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex], thresholdVal);

                    if (rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].DisableRowTrafficLight)
                        colorCode = null; // switch off row appearance at cell level
                    
                    if (!string.IsNullOrEmpty(colorCode))
                    {
                        #region	Use Preset Traffic Light Symbol (ColCode)

                        // gs starts from the combined appearances for this row. The column
                        // appearance and, where allowed, the row appearance are then passed
                        // through GetGridStyleInfoFromAppearance in that order.
                        GridStyleInfo gs = GetAllGridStyleInfosFromAppearances(lcOlapArrayRowIndex);

                        // The enclosing condition already required a non-heading row, so this
                        // branch is in practice taken when the column is a heading, and then only
                        // the column appearance is layered. Otherwise the column appearance is
                        // layered and then the row appearance, when the row index is in range.
                        if (rtAllPowerResult.StarDataset.Rows.Length > lcOlapArrayRowIndex &&
                            (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.ColRowType == ColRowDefinition.EColRowType.Heading ||
                             rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.ColRowType == ColRowDefinition.EColRowType.Heading))
                        {
                            gs = GetGridStyleInfoFromAppearance(
                                rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex]?.Appearance, gs);
                            if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.ColRowType != ColRowDefinition.EColRowType.Heading)
                                gs = GetGridStyleInfoFromAppearance(
                                    rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex]?.Appearance, gs);
                        }
                        else
                        {
                            gs = GetGridStyleInfoFromAppearance(rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex]?.Appearance, gs);
                            if (rtAllPowerResult.StarDataset.Rows.Length > lcOlapArrayRowIndex)
                                gs = GetGridStyleInfoFromAppearance(
                                    rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex]?.Appearance, gs);
                        }

                        // SymbolsOnLeft puts the icon next to the formatted number. Otherwise the
                        // icon is centred with no text.
                        if (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex].TrafficLightDefs.SymbolsOnLeft)
                        {

                            // editable TrafficLightIconImage with flexible columns and autofit does not work
                            string dispString = ConvertDoubleToString(val, GetColDef(lcOlapArrayColIndex), LanguageHelper.NumberFormatInfo);

                            // Negative values are shown red when the column's
                            // ShowNegativeValuesRed is set, and in the table's NegativeNumberColor
                            // when only the table flag is set. With neither flag the text keeps
                            // gs's foreground. Example: val -5 with only ShowNegativeNumbersRed
                            // set gets the NegativeNumberColor brush.
                            if (val < 0)
                                if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].ShowNegativeValuesRed == true
                                    || rtAllPowerResult.TableDef.ShowNegativeNumbersRed == true
                                    )
                                {
                                    if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].ShowNegativeValuesRed == true)
                                        gs.Foreground = Brushes.Red;
                                    else
                                        gs.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef.NegativeNumberColor);

                                    e.Style.CellValue = new TrafficLightIconOnLeft(colorCode, dispString, gs);

                                }
                                else
                                    e.Style.CellValue = new TrafficLightIconOnLeft(colorCode, dispString, gs);
                            else
                                e.Style.CellValue = new TrafficLightIconOnLeft(colorCode, dispString, gs);

                            e.Style.CellItemTemplateKey = "TrafficLightIconOnLeftTemplate";
                        }
                        else
                        {
                            // The centred variant reuses TrafficLightIconOnLeft with empty text
                            // and keeps gs, and it selects the centre template key instead.
                            e.Style.CellValue = new TrafficLightIconOnLeft(colorCode, string.Empty, gs);
                            e.Style.CellItemTemplateKey = "TrafficLightIconCenterTemplate";
                        }

                        e.Style.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        // Only the colour-code icon paths report true. The background layering and
                        // input colours further down are not applied to these cells.
                        return true;
                        #endregion
                        
                    }
                    else
                    {

                        #region	Use Preset Traffic Light Symbol (ActiveX)

                        // With no colour code, a bitmap is requested for the same column and
                        // threshold value. ShowAlternateTrafficLight and DisableRowTrafficLight
                        // are not consulted for this lookup.
                        byte[] arrbmp = rtTableDefHelper.TrafficLightBitmapImage(
                            rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex], thresholdVal);

                        // Without a bitmap the cell becomes a static cell. The item template and
                        // its key are cleared before CreateTextCell fills in the formatted text.
                        if (arrbmp is null)
                        {

                            e.Style.CellType = "Static";
                            e.Style.CellItemTemplate = null;
                            e.Style.CellItemTemplateKey = "";

                            CreateTextCell(val, lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex, e, applyOnlyFormatIn);

                            // Vertical centring is assigned after CreateTextCell, so it takes
                            // precedence over any vertical alignment set there.
                            e.Style.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                            // With SymbolsOnLeft, the column's TextHAlign maps directly, with
                            // Inherit counting as Left. Vertical alignment changes only for Top or
                            // Bottom, so Inherit and Center keep the centred value. Without
                            // SymbolsOnLeft the text is centred horizontally.
                            if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].TrafficLightDefs.SymbolsOnLeft == true)
                            {
                                if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance.TextHAlign == PresAppearance.HAlign.Inherit ||
                                     rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance.TextHAlign == PresAppearance.HAlign.Left)
                                    e.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                else if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance.TextHAlign == PresAppearance.HAlign.Center)
                                    e.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                else if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance.TextHAlign == PresAppearance.HAlign.Right)
                                    e.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

                                if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance.TextVAlign != PresAppearance.VAlign.Inherit &&
                                    rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance.TextVAlign != PresAppearance.VAlign.Center)
                                    if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance.TextVAlign == PresAppearance.VAlign.Top)
                                        e.Style.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                    else if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance.TextVAlign == PresAppearance.VAlign.Bottom)
                                        e.Style.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                            }
                            else
                            {
                                e.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            }

                            return false;
                        }
                        // 2097152 bytes is 2048 KB. Larger bitmaps are only logged, not rejected,
                        // and the message reports the size in whole KB because of integer
                        // division.
                        if (arrbmp.Length > 2097152)
                            Logger.LogDebug($"!!! Col {lcOlapArrayColIndex} TrafficLight bitmap is big {arrbmp.Length / 1024} KBytes !!!");
                        if (!applyOnlyFormatIn)
                        {
                            // The bitmap symbol text follows the icon path's negative-value rules,
                            // with one difference. The brush goes straight into
                            // TrafficLightSymbolOnLeft, and non-negative values or negative values
                            // without either flag use black.
                            if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].TrafficLightDefs.SymbolsOnLeft == true)
                            {
                                // editable TrafficLightIconImage with flexible columns and autofit does not work
                                string dispString = ConvertDoubleToString(val, GetColDef(lcOlapArrayColIndex), LanguageHelper.NumberFormatInfo);

                                if (val < 0)
                                    if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].ShowNegativeValuesRed == true
                                        || rtAllPowerResult.TableDef.ShowNegativeNumbersRed == true
                                        )
                                    {
                                        if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].ShowNegativeValuesRed == true)
                                            e.Style.CellValue = new TrafficLightSymbolOnLeft(
                                                arrbmp,
                                                dispString, Brushes.Red);
                                        else
                                        {
                                            System.Windows.Media.SolidColorBrush scb =
                                                StyleHelper.GetSolidColorBrushFromArgbColor(
                                                    rtAllPowerResult.TableDef.NegativeNumberColor);
                                            e.Style.CellValue = new TrafficLightSymbolOnLeft(
                                                arrbmp,
                                                dispString, scb);
                                        }

                                    }
                                    else
                                        e.Style.CellValue = new TrafficLightSymbolOnLeft(
                                            arrbmp,
                                            dispString, Brushes.Black);
                                else
                                    e.Style.CellValue = new TrafficLightSymbolOnLeft(
                                        arrbmp,
                                        dispString, Brushes.Black);

                            }
                            else
                            {
                                // The centred bitmap symbol receives the formatted value as its
                                // third argument and an empty second argument.
                                string dispString = ConvertDoubleToString(val, GetColDef(lcOlapArrayColIndex), LanguageHelper.NumberFormatInfo);
                                e.Style.CellValue = new TrafficLightDataTemplates.TrafficLightSymbolOnCenter(
                                    arrbmp,
                                    string.Empty, dispString);
                            }
                        }
                        #endregion

                        // Background layering runs in this order: table CellAppearance first, then
                        // one row-level choice, then the column appearance through
                        // ApplyAppearance. The row-level choice is the aggregated or basis
                        // appearance when ApplyRowLevelApperance is on and all three inputs exist.
                        // Failing that it is the alternating-row scheme, and failing that a
                        // non-empty RowAppearance.
                        ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef?.CellAppearance);
                        if (rtAllPowerResult.TableDef?.ApplyRowLevelApperance == true &&
                            rtAllPowerResult.TableDef.BasisRowAppearance is not null &&
                            rtAllPowerResult.TableDef?.AggregatedRowAppearance is not null &&
                            rtAggregatedRowAppearanceIndexes is not null)
                        {
                            // rtAggregatedRowAppearanceIndexes lists the row indexes that get the
                            // aggregated appearance. Every other row gets the basis appearance.
                            if (rtAggregatedRowAppearanceIndexes.Contains(lcOlapArrayRowIndex))
                                ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef.AggregatedRowAppearance);
                            else
                                ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef.BasisRowAppearance);
                        }
                        else if (StyleHelper.IsAppearanceSet(rtAllPowerResult.TableDef?.AlternateRowAppearance))
                        {
                            // Odd indexes get the alternate appearance, so rows 1, 3 and 5
                            // alternate while rows 0, 2 and 4 use RowAppearance.
                            if (lcOlapArrayRowIndex % 2 == 1)
                                ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef?.AlternateRowAppearance);
                            else
                                ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef?.RowAppearance);
                        }
                        else if (rtAllPowerResult.TableDef?.RowAppearance?.isEmpty == false)
                            ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef.RowAppearance);

                        ApplyAppearance(e, rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].Appearance);

                        // Column symbols are on in this branch, so the first parenthesised group
                        // is always false here. The method continues only when the row also has
                        // traffic-light definitions in use that are non-null, have no data bars
                        // and have UseSymbols false. Then the row's traffic-light colour is
                        // painted behind the column's bitmap symbol.
                        if (((rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.UseTrafficLightDefs != true ||
                              rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.TrafficLightDefs is not null) &&
                             rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.TrafficLightDefs?.UseSymbols != true) ||
                            rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.UseTrafficLightDefs != true ||
                            rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.TrafficLightDefs is null ||
                            rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.TrafficLightDefs?.UseDataBars == true ||
                            rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.TrafficLightDefs?.UseSymbols != false)
                            return false;
                        bool traf_alternate = rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex]?.ShowAlternateTrafficLight ?? false;
                        Logger.LogDebug($"CreateDoubleCell TrafficLightBrush (1) rowI = {lcOlapArrayRowIndex} alternate = {traf_alternate}  val = {val}");
                        // The brush receives val rather than thresholdVal. A non-zero row Offset
                        // is only reported in the log below.
                        ArgbColor col = rtTableDefHelper.TrafficLightBrush(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex], lcOlapArrayRowIndex, val, traf_alternate, true);
                        e.Style.Background = StyleHelper.LanravanBrushes(col);
                        // Colours with Brightness below 60 get a white foreground so the value
                        // stays readable on a dark fill.
                        if (col.Brightness < 60)
                            e.Style.Foreground = Brushes.White;

                        if (rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.TrafficLightDefs.Offset != 0)
                        {
                            Logger.LogError("TrafficLight RowTrafficLight on ColumnTrafficLight with Offset");
                        }
                        return false;
                    }
                    
                }
            }
            // Row traffic-light symbols are handled when the column branch above was not entered
            // or fell through. The row must be in range and must not be a heading, and format-only
            // passes never reach this block.
            if (rtAllPowerResult.StarDataset.Rows.Length > lcOlapArrayRowIndex &&
                rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].ColRowType != ColRowDefinition.EColRowType.Heading &&
                ((rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].UseTrafficLightDefs == true &&
                 rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].TrafficLightDefs is not null &&
                 rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].TrafficLightDefs.UseSymbols == true)
               ) &&
                !applyOnlyFormatIn)
            {
                // CellType is set to DataTemplate before any lookup. The no-bitmap path below
                // switches it back to Static.
                e.Style.CellType = "DataTemplate";

                val = rtDoubleArray[lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex];

                double thresholdVal = val;

                // A row Offset works like the column one but shifts along rows. Row 4 with Offset
                // -2 compares against row 2 in the same column and comparison slot. A shifted
                // index outside 0 to rowLength-1 logs the localized row error and keeps the cell's
                // own value.
                if (rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].TrafficLightDefs.Offset != 0)
                {
                    int offset = rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].TrafficLightDefs.Offset;
                    int colLength = rtDoubleArray.GetLength(0);
                    int rowLength = rtDoubleArray.GetLength(1);
                    int comparisonLength = rtDoubleArray.GetLength(2);

                    if ((lcOlapArrayColIndex < colLength) && ((lcOlapArrayRowIndex + offset) < rowLength) && ((lcOlapArrayRowIndex + offset) >= 0) && lcOlapArrayComparisonIndex < comparisonLength)
                        thresholdVal = rtDoubleArray[lcOlapArrayColIndex, lcOlapArrayRowIndex + offset, lcOlapArrayComparisonIndex];
                    else
                        Logger.LogError(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ErrorTrafficLightRowDefinitionOffset"));
                }

                // Unlike the column path, no alternate or disabled-row override is applied to the
                // row colour code.
                string colorCode = rtTableDefHelper.TrafficLightColorInfo(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex], thresholdVal);

                if (!string.IsNullOrEmpty(colorCode))
                {
                    #region	Use Preset Traffic Light Symbol (ColCode)

                    // Only the combined appearances and the row appearance feed gs here; the
                    // column appearance is not layered in.
                    GridStyleInfo gs = GetAllGridStyleInfosFromAppearances(lcOlapArrayRowIndex);

                    if (rtAllPowerResult.StarDataset.Rows.Length > lcOlapArrayRowIndex)
                        gs = GetGridStyleInfoFromAppearance(
                            rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex]?.Appearance, gs);

                    // On this icon path the number format comes from the row definition through
                    // GetRowDef. Negative colouring still reads the column's ShowNegativeValuesRed
                    // together with the table flag, with the same red versus NegativeNumberColor
                    // precedence as the column path.
                    if (rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex].TrafficLightDefs.SymbolsOnLeft)
                    {

                        // editable TrafficLightIconImage with flexible columns and autofit does not work

                        string dispString = ConvertDoubleToString(val, GetRowDef(lcOlapArrayRowIndex), LanguageHelper.NumberFormatInfo);

                        if (val < 0)
                            if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].ShowNegativeValuesRed == true
                                || rtAllPowerResult.TableDef.ShowNegativeNumbersRed == true
                                )
                            {
                                if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].ShowNegativeValuesRed == true)
                                    gs.Foreground = Brushes.Red;
                                else
                                    gs.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtAllPowerResult.TableDef.NegativeNumberColor);

                                e.Style.CellValue = new TrafficLightIconOnLeft(colorCode, dispString, gs);
                            }
                            else
                                e.Style.CellValue = new TrafficLightIconOnLeft(colorCode, dispString, gs);
                        else
                            e.Style.CellValue = new TrafficLightIconOnLeft(colorCode, dispString, gs);

                        e.Style.CellItemTemplateKey = "TrafficLightIconOnLeftTemplate";

                    }
                    else
                    {

                        // The centred row icon is built without passing gs, unlike the
                        // left-aligned variant.
                        e.Style.CellValue = new TrafficLightIconOnLeft(colorCode, string.Empty);
                        e.Style.CellItemTemplateKey = "TrafficLightIconCenterTemplate";

                    }
                    e.Style.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                    return true;

                    #endregion

                }
                else
                {

                    #region	Use Preset Traffic Light Symbol (ActiveX)

                    // The bitmap lookup uses the row definition and the threshold value, matching
                    // the colour-code lookup above.
                    byte[] arrbmp = rtTableDefHelper.TrafficLightBitmapImage(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex], thresholdVal);

                    if (arrbmp is null)
                    {
                        e.Style.CellType = "Static";
                        e.Style.CellItemTemplate = null;
                        e.Style.CellItemTemplateKey = "";

                        CreateTextCell(val, lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex, e, applyOnlyFormatIn, true);

                        e.Style.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                        // Alignment here is fixed: left when SymbolsOnLeft, otherwise centred. The
                        // row's TextHAlign is not consulted.
                        if (rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].TrafficLightDefs.SymbolsOnLeft == true)
                            e.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        else
                            e.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

                        return false;
                    }
                    else
                    {
                        if (arrbmp.Length > 2097152)
                            Logger.LogDebug($"!!! Row {lcOlapArrayRowIndex} TrafficLight bitmap is big {arrbmp.Length / 1024} KBytes !!!");

                        if (!applyOnlyFormatIn)
                        {
                            if (rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].TrafficLightDefs.SymbolsOnLeft == true)
                            {
                                // The template key, centred vertical alignment and left horizontal
                                // alignment are set together with the left-hand symbol value.
                                e.Style.CellItemTemplateKey = "TrafficLightSymbolsOnLeftTemplate";

                                e.Style.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                e.Style.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                                // editable TrafficLightIconImage with flexible columns and autofit does not work

                                string dispString = ConvertDoubleToString(val, GetColDef(lcOlapArrayColIndex), LanguageHelper.NumberFormatInfo);

                                // Negative values are red when either the column flag or the table
                                // flag is set. The table's NegativeNumberColor is not used on this
                                // path, and everything else is black.
                                if (val < 0)
                                    if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex].ShowNegativeValuesRed == true ||
                                        rtAllPowerResult.TableDef.ShowNegativeNumbersRed == true)
                                        e.Style.CellValue = new TrafficLightSymbolOnLeft(arrbmp, dispString, Brushes.Red);
                                    else
                                        e.Style.CellValue = new TrafficLightSymbolOnLeft(arrbmp, dispString, Brushes.Black);
                                else
                                    e.Style.CellValue = new TrafficLightSymbolOnLeft(arrbmp, dispString, Brushes.Black);
                            }
                            else
                            {
                                e.Style.CellItemTemplateKey = "TrafficLightSymbolsOnCenterTemplate";

                                // The centred row symbol gets only the bitmap and an empty string,
                                // with no formatted value.
                                e.Style.CellValue = new TrafficLightSymbolOnCenter(
                                    arrbmp,
                                    "");
                            }
                        }
                        #endregion
                        // The background order is the same as on the column bitmap path, except
                        // that the last layer is the row's own appearance instead of the column's.
                        ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef?.CellAppearance);
                        if (rtAllPowerResult.TableDef?.ApplyRowLevelApperance == true &&
                            rtAllPowerResult.TableDef.BasisRowAppearance is not null &&
                            rtAllPowerResult.TableDef.AggregatedRowAppearance is not null &&
                            rtAggregatedRowAppearanceIndexes is not null)
                        {
                            if (rtAggregatedRowAppearanceIndexes.Contains(lcOlapArrayRowIndex))
                                ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef.AggregatedRowAppearance);
                            else
                                ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef.BasisRowAppearance);
                        }
                        else if (StyleHelper.IsAppearanceSet(rtAllPowerResult.TableDef?.AlternateRowAppearance))
                        {
                            if (lcOlapArrayRowIndex % 2 == 1)
                                ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef?.AlternateRowAppearance);
                            else
                                ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef?.RowAppearance);

                        }
                        else if (rtAllPowerResult.TableDef?.RowAppearance?.isEmpty == false)
                            ApplyBackgroundAppearance(e, rtAllPowerResult.TableDef.RowAppearance);
                        ApplyAppearance(e, rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex].Appearance);

                        // After the row symbol, a column colour fill is painted when the column
                        // has traffic-light definitions that use neither data bars nor symbols.
                        // That brush is computed from the column definition and column index with
                        // val.
                        if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.UseTrafficLightDefs == true &&
                            (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.TrafficLightDefs is not null))
                        {
                            if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.TrafficLightDefs?.UseDataBars != true &&
                                rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.TrafficLightDefs?.UseSymbols == false)
                            {
                                bool traf_alternate = rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex]?.ShowAlternateTrafficLight ?? false;
                                Logger.LogDebug($"CreateDoubleCell TrafficLightBrush (2) colI = {lcOlapArrayColIndex} alternate = {traf_alternate}  val = {val}");
                                ArgbColor col = rtTableDefHelper.TrafficLightBrush(rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex], lcOlapArrayColIndex, val, traf_alternate, false);
                                e.Style.Background = StyleHelper.LanravanBrushes(col);
                                if (col.Brightness < 60)
                                    e.Style.Foreground = Brushes.White;

                                if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.TrafficLightDefs.Offset != 0)
                                {
                                    Logger.LogError("TrafficLight ColumnTrafficLight with Offset");
                                }
                            }
                        }
                        else if (rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.UseTrafficLightDefs == true &&
                            rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.TrafficLightDefs != null)
                        {
                            if (rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.TrafficLightDefs.UseDataBars != true &&
                                rtAllPowerResult?.StarDataset.Rows[lcOlapArrayRowIndex]?.TrafficLightDefs.UseSymbols == false)
                            {
                                bool traf_alternate = rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex]?.ShowAlternateTrafficLight ?? false;
                                Logger.LogDebug($"CreateDoubleCell TrafficLightBrush (3) rowI = {lcOlapArrayRowIndex} alternate = {traf_alternate}  val = {val}");
                                ArgbColor col = rtTableDefHelper.TrafficLightBrush(rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex], lcOlapArrayColIndex, val, traf_alternate, false);
                                e.Style.Background = StyleHelper.LanravanBrushes(col);
                                if (col.Brightness < 60)
                                    e.Style.Foreground = Brushes.White;

                                if (rtAllPowerResult?.StarDataset?.Rows[lcOlapArrayRowIndex]?.TrafficLightDefs.Offset != 0)
                                {
                                    Logger.LogError("TrafficLight RowTrafficLight with Offset");
                                }
                            }
                            if (rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.Appearance.isEmpty == false)
                                ApplyBackgroundAppearance(e, rtAllPowerResult?.StarDataset?.Cols[lcOlapArrayColIndex]?.Appearance);
                        }

                        // Input colours apply only to editable tables and columns that are not
                        // read-only, and either the column or the row can suppress them. The basis
                        // brush is used when it exists and the cell allows basis input. The
                        // aggregation brush is used only for cells that are not basis cells.
                        bool suppressInputColors = (rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex]?.SuppressInputColors ?? false) ||
                                                   (rtAllPowerResult.StarDataset.Rows[lcOlapArrayRowIndex]?.SuppressInputColors ?? false);
                        if (rtAllPowerResult?.TableDef?.AllowEditing == true &&
                            !(rtAllPowerResult.StarDataset.Cols[lcOlapArrayColIndex]?.ReadOnly ?? false) &&
                            !suppressInputColors)
                        {
                            if (rtAllPowerResult.TableDef.UseBasisColor && rtTableDefHelper.BasisBrush is not null &&
                                IsBasisAndInputAllowed(lcOlapArrayColIndex, lcOlapArrayRowIndex))
                                e.Style.Background = rtTableDefHelper.BasisBrush;
                            else if (rtAllPowerResult.TableDef.UseCalcedColor && rtTableDefHelper.AggregationBrush is not null &&
                                     !IsBasis(lcOlapArrayColIndex, lcOlapArrayRowIndex))
                                e.Style.Background = rtTableDefHelper.AggregationBrush;
                        }
                        // Bitmap row symbols return false, like every other non-icon result.
                        return false;
                    }
                }
            }
            // This is the final path for cells not handled above. Each index is checked against
            // the array's upper bound before reading.
            int colCount = rtDoubleArray.GetLength(0);
            int rowCount = rtDoubleArray.GetLength(1);
            int comparisonCount = rtDoubleArray.GetLength(2);
            if ((lcOlapArrayColIndex < colCount) && (lcOlapArrayRowIndex < rowCount) && lcOlapArrayComparisonIndex < comparisonCount)
            {
                val = rtDoubleArray[lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex];
                // A traffic-light bitmap is assumed for the cell. Format-only
                // passes still go through the text builder.
                CreateTextCell(val, lcOlapArrayColIndex, lcOlapArrayRowIndex, lcOlapArrayComparisonIndex, e, applyOnlyFormatIn, pmHasTrafficLightBitmapImage: true);
            }
            else
            {
                // An index past the end only logs the three lengths and the requested indexes.
                // Nothing is written to the cell here.
                Logger.LogDebug($"!!! CreateDoubleCell out of bounds CreateTextCell from double: []:{colCount}/{rowCount}/{comparisonCount} access to {lcOlapArrayColIndex}/{lcOlapArrayRowIndex}/{lcOlapArrayComparisonIndex}");
            }

            return false;
        }

        #endregion graphics
        #endregion private functions

    }
}
