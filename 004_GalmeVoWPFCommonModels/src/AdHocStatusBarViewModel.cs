/*
 * Provides the bindable state and commands behind a status bar: the error, info and traffic log
 * buttons, the user name and its tooltip, the user image, the message badge and the private
 * password button. Each command resolves its view models and services from the Unity container and
 * opens a dialog through the dialog service. Traffic entries live in a lazily created queue that
 * the traffic log viewer reads and clears. User data from the resolved connector and settings sets
 * the private password button and the user name text, at construction and again after the private
 * password dialog. The settings command saves through the connector and then raises
 * SettingsChanged.
 */
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;
using BelveRio;
using BelveRio.CommonControls;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.MVVM;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Unity;
namespace GalmeVo.WPF.CommonModels
{
    /// <summary>
    /// Holds the status bar's view state and commands; the IDisposable part clears the traffic
    /// queue and releases an internal handle.
    /// </summary>
    public class AdHocStatusBarViewModel : ViewModelBase, IDisposable
    {
        private string _errorToastButtonText;

        private readonly IApplicationInfoService _applicationInfoService;
        private readonly IUnityContainer _container;
        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcher;
        private readonly IResourcesService _resourcesService;

        private bool _isButtonTrafficVisible;

        private Visibility _isLanravanUserNameTooltipVisible;

        private Visibility _isUserImageVisible;

        private bool _isErrorButtonVisible;

        private bool _isErrorToastButtonOpen;

        private bool _isInfoButtonVisible;

        private bool _isPrivatePasswordButtonVisible;

        private string _loggerText;

        /// <summary>
        /// The messages button starts with a white brush and this file never changes it.
        /// </summary>
        private Brush _messagesButtonForeground = new SolidColorBrush(Colors.White);

        /// <summary>
        /// Public field that ShowUpdateCommandExecute reads to build the release notes address and
        /// the dialog headline.
        /// </summary>
        public string _onlineversion;

        private Ellipse _userImage;

        private string _userName;

        private string _userNameTooltip;

        private string _messageToastButtonText;

        public bool ShowLanravanMessageIsOpen { get; set; } = false;

        /// <summary>
        /// Backing field for UserInfos, filled from the connector's extended user infos by
        /// UpdatePrivatePasswordVisibility and ShowPrivatePasswordExecute.
        /// </summary>
        private CalvoVia.Project.UserInfos _userInfos;

        /// <summary>
        /// Raised by ShowSettingsCommandExecute only after the user accepts the settings dialog and
        /// the settings have been sent to the connector.
        /// </summary>
        public event EventHandler SettingsChanged;

        #region properties

        public string ErrorToastButtonText
        {
            get
            {
                return _errorToastButtonText;
            }
            set
            {
                Set(ref _errorToastButtonText, value);
            }
        }

        public bool IsErrorButtonVisible
        {
            get
            {
                return _isErrorButtonVisible;
            }
            set
            {
                Set(ref _isErrorButtonVisible, value);
            }
        }

        /// <summary>
        /// IsErrorToastButtonOpen
        /// </summary>
        public bool IsErrorToastButtonOpen
        {
            get
            {
                return _isErrorToastButtonOpen;
            }
            set
            {
                // Any exception thrown while setting the value is written to debug output instead
                // of being passed up to the binding or caller.
                try
                {
                    Set(ref _isErrorToastButtonOpen, value);
                }
                catch (Exception ex)
                {
                    GeneralControlsHelper.WriteToDebug(ex);
                }
            }
        }

        public bool IsInfoButtonVisible
        {
            get
            {
                return _isInfoButtonVisible;
            }
            set
            {
                Set(ref _isInfoButtonVisible, value);
            }
        }

        public bool IsPrivatePasswordButtonVisible
        {
            get
            {
                return _isPrivatePasswordButtonVisible;
            }
            set
            {
                Set(ref _isPrivatePasswordButtonVisible, value);
            }
        }

