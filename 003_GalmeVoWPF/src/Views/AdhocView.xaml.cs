/*
 * Hosts a docking layout with a themes and documents panel, a document area run by an MDI
 * controller, two command bars and controls for the logging level and log file. The constructor
 * resolves the dialog, dispatcher and config services, hooks shutdown, and shows a banner when any
 * log level is enabled. The Loaded handler builds everything else in order: connector, themes
 * panel, MDI controller, optional background image tab, panel init, dock state, saved documents
 * and finally the requested item. View-model events then drive the document limit, panel
 * appearance and a server recalculation for the active document. Panel width, dock side and dock
 * state are written back to the config service, and teardown goes through Dispose, guarded by
 * rtDisposed.
 */
namespace GalmeVo.WPF.Views
{
   using BelveRio.Models;
   using System;
   using System.ComponentModel;
   using System.Diagnostics;
   using System.IO;
   using System.Linq;
   using System.Runtime.InteropServices;
   using System.Threading.Tasks;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Media;
   using System.Windows.Media.Imaging;
   using System.Windows.Shapes;
   using Log4NetUtils = BelveRio.Helpers.Log4NetUtils;
   using NavigationTemporaryHelper = BelveRio.Helpers.NavigationTemporaryHelper;
   using AdhocStaticInstances = SolriNia.WPF.Helpers.StaticInstances;
   using Path = System.IO.Path;

   using Microsoft.Win32.SafeHandles;

   using GalmeVo.WPF.Localization;
   using GalmeVo.WPF.Presentation.Helpers;
   using GalmeVo.WPF.StaticHelpers;
   using GalmeVo.WPF.ViewModels;
   using GalmeVo.WPF.Wiring;

   using SolriNia.WPF.Helpers;
   using SolriNia.WPF.AdHocStatusBar;
   using SolriNia.WPF.Document;
   using SolriNia.WPF.Theme;

   using BelveRio.CommonControls;
   using BelveRio.Infrastructure;
   using BelveRio.Models;

   using VelnoNia;
   using VelnoNia.CtrlInterfaces;

   using PrinoVia.Helpers;

   using CalvoVia.AllPower;
   using CalvoVia.Controls.Graph;
   using CalvoVia.Controls.Table;
   using CalvoVia.Controls.Map;
   using CalvoVia.Project;
   using CalvoVia.Server;
   using CalvoVia.Themes;

   using Syncfusion.Windows.Tools.Controls;

   using Unity;

   using UserControl = System.Windows.Controls.UserControl;
   using ComboBox = System.Windows.Controls.ComboBox;
   using Button = System.Windows.Controls.Button;
   using ContentControl = System.Windows.Controls.ContentControl;
   using Microsoft.Win32;
   using VelnoNia.PresInterfaces;

   /// <summary>
   /// Interaction logic for AdhocView.xaml
   /// </summary>
   public partial class AdhocView : UserControl, IAdhocView, IDisposable
   {
      /// <summary>
      /// Null until AdhocWindowLoaded creates it, and set back to null by Dispose.
      /// </summary>
      public ThemesPanel ThemesPanel;
      private readonly IDialogService _dialogService;
      private readonly IDispatcherHelper _dispatcherHelper;
      /// <summary>
      /// Only the connector is resolved from this container; the other services come from
      /// AdhocStaticInstances.Container in the constructor.
      /// </summary>
      private IUnityContainer _container = WpfContainerManager.Container;
      /// <summary>
      /// Created in AdhocWindowLoaded; UnsavedDocuments, ActivateUnsavedDocuments and
      /// ActiveDocumentChangedInUltimateDesigner call it without a null check, so they rely on the
      /// view having loaded.
      /// </summary>
      private AdhocPageMdiController rtAdhocPageMdiController;

      /// <summary>
      /// Resolved in AdhocWindowLoaded; the unload, shutdown and Dispose paths call it directly.
      /// </summary>
      private IWcfConnector rtWcfConnector;
      /// <summary>
      /// Disposed together with the view in Dispose(true).
      /// </summary>
      private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
      private readonly IAdhocConfigService _adhocConfigService;
      /// <summary>
      /// Set to true by SetValues4DockingManager and to false when the panel is auto-hidden for
      /// OnlyObjectsIn; the unload and shutdown handlers persist the dock side only while it is
      /// true.
      /// </summary>
      private bool doSaveDockSide;

      /// <summary>
      /// Set at the end of Dispose(bool); both the shutdown handler and Dispose check it so the
      /// teardown runs once.
      /// </summary>
      private bool rtDisposed = false;

      /// <summary>
      /// Backing field for the lazily created Guid property.
      /// </summary>
      private string guid;

      /// <summary>
      /// The level checks against this logger drive both the warning banner and the log level combo
      /// box.
      /// </summary>
      private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(App));
      /// <summary>
      /// Wires the Loaded and Unloaded handlers, sets the panel header and resolves the services;
      /// the view's heavy setup waits for Loaded, when the DataContext and template parts are
      /// available.
      /// </summary>
      public AdhocView()
      {
         this.InitializeComponent();

         this.Loaded += this.AdhocWindowLoaded;
         this.Unloaded += this.AdhocView_Unloaded;

         DockingManager.SetHeader(CtlThemes, string.Format("{0} & {1}", "Themes".GetLocalized(), "Documents".GetLocalized()));
         this._dialogService = AdhocStaticInstances.Container.Resolve<IDialogService>();
         this._dispatcherHelper = AdhocStaticInstances.Container.Resolve<IDispatcherHelper>();
         this._adhocConfigService = AdhocStaticInstances.Container.Resolve<IAdhocConfigService>();
         if (this._dispatcherHelper != null)
         {
            // Removing before adding leaves exactly one subscription even if the handler was
            // attached already.
            this._dispatcherHelper.ShuttingDown -= this._dispatcherHelper_ShuttingDown;
            this._dispatcherHelper.ShuttingDown += this._dispatcherHelper_ShuttingDown;
         }

         // Example: with WARN enabled but INFO not, this returns "WARN", InitLogLevel selects
         // index 2 and the banner reports the WARN level; with nothing enabled the string is empty
         // and the banner stays hidden.
         string currentLevel = GetCurrentLogLevel();

         if (!string.IsNullOrEmpty(currentLevel))
         {
            InitLogLevel();
            ShowErrorText(string.Format($"'{currentLevel}' log is enabled and can decrease runtime performance."));
         }
      }

