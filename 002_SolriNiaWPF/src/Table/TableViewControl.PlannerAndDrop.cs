/*
 * Contains the table view's planner ("splash") and drag-and-drop logic. When a cell value is
 * entered or a planner button is used, AskSplashAsync finds the planner definition or action list
 * for the cell. It gathers slicer, origin and target elements into a PlannerStartInfos and can
 * show a start dialog. It then serializes the infos and hands them to the table object's
 * WriteOlapDataWithPlannerInfos. ShowPlannerEndDialogIfNecessaryAsync later reads the planner
 * definition remembered in merkeStarPlannerDef and clears it. Dropping a dimension element on the
 * header row or header column rebuilds the query, refreshes the document and copies the new state
 * into the document's star object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.AdHocPlanner;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using Syncfusion.Data;
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Scroll;
using ToolTip = System.Windows.Controls.ToolTip;
using System.Windows.Controls;
using System.Windows;
using GalmeVo.WPF.Presentation.Helpers;
using Syncfusion.Windows.Controls.Grid;
using GalmeVo.WPF.Localization;
using Localization = GalmeVo.WPF.Localization;
using UiHelper = GalmeVo.WPF.CommonControls.Helpers.UiHelper;

namespace SolriNia.WPF.Table
{
    public partial class TableViewControl : UserControl, IDisposable, ITableViewControl
    {
        #region Methods

        #region Private Methoden

        /// <summary>
        /// Resolves a cell's column and row definitions from the current dataset. Both outputs
        /// start as null. Negative indices return silently with both null. If the row index is past
        /// the dataset rows, coldef is still set but rowdef stays null. All error dialogs are
        /// discarded tasks, so the method returns before the user closes them and the caller must
        /// check both outputs for null.
        /// </summary>
        private void GetCellInfos(int starRowIndex, int starColIndex, out ColRowDefinition coldef, out ColRowDefinition rowdef, bool fromEdit = false)
        {
            coldef = null;
            rowdef = null;
            try
            {
                // A negative index on either axis means there is no data cell, so no dialog is
                // shown.
                if (starColIndex > -1 && starRowIndex > -1)
                {
                    // The column index is checked against the grid model's column count but then
                    // used to index the dataset's column array.
                    if (starColIndex < this.CellGrid.Model.ColumnCount)
                    {
                        coldef = ActualAllPowerResult.StarDataset.Cols[starColIndex];
                        if (starRowIndex < ActualAllPowerResult.StarDataset.Rows.Length)
                        {
                            rowdef = ActualAllPowerResult.StarDataset.Rows[starRowIndex];
                        }
                        else
                        {
                            // Example: with 10 dataset rows, index 10 lands here. If that index is
                            // a summary row and the call came from an edit, the user sees the
                            // input-not-closed message instead of a generic row error.
                            if (fromEdit && TableDefHelper.IsSummaryRow(starRowIndex, ActualAllPowerResult.StarDataset.Rows.Length, ActualAllPowerResult.TableDef))
                            {
                                _ = _dialogService.ShowInfoDialogAsync(Localization.ResourceExtensions.GetLocalized("InputNotClosedCorrectly"), "OK",
                                WpfResources.CaptionStarLight, 500, 300, false);
                            }
                            else
                            {
                                string msg = string.Format(Localization.ResourceExtensions.GetLocalized("Fehler bei GetCellInfos Row {0} {1}"), starRowIndex, ActualAllPowerResult.StarDataset.Rows.Length);
                                _ = _dialogService.ShowInfoDialogAsync(msg, "OK",
                                WpfResources.CaptionStarLight, 500, 300, false);
                            }
                        }
                    }
                    else
                    {
                        string msg = string.Format(Localization.ResourceExtensions.GetLocalized("Fehler bei GetCellInfos Col {0} {1}"), starColIndex, CellGrid.Model.ColumnCount);
                        _ = _dialogService.ShowInfoDialogAsync(msg, "OK",
                        WpfResources.CaptionStarLight, 500, 300, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during lookup is turned into a dialog and swallowed. The outputs
                // keep whatever was assigned before the throw.
                string msg = string.Format(Localization.ResourceExtensions.GetLocalized("Fehler bei GetCellInfos {0}"), ex);
                _ = _dialogService.ShowInfoDialogAsync(msg, "OK",
                WpfResources.CaptionStarLight, 500, 300, false);
            }
        }

        /// <summary>
        /// Scans every action in the list for copy-from-planner-definition entries and looks each
        /// named definition up in the data source's planner definitions. The outer loop does not
        /// stop at a match, so a later matching action overwrites copyDef. isInFirstAction, once
        /// set, stays true. Example: items [copy "A" (found), other, copy "B" (found)] return B
        /// with isInFirstAction true. Returns null when no action matches.
        /// </summary>
        private StarPlannerDef GetFirstPlannerDefInCols(UltimateInitActionList actionListActualCol, out bool isInFirstAction)
        {
            IStarObj lcStarTableObj;
            // The star object comes from the embedded table object when there is one, otherwise
            // from the document view.
            if (this.TableObj != null)
            {
                lcStarTableObj = this.TableObj.StarObj;
            }
            else
            {
                lcStarTableObj = rtDocumentViewControl.GetStarObjectForDocument();
            }
            StarPlannerDef copyDef = null;
            isInFirstAction = false;
            // count is the zero-based position of the current action. It is incremented for every
            // item, not only copy actions, so isInFirstAction means the match was in item 0.
            int count = 0;
            if (actionListActualCol != null && actionListActualCol.Items != null && actionListActualCol.Items.Count > 0)
            {
                foreach (UltimateInitAction action in actionListActualCol.Items)
                {
                    if (action.TableAction == EUltimateInitAction.COPYSPLASHFROMPLANNERDEFINITION)
                    {
                        string planName = action.CopySplashDefName;
                        if (!String.IsNullOrEmpty(planName))
                        {
                            StarPlannerDefs planDefsEvaluator = lcStarTableObj.LanravanObj.DataSource.UltimateCols.PlannerDefs;
                            if (planDefsEvaluator != null && planDefsEvaluator.Count > 0)
                            {
                                foreach (StarPlannerDef copyDefEvaluator in planDefsEvaluator)
                                {
                                    if (copyDefEvaluator.Name.Equals(planName))
                                    {
                                        copyDef = copyDefEvaluator;
                                        // Only a definition matched while processing the list's
                                        // first item sets this flag.
                                        if (count == 0)
                                        {
                                            isInFirstAction = true;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An empty definition name shows a message naming the action list and
                            // then moves on to the next action.
                            string msg = String.Format("Keine Planungsdefinition in Aktion '{0}' eintragen.", actionListActualCol.Name);
                            _ = _dialogService.ShowInfoDialogAsync(msg, "OK",
                            WpfResources.CaptionStarLight, 500, 300, false);
                        }
                    }
                    count++;
                }
            }
            return copyDef;
        }

        /// <summary>
        /// Looks up an action list by exact name in the active table definition. In runtime mode
        /// that is the table object's definition, otherwise the one on rtAllPowerResult. The first
        /// list with that name wins. A null or empty name, or a table definition without action
        /// lists, yields null.
        /// </summary>
        private UltimateInitActionList FindActionListWithName(string sActionListName)
        {
            UltimateInitActionList actionList = null;
            if (!String.IsNullOrEmpty(sActionListName))
            {
                CalvoVia.Controls.Table.PresTableDef pres = null;
                if (_isRuntimeModeOn)
                {
                    if (TableObj?.TableDef != null)
                    {
                        pres = TableObj.TableDef;
                    }
                }
                else
                {
                    pres = this.rtAllPowerResult.TableDef;
                }
                if (pres?.ActionsList?.Items != null)
                {
                    foreach (UltimateInitActionList actionListEvaluator in pres.ActionsList.Items)
                    {
                        string actionListName;
                        actionListName = actionListEvaluator.Name;
                        if ((sActionListName != null) & (actionListName != null) && actionListName.Equals(sActionListName))
                        {
                            actionList = actionListEvaluator;
                            break;
                        }
                    }
                }
            }
            return actionList;
        }

        /// <summary>
        /// Asks the splash.
        /// </summary>
        /// <param name="colindex">The colindex.</param>
        /// <param name="rowindex">The rowindex.</param>
        /// <param name="colindexStarColsIn">The colindex star cols in.</param>
        /// <param name="rowindexStarRowsIn">The rowindex star rows in.</param>
        /// <returns>true falls er eines aufmachen soll.</returns>
        private async Task<bool> AskSplashAsync(int colindex, int rowindex, int colindexStarColsIn, int rowindexStarRowsIn, ColRowDefinition colDefinition,
            ColRowDefinition rowDefinition, double val, double oldvalueIn, string text, bool calledFromInput, 
            StarPlannerDef starPlannerDefIn, string actionListNameIn = "", bool startedFromButtonIn = false)
        {
            PrinoVia.Helpers.Logger.LogDebug($"START TableViewControl.AskSplashAsync calledFromInput = {calledFromInput}");
            IStarObj starTableObj;
            if (this.TableObj != null)
            {
                starTableObj = this.TableObj.StarObj;
            }
            else
            {
                starTableObj = rtDocumentViewControl.GetStarObjectForDocument();
            }
            if (starTableObj == null)
            {
                return false;
            }
            // The user counts as having no planner right only when all three planner roles
            // (designer, power user, entry user) are missing.
            bool noPlannerRight = (!starTableObj.StarMainPageI.UserInfos.HasSyreVoPlannerDesigner &&
                !starTableObj.StarMainPageI.UserInfos.HasSyreVoPlannerPowerUser &&
                !starTableObj.StarMainPageI.UserInfos.HasSyreVoPlannerEntryUser);

            bool returnValue = false;
            // Reset on every call, so the yearly-to-months flag only reflects the definition
            // chosen in this call.
            AskSplashSplashYearlyValueToMonths = false;
            StarPlannerDefs plannerDefsTable = starTableObj.LanravanObj.DataSource.UltimateCols.PlannerDefs;
            string actionlistname = actionListNameIn;
            if (calledFromInput == true)
            {
                // Clearing the remembered definition first means an input on a column without a
                // matching action list cannot reuse the definition from an earlier call.
                merkeStarPlannerDef = null;
                UltimateInitActionList actionListActualCol = FindActionList(colindexStarColsIn);
                if (actionListActualCol != null && actionListActualCol.Items != null && actionListActualCol.Items.Count > 0)
                {
                    // Only the first action decides the mode. Copy-from-definition sets
                    // merkeStarPlannerDef, and copy-from-action sets the action list name used by
                    // the action-list branch below.
                    if (actionListActualCol.Items[0].TableAction == EUltimateInitAction.COPYSPLASHFROMPLANNERDEFINITION)
                    {
                        if (noPlannerRight)
                        {
                            string noRight = Localization.ResourceExtensions.GetLocalized("NoPlannerRight");
                            _ = _dialogService.ShowInfoDialogAsync(noRight, "OK",
                            WpfResources.CaptionStarLight, 500, 300, false);
                            return false;
                        }
                        string planName = actionListActualCol.Items[0].CopySplashDefName;
                        // With an empty definition name nothing is remembered. The call then
                        // reaches the action-list branch only if actionListNameIn was passed
                        // non-empty.
                        if (!String.IsNullOrEmpty(planName))
                        {
                            merkeStarPlannerDef = null;
                            // The definition is matched by exact, case-sensitive name among the
                            // data source's planner definitions.
                            foreach (StarPlannerDef copyDefEvaluator in plannerDefsTable)
                            {
                                if (copyDefEvaluator.Name.Equals(planName))
                                {
                                    merkeStarPlannerDef = copyDefEvaluator;
                                    break;
                                }
                            }
                            if (merkeStarPlannerDef == null)
                            {
                                string msg = string.Format(Localization.ResourceExtensions.GetLocalized("NoPlanDef"));
                                _ = _dialogService.ShowInfoDialogAsync(msg, "OK",
                                WpfResources.CaptionStarLight, 500, 300, false);
                                return false;
                            }
                        }
                    }
                    else if (actionListActualCol.Items[0].TableAction == EUltimateInitAction.COPYSPLASHFROMACTION)
                    {
                        if (noPlannerRight)
                        {
                            string noRight = Localization.ResourceExtensions.GetLocalized("NoPlannerRight");
                            _ = _dialogService.ShowInfoDialogAsync(noRight, "OK",
                            WpfResources.CaptionStarLight, 500, 300, false);
                            return false;
                        }
                        // The column's action list name replaces actionListNameIn, so the
                        // action-list branch below runs with it.
                        actionlistname = actionListActualCol.Name;
                    }
                }
            }
            else
            {
                if (noPlannerRight)
                {
                    string noRight = Localization.ResourceExtensions.GetLocalized("NoPlannerRight");
                    _ = _dialogService.ShowInfoDialogAsync(noRight, "OK",
                    WpfResources.CaptionStarLight, 500, 300, false);
                    return false;
                }
                // Button-started runs skip the column's action list and use the caller's
                // definition, which may be null.
                merkeStarPlannerDef = starPlannerDefIn;
            }
            if (merkeStarPlannerDef != null)
            {
                // The flag is public state read elsewhere, and it is set only for the
                // yearly-interval-to-monthly-interval copy type.
                if (merkeStarPlannerDef.Type == ECopySplashType.INTERVALLYEARTOINTERVALMONTHS)
                {
                    AskSplashSplashYearlyValueToMonths = true;
                }
                StarCube aktCube = starTableObj.StarMainPageI.MetaData.Cubes.GetCubeByID(this.ActualAllPowerResult.StarDataset.CubeID);
                StarElement[] lcSlicerElements = ActualAllPowerResult.StarDataset.Slicers;
                List<StarElement> slicerElements = new();
                // Copies the slicer array into a list because PlannerStartInfos takes a list.
                for (int ix = 0; ix < lcSlicerElements.Length; ix++)
                {
                    slicerElements.Add(lcSlicerElements[ix]);
                }
                // Only the first row and column dimension are used. Their hierarchy elements are
                // filled on demand when not yet loaded, before the element building below needs
                // them.
                DimId rowDimID = ActualAllPowerResult.StarDataset.RowDimIDs[0];
                StarDim rowDim = aktCube.DimByID(rowDimID);
                if (rowDim.HierElements == null)
                {
                    rowDim.FillHierElements(false, false, 0);
                }
                DimId colDimID = ActualAllPowerResult.StarDataset.ColDimIDs[0];
                StarDim colDim = aktCube.DimByID(colDimID);
                if (colDim.HierElements == null)
                {
                    colDim.FillHierElements(false, false, 0);
                }

                // Builds the origin elements from the definition's other-source elements and the
                // cell's row and column definitions. The two out flags report whether all origin
                // members were found and whether the origin set is complete.
                List<StarElement> originElements = PlannerActionUtils.BuildPlannerElements(this, aktCube, starTableObj.LanravanObj.Table,
                    merkeStarPlannerDef.OtherSourceElements, colDefinition, rowDefinition, calledFromInput, out bool allOriginMembersFound,
                    out bool allOriginMembers);
                // When called from input, the run continues only if some origin member was not
                // found. Runs not from input always continue. In both cases allOriginMembers must
                // also be true.
                var buildOriginElementsStorno = !allOriginMembersFound;
                if (calledFromInput == false)
                {
                    buildOriginElementsStorno = true;
                }
                if (buildOriginElementsStorno && allOriginMembers)
                {
                    // Target elements are built the same way. The run stops silently unless all
                    // target members are available.
                    List<StarElement> destElements = PlannerActionUtils.BuildPlannerElements(this, aktCube, starTableObj.LanravanObj.Table,
                        merkeStarPlannerDef.OtherDestElements, colDefinition, rowDefinition, calledFromInput, out allOriginMembersFound,
                        out bool allDestMembers);
                    if (allDestMembers)
                    {
                        PlannerStartInfos pSI = new();
                        pSI.ColIndex = colindexStarColsIn;
                        pSI.RowIndex = rowindexStarRowsIn;
                        pSI.Copydef = merkeStarPlannerDef;
                        pSI.Slicerelements = slicerElements;
                        pSI.Origelements = originElements;
                        pSI.Destelements = destElements;
                        pSI.Splashvalue = val;
                        // The old cell value is scaled by the cell's scaling before it goes into
                        // the start infos and the write.
                        double scaledoldvalue = UseScaleWithValue(colindexStarColsIn, rowindexStarRowsIn, oldvalueIn);
                        pSI.Valuebeforeupdate = scaledoldvalue;
                        pSI.Text = text;
                        // Fixed initial values for growth, resolved growth and the alternative
                        // values. FillPlannerStartInfosAsync or the start dialog can change them.
                        pSI.Growth = 21;
                        pSI.Continueinput = false;
                        pSI.Resolvedgrowth = 5;
                        pSI.Rowsum = false;
                        pSI.Alternativevalue = 41;
                        pSI.Altvalue = 11;
                        pSI.ActionId = actionListNameIn;
                        pSI.StartedFromButton = startedFromButtonIn;

                        // When filling fails, returnValue stays false and no message is shown
                        // here. On success the filled infos are taken from
                        // PlannerActionUtils.PlannerStartInfos rather than the local object.
                        if (await PlannerActionUtils.FillPlannerStartInfosAsync(rtStarHelper, starTableObj, starTableObj.StarMainPageI, aktCube, pSI))
                        {
                            pSI = PlannerActionUtils.PlannerStartInfos;
                            // With PopUpGrowthDialog the user can edit the start infos before the
                            // run. Otherwise the filled infos are written directly.
                            if (merkeStarPlannerDef.PopUpGrowthDialog)
                            {
                                PlannerStartDialog plannerStartDialog = new(aktCube, pSI, rtStarHelper);

                                if (await _dialogService.ShowDialogWithResultAsync(plannerStartDialog,
                                    Localization.ResourceExtensions.GetLocalized("Run"), Localization.ResourceExtensions.GetLocalized("cancel"), 600, 550) ==
                                    DialogResult.OK)
                                {
                                    rtDocumentViewControl.IsBusy = true;
                                    // After OK, the cell indices, splash value, old value and
                                    // texts all come from the dialog's edited infos, not from the
                                    // method parameters. oldvalue and oldtext are fields, so they
                                    // stay available after this method returns.
                                    int colindexItem = plannerStartDialog.PlannerStartInfosIn.ColIndex;
                                    int rowindexItem = plannerStartDialog.PlannerStartInfosIn.RowIndex;
                                    double splashVal = plannerStartDialog.PlannerStartInfosIn.Splashvalue;
                                    oldvalue = plannerStartDialog.PlannerStartInfosIn.Valuebeforeupdate;
                                    string textItem = plannerStartDialog.PlannerStartInfosIn.Text;
                                    oldtext = plannerStartDialog.PlannerStartInfosIn.OldText;
                                    // The edited infos are protobuf-serialized and passed as bytes
                                    // to the write.
                                    byte[] serPlannerStartInfo = CompressAndSerializer.Serialize(plannerStartDialog.PlannerStartInfosIn,
                                        CompressAndSerializer.ESerializerType.SERIALIZER_PROTOBUF);
                                    // Whether the write calls the server depends only on the
                                    // definition's copy type; see CheckForCallServer.
                                    bool callServer = CheckForCallServer(plannerStartDialog.PlannerStartInfosIn.Copydef.Type);
                                    if (starTableObj.LanravanObj != null)
                                    {
                                        // IsBusy is cleared only in the completion callback, so
                                        // the view stays busy until the write finishes. If
                                        // LanravanObj is null, the else branch clears it directly
                                        // so the view never stays stuck busy.
                                        await starTableObj.LanravanObj.WriteOlapDataWithPlannerInfos(this, colindexItem, rowindexItem, splashVal, oldvalue,  textItem,
                                            serPlannerStartInfo, callServer, () =>
                                            {
                                                this.rtDocumentViewControl.IsBusy = false;
                                            });
                                    }
                                    else
                                    {
                                        rtDocumentViewControl.IsBusy = false;
                                    }
                                }
                                // Set after the dialog whether the user chose run or cancel, so
                                // callers cannot tell a cancelled dialog from a started run.
                                returnValue = true;
                            }
                            else
                            {
                                // Without the dialog, the oldvalue field keeps the unscaled input
                                // value while the write receives the scaled one.
                                oldvalue = oldvalueIn;
                                if (pSI.Copydef != null)
                                {
                                    rtDocumentViewControl.IsBusy = true;
                                    // KeepFatherValues is copied from the definition into the
                                    // infos before serializing, so it reaches the receiver of the
                                    // bytes.
                                    pSI.KeepFatherValues = pSI.Copydef.KeepFatherValues;
                                    byte[] serPlannerStartInfo = CompressAndSerializer.Serialize(pSI, CompressAndSerializer.ESerializerType.SERIALIZER_PROTOBUF);
                                    bool callServer = CheckForCallServer(pSI.Copydef.Type);
                                    if (starTableObj.LanravanObj != null)
                                    {
                                        await starTableObj.LanravanObj.WriteOlapDataWithPlannerInfos(this, colindexStarColsIn, rowindexStarRowsIn, val, scaledoldvalue, text,
                                            serPlannerStartInfo, callServer, () =>
                                            {
                                                rtDocumentViewControl.IsBusy = false;
                                            });
                                    }
                                    else
                                    {
                                        rtDocumentViewControl.IsBusy = false;
                                    }
                                }
                                returnValue = true;
                            }
                        }
                    }                    
                }
            }
            else if (!String.IsNullOrEmpty(actionlistname))
            {
                // Action-list path. It runs only when no planner definition was chosen, so Copydef
                // is null here, no origin or target elements are set, and ActionId carries the
                // action list name.
                StarElement[] lcSlicerElements = ActualAllPowerResult.StarDataset.Slicers;
                List<StarElement> slicerElements = new();
                for (int ix = 0; ix < lcSlicerElements.Length; ix++)
                {
                    slicerElements.Add(lcSlicerElements[ix]);
                }
                PlannerStartInfos pSI = new();
                pSI.ColIndex = colindexStarColsIn;
                pSI.RowIndex = rowindexStarRowsIn;
                pSI.Copydef = merkeStarPlannerDef;
                pSI.Slicerelements = slicerElements;
                pSI.Splashvalue = val;
                double scaledoldvalue = UseScaleWithValue(colindexStarColsIn, rowindexStarRowsIn, oldvalueIn);
                pSI.Valuebeforeupdate = scaledoldvalue;
                pSI.Text = text;
                pSI.Growth = 21;
                pSI.Continueinput = false;
                pSI.Resolvedgrowth = 5;
                pSI.Rowsum = false;
                pSI.Alternativevalue = 41;
                pSI.Altvalue = 11;
                pSI.ActionId = actionlistname;
                pSI.StartedFromButton = startedFromButtonIn;
                oldvalue = oldvalueIn;
                if (pSI.Copydef != null)
                {
                    pSI.KeepFatherValues = pSI.Copydef.KeepFatherValues;
                }
                byte[] serPlannerStartInfo = CompressAndSerializer.Serialize(pSI, CompressAndSerializer.ESerializerType.SERIALIZER_PROTOBUF);
                // This write always passes true for the server-call flag. If the table object has
                // no Lanravan object, nothing is written, busy is never set, and the method still
                // returns true.
                if (starTableObj.LanravanObj != null)
                {
                    rtDocumentViewControl.IsBusy = true;
                    await starTableObj.LanravanObj.WriteOlapDataWithPlannerInfos(this, colindexStarColsIn, rowindexStarRowsIn, val, scaledoldvalue, text,
                        serPlannerStartInfo, true, () =>
                       {
                           rtDocumentViewControl.IsBusy = false;
                       });
                }
                returnValue = true;
            }
            PrinoVia.Helpers.Logger.LogDebug("END TableViewControl.AskSplashAsync");
            return returnValue;
        }

        /// <summary>
        /// Shows the planner end dialog after a run. It needs a last result with planner result
        /// infos and no error, and a remembered definition with ShowEnd. The serialized start infos
        /// are deserialized when given, otherwise the dialog gets null. The remembered definition
        /// is cleared in every case, so a second call shows nothing until AskSplashAsync sets it
        /// again.
        /// </summary>
        public async Task ShowPlannerEndDialogIfNecessaryAsync(IStarObj starObjIn, byte[] serPlannerStartInfosIn)
        {
            if (starObjIn != null && starObjIn.LanravanObj != null && starObjIn.LanravanObj.LastAllPowerResult != null
                && starObjIn.LanravanObj.LastAllPowerResult.PlannerResultInfos != null
                && starObjIn.LanravanObj.LastAllPowerResult.PlannerResultInfos.IsError == false && merkeStarPlannerDef != null && merkeStarPlannerDef.ShowEnd)
            {
                PlannerStartInfos plannerStartInfosLocal = null;
                if (serPlannerStartInfosIn != null)
                {
                    plannerStartInfosLocal = CompressAndSerializer.Deserialize<PlannerStartInfos>(serPlannerStartInfosIn, out _, CompressAndSerializer.ESerializerType.SERIALIZER_PROTOBUF) as PlannerStartInfos;
                }
                PlannerEndDialog plannerEndDialog = new(starObjIn.LanravanObj.LastAllPowerResult.PlannerResultInfos, plannerStartInfosLocal);
                await _dialogService.ShowDialogWithResultAsync(plannerEndDialog, Localization.ResourceExtensions.GetLocalized("ok"), "", 600, 550);
            }
            merkeStarPlannerDef = null;
        }

        /// <summary>
        /// Maps a dataset column to its action list through the column's action list name. The
        /// index is not range-checked, so callers must pass a valid dataset column index. A null
        /// column definition yields null.
        /// </summary>
        private UltimateInitActionList FindActionList(int colIndexIn)
        {
            UltimateInitActionList actionList = null;
            ColRowDefinition coldef = ActualAllPowerResult.StarDataset.Cols[colIndexIn];
            if (coldef != null)
            {
                string actionListName = coldef.ActionListName;
                actionList = FindActionListWithName(actionListName);
            }
            return actionList;
        }


        /// <summary>
        /// Returns true only for the four listed copy types, which the planner write uses as its
        /// server-call flag. Every other type returns false.
        /// </summary>
        private bool CheckForCallServer(ECopySplashType copySplashTypeIn)
        {
            bool rueck = false;
            switch (copySplashTypeIn)
            {
                case ECopySplashType.INTERVALLYEARTOINTERVALMONTHS:
                case ECopySplashType.FATHERQUOTAFORACTUALVALUESTOMONTHS:
                case ECopySplashType.FATHERQUOTAFORACTUALSEASONFACTORSTOMONTHS:
                case ECopySplashType.ACTUALSTOPLANVALUES:
                    rueck = true;
                    break;
            }
            return rueck;
        }

        #endregion

        #endregion



        /// <summary>
        /// Handles a drop of a dimension element onto the grid. Data without a "starElement" entry
        /// is ignored. A drop on the last header row (the column headers) is checked first, so the
        /// corner cell counts as column header. Then the last header column (the row headers) is
        /// checked, and drops in the data area do nothing. As an async void event handler,
        /// exceptions from the awaited calls are not returned to a caller.
        /// </summary>
        private async void CellGridDrop(object pmSender, DragEventArgs pmE)
        {
            DataObject data = pmE.Data as System.Windows.DataObject;
            StarElement lcDragmem = data.GetData("starElement") as CalvoVia.MetaInfos.StarElement;
            if (lcDragmem!=null)
            {
                var lcPos = pmE.GetPosition(CellGrid);
                // Offsets are recalculated before mapping the mouse position, so the hit cell
                // matches the current scroll state.
                UiHelper.CalcOffsets(CellGrid);
                RowColumnIndex lcRowcolindex = CellGrid.PointToCellRowColumnIndex(lcPos);
                if (lcRowcolindex.RowIndex == rtHeaderRowsCount - 1) //auf die Colheaderzeile?
                {
                    // Any comparison elements in the dataset block column drops completely.
                    if (rtAllPowerResult.StarDataset.ComparisonElements != null)
                    {
                        await _dialogService.ShowInfoDialogAsync(Localization.ResourceExtensions.GetLocalized("DragAndDropOnComparisonNotAllowed"), Localization.ResourceExtensions.GetLocalized("Accept"),
                            WpfResources.CaptionStarLight + ":  " + Localization.ResourceExtensions.GetLocalized("Error"), 500, 200, false);
                        return;
                    }
                    else if (!rtAllPowerResult.TempDataSource.UseUltimateCols)
                    {
                        // Example: with 2 header columns, a drop on grid column 5 hits data column
                        // 3. A drop on a header column gives a negative index and returns.
                        int colIndex = lcRowcolindex.ColumnIndex - rtHeaderColsCount; // Datenspalte bestimmen.
                        if (colIndex < 0)
                        {
                            return;
                        }
                        ColRowDefinition lcColdef = rtAllPowerResult.StarDataset.Cols[colIndex];
                        DimId lcDimid = rtAllPowerResult.StarDataset.ColDimIDs[0];
                        StarDim lcStardim = rtStarHelper.GetDimFromDimId(lcDimid, true);
                        lcStardim = await rtStarHelper.AssureMetaData(lcStardim);
                        // The target element is the first member of the column's tuple, looked up
                        // in the first column dimension after its metadata has been loaded.
                        string elemid = lcColdef.MemIdTupel[0];
                        StarElement lcElem = lcStardim.GetElementById(elemid);
                        // The last argument is true for the column axis. It builds a new result in
                        // which the dragged slicer element is moved next to the target element on
                        // that axis.
                        AllPowerResult lcResult = await rtQueryHelper.GetMoveSlicerElementToAxisAllPowerResult(this.ActualAllPowerResult, lcDragmem, lcElem, true);
                        await rtDocumentViewControl.UpdateAsync(lcResult);
                        // The document is marked unsaved after the view is updated.
                        this.DocumentViewControl.CtlToolBar.UnsavedChanges = true;
                        IStarObj lcStarObj = rtDocumentViewControl.GetStarObjectForDocument();
                        if (lcStarObj != null)
                        {
                            // The star object gets clones of the result, table definition and data
                            // source, so later changes to the view's result do not change the
                            // stored state. A history entry then lets the user step back to the
                            // previous layout.
                            lcStarObj.LanravanObj.AllPowerData = rtAllPowerResult.Clone();
                            if (lcStarObj.LanravanObj.Table != null)
                            {
                                lcStarObj.LanravanObj.Table.TableDef = rtAllPowerResult.TableDef.Clone();
                                lcStarObj.LanravanObj.Table.TableBaseObj.TableDef = rtAllPowerResult.TableDef.Clone();
                            }
                            lcStarObj.LanravanObj.DataSource = rtAllPowerResult.TempDataSource.Clone();
                            // Column drops record the QUERYROWSORTCORDERCHANGED history reason.
                            StarNavigationUtilities.AddHistory(lcStarObj, RecalcStarAllPower.ERecalcStarAllPower.QUERYROWSORTCORDERCHANGED);
                            this.rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }
                    else
                    {
                        // With ultimate columns the drop is not applied. Instead a drag operation
                        // with no allowed effects is started from the grid.
                        System.Windows.DragDrop.DoDragDrop(pmSender as GridControl, data, System.Windows.DragDropEffects.None);
                    }
                }
                else if (lcRowcolindex.ColumnIndex == rtHeaderColsCount - 1)  //auf die RowHeaderspalte?
                {
                    bool comparisonDragAndDrop = true;
                    // Row drops are blocked only when the dragged element belongs to the same
                    // dimension as the first comparison element.
                    if (rtAllPowerResult.StarDataset.ComparisonElements != null && rtAllPowerResult.StarDataset.ComparisonElements.Length > 0 &&
                        rtAllPowerResult.StarDataset.ComparisonElements[0].TempSmallDimID.Equals(lcDragmem.TempSmallDimID))
                    {
                        comparisonDragAndDrop = false;
                        await _dialogService.ShowInfoDialogAsync(Localization.ResourceExtensions.GetLocalized("DragAndDropOnComparisonNotAllowedOnRows"), Localization.ResourceExtensions.GetLocalized("Accept"), WpfResources.CaptionStarLight +
                            ":  " + Localization.ResourceExtensions.GetLocalized("Error"), 500, 200, false);
                    }
                    // A blocked comparison drop falls through to the else branch and also starts
                    // the no-effect drag.
                    if (!rtAllPowerResult.TempDataSource.UseUltimateRows && comparisonDragAndDrop)
                    {
                        // Example: with 3 header rows, a drop on grid row 7 hits data row 4.
                        // Header rows give a negative index and return.
                        int rowIndex = lcRowcolindex.RowIndex - rtHeaderRowsCount;
                        if (rowIndex < 0)
                        {
                            return;
                        }
                        ColRowDefinition lcColdef = rtAllPowerResult.StarDataset.Rows[rowIndex];
                        DimId lcDimid = rtAllPowerResult.StarDataset.RowDimIDs[0];
                        StarDim lcStardim = rtStarHelper.GetDimFromDimId(lcDimid, true);
                        lcStardim = await rtStarHelper.AssureMetaData(lcStardim);
                        string lcElemId = lcColdef.MemIdTupel[0];
                        StarElement lcElem = lcStardim.GetElementById(lcElemId);
                        // The last argument is false for the row axis. The steps that follow
                        // mirror the column drop.
                        AllPowerResult lcResult = await rtQueryHelper.GetMoveSlicerElementToAxisAllPowerResult(this.ActualAllPowerResult, lcDragmem, lcElem, false);
                        await rtDocumentViewControl.UpdateAsync(lcResult);
                        this.DocumentViewControl.CtlToolBar.UnsavedChanges = true;
                        IStarObj lcStarObj = rtDocumentViewControl.GetStarObjectForDocument();
                        if (lcStarObj != null)
                        {
                            lcStarObj.LanravanObj.AllPowerData = rtAllPowerResult.Clone();
                            if (lcStarObj.LanravanObj.Table != null)
                            {
                                lcStarObj.LanravanObj.Table.TableDef = rtAllPowerResult.TableDef.Clone();
                                lcStarObj.LanravanObj.Table.TableBaseObj.TableDef = rtAllPowerResult.TableDef.Clone();
                            }
                            lcStarObj.LanravanObj.DataSource = rtAllPowerResult.TempDataSource.Clone();
                            // Row drops record the QUERYCOLSORTORDERCHANGED history reason.
                            StarNavigationUtilities.AddHistory(lcStarObj, RecalcStarAllPower.ERecalcStarAllPower.QUERYCOLSORTORDERCHANGED);
                            this.rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
                        }
                    }
                    else
                    {
                        System.Windows.DragDrop.DoDragDrop(pmSender as GridControl, data, System.Windows.DragDropEffects.None);
                    }
                }
            }
        }
        /// <summary>
        /// Returns false for every chart type.
        /// </summary>
        public bool IsBarOrGantType(EChartType pmChartType)
        {
            return false;
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Runs the Dispose(bool) cleanup and then suppresses finalization, so the finalizer does
        /// not run the cleanup a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
