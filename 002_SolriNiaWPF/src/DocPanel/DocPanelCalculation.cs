/*
 * Connects a document view panel to the server layer. It builds request descriptions for loading
 * presentation objects, writes designer row and column changes into an object's data source, and
 * sends theme item export and import actions. LoadLanravanObject picks one of three request paths:
 * the object's own data, a multi object already on the panel, or a theme-only item. It then
 * records history, and the controls are shown either at once (ShowControls) or queued on the
 * panel's dispatcher (ShowControlsWoBuild). Row and column edits end in
 * StarNavigationUtilities.SaveListAndRecalc with a chosen recalculation kind. Theme export runs on
 * a pool thread and returns to the UI thread to save files, while import runs on the calling
 * thread; every request takes its culture settings from StarMainPage.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Server;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.Themes;
using CalvoVia.Project;
using System.Windows.Forms;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using CalvoVia.Controls.Table;
using Unity;
using Unity.Resolution;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;

namespace SolriNia.WPF.DocPanel
{
    /// <summary>
    /// Holds the panel and server functions given at construction, plus dialog and dispatcher
    /// services taken from the static container; no member starts work until one of the public
    /// entry points is called.
    /// </summary>
    public class DocPanelCalculation : IDocPanelCalculation
    {
        /// <summary>
        /// Concrete view control that loading, showing and recalculation all act on; it is also
        /// handed to SaveListAndRecalc as the target panel.
        /// </summary>
        readonly Document.DocumentViewControl documentPanel;
        readonly IWcfServerFunctions wcfServerFunctions;
        /// <summary>
        /// Used only to run AfterExportThemeItem back through the dispatcher after the export work
        /// item finishes on a pool thread.
        /// </summary>
        private IDispatcherHelper _dispatcherHelper;
        /// <summary>
        /// Shows the export and import error messages; the returned task is never awaited, so code
        /// after each message keeps running.
        /// </summary>
        private IDialogService _dialogHelper;

        public IStarMainPage StarMainPage { get; set; }

        /// <summary>
        /// The same list instance is passed to every CallExecuteSeverAction call from CallIt, so
        /// whatever the server functions put in it stays for the lifetime of this object.
        /// </summary>
        private readonly List<ServerAction> actionList = new List<ServerAction>();

        public DocPanelCalculation(IWcfServerFunctions wcfServFunc, IDocumentViewControl documentViewControl)
        {
            wcfServerFunctions = wcfServFunc;
            // The cast yields null when the view control is some other IDocumentViewControl
            // implementation. LoadLanravanObject and ShowControlsWoBuild test for null before
            // asking for the multi object, but most other members dereference documentPanel
            // directly.
            documentPanel = documentViewControl as Document.DocumentViewControl;
            // Copies the reference once; if the server functions later point at another main page,
            // this object keeps the old one unless the StarMainPage setter is used.
            StarMainPage = wcfServFunc.StarMainPage;

            // Both services are resolved while constructing, so the static container must already
            // have them registered before any DocPanelCalculation is created, or construction
            // fails.
            this._dialogHelper = CommonControlsStaticInstances.Container.Resolve<IDialogService>();
            this._dispatcherHelper = CommonControlsStaticInstances.Container.Resolve<IDispatcherHelper>();

        }



        #region FillDataAndShowObjects 


        /// <summary>
        /// Loading runs first and outside the try block, so its exceptions reach the caller; only
        /// exceptions from ShowControls are logged and swallowed.
        /// </summary>
        public void FillDataAndShowObjects(bool callServerFktForDataIn, IStarObj starObjIn, bool isFirstDocIn)
        {
            this.LoadLanravanObject(starObjIn, callServerFktForDataIn, isFirstDocIn);
            try
            {
                this.ShowControls(starObjIn);
            }
            catch (Exception ex)
            {
                Logger.Log("FillDataAndShowObjects Exception = " + ex.Message);
            }
        }

        public void FillDataAndShowObjectsWoBuild(bool callServerFktForDataIn, IStarObj starObjIn, bool isFirstDocIn, bool calledfrompreview)
        {
            Logger.Log(ResourceExtensions.GetLocalized("Oeffnen"));
            // The configured GUI culture is applied to the calling thread before loading, so the
            // request built in LoadLanravanObject is assembled under that culture.
            Funcs.SetCulture(this.StarMainPage.StarSettings.Culture);
            this.LoadLanravanObject(starObjIn, callServerFktForDataIn, isFirstDocIn);

            // BeginInvoke only queues the work, so this method returns before any control is
            // shown, and the show always runs on the panel's own thread even when called from a
            // worker thread.
            this.documentPanel.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await this.ShowControlsWoBuild(starObjIn, calledfrompreview);
            }));

        }

        public void FillDataAndShowObjectsWoBuild(bool callServerFktForDataIn, IStarObj starObjIn, bool isFirstDocIn, bool calledfrompreview, RecalcStarAllPower.ERecalcStarAllPower recalcTypeIn)
        {
            Logger.Log(ResourceExtensions.GetLocalized("Oeffnen"));
            // Only a ProtratayDruck recalculation suppresses filling the multi document:
            // ProtratayDruck gives false, and any other kind gives true. The flag matters only in
            // the multi branch of LoadLanravanObject when no server call is requested.
            bool doFillMulti = !(recalcTypeIn == RecalcStarAllPower.ERecalcStarAllPower.ProtratayDruck);
            Funcs.SetCulture(this.StarMainPage.StarSettings.Culture);
            this.LoadLanravanObject(starObjIn, callServerFktForDataIn, isFirstDocIn, doFillMulti);
            // https://www.wpf-tutorial.com/misc/multi-threading-with-the-wpf-dispatcher/
            this.documentPanel.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await this.ShowControlsWoBuild(starObjIn, calledfrompreview);
            }));

        }



        /// <summary>
        /// Daten laden
        /// </summary>
        /// <param name="starObjIn"></param>
        private void LoadLanravanObject(IStarObj starObjIn, bool callServerFktForDataIn, bool isFirstDocIn, bool doFillMultiIn = true)
        {
            // A null object does nothing at all, including no history entry.
            if (starObjIn != null)
            {
                IStarObj starObjWithMultis = null;
                if(this.documentPanel != null)
                {
                    // When the panel holds a multi object, it takes priority over the object's own
                    // LanravanObj, so a dashboard is always reopened as a whole.
                    starObjWithMultis = this.documentPanel.GetMultiStarObj(false);
                }
                // Picks the request path. The own-data path applies only when the object has a
                // LanravanObj and the panel holds no multi object. The dashboard path applies
                // whenever a multi object exists. The theme-only path applies when neither is true
                // but a ThemeItem exists. With none of these, no request is built, but history is
                // still considered below.
                if (starObjIn.LanravanObj != null && starObjWithMultis ==null)
                {
                    // NoCalc is false, so the server is asked to calculate; ID and caption come
                    // from the object's own LanravanObj.
                    AllPowerInfos allPowerInfos = new AllPowerInfos()
                    {
                        NoCalc = false,
                        ResourceID = starObjIn.LanravanObj.ResourceID,
                        ResourceCaption = starObjIn.LanravanObj.ResourceCaption
                    };

                    if (starObjIn.ThemeItem != null)
                    {
                        allPowerInfos.GroupID = starObjIn.ThemeItem.GroupId;
                    }

                    // The theme item's caption is used only when the object has no caption of its
                    // own and the theme item refers to the same resource ID; a theme item for
                    // another resource leaves the caption empty.
                    if (string.IsNullOrEmpty(allPowerInfos.ResourceCaption) && starObjIn.ThemeItem != null
                        && starObjIn.LanravanObj.ResourceID.Equals(starObjIn.ThemeItem.ResourceID) && starObjIn.ThemeItem != null)
                    {
                        allPowerInfos.ResourceCaption = starObjIn.ThemeItem.Caption;
                    }

                    allPowerInfos.LanguageGui = this.StarMainPage.StarSettings.Culture;
                    allPowerInfos.CultureNumberFormat = this.StarMainPage.StarSettings.CultureForNumberDateFormat;

                    // Only the eight object kinds tested below set isDataType. Any other
                    // ObjectType still gets a request built, but it is never sent.
                    bool isDataType = false;
                    if (StarNavigationUtilities.IsGraphic(starObjIn.LanravanObj.ObjectType))
                    {
                        allPowerInfos.PresResourceType = EPresResourceType.Graphic;
                        isDataType = true;
                    }
                    else if (StarNavigationUtilities.IsTable(starObjIn.LanravanObj.ObjectType))
                    {
                        allPowerInfos.PresResourceType = EPresResourceType.Table;
                        isDataType = true;
                    }
                    else if (StarNavigationUtilities.IsTacho(starObjIn.LanravanObj.ObjectType))
                    {
                        allPowerInfos.PresResourceType = EPresResourceType.Gauge;
                        isDataType = true;
                    }
                    else if (StarNavigationUtilities.IsMap(starObjIn.LanravanObj.ObjectType))
                    {
                        allPowerInfos.PresResourceType = EPresResourceType.Map;
                        isDataType = true;
                    }
                    else if (StarNavigationUtilities.IsTimeLine(starObjIn.LanravanObj.ObjectType))
                    {
                        allPowerInfos.PresResourceType = EPresResourceType.TimeLine;
                        isDataType = true;
                    }
                    else if (StarNavigationUtilities.IsBulletGraph(starObjIn.LanravanObj.ObjectType))
                    {

                        allPowerInfos.PresResourceType = EPresResourceType.BulletGraph;
                        isDataType = true;
                    }
                    else if (StarNavigationUtilities.IsGantt(starObjIn.LanravanObj.ObjectType))
                    {
                        allPowerInfos.PresResourceType = EPresResourceType.Gantt;
                        isDataType = true;
                    }
                    else if (StarNavigationUtilities.IsSparkLine(starObjIn.LanravanObj.ObjectType))
                    {
                        allPowerInfos.PresResourceType = EPresResourceType.SparkLine;
                        isDataType = true;
                    }
                    
                    // Sends the request only when all of these hold: the object is a data type, it
                    // is visible or AllowOptimize1 is off, server data was asked for, and this is
                    // not the first document. Example: a hidden graphic with AllowOptimize1 on is
                    // skipped, and the same graphic with AllowOptimize1 off is requested.
                    if (isDataType && (starObjIn.LanravanObj.Visible || !this.StarMainPage.StarSettings.UserSettings.AllowOptimize1) && callServerFktForDataIn && !isFirstDocIn)
                    {
                        this.wcfServerFunctions.CallOpenAllPowerObject(allPowerInfos, starObjIn, true);
                    }
                }
                else if (starObjWithMultis != null)
                {
                    // The dashboard request takes the resource ID from the incoming object's ResId
                    // but the caption from the panel's multi object, whose LanravanObj is read
                    // without a check.
                    AllPowerInfos testMulti = new AllPowerInfos()
                    {
                        NoCalc = false,
                        ResourceID = starObjIn.ResId,
                        ResourceCaption = starObjWithMultis.LanravanObj.ResourceCaption,
                    };
                    if (starObjIn.ThemeItem != null)
                    {
                        testMulti.GroupID = starObjIn.ThemeItem.GroupId;
                    }
                    // Same caption fallback as above, but tested against the multi object's own
                    // theme item and resource ID.
                    if (string.IsNullOrEmpty(testMulti.ResourceCaption) && starObjWithMultis.ThemeItem != null
                        && starObjWithMultis.LanravanObj.ResourceID.Equals(starObjWithMultis.ThemeItem.ResourceID))
                    {
                        testMulti.ResourceCaption = starObjWithMultis.ThemeItem.Caption;
                    }

                    testMulti.LanguageGui = this.StarMainPage.StarSettings.Culture;
                    testMulti.CultureNumberFormat = this.StarMainPage.StarSettings.CultureForNumberDateFormat;
                    testMulti.PresResourceType = EPresResourceType.Dashboard;
                    // Server data requested and not the first document: the dashboard is fetched
                    // from the server. Server data requested on the first document: nothing
                    // happens here. No server data: the panel fills the multi document locally,
                    // unless doFillMultiIn is false.
                    if (callServerFktForDataIn)
                    {
                        if (!isFirstDocIn)
                        {
                            // LanravanMultiObj von starObj.LanravanObj.AllPowerData.StarGraphicList.StarMultiObj.StarMultiItemList holt Data
                            this.wcfServerFunctions.CallOpenAllPowerObjectMulti(testMulti, starObjIn, true);
                        }
                    }
                    else
                    {
                        if(doFillMultiIn)
                        {
                            this.documentPanel.FillMultiDoc(starObjIn);
                        }
                    }
                }
                // complete new Object, not in Data
                else if (starObjIn.ThemeItem != null)
                {
                    // An object with no LanravanObj and no panel multi object is described only by
                    // its theme item's ID, caption and group.
                    AllPowerInfos testResItem = new AllPowerInfos()
                    {
                        NoCalc = false,
                        ResourceID = starObjIn.ThemeItem.ResourceID,
                        ResourceCaption = starObjIn.ThemeItem.Caption,
                        GroupID = starObjIn.ThemeItem.GroupId,
                    };
                    testResItem.LanguageGui = this.StarMainPage.StarSettings.Culture;
                    testResItem.CultureNumberFormat = this.StarMainPage.StarSettings.CultureForNumberDateFormat;
                    // Only the seven theme item types tested below are sent to the server; any
                    // other type builds the request and drops it.
                    bool isNotDataType = false;
                    if (starObjIn.ThemeItem.Type == ELanravanThemeItemType.eStarQuestionnaire)
                    {
                        testResItem.PresResourceType = EPresResourceType.Questionaire;
                        isNotDataType = true;
                    }
                    else if (starObjIn.ThemeItem.Type == ELanravanThemeItemType.EStarNewQuestionnaire)
                    {
                        testResItem.PresResourceType = EPresResourceType.NewQuestion;
                        isNotDataType = true;
                    }
                    else if (starObjIn.ThemeItem.Type == ELanravanThemeItemType.Text)
                    {
                        testResItem.PresResourceType = EPresResourceType.Text;
                        isNotDataType = true;
                    }
                    else if (starObjIn.ThemeItem.Type == ELanravanThemeItemType.Formula)
                    {
                        testResItem.PresResourceType = EPresResourceType.Formula;
                        isNotDataType = true;
                    }
                    else if (starObjIn.ThemeItem.Type == ELanravanThemeItemType.ResourceLink)
                    {
                        testResItem.PresResourceType = EPresResourceType.ResourceLink;
                        isNotDataType = true;
                    }
                    else if (starObjIn.ThemeItem.Type == ELanravanThemeItemType.WebTables)
                    {
                        testResItem.PresResourceType = EPresResourceType.WebTables;
                        isNotDataType = true;
                    }
                    else if (starObjIn.ThemeItem.Type == ELanravanThemeItemType.Scorecard)
                    {
                        testResItem.PresResourceType = EPresResourceType.Scorecard;
                        isNotDataType = true;
                    }
                    if (isNotDataType)
                    {
                        // Unlike the own-data path, there is no visibility or optimisation test
                        // here; only the server flag and the first-document flag decide.
                        if (callServerFktForDataIn && !isFirstDocIn)
                        {
                            this.wcfServerFunctions.CallOpenAllPowerObject(testResItem, starObjIn, true);
                        }
                    }
                }

                // History is added for every non-null object whose HistoryRecalcType is neither
                // ProtratayDruck nor RowsColsZero, whichever branch ran and whether or not a
                // server call was made.
                if (starObjIn.HistoryRecalcType != RecalcStarAllPower.ERecalcStarAllPower.ProtratayDruck
                    && starObjIn.HistoryRecalcType != RecalcStarAllPower.ERecalcStarAllPower.RowsColsZero)
                {
                    StarNavigationUtilities.AddHistory(starObjIn, starObjIn.HistoryRecalcType);
                }
            }
        }

        private async System.Threading.Tasks.Task ShowControlsWoBuild(IStarObj starObjIn, bool calledfrompreviewIn)
        {
            Logger.Log("ShowControls  1");
            if (starObjIn != null)
            {
                // A call from the preview does nothing here, so the toolbar, page objects and
                // slicer panel stay as they were.
                if (!calledfrompreviewIn)
                {
                    // An object without a relational dataset, such as a multi object or theme-only
                    // object without data, gets the text toolbar. Exceptions here are not observed
                    // by the caller.
                    if (starObjIn.LanravanObj?.AllPowerData?.StarDataset?.IsRelational == true)
                    {
                        documentPanel.CtlToolBar.InitForRelationalTable();
                    }
                    else
                    {
                        documentPanel.CtlToolBar.InitForTableWithText();
                    }

                    IStarObj toMulti = null;

                    // Reads the panel's multi object again, after loading, rather than reusing the
                    // value seen in LoadLanravanObject.
                    if (this.documentPanel != null)
                    {
                        toMulti = this.documentPanel.GetMultiStarObj(false);

                    }

                    // The multi documents are built from the incoming object before the page
                    // objects and slicer panel are added, and the toolbar is made visible last.
                    if (toMulti != null)
                    {
                        documentPanel.BuildAllMultiDoc(starObjIn);
                    }

                    documentPanel.AddPageObjectsAndSlicerPanelWoBuild(starObjIn);
                    documentPanel.SetToolbarVisibility(true);

                }
            }
        }

        private void ShowControls(IStarObj starObjIn)
        {
            Logger.Log("ShowControls  1");
            // Goes on only when there is no main page on the panel, no last server reply, or the
            // last reply was Okay; any other server result skips the initialisation.
            if (documentPanel.StarMainPageDocPanel == null || documentPanel.StarMainPageDocPanel.LastServerData == null
                || documentPanel.StarMainPageDocPanel.LastServerData.ServerResult == EServerResult.Okay)
            {
                if (starObjIn != null)
                {
                    // InitStarObjEnd runs for objects without a theme item and for theme types
                    // other than the six listed. WebTables is not among them, so WebTables items
                    // still reach InitStarObjEnd even though they load through the theme-only
                    // path.
                    if (starObjIn.ThemeItem == null || (starObjIn.ThemeItem.Type != ELanravanThemeItemType.eStarQuestionnaire
                        && starObjIn.ThemeItem.Type != ELanravanThemeItemType.EStarNewQuestionnaire && starObjIn.ThemeItem.Type != ELanravanThemeItemType.Text
                        && starObjIn.ThemeItem.Type != ELanravanThemeItemType.Formula && starObjIn.ThemeItem.Type != ELanravanThemeItemType.ResourceLink
                        && starObjIn.ThemeItem.Type != ELanravanThemeItemType.Scorecard))
                    {
                        documentPanel.InitStarObjEnd(starObjIn);
                    }
                }
            }
        }

        #endregion



        #region Behave Designer



        /// <summary>
        /// ChangeStarColsAndRows, Cols/Rows are changed but recalc not always and should call recalc
        /// </summary>
        /// <param name="starObjIn"></param>
        /// <param name="starColsIn"></param>
        /// <param name="starRowsIn"></param>
        /// <param name="savelistIn"></param>
        /// <param name="recalc"></param>
        public void ChangeStarColsAndRowsNeu(IStarObj starObjIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn,
            List<RecalcStarAllPower> savelistIn, bool recalc, bool calledFromPreviewIn, bool calcAnywayIn, bool doSaveIn)
        {
            // The method's name is read by reflection and passed to DataSourceOk together with the
            // object; nothing is changed unless that check passes.
            string name = MethodBase.GetCurrentMethod().Name;

            if (StarNavigationUtilities.DataSourceOk(starObjIn, name))
            {
                // Changes are made only when at least one of columns or rows is given; two nulls
                // leave the object untouched and start no recalculation.
                if (starColsIn != null || starRowsIn != null)
                {
                    // The recalculation kind starts as ColsAndRows. A single column of type st
                    // clears the columns and keeps ColsAndRows. One column of another type, or
                    // several columns, replace the columns and switch to ColsInfos. Any non-empty
                    // rows switch to ColsInfos whatever the columns did. Null or empty lists leave
                    // that side unchanged.
                    RecalcStarAllPower.ERecalcStarAllPower recalcStarAllPower = RecalcStarAllPower.ERecalcStarAllPower.ColsAndRows;
                    if (starColsIn != null && starColsIn.Items.Count > 0)
                    {
                        if(starColsIn.Items.Count == 1)
                        {
                            if(starColsIn.Items[0].ColRowType == ColRowDefinition.EColRowType.st)
                            {
                                // Clears the existing column collection in place instead of
                                // assigning the incoming one, so the single st entry itself is
                                // never stored.
                                starObjIn.LanravanObj.DataSource.UltimateCols.Items.Clear();
                            }
                            else
                            {
                                starObjIn.LanravanObj.DataSource.UltimateCols = starColsIn;
                                recalcStarAllPower = RecalcStarAllPower.ERecalcStarAllPower.ColsInfos;
                            }
                        }
                        else
                        {
                            starObjIn.LanravanObj.DataSource.UltimateCols = starColsIn;
                            recalcStarAllPower = RecalcStarAllPower.ERecalcStarAllPower.ColsInfos;
                        }
                        
                    }
                    if (starRowsIn != null && starRowsIn.Items != null && starRowsIn.Items.Count > 0)
                    {
                        starObjIn.LanravanObj.DataSource.UltimateRows = starRowsIn;
                        recalcStarAllPower = RecalcStarAllPower.ERecalcStarAllPower.ColsInfos;
                    }

                    // Recalculation runs only when the save list is null or empty; a non-empty
                    // list skips it, although columns and rows have already been written above.
                    // The preview path passes calcAnywayIn and doSaveIn on, while the designer
                    // path always passes false for both and uses a different action text.
                    if (calledFromPreviewIn)
                    {
                        if (savelistIn == null)
                        {
                            string text = ResourceExtensions.GetLocalized("Aktualisieren");
                            StarNavigationUtilities.SaveListAndRecalc(this.documentPanel, starObjIn, recalcStarAllPower, null, text, false, calcAnywayIn, doSaveIn);
                        }
                        else if (savelistIn.Count == 0)
                        {
                            string text = ResourceExtensions.GetLocalized("Aktualisieren");
                            StarNavigationUtilities.SaveListAndRecalc(this.documentPanel, starObjIn, recalcStarAllPower, null, text, false, calcAnywayIn, doSaveIn);
                        }
                    }
                    else
                    {
                        if (savelistIn == null)
                        {
                            string text = ResourceExtensions.GetLocalized("Zeilen/Spalten ändern");
                            StarNavigationUtilities.SaveListAndRecalc(this.documentPanel, starObjIn, recalcStarAllPower, null, text, false, false, false);
                        }
                        else if (savelistIn.Count == 0)
                        {
                            string text = ResourceExtensions.GetLocalized("Zeilen/Spalten ändern");
                            StarNavigationUtilities.SaveListAndRecalc(this.documentPanel, starObjIn, recalcStarAllPower, null, text, false, false, false);
                        }
                    }
                }
            }
        }

        public void ChangeDesignerInfosNeu(IStarObj starObjIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, bool calledFromPreviewIn, bool calcAnywayIn, bool doSaveIn)
        {
            // Always passes a fresh empty list, so a recalculation follows whenever DataSourceOk
            // passes and columns or rows were given; the recalc argument is passed as true.
            List<RecalcStarAllPower> savelist = new List<RecalcStarAllPower>();
            this.ChangeStarColsAndRowsNeu(starObjIn, starColsIn, starRowsIn, savelist, true, calledFromPreviewIn, calcAnywayIn, doSaveIn);
        }

        public void ChangeDesignerInfosWithTableDefNeu(IStarObj starObjIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, PresTableDef tableDefIn, bool calledFromPreviewIn)
        {
            // Same pattern as above: an empty list makes the table-definition variant recalculate
            // after storing the new table definition.
            List<RecalcStarAllPower> savelist = new List<RecalcStarAllPower>();
            this.ChangeStarColsAndRowsWithTableDefNeu(starObjIn, starColsIn, starRowsIn, tableDefIn, savelist, true, calledFromPreviewIn);
        }
        /// <summary>
        /// ChangeStarColsAndRows, Cols/Rows are changed but recalc not always and should call recalc
        /// </summary>
        /// <param name="starObjIn"></param>
        /// <param name="starColsIn"></param>
        /// <param name="starRowsIn"></param>
        /// <param name="tableDefIn"></param>
        /// <param name="savelistIn"></param>
        /// <param name="recalc"></param>
        /// <param name="calledFromPreviewIn"></param>
        private void ChangeStarColsAndRowsWithTableDefNeu(IStarObj starObjIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, PresTableDef tableDefIn,
            List<RecalcStarAllPower> savelistIn, bool recalc, bool calledFromPreviewIn)
        {
            string name = MethodBase.GetCurrentMethod().Name;

            if (StarNavigationUtilities.DataSourceOk(starObjIn, name))
            {
                if (starColsIn != null || starRowsIn != null)
                {
                    // Defaults to WithoutRecalc. Any non-empty column or row list switches to
                    // ColsInfosTableDef, and unlike the variant above a single st column gets no
                    // special handling.
                    RecalcStarAllPower.ERecalcStarAllPower recalcStarAllPower = RecalcStarAllPower.ERecalcStarAllPower.WithoutRecalc;
                    if (starColsIn != null && starColsIn.Items != null && starColsIn.Items.Count > 0)
                    {
                        starObjIn.LanravanObj.DataSource.UltimateCols = starColsIn;
                        recalcStarAllPower = RecalcStarAllPower.ERecalcStarAllPower.ColsInfosTableDef;
                    }
                    if (starRowsIn != null && starRowsIn.Items != null && starRowsIn.Items.Count > 0)
                    {
                        starObjIn.LanravanObj.DataSource.UltimateRows = starRowsIn;
                        recalcStarAllPower = RecalcStarAllPower.ERecalcStarAllPower.ColsInfosTableDef;
                    }

                    // set tabledef new
                    starObjIn.LanravanObj.Table.TableBaseObj.TableDef = tableDefIn;

                    // A null list recalculates with the designer text. An empty list recalculates
                    // with the preview or designer text according to calledFromPreviewIn. A
                    // non-empty list skips recalculation. All three calls pass false for the last
                    // three flags.
                    if (savelistIn == null)
                    {
                        // initiale funktion aufrufen, aber in Designer speichern und die WCF Funktion dort aufrufen
                        string actionText = ResourceExtensions.GetLocalized("Zeilen/Spalten ändern");

                        StarNavigationUtilities.SaveListAndRecalc(this.documentPanel, starObjIn, recalcStarAllPower, null, actionText, false, false, false);
                    }
                    else
                    {
                        if (calledFromPreviewIn)
                        {
                            if (savelistIn.Count == 0)
                            {
                                string actionText = ResourceExtensions.GetLocalized("Aktualisieren");
                                StarNavigationUtilities.SaveListAndRecalc(this.documentPanel, starObjIn, recalcStarAllPower, null, actionText, false, false, false);
                            }
                        }
                        else
                        {
                            if (savelistIn.Count == 0)
                            {
                                string actionText = ResourceExtensions.GetLocalized("Zeilen/Spalten ändern");
                                StarNavigationUtilities.SaveListAndRecalc(this.documentPanel, starObjIn, recalcStarAllPower, null, actionText, false, false, false);
                            }
                        }

                    }
                }
            }
        }

        #endregion

        #region Themes


        public void ExportThemeItem(bool dothread, ELanravanThemeItemType resTypeIn, string resIdIn,
            EStarUserRights rightsIn, string themeResId, string themeGroupId, string themeUserId)
        {
            // The theme's resource, group and user IDs go in StringParam2 to StringParam4, and the
            // exported item's ID in StringParam5; with no object attached, CallIt passes the
            // action to the server.
            ServerAction serveraction = new ServerAction()
            {
                ActionType = EActionType.STThemeItemExport,
                ObjectUid = "",
                ResType = resTypeIn,
                BoolParam1 = true,
                StringParam2 = themeResId,
                StringParam3 = themeGroupId,
                StringParam4 = themeUserId,
                StringParam5 = resIdIn,
                UserRights = rightsIn
            };
            // Returns before the export has finished, because ExceuteServerAction moves export
            // work onto a pool thread.
            this.ExceuteServerAction(serveraction, null, false);
        }

        public void ImportThemeItem(bool dothread, string[] exportFileNamesIn, List<byte[]> fileContentListIn,
            string itemCaptionIn, EStarUserRights rightsIn, string themeResId, string themeGroupId, string themeUserId, string parentId)
        {
            // The theme IDs use the same StringParam2 to StringParam4 slots as export; the file
            // names and their byte contents travel as parallel StringArray and ByteList.
            ServerAction serveraction = new ServerAction()
            {
                ActionType = EActionType.STThemeItemImport,
                ObjectUid = "",
                BoolParam1 = true,
                BoolParam3 = true,
                StringParam1 = itemCaptionIn,
                StringParam2 = themeResId,
                StringParam3 = themeGroupId,
                StringParam4 = themeUserId,
                StringArray = exportFileNamesIn,
                UserRights = rightsIn,
                ByteList = fileContentListIn,
                Parameter = parentId,
                BoolParam2 = !string.IsNullOrEmpty(parentId),
            };
            // Import runs on the calling thread, so this returns only after CallIt has finished.
            this.ExceuteServerAction(serveraction, null, false);
        }

        #endregion

        #region Server WCF Call


        /// <summary>
        /// CallServer starten
        /// </summary>
        /// <param name="serveraction"></param>
        /// <param name="starObjIn"></param>
        /// <param name="close"></param>
        private void ExceuteServerAction(ServerAction serveraction, IStarObj starObjIn, bool close)
        {
            // Every action gets the GUI culture and the number and date format before any
            // filtering, even actions that end up with no call.
            serveraction.LanguageGui = this.StarMainPage.StarSettings.Culture;
            serveraction.CultureNumberFormat = this.StarMainPage.StarSettings.CultureForNumberDateFormat;
            bool needsProjectopen = true;
            // hier mï¿½ssen nur manche actiontype feedback haben, die anderen nicht, die synchron laufen
            if (needsProjectopen && serveraction.ActionType != EActionType.CloseProject && serveraction.ActionType != EActionType.SaveAuthorizedProject
                && serveraction.ActionType != EActionType.SaveProject && serveraction.ActionType != EActionType.RemoveUser && serveraction.ActionType != EActionType.SearchForLabelNumeric
                && serveraction.ActionType != EActionType.SearchForLabelString && serveraction.ActionType != EActionType.SearchForEpsLabelNumeric)
            {
                AutoResetEvent reset = new AutoResetEvent(false);
                if (serveraction.ActionType != EActionType.CreateServerData && serveraction.ActionType != EActionType.CreateServerDataForGraphic
                    && serveraction.ActionType != EActionType.CreateServerDataSqlForTableQuick && serveraction.ActionType != EActionType.CreateServerDataSqlForPree)
                {
                    if (serveraction.ActionType == EActionType.STThemeItemExport)
                    {
                        // Export runs on a pool thread. The culture is set again on that thread
                        // before the call, and AfterExportThemeItem is sent through the dispatcher
                        // helper because it opens a save dialog and shows messages.
                        ThreadPool.QueueUserWorkItem(delegate (object a)
                        {
                            Funcs.SetCulture(this.StarMainPage.StarSettings.Culture);
                            this.CallIt(serveraction, starObjIn, reset);
                            this._dispatcherHelper.Run(new Action(() => this.AfterExportThemeItem(serveraction.UserRights)));
                        });
                        return;
                    }
                    if (serveraction.ActionType == EActionType.STThemeItemImport)
                    {
                        // Import stays on the current thread, and no follow-up step runs after the
                        // call.
                        Funcs.SetCulture(this.StarMainPage.StarSettings.Culture);
                        this.CallIt(serveraction, starObjIn, reset);
                        return;
                    }
                }
            }
        }

        private void CallIt(ServerAction serveractionIn, IStarObj starObjIn, AutoResetEvent autoreset)
        {
            Logger.Log("CallIt start " + serveractionIn.ActionType.ToString() + " " + serveractionIn.TargetName);
            // Both theme paths pass a null object, which is the case in which the action is sent,
            // with an empty first argument, null extras and the instance's action list.
            if(starObjIn == null)
            {
                this.wcfServerFunctions.CallExecuteSeverAction("", serveractionIn, null, null, this.actionList, true);
            }
            Logger.Log("CallIt end " + serveractionIn.ActionType.ToString() + " " + serveractionIn.TargetName);
        }



        #endregion

        #region Action after Theme etc.


        /// <summary>
        /// Writes the exported theme files after the server call. It needs file names and contents
        /// to be both non-null and of equal count: for example, three names and three contents go
        /// on, while three names and two contents show the export error.
        /// </summary>
        private void AfterExportThemeItem(EStarUserRights userRightsIn)
        {
            try
            {
                List<byte[]> fileContentList = this.StarMainPage.ExportFilesInBytes;
                string[] exportFileNames = this.StarMainPage.ExportFileNames;
                if (exportFileNames != null && fileContentList != null && fileContentList.Count == exportFileNames.Length)
                {
                    //FileDialog object - to let you to set the directory and file name
                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                    saveFileDialog.Filter = ResourceExtensions.GetLocalized("ExportDateien") + " (*.exprep)|*.exprep";
                    // ShowDialog returns a nullable bool, so comparing with true treats both
                    // cancel and null as no choice; the export fields are still cleared below.
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        string listFilePath = saveFileDialog.FileName;
                        if (!string.IsNullOrEmpty(listFilePath))
                        {
                            // The list file starts with a fixed marker line, then the rights enum
                            // name, then each export file name exactly as received, including any
                            // directory part.
                            using (System.IO.StreamWriter outputFile = new System.IO.StreamWriter(listFilePath))
                            {
                                outputFile.WriteLine("ExportRepFile");
                                outputFile.WriteLine("EStarUserRights." + CalvoVia.Functions.EnumUtils.FirstName(userRightsIn));
                                for (int i = 0; i < exportFileNames.Length; i++)
                                {
                                    outputFile.WriteLine(exportFileNames[i]);
                                }
                            }
                            string directoryName = System.IO.Path.GetDirectoryName(listFilePath);
                            // Each non-null content is written next to the list file under just
                            // the file-name part of its matching name. Null entries are skipped,
                            // but their names stay in the list file.
                            for (int i = 0; i < fileContentList.Count; i++)
                            {
                                if (fileContentList[i] != null)
                                {
                                    string exportFilePath = System.IO.Path.GetFileName(exportFileNames[i]);
                                    exportFilePath = System.IO.Path.Combine(directoryName, exportFilePath);
                                    try
                                    {
                                        // FileMode.Create makes a new file or empties an existing
                                        // one, so an earlier export with the same name in that
                                        // folder is overwritten.
                                        System.IO.FileStream fileStream = new System.IO.FileStream(exportFilePath, System.IO.FileMode.Create);
                                        System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(fileStream);
                                        binaryWriter.Write(fileContentList[i]);
                                        binaryWriter.Close();
                                        fileStream.Close();
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure on one file shows a message and the loop goes
                                        // on with the next file; the dialog task is not awaited.
                                        string errorMessage = string.Format(ResourceExtensions.GetLocalized("FehlerbeimExport0"), ex.Message);
                                        this._dialogHelper.ShowInfoDialogAsync(errorMessage, "OK",
                                            "LANRAVAN.starlight+", 500, 200, false);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    this._dialogHelper.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("FehlerbeimExport"), "OK",
                        "LANRAVAN.starlight+", 500, 200, false);
                }
                // Clears the export buffers after success, mismatch or cancel. If an exception
                // reaches the outer catch first, they stay set.
                this.StarMainPage.ExportFileNames = null;
                this.StarMainPage.ExportFilesInBytes = null;
            }
            catch (Exception ex2)
            {
                // Catches failures outside the per-file writes, such as opening the list file, and
                // shows them with the same localized format string.
                string errorMessage = string.Format(ResourceExtensions.GetLocalized("FehlerbeimExport0"), ex2.Message);
                this._dialogHelper.ShowInfoDialogAsync(errorMessage, "OK",
                    "LANRAVAN.starlight+", 500, 200, false);
            }
        }

        private void AfterImportThemeItem()
        {
            try
            {
                IDocumentViewControl nextToSelectDocument = this.documentPanel;
            }
            catch (Exception ex)
            {
                string text = string.Format(ResourceExtensions.GetLocalized("FehlerbeimImport0"), ex.Message);
                this._dialogHelper.ShowInfoDialogAsync(text, "OK",
                    "LANRAVAN.starlight+", 500, 200, false);
            }
        }


        #endregion

    }
}