      /// <summary>
      /// Makes the logging banner visible with the given text; aboutLnk_Click collapses it again
      /// once no level is enabled.
      /// </summary>
      private void ShowErrorText(string textIn)
      {
         this.borderLoggingInfo.Visibility = Visibility.Visible;
         this.tbErrorText.Text = textIn;
      }

      /// <summary>
      /// Checks from the most verbose level down, so the first enabled level wins; an empty string
      /// means no level is enabled.
      /// </summary>
      private string GetCurrentLogLevel()
      {
         if (log.IsDebugEnabled)
            return "DEBUG";
         if (log.IsInfoEnabled)
            return "INFO";
         if (log.IsWarnEnabled)
            return "WARN";
         if (log.IsErrorEnabled)
            return "ERROR";
         if (log.IsFatalEnabled)
            return "FATAL";
         return "";
      }

      /// <summary>
      /// Uses the same order as GetCurrentLogLevel, and the numbers match the combo box indexes set
      /// in InitLogLevel; -1 for no level clears the selection when used as SelectedIndex.
      /// </summary>
      private int GetCurrentLogLevelInt()
      {
         if (log.IsDebugEnabled)
            return 0;
         if (log.IsInfoEnabled)
            return 1;
         if (log.IsWarnEnabled)
            return 2;
         if (log.IsErrorEnabled)
            return 3;
         if (log.IsFatalEnabled)
            return 4;
         return -1;
      }

      /// <summary>
      /// Persists the dock side only after SetValues4DockingManager has run, then clears the
      /// connector's extended user infos; unloading does not dispose the view.
      /// </summary>
      private void AdhocView_Unloaded(object sender, RoutedEventArgs e)
      {
         if (this.doSaveDockSide)
         {
            this.SaveDockSide();
         }
         this.rtWcfConnector.ClearExtendedUserInfos();
      }

      /// <summary>
      /// Unsubscribes first so a repeated shutdown notification does not run this teardown again.
      /// </summary>
      private void _dispatcherHelper_ShuttingDown(object sender, EventArgs e)
      {
         Logger.LogDebug("START _dispatcherHelper_ShuttingDown");
         this._dispatcherHelper.ShuttingDown -= this._dispatcherHelper_ShuttingDown;
         if (this.doSaveDockSide)
         {
            this.SaveDockSide();
         }
         // The guard avoids clearing the user infos and disposing a second time.
         if (!this.rtDisposed)
         {
            this.rtWcfConnector.ClearExtendedUserInfos();
            this.Dispose();
         }
         Logger.LogDebug("END _dispatcherHelper_ShuttingDown");
      }

      /// <summary>
      /// Reads the count from the MDI controller, so it is only valid after AdhocWindowLoaded.
      /// </summary>
      private int UnsavedDocuments
      {
         get
         {
            return this.rtAdhocPageMdiController.UnsavedDocuments;
         }
      }

      /// <summary>
      /// Casts the DataContext; it is null while no DataContext is set and the cast throws if the
      /// DataContext is of another type.
      /// </summary>
      public AdhocViewModel ViewModel
      {
         get
         {
            return (AdhocViewModel)this.DataContext;
         }
      }

      /// <summary>
      /// Asks the panel for themes filtered by the control's resource id and shows the first theme
      /// item whose ResourceID matches; when launched from the dashboard designer no result is
      /// passed, otherwise the control's current result is reused. With no match, a control that
      /// still carries a result is opened as an ad hoc document. A false return tells
      /// InitLanravanControl to fall back to the resource caption.
      /// </summary>
      public async Task<bool> InitWithGivenItem(IViewControl viewControl)
      {

         var themes = await this.ThemesPanel.GetLanravanThemesList(false, "", viewControl.ResourceId);

         foreach (var theme in themes)
         {
            foreach (var themeItem in theme.ThemeItems)
            {
               if (themeItem.ResourceID == viewControl.ResourceId)
               {
                  this.ThemesPanel?.ShowThemeAndItem(theme.Caption, viewControl.ResourceId, true, NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner ? null : viewControl.ActualAllPowerResult);
                  return true;
               }
            }
         }

         if (viewControl.ActualAllPowerResult != null)
         {
            this.ThemesPanel?.ShowAdhocDocument(viewControl, viewControl.ResourceId, true, viewControl.ActualAllPowerResult);
            return true;
         }
         return false;
      }

