/*
 * Filters a grid-backed table by marking rows of the result's StarDataset as Filtered. Each
 * column's filter definition holds up to two conditions, joined by Und or Oder, plus a list of
 * unchecked values. CalculateFilteredRowsAsync reads each grid row's cell, maps it back to a
 * dataset row (through rtShownDatasetRowIndexes for relational data, otherwise through a caption
 * dictionary) and tests it with the string and numeric condition helpers. That pass only sets
 * flags and never clears them; ResetMultipleFilterAsync and ResetAllMultipleFilterAsync clear
 * them, drop definitions and set rtActiveFilterColIndex back to -2, and UpdateOptionsTitle shows
 * whether one or several filters are on. InitForRuntime patches missing TableDef parts through
 * PatchTableDef, wires the document and result views and ends in Init, which Update also calls to
 * redraw.
 */
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Result;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Syncfusion.Windows.ComponentModel;
using Syncfusion.Windows.Controls.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PrinoVia;
using Unity.Resolution;
using Unity;
using Syncfusion.Windows.Controls.Input;
using System.Linq;
using System.Xml.Linq;
using GalmeVo.WPF.StaticHelpers;
using Syncfusion.UI.Xaml.Grid;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.SyncfusionControls;
using Syncfusion.GridExcelConverter.WPF;
using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using AbstractMenu = Syncfusion.UI.Xaml.Grid.AbstractMenu;
using GridControl = Syncfusion.Windows.Controls.Grid.GridControl;
using DevExpress.Xpf.Grid.LightweightTreeGrid.Native;

