/*
 * Declares the main page, which hosts the current IStarPage and a layout page laid over the
 * others. It carries session state shared across the application: server connector and functions,
 * settings, project, user credentials, busy flags, statistics, and the return and export slots. It
 * switches pages through SetPageAsync and ResetPage, declares ActPageChanged and
 * PageContentChanged, shows dialogs and busy indicators, and routes server errors through
 * HandleException and ShowCompletedError. IStarPage below models a page as a list of star objects
 * with build and VB-instance state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Unity;
using System.Threading.Tasks;
using VelnoNia.PresInterfaces;
using CalvoVia.SerialPdf;
using CalvoVia.MetaInfos;
using CalvoVia.Server;
using CalvoVia.Project;


namespace VelnoNia
{


    public interface IStarMainPage
    {
        bool AllowMultithreadingOnUserActions { get; }

        bool isBusy { get; set; }
        bool isBusy2 { get; set; }

        bool DontBuildPage { get; set; }

        bool CalledFromSetPage { get; set; }

        IStarPage ActPage { get; set; }
        /// <summary>
        /// The event argument is typed IStarPage, whereas PageContentChanged's is a bool.
        /// </summary>
        event EventHandler<IStarPage> ActPageChanged;
        event EventHandler<bool> PageContentChanged;

        EServerResult LastServerResult { get; set; }

        IWcfConnector WcfConnector { get; set; }                       // contains also the ref to the service


        bool HasSpaceAccess(int needed);

        MetaData MetaData { get; }

        IStarSettings StarSettings { get; set; }

        IBuildActions BuildActions { get; set; }

        IBuilder BuilderOfObjects { get; set; }


        IWcfServerFunctions WcfServerFunctions { get; set; }              // have to be instantiated; contain the functions for calling wcf-wrapper-functions

        int SpeedBytesPerSecond { get; set; }

        List<ImageCache> ImageCaches { get; set; }   // contains datas for all images (icons are also images)

        PresProject PresProject { get; set; }

        StarElement ResultStarElement { get; set; }

        Statistics ServerStatisticItems { get; set; }    // single statistics

        Assembly CompiledAssembly { get; }

        IPerformanceInfo PerformanceInfo { get; set; }

        List<StarPresentationPagePrintDefs> StarPresentationPagePrintDefinitions { get; set; }

        Statistics StatisticItems { get; set; }

        UserInfos UserInfos { get; set; }    // SingleItem

        void CanvasChildrenAdd(Object element);

        bool ScriptBlockServerActions { get; set; }

        ILanravanObjectServerFunctions LanravanObjectServerFunctions { get; set; }

        void CanvasChildrenClear();
        Object GetActualPageBorder();
        void InitStarMainPage();

        /// <summary>
        /// Besides the parameterless form, setup can take a Unity container and a WCF connector.
        /// </summary>
        void InitStarMainPage(IUnityContainer containerIn, IWcfConnector pmWcfConnector);

        void ClearProject();
        CalvoVia.MetaInfos.StarDim GetDimByMasterId(DimId dimid);
        CalvoVia.MetaInfos.StarDim GetDimFromDimId(DimId pmDimId, bool pmCheckView);
        object GetFrameworkElement(string uid);
        System.Collections.Generic.IList<IStarObj> GetLayoutPage();
        void ResetAllPages(string actpagename);
        IStarPage GetPageFromNameNoLoad(string text);
        int GetPageIndexFromName(string text);
        IStarObj GetStarObject(string uid);
        void SetLastServerResult(EServerResult result);

        Task ShowDialog(string message, bool localize, string title, string primaryButtonText);
        /// <summary>
        /// There are three dialog calls: one with a fixed title and button, a params form, and a
        /// confirmation that returns a bool and takes buttons and an icon.
        /// </summary>
        Task ShowDialog(string message, bool localize, params string[] args);
        Task<bool> ShowConfirmDialog(string message, string title, bool localize, MessageBoxButtons buttons, MessageBoxIcon icon, params string[] args);


        List<IStarLightLanravanObj> NeedsRebuildLanravanObjs { get; }

        /// <summary>
        /// doUpdateIn defaults to true, and ClearBusyIndicator's source defaults to empty.
        /// </summary>
        void SetBusyIndicator(string message, bool doUpdateIn = true);
        void ClearBusyIndicator(string source = "");
        Task SetPageNoAnimation(string pagename);
        void SetBusy(string message);
        bool AllowCache();

        /// <summary>
        /// Two values come back: the return value, and free through the out parameter.
        /// </summary>
        long GetStorageData(out long free);

        void SetLastServerInfos(ServerData serverData);

        void SaveElements(string path, byte[] compressed, PresItemInfos iteminfos, StarDim dim);

        ServerData LastServerData { get; set; }

        /// <summary>
        /// ReturnString through DocumentRawBytes are declared as plain read-write properties for
        /// strings and byte arrays, with no method tying them to a particular call.
        /// </summary>
        string ReturnString { get; set; }

        string ReturnString2 { get; set; }

        string[] ReturnStrings { get; set; }

        byte[] ReturnData { get; set; }

        byte[] ReturnData2 { get; set; }

        List<byte[]> ExportFilesInBytes { get; set; }
        string[] ExportFileNames { get; set; }

        bool SizeChangedFromThemenPanel { get; set; }

        byte[] DocumentRawBytes { get; set; }

        /// <summary>
        /// A call with exactly three arguments binds to the three-parameter overload below, because
        /// C# prefers a candidate that needs no default arguments. This overload is chosen only
        /// when starobj or actionIn is passed.
        /// </summary>
        void HandleException(EWcfFunction function, Exception ex, bool show, IStarObj starobj = null
            , ServerAction actionIn = null
            );

        /// <summary>
        /// The ServerData form returns a Task, while the EServerResult form below returns void, so
        /// only the former can be awaited.
        /// </summary>
        Task ShowCompletedError(EWcfFunction function, ServerData serverdata, string errormessage, IStarObj starObj = null);

        CalvoVia.Controls.PresBaseObj GetLayoutObject(CalvoVia.Controls.PresBaseObj obj);

        void HandleException(EWcfFunction functionIn, Exception exceptionIn, bool showIn);

        void ShowCompletedError(EWcfFunction function, EServerResult xserverresult, string errormessage, IStarObj starobj = null);

        Task SaveDynamicXlsExport(byte[] xlssheet, string cryptpw, string server, string serverurl, bool actionInBoolParam1, bool calledfromadhoc, bool isStaticIn, EActionType eActionType);

        void Rescale(double zoomfactor);

        string GetUserName();

        void ClearDocumentPanelBusyCursor(IStarObj starObj);

        /// <summary>
        /// The caller arrives as an EPageCaller. Its aliases share values, so HistoryDialog and
        /// FromClickHistory cannot be told apart from History here.
        /// </summary>
        Task<bool> SetPageAsync(string pageName, EPageCaller caller);

        object GetCanvas();

        string UserPW { get; set; }

        string UserName { get; set; }

        string LoginResult { get; set; }

        /// <summary>
        /// Same default as ResetPage: completeReset is true unless passed.
        /// </summary>
        Task<bool> ResetPageFromContextMenu(bool loadPageFromServer, bool completeReset = true);

        /// <summary>
        /// Resets the actual page; completeReset defaults to true.
        /// </summary>
        Task<bool> ResetPage(bool loadPageFromServer, bool completeReset = true);

        /// <summary>
        /// The page whose objects are laid over every other page.
        /// </summary>
        IStarPage LayoutPage { get; set; }

        /// <summary>
        /// Both server calls take an Action, delegateIn, alongside the message flag.
        /// </summary>
        Task RestartServerNewProject(bool reloadcache, bool message, Action delegateIn);

        Task ResetServerCache(bool message, Action delegateIn);

        bool DeveloperProjectIsDirty();

        bool RunPrivacyMode();

        bool HasPresenationDesignerFromLogin { get; set; }

        bool HasPresenationDesigner { get; set; }

        IStarLightLanravanObj Clone(IStarLightLanravanObj starLightLanravanObj);

        /// <summary>
        /// This Count belongs to the main page, whereas an IStarPage gets its own Count from IList.
        /// </summary>
        int Count { get; }

        bool ActPageContentChanged { get; set; }

        bool ActPageContentForCollaborationChanged { get; set; }

        void ResetObjectChanged();

        Task<bool> GetPageOkFromNameLoad(string pageNameIn);

        /// <summary>
        /// fnSaveProjectIn is optional and defaults to null.
        /// </summary>
        bool Ask4Continue(Action fnSaveProjectIn = null);
    }






    /// <summary>
    /// A page is itself an IList of star objects, so adding, removing, counting and enumerating its
    /// objects use the list members.
    /// </summary>
    public interface IStarPage : IList<IStarObj>
    {
        CalvoVia.AllPower.StarAnalysisOptions.EPLanravanPeriodOption PeriodOption
        {
            get;
            set;
        }

        PageName PageName { get; set; }     // Name of the Page in ModelTree (eg:pagex0c0)

        PresPageS PresPage { get; set; }

        double ZoomFactor { get; set; }

        Object GetPageBorder();

        bool Builded { get; set; }

        bool FirstTimeInitiated { get; set; }

        bool ActivatedCalled { get; set; }

        bool PageApplicationVBActivatedCodeMissing { get; set; }

        /// <summary>
        /// The VB instance, its type, and the initiated and activated-code-missing flags are all
        /// settable per page.
        /// </summary>
        Object PageApplicationVBInstance { get; set; }

        Type PageApplicationVBType { get; set; }

        bool PageApplicationVBVInitiated { get; set; }

        int BuildCounter
        {
            get;
            set;
        }

        string ClearedPageName { get; set; }

        bool OwnsLayoutObjects { get; set; }

        bool ActualElementChanged { get; set; }
        /// <summary>
        /// Visibility of the busy and ready elements is set by a bool, while the matching getters
        /// return object.
        /// </summary>
        void SetVisibleOnBusyElement(bool value);
        void SetVisibleOnReadyElement(bool value);

        object GetVisibleOnBusyElement();
        object GetVisibleOnReadyElement();
    }


}
