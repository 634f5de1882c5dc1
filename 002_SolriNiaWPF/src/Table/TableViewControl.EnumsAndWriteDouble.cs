/*
 * Holds the table view's private enums, the column filter dialog and the code that writes edited
 * numbers back. ShowFilterDialogAsync collects the distinct values of the active column into a
 * filter definition and shows it in a dialog. When the user confirms, it stores the definition in
 * rtFilterDefs, clears the rows' Filtered flags and rebuilds the view. The TextBox overload of
 * WriteDouble parses the edited text and the old Tag text, checks limits and passes both values to
 * TryWriteDoubleAsync. The index-based overload either queues the value for batch writing or sends
 * it to the server and then updates the local data. rtOlapWriting is set while either write runs
 * and is cleared again on each return path.
 */
using VelnoNia.CtrlInterfaces;
using Syncfusion.Windows.Controls.Grid;
using System;
using System.Windows.Controls;
using CalvoVia.AllPower;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Models;
using System.Runtime.CompilerServices;
using CalvoVia.Functions;
using PrinoVia.Helpers;
using CalvoVia.Server;
using BelveRio.Infrastructure;
using System.Threading.Tasks;
using CalvoVia.Project;

/// <summary>
/// Interaktionslogik für TableViewControl.xaml
/// </summary>
namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, IViewControl, ITreeNavigator
    {
        /// <summary>
        /// Mouse button state; None is zero, so a default-initialised value means no button.
        /// </summary>
        private enum ButtonPressed
        {
            None = 0,
            Left = 1,
            Right = 2,
        }

        /// <summary>
        /// Signature for a search routine that receives all its parameters as one SearchPar object.
        /// </summary>
        public delegate void SearchMethode(SolriNia.WPF.Table.TableViewControl.SearchPar searchPar);

        /// <summary>
        /// Identifies menu entries; values are implicit and start at zero in declaration order, so
        /// inserting a member renumbers every later one.
        /// </summary>
        private enum EMenuItemType
        {
            Query,            //Abfrage Beschreibung des Displays
            ColsDefinition,   //Spaltendefinition editieren
            RowsDefinition,   //Zeilendefinition editieren
            Search,           //Suchen
            CellInfo,         //Cell-Info
            SingleDataField,  //SingleDataField
            FillDialog,       //Fülldialog
            DeleteDialog,     //Löschdialog
            Comment,          //Komentar
            TreeMap,          //TreeMap
            Recalculate,      //Neu Aufbau
            OptionsDotDotDot, //Options-Dialog
            SortDesc,         //Sortieren Abwärts
            SortAsc,          //Sortieren Aufwärts
            SortOff,          //Sortieren zurück setzen
            RemoveSingleDataFields,     //SingleDataFileds löschen
            DrillUpCol,       //Dill up movie Columns
            DrillUpRow,       //Drill up movie Rows
            DrillDownCol,     //Drill down movie Columns
            DrillDownRow,     //Drill down movie Rows
            FilterOff,        //Filter zurück setzen
            Filter,           //Filtern
            ExpandAll,        //Expand All
            CollapseAll,      //Collapse All
            RemoveSingleDataField, // Remove single data field
            CallAdhoc,             // Call Adhoc
            ResetZooming,          // Reset Zoom
            SavedColSubset,
            SavedRowSubset,
        }

        /// <summary>
        /// Position choices; Undefined comes first, so it is the default (zero) value.
        /// </summary>
        private enum LayoutAllocation
        {
            Undefined,
            AtTheBeginning,
            IntheMiddle,
            AtTheEnd
        }

        /// <summary>
        /// Builds a filter definition for the column at rtStarDatasetColIndex, or reuses the
        /// existing one; -1 stands for the element column. It then shows the filter dialog and
        /// applies the filter if OK is pressed. The method always returns an empty string, and
        /// exceptions are logged rather than rethrown.
        /// </summary>
        public async Task<string> ShowFilterDialogAsync()
        {
            Logger.LogDebug("START ShowFilterDialogAsync");
            try
            {
                // Text handling applies to a text cube, or to an existing dataset column that is
                // an element or comparison column or has any cell format other than None. The
                // length check keeps the Cols lookup in range, and a negative index makes the
                // whole right-hand part false.
                bool isTextCol = IsTextCube == true || (rtStarDatasetColIndex >= 0 && (rtAllPowerResult?.StarDataset?.Cols.Length ?? 0) > rtStarDatasetColIndex &&
                    ((rtAllPowerResult?.StarDataset?.Cols[rtStarDatasetColIndex].ColRowType == ColRowDefinition.EColRowType.didElement1) || (rtAllPowerResult?.StarDataset?.Cols[rtStarDatasetColIndex].ColRowType == ColRowDefinition.EColRowType.didComparison) ||
                    (rtAllPowerResult?.StarDataset?.Cols[rtStarDatasetColIndex].CellFormat != ECellFormat.None)));

                // FindIndex returns -1 when the column has no definition yet, and that sets the
                // created flag.
                int filterIndex = rtFilterDefs.FindIndex(def => (def.FilterColIndex == rtStarDatasetColIndex));

                bool created = filterIndex < 0;

                // create new
                TableFilterDefinition filterDef = null;
                if (created)
                {
                    // A new definition starts with both conditions empty and an AND operator; it
                    // only goes into rtFilterDefs after the dialog is confirmed.
                    filterDef = new TableFilterDefinition();
                    filterDef.FilterCondition1 = EFilterCondition.fctNone;
                    filterDef.FilterCondition1Text = string.Empty;
                    filterDef.FilterConditionOperator = EFilterConditionOperator.cfOpAnd;
                    filterDef.FilterCondition2 = EFilterCondition.fctNone;
                    filterDef.FilterCondition2Text = string.Empty;
                    filterDef.FilterColIndex = rtStarDatasetColIndex;
                }
                else
                {
                    // find
                    filterDef = rtFilterDefs[filterIndex];
                }

                // The element column (negative index) is never a text column, but it becomes a
                // text filter when the table definition enables FirstColFilter.
                filterDef.IsTextCol = isTextCol && !(rtStarDatasetColIndex < 0);
                filterDef.IsTextFilter = ((rtAllPowerResult.TableDef?.FirstColFilter ?? false) && rtStarDatasetColIndex < 0) || (isTextCol == true);

                // fill with items
                for (int row = rtHeaderRowsCount; row < CellGrid.Model.RowCount; row++)
                {
                    // The loop starts below the header rows, and each data row of the grid adds at
                    // most one item.
                    var cellValue = string.Empty;

                    // Grid columns are offset by rtHeaderColsCount, so dataset column 0 is grid
                    // column rtHeaderColsCount.
                    GridStyleInfo styleInfo = CellGrid.Model[row, rtHeaderColsCount + rtStarDatasetColIndex];
                    if (styleInfo.CellValue != null)
                    {
                        // Remove Hyphenation
                        var cellValueParts = (styleInfo.CellValue as string).Split(' ');
                        // A value with exactly one space, e.g. "12.5 %", yields its first part
                        // "12.5". Otherwise a text filter rereads the cell, using the last header
                        // column when the index is -1.
                        if (cellValueParts.Length == 2)
                        {
                            cellValue = cellValueParts[0];
                        }
                        else if (filterDef.IsTextFilter)
                        {
                            if (rtStarDatasetColIndex == -1)
                            {
                                styleInfo = CellGrid.Model[row, rtHeaderColsCount - 1];
                            }
                            else
                            {
                                styleInfo = CellGrid.Model[row, rtHeaderColsCount + rtStarDatasetColIndex];
                            }
                            cellValue = styleInfo.CellValue as string;
                        }
                        else
                        {
                            styleInfo = CellGrid.Model[row, rtHeaderColsCount + rtStarDatasetColIndex];

                            cellValue = (styleInfo.CellValue as string);
                        }

                        // Only non-empty string values become items, and each one starts checked.
                        // Exists keeps duplicates out by exact string equality.
                        if (string.IsNullOrEmpty(styleInfo.CellValue as string) == false)
                        {
                            TableFilterItem oneFilter = new TableFilterItem()
                            {
                                CellValue = styleInfo.CellValue.ToString(),
                                Checked = true,
                            };

                            if (filterDef.FilterList.Exists(x => x.CellValue.Equals(oneFilter.CellValue)) == false)
                            {
                                filterDef.FilterList.Add(oneFilter);
                            }
                        }
                    }
                }

                // sort FilterList
                if (filterDef.IsTextFilter == true || isTextCol == true)
                {
                    filterDef.FilterList.Sort((Item1, Item2) =>
                            String.Compare(Item1.CellValue, Item2.CellValue, StringComparison.InvariantCultureIgnoreCase));
                }
                else
                {
                    filterDef.FilterList.Sort((Item1, Item2) =>
                            Convert.ToDouble(Item1.CellValue).CompareTo(Convert.ToDouble(Item2.CellValue)));
                }

                // The dialog title is the dataset column caption, or a localized name for the
                // element column.
                string filterColumnHeader = rtStarDatasetColIndex >= 0 ? rtAllPowerResult?.StarDataset?.Cols[rtStarDatasetColIndex].Caption : "ElementColumn".GetLocalized();
                TableFilter tf = new TableFilter(this, filterDef, filterColumnHeader);
                // ConfigureAwait(true) resumes on the UI thread, which the grid and view updates
                // after the dialog need. The filter control's canExecute is passed as the OK
                // check.
                ConfiguredTaskAwaitable<DialogResult> dialogResult = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = tf, 
                    DialogType = DialogType.ContentWithOkCancel, PrimaryButtonText = "Filter", CancelButtonText = "Cancel".GetLocalized(), 
                    CanDownSize = false, CanMaximize = false, CanResize = false, Width = 440, Height = 590, CanExecuteOkFunc = tf.canExecute }).ConfigureAwait(true);
                if ((await dialogResult) == DialogResult.Ok)
                {

                    // IsCalledFromSetFilter stays true across the refresh and both updates, and it
                    // is reset at the end of this branch.
                    IsCalledFromSetFilter = true;
                    Refresh(true);

                    filterDef = tf.GetData();
                    // A new definition is appended and an existing one is replaced at its index,
                    // so each column keeps one definition.
                    if (created)
                    {
                        rtFilterDefs.Add(tf.TableFilterDefinition);
                        filterIndex = rtFilterDefs.Count - 1;
                    }
                    else
                    {
                        rtFilterDefs[filterIndex] = tf.TableFilterDefinition;
                    }

                    UpdateOptionsTitle();

                    // unset Filter Status
                    for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                    {
                        // Every row's Filtered flag is cleared before Update so that filtering
                        // starts fresh; CalculateFilteredRows then runs on the updated data.
                        rtAllPowerResult.StarDataset.Rows[i].Filtered = false;
                    }
                    await Update(rtAllPowerResult).ConfigureAwait(true);
                    CalculateFilteredRows();

                    if (!string.IsNullOrEmpty(rtLastError))
                    {
                        // An error text left in rtLastError is shown without awaiting the dialog.
                        _dialogService.ShowInfoDialogAsync(rtLastError, "Accept".GetLocalized(), string.Empty, 500, 300, false);
                    }

                    // rtActiveFilterColIndex is saved around the second Update and restored
                    // afterwards, so the column whose filter was just set stays active.
                    var actFilterColIndex = rtActiveFilterColIndex;

                    await Update(rtAllPowerResult);

                    rtActiveFilterColIndex = actFilterColIndex;
                    IsCalledFromSetFilter = false;
                }
                Logger.LogDebug("END ShowFilterDialogAsync");
            }
            catch (Exception exception)
            {
               Logger.Log(exception.Message);
            }
            return String.Empty;
        }

        /// <summary>
        /// Writes one numeric cell: pmNewVal and pmOldVal go to the batch record or the server,
        /// while pmNewScaledVal is stored in the local StarDataset. The method returns true in
        /// three cases: the value was queued in batch mode, the active cell lacks a column or row
        /// definition, or the server accepted the write. With showErrors false, server write errors
        /// go to errorList4Paste instead of being shown.
        /// </summary>
        async Task<bool> WriteDouble(int pmCellRowIndex, int pmCellColumnIndex, double pmNewVal, double pmOldVal, double pmNewScaledVal, bool showErrors = true)
        {
            Logger.LogDebug("START WriteDouble");
            rtOlapWriting = true;
            var retVal = false;

            try
            {
                try
                {
                    // Grid indices are mapped to StarDataset indices first, and the batch record
                    // and server write use these mapped indices.
                    int tmpStarDatasetRowIndex = GetStarDatasetRowIndex(pmCellRowIndex);
                    int tmpStarDatasetColIndex = GetStarDatasetColIndex(pmCellColumnIndex);

                    //Maybe fixed values (only single cell)and column compardimension
                    int comparisonIndex = 0;
                    byte[] compStarElement = null;

                    if (rtAllPowerResult.StarDataset.ComparisonElements != null)
                    {
                        comparisonIndex = GetStarDatasetComparisonIndex(pmCellColumnIndex);


                        if (comparisonIndex < rtAllPowerResult.StarDataset.ComparisonElements.Length)
                        {
                            var starElement = rtAllPowerResult.StarDataset.ComparisonElements[comparisonIndex];

                            if (starElement != null)
                            {
                                // If the matching temp data source comparison element has an
                                // extension whose dimension is of type Extension, that first
                                // extension is attached so it is serialized with the element.
                                if ((rtAllPowerResult.TempDataSource.ComparisonElements.Count > comparisonIndex) &&
                                    (rtAllPowerResult.TempDataSource.ComparisonElements[comparisonIndex].Extensions?.Count > 0) &&
                                    (rtStarHelper.GetDimFromDimId(rtAllPowerResult.TempDataSource.ComparisonElements[comparisonIndex].Extensions[0].DimId, true).Type ==
                                    EStarDimType.Extension))
                                {
                                    starElement.ExtensionStarSubsetElement =
                                        rtAllPowerResult.TempDataSource.ComparisonElements[comparisonIndex].Extensions[0];
                                }

                                // The element is sent as a binary-serialized byte array. A
                                // non-null value also makes the write skip AskSplashAsync below.
                                compStarElement = CompressAndSerializer.Serialize(starElement, CompressAndSerializer.ESerializerType.Binary);
                            }
                        }
                    }

                    //get batch-write info
                    if (rtAllPowerResult?.TableDef?.BatchWrite == true)
                    {
                        // In batch mode the value is recorded as a SendValue and written only to
                        // the local dataset, with no server call. UnsavedChangesSendData marks the
                        // document as having pending data.
                        SendValue tmpSendValue = new SendValue()
                        {
                            Col = tmpStarDatasetColIndex,
                            Row = tmpStarDatasetRowIndex,
                            Comp = (short)comparisonIndex,
                            Val = pmNewVal,
                            OldVal = pmOldVal,
                            Text = "",
                            OldText = "",
                        };

                        UpdateSendValues(tmpSendValue);
                        rtDoubleArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, tmpStarDatasetRowIndex, tmpStarDatasetColIndex,
                            comparisonIndex, pmNewScaledVal, rtDoubleArray);

                        rtDocumentViewControl.UnsavedChangesSendData = true;

                        rtOlapWriting = false;
                        return true;
                    }


                    // Definitions are read for the active cell (rtActStarCell indices), not for
                    // the indices passed in. A missing column or row definition ends the write
                    // with true and nothing sent.
                    GetCellInfos(rtActStarCellRowIndex, rtActStarCellColIndex, out var columnDefinition, out var rowDefinition, true);
                    if (columnDefinition == null || rowDefinition == null)
                    {
                        rtOlapWriting = false;
                        return true;
                    }

                    bool writeData = false;

                    if (compStarElement == null)
                    {
                        // AskSplashAsync is only consulted when no comparison element is involved.
                        // A true result skips the server write, so retVal stays false.
                        writeData = await AskSplashAsync(rtActCellColIndex, rtActCellRowIndex, rtActStarCellColIndex, rtActStarCellRowIndex,
                            columnDefinition, rowDefinition, pmNewVal,
                            pmOldVal, text: "", calledFromInput: true, starPlannerDefIn: null).ConfigureAwait(true);
                    }

                    if (writeData == false)
                    {
                        var serverData = await rtQueryHelper.WriteOlapDataAsync(tmpStarDatasetColIndex, tmpStarDatasetRowIndex, rtAllPowerResult.ActiveAllPowerControlID, pmNewVal, pmOldVal, "",
                            compStarElement).ConfigureAwait(true);

                        // On failure, errors are handled only when ShowInputErrors is set. The
                        // ActionResults bytes are deserialized into per-action WriteDataResults,
                        // which are either shown together or gathered for paste.
                        if (serverData.ServerResult == EServerResult.Failed)
                        {
                            if (serverData.ActionResults != null)
                            {
                                if (rtAllPowerResult?.TableDef?.ShowInputErrors == true)
                                {
                                    var active = CompressAndSerializer.Deserialize<List<ActionResult>>(serverData.ActionResults, out int _, CompressAndSerializer.ESerializerType.Binary)
                                           as List<ActionResult>;

                                    var wdResults = new ObservableCollection<WriteDataResult>();
                                    foreach (var actionResult in active)
                                    {
                                        foreach(var wdResult in actionResult.WriteDataResults)
                                        {
                                            if (showErrors)
                                            {
                                                wdResults.Add(wdResult);
                                            }
                                            else
                                            {
                                                errorList4Paste.Add(wdResult);
                                            }
                                        }
                                    }
                                    if (showErrors)
                                    {
                                        ShowCollectedErrors(wdResults);
                                    }
                                }
                            }

                        }
                        //Do recalc ?
                        else
                        {
                            // After a successful server write the scaled value is stored locally.
                            // A full refresh follows only when yearly values are spread to months
                            // or RecalcAfterSendData is set.
                            rtDoubleArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, tmpStarDatasetRowIndex, tmpStarDatasetColIndex,
                                comparisonIndex, pmNewScaledVal, rtDoubleArray);

                            if (AskSplashSplashYearlyValueToMonths || rtAllPowerResult.TableDef.RecalcAfterSendData)
                            {
                                Refresh(null, null);
                            }
                            retVal = true;
                        }
                    }
                    compStarElement = null;


                }
                catch(Exception e)
                {
                    Logger.Log($"WriteDouble Exception rtEditCellRowIndex: {rtEditCellRowIndex} - rtHeaderRowsCount: {rtHeaderRowsCount} rtShownDatasetRowIndexes.Length: {rtShownDatasetRowIndexes.Length}");
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
            rtOlapWriting = false;
            Logger.LogDebug($"END WriteDouble Success:{retVal}");
            return retVal;
        }

        /// <summary>
        /// Reads the edited text from the TextBox and the previous display text from its Tag, then
        /// converts both. It writes through TryWriteDoubleAsync only if the text changed and
        /// CheckMinMaxValues passes. It returns true when the text is unchanged or the write
        /// succeeded. Non-numeric input shows a message and puts the old text back into rtInputBox.
        /// </summary>
        async Task<bool> WriteDouble(TextBox pmTextBox)
        {
            // Local status codes; only a FormatException switches to ERROR_INVALID_INPUT.
            const int ERROR_NO_ERROR = 0;
            const int ERROR_INVALID_INPUT = 1;

            Logger.LogDebug("START WriteDouble");

            rtOlapWriting = true;
            bool retVal = false;

            try
            {
                var errorCode = ERROR_NO_ERROR;
                double newScaledVal = 0.0;
                string writeText = "0";

                if (pmTextBox == null)
                {
                    Logger.LogError("WriteDouble failed (pmTextBox == null)");
                    rtOlapWriting = false;
                    return false;
                }

                // cover input on null basis
                // old value
                try
                {
                    // Tag holds the old display text. With a cell format, the part from the first
                    // space on is cut off, e.g. "1.5 %" becomes "1.5". The rest is then parsed
                    // with the app's number format and scaled. Any error here is only logged and
                    // leaves the old value at 0.
                    string oldScaledValueAsString = pmTextBox.Tag as string;
                    if (oldScaledValueAsString != null && String.IsNullOrEmpty(oldScaledValueAsString) == false)
                    {
                        int starDatasetColIndex = GetStarDatasetColIndex(rtEditCellColumnIndex);
                        int starDatasetRowIndex = GetStarDatasetRowIndex(rtEditCellRowIndex);

                        if ((starDatasetColIndex >= 0 && starDatasetColIndex < this.rtAllPowerResult.StarDataset.Cols.Length))
                        {
                            var col = rtAllPowerResult.StarDataset.Cols[starDatasetColIndex];
                            var row = rtAllPowerResult.StarDataset.Rows[starDatasetRowIndex];
                            if (col?.CellFormat != ECellFormat.None)
                            {
                                oldScaledValueAsString = oldScaledValueAsString.Substring(0, oldScaledValueAsString.IndexOf(" "));
                            }
                            newScaledVal = GetScaledValue(Convert.ToDouble(oldScaledValueAsString, LanguageHelper.NumberFormatInfo), col, row, false);
                            writeText = oldScaledValueAsString;
                        }
                    }

                }
                catch (Exception e)
                {
                    Logger.Log($"WriteDouble: {e.Message}");
                    newScaledVal = 0.0;
                }

                //new value
                string newScaledValAsString = "0";
                var emptyValue = false;

                // Empty text is remembered as emptyValue and later becomes NaN instead of a parsed
                // number.
                if (String.IsNullOrEmpty(pmTextBox.Text))
                {
                    emptyValue = true;
                }
                else
                {
                    newScaledValAsString = pmTextBox.Text;
                }

                try
                {

                    int tmpStarDatasetColIndex = GetStarDatasetColIndex(rtEditCellColumnIndex);
                    int tmpStarDatasetRowIndex = GetStarDatasetRowIndex(rtEditCellRowIndex);

                    if (tmpStarDatasetColIndex >= 0 && tmpStarDatasetColIndex < this.rtAllPowerResult.StarDataset.Cols.Length &&
                        tmpStarDatasetRowIndex >= 0 && tmpStarDatasetRowIndex < this.rtAllPowerResult.StarDataset.Rows.Length)
                    {
                        var col = rtAllPowerResult.StarDataset.Cols[tmpStarDatasetColIndex];
                        var row = rtAllPowerResult.StarDataset.Rows[tmpStarDatasetRowIndex];
                        // The original text is kept for comparison with Tag. Only the copy used
                        // for parsing loses its unit part, and only when the space is past
                        // position 0.
                        string newScaledValAsStringTmp = newScaledValAsString;
                        if (col?.CellFormat != ECellFormat.None)
                        {
                            var index = newScaledValAsString.IndexOf(" ");
                            if (index > 0)
                            {
                                newScaledValAsString = newScaledValAsString.Substring(0, index);
                            }
                        }

                        // Empty input gives NaN. With ScaledInput the text goes through
                        // GetScaledValue; otherwise it is parsed directly, which throws
                        // FormatException for non-numeric text.
                        double newScaledValue = emptyValue == true ? Double.NaN : rtAllPowerResult.TableDef.ScaledInput ? GetScaledValue(newScaledValAsString, col, row, false) : Convert.ToDouble(newScaledValAsString, LanguageHelper.NumberFormatInfo);
                        string pmOldTxt = pmTextBox.Tag as string;
                        // An empty Tag counts as "0", so typing 0 into an empty cell is treated as
                        // unchanged and returns true without writing.
                        if (pmOldTxt == "")
                        {
                            pmOldTxt = "0";
                        }

                        if (pmOldTxt.Equals(newScaledValAsStringTmp) == true)
                        {
                            retVal = true;
                        }
                        else
                        {
                            // A value rejected by CheckMinMaxValues is not written, and retVal
                            // stays false.
                            if (CheckMinMaxValues(newScaledValue, col, row))
                            {
                                double newValue;
                                // The value from GetScaledValue(..., true) is computed from the
                                // input, or from 0.0 for empty input. It is shown in the input box
                                // and passed with the new and old scaled values. Nothing is
                                // written when rtInputBox is null.
                                if (rtInputBox != null)
                                {
                                    if (emptyValue)
                                    {
                                        newValue = GetScaledValue(0.0, col, row, true);
                                    }
                                    else
                                    {
                                        newValue = GetScaledValue(newScaledValue, col, row, true);
                                    }
                                    rtInputBox.Text = newValue.ToString();
                                    rtInputBox.Focus();

                                    retVal = await TryWriteDoubleAsync(rtEditCellRowIndex, rtEditCellColumnIndex, newScaledValue, newScaledVal, newValue);
                                }
                            }
                        }
                    }
                }
                catch (FormatException)
                {
                    errorCode = ERROR_INVALID_INPUT;
                }

                if (errorCode == ERROR_INVALID_INPUT)
                {
                    // rtOpenDialog is set before the message; afterwards the last old text goes
                    // back into the input box and focus returns to it.
                    rtOpenDialog = true;
                    await _dialogService.ShowInfoDialogAsync("PleaseForNumericValues".GetLocalized(), "OK".GetLocalized(), "", 500, 200, false).ConfigureAwait(true);

                    rtInputBox.Text = writeText;
                    rtInputBox.Focus();
                }
                writeText = null;
               
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            rtOlapWriting = false;
            Logger.LogDebug($"END WriteDouble Success:{retVal}");
            return retVal;
        }
    }
}
