/*
 * Builds one process-wide Unity container on first need and registers the application's services,
 * view models and views in it, each with a lifetime that decides whether every resolve shares one
 * instance or gets a new one. Callers reach it through the static Container property, which calls
 * BuildContainer lazily, or by calling BuildContainer directly. Which login window implementation
 * is registered depends on the login view mode and on how many background images sit beside the
 * executable, checked once at build time. The finished container is then handed to static holders
 * in other assemblies through their SetContainer methods.
 */
using System;
using System.IO;
using System.Linq;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Create;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Services;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.CommonModels.PresModels;
using GalmeVo.WPF.Config;
using GalmeVo.WPF.Config.Controls;
using GalmeVo.WPF.Controls;
using GalmeVo.WPF.Controls.SerialPrint;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Services;
using GalmeVo.WPF.ViewModels;
using GalmeVo.WPF.Views;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Windowses;
using SolriNia.WPF.DocPanel;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Config.ViewModels;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.DIalogsInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace GalmeVo.WPF.Wiring;

public class WpfContainerManager
{
    /// <summary>
    /// The single shared container; it stays null until BuildContainer runs and is never replaced
    /// afterwards, so all registrations below are fixed at first build.
    /// </summary>
    private static IUnityContainer _container;
    /// <summary>
    /// Reports whether BuildContainer has already created the container; the Container getter and
    /// BuildContainer both rely on this null check.
    /// </summary>
    public static bool ContainerIsBuilt => _container != null;

    #region Public Properties

