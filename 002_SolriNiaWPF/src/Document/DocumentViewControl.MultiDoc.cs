/*
 * Lets one document panel show several result documents side by side and keeps them in step.
 * InitNewMultiDocAsync builds the list of results from a multi-document definition, and
 * InitMultiDocEnd turns each successful result into a star object and a SingleDocPanelAndStarObj
 * entry. AddPageObjectsAndSlicerPanelWoBuild places the entries' panels in rtGridMultiView and
 * marks which one is active. Two collections are kept in step by ResId: multiStarObj.MultiStarDocs
 * and SingleDocPanelAndStarObjList. History helpers and title helpers handle undo entries and the
 * unit and options text above each result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using SolriNia.WPF.DocPanel;
using SolriNia.WPF.Result;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.MultiDoc;
using static CalvoVia.AllPower.RecalcStarAllPower;
using CalvoVia.Themes;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Controls;

namespace SolriNia.WPF.Document;


/// <summary>
/// Document View Control (DOCPANEL)
/// </summary>
public partial class DocumentViewControl : IDocumentViewControl
{
    /// <summary>
    /// Inits the multi doc.
    /// </summary>
    /// <param name="pmLanravanThemeItem">The pm lanravan theme item.</param>
    /// <param name="pmAllPowerResult">The pm all power result.</param>
    /// <param name="pmMultiDocDefChanged">The pm multi doc def changed.</param>
    /// <returns></returns>
    private async Task<string> InitNewMultiDocAsync(CalvoVia.Themes.LanravanThemeItem pmLanravanThemeItem, AllPowerResult pmAllPowerResult, PresMultiDocDef pmMultiDocDefChanged)
    {
        // Any exception is logged and its message is returned as the method's string result
        // instead of being thrown, so callers get text back on both the success and the failure
        // path.
        try
        {
            // A null MultiDocDef means the result is not yet split into several documents, so the
            // whole result list is built from clones; otherwise the documents already on screen
            // are reused.
            if (pmAllPowerResult.MultiDocDef == null)
            {
                List<AllPowerResult> results = new List<AllPowerResult>();
                // The definition is cloned so that later edits to the changed definition object do
                // not reach into the stored result.
                pmAllPowerResult.MultiDocDef = pmMultiDocDefChanged.Clone();
                int nrDocs = GetNrResultViewControlsFromDocStyle((PresMultiDocDef.EMultiDocStyle)pmMultiDocDefChanged.MultiDocStyle);

                // The bound is inclusive, so nrDocs + 1 clones are added: with a style that maps
                // to 3 result view controls, the list gets 4 entries, all copies of the same
                // result.
                for (int i = 0; i <= nrDocs; i++)
                {
                    results.Add(pmAllPowerResult.Clone());
                }

                // Token is passed through so the busy-indicator cancel button, which cancels _cts,
                // can stop the initialisation.
                return await InitMultiDocAsync(pmLanravanThemeItem.Type, results, Token);
            }
            else
            {
                // The old document count is read before the definition is overwritten, because
                // after the next line NrMultiDocs reflects the new definition.
                int oldCount = pmAllPowerResult.MultiDocDef.NrMultiDocs;
                pmAllPowerResult.MultiDocDef = pmMultiDocDefChanged.Clone();

                // The current on-screen results come first so that documents the user already has
                // keep their state; the passed result is then put in front at index 0.
                List<AllPowerResult> results = GetAllActualAllPowerResults();
                results.Insert(0, pmAllPowerResult.Clone());

                // count of new MultiResults
                int nrDocs = GetNrResultViewControlsFromDocStyle((PresMultiDocDef.EMultiDocStyle)pmMultiDocDefChanged.MultiDocStyle);
                // Only the missing documents are appended: with oldCount 2 and nrDocs 4, i runs 3
                // and 4, adding two clones. When nrDocs is not above oldCount nothing is added,
                // and the existing results are not trimmed here.
                for (int i = oldCount + 1; i <= nrDocs; i++)
                {
                    results.Add(pmAllPowerResult.Clone());
                }

                return await InitMultiDocAsync(pmLanravanThemeItem.Type, results, Token);
            }
        }
        catch (Exception e)
        {
            Logger.Log(e);
            return e.Message;
        }
    }

    /// <summary>
    /// Gets all actual all power results.
    /// </summary>
    /// <returns></returns>
    public List<AllPowerResult> GetAllActualAllPowerResults()
    {
        // Returns an empty list, never null, when the result area has no content or its content is
        // not a Grid.
        List<AllPowerResult> allPowerResults = new List<AllPowerResult>();
        if (CtlResult.Content != null)
        {
            Grid mainGrid = CtlResult.Content as Grid;
            if (mainGrid != null && mainGrid.Children.Count >= 1)
            {
                // Only direct children of the grid are examined, in their Children order; children
                // that are not ResultViewControl, such as splitters or decoration, are skipped, so
                // the result count can be lower than the child count.
                foreach (object child in mainGrid.Children)
                {
                    ResultViewControl resultViewControl = child as ResultViewControl;
                    if (resultViewControl != null)
                    {
                        allPowerResults.Add(resultViewControl.ActualAllPowerResult);
                    }
                }
            }
        }
        return allPowerResults;
    }

    /// <summary>
    /// Handles the OnClick event of the BusyIndicatorCancelButton control.
    /// </summary>
    /// <param name="pmSender">The pm sender.</param>
    /// <param name="pmE">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void BusyIndicatorCancelButton_OnClick(object pmSender, RoutedEventArgs pmE)
    {
        // Cancellation runs on the thread pool so that token callbacks registered on _cts do not
        // execute on the click handler's thread.
        Task.Run(() => { _cts.Cancel(); });
        // The busy indicator is hidden at once through _dispatcher, without waiting for the
        // cancelled work to finish.
        _dispatcher.Run(() => { DocumentBusyIndicator.IsBusy = false; });
    }

    /// <summary>
    /// Fill multi doc
    /// </summary>
    /// <param name="starObjIn"></param>
    public void FillMultiDoc(IStarObj starObjIn)
    {
        // Copies the definition and refreshes the datasets of existing documents; no star objects
        // are created or removed here.
        IStarObj srcStarObj = starObjIn;
        if (srcStarObj.MultiDocDef != null)
        {
            multiStarObj.MultiDocDef = srcStarObj.MultiDocDef;
        }
        // Results are matched to documents by position: result i fills
        // multiStarObj.MultiStarDocs[i], so both lists must be in the same order.
        List<AllPowerResult> multiResults = srcStarObj.MultiResults;
        if (multiResults != null)
        {
            for (int loop1 = 0; loop1 < multiResults.Count; loop1++)
            {
                var apw = multiResults[loop1];
                // Results whose server call did not succeed are skipped, leaving that document's
                // current data in place.
                if (apw.ServerResult == CalvoVia.Project.EServerResult.SrvrResultOk)
                {
                    // A result list longer than MultiStarDocs makes the index go out of range;
                    // that exception, like any other from FillDataset, is logged and the loop
                    // moves on to the next result.
                    try
                    {
                        if (multiStarObj.MultiStarDocs[loop1].LanravanObj != null)
                        {
                            StarMainPageDocPanel.WcfServerFunctions.FillDataset(multiStarObj.MultiStarDocs[loop1].LanravanObj, apw);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log("AnzahlDocsnichtok");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds all multi doc.
    /// </summary>
    /// <param name="starObjIn">The star object in.</param>
    public void BuildAllMultiDoc(IStarObj starObjIn)
    {
        // The lock on this serialises the rebuild with any other code that locks this control
        // while rebuilding.
        lock (this)
        {
            if (multiStarObj.MultiStarDocs != null)
            {
                for (int i = 0; i < multiStarObj.MultiStarDocs.Count; i++)
                {
                    // Each document is rebuilt through the control stored as its original element;
                    // documents whose element is not an IStarObj are skipped.
                    IStarObj PresObj = multiStarObj.MultiStarDocs[i].GetSilverlightControlOriginalFe() as IStarObj;
                    if (PresObj != null)
                    {
                        // False is passed through to BuildControl for every document alike.
                        PresObj.BuildControl(false);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the page objects and slicer panel wo build.
    /// </summary>
    /// <param name="starObjIn">The CTL star obj.</param>
    public void AddPageObjectsAndSlicerPanelWoBuild(IStarObj starObjIn)
    {
        #region Init rtGrid

        // i there are old elements remove them
        if (rtGridMultiView != null)
        {
            // Clearing first lets this method run repeatedly without adding the same panels to the
            // grid twice.
            rtGridMultiView.Children.Clear();
        }

        #endregion
        // The multi path is taken only when the shared multi object exists and has its document
        // list; in that case starObjIn is used only to choose the active document.
        if (multiStarObj != null && multiStarObj.MultiStarDocs != null)
        {
            AddPageObjectsAndSlicerPanelWoBuildMulti(multiStarObj);
            SetActualSingleAllPowerGrid(starObjIn);
        }
        else
        {
            // Single-document fallback: only the passed star object's panel is added.
            AddPageObjects(starObjIn);
            ShowSlicerPanel(starObjIn);
        }
    }

    /// <summary>
    /// inside multi
    /// </summary>
    /// <param name="starObjIn"></param>
    private void AddPageObjectsAndSlicerPanelWoBuildMulti(IStarObj starObjIn)
    {
        // Walks the documents in list order, so panels are added to rtGridMultiView in the same
        // order as MultiStarDocs.
        List<IStarObj> multiStarDocs = starObjIn.MultiStarDocs;
        for (int loop1 = 0; loop1 < multiStarDocs.Count; loop1++)
        {
            AddPageObjects(multiStarDocs[loop1]);
            ShowSlicerPanel(multiStarDocs[loop1]);
        }
    }

    /// <summary>
    /// Shows the slicer panel.
    /// </summary>
    /// <param name="starObjIn">The star obj in.</param>
    public void ShowSlicerPanel(IStarObj starObjIn)
    {
        // Looks up the entry for the star object and reads the synchronised dimension ids from the
        // multi definition; nothing is changed on screen here.
        if (starObjIn != null)
        {
            SingleDocPanelAndStarObj singleDocPanelAndStarObj = FindSingleDocPanelAndStarObj(starObjIn);
            if (singleDocPanelAndStarObj != null && singleDocPanelAndStarObj.DocPanelSingle != null)
            {
                if (multiStarObj != null && multiStarObj.MultiDocDef != null)
                {
                    List<string> syncDims = multiStarObj.MultiDocDef.SyncDimIds;
                }
            }
        }
    }

    /// <summary>
    /// Sets the actual single all power grid.
    /// </summary>
    /// <param name="allPowerControlIdIn">The all power control id in.</param>
    /// <param name="activeIn">If set to <c>true</c> [active in].</param>
    internal void SetActualSingleAllPowerGrid(string allPowerControlIdIn, bool activeIn)
    {
        // Active-state handling only applies when there is more than one document; with a single
        // entry nothing is changed.
        if (SingleDocPanelAndStarObjList.Count > 1)
        {
            // Only the first entry whose ResId equals the id is updated, and the loop stops there.
            // Other entries keep their state, so turning one on here does not turn the rest off.
            foreach (SingleDocPanelAndStarObj singleDocPanelAndStarObj in SingleDocPanelAndStarObjList)
            {
                if (singleDocPanelAndStarObj.SingleStarObj.ResId.Equals(allPowerControlIdIn))
                {
                    // Activating also shows the toolbar; deactivating only clears the panel's
                    // active display and leaves the toolbar as it is.
                    if (activeIn)
                    {
                        singleDocPanelAndStarObj.IsActual = true;

                        if (SingleDocPanelAndStarObjList.Count > 1)
                        {
                            singleDocPanelAndStarObj.DocPanelSingle.SetActualInfos(true);
                            SetToolbarVisibility(true);
                        }
                    }
                    else
                    {
                        singleDocPanelAndStarObj.IsActual = false;

                        singleDocPanelAndStarObj.DocPanelSingle.SetActualInfos(false);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Gets the count active single doc panel and star obj list.
    /// </summary>
    internal int CountActiveSingleDocPanelAndStarObjList
    {
        get
        {
            // Counts entries whose IsActual is true; can be 0 or more than 1, because the string
            // overload of SetActualSingleAllPowerGrid never clears the other entries.
            return SingleDocPanelAndStarObjList.Sum(obj => obj.IsActual == true ? 1 : 0);
        }
    }

    /// <summary>
    /// Sets the actual single all power grid.
    /// </summary>
    /// <param name="starObjIn">The CTL star obj.</param>
    internal void SetActualSingleAllPowerGrid(IStarObj starObjIn)
    {
        // Requires more than one entry and a non-null star object; otherwise the active state
        // stays as it is.
        if (SingleDocPanelAndStarObjList.Count > 1 && starObjIn != null)
        {
            // When the passed object is the multi container itself, the first entry becomes active
            // without clearing any other entry.
            if (starObjIn.LanravanObj is IMultiObj)
            {
                // first element
                ISingleDocPanelAndStarObj ctlObj = SingleDocPanelAndStarObjList[0];
                ctlObj.IsActual = true;
                ctlObj.DocPanelSingle.SetActualInfos(true);
                SetToolbarVisibility(true);
            }
            else
            {
                // Otherwise every entry is updated: entries matching the star object by
                // StarObjEquals become active and all others are deactivated, so exactly the
                // matching ones stay marked.
                foreach (SingleDocPanelAndStarObj singleDocPanelAndStarObj in SingleDocPanelAndStarObjList)
                {
                    if (singleDocPanelAndStarObj.SingleStarObj.StarObjEquals(starObjIn))
                    {
                        singleDocPanelAndStarObj.IsActual = true;

                        if (SingleDocPanelAndStarObjList.Count > 1)
                        {
                            singleDocPanelAndStarObj.DocPanelSingle.SetActualInfos(true);
                            SetToolbarVisibility(true);
                        }
                    }
                    else
                    {
                        singleDocPanelAndStarObj.IsActual = false;

                        singleDocPanelAndStarObj.DocPanelSingle.SetActualInfos(false);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the page objects.
    /// </summary>
    /// <param name="starObjIn">The star obj in.</param>
    private void AddPageObjects(IStarObj starObjIn)
    {
        // Adds nothing unless the star object has an entry with a panel and rtGridMultiView
        // exists.
        Logger.Log("+++ DOCPANEL +++ A 2 AddPageObjects ");
        if (starObjIn != null)
        {
            // The entry is found with StarObjEquals, so a star object that was never registered in
            // SingleDocPanelAndStarObjList adds no panel.
            SingleDocPanelAndStarObj singleDocPanelAndStarObj = FindSingleDocPanelAndStarObj(starObjIn);
            if (singleDocPanelAndStarObj != null)
            {
                IDocumentViewControl presDocumentPanel = singleDocPanelAndStarObj.DocPanelSingle;
                if (presDocumentPanel != null)
                {
                    try
                    {
                        // The panel is added through an as-cast to DocumentViewControl. Any
                        // exception from Add is logged by message only and not rethrown, so the
                        // remaining documents are still placed.
                        if (rtGridMultiView != null)
                        {
                            rtGridMultiView.Children.Add(presDocumentPanel as DocumentViewControl);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log(e.Message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the single doc panel and star obj.
    /// </summary>
    /// <param name="starObjIn">The star obj in.</param>
    internal SingleDocPanelAndStarObj FindSingleDocPanelAndStarObj(IStarObj starObjIn)
    {
        // Returns the first entry whose star object satisfies StarObjEquals, or null for null
        // input or no match. Every list element must be a SingleDocPanelAndStarObj, because the
        // foreach variable casts each item to that type.
        SingleDocPanelAndStarObj foundTuple = null;
        if (starObjIn != null)
        {
            foreach (SingleDocPanelAndStarObj singleDocPanelAndStarObj in SingleDocPanelAndStarObjList)
            {
                if (singleDocPanelAndStarObj.SingleStarObj.StarObjEquals(starObjIn))
                {
                    foundTuple = singleDocPanelAndStarObj;
                    break;
                }
            }
        }
        return foundTuple;
    }

    /// <summary>
    /// Adds the changed slicer to CTL history.
    /// </summary>
    /// <param name="starObj">The star obj.</param>
    public void AddChangedSlicersToHistory(IStarObj starObj)
    {
        // Records a history entry tagged as a slicer-filter change, then makes the toolbar
        // recompute its history buttons now that the entry exists.
        StarNavigationUtilities.AddHistory(starObj, ERecalcStarAllPower.CHANGEDFORSLICERFILTERING);
        CtlToolBar.SetHistoryButtonsVisibility();
    }

    /// <summary>
    /// Adds the history for multi doc def changed.
    /// </summary>
    /// <param name="allPowerResult">allPowerResult.</param>
    public void AddHistoryForMultiDocDefChanged(AllPowerResult allPowerResult)
    {
        // Does nothing when no star object is found for the document.
        IStarObj actualStarObj = GetStarObjectForDocument(false);
        if (actualStarObj != null)
        {
            // The definition is deep-copied through Protobuf and the star object's MultiDocDef is
            // set to that copy.
            if (allPowerResult.MultiDocDef != null)
            {
                actualStarObj.LanravanObj.AllPowerData.MultiDocDef = ProtobufHelper.Clone(allPowerResult.MultiDocDef);
                actualStarObj.MultiDocDef = actualStarObj.LanravanObj.AllPowerData.MultiDocDef;
            }

            // AllPowerData is then replaced by a clone of the whole result, so the star object's
            // MultiDocDef keeps pointing at the Protobuf copy made above, not at the definition
            // inside the new AllPowerData. TempDataSource must be non-null here.
            actualStarObj.LanravanObj.AllPowerData = allPowerResult.Clone();
            actualStarObj.LanravanObj.DataSource = allPowerResult.TempDataSource.Clone();
            // Marks the object as changed before the history entry is taken, so the entry is
            // recorded with HasChanged set.
            actualStarObj.LanravanObj.HasChanged = true;
            StarNavigationUtilities.AddHistory(actualStarObj, ERecalcStarAllPower.MULTISTARDOCCONFIRM);
            CtlToolBar.SetHistoryButtonsVisibility();
        }
    }

    /// <summary>
    /// Init star obj in the end of existing code (wo ToolBarLoaded)
    /// </summary>
    /// <param name="starObjIn"></param>
    internal void InitStarObjEnd(IStarObj starObjIn)
    {
        // End initialisation is only needed when the star object carries a list of documents; for
        // single documents this call does nothing.
        if (starObjIn.MultiStarDocs != null)
        {
            InitMultiDocEnd(starObjIn);
        }
    }

    /// <summary>
    /// In the end of Multido init silverlilght
    /// </summary>
    /// <param name="starObjIn"></param>
    internal void InitMultiDocEnd(IStarObj starObjIn)
    {
        #region Get MulitObj with InitializeByDefinition

        IStarObj srcStarObj = starObjIn;
        // The shared multi object is fetched lazily and then kept in the field for later calls.
        if (multiStarObj == null)
        {
            multiStarObj = GetMultiStarObj(false);
        }
        if (multiStarObj != null)
        {
            multiStarObj.MultiDocDef = srcStarObj.MultiDocDef;
            List<AllPowerResult> multiResults = srcStarObj.MultiResults;
            // An empty list is created so that the later Add calls and the pruning step can rely
            // on MultiStarDocs being non-null.
            if (multiStarObj.MultiStarDocs == null)
            {
                multiStarObj.MultiStarDocs = new List<IStarObj>();
            }
            if (multiResults != null)
            {
                // The definition is also put on the container object, and the container is typed
                // as a multi-document object so later code can tell it apart from the single
                // documents.
                IMultiObj multiObj = multiStarObj.LanravanObj as IMultiObj;
                if (multiObj != null)
                {
                    multiObj.MultiDocDef = srcStarObj.MultiDocDef;
                    multiStarObj.MultiDocDef = multiObj.MultiDocDef;
                    if (multiObj.MultiDocDef != null)
                    {
                        int nrDocs = multiObj.MultiDocDef.MultiDocStyle;
                    }
                    multiObj.ObjectType = CalvoVia.Controls.PresBaseObj.EObjectType.MULTIDOCOBJECT;
                }

                // On the first call the entry list is created; on later calls entries whose ResId
                // is not in the new results are removed first, so that only surviving documents
                // are reused below.
                if (SingleDocPanelAndStarObjList == null)
                {
                    SingleDocPanelAndStarObjList = new List<ISingleDocPanelAndStarObj>();
                }
                else
                {
                    RemoveNotUsedSingleDocPanelAndStarObj(multiResults);
                }

                // hasActual becomes true only when a newly created entry at result index 0 is
                // marked active; reused entries do not count.
                bool hasActual = false;
                for (int loop1 = 0; loop1 < multiResults.Count; loop1++)
                {
                    var apw = multiResults[loop1];
                    if (apw.ServerResult == CalvoVia.Project.EServerResult.SrvrResultOk)
                    {
                        SingleDocPanelAndStarObj singleDocPanelAndStarObj;
                        // Reuses an existing star object with the same ResId, so a document
                        // already on screen is not rebuilt and does not get a second entry.
                        IStarObj starObj = FindOldStarObj(apw, multiStarObj, out singleDocPanelAndStarObj);
                        string resId = "";
                        if (apw.ActiveAllPowerControlID != null)
                        {
                            resId = apw.ActiveAllPowerControlID;
                        }
                        if (starObj == null)
                        {
                            // The builder is run on the thread pool and its Result is read, which
                            // blocks this thread until the build finishes; a failed build surfaces
                            // there as an AggregateException.
                            var taskObj = Task.Run(async () => await _objBuilder.BuildAllPowerObjectSingle(resId, CalvoVia.Controls.PresBaseObj.EObjectType.STARDOCOBJECT, starObjIn.ThemeItem, null, false, true));
                            {
                                if (taskObj.IsFaulted && taskObj.Exception != null)
                                {
                                    throw taskObj.Exception;
                                }
                            }
                            starObj = taskObj.Result;

                            IStarLightLanravanObj LanravanObj = starObj.LanravanObj;
                            if (LanravanObj != null)
                            {
                                // Connection infos are set first, then the graph settings, then
                                // the control link, and finally the dataset is filled from the
                                // same result.
                                StarMainPageDocPanel.WcfConnector.OpenAllPowerObjectSetInfos(LanravanObj, apw);
                                IGraphObj gobj = LanravanObj.Graph;
                                if (gobj != null)
                                {
                                    // This runs before SetSilverlightControlOriginalFe below, so
                                    // the graph helper sees whatever element the builder attached,
                                    // not this control.
                                    OpenAllPowerObjectGraph(starObj, gobj, apw, LanravanObj);
                                }
                                starObj.SetSilverlightControlOriginalFe(this);

                                StarMainPageDocPanel.WcfServerFunctions.FillDataset(LanravanObj, apw);

                            }
                            if (SingleDocPanelAndStarObjList != null)
                            {
                                SingleDocPanelAndStarObj singleDocPanelAndStarObjNew = new SingleDocPanelAndStarObj();
                                // Every new entry uses this control as its panel, and SetInfos
                                // below also passes this control as the parent.
                                singleDocPanelAndStarObjNew.DocPanelSingle = this;
                                starObj.ResId = apw.ActiveAllPowerControlID;
                                singleDocPanelAndStarObjNew.SingleStarObj = starObj;
                                // Activity depends on the result index, not the entry index: with
                                // results [failed, ok, ok], index 0 is skipped, no new entry is
                                // marked active, and the fallback below activates the first list
                                // entry.
                                bool isActualIn = loop1 == 0; // first Dropped is main
                                singleDocPanelAndStarObjNew.IsActual = isActualIn;
                                if (hasActual == false)
                                {
                                    if (isActualIn)
                                    {
                                        hasActual = true;
                                    }
                                }
                                singleDocPanelAndStarObjNew.DocPanelSingle.SetActualInfos(isActualIn);

                                SingleDocPanelAndStarObjList.Add(singleDocPanelAndStarObjNew);
                                singleDocPanelAndStarObjNew.DocPanelSingle.SetInfos(this, UsedDocPanelCalculation, StarMainPageDocPanel, StarMainPageDocPanel.WcfServerFunctions, singleDocPanelAndStarObjNew.SingleStarObj);
                            }
                            // Only newly built objects are appended, so MultiStarDocs order
                            // follows result order only for documents created in this pass.
                            multiStarObj.MultiStarDocs.Add(starObj);
                        }
                    }
                }
                // Guarantees that at least the first entry is shown as active when no new entry
                // took that role. Because reused entries are not checked, this can add a second
                // active entry.
                if (hasActual == false && this.SingleDocPanelAndStarObjList != null && this.SingleDocPanelAndStarObjList.Count > 0 && this.SingleDocPanelAndStarObjList[0].DocPanelSingle != null)
                {
                    this.SingleDocPanelAndStarObjList[0].IsActual = true;
                    this.SingleDocPanelAndStarObjList[0].DocPanelSingle.SetActualInfos(true);
                }
            }
        }
        #endregion
        // The toolbar is shown at the end even when the multi object could not be obtained.
        SetToolbarVisibility(true);
    }

    #region Zeichnunge Siehe siehe wp_GrafikMultiDoc_x

    /// <summary>
    /// Set through SetInfos; in InitMultiDocEnd every entry passes this control, so the panel
    /// becomes its own parent.
    /// </summary>
    public IDocumentViewControl ParentDocumentPanel { get; set; }

    /// <summary>
    /// Only call if Multi
    /// </summary>
    /// <param name="parentDocumentPanelIn"></param>
    /// <param name="starMainPageIn"></param>
    /// <param name="wcfServerFunctionsIn"></param>
    /// <param name="starObjIn"></param>
    public void SetInfos(IDocumentViewControl parentDocumentPanelIn, IDocPanelCalculation usedDocPanelCalculationIn, IStarMainPage starMainPageIn, IWcfServerFunctions wcfServerFunctionsIn, IStarObj starObjIn)
    {
        // Null arguments keep the previous values, so callers can update only some of the links.
        if (parentDocumentPanelIn != null)
        {
            ParentDocumentPanel = parentDocumentPanelIn;
        }
        if (starMainPageIn != null)
        {
            _starMainPage = starMainPageIn;
        }
        if (wcfServerFunctionsIn != null)
        {
            wcfServerFunctions = wcfServerFunctionsIn;
        }
        if (starObjIn != null)
        {
            _currentStarObj = starObjIn;
        }
        // The calculation is always replaced. When none is given, a new one is built from
        // wcfServerFunctions, which is assigned just above, so this line must stay after that
        // assignment.
        UsedDocPanelCalculation = usedDocPanelCalculationIn ?? new DocPanelCalculation(wcfServerFunctions, this);
    }

    /// <summary>
    /// Removes the not used single doc panel and star obj.
    /// </summary>
    /// <param name="results">The results.</param>
    private void RemoveNotUsedSingleDocPanelAndStarObj(List<AllPowerResult> results)
    {
        if (multiStarObj != null)
        {
            // With no documents left there is nothing to match, so every entry is dropped.
            if (multiStarObj.MultiStarDocs == null || multiStarObj.MultiStarDocs.Count == 0)
            {
                SingleDocPanelAndStarObjList.Clear();
                return;
            }
            //remove
            List<string> idsToRemove = new List<string>();
            // First pass only collects ids and removes entries from SingleDocPanelAndStarObjList,
            // because removing from MultiStarDocs while enumerating it would throw an
            // InvalidOperationException.
            foreach (IStarObj starObj in multiStarObj.MultiStarDocs)
            {
                bool found = false;
                foreach (AllPowerResult result in results)
                {
                    // A document is kept when some result's ActiveAllPowerControlID equals its
                    // ResId. Empty ids never match, so documents without a ResId are never kept by
                    // a match, yet they are also never removed below.
                    if (!string.IsNullOrEmpty(result.ActiveAllPowerControlID) && !string.IsNullOrEmpty(starObj.ResId) && starObj.ResId.Equals(result.ActiveAllPowerControlID))
                    {
                        found = true;
                        break;
                    }
                }

                if (found == false)
                {
                    if (starObj != null && !string.IsNullOrEmpty(starObj.ResId))
                    {
                        // The entry is removed inside the foreach, which is only possible because
                        // the break right after it ends the enumeration.
                        foreach (SingleDocPanelAndStarObj singleDocPanelAndStarObj in SingleDocPanelAndStarObjList)
                        {
                            if (singleDocPanelAndStarObj.SingleStarObj != null && !string.IsNullOrEmpty(singleDocPanelAndStarObj.SingleStarObj.ResId) && singleDocPanelAndStarObj.SingleStarObj.ResId.Equals(starObj.ResId))
                            {
                                // Ids are collected only for documents that have an entry, so a
                                // document without an entry stays in MultiStarDocs.
                                idsToRemove.Add(starObj.ResId);
                                SingleDocPanelAndStarObjList.Remove(singleDocPanelAndStarObj);
                                break;
                            }
                        }
                    }
                }
            }
            // remove starDocs
            foreach (string removeResId in idsToRemove)
            {
                // Second pass removes the first document with each collected id. Example:
                // documents A, B, C and results A, C lead to B being removed from both lists.
                for (int loop = 0; loop < multiStarObj.MultiStarDocs.Count; loop++)
                {
                    IStarObj starObj = multiStarObj.MultiStarDocs[loop];
                    if (starObj != null && !string.IsNullOrEmpty(starObj.ResId) && starObj.ResId.Equals(removeResId))
                    {
                        multiStarObj.MultiStarDocs.RemoveAt(loop);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// in MultiDoc
    /// </summary>
    /// <param name="starObjIn"></param>
    /// <param name="gobj"></param>
    /// <param name="result"></param>
    /// <param name="starLightLanravanObj"></param>
    private void OpenAllPowerObjectGraph(IStarObj starObjIn, IGraphObj gobj, AllPowerResult result, IStarLightLanravanObj starLightLanravanObj)
    {
        // Copies the graph definition, cube id and block settings from the result onto the graph
        // object.
        gobj.GraphBaseObj.GraphDef = result.GraphDef;
        gobj.DataSource.CubeId = result.CubeID;
        gobj.BlockElementSettings = result.BlockElementSettings;
        // The dataset is also pushed into the control's current result, but only when the star
        // object's original element is a graphic view control.
        IGraphicViewControl graphObjOriginalFePresObj = starObjIn.GetSilverlightControlOriginalFe() as IGraphicViewControl;
        if (graphObjOriginalFePresObj != null)
        {
            graphObjOriginalFePresObj.ActualAllPowerResult.StarDataset = result.StarDataset;
        }
    }

    /// <summary>
    /// Finds the old star obj.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="starObjIn">The star obj in.</param>
    /// <returns></returns>
    private IStarObj FindOldStarObj(AllPowerResult result, IStarObj starObjIn, out SingleDocPanelAndStarObj foundSingleDocPanelAndStarObj)
    {
        IStarObj foundStarObj = null;
        foundSingleDocPanelAndStarObj = null;
        // An empty ActiveAllPowerControlID never matches, so such results always lead to a new
        // star object in InitMultiDocEnd.
        if (starObjIn != null && result != null && !string.IsNullOrEmpty(result.ActiveAllPowerControlID))
        {
            foreach (IStarObj oldStarObj in starObjIn.MultiStarDocs)
            {
                if (!string.IsNullOrEmpty(oldStarObj.ResId) && oldStarObj.ResId.Equals(result.ActiveAllPowerControlID))
                {
                    foundStarObj = oldStarObj;
                    break;
                }
            }
            // The matching entry is looked up separately; the out value stays null when the star
            // object exists but has no entry. SingleDocPanelAndStarObjList must be non-null here.
            if (foundStarObj != null && !string.IsNullOrEmpty(foundStarObj.ResId))
            {
                foreach (SingleDocPanelAndStarObj singleDocPanelAndStarObj in SingleDocPanelAndStarObjList)
                {
                    if (singleDocPanelAndStarObj.SingleStarObj != null && !string.IsNullOrEmpty(singleDocPanelAndStarObj.SingleStarObj.ResId) && singleDocPanelAndStarObj.SingleStarObj.ResId.Equals(foundStarObj.ResId))
                    {
                        foundSingleDocPanelAndStarObj = singleDocPanelAndStarObj;
                        break;
                    }
                }
            }
        }
        return foundStarObj;
    }

    /// <summary>
    /// Gets the graph star object from res id.
    /// </summary>
    /// <param name="resIdIn">The res id in.</param>
    /// <param name="graphViewControlIn">The graph view control in.</param>
    /// <returns></returns>
    internal IStarObj GetStarObjFromResId(string resIdIn, out IGraphicViewControl graphViewControlIn)
    {
        IStarObj foundStarObj = null;
        graphViewControlIn = null;
        // Finds the first entry with the given ResId. The out value is null when the content view
        // is not a graphic view control; GetResultView must return a view for that id.
        if (!string.IsNullOrEmpty(resIdIn) && SingleDocPanelAndStarObjList != null && SingleDocPanelAndStarObjList.Count > 0)
        {
            foreach (ISingleDocPanelAndStarObj singleDocPanelAndStarObj in SingleDocPanelAndStarObjList)
            {
                if (singleDocPanelAndStarObj.SingleStarObj != null && !string.IsNullOrEmpty(singleDocPanelAndStarObj.SingleStarObj.ResId) && singleDocPanelAndStarObj.SingleStarObj.ResId.Equals(resIdIn))
                {
                    foundStarObj = singleDocPanelAndStarObj.SingleStarObj;
                    graphViewControlIn = singleDocPanelAndStarObj.DocPanelSingle.GetResultView(foundStarObj.ResId).ContentViewControl as IGraphicViewControl;

                    break;
                }
            }
        }
        return foundStarObj;
    }

    /// <summary>
    /// Gets the graph star object from res id.
    /// </summary>
    /// <param name="resIdIn">The res id in.</param>
    /// <param name="graphViewControlIn">The graph view control in.</param>
    /// <returns></returns>
    internal IStarObj GetStarObjFromResId(string resIdIn, out ITableViewControl graphViewControlIn)
    {
        IStarObj foundStarObj = null;
        graphViewControlIn = null;
        // Same lookup as the graphic overload, but the content view is cast to a table view
        // control instead.
        if (!string.IsNullOrEmpty(resIdIn) && SingleDocPanelAndStarObjList != null && SingleDocPanelAndStarObjList.Count > 0)
        {
            foreach (ISingleDocPanelAndStarObj singleDocPanelAndStarObj in SingleDocPanelAndStarObjList)
            {
                if (singleDocPanelAndStarObj.SingleStarObj != null && !string.IsNullOrEmpty(singleDocPanelAndStarObj.SingleStarObj.ResId) && singleDocPanelAndStarObj.SingleStarObj.ResId.Equals(resIdIn))
                {
                    foundStarObj = singleDocPanelAndStarObj.SingleStarObj;
                    graphViewControlIn = singleDocPanelAndStarObj.DocPanelSingle.GetResultView(foundStarObj.ResId).ContentViewControl as ITableViewControl;

                    break;
                }
            }
        }
        return foundStarObj;
    }

    /// <summary>
    /// Sets the unit title.
    /// </summary>
    /// <param name="actualAllPowerResult">The actual all power result.</param>
    /// <param name="tb">The tb.</param>
    internal void SetUnitTitle(AllPowerResult actualAllPowerResult, TextBlock tb)
    {
        // A missing or whitespace-only unit title hides the block before any definition is
        // checked; StarDataset itself must be non-null.
        if (actualAllPowerResult.StarDataset.UnitTitle == null || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.UnitTitle.Trim()))
        {
            tb.Visibility = Visibility.Collapsed;
            return;
        }

        // A graph definition takes precedence over a map definition; when neither is present the
        // block is left exactly as it was.
        PresGraphDef graphDef = actualAllPowerResult.GraphDef;
        if (graphDef != null)
        {
            if (graphDef.ShowUnitTitle == false || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.UnitTitle))
            {
                tb.Visibility = Visibility.Collapsed;
                return;
            }
            tb.Visibility = Visibility.Visible;
            // The background follows the definition's colour, and the alignment follows the
            // definition's own title alignment setting.
            tb.Background = StyleHelper.GetSolidColorBrushFromArgbColor(graphDef.BackGroundColor);
            tb.Text = actualAllPowerResult.StarDataset.UnitTitle;
            SetAlignment(tb, graphDef.AdditionalTitleTextHAlign);
        }
        else
        {
            CalvoVia.Controls.Map.PresMapDef mapDef = actualAllPowerResult.MapDef;
            if (mapDef != null)
            {
                if (mapDef.ShowUnitTitle == false || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.UnitTitle))
                {
                    tb.Visibility = Visibility.Collapsed;
                    return;
                }
                tb.Visibility = Visibility.Visible;
                tb.Background = StyleHelper.GetSolidColorBrushFromArgbColor(mapDef.BackGroundColor);
                tb.Text = actualAllPowerResult.StarDataset.UnitTitle;
                SetAlignment(tb, mapDef.AdditionalTitleTextHAlign);
            }
        }
    }

    /// <summary>
    /// Sets the options text.
    /// </summary>
    /// <param name="actualAllPowerResult">The actual all power result.</param>
    /// <param name="tb">The tb.</param>
    internal void SetOptionsText(AllPowerResult actualAllPowerResult, TextBlock tb)
    {
        // A missing or whitespace-only options title hides the block at once.
        if (actualAllPowerResult.StarDataset.OptionsTitle == null || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.OptionsTitle.Trim()))
        {
            tb.Visibility = Visibility.Collapsed;
            return;
        }

        // The definitions are checked in a fixed order: table, tacho, map, graph. The first one
        // present decides, even when it hides the text, so a table definition with ShowOptionsText
        // false hides the text although a graph definition may be present.
        var tableDef = actualAllPowerResult.TableDef;
        if (tableDef != null)
        {
            // Tables also hide the options text when they are shown as a data field.
            if (tableDef.ShowOptionsText == false || tableDef.ShowTableAsDataField || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.OptionsTitle))
            {
                tb.Visibility = Visibility.Collapsed;
                return;
            }

            tb.Visibility = Visibility.Visible;
            tb.Background = StyleHelper.GetSolidColorBrushFromArgbColor(tableDef.BackGroundColor);
            tb.Text = actualAllPowerResult.StarDataset.OptionsTitle;
            // Options text is always centred, whichever definition supplies the colour.
            SetAlignment(tb, CalvoVia.Appearance.PresAppearance.HAlign.HCENTER);
            return;
        }

        var tachoDef = actualAllPowerResult.TachoDef;
        if (tachoDef != null)
        {
            if (tachoDef.ShowOptionsText == false || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.OptionsTitle))
            {
                tb.Visibility = Visibility.Collapsed;
                return;
            }
            tb.Visibility = Visibility.Visible;
            tb.Background = StyleHelper.GetSolidColorBrushFromArgbColor(tachoDef.BackGroundColor);
            tb.Text = actualAllPowerResult.StarDataset.OptionsTitle;
            SetAlignment(tb, CalvoVia.Appearance.PresAppearance.HAlign.HCENTER);
            return;
        }

        CalvoVia.Controls.Map.PresMapDef mapDef = actualAllPowerResult.MapDef;
        if (mapDef != null)
        {
            if (mapDef.ShowOptionsText == false || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.OptionsTitle))
            {
                tb.Visibility = Visibility.Collapsed;
                return;
            }
            tb.Visibility = Visibility.Visible;
            tb.Background = StyleHelper.GetSolidColorBrushFromArgbColor(mapDef.BackGroundColor);
            tb.Text = actualAllPowerResult.StarDataset.OptionsTitle;
            SetAlignment(tb, CalvoVia.Appearance.PresAppearance.HAlign.HCENTER);
            return;
        }

        // Graph is the last fallback; when no definition is present at all, the block's visibility
        // and text are left unchanged.
        PresGraphDef graphDef = actualAllPowerResult.GraphDef;
        if (graphDef != null)
        {
            if (graphDef.ShowOptionsText == false || string.IsNullOrEmpty(actualAllPowerResult.StarDataset.OptionsTitle))
            {
                tb.Visibility = Visibility.Collapsed;
                return;
            }
            tb.Visibility = Visibility.Visible;
            tb.Background = StyleHelper.GetSolidColorBrushFromArgbColor(graphDef.BackGroundColor);
            tb.Text = actualAllPowerResult.StarDataset.OptionsTitle;
            SetAlignment(tb, CalvoVia.Appearance.PresAppearance.HAlign.HCENTER);
        }
    }
    #endregion
}
