/*
 * Saves, saves-as and refreshes the document shown in this control. Each path branches on whether
 * CtlResult holds a single ResultViewControl or a Grid of ResultViewControls that together form a
 * multi-document. The save paths build ServerActions with ServerActionHelper and run them through
 * ExecuteServerActionAsync or ExecuteServerActionWithServerDataAsync. A null or non-Ok server
 * result becomes error text or stops later steps. UpdateAsync pushes a new AllPowerResult into the
 * single view, or into the grid child whose InstanceID matches, and then sets or restores the
 * selected result. The remaining methods record history snapshots, mark the document as changed,
 * and hand designer changes to the single listed panel's DocumentViewControl or to this control.
 */
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Map;
using SolriNia.WPF.Result;
using SolriNia.WPF.Table;
using SolriNia.WPF.Theme;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.AllPower.RecalcStarAllPower;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Table;
using CalvoVia.Functions;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using Syncfusion.UI.Xaml.ProgressBar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static CalvoVia.Themes.ELanravanThemeItemType;

namespace SolriNia.WPF.Document
{
    /// <summary>
    /// Interaktionslogik für DocumentViewControl.xaml
    /// </summary>
    public partial class DocumentViewControl : UserControl, IDisposable, IDocumentViewControl
    {
        /// <summary>
        /// Returns an empty string on success and also when there is nothing to save; otherwise it
        /// returns an error text. The path taken depends on CtlResult.Content and on whether
        /// pmMultiDocDef is given. multiDocIndexIn selects a grid child for a single save. In the
        /// multi-doc path, a source item and source theme, when both are given, are copied into the
        /// target theme before the multi-doc is modified.
        /// </summary>
        public async Task<string> SaveDocAsAsync(LanravanThemeItem pmLanravanThemeItem, LanravanTheme pmTheme, PresMultiDocDef pmMultiDocDef,
            ELanravanThemeItemType[] pmMultiDocResourceTypes, bool pmClosing = false, int multiDocIndexIn = -1,
            LanravanThemeItem pmSourceLanravanThemeItem = null, LanravanTheme pmSourceTheme = null)
        {
            // pmLanravanThemeItem is dereferenced here, so it must not be null.
            Logger.LogDebug($"START SaveDocAsAsync as '{pmLanravanThemeItem.Caption}'");
            string lcResult = string.Empty;
            if (CtlResult.Content is ResultViewControl lcResultViewControl)
            {
                // Without a loaded result nothing is sent, and the empty string returned is the
                // same value a successful save gives.
                if (lcResultViewControl.ActualAllPowerResult == null)
                {
                    return lcResult;
                }

                ServerAction lcAction;

                // A multi-doc definition turns the save into a create-multi-doc action built from
                // the current result; without one, a plain save-as action is used.
                if (pmMultiDocDef != null)
                {
                    lcAction = ServerActionHelper.CreateCreateMultiDocServerAction(
                            lcResultViewControl.ActualAllPowerResult, pmLanravanThemeItem, pmTheme, pmMultiDocDef, pmMultiDocResourceTypes, pmClosing);
                }
                else
                {

                    // When data changes are pending, the table view is refreshed from its ad-hoc
                    // state, and that refresh is awaited before the save-as action reads
                    // ActualAllPowerResult.
                    if(UnsavedChangesSendData)
                    {
                        if (lcResultViewControl.ContentViewControl is TableViewControl tmp)
                        {
                            await tmp.RefreshFromAdhoc();
                        }
                    }

                    lcAction = ServerActionHelper.CreateSaveDocAsServerAction(
                            lcResultViewControl.ActualAllPowerResult, pmLanravanThemeItem, pmTheme, pmClosing: pmClosing);
                }

                Logger.LogDebug($"SaveDocAsAsync -> ExecuteServerActionAsync");
                var result = await ExecuteServerActionAsync(lcAction);
                Logger.LogDebug($"SaveDocAsAsync <- ExecuteServerActionAsync ServerResult = {result?.ServerResult}");

                // An empty return means success; otherwise the server result name, or a failure
                // text when no result came back, is returned as the error text.
                if (result == null)
                {
                    lcResult = "SaveDocAsAsync failed";
                }
                else if (result.ServerResult != EServerResult.Ok)
                {
                    lcResult = CalvoVia.Functions.EnumUtils.FirstName(result.ServerResult);
                }
            }
            else if (CtlResult.Content is Grid gridContainer)
            {
                //DocumentResultView
                //Erster Fall MultiDocDef = null -> erhaltenes Document mit verändertem Names und ID abspeichern, wird vielfach verwendet -> siehe Theme- PanelcloseCommand
                //Zweiter Fall = MultiDocDef not null -> das ist Saveas MultiDoc -> Simultanes Speichern aller im DocumentView befindlicher Docs die gemeinsam das MultiDoc bilden

              

                //Fall 1
                if (pmMultiDocDef == null)
                {
                    // Case 1 saves one document of the grid. By default it uses
                    // selectedResultViewControl's result. multiDocIndexIn replaces that result
                    // only when it is in range and the child at that index is a ResultViewControl.
                    // Example: with 3 children, index 2 saves the third child's result, while
                    // index 3 keeps the selected one.
                    if (gridContainer.Children.Count >= 1)
                    {
                        AllPowerResult lcAllPow = selectedResultViewControl.ActualAllPowerResult;
                        if (multiDocIndexIn >= 0)
                        {
                            //das ist der Fall bei SaveAs von MultiDoc und Nummer liegt zwischen 0 und foldercount, Einzel-Save auf OrgDocument mit id xyz
                            //sonst wird das erste in der gridcontainer in addcustomizedresultofdatarequest richtig gestellt
                            if (multiDocIndexIn >= 0 && gridContainer.Children.Count > multiDocIndexIn)
                            {
                                //Fall im Prozess
                                if ((gridContainer.Children[multiDocIndexIn] as ResultViewControl) is ResultViewControl lcRes)
                                {
                                    lcAllPow = lcRes.ActualAllPowerResult;
                                }
                            }
                        }

                        var lcAction = ServerActionHelper.CreateSaveDocAsServerAction(
                            lcAllPow, pmLanravanThemeItem, pmTheme, pmClosing: pmClosing);

                        // The same null / non-Ok mapping to error text as in the single-view
                        // branch is applied here.
                        AllPowerResult lcAllPowerResult = await ExecuteServerActionAsync(lcAction);

                        if (lcAllPowerResult == null)
                        {
                            lcResult = "SaveDocAsAsync failed";
                        }
                        else if (lcAllPowerResult.ServerResult != EServerResult.Ok)
                        {
                            lcResult = CalvoVia.Functions.EnumUtils.FirstName(lcAllPowerResult.ServerResult);
                        }
                    }
                }
                else
                {
                    //Fall 2 MultiDoc Edit
                    if (gridContainer.Children.Count >= 1)
                    {
                        // Case 2 only looks at the first grid child, and only when that child is a
                        // ResultViewControl; otherwise lcResult stays empty and nothing is saved.
                        if (gridContainer.Children[0] is ResultViewControl goalChildResultViewControl)
                        {
                            lcResult = string.Empty;

                            //in EditMultiDoc.ShowParameterList werden geholt pmSourceLanravanThemeItem, pmSourceTheme

                            string masterAllPowerControlID = MasterAllPowerResult.ActiveAllPowerControlID;
                            // These defaults come from the current master and the first child; the
                            // copy step below can replace them with the reloaded multi-doc.
                            AllPowerResult masterAllPowerControl = MasterAllPowerResult;
                            AllPowerResult actMultiAllPowerResult = goalChildResultViewControl.ActualAllPowerResult;

                            ServerAction lcAction;

                            // The copy step runs only when both source values are given. It copies
                            // pmSourceLanravanThemeItem from pmSourceTheme into pmTheme as
                            // pmLanravanThemeItem, passing the two false flags as they stand.
                            if (pmSourceLanravanThemeItem != null && pmSourceTheme != null)
                            {
                                lcAction = ServerActionHelper.CreateCopyOrMoveThemeItemServerAction(pmSourceLanravanThemeItem, pmTheme, pmSourceTheme, pmLanravanThemeItem, false, false);

                                ServerData lcServerData = await ExecuteServerActionWithServerDataAsync(lcAction);
                                if (lcServerData == null)
                                {
                                    lcResult = "SaveDocAsAsync (MultiDoc) failed";
                                }
                                else if (lcServerData.ServerResult != EServerResult.Ok)
                                {
                                    lcResult = CalvoVia.Functions.EnumUtils.FirstName(lcServerData.ServerResult);
                                }
                                else
                                {
                                    //Neues MultiDoc: die BasisDatenUrsprüngliches Document für neues MultiDoc erzeugen
                                    var lcStringArray = lcServerData.StringResults;
                                    // At least two string results are required, but only the first
                                    // is read, as the new ResourceID. With one or none, nothing is
                                    // changed and lcResult stays empty, so the modify step still
                                    // runs with the original master.
                                    if (lcStringArray != null && lcStringArray.Length > 1)
                                    {
                                        //SplitHeadId kann eine leerer String sein weil die originalthemeItems resourceids für die MikthemeItems verwendet wird und sich nicht ändern darf
                                        //wenn dies  (rel2_in_progress und master = master -> nicht der Fall (hier ist der MasterID Head MasterId == Part). Auch header und partId sind nicht änderbar


                                        //zuerst den Datansatz updaten 
                                        pmLanravanThemeItem.ResourceID = lcStringArray[0];
                                        // The item takes the user and group of the target theme.
                                        pmLanravanThemeItem.UserId = pmTheme.UserId;
                                        pmLanravanThemeItem.GroupId = pmTheme.GroupId;

                                        masterAllPowerControlID = pmLanravanThemeItem.ResourceID;

                                        // The multi-doc is reloaded under the new resource id.
                                        // Index 0 is taken as the master and index 1 as the part
                                        // to modify. With fewer than two results, error text is
                                        // set and the modify step below is skipped.
                                        List<AllPowerResult> lcResultsMultiDoc = await GetAllPowerMultiDocAsync(pmLanravanThemeItem);

                                        if (lcResultsMultiDoc?.Count > 1)
                                        {
                                            masterAllPowerControl = lcResultsMultiDoc[0];
                                            masterAllPowerControlID = lcResultsMultiDoc[0].ActiveAllPowerControlID;
                                            actMultiAllPowerResult = lcResultsMultiDoc[1];
                                        }
                                        else
                                        {
                                            lcResult = "SaveDocAsAsync (MultiDoc) failed. MultiDoc not found";
                                        }
                                    }
                                }
                            }

                            // Modify runs only when no earlier step produced error text.
                            if (string.IsNullOrEmpty(lcResult))
                            {
                                lcAction = ServerActionHelper.CreateModifyMultiDocServerAction(
                                   actMultiAllPowerResult, masterAllPowerControlID, pmLanravanThemeItem, pmTheme, pmMultiDocDef, pmMultiDocResourceTypes, pmClosing);

                                AllPowerResult lcAllpowerResult = await ExecuteServerActionAsync(lcAction);

                                if (lcAllpowerResult == null)
                                {
                                    lcResult = "ModifyMultiDoc failed";
                                }
                                else if (lcAllpowerResult.ServerResult != EServerResult.Ok)
                                {
                                    lcResult = CalvoVia.Functions.EnumUtils.FirstName(lcAllpowerResult.ServerResult);
                                }
                                else
                                {
                                    // After a successful modify, the master is saved with
                                    // checkHasChanged: true. The result of that save is not
                                    // checked, so lcResult stays empty.
                                    ServerAction lcActionSaveDocs = ServerActionHelper.CreateSaveDocServerAction(masterAllPowerControl, checkHasChanged: true);
                                    await ExecuteServerActionAsync(lcActionSaveDocs);
                                }
                            }
                        }
                    }
                }
            }

            Logger.LogDebug($"END SaveDocAsAsync as '{pmLanravanThemeItem.Caption}'");

            return lcResult;
        }

