/*
 * Builds and shows the pages of a loaded presentation project on the StarMainPage held in
 * rtStarMainPage. Loading wraps every page content in a StarPage, deserializes the layout page and
 * the matching start page, and falls back to another page when no start page matched. Showing a
 * page clears the canvas, builds the page's objects with the layout objects first, fills item
 * controls, menus and lanravan objects with dimension data, and places their elements on the
 * canvas or on a row/column grid. It then applies initial selections, check states, layout
 * visibility and the page-activated script. Server actions stay blocked and batched during the
 * build, then are released and run on the dispatcher. Almost all state lives on the shared main
 * page (ActPage, LayoutPage, JustLoadedPage, canvas, grid), so each step relies on earlier steps
 * having set it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using GalmeVo.WPF.CommonControls.Controls.LanravanComboTree;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonModels.PresModels;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.NativeControls;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using Syncfusion.Windows.Shared;
using CheckBox = GalmeVo.WPF.Presentation.NativeControls.CheckBox;
using RadioButton = GalmeVo.WPF.Presentation.NativeControls.RadioButton;

namespace GalmeVo.WPF.Presentation.MainPage;

public partial class BuildPage
{
    /// <summary>
    /// Main page this builder works on. Every method reads and writes its pages, canvas, grid,
    /// settings, scripts and server connector through this reference.
    /// </summary>
    private StarMainPage rtStarMainPage;

    /// <summary>
    /// Counter appended to the master id of each list dimension built in FillItemsWithElements. The
    /// first list becomes "List0", the next "List1", and so on for the life of this instance.
    /// </summary>
    private int lcManualDimCounter;

    /// <summary>
    /// Counter appended to the master id of a newly created favorites dimension in
    /// FillItemsWithFavoriteElements. It is kept apart from lcManualDimCounter.
    /// </summary>
    private int manualdimcounter;

    /// <summary>
    /// Only stores the main page. No pages exist until LoadLayoutAndStartPageAndOtherPages or
    /// LoadPages runs.
    /// </summary>
    public BuildPage(StarMainPage starMainPageIn)
    {
        rtStarMainPage = starMainPageIn;
    }

    /// <summary>
    /// Loads every page through LoadPages and makes sure a start page exists. If none was found and
    /// designer mode is enabled, it promotes a fallback page, tells the user and reloads the pages.
    /// If no fallback exists, it exits the application. It returns a localized message when no
    /// layout page was loaded, and an empty string otherwise.
    /// </summary>
    public async Task<string> LoadLayoutAndStartPageAndOtherPages(string loginStartPage, bool isFromAdhoc = false)
    {
        // Stays empty unless the layout page is missing at the end.
        string returnStatus = "";
        // When coming back from adhoc, the existing page list is kept. Otherwise the main page is
        // cleared, so LoadPages starts from an empty page list.
        if (!isFromAdhoc)
        {
            rtStarMainPage.Clear();
        }

        await LoadPages(loginStartPage);
        // A null StartPage means no page content matched the requested name, the configured start
        // page or the project start page during LoadPages.
        if (rtStarMainPage.StartPage == null)
        {
            string invalidstartPageName = "";
            // The fallback search only runs in designer mode. With designer mode not enabled,
            // nothing more happens here, and the caller only gets the layout message if that
            // applies.
            if (rtStarMainPage.StarSettings.DesignerMode != EDesignerMode.NotEnabled)
            {
                int index = 0;
                if (rtStarMainPage.PresProject != null)
                {
                    // The entry at index 0 is always skipped, as is any layout page (tested on the
                    // upper-cased name); the first remaining page wins. Example: PageNames [A,
                    // LAYOUT, B] skips A at 0 and LAYOUT at 1, so B at index 2 becomes the start
                    // page.
                    foreach (string pagename in rtStarMainPage.PresProject.PageNames)
                    {
                        if (index <= 0 || StarPageHelper.IsLayoutPage(pagename.ToUpper()))
                        {
                            index++;
                            continue;
                        }

                        // Takes whatever page was most recently deserialized and left in
                        // JustLoadedPage. Only its name is used, for the history entry in the
                        // non-adhoc branch.
                        PresPageS page = rtStarMainPage.JustLoadedPage;
                        if (isFromAdhoc)
                        {
                            // Restores the navigation history saved before switching to adhoc,
                            // empties that backup, and then opens the chosen page with the
                            // ShowAdHoc caller.
                            HistoryPresNavigator.HistoryElements = new List<HistoryElement>(HistoryPresNavigator.BackupForNavToAdhocAndBack);
                            HistoryPresNavigator.BackupForNavToAdhocAndBack.Clear();
                            await rtStarMainPage.SetPageAsync(pagename, EPageCaller.ShowAdHoc);
                        }
                        else
                        {
                            // AddToHistory returns text only when there is something to tell the
                            // user. A non-empty result is shown in a dialog before the build goes
                            // on.
                            string navigationValidStatus = HistoryPresNavigator.AddToHistory(page.PageName.Text);
                            if (!string.IsNullOrWhiteSpace(navigationValidStatus))
                            {
                                await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(navigationValidStatus);
                            }
                        }

                        // The fallback name goes into the settings and is remembered in
                        // invalidstartPageName, which later fills the {0} placeholder of the info
                        // message.
                        rtStarMainPage.StarSettings.StartPage = pagename;
                        invalidstartPageName = rtStarMainPage.StarSettings.StartPage;
                        PresHelper.WriteToDebug(index, 104, "LoadLayoutAndStartPageAndOtherPages");
                        // The main page is indexed with the position counted over PageNames. The
                        // same page becomes ActPage, and its name is written back as the project
                        // start page.
                        rtStarMainPage.StartPage = rtStarMainPage[index];
                        rtStarMainPage.ActPage = rtStarMainPage.StartPage;
                        rtStarMainPage.PresProject.StartPage = rtStarMainPage.ActPage.PageName.Text;
                        break;
                    }
                }

                // Reached only when a fallback was chosen. LoadPages runs again with the original
                // name; its last branch now matches the fallback through PresProject.StartPage,
                // which was just set.
                if (rtStarMainPage.StartPage != null && !string.IsNullOrEmpty(invalidstartPageName))
                {
                    string messageText = Localization.Localization.LocalizationFuncs.GetTs("StartNotFoundNewPage", "Startseite nicht gefunden! Wurde temporär auf Seite '{0}' gesetzt. Bitte auf gewünschter Seite unter 'Page' aktivieren!");
                    await rtStarMainPage.DialogService.ShowInfoDialogAsync(string.Format(messageText, invalidstartPageName), "OK", "LANRAVAN.starlight+", 500.0, 300.0);
                    await LoadPages(loginStartPage);
                }
                else
                {
                    // No usable page exists: the user is told, the busy indicator is cleared and
                    // the application is ended.
                    string localized = Localization.ResourceExtensions.GetLocalized("Startseite nicht gefunden!");
                    await rtStarMainPage.DialogService.ShowInfoDialogAsync(localized, "OK", "LANRAVAN.starlight+", 500.0, 300.0);
                    rtStarMainPage.ClearBusyIndicator("no source");
                    rtStarMainPage.ExitApplication(true);
                }
            }
        }

        // The missing-layout message is returned whatever the start-page outcome was, including
        // after a successful fallback.
        if (rtStarMainPage.LayoutPage == null)
        {
            returnStatus = Localization.ResourceExtensions.GetLocalized("Layoutseitenichtvorhanden");
        }

        return returnStatus;
    }

    /// <summary>
    /// Adds one StarPage per page content, in PageContents order. Only layout pages and start-page
    /// candidates get deserialized. The non-layout branches are tried in order: the configured
    /// start page equals pageNameIn (case-insensitive, not yet done); the content name equals
    /// pageNameIn exactly; the content name equals the project start page (case-insensitive, not
    /// yet done). Other pages keep a null PresPage.
    /// </summary>
    public async Task LoadPages(string pageNameIn)
    {
        int index = 0;
        if (rtStarMainPage.PresProject != null)
        {
            // Set only by the exact-name branch. It then blocks the first and fourth branches for
            // later contents. Example: order [Home, Sales], project start Home, pageNameIn Sales.
            // Home becomes start first, then Sales replaces it and sets the flag.
            bool startpagedone = false;
            foreach (PageContent pageContent in rtStarMainPage.PresProject.PageContents)
            {
                PresPageS? page = null;
                StarPage newStarPage = new StarPage(pageContent.PageName, pageContent.PageAlias);
                rtStarMainPage.Add(newStarPage);
                // IsLayoutPage is decided by the StarPage itself from the name and alias passed to
                // its constructor.
                if (newStarPage.IsLayoutPage)
                {
                    // The deserialized result comes back through the shared JustLoadedPage
                    // property (set in GetPageFromBytes), not as a return value. So it must be
                    // read right after the call.
                    await rtStarMainPage.CallGetSerializedPresPage(pageContent.PageName);
                    page = rtStarMainPage.JustLoadedPage;
                    if (page?.PageObjects != null)
                    {
                        foreach (PresBaseObj pageObject in page.PageObjects)
                        {
                            // The flag lets ActivatePageAndExecuteInitialEvents skip refilling
                            // layout item controls when a normal page is activated.
                            pageObject.isLayoutObject = true;
                        }

                        // LayoutPage is assigned only when the page has an object list. Otherwise
                        // the user gets the localized empty-layout message and LayoutPage stays as
                        // it was.
                        rtStarMainPage.LayoutPage = newStarPage;
                    }
                    else
                    {
                        string emptylayoutstring = Localization.ResourceExtensions.GetLocalized("Layoutpageleer");
                        await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(emptylayoutstring);
                    }
                }
                else if (!string.IsNullOrEmpty(rtStarMainPage.StarSettings.StartPage) && pageNameIn.ToUpper() == rtStarMainPage.StarSettings.StartPage.ToUpper() && !startpagedone)
                {
                    await rtStarMainPage.GetSerializedPresPageAsync(pageNameIn);
                    page = rtStarMainPage.JustLoadedPage;
                    string navigationValidStatus = HistoryPresNavigator.AddToHistory(page.PageName.Text);
                    if (!string.IsNullOrWhiteSpace(navigationValidStatus))
                    {
                        await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(navigationValidStatus);
                    }

                    rtStarMainPage.StartPage = newStarPage;
                    rtStarMainPage.ActPage = rtStarMainPage.StartPage;
                }
                else if (pageContent.PageName == pageNameIn)
                {
                    await rtStarMainPage.CallGetSerializedPresPage(pageContent.PageName);
                    page = rtStarMainPage.JustLoadedPage;
                    rtStarMainPage.StartPage = newStarPage;
                    rtStarMainPage.ActPage = rtStarMainPage.StartPage;
                    string navigationValidStatus = HistoryPresNavigator.AddToHistory(page.PageName.Text);
                    if (!string.IsNullOrWhiteSpace(navigationValidStatus))
                    {
                        await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(navigationValidStatus);
                    }

                    startpagedone = true;
                }
                else if (pageContent.PageName.ToUpper() == rtStarMainPage.PresProject.StartPage.ToUpper() && !startpagedone)
                {
                    await rtStarMainPage.CallGetSerializedPresPage(pageContent.PageName);
                    page = rtStarMainPage.JustLoadedPage;
                    if (page != null)
                    {
                        string navigationValidStatus = HistoryPresNavigator.AddToHistory(page.PageName.Text);
                        if (!string.IsNullOrWhiteSpace(navigationValidStatus))
                        {
                            await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(navigationValidStatus);
                        }
                    }

                    rtStarMainPage.StartPage = newStarPage;
                    rtStarMainPage.ActPage = rtStarMainPage.StartPage;
                }

                // Only pages loaded here get their PresPage. ShowOnePage logs an error and returns
                // for a page whose PresPage is still null.
                if (page != null)
                {
                    newStarPage.PresPage = page;
                }

                index++;
            }
        }
    }

    /// <summary>
    /// Makes newPage the visible page. It records history, clears the canvas, builds the page or
    /// just resets its background, carries the zoom over, fills data, places and activates objects,
    /// and finally sizes grid-based pages to the scroll viewer. A page without a PresPage is only
    /// logged.
    /// </summary>
    public async Task ShowOnePage(IStarPage newPage, EPageCaller caller, bool clear = false)
    {
        if (newPage.PresPage == null)
        {
            Logger.LogError("BuildPage.ShowOnePage (newPage.PresPage == null)");
            return;
        }

        Logger.LogDebug("START BuildPage.ShowOnePage page='" + newPage.PresPage.PageName.Text + "'");
        // These main-page flags mark that a full page build started from a set-page call is under
        // way.
        rtStarMainPage.CalledFromSetPage = true;
        rtStarMainPage.BuildCompletePageInProgress = true;
        string openPageText = Localization.ResourceExtensions.GetLocalized("OpenPage");
        rtStarMainPage.SetBusyIndicator(openPageText + newPage.PresPage.PageName.Text + " ...", true);
        // A page is rebuilt when it was never built, or whenever the caller is ShowFixed, even if
        // it was built before.
        bool newBuild = !newPage.Builded || caller == EPageCaller.ShowFixed;
        // History is only recorded when switching away from a different current page. Adhoc,
        // question-dialog and info-dialog callers never add entries.
        if (rtStarMainPage.ActPage != null && rtStarMainPage.ActPage != newPage && caller != EPageCaller.ShowAdHoc && caller != EPageCaller.ShowQuestionDialog && caller != EPageCaller.ShowInfoDialog)
        {
            string replaceHistory = HistoryPresNavigator.AddToHistory(newPage.PageName.Text);
            if (!string.IsNullOrWhiteSpace(replaceHistory))
            {
                await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(replaceHistory);
            }
        }

        // ActPage is still the outgoing page here. When it did not use grid info, grid and canvas
        // sizes are set to NaN so they size from content again.
        if (rtStarMainPage.Grid.Parent is ScrollViewer && !rtStarMainPage.ActPage.PresPage.UseGridInfo)
        {
            rtStarMainPage.Grid.Width = (rtStarMainPage.Canvas.Width = double.NaN);
            rtStarMainPage.Grid.Height = (rtStarMainPage.Canvas.Height = double.NaN);
        }

        rtStarMainPage.Canvas.Children.Clear();
        // Removes every handler currently attached to these two main-page events before the new
        // page's objects are built or shown.
        StaticEventHandlerCleaner.ClearEventInvocations(rtStarMainPage, "CallLanravanEtlJobFinished");
        StaticEventHandlerCleaner.ClearEventInvocations(rtStarMainPage, "LanravanEtlJobsAvailable");
        if (newBuild)
        {
            // The border is not created inside CreateNewPage. It is created below, after ActPage
            // points to the new page, if still missing.
            await CreateNewPage(newPage as StarPage, setBorder: false);
        }
        else
        {
            // An already built page keeps its objects; only its background is applied again.
            rtStarMainPage.SetPageBackGround(newPage as StarPage);
        }

        // The zoom factor is read from the outgoing page before ActPage changes, then copied onto
        // the new page.
        double zoomFactor = rtStarMainPage.ActPage.ZoomFactor;
        rtStarMainPage.ActPage = null;
        rtStarMainPage.ActPage = newPage;
        rtStarMainPage.ActPage.ZoomFactor = zoomFactor;
        rtStarMainPage.NoAnimationOneTime = false;
        if (newPage.GetPageBorder() == null)
        {
            rtStarMainPage.CreatePageBorder(newPage as StarPage);
        }

        // Data is filled only for a new build. Both the threading and the fetch-from-server
        // options are off on this path.
        await FillPageDataAndShowObjects(newBuild, doThread: false, getAllPowerFromServer: false);
        rtStarMainPage.InvokeActPageChanged();
        ScrollViewer? scrollViewer = rtStarMainPage.Grid.Parent as ScrollViewer;
        // Grid-based pages are sized to the visible viewport. The canvas is made a fixed 160
        // taller than the viewport, while the grid gets exactly its height.
        if (scrollViewer != null && rtStarMainPage.ActPage.PresPage.UseGridInfo)
        {
            rtStarMainPage.Grid.Width = (rtStarMainPage.Canvas.Width = scrollViewer.ActualWidth);
            rtStarMainPage.Grid.Height = scrollViewer.ActualHeight;
            rtStarMainPage.Canvas.Height = scrollViewer.ActualHeight + 160.0;
        }

        Logger.LogDebug("END BuildPage.ShowOnePage");
    }

    /// <summary>
    /// Gives the page a new Grid with the main page's mouse-move handler, then sets the background.
    /// The shared layout objects are created once, the page's own objects are built, and context
    /// menus and annotations are attached. An optional preload fills data at once. Any exception is
    /// logged and swallowed, which can leave the page partly built.
    /// </summary>
    private async Task CreateNewPage(StarPage newPage, bool setBorder, PresPageS? presPageForPreload = null)
    {
        try
        {
            newPage.PageGrid = new Grid();
            newPage.PageGrid.MouseMove += rtStarMainPage.PageGrid_MouseMove;
            if (setBorder)
            {
                rtStarMainPage.CreatePageBorder(newPage);
            }

            newPage.PageGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            newPage.PageGrid.VerticalAlignment = VerticalAlignment.Stretch;
            // The first-page-shown delegate, when set, is called with true on every new page
            // build.
            if (rtStarMainPage.firstpageshowndelegate != null)
            {
                rtStarMainPage.firstpageshowndelegate(true);
            }

            rtStarMainPage.SetPageBackGround(newPage);
            // A layout page with no objects yet is built once here. Later pages reuse those
            // objects instead of creating them again.
            if (rtStarMainPage.LayoutPage != null && rtStarMainPage.LayoutPage.Count == 0)
            {
                await CreatePageObjects(rtStarMainPage.LayoutPage as StarPage, rtStarMainPage.LayoutPage as StarPage, newPage, isLayoutPage: true);
            }

            // When the layout page itself is shown, its objects were built just above, so it is
            // not built a second time as a normal page.
            if (newPage != rtStarMainPage.LayoutPage)
            {
                await CreatePageObjects(newPage, newPage, newPage, isLayoutPage: false);
            }

            if (rtStarMainPage.LayoutPage != null)
            {
                rtStarMainPage.SetContextMenusAndAnnotations(rtStarMainPage.LayoutPage as StarPage);
            }

            rtStarMainPage.SetContextMenusAndAnnotations(newPage);
            if (presPageForPreload != null)
            {
                // The preload path clears Builded after the objects were created, so a later
                // ShowOnePage still treats the page as needing a new build and fills it again.
                newPage.Builded = false;
                await FillPageObjectsWithDataAndItems(presPageForPreload, presPageForPreload, doThread: true, getAllPowerFromServer: false);
            }
        }
        catch (Exception exception)
        {
            exception.WriteToDebug(414, "CreateNewPage");
        }
    }

    /// <summary>
    /// Builds the StarObjs for starPage's objects into destPage; mainPage names the page used for
    /// compatible-mode uids. In the default mode, uids are ObjectUid(source page) + ":" + owner.
    /// For layout objects the owner is the current page, giving e.g.
    /// "&lt;ObjectUid(LAYOUT)&gt;:Home" while Home is shown. Objects sharing a resource then get a
    /// MultipleLanravanObjIndex.
    /// </summary>
    public async Task CreatePageObjects(StarPage starPage, StarPage destPage, StarPage mainPage, bool isLayoutPage)
    {
        PresPageS? presPage = starPage.PresPage;
        // Default-mode uids are written only when the page is not built yet. Because the build
        // below also runs for the layout page every time, a layout page that is already built
        // keeps the uids from its first build.
        if (presPage != null && !starPage.Builded && !rtStarMainPage.PresProject.HandlePageControlsCompatibleToStarlight)
        {
            string pagenameIn = presPage.PageName.Text;
            if (isLayoutPage && rtStarMainPage?.LayoutPage?.PageName != null && rtStarMainPage.LayoutPage.PageName.Text.ToUpper() == presPage.PageName.Text.ToUpper())
            {
                pagenameIn = rtStarMainPage.ActPage.PageName.Text;
            }

            foreach (PresBaseObj pageObject in presPage.PageObjects)
            {
                pageObject.Uid = pageObject.ObjectUid(presPage.PageName.Text) + ":" + pagenameIn;
            }
        }

        // Unbuilt pages are built, and the layout page is rebuilt on every call regardless of its
        // Builded flag.
        if (!starPage.Builded || starPage == rtStarMainPage?.LayoutPage)
        {
            if (presPage != null)
            {
                // In compatible mode every object's uid is based on the main page name alone, with
                // no owner suffix. Layout and page objects then share the main page's naming.
                if (rtStarMainPage?.PresProject.HandlePageControlsCompatibleToStarlight ?? false)
                {
                    foreach (PresBaseObj pageObject2 in presPage.PageObjects)
                    {
                        if (mainPage != null && mainPage.PresPage != null && mainPage.PresPage.PageName != null)
                        {
                            pageObject2.Uid = pageObject2.ObjectUid(mainPage.PresPage.PageName.Text);
                        }
                    }
                }

                // destPage is emptied first, so repeated layout builds replace the objects instead
                // of stacking them.
                destPage.Clear();
                foreach (PresBaseObj pageObject3 in presPage.PageObjects)
                {
                    try
                    {
                        // Each object is created on its own; a failure is logged and the remaining
                        // objects are still built.
                        await rtStarMainPage.BuilderOfObjects.CreateStarObject(starPage, destPage, mainPage, isLayoutPage, presPage, pageObject3);
                    }
                    catch (Exception exception)
                    {
                        exception.WriteToDebug(486, "CreatePageObjects");
                    }
                }

                // For each lanravan object that shares a ResourceID with another, every other one
                // with that id gets the current counter, which then increases. Example with A and
                // B on one resource: A's pass sets B to 1, B's pass sets A to 2. A lone object
                // gets no index and leaves the counter as it is.
                int countForNo = 1;
                foreach (StarObj starObject in destPage)
                {
                    LanravanObjBaseObj presObj = starObject.PresObj as LanravanObjBaseObj;
                    bool resourceIdFound = false;
                    if (starObject.LanravanObj != null)
                    {
                        foreach (StarObj starObject2 in destPage)
                        {
                            if (starObject2.LanravanObj != null && starObject != starObject2)
                            {
                                LanravanObjBaseObj? lanravanObjBaseObj = starObject2.PresObj as LanravanObjBaseObj;
                                if (presObj?.ResourceID == lanravanObjBaseObj?.ResourceID)
                                {
                                    starObject2.PresObj.MultipleLanravanObjIndex = countForNo;
                                    resourceIdFound = true;
                                }
                            }
                        }
                    }

                    if (resourceIdFound)
                    {
                        countForNo++;
                    }
                }

                // Both flags are set so later calls skip the non-layout build.
                starPage.Builded = true;
                destPage.Builded = true;
            }
        }
    }

    /// <summary>
    /// Decompresses and deserializes a page and stores it in JustLoadedPage, which is how LoadPages
    /// picks up the result. Unless the bytes come from cache, compressed and uncompressed sizes are
    /// added both to the overall and to the page-only statistics. On failure it logs, starts a
    /// localized dialog and returns null, leaving JustLoadedPage unchanged.
    /// </summary>
    public PresPageS? GetPageFromBytes(byte[] prespagebinary, bool fromcache)
    {
        PresPageS? returnpage = null;
        try
        {
            returnpage = CompressAndSerializer.Deserialize<PresPageS>(prespagebinary, out var uncompressedBytes) as PresPageS;
            if (!fromcache)
            {
                rtStarMainPage.StatisticItems.UncompressedBytes += uncompressedBytes;
                rtStarMainPage.StatisticItems.CompressedBytes += prespagebinary.Length;
                rtStarMainPage.StatisticItems.UncompressedBytesPages += uncompressedBytes;
                rtStarMainPage.StatisticItems.CompressedBytesPages += prespagebinary.Length;
            }

            rtStarMainPage.JustLoadedPage = returnpage;
        }
        catch (Exception exception)
        {
            PresHelper.WriteToDebug(exception, 546, "GetPageFromBytes");
            string displaystring = Localization.ResourceExtensions.GetLocalized("NoPageRead");
            rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(displaystring);
        }

        return returnpage;
    }

    /// <summary>
    /// Sets BlockServerActions, so server actions raised while objects are filled are batched
    /// instead of sent. On a new build the layout objects are filled first, looked up against the
    /// current page in compatible mode, then the current page's objects. ShowPageControls then
    /// places everything and releases the block.
    /// </summary>
    private async Task FillPageDataAndShowObjects(bool newbuild, bool doThread, bool getAllPowerFromServer)
    {
        Logger.Log($"START FillPageDataAndShowObjects newbuild={newbuild}, BlockServerActions={rtStarMainPage.BuildActions.BlockServerActions}");
        rtStarMainPage.BuildActions.BlockServerActions = true;
        if (newbuild)
        {
            if (rtStarMainPage.LayoutPage != null)
            {
                await FillPageObjectsWithDataAndItems(rtStarMainPage.LayoutPage.PresPage, rtStarMainPage.ActPage.PresPage, doThread, getAllPowerFromServer);
            }

            if (rtStarMainPage.ActPage != null)
            {
                await FillPageObjectsWithDataAndItems(rtStarMainPage.ActPage.PresPage, rtStarMainPage.ActPage.PresPage, doThread, getAllPowerFromServer);
            }
        }

        await ShowPageControls(newbuild);
        Logger.Log($"END FillPageDataAndShowObjects newbuild={newbuild}, BlockServerActions={rtStarMainPage.BuildActions.BlockServerActions}");
    }

    /// <summary>
    /// Places the page's elements, runs the initial activation, then hands the release of the
    /// server-action block, the batch execution and the content-grid reveal to the dispatcher.
    /// Exceptions outside that delegate are logged and swallowed.
    /// </summary>
    private async Task ShowPageControls(bool newbuild)
    {
        try
        {
            Logger.Log("START BuildPage.ShowPageControls");
            AddPageObjects();
            await ExecuteInitial(newbuild);
            if (rtStarMainPage.BuildActions.BatchedServerActions.Count > 0)
            {
                getString(rtStarMainPage.BuildActions.BatchedServerActions);
            }

            // BlockServerActions is cleared only here, after AddPageObjects and ExecuteInitial
            // queued their actions. Everything they raised therefore runs together as one batch.
            rtStarMainPage.Dispatcher.Run(async delegate
            {
                rtStarMainPage.BuildActions.BlockServerActions = false;
                if (rtStarMainPage.BuildActions.BatchedServerActions?.Count > 0)
                {
                    try
                    {
                        // A batch failure is logged and shown to the user with its message and
                        // stack trace. The content grid is still revealed afterwards.
                        await rtStarMainPage.BuildActions.ExecuteAllBatchServerActionsAsync(false, "", "ShowPageControls2 " + rtStarMainPage.BuildActions.BatchedServerActions.Count);
                    }
                    catch (Exception ex2)
                    {
                        Logger.Log(ex2);
                        await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(ex2.Message + "\n" + ex2.StackTrace);
                        PresHelper.WriteToDebug(ex2, 627, "ShowPageControls");
                    }
                }

                // WaitOne blocks this delegate until ev is set. The event is handed to
                // ShowContentGridAfterBuild, the only code here that receives it.
                ManagedAutoResetEvent ev = new ManagedAutoResetEvent(initialState: false);
                rtStarMainPage.Dispatcher.Run(delegate
                {
                    rtStarMainPage.ShowContentGridAfterBuild(ev);
                });
                ev.WaitOne();
            });
            Logger.Log("END BuildPage.ShowPageControls");
        }
        catch (Exception exception)
        {
            exception.WriteToDebug(647, "ShowPageControls");
        }
    }

    /// <summary>
    /// Formats each batched action as "StarObj;ServerAction;Element;TargetName", with an empty
    /// element part when the action has no element. It returns null for a null or empty list.
    /// </summary>
    private string[]? getString(List<IStarServerAction>? batchedServerActionsIn)
    {
        string[]? returnStrings = null;
        if (batchedServerActionsIn != null && batchedServerActionsIn.Count > 0)
        {
            returnStrings = new string[batchedServerActionsIn.Count];
            for (int index = 0; index < batchedServerActionsIn.Count; index++)
            {
                IStarServerAction? action = batchedServerActionsIn[index];
                returnStrings[index] = string.Format("{0};{1};{2};{3}", action.StarObj, action.ServerAction, (action.ServerAction.Element != null) ? action.ServerAction.Element?.ToString() : "", action.ServerAction.TargetName);
            }
        }

        return returnStrings;
    }

    /// <summary>
    /// Runs the presentation-loaded script when a compiled assembly exists and marks the page as
    /// loaded. It then activates the layout page once and the current page each time. If the
    /// current element changed, it queues a refresh for every lanravan object. Finally it applies
    /// the layout objects' per-page visibility and enabled state.
    /// </summary>
    private async Task ExecuteInitial(bool newbuild)
    {
        Logger.Log("START BuildPage.ExecuteInitial");
        if (rtStarMainPage.BuildScripts.CompiledAssembly != null)
        {
            Logger.LogDebug("Check if RunPresentationLoaded");
            rtStarMainPage.BuildScripts.RunPresentationLoaded(rtStarMainPage.BuildScripts.CompiledAssembly);
            PresHelper.LoadedPages[rtStarMainPage.ActPage.PageName.Text] = true;
        }

        Logger.LogDebug(".> ActivatePageAndExecuteInitialEvents-Layout");
        // The layout page is activated only while its PresPage is not yet marked built; the flag
        // is set right after, so later pages skip this.
        if (rtStarMainPage.LayoutPage != null && rtStarMainPage.LayoutPage.PresPage != null && !rtStarMainPage.LayoutPage.PresPage.Builded)
        {
            // The layout activation is waited for synchronously, so its initial events are
            // complete before the current page is activated.
            ActivatePageAndExecuteInitialEvents(rtStarMainPage.LayoutPage as StarPage, newbuild, filllayout: true, isLayout: true).ConfigureAwait(continueOnCapturedContext: true).GetAwaiter()
                .GetResult();
            rtStarMainPage.LayoutPage.PresPage.Builded = true;
        }

        Logger.LogDebug("->ActivatePageAndExecuteInitialEvents-Page");
        await ActivatePageAndExecuteInitialEvents(rtStarMainPage.ActPage as StarPage, newbuild, filllayout: false, isLayout: false);
        // Each lanravan object gets a RefreshLanravanObject action with the GUI culture and number
        // format. Server actions are still blocked, so these are batched and run in
        // ShowPageControls.
        if (rtStarMainPage.ActPage.ActualElementChanged)
        {
            foreach (PresBaseObj pageObject in rtStarMainPage.ActPage.PresPage.PageObjects)
            {
                if (pageObject is LanravanObjBaseObj)
                {
                    // The uid must be present in the static StarObjectInfoList; it was registered
                    // when CreatePageObjects built the object.
                    StarObj starObject = StarMainPage.StarObjectInfoList[pageObject.Uid] as StarObj;
                    IStarLightLanravanObj lanravanObj = starObject.LanravanObj;
                    lanravanObj.FirtTimeActualElementsSet = false;
                    ServerAction sa = new ServerAction();
                    sa.LanguageGui = rtStarMainPage.StarSettings.Culture;
                    sa.CultureNumberFormat = rtStarMainPage.StarSettings.CultureForNumberDateFormat;
                    sa.ActionType = EActionType.RefreshLanravanObject;
                    sa.ObjectUid = lanravanObj.SessionObjectUid;
                    sa.TargetName = lanravanObj.Name;
                    rtStarMainPage.BuildActions.AddBatchedServerAction(sa, starObject);
                    rtStarMainPage.ActPage.ActualElementChanged = false;
                }
            }
        }

        // Per-page rules for layout objects. The start values are the object's Visible and
        // enabled; negative permissions force hidden or disabled. Then the first entry for the
        // current page overrides both. Example: Visible true and an entry for Home with Disabled
        // set leaves the object shown but disabled on Home. Objects without entries are left
        // untouched.
        if (rtStarMainPage.LayoutPage != null && rtStarMainPage.LayoutPage.PresPage != null)
        {
            foreach (PresBaseObj pageObject2 in rtStarMainPage.LayoutPage.PresPage.PageObjects)
            {
                try
                {
                    pageObject2.WriteToDebug(724, "ExecuteInitial");
                    if (pageObject2.ObjectPageVisibilitys == null)
                    {
                        continue;
                    }

                    bool enabled = true;
                    bool visible = pageObject2.Visible;
                    if (pageObject2.HasNegativePageVisibilityPermissions)
                    {
                        visible = false;
                    }

                    if (pageObject2.HasNegativePageDisablingPermissions)
                    {
                        enabled = false;
                    }

                    foreach (ObjectPageVisibility pageVisibility in pageObject2.ObjectPageVisibilitys)
                    {
                        if (pageVisibility.PageName == rtStarMainPage.ActPage.PageName.Text)
                        {
                            visible = !pageVisibility.Hidden;
                            enabled = !pageVisibility.Disabled;
                            break;
                        }
                    }

                    // A layout object whose uid was never registered is only logged.
                    if (StarMainPage.StarObjectInfoList.ContainsKey(pageObject2.Uid))
                    {
                        StarObj? starObject2 = StarMainPage.StarObjectInfoList[pageObject2.Uid] as StarObj;
                        if (visible)
                        {
                            starObject2.SilverlightControlWrappedFe.Visibility = Visibility.Visible;
                            starObject2.SilverlightControlWrappedFe.IsHitTestVisible = enabled;
                            if (starObject2.SilverlightControlWrappedFe != null && starObject2.SilverlightControlWrappedFe is Control)
                            {
                                (starObject2.SilverlightControlWrappedFe as Control).IsEnabled = enabled;
                            }

                            if (starObject2.SilverlightControlWrappedFe != null && starObject2.SilverlightControlWrappedFe is Control)
                            {
                                (starObject2.SilverlightControlWrappedFe as Control).IsEnabled = enabled;
                            }
                        }
                        else
                        {
                            // Hidden layout objects are collapsed and take no mouse input; their
                            // enabled state is left as it was.
                            starObject2.SilverlightControlWrappedFe.Visibility = Visibility.Collapsed;
                            starObject2.SilverlightControlWrappedFe.IsHitTestVisible = false;
                        }
                    }
                    else
                    {
                        Logger.Log($"{pageObject2.Text}.{pageObject2.Uid} NOT FOUND IN StarMainPage.StarObjectInfoList");
                    }
                }
                catch (Exception exception)
                {
                    exception.WriteToDebug(796, "ExecuteInitial");
                }
            }
        }

        Logger.Log("END BuildPage.ExecuteInitial");
    }

    /// <summary>
    /// Collects the StarObjs for the page, taking the layout page's objects when isLayout is set.
    /// The first pass, with all events blocked, prepares list, combo and menu controls. The second
    /// pass applies selections and check states, with events allowed only where the object asks for
    /// them. Last, it calls or defers the page-activated script and marks the page initiated.
    /// </summary>
    private async Task ActivatePageAndExecuteInitialEvents(StarPage spage, bool newbuild, bool filllayout, bool isLayout)
    {
        Logger.Log("START ActivatePageAndExecuteInitialEvents page=" + spage.PageName.Text + "'");
        spage.ActivatedCalled = false;
        List<IStarObj> stObjs = new List<IStarObj>();
        if (isLayout)
        {
            if (rtStarMainPage.LayoutPage != null)
            {
                foreach (PresBaseObj pageObject in rtStarMainPage.LayoutPage.PresPage.PageObjects)
                {
                    // Objects are located by their object and the page name; objects without a
                    // StarObj are skipped in both passes.
                    IStarObj starObj = StarMainPage.FindStarObj(pageObject, rtStarMainPage.LayoutPage.PageName);
                    if (starObj != null)
                    {
                        stObjs.Add(starObj);
                    }
                }
            }
        }
        else
        {
            foreach (PresBaseObj pageObject2 in spage.PresPage.PageObjects)
            {
                pageObject2.WriteToDebug(829, "ActivatePageAndExecuteInitialEvents");
                IStarObj starObj2 = StarMainPage.FindStarObj(pageObject2, spage.PageName);
                if (starObj2 != null)
                {
                    stObjs.Add(starObj2);
                }
            }
        }

        rtStarMainPage.BuildScripts.InitPageObjectsVBScript(spage);
        if (spage.PresPage != null)
        {
            // VB scripts are held back while either the page or the project says object scripts
            // need filled datasets during page init. The flag is cleared after the second pass.
            rtStarMainPage.BlockVBScripts = spage.PresPage.ObjectScriptsNeedFilledStarDatasetsOnPageInit || rtStarMainPage.PresProject.ObjectScriptsNeedFilledStarDatasetsOnPageInit;
            Logger.LogDebug($"ActivatePageAndExecuteInitialEvents BlockVBScripts = {rtStarMainPage.BlockVBScripts}");
        }

        StarMainPage.BlockAllEvents = true;
        foreach (StarObj item in stObjs)
        {
            item.PresObj.WriteToDebug(851, "ActivatePageAndExecuteInitialEvents");
            FrameworkElement fe = item.SilverlightControlWrappedFe;
            TreeBaseObj? treeBaseObj = item.PresObj as TreeBaseObj;
            // Menus only restore their element selections; nothing else in this pass applies to
            // them.
            if (item.PresObj is MenuBaseObj)
            {
                (fe as MenuObject)?.SetElementSelections();
                continue;
            }

            if (item.PresObj is ItemsBasisObj)
            {
                CheckedListBoxControl checkedListBoxControl = fe as CheckedListBoxControl;
                ItemsBasisObj? itemsBasisObj = item.PresObj as ItemsBasisObj;
                ItemsObj? itemsobj = item.ItemsObj as ItemsObj;
                // On a new build, a checked list box gets its elements and a CheckedListBox helper
                // for the object. For table-type dimensions it starts with nothing selected.
                if (checkedListBoxControl != null && newbuild)
                {
                    checkedListBoxControl.AddElements(itemsBasisObj.StarDim);
                    CheckedListBoxBaseObj? checkedListBaseObj = itemsBasisObj as CheckedListBoxBaseObj;
                    CheckedListBox checkedListBox = new CheckedListBox(item.PresObj, item, checkedListBaseObj);
                    if (itemsBasisObj.StarDim != null && itemsBasisObj.StarDim.Type == EStarDimType.Tbl)
                    {
                        checkedListBox.UnselectAll();
                    }

                    continue;
                }

                if (itemsobj != null && itemsBasisObj.StarDim != null)
                {
                    List<StarElement>? dimensions = GetStarElementsFromDim(itemsBasisObj);
                    if (dimensions != null)
                    {
                        // Items are refilled only on a new build. Layout objects are refilled only
                        // when the layout page itself is being activated.
                        if (newbuild && (filllayout || !item.PresObj.isLayoutObject))
                        {
                            await itemsobj.FillItemsObjWithElements1(itemsBasisObj);
                        }

                        if (dimensions != null && dimensions.Count > 0)
                        {
                            bool notfound;
                            // This call can also set PreSelectionExecuted. After it, the second
                            // pass no longer uses the preselection text and falls through to the
                            // actual element, text or first selectable element.
                            int index = GetElementIndexFromItems(itemsBasisObj, out notfound);
                            StarElement? selelement = null;
                            // Menu-adapter trees get no base text; other controls show the caption
                            // of the element found.
                            if (index >= 0 && index < dimensions.Count && (treeBaseObj == null || !treeBaseObj.MenuAdapater))
                            {
                                selelement = dimensions[index];
                                itemsobj.BaseText = selelement.Caption;
                            }
                        }

                        (item.SilverlightControlWrappedFe as LanravanComboTree)?.Reset();
                    }

                    continue;
                }

                // Item controls without an ItemsObj or dimension are only handled if they are
                // combo trees. These are reset, and the toggle button is disabled when the tree
                // has no items.
                object? ctl = item.SilverlightControlWrappedFe;
                if (!(ctl is LanravanComboTree))
                {
                    continue;
                }

                LanravanComboTree? lanravanComboTree = ctl as LanravanComboTree;
                lanravanComboTree.Reset();
                if (lanravanComboTree.GetElementTreeItemCount() == 0)
                {
                    lanravanComboTree.SetToggleButtonDisabled();
                }
            }
        }

        // Events are enabled again before the second pass and the menu-adapter status is checked.
        StarMainPage.BlockAllEvents = false;
        rtStarMainPage.CheckMenuAdapaterStatus();
        foreach (StarObj stObj in stObjs)
        {
            stObj.PresObj.WriteToDebug(973, "ActivatePageAndExecuteInitialEvents");
            bool menuadapter = false;
            TreeBaseObj? treeBaseObj2 = stObj.PresObj as TreeBaseObj;
            if (treeBaseObj2 != null && treeBaseObj2.MenuAdapater)
            {
                menuadapter = true;
            }

            FrameworkElement fe2 = stObj.SilverlightControlWrappedFe;
            // Events stay blocked for this object unless it asks for events on activation and is
            // not a menu-adapter tree. So selections below fire handlers only for such objects.
            if (!stObj.PresObj.ExecuteEventsOnActivate || menuadapter)
            {
                StarMainPage.BlockAllEvents = true;
            }
            else
            {
                StarMainPage.BlockAllEvents = false;
            }

            if (stObj.PresObj is ItemsBasisObj)
            {
                stObj.PresObj.Inited = true;
                ItemsBasisObj? itemsbasisobj = stObj.PresObj as ItemsBasisObj;
                if (stObj.ItemsObj is ItemsObj itemsobj && itemsbasisobj.StarDim != null)
                {
                    List<StarElement>? dimensions = GetStarElementsFromDim(itemsbasisobj);
                    if (dimensions != null && dimensions.Count > 0)
                    {
                        TreeBaseObj? treeBaseObj3 = stObj.PresObj as TreeBaseObj;
                        bool notfound = false;
                        int index = GetElementIndexFromItems(itemsbasisobj, out notfound);
                        bool invalidSelection = false;
                        // With DisableUnvalidSelection, the control is disabled whenever the
                        // actual element was not found in the list.
                        if (itemsbasisobj.DisableUnvalidSelection)
                        {
                            invalidSelection = notfound;
                            if (fe2 is Control control)
                            {
                                control.IsEnabled = !invalidSelection;
                            }
                        }

                        StarElement? selelement = null;
                        // DontUseElementSettings always takes the invalid-selection path, which
                        // picks the preselection caption or the first element.
                        if (itemsbasisobj.DontUseElementSettings)
                        {
                            invalidSelection = true;
                        }

                        // GetElementIndexFromItems never returns a negative index, so a valid
                        // selection always selects dimensions[index]. Base and empty texts take
                        // its caption.
                        if (!invalidSelection && index >= 0)
                        {
                            if (treeBaseObj3 == null || !treeBaseObj3.MenuAdapater)
                            {
                                selelement = dimensions[index];
                                itemsobj.BaseText = selelement.Caption;
                                await itemsobj.SelectElement(selelement);
                                itemsobj.EmptyText = selelement.Caption;
                            }
                        }
                        else if (invalidSelection && index >= 0 && (treeBaseObj3 == null || !treeBaseObj3.MenuAdapater))
                        {
                            // An empty preselection text selects the first element. Otherwise the
                            // loop keeps the last element whose upper-cased caption equals the
                            // upper-cased text, without trimming, and nothing is selected when
                            // none matches.
                            string? selText = itemsbasisobj.PreSelectionText;
                            if (string.IsNullOrWhiteSpace(selText))
                            {
                                selelement = dimensions[0];
                            }
                            else
                            {
                                foreach (StarElement element in dimensions)
                                {
                                    if (element.Caption.ToUpper() == selText.ToUpper())
                                    {
                                        selelement = element;
                                    }
                                }
                            }

                            if (selelement != null)
                            {
                                itemsobj.BaseText = selelement.Caption;
                                await itemsobj.SelectElement(selelement);
                                itemsobj.EmptyText = selelement.Caption;
                            }
                        }
                    }
                }
            }
            else if (stObj.PresObj is CheckBoxBaseObj)
            {
                CheckBoxBaseObj? checkbase = stObj.PresObj as CheckBoxBaseObj;
                CheckBox? checkBox1 = fe2 as CheckBox;
                RadioButton? radioButton1 = fe2 as RadioButton;
                bool hasSyncFromBaseValue = false;
                bool syncValueIsSelected = false;
                // A sync base value decides the check state: checked when the trimmed, upper-cased
                // base value is "1".
                if (!string.IsNullOrEmpty(stObj.PresObj.SyncBaseValue))
                {
                    hasSyncFromBaseValue = true;
                    syncValueIsSelected = rtStarMainPage.GetTrimmedUpperElement(rtStarMainPage.GetBaseValue(stObj.PresObj.SyncBaseValue)) == "1";
                }
                else if (rtStarMainPage.PresProject.UseGlobalPeriodOption)
                {
                    // With the global period option, the first enabled ChangeShowMacro action
                    // decides. If the page option equals the global option, nothing is synced.
                    // Otherwise the box is checked unless the page option is OptionA. Example:
                    // global OptionA and page OptionB give checked.
                    foreach (ServerAction action in stObj.PresObj.Actions)
                    {
                        if (!action.DisableAction && action.ActionType == EActionType.ChangeShowMacro)
                        {
                            if (rtStarMainPage.ActPage.PeriodOption == rtStarMainPage.PresProject.GlobalPeriodOption)
                            {
                                break;
                            }

                            hasSyncFromBaseValue = true;
                            if (rtStarMainPage.ActPage.PeriodOption != StarAnalysisOptions.EPLanravanPeriodOption.OptionA)
                            {
                                syncValueIsSelected = true;
                                break;
                            }

                            syncValueIsSelected = false;
                            break;
                        }
                    }
                }

                if (checkBox1 != null)
                {
                    // The synced value, or else the object's stored Checked, is written to both
                    // the object and the control.
                    bool isChecked = (hasSyncFromBaseValue ? syncValueIsSelected : stObj.PresObj.Checked);
                    checkbase.isChecked = isChecked;
                    checkBox1.IsChecked = isChecked;
                    // The Checked or UnChecked handler runs only on the page's first activation;
                    // the branch is chosen by checkbase.Checked.
                    if (!spage.FirstTimeInitiated)
                    {
                        if (checkbase.Checked)
                        {
                            await stObj.Checked(checkBox1, new RoutedEventArgs());
                        }
                        else
                        {
                            await stObj.UnChecked(checkBox1, new RoutedEventArgs());
                        }
                    }
                }
                else if (radioButton1 != null)
                {
                    bool isChecked = (hasSyncFromBaseValue ? syncValueIsSelected : stObj.PresObj.Checked);
                    checkbase.isChecked = isChecked;
                    radioButton1.IsChecked = isChecked;
                    if (!spage.FirstTimeInitiated)
                    {
                        if (checkbase.Checked)
                        {
                            await stObj.Checked(radioButton1, new RoutedEventArgs());
                        }
                        else
                        {
                            await stObj.UnChecked(radioButton1, new RoutedEventArgs());
                        }
                    }
                }
            }

            // Events are unblocked after each object, so the next object's setting is applied from
            // a clean state.
            StarMainPage.BlockAllEvents = false;
        }

        rtStarMainPage.BlockVBScripts = false;
        // The page-activated script runs at once unless all of these hold: the page or the project
        // needs filled datasets, this is the first activation, the page is not the layout, neither
        // separate-script flag is set, and DeferPageActivatedAfterBuildObjects is on. In that case
        // only Deferredpagescript is set.
        if ((!rtStarMainPage.PresProject.PageActivatedNeedsFilledStarDatasets && !spage.PresPage.PageActivatedNeedsFilledStarDatasets) || spage.FirstTimeInitiated || spage == rtStarMainPage.LayoutPage || spage.PresPage.SeparateServerAndClientScript || spage.PresPage.SeparateServerAndClientScriptAfterObjects || !spage.PresPage.DeferPageActivatedAfterBuildObjects)
        {
            rtStarMainPage.BuildScripts.CallPageActivated(spage);
        }
        else
        {
            rtStarMainPage.Deferredpagescript = true;
        }

        // Set after the first activation, so checkbox handlers and the deferral above apply only
        // once per page.
        spage.FirstTimeInitiated = true;

        Logger.Log("END ActivatePageAndExecuteInitialEvents page=" + spage.PageName.Text + "'");
    }

    /// <summary>
    /// Finds the element to select. It tries the sync base value caption first, otherwise the
    /// preselection text once. If neither applies, it tries the actual element id and view, with a
    /// hierarchy fallback, or else the object's text caption. Captions are compared trimmed and
    /// upper-cased. When nothing matched, it uses the first element that is not VisualOnly. The
    /// result is clamped to 0, so callers must still check the list size.
    /// </summary>
    private int GetElementIndexFromItems(ItemsBasisObj itemsbasisobj, out bool notfound)
    {
        int returnindex = -1;
        notfound = false;
        List<StarElement>? Dimensions = GetStarElementsFromDim(itemsbasisobj);
        if (Dimensions != null)
        {
            int index = 0;
            bool synctrue = false;
            // A non-empty sync base value sets synctrue even when no caption matches, which skips
            // the actual-element and text searches below.
            if (!string.IsNullOrEmpty(itemsbasisobj.SyncBaseValue))
            {
                synctrue = true;
                string syncText = rtStarMainPage.GetTrimmedUpperElement(rtStarMainPage.GetBaseValue(itemsbasisobj.SyncBaseValue));
                foreach (StarElement dim in Dimensions)
                {
                    if (syncText == rtStarMainPage.GetTrimmedUpperElement(dim.Caption))
                    {
                        returnindex = index;
                        break;
                    }

                    index++;
                }
            }
            else if (!string.IsNullOrEmpty(itemsbasisobj.PreSelectionText) && !itemsbasisobj.PreSelectionExecuted)
            {
                foreach (StarElement Dim in Dimensions)
                {
                    if (itemsbasisobj.PreSelectionText.ToUpper() == rtStarMainPage.GetTrimmedUpperElement(Dim.Caption))
                    {
                        returnindex = index;
                        synctrue = true;
                        break;
                    }

                    index++;
                }

                itemsbasisobj.PreSelectionExecuted = true;
            }

            // index is reset before this search, as an unmatched preselection loop leaves it at
            // the element count.
            if (!synctrue)
            {
                index = 0;
                if (itemsbasisobj.StarDim.ActualElementID != null)
                {
                    notfound = true;
                    foreach (StarElement Dim in Dimensions)
                    {
                        // An element matches when its id equals the actual element id and either
                        // no actual view id is set or it equals the element's view id.
                        if (itemsbasisobj.StarDim.ActualElementID == Dim.ID && (string.IsNullOrEmpty(itemsbasisobj.StarDim.ActualViewID) || itemsbasisobj.StarDim.ActualViewID == Dim.Dim.DimId.ViewId))
                        {
                            notfound = false;
                            returnindex = index;
                            break;
                        }

                        index++;
                    }

                    PresHelper.WriteToDebug(index, 1304, "GetElementIndexFromItems");
                    // When the actual element is not listed and a hierarchy level is set, its
                    // ancestor at that level is searched instead, at most two levels up. Example:
                    // level 1, actual element at level 3 with its parent at 2 and grandparent at 1
                    // selects the grandparent.
                    if (notfound && itemsbasisobj.HierarchieLevelElements > 0)
                    {
                        int hLevel = itemsbasisobj.HierarchieLevelElements;
                        StarElement? actualDim = itemsbasisobj.StarDim.ActualElement;
                        if (actualDim != null)
                        {
                            if (hLevel < actualDim.Lvl)
                            {
                                StarElement? parent = actualDim.Parent;
                                if (parent != null && parent.Lvl == hLevel)
                                {
                                    index = 0;
                                    foreach (StarElement Dim2 in Dimensions)
                                    {
                                        if (parent.ID == Dim2.ID)
                                        {
                                            notfound = false;
                                            returnindex = index;
                                            break;
                                        }

                                        index++;
                                    }

                                    PresHelper.WriteToDebug(index, 1329, "GetElementIndexFromItems");
                                }
                                else
                                {
                                    parent = parent.Parent;
                                    if (parent != null && parent.Lvl == hLevel)
                                    {
                                        index = 0;
                                        foreach (StarElement Dim3 in Dimensions)
                                        {
                                            if (parent.ID == Dim3.ID)
                                            {
                                                notfound = false;
                                                returnindex = index;
                                                break;
                                            }

                                            index++;
                                        }

                                        PresHelper.WriteToDebug(index, 1347, "GetElementIndexFromItems");
                                    }
                                }
                            }
                            else if (hLevel > actualDim.Lvl)
                            {
                                index = 0;
                                foreach (StarElement Dim4 in Dimensions)
                                {
                                    if (actualDim?.Parent?.ID == Dim4.ID)
                                    {
                                        notfound = false;
                                        returnindex = index;
                                        break;
                                    }

                                    index++;
                                }

                                PresHelper.WriteToDebug(index, 1365, "GetElementIndexFromItems");
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(itemsbasisobj.Text))
                {
                    string text = rtStarMainPage.GetTrimmedUpperElement(itemsbasisobj.Text);
                    foreach (StarElement Dim in Dimensions)
                    {
                        if (text == rtStarMainPage.GetTrimmedUpperElement(Dim.Caption))
                        {
                            returnindex = index;
                            break;
                        }

                        index++;
                    }
                }
            }

            // Fallback: the first element that is not VisualOnly.
            if (returnindex < 0)
            {
                index = 0;
                foreach (StarElement Dim5 in Dimensions)
                {
                    if (Dim5.ElementType != EStarElementType.VisualOnly)
                    {
                        returnindex = index;
                        break;
                    }

                    index++;
                }

                PresHelper.WriteToDebug(index, 1399, "GetElementIndexFromItems");
            }
        }

        // Also reached when the list is null or holds only VisualOnly elements; index 0 is
        // returned then too.
        if (returnindex < 0)
        {
            returnindex = 0;
        }

        return returnindex;
    }

    /// <summary>
    /// Returns the dimension's own element list. Callers check StarDim for null before calling.
    /// </summary>
    private static List<StarElement>? GetStarElementsFromDim(ItemsBasisObj pmItemsBasisObj)
    {
        return pmItemsBasisObj.StarDim.Elements;
    }

    /// <summary>
    /// For every object on the page, finds its StarObj, looked up under the main page name in
    /// compatible mode and under the page's own name otherwise. It copies the multiple-object
    /// index, fills menu dimension groups, fills item controls or loads lanravan objects. A failure
    /// on one object is logged and the loop goes on.
    /// </summary>
    private async Task FillPageObjectsWithDataAndItems(PresPageS? page, PresPageS? pmMainPage, bool doThread, bool getAllPowerFromServer)
    {
        if (page != null)
        {
            int i = 0;
            foreach (PresBaseObj pageObject in page.PageObjects)
            {
                i++;
                pageObject.WriteToDebug(1426, "FillPageObjectsWithDataAndItems");
                try
                {
                    StarObj? starObject = ((rtStarMainPage.PresProject.HandlePageControlsCompatibleToStarlight ? (StarMainPage.FindStarObj(pageObject, pmMainPage.PageName) as StarObj) : (StarMainPage.FindStarObj(pageObject, page.PageName) as StarObj)));
                    if (starObject != null)
                    {
                        if (starObject.LanravanObj != null)
                        {
                            // Hands the index computed in CreatePageObjects to the live lanravan
                            // object.
                            starObject.LanravanObj.MultipleLanravanObjIndex = pageObject.MultipleLanravanObjIndex;
                        }

                        ItemsBasisObj? itemsBaseObj = pageObject as ItemsBasisObj;
                        LanravanObjBaseObj? lanravanBaseObj = pageObject as LanravanObjBaseObj;
                        MenuBaseObj? mapBaseObj = pageObject as MenuBaseObj;
                        if (mapBaseObj != null)
                        {
                            List<StarMenuBaseGroup> groups = mapBaseObj.Groups;
                            foreach (StarMenuBaseGroup group in groups)
                            {
                                PresHelper.WriteToDebug(pageObject, 1445, "FillPageObjectsWithDataAndItems");
                                // Only dimension groups that carry item infos are filled.
                                if (group.MenuGroupType == EMenuGroupType.Dimension && group.ItemInfos != null)
                                {
                                    // Both branches await FillMenusWithElements; doThread only
                                    // decides whether a new reset event is passed for it to set.
                                    if (doThread)
                                    {
                                        PresHelper.WriteToDebug(pageObject, 1450, "FillPageObjectsWithDataAndItems");
                                        ManagedAutoResetEvent reset = new ManagedAutoResetEvent(initialState: false);
                                        await FillMenusWithElements(group, mapBaseObj, starObject.SilverlightControlOriginalFe, reset);
                                    }
                                    else
                                    {
                                        PresHelper.WriteToDebug(pageObject, 1463, "FillPageObjectsWithDataAndItems");
                                        await FillMenusWithElements(group, mapBaseObj, starObject.SilverlightControlOriginalFe, null);
                                    }
                                }
                            }
                        }

                        PresHelper.WriteToDebug(pageObject, 1469, "FillPageObjectsWithDataAndItems");
                        try
                        {
                            // Item controls are filled only when they carry ItemInfos; lanravan
                            // objects are loaded only when the object is not such an item control.
                            if (starObject != null && itemsBaseObj != null && itemsBaseObj.ItemInfos != null)
                            {
                                FillItemsWithElements(starObject, itemsBaseObj, null, false);
                            }
                            else if (lanravanBaseObj != null && starObject != null)
                            {
                                Logger.Log($"FillPageObjectsWithDataAndItems no = {i} mikobj = '{lanravanBaseObj.Name}'  resource = '{lanravanBaseObj.ResourceCaption}'");
                                await LoadLanravanObject(starObject.LanravanObj as StarLightLanravanObj, getAllPowerFromServer);
                            }
                        }
                        catch (Exception exception)
                        {
                            exception.WriteToDebug(1489, "FillPageObjectsWithDataAndItems");
                        }
                    }
                }
                catch (Exception exception2)
                {
                    exception2.WriteToDebug(1495, "FillPageObjectsWithDataAndItems");
                }
            }
        }
    }

    /// <summary>
    /// Builds the AllPower infos for the object and stores them on its StarObj. Work is done only
    /// when skipAction comes back true. The object is opened now if it is visible, or the user
    /// settings disallow the first optimization, or the project does not optimize invisible
    /// objects, or the object is a referenced table. Otherwise opening is blocked and a refresh
    /// action is queued as pending.
    /// </summary>
    public async Task LoadLanravanObject(StarLightLanravanObj starLightLanravanObj, bool getAllPowerFromServer)
    {
        try
        {
            IStarObj starObj = starLightLanravanObj.StarObj;
            bool skipAction;
            AllPowerInfos allPowerInfos = rtStarMainPage.GetAllPowerInfos(starLightLanravanObj, out skipAction);
            starObj.AllPowerInfos = allPowerInfos;
            if (skipAction)
            {
                ServerAction serverAction = new ServerAction
                {
                    ActionType = EActionType.RefreshLanravanObject,
                    ObjectUid = starLightLanravanObj.SessionObjectUid,
                    TargetName = starLightLanravanObj.Name
                };
                if (starLightLanravanObj.Visible || (rtStarMainPage.StarSettings.UserSettings != null && !rtStarMainPage.StarSettings.UserSettings.AllowOptimize1) || !rtStarMainPage.PresProject.MobileOptimizeInvisibleObjects || rtStarMainPage.BuildActions.IsReferencedTable(starLightLanravanObj.StarObj))
                {
                    // Every call in this file passes false, so the infos are only fetched from the
                    // server when an outside caller asks for it.
                    if (getAllPowerFromServer)
                    {
                        await rtStarMainPage.WcfConnector.GetAllPowerAsync(allPowerInfos);
                    }

                    rtStarMainPage.WcfServerFunctions.CallOpenAllPowerObject(allPowerInfos, starObj);
                    if (!rtStarMainPage.ProjectSettings.CalcLanravanObjectsOnLoad)
                    {
                        StarServerAction starServerAction = new StarServerAction();
                        starServerAction.ServerAction = serverAction;
                        starServerAction.Sender = null;
                    }
                }
                else
                {
                    // Example: an invisible, unreferenced object with optimization allowed and
                    // enabled is not opened. It keeps a pending refresh for later.
                    starObj.BlockOpen = true;
                    starObj.AddPendingAction(serverAction);
                }
            }
        }
        catch (Exception exception)
        {
            PresHelper.WriteToDebug(exception, 1566, "LoadLanravanObject");
        }
    }

    /// <summary>
    /// Looks up the group's dimension by id and, when the element is a MenuObject and the group's
    /// tag is a MenuItemAdv, adds the dimension menus under that item. The reset event is set at
    /// the end in every case.
    /// </summary>
    private async Task FillMenusWithElements(StarMenuBaseGroup group, MenuBaseObj mobj, FrameworkElement fe, ManagedAutoResetEvent? reset)
    {
        StarDim? dimresult = rtStarMainPage.WcfConnector.GetDimFromDimId(group.ItemInfos.DimId, true);
        MenuObject? menuControl = fe as MenuObject;
        if (menuControl != null)
        {
            ItemsObj itemsObj = new ItemsObj
            {
                ItemInfos = group.ItemInfos
            };
            if (group.Tag is MenuItemAdv item)
            {
                menuControl.AddDimensionMenus(item, group, dimresult);
            }
        }

        reset?.Set();
    }

    /// <summary>
    /// Resolves the dimension behind an item control from its item source. Dim and DimWithRecalc
    /// look in the object's cube first and then by id; Subset goes by subset id. List builds a new
    /// dimension from the item list, and Favorites builds one from the user's favorites. Other
    /// sources are only logged. A resolved dimension is stored in the item infos, loaded with
    /// elements if needed and attached to the ItemsObj.
    /// </summary>
    public void FillItemsWithElements(StarObj sobj, ItemsBasisObj iobj, ManagedAutoResetEvent? reset, bool getnewelements)
    {
        StarDim? result = null;
        if (iobj.ItemInfos.ItemSource == PresItemInfos.EItemSource.Dim || iobj.ItemInfos.ItemSource == PresItemInfos.EItemSource.DimWithRecalc)
        {
            result = StarNavigationUtilities.GetStarDimInCubeFromId(rtStarMainPage, sobj, iobj);
            if (result == null)
            {
                result = rtStarMainPage.WcfConnector.StarHelper.GetDimFromDimId(iobj.ItemInfos.DimId, true);
            }
        }
        else if (iobj.ItemInfos.ItemSource == PresItemInfos.EItemSource.Subset)
        {
            result = rtStarMainPage.WcfConnector.ExtendedUserInfos.MetaData.Subsets.GetSubsetByID(iobj.ItemInfos.SubsetID);
        }
        else
        {
            if (iobj.ItemInfos.ItemSource == PresItemInfos.EItemSource.List)
            {
                StarDim item = new StarDim();
                item.Caption = "Liste";
                // Each list dimension gets a fresh master id from the counter, so several lists
                // registered in the metadata never share an id.
                item.DimId.MasterId = "List" + lcManualDimCounter;
                lcManualDimCounter++;
                item.Elements = new List<StarElement>();
                if (iobj.ItemInfos.ItemList != null)
                {
                    // List entries become elements whose caption and id are both the entry text.
                    foreach (string el in iobj.ItemInfos.ItemList)
                    {
                        StarElement elem = new StarElement();
                        elem.Caption = el;
                        elem.ID = el;
                        item.Elements.Add(elem);
                    }
                }

                rtStarMainPage.WcfConnector.ExtendedUserInfos.MetaData.Dims.AddNewDimFromView(item);
                ItemsObj itemsObj = sobj.ItemsObj as ItemsObj;
                if (itemsObj == null)
                {
                    itemsObj = new ItemsObj();
                }

                itemsObj.ItemInfos = iobj.ItemInfos;
                itemsObj.StarDim = item;
                iobj.StarDim = item;
                return;
            }

            if (iobj.ItemInfos.ItemSource == PresItemInfos.EItemSource.Favorites)
            {
                // Favorites are filled only when the StarObj already has an ItemsObj; the
                // resulting dimension is also set on the object's model.
                if (sobj.ItemsObj is ItemsObj iobj1)
                {
                    iobj1.ItemInfos = iobj.ItemInfos;
                    FillItemsWithFavoriteElements(sobj, iobj1);
                    iobj.ItemInfos = iobj1.ItemInfos;
                    iobj = iobj1;
                    ((ItemsBasisObj)sobj.PresObj).StarDim = iobj1.StarDim;
                }

                return;
            }

            Logger.Log($"Dimension type not yet supported: {iobj.ItemInfos}, Obj={iobj.Name}");
            return;
        }

        // A dimension id or subset that could not be resolved is logged as an error and leaves the
        // control unfilled.
        if (result == null)
        {
            Logger.LogError($"{iobj.PageName} - {iobj.Name}: DimId {iobj.ItemInfos.DimId} not found.");
            return;
        }

        iobj.ItemInfos.ResultingDim = result;
        // LoadKey1 on the item infos is only ever switched on here, never off.
        if (iobj.LoadKey1)
        {
            iobj.ItemInfos.LoadKey1 = true;
        }

        iobj.ItemInfos.NeedsKeys = QueryHelperStaticMethods.NeedsKeys;
        // Elements are fetched from the server when forced or when the dimension has none yet.
        // Calls in this file pass false, so only empty dimensions are fetched.
        if (getnewelements || result?.Elements == null)
        {
            result = rtStarMainPage.WcfServerFunctions.CallGetElements(result, iobj.ItemInfos);
        }

        ItemsObj itemsObj2 = sobj.ItemsObj as ItemsObj;
        // A StarObj without an ItemsObj gets a new one, attached to it before the infos and
        // dimension are set.
        if (itemsObj2 == null)
        {
            itemsObj2 = new ItemsObj();
            sobj.ItemsObj = itemsObj2;
            ((ItemsObj)sobj.ItemsObj).StarDim = result;
        }

        itemsObj2.ItemInfos = iobj.ItemInfos;
        itemsObj2.StarDim = iobj.ItemInfos.ResultingDim;
        iobj.StarDim = iobj.ItemInfos.ResultingDim;
        // DataSourceDim keeps the first dimension it received; later fills do not replace it.
        if (result != null && itemsObj2.DataSourceDim == null)
        {
            itemsObj2.DataSourceDim = result;
        }

        reset?.Set();
    }

    /// <summary>
    /// Clears the canvas and adds the current page's elements. Layout objects come first, unless
    /// the page uses grid info or turns layout objects off. Page objects go into the main grid,
    /// with rows and columns rebuilt from the grid info, or onto the canvas. Grid mode is skipped
    /// when the designer mode is OnlyGridDesigner. Exceptions are logged.
    /// </summary>
    public void AddPageObjects()
    {
        if (rtStarMainPage.ActPage != null)
        {
            rtStarMainPage.Canvas?.Children.Clear();
        }

        try
        {
            if (rtStarMainPage.ActPage != null)
            {
                Logger.Log("START AddPageObjects page='" + rtStarMainPage.ActPage.PageName.Text + "'");
                if (rtStarMainPage.LayoutPage != null && !rtStarMainPage.ActPage.PresPage.UseGridInfo && !rtStarMainPage.ActPage.PresPage.DontUseLayoutObjects)
                {
                    // Layout objects are added only when the layout has objects and is not the
                    // current page. In both cases the current page is marked as owning the layout
                    // objects.
                    if (rtStarMainPage.LayoutPage.PresPage?.PageObjects.Count > 0 && rtStarMainPage.ActPage != rtStarMainPage.LayoutPage)
                    {
                        AddPageObjects(rtStarMainPage.LayoutPage as StarPage, rtStarMainPage.Canvas);
                        rtStarMainPage.ActPage.OwnsLayoutObjects = true;
                        Logger.Log($"AddPageObjects layout object count={rtStarMainPage.LayoutPage.Count}");
                    }
                    else if (rtStarMainPage.ActPage == rtStarMainPage.LayoutPage)
                    {
                        rtStarMainPage.ActPage.OwnsLayoutObjects = true;
                    }
                }

                if (rtStarMainPage.ActPage.PresPage.UseGridInfo && rtStarMainPage.StarSettings.DesignerMode != EDesignerMode.OnlyGridDesigner)
                {
                    Grid grid = rtStarMainPage.Grid;
                    ClearGridControl();
                    grid.RowDefinitions.Clear();
                    // Height mapping: above 0 is pixels, -1 is one star and -2 is auto. Any other
                    // value keeps the default row height. MinHeight is applied only when positive.
                    // Example: 120 gives a 120-pixel row.
                    foreach (GridRowDefinition gridRowDefinition in rtStarMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions)
                    {
                        RowDefinition rd = new RowDefinition();
                        if (gridRowDefinition.Height > 0.0)
                        {
                            rd.Height = new GridLength(gridRowDefinition.Height, GridUnitType.Pixel);
                        }
                        else if (gridRowDefinition.Height == -1.0)
                        {
                            rd.Height = new GridLength(1.0, GridUnitType.Star);
                        }
                        else if (gridRowDefinition.Height == -2.0)
                        {
                            rd.Height = new GridLength(1.0, GridUnitType.Auto);
                        }

                        if (gridRowDefinition.MinHeight > 0.0)
                        {
                            rd.MinHeight = gridRowDefinition.MinHeight;
                        }

                        grid.RowDefinitions.Add(rd);
                    }

                    grid.ColumnDefinitions.Clear();
                    // Widths follow the same mapping as row heights: above 0 pixels, -1 star, -2
                    // auto.
                    foreach (GridColDefinition gridColDefinition in rtStarMainPage.ActPage.PresPage.GridInfo.GridColDefinitions)
                    {
                        ColumnDefinition cd = new ColumnDefinition();
                        if (gridColDefinition.Width > 0.0)
                        {
                            cd.Width = new GridLength(gridColDefinition.Width, GridUnitType.Pixel);
                        }
                        else if (gridColDefinition.Width == -1.0)
                        {
                            cd.Width = new GridLength(1.0, GridUnitType.Star);
                        }
                        else if (gridColDefinition.Width == -2.0)
                        {
                            cd.Width = new GridLength(1.0, GridUnitType.Auto);
                        }

                        if (gridColDefinition.MinWidth > 0.0)
                        {
                            cd.MinWidth = gridColDefinition.MinWidth;
                        }

                        grid.ColumnDefinitions.Add(cd);
                    }

                    AddPageObjects(rtStarMainPage.ActPage as StarPage, grid);
                }
                else
                {
                    // Canvas pages remove leftover grid children and drop all row and column
                    // definitions before the objects are added to the canvas.
                    ClearGridControl();
                    rtStarMainPage.Grid.RowDefinitions.Clear();
                    rtStarMainPage.Grid.ColumnDefinitions.Clear();
                    AddPageObjects(rtStarMainPage.ActPage as StarPage, rtStarMainPage.Canvas);
                }

                Logger.Log($"END AddPageObjects object count={rtStarMainPage.ActPage.Count}");
            }
        }
        catch (Exception exception)
        {
            exception.WriteToDebug(1834, "AddPageObjects");
        }
    }

    /// <summary>
    /// Adds a light-gray, slightly transparent rectangle of the project's minimum page size at the
    /// canvas origin. Its name lets the remove and resize methods find it again.
    /// </summary>
    public void DrawDesgigerRectangle()
    {
        Rectangle myrectangle = new Rectangle
        {
            Height = rtStarMainPage.PresProject.MinPageHeight,
            Width = rtStarMainPage.PresProject.MinPageWidth,
            Fill = Brushes.LightGray,
            Opacity = 0.9,
            VerticalAlignment = VerticalAlignment.Top,
            HorizontalAlignment = HorizontalAlignment.Left,
            Name = "DesignerRectangle"
        };
        Canvas.SetTop(myrectangle, 0.0);
        Canvas.SetLeft(myrectangle, 0.0);
        rtStarMainPage.Canvas.Children.Add(myrectangle);
    }

    /// <summary>
    /// Walks the children from the end, so RemoveAt does not shift entries still to be visited.
    /// Every rectangle with the designer name is removed.
    /// </summary>
    public void RemoveDesignerRectangle()
    {
        IList objectList = rtStarMainPage.Canvas.Children;
        for (int i = objectList.Count - 1; i >= 0; i--)
        {
            if (objectList[i] is Rectangle rectangle && rectangle.Name.Equals("DesignerRectangle"))
            {
                rtStarMainPage.Canvas.Children.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Updates every designer rectangle on the canvas to the current minimum page size.
    /// </summary>
    public void ResizeDesignerRectangle()
    {
        IList objectList = rtStarMainPage.Canvas.Children;
        for (int i = objectList.Count - 1; i >= 0; i--)
        {
            if (objectList[i] is Rectangle rectangle && rectangle.Name.Equals("DesignerRectangle"))
            {
                rectangle.Width = rtStarMainPage.PresProject.MinPageWidth;
                rectangle.Height = rtStarMainPage.PresProject.MinPageHeight;
            }
        }
    }

    /// <summary>
    /// Removes grid children from the last one down to index 2. The first two children and any
    /// Canvas are kept. Example: five children with a Canvas at index 2 lose only those at 4 and 3.
    /// </summary>
    private void ClearGridControl()
    {
        for (int i = rtStarMainPage.Grid.Children.Count - 1; i >= 2; i--)
        {
            if (rtStarMainPage.Grid.Children[i] is FrameworkElement element && element.GetType() != typeof(Canvas))
            {
                rtStarMainPage.Grid.Children.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Places each element from its grid info. Zero sizes mean auto (NaN) and zero minimums mean
    /// none. Stored alignment numbers are converted to the WPF enums. One-based rows and columns
    /// become zero-based: row 1 becomes grid row 0.
    /// </summary>
    private void AddPageObjects(StarPage spage, Grid grid)
    {
        foreach (IStarObj stObj in spage)
        {
            StarObj? starObject = stObj as StarObj;
            FrameworkElement? fe = starObject?.SilverlightControlWrappedFe;
            fe.Width = ((starObject.PresObj.GridInfo.Width != 0.0) ? starObject.PresObj.GridInfo.Width : double.NaN);
            fe.Height = ((starObject.PresObj.GridInfo.Height != 0.0) ? starObject.PresObj.GridInfo.Height : double.NaN);
            fe.MinWidth = ((starObject.PresObj.GridInfo.MinWidth != 0.0) ? starObject.PresObj.GridInfo.MinWidth : 0.0);
            fe.MinHeight = ((starObject.PresObj.GridInfo.MinHeight != 0.0) ? starObject.PresObj.GridInfo.MinHeight : 0.0);
            fe.HorizontalAlignment = (HorizontalAlignment)Enum.ToObject(typeof(HorizontalAlignment), starObject.PresObj.GridInfo.HorizontalAlignment);
            fe.VerticalAlignment = (VerticalAlignment)Enum.ToObject(typeof(VerticalAlignment), starObject.PresObj.GridInfo.VerticalAlignment);
            fe.Margin = new Thickness(starObject.PresObj.GridInfo.MarginLeft, starObject.PresObj.GridInfo.MarginTop, starObject.PresObj.GridInfo.MarginRight, starObject.PresObj.GridInfo.MarginButton);
            Grid.SetRow(fe, starObject.PresObj.GridInfo.Row - 1);
            Grid.SetRowSpan(fe, starObject.PresObj.GridInfo.RowSpan);
            Grid.SetColumn(fe, starObject.PresObj.GridInfo.Column - 1);
            Grid.SetColumnSpan(fe, starObject.PresObj.GridInfo.ColumnSpan);
            grid.Children.Add(fe);
        }
    }

    /// <summary>
    /// The margin is reset so the position comes only from Canvas.Left and Canvas.Top set in
    /// SetObjectsProperties.
    /// </summary>
    private void AddPageObjects(StarPage spage, Canvas canvasIn)
    {
        foreach (IStarObj stObj in spage)
        {
            StarObj? starObject = stObj as StarObj;
            FrameworkElement? fe = starObject?.SilverlightControlWrappedFe;
            if (fe != null)
            {
                fe.Margin = default(Thickness);
                SetObjectsProperties(starObject, fe);
                canvasIn.Children.Add(fe);
            }
        }
    }

    /// <summary>
    /// Places an element on the main canvas at its object's stored position (see
    /// ObjectStyles.GetMargin); the canvas itself carries the zoom, so the scale factor is 1.
    /// </summary>
    private void SetObjectsProperties(StarObj starObject, FrameworkElement fe)
    {
        var position = ObjectStyles.GetMargin(rtStarMainPage.ActPage as StarPage, starObject, starObject.PresObj, 1);
        Canvas.SetLeft(fe, position.Left);
        Canvas.SetTop(fe, position.Top);
    }

    /// <summary>
    /// Positions a single element and moves it onto the main canvas. It is removed from the main
    /// canvas and from any Canvas parent first, because a WPF element can have only one parent
    /// panel. Errors are logged.
    /// </summary>
    public void AddPageObject(StarObj starObject)
    {
        FrameworkElement? fe = starObject?.SilverlightControlWrappedFe;
        try
        {
            if (fe != null)
            {
                SetObjectsProperties(starObject, fe);
                try
                {
                    rtStarMainPage.Canvas.Children.Remove(fe);
                    PresHelper.FindParent<Canvas>(fe)?.Children.Remove(fe);
                    rtStarMainPage.Canvas.Children.Add(fe);
                }
                catch (Exception exception)
                {
                    exception.WriteToDebug(2037, "AddPageObject");
                }
            }
        }
        catch (InvalidOperationException ex)
        {
            ex.WriteToDebug(2043, "AddPageObject");
        }
        catch (Exception exception2)
        {
            exception2.WriteToDebug(2047, "AddPageObject");
        }
    }

    /// <summary>
    /// Loads the project's script assembly with its symbols and stamp on a thread-pool thread via
    /// Task.Run.
    /// </summary>
    public async Task LoadVisualBasicAssemblies()
    {
        await Task.Run(delegate
        {
            rtStarMainPage.BuildScripts.LoadAssembly(rtStarMainPage.PresProject.VBAssemblyDll, rtStarMainPage.PresProject.VBAssemblyPdb, rtStarMainPage.PresProject.VBAssemblyStamp);
        });
    }

    /// <summary>
    /// Reloads the project unless coming back from adhoc with a project already loaded, and always
    /// fetches the extended user infos. The result is ProjectFailed when no project exists and
    /// Undefined otherwise. Favorites are then read and logged; without returned strings, the
    /// stored favorites are cleared. Errors while reading favorites are logged without changing the
    /// result.
    /// </summary>
    public async Task<EloadProjectResult> LoadProjectAndUserInfosFromServer(bool isFromAdhoc)
    {
        if (!isFromAdhoc || rtStarMainPage.PresProject == null)
        {
            // Without a loaded project, the connector's actual project names the one to load.
            rtStarMainPage.PresProject = await rtStarMainPage.WcfServerFunctions.CallGetSerializedPresProject(rtStarMainPage.PresProject?.ProjectName ?? rtStarMainPage.WcfConnector.ActualProject.ProjectName, true);
        }

        await rtStarMainPage.WcfConnector.GetExtendedUserInfos(rtStarMainPage, ProjectGloableSettings.LanguageIndex);
        EloadProjectResult result = EloadProjectResult.ProjectFailed;
        if (rtStarMainPage.PresProject != null)
        {
            // The static project settings get the main page as their tag, plus the project's
            // deferred page-activated flag.
            ProjectGloableSettings.Tag = rtStarMainPage;
            if (rtStarMainPage.PresProject != null)
            {
                ProjectGloableSettings.DeferredPageActivatedScriptHandledByScript = rtStarMainPage.PresProject.DeferredPageActivatedScriptHandledByScript;
            }

            result = EloadProjectResult.Undefined;
            try
            {
                rtStarMainPage.WcfServerFunctions.ReadUserFavorites();
                if (rtStarMainPage.ReturnStrings != null)
                {
                    for (int i = 0; i < rtStarMainPage.ReturnStrings.Length; i++)
                    {
                        Logger.Log($"FavoritePages[{i + 1}/{rtStarMainPage.ReturnStrings.Length}] '{rtStarMainPage.ReturnStrings[i]}'");
                    }
                }
                else
                {
                    rtStarMainPage.StarSettings.UserSettings.FavoritePages.Clear();
                }
            }
            catch (Exception exception)
            {
                exception.WriteToDebugWithoutThrow(2154, "LoadProjectAndUserInfosFromServer");
            }
        }

        return result;
    }

    /// <summary>
    /// Reuses the metadata dimension with the favorites caption, emptying its elements, or creates
    /// and registers a new one with a counter-based id. It adds one element per favorite page, with
    /// caption and id both set to the page name. Example: favorites Home and Sales give two
    /// elements. The dimension is then set on the item object.
    /// </summary>
    public void FillItemsWithFavoriteElements(StarObj sobj, ItemsObj iobj)
    {
        StarDim favoritesDim = rtStarMainPage.MetaData.Dims.GetDimByCaption("Favoriten-Liste");
        bool isNewDim = false;
        if (favoritesDim == null)
        {
            favoritesDim = new StarDim
            {
                Caption = "Favoriten-Liste",
                DimId = 
                {
                    MasterId = "Favoriten-Liste" + manualdimcounter
                }
            };
            manualdimcounter++;
            isNewDim = true;
            favoritesDim.Elements = new List<StarElement>();
        }
        else
        {
            favoritesDim.Elements.Clear();
        }

        foreach (string favoritePage in rtStarMainPage.StarSettings.UserSettings.FavoritePages)
        {
            StarElement elem = new StarElement
            {
                Caption = favoritePage,
                ID = favoritePage
            };
            favoritesDim.Elements.Add(elem);
        }

        if (isNewDim)
        {
            rtStarMainPage.MetaData.Dims.AddNewDimFromView(favoritesDim);
        }

        ItemsObj itemsObj = sobj.ItemsObj as ItemsObj;
        if (itemsObj == null)
        {
            itemsObj = new ItemsObj();
        }

        itemsObj.ItemInfos = iobj.ItemInfos;
        itemsObj.StarDim = favoritesDim;
        iobj.StarDim = favoritesDim;
    }
}
