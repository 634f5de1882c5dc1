/*
 * Exposes the table's grid and dataset state and routes user changes into recalculations. Changes
 * to analysis sorting, comparison type, table definition and table options mostly follow one path:
 * update rtAllPowerResult.TempDataSource or its TableDef, await rtQueryHelper.StartRecalc, copy
 * the result onto the document's star object from rtDocumentViewControl.GetStarObjectForDocument,
 * then add a history entry and update the toolbar history buttons. The refresh methods first await
 * BatchWriteSendValuesAsync and start a recalc only when it returns false, keeping the document
 * view's IsBusy flag set until they finish. Several members forward to TableObj, and
 * AllowDrillDown reads TableObj in runtime mode but rtAllPowerResult otherwise.
 */
namespace SolriNia.WPF.Table
{
    using GalmeVo.WPF.CommonControls.Helpers;
    using GalmeVo.WPF.Presentation;
    using GalmeVo.WPF.StaticHelpers;
    using SolriNia.WPF.Helpers;
    using BelveRio.Infrastructure;
    using VelnoNia;
    using VelnoNia.CtrlInterfaces;
    using VelnoNia.PresInterfaces;
    using PrinoVia;
    using PrinoVia.Helpers;
    using CalvoVia.AllPower;
    using CalvoVia.Controls.Table;
    using CalvoVia.MetaInfos;
    using CalvoVia.Server;
    using GalmeVo.WPF.Localization;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using Syncfusion.Windows.Controls.Grid;
    using Syncfusion.Windows.Controls.Scroll;
    using Syncfusion.Windows.Shared;
    using Unity;
    using GalmeVo.WPF.Presentation.MainPage;
    using GalmeVo.WPF.Presentation.NativeControls;
    using SolriNia.WPF.TableOptions;
    using SolriNia.WPF.Document;
    using Syncfusion.Windows.Controls.Input;