        /// <summary>
        /// Saves either the single result or the parts of a multi-doc. It then always sends the
        /// theme item's properties, including the toolbar comments, to the server, and finally
        /// disables undo and redo. forceSetUnsavedChanges is applied only when one of the save
        /// actions returned a result.
        /// </summary>
        public async Task SaveDocAsync(bool? forceSetUnsavedChanges = null)
        {
            AllPowerResult lcAllPowerResult = null;

            if (CtlResult.Content is ResultViewControl rtResultViewControl)
            {
                if (rtResultViewControl.ActualAllPowerResult == null)
                {
                    return;
                }

                // Unlike SaveDocAsAsync, the table refresh here is Refresh(null, null) and is not
                // awaited.
                if (UnsavedChangesSendData)
                {
                    if (rtResultViewControl.ContentViewControl is TableViewControl tmp)
                    {
                        tmp.Refresh(null, null);
                    }
                }
                // Table-definition changes are sent first and the flag is cleared, so a later save
                // does not send them again.
                if (UnsavedChangesTableDef)
                {
                    await QueryHelper.SetTableDefChanged(null, rtResultViewControl.ActualAllPowerResult, rtResultViewControl.ActualAllPowerResult.TableDef);
                    UnsavedChangesTableDef = false;
                }

                var lcAction = ServerActionHelper.CreateSaveDocServerAction(rtResultViewControl.ActualAllPowerResult);
                lcAllPowerResult = await ExecuteServerActionAsync(lcAction);
            }
            else if (LanravanThemeItemType == ELanravanThemeItemType.MultiDoc)
            {
                // When ResultView is null nothing is saved here, but UnsavedChangesMultiDocDef is
                // still cleared below.
                if (ResultView != null)
                {
                    if (UnsavedChangesMultiDocDef)
                    {
                        //Für das MultiDoc Element kann neu gespeichert werden dort sind auch keine Daten gespeichert 
                        //es gibt nur drei Definitionen: PresTableDef, PresGraphicDef, SlicerDef und zwei Strings ActiveAllPowerControlID und MultiDocControlOrderStr
                        var lcAction = ServerActionHelper.CreateSaveMultiDocServerAction(MasterAllPowerResult);
                        // This action saves only the multi-doc's own definition, taken from
                        // MasterAllPowerResult.
                        lcAllPowerResult = await ExecuteServerActionAsync(lcAction);
                    }

                    if (CtlResult.Content is Grid rtGridContainer && rtGridContainer.Children.Count >= 1)
                    {
                        // Each graphic child is saved by its own action; table children are not
                        // saved in this loop. lcAllPowerResult keeps the last returned value, so
                        // with two graphics the second one decides the forceSetUnsavedChanges
                        // check.
                        foreach (var item in rtGridContainer.Children)
                        {
                            if (item is ResultViewControl itemResultViewControl)
                            {
                                //die ersten 1-2 müssen immer geschrieben werden können unterschiedliche duses erhalten 16.12.2019
                                if (itemResultViewControl.ContentViewControl is GraphicViewControl gvControl)
                                {
                                    var lcAction = ServerActionHelper.CreateSaveDocServerAction(gvControl.ActualAllPowerResult);
                                    lcAllPowerResult = await ExecuteServerActionAsync(lcAction);
                                }
                            }
                        }
                    }
                }

                // The flag is cleared whatever the outcome of the saves above.
                UnsavedChangesMultiDocDef = false;
            }

            //Storage im ThemItem mit der ID speichern before Multidoc müsste vor der Created Action passieren neu 02.03.18
            var lcDescription = DocumentDescription.Deserialize(rtLanravanThemeItem.Description);
            // Toolbar comments are written into the description only when the stored description
            // deserializes and its comments differ; a description that does not deserialize is
            // left as it is.
            if (lcDescription != null && !DocumentComment.AreEqual(lcDescription.DocumentComments, ToolBar.Comments))
            {
                rtLanravanThemeItem.Description = lcDescription.Update(ToolBar.Comments);
            }

                // The property change is sent on every call, even when the description was not
                // changed.
                var lcActionProperties = ServerActionHelper.CreateChangeThemeItemPropertiesServerAction(
                        rtLanravanThemeItem, rtLanravanTheme);

                ServerData lcServerData = await ExecuteServerActionWithServerDataAsync(lcActionProperties);
                // The server may return the updated theme item in Data2; it is read as a
                // Protobuf-serialized LanravanThemeItem, and any failure to read it is swallowed so
                // saving still completes.
                if ((lcServerData != null)	&& (lcServerData.Data2 != null))
				{
					try
					{
						// The deserialized value is checked with "as" before use, so a value of
						// another type is ignored.
						object lcObject = CompressAndSerializer.Deserialize<LanravanThemeItem>(lcServerData.Data2, out int _, CompressAndSerializer.ESerializerType.Protobuf);
						LanravanThemeItem lcLanravanThemeItem = lcObject as LanravanThemeItem;

						// The themes panel is updated only when the composite control and its
						// panel exist.
						if ((lcLanravanThemeItem != null) && (rtThemesCompositeControl != null) && (rtThemesCompositeControl.ThemesPanel != null))
						{
							await rtThemesCompositeControl.ThemesPanel.UpdateLanravanThemeItem(lcLanravanThemeItem);
						}
					}
					catch (Exception)
					{
					}
				}

            // A null argument leaves the unsaved flag untouched. lcAllPowerResult is null when no
            // save ran or a save returned null.
            if (forceSetUnsavedChanges != null && lcAllPowerResult != null)
            {
                //Bis zu dieser Wartezeit wird z.B. die Column- und Rowtotals berechnet -> deshalb muss es hier gesetzt werden
                CtlToolBar.UnsavedChanges = forceSetUnsavedChanges.Value;
            }

            // Undo and redo are disabled after every save, whichever branch ran.
            CtlToolBar.BtnRedo.IsEnabled = CtlToolBar.BtnUndo.IsEnabled = false;
        }