      /// <summary>
      /// Matches captions case-insensitively through ToUpperInvariant, so "Sales" matches "SALES",
      /// and stops at the first match; when nothing matches the method does nothing.
      /// </summary>
      public async Task InitWithGivenResourceCaption(string resurceCaption)
      {
         var themes = await this.ThemesPanel.GetLanravanThemesList(true, resurceCaption);

         foreach (var theme in themes)
         {
            foreach (var themeItem in theme.ThemeItems)
            {
               if (themeItem.Caption.ToUpperInvariant() == resurceCaption.ToUpperInvariant())
               {
                  // A public theme is not listed while public themes are hidden, so it is added
                  // and the panel refreshed before the item is shown.
                  if (theme.IsPublic && this.ViewModel.ShowPublicThemes.Equals(false))
                  {
                     this.ThemesPanel.AddTheme(theme, resurceCaption);
                     await this.ThemesPanel.RefreshThemes(true, string.Empty, string.Empty, false);
                  }

                  var newCaption = themeItem.Caption;

                  this.ThemesPanel?.ShowThemeAndItem(theme.Caption, newCaption, true);

                  return;
               }
            }
         }
      }

      /// <summary>
      /// Forwards to the MDI controller, which must exist, so this needs a loaded view.
      /// </summary>
      private void ActivateUnsavedDocuments()
      {
         this.rtAdhocPageMdiController.ActivateUnsavedDocuments();
      }

      /// <summary>
      /// The setup order matters: the MDI controller must exist before the panel's Init receives
      /// it, and saved documents open before the requested item so InitLanravanControl can select
      /// it among them. Each Token check lets a cancellation end the setup between steps.
      /// </summary>
      private async void AdhocWindowLoaded(object pmSender, RoutedEventArgs pmE)
      {
         bool forceOpenDocs = false;

         // The reconnect flag is consumed here, so only the first load after a reconnect forces
         // saved documents open.
         if (NetworkHelpers.ReconnectedRDP)
         {
            NetworkHelpers.ReconnectedRDP = false;
            forceOpenDocs = true;
         }

         this.rtWcfConnector = this._container.Resolve<IWcfConnector>();

         // The panel is created before Localize and before its colors are read for the docking
         // manager headers.
         this.ThemesPanel = new ThemesPanel();
         this.ThemesPanel.Init();
         this.Localize();

         this.CtlThemes.Content = this.ThemesPanel;

         this.CtlDockingManager.SelectedHeaderBackground = this.CtlDockingManager.HeaderBackground = ThemesPanel.ThemePanelBackground;
         this.CtlDockingManager.HeaderForeground = ThemesPanel.ThemePanelForeground;
         this.CtlDockingManager.HeaderForegroundSelected = ThemesPanel.ThemePanelForeground;
         this.CtlDockingManager.Background = ThemesPanel.DockingManagerBackground;

         // Read once and used both for the document limit and, later, for the dock state.
         var configModel = this._adhocConfigService.Read();
         
         // Loaded can be raised again when the view re-enters the visual tree; removing each
         // handler before adding keeps one subscription per event.
         this.ViewModel.MaxDocsSettingsChanged -= this.ViewModelOnMaxDocsSettingsChanged;
         this.ViewModel.MaxDocsSettingsChanged += this.ViewModelOnMaxDocsSettingsChanged;

         this.ViewModel.ActiveDocumentchangedInUltimateDesigner -= ActiveDocumentChangedInUltimateDesigner;
         this.ViewModel.ActiveDocumentchangedInUltimateDesigner += ActiveDocumentChangedInUltimateDesigner;
         
         this.ViewModel.ThemesPanelSettingsChanged -= ViewModelThemePanelSettingsChanged;
         this.ViewModel.ThemesPanelSettingsChanged += ViewModelThemePanelSettingsChanged;

         // A fresh token source on every load, so a cancellation from an earlier load does not
         // stop this one.
         this.ViewModel.CancellationTokenSource = new System.Threading.CancellationTokenSource();

         if (this.ViewModel.Token.IsCancellationRequested)
            return;

         //If DocumentViewedFromRuntime is TRUE, by default we use CloseUnsavedDocumentsBehaviour=TRUE. 
         //We will not override this value if ViewModel.OnlyObjectsIn is false.
         //If DocumentViewedFromRuntime is FALSE CloseUnsavedDocumentsBehaviour=TRUE
         var closeUnsavedDocumentsBehaviour = !NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner && this.ViewModel.DocumentViewedFromRuntime && this.ViewModel.OnlyObjectsIn.HasValue ? !this.ViewModel.OnlyObjectsIn.Value : true;

         if (this.ViewModel.Token.IsCancellationRequested)
            return;

         // Without a config model the controller allows one document; the two callbacks keep the
         // panel selection in step with the tabs.
         this.rtAdhocPageMdiController = new AdhocPageMdiController(this.CtlDockingManager, this.DocumentTabClosed, this.NewDocumentActivated, this, this.CtlCommandBar, this.CtlCommandBarBottom, configModel?.MaxDocs ?? 1, closeUnsavedDocumentsBehaviour);
         this.ViewModel.AdhocPageMdiController = this.rtAdhocPageMdiController;

         // Add background image
         if (this.rtWcfConnector.StarGenSettings.BackgroundImage is not null)
         {
            // Converting from byte array to BitmapSource
            BitmapSource bitmapSource = null;
            try
            {
               // The settings hold the image as bytes; a conversion failure leaves bitmapSource
               // null.
               bitmapSource = BitmapImageHelper.ByteArrayToBitmapSource(this.rtWcfConnector.StarGenSettings.BackgroundImage);
            }
            catch (Exception ex)
            {
               // An unreadable background image is logged and no image tab is added.
               Logger.Log(ex);
            }

            // Uniform keeps the image's aspect ratio inside the tab.
            ImageBrush imageBrush = new ImageBrush
            {
               ImageSource = bitmapSource,
               Stretch = Stretch.Uniform
            };

            Rectangle conrectangle = new Rectangle
            {
               Fill = imageBrush,
               HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
               VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
            };

            RenderOptions.SetBitmapScalingMode(conrectangle, BitmapScalingMode.HighQuality);
            RenderOptions.SetEdgeMode(conrectangle, EdgeMode.Aliased);

            Border border = new Border
            {
               HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
               VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
               Child = conrectangle,
               Margin = new System.Windows.Thickness(0),
            };
            ContentControl ctlImage = new ContentControl() { Name = "CtlImage", Content = border };

            // The tab is added only when a bitmap was produced; the header and docking settings
            // below are set on the control either way.
            if (bitmapSource is not null)
               CtlDockingManager.Children.Add(ctlImage);
            // The image tab is fixed as a document: it cannot be closed, auto-hidden, floated or
            // docked, and its close menu items are hidden.
            DockingManager.SetHeader(ctlImage, this.rtWcfConnector?.StarGenSettings?.BackgroundImageTabCaption);
            DockingManager.SetState(ctlImage, DockState.Document);
            DockingManager.SetCanClose(ctlImage, false);
            DockingManager.SetCanAutoHide(ctlImage, false);
            DockingManager.SetCollapseDefaultContextMenuItemsInDocumentTab(ctlImage, true);
            DockingManager.SetShowCloseMenuItem(ctlImage, false);
            DockingManager.SetShowCloseMenuItem(ctlImage, false);
            DockingManager.SetShowCloseAllButThisMenuItem(ctlImage, false);
            DockingManager.SetShowCloseAllMenuItem(ctlImage, false);

            DockingManager.SetCanFloat(ctlImage, false);
            DockingManager.SetCanDock(ctlImage, false);
         }

         if (this.ViewModel.Token.IsCancellationRequested)
            return;

         // Passes the view model's filters to the panel before its Init call.
         this.ThemesPanel.ShowPublicThemes = this.ViewModel.ShowPublicThemes;
         this.ThemesPanel.OnlyObjectsIn = this.ViewModel.OnlyObjectsIn;
         // The panel needs the concrete connector type, so a different IWcfConnector
         // implementation makes this cast throw.
         await this.ThemesPanel.Init((PrinoVia.WcfConnector)this.rtWcfConnector, this.rtAdhocPageMdiController);
         this.UpdateLayout();
         this.SetDockState(configModel);
         // Both sides are plain bools, so | gives the same result as ||: saved documents open when
         // not viewed from runtime, or after an RDP reconnect.
         if (!this.ViewModel.DocumentViewedFromRuntime | forceOpenDocs)
         {
            await this.ThemesPanel.OpenSavedDocs(forceOpenDocs);
         }
         // The command bars take the panel's colors only after the panel has been initialized.
         this.CtlCommandBar.InitThemes(this.ThemesPanel.ThemesCompositeControl, ThemesPanel.ThemePanelBackground, ThemesPanel.ThemePanelForeground);
         this.CtlCommandBarBottom.SetColors(ThemesPanel.ThemePanelBackground, ThemesPanel.ThemePanelForeground);

         if (this.ViewModel.Token.IsCancellationRequested)
            return;

         // Opens the requested item last, after saved documents are in place.
         await this.InitLanravanControl();

         if (this.ViewModel != null)
         {
            if (this.ViewModel.Token.IsCancellationRequested)
               return;
            
            Style Styles1;
            // FindResource throws if no resource with this key is found, so the view's resources
            // must define it.
            Styles1 = FindResource("custom") as Style;
            this.CtlDockingManager.DockWindowContextMenuItemStyle = Styles1;
            this.CtlDockingManager.CollapseDefaultContextMenuItems = true;

            if (this.ViewModel.Token.IsCancellationRequested)
               return;
         }
      }