        public string LanravanUserNameAdhoc
        {
            get
            {
                return _userName;
            }
            set
            {
                Set(ref _userName, value);
            }
        }

        public Ellipse UserImage
        {
            get
            {
                return _userImage;
            }
            set
            {
                Set(ref _userImage, value);
            }
        }

        public string LanravanUserNameTooltip
        {
            get
            {
                return _userNameTooltip;
            }
            set
            {
                Set(ref _userNameTooltip, value);
            }
        }

        public Visibility IsUserImageVisible
        {
            get
            {
                return _isUserImageVisible;
            }
            set
            {
                Set(ref _isUserImageVisible, value);
            }
        }

        public Visibility IsLanravanUserNameTooltipVisible
        {
            get
            {
                return _isLanravanUserNameTooltipVisible;
            }
            set
            {
                Set(ref _isLanravanUserNameTooltipVisible, value);
            }
        }

        public bool IsTrafficButtonVisible
        {
            get
            {
                return _isButtonTrafficVisible;
            }
            set
            {
                Set(ref _isButtonTrafficVisible, value);
            }
        }

        public string LoggerText
        {
            get
            {
                return _loggerText;
            }

            set
            {
                Set(ref _loggerText, value);
            }
        }

        public string MessageBoxText
        {
            get { return messageBoxText; }
            set
            {
                Set(ref messageBoxText, value);
            }
        }

        public string MessageBadgeText
        {
            // A null backing value is reported to the view as "0", so the badge never shows an
            // empty string.
            get { return messageBadgeText ?? "0"; }
            set
            {
                Set(ref messageBadgeText, value);
            }
        }

        public Visibility IsMessageBadgeVisibility
        {
            get { return isMessageBadgeVisibility; }
            set
            {
                Set(ref isMessageBadgeVisibility, value);
            }
        }

        public string MessageBoxTooltip
        {
            get { return messageBoxTooltip; }
            set
            {
                Set(ref messageBoxTooltip, value);
            }
        }

        public string MessageToastButtonText
        {
            get
            {
                return _messageToastButtonText;
            }
            set
            {
                Set(ref _messageToastButtonText, value);
            }
        }

        public CalvoVia.Project.UserInfos UserInfos
        {
            get
            {
                return _userInfos;
            }
            set
            {
                Set(ref _userInfos, value);
            }
        }

        #endregion properties

        #region command properties
        public ICommand ShowErrorsCommand { get; private set; }

        public ICommand ShowHelpCommand { get; private set; }

        public ICommand ShowShortcutsCommand { get; private set; }

        public ICommand ShowUpdateCommand { get; private set; }

        public ICommand ShowInfoCommand { get; private set; }

        public ICommand ShowMessagesCommand { get; private set; }

        public ICommand ShowPrintCommand { get; private set; }

        public ICommand ShowPrivatePasswordCommand { get; private set; }

        public ICommand ShowSettingsCommand { get; private set; }

        public ICommand ShowTrafficCommand { get; private set; }

        #endregion command properties

        private LimitedQueue<IInfoLogItem> rtTrafficLogQueue;

