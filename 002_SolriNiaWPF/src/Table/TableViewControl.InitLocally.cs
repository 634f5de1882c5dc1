/*
 * Prepares the table view from the current AllPower result and pastes clipboard text into the cell
 * grid. InitLocally first checks that non-relational data has columns and rows and loads its
 * metadata. It then resets edit and filter state, applies the table definition, refreshes the grid
 * and shows or collapses the level-button strip. Last, it sets up the slicer buttons and registers
 * them with the document view. The paste handler checks user rights and the editing flag, reads
 * the clipboard, then either fills every selected range with one value or writes a block of
 * values. Both methods share rtEditCellRowIndex and rtEditCellColumnIndex: InitLocally clears them
 * unless dontResetEditMode is set, and paste uses them as the block's top-left anchor and clears
 * them afterwards.
 */
using static CalvoVia.Controls.Table.PresTableDef;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls.Table;
using CalvoVia.Server;
using Xceed.Wpf.Toolkit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Xml.XPath;
using BelveRio.Infrastructure;
using VelnoNia.Helpers;
using static CalvoVia.AllPower.StarAnalysisOptions;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Controls.Input;
using Syncfusion.Windows.Tools.Range;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ColumnDefinition = System.Windows.Controls.ColumnDefinition;
using RowDefinition = System.Windows.Controls.RowDefinition;
using System.ComponentModel;
using System.Drawing.Text;
using System.Windows.Controls;
using DevExpress.Utils;
using GalmeVo.WPF.CommonModels;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Grid;
using Syncfusion.StarModernTheme.WPF;
using Unity;