    /// <summary>
    ///     Interaktionslogik für TableViewControl.xaml
    /// </summary>
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl, IViewControl, ITreeNavigator
    {
        #region Öffentliche Properties

        /// <summary>
        /// Returns CellGrid typed as object, so callers must cast it to the grid type before using
        /// it.
        /// </summary>
        public object GetGrid()
        {
            return CellGrid;
        }

        /// <summary>
        /// Gibt das Superdataset aus TableObj zurück
        /// </summary>
        public ISuperDataset SuperDataset => TableObj.SuperDataset;


        /// <summary>
        /// Ruft Recalc des TableObj auf
        /// </summary>
        public void Recalc()
        {
            // Any exception from TableObj.Recalc, including one caused by a null TableObj, is
            // logged and not passed on, so callers cannot tell whether the recalc ran.
            try
            {
                TableObj.Recalc();
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }

        /// <summary>
        /// Builds a SendValue for the active cell by shifting the grid column down by one, so grid
        /// column 3 becomes Col 2, while the row index is taken as is; Val and Text stay at 0 and
        /// empty, and only oldvalue and oldtext are carried over.
        /// </summary>
        public SendValue SetActualCellInfos()
        {
            SendValue lcSendValue = new SendValue
            {
                Col = rtActCellColIndex - 1,
                Row = rtActCellRowIndex,
                Val = 0,
                OldVal = oldvalue,
                Text = "",
                OldText = oldtext
            };
            return lcSendValue;
        }
        /// <summary>
        /// These report the rtActStar* indices, which are separate fields from the rtActCell*
        /// indices that SetActualCellInfos reads.
        /// </summary>
        public int CurrentRowIndex => rtActStarCellRowIndex;

        public int CurrentColIndex => rtActStarCellColIndex;

        /// <summary>
        /// Reports the dataset count plus one, so a StarDataset with NumberRows 10 gives 11; a null
        /// TableObj, AllPowerData or StarDataset yields 0 instead of an exception.
        /// </summary>
        public int NumberRows => TableObj?.AllPowerData?.StarDataset == null ? 0 : TableObj.AllPowerData.StarDataset.NumberRows + 1;

        /// <summary>
        /// Same rule as NumberRows, applied to NumberCols.
        /// </summary>
        public int NumberCols => TableObj?.AllPowerData?.StarDataset == null ? 0 : TableObj.AllPowerData.StarDataset.NumberCols + 1;

        public SendValue SetActualCellInfosWithActualValue()
        {
            return new SendValue();
        }

        
        /// <summary>
        /// Returns the TblTitle element when the table definition asks for the main title in print,
        /// otherwise an empty string; a null rtAllPowerResult also gives the empty string, so
        /// callers get either an element or a string and must check the type.
        /// </summary>
        public object GetTableTitleTextBlock()
        {
            return rtAllPowerResult?.TableDef.ShowMainTitlePrint == true ? TblTitle : string.Empty;
        }
        /// <summary>
        /// Same pattern as the title: tbFooter when PrintFootnote is true, otherwise an empty
        /// string.
        /// </summary>
        public object GetTableFooterTextBlock()
        {
            return rtAllPowerResult?.TableDef.PrintFootnote == true ? tbFooter : string.Empty;
        }

        #endregion Öffentliche Properties

        /// <summary>
        /// Asynchrones ausführen einer analyseoptionenänderung innerhalb einer Auswertungstablle
        /// </summary>
        /// <param name="pmAnalysisOptions"></param>
        /// <param name="pmIsCol"></param>
        /// <returns></returns>
        public async Task AnalysisSortColOrRowChanged(StarAnalysisOptions pmAnalysisOptions, bool pmIsCol)
        {
            // pmIsCol selects which marked id is taken from pmAnalysisOptions; only that id is
            // copied, and the rest of TempDataSource.AnalysisOptions stays as it was.
            if (pmIsCol)
            {
                rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedColId = pmAnalysisOptions.MarkedColId;
                rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
                // The recalc is awaited before the document copy and the history entry, so the
                // history records the state after the new sort column was applied.
                await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.AnalysisDataOptionsChanged,
                    rtAllPowerResult.TempDataSource, true);
                IStarObj lcstarobjForCurrentDocument = rtDocumentViewControl.GetStarObjectForDocument();
                if (lcstarobjForCurrentDocument != null)
                {
                    // The column branch stores a clone of the whole pmAnalysisOptions on the
                    // document's star object, not of the temp options the recalc just used.
                    lcstarobjForCurrentDocument.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(pmAnalysisOptions);
                    StarNavigationUtilities.AddHistory(lcstarobjForCurrentDocument, RecalcStarAllPower.ERecalcStarAllPower.AnalysisDataOptionsChanged);
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                }
            }
            else
            {
                // The row branch uses AnalysisSortRowChanged as both recalc reason and history
                // kind, and adds history without storing options on the document's star object.
                rtAllPowerResult.TempDataSource.AnalysisOptions.MarkedRowId = pmAnalysisOptions.MarkedRowId;
                rtDocumentViewControl.SetCurrentStarObjAnalysisOptions(rtAllPowerResult.TempDataSource.AnalysisOptions);
                await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.AnalysisSortRowChanged,
                    rtAllPowerResult.TempDataSource, true);
                StarNavigationUtilities.AddHistory(rtDocumentViewControl.GetStarObjectForDocument(), RecalcStarAllPower.ERecalcStarAllPower.AnalysisSortRowChanged);
                rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// Aufruf von Excel als Exportfunktion; bei relationalen Daten wird nur ein Hinweis angezeigt
        /// </summary>
        /// <param name="documentName">Dokumenten-Name für die Zieldatei</param>
        /// <param name="createStaticIn">Wird Excel mit LanravanQueryFormulas.dll oder in Statischer Form aufgerufen</param>
        /// <param name="sender">Object-Aufrufer(BtnExcelOutput)</param>
        public async Task CallExcelAsync(string documentName, bool createStaticIn, object sender)
        {
            try
            {
                // Without a current result there is nothing to export, so the method returns
                // without showing any dialog.
                if (rtAllPowerResult == null)
                {
                    return;
                }

                // createStaticIn goes both into the server action and into the later CreateXls
                // call.
                ServerAction lcServerAction = ExcelHelper.CreateXlsServerAction(rtAllPowerResult, createStaticIn);
                // The connector is resolved from the Unity container by its interface and cast
                // with as, so a registered implementation of another type gives null here.
                WcfConnector LanravanWcf = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
                // Relational datasets are not exported; the user gets a localized info dialog of
                // 500 by 300 instead.
                if (!ActualAllPowerResult.StarDataset.IsRelational)
                {
                    await ExcelHelper.CreateXls(LanravanWcf, rtAllPowerResult, lcServerAction, true, false, createStaticIn, false, false, false, false, true);
                }
                else
                {
                    await _dialogService.ShowInfoDialogAsync("NotForRelational".GetLocalized(), "Accept".GetLocalized(), "", 500, 300, false);
                }
            }
            catch (Exception exception)
            {
                // Failures are logged and not rethrown, so the returned task completes normally
                // even when the export failed.
                Logger.Log(exception);
            }
        }
        /// <summary>
        ///     Prozedur wird aktiviert, falls Comparison Type geändert wird
        /// </summary>
        /// <param name="pmComparison"></param>
        /// <param name="pmSavedComparisonElements"></param>
        /// <param name="doRecalc">Recalc start nach änderung ComparisonType</param>
        public async Task ComparisonTypesChanged(EStarComparison pmComparison, List<StarSubsetElement> pmSavedComparisonElements = null, 
            bool setHistory = true, bool doRecalc = true)
        {
            // With no current result the method does nothing, not even the START and END debug
            // lines.
            if (rtAllPowerResult != null)
            {
                if (pmSavedComparisonElements != null)
                {
                    Logger.LogDebug($"START ComparisonTypesChanged Comparison='{pmComparison}'  nrComparisons={pmSavedComparisonElements.Count}");
                }
                else
                    Logger.LogDebug($"START ComparisonTypesChanged Comparison='{pmComparison}'  Comparison elements = null");

                // All five comparison data options are removed first, so after the branch below at
                // most one of them is set; NoComparison just leaves all of them removed.
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption
                    .DifferencesToFirstDataset);
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption
                    .DifferencesToLastDataset);
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption
                    .DifferencesToAllDataSets);
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption
                    .ChangesOfDataset);
                rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Remove(StarAnalysisOptions.EPLanravanDataOption
                    .ChangesOfTableDefinition);

