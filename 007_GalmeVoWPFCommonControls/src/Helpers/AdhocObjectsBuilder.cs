/*
 * Turns a theme item into a displayable document object and tracks which object is current.
 * BuildAllPowerObjectFromThemeItem parks the current multi document, maps the item's type to an
 * object type, records the request in the Ask fields and rebuilds. Star-multi items become a multi
 * document that is handed to the document view and filled. Graph, table, tacho and map items go
 * through the matching factory, when the user has the module right, and are wrapped in a star
 * object. State lives in multiStarObj, the parked multi object and SingleDocPanelAndStarObjList,
 * which each build replaces; GetAktStarObj and GetMultiStarObj read that state back.
 */
using VelnoNia;
using VelnoNia.Factories;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Controls.MultiDoc;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.Themes;
using GalmeVo.WPF.CommonModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity;
using Unity.Resolution;
using Logger = PrinoVia.Helpers.Logger;
using EObjectType = CalvoVia.Controls.PresBaseObj.EObjectType;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class AdhocObjectsBuilder
    {
        #region fields

        /// <summary>
        /// Multi document built by the last star-multi build. It is null after a single build and
        /// at the start of a new build, and GetMultiStarObj prefers it over the current single
        /// object.
        /// </summary>
        private IStarObj multiStarObj;

        /// <summary>
        /// Holds the previous multi document while BuildAllPowerObjectFromThemeItem rebuilds, so
        /// SaveAndBuild can still inspect its changed flags after multiStarObj has been cleared.
        /// BuildAllPowerObject sets it back to null on both of its paths.
        /// </summary>
        private IStarObj merkeMultiStarObjForSave;

        /// <summary>
        /// Main page passed to every factory. Builds read its NeedsRebuildLanravanObjs, UserInfos
        /// and WcfServerFunctions without a null check on the page itself.
        /// </summary>
        private IStarMainPage starMainPage;

        /// <summary>
        /// Each factory field is filled by a fresh container resolve right before its use in the
        /// matching Build method, so it only holds the last factory resolved and is not read
        /// anywhere else.
        /// </summary>
        private ITableObjFactory _tableObjFactory;

        private IGraphObjFactory _grapfObjFactory;

        private IMapObjFactory _mapObjFactory;

        private ITachoObjFactory _tachoObjFactory;

        /// <summary>
        /// The Ask fields record the last request made through SaveAndBuild: the resource id, the
        /// mapped object type and the theme item, while the star object is reset to null there.
        /// AskResType reads ALLPOWER until the first request.
        /// </summary>
        internal string AskResId;

        internal IStarObj AskstarObj;

        internal LanravanThemeItem AskThemeItem;

        internal EObjectType AskResType = EObjectType.ALLPOWER;

        #endregion fields

        #region props

        /// <summary>
        /// Current single documents, each paired with its panel data. BuildAllPowerObject replaces
        /// the list on every build: a single build leaves exactly one entry, marked IsActual, and a
        /// multi build leaves it empty.
        /// </summary>
        public List<SingleDocPanelAndStarObj> SingleDocPanelAndStarObjList { get; set; } = new List<SingleDocPanelAndStarObj>();

        #endregion props

        #region ctor

        /// <summary>
        /// Uses the given main page, or resolves IStarMainPage from
        /// CommonControlsStaticInstances.Container when none is passed.
        /// </summary>
        public AdhocObjectsBuilder(IStarMainPage starMainPagein = null)
        {
            if (starMainPagein == null)
            {
                starMainPage = CommonControlsStaticInstances.Container.Resolve<IStarMainPage>();
            }
            else
            {
                starMainPage = starMainPagein;
            }
        }

        #endregion ctor

        #region methData

        /// <summary>
        /// Entry point for opening a theme item. The current multi object is moved into
        /// merkeMultiStarObjForSave and multiStarObj is cleared before building, so the new build
        /// starts without a multi document while SaveAndBuild can still reach the old one. With a
        /// null item nothing is built, but the multi object stays parked and multiStarObj remains
        /// null.
        /// </summary>
        public async Task BuildAllPowerObjectFromThemeItem(LanravanThemeItem lanravanThemeItemIn, IDocumentViewControl documentView)
        {
            merkeMultiStarObjForSave = multiStarObj;
            multiStarObj = null;

            if (lanravanThemeItemIn != null)
            {
                await this.SaveAndBuild(lanravanThemeItemIn, documentView);
            }
        }

        /// <summary>
        /// Maps a theme item type to the object type that picks the build path. Any type not listed
        /// keeps the BUBBLE default, which IsGraphic counts as a graphic. Several report kinds
        /// collapse into one: PDFREPORT, OFFICER and OFFICERREPORT all give XLREPORT, so IsXlReport
        /// is true for them. BULLETBRAPH gives BULLETGRAPH and GANTT gives GANTTCHART.
        /// </summary>
        internal static EObjectType ConvertThemItemTypeToObjectType(ELanravanThemeItemType typeIn)
        {
            EObjectType objekttype = EObjectType.BUBBLE;

            switch (typeIn)
            {
                case ELanravanThemeItemType.ALLPOWER:
                    objekttype = EObjectType.ALLPOWER;

                    break;

                case ELanravanThemeItemType.TABLE:
                    objekttype = EObjectType.TABLE;
                    break;

                case ELanravanThemeItemType.CUBE:
                    objekttype = EObjectType.CUBE;
                    break;

                case ELanravanThemeItemType.MAP:
                    objekttype = EObjectType.MAP;
                    break;

                case ELanravanThemeItemType.XLREPORT:
                    objekttype = EObjectType.XLREPORT;
                    break;

                case ELanravanThemeItemType.PDFREPORT:
                    objekttype = EObjectType.XLREPORT;
                    break;

                case ELanravanThemeItemType.OFFICER:
                    objekttype = EObjectType.XLREPORT;
                    break;

                case ELanravanThemeItemType.OFFICERREPORT:
                    objekttype = EObjectType.XLREPORT;
                    break;
                case ELanravanThemeItemType.TIMELINE:
                    objekttype = EObjectType.TIMELINE;
                    break;

                case ELanravanThemeItemType.BULLETBRAPH:
                    objekttype = EObjectType.BULLETGRAPH;
                    break;

                case ELanravanThemeItemType.GANTT:
                    objekttype = EObjectType.GANTTCHART;
                    break;

                case ELanravanThemeItemType.SPARKLINE:
                    objekttype = EObjectType.SPARKLINE;
                    break;

                case ELanravanThemeItemType.STARMULTI:
                    objekttype = EObjectType.STARMULTI;
                    break;

                case ELanravanThemeItemType.FILE:
                    objekttype = EObjectType.FILE;
                    break;
                case ELanravanThemeItemType.IMAGE:
                    objekttype = EObjectType.IMAGE;
                    break;
            }

            return objekttype;
        }

        /// <summary>
        /// Returns the multi object if one is set. Otherwise, when returnSingleIfNotMulti is true,
        /// it falls back to the single object marked current. With false and no multi object it
        /// returns null.
        /// </summary>
        internal IStarObj GetMultiStarObj(bool returnSingleIfNotMulti = true)
        {
            IStarObj starObjToReturn = multiStarObj;

            if (starObjToReturn == null && returnSingleIfNotMulti)
            {
                starObjToReturn = GetAktStarObj();
            }

            return starObjToReturn;
        }

        /// <summary>
        /// Linear search for the first entry with IsActual set. Later entries that are also marked
        /// actual are ignored, and null is returned when no entry is marked or the list is empty.
        /// </summary>
        private SingleDocPanelAndStarObj GetSelectedSingleDocPanelAndStarObj()
        {
            SingleDocPanelAndStarObj docPanelAndStarObjToReturn = null;
            foreach (SingleDocPanelAndStarObj docPanelAndStarObj in SingleDocPanelAndStarObjList)
            {
                if (docPanelAndStarObj.IsActual)
                {
                    docPanelAndStarObjToReturn = docPanelAndStarObj;
                    break;
                }
            }
            return docPanelAndStarObjToReturn;
        }

        /// <summary>
        /// Returns the star object of the current entry, or null when the list is null, empty or
        /// has no entry marked IsActual. After a single build this is the object just built, or
        /// null if that build produced nothing.
        /// </summary>
        internal IStarObj GetAktStarObj()
        {
            IStarObj starObjToReturn = null;

            if (SingleDocPanelAndStarObjList != null && SingleDocPanelAndStarObjList.Count > 0)
            {
                SingleDocPanelAndStarObj docPanelAndStarObj = GetSelectedSingleDocPanelAndStarObj();
                if (docPanelAndStarObj != null)
                {
                    starObjToReturn = docPanelAndStarObj.SingleStarObj;
                }
            }

            return starObjToReturn;
        }

        /// <summary>
        /// Records the request, then picks the object whose changes are checked before rebuilding.
        /// GetMultiStarObj(true) yields the current single object here, because
        /// BuildAllPowerObjectFromThemeItem has just cleared multiStarObj; the parked multi object
        /// takes priority when present.
        /// </summary>
        private async Task SaveAndBuild(LanravanThemeItem lanravanThemeItemIn, IDocumentViewControl documentViewControl)
        {
            if (lanravanThemeItemIn != null)
            {
                EObjectType objektype = ConvertThemItemTypeToObjectType(lanravanThemeItemIn.Type);

                AskResId = lanravanThemeItemIn.ResourceID;
                AskResType = objektype;
                AskstarObj = null;
                AskThemeItem = lanravanThemeItemIn;

                IStarObj starObjToBuildFrom = GetMultiStarObj(true);

                if (merkeMultiStarObjForSave != null)
                {
                    starObjToBuildFrom = merkeMultiStarObjForSave;
                }

                // Example: a parked multi object with children A unchanged, B changed and C
                // changed has its own HasChanged set to true when B is reached.
                if (starObjToBuildFrom != null)
                {
                    // If any child of a multi document has changed, the parent is marked changed
                    // as well. The loop stops at the first changed child, and nothing is marked
                    // when the parent has no LanravanObj.
                    if (starObjToBuildFrom.MultiStarDocs != null && starObjToBuildFrom.MultiStarDocs.Count > 0)
                    {
                        foreach (IStarObj starObj in starObjToBuildFrom.MultiStarDocs)
                        {
                            if (starObj.LanravanObj != null && starObj.LanravanObj.HasChanged)
                            {
                                if (starObjToBuildFrom.LanravanObj == null)
                                {
                                    break;
                                }

                                starObjToBuildFrom.LanravanObj.HasChanged = true;
                                break;
                            }
                        }
                    }

                    // Both branches here, and the branch with no object to build from, make the
                    // same call: no existing star object and not a first document. The
                    // changed-flag handling above therefore only updates the parent's flag and
                    // does not alter what gets built.
                    if (starObjToBuildFrom.LanravanObj != null && starObjToBuildFrom.LanravanObj.HasChanged)
                    {
                        await this.BuildAllPowerObject(lanravanThemeItemIn.ResourceID, objektype, lanravanThemeItemIn, null, false, documentViewControl);
                    }
                    else
                    {
                        await this.BuildAllPowerObject(lanravanThemeItemIn.ResourceID, objektype, lanravanThemeItemIn, null, false, documentViewControl);
                    }
                }
                else
                {
                    await this.BuildAllPowerObject(lanravanThemeItemIn.ResourceID, objektype, lanravanThemeItemIn, null, false, documentViewControl);
                }
            }
        }

        /// <summary>
        /// Rebuilds from scratch. The main page's rebuild list is cleared and
        /// SingleDocPanelAndStarObjList is replaced before anything is created, so earlier entries
        /// are dropped even when the build produces nothing. A null starObjIn forces isFirstDoc to
        /// false, so an existing object can only be reused when one is passed.
        /// </summary>
        private async Task BuildAllPowerObject(string resIdIn, EObjectType typeIn, LanravanThemeItem lanravanThemeItemIn, IStarObj starObjIn, bool isFirstDocIn, IDocumentViewControl documentView)
        {
            bool isFirstDoc = isFirstDocIn;

            if (starObjIn == null)
            {
                isFirstDoc = false;
            }

            if (starMainPage.NeedsRebuildLanravanObjs != null)
            {
                starMainPage.NeedsRebuildLanravanObjs.Clear();
            }

            SingleDocPanelAndStarObjList = new List<SingleDocPanelAndStarObj>();

            // Only STARMULTI items take the multi path. BuildAllPowerObjectMulti is synchronous
            // and is called without await, and it is left to that method to set multiStarObj.
            if (lanravanThemeItemIn != null && lanravanThemeItemIn.Type == ELanravanThemeItemType.STARMULTI)
            {
                merkeMultiStarObjForSave = null;

                this.BuildAllPowerObjectMulti(resIdIn, lanravanThemeItemIn, starObjIn, isFirstDoc, documentView);
            }
            else
            {
                // A single build drops both multi references, so afterwards GetMultiStarObj falls
                // back to the entry added below. The entry is added even when the build returned
                // null, in which case GetAktStarObj yields null.
                multiStarObj = null;
                merkeMultiStarObjForSave = null;

                // isFirstDoc is false whenever starObjIn is null, so the calls coming from
                // SaveAndBuild create a new object rather than reuse one.
                IStarObj tmpStarObj = await BuildAllPowerObjectSingle(resIdIn, typeIn, lanravanThemeItemIn, starObjIn, isFirstDoc);
                SingleDocPanelAndStarObj docPanelAndStarObj = new SingleDocPanelAndStarObj();
                docPanelAndStarObj.SingleStarObj = tmpStarObj;
                docPanelAndStarObj.LanravanThemeItem = lanravanThemeItemIn;
                docPanelAndStarObj.IsActual = true;

                SingleDocPanelAndStarObjList.Add(docPanelAndStarObj);
            }
        }

        /// <summary>
        /// Builds or reuses the multi object and attaches the theme item's rights and the item
        /// itself. It then stores the object in multiStarObj, hands it to the document view and
        /// lets the panel calculation fill it and show its objects. documentView is dereferenced
        /// without a check once an object exists, so callers must pass one.
        /// </summary>
        private void BuildAllPowerObjectMulti(string resIdIn, LanravanThemeItem lanravanThemeItemIn, IStarObj starObjIn, bool isFirstDocIn, IDocumentViewControl documentView)
        {
            bool isFirstDoc = isFirstDocIn;

            if (starObjIn == null)
            {
                isFirstDoc = false;
            }

            IStarObj iStarObj;

            if (isFirstDoc == false)
            {
                // The multi object comes from WcfStaticInstances.Container rather than the common
                // container, with the main page and starObjIn injected through parameter
                // overrides. Its ResourceID is set before it is wrapped.
                IMultiObj multiObj = WcfStaticInstances.Container.Resolve<IMultiObj>(
                      new ParameterOverride(typeof(IStarMainPage), starMainPage),
                      new ParameterOverride(typeof(IStarObj), starObjIn));

                ((IStarLightLanravanObj)multiObj).ResourceID = resIdIn;
                iStarObj = this.BuildMultiObject(starMainPage, (IStarLightLanravanObj)multiObj, resIdIn, isFirstDoc);
            }
            else
            {
                // When reusing, only the resource id is updated; no new wrapper or MultiStarDocs
                // list is made.
                iStarObj = starObjIn;

                if (iStarObj != null)
                {
                    iStarObj.ResId = resIdIn;
                }
            }

            // If no multi object results, multiStarObj keeps its previous value and nothing is
            // passed to the view.
            if (iStarObj != null)
            {
                if (lanravanThemeItemIn != null)
                {
                    iStarObj.UserRightsResource = lanravanThemeItemIn.UserRights;
                    iStarObj.ThemeItem = lanravanThemeItemIn;
                }

                multiStarObj = iStarObj;

                documentView.SetMultiStarObj(multiStarObj);

                // The calculation object is resolved on each call with the page's server functions
                // and this view injected. It is not kept after FillDataAndShowObjects returns.
                WcfStaticInstances.Container.Resolve<IDocPanelCalculation>(
                    new ParameterOverride(typeof(IWcfServerFunctions), starMainPage.WcfServerFunctions),
                    new ParameterOverride(typeof(IDocumentViewControl), documentView)).FillDataAndShowObjects(true, multiStarObj, isFirstDoc);
            }
        }

        /// <summary>
        /// Wraps a multi object in a new star object and gives it the resource id and a new empty
        /// MultiStarDocs list, replacing any list the factory created. With isFirstDoc true the
        /// wrapper step returns null, and so does this method.
        /// </summary>
        private IStarObj BuildMultiObject(IStarMainPage starMainPageIn, IStarLightLanravanObj starLightLanravanObjIn, string resIdIn, bool isFirstDoc)
        {
            IStarObj iStarObj = this.InitStarObjForMulti(starMainPageIn, starLightLanravanObjIn, resIdIn, isFirstDoc);

            if (iStarObj != null)
            {
                iStarObj.ResId = resIdIn;

                iStarObj.MultiStarDocs = new List<IStarObj>();
            }

            return iStarObj;
        }

        /// <summary>
        /// Counts both ALLPOWER and BUBBLE as graphics, so the BUBBLE default of
        /// ConvertThemItemTypeToObjectType also leads to the graph path.
        /// </summary>
        internal static bool IsGraphic(EObjectType typeIn)
        {
            bool isGraphic = false;

            if (typeIn == EObjectType.ALLPOWER)
            {
                isGraphic = true;
            }
            else if (typeIn == EObjectType.BUBBLE)
            {
                isGraphic = true;
            }

            return isGraphic;
        }

        /// <summary>
        /// TABLE and PIVOT both take the table path. ConvertThemItemTypeToObjectType never produces
        /// PIVOT, so that case only arises when a caller passes the object type to
        /// BuildAllPowerObjectSingle directly.
        /// </summary>
        internal static bool IsTable(EObjectType typeIn)
        {
            bool isTable = false;

            if (typeIn == EObjectType.TABLE)
            {
                isTable = true;
            }
            else if (typeIn == EObjectType.PIVOT)
            {
                isTable = true;
            }

            return isTable;
        }

        internal static bool IsXlReport(EObjectType typeIn)
        {
            bool isXlReport = false;

            if (typeIn == EObjectType.XLREPORT)
            {
                isXlReport = true;
            }
            return isXlReport;
        }

        internal static bool IsFile(EObjectType typeIn)
        {
            bool isFile = false;

            if (typeIn == EObjectType.FILE)
            {
                isFile = true;
            }

            return isFile;
        }

        internal static bool IsImage(EObjectType typeIn)
        {
            bool isImage = false;

            if (typeIn == EObjectType.IMAGE)
            {
                isImage = true;
            }

            return isImage;
        }

        /// <summary>
        /// CUBE counts as a tacho, so a CUBE theme item is built by BuildTachoObject and needs the
        /// tacho right.
        /// </summary>
        internal static bool IsTacho(EObjectType typeIn)
        {
            bool isTachho = false;
            if (typeIn == EObjectType.CUBE)
            {
                isTachho = true;
            }
            else if (typeIn == EObjectType.TACHO)
            {
                isTachho = true;
            }
            return isTachho;
        }

        /// <summary>
        /// MAP and MAPCHART both take the map path.
        /// </summary>
        internal static bool IsMap(EObjectType typeIn)
        {
            bool isMap = false;
            if (typeIn == EObjectType.MAP)
            {
                isMap = true;
            }
            else if (typeIn == EObjectType.MAPCHART)
            {
                isMap = true;
            }
            return isMap;
        }

        internal static bool IsTimeLine(EObjectType typeIn)
        {
            bool isTimeLine = false;
            if (typeIn == EObjectType.TIMELINE)
            {
                isTimeLine = true;
            }
            return isTimeLine;
        }

        internal static bool IsBulletGraph(EObjectType typeIn)
        {
            bool isBulletGraph = false;
            if (typeIn == EObjectType.BULLETGRAPH)
            {
                isBulletGraph = true;
            }
            return isBulletGraph;
        }

        internal static bool IsGantt(EObjectType typeIn)
        {
            bool isGantt = false;
            if (typeIn == EObjectType.GANTTCHART)
            {
                isGantt = true;
            }
            return isGantt;
        }

        internal static bool IsSparkLine(EObjectType typeIn)
        {
            bool isSparkLine = false;
            if (typeIn == EObjectType.SPARKLINE)
            {
                isSparkLine = true;
            }
            return isSparkLine;
        }

        internal static bool IsStarMulti(EObjectType typeIn)
        {
            bool isStarMulti = false;
            if (typeIn == EObjectType.STARMULTI)
            {
                isStarMulti = true;
            }
            return isStarMulti;
        }

        /// <summary>
        /// True for each type handled by the four factory paths of BuildAllPowerObjectSingle:
        /// graphics, tables, tachos and maps. Example: CUBE is true through IsTacho, while XLREPORT
        /// is false.
        /// </summary>
        internal static bool IsAllPower(EObjectType typeIn)
        {
            bool isAllPower = false;
            if (IsGraphic(typeIn))
            {
                isAllPower = true;
            }
            else if (IsTable(typeIn))
            {
                isAllPower = true;
            }
            else if (IsTacho(typeIn))
            {
                isAllPower = true;
            }
            else if (IsMap(typeIn))
            {
                isAllPower = true;
            }

            return isAllPower;
        }

        /// <summary>
        /// Creates one document object for a resource. Without an existing object, or with
        /// isFirstDocIn false, it dispatches on the object type to the graph, table, tacho or map
        /// builder, each gated by a module right in UserInfos. With isFirstDocIn true and an
        /// object, that object is reused and only its resource id changes. Types outside those
        /// four, and missing rights, leave the result as starObjIn, which may be null.
        /// </summary>
        public async Task<IStarObj> BuildAllPowerObjectSingle(string resIdIn, EObjectType typeIn, LanravanThemeItem lanravanThemeItemIn, IStarObj starObjIn, bool isFirstDocIn, bool isMultiIn = false)
        {
            bool isFirstDoc = isFirstDocIn;

            if (starObjIn == null)
            {
                isFirstDoc = false;
            }

            IStarObj iStarObj = starObjIn;

            // A new object is named AdHocObject with an empty uid, unless an existing object
            // supplies its presentation name and uid.
            string objectName = "AdHocObject";
            string objectUid = "";
            if (iStarObj != null)
            {
                objectName = iStarObj.PresObj.Name;
                objectUid = iStarObj.PresObj.Uid;
            }

            if (!isFirstDoc)
            {
                if (IsGraphic(typeIn))
                {
                    // Only the graph path tolerates a null theme item for its group id. The table,
                    // tacho and map calls read lanravanThemeItemIn.GroupId directly and need a
                    // non-null item.
                    if (starMainPage.UserInfos != null && starMainPage.UserInfos.HasSyreVoGraphics)
                    {
                        string groupId = lanravanThemeItemIn != null ? lanravanThemeItemIn.GroupId : "";
                        iStarObj = await this.BuildGraphObject(starMainPage, starObjIn, resIdIn, isFirstDoc, objectName, objectUid, groupId);
                    }
                    else
                    {
                        // Without the right, the message is only logged: iStarObj keeps starObjIn
                        // and no exception reaches the caller.
                        Logger.Log("Dokumente von diesem Typ können aufgrund fehlender Modulrechte nicht geöffnet werden.");
                    }
                }
                else if (IsTable(typeIn))
                {
                    if (starMainPage.UserInfos != null && starMainPage.UserInfos.HasSyreVoTable)
                    {
                        iStarObj = await this.BuildTableObject(starMainPage, starObjIn, resIdIn, isFirstDoc, objectName, objectUid, lanravanThemeItemIn.GroupId);
                    }
                    else
                    {
                        Logger.Log("Dokumente von diesem Typ können aufgrund fehlender Modulrechte nicht geöffnet werden.");
                    }
                }
                else if (IsTacho(typeIn))
                {
                    if (starMainPage.UserInfos != null && starMainPage.UserInfos.HasSyreVoTacho)
                    {
                        iStarObj = await this.BuildTachoObject(starMainPage, starObjIn, resIdIn, isFirstDoc, objectName, objectUid, lanravanThemeItemIn.GroupId);
                    }
                    else
                    {
                        Logger.Log("Dokumente von diesem Typ können aufgrund fehlender Modulrechte nicht geöffnet werden.");
                    }
                }
                else if (IsMap(typeIn))
                {
                    if (starMainPage.UserInfos != null && starMainPage.UserInfos.HasSyreVoMaps)
                    {
                        iStarObj = await this.BuildMapObject(starMainPage, starObjIn, resIdIn, isFirstDoc, objectName, objectUid, lanravanThemeItemIn.GroupId);
                    }
                    else
                    {
                        Logger.Log("Dokumente von diesem Typ können aufgrund fehlender Modulrechte nicht geöffnet werden.");
                    }
                }
            }
            else
            {
                iStarObj = starObjIn;

                if (iStarObj != null)
                {
                    iStarObj.ResId = resIdIn;
                }
            }

            // When building a child for a multi document (isMultiIn true), rights and theme item
            // are not copied here.
            if (isMultiIn == false)
            {
                if (iStarObj != null)
                {
                    if (lanravanThemeItemIn != null)
                    {
                        iStarObj.UserRightsResource = lanravanThemeItemIn.UserRights;
                        iStarObj.ThemeItem = lanravanThemeItemIn;
                    }
                }
                else
                {
                    if (IsXlReport(typeIn))
                    {
                        if (lanravanThemeItemIn != null && iStarObj != null)
                        {
                            iStarObj.UserRightsResource = lanravanThemeItemIn.UserRights;
                            iStarObj.ThemeItem = lanravanThemeItemIn;
                        }
                    }

                    if (IsFile(typeIn))
                    {
                        if (lanravanThemeItemIn != null && iStarObj != null)
                        {
                            iStarObj.UserRightsResource = lanravanThemeItemIn.UserRights;
                            iStarObj.ThemeItem = lanravanThemeItemIn;
                        }
                    }

                    if (IsImage(typeIn))
                    {
                        if (lanravanThemeItemIn != null && iStarObj != null)
                        {
                            iStarObj.UserRightsResource = lanravanThemeItemIn.UserRights;
                            iStarObj.ThemeItem = lanravanThemeItemIn;
                        }
                    }
                }
            }

            if (iStarObj != null)
            {
                // A missing session uid is filled from the active control id of the object's data,
                // the same id the builders use for the object's Uid.
                if (iStarObj.LanravanObj != null && iStarObj.LanravanObj.SessionObjectUid == null)
                {
                    iStarObj.LanravanObj.SessionObjectUid = iStarObj.LanravanObj.AllPowerData.ActiveAllPowerControlID;
                }
            }

            return iStarObj;
        }

        /// <summary>
        /// BuildAllPowerObjectSingle only calls this with isFirstDoc false, so the create branch
        /// runs. It sets up a base object carrying the resource id, uid and group id, calls the
        /// factory, and copies the active control id into the new object's uid. A null result from
        /// the factory ends the build with null.
        /// </summary>
        private async Task<IStarObj> BuildMapObject(IStarMainPage starMainPageIn, IStarObj starObjIn, string resIdIn, bool isFirstDoc, string name, string uid, string groupIdIn = null)
        {
            MapBaseObj mapBaseObj = null;
            IMapObj mapObj = null;

            if (isFirstDoc)
            {
                if (starObjIn != null)
                {
                    mapObj = starObjIn.LanravanObj as IMapObj;
                }
            }
            else
            {
                mapBaseObj = new MapBaseObj(name, resIdIn, name, 0, 0, 200, 200)
                {
                    ResourceID = resIdIn,
                    Uid = uid,
                    Visible = true,
                    PresAppearance = new PresAppearance(),
                    GroupID = groupIdIn
                };

                this._mapObjFactory = CommonControlsStaticInstances.Container.Resolve<IMapObjFactory>();
                mapObj = await _mapObjFactory.CreateMapObj(starMainPageIn, mapBaseObj, starObjIn);

                if (mapObj == null)
                {
                    return null;
                }

                mapObj.Uid = mapObj.AllPowerData.ActiveAllPowerControlID;
            }

            // A newly created object is stored as its own Map.
            if (isFirstDoc == false)
            {
                mapObj.Map = mapObj;
            }

            // In the first-doc branch this would return null, since InitStarObjForMulti only
            // creates a wrapper when isFirstDoc is false.
            IStarObj iStarObj = this.InitStarObjForMulti(starMainPageIn, mapObj, mapBaseObj, isFirstDoc);

            if (iStarObj != null)
            {
                iStarObj.ResId = resIdIn;
            }

            return iStarObj;
        }

        /// <summary>
        /// Same steps as BuildMapObject with the tacho factory; a newly created object is stored as
        /// its own Tacho.
        /// </summary>
        private async Task<IStarObj> BuildTachoObject(IStarMainPage starMainPageIn, IStarObj starObjIn, string resIdIn, bool isFirstDoc, string name, string uid, string groupIdIn = null)
        {
            TachoBaseObj tachoBaseObj = null;
            ITachoObj tachoObj = null;

            if (isFirstDoc)
            {
                if (starObjIn != null)
                {
                    tachoObj = starObjIn.LanravanObj as ITachoObj;
                }
            }
            else
            {
                tachoBaseObj = new TachoBaseObj(name, resIdIn, name, 0, 0, 200, 200)
                {
                    ResourceID = resIdIn,
                    Uid = uid,
                    Visible = true,
                    PresAppearance = new PresAppearance(),
                    GroupID = groupIdIn
                };

                this._tachoObjFactory = CommonControlsStaticInstances.Container.Resolve<ITachoObjFactory>();
                tachoObj = await _tachoObjFactory.CreateTachoObj(starMainPageIn, tachoBaseObj, starObjIn);

                if (tachoObj == null)
                {
                    return null;
                }

                tachoObj.Uid = tachoObj.AllPowerData.ActiveAllPowerControlID;
            }

            if (isFirstDoc == false)
            {
                tachoObj.Tacho = tachoObj;
            }

            IStarObj iStarObj = this.InitStarObjForMulti(starMainPageIn, tachoObj, tachoBaseObj, isFirstDoc);

            if (iStarObj != null)
            {
                iStarObj.ResId = resIdIn;
            }

            return iStarObj;
        }

        /// <summary>
        /// Same steps as BuildMapObject with the graph factory; a newly created object is stored as
        /// its own Graph.
        /// </summary>
        private async Task<IStarObj> BuildGraphObject(IStarMainPage starMainPageIn, IStarObj starObjIn, string resIdIn, bool isFirstDoc, string name, string uid, string groupIdIn = null)
        {
            GraphBaseObj graphBaseObj = null;
            IGraphObj graphObj = null;

            if (isFirstDoc)
            {
                if (starObjIn != null)
                {
                    graphObj = starObjIn.LanravanObj as IGraphObj;
                }
            }
            else
            {
                graphBaseObj = new GraphBaseObj(name, resIdIn, name, 0, 0, 200, 200)
                {
                    ResourceID = resIdIn,
                    Uid = uid,
                    Visible = true,
                    PresAppearance = new PresAppearance(),
                    GroupID = groupIdIn
                };

                this._grapfObjFactory = CommonControlsStaticInstances.Container.Resolve<IGraphObjFactory>();
                graphObj = await _grapfObjFactory.CreateGraphObj(starMainPageIn, graphBaseObj, starObjIn);

                if (graphObj == null)
                {
                    return null;
                }

                graphObj.Uid = graphObj.AllPowerData.ActiveAllPowerControlID;
            }

            if (isFirstDoc == false)
            {
                graphObj.Graph = graphObj;
            }

            IStarObj iStarObj = this.InitStarObjForMulti(starMainPageIn, graphObj, graphBaseObj, isFirstDoc);

            if (iStarObj != null)
            {
                iStarObj.ResId = resIdIn;
            }

            return iStarObj;
        }

        /// <summary>
        /// Same steps as BuildMapObject with the table factory; a newly created object is stored as
        /// its own Table.
        /// </summary>
        private async Task<IStarObj> BuildTableObject(IStarMainPage starMainPageIn, IStarObj starObjIn, string resIdIn, bool isFirstDoc, string name, string uid, string groupIdIn = null)
        {
            TableBaseObj tableBaseObj = null;
            ITableObj tableObj = null;

            if (isFirstDoc)
            {
                if (starObjIn != null)
                {
                    tableObj = starObjIn.LanravanObj as ITableObj;
                }
            }
            else
            {
                tableBaseObj = new TableBaseObj(name, resIdIn, name, 0, 0, 200, 200)
                {
                    ResourceID = resIdIn,
                    Uid = uid,
                    Visible = true,
                    PresAppearance = new PresAppearance(),
                    GroupID = groupIdIn
                };

                this._tableObjFactory = CommonControlsStaticInstances.Container.Resolve<ITableObjFactory>();
                tableObj = await _tableObjFactory.CreateTableObj(starMainPageIn, tableBaseObj, starObjIn);

                if (tableObj == null)
                {
                    return null;
                }

                tableObj.Uid = tableObj.AllPowerData.ActiveAllPowerControlID;
            }

            if (isFirstDoc == false)
            {
                tableObj.Table = tableObj;
            }

            IStarObj iStarObj = this.InitStarObjForMulti(starMainPageIn, tableObj, tableBaseObj, isFirstDoc);

            if (iStarObj != null)
            {
                iStarObj.ResId = resIdIn;
            }

            return iStarObj;
        }

        /// <summary>
        /// Wraps a newly built object in a star object made by the factory from its base object and
        /// links the two in both directions. It clears the changed flags so a fresh build starts
        /// unchanged, gives the presentation object a new GUID when its uid is empty, and copies
        /// the base object's Visible flag. With isFirstDocIn true nothing is created and null is
        /// returned.
        /// </summary>
        private IStarObj InitStarObjForMulti(IStarMainPage starMainPageIn, IStarLightLanravanObj starLightLanravanObjIn, LanravanObjBaseObj lanravanObjBaseObjIn, bool isFirstDocIn)
        {
            IStarObj iStarObj = null;

            if (isFirstDocIn == false)
            {
                IStarObjFactory starObjFactory = CommonControlsStaticInstances.Container.Resolve<IStarObjFactory>();
                iStarObj = starObjFactory.CreateStarObj(starMainPageIn, lanravanObjBaseObjIn, null);

                iStarObj.LanravanObj = starLightLanravanObjIn;

                // The LanravanObj link must be set before this call, because ClearChanged does
                // nothing for an object without one.
                this.ClearChanged(iStarObj);

                // Example: a new ad-hoc build passes uid "" into the base object; if the
                // presentation object ends up with that empty uid, it receives a GUID string here.
                if (string.IsNullOrEmpty(iStarObj.PresObj.Uid))
                {
                    iStarObj.PresObj.Uid = Guid.NewGuid().ToString();
                }

                starLightLanravanObjIn.StarObj = iStarObj;
                starLightLanravanObjIn.Visible = lanravanObjBaseObjIn.Visible;
            }

            return iStarObj;
        }

        /// <summary>
        /// Overload for multi documents. The base object is a MultiDocBaseObj named AdHocObject
        /// with an empty uid, built here from the resource id. The same linking, flag reset and
        /// GUID steps as in the other overload then follow.
        /// </summary>
        private IStarObj InitStarObjForMulti(IStarMainPage starMainPageIn, IStarLightLanravanObj starLightLanravanObjIn, string resIdIn, bool isFirstDocIn)
        {
            IStarObj iStarObj = null;

            if (isFirstDocIn == false)
            {
                string name = "AdHocObject";
                string uid = "";
                MultiDocBaseObj mObj = new MultiDocBaseObj(name, resIdIn, name, 0, 0, 200, 200)
                {
                    ResourceID = resIdIn,
                    Uid = uid,
                    Visible = true,
                    PresAppearance = new PresAppearance()
                };

                MultiDocBaseObj multiDocBaseObj = mObj;
                IStarObjFactory starObjFactory = CommonControlsStaticInstances.Container.Resolve<IStarObjFactory>();
                iStarObj = starObjFactory.CreateStarObj(starMainPageIn, multiDocBaseObj, null);

                iStarObj.LanravanObj = starLightLanravanObjIn;

                this.ClearChanged(iStarObj);

                if (string.IsNullOrEmpty(iStarObj.PresObj.Uid))
                {
                    iStarObj.PresObj.Uid = Guid.NewGuid().ToString();
                }

                starLightLanravanObjIn.StarObj = iStarObj;
                starLightLanravanObjIn.Visible = multiDocBaseObj.Visible;
            }

            return iStarObj;
        }

        /// <summary>
        /// Resets the changed flag on the object and on each of its children that has an
        /// LanravanObj. Children are skipped when the parent has no LanravanObj.
        /// </summary>
        private void ClearChanged(IStarObj starObjIn)
        {
            if (starObjIn != null)
            {
                if (starObjIn.LanravanObj != null)
                {
                    starObjIn.LanravanObj.HasChanged = false;

                    if (starObjIn.MultiStarDocs != null && starObjIn.MultiStarDocs.Count > 0)
                    {
                        // Only direct children are reset; the MultiStarDocs of a child are not
                        // visited.
                        foreach (IStarObj starObj in starObjIn.MultiStarDocs)
                        {
                            if (starObj.LanravanObj != null)
                            {
                                starObj.LanravanObj.HasChanged = false;
                            }
                        }
                    }
                }
            }

            if (starObjIn != null)
            {
                _ = starObjIn.LanravanObj as ITableObj;
            }
        }

        #endregion methData
    }
}
