/*
 * A WPF master-detail settings control: a tree lists configuration sections, and selecting a node
 * resolves that section's view from the Unity container and shows it in the detail content area.
 * On load it localizes the captions, builds the tree (admin-only sections first, then the sections
 * every user sees), binds items and selection two-way to the view model, and shows the first
 * section. On a selection change the outgoing view must pass its check. If it fails, the old node
 * is reselected. If it passes, its data is written back into the view model's shared
 * StarGenSettings or AdhocConfigModel, and the incoming view is then given those same objects.
 * Closing reuses that check and commit on the current view, and Dispose releases the tree and the
 * current view.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.TreeView;
using Unity;
using Logger = PrinoVia.Helpers.Logger;

namespace GalmeVo.WPF.Config.Controls;

public partial class ConfiguratorControlMasterDetail : IConfiguratorControlMasterDetail, IDisposable, INotifyAboutClosing
{
    /// <summary>
    /// Reads and writes the adhoc configuration: read when the Adhoc or ElementPreSettings section
    /// opens, written by the two save actions.
    /// </summary>
    private readonly IAdhocConfigService _adhocConfigService;
    /// <summary>
    /// Internal node names. Each one is stored as a NavigatorItemModel Name in InitializeModels and
    /// matched again with Equals in ProvideConfiguratorView, so renaming one means changing it in
    /// both places. Unlike the header fields, these are not localized.
    /// </summary>
    private readonly string rtAdhocName = "Adhoc";
    private readonly string rtAdhocStyle = "AdhocStyle";
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
    private readonly string rtElementColorsName = "ElementColors";
    private readonly string rtGeneralName = "General";
    private readonly string rtGlobalExcelName = "GlobalExcel";
    private readonly string rtUserInfo = "UserInfo";
    private readonly string rtPrivateExcelName = "PrivateExcel";
    private readonly string rtTemplatesName = "Templates";
    private readonly string rtTemplatesDashboardName = "Dashboard";
    private readonly string rtTemplatesDocumentName = "Document";
    private readonly string rtTemplatesUltimateName = "Ultimate";
    private readonly string rtTemplatesMapName = "MapColors";
    private readonly string rtLoginName = "Login";
    private readonly string rtTrafficLightsName = "TrafficLights";
    private readonly string rtSmtpMail = "Mail";
    private readonly string rtXylonaExportDynamicName = "Dynamic";
    private readonly string rtXylonaExportInputName = "Input";
    private readonly string rtXylonaExportName = "ExportXylona";
    private readonly string rtXylonaExportStaticName = "Static";
    private readonly string rtXylonaExportStylesName = "Styles";
    private readonly string rtPerformanceName = "Performance";
    private readonly string rtHomeviewName = "Homeview";
    private readonly string rtFontnames = "FontNames";
    private readonly string rtLoggingName = "Logging";
    private readonly string rtElementPreSettingsName = "ElementPreSettings";
    private readonly string rtPdf = "PdfSettings";
    private readonly string rtLoginConnections = "LoginConnections";
    private readonly string rtExternalConnections = "ExternalConnections";
    /// <summary>
    /// Id of the logged-in user, copied into StarGenSettings every time a section is shown; it is
    /// an empty string when the user could not be found in the metadata.
    /// </summary>
    private string rtActUserId;

    /// <summary>
    /// Adhoc configuration last read from the service, or taken back from the Adhoc view when that
    /// view is left.
    /// </summary>
    private AdhocConfigModel rtAdhocConfig;
    private string rtAdhocHeader;
    /// <summary>
    /// Resolved section views are kept in fields so the save actions can reach them later; opening
    /// a section again replaces the stored instance.
    /// </summary>
    private IConfiguratorAdhoc rtConfiguratorAdhoc;
    private IConfiguratorAdhocStyle rtConfiguratorAdhocStyle;
    private IConfiguratorGeneral rtConfiguratorGeneral;
    private IConfiguratorLogin rtConfiguratorLogin;
    private IConfiguratorMail rtConfiguratorMail;
    private IConfiguratorLogging rtConfiguratorLogging;
    private IConfiguratorTemplatesDashboard rtConfiguratorTemplatesDashboard;
    private IConfiguratorTemplatesDocument rtConfiguratorTemplatesDocument;
    private IConfiguratorTemplatesUltimate rtConfiguratorTemplatesUltimate;
    private IConfiguratorTemplatesMap rtConfiguratorTemplatesMap;
    private IConfiguratorPerformance rtConfiguratorPerformance;
    private IConfiguratorUserInfo rtConfiguratorUserInfo;
    private IConfiguratorElementPreSettings rtConfiguratorElementPreSettings;
    private IConfiguratorPdf rtConfiguratorPdf;
    private IConfiguratorLoginConnections rtConfiguratorLoginConnections;
    private IConfiguratorExternalConnections _rtConfiguratorExternalExternalConnections;
    /// <summary>
    /// Localized captions set by Localize. A NavigatorItemModel takes its caption when it is
    /// constructed, so these must be filled before InitializeModels runs.
    /// </summary>
    private string rtElementColorsHeader;
    private string rtGeneralHeader;
    private string rtLoginHeader;
    private string rtMailHeader;
    private string rtGlobalExcelHeader;
    private string rtPrivateExcelHeader;
    private string rtTemplatesHeader;
    private string rtTemplatesDashboardHeader;
    private string rtTemplatesDocumentHeader;
    private string rtTemplatesUltimateHeader;
    private string rtTemplatesMapHeader;
    private string rtTrafficLightsHeader;
    private string rtPerformanceHeader;
    private string rtXylonaExportDynamicHeader;
    private string rtXylonaExportHeader;
    private string rtXylonaExportInputHeader;
    private string rtXylonaExportStaticHeader;
    private string rtXylonaExportStylesHeader;
    private string rtHomeviewHeader;
    private string rtFontNamesHeader;
    private string rtLoggingHeader;
    private string rtElementPreSettingsHeader;
    private string rtAdhocStyleHeader;
    private string rtPdfHeader;
    private string rtUserInfoHeader;
    private string rtLoginConnectionsHeader;
    private string rtExternalConnectionsHeader;

    /// <summary>
    /// Set at the end of the first Dispose call, so later calls return at once.
    /// </summary>
    private bool rtDisposed;

    public ConfiguratorControlMasterDetail(IAdhocConfigService adhocConfigService)
    {
        // Captions are filled before the XAML loads; the Loaded handler fills them again
        // immediately before it builds the tree.
        Localize();
        InitializeComponent();
        _adhocConfigService = adhocConfigService;
        var lcWcfConnector = WpfContainerManager.Container.Resolve<IWcfConnector>();
        // Finds the current user's metadata entry by matching Caption against the connector's User
        // name. The null-conditional chain yields null if the connector or any level below it is
        // missing, and that falls through to an empty id.
        var lcAct = lcWcfConnector?.ExtendedUserInfos?.MetaData?.Users?.Find(x => x.Caption == lcWcfConnector.User);
        if (lcAct != null)
            rtActUserId = lcAct.ID;
        else
            rtActUserId = "";


        // The setup runs on Loaded, not in the constructor, because ViewModel is read from
        // DataContext. Localize must run before InitConfiguratorTree because the captions are
        // copied into the tree items when they are created.
        Loaded += (s, e) =>
        {
            Localize();
            InitConfiguratorTree();
            // The host calls these on close: the first commits StarGenSettings on Ok, the second
            // can veto the close.
            CloseNotificationAction = RequestUpdateStarGenSettings;
            CanCloseNotificationAction = CanCloseNotification;
            SettingsHeaderTextBlock.Text = ViewModel.SettingsHeader;
        };
        // Detaches the detail view on unload. A later Loaded rebuilds the tree and shows the first
        // section again.
        Unloaded += (pmSender, pmArgs) => { ConfiguratorSettingsDetailsContent.Content = null; };
    }

    /// <summary>
    /// Casts DataContext on every access. A DataContext of another type throws
    /// InvalidCastException; a null one throws NullReferenceException at the first member access.
    /// </summary>
    public ConfiguratorControlMasterDetailViewModel ViewModel => (ConfiguratorControlMasterDetailViewModel)DataContext;

    public Action<DialogResult> CloseNotificationAction { get; set; }
    public CanCloseNotificationAction CanCloseNotificationAction { get; set; }

    /// <summary>
    /// Resource keys mostly match the internal names, but several differ. For example, the Adhoc
    /// node uses "AdhocUser", Performance uses "TreeItemPerformance" and Mail uses "SmtpMail".
    /// </summary>
    public void Localize()
    {
        rtGeneralHeader = "General".GetLocalized();
        rtElementColorsHeader = "ElementColors".GetLocalized();
        rtTemplatesHeader = "Templates".GetLocalized();
        rtTemplatesDashboardHeader = "Dashboard".GetLocalized();
        rtTemplatesDocumentHeader = "Document".GetLocalized();
        rtTemplatesUltimateHeader = "Ultimate".GetLocalized();
        rtTemplatesMapHeader = "MapColors".GetLocalized();
        rtXylonaExportHeader = "ExportXylona".GetLocalized();
        rtXylonaExportDynamicHeader = "Dynamic".GetLocalized();
        rtXylonaExportInputHeader = "Input".GetLocalized();
        rtXylonaExportStaticHeader = "Static".GetLocalized();
        rtAdhocHeader = "AdhocUser".GetLocalized();
        rtXylonaExportStylesHeader = "Styles".GetLocalized();
        rtTrafficLightsHeader = "TrafficLights".GetLocalized();
        rtPerformanceHeader = "TreeItemPerformance".GetLocalized();
        rtGlobalExcelHeader = "GlobalExcel".GetLocalized();
        rtPrivateExcelHeader = "PrivateExcel".GetLocalized();
        rtLoginHeader = "ConfiguratorHeaderLogin".GetLocalized();
        rtHomeviewHeader = "Homepage".GetLocalized();
        rtFontNamesHeader = "Fonts".GetLocalized();
        rtLoggingHeader = "Logging".GetLocalized();
        rtElementPreSettingsHeader = "ElementPreSettings".GetLocalized();
        rtAdhocStyleHeader = "AdhocSettings".GetLocalized();
        rtPdfHeader = "PdfSettings".GetLocalized();
        rtUserInfoHeader = "UserInfo".GetLocalized();
        rtLoginConnectionsHeader = "LoginConnections".GetLocalized();
        rtMailHeader = "SmtpMail".GetLocalized();
        rtExternalConnectionsHeader = "ExternalConnections".GetLocalized();
    }

    /// <summary>
    /// Only single-item changes are handled. If a NavigatorItemModel is being left and
    /// ResetCurrentView vetoes it, the new node is not shown.
    /// </summary>
    private void ConfiguratorTree_OnSelectionChanged(object sender, ItemSelectionChangedEventArgs pmE)
    {
        if (pmE.RemovedItems.Count == 1 && pmE.RemovedItems[0] is NavigatorItemModel && ResetCurrentView(pmE)) return;

        if (pmE.AddedItems.Count == 1)
            if (pmE.AddedItems[0] is NavigatorItemModel content)
                SetCurrentView(content);
    }

    /// <summary>
    /// Returns true to veto leaving the current view. The StarGenSettings check runs first, then
    /// the AdhocConfigModel check, so a view implementing both must pass both before anything else
    /// happens.
    /// </summary>
    internal bool ResetCurrentView(ItemSelectionChangedEventArgs pmE)
    {
        if (ConfiguratorSettingsDetailsContent.Content is ISettingsView<StarGenSettings> view)
            if (!view.CheckUpdateData())
            {
                // The handler is detached while the previous node is reselected so that the
                // restore does not re-enter this method and switch views. It is attached again
                // immediately afterwards.
                ConfiguratorTree.SelectionChanged -= ConfiguratorTree_OnSelectionChanged;
                ConfiguratorTree.SelectedItem = pmE.RemovedItems[0];
                ConfiguratorTree.SelectionChanged += ConfiguratorTree_OnSelectionChanged;
                return true;
            }
            else
            {
                // The check passed, so the view's edited settings replace the view model's
                // StarGenSettings object; the next view receives this object in SetCurrentView.
                view.UpdateData(settings => { ViewModel.StarGenSettings = settings; });
            }

        if (ConfiguratorSettingsDetailsContent.Content is ISettingsView<AdhocConfigModel> view1)
            if (!view1.CheckUpdateData())
            {
                ConfiguratorTree.SelectionChanged -= ConfiguratorTree_OnSelectionChanged;
                ConfiguratorTree.SelectedItem = pmE.RemovedItems[0];
                ConfiguratorTree.SelectionChanged += ConfiguratorTree_OnSelectionChanged;
                return true;
            }
            else
            {
                // The committed adhoc data replaces the ConfigModel held by the shared
                // AdhocConfigModel.
                view1.UpdateData(settings => { ViewModel.AdhocConfigModel.ConfigModel = settings; });
            }

        // Keeps the Adhoc view's current configuration in rtAdhocConfig when leaving it.
        if (ConfiguratorSettingsDetailsContent.Content is IConfiguratorAdhoc adhvm)
            rtAdhocConfig = adhvm.GetAdhocConfig();

        // The navigated-from notice is sent only after both checks have passed, so a vetoed view
        // never receives it.
        if (ConfiguratorSettingsDetailsContent.Content is IProvideNavigationToFrom vm)
            vm.OnNavigatedFrom(null);

        return false;
    }

    /// <summary>
    /// Order of work: resolve the view, stamp the user id, hand over data, run Init, send the
    /// navigated-to notice, and only then place the view in the content area. An unmatched name
    /// gives null, every type test fails, and the detail area is left empty.
    /// </summary>
    internal void SetCurrentView(NavigatorItemModel lcItemAdded)
    {
        ProvideConfiguratorView(out var lcRtCurrentView, lcItemAdded.Name);
        // The id is stamped before SetData so the view receives settings that already carry it;
        // ViewModel.StarGenSettings must not be null here.
        ViewModel.StarGenSettings.ActLoggedInUserId = rtActUserId;
        if (lcRtCurrentView is ISettingsView<StarGenSettings> view) view.SetData(ViewModel.StarGenSettings);
        // ViewModel.AdhocConfigModel was replaced by ProvideConfiguratorView just above for the
        // Adhoc and ElementPreSettings sections, so those views receive the ConfigModel of their
        // own view model.
        if (lcRtCurrentView is ISettingsView<AdhocConfigModel> view1) view1.SetData(ViewModel.AdhocConfigModel.ConfigModel);
        if (lcRtCurrentView is IInitializableSettingsView cfApp) cfApp.Init();
        if (lcRtCurrentView is IProvideNavigationToFrom vm) vm.OnNavigatedTo(null);

        ConfiguratorSettingsDetailsContent.Content = lcRtCurrentView;
    }


    private void InitConfiguratorTree()
    {
        InitializeModels();
        // InitializeModels always adds the four shared sections, so Models[0] exists at this
        // point.
        if (ViewModel.Models.Count > 0) ConfiguratorTree.SelectedItem = ViewModel.Models[0];

        // The tree's items are bound to the same Models collection that InitializeModels just
        // filled, and tree selection is bound two-way to ViewModel.SelectedItem.
        var lcBindingSrc = new Binding
        {
            Source = ViewModel,
            Path = new PropertyPath("Models"),
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };
        ConfiguratorTree.SetBinding(SfTreeView.ItemsSourceProperty, lcBindingSrc);
        var lcBinding = new Binding
        {
            Source = ViewModel,
            Path = new PropertyPath("SelectedItem"),
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };
        ConfiguratorTree.SetBinding(Syncfusion.UI.Xaml.TreeView.SfTreeView.SelectedItemProperty, lcBinding);
        // InitializeModels set SelectedItem to Models[0], so the first section's view is shown
        // explicitly here.
        SetCurrentView(ViewModel.SelectedItem);
    }

    /// <summary>
    /// Rebuilds the tree from scratch on every load. An admin gets 15 top-level nodes, with
    /// Templates and Export carrying 4 children each, followed by the 4 shared ones: 19 top-level
    /// nodes in all. Any other user gets only the 4 shared nodes, starting with Adhoc.
    /// </summary>
    private void InitializeModels()
    {
        ViewModel.Models.Clear();

        if (ViewModel.UserInfos.HasSyreVoAdmin)
        {
            ViewModel.Models.Add(new NavigatorItemModel(rtGeneralName, rtGeneralHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtGlobalExcelName, rtGlobalExcelHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtElementColorsName, rtElementColorsHeader));

            // Parent nodes are created with their own names. Templates matches no branch in
            // ProvideConfiguratorView, so selecting the parent shows an empty detail area, whereas
            // Export does have a view of its own.
            var lcTemplates = new NavigatorItemModel(rtTemplatesName, rtTemplatesHeader);
            ViewModel.Models.Add(lcTemplates);
            lcTemplates.Children.Add(new NavigatorItemModel(rtTemplatesDashboardName, rtTemplatesDashboardHeader, true));
            lcTemplates.Children.Add(new NavigatorItemModel(rtTemplatesDocumentName, rtTemplatesDocumentHeader, true));
            lcTemplates.Children.Add(new NavigatorItemModel(rtTemplatesUltimateName, rtTemplatesUltimateHeader, true));
            lcTemplates.Children.Add(new NavigatorItemModel(rtTemplatesMapName, rtTemplatesMapHeader, true));

            var lcExport = new NavigatorItemModel(rtXylonaExportName, rtXylonaExportHeader);
            ViewModel.Models.Add(lcExport);
            lcExport.Children.Add(new NavigatorItemModel(rtXylonaExportStylesName, rtXylonaExportStylesHeader, true));
            lcExport.Children.Add(new NavigatorItemModel(rtXylonaExportStaticName, rtXylonaExportStaticHeader, true));
            lcExport.Children.Add(new NavigatorItemModel(rtXylonaExportDynamicName, rtXylonaExportDynamicHeader, true));
            lcExport.Children.Add(new NavigatorItemModel(rtXylonaExportInputName, rtXylonaExportInputHeader, true));

            ViewModel.Models.Add(new NavigatorItemModel(rtTrafficLightsName, rtTrafficLightsHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtLoginName, rtLoginHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtPerformanceName, rtPerformanceHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtHomeviewName, rtHomeviewHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtFontnames, rtFontNamesHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtAdhocStyle, rtAdhocStyleHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtPdf, rtPdfHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtLoginConnections, rtLoginConnectionsHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtExternalConnections, rtExternalConnectionsHeader));
            ViewModel.Models.Add(new NavigatorItemModel(rtSmtpMail, rtMailHeader));
        }

        ViewModel.Models.Add(new NavigatorItemModel(rtAdhocName, rtAdhocHeader));
        ViewModel.Models.Add(new NavigatorItemModel(rtLoggingName, rtLoggingHeader));
        ViewModel.Models.Add(new NavigatorItemModel(rtPrivateExcelName, rtPrivateExcelHeader));
        ViewModel.Models.Add(new NavigatorItemModel(rtElementPreSettingsName, rtElementPreSettingsHeader));

        // The first node becomes the selection: General for an admin, Adhoc for anyone else.
        ViewModel.SelectedItem = ViewModel.Models[0];
    }

    /// <summary>
    /// Maps a node name to its view through a chain of string.Equals comparisons, which are ordinal
    /// and case-sensitive. A null name throws, and an unmatched name leaves currentView null. Some
    /// branches also pass context to the view, such as the StarHelper, the database name or the
    /// view model.
    /// </summary>
    private void ProvideConfiguratorView(out object currentView, string lcControlName)
    {
        currentView = null;

        if (lcControlName.Equals(rtGeneralName))
        {
            rtConfiguratorGeneral = WpfContainerManager.Container.Resolve<IConfiguratorGeneral>();
            currentView = rtConfiguratorGeneral;
        }
        else if (lcControlName.Equals(rtLoggingName))
        {
            rtConfiguratorLogging = WpfContainerManager.Container.Resolve<IConfiguratorLogging>();
            // Logging is visible to every user, so the view is told whether the current user is an
            // admin.
            rtConfiguratorLogging.IsAdmin(ViewModel.UserInfos.HasSyreVoAdmin);
            currentView = rtConfiguratorLogging;
        }
        else if (lcControlName.Equals(rtElementColorsName))
        {
            var conf = WpfContainerManager.Container.Resolve<IConfiguratorElementColors>();
            conf.SetStarHelper(ViewModel.DatabaseName, ViewModel.StarHelper);
            currentView = conf;
        }
        else if (lcControlName.Equals(rtTemplatesDashboardName))
        {
            // The template views are cast to their concrete classes to call SetViewModel. If the
            // container resolves a different implementation, the cast throws InvalidCastException.
            rtConfiguratorTemplatesDashboard = WpfContainerManager.Container.Resolve<IConfiguratorTemplatesDashboard>();
            rtConfiguratorTemplatesDashboard.SetStarHelper(ViewModel.StarHelper);
            ((ConfiguratorTemplatesDashboard)rtConfiguratorTemplatesDashboard).SetViewModel(ViewModel);
            currentView = rtConfiguratorTemplatesDashboard;
        }
        else if (lcControlName.Equals(rtTemplatesDocumentName))
        {
            rtConfiguratorTemplatesDocument = WpfContainerManager.Container.Resolve<IConfiguratorTemplatesDocument>();
            rtConfiguratorTemplatesDocument.SetStarHelper(ViewModel.StarHelper);
            ((ConfiguratorTemplatesDocument)rtConfiguratorTemplatesDocument).SetViewModel(ViewModel);
            currentView = rtConfiguratorTemplatesDocument;
        }
        else if (lcControlName.Equals(rtTemplatesUltimateName))
        {
            rtConfiguratorTemplatesUltimate = WpfContainerManager.Container.Resolve<IConfiguratorTemplatesUltimate>();
            rtConfiguratorTemplatesUltimate.SetStarHelper(ViewModel.StarHelper);
            ((ConfiguratorTemplatesUltimate)rtConfiguratorTemplatesUltimate).SetViewModel(ViewModel);
            currentView = rtConfiguratorTemplatesUltimate;
        }
        else if (lcControlName.Equals(rtTemplatesMapName))
        {
            rtConfiguratorTemplatesMap = WpfContainerManager.Container.Resolve<IConfiguratorTemplatesMap>();
            rtConfiguratorTemplatesMap.SetStarHelper(ViewModel.StarHelper);
            currentView = rtConfiguratorTemplatesMap;
        }
        else if (lcControlName.Equals(rtAdhocName))
        {
            // Reads the adhoc configuration fresh from the service and hands it to the view. The
            // view's own view model then becomes ViewModel.AdhocConfigModel, with saves routed to
            // RequestSaveAction. This must happen before SetCurrentView calls SetData, which reads
            // that property.
            rtConfiguratorAdhoc = WpfContainerManager.Container.Resolve<IConfiguratorAdhoc>();
            rtAdhocConfig = _adhocConfigService.Read(false, false);
            rtConfiguratorAdhoc.SetAdhocConfigModel(rtAdhocConfig);
            currentView = rtConfiguratorAdhoc;
            ViewModel.AdhocConfigModel = rtConfiguratorAdhoc.ViewModel;
            ViewModel.AdhocConfigModel.RequestSave = RequestSaveAction;
        }
        else if (lcControlName.Equals(rtTrafficLightsName))
        {
            currentView = WpfContainerManager.Container.Resolve<IConfiguratorTrafficLights>();
        }
        else if (lcControlName.Equals(rtPerformanceName))
        {
            rtConfiguratorPerformance = WpfContainerManager.Container.Resolve<IConfiguratorPerformance>();
            rtConfiguratorPerformance.SetStarHelper(ViewModel.StarHelper);
            currentView = rtConfiguratorPerformance;
        }
        else if (lcControlName.Equals(rtXylonaExportName)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorXylonaExport>();
        else if (lcControlName.Equals(rtXylonaExportStylesName)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorXylonaStyles>();
        else if (lcControlName.Equals(rtXylonaExportStaticName)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorXylonaExportStatic>();
        else if (lcControlName.Equals(rtXylonaExportDynamicName)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorXylonaExportDynamic>();
        else if (lcControlName.Equals(rtXylonaExportInputName)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorXylonaExportInput>();
        else if (lcControlName.Equals(rtPrivateExcelName)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorPrivateExcel>();
        else if (lcControlName.Equals(rtGlobalExcelName)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorGlobalExcel>();
        else if (lcControlName.Equals(rtUserInfo))
        {
            rtConfiguratorUserInfo = WpfContainerManager.Container.Resolve<IConfiguratorUserInfo>();
            rtConfiguratorUserInfo.SetStarHelper(ViewModel.StarHelper);
            currentView = rtConfiguratorUserInfo;
        }
        else if (lcControlName.Equals(rtLoginName))
        {
            rtConfiguratorLogin = WpfContainerManager.Container.Resolve<IConfiguratorLogin>();
            currentView = rtConfiguratorLogin;
        }
        else if (lcControlName.Equals(rtSmtpMail))
        {
            rtConfiguratorMail = WpfContainerManager.Container.Resolve<IConfiguratorMail>();
            rtConfiguratorMail.SetStarHelper(ViewModel.StarHelper);
            currentView = rtConfiguratorMail;
        }
        else if (lcControlName.Equals(rtHomeviewName)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorHomeview>();
        else if (lcControlName.Equals(rtFontnames)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorFonts>();
        else if (lcControlName.Equals(rtAdhocStyle)) currentView = rtConfiguratorAdhocStyle = WpfContainerManager.Container.Resolve<IConfiguratorAdhocStyle>();
        else if (lcControlName.Equals(rtElementPreSettingsName))
        {
            // An Adhoc view is resolved here only to obtain its view model for
            // ViewModel.AdhocConfigModel; it replaces any earlier rtConfiguratorAdhoc. Saves from
            // this section are routed to PreSettingsSaveAction instead.
            rtConfiguratorAdhoc = WpfContainerManager.Container.Resolve<IConfiguratorAdhoc>();
            rtAdhocConfig = _adhocConfigService.Read(false, false);
            rtConfiguratorAdhoc.SetAdhocConfigModel(rtAdhocConfig);
            rtConfiguratorElementPreSettings = WpfContainerManager.Container.Resolve<IConfiguratorElementPreSettings>();
            rtConfiguratorElementPreSettings.SetStarHelper(ViewModel.DatabaseName, ViewModel.StarHelper);
            currentView = rtConfiguratorElementPreSettings;
            ViewModel.AdhocConfigModel = rtConfiguratorAdhoc.ViewModel;
            ViewModel.AdhocConfigModel.RequestSave = PreSettingsSaveAction;
        }
        else if (lcControlName.Equals(rtPdf)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorPdf>();
        else if (lcControlName.Equals(rtLoginConnections)) currentView = WpfContainerManager.Container.Resolve<IConfiguratorLoginConnections>();
        else if (lcControlName.Equals(rtExternalConnections))
        {
            _rtConfiguratorExternalExternalConnections = WpfContainerManager.Container.Resolve<IConfiguratorExternalConnections>();
            _rtConfiguratorExternalExternalConnections.SetStarHelper(ViewModel.StarHelper);

            currentView = _rtConfiguratorExternalExternalConnections;
        }

    }

    /// <summary>
    /// Takes the configuration from the current Adhoc view and writes it with the flag set to true.
    /// A non-empty return string from Write is logged. The user settings are then saved to file
    /// through IStarSettings.
    /// </summary>
    private async Task RequestSaveAction()
    {
        var lcAdhocConfigModelForSave = rtConfiguratorAdhoc.GetAdhocConfig();
        var lcRes = _adhocConfigService.Write(lcAdhocConfigModelForSave, true);
        if (!string.IsNullOrEmpty(lcRes)) Logger.Log(lcRes);

        var lcStarSettings = WpfContainerManager.Container.Resolve<IStarSettings>();
        lcStarSettings.SaveUserSettingsToFile();
    }

    /// <summary>
    /// Does nothing until the ElementPreSettings section has been opened. Otherwise it commits that
    /// view's data into ViewModel.AdhocConfigModel.ConfigModel and writes it with the flag set to
    /// false, logging any non-empty result.
    /// </summary>
    private async Task PreSettingsSaveAction()
    {
        if (rtConfiguratorElementPreSettings != null)
        {
            rtConfiguratorElementPreSettings.UpdateData(settings => { ViewModel.AdhocConfigModel.ConfigModel = settings; });
            var lcRes = _adhocConfigService.Write(ViewModel.AdhocConfigModel.ConfigModel, false);
            if (!string.IsNullOrEmpty(lcRes)) Logger.Log(lcRes);
        }
    }

    /// <summary>
    /// Commits the current view's StarGenSettings only when the dialog result is Ok; any other
    /// result leaves the view model unchanged. Views that edit AdhocConfigModel are not committed
    /// here.
    /// </summary>
    private void RequestUpdateStarGenSettings(DialogResult dialogResult)
    {
        if (dialogResult == DialogResult.Ok)
            if (ConfiguratorSettingsDetailsContent.Content is ISettingsView<StarGenSettings> view)
                view.UpdateData(settings => { ViewModel.StarGenSettings = settings; });
    }

    /// <summary>
    /// Closing is allowed when the current view is not a StarGenSettings view or when its own check
    /// passes.
    /// </summary>
    private bool CanCloseNotification()
    {
        return !(ConfiguratorSettingsDetailsContent.Content is ISettingsView<StarGenSettings> view) || view.CheckUpdateData();
    }

    /// <summary>
    /// Standard dispose pattern: managed cleanup runs here, and finalization is suppressed.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        if (rtDisposed)
            return;

        if (pmDisposing)
        {
            // Clears the tree's bindings to the view model before disposing the tree.
            rtHandle.Dispose();
            BindingOperations.ClearBinding(ConfiguratorTree, ItemsControl.ItemsSourceProperty);
            BindingOperations.ClearBinding(ConfiguratorTree, Syncfusion.Windows.Controls.Navigation.SfTreeNavigator.SelectedItemProperty);
            ConfiguratorTree.Dispose();
            // The current view is disposed if it implements IDisposable and is then detached from
            // the content area.
            if (ConfiguratorSettingsDetailsContent?.Content != null)
            {
                (ConfiguratorSettingsDetailsContent?.Content as IDisposable)?.Dispose();
                ConfiguratorSettingsDetailsContent.Content = null;
            }
        }

        rtDisposed = true;
    }
}