                // When the document has no star object, setHistory is forced to false so
                // AddHistory is never called without one.
                IStarObj lcstarobjForCurrentDocument = rtDocumentViewControl.GetStarObjectForDocument();
                if (lcstarobjForCurrentDocument != null)
                {
                    // The document copy is taken after the clearing; branches that add a
                    // comparison option copy the options again after adding it.
                    lcstarobjForCurrentDocument.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                }
                else
                    setHistory = false;

                #region pmComparison NoComparison

                // NoComparison, Differences_1minus1 and Differences_1minust recalc with
                // ComparisonDataOptionsChanged; an EStarComparison value not handled below gets
                // only the clearing and the document copy above.
                if (pmComparison == EStarComparison.NoComparison)
                {
                    await rtQueryHelper.StartRecalc(this, rtAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.ComparisonDataOptionsChanged, rtAllPowerResult.TempDataSource, true);
                    if (setHistory)
                    {
                        StarNavigationUtilities.AddHistory(lcstarobjForCurrentDocument, RecalcStarAllPower.ERecalcStarAllPower.ComparisonDataOptionsChanged);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }

                #endregion pmComparison NoComparison

                #region pmComparison Differences1.-1.

                else if (pmComparison == EStarComparison.Differences_1minus1) // (v1-v1)
                {
                    // Adds DifferencesToFirstDataset; doRecalc is not consulted in this branch, so
                    // the recalc always runs.
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(
                        StarAnalysisOptions.EPLanravanDataOption.DifferencesToFirstDataset);
                    if (lcstarobjForCurrentDocument != null)
                        lcstarobjForCurrentDocument.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    await rtQueryHelper.StartRecalc(this, rtAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.ComparisonDataOptionsChanged, rtAllPowerResult.TempDataSource, true);
                    if (setHistory)
                    {
                        StarNavigationUtilities.AddHistory(lcstarobjForCurrentDocument, RecalcStarAllPower.ERecalcStarAllPower.ComparisonDataOptionsChanged);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }

                #endregion pmComparison Differences1.-1.

                #region pmComparison Differences1.-t.

                else if (pmComparison == EStarComparison.Differences_1minust) // (v1-vt)
                {
                    // Same steps as the branch above, with DifferencesToLastDataset.
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(
                        StarAnalysisOptions.EPLanravanDataOption.DifferencesToLastDataset);
                    if (lcstarobjForCurrentDocument != null)
                        lcstarobjForCurrentDocument.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    await rtQueryHelper.StartRecalc(this, rtAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.ComparisonDataOptionsChanged, rtAllPowerResult.TempDataSource, true);
                    if (setHistory) {
                        StarNavigationUtilities.AddHistory(lcstarobjForCurrentDocument, RecalcStarAllPower.ERecalcStarAllPower.ComparisonDataOptionsChanged);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }

                #endregion pmComparison Differences1.-t.

                #region pmComparison DifferencesElementsSelection

                else if (pmComparison == EStarComparison.DifferencesElementsSelection) // (vx-vx)
                {
                    // A null list keeps the ComparisonElements already on the temp data source; a
                    // non-null list replaces them before the recalc uses them.
                    if (pmSavedComparisonElements != null)
                    {
                        rtAllPowerResult.TempDataSource.ComparisonElements = pmSavedComparisonElements;
                    }

                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(
                        StarAnalysisOptions.EPLanravanDataOption.ChangesOfDataset);
                    if (lcstarobjForCurrentDocument != null)
                        lcstarobjForCurrentDocument.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    // Here doRecalc is handed to StartRecalc instead of skipping the call, and the
                    // reason is DataOptionsChanged; history is still added when setHistory holds.
                    await rtQueryHelper.StartRecalc(this, rtAllPowerResult,
                        RecalcStarAllPower.ERecalcStarAllPower.DataOptionsChanged, rtAllPowerResult.TempDataSource, doRecalc);
                    if (setHistory)
                    {
                        StarNavigationUtilities.AddHistory(lcstarobjForCurrentDocument, RecalcStarAllPower.ERecalcStarAllPower.DataOptionsChanged);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }

                #endregion pmComparison DifferencesElementsSelection

                #region pmComparison DifferencesAllDatasets

                else if (pmComparison == EStarComparison.DifferencesAllDatasets) // ((v1-v1),(v1-v2),(v2-v1),(v2-v2))
                {
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(
                        StarAnalysisOptions.EPLanravanDataOption.DifferencesToAllDataSets);
                    if (lcstarobjForCurrentDocument != null)
                        lcstarobjForCurrentDocument.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    // With doRecalc false the StartRecalc call is skipped entirely, yet the
                    // option, the document copy and the history entry are still applied.
                    if (doRecalc)
                    {
                        await rtQueryHelper.StartRecalc(this, rtAllPowerResult,
                            RecalcStarAllPower.ERecalcStarAllPower.DataOptionsChanged, rtAllPowerResult.TempDataSource, true);
                    }

                    if (setHistory)
                    {
                        StarNavigationUtilities.AddHistory(lcstarobjForCurrentDocument, RecalcStarAllPower.ERecalcStarAllPower.DataOptionsChanged);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }

                #endregion pmComparison DifferencesAllDatasets

                #region pmComparison ChangesOfDatasetOrTable

                else if (pmComparison == EStarComparison.DifferencesByTableDefinition)
                {
                    // The document copy below covers AnalysisOptions only, while the
                    // ComparisonElements set after it belong to TempDataSource.
                    rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption
                        .ChangesOfTableDefinition);
                    if (lcstarobjForCurrentDocument != null)
                        lcstarobjForCurrentDocument.LanravanObj.DataSource.AnalysisOptions = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    if (pmSavedComparisonElements != null)
                    {
                        rtAllPowerResult.TempDataSource.ComparisonElements = pmSavedComparisonElements;
                    }

                    if (doRecalc)
                    {
                        // Uses ChangesOfDatasetOrTable as the reason and, like the all-datasets
                        // branch, skips the recalc when doRecalc is false.
                        await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.ChangesOfDatasetOrTable,
                            rtAllPowerResult.TempDataSource, true);
                    }

                    if (setHistory)
                    {
                        StarNavigationUtilities.AddHistory(lcstarobjForCurrentDocument, RecalcStarAllPower.ERecalcStarAllPower.ChangesOfDatasetOrTable);
                        rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                    }
                }

                #endregion pmComparison ChangesOfDatasetOrTable

                Logger.LogDebug($"END ComparisonTypesChanged");
            }
        }

        #region TableDefChanged, ColWidthChanged, TableMouseDown, TableMouseUp, TableMouseMove
        /// <summary>
        ///     Handling einer änderung der Tabellendefinitionsänderung
        /// </summary>
        /// <param name="pmTableDef"></param>
        /// <param name="disableUndoRedo"></param>
        /// <returns></returns>
        public async Task TableDefChanged(PresTableDef pmTableDef, bool disableUndoRedo = false)
        {
            // The recalc works on rtAllPowerResult and its TempDataSource with RowColOrderChanged
            // as the reason.
            await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.RowColOrderChanged,
                rtAllPowerResult.TempDataSource, true);

            IStarObj curStarobj_lc = rtDocumentViewControl.GetStarObjectForDocument();
            if (curStarobj_lc != null)
            {
                // Because this copy is taken after the awaited recalc, the document's star object
                // receives rtAllPowerResult.TableDef as it stands after that recalc.
                curStarobj_lc.LanravanObj.Table.TableDef = ProtobufHelper.Clone(rtAllPowerResult.TableDef);

                StarNavigationUtilities.AddHistory(curStarobj_lc,
                        RecalcStarAllPower.ERecalcStarAllPower.RowColOrderChanged);
                // disableUndoRedo chooses between disabling the undo and redo buttons and the
                // usual history button update; the history entry is added in both cases.
                if (disableUndoRedo)
                    rtDocumentViewControl.CtlToolBar.SetHistoryUndoRedoButtonsDisabled();
                else
                    rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
            }
        }
        public void ToggleRowExpander(int pmCellGridRowIndex, bool pmRefresh)
        {
            // Any exception in these steps, such as an index outside RowsExpanded, is caught
            // without logging, so the call returns quietly.
            try
            {
                // Flips the expanded flag of that row, so true becomes false; the grid row index
                // is used directly as the index into RowsExpanded.
                ActualAllPowerResult.TableDef.RowsExpanded[pmCellGridRowIndex] =
                    !ActualAllPowerResult.TableDef.RowsExpanded[pmCellGridRowIndex];
                Logger.Log($"Toggle {pmCellGridRowIndex}");

                // The document and its table definition are marked as having unsaved changes only
                // when RestoreExpanded is true.
                if (rtDocumentViewControl != null && ActualAllPowerResult.TableDef.RestoreExpanded == true)
                {
                    rtDocumentViewControl.UnsavedChanges = true;
                    rtDocumentViewControl.UnsavedChangesTableDef = true;
                }
                // Refresh is called before GridAutoFitElementColumn, which sizes column 1 from the
                // grid's current content.
                Refresh(pmRefresh);
                GridAutoFitElementColumn();
            }
            catch (Exception pmEx)
            {
            }
        }

