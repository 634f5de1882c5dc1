/*
 * Builds batches of cell writes for the planning table, opens the planner, subset and
 * single-data-field dialogs, and runs row and column drills against the server. The four Set…
 * helpers append SendValue entries to a SendData the caller supplies. Each entry turns a grid
 * column into a comparison index and a dataset column, and carries the new value and the value of
 * the cell the user started from. The dialog methods build their content controls on the
 * dispatcher and show them through the dialog service. On acceptance they write the results back
 * into rtAllPowerResult or the table definition and start a recalc. The drill methods put the
 * drilled member into a one-element StarDimSubset, install it as the data source's row or column
 * subset, call the query helper, and record navigation history on the document's star object.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.AdHocPlanner;
using SolriNia.WPF.AdHocDesigner;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using CalvoVia.Server;
using Syncfusion.Windows.Controls.Gantt;
using Syncfusion.Windows.Controls.Grid;
using GalmeVo.WPF.CommonControls.Controls.SingleDataField;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using CalvoVia.Controls.Table;
using Unity;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.StaticHelpers;
using PrinoVia;
using Syncfusion.Linq;
using Syncfusion.Windows.Controls.Cells;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBox = System.Windows.MessageBox;
using PlannerActionsControl = SolriNia.WPF.AdHocDesigner.PlannerActionsControl;
using PlannerControlTreeNavigator = SolriNia.WPF.AdHocPlanner.PlannerControlTreeNavigator;
using DialogResult = BelveRio.Infrastructure.DialogResult;
using ServerActionHelper = BelveRio.Helpers.ServerActionHelper;

namespace SolriNia.WPF.Table
{
    /// <summary>
      /// Interaction logic for TableViewControl.xaml
      /// </summary>
      public partial class TableViewControl : ITableViewControl
      {
          /// <summary>
          /// Adds one SendValue for each data column of each visible leaf row. Rows come from the
          /// grid and columns from the grid's ColumnCount minus rtHeaderColsCount. For example,
          /// RowCount 12 with 2 header rows reads grid rows 1 to 10; with 8 columns and 1 header
          /// column, each leaf row adds 7 entries, so 4 leaf rows add 28.
          /// </summary>
          private void SetValueInAllVisibleCells(double lcCellValue, double newVal, SendData allSendData)
          {
              // Loop index i is zero-based, but the cell is read from grid row i+1, so grid row 0
              // is never examined.
              for (int i = 0; i < CellGrid.Model.RowCount - this.rtHeaderRowsCount; i = i + 1)
              {
                  // Grid column 1 holds the hierarchy expander of the row. Rows whose cell there
                  // is not a HierarchyExpanderModel get no values.
                  var lcHierachyExpanderModel = CellGrid.Model[i + 1, 1].CellValue as HierarchyExpanderModel;
                  if ((lcHierachyExpanderModel) == null)
                  {
                      continue;
                  }

                  // Parent rows are skipped, so only leaf rows receive values.
                  if ((lcHierachyExpanderModel.ColRowDefinition.HasChildren))
                  {
                      continue;
                  }

                  for (int colIndex = 0; colIndex < CellGrid.Model.ColumnCount - this.rtHeaderColsCount; colIndex = colIndex + 1)
                  {
                      // Row is the dataset index from ColRowDefinition.Index, not the grid
                      // position. Col is derived through GetColIndexWhenComp using the dataset's
                      // NumberComparisons, and Comp comes from GetStarDatasetComparisonIndex2
                      // narrowed to short. OldVal is the same starting-cell value in every entry.
                      var lcSendValue = new SendValue()
                      {
                          Comp = (short)this.GetStarDatasetComparisonIndex2(colIndex),
                          Col = GetColIndexWhenComp(colIndex, this.rtAllPowerResult.StarDataset.NumberComparisons),
                          Row = lcHierachyExpanderModel.ColRowDefinition.Index,
                          Val = newVal,
                          OldVal = lcCellValue
                      };
                      allSendData.Values.Add(lcSendValue);
                  }
              }
          }

          /// <summary>
          /// Produces Rows.Length × (ColumnCount − rtHeaderColsCount) entries. For example, 5
          /// dataset rows and 4 data columns give 20 SendValue entries.
          /// </summary>
          private void SetValueInAllCells(double lcCellValue, double newVal, SendData allSendData)
          {
              // Unlike the visible-cells variant, this one covers every dataset row, including
              // parents and rows not shown. Like SetValueInAllVisibleCells, it subtracts the
              // header columns from the grid ColumnCount.
              for (int i = 0; i < this.rtAllPowerResult.StarDataset.Rows.Length; i = i + 1)
              {
                  for (var colIndex = 0; colIndex < (this.CellGrid.Model.ColumnCount - this.rtHeaderColsCount); colIndex = colIndex + 1)
                  {
                      // Row is the loop index itself, because the rows come straight from
                      // StarDataset.Rows and not from grid expanders.
                      var lcSendValue = new SendValue()
                      {
                          Comp = (short)this.GetStarDatasetComparisonIndex2(colIndex),
                          Col = GetColIndexWhenComp(colIndex, this.rtAllPowerResult.StarDataset.NumberComparisons),
                          Row = i,
                          Val = newVal,
                          OldVal = lcCellValue
                      };
                      allSendData.Values.Add(lcSendValue);
                  }
              }
          }

          /// <summary>
          /// Fills only the active star cell column (rtActStarCellColIndex) down every visible leaf
          /// row. It skips rows the same way as SetValueInAllVisibleCells and adds one entry per
          /// leaf row.
          /// </summary>
          private void SetValuesInAllVisibleColumns(double lcCellValue, double newVal, SendData allSendData)
          {
              for (int rowIndex = 0; rowIndex < this.CellGrid.Model.RowCount - this.rtHeaderRowsCount; rowIndex++)
              {
                  var lcHierachyExpanderModel = this.CellGrid.Model[rowIndex + 1, 1].CellValue as HierarchyExpanderModel;
                  if ((lcHierachyExpanderModel) == null)
                  {
                      continue;
                  }

                  if ((lcHierachyExpanderModel.ColRowDefinition.HasChildren))
                  {
                      continue;
                  }

                  // Col and Comp come from the active column on every pass, so all entries share
                  // one column and one comparison, and only Row differs.
                  var lcSendValue = new SendValue()
                  {
                      Col = GetColIndexWhenComp(this.rtActStarCellColIndex, this.rtAllPowerResult.StarDataset.NumberComparisons),
                      Row = lcHierachyExpanderModel.ColRowDefinition.Index,
                      Comp = (short)this.GetStarDatasetComparisonIndex2(this.rtActStarCellColIndex),
                      Val = newVal,
                      OldVal = lcCellValue
                  };

                  allSendData.Values.Add(lcSendValue);
              }
          }

          /// <summary>
          /// Covers the active column for every dataset row, whether shown in the grid or not.
          /// Parents are excluded through the dataset's own HasChildren flag and not through a grid
          /// expander. With 6 rows of which 2 have children, it adds 4 entries.
          /// </summary>
          private void SetValuesInAllColumns(double lcCellValue, double newVal, SendData allSendData)
          {
              for (int rowIndex = 0; rowIndex < this.rtAllPowerResult.StarDataset.Rows.Length; rowIndex++)
              {
                  // A dataset row with children is a parent and gets no value written.
                  if (this.rtAllPowerResult.StarDataset.Rows[rowIndex].HasChildren)
                  {
                      continue;
                  }

                  var lcSendValue = new SendValue()
                  {
                      Col = GetColIndexWhenComp(this.rtActStarCellColIndex, this.rtAllPowerResult.StarDataset.NumberComparisons),
                      Row = rowIndex,
                      Comp = (short)this.GetStarDatasetComparisonIndex2(this.rtActStarCellColIndex),
                      Val = newVal,
                      OldVal = lcCellValue
                  };

                  allSendData.Values.Add(lcSendValue);
              }
          }

          /// <summary>
          /// Routed-event wrapper that awaits the parameterless overload of the same name.
          /// </summary>
          private async void ShowFilterDialogAsync(object pmSender, RoutedEventArgs pmE)
          {
              await this.ShowFilterDialogAsync();
          }

          private void ShowOlapQueryDesigner(object pmSender, RoutedEventArgs pmE)
          {
          }

          /// <summary>
          /// Builds the planner definition navigator on the dispatcher and shows it in a 1000 × 720
          /// dialog. The OK button is gated by the control's CanExecuteOkFunc. On OK the edited
          /// definitions are stored on the ultimate columns or the ultimate rows of TempDataSource,
          /// chosen by pmIsCol. No recalc is started here.
          /// </summary>
          public async Task ShowPlannerDefinition(AllPowerResult pmAllPowerResult, StarPlannerDefs pmPlannerDefs, bool pmIsCol)
          {
              PlannerControlTreeNavigator lcPlannerDefinitionControl = null;

              // The control is created inside RunAsync so that it is built on the dispatcher.
              // ConfigureAwait(true) keeps the dialog call that follows on the captured context.
              await _dispatcher.RunAsync(
                  () =>
                  {
                      lcPlannerDefinitionControl = new PlannerControlTreeNavigator(this.rtStarHelper, pmAllPowerResult, pmPlannerDefs, pmIsCol);
                  }).ConfigureAwait(true);

              string lcPrimaryText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AcceptChanges");
                string lcSecondaryText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("cancel");
                if (await this._dialogService.ShowDialogWithResultAsync(lcPlannerDefinitionControl,
                                                                        lcPrimaryText,
                                                                        lcSecondaryText,
                                                                        1000,
                                                                        720,
                                                                        lcPlannerDefinitionControl.CanExecuteOkFunc) == DialogResult.OK)
                {
                    // UpdateOptions is called before PlannerDefs is read, so the read reflects
                    // whatever the control commits there.
                    lcPlannerDefinitionControl.UpdateOptions();

                    // Reassigning the parameter only changes the local copy. The result persists
                    // through the assignment into TempDataSource below.
                    pmPlannerDefs = lcPlannerDefinitionControl.PlannerDefs;
                    if ((pmIsCol))
                    {
                        pmAllPowerResult.TempDataSource.UltimateCols.PlannerDefs = pmPlannerDefs;
                    }
                    else
                    {
                        pmAllPowerResult.TempDataSource.UltimateRows.PlannerDefs = pmPlannerDefs;
                    }
                }
            }

            /// <summary>
            /// Same pattern as ShowPlannerDefinition, with a 600 × 650 dialog. On OK the action
            /// list and the action button list are copied onto pmTableDef, and the change is
            /// reported through SetTableDefChanged using this control's rtAllPowerResult.
            /// </summary>
            public async Task ShowPlannerActions(AllPowerResult pmAllPowerResult, StarPlannerDefs pmPlannerDefs, PresTableDef pmTableDef, bool pmIsCol)
            {
                PlannerActionsControl lcPlannerActionsControl = null;


                await _dispatcher.RunAsync(
                    () =>
                    {
                        // The control receives the table definition's current action and action
                        // button lists, so it opens with the existing configuration.
                        lcPlannerActionsControl = new PlannerActionsControl(this.rtStarHelper, pmAllPowerResult, pmPlannerDefs, pmTableDef.ActionsList, pmTableDef.ActionButtonList, pmIsCol, String.Empty);
                    }).ConfigureAwait(true);


                string lcPrimaryText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AcceptChanges");
                string lcSecondaryText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("cancel");
                if (await this._dialogService.ShowDialogWithResultAsync(lcPlannerActionsControl,
                                                                        lcPrimaryText,
                                                                        lcSecondaryText,
                                                                        600,
                                                                        650,
                                                                        lcPlannerActionsControl.CanExecuteOkFunc) == DialogResult.OK)
                {
                    pmTableDef.ActionsList = lcPlannerActionsControl.RtActionsList;
                    pmTableDef.ActionButtonList = lcPlannerActionsControl.RtActionButtonList;
                    // Runs only after both lists have been replaced, so the change notification
                    // sees the new actions.
                    await this.rtQueryHelper.SetTableDefChanged(this, this.rtAllPowerResult, pmTableDef, false, true);
                }
            }

            /// <summary>
            /// Shows the subset designer in a loop until the user cancels or an accepted subset
            /// passes validation. If IsDataOk fails after OK,
            /// PerformServerActionForOlapSubsetDesigner returns false and a new dialog is shown.
            /// Returns at once when no document view control is attached. Every exception,
            /// including a failed container resolution, is logged and not rethrown.
            /// </summary>
            public async Task ShowOlapSubsetDesignerAsync(AxisType pmAxisType, StarDimSubset pmStarDimSubset, string pmSubsetAxis)
            {
                try
                {
                    Logger.LogDebug($"START ShowOlapSubsetDesignerAsync called with pmAxisType {pmAxisType}");

                    if (this.rtDocumentViewControl == null) return;



                    // retry set to true ends the loop. Cancel sets it directly, and a successful
                    // server action sets it after OK.
                    bool retry = false;

                    do
                    {
                        ISubsetDialog lcSubsetLevelControl = null;
                        // The dialog is resolved through the Unity container on the dispatcher on
                        // every pass, before it is configured and initialised.
                        await this._dispatcher.RunAsync(() =>
                        {
                            lcSubsetLevelControl = SolriNia.WPF.Helpers.StaticInstances.Container.Resolve<ISubsetDialog>();
                        });
                        if (lcSubsetLevelControl == null)
                        {
                            throw new Exception("developer error");
                        }

                        // DocumentStarObj and AllPowerResult are set before Init, so Init runs
                        // with the document context already in place.
                        var lcStarObj = this.rtDocumentViewControl.GetStarObjectForDocument();
                        lcSubsetLevelControl.DocumentStarObj = lcStarObj;
                        lcSubsetLevelControl.AllPowerResult = this.rtAllPowerResult;
                        await this.InitSubsetDesignerControl(pmStarDimSubset, lcSubsetLevelControl, pmAxisType);
                        string lcPrimaryText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AcceptChanges");
                            string lcSecondaryText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("cancel");
                            if (await this._dialogService.ShowDialogWithResultAsync(lcSubsetLevelControl,
                                                                                    lcPrimaryText,
                                                                                    lcSecondaryText,
                                                                                    1000,
                                                                                    600,
                                                                                    lcSubsetLevelControl.CanExecuteOkFunc) == DialogResult.OK)
                            {
                                // rtBlockedFatherMessage is cleared before the server work starts.
                                this.rtBlockedFatherMessage = false;
                                // Task.Run moves validation and the server action off the caller's
                                // context. retry is written inside the lambda and read by the loop
                                // condition only after this await has completed.
                                await Task.Run(async () =>
                                {
                                    var lcContinue = await PerformServerActionForOlapSubsetDesigner(pmAxisType, lcSubsetLevelControl);
                                    retry = lcContinue;
                                });
                            }
                            else
                            {
                                retry = true;
                            }
                    } while (!retry);

                    Logger.LogDebug("END ShowOlapSubsetDesignerAsync");
                }
                catch (Exception e)
                {
                    Logger.Log(e);
                }
            }

            /// <summary>
            /// Loads the dimensions of the dataset's database and cube together with its star cube,
            /// then passes them, the query and star helpers, the result and the axis to the
            /// dialog's Init.
            /// </summary>
            private async Task InitSubsetDesignerControl(StarDimSubset pmStarDimSubset, ISubsetDialog pmSubsetLevelControl, AxisType axisType)
            {
                var lcDims = this.rtStarHelper.GetDims(this.rtAllPowerResult.StarDataset.DatabaseName, this.rtAllPowerResult.StarDataset.CubeID, true);
                var lcStarCube = this.rtStarHelper.GetStarCube(rtAllPowerResult);
                await pmSubsetLevelControl.Init(lcStarCube, this.rtQueryHelper, false, this.rtStarHelper, lcDims, this.rtAllPowerResult, axisType);
            }

            /// <summary>
            /// Returns false without contacting the server when the dialog reports invalid data,
            /// which makes the caller reopen the dialog. Returns true once the subset recalc has
            /// finished.
            /// </summary>
            private async Task<bool> PerformServerActionForOlapSubsetDesigner(AxisType pmAxisType, ISubsetDialog pmLevelControl)
            {
                if (!await pmLevelControl.IsDataOk())
                {
                    return false;
                }

                var lcStarDimSubsets = await pmLevelControl.GetStarDimSubsets();
                await this.PerformServerActionForOlapSubsetAsync(pmAxisType, lcStarDimSubsets);
                return true;
            }

            /// <summary>
            /// Sends a change-subsets recalc for one axis, pushes the returned result into the
            /// document view, and records history for the axis. The caller resumes only after the
            /// dispatcher work has finished, whether it succeeded or failed.
            /// </summary>
            public async Task PerformServerActionForOlapSubsetAsync(AxisType pmAxisType, StarDimSubsets lcStarDimSubsets)
            {
                ServerAction lcServerAction;
                switch (pmAxisType)
                {
                // For RowAxis the subsets go in the row position of the helper call. Every other
                // axis value puts them in the column position.
                case AxisType.RowAxis:
                    lcServerAction = ServerActionHelper.CreateChangeSubsetsRecalcServerAction(string.Empty, string.Empty, null, null, lcStarDimSubsets, this.ActualAllPowerResult);
                    break;
                default:
                    lcServerAction = ServerActionHelper.CreateChangeSubsetsRecalcServerAction(string.Empty, string.Empty, null, lcStarDimSubsets, null, this.ActualAllPowerResult);
                    break;
                }

                // RunAsync takes an Action, so the async lambda is awaited through the completion
                // source; failures are logged there instead of escaping the lambda.
                TaskCompletionSource<bool> lcCompletion = new TaskCompletionSource<bool>();
                await _dispatcher.RunAsync(
                    async () =>
                    {
                        try
                        {
                            // Before the server call, the document's star object receives
                            // ProtobufHelper.Clone of the current result and of its
                            // TempDataSource. CubeID is copied onto both only when it is not null.
                            var lcStarObj = this.rtDocumentViewControl.GetStarObjectForDocument();
                            if (lcStarObj != null)
                            {
                                lcStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(this.rtAllPowerResult);
                                if (rtAllPowerResult.CubeID != null)
                                {
                                    lcStarObj.LanravanObj.AllPowerData.CubeID = this.rtAllPowerResult.CubeID;
                                }

                                lcStarObj.LanravanObj.DataSource = ProtobufHelper.Clone(this.rtAllPowerResult.TempDataSource);
                                if (rtAllPowerResult.CubeID != null)
                                {
                                    lcStarObj.LanravanObj.DataSource.CubeId = this.rtAllPowerResult.CubeID;
                                }
                            }

                            // The new result comes back from the server action and is applied to
                            // the whole document view.
                            var lcAllPowerResult = await this.rtQueryHelper.GetAllPowerResultByServerActionAsync(lcServerAction, true);
                            await this.rtDocumentViewControl.UpdateAsync(lcAllPowerResult, "");
                            if (lcStarObj != null)
                            {
                                // History is added only for RowAxis and ColAxis; any other axis
                                // value leaves history unchanged.
                                switch (pmAxisType)
                                {
                                case AxisType.RowAxis:
                                    StarNavigationUtilities.AddHistory(lcStarObj, RecalcStarAllPower.ERecalcStarAllPower.RowAxis);
                                    break;
                                case AxisType.ColAxis:
                                    StarNavigationUtilities.AddHistory(lcStarObj, RecalcStarAllPower.ERecalcStarAllPower.ColAxis);
                                    break;
                                }

                                this.rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex);
                        }

                        // Set after the try/catch, so the awaiting caller is released even when
                        // the server call or the update throws.
                        lcCompletion.SetResult(true);
                    });

                await lcCompletion.Task;
            }

            /// <summary>
            /// Routed-event wrapper that delegates row subset editing to the result view control.
            /// </summary>
            private async void ShowRowSubsetDesigner(object pmSender, RoutedEventArgs pmE)
            {
                await this.rtResultViewControl.RowSubset();
            }

            private void ShowSearchDialog(object pmSender, RoutedEventArgs pmE)
            {
                this.ShowSearchDialog();
            }

            /// <summary>
            /// Routed-event entry for the single-data-field dialog. Because the handler is async
            /// void, failures are logged here instead of propagating.
            /// </summary>
            public async void OpenSingleDataField(object pmSender, RoutedEventArgs pmE)
            {
                try
                {
                    await this.ShowSingleDataField();
                }
                catch (Exception e)
                {
                    PrinoVia.Helpers.Logger.Log(e);
                }
            }

            /// <summary>
            /// Removes the single-data-field definition that belongs to the active star cell, then
            /// recalculates with DefineCell. A negative index means no definition matched, and
            /// nothing changes.
            /// </summary>
            public async void RemoveSingleDataField(object pmSender, RoutedEventArgs pmE)
            {
                try
                {
                    int lcIndex = this.GetSingleFieldIndex(this.rtActStarCellColIndex, this.rtActStarCellRowIndex, this.rtAllPowerResult?.TableDef?.StarDataCells);
                    if (lcIndex >= 0)
                    {
                        this.rtAllPowerResult.TableDef.StarDataCells.RemoveAt(lcIndex);
                        await this.rtQueryHelper.StartRecalc(this, this.rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.DefineCell, this.rtAllPowerResult.TempDataSource, true);
                    }
                }
                catch (Exception e)
                {
                    PrinoVia.Helpers.Logger.Log(e);
                }
            }

            /// <summary>
            /// Opens the single-data-field editor for the active star cell and applies the result.
            /// Nothing happens unless both active indices are at least 0 and the row is not a
            /// summary row. On OK or Cancel the control's result and table definition replace the
            /// current ones, a DefineCell recalc runs, and the document's table definition and
            /// history are updated.
            /// </summary>
            private async Task ShowSingleDataField()
            {
                PrinoVia.Helpers.Logger.Log("START ShowSingleDataField");

                // Starts from fresh settings and switches to the star helper's settings when a
                // helper exists.
                var lcStarGenSettings = new StarGenSettings();
                if (this.rtStarHelper != null)
                {
                    lcStarGenSettings = this.rtStarHelper.StarGenSettings;
                    lcStarGenSettings.Clone();
                }

                // A negative index means no star cell is active. Summary rows are decided by
                // TableDefHelper from the dataset row count and the table definition.
                if (this.rtActStarCellRowIndex > -1 && this.rtActStarCellColIndex > -1 && !this.TableDefHelper.IsSummaryRow(this.rtActStarCellRowIndex, this.rtAllPowerResult.StarDataset.Rows.Length, this.rtAllPowerResult.TableDef))
                {
                    await _dispatcher.RunAsync(
                        async () =>
                        {
                            // The navigator receives every dimension and view of the dataset's
                            // database, fetched through the WCF connector, plus the active cell's
                            // row and column.
                            var lcSingleDataFieldControl = new SingleDataFieldTreeNavigator(this.rtAllPowerResult, this.WcfConnector.GetAllDimsAndViews(this.rtAllPowerResult.StarDataset.DatabaseName), this.rtActStarCellRowIndex, this.rtActStarCellColIndex, this.rtStarHelper)
                            {
                                StarGenSettings = lcStarGenSettings
                            };

                                var lcCaption = (!string.IsNullOrEmpty(this.rtAllPowerResult.StarDataset.DocumentName)) ? this.rtAllPowerResult.StarDataset.DocumentName : GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SingleDataField");
                                DialogResult result;
                                // The three-button variant with a Remove secondary button is used
                                // only when definitions already exist and the control itself shows
                                // its remove button. Otherwise an OK/Close dialog is used.
                                if (this.rtAllPowerResult.TableDef.StarDataCells?.Count > 0 && lcSingleDataFieldControl.IsRemoveButtonVisible)
                                {
                                    result = await this._dialogService.ShowDialogWithResultAsync(
                                        new DialogPar
                                        {
                                            Content = lcSingleDataFieldControl,
                                            Width = 950,
                                            Height = 570,
                                            DialogType = DialogType.OkCloseWithDelete,
                                            PrimaryButtonText = "AcceptChanges",
                                            SecondaryButtonText = "Remove",
                                            CancelButtonText = "cancel",
                                            IsLocalized = false,
                                            CanDownSize = false
                                        }).ConfigureAwait(true);
                                }
                                else
                                {
                                    result = await this._dialogService.ShowDialogWithResultAsync(
                                        new DialogPar
                                        {
                                            Content = lcSingleDataFieldControl,
                                            Width = 950,
                                            Height = 570,
                                            DialogType = DialogType.OkClose,  
                                            PrimaryButtonText = "AcceptChanges",
                                            CancelButtonText = "cancel",
                                            IsLocalized = false,
                                            CanDownSize = false
                                        }).ConfigureAwait(true);
                                }
                                    // Any other result, such as closing without a choice, leaves
                                    // the result, the table definition and history untouched.
                                    if (result == DialogResult.OK || result == DialogResult.Cancel)
                                {
                                    lcSingleDataFieldControl.UpdateOptions();
                                    // The control's result object replaces the field first, and
                                    // its TableDef is then attached to that object.
                                    this.rtAllPowerResult = lcSingleDataFieldControl.AllPowerResult;
                                    this.rtAllPowerResult.TableDef = lcSingleDataFieldControl.TableDef;
                                    // On Cancel the definition for the control's current cell is
                                    // also dropped from the table definition before the recalc.
                                    if (result == DialogResult.Cancel)
                                    {
                                        if (this.rtAllPowerResult.TableDef.StarDataCells != null)
                                        {
                                        var lcCurrentCell = lcSingleDataFieldControl.CurrentCell;
                                            // A match needs an equal ColKey1 and an ordinal-equal
                                            // RowCaption. Only the first match is removed, because
                                            // the loop breaks after RemoveAt.
                                            for (int lcStarDataCellIndex = 0; lcStarDataCellIndex < this.rtAllPowerResult.TableDef.StarDataCells.Count; lcStarDataCellIndex++)
                                            {
                                                if (this.rtAllPowerResult.TableDef.StarDataCells[lcStarDataCellIndex].ColKey1 == lcCurrentCell.ColKey1 &&
                                                    String.Equals(this.rtAllPowerResult.TableDef.StarDataCells[lcStarDataCellIndex].RowCaption, lcCurrentCell.RowCaption))
                                                {
                                                    this.rtAllPowerResult.TableDef.StarDataCells.RemoveAt(lcStarDataCellIndex);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Runs after any removal, so the recalc sees the final set of
                                    // cell definitions.
                                    await this.rtQueryHelper.StartRecalc(this, this.rtAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.DefineCell, this.rtAllPowerResult.TempDataSource, true);
                                    var lcStarObj = this.rtDocumentViewControl.GetStarObjectForDocument();
                                    if (lcStarObj != null)
                                    {
                                        // The document keeps a ProtobufHelper.Clone of the table
                                        // definition, and history is recorded under DefineCell.
                                        lcStarObj.LanravanObj.Table.TableDef = ProtobufHelper.Clone(this.rtAllPowerResult.TableDef);
                                        StarNavigationUtilities.AddHistory(lcStarObj, RecalcStarAllPower.ERecalcStarAllPower.DefineCell);
                                        this.rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                                    }
                                }
                        });
                }

                PrinoVia.Helpers.Logger.Log("END ShowSingleDataField");
            }

            private void ShowTestControlAsync(object pmSender, RoutedEventArgs pmE)
            {
            }

            /// <summary>
            /// Context menu header text, left-aligned.
            /// </summary>
            private TextBlock GetHeaderForContxetMenu(string header)
            {
                return new TextBlock()
                {
                    Text = header,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
            }

            /// <summary>
            /// Chooses the cell context menu when colIndex lies inside the dataset's columns, that
            /// column has a member tuple, and the grid cell holds a number or the cube is a text
            /// cube. The grid cell is read at rowGridIndex and rtActCellColIndex + 1, so an active
            /// column of 2 reads grid column 3.
            /// </summary>
            private bool ShouldUseCellMenu(AllPowerResult allPowerResult, int rowGridIndex, int colIndex)
            {
                if (colIndex > -1 && colIndex < this.rtAllPowerResult.StarDataset.Cols.Length)
                {
                    if (this.rtAllPowerResult.StarDataset.Cols[colIndex].MemIdTupel != null && this.rtAllPowerResult.StarDataset.Cols[colIndex].MemIdTupel.Count > 0)
                    {
                        int rowIndex = rowGridIndex;
                        int colIndexButOne = this.rtActCellColIndex;

                        colIndexButOne++;

                        try
                        {
                            if (this.IsTextCube)
                            {
                                return true;
                            }

                            Convert.ToDouble(
                                this.CellGrid.Model[rowIndex, colIndexButOne].CellValue,
                                LanguageHelper.NumberFormatInfo);
                            return true;
                        }
                        catch (Exception)
                        {
                            // we ignore it
                            return false;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Performs an immediate server collapse or expand of a row.
            /// </summary>
            private async Task ProcRowDrill(int pmRowIndex, RecalcStarAllPower.ERecalcStarAllPower pmDrillType = RecalcStarAllPower.ERecalcStarAllPower.DrillDownRowWithFather)
            {
                try
                {

                    // RowAxisFirst always drills from the first dataset row, whatever index was
                    // passed.
                    if (pmDrillType == RecalcStarAllPower.ERecalcStarAllPower.RowAxisFirst)
                    {
                        pmRowIndex = 0;
                    }

                    // The selected grid row is reset before the drill. An index outside the
                    // dataset rows ends the method with no server call.
                    this.rtSelectedCellGridRowIndex = 0;
                    if (pmRowIndex > -1 && pmRowIndex < this.rtAllPowerResult.StarDataset.Rows.Length)
                    {
                        var lcStarDataSource = this.rtAllPowerResult.TempDataSource;

                        // Only the first row dimension and the first member of the row's tuple
                        // take part in the drill.
                        var lcDimId = this.rtAllPowerResult.StarDataset.RowDimIDs[0];
                        var lcStarDim = this.rtStarHelper.GetDimFromDimId(lcDimId, true);

                        // AssureMetaData returns the dimension that is used from here on, so the
                        // element lookup runs against it.
                        lcStarDim = await this.rtStarHelper.AssureMetaData(lcStarDim);

                        var lcMemoberIdToDrill = this.rtAllPowerResult.StarDataset.Rows[pmRowIndex].MemIdTupel[0];
                        // A member id the dimension does not contain gives null, which is logged
                        // below with no server call.
                        var lcStarElement = lcStarDim.GetElementById(lcMemoberIdToDrill);

                        if (lcStarElement != null)
                        {
                            var lcStaticSubsetElement = new StarSubsetElement()
                            {
                                DimId = lcStarElement.Dim.DimId,
                                Element = lcStarElement,
                                ElementId = lcStarElement.ID,
                                SubsetElementSpec = EStarSubsetElementSpec.MemberIdOnly
                            };

                            // The drill subset is kept in a field because SyncDrillDownFromRuntime
                            // receives it together with the stored column drill subset.
                            this.rtStarDimSubsetForDrillDownRow = new StarDimSubset();
                            this.rtStarDimSubsetForDrillDownRow.SubsetElements.Add(lcStaticSubsetElement);

                            // Replaces all earlier row subsets, so the data source carries exactly
                            // the one drilled member.
                            lcStarDataSource.RowSubsets = new StarDimSubsets();
                            lcStarDataSource.RowSubsets.Subsets.Add(this.rtStarDimSubsetForDrillDownRow);
                            // With ultimate rows, only RowAxisUltimateSelect,
                            // RowAxisDrillUltimateUp and RowAxisFirst start a drill, each with its
                            // own action type. Any other drill type makes no call, and this branch
                            // records no history.
                            if (this.rtAllPowerResult.TempDataSource.UseUltimateRows)
                            {
                                if (pmDrillType == RecalcStarAllPower.ERecalcStarAllPower.RowAxisUltimateSelect)
                                {
                                    await this.rtQueryHelper.DrillUpOrDown(
                                        this,
                                        this.rtAllPowerResult,
                                        pmDrillType,
                                        EActionType.DrillDownUltimateRowTable,
                                        this.rtAllPowerResult.TempDataSource,
                                        false,
                                        ServerAction.ERecalcType.All,
                                        lcStarElement.Caption);
                                    await this.rtDocumentViewControl.SyncDrillDownFromRuntime(this.rtQueryHelper, null, this.TableObj, this.rtStarDimSubsetForDrillDownRow, this.rtStarDimSubsetForDrillDownCol, true, pmDrillType);
                                }
                                else if (pmDrillType == RecalcStarAllPower.ERecalcStarAllPower.RowAxisDrillUltimateUp)
                                {
                                    await this.rtQueryHelper.DrillUpOrDown(
                                        this,
                                        this.rtAllPowerResult,
                                        pmDrillType,
                                        EActionType.DrillUpUltimateRowTable,
                                        this.rtAllPowerResult.TempDataSource,
                                        false,
                                        ServerAction.ERecalcType.All,
                                        lcStarElement.Caption);
                                    await this.rtDocumentViewControl.SyncDrillDownFromRuntime(this.rtQueryHelper, null, this.TableObj, this.rtStarDimSubsetForDrillDownRow, this.rtStarDimSubsetForDrillDownCol, true, pmDrillType);
                                }

                                if (pmDrillType == RecalcStarAllPower.ERecalcStarAllPower.RowAxisFirst)
                                {
                                    await this.rtQueryHelper.DrillUpOrDown(
                                        this,
                                        this.rtAllPowerResult,
                                        pmDrillType,
                                        EActionType.DrillDefaultUltimateRowTable,
                                        this.rtAllPowerResult.TempDataSource,
                                        false,
                                        ServerAction.ERecalcType.All,
                                        lcStarElement.Caption);
                                    await this.rtDocumentViewControl.SyncDrillDownFromRuntime(this.rtQueryHelper, null, this.TableObj, this.rtStarDimSubsetForDrillDownRow, this.rtStarDimSubsetForDrillDownCol, true, pmDrillType);
                                }
                            }
                            else
                            {
                                // Without ultimate rows, a DrillDownTable recalc runs first. The
                                // document is then synced, its data source is set to
                                // TempDataSource, and the drill is recorded in history.
                                await this.rtQueryHelper.StartRecalc(this, this.rtAllPowerResult, pmDrillType, EActionType.DrillDownTable, this.rtAllPowerResult.TempDataSource, false);
                                await this.rtDocumentViewControl.SyncDrillDownFromRuntime(this.rtQueryHelper, null, this.TableObj, this.rtStarDimSubsetForDrillDownRow, this.rtStarDimSubsetForDrillDownCol, true, pmDrillType);
                                var lcStarObj = this.rtDocumentViewControl.GetStarObjectForDocument();
                                if (lcStarObj != null)
                                {
                                    lcStarObj.LanravanObj.DataSource = this.rtAllPowerResult.TempDataSource;
                                    StarNavigationUtilities.AddHistory(lcStarObj, pmDrillType);
                                    this.rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                                }

                            }
                        }
                        else
                        {
                            PrinoVia.Helpers.Logger.Log("ProcRowDrill StarElement = null");
                        }
                    }
                }
                catch (Exception e)
                {
                    // Only the exception message is logged, and the drill is abandoned without
                    // rethrowing.
                    Logger.Log("ProcRowDrill exception: " + e.Message);
                }
            }

            /// <summary>
            /// Performs an immediate server collapse or expand of a column.
            /// </summary>
            private async Task ProcColumnDrill(int pmColIndex, RecalcStarAllPower.ERecalcStarAllPower pmDrillType)
            {
                Logger.LogDebug($"START ProcColumnDrill ({pmDrillType.ToString()})");
                if (!this.rtAllPowerResult.TempDataSource.UseUltimateCols)
                {
                    if (pmColIndex > -1 && pmColIndex < this.rtAllPowerResult.StarDataset.Cols.Length)
                    {
                        // Row sorting is reset to dataset column 0, descending, because the set of
                        // columns changes with the drill.
                        this.rtSortRowsStarDatasetColNumber = 0;
                        this.rtSortRowsAscending = false;

                        var lcStarDataSource = this.rtAllPowerResult.TempDataSource;

                        // As in the row drill, only the first column dimension and the first tuple
                        // member are used.
                        var lcDimId = this.rtAllPowerResult.StarDataset.ColDimIDs[0];
                        var lcStarDim = this.rtStarHelper.GetDimFromDimId(lcDimId, true);

                        lcStarDim = await this.rtStarHelper.AssureMetaData(lcStarDim);

                        if (this.rtAllPowerResult.StarDataset.Cols[pmColIndex].MemIdTupel != null && this.rtAllPowerResult.StarDataset.Cols[pmColIndex].MemIdTupel.Count > 0)
                        {
                            var lcMemoberIdToDrill = this.rtAllPowerResult.StarDataset.Cols[pmColIndex].MemIdTupel[0];
                            // A member id missing from the dimension gives a null element; it is
                            // logged and no drill is performed, as in the row drill.
                            var lcStarElement = lcStarDim.GetElementById(lcMemoberIdToDrill);
                            if (lcStarElement == null)
                            {
                                PrinoVia.Helpers.Logger.Log("ProcColumnDrill StarElement = null");
                                Logger.LogDebug("END ProcColumnDrill");
                                return;
                            }

                            var lcStaticSubsetElement = new StarSubsetElement()
                            {
                                DimId = lcStarElement.Dim.DimId,
                                Element = lcStarElement,
                                ElementId = lcStarElement.ID,
                                SubsetElementSpec = EStarSubsetElementSpec.MemberIdOnly
                            };

                            // Unlike the row drill, this subset is local and is not stored in a
                            // field, and no SyncDrillDownFromRuntime call follows.
                            var lcStarDimSubsetForDrillDown = new StarDimSubset();

                            lcStarDimSubsetForDrillDown.SubsetElements.Add(lcStaticSubsetElement);

                            // Replaces earlier column subsets with the single drilled member.
                            lcStarDataSource.ColSubsets = new StarDimSubsets();
                            lcStarDataSource.ColSubsets.Subsets.Add(lcStarDimSubsetForDrillDown);

                            if (this.rtAllPowerResult.TempDataSource.UseUltimateCols)
                            {
                                if (pmDrillType == RecalcStarAllPower.ERecalcStarAllPower.ColAxisUltimateSelect)
                                {
                                    await this.rtQueryHelper.DrillUpOrDown(
                                        this,
                                        this.rtAllPowerResult,
                                        pmDrillType,
                                        EActionType.DrillDownUltimateColTable,
                                        this.rtAllPowerResult.TempDataSource,
                                        false,
                                        ServerAction.ERecalcType.All,
                                        lcStarElement.Caption);
                                }
                                else if (pmDrillType == RecalcStarAllPower.ERecalcStarAllPower.ColAxisUltimateDrillUp)
                                {
                                    await this.rtQueryHelper.DrillUpOrDown(
                                        this,
                                        this.rtAllPowerResult,
                                        pmDrillType,
                                        EActionType.DrillUpUltimateColTable,
                                        this.rtAllPowerResult.TempDataSource,
                                        false,
                                        ServerAction.ERecalcType.All,
                                        lcStarElement.Caption);
                                }
                            }
                            else
                            {
                                Logger.LogDebug("ProcColumnDrill -> rtQueryHelper.StartRecalc");
                                // The recalc is passed ActualAllPowerResult, while the data source
                                // comes from rtAllPowerResult.TempDataSource.
                                await this.rtQueryHelper.StartRecalc(this, this.ActualAllPowerResult, pmDrillType, EActionType.DrillDownTable, this.rtAllPowerResult.TempDataSource, false);
                                Logger.LogDebug("ProcColumnDrill <- rtQueryHelper.StartRecalc");
                                var lcStarObj = this.rtDocumentViewControl.GetStarObjectForDocument();
                                if (lcStarObj != null)
                                {
                                    // The document's star object gets the modified TempDataSource
                                    // itself, and the drill type is recorded in history.
                                    lcStarObj.LanravanObj.DataSource = this.rtAllPowerResult.TempDataSource;
                                    StarNavigationUtilities.AddHistory(lcStarObj, pmDrillType);
                                    this.rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                                }
                            }
                        }
                    }
                }
                else
                {
                    Logger.LogDebug("ProcRowDrill no drill up/down for ultimate cols");
                }

                Logger.LogDebug("END ProcColumnDrill");
            }
    }
}
