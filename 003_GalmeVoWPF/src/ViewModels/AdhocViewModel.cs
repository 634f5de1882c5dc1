/*
 * Backs the ad hoc page. On each navigation in, it resolves a connector and two status bar view
 * models from the container. It then wires itself to their settings events and to static Logger
 * events, and sets the message indicator and themes panel from stored config and navigation
 * parameters. Document operations are passed to the AdhocPageMdiController property, which has to
 * be assigned before those calls. On leaving, CanNavigateFromAdHocAsync asks the user about
 * unsaved documents, and OnNavigatedFrom stores the open document keys, unhooks events and cancels
 * the token source. Dispatcher shutdown triggers Dispose.
 */
namespace GalmeVo.WPF.ViewModels
{
    using GalmeVo.WPF.CommonModels;
    using GalmeVo.WPF.Localization;
    using GalmeVo.WPF.Wiring;

    using SolriNia.WPF.Document;
    using SolriNia.WPF.Helpers;

    using BelveRio.Helpers;
    using BelveRio.Infrastructure;
    using BelveRio.Models;
    using BelveRio.ViewsBase;

    using VelnoNia;
    using VelnoNia.CtrlInterfaces;

    using PrinoVia;
    using PrinoVia.Helpers;

    using Unity;
    using Unity.Resolution;

    using System;
    using System.Collections.Generic;
    using System.Media;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// Disposal is guarded by the disposed flag, so when both the shutdown handler and another
    /// caller call Dispose, the work runs only once.
    /// </summary>
    public class AdhocViewModel : ContentViewViewModel, IProvideReloadActiveDocument, IDisposable
    {
        /// <summary>
        /// Each handler reads the config through this service again, so it acts on the last written
        /// settings rather than a copy taken at navigation time.
        /// </summary>
        private readonly IAdhocConfigService _adhocConfigService;
        private readonly IDispatcherHelper _dispatcher;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Owned by this instance and disposed with it in Dispose(bool).
        /// </summary>
        private readonly SafeHandle handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        private AdHocStatusBarViewModel _adHocStatusBarViewModel;
        private AdHocBottomStatusBarViewModel _adHocBottomStatusBarViewModel;

        private AdhocPageMdiController rtAdhocPageMdiController;
        /// <summary>
        /// Token reads from this field and OnNavigatedFrom cancels it, but this class never assigns
        /// it, so the owner must set it before either is used.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource;
        /// <summary>
        /// Resolved in the constructor and again on every OnNavigatedTo; the cast throws
        /// InvalidCastException if the container maps IWcfConnector to a type other than
        /// WcfConnector.
        /// </summary>
        private WcfConnector rtConnector;

        public AdhocViewModel(IAdhocConfigService pmAdhocConfigService, IDispatcherHelper dispatcher, IDialogService dialogService)
        {
            _adhocConfigService = pmAdhocConfigService;
            _dispatcher = dispatcher;
            _dialogService = dialogService;
            this.rtConnector = (WcfConnector)WpfContainerManager.Container.Resolve<IWcfConnector>();
            this.AdHocStatusBarViewModel = WpfContainerManager.Container.Resolve<AdHocStatusBarViewModel>();
            this.AdHocBottomStatusBarViewModel = WpfContainerManager.Container.Resolve<AdHocBottomStatusBarViewModel>();

            this.ShellBackground = "White";

            // The subscription lets the view model dispose itself when the dispatcher shuts down.
            if (this._dispatcher != null)
            {
                this._dispatcher.ShuttingDown += this._dispatcher_ShuttingDown;
            }
        }

        /// <summary>
        /// Raised from the settings handler with the MaxDocs value of the config just read.
        /// </summary>
        public event EventHandler<int> MaxDocsSettingsChanged;
        /// <summary>
        /// Raised by _CheckParameters when the second navigation parameter is the boolean true.
        /// </summary>
        public event EventHandler<EventArgs> ActiveDocumentchangedInUltimateDesigner;
        /// <summary>
        /// Raised from the settings handler with the whole config model just read.
        /// </summary>
        public event EventHandler<AdhocConfigModel> ThemesPanelSettingsChanged;

        #region properties

        /// <summary>
        /// Set true whenever the first navigation parameter is NavigationParameters, while the
        /// static GeneralControlsHelper flag becomes true only when that parameter also carries a
        /// control or a non-blank caption.
        /// </summary>
        public bool DocumentViewedFromRuntime { get; set; }