    /// <summary>
    /// Lazy entry point: reading this property the first time triggers the whole registration pass,
    /// so callers never see an unbuilt container.
    /// </summary>
    public static IUnityContainer Container
    {
        get
        {
            if (!ContainerIsBuilt) BuildContainer();

            return _container;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Creates the container and registers every mapping, then wires it into the other assemblies;
    /// calling it again does nothing.
    /// </summary>
    public static void BuildContainer()
    {
        // A second call returns here and keeps the first container, so settings read during the
        // first build, such as the login view mode, stay in effect even if they change later.
        if (_container != null) return;
        _container = new UnityContainer();

        #region RegisterInterfaces

        // Transient lifetime: each resolve of IWcfConnector gets its own new WcfConnector, so no
        // connection object is shared between consumers.
        _container.RegisterType<IWcfConnector, WcfConnector>(new TransientLifetimeManager());

        // ContainerControlledLifetimeManager makes one instance per container, created on first
        // resolve and reused afterwards; these services therefore share state across every
        // consumer.
        _container.RegisterType<IDispatcherHelper, DispatcherHelper>(new ContainerControlledLifetimeManager());
        _container.RegisterType<INavigationService, NavigationService>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IAuthConfigService, ProtectedAuthConfigService>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IDialogService, DialogService>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IApplicationInfoService, ApplicationInfoService>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IAppSettingsProvider, WpfAppSettingsProvider>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IAdhocConfigService, AdhocConfigService>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IThemesConfigService, ThemesConfigService>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IColorSpecListProvider, ColorSpecListProvider>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IIconListProvider, IconListProvider>(new ContainerControlledLifetimeManager());

        _container.RegisterType<IResourcesService, ResourceService>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IResourceLanguageChangerService, ResourceLanguageChangerService>(new ContainerControlledLifetimeManager());

        // RegisterType without a lifetime manager uses Unity's default transient behaviour, so
        // each resolve of these view models builds a new one; the few given
        // ContainerControlledLifetimeManager below are shared instead.
        _container.RegisterType<LoginWindowViewModel>();
        _container.RegisterType<UriHelperViewModel>();
        _container.RegisterType<ApplicationInfoViewModel>();
        // The home window, ad hoc and ad hoc status bar view models are shared, so every view
        // resolving them sees the same state.
        _container.RegisterType<HomeWindowViewModel>(new ContainerControlledLifetimeManager());
        _container.RegisterType<AdhocViewModel>(new ContainerControlledLifetimeManager());
        _container.RegisterType<AdHocStatusBarViewModel>(new ContainerControlledLifetimeManager());
        _container.RegisterType<LogViewerViewModel>();
        _container.RegisterType<ConfiguratorGeneralViewModel>();
        _container.RegisterType<ConfiguratorLoginViewModel>();
        _container.RegisterType<ConfiguratorMailViewModel>();
        _container.RegisterType<ConfiguratorControlMasterDetailViewModel>();
        _container.RegisterType<ConfiguratorAdhocViewModel>();
        // Each resolve yields a new PresentationViewModel, while IPresentationView below is a
        // single shared instance.
        _container.RegisterType<PresentationViewModel>(new TransientLifetimeManager());
        _container.RegisterType<StatisticsViewModel>();
        _container.RegisterType<EmptyViewModel>();
        _container.RegisterType<PdfViewerControlViewModel>();
        _container.RegisterType<SetupSerialPrintPdfViewModel>();
        _container.RegisterType<SerialDefinitionsSelectViewModel>();
        _container.RegisterType<SubsetDialogViewModel>();
        _container.RegisterType<LoginConnectionManagerViewModel>();
        // One UltimateDesignerViewModel is shared for the container's lifetime, unlike its view,
        // which is transient.
        _container.RegisterType<UltimateDesignerViewModel>(new ContainerControlledLifetimeManager());
        _container.RegisterType<ConfiguratorExternalConnectionsViewModel>();

        // Views registered without a lifetime manager are recreated on every resolve.
        _container.RegisterType<IAdhocView, AdhocView>();
        _container.RegisterType<IHomeWindow, HomeWindow>();
        _container.RegisterType<IPresentationView, PresentationView>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IUltimateDesignerView, UltimateDesignerView>();
        // Chooses the login view once: the small LoginWindow when the mode is SmallWindow or when
        // no background image exists, otherwise LoginFullWindow. Example: mode not SmallWindow and
        // three images found gives LoginFullWindow; the same mode with zero images falls back to
        // LoginWindow.
        if (ConnectionHelper.LoginViewMode == ConnectionHelper.LoginView.SmallWindow || GetNumberImages() < 1)
            _container.RegisterType<ILoginWindowView, LoginWindow>();
        else
            _container.RegisterType<ILoginWindowView, LoginFullWindow>();
        _container.RegisterType<IScripEditorView, ScriptEditor>();
        _container.RegisterType<ILoggerView, LogViewerUserControl>();
        _container.RegisterType<IStatisticsView, StatisticsView>();
        _container.RegisterType<IPdfViewerControl, PdfViewerControl>();
        _container.RegisterType<ISetupSerialPrintPdf, SetupSerialPrintPdf>();
        _container.RegisterType<ISerialDefinitionSelect, SerialDefinitionSelect>();
        _container.RegisterType<IFavorites, Favorites>();
        _container.RegisterType<ILoginConnectionManager, LoginConnectionManager>();
        // Configurator pages mix lifetimes: transient ones start fresh each time they are
        // resolved, while the templates, performance, traffic lights, Xylona export and styles,
        // and home view pages keep one instance and its state between resolves.
        _container.RegisterType<IConfiguratorControlMasterDetail, ConfiguratorControlMasterDetail>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorGeneral, ConfiguratorGeneral>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorLogin, ConfiguratorLogin>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorMail, ConfiguratorMail>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorAdhoc, ConfiguratorAdhoc>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorAdhocStyle, ConfiguratorAdhocStyle>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorTemplatesDashboard, ConfiguratorTemplatesDashboard>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorTemplatesDocument, ConfiguratorTemplatesDocument>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorTemplatesUltimate, ConfiguratorTemplatesUltimate>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorTemplatesMap, ConfiguratorTemplatesMap>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorPerformance, ConfiguratorPerformance>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorElementColors, ConfiguratorElementColors>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorTrafficLights, ConfiguratorTrafficLights>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorXylonaExport, ConfiguratorXylonaExport>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorXylonaStyles, ConfiguratorXylonaStyles>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorXylonaExportStatic, ConfiguratorXylonaExportStatic>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorXylonaExportDynamic, ConfiguratorXylonaExportDynamic>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorXylonaExportInput, ConfiguratorXylonaExportInput>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorGlobalExcel, ConfiguratorGlobalExcel>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorPrivateExcel, ConfiguratorPrivateExcel>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorUserInfo, ConfiguratorUserInfo>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorHomeview, ConfiguratorHomeview>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IConfiguratorFonts, ConfiguratorFonts>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorLogging, ConfiguratorLogging>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorElementPreSettings, ConfiguratorElementPreSettings>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorPdf, ConfiguratorPdf>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorLoginConnections, ConfiguratorLoginConnections>(new TransientLifetimeManager());
        _container.RegisterType<IConfiguratorExternalConnections, ConfiguratorExternalConnections>(new TransientLifetimeManager());
        // One UriHelperView is shared, while UriHelperViewModel above is transient, so each
        // resolve of the view model is a new instance.
        _container.RegisterType<IUriHelperView, UriHelperView>(new ContainerControlledLifetimeManager());
        _container.RegisterType<ISubsetDialog, SubsetDialog>();
        _container.RegisterType<ISubsetLevelControl, SubsetLevelControl>();
        _container.RegisterType<ICreateNewProjectOrPage, CreateNewProjectOrPage>();
        _container.RegisterType<IImportDashboardPage, ImportDashboardPage>();
        // StarSettings and XylonaHelper are single shared instances; DocPanelCalculation below is
        // transient.
        _container.RegisterType<IStarSettings, StarSettings>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IXylonaHelper, XylonaHelper>(new ContainerControlledLifetimeManager());
        _container.RegisterType<IDocPanelCalculation, DocPanelCalculation>();
        // InjectionConstructor selects a three-parameter constructor of StarMainPage and passes
        // these values instead of resolving them: the container itself first, then null for the
        // other two.
        _container.RegisterType<IStarMainPage, StarMainPage>(new InjectionConstructor(_container, null, null));

        #endregion

        // Runs only after every registration above, handing over the completed container.
        WireUpWithOtherProjects(_container);
    }

    /// <summary>
    /// Counts image files under images/background beside the executable; the result only matters as
    /// zero or not for the login view choice.
    /// </summary>
    private static int GetNumberImages()
    {
        // A missing folder counts as zero images, so the small login window is chosen without
        // touching the file system further.
        if (!Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background"))) return 0;
        // Searches all subfolders and keeps names ending in .png, .jpg or .jpeg, compared after
        // ToLower so case is ignored. Example: a.PNG, sub/b.jpeg and c.gif give a count of 2.
        var imageFiles = Directory
                .EnumerateFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background"), "*.*", SearchOption.AllDirectories)
                .Where(s => s.ToLower().EndsWith(".png") || s.ToLower().EndsWith(".jpg") || s.ToLower().EndsWith(".jpeg")).ToList();

        return imageFiles.Count;
    }

    /// <summary>
    /// Passes the one container to each of five static holders, one per SetContainer call, so those
    /// assemblies hold the same registrations built here rather than a separate container.
    /// </summary>
    private static void WireUpWithOtherProjects(IUnityContainer container)
    {
        StaticInstances.SetContainer(container);
        PresentationInstances.SetContainer(container);
        CommonControlsStaticInstances.SetContainer(container);
        WcfStaticInstances.SetContainer(container);
        CoreStaticInstances.SetContainer(container);
    }

    #endregion
}
