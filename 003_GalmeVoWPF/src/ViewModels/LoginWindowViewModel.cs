/*
 * Runs a WPF login window: it loads saved server connections from an auth config service, shows
 * the chosen connection's URL and login, and enables the login command only when the credentials,
 * URL and connection list fit together. Logging in runs LoginAsync on a worker task. LoginAsync
 * opens a session through a WCF connector taken from the container and handles MFA,
 * private-password and per-database second logins. The command handler then saves the config, sets
 * languages, loads repository configs, navigates onward and asks the window to close. Static
 * ConnectionHelper values steer single sign-on, the preselected connection and project, the title
 * and which controls are visible. The static StarSettings object is reset before login, filled
 * after it, and shared with the rest of the application.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Dialog;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using SolriNia.WPF.Helpers;
using BelveRio.CommonControls;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.MVVM;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Unity;

namespace GalmeVo.WPF.ViewModels
{
    /// <summary>
    /// View model behind the login window; the view binds to its properties and commands, and the
    /// class keeps several fields in sync with the static ConnectionHelper and StarSettings state
    /// used across the app.
    /// </summary>
    public class LoginWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Invoked once a login has succeeded and navigation has been requested, so the owning
        /// window can close itself.
        /// </summary>
        public EventHandler CloseRequestHandler;

        private const string TcpEndpointDefault = "localhost:8888";

        static readonly Func<string, string> ConnectionFormatProvider =
            tcpEndPoint => $"HTTP://{tcpEndPoint}/TalveTroWCF/TalveTroWCFService";

        /// <summary>
        /// General Options which will be used while runtime
        /// </summary>
        private static IStarSettings _starSettings;

        private readonly IApplicationInfoService _applicationInfoService;
        private readonly IAppSettingsProvider _appSettingsProvider;

        private readonly string ButtonLoginContentDefault = "Login";
        private readonly IAuthConfigService _authConfigService;
        private readonly IDialogService _dialogService;
        private readonly IDispatcherHelper _dispatcherHelper;
        /// <summary>
        /// The static ConnectionFormatProvider is set before any instance exists, so this instance
        /// initializer can call it safely.
        /// </summary>
        private readonly string ConnectionDefault = ConnectionFormatProvider(TcpEndpointDefault);

        /// <summary>
        /// Index 0 holds the dashboard page name and index 1 the ad hoc page name;
        /// LoginModeDashboardExecute, LoginModeAdHocExecute and SetUpLoginWindowProperties pick
        /// entries by these positions.
        /// </summary>
        private readonly List<string> DefaultApplicationList = new List<string>
            { CalvoVia.Functions.EnumUtils.FirstName(NavigationConstants.PageKeysEnum.DASHBOARD), CalvoVia.Functions.EnumUtils.FirstName(NavigationConstants.PageKeysEnum.ADHOC) };

        private readonly IResourcesService _resourcesService;
        private readonly IUnityContainer _unityContainer;
        private readonly IAdhocConfigService _adhocConfigService;

        /// <summary>
        /// Upper-case scheme names; PopulateConnectionsFromUrls compares the upper-cased URL scheme
        /// against Https and maps every other scheme to Http.
        /// </summary>
        private const string Http = "HTTP";
        private const string Https = "HTTPS";

        private readonly INavigationService rtNavigationService;

        private readonly string UserNameDefault = "";
        private readonly string PasswordDefault = "";

        private string _applicationTitle = string.Empty;

        private string _buttonLoginContent;
        private string _errorLoginContent;
        private string _errorLoginTooltip;
        private ObservableCollection<string> _cbxApplicationList;
        private string _currentUrl;
        private bool _isBtnUserNamesListVisible = true;
        private INotifyPropertyChanged _infoPopupViewModel;
        private bool _isApplicationComboboxVisible;
        private bool _isInvalidConnection;
        private bool _isApplicationTextVisible;
        /// <summary>
        /// Nullable so the check box can report no value; AutoLoginCheckedAsync writes the setting
        /// only when a value is present.
        /// </summary>
        private bool? _isAutoLoginEnabled;
        private bool _isBusy;
        private bool _isButtonUriHelperEnabled = true;
        private bool _isEnabled = true;
        private string _password;
        private string _selectedProject;
        private bool _adhocIsUsed;
        private bool _dashboardIsUsed;
        private int _selectedProjectIndex;
        private bool _showInfoPopup;
        private bool _showUserNamesPopup;
        private string _tblConnection;
        private string _tblPassword;
        private string _tblUserName;
        private string _tcpEndPoint;
        private string _userName;
        private ObservableCollection<string> _userNamesCollection;
        private ObservableCollection<LoginConnection> _loginConnections;
        /// <summary>
        /// Backing field for the connection picked in the list; assigning the property also updates
        /// URL, login, error display and the stored config.
        /// </summary>
        private LoginConnection _selectedLoginConnection;
        private Style _loginButtonStyle;

        public LoginWindowViewModel(IUnityContainer unityContainer, INavigationService navigationService, IDialogService dialogService,
            IDispatcherHelper dispatcherHelper,
            IApplicationInfoService applicationInfoService, IAppSettingsProvider appSettingsProvider, IResourcesService pmResourcesService,
            IAuthConfigService pmAuthConfigService, IAdhocConfigService pmAdhocConfigService)
        {
            // Services are stored first because the setters, GetLoginParams and ReadConnections
            // below already use them.
            _unityContainer = unityContainer;
            rtNavigationService = navigationService;
            _dialogService = dialogService;
            _authConfigService = pmAuthConfigService;
            _applicationInfoService = applicationInfoService;
            _appSettingsProvider = appSettingsProvider;
            _resourcesService = pmResourcesService;
            _adhocConfigService = pmAdhocConfigService;

            _dispatcherHelper = dispatcherHelper;
            UserNamesCollection = new ObservableCollection<string>();
            CbxApplicationList = new ObservableCollection<string>(DefaultApplicationList);
            // Commands must exist before CurrentUrl, UserName and Password are assigned, because
            // their setters call RaiseCommands, which touches LoginCommand.
            LoginCommand = new RelayCommand(LoginCommandExecute, CanLogin);
            UserNameListCommand = new RelayCommand(UserNameListCommandExecute, CanLoadUserNameList);
            ChangeUserNameCommand = new RelayCommand<object>(ChangeUserNameCommandExecute);
            UriHelperCommand = new RelayCommand(OpenConnectionManager);
            ShowInfoCommand = new RelayCommand(ShowInfoCommandExecute);

            AutoLoginChangedCommand = new RelayCommand(AutoLoginChangedCommandExecute);
            HelpCommand = new RelayCommand(HelpCommandExecute);
            LoginmodeAdhocCommand = new RelayCommand(LoginModeAdHocExecute);
            LoginmodeDashboardCommand = new RelayCommand(LoginModeDashboardExecute);
            LanravanDeCommand = new RelayCommand(LanravanDeCommandExecute);
            // These setters also run RaiseCommands and SetLoginButtonContent, so the login button
            // text and enabled state match the initial values.
            CurrentUrl = ConnectionDefault;
            UserName = UserNameDefault;
            Password = PasswordDefault;
            ButtonLoginContent = ButtonLoginContentDefault;
            ErrorLabelContent = string.Empty;
            ErrorLabelTooltip = string.Empty;
            // Starts with the normal login button style; _OnLoginConnectionValueChanged swaps in
            // the error style when the selected URL is not a valid absolute URI.
            LoginButtonStyle = Application.Current.FindResource("U4LoginButtonStyle") as Style;
            // Resets StarSettings and fills its login languages before any login attempt can read
            // them.
            GetLoginParams();
            ApplicationVersion = _applicationInfoService.ApplicationVersion;
            ConnectionHelper.ConnectionFileVersion = _applicationInfoService.ApplicationVersion;
            ProductVersion = _applicationInfoService.ProductVersion;
            ConnectionHelper.ConnectionProductVersion = _applicationInfoService.ProductVersion;

            // -1 marks that no application was chosen yet; LoginAsync then falls back to the
            // dashboard entry.
            SelectedProjectIndex = -1;
            SelectedProject = "";
            // ReadConnections is async void and returns at its first await that does not finish at
            // once, so the steps below see LoginConnections as it is at that moment, possibly this
            // empty collection; ReadConnections later replaces it with the sorted list.
            LoginConnections = new ObservableCollection<LoginConnection>();
            ReadConnections();
            // Comes from commandline parameter 'connection'
            GetConnectionParameter();
            // Comes from commandline parameter 'project'
            if (!string.IsNullOrEmpty(ConnectionHelper.DashboardName) && LoginConnections.Any())
            {
                // Writes the backing field directly, so no change notification is raised for
                // SelectedProject here.
                _selectedProject = ConnectionHelper.DashboardName;
                var selectedLoginConnection = GetSelected();
                if (selectedLoginConnection != null)
                {
                    selectedLoginConnection.DefaultProjectName = _selectedProject;
                    // Assigning the property runs _OnLoginConnectionValueChanged, which marks this
                    // connection as selected and writes the list back to the config.
                    SelectedLoginConnection = selectedLoginConnection;
                }
            }

            // For single sign-on, clearing the user name lets LoginAsync take its single sign-on
            // branch when the password is empty too, and the login starts immediately without user
            // input.
            if (ConnectionHelper.IsSingleSignOn)
            {
                UserName = "";
                _userName = "";
                LoginCommand.Execute(null);
            }
        }

        /// <summary>
        /// Loads the stored connections, builds them from the plain URL list when none are stored,
        /// sorts them by Header and selects the flagged connection or else the first one.
        /// </summary>
        private async void ReadConnections()
        {
            var readResult = await _authConfigService.ReadAsync();
            if (readResult is AuthConfigModelEx authConfigModelEx)
            {
                if (authConfigModelEx.LoginConnections != null)
                {
                    // Copies the stored connections into a new observable collection so the view
                    // receives a change notification for the property.
                    LoginConnections = new ObservableCollection<LoginConnection>(authConfigModelEx.LoginConnections);
                }
                else
                {
                    LoginConnections = new ObservableCollection<LoginConnection>();
                }

                // Connections are derived from Urls only when the config holds no connection
                // objects, so existing connections are never duplicated from the URL list.
                if (!LoginConnections.Any())
                    if (authConfigModelEx.Urls != null && authConfigModelEx.Urls.Any())
                    {
                        PopulateConnectionsFromUrls(authConfigModelEx);
                    }
            }
            else
            if (readResult is AuthConfigModel && readResult.Urls != null && readResult.Urls.Any())
            {
                PopulateConnectionsFromUrls(readResult);
            }

            // Sorting builds a new collection, so GetSelected below reads the sorted list; the
            // Selected flags carry over because the same objects are reused.
            LoginConnections = new ObservableCollection<LoginConnection>(LoginConnections.OrderBy(x => x.Header));
            if (LoginConnections.Any())
            {
                // GetSelected uses SingleOrDefault, so it returns null when no connection is
                // flagged and throws when more than one is.
                var firstOrDefault = GetSelected();
                if (firstOrDefault != null)
                {
                    SelectedLoginConnection = firstOrDefault;
                }
                else
                {
                    // With no flagged connection the first one by Header is used; the setter then
                    // flags it and persists the choice.
                    SelectedLoginConnection = LoginConnections[0];
                }
            }
            else
            {
                // An empty list clears the selection; the property handler returns at once on
                // null, so URL and user name keep their values.
                SelectedLoginConnection = null;
            }
        }

        /// <summary>
        /// Applies a connection name given at startup: the first connection whose name matches it,
        /// ignoring case, becomes selected. Auto-login is then switched off unless single sign-on
        /// is requested.
        /// </summary>
        private void GetConnectionParameter()
        {
            if (LoginConnections.Any())
            {
                if (!string.IsNullOrEmpty(ConnectionHelper.ConnectionName))
                {
                    foreach (var loginConnection in LoginConnections)
                    {
                        if (!string.IsNullOrEmpty(loginConnection.ConnectionName) &&
                            loginConnection.ConnectionName.ToUpper().Equals(ConnectionHelper.ConnectionName.ToUpper()))
                        {
                            SelectedLoginConnection = loginConnection;
                            break;
                        }
                    }
                }

                // Only reached when connections exist, so with an empty list the auto-login
                // setting keeps its previous value.
                IsAutoLoginEnabled = false;
                if (ConnectionHelper.IsSingleSignOn)
                {
                    IsAutoLoginEnabled = true;
                    UserName = "";
                    _userName = "";
                }
            }
        }

        private void PopulateConnectionsFromUrls(AuthConfigModelEx authConfigModelEx)
        {
            // Distinct drops exact duplicates only; URLs that differ in case or a trailing slash
            // each become their own connection.
            foreach (var url in authConfigModelEx.Urls.Distinct())
            {
                var loginConnection = new LoginConnection();
                var parts = url.Split(':');
                if (parts.Length > 1)
                {
                    if (parts[0].ToUpper().Equals(Https))
                    {
                        loginConnection.Protocol = Https;
                    }
                    else
                    {
                        loginConnection.Protocol = Http;
                    }

                    if (parts.Length > 2)
                    {
                        // TrimStart removes the "//" that follows the scheme; parts beyond index
                        // 2, as in an address with more colons, are ignored.
                        loginConnection.ServerName = parts[1].TrimStart('/');
                        // With a port but no '/' after it, the postfix is empty. A port that is
                        // not a number leaves the port unset but still sets the postfix.
                        parts[2] = parts[2].Contains('/') ? parts[2] : parts[2] + "/";
                        var index = parts[2].IndexOf('/');
                        if (index > -1)
                        {
                            uint portAsNumber;
                            // TryParse rejects negatives, text and values above uint range,
                            // leaving Port at its default in those cases.
                            if (uint.TryParse(parts[2].Substring(0, index), out portAsNumber)) loginConnection.Port = portAsNumber;
                            loginConnection.ServicePostfix = parts[2].Substring(index + 1);
                        }
                    }
                    else
                    {
                        // Without a port, the split is limited to two pieces so the whole path
                        // stays together: "//srv/a/b" gives ServerName "srv" and ServicePostfix
                        // "a/b".
                        var parts2 = parts[1].TrimStart('/').Split(new[] { '/' }, 2);
                        loginConnection.ServerName = parts2[0];
                        if (parts2.Length > 1)
                        {
                            loginConnection.ServicePostfix = parts2[1];
                        }
                    }
                }

                loginConnection.Url = url;
                // A fresh Guid is created on every run, so SetSelected matches connections by this
                // Id rather than by URL.
                loginConnection.Id = Guid.NewGuid();
                LoginConnections.Add(loginConnection);
            }
        }

        /// <summary>
        /// Flags the connection with the same Id as selected and clears the flag on all others,
        /// which keeps the at-most-one rule that GetSelected relies on. A null argument throws.
        /// </summary>
        public void SetSelected(LoginConnection connection)
        {
            for (int i = 0, n = LoginConnections.Count; i < n; i++)
            {
                var loginConnection = LoginConnections[i];
                if (connection.Id.Equals(loginConnection.Id))
                {
                    loginConnection.Selected = true;
                }
                else
                {
                    loginConnection.Selected = false;
                }
            }
        }

        public LoginConnection GetSelected()
        {
            // Throws InvalidOperationException if more than one connection carries the Selected
            // flag.
            return LoginConnections.SingleOrDefault(x => x.Selected);
        }

        /// <summary>
        /// Resolved lazily from WpfContainerManager on first use and cached in a static field, so
        /// every instance and every later access share one settings object.
        /// </summary>
        public static IStarSettings StarSettings
        {
            get
            {
                if (_starSettings == null)
                {
                    _starSettings = WpfContainerManager.Container.Resolve<IStarSettings>();
                }

                return _starSettings;
            }
        }

        public string ApplicationTitle
        {
            get { return _applicationTitle; }
            set
            {
                Set(ref _applicationTitle, value, nameof(ApplicationTitle));
            }
        }

        public string ApplicationVersion { get; set; }
        public string ProductVersion { get; set; }

        public ICommand AutoLoginChangedCommand { get; private set; }

        public string ButtonLoginContent
        {
            get { return _buttonLoginContent; }
            set
            {
                Set(ref _buttonLoginContent, value, nameof(ButtonLoginContent));
            }
        }

        public ObservableCollection<string> CbxApplicationList
        {
            get { return _cbxApplicationList; }
            set { Set(ref _cbxApplicationList, value, nameof(CbxApplicationList)); }
        }

        public RelayCommand<object> ChangeUserNameCommand { get; private set; }

        public string CurrentUrl
        {
            get { return _currentUrl; }
            set
            {
                // Set returns true only when the value changed, so re-entering the same URL does
                // not re-evaluate the login command.
                if (Set(ref _currentUrl, value, nameof(CurrentUrl)))
                {
                    RaiseCommands();
                }
            }
        }

        public ICommand HelpCommand { get; private set; }
        public ICommand LanravanDeCommand { get; private set; }
        public ICommand LoginmodeAdhocCommand { get; private set; }
        public ICommand LoginmodeDashboardCommand { get; private set; }

        public INotifyPropertyChanged InfoPopupViewModel
        {
            get { return _infoPopupViewModel; }
            set { Set(ref _infoPopupViewModel, value, nameof(InfoPopupViewModel)); }
        }

        public bool IsApplicationComboboxVisible
        {
            get { return _isApplicationComboboxVisible; }
            set { Set(ref _isApplicationComboboxVisible, value, nameof(IsApplicationComboboxVisible)); }
        }

        public string ErrorLabelContent
        {
            get { return _errorLoginContent; }
            set { Set(ref _errorLoginContent, value, nameof(ErrorLabelContent)); }
        }

        public string ErrorLabelTooltip
        {
            get { return _errorLoginTooltip; }
            set { Set(ref _errorLoginTooltip, value, nameof(ErrorLabelTooltip)); }
        }

        public bool IsApplicationTextVisible
        {
            get { return _isApplicationTextVisible; }
            set { Set(ref _isApplicationTextVisible, value, nameof(IsApplicationTextVisible)); }
        }

        public bool? IsAutoLoginEnabled
        {
            get { return _isAutoLoginEnabled; }
            set { Set(ref _isAutoLoginEnabled, value, nameof(IsAutoLoginEnabled)); }
        }

        public bool IsBtnUserNamesListVisible
        {
            get { return _isBtnUserNamesListVisible; }
            set
            {
                Set(ref _isBtnUserNamesListVisible, value, nameof(IsBtnUserNamesListVisible));
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { Set(ref _isBusy, value, nameof(IsBusy)); }
        }

        public bool IsButtonUriHelperEnabled
        {
            get { return _isButtonUriHelperEnabled; }
            set { Set(ref _isButtonUriHelperEnabled, value, nameof(IsButtonUriHelperEnabled)); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { Set(ref _isEnabled, value, nameof(IsEnabled)); }
        }

        public RelayCommand LoginCommand { get; private set; }

        public string Password
        {
            get { return _password; }
            set
            {
                // A change refreshes the login command state and switches the button between
                // normal login and single sign-on text.
                if (Set(ref _password, value, nameof(Password)))
                {
                    RaiseCommands();
                    SetLoginButtonContent();
                }
            }
        }

        public string SelectedProject
        {
            get { return _selectedProject; }
            set
            {
                Set(ref _selectedProject, value, nameof(SelectedProject));
            }
        }

        public int SelectedProjectIndex
        {
            get { return _selectedProjectIndex; }
            set { Set(ref _selectedProjectIndex, value, nameof(SelectedProjectIndex)); }
        }

        public ICommand ShowInfoCommand { get; private set; }

        public bool ShowInfoPopup
        {
            get { return _showInfoPopup; }
            set
            {
                Set(ref _showInfoPopup, value, nameof(ShowInfoPopup));
            }
        }

        public bool ShowUserNamesPopup
        {
            get { return _showUserNamesPopup; }
            set
            {
                Set(ref _showUserNamesPopup, value, nameof(ShowUserNamesPopup));
            }
        }

        public bool AdhocIsUsed
        {
            get { return _adhocIsUsed; }
            set { Set(ref _adhocIsUsed, value, nameof(AdhocIsUsed)); }
        }

        public bool DashboardIsUsed
        {
            get { return _dashboardIsUsed; }
            set { Set(ref _dashboardIsUsed, value, nameof(DashboardIsUsed)); }
        }

        public string TblConnection
        {
            get { return _tblConnection; }
            set { Set(ref _tblConnection, value, nameof(TblConnection)); }
        }

        public string TblPassword
        {
            get { return _tblPassword; }
            set { Set(ref _tblPassword, value, nameof(TblPassword)); }
        }

        public string TblUserName
        {
            get { return _tblUserName; }
            set { Set(ref _tblUserName, value, nameof(TblUserName)); }
        }

        public ICommand UriHelperCommand { get; private set; }

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (Set(ref _userName, value, nameof(UserName)))
                {
                    RaiseCommands();
                    SetLoginButtonContent();
                }
            }
        }

        public Visibility ShowClassicLink
        {
            get
            {
                // Both branches return Collapsed.
                if (!NetworkHelpers.IsLanravanDomain())
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility ShowLanravanLogo
        {
            get
            {
                // These visibility properties read ConnectionHelper on each get and raise no
                // change notification, so the view sees only the value present when it binds.
                if (!ConnectionHelper.NoLanravanLogo)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility ShowConnections
        {
            get
            {
                if (!ConnectionHelper.NoConnectionList)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility ShowAbout
        {
            get
            {
                if (!ConnectionHelper.NoAboutButton)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility ShowApplications
        {
            get
            {
                if (!ConnectionHelper.NoApplicationSelection)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public ObservableCollection<LoginConnection> LoginConnections
        {
            get { return _loginConnections; }
            set { Set(ref _loginConnections, value, nameof(LoginConnections)); }
        }

        public LoginConnection SelectedLoginConnection
        {
            get { return _selectedLoginConnection; }
            set
            {
                // The result of Set is ignored, so assigning even the same connection reruns the
                // handler, which rewrites URL, user name and the stored config.
                Set(ref _selectedLoginConnection, value, nameof(SelectedLoginConnection));
                _OnLoginConnectionValueChanged(_selectedLoginConnection);
            }
        }

        public Style LoginButtonStyle
        {
            get { return _loginButtonStyle; }
            set
            {
                // Raises PropertyChanged on every assignment, with no equality check.
                _loginButtonStyle = value;
                OnPropertyChanged(nameof(LoginButtonStyle));
            }
        }

        /// <summary>
        /// Reports whether the server name consists only of ASCII letters, digits and dots, and
        /// lists each offending character. For "my-srv.local" it returns false with
        /// invalidCharacters ["-"]; for an empty string it returns false with an empty list because
        /// the pattern needs at least one character.
        /// </summary>
        public static bool IsValidServerString(string serverInput, out string[] invalidCharacters)
        {
            var invalidChars = new List<string>();

            // Regular expression to match only alphanumeric characters and dots.
            string regexPattern = @"^[a-zA-Z0-9\.]+$";

            // Regular expression to detect invalid characters in string
            string detectPattern = @"[^a-zA-Z0-9\.]";

            // Find invalid characters.
            var invalidMatches = Regex.Matches(serverInput, detectPattern);
            foreach (Match invalidMatch in invalidMatches)
            {
                invalidChars.Add(invalidMatch.Value);
            }

            invalidCharacters = invalidChars.ToArray();

            // Check if the input matches the regex pattern for a valid server name.
            return Regex.IsMatch(serverInput, regexPattern);
        }

        /// <summary>
        /// Updates the view when the selected connection changes by presenting the connection values.
        /// </summary>
        /// <param name="selectedLoginConnection"></param>
        private async void _OnLoginConnectionValueChanged(LoginConnection selectedLoginConnection)
        {
            // Reached with null when ReadConnections finds no connections; nothing on screen or in
            // the config changes then.
            if (selectedLoginConnection == null)
            {
                return;
            }

            SetSelected(selectedLoginConnection);
            // Setting CurrentUrl re-evaluates CanLogin, which also rejects a URL that is not a
            // valid absolute URI.
            CurrentUrl = selectedLoginConnection.Url;

            // Only the URL decides the warning; the server-name check below just adds detail to
            // the tooltip, listing characters such as "_, -".
            if (!IsValidUrl(CurrentUrl))
            {
                var isValidServerString = IsValidServerString(selectedLoginConnection.ServerName ?? string.Empty, out var invalidCharacters);
                var invalidCharactersString = string.Join(", ", invalidCharacters);

                ErrorLabelContent = "\uE7BA"; // WarnSign;
                ErrorLabelTooltip = "Invalid server name: " + selectedLoginConnection.ServerName;
                if (!isValidServerString)
                {
                    ErrorLabelTooltip += System.Environment.NewLine + "Invalid characters: " + invalidCharactersString;
                }

                LoginButtonStyle = Application.Current.FindResource("U4LoginButtonStyleError") as Style;
            }
            else
            {
                ErrorLabelContent = string.Empty;
                ErrorLabelTooltip = string.Empty;
                LoginButtonStyle = Application.Current.FindResource("U4LoginButtonStyle") as Style;
            }

            // May set null or an empty login, which SetLoginButtonContent then treats as a single
            // sign-on setup.
            UserName = selectedLoginConnection.Login;

            // Re-reads the config and writes it back with the current list, so the Selected flags
            // set above are persisted.
            var readResult = await _authConfigService.ReadAsync();
            var authConfigModelEx = new AuthConfigModelEx(readResult, LoginConnections.ToList());
            await _authConfigService.WriteAsync(authConfigModelEx);
        }

        public ICommand UserNameListCommand { get; private set; }

        public ObservableCollection<string> UserNamesCollection
        {
            get { return _userNamesCollection; }
            set { Set(ref _userNamesCollection, value, nameof(UserNamesCollection)); }
        }

        /// <summary>
        /// Builds the window title from the product version, adds the application version in
        /// brackets when NetworkHelpers.IsLanravanDomain returns true, and lets
        /// ConnectionHelper.IndivTitle replace it entirely; then loads the config, which may
        /// auto-login.
        /// </summary>
        public override void OnNavigatedTo(object param)
        {
            base.OnNavigatedTo(param);

            if (NetworkHelpers.IsLanravanDomain())
            {
                ApplicationTitle = $"LANRAVAN.starlight+ {_applicationInfoService.ProductVersion} [{_applicationInfoService.ApplicationVersion}]";
            }
            else
            {
                ApplicationTitle = "LANRAVAN.starlight+ " + _applicationInfoService.ProductVersion;
            }

            if (!string.IsNullOrWhiteSpace(ConnectionHelper.IndivTitle))
            {
                ApplicationTitle = ConnectionHelper.IndivTitle;
            }

            // Initialize is async void and is not awaited, so navigation returns before the config
            // has been applied.
            Initialize();
        }

        private async void AutoLoginChangedCommandExecute()
        {
            await AutoLoginCheckedAsync();
        }

        /// <summary>
        /// Reads the config, copies the check box state into the stored AutoLogin flag and the app
        /// setting, and writes it back; with no check box value the config is written unchanged.
        /// Returns the write service's result string.
        /// </summary>
        private async Task<string> AutoLoginCheckedAsync()
        {
            var lcCfg = await _authConfigService.ReadAsync();
            if (IsAutoLoginEnabled.HasValue)
            {
                lcCfg.AutoLogin = IsAutoLoginEnabled.Value;
                _appSettingsProvider.AutologinAllowed = IsAutoLoginEnabled.Value;
            }

            return await _authConfigService.WriteAsync(lcCfg);
        }

        private bool CanLoadUserNameList()
        {
            return true;
        }

        /// <summary>
        /// Allows login when user name and password are both filled or both empty (the single
        /// sign-on case), the URL is a valid absolute URI, and at least one connection exists. For
        /// example user "a" with an empty password gives false.
        /// </summary>
        private bool CanLogin()
        {
            // && binds tighter than ||, so this reads as (both filled) or (both empty).
            if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password) ||
                (string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password)))
            {
                if (!string.IsNullOrEmpty(CurrentUrl) && IsValidUrl(CurrentUrl))
                {
                    return LoginConnections.Any();
                }
            }

            return false;
        }

        private void ChangeUserNameCommandExecute(object pmObj)
        {
            if (pmObj != null)
            {
                // Only string parameters are applied; any other object leaves the user name and
                // popup unchanged.
                if (pmObj is string newUserName)
                {
                    UserName = newUserName;
                    ShowUserNamesPopup = false;
                }
            }
        }

        /// <summary>
        /// Applies the stored config to the window, then may auto-login. Any exception is logged
        /// and its message returned; Initialize ignores that message.
        /// </summary>
        private async Task<string> FillFromConfig()
        {
            var lcError = "";
            try
            {
                var lcCfg = await _authConfigService.ReadAsync();
                SetUpLoginWindowProperties(lcCfg);
                // Runs before LoginIfAutoLoginEnabled so that URL and user name are set when
                // LoginCommand.CanExecute is checked there.
                SetLoginButtonContent();
                LoginIfAutoLoginEnabled(lcCfg);
            }
            catch (Exception ex)
            {
                lcError = ex.Message;
                Logger.Log(ex);
            }

            return lcError;
        }

        /// <summary>
        /// Resets StarSettings to default credentials and enables the developer, ad hoc and admin
        /// flags, then builds the login language list from ConnectionHelper.
        /// </summary>
        private void GetLoginParams()
        {
            StarSettings.Password = PasswordDefault;
            StarSettings.SyreVoUid = PasswordDefault;
            StarSettings.Name = UserNameDefault;
            StarSettings.Developer = true;
            StarSettings.AdvancedDeveloper = true;
            StarSettings.AllowAdHoc = true;
            StarSettings.AskedDeveloperCheckOutProject = false;
            StarSettings.DeveloperCheckOutProject = false;
            StarSettings.Admin = true;
            StarSettings.LoginLanguages = new List<string>();

            // Languages are added as a chain, each only if the one before was present: native
            // "DE", Language1 empty and Language2 "FR" yields just ["DE"].
            if (!string.IsNullOrEmpty(ConnectionHelper.LanguageNative))
            {
                StarSettings.LoginLanguages.Add(ConnectionHelper.LanguageNative);
                if (!string.IsNullOrEmpty(ConnectionHelper.Language1))
                {
                    StarSettings.LoginLanguages.Add(ConnectionHelper.Language1);
                    if (!string.IsNullOrEmpty(ConnectionHelper.Language2))
                    {
                        StarSettings.LoginLanguages.Add(ConnectionHelper.Language2);
                        if (!string.IsNullOrEmpty(ConnectionHelper.Language3))
                        {
                            StarSettings.LoginLanguages.Add(ConnectionHelper.Language3);
                        }
                    }
                }
            }

            // LanguageList is used only when the chain above produced nothing; blank entries are
            // skipped.
            if (StarSettings.LoginLanguages?.Count == 0)
            {
                if (ConnectionHelper.LanguageList?.Count > 0)
                {
                    foreach (var language in ConnectionHelper.LanguageList)
                    {
                        if (!string.IsNullOrWhiteSpace(language))
                        {
                            StarSettings.LoginLanguages.Add(language);
                        }
                    }
                }
            }

            if (StarSettings?.LoginLanguages?.Count > 0 && ConnectionHelper.LanguageIndex > -1)
            {
                // The second argument is the highest valid index, for example 2 when three
                // languages were collected.
                LanguageHelper.SetDashboardLanguageIndex(ConnectionHelper.LanguageIndex, StarSettings.LoginLanguages.Count - 1);
            }

            if (PasswordDefault.ToUpper() == "LANRAVAN")
            {
                StarSettings.TempDeveloper = true;
            }
        }

        /// <summary>
        /// After login, fills the language list from the server's user data when it is still empty:
        /// values whose key starts with "Language", ignoring case, are added in enumeration order,
        /// and the last index is used. With a debugger attached and still nothing found, two fixed
        /// codes are added.
        /// </summary>
        private void SetStarLanguages()
        {
            var index = 0;
            if (StaticInstances.Container.Resolve<IWcfConnector>() is WcfConnector wcfConnector)
            {
                if (StarSettings.LoginLanguages?.Count == 0)
                {
                    if (wcfConnector.ExtendedUserInfos != null)
                    {
                        foreach (var kvp in wcfConnector.ExtendedUserInfos.UserInfos.UserData)
                        {
                            if (kvp.Key.StartsWith("Language", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Special for Dashboard
                                if (StarSettings.LoginLanguages == null)
                                {
                                    StarSettings.LoginLanguages = new List<string>();
                                }

                                StarSettings.LoginLanguages.Add(kvp.Value);
                            }
                        }

                        // Becomes -1 when no matching key was found, and stays 0 when the list was
                        // already filled.
                        index = StarSettings.LoginLanguages.Count - 1;
                    }
                }
            }

            // ?.Count on a null list gives null, which is not equal to 0, so Add is never called
            // on a null list.
            if (StarSettings.LoginLanguages?.Count == 0 && Debugger.IsAttached)
            {
                StarSettings.LoginLanguages.Add("DE");
                StarSettings.LoginLanguages.Add("FR");
            }

            LanguageHelper.SetDashboardLanguageIndex(ConnectionHelper.LanguageIndex, index);
        }

        /// <summary>
        /// Copies the "UserId" entry (key compared ignoring case) from the server's user data into
        /// StarSettings; if several keys match, the last one wins.
        /// </summary>
        private void SetSyreVoUserId()
        {
            if (StaticInstances.Container.Resolve<IWcfConnector>() is WcfConnector wcfConnector)
            {
                if (wcfConnector.ExtendedUserInfos != null)
                {
                    foreach (var kvp in wcfConnector.ExtendedUserInfos.UserInfos.UserData)
                    {
                        if (kvp.Key.Equals("UserId", StringComparison.InvariantCultureIgnoreCase))
                        {
                            StarSettings.SyreVoUid = kvp.Value;
                        }
                    }
                }
            }
        }

        private void HelpCommandExecute()
        {
            try
            {
                // The help address comes from localized resources, so each UI language can open
                // its own page; the shell opens it with the default handler and any failure is
                // only logged.
                var helpUrl = _resourcesService.GetLocalized("HelpUrlLogin");
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = helpUrl
                });
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        private void LoginModeAdHocExecute()
        {
            // Relies on the ad hoc entry being at index 1 of CbxApplicationList, as set from
            // DefaultApplicationList.
            SelectedProject = CbxApplicationList[1];
            SelectedProjectIndex = 1;
        }

        private void LoginModeDashboardExecute()
        {
            SelectedProject = CbxApplicationList[0];
            SelectedProjectIndex = 0;
        }

        private void LanravanDeCommandExecute()
        {
            try
            {
                string helpCenterUrl = "https://www.vendor.example";
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = helpCenterUrl
                });
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// Async void wrapper so OnNavigatedTo can start the config load without awaiting it.
        /// </summary>
        private async void Initialize()
        {
            await FillFromConfig();
        }

        private bool IsValidUrl(string pmUrl)
        {
            try
            {
                return Uri.IsWellFormedUriString(pmUrl, UriKind.Absolute);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Performs one login attempt on the connector and returns its result text (empty means
        /// success) together with the project actually used. otherLoginsIn carries extra
        /// credentials per database caption for the second-login retry.
        /// </summary>
        private async Task<(string LoginResult, string SelectedProject)> LoginAsync(Dictionary<string, string[]> otherLoginsIn)
        {
            Logger.LogDebug("START LoginAsync");

            var lcSelectedProject = SelectedProject;
            // No chosen application falls back to the dashboard entry and index 0.
            if ((SelectedProjectIndex == -1) || string.IsNullOrEmpty(lcSelectedProject))
            {
                lcSelectedProject = CbxApplicationList.FirstOrDefault(x => x.Equals(CalvoVia.Functions.EnumUtils.FirstName(NavigationConstants.PageKeysEnum.DASHBOARD)));
                SelectedProjectIndex = 0;
            }

            bool lcIsSSOLogin = false;
            // Cleared on every attempt so a single sign-on name from an earlier attempt is not
            // reused.
            ConnectionHelper.SsoUserName = string.Empty;
            // Both fields empty means single sign-on: the user becomes DOMAIN\name from
            // NetworkHelpers, or from Environment when that lookup fails, and a fixed password
            // value is placed in _password.
            if (string.IsNullOrEmpty(_userName) && string.IsNullOrEmpty(_password))
            {
                lcIsSSOLogin = true;
                string lcDomain = null;
                if (!NetworkHelpers.CurrentUser(out _userName, out lcDomain))
                {
                    _userName = System.Environment.UserName;
                    lcDomain = System.Environment.UserDomainName;
                }
                string lcNewUsername = lcDomain + @"\" + _userName;
                // Writes the backing fields directly, bypassing the property setters and their
                // notifications, since this may run on a worker thread.
                _userName = lcNewUsername;
                ConnectionHelper.SsoUserName = lcNewUsername;
                _password = "SSO_TOKEN_PLACEHOLDER";
                Logger.LogDebug("LoginAsync SSO _user = " + _userName + " _domain = " + lcDomain);
            }

            var wcfConnector = WpfContainerManager.Container.Resolve<IWcfConnector>();

            wcfConnector.Login(_currentUrl, lcSelectedProject, _userName, _password, "", lcIsSSOLogin, null, otherLoginsIn);
            string lcLoginResult = await wcfConnector.InitializeAsync();
            // The session is opened only when initialization reported no error; the connector is
            // then registered in the container for later resolution.
            if (wcfConnector.NoError)
            {
                lcLoginResult = await openSession(wcfConnector, lcSelectedProject, lcIsSSOLogin);
                _unityContainer.RegisterInstance(wcfConnector);
            }

            // LoginSuccess decides on the result text; on success, user infos and general settings
            // are fetched and the optional general login message is shown and also added to the
            // connector's messages.
            if (wcfConnector.LoginSuccess(lcLoginResult))
            {
                lcLoginResult = await SetWcfConnectorAfterLogin(wcfConnector);

                if (wcfConnector.StarGenSettings.ShowGeneralLoginMessage)
                {
                    if (!string.IsNullOrWhiteSpace(wcfConnector.StarGenSettings.GeneralLoginMessage))
                    {
                        string generalLoginMessage = Environment.NewLine + wcfConnector.StarGenSettings.GeneralLoginMessage;
                        await _dialogService.ShowInfoDialogAsync(generalLoginMessage, "OK", ResourceExtensions.GetLocalized("GeneralLoginMessage"), 500, 300, true);
                        wcfConnector.AddSyreVoMessage(wcfConnector.StarGenSettings.GeneralLoginMessage);
                    }
                }
            }
            else if (LoginResultIsPrivatePassword(lcLoginResult))
            {
                var privatePasswordViewModel = PresentationInstances.Container.Resolve<PrivatePasswordViewModel>();
                if (await _dialogService.ShowContentDialogWithResultAsync<IPrivatePasswordControl>(privatePasswordViewModel, _resourcesService.GetLocalized("AcceptChanges"),
                        _resourcesService.GetLocalized("cancel"), 500, 320, null, () => privatePasswordViewModel.GetData(), null, privatePasswordViewModel.CanExecuteOkFunc, false, true) == DialogResult.Ok)
                {
                    await wcfConnector.CloseSessionAsync();
                    wcfConnector.Login(_currentUrl, lcSelectedProject, _userName, StarSettings.Password, "", lcIsSSOLogin);
                    lcLoginResult = await wcfConnector.InitializeAsync();
                    if (wcfConnector.NoError)
                    {
                        lcLoginResult = await openSession(wcfConnector, lcSelectedProject, lcIsSSOLogin);
                        _unityContainer.RegisterInstance(wcfConnector);
                    }

                    if (wcfConnector.LoginSuccess(lcLoginResult))
                    {
                        lcLoginResult = await SetWcfConnectorAfterLogin(wcfConnector);

                        if (wcfConnector.StarGenSettings.ShowGeneralLoginMessage)
                        {
                            if (!string.IsNullOrWhiteSpace(wcfConnector.StarGenSettings.GeneralLoginMessage))
                            {
                                await _dialogService.ShowInfoDialogAsync(wcfConnector.StarGenSettings.GeneralLoginMessage, "OK",
                                    ResourceExtensions.GetLocalized("GeneralLoginMessage"), 500, 300);
                            }
                        }
                    }
                }
                else
                {
                    await wcfConnector.CloseSessionAsync();
                }
            }
            else
            {
                // Any other failure closes the session; the unchanged result text is returned for
                // LoginCommandExecute to show.
                await wcfConnector.CloseSessionAsync();
            }

            Logger.LogDebug("END LoginAsync");
            return (lcLoginResult, lcSelectedProject);
        }

        /// <summary>
        /// Opens the session and handles an "MFA:" reply: MfaUtils checks it, and an empty check
        /// result means a code was obtained, so the login is repeated with mfaUtils.ResponseValue.
        /// A non-empty check result replaces the login result as the error text.
        /// </summary>
        private async Task<string> openSession(IWcfConnector lcWcfConnector, string lcSelectedProject, bool checkSsoLogin)
        {
            string lcLoginResult = await lcWcfConnector.OpenSession();
            // Here we should check if we get an response that MFA is requested and try
            // to read the response body and if it contains an OTP-Code open the MFA-Config-Dialog.
            // If a valid Code is entered resend the Login with code parameter
            if (!string.IsNullOrEmpty(lcLoginResult) && lcLoginResult.StartsWith("MFA:"))
            {
                var mfaUtils = new MfaUtils(_dispatcherHelper);
                var mfaResult = mfaUtils.CheckAddAuthentication(lcLoginResult);
                if (string.IsNullOrEmpty(mfaResult))
                {
                    lcWcfConnector.Login(_currentUrl, lcSelectedProject, _userName, _password, "", checkSsoLogin, mfaUtils.ResponseValue);
                    lcLoginResult = await lcWcfConnector.OpenSession();
                }
                else
                {
                    lcLoginResult = mfaResult;
                }
            }

            // Hooked up whatever the result, so user configs are sent to the repository before
            // this session is closed.
            lcWcfConnector.BeforeClosingSession = SendConfigsToRepository;

            return lcLoginResult;
        }

        /// <summary>
        /// Loads the ad hoc config and the themes config for this server, database and user. The
        /// themes file name joins host, port, database and user name, for example "srv" + "8888" +
        /// "Main" + "u1" gives "srv8888Mainu1.cfg".
        /// </summary>
        private void ReadConfigFromRepository()
        {
            // THIS NEED TO BE DONE AT THIS PLACE BECAUSE WE NEED THE SERVER URL AND DATABASE NAME

            var lcAdhocConfigService = WpfContainerManager.Container.Resolve<IAdhocConfigService>();
            lcAdhocConfigService.Read(true);

            var lcThemesConfigService = WpfContainerManager.Container.Resolve<IThemesConfigService>();
            var lcWcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            var lcUri = new UriBuilder(lcWcfConnector.ServerUrl);
            string lcServerPath = (lcWcfConnector.DatabaseName ?? "");
            lcThemesConfigService.ThemesFileConfigPath = $"{lcUri.Host}{lcUri.Port}{lcServerPath}{lcWcfConnector.UserAsFilename}.cfg";
            lcThemesConfigService.Read(lcThemesConfigService.ThemesFileConfigPath, true, false);
        }

        /// <summary>
        /// Reads the ad hoc config with false and writes it with true; the themes config is handled
        /// the same way only when a themes path is set, as ReadConfigFromRepository does after
        /// login.
        /// </summary>
        private void SendConfigsToRepository()
        {
            var lcAdhocConfigService = WpfContainerManager.Container.Resolve<IAdhocConfigService>();
            var lcAdhocCfg = lcAdhocConfigService.Read(false);
            lcAdhocConfigService.Write(lcAdhocCfg, true);
            var lcThemesConfigService = WpfContainerManager.Container.Resolve<IThemesConfigService>();
            if (lcThemesConfigService.ThemesFileConfigPath != null)
            {
                var lcThemesCfg = lcThemesConfigService.Read(lcThemesConfigService.ThemesFileConfigPath, false, false);
                lcThemesConfigService.Write(lcThemesCfg, lcThemesConfigService.ThemesFileConfigPath, true);
            }
        }

        private static bool LoginResultIsPrivatePassword(string lcLoginResult)
        {
            // True whenever the result contains "privatepass" exactly as written, case-sensitive.
            return !string.IsNullOrEmpty(lcLoginResult)
                   && (lcLoginResult.Equals("privatepass") || lcLoginResult.Contains("privatepass"));
        }

        /// <summary>
        /// Disables the window, runs LoginAsync on the thread pool, handles per-database second
        /// logins, restores the controls, and then either completes the login and navigates, or
        /// shows a cleaned-up error.
        /// </summary>
        private async void LoginCommandExecute()
        {
            IsEnabled = false;
            IsBusy = true;
            IsButtonUriHelperEnabled = false;

            var (lcLoginResult, lcSelectedProject) = await Task<(string LoginResult, string SelectedProject)>.Run(async () =>
            {
                return await LoginAsync(null);
            });

            // Check if the login was OK, but the SyreVoAdmin can also log in other LANRAVAN.Databases...
            var wcfConnector = StaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
            // Second logins are checked only after a successful first login and when the server
            // settings allow them.
            if (string.IsNullOrEmpty(lcLoginResult) && wcfConnector != null && wcfConnector.StarGenSettings.AllowAlternativeSecondLogin)
            {
                ReturnFailedLogins failedDBs;
                // Each round asks for credentials of every database whose state is not 2 and logs
                // in again with them. Rounds repeat until no database fails or the user cancels
                // one prompt; a round where some credentials were given and one prompt was
                // cancelled still performs that login before ending.
                do
                {
                    failedDBs = await CheckOtherDBCs(wcfConnector);
                    if (failedDBs.NrOtherLogins > 0)
                    {
                        if (failedDBs.OtherLogins?.Count > 0)
                        {
                            await wcfConnector.CloseSessionAsync();
                            (lcLoginResult, lcSelectedProject) = await LoginAsync(failedDBs.OtherLogins);
                        }
                        else
                        {
                            break;
                        }
                    }
                } while ((failedDBs.NrOtherLogins > 0) && !failedDBs.Abort);


                // After a cancel, the failed database captions are listed, for example "(A;B)".
                if (failedDBs.Abort)
                {
                    await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("Logintoatleastonedatabasesfailed") + " (" + failedDBs.FailedDbNames + ")", "OK", ResourceExtensions.GetLocalized("GeneralLoginMessage"), 500, 300);
                }
            }

            // Cleared so later attempts in this window no longer force single sign-on.
            ConnectionHelper.IsSingleSignOn = false;

            IsEnabled = true;
            IsBusy = false;
            IsButtonUriHelperEnabled = true;
            if (string.IsNullOrEmpty(lcLoginResult))
            {
                var lcCfg = await _authConfigService.ReadAsync();
                var lcChangedConnectionIn = lcCfg.GetSelected();
                var lcParameters = new List<object> { _unityContainer, lcChangedConnectionIn };

                // The parse result is ignored; a name that does not match leaves the enum at its
                // default value.
                Enum.TryParse(lcSelectedProject, out NavigationConstants.PageKeysEnum lcPageEnum);

                if (lcChangedConnectionIn != null)
                {
                    // The last valid login is saved only for non-single-sign-on logins, and
                    // cleared when the connection does not keep it.
                    if (lcChangedConnectionIn.SaveLastValidLogin)
                    {
                        if (string.IsNullOrEmpty(ConnectionHelper.SsoUserName))
                        {
                            lcChangedConnectionIn.LastValidLogin = _userName;
                        }
                    }
                    else
                    {
                        lcChangedConnectionIn.LastValidLogin = string.Empty;
                    }
                }

                await SaveConfigAsync(lcSelectedProject, lcChangedConnectionIn);

                // Sets the language based on SO, not on App
                var userIndex = wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex;
                // A language index given at startup wins; otherwise the user's server-side index
                // is adopted and stored in ConnectionHelper for later use.
                if (ConnectionHelper.LanguageIndex > -1)
                {
                    userIndex = ConnectionHelper.LanguageIndex;
                }
                else
                {
                    ConnectionHelper.LanguageIndex = userIndex;
                }

                await wcfConnector.SetLanguageAsync(userIndex);
                // Order matters: SetStarLanguages uses ConnectionHelper.LanguageIndex set above,
                // and ReadConfigFromRepository needs the connector's server URL and database name.
                SetStarLanguages();
                SetSyreVoUserId();
                ReadConfigFromRepository();
                LanguageHelper.SetMetaInfosLanguageIndex(userIndex);
                rtNavigationService.NavigateToView(lcPageEnum, lcParameters);

                CloseRequestHandler?.Invoke(this, EventArgs.Empty);
            }
            else if (!LoginResultIsPrivatePassword(lcLoginResult))
            {
                // Remove Method name and the three dots (called because of error in) from the message
                var indexOfAt = lcLoginResult.IndexOf("at SyreVo.Gui");
                if (indexOfAt > 0)
                {
                    lcLoginResult = lcLoginResult.Substring(0, indexOfAt - 1);
                }

                indexOfAt = lcLoginResult.IndexOf("bei SyreVo.Gui");
                if (indexOfAt > 0)
                {
                    lcLoginResult = lcLoginResult.Substring(0, indexOfAt - 1);
                }

                // Connector-internal errors and messages holding an inner-exception arrow are
                // replaced by fixed localized texts.
                if (lcLoginResult.Contains("PrinoVia.WcfConnector"))
                {
                    lcLoginResult = ResourceExtensions.GetLocalized("ErrorLoginAtPrinoViaWcfConnector");
                }
                else if (lcLoginResult.Contains("--->"))
                {
                    lcLoginResult = ResourceExtensions.GetLocalized("ErrorLoginSocketException");
                }

                await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized(lcLoginResult), "OK", ResourceExtensions.GetLocalized("LoginFailure"), 500, 300);
                await wcfConnector.CloseSessionAsync();
            }
        }

        /// <summary>
        /// When the user has more than one database, collects every database whose state is not 2,
        /// joins their captions with ";" (A then B gives "A;B"), and asks credentials for each. A
        /// given answer counts up NrOtherLogins; a cancel sets Abort but the remaining databases
        /// are still prompted.
        /// </summary>
        private async Task<ReturnFailedLogins> CheckOtherDBCs(WcfConnector wcfConnector)
        {
            var lcFailedLogins = new ReturnFailedLogins();

            if (wcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1)
            {
                lcFailedLogins.OtherLogins = new Dictionary<string, string[]>();

                foreach (var lcDb in wcfConnector.ExtendedUserInfos.MetaData.Databases)
                {
                    if (lcDb.State != 2)
                    {
                        Logger.LogError("Login to database " + lcDb.Caption + " failed");
                        lcFailedLogins.FailedDbNames += string.IsNullOrEmpty(lcFailedLogins.FailedDbNames) ? lcDb.Caption : ";" + lcDb.Caption;
                        if (await LoginWithCredentials(lcDb, lcFailedLogins.OtherLogins))
                        {
                            lcFailedLogins.NrOtherLogins++;
                        }
                        else
                        {
                            lcFailedLogins.Abort = true;
                        }
                    }
                }
            }
            return lcFailedLogins;
        }

        /// <summary>
        /// Auto-login happens only when the app setting, the stored flag and
        /// LoginCommand.CanExecute are all true. If the stored flag is true but CanExecute is
        /// false, the setting is briefly false, no login runs, and it is then set back to true; a
        /// false stored flag leaves it false.
        /// </summary>
        private void LoginIfAutoLoginEnabled(AuthConfigModel lcCfg)
        {
            _appSettingsProvider.AutologinAllowed = _appSettingsProvider.AutologinAllowed && lcCfg.AutoLogin && LoginCommand.CanExecute(null);
            if (_appSettingsProvider.AutologinAllowed)
            {
                LoginCommand.Execute(null);
            }

            if (lcCfg.AutoLogin)
            {
                _appSettingsProvider.AutologinAllowed = lcCfg.AutoLogin;
            }
        }

        /// <summary>
        /// Shows a credentials dialog titled with the database caption. On OK the user name and
        /// password are stored under that caption, replacing earlier values; on cancel Name2ndDB is
        /// cleared and false is returned.
        /// </summary>
        private async Task<bool> LoginWithCredentials(StarDatabase dbIn, Dictionary<string, string[]> otherLoginsIn)
        {
            var askCredentialsViewModel = PresentationInstances.Container.Resolve<AskCredentialsViewModel>();
            askCredentialsViewModel.Title = string.Format(_resourcesService.GetLocalized("AskCredentialsDialogTitle"), dbIn.Caption);

            if (await _dialogService.ShowContentDialogWithResultAsync<IAskCredentials>(askCredentialsViewModel, _resourcesService.GetLocalized("Login"),
                    _resourcesService.GetLocalized("cancel"), 490, 350, null, () => askCredentialsViewModel.GetData(), null, askCredentialsViewModel.CanExecuteOkFunc, false, true) == DialogResult.Ok)
            {
                if (otherLoginsIn != null)
                {
                    if (!otherLoginsIn.ContainsKey(dbIn.Caption))
                    {
                        otherLoginsIn.Add(dbIn.Caption, new string[2]);
                    }
                    otherLoginsIn[dbIn.Caption][0] = askCredentialsViewModel.usernameBox;
                    otherLoginsIn[dbIn.Caption][1] = askCredentialsViewModel.passwordBox;
                }
                return true;
            }

            // The static field is used directly; it is already filled because the constructor
            // accesses StarSettings through GetLoginParams.
            _starSettings.Name2ndDB = "";
            return false;
        }

        private async void ShowInfoCommandExecute()
        {
            // The About dialog can remove stored auth data; in that case the connection list is
            // reloaded.
            var uriHelperViewModel = new AboutDialogUserControl();
            await _dialogService.ShowInfoDialogWithResultAsync(string.Empty, uriHelperViewModel, _resourcesService.GetLocalized("Close"), 780, 500).ConfigureAwait(true);
            if (uriHelperViewModel.AuthRemoved)
            {
                ReadConnections();
            }
        }

        /// <summary>
        /// Opens the connection manager dialog over the stored config and, when changes are
        /// accepted, writes the edited connections back and copies the selected connection's login
        /// and URL into the window.
        /// </summary>
        private async void OpenConnectionManager()
        {
            var loginConnMgrVm = StaticInstances.Container.Resolve<LoginConnectionManagerViewModel>();

            object readResult = null;
            try
            {
                readResult = await _authConfigService.ReadAsync();
            }
            catch (Exception exception)
            {
                Logger.LogDebug(exception);
                // A failed first read is retried once; a second failure is not caught here.
                readResult = await _authConfigService.ReadAsync();
            }

            // An extended config without a connection list is read once more before the dialog
            // opens.
            if (readResult is AuthConfigModelEx cf)
            {
                if (cf.LoginConnections == null)
                {
                    readResult = await _authConfigService.ReadAsync();
                }
            }

            // Navigate to UriHelper/Connections dialog
            if (readResult is AuthConfigModelEx authCfgEx)
            {
                try
                {
                    loginConnMgrVm.Init(authCfgEx);
                    var resultX = await _dialogService.ShowContentDialogWithResultAsync<ILoginConnectionManager>(loginConnMgrVm, _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("cancel"),
                        680, 600);

                    if (resultX == DialogResult.Ok)
                    {
                        var connectionsResult = loginConnMgrVm.LoginConnections;

                        // Ask for saving changes in this helping class
                        loginConnMgrVm.AskForSavingIfNeeded(true);

                        var authConfigModelEx = new AuthConfigModelEx(authCfgEx, connectionsResult.ToList());
                        AuthConfigExExtension.AppendUrl(authCfgEx, loginConnMgrVm.ResolvedUrl);
                        await _authConfigService.WriteAsync(authConfigModelEx);

                        // ConnectionManager will eventually select some connection, so do change the login fields now
                        var connection = authConfigModelEx.GetSelected();
                        if (connection != null)
                        {
                            UserName = connection.Login;
                            CurrentUrl = connection.Url;
                        }

                        ReadConnections();
                    }
                    else if (resultX == DialogResult.Cancel)
                    {
                        // Escape was pressed, ask if in case of changes
                        if (loginConnMgrVm.AskOnEscapePressed())
                        {
                            // Yes, we changed something, so save changes as in the OK case
                            var connectionsResult = loginConnMgrVm.LoginConnections;
                            var authConfigModelEx = new AuthConfigModelEx(authCfgEx, connectionsResult.ToList());
                            AuthConfigExExtension.AppendUrl(authCfgEx, loginConnMgrVm.ResolvedUrl);
                            await _authConfigService.WriteAsync(authConfigModelEx);
                            var connection = authConfigModelEx.GetSelected();
                            if (connection != null)
                            {
                                UserName = connection.Login;
                                CurrentUrl = connection.Url;
                            }

                            ReadConnections();
                        }
                    }
                    else
                    {
                        // Any other result reloads the list, so edits made inside the dialog are
                        // dropped from the window.
                        ReadConnections();
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }
            else if (readResult is AuthConfigModel)
            {
                // A plain config gets a smaller dialog; only OK is saved and the connection list
                // is not reloaded afterwards.
                try
                {
                    var model = (AuthConfigModel)readResult;
                    loginConnMgrVm.Init(model);
                    var result = await _dialogService.ShowContentDialogWithResultAsync<ILoginConnectionManager>(loginConnMgrVm, _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("cancel"),
                        450, 560);
                    if (result == DialogResult.Ok)
                    {
                        var connectionsResult = loginConnMgrVm.LoginConnections;
                        var authConfigModelEx = new AuthConfigModelEx(model, connectionsResult.ToList());
                        AuthConfigExtension.AppendUrl(model, loginConnMgrVm.ResolvedUrl);
                        await _authConfigService.WriteAsync(authConfigModelEx);
                        // ConnectionManager will eventually select some connection, so do change the login fields now
                        var connection = authConfigModelEx.GetSelected();
                        if (connection != null)
                        {
                            UserName = connection.Login;
                            CurrentUrl = connection.Url;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }

            // Reached on every path, so the button text matches the user name and password that
            // may have changed above.
            SetLoginButtonContent();
        }

        /// <summary>
        /// Only admins see the user name popup, and only when the config holds a list; the
        /// collection is cleared and refilled so it matches the config.
        /// </summary>
        private async void UserNameListCommandExecute()
        {
            if (ConnectionHelper.UserRole == ConnectionHelper.UserRoles.Admin)
            {
                var lcCfg = await _authConfigService.ReadAsync();
                if (lcCfg.UserNames != null)
                {
                    ShowUserNamesPopup = true;
                    UserNamesCollection.Clear();
                    foreach (var userName in lcCfg.UserNames)
                    {
                        UserNamesCollection.Add(userName);
                    }
                }
            }
        }

        /// <summary>
        /// Only the login command depends on the entered values, so it is the only command
        /// re-evaluated.
        /// </summary>
        void RaiseCommands()
        {
            LoginCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Appends the current URL to the config, stores the project when one is given, and
        /// replaces the first stored connection whose name equals the changed one exactly
        /// (case-sensitive); connections without a name are never replaced. A non-empty write
        /// result is logged.
        /// </summary>
        private async Task SaveConfigAsync(string selectedProject, LoginConnection changedConnectionIn)
        {
            var lcCfg = await _authConfigService.ReadAsync();
            AuthConfigExExtension.AppendUrl(lcCfg, CurrentUrl);

            if (!string.IsNullOrEmpty(selectedProject))
            {
                lcCfg.Project = selectedProject;
            }

            if (changedConnectionIn != null)
            {
                for (var i = 0; i < lcCfg.LoginConnections.Count; i++)
                {
                    var lcChangedConnection = lcCfg.LoginConnections[i];
                    if (!string.IsNullOrEmpty(lcChangedConnection.ConnectionName))
                    {
                        if (lcChangedConnection.ConnectionName.Equals(changedConnectionIn.ConnectionName))
                        {
                            lcCfg.LoginConnections[i] = changedConnectionIn;
                            break;
                        }
                    }
                }
            }

            var lcWriteResult = await _authConfigService.WriteAsync(lcCfg);

            if (!string.IsNullOrEmpty(lcWriteResult))
            {
                Logger.Log(lcWriteResult);
            }
        }

        /// <summary>
        /// The three checks run in order and the last matching one wins: with
        /// ConnectionHelper.IsSingleSignOn set, a typed user name still ends with single sign-on
        /// text and ForceSSO true.
        /// </summary>
        private void SetLoginButtonContent()
        {
            if (!string.IsNullOrEmpty(UserName) || !string.IsNullOrEmpty(Password))
            {
                StarSettings.ForceSSO = false;
                ButtonLoginContent = ResourceExtensions.GetLocalized("Login");
            }

            if (string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password))
            {
                StarSettings.ForceSSO = true;
                ButtonLoginContent = ResourceExtensions.GetLocalized("SingleSignOn");
            }

            if (ConnectionHelper.IsSingleSignOn)
            {
                StarSettings.ForceSSO = true;
                ButtonLoginContent = ResourceExtensions.GetLocalized("SingleSignOn");
            }
        }

        /// <summary>
        /// Copies the stored selection into the window: URL, project for the login type, and user
        /// name. The password is always cleared, and a local default URL is used when none is
        /// known.
        /// </summary>
        private void SetUpLoginWindowProperties(AuthConfigModelEx lcCfg)
        {
            LoginConnection selectedConnection = lcCfg.GetSelected();
            if (selectedConnection != null)
            {
                CurrentUrl = selectedConnection.Url;
            }

            // The guard keeps the index-1 access below in range.
            if (CbxApplicationList.Count > 1)
            {
                try
                {
                    // check if params has entered a project...
                    if (lcCfg.Project == null)
                    {
                        if (ConnectionHelper.LoginType == ConnectionHelper.LoginTypes.AdHoc)
                        {
                            AdhocIsUsed = true;
                            SelectedProject = CbxApplicationList[1];
                        }
                        else if (ConnectionHelper.LoginType == ConnectionHelper.LoginTypes.Dashboard)
                        {
                            DashboardIsUsed = true;
                            SelectedProject = CbxApplicationList[0];
                        }
                    }
                    else
                    {
                        if (ConnectionHelper.LoginType == ConnectionHelper.LoginTypes.AdHoc)
                        {
                            SelectedProject = CbxApplicationList[1];
                            AdhocIsUsed = true;
                        }
                        else if (ConnectionHelper.LoginType == ConnectionHelper.LoginTypes.Dashboard)
                        {
                            SelectedProject = CbxApplicationList[0];
                            DashboardIsUsed = true;
                        }
                    }

                    // The default login type shows the application choice and starts on the
                    // dashboard.
                    if (ConnectionHelper.LoginType == ConnectionHelper.LoginTypes.Default)
                    {
                        IsApplicationComboboxVisible = true;
                        IsApplicationTextVisible = true;
                        DashboardIsUsed = true;
                        SelectedProject = CbxApplicationList[0];
                    }
                }
                catch (Exception exception)
                {
                    Logger.Log(exception);
                }
            }

            // Without single sign-on the connection's login is used, or its last valid login when
            // that is empty; otherwise the single sign-on name, which may be empty, is shown.
            UserName = selectedConnection != null && !ConnectionHelper.IsSingleSignOn
                ? string.IsNullOrEmpty(selectedConnection.Login) ? selectedConnection.LastValidLogin : selectedConnection.Login
                : ConnectionHelper.SsoUserName;
            IsBtnUserNamesListVisible = false;
            Password = "";
            if (string.IsNullOrEmpty(CurrentUrl))
            {
                CurrentUrl = "http://localhost:8888/TalveTroWCF/TalveTroWCFService";
                UserName = "";
                Password = "";
            }
        }

        /// <summary>
        /// Fetches extended user infos and, when that returns empty, stores the credentials,
        /// registers settings and connector, loads general settings, starts message polling and
        /// prepares the main page. Returns the user-info error, or else the general-settings
        /// result.
        /// </summary>
        private async Task<string> SetWcfConnectorAfterLogin(VelnoNia.IWcfConnector lcWcfConnector)
        {
            StarSettings.IsDifferentServerVersion = false;

            string lcGetExtUserInfoResult = await lcWcfConnector.GetExtendedUserInfos(null, ConnectionHelper.LanguageIndex);
            ServerHelper.NetTcpServerUrl = lcWcfConnector.NetTcpServerUrl;

            if (string.IsNullOrEmpty(lcGetExtUserInfoResult))
            {
                StarSettings.Name = UserName;
                StarSettings.Password = _password;
                _unityContainer.RegisterInstance(StarSettings);
                lcGetExtUserInfoResult = await lcWcfConnector.GetGenSettings();

                lcWcfConnector.StartSyreVoMessagesPolling();
                _unityContainer.RegisterInstance(lcWcfConnector);
                _unityContainer.Resolve<IStarMainPage>().InitStarMainPage(_unityContainer, lcWcfConnector);

                // Check if the desired font is installed on the client
                if (lcWcfConnector.StarGenSettings.AvailableFontNames != null)
                {
                    foreach (var font in lcWcfConnector.StarGenSettings.AvailableFontNames)
                    {
                        // The family's Source must match the configured name exactly; each missing
                        // font only logs a warning.
                        var count = System.Windows.Media.Fonts.SystemFontFamilies.Where(x => x.Source.Equals(font)).Count();
                        if (count == 0)
                        {
                            Logger.LogWarning("Font " + font + " not installed.");
                        }
                    }
                }

                if (lcWcfConnector.StarGenSettings.ShowVersionMissmatch && !Debugger.IsAttached)
                {
                    try
                    {
                        var lcServerVersion = lcWcfConnector.ExtendedUserInfos.UserInfos.ServerYyqVersion;
                        // Compares the first four characters, for example ProductVersion "7.10.3"
                        // gives "7.10". A version shorter than four characters throws, and the
                        // catch below then marks a mismatch for admin users.
                        var lcClientVersion = this.ProductVersion?.Substring(0, 4);

                        if (!string.IsNullOrEmpty(lcServerVersion))
                        {
                            if (!lcServerVersion.Equals(lcClientVersion))
                            {
                                StarSettings.IsDifferentServerVersion = true;
                                Logger.Log($"Client {lcClientVersion} and Server {lcServerVersion} missmatch.");
                                Logger.LogError($"Client {lcClientVersion} and Server {lcServerVersion} missmatch.");
                            }
                            else
                            {
                                Logger.Log($"Client {lcClientVersion} and Server {lcServerVersion} identical.");
                                Logger.LogInfo($"Client {lcClientVersion} and Server {lcServerVersion} identical.");
                            }
                        }
                    }
                    catch (Exception)
                    {
                        if (lcWcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                        {
                            Logger.Log("Client and Server version missmatch. Please update StarlightServer/StarlightServer IIS.");
                            Logger.LogError("Client and Server version missmatch. Please update StarlightServer/StarlightServer IIS.");
                            StarSettings.IsDifferentServerVersion = true;
                        }
                    }
                }
            }

            return lcGetExtUserInfoResult;
        }

        private string BuildUsernameForDifferentLogins(string userNameIn, Dictionary<string, string[]> otherLoginsIn)
        {
            var sbUsername = new StringBuilder(userNameIn);
            if (otherLoginsIn?.Count > 0)
            {
                foreach (var lcLogin in otherLoginsIn)
                {
                    sbUsername.Append($"{'\u0002'};{lcLogin.Key};{lcLogin.Value[0]};{lcLogin.Value[1]}");
                }
            }

            return sbUsername.ToString();
        }

        #region Inner Class ReturnFailedLogins

        /// <summary>
        /// Result of CheckOtherDBCs: how many failed databases got new credentials, those
        /// credentials by caption, the failed captions joined with ";", and whether a prompt was
        /// cancelled.
        /// </summary>
        private class ReturnFailedLogins
        {
            public ReturnFailedLogins()
            {
                NrOtherLogins = 0;
                OtherLogins = null;
                FailedDbNames = "";
                Abort = false;
            }

            public int NrOtherLogins { get; set; }
            public Dictionary<string, string[]> OtherLogins { get; set; }
            public string FailedDbNames { get; set; }
            public bool Abort { get; set; }
        }

        #endregion
    }
}