        private void GridAutoFitElementColumn()
        {

            // Auto-fit applies only when the first column has no fixed width, the hierarchy mode
            // is true_Element and AutoExpandElementCol is set.
            if (!ActualAllPowerResult.TableDef.HasFixedWithFirstCol && ActualAllPowerResult.TableDef.Hierarchie == PresTableDef.EHierarchie.true_Element && ActualAllPowerResult.TableDef.AutoExpandElementCol)
            {
                // Column 1 is fitted to its content, widened by 14 for each hierarchy level plus
                // one, then capped: a fit of 120 with MaxRowHierarchyLevel 2 gives 120 + 3 * 14 =
                // 162, and with AutoExpandMaxElementColWidth 150 the final width is 150.
                CellGrid.Model.ResizeColumnsToFit(GridRangeInfo.Col(1), GridResizeToFitOptions.None);
                IPaddedEditableLineSizeHost lcGridColumnWidths = CellGrid.Model.ColumnWidths;
                    lcGridColumnWidths[1] += (MaxRowHierarchyLevel+1) * 14;
                    if (CellGrid.Model.ColumnWidths[1] > ActualAllPowerResult.TableDef.AutoExpandMaxElementColWidth)
                    {
                        CellGrid.Model.ColumnWidths[1] = ActualAllPowerResult.TableDef.AutoExpandMaxElementColWidth;
                    }
                
            }
        }