        /// <summary>
        /// Document operations below dereference this without a null check. Only
        /// HaveUnsavedDocument, IsSaveDocumentPossible and SaveOpenDocumentKeys tolerate null.
        /// </summary>
        public IAdhocPageMdiController AdhocPageMdiController { get; set; }

        public AdHocStatusBarViewModel AdHocStatusBarViewModel
        {
            get
            {
                return this._adHocStatusBarViewModel;
            }

            set
            {
                this.Set(ref this._adHocStatusBarViewModel, value);
            }
        }

        public AdHocBottomStatusBarViewModel AdHocBottomStatusBarViewModel
        {
            get
            {
                return this._adHocBottomStatusBarViewModel;
            }

            set
            {
                this.Set(ref this._adHocBottomStatusBarViewModel, value);
            }
        }

        public bool? ShowPublicThemes { get; set; }

        public CancellationToken Token => CancellationTokenSource.Token;

        public bool? OnlyObjectsIn { get; set; }

        public IViewControl LanravanControl { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// The "as" cast yields null when the controller returns no DocumentViewControl, which ends
        /// the save loop in CanNavigateFromAdHocAsync.
        /// </summary>
        public IDocumentViewControl ActivateUnsavedDocuments()
        {
            return this.AdhocPageMdiController.ActivateUnsavedDocuments() as DocumentViewControl;
        }

        public async Task TrySaveActiveDocumentAsync()
        {
            await AdhocPageMdiController.TrySaveActiveDocumentAsync();
        }

        /// <summary>
        /// Completes without doing anything unless a connector exists and its settings allow
        /// privacy mode.
        /// </summary>
        public async Task TryBlurActiveDocumentAsync()
        {
            if (rtConnector is not null && rtConnector.StarGenSettings.AllowPrivacyMode)
            {
                await AdhocPageMdiController.TryBlurActiveDocumentAsync();
            }
        }

        public async Task TryReloadActiveDocumentAsync()
        {
            await AdhocPageMdiController.TryReloadActiveDocumentAsync();
        }

        public async Task TryRefreshActiveDocumentAsync(char keyCode)
        {
            await AdhocPageMdiController.TryRefreshActiveDocumentAsync(keyCode);
        }

        /// <summary>
        /// Returns true when the page may be left and false when the user chooses to check the
        /// changes. The dialog is shown only when there are unsaved documents and quitting is
        /// allowed.
        /// </summary>
        public async Task<bool> CanNavigateFromAdHocAsync()
        {
            var haveUnsavedDocs = false;
            // haveUnsavedDocs is read on the following lines, so the value used is whatever the
            // delegate has set by the time Run returns.
            _dispatcher.Run(
                () =>
                    {
                        haveUnsavedDocs = this.HaveUnsavedDocument();
                    });

            // Quitting is allowed when saving is possible and either the document is not viewed
            // from the runtime, or it is but the ad hoc page was launched from the dashboard
            // designer. A runtime view from elsewhere gives false and skips the dialog.
            var isToQuit = this.IsSaveDocumentPossible() && (!GeneralControlsHelper.DocumentViewedFromRuntime || NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner);
            if (haveUnsavedDocs && isToQuit)
            {
                var result = await this.ShowDiscardAllOpenChanges(this.AdhocPageMdiController.UnsavedDocuments, "ExitApplication").ConfigureAwait(true);
                // The secondary button is Save and the primary one DiscardChanges.
                if (result == DialogResult.Secondary)
                {
                    // Saves the unsaved documents one after another, each activated in turn, until
                    // no DocumentViewControl is returned. It then falls through to store the keys
                    // and return true.
                    while (this.ActivateUnsavedDocuments() is DocumentViewControl document)
                    {
                        await document.ToolBar.RunBtnSave();
                    }
                }
                else if (result == DialogResult.Primary)
                {
                    // Discard leaves without storing the open document keys.
                    this.rtConnector.OnNewMessage -= this.RtWcfConnectorOnNewMessage;
                    return true;
                }
                else
                {
                    // The cancel button keeps the page and leaves the message subscription in
                    // place.
                    return false;
                }
            }

            if (!GeneralControlsHelper.DocumentViewedFromRuntime)
            {
                this.SaveOpenDocumentKeys();
            }

            // OnNavigatedTo adds this handler again on the next entry.
            this.rtConnector.OnNewMessage -= this.RtWcfConnectorOnNewMessage;
            return true;
        }

        public bool HaveUnsavedDocument()
        {
            // With no controller the comparison is null > 0, which is false.
            return this.AdhocPageMdiController?.UnsavedDocuments > 0;
        }

        public bool IsSaveDocumentPossible()
        {
            return this.AdhocPageMdiController?.IsSaveDocumentPossible ?? false;
        }

        public void Localize()
        {
            if (AdHocStatusBarViewModel is not null)
            {
                AdHocStatusBarViewModel.Localize();
            }

            if (AdHocBottomStatusBarViewModel is not null)
            {
                AdHocBottomStatusBarViewModel.Localize();
            }
        }

        /// <summary>
        /// Stores keys, then unhooks events. The themes panel is reset to visible and enabled, so
        /// the next entry starts from the default unless its parameters collapse it.
        /// </summary>
        public override void OnNavigatedFrom(object param)
        {
            this.SaveOpenDocumentKeys();
            this.UnhookEvents();

            this.ThemesPanelVisibility = Visibility.Visible;
            this.ThemesPanelEnabled = true;
            CancellationTokenSource.Cancel();
        }

        public Visibility ThemesPanelVisibility { get; set; }

        public bool ThemesPanelEnabled { get; set; }

        /// <summary>
        /// 350 when the panel is enabled and 0 when it is collapsed by OnlyObjectsIn.
        /// </summary>
        public int ThemesPanelDesiredWidth => this.ThemesPanelEnabled ? 350 : 0;

        public bool ThemesPanelHideHeader => !this.ThemesPanelEnabled;

        /// <summary>
        /// Order matters: the connector and status bar view models are replaced first, so the
        /// subscriptions that follow attach to the current instances.
        /// </summary>
        public override void OnNavigatedTo(object param)
        {
            this.rtConnector = (WcfConnector)WpfContainerManager.Container.Resolve<IWcfConnector>();
            this.AdHocStatusBarViewModel = WpfContainerManager.Container.Resolve<AdHocStatusBarViewModel>();
            this.AdHocBottomStatusBarViewModel = WpfContainerManager.Container.Resolve<AdHocBottomStatusBarViewModel>();

            // Read once here and used for all the initial button visibilities below.
            var adHocConfigModel = this._adhocConfigService.Read();
            if (AdHocStatusBarViewModel is not null)
            {
                // Removing before adding keeps one subscription even when the page is entered
                // repeatedly.
                this.AdHocStatusBarViewModel.SettingsChanged -= this.AdHocStatusBarViewModel_SettingsChanged;
                this.AdHocStatusBarViewModel.SettingsChanged += this.AdHocStatusBarViewModel_SettingsChanged;
                AdHocStatusBarViewModel.UpdatePrivatePasswordVisibility();
            }
            else
            {
                Logger.LogError("AdhocViewModel.OnNavigatedTo: AdHocStatusBarViewModel in null");
            }

            if (AdHocBottomStatusBarViewModel is not null)
            {
                // Hidden on every entry; LoggerOnErrorOccured shows it again when an error is
                // logged.
                AdHocBottomStatusBarViewModel.IsErrorButtonVisible = false;
                AdHocBottomStatusBarViewModel.IsInfoButtonVisible = adHocConfigModel.ShowInfoLog;
                AdHocBottomStatusBarViewModel.IsTrafficButtonVisible = adHocConfigModel.ShowTrafficLog;
                AdHocBottomStatusBarViewModel.IsStatusTextVisible = adHocConfigModel.LogIntoBar;
                // Both status bars route their settings changes to the same handler.
                AdHocBottomStatusBarViewModel.SettingsChanged -= this.AdHocStatusBarViewModel_SettingsChanged;
                AdHocBottomStatusBarViewModel.SettingsChanged += this.AdHocStatusBarViewModel_SettingsChanged;
            }
            else
            {
                Logger.LogError("AdhocViewModel.OnNavigatedTo: AdHocBottomStatusBarViewModel in null");
            }

            this.rtConnector.LogTrafficEventHandler -= this.LogTrafficEventHandler;
            this.rtConnector.LogTrafficEventHandler += this.LogTrafficEventHandler;
            // With 3 messages the badge reads "3" and the tooltip is 3 followed by the localized
            // plural. With exactly 1, the singular is used. With none, the badge is cleared and
            // collapsed.
            if (this.rtConnector.LanravanMessages.Count > 0)
            {
                this.AdHocStatusBarViewModel.MessageBoxText = "\uE8C3";
                this.AdHocStatusBarViewModel.MessageBoxTooltip = this.rtConnector.LanravanMessages.Count == 1 ? $"{this.rtConnector.LanravanMessages.Count} {"Message".GetLocalized()}" : $"{this.rtConnector.LanravanMessages.Count} {"Messages".GetLocalized()}";
                this.AdHocStatusBarViewModel.MessageBadgeText = $"{this.rtConnector.LanravanMessages.Count}";
                this.AdHocStatusBarViewModel.IsMessageBadgeVisibility = Visibility.Visible;
            }
            else
            {
                this.AdHocStatusBarViewModel.MessageBoxText = "\uE715";
                this.AdHocStatusBarViewModel.MessageBoxTooltip = "CurrentlyNoMessages".GetLocalized();
                this.AdHocStatusBarViewModel.MessageBadgeText = string.Empty;
                this.AdHocStatusBarViewModel.IsMessageBadgeVisibility = Visibility.Collapsed;
            }

            // Logger events are static, so the remove-then-add pattern keeps this instance from
            // being subscribed twice.
            Logger.ErrorOccured -= this.LoggerOnErrorOccured;
            Logger.ErrorOccured += this.LoggerOnErrorOccured;
            Logger.InfoOccured -= this.LoggerOnInfoOccured;
            Logger.InfoOccured += this.LoggerOnInfoOccured;
            // Subscribed only when LogIntoBar is set; the settings handler adds or removes it
            // later when that setting changes.
            if (adHocConfigModel.LogIntoBar)
            {
                Logger.OnInfoToDisplayed -= this.LoggerOnOnInfoToDisplayed;
                Logger.OnInfoToDisplayed += this.LoggerOnOnInfoToDisplayed;
            }

            this.rtConnector.OnNewMessage -= this.RtWcfConnectorOnNewMessage;
            this.rtConnector.OnNewMessage += this.RtWcfConnectorOnNewMessage;

            if (param is NavigatedEventArgs navigatedEventArgs)
            {
                this._CheckParameters(navigatedEventArgs);
            }
            else
            {
                // Without navigation arguments only the static flag is cleared; the instance
                // DocumentViewedFromRuntime keeps its last value.
                GeneralControlsHelper.DocumentViewedFromRuntime = false;
            }

            WcfStaticInstances.IsAdhoc = true;
            this.Localize();

            // The base call runs last, after all wiring and localization are done.
            base.OnNavigatedTo(param);
        }

        public void SaveOpenDocumentKeys()
        {
            // A document shown from the runtime does not replace the stored list of a normal ad
            // hoc session.
            if (this.AdhocPageMdiController is not null && !GeneralControlsHelper.DocumentViewedFromRuntime)
            {
                // Read, modify and write, so other stored settings are kept and only the open
                // document list is replaced.
                var config = this._adhocConfigService.Read();
                config.OpenDocs = this.AdhocPageMdiController.GetOpenDocumentKeys();
                this._adhocConfigService.Write(config);
            }
        }

        /// <summary>
        /// Discard is the primary button, Save the secondary one and CheckChanges the cancel
        /// button. The content fills the localized template with the localized "OpenChanges" text.
        /// </summary>
        public async Task<DialogResult> ShowDiscardAllOpenChanges(int pmUnsavedDocuments, string pmAction)
        {
            var dialogResult = this._dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = string.Format("P0PleaseSaveOrDiscard".GetLocalized(), "OpenChanges".GetLocalized()),
                IsLocalized = true,
                PrimaryButtonText = "DiscardChanges".GetLocalized(),
                SecondaryButtonText = "Save".GetLocalized(),
                CancelButtonText = "CheckChanges".GetLocalized(),
                DialogIcon = DialogIcon.Question,
                Width = 800
            }).ConfigureAwait(true);
            return dialogResult.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Three cases. NavigationParameters as the first element sets the runtime view state and
        /// the themes panel. A document view from the designer, when it was launched from ad hoc,
        /// sets the control and name only. Anything else resets everything. A separate boolean
        /// second element decides whether the designer change event is raised.
        /// </summary>
        private void _CheckParameters(NavigatedEventArgs args)
        {
            var activeDocumentChanged = false;
            // Matches only a list with at least one element whose first element is
            // NavigationParameters.
            if (args.Parameters is List<object> {Count: > 0} list && list[0] is NavigationParameters navigationParameters)
            {
                LanravanControl = navigationParameters.ViewControl;
                ResourceName = navigationParameters.ResourceCaption;
                DocumentViewedFromRuntime = true;
                if (LanravanControl is not null || !string.IsNullOrWhiteSpace(ResourceName))
                {
                    GeneralControlsHelper.DocumentViewedFromRuntime = true;
                }
                else
                {
                    GeneralControlsHelper.DocumentViewedFromRuntime = false;
                }

                this.OnlyObjectsIn = navigationParameters.OnlyObjectsIn;
                // Equivalent to OnlyObjectsIn == true; null or false leave the themes panel
                // visible and enabled.
                if (this.OnlyObjectsIn is not null and true)
                {
                    this.ThemesPanelVisibility = Visibility.Collapsed;
                    this.ThemesPanelEnabled = false;
                }
                else
                {
                    this.ThemesPanelVisibility = Visibility.Visible;
                    this.ThemesPanelEnabled = true;
                }

                this.ShowPublicThemes = navigationParameters.ShowPublicThemes;
            }
            else if (NavigationTemporaryHelper.WasUltimateDesignerLaunchedFromAdhoc && args.Parameters is List<object> {Count: > 0} p && p[0] is IDocumentViewControl documentViewControl)
            {
                // The result view is looked up with an empty key.
                var resultView = documentViewControl.GetResultView(string.Empty);
                this.LanravanControl = resultView.ContentViewControl as IViewControl;
                this.ResourceName = documentViewControl.DocumentName;
            }
            else
            {
                this.ShowPublicThemes = null;
                this.OnlyObjectsIn = null;
                this.LanravanControl = null;
                this.DocumentViewedFromRuntime = false;
                GeneralControlsHelper.DocumentViewedFromRuntime = false;
                this.ThemesPanelVisibility = Visibility.Visible;
                this.ThemesPanelEnabled = true;
            }

            // For example, parameters [navigationParameters, true] raise
            // ActiveDocumentchangedInUltimateDesigner after the first case has run.
            if (args.Parameters is List<object> {Count: > 1} p2 && p2[1] is bool paramB)
            {
                activeDocumentChanged = paramB;
            }

            if (activeDocumentChanged)
            {
                this.ActiveDocumentchangedInUltimateDesigner?.Invoke(this, new());
            }
        }