      /// <summary>
      /// Four cases: from runtime with OnlyObjectsIn false or a designer launch, the panel is shown
      /// and the saved config applied; from runtime with OnlyObjectsIn true, the panel is
      /// auto-hidden and the dock side is not saved; from runtime with OnlyObjectsIn null and no
      /// designer launch, nothing changes; not from runtime, the config is applied.
      /// </summary>
      private void SetDockState(AdhocConfigModel configModel)
      {
         if (this.ViewModel.DocumentViewedFromRuntime)
         {
            if ((this.ViewModel.OnlyObjectsIn.HasValue && !this.ViewModel.OnlyObjectsIn.Value) || NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner)
            {
               this.CtlThemes.IsEnabled = true;
               this.CtlThemes.Visibility = Visibility.Visible;
               this.SetValues4DockingManager(configModel);
            }
            else if (this.ViewModel.OnlyObjectsIn.HasValue)
            {
               if (this.ViewModel.OnlyObjectsIn.Value)
               {
                  DockingManager.SetState(this.CtlThemes, DockState.AutoHidden);
                  this.doSaveDockSide = false;
               }
            }
         }

         else
         {
            this.SetValues4DockingManager(configModel);
         }
      }

      /// <summary>
      /// Widths below 150 are replaced by 300, so 120 becomes 300 while 150 is kept; the docked
      /// width is capped at 1000. The stored int is parsed through its string, and Enum.TryParse
      /// accepts any numeric string, even one that names no member.
      /// </summary>
      private void SetValues4DockingManager(AdhocConfigModel configModel)
      {
         if (configModel.Width < 150)
            configModel.Width = 300;

         DockingManager.SetDesiredWidthInDockedMode(this.CtlThemes, configModel.Width);
         DockingManager.SetDesiredMaxWidthInDockedMode(this.CtlThemes, 1000);
         // The state before the change decides whether the panel has to be put back into the
         // manager.
         DockState prev = DockingManager.GetState(this.CtlThemes);
         if(Enum.TryParse(configModel.DockState.ToString(), out DockState dock))
         {
            // no hidden states
            if (dock == DockState.Hidden)
               DockingManager.SetState(this.CtlThemes, DockState.Dock);
            else
               DockingManager.SetState(this.CtlThemes, dock);
         }
         else
            DockingManager.SetState(this.CtlThemes, DockState.Dock);

         // A panel that was hidden is added to the manager's children again when the new state is
         // visible.
         if (prev == DockState.Hidden && dock != DockState.Hidden && CtlThemes != null)
            this.CtlDockingManager.Children.Add(this.CtlThemes);

         // An unparsable stored side falls back to docking on the left.
         if (Enum.TryParse(configModel.DockSide.ToString(), out DockSide side))
            DockingManager.SetSideInDockedMode(this.CtlThemes, side);
         else
            DockingManager.SetSideInDockedMode(this.CtlThemes, DockSide.Left);

         // Once attached, width and dock state changes are written back to the config service.
         this.CtlThemes.SizeChanged += this.CtlThemes_SizeChanged;
         this.CtlDockingManager.DockStateChanged += this.RtDockingManager_DockStateChanged;
         this.doSaveDockSide = true;
      }