        public async Task<string> RefreshFromRuntime()
        {
            try
            {
                // Ad hoc documents are not refreshed from the runtime and get an empty string; the
                // return is inside the try, so the finally block still resets IsBusy.
                if (rtDocumentViewControl?.IsAdhoc??false)
                    return "";

                // A default CancellationToken can never be cancelled; it is kept when there is no
                // document view control, and that control's Token is used otherwise.
                CancellationToken lcToken = new CancellationToken();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    lcToken = rtDocumentViewControl.Token;
                }
                //Runtime/Simulator

                if (!await BatchWriteSendValuesAsync(lcToken, false, true))
                {
                    // Reached only when BatchWriteSendValuesAsync returned false; when it returns
                    // true the method ends with an empty string and no recalc. LastAllPowerResult
                    // is preferred, and AllPowerData is used when it is null.
                    var lcAllPowerResult = TableObj?.LastAllPowerResult;
                    if (lcAllPowerResult == null)
                    {
                        Logger.LogDebug("!!! RefreshFromRuntime LastAllPowerResult == null for obj='" + TableObj.Name + "' ");   //for ixlavo debug
                        if (TableObj?.AllPowerData != null)
                        {
                            Logger.LogDebug("RefreshFromRuntime set LastAllPowerResult from AllPowerData' ");
                            lcAllPowerResult = TableObj?.AllPowerData;
                        }
                    }


                    if (lcAllPowerResult != null)
                    {
                        // The string from StartRecalc is returned to the caller; the recalc uses
                        // BackendRequest with FourthDimension and the token taken above.
                        return await rtQueryHelper.StartRecalc(this, lcAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.BackendRequest, EActionType.FourthDimension, lcAllPowerResult.TempDataSource, false, lcToken);
                    }
                    else
                    {
                        // With neither result available, the error text is both logged and
                        // returned, so the caller receives a non-empty string.
                        string msg = $"RefreshFromRuntime no AllPowerResult for obj='{TableObj.Name}'";
                        Logger.LogError(msg);
                        return msg;
                    }
                }
                return "";

            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
                // Exceptions also reach the caller as the returned message rather than as a
                // faulted task.
                return pmEx.Message;
            }
            finally
            {
                // IsBusy is reset on every exit path, including the early ad hoc return and
                // exceptions.
                if (rtDocumentViewControl != null)
                    rtDocumentViewControl.IsBusy = false;
            }
        }
        /// <summary>
        ///     Aktualisierung Table
        /// </summary>
        /// <param name="pmSender"></param>
        /// <param name="pmE"></param>
        public async void Refresh(object pmSender, RoutedEventArgs pmE)
        {
            // As an async void handler it depends on RefreshFromAdhoc catching its own exceptions,
            // which that method does by logging them.
            await RefreshFromAdhoc(true);

        }

        public async Task RefreshFromAdhoc(bool pmDoUpdate = true)
        {
            try
            {
                // Same busy flag and token handling as RefreshFromRuntime, but
                // BatchWriteSendValuesAsync gets true as its second argument and pmDoUpdate as its
                // third.
                CancellationToken lcToken = new CancellationToken();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    lcToken = rtDocumentViewControl.Token;
                }

                if (!await BatchWriteSendValuesAsync(lcToken, true, pmDoUpdate))
                {
                        // No recalc starts when pmDoUpdate is false or TempDataSource is null;
                        // otherwise the reason is ChangeUltValues when ultimate columns or rows
                        // are in use and BackendRequest when not, with RefreshAdhocTable as the
                        // action type.
                        if (pmDoUpdate && rtAllPowerResult.TempDataSource!=null)
                    {
                    string lcOperation = await rtQueryHelper.StartRecalc(this, rtAllPowerResult,
                        rtAllPowerResult.TempDataSource.UseUltimateCols || rtAllPowerResult.TempDataSource.UseUltimateRows
                        ? RecalcStarAllPower.ERecalcStarAllPower.ChangeUltValues
                        : RecalcStarAllPower.ERecalcStarAllPower.BackendRequest, EActionType.RefreshAdhocTable,
                        rtAllPowerResult.TempDataSource, false, lcToken);

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
            finally
            {
                if (rtDocumentViewControl != null)
                    rtDocumentViewControl.IsBusy = false;
            }
        }

        /// <summary>
        ///     Refresh-Task wird in seperater Task ausgeführt
        /// </summary>
        /// <param name="pmSender"></param>
        /// <param name="pmE"></param>
        /// <returns></returns>
        public async Task RefreshTask(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                // Unlike RefreshFromAdhoc, both flags passed to BatchWriteSendValuesAsync are
                // true, and the recalc always uses BackendRequest with FourthDimension; exceptions
                // are logged.
                CancellationToken lcToken = new CancellationToken();
                if (rtDocumentViewControl != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    lcToken = rtDocumentViewControl.Token;
                }

                if (!await BatchWriteSendValuesAsync(lcToken, true, true))
                {

                    string lcOperation = await rtQueryHelper.StartRecalc(this, rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.BackendRequest,
                        EActionType.FourthDimension, rtAllPowerResult.TempDataSource, false, lcToken);
                }
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
            finally
            {
                if (rtDocumentViewControl != null)
                    rtDocumentViewControl.IsBusy = false;
            }
        }
        #endregion

        #region Grid Interface Member

        public void SetNewSize(double width, double height)
        {
            // Gives the user control and CellGrid the same explicit width and height.
            Width = width;
            Height = height;
            CellGrid.Width = width;
            CellGrid.Height = height;
        }

        /// <summary>
        /// Performs the same four assignments as SetNewSize.
        /// </summary>
        public void SetWidthAndHeight(double width, double height)
        {
            Width = width;
            Height = height;
            CellGrid.Width = width;
            CellGrid.Height = height;
        }

        #endregion

        #region ITableView

        public void Send()
        {
            // Does nothing when TableObj is null.
            TableObj?.Send();
        }

        public bool ExecuteActionList(string actionkey, bool colsorows)
        {
            // Actions run only in runtime mode with a TableObj present; otherwise the result is
            // false.
            if (_isRuntimeModeOn && TableObj != null)
                return TableObj?.ExecuteActionList(actionkey, colsorows) ?? false;
            return false;
        }

        public async Task SendData(bool recalc = false, bool suppresserrors = false)
        {
            // SendValues is handed to TableObj before the awaited send, so TableObj.SendData works
            // on this control's SendValues; a null TableObj throws here.
            TableObj.SendValues = SendValues;
            await TableObj.SendData(recalc, suppresserrors);
        }

        public bool AllowDrillDown
        {
            get
            {
                // In runtime mode the answer comes from TableObj and also needs the project's
                // MobileNoTableDrilldown to be false; a true_Element hierarchy never allows
                // drill-down in either mode.
                if (_isRuntimeModeOn)
                {
                    if (TableObj == null)
                        return false;
                    bool drillenabled = !TableObj.StarObj.StarMainPageI.PresProject.MobileNoTableDrilldown;
                    return TableObj.TableDef.AllowDrillDown &&(TableObj.TableDef.Hierarchie != PresTableDef.EHierarchie.true_Element) && drillenabled;
                }
                // Outside runtime mode the answer comes from rtAllPowerResult.TableDef, without
                // the project flag.
                if (rtAllPowerResult.TableDef == null)
                    return false;
                return rtAllPowerResult.TableDef.AllowDrillDown && (rtAllPowerResult.TableDef.Hierarchie != PresTableDef.EHierarchie.true_Element);
            }
        }

        public DataTable DataTable { get; }

        /// <summary>
        /// The SQL members forward to TableObj; with a null TableObj this overload returns false,
        /// GetSqlQuery returns null and the other two do nothing.
        /// </summary>
        public bool ReplaceSqlQuery(string oldstring, string newstring, bool recalc)
        {
            return TableObj?.ReplaceSqlQuery(oldstring, newstring, recalc) ?? false;
        }

        public string GetSqlQuery()
        {
            return TableObj?.GetSqlQuery();
        }

        public void NewSqlQuery(string newquery)
        {
            TableObj?.NewSqlQuery(newquery);
        }

        public void ReplaceSqlQuery(string oldquery, string newquery)
        {
            TableObj?.ReplaceSqlQuery(oldquery, newquery);
        }

        #endregion ITableView

        #region ITreeNavigator Member

        /// <summary>
        ///     Auslösen TreeNavigatorDialog
        /// </summary>
        /// <param name="pmSender"></param>
        /// <param name="pmE"></param>
        public async void OpenTableOptions(object pmSender, RoutedEventArgs pmE)
        {
            try
            {
                // Opens the options with canChangeDatabase false; exceptions are caught here
                // because an async void method has no task to carry them to the caller.
                await TreeNavigatorOptionsHelperAsync(false);
            }
            catch (Exception ex) { Logger.Log(ex); }

        }

        public async Task TreeNavigatorOptionsHelperAsync(bool canChangeDatabase = true)
        {
            // Starts from new settings, which are replaced by rtStarHelper's settings when a
            // helper exists.
            StarGenSettings lcStarGenSettings = new StarGenSettings();

            try
            {
                if (rtStarHelper != null)
                {
                    lcStarGenSettings = rtStarHelper.StarGenSettings;
                    lcStarGenSettings.Clone();
                }
                // The options control is built, shown and evaluated inside the async lambda passed
                // to _dispatcher.RunAsync.
                await _dispatcher.RunAsync(async () =>
                {
                    // The options control gets the current TableDef, result, star helper and
                    // document view, plus canChangeDatabase as passed in.
                    TableOptionsControlTreeNavigator lcTreeOptionsControl = new TableOptionsControlTreeNavigator(rtAllPowerResult.TableDef, rtAllPowerResult, rtStarHelper, DocumentViewControl, canChangeDatabase)
                {
                    StarGenSettings = lcStarGenSettings,
                    AllPowerResult = rtAllPowerResult
                };
                try
                {
                lcTreeOptionsControl.Init();
                string title;

                // The dialog title is the document name, or the localized Options text when the
                // name is null or empty.
                if (string.IsNullOrEmpty(rtAllPowerResult.StarDataset.DocumentName))
                    title = "Options".GetLocalized();
                else
                    title = rtAllPowerResult.StarDataset.DocumentName;

                lcTreeOptionsControl.SetTitle(title);

                // Everything below runs only when the dialog returns OK; any other result only
                // disposes the control in the finally block.
                if (await _dialogService.ShowDialogWithResultAsync(lcTreeOptionsControl, "AcceptChanges".GetLocalized(), "cancel".GetLocalized(), 950, 650, 
                    null, 575, 950) == DialogResult.OK)
                  
                {
                    // Snapshots of the data source type, TableDef and analysis options are taken
                    // before UpdateOptions, so the changes it makes can be detected afterwards.
                    var lcOrigRelDataSourceType = rtAllPowerResult.TableDef.RelDatasourceType;
                    var lcOldTableDef = ProtobufHelper.Clone(rtAllPowerResult.TableDef);
                    var lcOldDataSourceOptions= ProtobufHelper.Clone(rtAllPowerResult.TempDataSource.AnalysisOptions);
                    lcTreeOptionsControl.UpdateOptions();

                    // The edited TableDef from the options control replaces the current one, and
                    // the analysis options are compared below as they stand after UpdateOptions.
                    rtAllPowerResult.TableDef = lcTreeOptionsControl.TableDef;
                    
                    // Pivot is disabled while SheetPerAreaAndCommentPerCell is among the data
                    // options and enabled otherwise.
                    if (rtAllPowerResult.TempDataSource.AnalysisOptions.DataOptions.Contains(StarAnalysisOptions.EPLanravanDataOption.SheetPerAreaAndCommentPerCell))
                        rtTableToolBox.CtlQueryToolBar.EnableOrDisablePivot(false);
                    else
                        rtTableToolBox.CtlQueryToolBar.EnableOrDisablePivot(true);

                    //Icons für Analysis da Option änderungen
                    rtTableToolBox.CtlQueryToolBar.VisibleUltimateDesigner(!rtAllPowerResult.StarDataset.IsRelational);
                    // The ultimate designer is shown only for non-relational datasets and enabled
                    // according to AllowChangingDocProps for the theme and the connector's user
                    // infos.
                    var Wf = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
                    rtTableToolBox.CtlQueryToolBar.EnableOrDisableUltimateDesigner(UserInfosAcessHelper.AllowChangingDocProps(rtDocumentViewControl.LanravanTheme, Wf.ExtendedUserInfos.UserInfos));

                    #region Check Options for refilling Ultimates
                    // One comparison ignores combo settings and the other checks only them, so a
                    // combo-only change still takes the table-definition path below but does not
                    // call AnalysisDataOptionsChanged.
                    bool analysisOptionsChanged = false;
                    if (!lcOldDataSourceOptions.EqualsWithoutComboCheck(rtAllPowerResult.TempDataSource.AnalysisOptions))
                    {
                        analysisOptionsChanged = true;
                    }
                    bool analysisOnlyComboChanged = false;
                    if (!lcOldDataSourceOptions.EqualsOnlyComboCheck( rtAllPowerResult.TempDataSource.AnalysisOptions))
                    {
                        analysisOnlyComboChanged = true; 
                    }
                    #endregion

                    #region Check for TableDef-Change
                    // Any difference between the snapshot and the new TableDef, as judged by
                    // TableDef.Equals, counts as a table definition change.
                    var tableDefChange = false;
                    if (!lcOldTableDef.Equals(rtAllPowerResult.TableDef))
                    {
                        tableDefChange = true;
                    }
                    #endregion

                    //Filter vorhanden -> selektierte Zeilen mussen wieder gelöscht werden
                    if (rtFilterDefs.Count > 0)
                    {
                        // When filters exist they are cleared and every row's Filtered flag is
                        // reset, whether or not any option changed.
                        rtFilterDefs.Clear();

                        for (var i = 0; i < rtAllPowerResult.StarDataset.Rows.Length; i++)
                        {
                            rtAllPowerResult.StarDataset.Rows[i].Filtered = false;
                        }
                    }

                    // SetTableDefChanged runs when any of the three changes was found, and the
                    // result is then copied to the document's star object.
                    if (tableDefChange || analysisOptionsChanged || analysisOnlyComboChanged)
                    {
                        await rtQueryHelper.SetTableDefChanged(this, rtAllPowerResult, rtAllPowerResult.TableDef, true, true);
                        
                        IStarObj curStarobj_lc = rtDocumentViewControl.GetStarObjectForDocument();
                        if (curStarobj_lc != null)
                        {
                            // A document without a table gets a new TableObj built on a fresh
                            // TableBaseObj, with the star object's main page and the star object
                            // cast to their concrete types.
                            if (curStarobj_lc.LanravanObj.Table == null)
                            {
                                //neuer Table
                                CalvoVia.Controls.Table.TableBaseObj lctb = new();
                                var lctable = new GalmeVo.WPF.Presentation.NativeControls.TableObj(curStarobj_lc.StarMainPageI as StarMainPage, curStarobj_lc as StarObj, lctb);
                                curStarobj_lc.LanravanObj.Table = lctable;
                            }
                            // TableDef and the whole TempDataSource are cloned onto the document,
                            // which is flagged as changed and made the view's current star object
                            // before the RowColOrderChanged history entry is added.
                            curStarobj_lc.LanravanObj.Table.TableDef = ProtobufHelper.Clone(rtAllPowerResult.TableDef);
                            curStarobj_lc.LanravanObj.DataSource = ProtobufHelper.Clone(rtAllPowerResult.TempDataSource);

                            curStarobj_lc.LanravanObj.HasChanged = true;
                            rtDocumentViewControl._currentStarObj = curStarobj_lc;
                            
                                StarNavigationUtilities.AddHistory(curStarobj_lc, RecalcStarAllPower.ERecalcStarAllPower.RowColOrderChanged);                             
                            rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }

                        // Switching the relational data source type from any value to None shows
                        // an info dialog with the localized DocumentMustSavedAndReopenend text.
                        if (lcOrigRelDataSourceType != PresTableDef.ERelDatasourceType.None && rtAllPowerResult.TableDef.RelDatasourceType == PresTableDef.ERelDatasourceType.None)
                        {
                            await _dialogService.ShowInfoDialogAsync("DocumentMustSavedAndReopenend".GetLocalized(), "OK", "LANRAVAN.starlight+", 500, 300, false);
                        }
                    }
                    if (analysisOptionsChanged) //hat immer vorrang bei Aktualisierung, daher das letzte statement
                    await AnalysisDataOptionsChanged(rtAllPowerResult.TempDataSource.AnalysisOptions, true);


                    // For relational datasets the toolbox toggle is unchecked and collapsed
                    // together with the SepBetweenSaveAsAndSidebar separator.
                    if (rtAllPowerResult?.StarDataset?.IsRelational ?? false)
                    {
                        DocumentViewControl.CtlToolBar.BtnToolBox.IsChecked = false;
                        DocumentViewControl.CtlToolBar.BtnToolBox.Visibility = Visibility.Collapsed;
                        DocumentViewControl.CtlToolBar.SepBetweenSaveAsAndSidebar.Visibility = Visibility.Collapsed;

                    }
                }
                }
                finally
                {
                    // The options control is disposed whatever the dialog result and even when an
                    // exception occurs.
                    if (lcTreeOptionsControl != null)
                    {
                        lcTreeOptionsControl.Dispose();
                        lcTreeOptionsControl = null;
                    }
                }
                });
            }
            finally
            {
                // Only the local reference is cleared; the settings object held by rtStarHelper is
                // left as it is.
                lcStarGenSettings = null;

            }
        }
        #endregion ITreeNavigator Member
    }
}