namespace SolriNia.WPF.Table
{
    /// <summary>
    /// Interaction logic for TableViewControl.xaml
    /// </summary>
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, ITreeNavigator
    {
        #region filtering

        /// <summary>
        /// Marks rows of rtAllPowerResult.StarDataset as Filtered for one column's definition;
        /// pmStarColIndex is the dataset column, read from the grid at rtHeaderColsCount +
        /// pmStarColIndex. Flags are only ever set to true here, so flags set by earlier
        /// definitions stay and filtering accumulates until a reset clears them. Everything runs
        /// inside one try block, so an exception is logged and any flags set before it remain.
        /// </summary>
        private void CalculateFilteredRowsAsync(TableFilterDefinition pmFilter, int pmStarColIndex, bool isNewFilter)
        {
            try
            {
                // For non-relational data, grid rows are traced back to dataset rows by caption.
                // This maps each visible row's caption to its dataset index, and the first index
                // wins for a shared caption: captions A, B, A at indexes 0, 1, 2 give A→0 and B→1.
                // Hidden rows never enter the map, so a grid row whose caption only matches hidden
                // rows is skipped later.
                Dictionary<string, int> rtRowIndexDict = new Dictionary<string, int>();

                if (!rtAllPowerResult.StarDataset.IsRelational)
                {
                    for (int rtRowIndex = 0; rtRowIndex < rtAllPowerResult.StarDataset.Rows.Length; rtRowIndex++)
                    {
                        ColRowDefinition rtRowDef = rtAllPowerResult.StarDataset.Rows[rtRowIndex];
                        if (rtRowDef.Hidden)
                        {
                            continue;
                        }

                        if (!rtRowIndexDict.ContainsKey(rtRowDef.Caption))
                        {
                            rtRowIndexDict.Add(rtRowDef.Caption, rtRowIndex);
                        }
                    }
                }

                // Cleared on every call so that a parse-failure message set later reflects only
                // this pass.
                rtLastError = string.Empty;
                // Condition 1 counts only when it is not Keine and has text. Condition 2 also
                // requires condition 1 to be active, so a second condition given on its own is
                // ignored.
                bool rtDoFilterCondition1 = pmFilter.FilterCondition1 != EFilterCondition.Keine && !string.IsNullOrEmpty(pmFilter.FilterCondition1Text);
                bool rtDoFilterCondition2 = rtDoFilterCondition1 && pmFilter.FilterCondition2 != EFilterCondition.Keine && !string.IsNullOrEmpty(pmFilter.FilterCondition2Text);

                // Three paths follow: text-like handling for relational data or text columns,
                // numeric handling for a non-negative column that is not a text filter, and a
                // message box for anything else.
                if (rtAllPowerResult.StarDataset.IsRelational || pmFilter.IsTextCol) //if text filter then the values are treated as text
                {
                    bool rtCondition1IsString = IsFilterStringOperation(pmFilter.FilterCondition1);

                    // Unchecked FilterList entries are values to exclude. If any exist, the
                    // per-row loop must run even when condition 1 is numeric.
                    int rtUncheckedItemsCount = pmFilter.FilterList.Where(x => !x.Checked).Count();
                    // Runs the per-row loop when condition 1 is a string operation or some values
                    // are unchecked; otherwise the else branch below parses condition 1 once as a
                    // number.
                    if (rtCondition1IsString ||  rtUncheckedItemsCount>0)
                    {
                        // Both reset methods put this back to -2.
                        rtActiveFilterColIndex = pmStarColIndex;

                        for (int rtModelRowIndex = rtHeaderRowsCount; rtModelRowIndex < CellGrid.Model.RowCount; rtModelRowIndex++) //Not Accumulated! StarDataset data only!
                        {
                            int rtRowIndex = -1;
                            GridStyleInfo rtModelCellInfo;
                            if (rtAllPowerResult.StarDataset.IsRelational)
                            {
                                // Relational data keeps a list of the shown dataset rows; grid row
                                // r maps to entry r - 1, so grid row 1 reads
                                // rtShownDatasetRowIndexes[0].
                                rtRowIndex = rtShownDatasetRowIndexes[rtModelRowIndex - 1];
                            }
                            else //Merged Rows with Location columns, we find the actual index via the dictionary created further up and base the index on the location column which is hidden but set in the model
                            {
                                // The column just left of the first data column holds the row
                                // caption. An empty caption, or one not in rtRowIndexDict, has no
                                // dataset row, so that grid row is skipped.
                                string rtValues = CellGrid.Model[rtModelRowIndex, rtHeaderColsCount - 1].CellValue as string;
                                if (string.IsNullOrEmpty(rtValues) || !rtRowIndexDict.TryGetValue(rtValues, out rtRowIndex))
                                {
                                    continue;
                                }
                            }

                            rtModelCellInfo = CellGrid.Model[rtModelRowIndex, rtHeaderColsCount + pmStarColIndex];
                            // Filtering happens at once here, and the row skips both the
                            // conditions and the unchecked-value list.
                            if (rtModelCellInfo.CellValue == null && rtRowIndex > -1)
                            {
                                //if there is no value then item will be removed from list
                                rtAllPowerResult.StarDataset.Rows[rtRowIndex].Filtered = true;
                                continue;
                            }

                            ColRowDefinition rtRowDef = rtAllPowerResult.StarDataset.Rows[rtRowIndex];

                            // A string cell is parsed into a number for the numeric conditions. A
                            // cell holding a non-string value leaves rtCellValue null and the
                            // number at 0.
                            var rtRowStarValue = 0.0;
                            string rtCellValue = rtModelCellInfo.CellValue as string;
                            if (rtCellValue != null)
                            {
                                string[] rtTextSplit = rtCellValue.Split(' '); //e.g. '90 %' will be interpreted as only Value-Double and not as text
                                // Only a value with exactly two space-separated parts is cut to
                                // its first part: "90 %" becomes "90" and parses to 90, while "1
                                // 234 %" keeps all three parts, so TryParse fails on the whole
                                // text and the value stays 0. Parsing uses the current culture.
                                if (rtTextSplit.Length == 2)
                                {
                                    rtCellValue = rtTextSplit[0];
                                }
                                Double.TryParse(rtCellValue, out rtRowStarValue);
                            }

                            bool rtAddFlag = true; // add the filtered categ list if any of the condition is valid
                            // String operations in condition 1 test the full cell text; numeric
                            // ones test the number parsed above.
                            if (rtDoFilterCondition1)
                            {
                                if (rtCondition1IsString)
                                {
                                    rtAddFlag = CheckConditionStringIsValid(pmFilter.FilterCondition1, pmFilter.FilterCondition1Text, Convert.ToString(rtModelCellInfo.CellValue));
                                }
                                else
                                {
                                    double rtCondition1DoubleValue;
                                    // Condition text that does not parse leaves the operand at 0,
                                    // and this path records no error.
                                    Double.TryParse(pmFilter.FilterCondition1Text, out rtCondition1DoubleValue);

                                    rtAddFlag = CheckConditionValueIsValid(pmFilter.FilterCondition1, rtCondition1DoubleValue, rtRowStarValue);
                                }
                            }

                            // Holds the result of condition 2 and is read only when condition 2 is
                            // active.
                            bool rtAndFlag = false;
                            if (rtDoFilterCondition2)
                            {
                                double rtCondition2DoubleValue = 0;
                                if (IsFilterStringOperation(pmFilter.FilterCondition2))
                                {
                                    rtAndFlag = CheckConditionStringIsValid(pmFilter.FilterCondition2, pmFilter.FilterCondition2Text, Convert.ToString(rtModelCellInfo.CellValue));
                                }
                                else
                                {
                                    // A numeric condition 2 parses its text first, and a failed
                                    // parse leaves the operand at 0.
                                    bool rtSuccess = CheckConditionValue(pmFilter.FilterCondition2Text, out rtCondition2DoubleValue);
                                    rtAndFlag = CheckConditionValueIsValid(pmFilter.FilterCondition2, rtCondition2DoubleValue, rtRowStarValue);
                                }


                                // With Und a row is kept only when both conditions pass; with Oder
                                // it is kept when either passes. For a cell of 50, condition 1
                                // GroesserAls 10 passes and condition 2 KleinerAls 40 fails, so
                                // Und filters the row and Oder keeps it.
                                if (pmFilter.FilterConditionOperator == EFilterConditionOperator.Und)
                                {
                                    if (!rtAddFlag || !rtAndFlag)
                                    {
                                        rtRowDef.Filtered = true;
                                    }
                                }
                                else if (pmFilter.FilterConditionOperator == EFilterConditionOperator.Oder)
                                {
                                    if (!rtAddFlag && !rtAndFlag)
                                    {
                                        rtRowDef.Filtered = true;
                                    }
                                }
                            }
                            else if (!rtAddFlag)
                            {
                                // A failed single condition has already filtered the row, so the
                                // unchecked-value check is skipped.
                                rtRowDef.Filtered = true;
                                continue;
                            }

                            // A row whose value matches an unchecked entry is filtered whatever
                            // the conditions gave. The match uses rtCellValue, which holds only
                            // the first part when the cell had two parts, so "90 %" is compared as
                            // "90".
                            foreach (TableFilterItem fei in pmFilter.FilterList.Where(x => x.Checked == false))
                            {
                                if (fei.CellValue.Equals(rtCellValue))
                                {
                                    rtRowDef.Filtered = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when condition 1 is not a string operation and no value is
                        // unchecked. Its text must parse as a number; otherwise no row is touched
                        // and only the error is logged.
                        rtActiveFilterColIndex = pmStarColIndex;

                        double rtCondition1DoubleValue = 0;
                        bool rtSuccess = CheckConditionValue(pmFilter.FilterCondition1Text, out rtCondition1DoubleValue);
                        if (rtSuccess)
                        {
                            for (int rtModelRowIndex = rtHeaderRowsCount; rtModelRowIndex < CellGrid.Model.RowCount; rtModelRowIndex++) //Not Accumulated! StarDataset data only!
                            {
                                var rtRowStarValue = 0.0;

                                GridStyleInfo rtModelCellInfo = CellGrid.Model[rtModelRowIndex, rtHeaderColsCount + pmStarColIndex];
                                string rtCellValue = rtModelCellInfo.CellValue as string;
                                if (rtCellValue != null)
                                {
                                    string[] rtTextSplit = (rtModelCellInfo.CellValue as string).Split(' '); //e.g. '90 %' will be interpreted as only Value-Double and not as text
                                    // Here any cell with more than one space-separated part is cut
                                    // to its first part, so "1 234 %" becomes "1" and parses to 1.
                                    if (rtTextSplit.Length > 1)
                                    {
                                        rtCellValue = rtTextSplit[0];
                                    }
                                    Double.TryParse(rtCellValue, out rtRowStarValue);
                                }

                                //Which row gets filtered?

                                int rtRowIndex = -1;
                                // Same grid-to-dataset mapping as in the branch above.
                                if (rtAllPowerResult.StarDataset.IsRelational)
                                {
                                    rtRowIndex = rtShownDatasetRowIndexes[rtModelRowIndex - 1];
                                }
                                else //Merged Rows with Location columns, we find the actual index via the dictionary created further up and base the index on the location column which is hidden but set in the model
                                {
                                    string rtValues = CellGrid.Model[rtModelRowIndex, rtHeaderColsCount - 1].CellValue as string;
                                    if (string.IsNullOrEmpty(rtValues) || !rtRowIndexDict.TryGetValue(rtValues, out rtRowIndex))
                                    {
                                        continue;
                                    }
                                }
                                ColRowDefinition rtRowDef = rtAllPowerResult.StarDataset.Rows[rtRowIndex];

                                // Condition 1 is applied to every row here even when it is Keine;
                                // CheckConditionValueIsValid then returns true and keeps the row.
                                bool rtAddFlag = CheckConditionValueIsValid(pmFilter.FilterCondition1, rtCondition1DoubleValue, rtRowStarValue);// add the filtered categ list if any of the condition is valid

                                bool rtAndFlag = false;
                                if (rtDoFilterCondition2)
                                {
                                    double rtCondition2DoubleValue = 0;
                                    // The condition 2 text is parsed before the operation is
                                    // checked. A string operation ignores that result, and a
                                    // numeric operation whose text does not parse fails and
                                    // records rtLastError.
                                    rtSuccess = CheckConditionValue(pmFilter.FilterCondition2Text, out rtCondition2DoubleValue);

                                    if (IsFilterStringOperation(pmFilter.FilterCondition2))
                                    {
                                        rtAndFlag = CheckConditionStringIsValid(pmFilter.FilterCondition2, pmFilter.FilterCondition2Text, Convert.ToString(rtModelCellInfo.CellValue));
                                    }
                                    else if (rtSuccess)
                                    {
                                        rtAndFlag = CheckConditionValueIsValid(pmFilter.FilterCondition2, rtCondition2DoubleValue, rtRowStarValue);
                                    }
                                    else
                                    {
                                        rtAndFlag = false;

                                        rtLastError = "CalculateFilteredRows: Filter text '" + pmFilter.FilterCondition2Text + "' cannot be converted into double.";
                                        Logger.Log(rtLastError);
                                    }

                                    // Same Und and Oder rule as in the branch above.
                                    if (pmFilter.FilterConditionOperator == EFilterConditionOperator.Und)
                                    {
                                        if (!rtAddFlag || !rtAndFlag)
                                        {
                                            rtRowDef.Filtered = true;
                                        }
                                    }
                                    else if (pmFilter.FilterConditionOperator == EFilterConditionOperator.Oder)
                                    {
                                        if (!rtAddFlag && !rtAndFlag)
                                        {
                                            rtRowDef.Filtered = true;
                                        }
                                    }
                                }
                                else if (!rtAddFlag)
                                {
                                    rtRowDef.Filtered = true;
                                }

                                // Unlike the branch above, a row that failed a single condition
                                // still reaches this check. It is already filtered, so the result
                                // does not change.
                                foreach (TableFilterItem fei in pmFilter.FilterList.Where(x => x.Checked == false))
                                {
                                    if (fei.CellValue.Equals(rtCellValue))
                                    {
                                        rtRowDef.Filtered = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            rtLastError = "CalculateFilteredRows: Filter text '" + pmFilter.FilterCondition1Text + "' cannot be converted into double.";
                            Logger.Log(rtLastError);
                        }
                    }
                }
                else if (pmStarColIndex>=0 && !pmFilter.IsTextFilter)
                {
                    rtActiveFilterColIndex = pmStarColIndex;

                    double rtCondition1DoubleValue = 0;
                    double rtCondition2DoubleValue = 0;

                    // Parses condition 1 and, only when condition 2 is active, condition 2 as
                    // well; rtSuccess is false if either parse fails. Condition 1 text is parsed
                    // even when condition 1 itself is inactive.
                    bool rtSuccess = CheckConditionValues(pmFilter.FilterCondition1Text, pmFilter.FilterCondition2Text, rtDoFilterCondition2, out rtCondition1DoubleValue, out rtCondition2DoubleValue);
                    int rtUncheckedItemsCount = pmFilter.FilterList.Where(x => !x.Checked).Count();
                    // The loop also runs when parsing failed but some values are unchecked. A
                    // failed operand then stays 0, so GroesserAls with text "abc" compares each
                    // row against 0.
                    if (rtSuccess || rtUncheckedItemsCount > 0)
                    {
                        for (int rtModelRowIndex = rtHeaderRowsCount; rtModelRowIndex < CellGrid.Model.RowCount; rtModelRowIndex++) //Not Accumulated! StarDataset data only!
                        {
                            GridStyleInfo rtModelCellInfo = CellGrid.Model[rtModelRowIndex, rtHeaderColsCount + pmStarColIndex];

                            var rtRowStarValue = 0.0;
                            string rtCellValue = rtModelCellInfo.CellValue as string;
                            if (rtCellValue != null)
                            {
                                string[] rtTextSplit = (rtModelCellInfo.CellValue as string).Split(' '); //e.g. '90 %' will be interpreted as only Value-Double and not as text
                                if (rtTextSplit.Length > 1)
                                {
                                    rtCellValue = rtTextSplit[0];
                                }
                                Double.TryParse(rtCellValue, out rtRowStarValue);
                            }

                            //Which row gets filtered?

                            int rtRowIndex = -1;
                            if (rtAllPowerResult.StarDataset.IsRelational)
                            {
                                rtRowIndex = rtShownDatasetRowIndexes[rtModelRowIndex - 1];
                            }
                            else //Merged Rows with Location columns, we find the actual index via the dictionary created further up and base the index on the location column which is hidden but set in the model
                            {
                                string rtValues = CellGrid.Model[rtModelRowIndex, rtHeaderColsCount - 1].CellValue as string;
                                if (string.IsNullOrEmpty(rtValues) || !rtRowIndexDict.TryGetValue(rtValues, out rtRowIndex))
                                {
                                    continue;
                                }
                            }
                            ColRowDefinition rtRowDef = rtAllPowerResult.StarDataset.Rows[rtRowIndex];

                           

                            // Conditions apply only when condition 1 is active. A string operation
                            // reaching this point falls to the default of
                            // CheckConditionValueIsValid and keeps every row.
                            if (rtDoFilterCondition1)
                            {
                                bool rtAddFlag = CheckConditionValueIsValid(pmFilter.FilterCondition1, rtCondition1DoubleValue, rtRowStarValue); // add the filtered categ list if any of the condition is valid

                                bool rtAndFlag = false;
                                if (rtDoFilterCondition2)
                                {
                                    rtAndFlag = CheckConditionValueIsValid(pmFilter.FilterCondition2, rtCondition2DoubleValue, rtRowStarValue);

                                    if (pmFilter.FilterConditionOperator == EFilterConditionOperator.Und)
                                    {
                                        if (!rtAddFlag || !rtAndFlag)
                                        {
                                            rtRowDef.Filtered = true;
                                        }
                                    }
                                    else if (pmFilter.FilterConditionOperator == EFilterConditionOperator.Oder)
                                    {
                                        if (!rtAddFlag && !rtAndFlag)
                                        {
                                            rtRowDef.Filtered = true;
                                        }
                                    }

                                }
                                else if (!rtAddFlag)
                                {
                                    rtRowDef.Filtered = true;
                                }
                            }

                            // The unchecked-value check runs for every mapped row, whether or not
                            // the conditions already filtered it.
                            foreach (TableFilterItem fei in pmFilter.FilterList.Where(x => x.Checked == false))
                            {
                                if (fei.CellValue.Equals(rtCellValue))
                                {
                                    rtRowDef.Filtered = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Else fehlt in CalculateFilteredRowsAsync()");
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the method returns normally with
                // whatever flags it had set.
                Logger.Log("!!!! CalculateFilteredRows Exception " + ex.Message);
            }
        }

        /// <summary>
        /// Returns true for the four operations that are matched against cell text rather than a
        /// parsed number.
        /// </summary>
        private bool IsFilterStringOperation(EFilterCondition pmFilterCondition)
        {
            return pmFilterCondition == EFilterCondition.Enthält || pmFilterCondition == EFilterCondition.EnthältNicht || pmFilterCondition == EFilterCondition.BeginntMit || pmFilterCondition == EFilterCondition.EndetMit;
        }

        /// <summary>
        /// Returns true only when condition 1 parses and, if pmDoFilterCondition2 is set, condition
        /// 2 parses too. A failed TryParse leaves its out value at 0, so "5" and "x" with the flag
        /// set give 5, 0 and false.
        /// </summary>
        private bool CheckConditionValues(string pmConditionValue1, string pmConditionValue2, bool pmDoFilterCondition2, out double pmCondition1DoubleValue, out double pmCondition2DoubleValue)
        {
            bool rtSuccess = true;
            // Out parameters must be assigned on every path; TryParse overwrites these and itself
            // writes 0 when it fails.
            pmCondition1DoubleValue = 0;
            pmCondition2DoubleValue = 0;

            if (!Double.TryParse(pmConditionValue1, out pmCondition1DoubleValue))
            {
                rtSuccess = false;
            }

            if (pmDoFilterCondition2)
            {
                if (!Double.TryParse(pmConditionValue2, out pmCondition2DoubleValue))
                {
                    rtSuccess = false;
                }
            }

            return rtSuccess;
        }

        /// <summary>
        /// Single-value form of CheckConditionValues: returns true when the text parses as a double
        /// in the current culture, with 0 as the out value otherwise.
        /// </summary>
        private bool CheckConditionValue(string pmConditionValue, out double pmConditionDoubleValue)
        {
            bool rtSuccess = true;
            pmConditionDoubleValue = 0;
           
            if (!Double.TryParse(pmConditionValue, out pmConditionDoubleValue))
            {
                rtSuccess = false;
            }
            return rtSuccess;
        }

        /// <summary>
        /// Returns true when the cell text meets the string operation, meaning the row is kept.
        /// Contains checks compare upper-cased copies in the current culture, while BeginntMit and
        /// EndetMit ignore case with the invariant culture, so "Nord-West" with BeginntMit "nord"
        /// is kept. Every caller in this file passes condition text that was first checked to be
        /// non-empty.
        /// </summary>
        private bool CheckConditionStringIsValid(EFilterCondition pmFilterCondition, string pmFilterConditionText, string pmCellValue)
        {
            bool rtRowSelected = false;

            switch (pmFilterCondition)
            {
                case EFilterCondition.Enthält:
                    rtRowSelected = pmCellValue.ToUpper().Contains(pmFilterConditionText.ToUpper());
                    break;
                case EFilterCondition.EnthältNicht:
                    rtRowSelected = !pmCellValue.ToUpper().Contains(pmFilterConditionText.ToUpper());
                    break;
                case EFilterCondition.BeginntMit:
                    rtRowSelected = pmCellValue.StartsWith(pmFilterConditionText, StringComparison.InvariantCultureIgnoreCase);
                    break;
                case EFilterCondition.EndetMit:
                    rtRowSelected = pmCellValue.EndsWith(pmFilterConditionText, StringComparison.InvariantCultureIgnoreCase);
                    break;
                default:
                    rtRowSelected = true; //default result is not to filter if condition is unknown
                    break;
            }
            return rtRowSelected;
        }

        /// <summary>
        /// Returns true when the cell number meets the comparison against the filter number,
        /// meaning the row is kept. Equality is exact double comparison, so a cell computed as 0.1
        /// + 0.2 is not Gleich 0.3. Any other condition, including Keine and the string operations,
        /// keeps the row.
        /// </summary>
        private bool CheckConditionValueIsValid(EFilterCondition pmFilterCondition, double pmFilterValue, double pmCellValue)
        {
            bool rtRowSelected = false;
            switch (pmFilterCondition)
            {
                case EFilterCondition.Gleich:
                    rtRowSelected = (pmCellValue == pmFilterValue);
                    break;
                case EFilterCondition.Ungleich:
                    rtRowSelected = pmCellValue != pmFilterValue;
                    break;
                case EFilterCondition.GroesserAls:
                    rtRowSelected = (pmCellValue > pmFilterValue);
                    break;
                case EFilterCondition.KleinerAls:
                    rtRowSelected = (pmCellValue < pmFilterValue);
                    break;
                case EFilterCondition.GroesserGleich:
                    rtRowSelected = (pmCellValue >= pmFilterValue);
                    break;
                case EFilterCondition.KleinerGleich:
                    rtRowSelected = (pmCellValue <= pmFilterValue);
                    break;
                default:
                    rtRowSelected = true; //default result is not to filter if condition is unknown
                    break;
            }
            return rtRowSelected;
        }

        /// <summary>
        /// Removes the filter on the current column. It clears every Filtered flag, drops that
        /// column's definition and refreshes the options title, and if other definitions remain it
        /// redraws and reapplies them. IsCalledFromSetFilter stays true for the whole sequence, and
        /// rtActiveFilterColIndex ends at -2.
        /// </summary>
        private async Task ResetMultipleFilterAsync()
        {
            for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
            {
                rtAllPowerResult.StarDataset.Rows[i].Filtered = false;
            }

            IsCalledFromSetFilter = true;
            // Find returns the first definition for rtStarDatasetColIndex, so at most one
            // definition is removed per call.
            TableFilterDefinition rtExistingFilterDef = rtFilterDefs.Find(def => def.FilterColIndex == rtStarDatasetColIndex);
            if (rtExistingFilterDef != null)
            {
                rtFilterDefs.Remove(rtExistingFilterDef);
            }

            // Runs after the removal so the title reflects the remaining count; going from two
            // definitions to one switches to the single-filter label.
            UpdateOptionsTitle();

            //if there are other filter defs then recalculate them
            if (rtFilterDefs.Count > 0)
            {
                for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                {
                    rtAllPowerResult.StarDataset.Rows[i].Filtered = false;
                }

                // ConfigureAwait(true) resumes on the captured context, which is the WPF UI thread
                // when the call started there. The grid is rebuilt first, and then
                // CalculateFilteredRows runs.
                await Update(rtAllPowerResult).ConfigureAwait(true);
                CalculateFilteredRows();
            }
           
            // Runs in both cases and redraws after the flags above have been cleared or set again.
            await Update(rtAllPowerResult).ConfigureAwait(true);
            IsCalledFromSetFilter = false;
            rtActiveFilterColIndex = -2;
        }

        /// <summary>
        /// Clears every row's Filtered flag and every definition in one step, and tolerates a null
        /// result, dataset or row array. It neither changes the options title nor calls Update.
        /// </summary>
        private void ResetAllMultipleFilterAsync()
        {
            if (rtAllPowerResult?.StarDataset?.Rows != null)
            {
                for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                {
                    rtAllPowerResult.StarDataset.Rows[i].Filtered = false;
                }
            }
            rtFilterDefs.Clear();
            rtActiveFilterColIndex = -2;
        }

        /// <summary>
        /// Rewrites StarDataset.OptionsTitle so it carries one filter label: the multiple label
        /// when more than one definition exists, the single label otherwise. Both labels come from
        /// localized resources, and TableDef.ShowOptionsText is switched on every time.
        /// </summary>
        private void UpdateOptionsTitle()
        {
            string rtFilteringOn = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("FilteringOn");
            string rtFilteringMultipleOn = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("FilteringMultipleOn");
            bool rtMultipleFilter = rtFilterDefs.Count > 1;

            rtAllPowerResult.TableDef.ShowOptionsText = true;
            // An empty title is set to a label directly, chosen only by the definition count.
            if (string.IsNullOrEmpty(rtAllPowerResult.StarDataset.OptionsTitle))
            {
                rtAllPowerResult.StarDataset.OptionsTitle = rtMultipleFilter ? rtFilteringMultipleOn : rtFilteringOn;
            }
            else
            {
                // A non-empty title first loses any label it already carries, the multiple label
                // before the single one, so repeated calls do not append the same label twice.
                if (rtAllPowerResult.StarDataset.OptionsTitle.Contains(rtFilteringMultipleOn))
                {
                    rtAllPowerResult.StarDataset.OptionsTitle = rtAllPowerResult.StarDataset.OptionsTitle.Replace(rtFilteringMultipleOn, String.Empty);
                }
                if (rtAllPowerResult.StarDataset.OptionsTitle.Contains(rtFilteringOn))
                {
                    rtAllPowerResult.StarDataset.OptionsTitle = rtAllPowerResult.StarDataset.OptionsTitle.Replace(rtFilteringOn, String.Empty);
                }

                if (rtFilterDefs.Count > 0) //start: removing all; count>0: add one or more
                {
                    // A space separates the appended label, so a title "Sales" with two
                    // definitions becomes "Sales " followed by the multiple label.
                    rtAllPowerResult.StarDataset.OptionsTitle += " ";
                    rtAllPowerResult.StarDataset.OptionsTitle += rtMultipleFilter ? rtFilteringMultipleOn : rtFilteringOn;
                }
            }
        }

        #endregion
        /// <summary>
        /// Redraws from a new result by calling Init with the stored document view, result view and
        /// helpers. A null result, a null dataset or an empty ActualResourceCaption is logged, and
        /// the method returns an empty string without redrawing.
        /// </summary>
        public async Task<string> Update(AllPowerResult pmAllPowerResult)
        {
            if (pmAllPowerResult == null || pmAllPowerResult.StarDataset == null || string.IsNullOrEmpty(pmAllPowerResult.StarDataset.ActualResourceCaption))
            {
                Logger.LogError("TableViewControl Update StarDataset not initialized");
                return "";
            }

            return await Init(rtDocumentViewControl, rtResultViewControl, pmAllPowerResult, rtStarHelper, rtQueryHelper, null);
        }

        /// <summary>
        /// Builds a fresh PresTableDef on every read, so changing the returned object never affects
        /// a later read.
        /// </summary>
        private PresTableDef DefaultTableDef
        {
            get
            {
                return new PresTableDef();
            }
        }

        /// <summary>
        /// Sets the control up for runtime display. It stores the result, fills in missing TableDef
        /// parts, maps the table object's expand level, records the resource id and the ad hoc
        /// permission, attaches the themed document view and the result view, and finally runs Init
        /// with the typed helpers. PatchTableDef runs first so TableDef and its appearance parts
        /// exist before the result view and Init receive the result.
        /// </summary>
        public async Task<string> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, string tobjResourceID, IStarMainPage starMainPage, LanravanThemeItem theme)
        {
            rtAllPowerResult = pmAllPowerResult;

            PatchTableDef(pmAllPowerResult);
            // The expand mapping applies only when PresBaseObject is a TableBaseObj. A level of 0
            // collapses all rows, -1 becomes ExpandLevel -2, and any other level is used as is, so
            // 2 gives ExpandLevel 2.
            CalvoVia.Controls.Table.TableBaseObj rtTableBaseObject = this.PresBaseObject as CalvoVia.Controls.Table.TableBaseObj;
            if (rtTableBaseObject != null)
            {
                this.ExpandAllRows = false;
                this.CollapseAllRows = false;
                if (rtTableBaseObject.ExpandNodeLevel == 0)
                {
                    this.CollapseAllRows = true;
                    this.ExpandLevel = -1; //not -2 because that would trigger the expand/collapse animation (we do not want that)
                }
                else if (rtTableBaseObject.ExpandNodeLevel == -1)
                {
                    this.ExpandLevel = -2;
                }
                else
                {
                    this.ExpandLevel = rtTableBaseObject.ExpandNodeLevel;
                }
            }
            if (!string.IsNullOrWhiteSpace(tobjResourceID))
            {
                this.ResourceId = tobjResourceID;
            }
            this._isRuntimeModeOn = true;
            // GetResult blocks the calling thread until CanUserLaunchAdhoc finishes. A false
            // result leaves _canUserLaunchAdhoc unchanged.
            var result = wcfConnector.CanUserLaunchAdhoc().ConfigureAwait(true).GetAwaiter();
            if (result.GetResult())
            {
                this._canUserLaunchAdhoc = true;
            }
            // The document view comes from the queryHelper argument, not from the stored
            // rtQueryHelper, and gets the theme before the result view is attached.
            rtDocumentViewControl = (DocumentViewControl)queryHelper.GetDocumentView();
            rtDocumentViewControl.SetLanravanThemeItem(theme);

            // Resolved from the shared Unity container; the as-cast yields null if the registered
            // object is not a ResultViewControl.
            rtResultViewControl = Unity.UnityContainerExtensions.Resolve<IResultViewControl>(StaticInstances.Container) as ResultViewControl;
            try
            {
                // The result view is wrapped around this control only when the document view has
                // no result content yet, so a document view that already has content keeps it.
                if (((IDocumentViewControl)rtDocumentViewControl).ResultContentControl == null)
                {
                    // Uses the stored StarHelper and QueryHelper properties, while the
                    // InitForRuntime call below uses the arguments.
                    rtResultViewControl?.InitForRuntimeAfterburner(pmAllPowerResult, ELanravanThemeItemType.Table, StarHelper, QueryHelper, rtDocumentViewControl);
                    if (rtResultViewControl != null)
                    {
                        rtResultViewControl.CtlContentControl.Content = this;
                        ((IDocumentViewControl)rtDocumentViewControl).ResultContentControl = rtResultViewControl;
                    }
                }
                // Passes this control and its current Width and Height, truncated to ints, as the
                // initial size; the template name comes from a new default PresTableDef. Any
                // exception in this block is logged, and setup still goes on to Init.
                rtResultViewControl.InitForRuntime(pmAllPowerResult, ELanravanThemeItemType.Table, this.DefaultTableDef.TemplateTableName, pmStarHelper, queryHelper, new System.Drawing.Size((int)base.Width, (int)base.Height), this, queryHelper.GetDocumentView());
            }
            catch(Exception ex)
            {
                Logger.LogError(ex);
            }
            rtWcfConnector = Unity.UnityContainerExtensions.Resolve<IWcfConnector>(StaticInstances.Container) as WcfConnector;

            // The helpers are cast with as, so a helper of another type arrives as null.
            return await Init(pmAllPowerResult, (pmStarHelper as PrinoVia.Helpers.StarHelper), (queryHelper as SolriNia.WPF.Helpers.QueryHelper), false, false);
        }

        /// <summary>
        /// Keeps the slicer width in step with this control, passing the new width truncated to an
        /// int.
        /// </summary>
        private void TableViewControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DocumentViewControl.SetSlicerWidth((int)e.NewSize.Width);
        }

        /// <summary>
        /// Reads the clipboard text and writes it back with a trailing CR LF, then marks the event
        /// handled.
        /// </summary>
        private void Model_ClipboardCopy(object sender, GridCutPasteEventArgs e)
        {
            string rtClipValue = Clipboard.GetText();

            Clipboard.SetText(rtClipValue + "\r\n");

            e.Handled = true;
        }



        /// <summary>
        /// Stores the current cell's row and column in fields after every move.
        /// </summary>
        private void CellGrid_CurrentCellMoved(object sender, GridCurrentCellMovedEventArgs args)
        {
            CellGrid_CurrentCellMovedRowIndex = CellGrid.CurrentCell.RowIndex;
            CellGrid_CurrentCellMovedColumnIndex = CellGrid.CurrentCell.ColumnIndex;
        }

        public IStarMainPage StarMainPage { get; set; }

        public IStarHelper StarHelper { get => rtStarHelper; set => rtStarHelper = value; }
        public DocumentViewControl DocumentViewControl { get => rtDocumentViewControl; set => rtDocumentViewControl = value; }
        /// <summary>
        /// Prefers the stored document view and falls back to the query helper's view when none is
        /// stored.
        /// </summary>
        public IDocumentViewControl GetDocumentView()
        {
            return (rtDocumentViewControl ?? rtQueryHelper.GetDocumentView());
        }

        public QueryHelper QueryHelper { get => rtQueryHelper; set => rtQueryHelper = value; }

        /// <summary>
        /// Makes TableDef usable. A missing TableDef is replaced by a default with both scrollbars,
        /// content scrolling and column headers on. Missing appearance, border colour and AbcdDef
        /// objects are created empty. The optional arguments matter only for map or graph popups,
        /// which turn on row selectors with map colours.
        /// </summary>
        private void PatchTableDef(AllPowerResult pmAllPowerResult, bool isMapOrGraphPopup = false, List<double> rangeStops=null, List<System.Windows.Media.Color> rangeColors=null, int IndexKeyFigure=0)
        {
            // Only a missing TableDef is replaced; an existing one keeps its settings and only
            // gains the missing parts below.
            if (pmAllPowerResult != null && pmAllPowerResult.TableDef == null)
            {
                pmAllPowerResult.TableDef = DefaultTableDef;
                pmAllPowerResult.TableDef.ShowVerticalScrollbar = true;
                pmAllPowerResult.TableDef.ShowHorizontalScrollbar = true;
                pmAllPowerResult.TableDef.CanContentScroll = true;
                pmAllPowerResult.TableDef.ShowColHeaders = true;
            }

            if (pmAllPowerResult.TableDef.Title1Appearance == null)
            {
                pmAllPowerResult.TableDef.Title1Appearance = new PresAppearance();
            }
            if (pmAllPowerResult.TableDef.FootNoteAppearance == null)
            {
                pmAllPowerResult.TableDef.FootNoteAppearance = new PresAppearance();
            }
            if (pmAllPowerResult.TableDef.StarlightBorderColor == null)
            {
                pmAllPowerResult.TableDef.StarlightBorderColor = new ArgbColor();
            }
            if (pmAllPowerResult.TableDef.Appearance == null)
            {
                pmAllPowerResult.TableDef.Appearance = new PresAppearance();
            }
            if (pmAllPowerResult.TableDef.AbcdDef == null)
            {
                pmAllPowerResult.TableDef.AbcdDef = new CalvoVia.AllPower.AbcdDef();
            }

            // A title appearance with content but a transparent or empty fore colour gets black
            // text, and a font size of 0 points becomes 10.
            if (pmAllPowerResult.TableDef.Title1Appearance != null && !pmAllPowerResult.TableDef.Title1Appearance.isEmpty)
            {
                if (StyleHelper.ColorIsTransparent(pmAllPowerResult.TableDef.Title1Appearance.ForeColor) || pmAllPowerResult.TableDef.Title1Appearance.ForeColor.isEmpty)
                {
                    pmAllPowerResult.TableDef.Title1Appearance.ForeColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
                }
                if (pmAllPowerResult.TableDef.Title1Appearance.FontData.SizeInPoints == 0)
                {
                    pmAllPowerResult.TableDef.Title1Appearance.FontData.SizeInPoints = 10;
                }
            }

            // Same defaults for the footnote appearance.
            if (pmAllPowerResult.TableDef.FootNoteAppearance != null && !pmAllPowerResult.TableDef.FootNoteAppearance.isEmpty)
            {
                if (StyleHelper.ColorIsTransparent(pmAllPowerResult.TableDef.FootNoteAppearance.ForeColor) || pmAllPowerResult.TableDef.FootNoteAppearance.ForeColor.isEmpty)
                {
                    pmAllPowerResult.TableDef.FootNoteAppearance.ForeColor = GalmeVo.WPF.StaticHelpers.StyleHelper.GetArgbColorFromBrush(new SolidColorBrush(Colors.Black));
                }
                if (pmAllPowerResult.TableDef.FootNoteAppearance.FontData.SizeInPoints == 0)
                {
                    pmAllPowerResult.TableDef.FootNoteAppearance.FontData.SizeInPoints = 10;
                }
            }
            if (isMapOrGraphPopup)
            {
                pmAllPowerResult.TableDef.ShowRowSelectors = true;
                pmAllPowerResult.TableDef.ShowRowSelectorsMapColor = true;
                // Range data is copied only when both lists are non-empty; otherwise
                // MapRangeStops, MapRangeColors and MapKeyFigure keep their earlier values.
                if(rangeStops!= null && rangeStops.Count > 0 && rangeColors != null && rangeColors.Count > 0)
                {
                    pmAllPowerResult.TableDef.MapRangeStops = rangeStops;
                    // Converts each WPF Color to an ArgbColor channel by channel, so a
                    // half-transparent red stays A = 128, R = 255, G = 0, B = 0.
                    pmAllPowerResult.TableDef.MapRangeColors = rangeColors.Select(c => new ArgbColor { A = c.A, R = c.R, G = c.G, B = c.B }).ToList();
                    pmAllPowerResult.TableDef.MapKeyFigure = IndexKeyFigure;
                }
            }
        }
    }
}