      /// <summary>
      /// Tries the view model's control first and falls back to the resource name only when that
      /// did not show anything.
      /// </summary>
      public async Task InitLanravanControl()
      {
         bool initWithGivenItemSuccessful = false;
         if (this.ViewModel.LanravanControl != null)
         {
            initWithGivenItemSuccessful = await this.InitWithGivenItem(this.ViewModel.LanravanControl);
         }
         if (initWithGivenItemSuccessful)
            return;

         if(!string.IsNullOrWhiteSpace(this.ViewModel.ResourceName))
            await this.InitWithGivenResourceCaption(this.ViewModel.ResourceName);
      }

      /// <summary>
      /// Closing a tab clears the panel selection so it no longer points to the closed document.
      /// </summary>
      private void DocumentTabClosed(object pmSender, CloseTabEventArgs pmArgs)
      {
         this.ThemesPanel?.ClearSelection();
      }

      private void Localize()
      {
         this.ThemesPanel?.Localize();
      }

      /// <summary>
      /// Keeps the panel's selection in step with the activated tab.
      /// </summary>
      private void NewDocumentActivated(string pmThemeCaption, string pmThemeItemResourceId)
      {
         this.ThemesPanel?.ShowThemeAndItem(pmThemeCaption, pmThemeItemResourceId, false);
      }

      /// <summary>
      /// Acts only on a real change; more than one allowed document hides the panel's next and
      /// previous controls, e.g. maxDocs 3 collapses them and 1 shows them.
      /// </summary>
      private void ViewModelOnMaxDocsSettingsChanged(object pmSender, int maxDocs)
      {
         if (this.rtAdhocPageMdiController != null && this.rtAdhocPageMdiController.MaxDocs != maxDocs)
         {
            this.rtAdhocPageMdiController.MaxDocs = maxDocs;
            this.ThemesPanel?.NextPreChanged(maxDocs > 1 ? Visibility.Collapsed : Visibility.Visible);
         }
      }
      
      /// <summary>
      /// Reapplies the dock config and recolors the headers, command bars and background with the
      /// panel's updated colors.
      /// </summary>
      private void ViewModelThemePanelSettingsChanged(object pmSender, BelveRio.Models.AdhocConfigModel configModel)
      {
         this.SetValues4DockingManager(configModel);
         this.ThemesPanel?.ApplyAppGuiAppearances();
         
         this.CtlDockingManager.SelectedHeaderBackground = this.CtlDockingManager.HeaderBackground = ThemesPanel.ThemePanelBackground;
         this.CtlDockingManager.HeaderForeground = ThemesPanel.ThemePanelForeground;

         this.CtlCommandBar.SetColors(ThemesPanel.ThemePanelBackground, ThemesPanel.ThemePanelForeground);
         this.CtlCommandBarBottom.SetColors(ThemesPanel.ThemePanelBackground, ThemesPanel.ThemePanelForeground);
         this.CtlDockingManager.Background = ThemesPanel.DockingManagerBackground;
      }