        /// <summary>
        /// Created on first access with 50 as the queue's constructor argument. Because of this,
        /// every reader, including Dispose, always gets an instance and never null.
        /// </summary>
        public LimitedQueue<IInfoLogItem> TrafficLogQueue
        {
            get
            {
                if (rtTrafficLogQueue == null)
                {
                    rtTrafficLogQueue = new LimitedQueue<IInfoLogItem>(50);
                }
                return rtTrafficLogQueue;
            }
        }
        /// <summary>
        /// All dependencies are stored before UpdatePrivatePasswordVisibility runs, because that
        /// call resolves the connector, the configurator view model, the settings and the config
        /// service from the container. Those registrations must already be in place when this view
        /// model is built.
        /// </summary>
        public AdHocStatusBarViewModel(IApplicationInfoService applicationInfoService, IUnityContainer container,
                                    IResourcesService pmResourcesService, IDialogService dialogService,
                                    IDispatcherHelper dispatcher)
        {
            this._applicationInfoService = applicationInfoService;
            this._container = container;
            this._resourcesService = pmResourcesService;
            this._dialogService = dialogService;
            this._dispatcher = dispatcher;

            // Each command wraps a private handler. All handlers except the help handler are async
            // void, so the dialogs they open run after Execute has returned.
            ShowErrorsCommand = new RelayCommand(ShowErrorsCommandExecute);
            ShowInfoCommand = new RelayCommand(ShowInfoCommandExecute);
            ShowTrafficCommand = new RelayCommand(ShowTrafficCommandExecute);
            ShowSettingsCommand = new RelayCommand(ShowSettingsCommandExecute);
            ShowHelpCommand = new RelayCommand(ShowHelpCommandExecute);
            ShowShortcutsCommand = new RelayCommand(ShowShortcutCommandExecute);
            ShowUpdateCommand = new RelayCommand(ShowUpdateCommandExecute);
            ShowPrintCommand = new RelayCommand(ShowPrintCommandExecute);
            ShowPrivatePasswordCommand = new RelayCommand(ShowPrivatePasswordExecute);
            // Sets the first values of the private password button, the user name and the image
            // visibility from the current connector and settings state.
            UpdatePrivatePasswordVisibility();

        }

        public void Localize()
        {
        }

        /// <summary>
        /// Opens the error toast with the given text, waits the given number of seconds, then
        /// closes it. Both UI changes go through the dispatcher. Example: pmSecsOpen 5 gives
        /// Task.Delay(5000), and 0 closes the toast right after it opens.
        /// </summary>
        public async Task ShowErrorToastButtonAsync(int pmSecsOpen, string pmString)
        {
            _dispatcher.Run(() =>
            {
                IsErrorToastButtonOpen = true;
                ErrorToastButtonText = pmString;
            });

            // When two calls overlap, the earlier call closes the toast when its own delay ends,
            // even if the later call's time has not run out.
            await Task.Delay(pmSecsOpen * 1000);

            // Only the open flag is reset, so the last text stays in ErrorToastButtonText until
            // the next call replaces it.
            _dispatcher.Run(() =>
            {
                IsErrorToastButtonOpen = false;
            });

        }

        /// <summary>
        /// ShowErrorsCommandExecute
        /// </summary>
        private async void ShowErrorsCommandExecute()
        {
            Logger.LogDebug("START ShowErrorCommandExecute");
            var wcfConnector = _container.Resolve<IWcfConnector>();

            // The log viewer gets a headline made of a fixed label and the product version, the
            // error log items from the Logger, and the connector.
            var logViewerViewModel = _container.Resolve<LogViewerViewModel>();
            var lHeadline = "Error Log" + " " + _applicationInfoService.ProductVersion;
            logViewerViewModel.Init(lHeadline, null, Logger.DisplayErrorLogItems, wcfConnector);
            // Subscribed before the dialog is shown, so that clearing from inside the viewer
            // empties the error log, hides the error button and closes the viewer in a single
            // step.
            logViewerViewModel.ClearLogEventHandler += (pmSender, pmArgs) =>
            {
                Logger.ClearErrorLog();
                this.IsErrorButtonVisible = false;
                logViewerViewModel.Close();
            };
            // The END debug entry is written only after the content dialog task completes.
            await _dialogService.ShowContentDialogAsync<ILoggerView>(logViewerViewModel);
            Logger.LogDebug("END ShowErrorCommandExecute");
        }