        public string ResourceName { get; set; }

        #endregion

        #region Event handlers

        /// <summary>
        /// The handler removes itself before disposing, so it runs at most once per instance.
        /// </summary>
        private void _dispatcher_ShuttingDown(object sender, EventArgs e)
        {
            this._dispatcher.ShuttingDown -= this._dispatcher_ShuttingDown;
            Dispose();
        }

        /// <summary>
        /// Always removes the display handler and re-adds it only when LogIntoBar is set, so
        /// turning the option off takes effect and turning it on adds no duplicate. The info log
        /// row limit and info button are then refreshed before the events are raised.
        /// </summary>
        private void AdHocStatusBarViewModel_SettingsChanged(object sender, EventArgs e)
        {
            var configModel = this._adhocConfigService.Read();
            Logger.OnInfoToDisplayed -= this.LoggerOnOnInfoToDisplayed;
            if (configModel.LogIntoBar)
            {
                Logger.OnInfoToDisplayed += this.LoggerOnOnInfoToDisplayed;
            }

            Logger.MaxRowsInfoLog = configModel.MaxRowsInfoLog;
            LoggerOnInfoOccured();
            MaxDocsSettingsChanged?.Invoke(this, configModel.MaxDocs);
            ThemesPanelSettingsChanged?.Invoke(this, configModel);
        }

