using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Controls.Grid;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using SolriNia.WPF.Models;
using SolriNia.WPF.Table.TrafficLightDataTemplates;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Localization;
using BelveRio.Helpers;
using VelnoNia.CtrlInterfaces;
using CultureInfo = System.Globalization.CultureInfo;

namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, IViewControl, ITreeNavigator
    {
        #region private methods
        /// <summary>
        /// Converts typed text to a stored value. The row scale wins over the column scale, which
        /// wins over the dataset's result scale. With a factor of 1000, the text "2.5" becomes
        /// 2500, or 0.0025 when reverseScaleIn is set.
        /// </summary>
        private double GetScaledValue(string pmUnscaledValue, ColRowDefinition pmColDef, ColRowDefinition pmRowDef, bool reverseScaleIn)
        {
            // The text is parsed with the client language's number format, so the decimal
            // separator follows the UI language rather than the thread culture.
            double retval = Convert.ToDouble(pmUnscaledValue, GalmeVo.WPF.Localization.LanguageHelper.NumberFormatInfo);
            // Start from the dataset-wide scale. Column and row definitions override it only when
            // their ScaleType is not None.
            double lcGlobalScaleIn = GetFactorFromScaleType(rtAllPowerResult.StarDataset.ResultScaleType);
            if (pmColDef.ScaleType != StarAnalysisOptions.EScaleType.None)
            {
                lcGlobalScaleIn = GetFactorFromScaleType(pmColDef.ScaleType);
            }

            // Checked after the column, so a scaled row overrides a scaled column.
            if (pmRowDef.ScaleType != StarAnalysisOptions.EScaleType.None)
            {
                lcGlobalScaleIn = GetFactorFromScaleType(pmRowDef.ScaleType);
            }

            if (!reverseScaleIn)
            {
                return retval * lcGlobalScaleIn;
            }
            else
            {
                return retval / lcGlobalScaleIn;
            }
        }

        /// <summary>
        /// Same precedence as the string overload: the row scale, then the column scale, then the
        /// result scale. Keep the two overloads in step, or paste writes and read-back will
        /// disagree.
        /// </summary>
        private double GetScaledValue(double pmUnscaledValue, ColRowDefinition pmColDef, ColRowDefinition pmRowDef, bool reverseScaleIn)
        {
            double lcGlobalScaleIn = GetFactorFromScaleType(rtAllPowerResult.StarDataset.ResultScaleType);
            if (pmColDef.ScaleType != StarAnalysisOptions.EScaleType.None)
            {
                lcGlobalScaleIn = GetFactorFromScaleType(pmColDef.ScaleType);
            }

            if (pmRowDef.ScaleType != StarAnalysisOptions.EScaleType.None)
            {
                lcGlobalScaleIn = GetFactorFromScaleType(pmRowDef.ScaleType);
            }

            if (!reverseScaleIn)
            {
                return pmUnscaledValue * lcGlobalScaleIn;
            }
            else
            {
                return pmUnscaledValue / lcGlobalScaleIn;
            }
        }

        // second copy of TableViewControl.WriteDouble (TableViewControl.EnumsAndWriteDouble.cs kept)
#if SECOND_COPY
        private async Task<bool> WriteDouble(System.Windows.Controls.TextBox pmTextBox)
        {
            return false;
        }
#endif

        /// <summary>
        /// Keeps at most one pending entry per (Col, Row, Comp) cell. Editing the same cell again
        /// replaces Val and Text. OldVal and OldText stay as first recorded, so the batch still
        /// carries the value from before the first edit.
        /// </summary>
        private void UpdateSendValues(SendValue pmSendValue)
        {
            if (SendValues.Values.Count == 0)
            {
                SendValues.Values.Add(pmSendValue);
            }
            else
            {
                bool valuesUpdated = false;
                foreach (SendValue v in SendValues.Values)
                {
                    if (v.Col == pmSendValue.Col && v.Row == pmSendValue.Row && v.Comp == pmSendValue.Comp)
                    {
                        v.Val = pmSendValue.Val;
                        v.Text = pmSendValue.Text;
                        valuesUpdated = true;
                        break;
                    }
                }

                if (!valuesUpdated)
                {
                    SendValues.Values.Add(pmSendValue);
                }
            }
        }

        /// <summary>
        /// Writes one numeric cell. With BatchWrite it only queues the value and updates the local
        /// dataset. Otherwise it writes to the server at once. Returns true when the write is
        /// skipped as unchanged or queued, and also after a server write with no errors. Returns
        /// false when the indexes cannot be resolved, when the server reports errors, or on an
        /// exception.
        /// </summary>
        private async Task<bool> TryWriteDoubleAsync(int pmCellRowIndex, int pmCellColumnIndex, double pmNewVal, double pmOldVal, double pmNewScaledVal, bool showErrors = true)
        {
            PrinoVia.Helpers.Logger.LogDebug("START TryWriteDoubleAsync");
            if (rtAllPowerResult != null && CellGrid != null)
            {
                var retval = false;
                rtOlapWriting = true;

                // Grid indexes include header rows and columns. The dataset indexes do not, and a
                // negative result means the cell is a header or is unmapped.
                var lcOlapArrayRowIndex = GetStarDatasetRowIndex(pmCellRowIndex);
                var lcOlapArrayColIndex = GetStarDatasetColIndex(pmCellColumnIndex);

                if (lcOlapArrayRowIndex >= 0 && lcOlapArrayColIndex >= 0)
                {
                    int lcStardatasetComparisonIndex = 0;

                    // Without comparison elements every cell belongs to comparison 0.
                    if (rtAllPowerResult.StarDataset.ComparisonElements != null)
                    {
                        lcStardatasetComparisonIndex = GetStarDatasetComparisonIndex(pmCellColumnIndex);
                    }

                    try
                    {
                        // The old value is round-tripped through invariant text before comparing.
                        if (double.TryParse(pmOldVal.ToString(CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out double oldCellValScaled))
                        {
                            // skip writing when old value ~= new value
                            if ((oldCellValScaled.Equals(0) && pmNewVal.Equals(0)) || (pmNewVal > 0 && oldCellValScaled / pmNewVal > 0.9999999d
                                && oldCellValScaled / pmNewVal < 1.000001d))
                            {
                                // Treated as unchanged when both values are zero, or when the new
                                // value is positive and old/new lies strictly between 0.9999999
                                // and 1.000001. For example, old 1000 and new 1000.0000001 give a
                                // ratio of about 0.9999999999, so nothing is sent. A zero or
                                // negative new value is compared only by the both-zero test.
                                rtOlapWriting = false;
                                return true;
                            }
                        }

                        // Batch mode: collect the value for a later confirmed send instead of
                        // writing now.
                        if (rtAllPowerResult?.TableDef?.BatchWrite ?? false)
                        {
                            var sv = new SendValue()
                            {
                                Col = lcOlapArrayColIndex,
                                Row = lcOlapArrayRowIndex,
                                Comp = (short)lcStardatasetComparisonIndex,
                                Val = pmNewVal,
                                OldVal = pmOldVal,
                                Text = "" + "",
                                OldText = "" + "",
                            };

                            UpdateSendValues(sv);

                            // The local dataset is updated at once so dependent cells recalculate
                            // before the batch is sent.
                            this.rtStringArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, lcOlapArrayRowIndex, lcOlapArrayColIndex, lcStardatasetComparisonIndex, pmNewVal.ToString(), rtStringArray);
                            // Marks the document as having unsent data, so the send prompt can be
                            // offered later.
                            this.rtDocumentViewControl.UnsavedChangesSendData = true;

                            rtOlapWriting = false;
                            return true;
                        }

                        var statusInfo = await rtQueryHelper.WriteOlapDataAsync(lcOlapArrayColIndex, lcOlapArrayRowIndex, this.rtAllPowerResult.ActiveAllPowerControlID,
                                                        pmNewVal, pmOldVal);

                        // Server errors are only logged here. The local dataset is then left
                        // unchanged and the method returns false.
                        if (statusInfo.ErrorList?.Length > 0)
                        {
                            foreach (var st in statusInfo.ErrorList)
                            {
                                PrinoVia.Helpers.Logger.LogError(st);
                            }
                        }
                        else
                        {
                            retval = true;

                            // Calculation
                            this.rtStringArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, lcOlapArrayRowIndex, lcOlapArrayColIndex, lcStardatasetComparisonIndex, pmNewVal.ToString(), rtStringArray);
                        }
                    }
                    catch (Exception ex)
                    {
                        PrinoVia.Helpers.Logger.Log($"TryWriteDoubleAsync Exception pmNewVal {pmNewVal} pmCellRowIndex: {pmCellRowIndex}  pmCellColumnIndex: {pmCellColumnIndex} Exception.Message: {ex.Message} Exception.StackTrace: {ex.StackTrace}");
                    }
                }

                rtOlapWriting = false;

                PrinoVia.Helpers.Logger.LogDebug($"END TryWriteDoubleAsync Success:{retval}");
                return retval;
            }

            return false;
        }

        /// <summary>
        /// Dialog height grows 30 px per result row from a 180 px base, capped at 500. For example,
        /// 5 rows give 330, and 11 rows would give 510 and are capped to 500.
        /// </summary>
        private void ShowCollectedErrors(ObservableCollection<WriteDataResult> liste)
        {
            var lcDialogHeight = 180 + (liste.Count * 30);
            if (lcDialogHeight > 500)
            {
                lcDialogHeight = 500;
            }

            var writeDataResultView = new ShowWriteDataResult(liste);

            var resTask = this._dialogService.ShowDialogWithResultAsync(new BelveRio.Infrastructure.DialogPar
            {
                Content = writeDataResultView,
                DialogType = BelveRio.Infrastructure.DialogType.ReportWindow,
                CanDownSize = false,
                CanMaximize = false,
                Width = 900,
                Height = lcDialogHeight
            });
            // The dialog task is not awaited, so this method returns before the user closes the
            // report.
            resTask.ConfigureAwait(true);
        }

        /// <summary>
        /// Writes the text of the edit box to the cell under edit. The box's Tag holds the text
        /// from before editing and is used both for change detection and as OldText.
        /// </summary>
        private async Task<bool> WriteText(System.Windows.Controls.TextBox pmTextBox)
        {
            PrinoVia.Helpers.Logger.LogDebug("START WriteText");
            rtOlapWriting = true;

            var lcSuccess = false;
            try
            {
                var lcOlapArrayRowIndex = GetStarDatasetRowIndex(this.rtEditCellRowIndex);
                var lcOlapArrayColIndex = GetStarDatasetColIndex(this.rtEditCellColumnIndex);

                if (lcOlapArrayColIndex >= 0 && lcOlapArrayRowIndex >= 0)
                {
                    int lcStardatasetComparisonIndex = 0;
                    if (rtAllPowerResult.StarDataset.ComparisonElements != null)
                    {
                        lcStardatasetComparisonIndex = GetStarDatasetComparisonIndex(this.rtEditCellColumnIndex);
                    }

                    // An unchanged text is reported as success without a server call or a queue
                    // entry.
                    if (pmTextBox.Tag is string textvalue && textvalue.Equals(pmTextBox.Text))
                    {
                        PrinoVia.Helpers.Logger.LogDebug("No text change, skip WriteText");
                        rtOlapWriting = false;
                        return true;
                    }

                    // Text cells queue with Val and OldVal at 0. The text fields carry the change.
                    if (rtAllPowerResult?.TableDef?.BatchWrite ?? false)
                    {
                        var sv = new SendValue()
                        {
                            Col = lcOlapArrayColIndex,
                            Row = lcOlapArrayRowIndex,
                            Comp = (short)lcStardatasetComparisonIndex,
                            Val = 0,
                            OldVal = 0,
                            Text = pmTextBox.Text,
                            OldText = pmTextBox.Tag as string
                        };

                        UpdateSendValues(sv);

                        this.rtStringArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, lcOlapArrayRowIndex, lcOlapArrayColIndex, lcStardatasetComparisonIndex, pmTextBox.Text, rtStringArray);
                        this.rtDocumentViewControl.UnsavedChangesSendData = true;
                        lcSuccess = true;
                    }
                    else
                    {
                        // Direct write. Numeric arguments are 0 because the value travels as text.
                        var statusInfo = await this.rtQueryHelper.WriteOlapDataAsync(lcOlapArrayColIndex, lcOlapArrayRowIndex, this.rtAllPowerResult.ActiveAllPowerControlID,
                                                            0, 0,
                                                            pmTextBox.Text);

                        if (statusInfo.ErrorList?.Length > 0)
                        {
                            foreach (var st in statusInfo.ErrorList)
                            {
                                PrinoVia.Helpers.Logger.LogError(st);
                            }
                        }
                        else
                        {
                            lcSuccess = true;

                            // Calculation
                            this.rtStringArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, lcOlapArrayRowIndex, lcOlapArrayColIndex, lcStardatasetComparisonIndex, pmTextBox.Text, rtStringArray);
                        }
                    }
                }
                else
                {
                    rtOlapWriting = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                PrinoVia.Helpers.Logger.Log($"WriteText Exception rtEditCellRowIndex: {this.rtEditCellRowIndex}  rtEditCellColumnIndex: {this.rtEditCellColumnIndex} Exception.Message: {ex.Message}");
            }

            rtOlapWriting = false;

            PrinoVia.Helpers.Logger.LogDebug($"END WriteText Success:{lcSuccess}");
            return lcSuccess;
        }

        /// <summary>
        /// Sends the queued values. It returns false when nothing is queued or the user chooses to
        /// discard. It returns true after a send, and also on cancel or any other dialog result,
        /// where the queue is kept. With showSendMessage false it sends without asking.
        /// </summary>
        public async Task<bool> BatchWriteSendValuesAsync(CancellationToken token = default(CancellationToken), bool showSendMessage = true, bool doUpdateIn = true)
        {
            if (this.SendValues?.Values?.Count > 0)
            {
                if (showSendMessage)
                {
                    // The count is formatted into the plural message. A single value uses its own
                    // text.
                    var msg = string.Format("InputDataNotSendMultiple".GetLocalized(), SendValues.Values.Count);
                    if (SendValues.Values.Count == 1)
                    {
                        msg = "InputDataNotSendSingle".GetLocalized();
                    }

                    var res = await this._dialogService.ShowContentDialogWithResultAsync(msg,
                                "Information".GetLocalized(), "Yes".GetLocalized(), "InputDataDiscardSendValues".GetLocalized(), "cancel".GetLocalized(), 700, 200);

                    if (res == BelveRio.Infrastructure.DialogResult.Yes)
                    {
                        await this.rtQueryHelper.SendData(this, this.rtAllPowerResult, this.SendValues, token, doUpdateIn);
                        // The queue is cleared only after SendData has completed, so an exception
                        // during sending keeps the values queued.
                        this.SendValues.Values.Clear();
                        this.rtDocumentViewControl.UnsavedChangesSendData = false;
                        return true;
                    }
                    else if (res == BelveRio.Infrastructure.DialogResult.Cancel)
                    {
                        return true;
                    }
                    else if (res == BelveRio.Infrastructure.DialogResult.No)
                    {
                        // Discard drops all queued values without sending them.
                        this.SendValues.Values.Clear();
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // call silent writing
                    await this.rtQueryHelper.SendData(this, this.rtAllPowerResult, this.SendValues, token, true);
                    this.SendValues.Values.Clear();
                    this.rtDocumentViewControl.UnsavedChangesSendData = false;
                    return true;
                }
            }

            return false;
        }

        private void EditTextBoxGotCapture(object sender, MouseEventArgs e)
        {
            TextBox element = sender as TextBox;
            if (element != null)
            {
                element.Select(0, element.Text.Length);
            }
        }

        /// <summary>
        /// Despite the name, this runs synchronously on the calling thread.
        /// </summary>
        public void CopyTableGridDataAsync()
        {
            this.CopyTableGridData();
        }

        /// <summary>
        /// Copies the selection as tab-separated rows with line breaks between them and none after
        /// the last row, so spreadsheet programs paste it as a grid.
        /// </summary>
        private void CopyTableGridData()
        {
            GridRangeInfo lcSelectedCells = CellGrid.Model.SelectedCells;
            if (!lcSelectedCells.IsEmpty)
            {
                // Whole column, row or table selections carry no concrete cell bounds. They are
                // widened to the grid's row and column counts before iterating.
                if (lcSelectedCells.RangeType == GridRangeInfoType.Cols)
                {
                    lcSelectedCells = lcSelectedCells.ExpandRange(lcSelectedCells.Top, lcSelectedCells.Left, CellGrid.Model.RowCount, lcSelectedCells.Width);
                }
                else if (lcSelectedCells.RangeType == GridRangeInfoType.Rows)
                {
                    lcSelectedCells = lcSelectedCells.ExpandRange(lcSelectedCells.Top, lcSelectedCells.Left, lcSelectedCells.Height, CellGrid.Model.ColumnCount);
                }
                else if (lcSelectedCells.RangeType == GridRangeInfoType.Table)
                {
                    lcSelectedCells = lcSelectedCells.ExpandRange(lcSelectedCells.Top, lcSelectedCells.Left, CellGrid.Model.RowCount, CellGrid.Model.ColumnCount);
                }

                string lcResult = "";
                for (int R = lcSelectedCells.Top; R <= lcSelectedCells.Bottom; R++)
                {
                    bool lcFirst = true;
                    for (int C = lcSelectedCells.Left; C <= lcSelectedCells.Right; C++)
                    {
                        int lcCellWidth = 0;
                        // Hidden columns and column 0 are left out, so the clipboard holds only
                        // visible cells. lcFirst keeps a tab from starting a line.
                        if (!CellGrid.ColumnWidths.GetHidden(C, out lcCellWidth) && C != 0)
                        {
                            if (!lcFirst)
                            {
                                lcResult += "\t";
                            }
                            else
                            {
                                lcFirst = false;
                            }

                            // Custom cell types supply their own copy text. Other cells use their
                            // displayed text.
                            var sty = new GridStyleInfo(CellGrid.Model[R, C]);

                            if (sty.CellValue is ABCDProgressBar cutomCell)
                            {
                                lcResult += cutomCell.CellValue4Copy;
                            }
                            else if (sty.CellValue is TrafficLightIconOnLeft trafficLightIconOnLeft)
                            {
                                lcResult += trafficLightIconOnLeft.CellValue4Copy;
                            }
                            else if (sty.CellValue is TrafficLightSymbolOnCenter tlSymbol)
                            {
                                lcResult += tlSymbol.CellValue4Copy;
                            }
                            else
                            {
                                // handling "Line1/nLine2" for excel
                                var copyText = checkLine(sty.Text);
                                lcResult += copyText;
                            }
                        }
                    }

                    if (R < lcSelectedCells.Bottom)
                    {
                        lcResult += Environment.NewLine;
                    }
                }

                Clipboard.SetDataObject(lcResult);
            }
        }

        /// <summary>
        /// Text that contains a line feed is wrapped in double quotes so a spreadsheet keeps it in
        /// one cell. For example, "Line1\nLine2" is copied as "\"Line1\nLine2\"". Embedded quotes
        /// are not doubled.
        /// </summary>
        string checkLine(string textIn)
        {
            if (!string.IsNullOrEmpty(textIn) && textIn.Contains("\n"))
            {
                return string.Format("\"{0}\"", textIn);
            }

            return textIn;
        }

        /// <summary>
        /// Splits clipboard text into a [rows, cols] array on CRLF and tab. The column count comes
        /// from the first line. A trailing CRLF gives an extra empty line. For example,
        /// "a\tb\r\nc\td\r\n" gives rowCount 3, colCount 2, and an empty third row.
        /// </summary>
        private string[,] GetCellTextsFromBuffer(string pmTextDataExchangeBuffer, out int rowCount, out int colCount)
        {
            rowCount = 0;
            colCount = 0;

            char[] colSplitter = { '\t' };

            string[] rowTexts;
            string[] colTexts;

            string[,] resultTexts;

            // This tests the field, not the parameter. Paste stores the clipboard text in the
            // field before calling, so the two hold the same text on that path.
            if (rtTextDataExchangeBuffer.Contains("\r\n"))
            {
                if (pmTextDataExchangeBuffer.Contains("\r\n"))
                {
                    var linesList = new List<string>();
                    // Lines are cut one CRLF at a time. Whatever follows the last CRLF, possibly
                    // empty, becomes the final line.
                    while (pmTextDataExchangeBuffer.Contains("\r\n"))
                    {
                        var line = pmTextDataExchangeBuffer.Substring(0, pmTextDataExchangeBuffer.IndexOf("\r\n"));
                        pmTextDataExchangeBuffer = pmTextDataExchangeBuffer.Remove(0, pmTextDataExchangeBuffer.IndexOf("\r\n") + 2);

                        linesList.Add(line);
                    }

                    linesList.Add(pmTextDataExchangeBuffer);

                    rowTexts = linesList.ToArray();

                    rowCount = linesList.Count;
                }
                else
                {
                    rowTexts = new string[] { pmTextDataExchangeBuffer };
                }

                // With tabs present, empty lines are skipped and do not advance resultIndex, so
                // trailing rows of the array stay null.
                if (rowTexts[0].Contains("\t"))
                {
                    colTexts = rowTexts[0].Split(colSplitter);
                    colCount = colTexts.Length;
                    resultTexts = new string[rowCount, colCount];
                    var rowIndex = 0;
                    var resultIndex = 0;
                    foreach (var row in rowTexts)
                    {
                        if (!string.IsNullOrEmpty(row))
                        {
                            colTexts = rowTexts[rowIndex].Split(colSplitter);
                            var colIndex = 0;
                            foreach (var col in colTexts)
                            {
                                resultTexts[resultIndex, colIndex] = colTexts[colIndex++];
                            }

                            resultIndex++;
                        }

                        rowIndex++;
                    }
                }
                else
                {
                    // Single-column data keeps every line, including an empty last one, as its own
                    // row.
                    resultTexts = new string[rowCount, 1];
                    var rowIndex = 0;
                    foreach (var rowTxt in rowTexts)
                    {
                        resultTexts[rowIndex++, 0] = rowTxt;
                    }

                    colCount = 1;
                }
            }
            else
            {
                // No CRLF means one row. Tabs alone decide the column count.
                rowCount = 1;
                if (pmTextDataExchangeBuffer.Contains("\t"))
                {
                    colTexts = pmTextDataExchangeBuffer.Split(colSplitter);
                    colCount = colTexts.Length;
                    resultTexts = new string[1, colCount];
                    var colIndex = 0;
                    foreach (var col in colTexts)
                    {
                        resultTexts[0, colIndex] = colTexts[colIndex++];
                    }
                }
                else
                {
                    colCount = 1;
                    resultTexts = new string[1, 1];
                    resultTexts[0, 0] = pmTextDataExchangeBuffer;
                }
            }

            return resultTexts;
        }

        /// <summary>
        /// Pastes clipboard text into the selection. A block smaller than the selection is repeated
        /// across it when the selection starts outside the header area.
        /// </summary>
        public async Task PasteTableGridDataAsync()
        {
            GridRangeInfo selectedRanges = CellGrid.Model.SelectedCells;

            if (!selectedRanges.IsEmpty && Clipboard.ContainsText())
            {
                try
                {
                    this.rtTextDataExchangeBuffer = Clipboard.GetText(TextDataFormat.UnicodeText);
                }
                catch (Exception exception)
                {
                    await this._dialogService.ShowContentDialogWithResultAsync(string.Format(ResourceExtensions.GetLocalized("InputDataNoClipboardAccess"), exception.Message));
                    return;
                }
                // A single trailing CRLF, as spreadsheets add, is removed so it does not become an
                // extra empty row.
                if (this.rtTextDataExchangeBuffer.EndsWith("\r\n"))
                {
                    this.rtTextDataExchangeBuffer = this.rtTextDataExchangeBuffer.Substring(0, this.rtTextDataExchangeBuffer.Length - 2);
                }
                var cellTexts = this.GetCellTextsFromBuffer(this.rtTextDataExchangeBuffer, out int rowCount, out int colCount);

                int lcCellRowStart = 0;
                int lcCellColumnStart = 0;

                int lcCellRowEnd = 0;
                int lcCellColumnEnd = 0;

                int newRowCount = 1;
                int newColumnCount = 1;

                // A dataset with columns but no rows has no row to address. Only the first
                // clipboard cell is written, to row 0 of the column under edit.
                if (rtAllPowerResult.StarDataset.Rows.Length == 0 && rtAllPowerResult.StarDataset.Cols.Length > 0)
                {
                    var statusInfo = await this.rtQueryHelper.WriteOlapDataAsync(rtEditCellColumnIndex - rtHeaderColsCount, 0, this.rtAllPowerResult.ActiveAllPowerControlID, 0, 0, cellTexts[0, 0]);

                    if (statusInfo.ErrorList?.Length > 0)
                    {
                        foreach (var st in statusInfo.ErrorList)
                        {
                            PrinoVia.Helpers.Logger.LogError(st);
                        }
                    }
                    else
                    {
                        // Calculation
                        this.rtStringArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, 0, rtEditCellColumnIndex - rtHeaderColsCount, 0, cellTexts[0, 0], rtStringArray);
                    }
                }
                else
                {
                    // With several ranges, only the last range's bounds are kept for the size and
                    // repeat checks below.
                    foreach (var r in selectedRanges)
                    {
                        lcCellRowStart = r.Top.Record;
                        lcCellColumnStart = r.Left.Record;

                        lcCellRowEnd = r.Bottom.Record;
                        lcCellColumnEnd = r.Right.Record;

                        newRowCount = lcCellRowEnd - lcCellRowStart + 1;
                        newColumnCount = lcCellColumnEnd - lcCellColumnStart + 1;
                    }

                    // repeat pasting if clipboard rows/cols <= selected rows/cols and start row & column in native range
                    bool repeatPaste = (rowCount <= newRowCount && colCount <= newColumnCount && lcCellRowStart >= rtHeaderRowsCount && lcCellColumnStart >= rtHeaderColsCount);

                    foreach (var r in selectedRanges)
                    {
                        int lcCellRowIndex = r.Top.Record;
                        int lcCellColumnIndex = r.Left.Record;
                        bool newCellValueWritten = false;

                        if (rowCount > 1 || colCount > 1)
                        {
                            for (int row = 0; row < newRowCount; row += rowCount)
                            {
                                for (int col = 0; col < newColumnCount; col += colCount)
                                {
                                    for (int r1 = 0; r1 < rowCount; r1++)
                                    {
                                        for (int c = 0; c < colCount; c++)
                                        {
                                            // Target rows beyond the grid are skipped. Columns are
                                            // bounded later in SetNewCellValue.
                                            if (CellGrid.Model.RowCount > lcCellRowIndex + row + r1)
                                            {
                                                newCellValueWritten = await SetNewCellValue(cellTexts[r1, c], lcCellRowIndex + row + r1, lcCellColumnIndex + col + c);
                                            }
                                        }
                                    }

                                    // Without repeating, only the first block position is written
                                    // for each row step.
                                    if (!repeatPaste)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            newCellValueWritten = await SetNewCellValue(cellTexts[0, 0], lcCellRowIndex, lcCellColumnIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates one pasted cell and writes it as a number or as text. It returns false only
        /// when the cell already shows the new text. Read-only or non-editable cells still return
        /// true.
        /// </summary>
        private async Task<bool> SetNewCellValue(string newCellValue, int cellRow, int cellColumn, bool showErrors = true)
        {
            var result = false;
            var newCellValueWritten = true;
            ColRowDefinition rowDef = null;

            if (cellRow >= rtHeaderRowsCount && rtAllPowerResult.StarDataset.Rows.Length > cellRow - rtHeaderRowsCount)
            {
                // Grid rows are offset by the header rows to reach the dataset row.
                var lcGridRowIndex = cellRow - rtHeaderRowsCount;
                rowDef = rtAllPowerResult.StarDataset.Rows[lcGridRowIndex];
                int lcStardatasetComparisonIndex = 0;
                if (rtAllPowerResult.StarDataset.ComparisonElements != null)
                {
                    lcStardatasetComparisonIndex = GetStarDatasetComparisonIndex(cellColumn);
                }

                int lcGridColumnIndex = 0;
                ColRowDefinition colDef = null;

                // Any comparison column maps to the last column definition.
                if (lcStardatasetComparisonIndex > 0)
                {
                    lcGridColumnIndex = rtAllPowerResult.StarDataset.Cols.Length - 1;
                }
                else
                {
                    lcGridColumnIndex = cellColumn - rtHeaderColsCount;
                }

                colDef = lcGridColumnIndex < rtAllPowerResult.StarDataset.Cols.Length ? rtAllPowerResult.StarDataset.Cols[lcGridColumnIndex] : null;

                if (CellGrid.Model.ColumnCount > cellColumn && colDef != null && rowDef != null)
                {
                    result = true;

                    // Read-only flags and text or header column and row types block writing.
                    if (colDef.ReadOnly || rowDef.ReadOnly)
                    {
                        result = false;
                    }
                    else if (colDef.ColRowType == ColRowDefinition.EColRowType.BackText ||
                        colDef.ColRowType == ColRowDefinition.EColRowType.CrossText ||
                        colDef.ColRowType == ColRowDefinition.EColRowType.ReferenceText ||
                        colDef.ColRowType == ColRowDefinition.EColRowType.MaskHead ||
                        colDef.ColRowType == ColRowDefinition.EColRowType.ColHead ||
                        colDef.ColRowType == ColRowDefinition.EColRowType.PureText ||
                        colDef.ColRowType == ColRowDefinition.EColRowType.VarList)
                    {
                        result = false;
                    }
                    else if (rowDef.ColRowType == ColRowDefinition.EColRowType.BackText ||
                             rowDef.ColRowType == ColRowDefinition.EColRowType.CrossText ||
                             rowDef.ColRowType == ColRowDefinition.EColRowType.ReferenceText ||
                             rowDef.ColRowType == ColRowDefinition.EColRowType.MaskHead ||
                             rowDef.ColRowType == ColRowDefinition.EColRowType.ColHead ||
                             rowDef.ColRowType == ColRowDefinition.EColRowType.PureText ||
                             rowDef.ColRowType == ColRowDefinition.EColRowType.VarList)
                    {
                        result = false;
                    }
                }

                if (result)
                {
                    var lcIsPercentValue = false;

                    // The row check reads the column's format again, so the result depends only on
                    // the column's CellFormat.
                    if (rtAllPowerResult.StarDataset.Cols[lcGridColumnIndex].CellFormat != ECellFormat.Dec0)
                    {
                        lcIsPercentValue = rtAllPowerResult.StarDataset.Cols[lcGridColumnIndex].CellFormat == ECellFormat.Percent;
                    }

                    if (rtAllPowerResult.StarDataset.Rows[lcGridRowIndex].CellFormat != ECellFormat.Dec0)
                    {
                        lcIsPercentValue = rtAllPowerResult.StarDataset.Cols[lcGridColumnIndex].CellFormat == ECellFormat.Percent;
                    }

                    // remove new line characters
                    var tmpNewValue = RemoveSpecialChars(newCellValue).TrimEnd();
                    // The percent division runs only when cleaning changed the text. For example,
                    // "15\r\n" from the clipboard becomes "15" and then 0.15, while a plain "15"
                    // stays 15.
                    if (!string.Equals(newCellValue, tmpNewValue))
                    {
                        if (lcIsPercentValue && double.TryParse(tmpNewValue, out var doubleIn))
                        {
                            tmpNewValue = (doubleIn / 100).ToString();
                        }

                        newCellValue = tmpNewValue;
                    }

                    if (CellGrid.Model[cellRow, cellColumn].Text != newCellValue)
                    {
                        CellGrid.Model[cellRow, cellColumn].Text = newCellValue;

                        // Only cells whose row and column are both Default or Fact are sent to the
                        // server. Other editable cells change only in the grid.
                        if (rowDef.ColRowType.IsAnyOf(ColRowDefinition.EColRowType.Default, ColRowDefinition.EColRowType.Fact) &&
                            colDef.ColRowType.IsAnyOf(ColRowDefinition.EColRowType.Default, ColRowDefinition.EColRowType.Fact))
                        {
                            if (!rtAllPowerResult.StarDataset.TextCube && double.TryParse(newCellValue, out var lcSingle))
                            {
                                // The value is scaled into storage units. The reverse-scaled copy
                                // is passed along for display.
                                var lcScaledinputValue = GetScaledValue(newCellValue, colDef, rowDef, false);
                                var lcScaledinputValueOut = GetScaledValue(lcScaledinputValue, colDef, rowDef, true);

                                // The old value is passed as 0, so the near-equal skip in
                                // TryWriteDoubleAsync applies only when the new value is also 0.
                                await TryWriteDoubleAsync(cellRow, cellColumn, lcScaledinputValue, 0, lcScaledinputValueOut, showErrors);
                            }
                            else
                            {
                                // execute send method if AllPower based
                                var lcOlapArrayColIndex = cellColumn - rtHeaderColsCount;
                                var lcOlapArrayRowIndex = cellRow - rtHeaderRowsCount;

                                // Text writes always use comparison 0.
                                lcStardatasetComparisonIndex = 0;
                                if (rtAllPowerResult?.TableDef?.BatchWrite ?? false)
                                {
                                    var sv = new SendValue()
                                    {
                                        Col = lcOlapArrayColIndex,
                                        Row = lcOlapArrayRowIndex,
                                        Comp = (short)lcStardatasetComparisonIndex,
                                        Val = 0,
                                        OldVal = 0,
                                        Text = newCellValue,
                                        OldText = newCellValue
                                    };

                                    UpdateSendValues(sv);

                                    this.rtStringArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, lcOlapArrayRowIndex, lcOlapArrayColIndex, lcStardatasetComparisonIndex, newCellValue, rtStringArray);
                                    this.rtDocumentViewControl.UnsavedChangesSendData = true;
                                }
                                else
                                {
                                    var statusInfo = await this.rtQueryHelper.WriteOlapDataAsync(lcOlapArrayColIndex, lcOlapArrayRowIndex, this.rtAllPowerResult.ActiveAllPowerControlID,
                                                                    0, 0, newCellValue);

                                    if (statusInfo.ErrorList?.Length > 0)
                                    {
                                        foreach (var st in statusInfo.ErrorList)
                                        {
                                            PrinoVia.Helpers.Logger.LogError(st);
                                        }
                                    }
                                    else
                                    {
                                        // Calculation
                                        this.rtStringArray = LanravanDataPoints.SetCellValueInStarDataset(rtAllPowerResult, lcOlapArrayRowIndex, lcOlapArrayColIndex, lcStardatasetComparisonIndex, newCellValue, rtStringArray);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        newCellValueWritten = false;
                    }
                }
            }

            return newCellValueWritten;
        }

        /// <summary>
        /// Marks dataset rows as Filtered by applying every filter definition in turn. A row that
        /// one definition hides stays hidden for the later ones, so the definitions combine as AND.
        /// </summary>
        private void CalculateFilteredRows()
        {
            // faster access to the row index of non-relational datasets
            Dictionary<string, int> nonRelationalRows = null;

            // Non-relational rows are looked up by caption. Only the first visible row with a
            // given caption is indexed, so duplicate captions resolve to that row.
            if (!rtAllPowerResult.StarDataset.IsRelational)
            {
                nonRelationalRows = new Dictionary<string, int>();
                for (int i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                {
                    var row = rtAllPowerResult.StarDataset.Rows[i];
                    if (!row.Hidden && !nonRelationalRows.ContainsKey(row.Caption))
                    {
                        nonRelationalRows.Add(row.Caption, i);
                    }
                }
            }

            foreach (var fd in rtFilterDefs)
            {
                var checkCondition1 = fd.FilterCondition1 != EFilterCondition.None && !string.IsNullOrEmpty(fd.FilterCondition1Text);
                // A second condition counts only when the first is set and both have text.
                var checkCondition2 = checkCondition1 && fd.FilterCondition2 != EFilterCondition.None && !string.IsNullOrEmpty(fd.FilterCondition2Text);

                var checkStringCondition = IsFilterStringOperation(fd.FilterCondition1);

                for (int r = rtHeaderRowsCount; r < this.CellGrid.Model.RowCount; r++)
                {
                    var index = -1;
                    if (rtAllPowerResult.StarDataset.IsRelational)
                    {
                        // Relational grid rows map through rtShownDatasetRowIndexes, offset by
                        // one.
                        index = rtShownDatasetRowIndexes[r - 1];
                    }
                    else
                    {
                        // The caption is read from the last header column. Rows without a known
                        // caption are not filtered.
                        var countCellValue = this.CellGrid.Model[r, rtHeaderColsCount - 1].CellValue as string;
                        if (string.IsNullOrEmpty(countCellValue) || !nonRelationalRows.TryGetValue(countCellValue, out index))
                        {
                            continue;
                        }
                    }

                    var cellInfo = this.CellGrid.Model[r, rtHeaderColsCount + fd.FilterColIndex];

                    // A row with an empty filter cell is always hidden.
                    if (cellInfo.CellValue == null && index >= 0)
                    {
                        rtAllPowerResult.StarDataset.Rows[index].Filtered = true;
                        continue;
                    }

                    var lcRowDef = rtAllPowerResult.StarDataset.Rows[index];
                    if (lcRowDef.Filtered)
                    {
                        continue;
                    }

                    double lcCellVal = 0;
                    double lcCondition1Val = 0;
                    // An unparsable condition text leaves the comparison value as produced by
                    // CheckConditionValue.
                    CheckConditionValue(fd.FilterCondition1Text, out lcCondition1Val);
                    if (cellInfo.CellValue is string stringCellValue)
                    {
                        if (!rtAllPowerResult.StarDataset.IsRelational)
                        {
                            // Non-relational cells may carry a suffix after a space. Only the
                            // first token is parsed, so "12.5 %" compares as 12.5. Unparsable text
                            // compares as 0.
                            var tmp = (cellInfo.CellValue as string).Split(' ');
                            if (tmp.Length > 1)
                            {
                                stringCellValue = tmp[0];
                            }
                        }

                        double.TryParse(stringCellValue, out lcCellVal);
                    }

                    var lcCondition1IsValid = true;
                    if (checkCondition1)
                    {
                        if (checkStringCondition)
                        {
                            lcCondition1IsValid = CheckConditionStringIsValid(fd.FilterCondition1, fd.FilterCondition1Text, cellInfo.CellValue.ToString());
                        }
                        else
                        {
                            lcCondition1IsValid = CheckConditionValueIsValid(fd.FilterCondition1, lcCondition1Val, lcCellVal);
                        }
                    }

                    var lcCondition2IsValid = false;
                    if (checkCondition2)
                    {
                        if (IsFilterStringOperation(fd.FilterCondition2))
                        {
                            lcCondition2IsValid = CheckConditionStringIsValid(fd.FilterCondition2, fd.FilterCondition2Text, cellInfo.CellValue.ToString());
                        }
                        else
                        {
                            var lcCondition2Val = 0.0;
                            CheckConditionValue(fd.FilterCondition2Text, out lcCondition2Val);
                            lcCondition2IsValid = CheckConditionValueIsValid(fd.FilterCondition2, lcCondition2Val, lcCellVal);
                        }

                        // The And and Or operators apply only when both conditions are active.
                        // Otherwise the first condition alone decides.
                        if (fd.FilterConditionOperator == EFilterConditionOperator.And)
                        {
                            if (!lcCondition1IsValid || !lcCondition2IsValid)
                            {
                                lcRowDef.Filtered = true;
                            }
                        }
                        else if (fd.FilterConditionOperator == EFilterConditionOperator.Or)
                        {
                            if (!lcCondition1IsValid && !lcCondition2IsValid)
                            {
                                lcRowDef.Filtered = true;
                            }
                        }
                    }
                    else if (!lcCondition1IsValid)
                    {
                        lcRowDef.Filtered = true;

                        continue;
                    }

                    // The value-list check also runs after the conditions. An unchecked list entry
                    // whose text equals the cell's text hides the row. The count must be exactly
                    // 1, so duplicate list entries do not match.
                    if (fd.FilterList.Count(x => !x.Checked && (x.CellValue == cellInfo.CellValue.ToString())) == 1)
                    {
                        lcRowDef.Filtered = true;
                    }
                }
            }
        }

        // second copy of TableViewControl.IsFilterStringOperation: the copy in TableViewControl.Filtering.cs is kept
#if SECOND_COPY
        /// <summary>
        /// Begins, Ends, Contains and NotContains compare text. All other conditions compare
        /// numbers.
        /// </summary>
        private bool IsFilterStringOperation(EFilterCondition pmFilterCondition)
        {
            return pmFilterCondition == EFilterCondition.Begins
                    || pmFilterCondition == EFilterCondition.Ends
                    || pmFilterCondition == EFilterCondition.Contains
                    || pmFilterCondition == EFilterCondition.NotContains;
        }
#endif
        #endregion
    }
}