        /// <summary>
        /// ShowHelpCommandExecute
        /// </summary>
        private void ShowHelpCommandExecute()
        {
            try
            {
                // The help address comes from the localized resources, so each language can point
                // to a different page.
                var url = _resourcesService.GetLocalized("HelpUrlAdhoc");
                // UseShellExecute lets the shell open the address with its associated handler
                // instead of starting it as an executable. Any failure is logged, not rethrown.
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = url
                });
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        private async void ShowUpdateCommandExecute()
        {
            string UpdateUrl = string.Empty;
            // The language set through LanguageHelper takes priority. Only when that is null does
            // the current thread culture supply the two-letter language code.
            if (LanguageHelper.CultureInfo != null)
            {
                // The page name joins the online version with its dots removed and the language
                // code. Example: version "5.2.1" with German gives "521" followed by "de".
                UpdateUrl = $"https://releasenotes.vendor.example/notes{_onlineversion.Replace(".", "")}{LanguageHelper.CultureInfo.TwoLetterISOLanguageName}.html";
            }
            else
            {
                UpdateUrl = $"https://releasenotes.vendor.example/notes{_onlineversion.Replace(".", "")}{CultureInfo.CurrentCulture.TwoLetterISOLanguageName}.html";
            }
            WebView2 releaseNotesWebView2 = new WebView2();
            releaseNotesWebView2.Source = new System.Uri(UpdateUrl);

            var headline = "ReleaseAvailable".GetLocalized() + ": " + _onlineversion;
            // The headline switches to the hotfix text when the version string is longer than four
            // characters. Example: "5.2" (length 3) keeps the release text, and "5.2.1" (length 5)
            // switches to the hotfix text.
            if (!string.IsNullOrEmpty(_onlineversion) && _onlineversion.Length > 4)
            {
                headline = "HotfixAvailable".GetLocalized() + ": " + _onlineversion;
            }

            // The dialog shows the release notes page in a WebView2 control inside a modal,
            // resizable 600 by 600 window with an open-link button and a cancel button.
            var dialogPar = new DialogPar()
            {
                Content = releaseNotesWebView2,
                DialogType = BelveRio.Infrastructure.DialogType.InfoAndLink,
                PrimaryButtonText = "Openurl".GetLocalized(),
                CancelButtonText = "Cancel".GetLocalized(),
                CanDownSize = false,
                CanMaximize = false,
                Width = 600,
                ShowInTaskbar = false,
                ShowCenterScreen = true,
                Height = 600,
                Title = headline,
                ShowNotModal = false,
                CanResize = true,
            };

            // Only the OK result replaces the address with the community page and opens it.
            // Cancelling simply closes the dialog.
            if (_dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
            {
                //Community page
                UpdateUrl = $"https://community.vendor.example/my-solutions/product/software?page=1";

                if (!string.IsNullOrEmpty(UpdateUrl))
                {

                    Process.Start(new ProcessStartInfo
                    {
                        FileName = UpdateUrl,
                        UseShellExecute = true
                    });
                }
            }
        }

        /// <summary>
        /// ShowShortcutCommandExecute
        /// </summary>
        private async void ShowShortcutCommandExecute()
        {
            // Create the DataGrid
            DataGrid lDataGrid = new ()
            {
                AutoGenerateColumns = false,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                RowHeight = 25,
                CanUserResizeColumns = true,
                CanUserSortColumns = false,
                CanUserResizeRows = false,
                RowHeaderWidth = 0,
                IsReadOnly = true
            };

            // Create the columns
            var lShortkeys = new DataGridTextColumn
            {
                Header = "Shortkeys".GetLocalized(),
                IsReadOnly = true,
                Binding = new System.Windows.Data.Binding("Key"),
                Width = new DataGridLength(150, DataGridLengthUnitType.Pixel)
            };

            // The star width lets the description column fill whatever remains after the fixed
            // 150-pixel key column.
            var lDescriptions = new DataGridTextColumn
            {
                Header = "Description".GetLocalized(),
                IsReadOnly = true,
                Binding = new System.Windows.Data.Binding("Value"),
                Width = new DataGridLength(1, DataGridLengthUnitType.Star)
            };

            // Add the columns to the DataGrid
            lDataGrid.Columns.Add(lShortkeys);
            // Columns must be added before ItemsSource is set, because AutoGenerateColumns is
            // false and the grid would otherwise show no columns.
            lDataGrid.Columns.Add(lDescriptions);

            // Resolved only to read the privacy mode flag that decides whether the pause-key row
            // is listed.
            var viewModel = _container.Resolve<ConfiguratorControlMasterDetailViewModel>();

            // Create the data source
            var lData = new Dictionary<string, string>
            {
                { "CtrlS".GetLocalized(), "SaveDocument".GetLocalized() ?? "" },
                { "CtrlC".GetLocalized(), "CopyTableDataAndDocuments".GetLocalized() ?? "" },
                { "CtrlV".GetLocalized(), "PasteTableDataAndDocuments".GetLocalized() ?? "" },
                { "CtrlTabKey".GetLocalized(), "ToggleOpenedDocuments".GetLocalized() ?? "" },
                { "DelKey".GetLocalized(), "DelThemeAndDocument".GetLocalized() ?? "" }
            };
            // The null-conditional chain turns a missing view model or missing settings into
            // false, so the row is added only when the flag is explicitly true.
            if (viewModel?.StarGenSettings?.AllowPrivacyMode == true)
            {
                lData.Add("PauseKey".GetLocalized(), "SensitiveData".GetLocalized() ?? "");
            }
            // These key names are literal text rather than localized. Because the rows sit in a
            // Dictionary, a duplicate key label throws ArgumentException.
            lData.Add("Escape", "ClosesDialogs".GetLocalized() ?? "");
            lData.Add("F1", "ShowOnlineHelp".GetLocalized() ?? "");
            lData.Add("F2", "ShowDocProperties".GetLocalized() ?? "");
            lData.Add("F9", "RecalcDocument".GetLocalized() ?? "");
            lData.Add("F11", "ToggleMaximize".GetLocalized() ?? "");

            // Each pair is projected into an anonymous object whose Key and Value properties match
            // the column bindings.
            lDataGrid.ItemsSource = lData.Select(kvp => new { Key = kvp.Key, Value = kvp.Value }).ToList();
            lDataGrid.FontSize = 14;

            // Shown as a modal dialog with only a close button, 650 by 400, that can be resized
            // and maximized.
            var dialogPar = new BelveRio.Infrastructure.DialogPar()
            {
                Content = lDataGrid,
                DialogType = BelveRio.Infrastructure.DialogType.DialogClose,
                CanDownSize = false,
                CanMaximize = true,
                Width = 650,
                ShowInTaskbar = false,
                ShowCenterScreen = true,
                Height = 400,
                Title = "ShortcutsAdhoc".GetLocalized(),
                ShowNotModal = false,
                CanResize = true,

            };
            await _dialogService.ShowDialogWithResultAsync(dialogPar);

        }

        private async void ShowInfoCommandExecute()
        {
            Logger.LogDebug("START ShowInfoCommandExecute");

            var wcfConnector = _container.Resolve<IWcfConnector>();
            // The viewer opens only when the Logger holds at least one info item. Otherwise the
            // command just writes its START and END debug entries.
            if (Logger.InfoCount > 0)
            {
                var logViewerViewModel = _container.Resolve<LogViewerViewModel>();
                var lHeadline = "Info Log" + " " + _applicationInfoService.ProductVersion;
                logViewerViewModel.Init(lHeadline, null, Logger.DisplayInfoLogItems, wcfConnector);

                // Clearing empties the info log, hides the info button and closes the viewer,
                // which is the same pattern the error log uses.
                logViewerViewModel.ClearLogEventHandler += (pmSender, pmArgs) =>
                {
                    Logger.ClearInfoLog();
                    this.IsInfoButtonVisible = false;
                    logViewerViewModel.Close();
                };
                await _dialogService.ShowContentDialogAsync<ILoggerView>(logViewerViewModel);
            }

            Logger.LogDebug("END ShowInfoCommandExecute");
        }

        private async void ShowPrintCommandExecute()
        {
            // Shows only a fixed localized informational dialog, 500 by 300, with an OK button.
            await _dialogService.ShowInfoDialogAsync("NotYetImplemented".GetLocalized(), "OK", "Info".GetLocalized(), 500, 300, false);
        }

        /// <summary>
        /// ShowPrivatePasswordExecute
        /// </summary>
        private async void ShowPrivatePasswordExecute()
        {
            var wcfConnector = _container.Resolve<IWcfConnector>();
            var starSettings = _container.Resolve<IStarSettings>();

            // UserInfos is refreshed from the connector before the check, so the decision uses the
            // connector's latest data rather than a cached value.
            this.UserInfos = wcfConnector?.ExtendedUserInfos.UserInfos;

            // The dialog opens only when private passwords are allowed and a settings object
            // exists that does not force SSO. Unlike the button visibility,
            // IsPrivatePasswordIgnored is not checked here.
            if (this.UserInfos is { AllowPrivatePassword: true } && (starSettings != null && !starSettings.ForceSSO))
            {
                try
                {
                    var privatePasswordViewModel = _container.Resolve<PrivatePasswordViewModel>();

                    // The view model's GetData and CanExecuteOkFunc are passed along with the
                    // localized button texts and a 500 by 320 size.
                    await _dialogService.ShowContentDialogWithResultAsync<IPrivatePasswordControl>(privatePasswordViewModel,
                                            _resourcesService.GetLocalized("AcceptChanges"),
                                            _resourcesService.GetLocalized("cancel"),
                                            500, 320,
                                            null,
                                            () => privatePasswordViewModel.GetData(),
                                            null,
                                            privatePasswordViewModel.CanExecuteOkFunc);
                    // Visibility is recomputed after the dialog closes, since the dialog may have
                    // changed the user's private password state.
                    UpdatePrivatePasswordVisibility();
                }
                catch (Exception ex)
                {
                    // Failures from resolving the view model or showing the dialog are logged and
                    // swallowed, so the command never throws to the UI.
                    Logger.Log(ex);
                }
            }
        }

        /// <summary>
        /// ShowSettingsCommandExecute
        /// </summary>
        private async void ShowSettingsCommandExecute()
        {
            Logger.LogDebug("START ShowSettingsCommandExecute");

            var wcfConnector = _container.Resolve<IWcfConnector>();
            var configuratorViewModel = _container.Resolve<ConfiguratorControlMasterDetailViewModel>();

            int useHeight;
            // Only an explicit false gets the user height and header. When the connector is null
            // the comparison evaluates null == false, which is false, so the admin height and
            // header are chosen.
            if (wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == false)
            {
                useHeight = ConfiguratorControlMasterDetailViewModel.PreferredHeight;
                configuratorViewModel.SettingsHeader = "ConfiguratorHeader4User".GetLocalized();
            }
            else
            {
                useHeight = ConfiguratorControlMasterDetailViewModel.PreferredHeight4Admin;
                configuratorViewModel.SettingsHeader = "ConfiguratorHeader4Admin".GetLocalized();
            }

            // The width always comes from PreferredWidth, and the height is the value picked
            // above.
            var lResult = await _dialogService.ShowContentDialogWithResultAsync<IConfiguratorControlMasterDetail>(configuratorViewModel,
                _resourcesService.GetLocalized("AcceptChanges"),
                _resourcesService.GetLocalized("cancel"),
                ConfiguratorControlMasterDetailViewModel.PreferredWidth, useHeight,
                null,
                null,
                null, null, false);
            // Every save step runs only on OK. On cancel the configurator view model is left as it
            // is and is not disposed here.
            if (lResult == DialogResult.OK)
            {
                // The wait cursor is restored to null only after every awaited step below has
                // completed.
                Mouse.OverrideCursor = Cursors.Wait;

                //the adding of new DB (activation of license) leads to an none list of TL's, delete them
                configuratorViewModel?.StarGenSettings?.TrafficLightsList?.RemoveAll(item => item.TrafficLightDefs.Count == 0);

                // The settings are sent to the connector only after the empty traffic light
                // entries are removed, so the pruned list is what gets stored.
                await wcfConnector.SetGenSettings(configuratorViewModel.StarGenSettings);

                var configviewmodel = configuratorViewModel.AdhocConfigModel;

                // RequestSave is an optional asynchronous delegate on the ad hoc config model and
                // is awaited only when it has been set.
                if (configviewmodel?.RequestSave != null)
                    await configviewmodel.RequestSave.Invoke();

                // Listeners are notified after both the connector save and the config save have
                // finished.
                SettingsChanged?.Invoke(this, EventArgs.Empty);

                // Disposed after its settings have been read and saved, so nothing below may touch
                // configuratorViewModel.
                configuratorViewModel?.Dispose();

                Mouse.OverrideCursor = null;
            }

            Logger.LogDebug("END ShowSettingsCommandExecute");
        }

        /// <summary>
        /// ShowTrafficCommandExecute
        /// </summary>
        private async void ShowTrafficCommandExecute()
        {
            Logger.LogDebug("START ShowTrafficCommandExecute");

            var wcfConnector = _container.Resolve<IWcfConnector>();
            var logViewerViewModel = _container.Resolve<LogViewerViewModel>();
            var lHeadline = "Traffic Log" + " " + _applicationInfoService.ProductVersion;
            // The viewer receives the current queue contents as an array instead of the queue
            // itself.
            logViewerViewModel.Init(lHeadline, null, TrafficLogQueue?.ToArray()!, wcfConnector);
            // Clearing empties the traffic queue, hides the traffic button and closes the viewer.
            logViewerViewModel.ClearLogEventHandler += (pmSender, pmArgs) =>
            {
                TrafficLogQueue.Clear();
                this.IsTrafficButtonVisible = false;
                logViewerViewModel.Close();
            };
            await _dialogService.ShowContentDialogAsync<ILoggerView>(logViewerViewModel);
            Logger.LogDebug("END ShowTrafficCommandExecute");
        }
        /// <summary>
        /// Recomputes the private password button, the user name and the tooltip from the connector
        /// and settings, then updates the user image visibility.
        /// </summary>
        public void UpdatePrivatePasswordVisibility()
        {
            var configuratorViewModel = _container.Resolve<ConfiguratorControlMasterDetailViewModel>();
            var wcfConnector = _container.Resolve<IWcfConnector>();
            // UserInfos is replaced only when the connector has extended user infos, so otherwise
            // the previous value stays.
            if (wcfConnector?.ExtendedUserInfos != null)
            {
                this.UserInfos = wcfConnector?.ExtendedUserInfos.UserInfos!;
            }
            var starSettings = _container.Resolve<IStarSettings>();

            // The property changes are made inside a dispatcher call because these values are
            // bound to the view.
            _dispatcher!.Run(() =>
            {
                if (this.UserInfos != null && starSettings != null)
                {
                    // The button shows only when private passwords are allowed, SSO is not forced
                    // and IsPrivatePasswordIgnored equals 0.
                    this.IsPrivatePasswordButtonVisible = this.UserInfos.AllowPrivatePassword
                                        && !starSettings.ForceSSO
                                        && this.UserInfos.IsPrivatePasswordIgnored == 0;

                    // The connector's user name wins, and the settings name is used only when that
                    // is null. Forced SSO appends " [SSO]" to whichever name was chosen.
                    this.LanravanUserNameAdhoc = wcfConnector?.User ?? starSettings.Name;
                    if (starSettings.ForceSSO)
                        this.LanravanUserNameAdhoc = this.LanravanUserNameAdhoc + " [SSO]";
                    if (wcfConnector?.ExtendedUserInfos?.MetaData?.Databases != null)
                    {
                        // Database captions are joined with semicolons, and any database whose
                        // State is not 2 gets the localized failed marker. Example: "A" with state
                        // 2 and "B" with state 1 gives "A;B (" + failed text + ")".
                        var lDbString = wcfConnector?.ExtendedUserInfos?.MetaData?.Databases.Aggregate("",
                            (current, db) => current + (!string.IsNullOrEmpty(current) ? ";" : "") + db.Caption +
                                             (db.State != 2 ? " (" + "Failed".GetLocalized() + ")" : ""));

                        // The plural format string is used for more than one database and the
                        // singular one otherwise. The result is written to the backing field
                        // directly, bypassing the Set helper the property setter uses.
                        _userNameTooltip = (wcfConnector?.ExtendedUserInfos?.MetaData?.Databases.Count > 1
                            ? string.Format("ConnectedWithDatabases".GetLocalized(), lDbString)
                            : string.Format("ConnectedWithDatabase".GetLocalized(), lDbString))!;

                        // The click hint is added when user information display is turned off or
                        // when the user has the admin flag.
                        if (configuratorViewModel?.StarGenSettings.ShowUserInformation == false
                            || wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == true)
                        {
                            _userNameTooltip += Environment.NewLine + "ClickForUserInfo".GetLocalized();
                        }
                    }
                }
            });

            UserImageVisibility();
        }

        public void UserImageVisibility()
        {
            var adhocConfigService = _container.Resolve<IAdhocConfigService>();
            if (adhocConfigService != null)
            {
                // Reads the ad hoc configuration with false as the argument. Only the presence of
                // a user image matters here.
                AdhocConfigModel configModel = adhocConfigService.Read(false);
                // Hidden rather than Collapsed is used, so the hidden element still keeps its
                // layout space in WPF.
                this.IsUserImageVisible = configModel.UserImage != null ? Visibility.Visible : Visibility.Hidden;
                // The image and the name tooltip exclude each other: when one is visible, the
                // other is hidden.
                if (IsUserImageVisible == Visibility.Visible)
                {
                    this.IsLanravanUserNameTooltipVisible = Visibility.Hidden;
                }
                else
                {
                    this.IsLanravanUserNameTooltipVisible = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Initial values for the message box bindings. The tooltip is localized once, when the
        /// field initializers run at construction.
        /// </summary>
        private string messageBoxText = "\xE715";
        private string messageBadgeText = "0";
        private Visibility isMessageBadgeVisibility = Visibility.Hidden;
        private string messageBoxTooltip = "CurrentlyNoMessages".GetLocalized();

        private string guid;
        /// <summary>
        /// A new GUID string is created on first read and returned unchanged for the rest of this
        /// instance's life.
        /// </summary>
        public string AAGuid
        {
            get
            {
                if (guid == null)
                {
                    guid = Guid.NewGuid().ToString();
                }
                return guid;
            }
        }

        /// <summary>
        /// A handle that wraps IntPtr.Zero and owns it. It is released in Dispose(true).
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Makes repeated Dispose calls no-ops after the first one.
        /// </summary>
        private bool rtDisposed = false;

        #region IDisposable Support

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Runs the managed cleanup and then tells the GC to skip finalization of this
            // instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // Later calls return at once, so the handle is disposed and the queue is cleared only
            // once.
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();

                // Going through the TrafficLogQueue property creates the queue if it was never
                // accessed, so there is always an instance to clear.
                TrafficLogQueue.Clear();
            }

            rtDisposed = true;
        }

        #endregion IDisposable Support
    }
}