      /// <summary>
      /// Finds the document for the view model's resource, builds a recalculation from its current
      /// table, graph or map definition, sends it to the server and redraws the document with the
      /// result. The document is marked unsaved and busy while the call runs.
      /// </summary>
      private async void ActiveDocumentChangedInUltimateDesigner(object sender, EventArgs e)
      {
         if (this.ViewModel != null)
         {
            var activeDocument = this.rtAdhocPageMdiController.GetDocumentViewControlByResourceName(this.ViewModel.ResourceName, this.ViewModel.LanravanControl);
            if (activeDocument != null)
            {
               var resultView = activeDocument.GetResultView(null);
               PresTableDef tableDefIn = resultView.ActualAllPowerResult.TableDef;
               PresGraphDef graphDefIn = resultView.ActualAllPowerResult.GraphDef;
               PresMapDef mapDefIn = resultView.ActualAllPowerResult.MapDef;
               var starObj = activeDocument.GetStarObjectForDocument();

               // With null columns and rows, GetColsAndRows returns the result unchanged and sets
               // recalcType to ERecalcTypeUltimateAnalysis.
               AllPowerResult ultimateAllPowerResult = this.GetColsAndRows(resultView.ActualAllPowerResult, null, null, tableDefIn, graphDefIn, mapDefIn,  out RecalcStarAllPower.ERecalcStarAllPower recalcType);

               if (ultimateAllPowerResult != null)
               {
                  ServerAction serverAction = null;

                  // The first non-null definition decides the action, in the order table, graph,
                  // map; with none, the method returns before the document is marked.
                  if (tableDefIn != null)
                     serverAction = ServerActionHelper.CreateRecalcServerAction(ultimateAllPowerResult, recalcType, tableDefIn);
                  else if (graphDefIn != null)
                     serverAction = ServerActionHelper.CreateRecalcServerAction(ultimateAllPowerResult, recalcType, graphDefIn);
                  else if (mapDefIn != null)
                     serverAction = ServerActionHelper.CreateRecalcServerAction(ultimateAllPowerResult, recalcType, mapDefIn);
                  else
                     return;

                  activeDocument.UnsavedChanges = true;
                  activeDocument.IsBusy = true;
                  
                  try
                  {
                     var lcAllPowerResult = await this.rtWcfConnector.GetAllPowerResultByServerActionAsync(serverAction);
                     if (lcAllPowerResult is AllPowerResult && lcAllPowerResult.ServerResult == EServerResult.EServerResultOK)
                     {
                        try
                        {
                           // Ultimate columns and rows the result does not use are replaced by
                           // empty collections.
                           if (!lcAllPowerResult.TempDataSource.UseUltimateCols)
                              lcAllPowerResult.TempDataSource.UltimateCols = new StarUltimateColRows();
                           if (!lcAllPowerResult.TempDataSource.UseUltimateRows)
                              lcAllPowerResult.TempDataSource.UltimateRows = new StarUltimateColRows();
                           // Stores a clone of the definition on the document's star object and
                           // records a history entry, then updates the history buttons.
                           if (starObj is not null)
                           {
                              if (graphDefIn != null)
                              {
                                 starObj.LanravanObj.Graph.GraphDef = graphDefIn.Clone();
                              }
                              else if (tableDefIn != null && starObj.LanravanObj.Table != null)
                              {
                                 starObj.LanravanObj.Table.TableDef = tableDefIn.Clone();
                              }
                              else if (mapDefIn != null)
                              {
                                 starObj.LanravanObj.Map.MapDef = mapDefIn.Clone();
                              }
                              GalmeVo.WPF.StaticHelpers.StarNavigationUtilities.AddHistory(starObj, RecalcStarAllPower.ERecalcStarAllPower.ERecalcTypeActuals);
                              activeDocument.ToolBar.SetHistoryButtonsVisibility();
                           }

                           // The document update runs through the dispatcher helper with the
                           // definition written back onto the new result.
                           await this._dispatcherHelper.RunAsync(async () =>
                           {
                              if (tableDefIn != null)
                                 lcAllPowerResult.TableDef = tableDefIn;
                              else if (graphDefIn != null)
                                 lcAllPowerResult.GraphDef = graphDefIn;
                              else if (mapDefIn != null)
                                 lcAllPowerResult.MapDef = mapDefIn;

                              await activeDocument.UpdateAsync(lcAllPowerResult, activeDocument.ActualInstanceId, default, false, true /*because TempDataSource might be changed*/);
                           });

                           // Errors reported with a successful result are shown after the document
                           // is updated.
                           if (lcAllPowerResult.ErrorList != null && lcAllPowerResult.ErrorList.Length > 0)
                           {
                              PresHelper.ShowErrorsFromServer(lcAllPowerResult.ErrorList);
                           }
                        }
                        catch (OperationCanceledException)
                        {
                           // Task was canceled. Nothing to do here.
                        }
                        catch (Exception ex)
                        {
                           Logger.Log(ex);
                           
                        }
                     }
                     // The busy flag is cleared once the server result has been handled, OK or
                     // not.
                     if (activeDocument != null)
                     {
                        activeDocument.IsBusy = false;
                     }
                  }
                  finally
                  {
                     starObj = null;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Copies non-empty column and row selections into the result's data source and switches
      /// recalcType to actuals. Example: columns with two items and null rows set UltimateCols and
      /// ERecalcTypeActuals; columns with zero items enter the block but keep the ultimate analysis
      /// type while the first non-null definition is still assigned. With both null, nothing
      /// changes.
      /// </summary>
      private AllPowerResult GetColsAndRows(AllPowerResult allPowerResult, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, PresTableDef tableDefIn, PresGraphDef graphDefIn, PresMapDef mapDefIn, out RecalcStarAllPower.ERecalcStarAllPower recalcType)
      {
         recalcType = RecalcStarAllPower.ERecalcStarAllPower.ERecalcTypeUltimateAnalysis;
         if (starColsIn != null || starRowsIn != null)
         {
            if (starColsIn != null && starColsIn.Items != null && starColsIn.Items.Count > 0)
            {
               allPowerResult.TempDataSource.UltimateCols = starColsIn;
               recalcType = RecalcStarAllPower.ERecalcStarAllPower.ERecalcTypeActuals;
            }
            if (starRowsIn != null && starRowsIn.Items != null && starRowsIn.Items.Count > 0)
            {
               allPowerResult.TempDataSource.UltimateRows = starRowsIn;
               recalcType = RecalcStarAllPower.ERecalcStarAllPower.ERecalcTypeActuals;
            }
            if (tableDefIn != null)
            {
               allPowerResult.TableDef = tableDefIn;
            }
            else if (graphDefIn != null)
            {
               allPowerResult.GraphDef = graphDefIn;
            }
            else if (mapDefIn != null)
            {
               allPowerResult.MapDef = mapDefIn;
            }
         }
         return allPowerResult;
      }

      /// <summary>
      /// Read-modify-write, so other stored settings are kept; the side is stored as its int value.
      /// </summary>
      private void SaveDockSide()
      {
         var model = this._adhocConfigService.Read();
         model.DockSide = (int)DockingManager.GetSideInDockedMode(this.CtlThemes);
         this._adhocConfigService.Write(model);
      }

      /// <summary>
      /// Each size change rewrites the stored width with the panel's desired docked width.
      /// </summary>
      private void CtlThemes_SizeChanged(object sender, SizeChangedEventArgs e)
      {
         var model = this._adhocConfigService.Read();
         model.Width = (int)DockingManager.GetDesiredWidthInDockedMode(this.CtlThemes);
         this._adhocConfigService.Write(model);
      }

      /// <summary>
      /// Stores the new state only for a content control holding a document that is not closing,
      /// and never the Hidden state, which SetValues4DockingManager would map to Dock anyway.
      /// </summary>
      private void RtDockingManager_DockStateChanged(FrameworkElement sender, DockStateEventArgs e)
      {
         if (sender is ContentControl cc)
         {
            if (cc.Content is DocumentViewControl dvc && !dvc.IsInClosing && e.NewState != DockState.Hidden)
            {
               var cfg = this._adhocConfigService.Read();

               {
                  cfg.DockState = (int)e.NewState;
                  this._adhocConfigService.Write(cfg);
               }
            }
         }
      }

      /// <summary>
      /// Shell execution opens the file with the application associated with its type.
      /// </summary>
      private Process ProcessStart(string filenameIn)
      {
         return Process.Start(
             new ProcessStartInfo()
             {
                UseShellExecute = true,
                FileName = filenameIn
             });
      }

      /// <summary>
      /// When logging is off, GetLogfile returns a localized message instead of a path; File.Exists
      /// then gets that text, and if no such file exists the info dialog is shown.
      /// </summary>
      private async void openLog_Click(object sender, RoutedEventArgs e)
      {
         var filepath = this.GetLogfile();
         if (File.Exists(filepath))
            this.ProcessStart(filepath);
         else
            await this._dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized());
      }

      /// <summary>
      /// Turns logging off: writes a log4net config with level OFF from the template, reloads it
      /// and hides the banner once no level is enabled. Nothing is written when the program folder
      /// is not writable.
      /// </summary>
      private async void aboutLnk_Click(object sender, RoutedEventArgs e)
      {
         // source
         string sourcePath = Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTiaCore.template.log4net");
         // logfile target pass
         string logfilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "Log", "BrataTia.log");
         // log4net file target pass
         string log4NetFilePath = Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTia.log4net");

         //writing access check
         if (IsDirectoryWritable(Log4NetUtils.AssemblyLoadDirectory))
         {
            Log4NetUtils.SetLogLevel("OFF", logfilePath, log4NetFilePath, sourcePath, Log4NetUtils.EAppenderTypes.FileAppender, "OFF", true);

            if (File.Exists(log4NetFilePath))
            {
               log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(log4NetFilePath));
            }

            if (string.IsNullOrEmpty(this.GetCurrentLogLevel()))
            {
               this.borderLoggingInfo.Visibility = Visibility.Collapsed;
            }
         }
         else
         {
            await this._dialogService.ShowInfoDialogAsync("NoDirWriteAccess".GetLocalized());
         }
      }

      /// <summary>
      /// Creates a file with a random name using CreateNew and writes one byte; DeleteOnClose
      /// removes it when the stream closes. A missing directory or any exception gives false.
      /// </summary>
      private static bool IsDirectoryWritable(string path)
      {
         if (!Directory.Exists(path)) return false;

         try
         {
            string testFilePath = Path.Combine(path, Path.GetRandomFileName());

            using (FileStream fs = new FileStream(testFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None, bufferSize: 1, FileOptions.DeleteOnClose))
            {
               fs.WriteByte(0x00);
            }

            return true;
         }
         catch
         {
            return false;
         }
      }

      private string GetLogfile()
      {
         // Uses the first file appender on the root logger; with none, the root level is set to
         // Off as a side effect.
         var someAppender = ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Appenders.OfType<log4net.Appender.FileAppender>().FirstOrDefault();
         if (someAppender == null)
            ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Level = log4net.Core.Level.Off;

         // No appender, an appender without a file or a root level of Off all return the localized
         // message in place of a path.
         if (someAppender == null || string.IsNullOrEmpty(someAppender.File) || ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Level == log4net.Core.Level.Off)
         {
            return "LoggingNotEnabled".GetLocalized();
         }
         return someAppender.File;
      }

      /// <summary>
      /// The log file target is taken from the current file appender, or is the default log file
      /// when there is none.
      /// </summary>
      internal void ModifyAndCreateLog4NetFile(string levelIn)
      {
         var sourcePath = System.IO.Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTiaCore.template.log4net");
         var someAppender = ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Appenders.OfType<log4net.Appender.FileAppender>().FirstOrDefault();
         var logfilePath = !string.IsNullOrEmpty(someAppender?.File) ? someAppender.File : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "Log", "BrataTia.log");
         var log4NetFilePath = System.IO.Path.Combine(Log4NetUtils.AssemblyLoadDirectory, "BrataTia.log4net");

         // Writes the config for the chosen level from the template; ConfigureAndWatch then loads
         // it and reloads it when the file changes.
         BelveRio.Helpers.Log4NetUtils.SetLogLevel(levelIn, logfilePath, log4NetFilePath, sourcePath, Log4NetUtils.EAppenderTypes.FileAppender, levelIn, true);
         if (System.IO.File.Exists(log4NetFilePath))
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(log4NetFilePath));
      }
      /// <summary>
      /// The handler is detached while the index is set so the programmatic change opens no dialog;
      /// with no level enabled the current index is left as it is.
      /// </summary>
      private void InitLogLevel()
      {
         this.cbLogLevel.SelectionChanged -= this.CbLogLevel_OnSelectionChanged;
         if (log.IsDebugEnabled)
            this.cbLogLevel.SelectedIndex = 0;
         else if (log.IsInfoEnabled)
            this.cbLogLevel.SelectedIndex = 1;
         else if (log.IsWarnEnabled)
            this.cbLogLevel.SelectedIndex = 2;
         else if (log.IsErrorEnabled)
            this.cbLogLevel.SelectedIndex = 3;
         else if (log.IsFatalEnabled)
            this.cbLogLevel.SelectedIndex = 4;
         this.cbLogLevel.SelectionChanged += this.CbLogLevel_OnSelectionChanged;
      }

