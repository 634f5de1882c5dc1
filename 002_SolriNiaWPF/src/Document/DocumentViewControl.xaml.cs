/*
 * Hosts one document view in WPF: a toolbar, a toolbox and a result area whose content is either a
 * single ResultViewControl or a Grid of several. Services such as the WCF connector, the main page
 * and the panel calculation are resolved lazily from Unity containers on first read and cached in
 * fields. The calculation resolution pulls in the main page, which in turn pulls in the connector.
 * A dispatcher-run counter drives the busy indicator. The unsaved-changes flag feeds the toolbar
 * and the docked header, and the control width is pushed to the slicer button controls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Slicer;
using GalmeVo.WPF.CommonControls.Helpers;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using SolriNia.WPF.Theme;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Syncfusion.Windows.Tools.Controls;
using Unity;
using Unity.Resolution;

namespace SolriNia.WPF.Document {
    /// <summary>
    /// Interaction logic for DocumentViewControl.xaml
    /// </summary>
    public partial class DocumentViewControl : UserControl, IDisposable, IDocumentViewControl {
        private volatile bool _stopLoop;
        private AdhocPageMdiController rtAdhocPageMdiController;
        private Grid rtGridMultiView;
        private LanravanTheme rtLanravanTheme;
        public LanravanThemeItem rtLanravanThemeItem;
        private ThemesCompositeControl rtThemesCompositeControl;
        private IWcfConnector rtWcfConnector;
        private readonly IAdhocConfigService rtAdHocConfigService;
        private IStarObj multiStarObj;
        private AdhocObjectsBuilder _objBuilder;
        public ContentControl contentControl;
        private String guid;
        private IResultViewControl selectedResultViewControl;
        public IStarObj _currentStarObj;
        private List<string> preSettings;
        private bool usePreSettingsOnOpening;
        private bool rtDisposed;
        private IWcfServerFunctions wcfServerFunctions;
        public async Task SyncDrillDownFromRuntime(QueryHelper pmQueryHelper, IGraphObj pmGraphicObj,
            ITableObj pmTableObj, StarDimSubset starDimSubsetForDrillDownRow, StarDimSubset starDimSubsetForDrillDownCol,
            Boolean isRow, RecalcStarAllPower.ERecalcStarAllPower drillDownType) {
            ;
        }
        public bool IsInClosing { get; set; }
        public AllPowerResult SelectedAllPowerResult { get; set; }
        public AllPowerResult MasterAllPowerResult { get; set; }
        public string Caption { get; set; }
        /// <summary>
        /// The identifier is created on first read and then stays fixed for the life of the
        /// control, in the default hyphenated Guid text format.
        /// </summary>
        public string Guid {
            get {
                if (guid == null) {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }
        public string ActualInstanceId { get; set; }
        public IResultViewControl SelectedResultViewControl {
            get {
                return selectedResultViewControl;
            }
            set {
                selectedResultViewControl = value;
            }
        }
        public IResultViewControl GetSelectedResultViewControl() {
            return selectedResultViewControl;
        }
        public IWcfConnector WcfConnector {
            get {
                // Resolved once from StaticInstances.Container. QueryHelper reads the backing
                // field directly, so it sees null until this property has been read at least once.
                if (rtWcfConnector == null) {
                    rtWcfConnector = StaticInstances.Container.Resolve<IWcfConnector>();
                }
                return rtWcfConnector;
            }
        }
        public bool IsFromRuntime { get; set; }
        public bool? HasUltimateErrors { get; set; }
        public IDialogService DialogService { get; set; }

        private IDocPanelCalculation _usedDocPanelCalculation;
        public IDocPanelCalculation UsedDocPanelCalculation {
            get {
                if (_usedDocPanelCalculation == null) {
                    // Uses WcfStaticInstances.Container, not StaticInstances.Container, and
                    // injects this control plus the main page's WcfServerFunctions. Reading
                    // StarMainPageDocPanel here may itself trigger resolution of the main page
                    // first.
                    _usedDocPanelCalculation = WcfStaticInstances.Container.Resolve<IDocPanelCalculation>(
                        new ParameterOverride(
                            typeof(IWcfServerFunctions),
                            StarMainPageDocPanel.WcfServerFunctions
                        ),
                        new ParameterOverride(
                            typeof(IDocumentViewControl),
                            this
                        )
                    );
                }
                return _usedDocPanelCalculation;
            }
            set {
                // Assigning null makes the next read resolve a fresh instance.
                _usedDocPanelCalculation = value;
            }
        }

        /// <summary>
        /// Sets the selected result and its instance id together. GetResultView compares graphic
        /// instance ids against ActualInstanceId.
        /// </summary>
        public void SetSelectedAllPowerResult(AllPowerResult pmAllPowerResult, string pmActInstanceId) {
            SelectedAllPowerResult = pmAllPowerResult;
            ActualInstanceId = pmActInstanceId;
        }

        private object resultContentControl => this.CtlResult.Content;

        object IDocumentViewControl.ResultContentControl {
            get => resultContentControl;
            set {
                Logger.LogDebug("ResultContentControl set value");
                // Replacing the content switches between single-result and grid layouts, which
                // changes how ResultView, GetResultView and the size handler behave.
                this.CtlResult.Content = value;
            }
        }
        object IDocumentViewControl.ToolBoxContentControl {
            get => this.CtlToolBox;
            // The cast throws InvalidCastException for any non-null value that is not a
            // ContentControl.
            set => this.CtlToolBox = (ContentControl)value;
        }

        private IStarMainPage _starMainPage;
        public IStarMainPage StarMainPageDocPanel {
            get {
                if (_starMainPage == null) {
                    // The container itself and the lazily resolved WcfConnector are passed as
                    // constructor overrides. The second constructor presets _starMainPage, so this
                    // resolution is skipped there.
                    _starMainPage = StaticInstances.Container.Resolve<IStarMainPage>(
                        new ParameterOverride(
                            typeof(IUnityContainer),
                            StaticInstances.Container
                        ),
                        new ParameterOverride(
                            typeof(WcfConnector),
                            WcfConnector
                        )
                    );
                }
                return _starMainPage;
            }
        }
        public List<ISingleDocPanelAndStarObj> SingleDocPanelAndStarObjList = new List<ISingleDocPanelAndStarObj>();

        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        private IDispatcherHelper _dispatcher;

        /// <summary>
        /// Services are resolved before InitializeComponent. allowSave is never assigned here and
        /// stays false, so CanSave is false for instances built this way.
        /// </summary>
        public DocumentViewControl() {
            Logger.LogDebug("DocumentViewControl contructor");
            DialogService = StaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            InitializeComponent();
            SlicerButtonsViewControls = new List<SlicerButtonsViewControl>();
            // The object builder gets no main page in this constructor.
            _objBuilder = new AdhocObjectsBuilder(null);
            this.SizeChanged += DocumentViewControl_SizeChanged;
            rtAdHocConfigService = StaticInstances.Container.Resolve<IAdhocConfigService>();
        }

        public List<SlicerButtonsViewControl> SlicerButtonsViewControls { get; set; }

        private int slicerWidth = 0;
        /// <summary>
        /// Skips all work while the result area is a Grid with children, so the multi-view layout
        /// keeps its slicer widths.
        /// </summary>
        private void DocumentViewControl_SizeChanged(object sender, SizeChangedEventArgs e) {
            var grid = this.CtlResult.Content as Grid;
            if (grid != null && grid.Children.Count > 0) {
                return;
            }

            // The width is truncated to an int: a new width of 812.6 is stored as 812 and reused
            // later by SetSlicerWidth.
            slicerWidth = (int)e.NewSize.Width;
            if (SlicerButtonsViewControls.Count > 0) {
                // Only the first slicer control follows the resize. Its item width also follows
                // when it is vertical and stretched.
                SlicerButtonsViewControls[0]?.SetWidth(slicerWidth);
                if (SlicerButtonsViewControls[0].rtIsVertical && SlicerButtonsViewControls[0].rtVerticalStretch) {
                    SlicerButtonsViewControls[0]?.SetItemWidth(slicerWidth);
                }
            }
            Logger.LogDebug("DocumentViewControl_SizeChanged");
        }

        /// <summary>
        /// Acts only for adhoc documents. The default -1 reapplies the last stored width: after a
        /// resize to 812, SetSlicerWidth() gives every slicer control 812.
        /// </summary>
        public void SetSlicerWidth(int width = -1) {
            if (IsAdhoc) {
                if (width != -1) {
                    slicerWidth = width;
                }
                foreach (var slicerButtonsViewControl in SlicerButtonsViewControls) {
                    slicerButtonsViewControl?.SetWidth(slicerWidth);
                    if (slicerButtonsViewControl.rtIsVertical && slicerButtonsViewControl.rtVerticalStretch) {
                        slicerButtonsViewControl?.SetItemWidth(slicerWidth);
                    }
                }
            }
        }

        public DocumentViewControl(IStarMainPage pmStarMainPage, bool pmAllowSave = true) {
            Logger.LogDebug("DocumentViewControl contructor with pmStarMainPage");
            _starMainPage = pmStarMainPage;
            // Assigned before the toolbar is touched, because the BtnSave state computed below
            // reads CanSave.
            allowSave = pmAllowSave;
            DialogService = StaticInstances.Container.Resolve<IDialogService>();
            _dispatcher = StaticInstances.Container.Resolve<IDispatcherHelper>();
            InitializeComponent();
            SlicerButtonsViewControls = new List<SlicerButtonsViewControl>();
            _objBuilder = new AdhocObjectsBuilder(_starMainPage);
            ToolBar.BtnSave.IsEnabled = CanSave;
            // Visibility.Hidden keeps the buttons' layout space while hiding them, so the toolbar
            // does not reflow.
            if (GeneralControlsHelper.DocumentViewedFromRuntime || NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner) {
                ToolBar.BtnGraphic.Visibility = ToolBar.BtnTable.Visibility = Visibility.Hidden;
            }
            this.SizeChanged += DocumentViewControl_SizeChanged;
            rtAdHocConfigService = StaticInstances.Container.Resolve<IAdhocConfigService>();
        }

        public CancellationToken Token => _cts.Token;
        private CancellationTokenSource _cts = new CancellationTokenSource();

        private int busyCounter;
        /// <summary>
        /// Reads the indicator itself rather than the counter.
        /// </summary>
        public bool IsBusy {
            get {
                return DocumentBusyIndicator.IsBusy;
            }
            set {
                // Counter-based so nested operations overlap safely only if callers pair each true
                // with a false. For example, true, true, false leaves the counter at 1 and the
                // indicator busy.
                _dispatcher.Run(
                    () => {
                        busyCounter += value ? 1 : -1;
                        DocumentBusyIndicator.IsBusy = busyCounter > 0;
                    }
                );
            }
        }
        private string _documentName;
        /// <summary>
        /// When a theme item is attached, its caption wins. Writes are ignored until the item is
        /// removed, and _documentName only serves documents without a theme item.
        /// </summary>
        public string DocumentName {
            get {
                if (rtLanravanThemeItem != null)

                    return rtLanravanThemeItem.Caption;
                else
                    return _documentName;
            }
            set {
                if (rtLanravanThemeItem == null) {
                    _documentName = value;
                }
            }
        }

        public bool Hidden { get; private set; }
        public bool IsAdhoc { get; set; }

        public LanravanTheme LanravanTheme {
            get {
                return rtLanravanTheme;
            }
        }

        public LanravanThemeItem LanravanThemeItem {
            get {
                return rtLanravanThemeItem;
            }
        }

        public ELanravanThemeItemType LanravanThemeItemType {
            get {
                // Throws NullReferenceException when no theme item is attached.
                return rtLanravanThemeItem.Type;
            }
        }

        private bool allowSave;
        /// <summary>
        /// Builds a new helper on every read. The `as` cast yields null when the connector is not
        /// the concrete WcfConnector.
        /// </summary>
        public QueryHelper QueryHelper => new QueryHelper(rtWcfConnector as WcfConnector, this);

        public IResultViewControl GetResultView(string resourceId) {
            // In single-result layout that control is returned whatever resourceId is passed.
            if (this.CtlResult.Content is ResultViewControl) {
                return ResultView;
            }
            var grid = this.CtlResult.Content as Grid;
            if (grid != null && grid.Children.Count > 0) {
                foreach (var child in grid.Children) {
                    // In grid layout only result controls showing a graphic are candidates. Table
                    // results are never returned from here.
                    if (child is ResultViewControl && (child as ResultViewControl).ContentViewControl is GraphicViewControl) {
                        GraphicViewControl gr = (child as ResultViewControl).ContentViewControl as GraphicViewControl;
                        // A non-empty resourceId switches matching to ResourceId alone.
                        // Non-matching children are skipped without ever checking the instance id.
                        if (!string.IsNullOrEmpty(resourceId)) {
                            if (gr?.ResourceId.Equals(resourceId) == true) {
                                return (child as ResultViewControl);
                            } else {
                                continue;
                            }
                        }
                        // Without a resourceId, the match is on ActualInstanceId as set by
                        // SetSelectedAllPowerResult. Null for no match or an empty grid.
                        if (string.Equals(gr?.InstanceID, ActualInstanceId)) {
                            return (child as ResultViewControl);
                        }
                    }
                }
            }
            return null;
        }

        public ResultViewControl ResultView {
            get {
                ResultViewControl ret = this.CtlResult.Content as ResultViewControl;
                if (ret != null) {
                    return ret;
                }
                var grid = this.CtlResult.Content as Grid;
                if (grid != null && grid.Children.Count > 0) {
                    // Falls back to the first grid child only. Later children are not searched.
                    var resCtrl = grid.Children[0] as ResultViewControl;
                    if (resCtrl != null) {
                        return resCtrl;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Saving needs allowSave, and it is blocked in runtime viewing unless the document was
        /// launched from the dashboard designer.
        /// </summary>
        public bool CanSave => allowSave && (!GeneralControlsHelper.DocumentViewedFromRuntime || NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner);

        public DocumentToolBar ToolBar => CtlToolBar;
        public ContentControl ToolBox => CtlToolBox;
        public IDocumentToolBar ToolBarI => ToolBar;

        public Boolean UnsavedChangesSendData { get; set; }
        public Boolean UnsavedChangesTableDef { get; set; }
        public Boolean UnsavedChangesMultiDocDef { get; set; }

        private bool unsavedChanges;
        public bool UnsavedChanges {
            get {
                return unsavedChanges;
            }
            set {
                // Assigning the same value does nothing, so the header is not reset repeatedly.
                if (unsavedChanges != value) {
                    unsavedChanges = value;
                    if (IsAdhoc) {
                        this.CtlToolBar.UnsavedChanges = value;
                        if (unsavedChanges) {
                            // Only adhoc documents show the marker. A Caption of "Sales" becomes
                            // the header "Sales *", and clearing the flag restores "Sales".
                            DockingManager.SetHeader(this.contentControl, Caption + " *");
                        } else {
                            DockingManager.SetHeader(this.contentControl, Caption);
                        }
                    }
                }
            }
        }

        public bool CanClose(double pmHorizontalOffset) {
            // Full-screen mode always blocks closing.
            if (CtlToolBar.IsFullScreenChecked) {
                return false;
            }
            // A hidden toolbar allows closing without prompting. Otherwise the popup result
            // decides: the control may close when the popup reports no pending unsaved changes.
            bool ret = this.ToolBar.Visibility == Visibility.Hidden || !this.CtlToolBar.UnsavedChangesInfoWithPopup(pmHorizontalOffset);
            if (ret) {
                // Hidden is set only when closing is allowed and is never cleared in this class.
                Hidden = true;
            }
            return ret;
        }
        /// <summary>
        /// Checks without any popup and leaves Hidden untouched. It reads the toolbar's own flag,
        /// not the unsavedChanges field.
        /// </summary>
        public bool CanClose() {
            return this.ToolBar.Visibility == Visibility.Hidden || !this.CtlToolBar.UnsavedChanges;
        }

        public void Localize() {
            this.CtlToolBar.Localize();
            // Only a single result view is localized. Result controls inside a grid layout are not
            // reached here.
            var ctrl = this.CtlResult.Content as ResultViewControl;
            if (ctrl != null) {
                ctrl.Localize();
            }
        }

        /// <summary>
        /// Case-insensitive ordinal comparison, so "Sales" and "SALES" count as the same caption.
        /// An empty list yields false.
        /// </summary>
        private bool CaptionExist(string newCaption, List<LanravanThemeItem> listLanravanThemeItems) {
            foreach (LanravanThemeItem lanravanThemeItem in listLanravanThemeItems) {
                if (lanravanThemeItem.Caption.Equals(newCaption, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }
    }
}