namespace SolriNia.WPF.Table
{
    /// <summary>
    /// Interaction logic for TableViewControl.xaml
    /// </summary>
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, IViewControl, ITreeNavigator
    {
        /// <summary>
        /// Returns null when a non-relational dataset lacks Cols or Rows. Otherwise it returns the
        /// result of Refresh(true), which the non-relational slicer setup overwrites with its own
        /// result; the relational branch discards its slicer result.
        /// </summary>
        public async Task<string> InitLocally()
        {
            // "TEMP" only labels the log line when there is no document view control.
            var tv = rtDocumentViewControl != null ? rtDocumentViewControl.DocumentName : "TEMP";

            Logger.Log($"START InitLocally for {InstanceID}, Grid: '{tv}'");
            // The start time is used at the end to log the init duration without slicer time.
            rtStartInit = DateTime.Now;
            
            // Prüfen ob Data für BI-Daten am Ziel noch nicht da. Wenns z. B. nicht aus Excel kommt.
            if (!rtAllPowerResult.StarDataset.IsRelational)
            {
                // The early return happens before any edit, filter or layout state is touched, so
                // a failed init leaves the previous state as it was.
                if (rtAllPowerResult.StarDataset.Cols == null || rtAllPowerResult.StarDataset.Rows == null)
                {
                    Logger.LogWarning("InitLocally Cols or Row = null");

                    // The ?? false treats a missing document view control as not ad hoc, so only
                    // ad hoc documents get the dialog.
                    if (rtDocumentViewControl?.IsAdhoc ?? false)
                    {
                        string msg = ResourceExtensions.GetLocalized("CheckDefinition");
                        var result = await _dialogService.ShowDialogWithResultAsync(msg,
                            ResourceExtensions.GetLocalized("ok"), "", 400, 150);
                    }

                    return null;
                }

                // Metadata is loaded only after both checks pass; relational datasets skip this
                // step entirely.
                await rtStarHelper.AssureAllMetaData(rtAllPowerResult);
            }

            // dontResetEditMode keeps the current edit cell for exactly one init; it is cleared
            // right after, so the next init resets again.
            if (!dontResetEditMode)
            {
                rtEditCellColumnIndex = -1;
                rtEditCellRowIndex = -1;
            }
            dontResetEditMode = false;

            rtActiveFilterColIndex = -2;

            
            SendValues = new SendData();
            // A fresh list drops column widths tracked during the previous init.
            changedColWidths = new List<int>(); // Fall alle Column geändert wurden!
            
            // The table definition is applied before Refresh(true), whose return value decides
            // below whether slicers are set up.
            InitByTableDef();

            string ret = Refresh(true);

            // The strip is shown only when ShowLevelButtons is true and the hierarchy is Yes;
            // otherwise its height and margin go to zero so it takes no space.
            if (rtAllPowerResult?.TableDef?.ShowLevelButtons == true && rtAllPowerResult?.TableDef?.Hierarchie == EHierarchie.Yes)
            {
                StpLevelButtons.Height = 26;
                StpLevelButtons.Margin = new Thickness(0, 0, 0, 2);
                InitLevelButtons();
            }
            else
            {
                StpLevelButtons.Height = 0;
                StpLevelButtons.Margin = new Thickness(0, 0, 0, 0);
            }
            // Stays zero unless the non-relational slicer branch measures it, so the subtraction
            // at the end is then a no-op.
            TimeSpan tsTotalSclicer = TimeSpan.FromTicks(0);
            // Slicer setup needs a toolbox, an empty (successful) Refresh result and a dataset.
            if (rtTableToolBox != null && string.IsNullOrEmpty(ret) && null!=rtAllPowerResult?.StarDataset ) // nur wenn toolbox initialisiert ist
            {
                if (rtAllPowerResult.StarDataset.IsRelational)
                {
                    rtTableToolBox.QueryToolBar.NoPivot();
                    // Relational data always gets pivoting disabled and non-draggable slicers.
                    await CtlSlicerButtons.Init(rtAllPowerResult, rtStarHelper, rtTableToolBox.QueryToolBar, false, rtDocumentViewControl, isPreview); 
                }
                else
                {
                    // Pivoting is turned off when a map definition exists or the temporary source
                    // uses ultimate columns or rows.
                    if (null!=rtAllPowerResult.MapDef || (rtAllPowerResult.TempDataSource?.UseUltimateCols??false) || (rtAllPowerResult.TempDataSource?.UseUltimateRows ?? false))
                    {
                        rtTableToolBox.QueryToolBar.NoPivot();
                    }
                    else
                    {
                        rtTableToolBox.QueryToolBar.YesPivot();
                    }

                    Logger.LogDebug($"{"InitLocally -> CtlSlicerButtons.Init"}");
                    var slicerInitStart=DateTime.Now;
                    // With superslicers the slicer buttons are fixed; otherwise they can be dragged.
                    if (rtAllPowerResult.TempDataSource?.AnalysisOptions.DataOptions.Contains(EPLanravanDataOption.Superslicers) == true)
                    {
                        // The two calls differ only in allowDragAndDrop.
                        ret = await CtlSlicerButtons.Init(rtAllPowerResult, rtStarHelper, rtTableToolBox.QueryToolBar,   
                            false, rtDocumentViewControl, isPreview);
                    }
                    else
                    {
                        ret = await CtlSlicerButtons.Init(rtAllPowerResult, rtStarHelper, rtTableToolBox.QueryToolBar,   
                            allowDragAndDrop: true, rtDocumentViewControl, isPreview);
                    }
                    tsTotalSclicer = DateTime.Now - slicerInitStart;
                    var s = tsTotalSclicer.TotalSeconds;
                    Logger.LogDebug($"{"InitLocally <- CtlSlicerButtons.Init"} : {s:F} sec");
                }
            }

            // Registration runs outside runtime mode and preview, even when slicer setup above was
            // skipped; SetSlicerWidth follows the Add so the new buttons are included.
            if ((rtDocumentViewControl != null) && !this._isRuntimeModeOn && !isPreview)
            {
                rtDocumentViewControl.SlicerButtonsViewControls.Add(CtlSlicerButtons);
                rtDocumentViewControl.SetSlicerWidth();
            }

            TimeSpan ts = DateTime.Now - rtStartInit;
            // The logged time excludes slicer setup, e.g. 3.5 s total minus 1.2 s slicer logs 2.30
            // sec.
            ts -= tsTotalSclicer;
            var totSec = ts.TotalSeconds;
            Logger.Log($"END InitLocally: {totSec:F} sec");
            
            // Points at the last header row, e.g. with 2 header rows LastSearchedRow becomes 1.
            LastSearchedRow = rtHeaderRowsCount-1;
            return ret;
        }

        /// <summary>
        /// Pasting is refused for viewer users or blocked input (unless admin) and for tables whose
        /// AllowEditing is explicitly false.
        /// </summary>
        private async void btnPasteExcelData_Click(object sender, RoutedEventArgs e)
        {
            int rowsInserted = 0;
            var extendedUserInfos = (StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector).ExtendedUserInfos;
            if ((extendedUserInfos.UserInfos.IsTalveTroViewerUser || extendedUserInfos.UserInfos.BlockInput) && !extendedUserInfos.UserInfos.HasSyreVoAdmin)
            {
                await _dialogService.ShowContentDialogWithResultAsync(ResourceExtensions.GetLocalized("InputDataNotAllowed"), "", "OK", "", 500, 300, false);
                return;
            }
            // Comparing with == false means a missing TableDef does not block pasting.
            if (rtAllPowerResult?.TableDef?.AllowEditing == false ) 
            {
                await _dialogService.ShowContentDialogWithResultAsync(ResourceExtensions.GetLocalized("InputDataNotAllowed2"), "", "OK", "", 500, 300, false);
                return;
            }
            // Errors are collected across the whole paste and shown once at the end.
            errorList4Paste.Clear();
            try
            {
                rtTextDataExchangeBuffer = Clipboard.GetText();
            }
            catch (Exception exception)
            {
                await _dialogService.ShowContentDialogWithResultAsync(string.Format(ResourceExtensions.GetLocalized("InputDataNoClipboardAccess"), exception.Message));
                return;
            }
            // A single trailing CRLF is removed, e.g. "5\r\n" becomes "5". A buffer of just "\r\n"
            // gives length 0 and is left unchanged.
            if (rtTextDataExchangeBuffer.EndsWith("\r\n"))
            {
                int length = rtTextDataExchangeBuffer.Length - 2;
                if (length > 0)
                {
                    rtTextDataExchangeBuffer = rtTextDataExchangeBuffer.Substring(0, length);
                }
            }

            if (!string.IsNullOrEmpty(rtTextDataExchangeBuffer))
            {
                try
                {
                    // rows and cols give the dimensions of the parsed text block used by the block
                    // paste below.
                    string[,] cellTexts = GetCellTextsFromBuffer(rtTextDataExchangeBuffer, out int rows, out int cols);

                    bool bUserhasSelectedOneCellOnly = CellGrid.Model.SelectedCells.IsCells == true &&
                                                       CellGrid.Model.SelectedCells.Width == 1 &&
                                                       CellGrid.Model.SelectedCells.Height == 1;
                    // One value with a selection larger than one cell fills every cell of each
                    // selected range. A single value into a single selected cell takes the block
                    // path below instead. rowsInserted counts cells actually set, not rows.
                    if (cellTexts != null && cellTexts.Length == 1 && !bUserhasSelectedOneCellOnly)
                    {
                        // SEQUENCE Command
                        string txtToApply = cellTexts[0, 0];

                        foreach (GridRangeInfo range in CellGrid.Model.SelectedRanges)
                        {
                            // For whole columns, column 1 is skipped and rows are filled from 1 to
                            // the end.
                            if (range.IsCols)
                            {
                                for (int c = 0; c < range.Width; c++)
                                {
                                    int colIndex = range.Left + c;
                                    if (colIndex != 1) // Schutzspalten
                                    {
                                        for (int row = 1; row < CellGrid.Model.RowCount; row++)
                                        {
                                            if (await SetNewCellValue(txtToApply, row, colIndex))
                                            {
                                                rowsInserted++;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (range.IsRows)
                            {
                                // For whole rows, filling starts at column 2.
                                for (int r = 0; r < range.Height; r++)
                                {
                                    int rowIndex = range.Top + r;
                                    for (int col = 2; col < CellGrid.Model.ColumnCount; col++)
                                    {
                                        if (await SetNewCellValue(txtToApply, rowIndex, col))
                                        {
                                            rowsInserted++;
                                        }
                                    }
                                }
                            }
                            else if (range.IsTable)
                            {
                                // For the whole table, filling starts after the header rows and
                                // header columns.
                                for (int row = rtHeaderRowsCount; row < CellGrid.Model.RowCount; row++)
                                {
                                    for (int col = rtHeaderColsCount; col < CellGrid.Model.ColumnCount; col++)
                                    {
                                        if (await SetNewCellValue(txtToApply, row, col))
                                        {
                                            rowsInserted++;
                                        }
                                    }
                                }
                            }
                            else // Range
                            {
                                // Plain ranges use inclusive Bottom and Right bounds.
                                for (int row = range.Top; row <= range.Bottom; row++)
                                {
                                    for (int col = range.Left; col <= range.Right; col++)
                                    {
                                        if (await SetNewCellValue(txtToApply, row, col))
                                        {
                                            rowsInserted++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (cellTexts != null && cellTexts.Length > 0)
                    {
                        //Paste
                        int iRow = 0;
                        int iCol = 0;
                        for (int row = 0; row < rows; row++)
                        {
                            iCol = 0;
                            for (int col = 0; col < cols;)
                            {
                                try
                                {
                                    string txt = cellTexts[row, col];

                                    // The block is anchored at the current edit cell, with iRow
                                    // and iCol as offsets from it.
                                    int insertRow = rtEditCellRowIndex + iRow;
                                    int insertCol = rtEditCellColumnIndex + iCol;

                                    // A hidden column leaves col unchanged while iCol still
                                    // advances, so the value shifts to the next visible grid
                                    // column. With anchor column 3, column 4 hidden and clipboard
                                    // values A and B, A goes to 3 and B to 5.
                                    bool isHidden = CellGrid.ColumnWidths.GetHidden(insertCol, out int nHidden);
                                    if (!isHidden)
                                    {
                                        if (await SetNewCellValue(txt, insertRow, insertCol))
                                        {
                                            rowsInserted++;
                                        }
                                        col++;
                                    }
                                }
                                catch (Exception)
                                {
                                    // Any exception ends the current clipboard row only; the next
                                    // row starts again at the anchor column.
                                    break;
                                }

                                iCol++;
                            }

                            iRow++;
                        }

                        // RefreshTask runs only when RecalcAfterSendData is set and at least one
                        // cell was set.
                        var recalc = rtAllPowerResult?.TableDef?.RecalcAfterSendData ?? false;
                        if (recalc && rowsInserted > 0)
                        {
                            await RefreshTask(null, null);
                        }

                        // The anchor is cleared before Refresh(false), so the refreshed grid has
                        // no edit cell.
                        rtEditCellColumnIndex = -1;
                        rtEditCellRowIndex = -1;
                        // nur wegen formatierung (Bruttospalte bold etc): 
                        Refresh(false);
                    }
                }
                catch (Exception exception)
                {
                    // Parsing or writing failures reuse the clipboard-access message with the
                    // exception text.
                    await _dialogService.ShowContentDialogWithResultAsync(string.Format(ResourceExtensions.GetLocalized("InputDataNoClipboardAccess"), exception.Message));
                }

                // Collected errors are shown even when the paste stopped on an exception.
                if (errorList4Paste.Count > 0)
                {
                    ShowCollectedErrors(errorList4Paste);
                }

            }
            else
            {
                // An empty clipboard, or one that held nothing but text, ends here with a notice.
                await _dialogService.ShowContentDialogWithResultAsync(ResourceExtensions.GetLocalized("InputDataNoClipboardData"));
            }


        }
    }

}