        public List<ISingleDocPanelAndStarObj> SingleDocPanelAndStarObj
        {
            get { return SingleDocPanelAndStarObjList; }
        }

        /// <summary>
        /// Applies a new result to the view. Cancellation is checked once at the start;
        /// OperationCanceledException is swallowed and other exceptions are logged, so nothing is
        /// thrown to the caller. A null pmAllPowerResult does nothing.
        /// </summary>
        public async Task UpdateAsync(AllPowerResult pmAllPowerResult, string pmActInstanceID = "", CancellationToken token = default,
            bool pmGraphDefIsUptoDate = false, bool pmIndicateChange = true)
        {
            try
            {
                token.ThrowIfCancellationRequested();

                if (pmAllPowerResult != null)
                {
                    Logger.LogDebug($"START DocumentViewControl UpdateAsync '{pmAllPowerResult.StarDataset.DocumentName}' pmActInstanceID = '{pmActInstanceID}'");

                    bool selectedAllPowerResultSet = false;

                    if (CtlResult.Content is ResultViewControl resultViewControl)
                    {
                        //VProvider sonst wird gText kopiert - deswegen ist das auch drin
                        pmAllPowerResult = QueryHelper.PreservePresDefs(resultViewControl.ActualAllPowerResult, pmAllPowerResult);

                        await resultViewControl.UpdateContentControlAsync(pmAllPowerResult, CtlToolBox);
                    }
                    else if (CtlResult.Content is Grid ctlResultGrid && ctlResultGrid.Children.Count > 1)
                    {
                        // Without an instance id, the whole multi-doc is rebuilt through InitAsync
                        // with the current theme control, item and read-only state.
                        if(string.IsNullOrEmpty(pmActInstanceID))
                        {
                            Logger.LogDebug($"DocumentViewControl UpdateAsync -> InitAsync (pmActInstanceID = null)");
                            await InitAsync(rtThemesCompositeControl, rtLanravanThemeItem, CtlToolBar.ReadOnly, token);
                            Logger.LogDebug($"DocumentViewControl UpdateAsync <- InitAsync");
                        }
                        else
                        {
                            //WenN beim Multiveiw zB beim Nichtinrangesetzen einer Graphik die history aktualisiert werden muss, den letzten richtigen Stand wiederherstellen, neu 17.9.2018

                            var lcSelectedAllPowerResult = SelectedAllPowerResult;
                            // The selection is captured before the loop and restored after it, so
                            // updating one child does not change which result is selected.
                            var lcActualInstanceId = ActualInstanceId;

                            foreach (var item in ctlResultGrid.Children)
                            {
                                if (item is ResultViewControl itemResultViewControl)
                                {
                                    // The first child whose InstanceID matches is updated and the
                                    // loop ends. If no child matches, nothing is updated, but the
                                    // selection is still restored.
                                    if (itemResultViewControl.ContentViewControl is GraphicViewControl gvControl && gvControl.InstanceID.Equals(pmActInstanceID))
                                    {
                                        // With pmGraphDefIsUptoDate true, the result is used as
                                        // given: definitions are not preserved and the dataset is
                                        // not filled.
                                        if (!pmGraphDefIsUptoDate)
                                        {
                                            pmAllPowerResult = QueryHelper.PreservePresDefs(gvControl.ActualAllPowerResult, pmAllPowerResult);

                                            //2020 neu nur beim abkoppeln z.B. wieder im Ausgangszustand setzen
                                            if (pmAllPowerResult.TempDataSource == null && gvControl.ActualAllPowerResult.TempDataSource != null)
                                            {
                                                // Example: if the new result has no TempDataSource
                                                // but the graphic's current one does, the old source
                                                // is kept. If the new result has one, the graphic's
                                                // current result takes that one.
                                                pmAllPowerResult.TempDataSource = gvControl.ActualAllPowerResult.TempDataSource;
                                            }
                                            gvControl.ActualAllPowerResult.TempDataSource = pmAllPowerResult.TempDataSource;

                                            // The star object is looked up by the control's
                                            // ResourceId. Its LanravanObj is filled from the
                                            // result, and the out control is discarded.
                                            StarMainPageDocPanel.WcfServerFunctions.FillDataset(GetStarObjFromResId(gvControl.ResourceId, out IGraphicViewControl _).LanravanObj, pmAllPowerResult);
                                        }

                                        Logger.LogDebug($"DocumentViewControl UpdateAsync -> UpdateContentControlAsync");
                                        await itemResultViewControl.UpdateContentControlAsync(pmAllPowerResult, null);
                                        Logger.LogDebug($"DocumentViewControl UpdateAsync <- UpdateContentControlAsync");

                                        break;
                                    }
                                    else if (itemResultViewControl.ContentViewControl is TableViewControl tvControl && tvControl.InstanceID.Equals(pmActInstanceID))
                                    {
                                        if (!pmGraphDefIsUptoDate)
                                        {
                                            // Same as the graphic branch, but without the
                                            // TempDataSource handling.
                                            pmAllPowerResult = QueryHelper.PreservePresDefs(tvControl.ActualAllPowerResult, pmAllPowerResult);
                                            StarMainPageDocPanel.WcfServerFunctions.FillDataset(GetStarObjFromResId(tvControl.ResourceId, out ITableViewControl _).LanravanObj, pmAllPowerResult);
                                        }

                                        Logger.LogDebug($"DocumentViewControl UpdateAsync -> UpdateContentControlAsync");
                                        await itemResultViewControl.UpdateContentControlAsync(pmAllPowerResult, null);
                                        Logger.LogDebug($"DocumentViewControl UpdateAsync <- UpdateContentControlAsync");

                                        break;
                                    }
                                }
                            }

                            SetSelectedAllPowerResult(lcSelectedAllPowerResult, lcActualInstanceId);
                            // This flag stops the final SetSelectedAllPowerResult from overriding
                            // the selection that was just restored.
                            selectedAllPowerResultSet = true;
                        }
                    }
                    else if (!IsInClosing)
                    {
                        Logger.LogError($"DocumentViewControl UpdateAsync '{pmAllPowerResult.StarDataset.DocumentName}' NO valid ResultViewControl");
                    }

                    Logger.LogDebug($"END DocumentViewControl UpdateAsync '{pmAllPowerResult.StarDataset.DocumentName}'");

                    //Am Ende das hier bei den ggf nur bereits Updateten dann sinds auch die SelectedAllPowerResults
                    if (!selectedAllPowerResultSet)
                    {
                        // Reached for the single view, the InitAsync path and invalid content. In
                        // those cases the incoming result becomes the selected one, with the given
                        // instance id.
                        SetSelectedAllPowerResult(pmAllPowerResult, pmActInstanceID);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                //nothing to do
            }
            catch (Exception lcException)
            {
                Logger.Log(lcException);
            }
        }

        /// <summary>
        /// Runs the action without cancellation, then passes its result to the other overload with
        /// the control's Token and pmGraphDefIsUptoDate false. IsBusy stays true for the whole call
        /// and is reset in finally, even after an exception.
        /// </summary>
        public async Task UpdateAsync(ServerAction pmServerAction, string pmActInstanceID = "")
        {
            try
            {
                IsBusy = true;

				if (pmServerAction.SaveList != null && pmServerAction.SaveList.Count > 0)
				{
					// Only the first SaveList entry's RecalcType is logged.
					Logger.LogDebug($"DocumentViewControl UpdateAsync -> ExecuteServerActionAsync RecalcType='{pmServerAction.SaveList[0].RecalcType}'");
				}

				AllPowerResult lcAllPowerResult = await ExecuteServerActionAsync(pmServerAction, CancellationToken.None, pmActInstanceID);

                await UpdateAsync(lcAllPowerResult, pmActInstanceID, Token, false);
            }
            catch (Exception lcException)
            {
                Logger.Log(lcException);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Adds an initialized view to rtGridMultiView when the server result is Ok; otherwise it
        /// appends one line to the error text. The caller passes the error text collected so far
        /// and gets it back extended. Example: "" plus a non-Ok result gives "Server Error : "
        /// followed by the result's first name and a newline.
        /// </summary>
        private async Task<string> CreateHorizontalDoc(AllPowerResult pmAllPowerResult, ELanravanThemeItemType pmType,
            int rowNr, int colNr, int pmRowSpan, int pmColSpan, string pmError)
        {
            if (pmAllPowerResult.ServerResult == EServerResult.Ok)
            {
                //######  Ergebnis einhängen  ###########
                ResultViewControl lcResultViewControl = await InitSingleResultViewControl(pmAllPowerResult, pmType, rowNr, colNr, pmRowSpan, pmColSpan);
                rtGridMultiView.Children.Add(lcResultViewControl);
            }
            else
            {
                pmError += $"Server Error : {CalvoVia.Functions.EnumUtils.FirstName(pmAllPowerResult.ServerResult)}\n";
            }

            return pmError;
        }

        /// <summary>
        /// The progress ring is shown at the start and collapsed in finally on every path. The
        /// method returns null on cancellation, on an exception or for a null item; otherwise it
        /// returns the connector's list.
        /// </summary>
        private async Task<List<AllPowerResult>> GetAllPowerMultiDocAsync(LanravanThemeItem pmLanravanThemeItem, CancellationToken token = default)
        {
            try
            {
                token.ThrowIfCancellationRequested();

                _dispatcher.Run(() => DataFetchProgressRing.Visibility = Visibility.Visible);

                List<AllPowerResult> lcListAPR = null;

                if (pmLanravanThemeItem != null)
                {
                    // The fetch runs inside Task.Run with the same token.
                    lcListAPR = await Task.Run(async () => await WcfConnector.GetAllPowerMultiDocAsync(pmLanravanThemeItem, token), token);
                }

                return lcListAPR;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception lcException)
            {
                Logger.Log(lcException);
                return null;
            }
            finally
            {
                _dispatcher.Run(() => DataFetchProgressRing.Visibility = Visibility.Collapsed);
            }
        }

        private bool AbortCurrentCalculation()
        {
            // Delegates to the connector and returns its result unchanged.
            return StarMainPageDocPanel.WcfConnector.AbortCurrentCalculation(StarMainPageDocPanel);
        }

        /// <summary>
        /// Stores values produced by ProtobufHelper.Clone for the result and its TempDataSource on
        /// the document's star object. Slicers is then set from the source TempDataSource, after
        /// which a SwapAxes history entry is added and the history buttons are updated. Without a
        /// star object, nothing happens.
        /// </summary>
        public void AddHistoryForSwapAxes(AllPowerResult allPowerResult)
        {
            IStarObj lcStarObj = GetStarObjectForDocument(true);

            if (lcStarObj != null)
            {
                lcStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(allPowerResult);
                lcStarObj.LanravanObj.DataSource = ProtobufHelper.Clone(allPowerResult.TempDataSource);
                lcStarObj.LanravanObj.DataSource.Slicers = allPowerResult.TempDataSource.Slicers;

                StarNavigationUtilities.AddHistory(lcStarObj, ERecalcStarAllPower.SwapAxes);

                CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// Same steps as AddHistoryForSwapAxes, but the history entry is recorded as
        /// MoveSlicerMemToAxis.
        /// </summary>
        public void AddHistoryForMoveSlicerMemToAxis(AllPowerResult allPowerResult)
        {
            IStarObj lcStarObj = GetStarObjectForDocument(true);

            if (lcStarObj != null)
            {
                lcStarObj.LanravanObj.AllPowerData = ProtobufHelper.Clone(allPowerResult);
                lcStarObj.LanravanObj.DataSource = ProtobufHelper.Clone(allPowerResult.TempDataSource);
                lcStarObj.LanravanObj.DataSource.Slicers = allPowerResult.TempDataSource.Slicers;

                StarNavigationUtilities.AddHistory(lcStarObj, ERecalcStarAllPower.MoveSlicerMemToAxis);

                CtlToolBar.SetHistoryButtonsVisibility();
            }
        }

        /// <summary>
        /// HasChanged set here is what lets takeDesignerChanges recalculate. Nothing happens when
        /// the star object or its LanravanObj is missing.
        /// </summary>
        public void SetChanged()
        {
			IStarObj lcStarObj = GetStarObjectForDocument(true);
			if (lcStarObj?.LanravanObj != null)
			{
				lcStarObj.LanravanObj.HasChanged = true;
			}
		}


        /// <summary>
        /// When the list holds exactly one entry, the changes go to that panel's
        /// DocumentViewControl, if it is one. Otherwise they are applied to this control; for
        /// example, a null list or a list of two entries uses this control.
        /// </summary>
        public void TakeDesignerChanges(StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn,
            bool calledFromPreviewIn, bool calcAnywayIn = false, bool doSaveIn = false)
        {
            if (SingleDocPanelAndStarObjList != null && SingleDocPanelAndStarObjList.Count == 1)
            {
                var singleObject = SingleDocPanelAndStarObjList[0];
                if (singleObject.DocPanelSingle != null)
                {
                    (singleObject.DocPanelSingle as DocumentViewControl)?.takeDesignerChanges(starColsIn, starRowsIn, calledFromPreviewIn, calcAnywayIn, doSaveIn);
                }
            }
            else
            {
                takeDesignerChanges(starColsIn, starRowsIn, calledFromPreviewIn, calcAnywayIn, doSaveIn);
            }
        }

		/// <summary>
		/// This overload forwards only when exactly one entry exists; in every other case the call
		/// does nothing.
		/// </summary>
		public void TakeDesignerChanges(
			StarUltimateColRows starColsIn, 
			StarUltimateColRows starRowsIn,
			PresTableDef tableDefIn,
			bool calledFromPreviewIn)
		{
			if (SingleDocPanelAndStarObjList != null && SingleDocPanelAndStarObjList.Count == 1)
			{
				var singleObject = SingleDocPanelAndStarObjList[0];
				if (singleObject.DocPanelSingle != null)
				{
					(singleObject.DocPanelSingle as DocumentViewControl)?.takeDesignerChanges(starColsIn, starRowsIn,
						tableDefIn, calledFromPreviewIn);
				}
			}
		}


		private void takeDesignerChanges(StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn,
			PresTableDef tableDefIn, bool calledFromPreviewIn)
		{
			// The star object is fetched with false here, whereas the other callers in this file
			// pass true.
			var docPanel = GetStarObjectForDocument(false);

			UsedDocPanelCalculation.ChangeDesignerInfosWithTableDefNeu(docPanel, starColsIn, starRowsIn, tableDefIn, calledFromPreviewIn);
		}


		/// <summary>
		/// The star object is recalculated when it reports HasChanged, or when calcAnywayIn is set.
		/// In the calcAnywayIn case this happens even if the star object is null. Otherwise, a
		/// non-preview call with a star object adds page objects and the slicer panel without a
		/// build; any other case does nothing.
		/// </summary>
		private void takeDesignerChanges(StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn,
            bool calledFromPreviewIn, bool calcAnywayIn = false, bool doSaveIn = false)
        {
            IStarObj lcStarObj = GetStarObjectForDocument(true);

            //z.B. SlicerListViewControl.DisplayAxisOrder
            //oder wenn man zuerst eine Tabelle öffnet, dort Ave bzw-R-Wert zB sortiert nach slicers reingibt...
            //...und erst dann die Graphik aufmacht
            if (lcStarObj != null && (lcStarObj.LanravanObj?.HasChanged ?? false))
            {
                UsedDocPanelCalculation.ChangeDesignerInfosNeu(lcStarObj, starColsIn, starRowsIn, calledFromPreviewIn, calcAnywayIn, doSaveIn);
            }
            else
            {
                //2019 neu in der Tabelle Vars duplizieren klappt damit
                //SlicerListViewControl.DisplayAxisOrder sowie file importieren klappt auch wieder (vorher Tabelle leer)
                if (calcAnywayIn)
                {
                    UsedDocPanelCalculation.ChangeDesignerInfosNeu(lcStarObj, starColsIn, starRowsIn, calledFromPreviewIn, calcAnywayIn, doSaveIn);
                }
                //und wieder raus, weil Echo bei Slicerviewdisplay desaktiviert
                else if (lcStarObj != null && !calledFromPreviewIn)
                {
                    AddPageObjectsAndSlicerPanelWoBuild(lcStarObj);
                }
            }
        }
    }
}