        /// <summary>
        /// Chooses the path in RtWcfConnectorOnNewMessage: closed box updates through the
        /// dispatcher, open box updates directly and beeps.
        /// </summary>
        public bool MessageBoxIsOpen { get; set; }

        private void IndicateNewMessage()
        {
            // Returns without changes when the connector holds no messages.
            if (this.rtConnector.LanravanMessages.Count < 1)
            {
                return;
            }

            this.AdHocStatusBarViewModel.MessageBoxText = "\uE8C3";
            this.AdHocStatusBarViewModel.MessageBadgeText = $" {this.rtConnector.LanravanMessages.Count}";
            this.AdHocStatusBarViewModel.IsMessageBadgeVisibility = Visibility.Visible;
            this.AdHocStatusBarViewModel.MessageBoxTooltip = this.rtConnector.LanravanMessages.Count == 1 ? $"{this.rtConnector.LanravanMessages.Count} {"Message".GetLocalized()}" : $"{this.rtConnector.LanravanMessages.Count} {"Messages".GetLocalized()}";
        }

        /// <summary>
        /// Shows the error button on every error, but opens a toast only when none is open, so
        /// repeated errors do not stack toasts.
        /// </summary>
        private async void LoggerOnErrorOccured(string errortext)
        {
            this.AdHocBottomStatusBarViewModel.IsErrorButtonVisible = true;
            if (!AdHocBottomStatusBarViewModel.IsErrorToastButtonOpen)
            {
                await this.AdHocBottomStatusBarViewModel.ShowErrorToastButtonAsync(5, errortext);
            }
        }