      /// <summary>
      /// Compares the chosen item's Tag with the root level name; e.g. Tag "INFO" against root
      /// "DEBUG" asks for confirmation, while the same level does nothing. On Ok the config is
      /// rewritten and the banner updated; otherwise the previous index is restored with the
      /// handler detached.
      /// </summary>
      private async void CbLogLevel_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (e.AddedItems != null && e.AddedItems.Count > 0)
         {
            if (IsDirectoryWritable(Log4NetUtils.AssemblyLoadDirectory))
            {
               var index = this.cbLogLevel.SelectedIndex;
               ComboBoxItem item = index < 0 ? null : this.cbLogLevel.Items[index] as ComboBoxItem;
               var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
               if (!Equals(item.Tag, hierarchy.Root.Level.Name))
               {

                  var answer = await this._dialogService.ShowContentDialogWithResultAsync("ChangeLogLevel".GetLocalized(), "LANRAVAN.starlight+", "Continue".GetLocalized(), "cancel".GetLocalized());
                  if (answer == DialogResult.Ok)
                  {
                     ModifyAndCreateLog4NetFile(item.Tag as string);
                     ShowErrorText(string.Format($"'{item.Tag as string}' log is enabled and can decrease runtime performance."));
                  }
                  else
                  {
                     this.cbLogLevel.SelectionChanged -= this.CbLogLevel_OnSelectionChanged;
                     this.cbLogLevel.SelectedIndex = this.GetCurrentLogLevelInt();
                     this.cbLogLevel.SelectionChanged += this.CbLogLevel_OnSelectionChanged;
                  }
               }
            }
            else
            {
               await this._dialogService.ShowInfoDialogAsync("NoDirWriteAccess".GetLocalized());
            }
         }

      }

      /// <summary>
      /// Standard dispose pattern; finalization is suppressed after the managed teardown.
      /// </summary>
      public void Dispose()
      {
         this.Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Runs once; rtDisposed guards against disposing a second time.
      /// Setting the controls to null makes later uses of them in this view throw.
      /// </summary>
      private void Dispose(bool pmDisposing)
      {
         if (this.rtDisposed)
            return;

         if (pmDisposing)
         {
            // Any running calculation is aborted before the objects it may report to are disposed.
            this.rtWcfConnector.AbortCurrentCalculation(null);
            this.rtHandle.Dispose();
            if (this.ViewModel != null)
            {
               // Handlers are removed before the view model is disposed so its events no longer
               // reach this view.
               this.ViewModel.MaxDocsSettingsChanged -= this.ViewModelOnMaxDocsSettingsChanged;
               this.ViewModel.ActiveDocumentchangedInUltimateDesigner -= ActiveDocumentChangedInUltimateDesigner;
               this.ViewModel.ThemesPanelSettingsChanged -= ViewModelThemePanelSettingsChanged;
               this.ViewModel.Dispose();
            }
            if (this.rtAdhocPageMdiController != null)
            {
               this.rtAdhocPageMdiController.Dispose();
            }
            if (this.CtlCommandBar != null)
            {
               this.CtlCommandBar.Dispose();
               this.CtlCommandBar = null;
            }
            if (this.CtlCommandBarBottom != null)
            {
               this.CtlCommandBarBottom.Dispose();
               this.CtlCommandBarBottom = null;
            }
            if (this.ThemesPanel != null)
            {
               this.ThemesPanel.Dispose();
               this.ThemesPanel = null;
            }
            if (this.CtlDockingManager != null)
            {
               this.CtlDockingManager = null;
            }
         }

         // Set even when called with false, so a later call returns at once.
         this.rtDisposed = true;
      }

      /// <summary>
      /// Created on first access and then returned unchanged for this instance's lifetime.
      /// </summary>
      public string Guid
      {
         get
         {
            if (this.guid == null)
               this.guid = System.Guid.NewGuid().ToString();

            return this.guid;
         }
      }

      /// <summary>
      /// Copies the current log to a chosen .txt path, overwriting an existing file; cancelling the
      /// dialog copies nothing.
      /// </summary>
      private async void BtnSaveAs_Click(object sender, RoutedEventArgs e)
      {
         var sourcePath = this.GetLogfile();
         if (File.Exists(sourcePath))
         {
            var targetPath = string.Empty;
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
               Filter = "Log (*.txt)|*.txt",
            };

            if (saveFileDialog.ShowDialog() == true)
            {
               targetPath = saveFileDialog.FileName;

               File.Copy(sourcePath, targetPath, overwrite: true);
            }
         }
         else
            await this._dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized());
      }

      /// <summary>
      /// Deletes the current log file and confirms; a failed delete shows no dialog.
      /// </summary>
      private async void BtnClear_Click(object sender, RoutedEventArgs e)
      {
         var sourcePath = this.GetLogfile();
         if (File.Exists(sourcePath))
         {
            try
            {
               File.Delete(sourcePath);
               await this._dialogService.ShowInfoDialogAsync("FileCleared".GetLocalized());
            }
            catch(Exception)
            {
               // do nothing
            }
         }
         else
            await this._dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized());
      }
   }
}
