/*
 * Manages the presentation's pages as a list, loading each page definition from the server on
 * first use, showing the active page and tracking chosen dimension elements. Page building ends in
 * a busy cycle: ClearBusy1 hides unfinished objects and queues AssureData actions, batched server
 * actions run through ExecuteLateServerActions, ClearBusyPart2 runs deferred scripts and rebuilds
 * flagged objects, and ClearBusyPart3 releases waiters, restores visibility and lowers the busy
 * indicator. These steps share needsrebuildmikobjs, ScriptMethods,
 * BuildActions.BatchedServerActions and IsShowContentGridAfterBuildInProgress, while the static
 * StarObjectInfoList maps uids to objects. Server errors end in dialogs via CompletedError;
 * further members cover languages, ETL and OLAP imports, CSV export, zoom and client shutdown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using Microsoft.Web.WebView2.Wpf;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.LanravanComboTree;
using GalmeVo.WPF.CommonControls.Controls.Panels;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Helpers.Settings;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.CommonModels.PresModels;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.NativeControls;
using GalmeVo.WPF.Presentation.Print;
using GalmeVo.WPF.Presentation.Scripts;
using GalmeVo.WPF.Presentation.Server;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.Delegates;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using PrinoVia.TalveTroWcf;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.SerialPdf;
using CalvoVia.Server;
using CalvoVia.Themes;
using Xceed.Wpf.Toolkit;
using FontFamily = System.Windows.Media.FontFamily;
using Microsoft.Win32;
using Syncfusion.Windows.Controls.Grid.Converter;
using Unity;
using Label = System.Windows.Controls.Label;
using RadioButton = System.Windows.Controls.RadioButton;

namespace GalmeVo.WPF.Presentation.MainPage
{
    /// <summary>
    /// The active page class
    /// </summary>
    /// <seealso cref="System.Collections.Generic.List&lt;VelnoNia.IStarPage&gt;" />
    public class StarMainPage : List<StarPage>, IStarMainPage
    {
        /// <summary>
        /// List of all active presentation objects
        /// </summary>
        public static Dictionary<string, IStarObj> StarObjectInfoList;

        /// <summary>
        /// Set through SetFirstPageShownDelegate and reset to null by ClearProject along with
        /// pageChangedDelegate and the logout callback.
        /// </summary>
        public FirstPageShownDelegate firstpageshowndelegate;
        /// <summary>
        /// Holds the page-change callback given to SetPageChangedDelegate; ClearProject drops it,
        /// so a host that reuses this instance after clearing must register it again.
        /// </summary>
        public PageChanged pageChangedDelegate;
        /// <summary>
        /// Called by SetPageSize with true after it has given the canvas a new width and height, so
        /// the host can react to the new page extent; stays null until SetResizeDelegate is called.
        /// </summary>
        public ResizeDelegate resizedelegate;

        /// <summary>
        /// Source of the services this page resolves (settings, connector, dialog service,
        /// dispatcher helper); it is captured by the first InitStarMainPage overload, and the
        /// parameterless overload and InitStarSettings rely on it being set already.
        /// </summary>
        private Unity.IUnityContainer _container;
        /// <summary>
        /// Dispatcher helper resolved from the container; ClosePresentation, ExitApplication and
        /// ResetAllPages route UI work such as ClearProject and page rebuilding through it.
        /// </summary>
        private IDispatcherHelper _dispatcher;
        /// <summary>
        /// Created by the parameterless InitStarMainPage; ResetPageFromContextMenu forwards to it,
        /// so that overload must have run before a context-menu reset.
        /// </summary>
        private ContextMenuHandler _contextMenuHandler;
        /// <summary>
        /// Rebuilt on every InitStarMainPage call with the current
        /// StarSettings.MarginSizeForPrinting, so a changed margin takes effect on the next
        /// initialisation.
        /// </summary>
        private ControlsVisualPrinter _controlsVisualPrinter;
        private readonly Border _disableBorder;

        /// <summary>
        /// Callback run by Logout after the canvas and active page are cleared; set with
        /// SetLogoutDelegate and dropped by ClearProject.
        /// </summary>
        private LogoutDelegate _logoutDelegate;
        /// <summary>
        /// Stored by GetOlapImportDefs and GetOlapImportDefsAsync before the server call and read
        /// later by GotOlapImportDefs, so the choice to show the list in a dialog travels from the
        /// request to the callback through this field.
        /// </summary>
        private bool workShowOlapImportDefsMessageBox;
        /// <summary>
        /// A delegate for opening the favoritesform
        /// </summary>
        public CallFavoritesFormDelegate callfavoritesformdelegate;

        /// <summary>
        /// Parameters to use only the busyIndicator
        /// </summary>
        public int IsShowContentGridAfterBuildInProgress { get; set; }
        /// <summary>
        /// Host busy control handed in by the constructor; when it is null, SetBusyIndicator and
        /// ClearBusyIndicator only write a debug log line and change no state.
        /// </summary>
        private BusyIndicator BusyIndicator;
        /// <summary>
        /// Depth counter raised by each SetBusyIndicator and lowered by each ClearBusyIndicator; it
        /// keeps the indicator up only while UseNestedBusyIndicator is true. Example: nested mode
        /// on, two sets give 2, the first clear leaves 1 and the indicator busy, the second reaches
        /// 0 and hides it.
        /// </summary>
        private int NestedBusyIndicator;
        /// <summary>
        /// Turned on by CallLanravanEtlJob and off again by LanravanEtlJobFinished or its failure
        /// path; ClearBusyIndicator also switches it off once it hides the indicator.
        /// </summary>
        private bool useNestedBusyIndicator;
        public bool UseNestedBusyIndicator { get { return useNestedBusyIndicator; } set { useNestedBusyIndicator = value; } }

        public int nrrendered;
        public int needsrendering;
        /// <summary>
        /// While true, CompletedError returns at once, showing no dialog and not calling
        /// ClearBusy1.
        /// </summary>
        private bool suppresserrors;
        /// <summary>
        /// Nesting depth of ClearBusy1 dispatching batched server actions; it is incremented inside
        /// the lock before ExecuteLateServerActions and compared with the page's
        /// MaxServerActionsCalls to stop endless loops of ClearBusy1 and server actions.
        /// </summary>
        private int LevelExecuteLateServerActions;
        private const int MaxLevelExecuteLateServerActions = 30;
        /// <summary>
        /// Set when the page's activated script has to wait; ClearBusy1 resets it when the page
        /// does not defer activation or runs after-activated early, while ClearBusyPart2 calls
        /// CallPageActivated and resets it when the page defers activation until its objects are
        /// built.
        /// </summary>
        public bool Deferredpagescript;

        public LanravanActions LanravanActions { get; set; }
        /// <summary>
        /// Reads through to WcfServerFunctions and yields null when that is not set;
        /// RestartServerNewProject and ResetServerCache read it after CallServerCommand to report
        /// the server's result.
        /// </summary>
        public CalvoVia.Project.ServerData ServerCommandResult
        {
			 get { return WcfServerFunctions?.ServerCommandResult; }
			 set { WcfServerFunctions.ServerCommandResult = value; }
        }
        public delegate void OlapImportDefsAvailableEvent();
        /// <summary>
        /// Raised by GotOlapImportDefs right after OlapImportDefs is filled from DocumentRawBytes
        /// and before any dialog is shown.
        /// </summary>
        public event OlapImportDefsAvailableEvent OlapImportDefsAvailable;

        /// <summary>
        /// Signature of the logout callback: it receives this page and the clear flag given to
        /// Logout.
        /// </summary>
        public delegate void LogoutDelegate(StarMainPage starMainPage, bool show);

        /// <summary>
        /// Copied from UserInfos.HasSyreVoPresentationDesigner whenever user infos are loaded;
        /// CompletedError checks it together with HasPresenationDesigner when the server reports a
        /// missing project.
        /// </summary>
        public bool HasPresenationDesignerFromLogin { get; set; }
        public bool HasPresenationDesigner { get; set; }

        /// <summary>
        /// Job list filled by GotLanravanEtlJobs from the server reply; the data-source helpers
        /// further down read LanravanEtlJobInfos instead.
        /// </summary>
        private string[] LanravanEtlJobs { get; set; }


        /// <summary>
        /// the threads called in ServerCaller with EUserRequest.AssureActualData (need thread-synchronization)
        /// </summary>
        public List<ManagedAutoResetEvent> calledfillpagethreads = new List<ManagedAutoResetEvent>();
        /// <summary>
        /// Wait handles of pending AssureActualData calls; WaitForAllReady blocks on all of them
        /// before continuing, and WaitForThreadEvents and ClearBusyPart3 empty the list.
        /// </summary>
        public List<ManagedAutoResetEvent> calledassureactualdatathreads = new List<ManagedAutoResetEvent>();
        /// <summary>
        /// Lets AllowPageAnimation report true exactly once, for the first read, whatever the other
        /// animation settings say.
        /// </summary>
        bool firstpage = true;

        /// <summary>
        /// a Forms pbject had to changed after server action
        /// </summary>
        public List<IStarLightLanravanObj> needsrebuildmikobjs = new List<IStarLightLanravanObj>();
        /// <summary>
        /// custom error from client test script ErrorStringAsync
        /// </summary>
        public string ErrorStringAsyncDetails = "";
        /// <summary>
        /// Serialises ClearBusy1's check of open batched actions and the dispatch that follows, so
        /// the count check and the dispatch happen without another ClearBusy1 interleaving.
        /// </summary>
        private object clearBusy1Lock = new object();
        /// <summary>
        /// Guards GotLanravanEtlJobs while it reads DocumentRawBytes and replaces LanravanEtlJobs,
        /// so overlapping callbacks do not interleave.
        /// </summary>
        private readonly object _eltLock = new object();
        /// <summary>
        /// Static, so it serialises ShowChangedLanravanObjects across all StarMainPage instances and
        /// not just this one.
        /// </summary>
        private static readonly object ShowChangedLanravanObjectsLock = new object();

        /// <summary>
        /// Runs the full initialisation before the busy indicator is stored, so nothing called from
        /// InitStarMainPage can use the indicator; a null busyIndicatorIn keeps all busy calls
        /// log-only.
        /// </summary>
        public StarMainPage(Unity.IUnityContainer container, IWcfConnector pmWcfConnector = null, BusyIndicator busyIndicatorIn = null)
        {
            Logger.Log("START StarMainPage");
            InitStarMainPage(container, pmWcfConnector);
            BusyIndicator = busyIndicatorIn;
            Logger.Log("END StarMainPage");
        }
        
        /// <summary>
        /// First-stage setup: resolves the connector when none is passed, copies user infos, themes
        /// and settings from it and creates the helper objects. Each helper is created with ??, so
        /// a repeated call keeps the objects other parts already hold. The parameterless overload
        /// adds the page builders afterwards.
        /// </summary>
        public void InitStarMainPage( Unity.IUnityContainer container, IWcfConnector pmWcfConnector = null)
        {
            Logger.Log("START InitStarMainPage");
            _container = container;
            WcfConnector = pmWcfConnector ?? _container.Resolve<IWcfConnector>();
            // Without extended user infos the connector has no login data, so setup stops here and
            // settings, lists, dispatcher and DialogService stay unset until a later call.
            if (WcfConnector.ExtendedUserInfos == null) {return;}
            UserInfos = WcfConnector.ExtendedUserInfos.UserInfos;
            HasPresenationDesignerFromLogin = UserInfos.HasSyreVoPresentationDesigner;
            Themes = WcfConnector.ExtendedUserInfos.Themes;
            ThemesColRows = WcfConnector.ExtendedUserInfos.ThemesColRows;
            // StarSettings is resolved once and then shared with the connector, so both see the
            // same settings instance.
            InitStarSettings();
            WcfConnector.StarSettings = StarSettings;
            if (!HistoryPresNavigator.HistoryElements.Any()) { HistoryPresNavigator.HistoryElements.Clear(); }
            ScriptMethods = ScriptMethods ?? new List<ScriptMethod>();
            ScriptMethodsAtTheEnd = ScriptMethodsAtTheEnd ?? new List<ScriptMethod>();

            ImageCaches = ImageCaches ?? new List<ImageCache>();
            CalledThreads = CalledThreads ?? new List<ManagedAutoResetEvent>();
            WcfServerFunctions = WcfServerFunctions ?? new WcfServerFunctions(this);
            ProjectSettings = ProjectSettings ?? new StyleAnimationSettings();
            StatisticItems = StatisticItems ?? new Statistics();
            LanravanObjectServerFunctions = LanravanObjectServerFunctions ?? new LanravanObjectServerFunctions(this);
            // StarObjectInfoList is static, so this creates one dictionary for all instances and
            // leaves an existing one, with its registered objects, untouched.
            StarObjectInfoList = StarObjectInfoList ?? new Dictionary<string, IStarObj>();
            // Reads StarSettings.MarginSizeForPrinting, which InitStarSettings above has just made
            // available.
            _controlsVisualPrinter = new ControlsVisualPrinter(this, StarSettings.MarginSizeForPrinting);

            // The same helper backs both the private _dispatcher and the public Dispatcher
            // property.
            _dispatcher = container.Resolve<IDispatcherHelper>();
            Dispatcher = _dispatcher;

            // Replaced on every call here, whereas the parameterless InitStarMainPage only creates
            // one when none exists.
            PerformanceInfo = new PerformanceInfo(_dispatcher);

            LanravanActions = LanravanActions ?? new LanravanActions(this);
            BuildActions = BuildActions ?? new BuildActions(this);
            
            DialogService = _container.Resolve<IDialogService>();
            Logger.Log("END InitStarMainPage");
        }
        
        /// <summary>
        /// Second-stage setup: adds the object builder, page builder, script builder, context-menu
        /// handler and image map, resets the history navigator and clears the active page's changed
        /// flags. It needs _container from the first overload, since several lines resolve services
        /// from it.
        /// </summary>
        public void InitStarMainPage()
        {
            ProjectSettings = ProjectSettings ?? new StyleAnimationSettings();
            WcfServerFunctions = WcfServerFunctions ?? new WcfServerFunctions(this);
            WcfConnector = WcfConnector ?? _container.Resolve<IWcfConnector>();
            // Must run before the printer is created below, because that reads StarSettings.
            InitStarSettings();
            DialogService = _container.Resolve<IDialogService>();
            ScriptMethods = ScriptMethods ?? new List<ScriptMethod>();
            ScriptMethodsAtTheEnd = ScriptMethodsAtTheEnd ?? new List<ScriptMethod>();
            ImageCaches = ImageCaches ?? new List<ImageCache>();

            CalledThreads = CalledThreads ?? new List<ManagedAutoResetEvent>();
            // Starts a fresh navigation history and hands the navigator the dialog service it uses
            // for its messages.
            HistoryPresNavigator.HistoryElements.Clear(); HistoryPresNavigator.DialogService = DialogService;
            BuildActions = BuildActions ?? new BuildActions(this);
            // The object builder receives the connector and container directly, so it must be
            // created after WcfConnector is resolved above.
            BuilderOfObjects = BuilderOfObjects ?? new BuildObjects(this, WcfConnector, Container);
            BuildPage = BuildPage ?? new BuildPage(this);
            StarObjectInfoList = StarObjectInfoList ?? new Dictionary<string, IStarObj>();
            BuildScripts = BuildScripts ?? new BuildScripts(this);
            _controlsVisualPrinter = new ControlsVisualPrinter(this, StarSettings.MarginSizeForPrinting);
            LanravanActions = LanravanActions ?? new LanravanActions(this);
            StatisticItems = StatisticItems ?? new Statistics();

            PerformanceInfo = PerformanceInfo ?? new PerformanceInfo(_dispatcher);

            // Rebuilt on each call; the map holds only fixed image names, so rebuilding gives the
            // same content.
            ImageNamesByTypeDictionary = _CreateImageNamesByTypeDictionary();
            _contextMenuHandler = new ContextMenuHandler(this);
            needsrebuildmikobjs = needsrebuildmikobjs ?? new List<IStarLightLanravanObj>();

            // Both setters act only when an active page with a PresPage exists, and then also
            // raise PageContentChanged and PageContentForCollaborationChanged with false.
            ActPageContentChanged = false;
            ActPageContentForCollaborationChanged = false;
        }

        /// <summary>
        /// Resolves settings only while StarSettings is null; the connector's meta cache is
        /// evaluated just on that first resolution and only when a connector is available, so later
        /// calls change nothing.
        /// </summary>
        private void InitStarSettings()
        {
            if (StarSettings == null)
            {
                StarSettings = _container.Resolve<IStarSettings>();
                if (WcfConnector != null) { WcfConnector.EvaluateMetaCache(this); }
            }
        }

        /// <summary>
        /// a list of all used images in silverlight controls
        /// </summary>
        public List<ImageCache> ImageCaches { get; set; }

    
        public void SetFavoritesFormDelegate(CallFavoritesFormDelegate callfavoritesformdelegateIn)
        {
            callfavoritesformdelegate = callfavoritesformdelegateIn;
        }
        /// <summary>
        /// Image type to image base name map, filled by _CreateImageNamesByTypeDictionary during
        /// the parameterless InitStarMainPage.
        /// </summary>
        public Dictionary<EImageType, string> ImageNamesByTypeDictionary;

        /// <summary>
        /// Instance flag cleared by WaitForAfterAssureDataReady2 once no complete page build is
        /// running.
        /// </summary>
        public bool BlockEvents { get; set; }
        /// <summary>
        /// Static, so it affects every instance; ResetAllPages sets it while it rebuilds a page and
        /// restores its radio buttons, and clears it afterwards.
        /// </summary>
        public static bool BlockAllEvents { get; set; }
        public PrintQueueCounter AddItemToPrintQueueCounter;
        /// <summary>
        /// Static page instance that SetPageBackGround uses to look up the project's designer
        /// background appearance.
        /// </summary>
        public static StarMainPage MainPage1 { get; set; }


        private IStarPage _actPage;
        /// <summary>
        /// The setter stores a different page but raises nothing; listeners learn of the change
        /// only when InvokeActPageChanged is called.
        /// </summary>
        public IStarPage ActPage
        {
            get { return _actPage; }
            set
            {
                if (_actPage != value)
                {
                    _actPage = value;
                }
            }
        }

        public event EventHandler<IStarPage> ActPageChanged;

        public void InvokeActPageChanged()
        {
            ActPageChanged?.Invoke(this, ActPage);
        }

        public bool BlockVBScripts;
        public bool BlockActivatedScript { get; set; }

        /// <summary>
        /// Mirrors the active page's PresPage.Changed flag and reads false without an active page;
        /// the setter does nothing without one, and otherwise raises PageContentChanged on every
        /// assignment, even when the value stays the same.
        /// </summary>
        public Boolean ActPageContentChanged 
        { 
            get
            {
                return (_actPage != null && _actPage.PresPage != null ? _actPage.PresPage.Changed : false);
            }
            
            set
            {
                if (_actPage != null && _actPage.PresPage != null)
                {
                    _actPage.PresPage.Changed = value;
                    PageContentChanged?.Invoke(this, value);
                }
            }
        }

        

        /// <summary>
        /// Same pattern as ActPageContentChanged for the collaboration flag, raising
        /// PageContentForCollaborationChanged on every assignment to an active page.
        /// </summary>
        public Boolean ActPageContentForCollaborationChanged
        {
            get
            {
                return (_actPage != null && _actPage.PresPage != null ? _actPage.PresPage.ChangedForCollaboration : false);
            }

            set
            {
                if (_actPage != null && _actPage.PresPage != null)
                {
                    _actPage.PresPage.ChangedForCollaboration = value;
                    PageContentForCollaborationChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// Set via SetClearPrintQueue; ClearProject invokes it, so it has to be assigned before a
        /// project is cleared.
        /// </summary>
        public System.Action ClearPrintQueue;


        public event EventHandler<bool> PageContentChanged;


        public event EventHandler<bool> PageContentForCollaborationChanged;

        public Border ActualBorder { get; set; }
        public Grid ActualGrid { get; set; }

        public CodePresentation CodePresentation { get; set; }

            /// <summary>
            /// Animation is allowed when the project does not disable mobile page animation, no
            /// one-time suppression is set and no PDF print is running. The first read returns true
            /// regardless and clears firstpage, so a first page with NoAnimationOneTime set still
            /// animates and the second read follows the rules.
            /// </summary>
            public bool AllowPageAnimation
            {
                get
                {
                    bool ok = !PresProject.MobileNoPageAnimation && !NoAnimationOneTime && !PdfPrinting;
                    if (firstpage)
                    {
                        ok = true;
                        firstpage = false;
                    }

                    return ok;
                }
            }

        /// <summary>
        /// Exposes the same list object as needsrebuildmikobjs; after ClearProject sets that field
        /// to null this returns null.
        /// </summary>
        public List<IStarLightLanravanObj> NeedsRebuildLanravanObjs => needsrebuildmikobjs;

        public RefreshStarObjDelegate RefreshStarObjCallDelegate { get; set; }
        public IStarSettings StarSettings { get; set; }
        public IStarObj ActRefreshStarObj { get; set; }

        public bool isBusy { get; set; }
        public bool isBusy2 { get; set; }
        public bool ScriptBlockServerActions { get; set; }

        public IBuildActions BuildActions { get; set; }
        public bool BuildCompletePageInProgress { get; set; }
        public IBuilder BuilderOfObjects { get; set; }

        public BuildPage BuildPage
        {
            get; set;
        }

        public BuildScripts BuildScripts { get; set; }

        /// <summary>
        /// Delegates to BuildScripts, so it needs BuildScripts to exist; CheckClasses looks up page
        /// and project classes in it.
        /// </summary>
        public System.Reflection.Assembly CompiledAssembly => BuildScripts.CompiledAssembly;

        public Canvas Canvas { get; set; }

        public Grid Grid { get; set; }

        public Unity.IUnityContainer Container => _container;

        public Color ContentPanelBackColor { get; set; }

        public ContextMenuHandler ContextMenuHandler =>_contextMenuHandler;

        public ControlsVisualPrinter ControlsVisualPrinter => _controlsVisualPrinter;

        public IDialogService DialogService { get; set; }

        public IDispatcherHelper Dispatcher { get; set; }

        public byte[] DocumentRawBytes { get; set; }
        public bool ExecuteServerActionsInProgress { get; set; }

        public Storyboard FlipAnimation { get; set; }
        public Grid FlipGrid { get; set; }
        public bool FlipPageInProgress { get; set; }

        public List<HistoryElement> HistoryElements { get; set; }
        public int HistoryPosition { get; set; }


        /// <summary>
        /// True only with user infos present, the admin setting on, the TalveTro flag set and at
        /// least one of presentation designer right, temporary developer setting or planner
        /// designer right. Example: an admin with TalveTro and the planner designer right
        /// qualifies; the same user without TalveTro does not.
        /// </summary>
        public bool isPresentationDesignerUser => UserInfos != null ?  StarSettings.Admin && UserInfos.HasTalveTro && (UserInfos.HasSyreVoPresentationDesigner || StarSettings.TempDeveloper || UserInfos.HasSyreVoPlannerDesigner) : false;

        public PresPageS JustLoadedPage { get; set; }
        public bool isBuildingObjectByUser { get; set; }
        public Grid LastGrid { get; set; }
        public EServerResult LastServerResult { get; set; }
        public IStarPage LayoutPage { get; set; }
        public UserControl MainPage { get; set; }

        /// <summary>
        /// Explicit interface member that forwards to the static HasSpaceAccess.
        /// </summary>
        bool IStarMainPage.HasSpaceAccess(int needed)
        {
            return HasSpaceAccess(needed);
        }

        /// <summary>
        /// Read through the connector's extended user infos each time, so it follows whatever
        /// metadata the connector currently holds.
        /// </summary>
        public MetaData MetaData => WcfConnector.ExtendedUserInfos.MetaData;
        public StarSession LanravanSession { get; set; }

        public Grid NextGrid { get; set; }

        public bool NoAnimationOneTime { get; set; }

        public double PageMouseX { get; set; }

        public double PageMouseY { get; set; }

        public bool PdfPrinting { get; set; }

        public bool CalledFromSetPage { get; set; }

        public IPerformanceInfo PerformanceInfo { get; set; }

        /// <summary>
        /// Stored on the connector, not on this page; assigning null, as ClearProject does, clears
        /// the connector's current project.
        /// </summary>
        public PresProject PresProject { get { return WcfConnector.ActualProject; } set { WcfConnector.ActualProject = value; } }

        public StyleAnimationSettings ProjectSettings { get; set; }

        public List<ScriptMethod> ScriptMethods { get; set; }

        public List<ScriptMethod> ScriptMethodsAtTheEnd { get; set; }

        public IWcfServerFunctions WcfServerFunctions { get; set; }

        public List<StarPresentationPagePrintDefs> StarPresentationPagePrintDefinitions { get; set; }

        public StarPage StartPage { get; set; }

        public Statistics StatisticItems { get; set; }
        public ILanravanObjectServerFunctions LanravanObjectServerFunctions { get; set; }
        public StarElement ResultStarElement { get; set; }

        public Statistics ServerStatisticItems { get; set; }

        public LanravanThemes Themes { get; set; }
        public UserInfos UserInfos { get; set; }

        /// <summary>
        /// When no connector is set, the getter resolves one from WcfStaticInstances.Container and
        /// keeps it, so after ClearProject assigns null the next read yields a fresh connector.
        /// </summary>
        public IWcfConnector WcfConnector
        {
            get
            {
                if (_wcfConnector is null)
                {
                    _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
                }

                return _wcfConnector;
            }

            set
            {
                _wcfConnector = value;
            }
        }

        internal LanravanThemes ThemesColRows { get; set; }

        public bool DontBuildPage { get; set; }
        private String[] OlapImportDefs { get; set; }

        public int SpeedBytesPerSecond { get; set; }

        public bool DontChangeTabSelection;
        public bool AllowMultithreadingOnUserActions
        {
            get { return allowMultithreadingOnUserActions; }
        }

        private IWcfConnector _wcfConnector;
        private bool allowMultithreadingOnUserActions;
        public void Add(StarPage item)
        {
            base.Add(item);
        }

        /// <summary>
        /// Static lookup by object uid, returning null for an unknown key; it needs
        /// StarObjectInfoList to exist, which ClearProject leaves null until InitStarMainPage
        /// creates it again.
        /// </summary>
        public static IStarObj FindStarObj(string keyIn)
        {
            if (!StarObjectInfoList.ContainsKey(keyIn))
            {
                return null;
            }
            return StarObjectInfoList[keyIn];
        }

        /// <summary>
        /// Only the object's Uid is used for the lookup; the page name does not narrow it.
        /// </summary>
        public static IStarObj FindStarObj(PresBaseObj pmPresObjIn, PageName pmPageNameIn)
        {
            return FindStarObj(pmPresObjIn.Uid);
        }

        /// <summary>
        /// Checks only the first fixed drive in DriveInfo.GetDrives order and returns whether its
        /// free space is at least needed bytes. Example: needed 1000000 with 500 MB free gives
        /// true. No fixed drive, or any exception, gives false.
        /// </summary>
        public static bool HasSpaceAccess(int needed)
        {
            try
            {
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                foreach (DriveInfo d in allDrives)
                {
                    long totalSpaceLeft = d.AvailableFreeSpace;
                    if (d.DriveType == DriveType.Fixed)
                    {
                        return (totalSpaceLeft >= needed);
                    }
                }
                return false;
            }
            catch (Exception expc)
            {
                return false;
            }

        }

        /// <summary>
        /// Closes the window that hosts the given user control and reports true; the object must be
        /// a UserControl placed inside a window.
        /// </summary>
        public bool ClosingUserControl(object window)
        {
            Window parentWindow = Window.GetWindow(window as UserControl);
            parentWindow.Close();
            return true;
        }

        /// <summary>
        /// Document caching needs the user setting on, at least 1000000 bytes free on the first
        /// fixed drive, and neither NoCache nor DisAllowCache set; failing any one gives false.
        /// </summary>
        public bool AllowCache()
        {
            return StarSettings.UserSettings.AllowDocumentsCache && HasSpaceAccess(1000000) && !StarSettings.NoCache && !StarSettings.DisAllowCache;
        }


        /// <summary>
        /// Saves a copy of the navigation history so the return from ad-hoc analysis can restore
        /// it, then navigates to the ad-hoc page with the active page's name, so ActPage must be
        /// set. With a target object the request also marks a launch from the dashboard designer
        /// and asks to switch to designer mode when the current designer mode is Standard.
        /// </summary>
        public async Task CallAdhocAnalysis(Object actionInTarget, string resourcecaption, bool onlyobjectIn, bool recalc, int showPublicThemesIn = 1, bool showSaveButton = true)
        {
            var navService = PresentationInstances.Container.Resolve<INavigationService>();
            bool showPublicThemes = true;
            // A copy, not the same list, so navigation inside the ad-hoc view cannot change the
            // saved entries.
            HistoryPresNavigator.BackupForNavToAdhocAndBack = new List<HistoryElement>(HistoryPresNavigator.HistoryElements);
            if (actionInTarget != null)
            {
                var navigationParameters = new NavigationParameters()
                {
                    OnlyObjectsIn = onlyobjectIn,
                    PageName = this.ActPage.PageName.Text,
                    ShowPublicThemes = showPublicThemes,
                    ViewControl = actionInTarget as IViewControl,
                    ResourceCaption = resourcecaption,
                    ShowSaveButton = showSaveButton,
                    SwitchToDesignerMode = StarSettings.DesignerMode == EDesignerMode.Standard
                };
                NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = true;
                NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner = true;
                navService.NavigateToView(NavigationConstants.PageKeysEnum.AdhocPage, new List<object>() { navigationParameters });
            }
            else
            {
                var navigationParameters = new NavigationParameters()
                {
                    OnlyObjectsIn = onlyobjectIn,
                    PageName = this.ActPage.PageName.Text,
                    ShowPublicThemes = showPublicThemes,
                    ViewControl = actionInTarget as IViewControl,
                    ResourceCaption = resourcecaption,
                    ShowSaveButton = showSaveButton,
                };
                NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime = true;
                navService.NavigateToView(NavigationConstants.PageKeysEnum.AdhocPage, new List<object>() { navigationParameters });
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread: the first delegate completes before the
        /// continuation, which runs only when one is supplied.
        /// </summary>
        public void CallAyncFunction(CallAssureDataDelegate asyncdelegateIn, CallAssureDataDelegate continuedelegateIn, params string[] stringparams)
        {
            Logger.Log("...VB CallAsyncFunction");
            asyncdelegateIn.Invoke();
            if (continuedelegateIn != null)
            {
                Logger.Log("Async call delegateIn");
                continuedelegateIn.Invoke();
            }
        }

        /// <summary>
        /// JustLoadedPage is cleared first, so a caller that reads it after the await sees null
        /// when loading fails instead of a page loaded earlier; every call counts as an opened page
        /// in the statistics.
        /// </summary>
        public async Task CallGetSerializedPresPage(string pageNameIn, bool showError = true)
        {
            JustLoadedPage = null;
            StatisticItems.NumberOpenPages++;
            await GetSerializedPresPageAsync(pageNameIn, showError);
        }

        /// <summary>
        /// The element is cast to UIElement, so anything else throws InvalidCastException.
        /// </summary>
        public void CanvasChildrenAdd(object element)
        {
            Canvas.Children.Add((UIElement)element);
        }

        public void CanvasChildrenClear()
        {
            Canvas.Children.Clear();
        }

        /// <summary>
        /// Recomputes which tree objects are driven by a menu adapter: first every tree object on
        /// the active page and layout page is reset, then each object whose MenuChild names another
        /// object marks that object. This second phase runs only when a layout page exists, and
        /// menu children are looked up on the same page that names them.
        /// </summary>
        public void CheckMenuAdapaterStatus()
        {
            if (ActPage != null)
            {
                foreach (IStarObj starObj in ActPage)
                {
                    if ((starObj as StarObj)?.PresObj is TreeBaseObj item)
                    {
                        item.MenuAdapater = false;
                    }
                }
            }
            if (LayoutPage != null)
            {
                foreach (IStarObj starObj in LayoutPage)
                {
                    if ((starObj as StarObj)?.PresObj is TreeBaseObj item)
                    {
                        item.MenuAdapater = false;
                    }
                }
                if (ActPage != null)
                {
                    // The loop variable is typed StarObj, so every entry of the active page must
                    // be a StarObj.
                    foreach (StarObj starObj in ActPage)
                    {
                        if (!string.IsNullOrEmpty(starObj.PresObj.MenuChild))
                        {
                            PresBaseObj menuChildObj = GetObjByName(ActPage, starObj.PresObj.MenuChild);
                            if (menuChildObj != null)
                            {
                                if (menuChildObj is TreeBaseObj item)
                                {
                                    item.MenuAdapater = true;
                                }
                            }
                        }
                    }
                }
                foreach (StarObj starObj in LayoutPage)
                {
                    if (!string.IsNullOrEmpty(starObj.PresObj.MenuChild))
                    {
                        PresBaseObj menuChildObj = GetObjByName(LayoutPage, starObj.PresObj.MenuChild);
                        if (menuChildObj != null)
                        {
                            if (menuChildObj is TreeBaseObj item)
                            {
                                item.MenuAdapater = true;
                                // Layout-page menu children are also hidden; active-page menu
                                // children keep their visibility.
                                if (item.Visible) item.Visible = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resizes panel objects on the active page: every child of a wrap panel gets the object's
        /// design height times the page's vertical button scale factor, for example 30 × 1.5 = 45,
        /// and a hyper panel takes the button panel size with 70 added to the height.
        /// </summary>
        public void CheckWrapPanelOrientation()
        {
            if (ActPage != null && ActPage.PresPage !=null)
            {
				foreach (StarObj starObj in ActPage)
				{
					FrameworkElement fe = starObj.SilverlightControlWrappedFe;
					if ((fe is StarWrapPanel))
					{
						foreach (FrameworkElement item in (fe as StarWrapPanel).Children)
						{
							item.Height = (starObj.PresObj.Height * ActPage.PresPage.ButtonPanelVerticalScaleFactor);
						}
						// A wrap panel is never also treated as a hyper panel; the loop moves on
						// to the next object.
						continue;
					}

					if ((fe is StarHyperPanel))
					{
						(fe as StarHyperPanel).Height = (ActPage.PresPage.ButtonPanelHeight + 70);
						(fe as StarHyperPanel).Width = ActPage.PresPage.ButtonPanelWidth;
					}
				}
			}
        }

        /// <summary>
        /// Makes a name usable as a class identifier: parentheses are dropped and spaces and
        /// hyphens become underscores. Example: Page Sales (2)-A becomes Page_Sales_2_A.
        /// </summary>
        public string CleanVbName(string name)
        {
            return name.Replace("(", "").Replace(")", "").Replace(" ", "_").Replace("-", "_");
        }

        /// <summary>
        /// Tears the loaded project down while keeping the page list entries until the final Clear.
        /// Pages are cleared one by one first; if StarObjectInfoList is already null, the method
        /// stops there. Otherwise project collections are emptied, builders are recreated, user
        /// infos and themes are read back from the connector, and references are dropped, ending
        /// with the connector and the list itself. Needs ClearPrintQueue and Canvas to be set.
        /// </summary>
        public void ClearProject()
        {
            Canvas.Children.Clear();

            ClearPrintQueue();

            // do not delete pages: layoutpage gets lost! but pages have to be cleared in htmeditor
            for (int i = 0; i < Count; i++)
            {
                var page = this[i];
                page.ClearPage();
                page.Clear();
            }

            // A null registry marks a project that was already cleared, so a repeated call only
            // resets the canvas and page contents.
            if (StarObjectInfoList == null)
            {
                return;
            }

            // ShowChangedLanravanObjects and ClearBusyPart2 check this field for null, so a busy
            // cycle finishing after the clear skips the rebuild step.
            needsrebuildmikobjs = null;


            ClearPrintQueue();
            StarObjectInfoList.Clear();
            StarObjectInfoList = null;
            StatisticItems = null;
            if (Themes != null)
            {
                Themes.Themes.Clear();
                Themes = null;
            }
            if (ThemesColRows != null)
            {
                ThemesColRows.Themes?.Clear();
                ThemesColRows.Themes = null;
                ThemesColRows = null;
            }
            // Each project collection is emptied before its reference is dropped, so any other
            // holder of the same collection sees it empty too.
            if (PresProject != null)
            {
                PresProject.PageNames?.Clear();
                PresProject.Animations?.Clear();
                PresProject.Animations = null;
                PresProject.BaseValueTables?.Clear();
                PresProject.BaseValueTables = null;
                PresProject.BaseValues?.Clear();
                PresProject.BaseValues = null;
                PresProject.DeveloperHistories?.Clear();
                PresProject.DeveloperHistories = null;
                PresProject.ElementSettings?.Clear();
                PresProject.ElementSettings = null;
                PresProject.Languages = null;
                PresProject.LoginPageAppearance = null;
                PresProject.PageContents?.Clear();
                PresProject.PageContents = null;
                PresProject.PresAppearances?.Clear();
                PresProject.PresAppearances = null;
            }

            PresProject = null;
            // Breaks the link from the server helper back to this page before the helper itself is
            // dropped.
            WcfServerFunctions.ExclusionElementListByTreeSpec.Clear();
            WcfServerFunctions.StarMainPage = null;
            WcfServerFunctions = null;
            JustLoadedPage = null;
            LayoutPage = null;
            StartPage = null;
            UserInfos = null;
            ProjectSettings = null;
            PresProject = null;

            HistoryPresNavigator.HistoryElements.Clear(); HistoryPresNavigator.DialogService = DialogService;
            // Fresh builder instances, so no batched server action or action list from the old
            // project is kept.
            BuildActions = new BuildActions(this);
            BuildActions.BatchedServerActions.Clear();
            BuildActions.ActionList.Clear();
            BuilderOfObjects = new BuildObjects(this, WcfConnector, Container);
            BuildPage = new BuildPage(this);
            StarObjectInfoList = new Dictionary<string, IStarObj>();
            BuildScripts = new BuildScripts(this);
            // Must happen before ClearExtendedUserInfos below, which discards the data these lines
            // read.
            UserInfos = WcfConnector.ExtendedUserInfos.UserInfos;
            HasPresenationDesignerFromLogin = UserInfos.HasSyreVoPresentationDesigner;
            Themes = WcfConnector.ExtendedUserInfos.Themes;
            ThemesColRows = WcfConnector.ExtendedUserInfos.ThemesColRows;
            StatisticItems = new Statistics();

            WcfConnector.ClearExtendedUserInfos();
            ActPage = null;
            ActualGrid = null;
            NextGrid = null;
            FlipGrid = null;
            LastGrid = null;
            ActualBorder = null;
            HistoryElements = null;
            HistoryPosition = 0;
            BuildActions.BatchedServerActions = null;
            if (StarObjectInfoList != null)
            {
                StarObjectInfoList.Clear();
                StarObjectInfoList = null;
            }
            _logoutDelegate = null;
            pageChangedDelegate = null;
            firstpageshowndelegate = null;
            // The next read of WcfConnector resolves a new connector from WcfStaticInstances,
            // since the getter refills a null field.
            WcfConnector = null;
            // Empties the page list itself only now, after each page was cleared above.
            Clear();
        }

        /// <summary>
        /// Deep copy by serialising to compressed binary and back. For items objects the StarDim
        /// reference is taken over from the source, and the source's ResultingDim gets its own
        /// serialised copy assigned to the clone's ItemInfos. Any failure is logged and default(T)
        /// is returned.
        /// </summary>
        public T CloneInstance<T>(T obj)
        {
            object deserialized = null;
            try
            {
                deserialized = CompressAndSerializer.Deserialize<T>(CompressAndSerializer.Serialize(obj, CompressAndSerializer.ESerializerType.CompressedBinary), out Int32 actsize, CompressAndSerializer.ESerializerType.CompressedBinary);
                ItemsBasisObj source = obj as ItemsBasisObj;
                if (source != null)
                {
                    ItemsBasisObj starobj = deserialized as ItemsBasisObj;
                    if (starobj != null)
                    {
                        // StarDim is reassigned from the source, so original and clone share this
                        // dimension object rather than a copy.
                        starobj.StarDim = source.StarDim;
                        if (source.ItemInfos != null)
                        {
                            byte[] modified = CompressAndSerializer.Serialize(source.ItemInfos.ResultingDim, CompressAndSerializer.ESerializerType.CompressedBinary);
                            starobj.ItemInfos.ResultingDim = (StarDim)CompressAndSerializer.Deserialize<StarDim>(modified, out actsize, CompressAndSerializer.ESerializerType.CompressedBinary);
                        }
                    }
                }

                return (T)deserialized;
            }
            catch (Exception exc)
            {
                PresHelper.WriteToDebug(exc, 883, "CloneInstance");
                return default(T);
            }
        }

        /// <summary>
        /// Forgets which pages were loaded, navigates back, and clears the project through the
        /// dispatcher; exceptions are only logged.
        /// </summary>
        public async Task ClosePresentation()
        {
            try
            {
                PresHelper.LoadedPages.Clear();
                PresHelper.LoadedPages = new Dictionary<string, bool>();
                PresentationInstances.Container.Resolve<INavigationService>()
                    .NavigateBack(null);

                _dispatcher.Run(ClearProject);
            }
            catch (Exception exc)
            {
                PresHelper.WriteToDebug(exc, 901, "ClosePresentation");
            }
        }

        /// <summary>
        /// Wraps the page grid in a rounded dark-grey border with radius 7 and zero thickness;
        /// SetPageBorderThickness calls this when a page has no border yet and then sets the real
        /// thickness.
        /// </summary>
        public void CreatePageBorder(StarPage newPage)
        {
            System.Windows.Controls.Border pageBorder = new System.Windows.Controls.Border();
            int cornerRadius = 7;
            pageBorder.BorderBrush = new SolidColorBrush(Colors.DarkGray);
            pageBorder.BorderThickness = new Thickness(0);
            pageBorder.CornerRadius = new CornerRadius(cornerRadius);
            newPage.PageBorder = pageBorder;
            newPage.PageBorder.Child = newPage.PageGrid;
        }

        /// <summary>
        /// Returns two strings: the first holds the server's text only when the result is not Ok,
        /// the second always carries StringResult2 from the reply. Example: a failed import gives
        /// error text and detail; a successful one gives an empty string and the detail. On an
        /// exception both stay empty and a localized error dialog is started without waiting for
        /// it.
        /// </summary>
        public async Task<String[]> DoImport(string importName, string dbName, int dbIntType, string cubeId, Boolean importwithdatafile = false, byte[] compressed = null)
        {
            string[] result = new string[2];
            result[0] = string.Empty;
            result[1] = string.Empty;

            try
            {
                ServerData serverdata = await WcfConnector.CallDoImport(importName, dbName, dbIntType, cubeId, importwithdatafile, compressed);
                if (serverdata.ServerResult != EServerResult.Ok)
                {
                    result[0] = serverdata.StringResult;
                }
                result[1] = serverdata.StringResult2;
            }
            catch (Exception exc)
            {
                String msg = ResourceExtensions.GetLocalized("DoImportFailed");
                msg = string.Format(msg, exc.Message);
                DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = msg, DialogType = DialogType.OkOnly, DialogIcon = DialogIcon.Error, CanMaximize = false, CanResize = false }).ConfigureAwait(true);

            }

            return result;
        }

        /// <summary>
        /// Blocks page building, turns off autologin and clears the project on the UI thread; the
        /// finally block then starts a new instance of the current executable, when its file
        /// exists, and shuts this application down, also when clearing threw.
        /// </summary>
        public async Task ExitApplication(Boolean withClear)
        {

            try
            {
                DontBuildPage = true;
            
                PresHelper.LoadedPages.Clear();
                PresHelper.LoadedPages = new Dictionary<string, bool>();
                _container.Resolve<IAppSettingsProvider>().AutologinAllowed = false;
                await _dispatcher.RunAsync(ClearProject);
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
                PresHelper.WriteToDebug(exc, 973, "ExitApplication");
            }
            finally
            {
                String exeName = Process.GetCurrentProcess().MainModule.FileName;
                if (File.Exists(exeName))
                {
                    Process.Start(new ProcessStartInfo()
                    {
                        UseShellExecute = true,
                        FileName = exeName
                    });
                    Application.Current.Shutdown();

                }
            }


        }

        public object GetActualPageBorder()
        {
            return ActPage.GetPageBorder() as System.Windows.Controls.Border;
        }

        /// <summary>
        /// Builds the request info for loading a server object: common fields come from the object
        /// and settings, NoCalc is the inverse of CalcLanravanObjectsOnLoad, and the resource type
        /// follows the object type. doit is true only for the listed types; for example a Map gives
        /// resource type Map and doit true, while a type not listed leaves doit false.
        /// </summary>
        public CalvoVia.AllPower.AllPowerInfos GetAllPowerInfos(LanravanObjBaseObj mikobj, out bool doit)
        {
            doit = false;
            AllPowerInfos allpowerinfoIn = new AllPowerInfos();
            allpowerinfoIn.IgnorePrivateThemes = true;
            allpowerinfoIn.PageObjIndex = mikobj.MultipleLanravanObjIndex;
            allpowerinfoIn.LanguageGui = StarSettings.Culture;
            allpowerinfoIn.CultureNumberFormat = StarSettings.CultureForNumberDateFormat;
            allpowerinfoIn.NoCalc = !ProjectSettings.CalcLanravanObjectsOnLoad;
            allpowerinfoIn.ResourceID = mikobj.ResourceID;
            allpowerinfoIn.ResourceCaption = mikobj.ResourceCaption;
            allpowerinfoIn.GroupID = String.Empty;
            allpowerinfoIn.StarLightName = mikobj.Name;

            if (mikobj.ObjectType == PresBaseObj.EObjectType.Chart || mikobj.ObjectType == PresBaseObj.EObjectType.UnBoundChart)
            {
                allpowerinfoIn.PresResourceType = EPresResourceType.GraphicChart;
                doit = true;
            }
            else if (mikobj.ObjectType == PresBaseObj.EObjectType.BoundDropDownList || mikobj.ObjectType == PresBaseObj.EObjectType.DatabaseLookupBox)
            {
                allpowerinfoIn.PresResourceType = EPresResourceType.BoundDropDownList;
                doit = true;
            }
            else if (mikobj.ObjectType == PresBaseObj.EObjectType.NotBoundDropDownList || mikobj.ObjectType == PresBaseObj.EObjectType.TextList)
            {
                allpowerinfoIn.PresResourceType = EPresResourceType.TextList;
                doit = true;
            }
            else if (mikobj.ObjectType == PresBaseObj.EObjectType.Table || mikobj.ObjectType == PresBaseObj.EObjectType.TableFormulas)
            {
                allpowerinfoIn.PresResourceType = EPresResourceType.Table;
                doit = true;
            }
            else if (mikobj.ObjectType == PresBaseObj.EObjectType.Olap)
            {
                allpowerinfoIn.PresResourceType = EPresResourceType.Olap;
                doit = true;
            }
            else if (mikobj.ObjectType == PresBaseObj.EObjectType.Datamining)
            {
                allpowerinfoIn.PresResourceType = EPresResourceType.Datamining;
                doit = true;
            }
            else if (mikobj.ObjectType == PresBaseObj.EObjectType.Map || mikobj.ObjectType == PresBaseObj.EObjectType.Tacho)
            {
                allpowerinfoIn.PresResourceType = mikobj.ObjectType == PresBaseObj.EObjectType.Map ? EPresResourceType.Map : EPresResourceType.Tacho;
                doit = true;
            }
            return allpowerinfoIn;
        }

        public StarDim GetDimByMasterId(DimId dimid)
        {
            return MetaData.Dims.GetDimByMasterId(dimid);
        }

        /// <summary>
        /// Message, button text and title all go through the resource lookup before the dialog is
        /// shown.
        /// </summary>
        public async Task ShowDialog(string message, bool localize, string title, string primaryButtonText)
        {
            if (localize)
            {
                await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized(message), ResourceExtensions.GetLocalized(primaryButtonText), ResourceExtensions.GetLocalized(title));
            }
            else
            {
                await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized(message), ResourceExtensions.GetLocalized(primaryButtonText), ResourceExtensions.GetLocalized(title));
            }
        }

        /// <summary>
        /// The override cursor is reset first so the dialog is not shown under a wait cursor;
        /// failures there are ignored. The message is localized when asked and then formatted with
        /// args, for example text File {0} saved with arg report.pdf gives File report.pdf saved.
        /// </summary>
        public async Task ShowDialog(String message, Boolean localize, params string[] args)
        {
            try
            {
                Mouse.OverrideCursor = null;
            }
            catch
            {

            }
            await DialogService.ShowInfoDialogAsync(string.Format(localize ? ResourceExtensions.GetLocalized(message) : message, args), ResourceExtensions.GetLocalized("Accept"), "");
        }

        /// <summary>
        /// Starts the dialog and returns without waiting for it to close.
        /// </summary>
        public void ShowDialog(DialogPar par)
        {
            DialogService.ShowDialogWithResultAsync(par);
        }

        /// <summary>
        /// Waits synchronously on the dialog task through GetResult, blocking the caller until the
        /// user answers; only Yes yields true.
        /// </summary>
        public async Task<Boolean> ShowConfirmDialog(string message, string title, Boolean localize, MessageBoxButtons buttons, MessageBoxIcon icon, params string[] args)
        {
            if (DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = string.Format(localize ? ResourceExtensions.GetLocalized(message) : message, args), DialogType = DialogType.YesNoOnly, DialogIcon = DialogIcon.Question, CanMaximize = false, CanResize = false }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// With more than one database, a caption ending in a space and the database caption in
        /// parentheses is searched only in that database after the suffix is removed; otherwise the
        /// whole caption is searched across cubes. Example: Sales (Plan) with a database captioned
        /// Plan looks for cube Sales in Plan.
        /// </summary>
        public StarCube GetCubeFromCaption(String nameIn)
        {
            if (MetaData.Databases?.Count > 1)
            {
                foreach (StarDatabase db in MetaData.Databases)
                {
                    string dbcaption = " (" + db.Caption + ")";
                    if (nameIn.EndsWith(dbcaption, StringComparison.OrdinalIgnoreCase))
                    {
                        string withoutdbname = nameIn.Replace(dbcaption, "");
                        return MetaData.Cubes.GetCubeByCaption(db.Caption, withoutdbname);
                    }
                }
            }
            return MetaData.Cubes.GetCubeByCaption(nameIn);
        }

        public StarDim GetDimFromDimId(CalvoVia.MetaInfos.DimId pmDimId, bool pmCheckView)
        {
            return WcfConnector.GetDimFromDimId(pmDimId, pmCheckView);
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unknown uid throws KeyNotFoundException; a registered
        /// object that is not a StarObj gives null.
        /// </summary>
        public object GetFrameworkElement(string uid)
        {
            return (StarObjectInfoList[uid] as StarObj)?.SilverlightControlOriginalFe;
        }

        public IList<IStarObj> GetLayoutPage()
        {
            return LayoutPage;
        }



		/// <summary>
		/// Only in a designer mode: clears the Changed flag of every loaded page, the Modified flag
		/// of every page object and the project's Changed flag, so DeveloperProjectIsDirty reports
		/// false afterwards. Exceptions are logged.
		/// </summary>
		public void ResetObjectChanged()
		{
			try
			{
				if (StarSettings.DesignerMode != EDesignerMode.None)
				{
					foreach (IStarPage item in this)
					{
						if (item.PresPage != null)
						{
							if (item.PresPage.Changed)
							{
								item.PresPage.Changed = false;
							}
							foreach (var obj in item.PresPage.PageObjects)
							{

								if (obj.Modified)
								{
									obj.Modified = false;
								}
							}
						}
					}
					if (PresProject != null && PresProject.Changed)
					{
						PresProject.Changed = false;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			}
		}



		/// <summary>
		/// Returns the first object whose name matches case-insensitively, or whose theme item
		/// caption matches exactly; null when none does. Each object is checked by name before its
		/// theme caption.
		/// </summary>
		public PresBaseObj GetObjByName(IStarPage page, string name)
        {
            PresBaseObj presBaseObj = null;
            foreach (StarObj starObj in page)
            {
                if (name != null && name.ToUpper() == starObj.PresObj.Name.ToUpper())
                {
                    presBaseObj = starObj.PresObj;
                    break;
                }

                if (starObj != null && starObj.ThemeItem != null)
                {
                    if (starObj.ThemeItem.Caption == name)
                    {
                        presBaseObj = starObj.PresObj;
                        break;
                    }
                }
            }
            return presBaseObj;
        }

        /// <summary>
        /// Looks a page up by alias without loading its definition. Text after a colon is cut off
        /// when the colon is not the first character, for example Overview : details becomes
        /// Overview; aliases compare case-insensitively and pages without an alias are skipped.
        /// </summary>
        public StarPage GetPageFromAliasNoLoad(string text)
        {
            StarPage page = null;

            if (!String.IsNullOrEmpty(text))
            {
                int pos = text.IndexOf(':');
                if (pos > 0)
                {
                    text = text.Substring(0, pos);
                    text = text.TrimEnd();
                }

                foreach (StarPage p in this)
                {
                    if (p.PageName.Alias != null && !string.IsNullOrEmpty(p.PageName.Alias.ToUpper()) && text.ToUpper() == p.PageName.Alias.ToUpper())
                    {
                        page = p;
                        break;
                    }
                }
            }

            return page;
        }

        /// <summary>
        /// Finds the page by name case-insensitively and makes sure its definition is loaded: an
        /// already loaded page is returned at once, otherwise the definition is fetched, and if it
        /// is still null a localized message is shown and null is returned. Only the first name
        /// match is considered.
        /// </summary>
        public async Task<StarPage> GetPageFromNameLoad(string pageNameIn)
        {
            StarPage page = null;
            if (!string.IsNullOrEmpty(pageNameIn))
            {
                foreach (StarPage p in this)
                {
                    if (pageNameIn.ToUpper() == p.PageName.Text.ToUpper())
                    {
                        page = p;
                        if (page.PresPage != null)
                        {
                            break;
                        }

                        await CallGetSerializedPresPage(p.PageName.Text);
                        // CallGetSerializedPresPage leaves its result in JustLoadedPage, which is
                        // null when loading failed.
                        p.PresPage = JustLoadedPage;
                        if (p.PresPage != null)
                        {
                            break;
                        }

                        var msg = string.Format(ResourceExtensions.GetLocalized("PresPageNull"), pageNameIn);
                        await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                        page = null;
                        break;
                    }
                }
            }
            if (page != null)
            {
                Logger.LogDebug($"GetPageFromNameLoad page= {pageNameIn}  page.count= {page.Count}");
            }
            return page;
        }

        /// <summary>
        /// Same lookup and load as GetPageFromNameLoad but without error dialogs; false means
        /// either no page of that name or a definition that could not be loaded.
        /// </summary>
        public async Task<bool> GetPageOkFromNameLoad(string pageNameIn)
        {
            StarPage page = null;
            if (!string.IsNullOrEmpty(pageNameIn))
            {
                foreach (StarPage p in this)
                {
                    if (pageNameIn.ToUpper() == p.PageName.Text.ToUpper())
                    {
                        page = p;
                        if (page.PresPage != null)
                        {
                            break;
                        }

                        await CallGetSerializedPresPage(p.PageName.Text, false);
                        p.PresPage = JustLoadedPage;
                        if (p.PresPage != null)
                        {
                            break;
                        }
                        return false;
                    }
                }
            }
            return page != null;
        }

        /// <summary>
        /// Name lookup without loading, cutting text after a colon as GetPageFromAliasNoLoad does,
        /// so Overview : details finds page Overview.
        /// </summary>
        public IStarPage GetPageFromNameNoLoad(string text)
        {
            StarPage page = null;

            if (!String.IsNullOrEmpty(text))
            {
                int pos = text.IndexOf(':');
                if (pos > 0)
                {
                    text = text.Substring(0, pos);
                    text = text.TrimEnd();
                }

                foreach (StarPage p in this)
                {
                    if (text.ToUpper() == p.PageName.Text.ToUpper())
                    {
                        page = p;
                        break;
                    }
                }
            }

            return page;
        }

        /// <summary>
        /// Position of the first page whose name matches case-insensitively, or -1; unlike the name
        /// lookups above it does not cut text after a colon.
        /// </summary>
        public int GetPageIndexFromName(string text)
        {
            int index = -1;
            int pageindex = 0;

            if (!String.IsNullOrEmpty(text))
            {
                foreach (StarPage p in this)
                {
                    if (text.ToUpper() == p.PageName.Text.ToUpper())
                    {
                        index = pageindex;
                        break;
                    }
                    pageindex++;
                }
            }

            return index;
        }

        /// <summary>
        /// Fetches the serialized page definition for the connector's current project and
        /// deserialises it into JustLoadedPage. A reply that is not Ok is reported when showError
        /// is set and leaves JustLoadedPage unchanged, as does a null reply; exceptions go to
        /// HandleException and the debug log.
        /// </summary>
        public async Task GetSerializedPresPageAsync(string pageNameIn, bool showError = true)
        {

            try
            {
                ServerData retSerialized = await WcfConnector.GetPresentationPage(WcfConnector.ActualProject.ProjectName, pageNameIn);

                if (retSerialized != null)
                {
                    // LastServerResult records the outcome of every non-null reply, including
                    // failed ones.
                    LastServerResult = retSerialized.ServerResult;
                }

                if (retSerialized != null)
                { 
                if (retSerialized.ServerResult != EServerResult.Ok)
                    {
                        if (showError)
                        {
                            await ShowCompletedError(EWcfFunction.GetPresentationPage, retSerialized, null);
                        }
                        return;
                    }

                    byte[] docBytes = retSerialized.Data;
                    AllowCache();
                    JustLoadedPage = BuildPage.GetPageFromBytes(docBytes, false);
                }
            }
            catch (Exception ex)
            {
                HandleException(EWcfFunction.GetPresentationPage, ex, true);
                PresHelper.WriteToDebug(ex, 1649, "GetSerializedPresPageAsync");
            }
        }

        /// <summary>
        /// Searches the given page first and the layout page second, comparing names
        /// case-insensitively; a null page goes straight to the layout page.
        /// </summary>
        public StarObj GetStarObjByName(StarPage page, string name)
        {
            StarObj starObject = null;
            if (page != null)
            {
                foreach (StarObj starObj in page)
                {
                    if (name != null && name.ToUpper() == starObj.PresObj.Name.ToUpper())
                    {
                        starObject = starObj;
                        break;
                    }
                }
            }
            if (starObject == null && LayoutPage != null)
            {
                foreach (StarObj starObj in LayoutPage)
                {
                    if (name != null && name.ToUpper() == starObj.PresObj.Name.ToUpper())
                    {
                        starObject = starObj;
                        break;
                    }
                }
            }
            return starObject;
        }

        /// <summary>
        /// Returns null for an empty registry or an unknown uid instead of throwing.
        /// </summary>
        public IStarObj GetStarObject(string uid)
        {
            if (StarObjectInfoList.Count > 0)
            {
                if (StarObjectInfoList.ContainsKey(uid)) { return StarObjectInfoList[uid]; } else { return null; }
            }
            return null;
        }

        public string GetUserName()
        {
            return StarSettings.Name;
        }

        /// <summary>
        /// Gives the next page name in the history without navigating; when the entry at
        /// HistoryPosition is the current page, the one after it is taken. Example: history A, B,
        /// C, position 0, current page A returns B and, with increase, moves the position to 1. At
        /// the last position an empty string is returned and, with increase, a LastPageReached
        /// dialog is started.
        /// </summary>
        public string NextHistoryPage(bool increase, string currentPageName)
        {
            string pagename = "";
            if (HistoryPosition < HistoryElements.Count - 1)
            {
                int idx = HistoryPosition;
                HistoryElement he = HistoryElements[idx];
                if (he.PageName == currentPageName)
                {
                    idx++;
                    he = HistoryElements[idx];
                }
                pagename = he.PageName;
                if (increase)
                {
                    HistoryPosition = idx;
                }
            }
            else
            {
                if (increase) { DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("LastPageReached"), "OK", "LANRAVAN.starlight+"); }
            }

            return pagename;
        }

        /// <summary>
        /// Returns false on the first object that has no LanravanObj, before loading the objects
        /// after it.
        /// </summary>
        public async Task<bool> OpenAllPowerObjects()
        {
            // Objects load one after another, each awaited before the next begins.
            bool ok = true;
            foreach (StarObj starObj in ActPage)
            {
                if (starObj.LanravanObj != null)
                {
                    await BuildPage.LoadLanravanObject(starObj.LanravanObj as StarLightLanravanObj, true);
                }
                else
                {
                    return false;
                }

            }
            return ok;
        }

        /// <summary>
        /// Keeps the latest pointer position relative to the canvas while a page is active.
        /// </summary>
        public void PageGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (ActPage != null)
            {
                System.Windows.Point pointMove = e.GetPosition(Canvas);
                PageMouseX = pointMove.X;
                PageMouseY = pointMove.Y;
            }
        }

        /// <summary>
        /// Mirror of NextHistoryPage going backwards from the entry before HistoryPosition,
        /// skipping it when it is the current page. Example: history A, B, C, position 2, current
        /// page B returns A and, with decrease, sets the position to 1. A position of 1 or less
        /// yields an empty string and, with decrease, a FirstPageReached dialog.
        /// </summary>
        public string PreviousHistoryPage(bool decrease, string currentPageName)
        {
            string pagename = "";
            if (HistoryPosition > 1)
            {
                int idx = HistoryPosition;
                HistoryElement he = HistoryElements[idx - 1];
                if (he.PageName == currentPageName)
                {
                    idx--;
                    he = HistoryElements[idx - 1];
                }
                pagename = he.PageName;
                if (decrease)
                {
                    HistoryPosition = idx;
                }
            }
            else
            {
                if (decrease) { DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("FirstPageReached"), "OK", "LANRAVAN.starlight+"); }
            }

            return pagename;
        }

        /// <summary>
        /// Starts a recalc for every object that has an LanravanObj; resetbusy is always passed as
        /// false. Returns whether at least one recalc was started.
        /// </summary>
        public bool RecalcAllPageObjects(object sender = null, bool dothread = false, bool resetbusy = false)
        {
            bool returning = false;
            foreach (IStarObj starObject in ActPage)
            {
                if (starObject is StarObj obj && obj.LanravanObj != null)
                {
                    RecalcOneObject(sender, obj, dothread, false);
                    returning = true;
                }
            }
            return returning;
        }

        /// <summary>
        /// Builds a Recalc action carrying the GUI culture, number format culture, object name and
        /// the object's session uid, and hands it to BuildActions, so the object needs a
        /// LanravanObj. Exceptions from the execution are logged, not rethrown.
        /// </summary>
        public void RecalcOneObject(object sender, StarObj starobj, bool dothread, bool resetbusy)
        {
            ServerAction serveraction = new ServerAction();
            serveraction.LanguageGui = StarSettings.Culture;
            serveraction.CultureNumberFormat = StarSettings.CultureForNumberDateFormat;
            serveraction.ActionType = EActionType.Recalc;
            serveraction.StringParam1 = starobj.PresObj.Name;
            serveraction.ObjectUid = starobj.LanravanObj.SessionObjectUid;
            try
            {
                BuildActions.ExecuteServerAction(starobj, serveraction, sender, starobj.PresObj.Name, dothread, resetbusy);
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
        }

        /// <summary>
        /// Marks the named page as not built, loading its definition first if necessary; as async
        /// void it cannot be awaited, so callers do not see its completion.
        /// </summary>
        public async void ResetAllPages(string actpagename)
        {
            StarPage page = await GetPageFromNameLoad(actpagename);
            if (page != null) { page.Builded = false; }
        }

        /// <summary>
        /// Forces pages to be rebuilt. Every page other than spage loses its Builded flag and
        /// definition, so it is reloaded when next shown. For spage, the definition of the first
        /// non-layout name in the project is reloaded into the first non-layout page of the list,
        /// spage's own definition is reloaded, and with showit the page is rebuilt and its radio
        /// button states are put back. Exceptions are logged and rethrown.
        /// </summary>
        public async Task ResetAllPages(IStarPage spage, bool showit, bool restorecheck)
        {
            Dictionary<string, bool> checkedlist = new Dictionary<string, bool>();

            try
            {
                foreach (StarPage page in this)
                {
                    if (page == spage && spage != null)
                    {
                        spage.Builded = false;
                        spage.PresPage = null;
                        if (spage.PresPage == null)
                        {
                            foreach (string item in PresProject.PageNames)
                            {
                                if (!StarPageHelper.IsLayoutPage(item))
                                {
                                    await CallGetSerializedPresPage(item);
                                    foreach (StarPage starPage in this)
                                    {
                                        if (!StarPageHelper.IsLayoutPage(starPage.PageName.Text))
                                        {
                                            starPage.PresPage = JustLoadedPage;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                            await CallGetSerializedPresPage(spage.PageName.Text);
                            spage.PresPage = JustLoadedPage;

                            // Radio states are saved by object uid before the rebuild so
                            // ResetCheckeds can reapply them afterwards.
                            foreach (StarObj starObj in spage)
                            {
                                RadioButton button = starObj.SilverlightControlOriginalFe as RadioButton;
                                if (button != null)
                                { checkedlist[starObj.PresObj.Uid] = GeneralControlsHelper.ConvertToBool(button.IsChecked); }
                            }

                            if (showit)
                            {
                                BlockAllEvents = true;
                                await _dispatcher.RunAsync(async () =>
                                {
                                    await BuildPage.ShowOnePage(spage, EPageCaller.Else);

                                });
                                // Runs only after ShowOnePage has finished, so the saved states
                                // are applied to the rebuilt page.
                                await _dispatcher.RunAsync(() =>
                                {
                                    ResetCheckeds(spage, checkedlist);
                                });

                                BlockAllEvents = false;
                            }
                        }

                        continue;
                    }

                    if (page != null)
                    {
                        page.Builded = false;
                        page.PresPage = null;

                    }
                }
            }
            catch (Exception ex1)
            {
                GeneralControlsHelper.WriteToDebug(ex1, 1909, "ResetAllPages");
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the active page from scratch: build flags and objects are cleared, the VB
        /// instance is dropped and the busy indicator goes up; with completeReset the definition
        /// can be reloaded from the server before all server objects are opened and recalculated.
        /// The page is then marked as not loaded and shown again. Needs ActPage with a PresPage.
        /// </summary>
        public async Task<bool> ResetPage(bool loadPageFromServer, bool completeReset = true)
        {
            ActPage.Builded = false;
            ActPage.PresPage.Builded = false;
            ActPage.Clear();
            ActPage.PageApplicationVBInstance = null;
            ActPage.PageApplicationVBVInitiated = false;

            // The indicator raised here is lowered later by ClearBusyIndicator, for example in
            // ClearBusyPart3 at the end of the busy cycle.
            SetBusyIndicator("ResetPage");
            BuildCompletePageInProgress = true;
            Funcs.SetCulture(StarSettings.Culture);
            if (completeReset)
            {
                if (loadPageFromServer)
                {
                    await CallGetSerializedPresPage(ActPage.PresPage.PageName.Text);
                    ActPage.PresPage = JustLoadedPage;
                }
                await OpenAllPowerObjects();
                // Recalculations start directly, without threads and without resetting busy state.
                RecalcAllPageObjects(null, false, false);
               
            }

            // The indexer adds the page name when it is missing, so this works for pages never
            // recorded as loaded.
            PresHelper.LoadedPages[ActPage.PageName.Text]=false;
            await BuildPage.ShowOnePage(ActPage as StarPage, EPageCaller.ResetPage, true);

            return true;

        }

        public async Task<bool> ResetPageFromContextMenu(bool loadPageFromServer, bool completeReset = true)
        {
            return await ContextMenuHandler.ResetPage(loadPageFromServer, completeReset);
        }

        public void SetActualElement(StarObj starObj, StarElement element, bool dothread, bool saveonserver)
        {

            // The element's own Dim is used as the dimension to change.
            SetActualElement(element.Dim, element, dothread, saveonserver);

        }

        /// <summary>
        /// changes the actual value of object dimension and all objects with the same dimension in this and all other pages
        /// </summary>
        /// <param name="stardim">original pres object dimension (doesn't change)</param>
        /// <param name="element">new dimension element</param>
        /// <returns></returns>
        public StarElement SetActualElement(StarDim stardim, StarElement element, bool dothread = false, bool saveonserver = true)
        {
            StarElement oldelement = null;
            if (element == null)
            {
                return null;
            }
            // A dimension without MasterId takes it from the element ID up to the first dot, for
            // example element Region.North gives MasterId Region; an ID without a dot leaves it
            // empty.
            if (string.IsNullOrEmpty(stardim.DimId.MasterId))
            {
                string[] elementarray = element.ID.Split('.');
                if (elementarray.Length > 1)
                {
                    stardim.DimId.MasterId = elementarray[0];
                }
            }

            CalvoVia.MetaInfos.StarDim vieworignaldim = MetaData.Dims.GetDimByMasterAndViewId(stardim.DimId);
            // A view dimension that has only a caption for its current element gets the element
            // object resolved by that caption first.
            if (vieworignaldim!=null && vieworignaldim.ActualElement == null && vieworignaldim.ActualElementCaption != null)
            {
                vieworignaldim.ActualElement = MetaData.GetElementByCaptionFromDimOrSubset(stardim.Caption, vieworignaldim.ActualElementCaption );
            }
            // Without a matching view dimension there is no stored actual element to take over.
            if (vieworignaldim != null && !(string.IsNullOrEmpty(vieworignaldim.ActualElementID)))
            {
                stardim.ActualElementID = vieworignaldim.ActualElementID;
                stardim.ActualElementCaption = vieworignaldim.ActualElementCaption;
                stardim.ActualElement = vieworignaldim.GetElementById(vieworignaldim.ActualElementID);
                stardim.ActualViewID = vieworignaldim.DimId.ViewId;
                // The returned old element is the one the view dimension held before this call.
                oldelement = stardim.ActualElement;
            }
            // Only a dimension that now has an actual element ID is updated; one that never had a
            // current element is left alone and the call returns null.
            if (stardim?.ActualElementID != null)
            {
                bool alloworginal = true;

                if (element.ID != stardim.ActualElementID)
                {
                    stardim.ActualElementID = element.ID;
                    stardim.ActualElementCaption = element.Caption.Trim();
                    stardim.ActualElement = element;
                    stardim.ActualViewID = stardim.DimId.ViewId;
                }
                // For a subset whose elements do not contain the view's current element, the new
                // element is not copied to the matching dimensions.
                if (stardim is StarSubset && vieworignaldim != null)
                {
                    if (vieworignaldim != null && vieworignaldim.ActualElement != null && !(stardim.Elements.Contains(vieworignaldim.ActualElement)))
                    {
                        alloworginal = false;
                    }
                }

                if (alloworginal)
                {
                    // A subset updates every dimension with the same DimId; a dimension updates
                    // only the first matching subset, as the loop stops there.
                    if (stardim is StarSubset)
                    {
                        foreach (StarDim dim2 in MetaData.Dims)
                        {
                            if (dim2.DimId.Equals(stardim.DimId))
                            {
                                dim2.ActualElementID = element.ID;
                                dim2.ActualElementCaption = element.Caption.Trim();
                                dim2.ActualElement = element;
                                dim2.ActualViewID = stardim.DimId.ViewId;
                            }
                        }
                    }
                    else
                    {
                        foreach (StarSubset subset in MetaData.Subsets)
                        {
                            if (subset.DimId.Equals(stardim.DimId))
                            {
                                subset.ActualElementID = element.ID;
                                subset.ActualElementCaption = element.Caption.Trim();
                                subset.ActualElement = element;
                                subset.ActualViewID = stardim.DimId.ViewId;

                                break;
                            }
                        }
                    }
                }

            }


            return oldelement;
        }

        public void SetClearPrintQueue(System.Action clearPrintQueue)
        {
            ClearPrintQueue = clearPrintQueue;
        }

        /// <summary>
        /// Two passes: first collect the names given as MenuChild by menu adapter objects, then
        /// give every object its context menu, telling it whether it is a tree object named in that
        /// list. The name check is case-sensitive.
        /// </summary>
        public void SetContextMenusAndAnnotations(StarPage spage)
        {
            List<String> menuobjnames = new List<String>();
            foreach (StarObj starObj in spage)
            {
                PresBaseObj presObj = starObj.PresObj;
                if ((presObj != null) && presObj.ObjectType == PresBaseObj.EObjectType.MenuAdapter && !string.IsNullOrEmpty(presObj.MenuChild))
                {
                    menuobjnames.Add(presObj.MenuChild);
                }
            }

            foreach (StarObj starObj in spage)
            {
                bool ismenuitem = false;
                TreeBaseObj item = starObj.PresObj as TreeBaseObj;
                if (item != null && menuobjnames.Contains(item.Name))
                {
                    ismenuitem = true;
                }
                starObj.SetContextMenu(ismenuitem);
            }
        }

        public void SetFirstPageShownDelegate(FirstPageShownDelegate firstpageshowndelegateIn)
        {
            firstpageshowndelegate = firstpageshowndelegateIn;
        }

        public void SetLastServerResult(EServerResult result)
        {
            LastServerResult = result;
        }

        public void SetLogoutDelegate(LogoutDelegate logoutDelegateIn)
        {
            _logoutDelegate = logoutDelegateIn;
        }

        /// <summary>
        /// Shows the named page, or the page with that alias. A positive
        /// IsShowContentGridAfterBuildInProgress means another show is still running, so the call
        /// returns true at once; otherwise the counter is set to 1 and ClearBusyPart3 lowers it
        /// when the busy cycle ends. Unknown names return false after clearing the busy indicator,
        /// and a page that cannot be loaded, or the layout page outside VB callers, offers to
        /// remove the entry from the project.
        /// </summary>
        public async Task<bool> SetPageAsync(string pageName, EPageCaller caller)
        {
            Logger.LogDebug($"START SetPageAsync pageName={pageName}, IsShowContentGridAfterBuildInProgress = {IsShowContentGridAfterBuildInProgress}");
            if (IsShowContentGridAfterBuildInProgress > 0)
            {
                Logger.LogDebug($"SetPage (B) return IsShowContentGridAfterBuildInProgress = {IsShowContentGridAfterBuildInProgress}");
                return true;
            }
            try
            {
                IsShowContentGridAfterBuildInProgress = 1;
                Logger.LogDebug($"SetPage (B) IsShowContentGridAfterBuildInProgress = {IsShowContentGridAfterBuildInProgress}");
                SetBusyIndicator("SetPage");
                bool ok = true;
                StarPage newpage;
                // Names win over aliases; an alias is replaced by the real page name so the load
                // below finds the page by its Text.
                if (GetPageFromNameNoLoad(pageName) == null)
                {
                    if (GetPageFromAliasNoLoad(pageName) == null)
                    {
                        await DialogService.ShowInfoDialogAsync(string.Format(ResourceExtensions.GetLocalized("PageNotFound"), pageName), "OK", "LANRAVAN.starlight+");
                        ClearBusyIndicator("no source");
                        // -1 keeps the guard at the top open for the next call.
                        IsShowContentGridAfterBuildInProgress = -1;
                        return false;
                    }
                    else
                    {
                        newpage = GetPageFromAliasNoLoad(pageName);
                        pageName = newpage.PageName.Text;
                    }
                }
                else if (StarPageHelper.IsLayoutPage(pageName) && caller != EPageCaller.VB)
                {
                    // Layout pages can be shown only from VB scripts; other callers get a message.
                    await DialogService.ShowContentDialogWithResultAsync(ResourceExtensions.GetLocalized("LayoutNotSetPage"));
                    ClearBusyIndicator("no source");
                    return false;
                }

                if (string.IsNullOrEmpty(pageName)) { ClearBusyIndicator("no source"); return false; }
                BuildCompletePageInProgress = true;
                StarPage page = await GetPageFromNameLoad(pageName);

                if (page == null || (page == LayoutPage && caller != EPageCaller.VB))
                {
                    string msgOrg = ResourceExtensions.GetLocalized("AskRemovePage");
                    var askRemoveMessage = string.Format(msgOrg, pageName);
                    string message = ResourceExtensions.GetLocalized("PageNotFound") + ". " + askRemoveMessage;

                    // Waits synchronously for the answer; Yes removes the page from this list and
                    // from the project's page names and marks the project changed, so the removal
                    // is saved with the project.
                    if (DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = message, DialogType = DialogType.YesNoOnly, IsOkButtonDefault = false, DialogIcon = DialogIcon.Warning, CanDownSize = false, CanMaximize = false, Width = 500, Height = 200 }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
                    {

                        foreach (StarPage p in this)
                        {
                            if (pageName.ToUpper() == p.PageName.Text.ToUpper())
                            {
                                base.Remove(p);
                                PresProject.Changed = true;
                                PresProject.PageNames.Remove(pageName);
                                break;
                            }
                        }
                    }
                    
                        ClearBusyIndicator("no source");
                        IsShowContentGridAfterBuildInProgress = -1;
                        return false;
                    
                }

                // ShowOnePage prepares grid and canvas sizes around the page build.
                ok = await ShowOnePage(page, caller);

                Logger.LogDebug("END SetPageAsync pageName=" + pageName);
                return ok;

            }
            catch (Exception ex1)
            {
                ClearBusyIndicator("no source");
                Logger.LogError($"END ERROR SetPageAsync pageName={pageName}, Exception {ex1.Message}");
                return false;
            }
            finally
            {
                Logger.LogDebug($"SetPage (E) return IsShowContentGridAfterBuildInProgress = {IsShowContentGridAfterBuildInProgress}");
            }
        }

        public object GetCanvas()
        {
            return Canvas;
        }

        /// <summary>
        /// Backing field for AAGuid, created on first read.
        /// </summary>
        private string guid;
        public string UserPW { get; set; }
        public string UserName { get; set; }
        public string LoginResult { get; set; }

        /// <summary>
        /// Sets the canvas and page grid backgrounds. The grid counts as coloured when the project
        /// uses its brush, or, without layout format, when shadows are allowed (or the page uses a
        /// 3D shadow) and the page colour equals ContentPanelBackColor; then both become
        /// transparent. Otherwise the canvas takes the chosen appearance colour. In Standard
        /// designer mode the canvas instead shows the project's designer background, or
        /// transparent.
        /// </summary>
        public void SetPageBackGround(StarPage spage, Boolean calledfromdesigner = false)
        {
            try
            {
                if (spage == null)
                {
                    return;
                }
                if (spage.PresPage == null)
                {
                    return;
                }

                if (spage.PresPage.Appearance == null)
                {
                    spage.PresPage.Appearance = new PresAppearance();
                }

                bool gridhascolor = PresProject.MobileUseLanravanBrush;
                if (!gridhascolor && !PresProject.UseLayoutPageFormat)
                {
                    if (!PresProject.MobileGeneralNoShadow || spage.PresPage.PageShadow == PresPageS.EPageShadow.Visible3D)
                    {

                        if (StyleHelper.GetBackColor(spage.PresPage.Appearance.BackColor) == ContentPanelBackColor)
                        {
                            gridhascolor = true;
                        }
                    }
                }

                PresAppearance appearance = null;
                PresAppearance pageappearance = spage.PresPage.Appearance;

                // The layout page's appearance is used when the project uses layout format, unless
                // it is empty or the page has its own non-empty appearance and opts out via
                // DontUseLayoutFormat.
                if (PresProject.UseLayoutPageFormat && LayoutPage != null && LayoutPage.PresPage != null)
                {
                    appearance = LayoutPage.PresPage.Appearance;
                }

                if (appearance == null || appearance.isEmpty || (pageappearance != null && !pageappearance.isEmpty && spage.PresPage.DontUseLayoutFormat))
                {
                    appearance = spage.PresPage.Appearance;
                }

                if (gridhascolor)
                {
                    if (spage.PageGrid != null) spage.PageGrid.Background = new SolidColorBrush(Colors.Transparent);
                    Canvas.Background = new SolidColorBrush(Colors.Transparent);
                }
                else
                {
                    Canvas.Background = StyleHelper.GetSolidColorBrushFromArgbColor(appearance.BackColor);

                }

                if (StarSettings.DesignerMode == EDesignerMode.Standard)
                {
                    // The page's original brush and size are recorded once, or again whenever the
                    // designer asks for it.
                    if (spage.OriginalBrush == null | calledfromdesigner)
                    {
                        spage.OriginalBrush = spage.PageGrid?.Background;
                        spage.OriginalHeight = spage.PageGrid?.ActualHeight ?? 0;
                        spage.OriginalWidth = spage.PageGrid?.ActualWidth ?? 0;
                    }

                    if (MainPage1.PresProject.PresAppearances?.Count > 0)
                    {

                        bool found = false;
                        // The loop does not stop at a match, so with several matching keys the
                        // last one sets the colour.
                        foreach (var ap in MainPage1.PresProject.PresAppearances)
                        {
                            if (ap.AppKey.ToUpper().Equals("DESIGNERBACKGROUND"))
                            {
                                var color = StyleHelper.GetBackColor(ap.BackColor);
                                Canvas.Background = new SolidColorBrush(color);
                                found = true;
                            }
                        }
                        if (!found)
                        {
                            Canvas.Background = Brushes.Transparent;
                        }
                    }
                    else
                    {
                        Canvas.Background = Brushes.Transparent;
                    }

                }
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
                PresHelper.WriteToDebug(exc, 2348, "SetPageBackGround");
            }
        }

        /// <summary>
        /// Creates the border on first use, applies the thickness and decides on a drop shadow: on
        /// by default unless the project disables shadows, off for pages with a hidden shadow and
        /// on for 3D shadow pages. With a shadow, size 0 gets a shallower shadow and any other size
        /// is replaced by thickness 1, 1, 3, 3; for example size 2 ends with left and top 1, right
        /// and bottom 3.
        /// </summary>
        public void SetPageBorderThickness(int size, StarPage page)
        {
            if (page.PageBorder == null)
            {
                CreatePageBorder(page);
            }

            page.PageBorder.BorderThickness = new Thickness(size);
            bool showdropshadow = !(PresProject.MobileGeneralNoShadow);
            if (page.PresPage.PageShadow == PresPageS.EPageShadow.Hidden) { showdropshadow = false; }
            if (page.PresPage.PageShadow == PresPageS.EPageShadow.Visible3D) { showdropshadow = true; }
            if (showdropshadow)
            {
                DropShadowEffect dropShadow = new DropShadowEffect
                {
                    BlurRadius = 4,
                    ShadowDepth = 6,
                    Opacity = .28,
                    Direction = -45,

                };
                if (size == 0)
                {
                    dropShadow.ShadowDepth = 4;
                }
                else
                {
                    page.PageBorder.BorderThickness = new Thickness(1, 1, 3, 3);        
                }
                page.PageBorder.Effect = dropShadow;
            }
            // Places the page grid inside the border, also when the border already existed.
            page.PageBorder.Child = page.PageGrid;
        }

        public void SetPageChangedDelegate(PageChanged pageChanged)
        {
            pageChangedDelegate = pageChanged;
        }

        public void SetPrintQueueCounterDelegate(PrintQueueCounter printQueueCounterDelegate)
        {
            AddItemToPrintQueueCounter = printQueueCounterDelegate;
        }

        public void SetResizeDelegate(ResizeDelegate resizedelegateIn)
        {
            resizedelegate = resizedelegateIn;
        }

        /// <summary>
        /// check language in login languages
        /// </summary>
        public async Task<Boolean> SetUiLanguage(string langIn)
        {

            Boolean langfound = false;

            try
            {
                Logger.Log("START SetUILanguage to " + langIn);
                int currentindex = ProjectGloableSettings.LanguageIndex;
                Logger.Log("Current language Index: " + currentindex.ToString());
                Funcs.SetCulture(StarSettings.Culture);
                int index = 0;
                int idx = ProjectGloableSettings.LanguageIndex;
                int languageIndex = 0;

                // Login languages are searched first, case-insensitively, and their list position
                // is used directly as the index.
                if (StarSettings.LoginLanguages != null)
                {
                    Logger.Log("Starlight languages found. Count: " + StarSettings.LoginLanguages.Count.ToString());
                    foreach (var name in StarSettings.LoginLanguages)
                    {
                        if (name.ToUpper() == langIn.ToUpper())
                        {
                            languageIndex = index;
                            langfound = true;
                            if (languageIndex < 0) languageIndex = 0;
                            break;
                        }
                        ++index;
                    }
                }

                // Project languages are searched only when no login language matched; the index is
                // the position minus one, clamped at zero, so a match at position 2 gives 1 and a
                // match at position 0 gives 0.
                if (!langfound)
                {
                    index = 0;
                    if (PresProject.Languages != null)
                    {
                        Logger.Log("Project SyreVo languages found. Count: " + PresProject.Languages.Length.ToString());
                        foreach (var name in PresProject.Languages)
                        {
                            if (name.ToUpper() == langIn.ToUpper())
                            {
                                languageIndex = index - 1;
                                langfound = true;
                                if (languageIndex < 0) languageIndex = 0;
                                break;
                            }
                            ++index;
                        }
                    }
                }

                if (langfound)
                {
                    // Nothing is switched when the found index is already the current one; the
                    // result is still true.
                    if (idx != languageIndex)
                    {
                        Logger.Log("Language index found: " + languageIndex.ToString());
                        await SetUiLanguageToIndex(languageIndex);
                    }
                }

                else
                {
                    Logger.Log("Language name not found: " + langIn);
                    string msgLangNotFound = ResourceExtensions.GetLocalized("langNotFound");
                    await DialogService.ShowContentDialogWithResultAsync(string.Format(msgLangNotFound, langIn));
                }

                Logger.Log("END SetUILanguage");

            }
            catch (Exception exc)
            {
                GeneralControlsHelper.WriteToDebug(exc, 2505, "SetUiLanguage");
            }

            return langfound;

        }

        /// <summary>
        /// Switches server and client to the language at index when it differs from the current
        /// one: the global index is updated, the server is told and the thread waits for its event,
        /// all pages are reset and the active page rebuilt, and the element lists of every
        /// dimension and subset are dropped. Errors in the page reset and in the element clearing
        /// are logged separately, so one does not skip the other.
        /// </summary>
        public async Task SetUiLanguageToIndex(int index)
        {

            try
            {
                Funcs.SetCulture(StarSettings.Culture);

                if (index != ProjectGloableSettings.LanguageIndex)
                {
                    // The index is stored before the server call, so later reads already see the
                    // new language.
                    ProjectGloableSettings.LanguageIndex = index;
                    ManagedAutoResetEvent evt = new ManagedAutoResetEvent(false);
                    await WcfConnector.CallSetLanguageAsync(evt, index, this);
                    // WaitOne blocks the calling thread until the connector signals the event.
                    evt.WaitOne();
                    try
                    {
                        await ResetAllPages(ActPage as StarPage, true, true);
                    }
                    catch (Exception exc)
                    {
                        GeneralControlsHelper.WriteToDebug(exc, 2531, "SetUiLanguageToIndex");

                    }
                    try
                    {
                        if (MetaData != null)
                        {
                            foreach (CalvoVia.MetaInfos.StarDim dim in MetaData.Dims)
                            {
                                if (dim.Elements != null)
                                {
                                    dim.Elements.Clear();
                                    dim.Elements = null;
                                }
                            }

                            foreach (StarSubset subset in MetaData.Subsets)
                            {
                                if (subset.Elements != null)
                                {
                                    subset.Elements.Clear();
                                    subset.Elements = null;
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.Log(exc);
                    }

                }

            }
            catch (Exception exc)
            {
                GeneralControlsHelper.WriteToDebug(exc, 2563, "SetUiLanguageToIndex");
            }
        }

        /// <summary>
        /// Will be called after a build of every pageobject
        /// </summary>
        public void ShowContentGridAfterBuild(ManagedAutoResetEvent arIn)
        {
            Logger.Log("START ShowContentGridAfterBuild");
            try
            {
                ClearBusy1("OReady6");
            }
            catch (Exception ex)
            {
                Logger.Log("SetContextMenuForCanvas EXC : " + ex);
                PresHelper.WriteToDebug(ex, 2586, "ShowContentGridAfterBuild");

            }
            finally
            {
                // Set in finally, so a thread waiting on this event is released even when
                // ClearBusy1 throws.
                arIn?.Set();
            }
            Logger.Log("END ShowContentGridAfterBuild");

        }


        /// <summary>
        /// Build a silverlight image from the wpf directory
        /// </summary>
        private static System.Windows.Controls.Image _LoadImageFromDirectory(Uri uri)
        {
            // Loads an image resource from the application package into an Image sized to its
            // pixels. OnLoad caching reads the stream fully during EndInit, and Freeze makes the
            // bitmap read-only so it can be used from other threads.
            StreamResourceInfo streamInfo = Application.GetResourceStream(uri);

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = streamInfo.Stream;
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.EndInit();
            bitmapImage.Freeze();
            return new System.Windows.Controls.Image
            {
                Source = bitmapImage,
                Width = bitmapImage.PixelWidth,
                Height = bitmapImage.PixelHeight
            };
        }

        /// <summary>
        /// Create Dictionary for image names mapping
        /// </summary>
        private Dictionary<EImageType, String> _CreateImageNamesByTypeDictionary()
        {
            // Maps each image type to the base name of its image file, without extension;
            // GetPathToImage turns such a name into a resource path.
            var imageNamesByTypeDictionary = new Dictionary<EImageType, string>
            {
                {EImageType.About,  "About"},
                {EImageType.Cut,  "Cut16"},
                {EImageType.Zoom_In,  "ZoomIn16"},
                {EImageType.Zoom_Out,  "ZoomOut16"},
                {EImageType.Settings,  "Settings16"},
                {EImageType.Add,  "Add16"},
                {EImageType.Delete,  "Delete"},
                {EImageType.Save,  "Save16"},
                {EImageType.Reset_Page,  "Home16"},
                {EImageType.Hide_Rows,  "SpreadsheetNumbers16"},
                {EImageType.Hide_Cols,  "SpreadsheetEmpty16"},
                {EImageType.Export_to_Excel,  "DatabaseSelectRow16"},
                {EImageType.Export_to_Image,  "Printer Picture16"},
                {EImageType.Print_Page,  "PrinterForward16"},
                {EImageType.Import,  "Import"},
                {EImageType.Export,  "Export"},
                {EImageType.Remove_Red_1,  "RemoveRed116"},
                {EImageType.Remove_Purple,  "RemovePurple16"},
                {EImageType.Favourite,  "MakeFavorite16"},
                {EImageType.MovePrevious_Orange,  "MovePreviousOrange16"},
                {EImageType.MoveUp_Orange,  "MoveUpOrange16"},
                {EImageType.MoveDown_Orange,  "MoveDownOrange16"},
                {EImageType.MoveNext_Orange,  "MoveNextOrange16"},
                {EImageType.Calendar_Orange,  "CalendarOrange16"},
                {EImageType.Calendar_Red,  "CalendarRed16"},
                {EImageType.Folder,  "FolderUp16"},
                {EImageType.Chart_1,  "Chart24"},
                {EImageType.Chart_2,  "ChartBar24"},
                {EImageType.Chart_3,  "ChartPie24"},
                {EImageType.Chart_4,  "ChartLine24"},
                {EImageType.Chart_5,  "ChartColumn24"},
                {EImageType.SpreadSheet,  "SpreadsheetNumbers24"},
                {EImageType.Logout,  "logout"},
                {EImageType.Server,  "server"},
                {EImageType.InfoBox,  "Alert24"},
                {EImageType.DrillDown_SubsetCols,  "subsetCols"},
                {EImageType.DrillDown_changeHeader,  "changeHeaderElements"},
                {EImageType.DrillDown_SubsetRows,  "subsetRows"},
                {EImageType.DrillDown,  "DrillDown"},
                {EImageType.DrillUp,  "DrillUp"},
                {EImageType.DrillUp_Row,  "drillupRows"},
                {EImageType.DrillUp_Col,  "drillupCols"},
                {EImageType.Foreground,  "ForeGround"},
                {EImageType.Info,  "Infos"},
                {EImageType.Help1, "Help"},
                {EImageType.Help2, "Help24"},
                {EImageType.MailBox1, "MailBox"},
                {EImageType.MailBox2, "MailBox24"},
                {EImageType.User1, "User"},
                {EImageType.User2, "user24"},
                {EImageType.EMail1, "EMail"},
                {EImageType.EMail2, "EMail24"},
                {EImageType.Copy, "Copy16"},
                {EImageType.Paste, "Paste"},
                {EImageType.Edit, "Edit16"},
                {EImageType.ServerArchived, "Slide-Edit"},
                {EImageType.Flag, "Flagdegb"},
            };

            return imageNamesByTypeDictionary;
        }

        /// <summary>
        /// Builds a pack URI into the Images folder of the GalmeVo.WPF.CommonControls assembly and
        /// appends .png; for example name Add16 points at Images/Add16.png there.
        /// </summary>
        private string GetPathToImage( string name= "dummy")
        {
            return "pack://application:,,,/" + "GalmeVo.WPF.CommonControls" + ";" + "component" + "/" +
             "Images" + "/" + name + ".png";
        }

        /// <summary>
        /// Records the exception text, then, when show is set, picks a message and result code and
        /// starts ShowCompletedError without awaiting it. Messages mentioning a timeout or a web
        /// request failure map to Timeout; otherwise ErrorStringAsyncDetails containing NOTFOUND
        /// maps to ServerNotFound, and anything else to a generic message with those details
        /// appended. Finally every page is reset without reshowing when a page is active.
        /// </summary>
        public async void HandleException(EWcfFunction function, Exception ex, Boolean show, IStarObj starobj = null, ServerAction actionIn = null)
        {
            PerformanceInfo.LastException = ex.ToString();

            // A demo login failure is shown silently once, and the demo flag is cleared so later
            // login errors are shown.
            if (StarSettings.CalledFromDemo && function == EWcfFunction.Login)
            {
                show = false;
                StarSettings.CalledFromDemo = false;
            }

            EServerResult result = EServerResult.ExceptionServer;
            if (show)
            {
                string message = ex.Message;
                if (message.ToUpper().IndexOf("TIMEOUT") > 0 || message.ToUpper().IndexOf("HTTPWEBREQUEST_WEBEXCEPTION") > 0 || message.ToUpper().IndexOf("ENDGETRESPONSE") > 0)
                {
                    message = ResourceExtensions.GetLocalized("LaterAgain1");
                    result = EServerResult.Timeout;
                }
                else
                {
                    if (!String.IsNullOrEmpty(ErrorStringAsyncDetails) && ErrorStringAsyncDetails.ToUpper().Contains("NOTFOUND"))
                    {
                        message = ResourceExtensions.GetLocalized("NoServer");
                        result = EServerResult.ServerNotFound;
                    }
                    else
                    {
                        message = ResourceExtensions.GetLocalized("LaterAgain2");
                        if (!string.IsNullOrEmpty(ErrorStringAsyncDetails))
                        {
                            message+= Environment.NewLine + ErrorStringAsyncDetails;
                        }
                    }
                }
                ShowCompletedError(function, result, message, starobj);
            }

            if (ActPage != null) { await ResetAllPages(ActPage, false, false); }
        }

        public void HandleException(EWcfFunction functionIn, Exception exceptionIn, bool showIn)
        {
            HandleException(EWcfFunction.GetPresentationPage, exceptionIn, true, null);
        }

        /// <summary>
        /// Clears the canvas and active page before the logout callback runs, so the callback sees
        /// an empty page.
        /// </summary>
        private void Logout(bool clear)
        {
            Canvas.Children.Clear();
            ActPage = null;
            if (_logoutDelegate != null) { _logoutDelegate(this, clear); }
        }

        /// <summary>
        /// Puts radio button states back by uid; each object has its own try, so an object missing
        /// from the saved states does not stop the rest.
        /// </summary>
        private void ResetCheckeds(IStarPage spage, Dictionary<string, bool> checkedlist)
        {
            foreach (IStarObj starObj in spage)
            {
                try
                {
                    StarObj starobj = starObj as StarObj;
                    RadioButton button = starobj.SilverlightControlOriginalFe as RadioButton;
                    if (button != null) { button.IsChecked = checkedlist[starobj.PresObj.Uid]; }
                }
                catch (Exception exc)
                {
                    GeneralControlsHelper.WriteToDebug(exc, 2780, "ResetCheckeds");
                }
            }
        }

        /// <summary>
        /// Sizes the canvas to the visible children of the bordered grid: the largest left margin
        /// plus width and top margin plus height, each plus 20, and at least the project minimum.
        /// Example: a child at left 100 with width 300 gives 420, raised to 800 when MinPageWidth
        /// is 800. The resize callback then gets true.
        /// </summary>
        private void SetPageSize(Border border)
        {
            double newcanvaswidth = 0;
            double newcanvasheight = 0;
            foreach (FrameworkElement item in (border.Child as Grid).Children)
            {
                if (item.Visibility == Visibility.Visible)
                {
                    if ((item.Margin.Left + item.Width) > newcanvaswidth)
                    {
                        newcanvaswidth = item.Margin.Left + item.Width;
                    }
                    if ((item.Margin.Top + item.Height) > newcanvasheight)
                    {
                        newcanvasheight = item.Margin.Top + item.Height;
                    }
                }
            }
            newcanvasheight += 20;
            newcanvaswidth += 20;
            if (newcanvaswidth < PresProject.MinPageWidth)
            {
                newcanvaswidth = PresProject.MinPageWidth;
            }
            if (newcanvasheight < PresProject.MinPageHeight)
            {
                newcanvasheight = PresProject.MinPageHeight;
            }

            Canvas.Width = newcanvaswidth;
            Canvas.Height = newcanvasheight;
            if (resizedelegate != null) { resizedelegate(true); }
        }

        /// <summary>
        /// Inside a ScrollViewer, pages without grid info get automatic size before building; pages
        /// with grid info are sized to the viewport afterwards, with the canvas 160 higher than it.
        /// The final UpdateLayout calls apply the sizes at once.
        /// </summary>
        private async Task<Boolean> ShowOnePage(StarPage spage, EPageCaller caller)
        {
			Logger.LogDebug("START StarMainPage.ShowOnePage");
            BuildCompletePageInProgress = true;
            if (Grid.Parent is ScrollViewer && !spage.PresPage.UseGridInfo)
            {
                Grid.Width = Canvas.Width = double.NaN;
                Grid.Height = Canvas.Height = double.NaN;
            }
            await BuildPage.ShowOnePage(spage, caller);
            ScrollViewer sv = Grid.Parent as ScrollViewer;
            if (sv != null && spage.PresPage.UseGridInfo)
            {

                Grid.Width = sv.ActualWidth;
                Grid.Height = sv.ActualHeight;
                Canvas.Width = sv.ActualWidth;
                Canvas.Height = sv.ActualHeight + 160;

            }
            Grid.UpdateLayout();
            Canvas.UpdateLayout();

            Logger.LogDebug("END StarMainPage.ShowOnePage");

            return true;
        }

        /// <summary>
        /// Shows the error for a server result, treating a null reply as an empty one. When the
        /// server reports an update or too many sessions, all pages are reset and the active page
        /// is set again, which needs ActPage.
        /// </summary>
        public async Task ShowCompletedError(EWcfFunction function, ServerData serverdata, string errormessage, IStarObj starObj = null)
        {
            if (errormessage != null)
            {
                // The token NotFound in the message is replaced by a fixed text before display.
                errormessage = errormessage.Replace("NotFound", "keine Verbindung zum Server");
            }
            if (serverdata == null) { serverdata = new ServerData(); }
            await CompletedError(function, serverdata, errormessage, starObj as StarObj);
            if (serverdata.ServerResult == EServerResult.Serverupdate || serverdata.ServerResult == EServerResult.TooManySessions)
            {
                Funcs.SetCulture(StarSettings.Culture);
                await ResetAllPages(ActPage, false, false);
                await SetPageAsync(ActPage.PageName.Text, EPageCaller.Else);
            }
        }

        /// <summary>
        /// Create a Assambly on Database Server und reload it for execution
        /// </summary>
        public async Task CallCompileAssembly(bool save, string code, bool isPageScriptIn, string pagename, string projectName = null)
        {

            // Public entry to CompileAssembly with the same arguments.
            await CompileAssembly(save, code, isPageScriptIn, pagename, projectName);
        }

        /// <summary>
        /// Has the server compile the script code, optionally saving it, for the current or a named
        /// project; a reply that is not Ok is reported and ends the call. Data2 holds the
        /// serialized compile messages and Data the assembly; entries flagged isError make the
        /// compile fail, warnings alone do not. On success the assembly is loaded and the expected
        /// class checked before CompileOk is shown; a failed compile shows CompileNotOk. Exceptions
        /// are logged.
        /// </summary>
        private async Task CompileAssembly(bool save, string code, bool isPageScriptIn, string pagename, string projectName = null)
        {
            try
            {
                ServerData asambly;
                if (projectName == null)
                {
                    asambly = await WcfConnector.CompileAssembly(save, code, pagename);
                }
                else
                {
                    asambly = await WcfConnector.CompileAssembly(save, code, pagename, projectName);
                }

                if (asambly != null && asambly.ServerResult != EServerResult.Ok)
                {
                    await ShowCompletedError(EWcfFunction.CompileAssembly, asambly, null);
                    return;
                }

                if (asambly != null)
                {
                    byte[] scriptErrors = asambly.Data2;
                    byte[] assembly = asambly.Data;
                    bool compileok = true;

                    if (scriptErrors != null && scriptErrors.Length > 0)
                    {
                        var compileerrors = CompressAndSerializer.Deserialize<List<StarCompileError>>(scriptErrors, out Int32 actsize, CompressAndSerializer.ESerializerType.CompressedBinary) as List<StarCompileError>;

                        int errorcount = 0;
                        if (compileerrors != null)
                        {
                            foreach (StarCompileError error in compileerrors)
                            {
                                if (error.isError)
                                {
                                    errorcount++;
                                }
                            }
                            // Example: three messages of which one is an error give errorcount 1
                            // and compileok false.
                            compileok = errorcount == 0;
                            BuildScripts.CompileErrors = compileerrors;
                        }
                    }
                    else
                    {
                        BuildScripts.CompileErrors = new List<StarCompileError>();
                    }


                    if (compileok)
                    {
                        if (assembly != null)
                        {
                            StatisticItems.UncompressedBytes += assembly.Length;
                            // StringResult2 and StringResult3 from the reply are passed on to
                            // LoadAssembly with the assembly bytes.
                            BuildScripts.LoadAssembly(assembly, null, asambly.StringResult2, asambly.StringResult3);

                            if (await CheckClasses(pagename, isPageScriptIn))
                            {
                                await ShowDialog("CompileOk", true);
                            }

                        }
                    }

                        else if (!compileok)
                    {
                        await ShowDialog( "CompileNotOk", true);
                    }
                }
            }
            catch (Exception exc)
            {
                GeneralControlsHelper.WriteToDebug(exc, 2999, "CompileAssembly");
            }
        }

        /// <summary>
        /// Checks that the compiled assembly contains the expected class: Page plus the page name
        /// for page scripts, CodePresentation2 otherwise, cleaned by CleanVbName, so page Sales
        /// Overview expects PageSales_Overview. A missing class gives false, with a message except
        /// for layout page scripts. A page script without page name, or no compiled assembly,
        /// counts as true.
        /// </summary>
        private async Task<Boolean> CheckClasses(string pagenameIn, bool isPageScriptIn)
        {
            if (!string.IsNullOrEmpty(pagenameIn) || !isPageScriptIn)
            {
                var classname ="";
                if (isPageScriptIn)
                {
                    classname = "Page" + pagenameIn;
                }

                else
                { classname = "CodePresentation2"; }

                classname = CleanVbName(classname);
                

                if (CompiledAssembly != null)
                {

                    Type Cls = null;
                    try { Cls = CompiledAssembly.GetType(classname); }
                    catch (Exception ex) { Logger.Log(ex); }
                        
                    if (Cls == null)
                    {
                        if (!(isPageScriptIn && StarPageHelper.IsLayoutPage(pagenameIn)))
                        {
                            string msg = ResourceExtensions.GetLocalized("Class was not found") + ": " + classname;
                            await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                            Logger.Log(msg);
                        }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Flags a restart in the settings and exits; as async void, exceptions are only logged
        /// here.
        /// </summary>
        public async void RestartClient()
        {
            try
            {
                StarSettings.Restart = true;
                await ExitApplication(true);
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
        }

        /// <summary>
        /// Clears the restart flag and closes the server session before exiting.
        /// </summary>
        public async void CloseClient()
        {
            try
            {
                StarSettings.Restart = false;
                await WcfConnector.CloseSessionAsync();
                await ExitApplication(true);
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
        }


        /// <summary>
        /// Removes leading spaces only and upper-cases, so a caption with two leading spaces and
        /// one trailing space, north, becomes NORTH with the trailing space kept; null or empty
        /// gives an empty string.
        /// </summary>
        public string GetTrimmedUpperElement(string caption)
        {
            if (!String.IsNullOrEmpty(caption))
            {
                return caption.TrimStart(' ').ToUpper();
            }
            return "";
        }

        /// <summary>
        /// Reads a project base value by upper-cased name; missing names and errors give an empty
        /// string.
        /// </summary>
        public string GetBaseValue(string variable)
        {
            string result = "";
            try
            {
                result = GetInternalData("BaseValue", variable.ToUpper());
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }

            return result;
        }

        /// <summary>
        /// Stores the value under the upper-cased name, replacing any existing value, and returns
        /// 0.
        /// </summary>
        public int SetBaseValue(string variable, string content, bool events)
        {
            PresProject.BaseValues[variable.ToUpper()] = content;

            return 0;
        }

        /// <summary>
        /// Same store as the three-argument overload, also returning 0.
        /// </summary>
        public int SetBaseValue(string variable, string content)
        {
            PresProject.BaseValues[variable.ToUpper()] = content;

            return 0;
        }

        /// <summary>
        /// Looks up the upper-cased name in the project's base values; missing names give an empty
        /// string.
        /// </summary>
        public String GetInternalData(String table, String variable)
        {
            if (PresProject.BaseValues.ContainsKey(variable.ToUpper()))
            {
                return PresProject.BaseValues[variable.ToUpper()];
            }

            return "";
        }



        /// <summary>
        /// Counts batched server actions not yet marked Done; 0 when no batch list exists. An
        /// exception is logged and the count reached so far is returned.
        /// </summary>
        public int OpenBatchServerActions
        {
            get
            {
                int openactionsvalue = 0;
                try
                {

                    if (BuildActions.BatchedServerActions != null)
                    {
                        foreach (IStarServerAction item in BuildActions.BatchedServerActions)
                        {
                            if (!((StarServerAction)item).ServerAction.Done)
                            {
                                openactionsvalue += 1;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                return openactionsvalue;
            }
        }

        /// <summary>
        /// First stage of ending a busy period. On the first build of the active page, visible
        /// objects other than busy indicators are collapsed and marked MadeInvisible. The build
        /// counter then rises, server objects without a result are queued for AssureData, and under
        /// clearBusy1Lock the open batch is sent on with ClearBusyPart2 as continuation, or
        /// ClearBusyPart2 runs directly when nothing is open. Finally the after-activated script
        /// runs for SetPage calls unless it runs early.
        /// </summary>
        public void ClearBusy1(string message)
        {
            Logger.LogDebug("START ClearBusy1");
            if (ActPage != null && ActPage != null)
            {

                foreach (StarObj starObject in ActPage)
                {
                    bool isVisible = (starObject.SilverlightControlOriginalFe).Visibility == Visibility.Visible;
                    if (ActPage.BuildCounter == 0 & isVisible & !(starObject.SilverlightControlOriginalFe is BusyIndicator))
                    {
                        (starObject.SilverlightControlOriginalFe).Visibility = Visibility.Collapsed;
                        // MadeInvisible lets ClearBusyPart3 make exactly these objects visible
                        // again.
                        starObject.MadeInvisible = true;
                    }
                }

                ActPage.BuildCounter++;
                if (Deferredpagescript)
                {
                    // The flag is only reset here, without calling a script, when the page does
                    // not defer activation or the project runs after-activated early; otherwise
                    // ClearBusyPart2 handles it.
                    if (!ActPage.PresPage.DeferPageActivatedAfterBuildObjects || PresProject.ExecuteAfterActivatedEarly)
                    {
                        Logger.Log("Call deferred page script " + ActPage.PageName.Text);

                        Deferredpagescript = false;
                    }

                }

                foreach (StarObj starObject in ActPage)
                {
                    if (starObject.LanravanObj != null)
                    {
                        // Data is assured for visible objects, for every object when either
                        // optimisation setting is off, and for tables other objects refer to.
                        // Example: an invisible chart with both optimisations on and no references
                        // is skipped.
                        if ((starObject.LanravanObj.Visible || !StarSettings.UserSettings.AllowOptimize1 || !PresProject.MobileOptimizeInvisibleObjects) || BuildActions.IsReferencedTable(starObject))
                        {
                            if (starObject.LanravanObj.LastAllPowerResult == null)
                            {
                                ServerAction actionl = new ServerAction();
                                actionl.LanguageGui = StarSettings.Culture;
                                actionl.CultureNumberFormat = StarSettings.CultureForNumberDateFormat;

                                actionl.ActionType = EActionType.AssureData;
                                actionl.ObjectUid = starObject.LanravanObj.SessionObjectUid;
                                actionl.TargetName = starObject.LanravanObj.Name;
                                StarServerAction cmd = new StarServerAction();
                                cmd.ServerAction = actionl;
                                cmd.Sender = null;
                                BuildActions.AddSilverBatchedServerAction(cmd);
                            }

                        }
                    }
                }

            }



            // The lock is re-entrant for the same thread, so the ClearBusy1 call that
            // ExecuteLateServerActions may make from inside it does not block.
            lock (clearBusy1Lock)
            {
                if (OpenBatchServerActions > 0)
                {
                    LevelExecuteLateServerActions++;
                    // Example: with MaxServerActionsCalls 5, once the level reaches 5 further
                    // batches are not sent from here and an error is logged instead.
                    if (LevelExecuteLateServerActions < ActPage.PresPage.MaxServerActionsCalls)
                    {
                        ExecuteLateServerActions("Part2", ShowChangedLanravanObjectsAndClearBusyPart2);

                    }
                    else
                    {
                        Logger.LogError($"Stackoverflow in page {ActPage?.PageName.Text}. Maybe you have a infinite recursion (> {ActPage.PresPage.MaxServerActionsCalls})");
                    }
                }
                else
                {
                     ClearBusyPart2();
                }
            }
            LevelExecuteLateServerActions--;
            if (CalledFromSetPage && !PresProject.ExecuteAfterActivatedEarly)
            {
                // The after-activated script runs once per SetPage, and the flag is reset so it
                // does not run again.
                BuildScripts.CallPageAfterActivated((object)ActPage as StarPage);
                CalledFromSetPage = false;
            }
            Logger.LogDebug("END ClearBusy1");
        }

        /// <summary>
        /// CheckServerActions is raised only while the flagged objects are rebuilt, then the cycle
        /// continues with ClearBusyPart2.
        /// </summary>
        private void ShowChangedLanravanObjectsAndClearBusyPart2()
        {
            Logger.LogDebug("START ShowChangedLanravanObjectsAndClearBusyPart2 -> ShowChangedLanravanObjects");
            BuildActions.CheckServerActions = true;
            ShowChangedLanravanObjects();
            BuildActions.CheckServerActions = false;
            Logger.LogDebug("ShowChangedLanravanObjectsAndClearBusyPart2 <- ShowChangedLanravanObjects");
            Logger.LogDebug("ShowChangedLanravanObjectsAndClearBusyPart2 -> ClearBusyPart2");
            ClearBusyPart2();
            Logger.LogDebug("END ShowChangedLanravanObjectsAndClearBusyPart2 <- ClearBusyPart2");
        }

        /// <summary>
        /// Rebuilds every object flagged in needsrebuildmikobjs that is linked to a StarObj,
        /// without removing it from the list; the static lock serialises this across all instances.
        /// Iteration runs over a copy, so changes to the list during the loop do not break it. The
        /// rebuild calls are not awaited, so the lock covers only their start; exceptions are
        /// logged.
        /// </summary>
        private void ShowChangedLanravanObjects()
        {
            lock (ShowChangedLanravanObjectsLock)
            {
                if (needsrebuildmikobjs != null && needsrebuildmikobjs.Count > 0)
                {
                    try
                    {
                        List<StarLightLanravanObj> rebuildmikobjs = new List<StarLightLanravanObj>();
                        foreach (StarLightLanravanObj item in needsrebuildmikobjs)
                        {
                            rebuildmikobjs.Add(item);
                        }

                        foreach (StarLightLanravanObj lanravanObj in rebuildmikobjs)
                        {
                            if (lanravanObj.StarObj != null)
                            {
                                BuildActions.ShowLanravanObj("ClearBusy", false, true, false, true, lanravanObj.StarObj, "");
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.Log(exc);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the layout page's object with exactly the same name as obj, or null.
        /// </summary>
        public PresBaseObj GetLayoutObject(PresBaseObj obj)
        {
            PresBaseObj layoutobj = null;
            if (LayoutPage != null)
            {
                foreach (PresBaseObj item in (LayoutPage as StarPage).PresPage.PageObjects)
                {
                    if (item.Name == obj.Name)
                    {
                        layoutobj = item;
                        break;
                    }
                }
            }
            return layoutobj;
        }

        /// <summary>
        /// Sends every batched server action as one batch, each with a new unset reset event, then
        /// logs when visible or referenced objects still have no data and runs the continuation.
        /// With no open actions it falls back to ClearBusy1 with the given message.
        /// </summary>
        private void ExecuteLateServerActions(string message, System.Action delegateIn)
        {
            Logger.LogDebug("START ExecuteLateServerActions");
            if (OpenBatchServerActions > 0)
            {
                Logger.LogDebug($"ExecuteLateServerActions '{message}' #NrOpenBatchServerActions={OpenBatchServerActions}");
                List<IStarServerAction> deviceserveractions = new List<IStarServerAction>();

                foreach (StarServerAction serveraction in BuildActions.BatchedServerActions)
                {
                    serveraction.ServerAction.ManagedAutoResetEvent = new ManagedAutoResetEvent(false);

                    deviceserveractions.Add(serveraction);
                }

                BuildActions.ExecuteBatchServerActions(false, "ResetBusyObject", "", deviceserveractions);

                // Used only to decide whether the log line below is written.
                var ready = false;

                if (ActPage != null) 
                {
                    foreach (StarObj starObject in ActPage)
                    {
                        if (starObject.LanravanObj != null && starObject.LanravanObj.AllPowerData == null)
                        {
                            if (starObject.PresObj.Visible || BuildActions.IsReferencedTable(starObject))
                            {
                                ready = true;
                            }

                        }
                    }
                }
                if (ready) { Logger.LogDebug("ExecuteLateServerActions notyetbuild BuildActions.BatchedServerActions.Count: "+ BuildActions.BatchedServerActions.Count); }
                if (delegateIn != null)
                {
                    delegateIn();
                }
            }
            else
            {
                ClearBusy1(message);

            }
            Logger.LogDebug("END ExecuteLateServerActions");
        }

        /// <summary>
        /// Second stage of ending a busy period. The batch is cleared unless new actions were added
        /// during ClearBusy1, then that flag is reset. Depending on page and project settings,
        /// queued script methods run with server actions blocked, before and after the flagged
        /// objects are rebuilt, and deferred page scripts follow. Actions queued meanwhile are sent
        /// before ClearBusyPart3; otherwise ClearBusyPart3 follows directly. As async void, callers
        /// do not wait for it.
        /// </summary>
        private async void ClearBusyPart2()
        {
            Logger.LogDebug("START ClearBusyPart2");
            if (!(BuildActions.AddNewServerActionsInClearBusy1))
            {
                if (BuildActions.BatchedServerActions != null)
                {
                    BuildActions.BatchedServerActions.Clear();
                }
            }
            BuildActions.AddNewServerActionsInClearBusy1 = false;


            try
            {
                // Scripts run here when the page separates server and client script and has
                // methods, when it runs VB scripts at the end and has such methods, or when the
                // project needs filled datasets on page init and methods exist.
                if (ActPage?.PresPage != null && ActPage.PresPage.SeparateServerAndClientScript && ScriptMethods.Count > 0 || ActPage?.PresPage != null && ActPage.PresPage.ExecuteVBScriptsAtEnd && ScriptMethodsAtTheEnd.Count > 0 || (PresProject?.ObjectScriptsNeedFilledStarDatasetsOnPageInit ?? false) && ScriptMethods.Count > 0)
                {
                    ScriptBlockServerActions = true;
                    if (ActPage?.PresPage != null && ActPage.PresPage.ExecuteVBScriptsAtEnd && ScriptMethodsAtTheEnd.Count > 0)
                    {
                        // ScriptMethods now refers to the at-end list, so the loop below runs
                        // those methods, and later clears of either property empty the same list.
                        ScriptMethods = ScriptMethodsAtTheEnd;
                    }
                    foreach (ScriptMethod scriptmethod in ScriptMethods)
                    {
                        var page = await GetPageFromNameLoad(scriptmethod.PresObj.PageName);
                        // Methods whose page is missing or has scripts deactivated are skipped.
                        if (page != null && !page.PresPage.DeactivateScript)
                        {
                            Logger.LogDebug("START ClearBusy2.ExecuteScript: [" + scriptmethod.PresObj.PageName + "]." + scriptmethod.MethodName);
                            BuildScripts.ObjRunInstanceMethod(page, scriptmethod.ServerAction, scriptmethod.PresObj, scriptmethod.MethodName, new object[2]);
                            Logger.LogDebug("END ClearBusy2.ExecuteScript: [" + scriptmethod.PresObj.PageName + "]." + scriptmethod.MethodName);
                        }
                    }
                    ScriptBlockServerActions = false;
                }
            }
            catch (Exception ex2)
            {
                Logger.Log(ex2);
            }


            try
            {
                if (needsrebuildmikobjs?.Count > 0)
                {
                    List<StarLightLanravanObj> rebuildmikobjs = new List<StarLightLanravanObj>();
                    foreach (StarLightLanravanObj item in needsrebuildmikobjs)
                    {
                        rebuildmikobjs.Add(item);
                    }

                    foreach (StarLightLanravanObj lanravanObj in rebuildmikobjs)
                    {
                        // Each object leaves the list before its rebuild is awaited, so an object
                        // flagged again during the rebuild stays queued.
                        needsrebuildmikobjs.Remove(lanravanObj);
                        await BuildActions.ShowLanravanObj("ClearBusy", false, true, false, true, lanravanObj.StarObj, "");
                    }

                }
            }
            catch (Exception ex1)
            {
                Logger.Log(ex1);
            }


            // A second script run after the object rebuilds, for pages that separate scripts after
            // objects or when the project needs filled datasets.
            bool executescriptsif = (ActPage?.PresPage != null && ActPage.PresPage.SeparateServerAndClientScriptAfterObjects && ScriptMethods.Count > 0) || ((PresProject?.ObjectScriptsNeedFilledStarDatasetsOnPageInit ?? false) && ScriptMethods.Count > 0);
            if (executescriptsif)

            {
                ScriptBlockServerActions = true;
                try
                {
                    foreach (ScriptMethod scriptmethod in ScriptMethods)
                    {
                        var page = await GetPageFromNameLoad(scriptmethod.PresObj.PageName);
                        if (page != null && !page.PresPage.DeactivateScript) { BuildScripts.ObjRunInstanceMethod(page, scriptmethod.ServerAction, scriptmethod.PresObj, scriptmethod.MethodName, new object[2]); }
                    }
                    ScriptBlockServerActions = false;
                } catch (Exception ex2)
                {
                    Logger.Log(ex2);
                }
            }

            if (ActPage?.PresPage != null && Deferredpagescript)
            {
                // The deferred activated script runs here only for pages that defer it until their
                // objects are built.
                if (ActPage.PresPage?.DeferPageActivatedAfterBuildObjects ?? false)
                {
                    Logger.Log("Call deferred page script " + ActPage.PageName.Text);
                    await BuildScripts.CallPageActivated((object)ActPage as StarPage);
                    Deferredpagescript = false;
                }
            }

            if (CalledFromSetPage)
            {
                // A null project makes this comparison false, so no after-activated script runs
                // then.
                if (PresProject?.ExecuteAfterActivatedEarly == false)
                {
                    BuildScripts.CallPageAfterActivated((object)ActPage as StarPage);
                    CalledFromSetPage = false;
                }
            }


            // Scripts may have queued new server actions; they are sent before the last stage.
            if (OpenBatchServerActions > 0)
            {
                ExecuteLateServerActions("endofbusyobject", ShowChangedLanravanObjectsAndClearBusyPart3);
            }
            else
            {
                ClearBusyPart3();
            }
            Logger.LogDebug("END ClearBusyPart2");
        }

        /// <summary>
        /// Rebuilds flagged objects, notes on the console when a visible or referenced object still
        /// lacks data, and finishes with ClearBusyPart3.
        /// </summary>
        private void ShowChangedLanravanObjectsAndClearBusyPart3()
        {
            ShowChangedLanravanObjects();
            Boolean hasObjectWithoutData = false;
            foreach (StarObj starObj in ActPage)
            {
                if (starObj.LanravanObj != null && starObj.LanravanObj.AllPowerData == null)
                {
                    if (starObj.PresObj.Visible || BuildActions.IsReferencedTable(starObj))
                    {
                        hasObjectWithoutData = true;
                    }
                }
            }
            if (hasObjectWithoutData) { Console.WriteLine("notyetshowchanged"); }
            ClearBusyPart3();
        }

        /// <summary>
        /// Last stage of ending a busy period: releases everyone waiting on a batched action's
        /// event, empties the batch and the AssureData wait list, shows objects ClearBusy1 hid,
        /// swaps busy and ready elements on the active and layout pages, runs the pending refresh
        /// callback once, resets build flags and script lists, lowers the busy indicator and
        /// decrements IsShowContentGridAfterBuildInProgress, for example from 1 set by SetPageAsync
        /// to 0, letting the next SetPageAsync through.
        /// </summary>
        private void ClearBusyPart3()
        {
            Logger.LogDebug("START ClearBusyPart3");
            if (BuildActions.BatchedServerActions != null)
            {

                foreach (IStarServerAction innerserveraction in BuildActions.BatchedServerActions)
                {
                    innerserveraction.ServerAction.ManagedAutoResetEvent?.Set();
                }
                BuildActions.BatchedServerActions.Clear();
            }



            calledassureactualdatathreads.Clear();

            if (ActPage != null)
            {
                foreach (StarObj starObject in ActPage)
                {
                    // Only objects hidden by ClearBusy1 and designed as visible are shown again;
                    // the mark is cleared on all of them.
                    if (starObject.MadeInvisible && starObject.PresObj.Visible)
                    {
                        starObject.SilverlightControlOriginalFe.Visibility = Visibility.Visible;
                    }
                    starObject.MadeInvisible = false;
                }

            }

            if (NeedsRebuildLanravanObjs != null)
            {
                NeedsRebuildLanravanObjs.Clear();
            }
            PerformanceInfo.ActionText = "Ready";
            if (ActPage != null)
            {
                if (ActPage.GetVisibleOnBusyElement() != null) ActPage.SetVisibleOnBusyElement(false);
                if (ActPage.GetVisibleOnReadyElement() != null) ActPage.SetVisibleOnReadyElement(true);

            }
            if (LayoutPage != null)
            {
                StarPage layoutpage = LayoutPage as StarPage;
                if (layoutpage.VisibleOnBusyElement != null) layoutpage.VisibleOnBusyElement.Visibility = System.Windows.Visibility.Collapsed;
                if (layoutpage.VisibleOnReadyElement != null) layoutpage.VisibleOnReadyElement.Visibility = System.Windows.Visibility.Visible;
            }
            if (RefreshStarObjCallDelegate != null)
            {
                // One-shot callback: it is dropped after this call.
                RefreshStarObjCallDelegate(ActRefreshStarObj);
                RefreshStarObjCallDelegate = null;
            }
            isBuildingObjectByUser = false;
            BuildCompletePageInProgress = false;
            ScriptMethods.Clear();
            ScriptMethodsAtTheEnd.Clear();
            ClearBusyIndicator("no source");
            IsShowContentGridAfterBuildInProgress--;
            Logger.LogDebug("END ClearBusyPart3");

        }



        /// <summary>
        /// Waits for pending AssureActualData threads when there are any and then continues with
        /// WaitForAfterAssureDataReady; without them it continues directly.
        /// </summary>
        public async Task WaitForAllReady(bool clearthread, string caller) 
        {
            Logger.LogDebug("START WaitForAllReady " + caller + "  assurethreads=" + calledassureactualdatathreads.Count.ToString() + " Batches=" + OpenBatchServerActions.ToString() + " BuildCompletePageInProgress");
            if (calledassureactualdatathreads.Count > 0)
            {
                await WaitForThreadEvents(calledassureactualdatathreads, "calledassureactualdatathreads", clearthread, false, WaitForAfterAssureDataReady);
            }
            else
            {
                await WaitForAfterAssureDataReady(clearthread);
            }
            Logger.LogDebug("END WaitForAllReady " + caller + "  assurethreads=" + calledassureactualdatathreads.Count.ToString() + " Batches=" + OpenBatchServerActions.ToString() + " Busy=" + isBusy.ToString());
        }

        /// <summary>
        /// Copies the handles to an array and blocks on each in turn, so it returns only when all
        /// have been signalled; the list is then emptied. With executeneevents, batched actions
        /// opened meanwhile are run. The continuation runs in both the waiting and the empty case.
        /// Example: three handles signalled in any order are all waited for before the list is
        /// cleared.
        /// </summary>
        public async Task WaitForThreadEvents(List<ManagedAutoResetEvent> threadevents, String eventtype, bool clearthread, bool executeneevents, WaitDelegate delegateIn)
        {

            if (threadevents.Count > 0)
            {

                Funcs.SetCulture(StarSettings.Culture);
                Logger.LogDebug("START WaitForThreadEvents type: " + eventtype + " threadevents: " + threadevents.Count);

                ManagedAutoResetEvent[] whs = new ManagedAutoResetEvent[threadevents.Count];
                int index = 0;
                foreach (ManagedAutoResetEvent event1 in threadevents)
                {
                    whs[index] = event1;
                    index++;
                }

                if (whs.Length > 0)
                {
                    foreach (ManagedAutoResetEvent wh in whs)
                    {
                        wh.WaitOne();
                    }
                }
                Logger.LogDebug("Wait end " + threadevents.Count);
                threadevents.Clear();

                if (executeneevents && OpenBatchServerActions > 0)
                {
                    Logger.LogDebug($"Execute new events in {threadevents}{OpenBatchServerActions}");

                    await BuildActions.ExecuteAllBatchServerActionsAsync(false, "before oready8", "");

                }

                if (delegateIn != null)
                {
                    await delegateIn(clearthread);
                }
            }
            else
            {
                if (delegateIn != null)
                {
                    await delegateIn(clearthread);
                }
            }
        }

        /// <summary>
        /// Passes straight to WaitForAfterAssureDataReady2.
        /// </summary>
        private async Task WaitForAfterAssureDataReady(Boolean clearthread)
        {
            await WaitForAfterAssureDataReady2(clearthread);
        }

        /// <summary>
        /// Waits for CalledThreads, continuing with ResetBusy. Then, when no complete page build is
        /// running, events are unblocked and the busy state is reset: with open batched actions
        /// these are first run on a thread-pool task and ResetBusyObject is queued to the
        /// dispatcher, otherwise ResetBusyObject is called directly. Neither is awaited, so this
        /// method can return before the reset ends.
        /// </summary>
        private async Task WaitForAfterAssureDataReady2(Boolean clearthread)
        {

            if (CalledThreads.Count > 0)
            {
                Logger.LogDebug("WaitForAfterAssureDataReady");
                await WaitForThreadEvents(CalledThreads, "CalledThreads", clearthread, false, ResetBusy);
            }
            if (!BuildCompletePageInProgress) 
            { 
                 BlockEvents = false;
                if (OpenBatchServerActions > 0)
                {
                    Task.Run(async () =>
                    {
                        // The thread-pool thread gets the configured culture set before running
                        // the actions.
                        Funcs.SetCulture(StarSettings.Culture);

                        await BuildActions.ExecuteAllBatchServerActionsAsync(false, "", "before oready8");


                        Dispatcher.BeginInvoke(() =>
                        {
                            ResetBusyObject("OReady8");
                        }
                        );
                    });
                }
                else
                {
                    ResetBusyObject("OReady7");
                }
            }
        }

        /// <summary>
        /// Continuation for WaitForThreadEvents that resets busy state with the message main.
        /// </summary>
        public async Task ResetBusy(bool ok)
        {
            await ResetBusyObject("main");
        }
        /// <summary>
        /// With open batched actions, all are sent with fresh reset events, awaited, and then each
        /// event is waited on before ClearBusy1 runs; without any, ClearBusy1 runs at once with the
        /// given message.
        /// </summary>
        public async Task ResetBusyObject(string message)
        {
            if (OpenBatchServerActions > 0)
            {
                if (OpenBatchServerActions > 0)
                {
                    Funcs.SetCulture(StarSettings.Culture);

                    List<IStarServerAction> deviceserveractions = new List<IStarServerAction>();

                    foreach (StarServerAction serveraction in BuildActions.BatchedServerActions)
                    {
                        // Fresh unset events mean the WaitOne loop below waits for this round
                        // only, not for signals left from an earlier one.
                        serveraction.ServerAction.ManagedAutoResetEvent = new ManagedAutoResetEvent(false);
                        deviceserveractions.Add(serveraction);
                    }

                    await BuildActions.ExecuteBatchServerActionsAsync(false, "ResetBusyObject", "", deviceserveractions);



                    // Wichtig: Alle Serveraktionen müssen fertig sein, bevor mit Ready1 fortgefahren werden darf
                    foreach (StarServerAction serverAction in deviceserveractions)
                    {
                        serverAction.ServerAction.ManagedAutoResetEvent.WaitOne();
                    }

                ClearBusy1("ResetBusyObject");

                }
            }
            else
            {
                ClearBusy1(message);
            }
        }

        /// <summary>
        /// Sets the application-wide override cursor to an arrow; errors are logged.
        /// </summary>
        public void ClearMouseWait()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
        }

        /// <summary>
        /// Sets the application-wide override cursor to the wait cursor; errors are logged.
        /// </summary>
        public void SetMouseWait()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }
        }

        /// <summary>
        /// True when any layout or active page object is printable if hidden; the layout page is
        /// checked first and both pages must be set.
        /// </summary>
        public bool isOnePrintingIfHiddenObject()
        {
            
            foreach (StarObj layoutObject in LayoutPage)
            {
                if (layoutObject.PresObj.PrintableIfHidden)
                {
                    return true;
                }
            }
            foreach (StarObj pageObject in ActPage)
            {
                if (pageObject.PresObj.PrintableIfHidden)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Makes hidden printable objects visible for printing, only when at least one exists.
        /// </summary>
        public void ShowPrintableIfHiddenObjects()
        {
            if (isOnePrintingIfHiddenObject()) SetAllPrintingIfHiddenToVisible(true);
           }
        /// <summary>
        /// Collapses the printable-if-hidden objects again, only when at least one exists.
        /// </summary>
        public void HidePrintableIfHiddenObjects()
            {
                
            if (isOnePrintingIfHiddenObject()) SetAllPrintingIfHiddenToVisible(false);
            }

        /// <summary>
        /// Sets the visibility of every printable-if-hidden object on the active and layout pages,
        /// and of the first child when the control is a Grid wrapper; hiding uses Collapsed, so the
        /// objects take no layout space.
        /// </summary>
        public void SetAllPrintingIfHiddenToVisible(bool setvis)
        {
            Visibility visibijlity;
            if (setvis == true)
            {
                visibijlity = Visibility.Visible;
            }
            else
            {
                visibijlity = Visibility.Collapsed;
            }

            foreach (StarObj pageObject in ActPage)
            {
                if (pageObject.PresObj.PrintableIfHidden)
                {
                    if (pageObject.SilverlightControlOriginalFe != null) pageObject.SilverlightControlOriginalFe.Visibility = visibijlity;
                    var grid = pageObject.SilverlightControlOriginalFe as Grid;
                    if (grid != null && grid.Children.Count > 0) grid.Children[0].Visibility = visibijlity;
                }
            }
            foreach (IStarObj layoutObject in LayoutPage)
            {
                if (layoutObject != null)
                {
                    StarObj starobj = (StarObj)layoutObject;
                    if (starobj.PresObj.PrintableIfHidden)
                    {
                    if (starobj.SilverlightControlOriginalFe != null) starobj.SilverlightControlOriginalFe.Visibility = visibijlity;
                      
                        var grid = starobj.SilverlightControlOriginalFe as Grid;
                        if (grid != null && grid.Children.Count > 0) grid.Children[0].Visibility = visibijlity;
                                                                                                                
                    }
                }
            }
        }

        /// <summary>
        /// Applies ResultStarElement as the new value when a dimension with the given caption
        /// exists; elementcaption only appears in the error text when no result element is set.
        /// Returns the applied element or null.
        /// </summary>
        public async Task<StarElement> SetElementValue(string dimcaption, string elementcaption, CalvoVia.MetaInfos.MetaData.ESearchOption searchoption = CalvoVia.MetaInfos.MetaData.ESearchOption.Exact, String newpage = null)
        {
            StarElement element = null;

            if (MetaData.Dims.GetDimByCaption(dimcaption) != null)
            {
                if (ResultStarElement != null)
                {
                    element = ResultStarElement;
                    if (element != null) { await SetElementValueOnClient(ResultStarElement, newpage); }
                }
                else
                {
                    string inputErrorFormat = ResourceExtensions.GetLocalized("InputError1");
                    string message = string.Format(inputErrorFormat, elementcaption);
                    await DialogService.ShowContentDialogWithResultAsync(message);
                }
            }
            else
            {
                string messageOrg = ResourceExtensions.GetLocalized("InputError2");
                string message = string.Format(messageOrg, dimcaption);
                await DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+");
            }

            return element;
        }

        /// <summary>
        /// Makes element the current one for every dimension and subset whose MasterId equals the
        /// element's TempSmallDimID, flags other built pages, not the layout or active page, that
        /// the element changed, refreshes text expressions on the active page and, when newpage is
        /// given, switches to it.
        /// </summary>
        private async Task SetElementValueOnClient(StarElement element, String newpage)
        {
            foreach (StarDim dim in MetaData.Dims)
            {

                if (dim.DimId.MasterId == element.TempSmallDimID)
                {
                    dim.ActualElementID = element.ID;
                    dim.ActualElementCaption = element.Caption;
                    dim.ActualElement = element;
                    dim.ActualViewID = dim.DimId.ViewId;
                }
            }
            foreach (StarSubset subset in MetaData.Subsets)
            {

                if (subset.DimId.MasterId == element.TempSmallDimID)
                {
                    subset.ActualElementID = element.ID;
                    subset.ActualElementCaption = element.Caption;
                    subset.ActualElement = element;
                    subset.ActualViewID = subset.DimId.ViewId;
                }
            }

            foreach (StarPage page in this)
            {
                if (page.Builded && page != LayoutPage && page != ActPage)
                {
                    page.ActualElementChanged = true;
                }
            }
            CheckTextExpressions(ActPage.PresPage);
            if (!(String.IsNullOrEmpty(newpage)))
            { await SetPageAsync(newpage, EPageCaller.Else); }
        }
        public void CheckTextExpressions(PresPageS page)
        {

            foreach (PresBaseObj resultobj in page.PageObjects)
            {
                string actualdim = "";
                string replacement = "";
                if (resultobj != null)
                {
                    var resultobj1 = resultobj as LabelBaseObj;
                    if (resultobj1 != null && !(string.IsNullOrEmpty(resultobj1.TextExpression)))
                    {
                        int starttoken = resultobj1.TextExpression.ToUpper().IndexOf("@ACTUALELEMENT(", 0);
                        if (starttoken >= 0)
                        {
                            // The token prefix is 15 characters, so the name starts at starttoken
                            // + 15. Example: in Region: @ActualElement(Region) the token starts at
                            // 8, the name at 23, the closing bracket is at 29 and the length 29 -
                            // 8 - 15 = 6 gives Region.
                            int endtoken = resultobj1.TextExpression.ToUpper().IndexOf(")", starttoken + 15 + 2);
                            if (endtoken > 0)
                            {
                                string bufferint = resultobj1.TextExpression.Substring(starttoken + 15, endtoken - starttoken - 1 - 14);
                                replacement = resultobj1.TextExpression.Substring(starttoken, endtoken - starttoken + 1);
                                foreach (StarDim mdim in MetaData.Dims)
                                {
                                    // Only dimensions that have a current element take part, and
                                    // the first matching caption wins.
                                    if (!(String.IsNullOrEmpty(mdim.ActualElementID)))
                                    {
                                        if (mdim.Caption.ToUpper() == bufferint.ToUpper())
                                        {
                                            actualdim = mdim.ActualElementCaption;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // No matching dimension leaves the label unchanged.
                        if (actualdim != "")
                        {
                            StarObj st = StarObjectInfoList[resultobj1.Uid] as StarObj;
                            if (st != null)
                            {
                                Grid starobjfe = st.SilverlightControlOriginalFe as Grid;
                                if (starobjfe != null)
                                {
                                    Label fe = starobjfe.Children[0] as Label;
                                    if (fe != null)
                                    {
                                        fe.Content = resultobj1.TextExpression.Replace(replacement, actualdim);
                                    }
                                }
                            }
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Text containing @ is opened as a mail address through mailto:, anything else is handed
        /// to the shell as is; launch errors from Windows are written to the console only.
        /// </summary>
        public void CallEmailWindow(string actionParam) 
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            if (actionParam.Contains("@"))
            {
                startInfo.FileName = "mailto:" + actionParam;
                startInfo.UseShellExecute = true;
            }
            else
            {
                startInfo.FileName = actionParam;
                startInfo.UseShellExecute = true;
            }

            try
            {
                Process.Start(startInfo);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                Console.WriteLine("Error open: " + e.Message);
            }
        }

        public delegate void LanravanEtlJobsAvailableEvent();
        /// <summary>
        /// Raised by GotLanravanEtlJobs after the job list is read.
        /// </summary>
        public event LanravanEtlJobsAvailableEvent LanravanEtlJobsAvailable;

        // EtL Jobs for Server
        public void GetLanravanEtlJobs(Boolean showMessageBox)
        {
            // The flag is stored before the call because GotLanravanEtlJobs reads it when the
            // server answers.
            workShowLanravanEtlJobsMessageBox = showMessageBox;
            (WcfServerFunctions as WcfServerFunctions)?.CallStarlightFunction(EStarlightFunction.ReadLanravanEtlJobs, new byte[0], GotLanravanEtlJobs);
        }

        private bool workShowLanravanEtlJobsMessageBox;
        /// <summary>
        /// Callback for the job list request: deserialises the names from DocumentRawBytes, raises
        /// LanravanEtlJobsAvailable and, when asked, shows the names in a message box, each on its
        /// own line.
        /// </summary>
        private void GotLanravanEtlJobs()
        {
            lock (_eltLock)
            {
            if (DocumentRawBytes != null)
            {
                int results;
                LanravanEtlJobs = (String[])CompressAndSerializer.Deserialize<String[]>(DocumentRawBytes, out results, CompressAndSerializer.ESerializerType.CompressedBinary);
                if (LanravanEtlJobsAvailable != null)
                {
                    LanravanEtlJobsAvailable();
                }

                if (workShowLanravanEtlJobsMessageBox)
                {
                    String showText = "";
                    if (LanravanEtlJobs != null && LanravanEtlJobs.Length > 0)
                    {
                        foreach (String name in LanravanEtlJobs)
                        {
                            showText += "\n" + name;
                        }
                    }
                    System.Windows.MessageBox.Show(showText, ResourceExtensions.GetLocalized("GotLanravanEtlJobs"), MessageBoxButton.OK);
                }
            }
            }
        }

        /// <summary>
        /// Undoes the selection of every items object on the active page, looking each object up in
        /// the registry by uid, so every page object must be registered.
        /// </summary>
        public void UndoSlicers(bool blockevents)
        {
            foreach (StarObj starObj in ActPage)
            {
                StarObj infoobj = StarObjectInfoList[starObj.PresObj.Uid] as StarObj;
                if (infoobj.ItemsObj != null)
                {
                    infoobj.ItemsObj.UndoSelection(blockevents);
                }
            }
        }

        /// <summary>
        /// Has no effect; busy state is shown through SetBusyIndicator.
        /// </summary>
        public void SetBusy(string message)
        {
        }

        /// <summary>
        /// Lowers the busy indicator on the UI thread. Without nested mode any clear hides it; with
        /// nested mode it hides when the counter reaches 0, and then nested mode and the counter
        /// are reset. Example: three sets without nested mode leave counter 3; one clear hides the
        /// indicator and sets the counter to 0.
        /// </summary>
        public void ClearBusyIndicator(string message = "no source")
        {
            if (BusyIndicator != null)
            {
                // Cleared right away on the calling thread, before the dispatcher work runs.
                DontChangeTabSelection = false;
                Dispatcher.Run(() =>
                {
                    try
                    {
                        Logger.LogDebug("ClearBusyIndicator (" + message + ")");
                        NestedBusyIndicator--;
                        if (!UseNestedBusyIndicator || NestedBusyIndicator <= 0)
                        {
                            BusyIndicator.IsBusy = false;
                            UseNestedBusyIndicator = false;
                            NestedBusyIndicator = 0;
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.Log(exc);
                    }
                });
                return;
            }
            Logger.LogDebug("!!! ClearBusyIndicator BusyIndicator = null (" + message + ") !!!");
        }

        /// <summary>
        /// Raises the busy indicator on the UI thread, counts the nesting level and shows the
        /// message as busy content; tab changes are blocked until the matching clear.
        /// </summary>
        public void SetBusyIndicator(string message, bool doUpdateIn = true)
        {
            if (BusyIndicator != null)
            {
                DontChangeTabSelection = true;
                Dispatcher.Run(() =>
                {
                    Logger.LogDebug("SetBusyIndicator (" + message + ")");
                    NestedBusyIndicator++;
                    BusyIndicator.IsBusy = true;
                    BusyIndicator.BusyContent = message;
                });
                return;
            }
            Logger.LogDebug("!!! SetBusyIndicator BusyIndicator = null (" + message + ") !!!");
        }

        /// <summary>
        /// True only with an indicator present that is currently busy.
        /// </summary>
        public bool GetBusyIndicator()
        {
            return BusyIndicator != null && BusyIndicator.IsBusy;
        }

        /// <summary>
        /// Keeps the last reply's result and strings; a null reply records NoResult and empty
        /// strings.
        /// </summary>
        public void SetLastServerInfos(ServerData serverdata)
        {
            if (serverdata == null)
            {
                LastServerResult = EServerResult.NoResult;
                LastServerData = null;
                ReturnString = "";
                ReturnString2 = "";
                return;
            }
            LastServerResult = serverdata.ServerResult;
            LastServerData = serverdata;
            ReturnString = serverdata.StringResult;
            ReturnString2 = serverdata.StringResult2;
        }

        /// <summary>
        /// Wraps a bare result code in a new ServerData and forwards; as async void, callers do not
        /// wait for the dialog.
        /// </summary>
        public async void ShowCompletedError(EWcfFunction function, EServerResult xserverresult, string errormessage, IStarObj starobj = null)
        {
            ServerData serverdata = new ServerData();
            serverdata.ServerResult = xserverresult;
            await ShowCompletedError(function, serverdata, errormessage, starobj as StarObj);
        }

        /// <summary>
        /// Maps a server result to user feedback. Server not found, timeout, busy, duplicate
        /// session and missing resource file show messages; write errors and rejections count as
        /// warnings and show the write results when the object's table or the project asks for it.
        /// A missing project exits the application for users without designer rights and shows
        /// nothing for designers. Other results show a detailed message when ShowErrors is on.
        /// Unless it was a warning, ClearBusy1 then ends the busy period.
        /// </summary>
        public async Task CompletedError(EWcfFunction function, ServerData serverdata, string errormessage, StarObj starObj)
        {
            bool warning = false;
            if (suppresserrors)
            {
                return;
            }
            bool showerrors = StarSettings.ShowErrors;
            string errortitle = string.Format(ResourceExtensions.GetLocalized("ServerErrorAt0"), function);
            // Document creation errors get their own title.
            if (function == EWcfFunction.CreateDocument)
            {
                errortitle = ResourceExtensions.GetLocalized("ServerErrorCreateDoc");
            }
            if (serverdata.ServerResult == EServerResult.ServerNotFound)
            {
                string msg = string.Format(ResourceExtensions.GetLocalized("Servergesperrt"), errortitle);
                await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
            }
            else if (serverdata.ServerResult == EServerResult.Timeout)
            {
                string msg = string.Format(ResourceExtensions.GetLocalized("ServerTimeOut"), errortitle);
                await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
            }
            else if (serverdata.ServerResult == EServerResult.WriteDataErrors)
            {
                warning = true;
                bool showinputerrors = false;
                if (starObj != null)
                {
                    if (starObj.LanravanObj != null && starObj.LanravanObj.Table != null && starObj.LanravanObj.Table.TableDef != null)
                    {
                        showinputerrors = starObj.LanravanObj.Table.TableDef.ShowInputErrors;
                    }
                }
                else if (PresProject != null && PresProject.ShowScriptErrors)
                {
                    // Without an object, the project's ShowScriptErrors setting decides whether
                    // write errors are listed.
                    showinputerrors = true;
                }
                if (showinputerrors)
                {
                    ShowWriteErrors(serverdata);
                }
            }
            else if (serverdata.ServerResult != EServerResult.ProjectNotFound || !HasPresenationDesigner)
            {
                if (serverdata.ServerResult == EServerResult.WriteDataRejected)
                {
                    warning = true;
                    bool showinputerrors = false;
                    if (starObj != null && starObj.LanravanObj != null && starObj.LanravanObj.Table != null && starObj.LanravanObj.Table.TableDef != null)
                    {
                        showinputerrors = starObj.LanravanObj.Table.TableDef.ShowInputErrors;
                        ITableViewControl tableViewControl = starObj.SilverlightControlOriginalFe as ITableViewControl;
                        if (tableViewControl != null)
                        {
                            // A rejected write puts the old value back into the grid cell whether
                            // or not the errors are shown.
                            tableViewControl.SetOldValueInDataGridCell();
                        }
                    }
                    if (showinputerrors)
                    {
                        ShowWriteErrors(serverdata);
                    }
                }
                else if (serverdata.ServerResult == EServerResult.ServerBusy)
                {
                    string msg = string.Format(ResourceExtensions.GetLocalized("Serverlater"), errortitle);
                    await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                }
                else if (serverdata.ServerResult == EServerResult.DifferentSessionSameName)
                {
                    string msg = ResourceExtensions.GetLocalized("differentSessionSameName");
                    await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                }
                else if (serverdata.ServerResult == EServerResult.ResourceFileMissing)
                {
                    if (string.IsNullOrEmpty(serverdata.StringResult))
                    {
                        serverdata.StringResult = "";
                    }
                    if (string.IsNullOrEmpty(serverdata.StringResult3))
                    {
                        serverdata.StringResult3 = "";
                    }
                    string msg = string.Format(ResourceExtensions.GetLocalized("resourceFileMissing"), serverdata.StringResult, serverdata.StringResult3);
                    await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                }
                else if (serverdata.ServerResult == EServerResult.ProjectNotFound && !HasPresenationDesigner || serverdata.ServerResult == EServerResult.ProjectNotFound && !HasPresenationDesignerFromLogin)
                {
                    string msg = string.Format(ResourceExtensions.GetLocalized("keineRechteAnzulegen"), serverdata.StringResult);
                    await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                    await ExitApplication(true);
                }
                else if (serverdata.ServerResult == EServerResult.ProjectNotFound)
                {
                    string msg = ResourceExtensions.GetLocalized("projectMissingWoName");
                    if (!string.IsNullOrEmpty(serverdata.StringResult))
                    {
                        if (serverdata.StringResult.Equals("--"))
                        {
                            msg = ResourceExtensions.GetLocalized("projectMissingServer");
                        }
                        else
                        {
                            msg = string.Format(ResourceExtensions.GetLocalized("projectMissing"), serverdata.StringResult);
                        }
                    }
                    await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                    await ExitApplication(true);
                }
                else if (!PresHelper.ShowErrorNewDocument(serverdata))
                {
                    if (serverdata.ServerResult != EServerResult.ExceptionServer)
                    {
                        // Results other than ExceptionServer append their enum name to the title.
                        errortitle = errortitle + "(" + CalvoVia.Functions.EnumUtils.FirstName(serverdata.ServerResult) + ")";
                    }
                    if (string.IsNullOrEmpty(errormessage))
                    {
                        errormessage = "No error message. Please check server trace.";
                    }
                    string msg = string.Format("{0}: ServerDataResult: {1} ErrorMessage: {2}", errortitle, serverdata.StringResult, errormessage);
                    // Shown only when ShowErrors is on; with it off, the generic error is not
                    // shown here.
                    if (showerrors)
                    {
                        await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                    }
                }
            }
            if (!warning)
            {
                ClearBusy1("Completederror");
            }
        }

        /// <summary>
        /// Collects the write results of all action results into one list and shows them in a 900 ×
        /// 500 content dialog without waiting for it.
        /// </summary>
        private void ShowWriteErrors(ServerData lcServerData)
        {
            if (lcServerData.ActionResults != null)
            {
                int actsize;
                List<ActionResult> actionResults = CompressAndSerializer.Deserialize<List<ActionResult>>(lcServerData.ActionResults, out actsize, CompressAndSerializer.ESerializerType.CompressedBinary) as List<ActionResult>;
                ObservableCollection<WriteDataResult> writeDataResults = new ObservableCollection<WriteDataResult>();
                foreach (ActionResult actionResult in actionResults)
                {
                    foreach (WriteDataResult writeDataResult in actionResult.WriteDataResults)
                    {
                        writeDataResults.Add(writeDataResult);
                    }
                }
                ShowWriteDataResult content = new ShowWriteDataResult(writeDataResults);
                DialogService.ShowDialogWithResultAsync(new DialogPar() { Content = content, DialogType = DialogType.ContentOnly, CanDownSize = false, CanMaximize = false, Width = 900, Height = 500 }).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Set by SetLastServerInfos together with LastServerResult and the two return strings.
        /// </summary>
        public ServerData LastServerData { get; set; }
        public string ReturnString { get; set; }
        public string ReturnString2 { get; set; }
        public string[] ReturnStrings { get; set; }
        public byte[] ReturnData { get; set; }
        public byte[] ReturnData2 { get; set; }
        public List<byte[]> ExportFilesInBytes { get; set; }
        public string[] ExportFileNames { get; set; }
        public bool SizeChangedFromThemenPanel { get; set; }
        /// <summary>
        /// Wait handles that WaitForAfterAssureDataReady2 blocks on before resetting the busy
        /// state.
        /// </summary>
        public List<ManagedAutoResetEvent> CalledThreads { get; set; }

        /// <summary>
        /// Forwards the export to ExcelHelper with this page's connector.
        /// </summary>
        public async Task SaveDynamicXlsExport(byte[] xlssheet, string cryptpw, string server, string serverurl, bool actionInBoolParam1, bool calledfromadhoc, bool isStaticIn, EActionType eActionType)
        {
            await ExcelHelper.saveDynamicXlsExport(WcfConnector, xlssheet, cryptpw, server, serverurl, actionInBoolParam1, calledfromadhoc, isStaticIn, eActionType);
        }

        public delegate void CallLanravanEtlJobFinishedEvent(String error);
        /// <summary>
        /// A subscriber receives the job's error text and replaces the default result dialog.
        /// </summary>
        public event CallLanravanEtlJobFinishedEvent CallLanravanEtlJobFinished;

        /// <summary>
        /// Packs the job path and the extra parameter text into a two-element array, path first.
        /// </summary>
        public void CallLanravanEtlJob(String jobFullPath, String addParameters)
        {
            CallLanravanEtlJob(new String[] { jobFullPath, addParameters });
        }

        /// <summary>
        /// Turns on nested busy mode so that busy calls during the job do not hide the indicator
        /// early. LanravanEtlJobFinished ends it.
        /// </summary>
        private void CallLanravanEtlJob(String[] parameters)
        {
            try
            {

                // Nested mode keeps the indicator up until LanravanEtlJobFinished clears it.
                UseNestedBusyIndicator = true;
                SetBusyIndicator("CallLanravanEtlJob");

                byte[] serializedParameters = CompressAndSerializer.Serialize(parameters, CompressAndSerializer.ESerializerType.CompressedBinary);

                (WcfServerFunctions as WcfServerFunctions)?.CallStarlightFunction(EStarlightFunction.StartLanravanEtlJob, serializedParameters, LanravanEtlJobFinished);

            }
            catch (Exception exc)
            {
                // The callback does not run after a failure here, so the busy state is undone at
                // once.
                ClearBusyIndicator("no source");
                UseNestedBusyIndicator = false;
                var etlJobMessage = string.Format(ResourceExtensions.GetLocalized("CallLanravanEtlJob"), exc);
                etlJobMessage = string.Format(etlJobMessage, exc.Message);
                DialogService.ShowInfoDialogAsync(etlJobMessage, ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.etl Job");
            }
        }

        /// <summary>
        /// Reads the job's error text from DocumentRawBytes; an empty text means success. A
        /// subscriber to CallLanravanEtlJobFinished replaces the default dialog.
        /// </summary>
        private void LanravanEtlJobFinished()
        {
            if (DocumentRawBytes != null)
            {
                int results;
                String error = (String)CompressAndSerializer.Deserialize<String>(DocumentRawBytes, out results, CompressAndSerializer.ESerializerType.CompressedBinary);

                if (CallLanravanEtlJobFinished != null)
                {
                    CallLanravanEtlJobFinished(error);
                }
                else
                {
                    string msg;
                    if (String.IsNullOrEmpty(error))
                    {
                        msg = ResourceExtensions.GetLocalized("EtlImportOK");
                    }
                    else
                    {
                        msg = ResourceExtensions.GetLocalized("EtlImportError");
                        msg = string.Format(msg, Environment.NewLine, error);
                    }
                    DialogService.ShowInfoDialogAsync(msg, ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.etl Job");
                }
            }
            // The indicator is lowered and nested mode ended even when no reply data arrived.
            ClearBusyIndicator("no source");
            UseNestedBusyIndicator = false;
        }

        /// <summary>
        /// Job infos as read from the server: each entry holds fields separated by semicolons, the
        /// job path first and its output file paths after it, for example
        /// jobs\load.job;out\a.csv;out\b.csv.
        /// </summary>
        private String[] LanravanEtlJobInfos
        {
            get;
            set;
        }
        /// <summary>
        /// Loads the job infos on first use, then binds the job names, minus the excluded ones, to
        /// the items object; as async void, the binding can happen after the caller has returned.
        /// </summary>
        public async void AsyncEtlJobNamesDataSource(ItemsObj itemsObj, params string[] exclNames)
        {
            if (LanravanEtlJobInfos == null)
            {
                await GetLanravanEtlJobInfosAsync();
            }
            itemsObj.DataSource = GetLanravanEtlJobsDataSourceData(exclNames);
        }

        /// <summary>
        /// Loads the job infos on first use, then binds the output file names of the named job.
        /// </summary>
        public async void AsyncEtlOutFileNamesDataSource(ItemsObj itemsObj, string jobName)
        {
            if (LanravanEtlJobInfos == null)
            {
                await GetLanravanEtlJobInfosAsync();
            }
            itemsObj.DataSource = GetOutFileNamesDataSourceData(jobName);
        }

        /// <summary>
        /// Loads the job infos on first use and returns all job names.
        /// </summary>
        public async Task<String[]> AsyncGetEtlJobNames(params string[] exclNames)
        {
            if (LanravanEtlJobInfos == null)
            {
                await GetLanravanEtlJobInfosAsync();
            }
            return LanravanEtlJobNames;
        }

        private DataSourceData GetOutFileNamesDataSourceData(string jobName)
        {
            return LanravanEtlJobOutFilesDataSourceData(IndexOfLanravanEtlJobName(jobName));
        }

        /// <summary>
        /// One item per output file of the job, showing the file name without directory and using
        /// the position as index; an unknown job index gives an empty data source.
        /// </summary>
        public DataSourceData LanravanEtlJobOutFilesDataSourceData(int jobIndex)
        {
            DataSourceData dataSourceData = new DataSourceData();

            string[] outputFileNames = LanravanEtlOutputFiles(jobIndex);

            if (outputFileNames != null && outputFileNames.Length > 0)
            {
                for (int i = 0; i < outputFileNames.Length; i++)
                {
                    dataSourceData.AddDataSourceItem(System.IO.Path.GetFileName(outputFileNames[i]), (short)i, i, i);
                }
            }
            return dataSourceData;
        }

        /// <summary>
        /// Exact, case-sensitive name match against the job names; -1 when none matches.
        /// </summary>
        private int IndexOfLanravanEtlJobName(string jobName)
        {
            String[] names = LanravanEtlJobNames;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i].Equals(jobName))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Every field after the job path, for example jobs\load.job;out\a.csv gives out\a.csv; an
        /// entry without output files or an unknown index gives an empty array.
        /// </summary>
        private String[] LanravanEtlOutputFiles(int jobIndex)
        {
            String infoString = LanravanEtlInfo(jobIndex);

            if (!String.IsNullOrEmpty(infoString))
            {
                String[] fields = infoString.Split(';');
                if (fields.Length > 1)
                {
                    String[] files = new string[fields.Length - 1];

                    for (int i = 1; i < fields.Length; i++)
                    {
                        files[i - 1] = fields[i];
                    }
                    return files;
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Resolves the output file's full path from job and file name and hands it to the table's
        /// NewSqlQuery; an unknown job or file passes an empty string.
        /// </summary>
        public async void AsyncEtlOutFileContent(Presentation.NativeControls.TableObj itemsObj, string jobName, string jobOutFileName)
        {
            if (LanravanEtlJobInfos == null)
            {
                await GetLanravanEtlJobInfosAsync();
            }
            String path = GetOutFileFullPath(jobName, jobOutFileName);

            itemsObj.NewSqlQuery(path);
        }

        /// <summary>
        /// A bare job name without directory is turned into the job's full path when it is known;
        /// an unknown name or a full path is passed unchanged. Extra parameters are joined with
        /// spaces.
        /// </summary>
        public void AsyncCallLanravanEtlJob(String jobNameOrFullPath, params String[] addParameters)
        {
            if (String.IsNullOrEmpty(System.IO.Path.GetDirectoryName(jobNameOrFullPath)))
            {
                int index = IndexOfLanravanEtlJobName(jobNameOrFullPath);
                if (index > -1)
                {
                    jobNameOrFullPath = LanravanEtlJobPath(index);
                }
            }
            CallLanravanEtlJob(new[] { jobNameOrFullPath, ParameterList(addParameters) });
        }

        /// <summary>
        /// Joins the parameters with single spaces, for example -a and 1 give -a 1; no parameters
        /// give an empty string.
        /// </summary>
        private string ParameterList(string[] parameterArray)
        {
            StringBuilder parameterList = new StringBuilder();
            for (int i = 0; i < parameterArray.Length; i++)
            {
                if (i > 0)
                {
                    parameterList.Append(" ");
                }
                parameterList.Append(parameterArray[i]);
            }
            return parameterList.ToString();
        }


        /// <summary>
        /// Lists job names except the excluded ones, which must match exactly; items keep their
        /// original position as index, so excluding the first of three jobs gives items with
        /// indexes 1 and 2.
        /// </summary>
        public DataSourceData GetLanravanEtlJobsDataSourceData(string[] exclNames)
        {
            if (exclNames == null)
            {
                exclNames = new string[0];
            }

            DataSourceData dataSourceData = new DataSourceData();
            String[] names = LanravanEtlJobNames;

            if (names != null && names.Length > 0)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    if (IndexOf(names[i], exclNames) < 0)
                    {
                        dataSourceData.AddDataSourceItem(names[i], (short)i, i, i);
                    }
                }
            }
            return dataSourceData;
        }

        /// <summary>
        /// Finds the file by its name without directory among the job's outputs and returns the
        /// full path at the same position, or an empty string.
        /// </summary>
        private string GetOutFileFullPath(string jobName, string jobOutFileName)
        {
            int indexJob = IndexOfLanravanEtlJobName(jobName);
            if (indexJob > -1)
            {
                String[] outFileFullNames = LanravanEtlOutputFiles(indexJob);
                String[] outFileNames = LanravanEtlOutputFileNames(indexJob);
                int indexFile = IndexOf(jobOutFileName, outFileNames);
                if (indexFile > -1)
                {
                    return outFileFullNames[indexFile];
                }
            }
            return "";
        }

        /// <summary>
        /// Same fields as LanravanEtlOutputFiles, reduced to their file names, so both arrays line
        /// up by position.
        /// </summary>
        private String[] LanravanEtlOutputFileNames(int jobIndex)
        {
            String infoString = LanravanEtlInfo(jobIndex);

            if (!String.IsNullOrEmpty(infoString))
            {
                String[] fields = infoString.Split(';');
                if (fields.Length > 1)
                {
                    String[] files = new string[fields.Length - 1];

                    for (int i = 1; i < fields.Length; i++)
                    {
                        files[i - 1] = System.IO.Path.GetFileName(fields[i]);
                    }
                    return files;
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Exact, case-sensitive search; a null or empty array gives -1.
        /// </summary>
        private int IndexOf(String item, String[] itemsarray)
        {
            if (itemsarray != null && itemsarray.Length > 0)
            {
                for (int i = 0; i < itemsarray.Length; i++)
                {
                    if (itemsarray[i].Equals(item))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Job names are the first field of each info entry without directory and extension, for
        /// example jobs\load.job gives load; no infos give an empty array.
        /// </summary>
        private String[] LanravanEtlJobNames
        {
            get
            {
                if (LanravanEtlJobInfos != null && LanravanEtlJobInfos.Length > 0)
                {
                    String[] namearray = new string[LanravanEtlJobInfos.Length];
                    for (int i = 0; i < LanravanEtlJobInfos.Length; i++)
                    {
                        String[] fields = LanravanEtlJobInfos[i].Split(';');
                        String jobName = fields[0];
                        namearray[i] = System.IO.Path.GetFileNameWithoutExtension(jobName);
                    }
                    return namearray;
                }
                return new string[0];
            }
        }

        /// <summary>
        /// Reads the job infos from the server; a null reply leaves them null, so the next caller
        /// tries again.
        /// </summary>
        private async Task GetLanravanEtlJobInfosAsync()
        {
            if (WcfServerFunctions != null)
            {
                ServerData result = await (WcfServerFunctions as WcfServerFunctions)?.StarlightFunctionAsync(EStarlightFunction.ReadLanravanEtlJobs, new byte[0]);

                if (result != null)
                {
                    int length;
                    LanravanEtlJobInfos = (String[])CompressAndSerializer.Deserialize<String[]>(result.Data, out length, CompressAndSerializer.ESerializerType.CompressedBinary);
                }
            }
        }

        /// <summary>
        /// The job's path, the first field of its info entry, or an empty string for an unknown
        /// index.
        /// </summary>
        public string LanravanEtlJobPath(int jobIndex)
        {
            String infoString = LanravanEtlInfo(jobIndex);
            if (!(String.IsNullOrEmpty(infoString)))
            {
                String[] fields = infoString.Split(';');
                return fields[0];
            }
            return "";
        }

        /// <summary>
        /// Info entry for the index, or an empty string when no infos are loaded or the index is
        /// out of range.
        /// </summary>
        private String LanravanEtlInfo(int jobIndex)
        {
            if (LanravanEtlJobInfos == null)
            {
                return "";
            }

            if (jobIndex > -1 && jobIndex < LanravanEtlJobInfos.Length)
            {
                return LanravanEtlJobInfos[jobIndex];
            }
            return "";
        }

        /// <summary>
        /// Full output path at the given positions, or an empty string when either index is out of
        /// range.
        /// </summary>
        public String LanravanEtlOutputFileFullPath(int jobIndex, int jobOutputFilesIndex)
        {
            if (jobIndex > -1)
            {
                String[] outFileFullNames = LanravanEtlOutputFiles(jobIndex);
                if (jobOutputFilesIndex > -1 && outFileFullNames.Length > jobOutputFilesIndex)
                {
                    return outFileFullNames[jobOutputFilesIndex];
                }
            }
            return "";
        }

        /// <summary>
        /// Builds a data source of all job names, unfiltered, with the position as index.
        /// </summary>
        public DataSourceData LanravanEtlJobsDataSourceData
        {
            get
            {
                DataSourceData dataSourceData = new DataSourceData();
                String[] names = LanravanEtlJobNames;
                if (names != null && names.Length > 0)
                {
                    for (int i = 0; i < names.Length; i++)
                    {
                        dataSourceData.AddDataSourceItem(names[i], (short)i, i, i);
                    }
                }
                return dataSourceData;
            }
        }

        /// <summary>
        /// Requires the client-import or admin right; otherwise returns null, with a message when
        /// interactive. The cube is matched by ID, then by caption, and -1 is sent when none is
        /// found. The server call runs on its own thread while this thread blocks on evt; the
        /// definitions are then read from DocumentRawBytes and passed to the selection window when
        /// interactive. Without reply bytes the initial one-element array with a null entry is
        /// returned.
        /// </summary>
        public String[] GetImportDefs(String dbName, int dbIntType, String cubeNameOrId, Boolean allowInteractiveIn, Action<String[]> callSelectImportDefWindowIn = null)
        {
            if (!(UserInfos.AllowClientImport || UserInfos.HasSyreVoAdmin))
            {
                if (allowInteractiveIn)
                {
                    string msg = "Function GetImportDefs not allowed. AllowClientImport must be activated in LANRAVAN.arjuna UserManagement.";
                    DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                }
                return null;
            }

            String[] importDefs = new string[1];
            StarCube cube = null;
            if (cubeNameOrId != null)
            {
                cube = WcfConnector.StarHelper.AllStarCubes.GetCubeByID(cubeNameOrId);
                if (cube == null)
                {
                    cube = WcfConnector.StarHelper.AllStarCubes.GetCubeByCaption(cubeNameOrId);
                }
            }
            String importcubeid = (cube != null) ? cube.CubeId.ID : "-1";
            try
            {
                ServerData result = null;
                ManagedAutoResetEvent evt = new ManagedAutoResetEvent(false);
                Thread thr = new Thread(new ThreadStart(delegate
                {
                    result = WcfServerFunctions.GetImportDefsAsync(evt, dbName, dbIntType, importcubeid).GetAwaiter().GetResult();
                }));

                thr.Start();
                evt.WaitOne();

                if (DocumentRawBytes != null)
                {
                    int errors;
                    importDefs = (String[])CompressAndSerializer.Deserialize<String[]>(DocumentRawBytes, out errors, CompressAndSerializer.ESerializerType.CompressedBinary);
                    if ((importDefs != null && importDefs.Length > 0) && allowInteractiveIn && callSelectImportDefWindowIn != null)
                    {
                        callSelectImportDefWindowIn(importDefs);
                    }
                }
            }
            catch (Exception ex)
            {
                if (allowInteractiveIn)
                {
                    string message = "Function GetImportDefs cancelled (Exception={0})";
                    message = string.Format(message, ex.Message);
                    DialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+");
                }
            }
            return importDefs;
        }


        /// <summary>
        /// Awaits the server read with GotOlapImportDefs as callback, then runs GotOlapImportDefs
        /// once more itself, so OlapImportDefs reflects DocumentRawBytes when it is returned.
        /// </summary>
        public async Task<String[]> GetOlapImportDefsAsync(String cubeNameIn, Boolean showMessageBox)
        {
            workShowOlapImportDefsMessageBox = showMessageBox;
            await (WcfServerFunctions as WcfServerFunctions).StarlightFunctionAsync(EStarlightFunction.ReadOlapImportDefs, new byte[0], GotOlapImportDefs);

            GotOlapImportDefs();
            return OlapImportDefs;
        }

        /// <summary>
        /// Starts the read and returns at once; GotOlapImportDefs fills OlapImportDefs when the
        /// server answers.
        /// </summary>
        public void GetOlapImportDefs(Boolean showMessageBox)
        {
            workShowOlapImportDefsMessageBox = showMessageBox;
            (WcfServerFunctions as WcfServerFunctions)?.CallStarlightFunction(EStarlightFunction.ReadOlapImportDefs, new byte[0], GotOlapImportDefs);
        }

        /// <summary>
        /// Deserialises the definitions from DocumentRawBytes, raises OlapImportDefsAvailable and,
        /// when asked, lists them in a dialog; without reply bytes nothing changes.
        /// </summary>
        private void GotOlapImportDefs()
        {
            if (DocumentRawBytes != null)
            {
                int results;
                OlapImportDefs = (String[])CompressAndSerializer.Deserialize<String[]>(DocumentRawBytes, out results, CompressAndSerializer.ESerializerType.CompressedBinary);
                if (OlapImportDefsAvailable != null)
                {
                    OlapImportDefsAvailable();
                }

                if (workShowOlapImportDefsMessageBox)
                {
                    String showText = "";
                    if (OlapImportDefs != null && OlapImportDefs.Length > 0)
                    {
                        foreach (String name in OlapImportDefs)
                        {
                            showText += "\n" + name;
                        }
                    }

                    DialogService.ShowInfoDialogAsync(showText, ResourceExtensions.GetLocalized("Accept"), ResourceExtensions.GetLocalized("GotOlapImportDefs"));
                }
            }
        }

        /// <summary>
        /// Starts a recalculation of the object's document without a sender.
        /// </summary>
        public void Refresh(StarLightLanravanObj starLightLanravanObj)
        {
            starLightLanravanObj.RecalcDocumentNeu(null);
        }

        /// <summary>
        /// Reports the free bytes of the first fixed drive both as result and out value; no fixed
        /// drive or an error gives 0.
        /// </summary>
        public long GetStorageData(out long free)
        {
            free = 0;
            try
            {
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                foreach (DriveInfo d in allDrives)
                {
                    long totalSpaceLeft = d.AvailableFreeSpace;
                    if (d.DriveType == DriveType.Fixed)
                    {
                        free = totalSpaceLeft;
                        return free;
                    }
                }

                return 0;
            }
            catch (Exception expc)
            {
                return 0;
            }

        }

        /// <summary>
        /// Stamps the project uid, cache version and path into the item infos and writes the bytes
        /// under the user settings path, then the primary database name, then the user file name;
        /// without a project the uid is empty and the version 0.
        /// </summary>
        public void SaveElements(string path, byte[] compressed, PresItemInfos iteminfos, StarDim dim)
        {
            iteminfos.ProjectUid = (PresProject != null ? (PresProject.ProjectUid ?? "") : "");
            iteminfos.CacheVersion = PresProject != null ? PresProject.StarLightCacheVersion : 0;
            iteminfos.Path = path;
            string subpath = string.Format("{0}\\{1}\\{2}", StarSettings.GetUserSettingsPath(), WcfConnector.PrimaryDatabaseName, WcfConnector.UserAsFilename);
            Save(subpath, path, compressed);

        }

        /// <summary>
        /// Removes parentheses and turns every dot into an underscore, including an extension dot,
        /// so Sales (2).bin is written as Sales 2_bin. The directory is created when missing, and
        /// an existing file is overwritten.
        /// </summary>
        public void Save(string dir, string fileName, byte[] bytes)
        {
            fileName = fileName.Replace("(", "");
            fileName = fileName.Replace(")", "");
            fileName = fileName.Replace(".", "_");


            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            using (FileStream fs = new FileStream(Path.Combine(dir, fileName), FileMode.Create))
            {
                fs.Write(bytes, 0, bytes.Length);
            }

        }

        public void ClearDocumentPanelBusyCursor(IStarObj starObj)
        {
        }

        /// <summary>
        /// Searches the active page and then the layout page, each only when asked, comparing names
        /// case-insensitively; an empty name gives null.
        /// </summary>
        public PresBaseObj GetObjectByName(string name, bool searchinpage = true, bool searchinlayou = true)
        {
            if (string.IsNullOrEmpty(name)) { return null; }
            PresBaseObj presObj = null;
            bool found = false;
            if (searchinpage)
            {
                foreach (StarObj starObj in ActPage)
                {
                    if (name.ToUpper() == starObj.PresObj.Name.ToUpper())
                    {
                        presObj = starObj.PresObj;
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
            {
                if (searchinlayou && LayoutPage != null)
                {
                    foreach (StarObj starObj in LayoutPage)
                    {
                        if (name.ToUpper() == starObj.PresObj.Name.ToUpper())
                        {
                            presObj = starObj.PresObj;
                            break;
                        }
                    }
                }
            }
            return presObj;
        }

        /// <summary>
        /// Forced single sign-on only shows a warning. Otherwise users allowed a private password
        /// get the password dialog, and others a message that it is not allowed. Settings and
        /// connector are resolved from the container here rather than taken from this page's
        /// properties.
        /// </summary>
        public async Task CallPrivatePass(Boolean logoutiffailed)
        {
            Logger.LogDebug("START CallPrivatePass VB");
            var settings = _container.Resolve<IStarSettings>();
            var serverCaller = _container.Resolve<IWcfConnector>();

            var xuserinfo = serverCaller?.ExtendedUserInfos.UserInfos;
            if (settings != null && settings.ForceSSO)
            {
                await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("PrivatePasswordSSOWarning"), ResourceExtensions.GetLocalized("AcceptChanges"), ResourceExtensions.GetLocalized("PrivatePasswordDialogTitle"));
                return;
            } else if (xuserinfo != null && xuserinfo.AllowPrivatePassword)
            {
                try
                {
                    var privatePasswordViewModel = _container.Resolve<PrivatePasswordViewModel>();
                    await DialogService.ShowContentDialogWithResultAsync<IPrivatePasswordControl>(privatePasswordViewModel, ResourceExtensions.GetLocalized("AcceptChanges"), ResourceExtensions.GetLocalized("cancel"), 500, 320, null, privatePasswordViewModel.GetData, null, privatePasswordViewModel.CanExecuteOkFunc, true, true);

                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
            else
            {
                await DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("PrivatePasswortNotAllowed"), ResourceExtensions.GetLocalized("OK"), "LANRAVAN.starlight+");
                return;
            }

            Logger.LogDebug("END CallPrivatePass VB");
        }

        /// <summary>
        /// Exports a relational table to CSV and opens the file with its associated program.
        /// Without a file name, a save dialog asks for one ending in .csv, and the grid cells after
        /// the header columns are written as semicolon-terminated values, put on the clipboard and
        /// written to the file. With a file name, the grid exports directly into the temp folder,
        /// adding .csv when missing, and the content is also copied to the clipboard.
        /// </summary>
        public void ExportRelTableAsCsv(string targetName, string parameterAsFileName)
        {
            PresBaseObj pObj = GetPresObjectFromTargetName(targetName);
            if (pObj != null)
            {
                Boolean printoutdone = false;
                String newParam = parameterAsFileName;
                StarObj starobj = StarObjectInfoList[pObj.Uid] as StarObj;
                Boolean isrelational = StarHelper.IsTableRelational(starobj);

                if (starobj == null)
                {
                    return;
                }


                // Non-relational tables are refused with a message.
                if (!isrelational)
                {
                    DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("OnlyRelationalCsv"), ResourceExtensions.GetLocalized("Accept"), ResourceExtensions.GetLocalized("CSVExport"));
                    return;
                }

                if (string.IsNullOrEmpty(parameterAsFileName))
                {
                    
                    var saveFileDialog1 = new Microsoft.Win32.SaveFileDialog
                    {
                        Filter = ResourceExtensions.GetLocalized("CsvFileStatic"),
                        DefaultExt = "csv"
                    };
                    if (saveFileDialog1.ShowDialog() == true)
                    {
                        if (saveFileDialog1.SafeFileName.ToUpper().Contains(".CSV"))
                        {
                            newParam = saveFileDialog1.FileName;
                            try
                            {
                                ITableViewControl tableViewControl = starobj.SilverlightControlOriginalFe as ITableViewControl;
                                if (tableViewControl != null && tableViewControl.GetGrid() != null)
                                {
                                    Syncfusion.Windows.Controls.Grid.GridControl gridCtrl = (Syncfusion.Windows.Controls.Grid.GridControl)tableViewControl.GetGrid();
                                    int nRowCount = gridCtrl.Model.RowCount;
                                    int nColumnCount = gridCtrl.Model.ColumnCount;
                                    int nHeaderColumns = gridCtrl.Model.HeaderColumns; // verhindert Zahlenfelder in Spalte A

                                    StringBuilder csvData = new StringBuilder();
                                    for (int i = 0; i < nRowCount; i++)
                                    {
                                        for (int j = nHeaderColumns; j < nColumnCount; j++)
                                        {
                                            double value = 0.0;
                                            // Values that parse as numbers are reformatted with
                                            // the current culture; other cells are written as
                                            // their text. Every cell, including the last of a row,
                                            // is followed by a semicolon.
                                            if (Double.TryParse(gridCtrl.Model[i, j].Text.ToString(), out value)) csvData.Append(string.Format("{0};", value));
                                            else csvData.Append(string.Format("{0};", gridCtrl.Model[i, j].Text.ToString(CultureInfo.InvariantCulture)));
                                        }
                                        csvData.AppendLine();
                                    }
                                    Clipboard.SetText(csvData.ToString(), TextDataFormat.UnicodeText);
                                }
                            }
                            catch (Exception exc)
                            {
                                DialogService.ShowInfoDialogAsync(string.Format("{1} EXC: {0}", exc.Message, ResourceExtensions.GetLocalized("CreateCsvInClipboard")), ResourceExtensions.GetLocalized("Accept"), "LANRAVAN.starlight+");
                            }

                            // The file receives the clipboard text set above.
                            File.WriteAllText(newParam, Clipboard.GetText());
                            printoutdone = true;
                        }
                        else
                        {
                            DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("FilenameNotValidCSV"), ResourceExtensions.GetLocalized("Accept"), "");
                        }
                    }
                }
                else
                {
                    try
                    {
                        try
                        {
                            ITableViewControl tableViewControl = starobj.SilverlightControlOriginalFe as ITableViewControl;
                            if (tableViewControl != null && tableViewControl.GetGrid() != null)
                            {
                                Syncfusion.Windows.Controls.Grid.GridControl gridCtrl = (Syncfusion.Windows.Controls.Grid.GridControl)tableViewControl.GetGrid();

                                string filename = parameterAsFileName.ToUpperInvariant().Contains(".CSV") ? parameterAsFileName : parameterAsFileName + ".csv";

                                // Going through a Uri escapes characters in the path; LocalPath
                                // gives the unescaped file path back, so spaces stay spaces.
                                Uri pathToCsvFile = new Uri(Path.GetDirectoryName(Path.GetTempPath()) + @"\" + filename, UriKind.Absolute);

                                gridCtrl.Model.ExportToCSV(pathToCsvFile.LocalPath);
                                // The exported file is read back so the clipboard holds the same
                                // content.
                                Clipboard.SetText(File.ReadAllText(Path.ChangeExtension(pathToCsvFile.LocalPath, ".csv")));
                                newParam = pathToCsvFile.LocalPath;
                                printoutdone = true;
                            }
                        }
                        catch (Exception exc)
                        {
                            DialogService.ShowInfoDialogAsync("CreateCsvInClipboard EXC: " + exc.Message, ResourceExtensions.GetLocalized("Accept"), "");
                        }
                    }
                    catch (Exception)
                    {
                        DialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("ErrorCreatingCSV"), ResourceExtensions.GetLocalized("Accept"), "");
                    }
                }
                // The shell opens the file with the program associated with its extension.
                if (printoutdone)
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = newParam;
                    startInfo.UseShellExecute = true;
                    Process newProcess = new Process();
                    newProcess.StartInfo = startInfo;
                    newProcess.Start();
                }

            }
        }

        public delegate void CallOlapImportFinishedEvent(String error);
        /// <summary>
        /// A subscriber receives the import's error text and replaces the default result dialog.
        /// </summary>
        public event CallOlapImportFinishedEvent CallOlapImportFinished;

        /// <summary>
        /// Serialises the parameters and starts the import on the server with OlapImportFinished as
        /// callback; failures are shown as an aborted function.
        /// </summary>
        private void CallOlapImport(String[] parameters)
        {
            try
            {
                byte[] serializedParameters = CompressAndSerializer.Serialize(parameters, CompressAndSerializer.ESerializerType.CompressedBinary);

                (WcfServerFunctions as WcfServerFunctions).CallStarlightFunction(EStarlightFunction.ReadOlapImport, serializedParameters, OlapImportFinished);
            }
            catch (Exception exc)
            {
                string msg = ResourceExtensions.GetLocalized("FunctionAborted");
                msg = string.Format(msg, "CallOlapImport", exc.Message);
                DialogService.ShowInfoDialogAsync(msg, ResourceExtensions.GetLocalized("Accept"), "");
            }
        }

        /// <summary>
        /// Same result handling as LanravanEtlJobFinished, but the busy indicator is not changed.
        /// </summary>
        private void OlapImportFinished()
        {
            if (DocumentRawBytes != null)
            {
                int results;
                String error = (String)CompressAndSerializer.Deserialize<String>(DocumentRawBytes, out results, CompressAndSerializer.ESerializerType.CompressedBinary);

                if (CallOlapImportFinished != null)
                {
                    CallOlapImportFinished(error);
                }
                else
                {
                    String msg;
                    if (String.IsNullOrEmpty(error))
                    {
                        msg = string.Format(ResourceExtensions.GetLocalized("OlapImportOK"), Array.Empty<object>());
                    }
                    else
                    {
                        msg = ResourceExtensions.GetLocalized("OlapImportError");
                        msg = string.Format(msg, Environment.NewLine, error);
                    }
                    DialogService.ShowInfoDialogAsync(msg, ResourceExtensions.GetLocalized("Accept"), "OLAP-Import");
                }
            }
        }

        /// <summary>
        /// Searches the active page's definition objects by name, case-insensitively; null when
        /// none matches.
        /// </summary>
        public PresBaseObj GetPresObjectFromTargetName(string targetName)
        {
            PresBaseObj presObj = null;
            foreach (PresBaseObj presBaseObj in ActPage.PresPage.PageObjects)
            {
                if (presBaseObj.Name.ToUpper() == targetName.ToUpper())
                {
                    presObj = presBaseObj;
                    break;
                }
            }
            return presObj;
        }

        /// <summary>
        /// Sends data for the object; a reply that is not Ok is reported unless errors are
        /// suppressed, and exceptions are logged.
        /// </summary>
        public async Task CallSendDataAsync(String objectuid, CalvoVia.AllPower.SendData senddata, Boolean suppresserrors)
        {
            Logger.Log("CallSendDataAsync");
            try
            {
                ServerData result = await WcfConnector.SendDataAsync(objectuid, senddata, suppresserrors);

                if (result != null && result.ServerResult != EServerResult.Ok)
                {
                    if (!suppresserrors)
                    {
                        await ShowCompletedError(EWcfFunction.SendData, result, null);
                    }
                    return;
                }

            }
            catch (Exception exc)
            {
                Logger.Log(exc);
                Logger.LogError("CallSendDataAsync");
            }
        }

        /// <summary>
        /// Writes a value with planner infos and then runs ClearBusy1, on the success path and
        /// after the error dialog alike, so the busy cycle continues either way.
        /// </summary>
        public async Task WriteOlapDataWithPlannerInfos(StarLightLanravanObj mikobj, ITableViewControl pmtableViewControl, int colindex, int rowindex, double val, double oldval, string valtext, byte[] serPlannerStartInfos, Action resetBusyFunc)
        {
            try
            {

                 Logger.LogDebug("START StarMainPage.WriteOlapDataWithPlannerInfos");
                Funcs.SetCulture(StarSettings.Culture);
                await WcfServerFunctions.CallWriteOlapDataWithPlannerInfosAsync(mikobj, pmtableViewControl, colindex, rowindex, val, oldval, valtext, serPlannerStartInfos, resetBusyFunc);
                ClearBusy1("WriteOlapDataWithPlannerInfo");
                Logger.LogDebug("END StarMainPage.WriteOlapDataWithPlannerInfos");

            }
            catch (Exception ex)
            {
                string msg = ResourceExtensions.GetLocalized("WriteError1");
                msg = string.Format(msg, ex.Message);

                await DialogService.ShowInfoDialogAsync(msg, "OK", "LANRAVAN.starlight+");
                ClearBusy1("WriteOlapData");

            }
        }

        /// <summary>
        /// Fetches a number from the server and writes it formatted into the object's text. An
        /// invalid culture name shows its error and falls back to the invariant culture; an invalid
        /// format string shows its error and falls back to default formatting. Example: 1234.5 with
        /// N2 and de-DE gives 1.234,50.
        /// </summary>
        public async void AsyncTextFromLanravanData(PresBaseObj presObj, string cultureName, string formatString, string dbidIn, string cubenameIn, int optionIn, int yearoffsetIn, params String[] elementsIn)
        {
            double result = await WcfServerFunctions.LanravanDataAsync(dbidIn, cubenameIn, optionIn, yearoffsetIn, elementsIn);

            CultureInfo cultureinfo = CultureInfo.InvariantCulture;

            if (!string.IsNullOrEmpty(cultureName))
            {
                int errcount = 0;
                object errorreminder = null;

                try
                {
                    cultureinfo = new System.Globalization.CultureInfo(cultureName.ToLower());
                }
                catch (Exception ex)
                {
                    errorreminder = ex;
                    errcount = 1;
                }

                if (errcount == 1)
                {
                    Exception exc = (Exception)errorreminder;
                    await DialogService.ShowInfoDialogAsync(exc.Message, "OK", "LANRAVAN.starlight+");
                    cultureinfo = CultureInfo.InvariantCulture;
                }
            }

            int errcount2 = 0;
            object errorreminder2 = null;

            try
            {
                presObj.Text = result.ToString(formatString, cultureinfo);
            }
            catch (Exception ex)
            {
                errorreminder2 = ex;
                errcount2 = 1;
            }

            if (errcount2 == 1)
            {
                Exception exc = (Exception)errorreminder2;
                await DialogService.ShowInfoDialogAsync(exc.Message, "OK", "LANRAVAN.starlight+");
                presObj.Text = result.ToString(cultureinfo);
            }
        }

        /// <summary>
        /// Refreshes layout objects fed from the favourites list: trees get a new element list with
        /// one caption per favourite, combo trees are refilled by BuildPage, list boxes are
        /// refilled and bound to the names, and combo boxes are bound to the names.
        /// </summary>
        public void UpdateFavorites()
        {
            if (LayoutPage != null)
            {
                foreach (StarObj starObj in LayoutPage)
                {
                    ItemsObj item = starObj.ItemsObj as ItemsObj;
                    if (item != null && item.ItemInfos != null && item.ItemInfos.ItemSource == PresItemInfos.EItemSource.MiksFavorites)
                    {
                        GalmeVo.WPF.CommonControls.Controls.Common.Tree tv = starObj.SilverlightControlOriginalFe as GalmeVo.WPF.CommonControls.Controls.Common.Tree;
                        GalmeVo.WPF.CommonControls.Controls.LanravanComboTree.LanravanComboTree ctv = starObj.SilverlightControlOriginalFe as GalmeVo.WPF.CommonControls.Controls.LanravanComboTree.LanravanComboTree;
                        GalmeVo.WPF.Presentation.NativeControls.ListBox lb = starObj.SilverlightControlOriginalFe as GalmeVo.WPF.Presentation.NativeControls.ListBox;
                        GalmeVo.WPF.Presentation.NativeControls.ComboBox cb = starObj.SilverlightControlOriginalFe as GalmeVo.WPF.Presentation.NativeControls.ComboBox;
                        // A copy of the favourites, so the controls do not hold the settings list
                        // itself.
                        List<string> favoritelist = new List<string>();
                        foreach (var fav in StarSettings.UserSettings.FavoritePages)
                        {
                            favoritelist.Add(fav);
                        }

                        if (tv != null)
                        {
                            tv.TreeViewModel.StarElements = new List<StarElement>();

                            foreach (String fav in favoritelist)
                            {
                                tv.TreeViewModel.StarElements.Add(new StarElement() { Caption = fav });
                            }
                        }
                        else if (ctv != null)
                        {
                            BuildPage.FillItemsWithFavoriteElements(starObj, item);
                        }
                        else if (lb != null)
                        {
                            BuildPage.FillItemsWithFavoriteElements(starObj, item);
                            lb.ItemsSource = favoritelist;
                        }
                        else if (cb != null)
                        {
                            cb.ItemsSource = favoritelist;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches only when a page of that name exists; aliases are not resolved here.
        /// </summary>
        public async Task SetPageNoAnimation(string pagename)
        {
            if (GetPageFromNameNoLoad(pagename) != null)
            {
                await SetPageAsync(pagename, EPageCaller.Else);
            }
        }

        /// <summary>
        /// Created once per instance on first read and then returned unchanged.
        /// </summary>
        public string AAGuid
        {
            get
            {
                if (guid == null) { guid = Guid.NewGuid().ToString(); }
                return guid;
            }
        }

        /// <summary>
        /// Adds 0.1 while the factor is below 2 and rescales, for example 1.0 to 1.1; at 2 or above
        /// a message is shown instead.
        /// </summary>
        public void ZoomIn()
        {
            if (ActPage.ZoomFactor < 2)
            {
                ActPage.ZoomFactor += 0.1;
                Rescale(ActPage.ZoomFactor);
            }
            else
            {
                LanravanMessageBox.Show(ResourceExtensions.GetLocalized("MaxZoomReach"));
            }
        }

        /// <summary>
        /// Back to factor 1, applied to the canvas at once.
        /// </summary>
        public void ZoomReset()
        {
            ActPage.ZoomFactor = 1;
            Rescale(ActPage.ZoomFactor);
        }

        /// <summary>
        /// Subtracts 0.1 while the factor is above 0.5 and rescales, otherwise shows a message.
        /// </summary>
        public void ZoomOut()
        {
            if (ActPage.ZoomFactor > 0.5)
            {
                ActPage.ZoomFactor -= 0.1;
                Rescale(ActPage.ZoomFactor);
            }
            else
            {
                LanravanMessageBox.Show(ResourceExtensions.GetLocalized("MinZoomReach"));
            }
        }

        /// <summary>
        /// Uses a LayoutTransform, so the scaled canvas size takes part in layout and surrounding
        /// scroll areas adapt.
        /// </summary>
        public void Rescale(double zoomFactor)
        {
            var currAxCanvasTmp = Canvas;

            var stl = new ScaleTransform()
            {
                ScaleX = zoomFactor,
                ScaleY = zoomFactor
            };
            currAxCanvasTmp.LayoutTransform = stl;
        }

        /// <summary>
        /// Deep copy through an XML round trip; null gives null.
        /// </summary>
        public IStarLightLanravanObj Clone(IStarLightLanravanObj starLightLanravanObj)
        {
            if (starLightLanravanObj != null)
            {
                var deserialized = CompressAndSerializer.Deserialize<Presentation.Controls.StarLightLanravanObj>(CompressAndSerializer.Serialize(starLightLanravanObj, CompressAndSerializer.ESerializerType.Xml), out Int32 actsize, CompressAndSerializer.ESerializerType.Xml);
                return deserialized as Presentation.Controls.StarLightLanravanObj;
            }
            return null;

        }



        /// <summary>
        /// Sends a restart, or a cache reload when reloadcache is set, to the server. With message,
        /// the result is shown through the dispatcher and delegateIn is not called; without it,
        /// delegateIn runs on the dispatcher when given.
        /// </summary>
        public async Task RestartServerNewProject(Boolean reloadcache, Boolean message, System.Action delegateIn)
        {
            Funcs.SetCulture(StarSettings.Culture);
            CalvoVia.Project.WcfServerommands.EServerComand comand = CalvoVia.Project.WcfServerommands.EServerComand.ReStart;
            if (reloadcache) { comand = CalvoVia.Project.WcfServerommands.EServerComand.ReloadCache; }
            await WcfServerFunctions.CallServerCommand("Client", "<server-command-key>", comand, StarSettings.Server, null);
            if (message)
            {
                if (ServerCommandResult != null)
                {
                    string sMsg = string.Format(ResourceExtensions.GetLocalized("Restart-Ergebnis: {0}"), CalvoVia.Functions.EnumUtils.FirstName(ServerCommandResult.ServerResult));
                    Dispatcher.BeginInvoke(() => LanravanMessageBox.Show(sMsg));
                }
            }
            else
            {
                if (delegateIn != null)
                {
                    Dispatcher.BeginInvoke(() => delegateIn());
                }
            }
        }

        /// <summary>
        /// Resets the server cache and reloads metadata. A new project uid is assigned first;
        /// SaveElements stamps this uid into cached items, so items saved afterwards carry the new
        /// one. Feedback works as in RestartServerNewProject.
        /// </summary>
        public async Task ResetServerCache(Boolean messageIn, System.Action delegateIn)
        {
            Funcs.SetCulture(StarSettings.Culture);
            InitStarSettings();
            CalvoVia.Project.WcfServerommands.EServerComand comand = CalvoVia.Project.WcfServerommands.EServerComand.ResetCacheAndLoadMetadata;
            if (PresProject != null) { PresProject.ProjectUid = Guid.NewGuid().ToString(); }
            await WcfServerFunctions.CallServerCommand("Client", "<server-command-key>", comand, StarSettings.Server, null);
            if (messageIn)
            {
                if (ServerCommandResult != null)
                {
                    string sMsg = string.Format(GalmeVo.WPF.Localization.Localization.LocalizationFuncs.GetTs(null, "ResultResetCache", "Result reset cache: {0}"), CalvoVia.Functions.EnumUtils.FirstName(ServerCommandResult.ServerResult));
                    Dispatcher.BeginInvoke(() => LanravanMessageBox.Show(sMsg));
                }
            }
            else
            {
                if (delegateIn != null)
                {
                    Dispatcher.BeginInvoke(() => delegateIn());
                }
            }
        }

        /// <summary>
        /// Toggles a blur of radius 15 over the canvas: on when no effect is set, off otherwise,
        /// which also removes any other canvas effect. Returns true.
        /// </summary>
        public bool RunPrivacyMode()
        {
            if (Canvas.Effect == null)
            {
                BlurEffect myBlurEffect = new BlurEffect()
                {
                    Radius = 15
                };
                Canvas.Effect = myBlurEffect;
            }
            else
            {
                Canvas.Effect = null;
            }

            return true;
        }

        /// <summary>
        /// In designer modes, true when the project or any loaded page is marked changed;
        /// exceptions are logged.
        /// </summary>
        public bool DeveloperProjectIsDirty()
        {
            bool IsChanged = false;
            try
            {
                if (StarSettings?.DesignerMode != EDesignerMode.None)
                {
                    if (PresProject != null)
                    {
                        if (PresProject.Changed) { IsChanged = true; }
                    }

                    foreach (IStarPage item in this)
                    {
                        if (item.PresPage != null)
                        {
                            if (item.PresPage.Changed)
                            {
                                IsChanged = true;
                                break;
                            }



                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Log(exc);
            }

            return IsChanged;
        }

        /// <summary>
        /// Removes the object's control from the main canvas and from the nearest canvas ancestor
        /// found by FindParent; removing an element that is not a child does nothing.
        /// </summary>
        public void RemoveObject(StarObj starObject)
        {
            FrameworkElement fe = starObject?.SilverlightControlOriginalFe;
            if (fe != null)
            {
                Canvas.Children.Remove(fe);
                var canvasParent = PresHelper.FindParent<Canvas>(fe);
                canvasParent?.Children.Remove(fe);
            }
        }

        /// <summary>
        /// Asks synchronously before an edit that destroys objects. With a save function, Yes saves
        /// and continues, No continues without saving and Cancel stops; without one, Yes continues
        /// and No stops.
        /// </summary>
        public bool Ask4Continue(System.Action fnSaveProjectIn=null)
        {
            if (fnSaveProjectIn != null)
            {
                var res = DialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = ResourceExtensions.GetLocalized("EditWillDestroyObjectsWithSave"),
                    DialogType = DialogType.Yes_No_Cancel,
                    DialogIcon = DialogIcon.Question,
                    CanResize = false,
                    CanMaximize = false,
                    Width = 450,
                    Height = 200
                }).ConfigureAwait(true).GetAwaiter().GetResult();
                if (res == DialogResult.Yes)
                {
                    fnSaveProjectIn();
                    return true;
                }
                else if (res == DialogResult.No)
                {
                    return true;
                }
                else { return false; }
            }
            else
            {
                var res = DialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = ResourceExtensions.GetLocalized("EditWillDestroyObjects"),
                    DialogType = DialogType.YesNoOnly,
                    DialogIcon = DialogIcon.Question,
                    CanResize = false,
                    CanMaximize = false,
                    Width = 400,
                    Height = 200
                }).ConfigureAwait(true).GetAwaiter().GetResult();

                if (res == DialogResult.Yes)
                {
                    return true;
                }
                else return false;
            }

        }
    }


}