        /// <summary>
        /// Info button visibility follows the current ShowInfoLog setting.
        /// </summary>
        private void LoggerOnInfoOccured()
        {
            var configModel = this._adhocConfigService.Read();
            this.AdHocBottomStatusBarViewModel.IsInfoButtonVisible = configModel.ShowInfoLog;
        }

        /// <summary>
        /// Shows or hides the status text by the current LogIntoBar setting, then sets the text.
        /// </summary>
        private void LoggerOnOnInfoToDisplayed(string text)
        {
            var configModel = this._adhocConfigService.Read();
            this.AdHocBottomStatusBarViewModel.IsStatusTextVisible = configModel.LogIntoBar;
            this.AdHocBottomStatusBarViewModel.LoggerText = text;
        }

        /// <summary>
        /// Every traffic entry's message goes to the status text, even an empty one. Only non-empty
        /// entries are queued for the traffic log.
        /// </summary>
        private void LogTrafficEventHandler(object pmSender, IInfoLogItem pmInfoLogEntry)
        {
            if (this.AdHocBottomStatusBarViewModel == null)
            {
                Logger.LogError("InfoLogItem: AdHocBottomStatusBarViewModel in null");
                return;
            }

            this.LoggerOnOnInfoToDisplayed(pmInfoLogEntry.Message);
            if (!string.IsNullOrEmpty(pmInfoLogEntry.Message))
            {
                var configModel = this._adhocConfigService.Read();
                this.AdHocBottomStatusBarViewModel.TrafficLogQueue.Enqueue(pmInfoLogEntry);
                this.AdHocBottomStatusBarViewModel.IsTrafficButtonVisible = configModel.ShowTrafficLog;
            }
        }

        /// <summary>
        /// Both paths read the current message count from the connector rather than counting calls.
        /// </summary>
        private async void RtWcfConnectorOnNewMessage()
        {
            if (!this.MessageBoxIsOpen)
            {
                _dispatcher.RunAsync(this.IndicateNewMessage);
            }
            else
            {
                this.AdHocStatusBarViewModel.MessageBadgeText = $"{this.rtConnector.LanravanMessages.Count}";
                this.AdHocStatusBarViewModel.IsMessageBadgeVisibility = Visibility.Visible;
                this.AdHocStatusBarViewModel.MessageBoxTooltip = this.rtConnector.LanravanMessages.Count == 1 ? $"{this.rtConnector.LanravanMessages.Count} {"Message".GetLocalized()}" : $"{this.rtConnector.LanravanMessages.Count} {"Messages".GetLocalized()}";
                SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// Removes the traffic, settings and Logger subscriptions. The OnNewMessage subscription is
        /// removed separately by CanNavigateFromAdHocAsync.
        /// </summary>
        private void UnhookEvents()
        {
            if (rtConnector is not null)
            {
                rtConnector.LogTrafficEventHandler -= LogTrafficEventHandler;
            }

            if (this.AdHocStatusBarViewModel is not null)
            {
                this.AdHocStatusBarViewModel.SettingsChanged -= this.AdHocStatusBarViewModel_SettingsChanged;
            }

            if (this.AdHocBottomStatusBarViewModel is not null)
            {
                this.AdHocBottomStatusBarViewModel.SettingsChanged -= this.AdHocStatusBarViewModel_SettingsChanged;
            }

            Logger.ErrorOccured -= this.LoggerOnErrorOccured;
            Logger.InfoOccured -= this.LoggerOnInfoOccured;
            Logger.OnInfoToDisplayed -= this.LoggerOnOnInfoToDisplayed;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Set after the first Dispose(true) so later calls return at once.
        /// </summary>
        private bool disposed;
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called only with true here, so the managed cleanup branch always runs on the first call.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // Free any other managed objects here.
                this.handle.Dispose();
                this.UnhookEvents();
                // The bottom status bar view model is unhooked but not disposed here.
                this.AdHocStatusBarViewModel.Dispose();
            }

            this.disposed = true;
        }

        #endregion
    }
}
