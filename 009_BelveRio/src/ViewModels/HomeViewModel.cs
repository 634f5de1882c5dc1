/*
 * Holds the home page's dashboard tiles. On navigation InitializeProjects loads the projects from
 * the server, filters them by the user's groups, and fills PresProjectsCollection with an optional
 * Adhoc tile first and then one tile per visible project. _projects keeps the matching PresProject
 * objects for lookup by name. After loading, the view model may jump straight into a project's
 * presentation when a default project is given or only one exists, with static fields guarding
 * against a back-and-forth loop. CheckDesignerRights sets the role-dependent flags and user
 * labels, and the busy indicator is shared with the user actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.ViewsBase;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using BelveRio.CommonControls;
using CalvoVia.AllPower;
using System.Windows.Controls;
using PrinoVia.Helpers;
using BelveRio.Models;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.MetaInfos;
using VelnoNia;
using VelnoNia.PresInterfaces;
using Unity;

using System.Windows;
using Image = System.Windows.Controls.Image;

namespace BelveRio.ViewModels
{
    public partial class HomeViewModel : ContentViewViewModel
    {
        #region Variables
        /// <summary>
        /// These fields are static, so they outlive any single instance. _currentProjectName
        /// remembers the project opened automatically last time, and FromKey remembers the page key
        /// current at that moment; together they detect a return to home for that same single
        /// project.
        /// </summary>
        private static string _currentProjectName = string.Empty;
        private static NavigationConstants.PageKeysEnum FromKey = NavigationConstants.PageKeysEnum.LoginPage;
        private readonly INavigationService _navigationService;
        private readonly IWcfConnector _wcfConnector;
        private readonly IDispatcherHelper _dispatcher;
        private readonly IResourcesService _resourcesService;
        private readonly IUnityContainer _container;

        private readonly IDialogService _dialogService;
        private readonly IStarSettings _starSettings;
        private readonly IStarMainPage _starMainPage;
        private readonly IWcfServerFunctions _wcfServerFunctions;
        /// <summary>
        /// Holds the visible projects in the same order as their tiles after the Adhoc tile, and is
        /// cleared and refilled together with PresProjectsCollection. FindPresProject and the
        /// import dialog work on it.
        /// </summary>
        private readonly List<PresProject> _projects;
        #endregion


        #region Events
        /// <summary>
        /// Invoked at the end of every OnNavigatedTo, after the project-loading attempt.
        /// </summary>
        public Action LoadFinished;
        #endregion


        #region Constructor
        /// <summary>
        /// Resolves the settings and the main page from the container, initializes the main page
        /// with the container and connector, and wires every command to its handler. The tile
        /// collections stay empty until OnNavigatedTo loads them.
        /// </summary>
        public HomeViewModel(IUnityContainer containerIn, INavigationService navigationService, IDispatcherHelper dispatcher, IWcfConnector wcfConnector, IResourcesService resourceServiceIn, IDialogService dialogServiceIn, IWcfServerFunctions wcfServerFunctionsIn) : base()
        {
            _container = containerIn;
            _navigationService = navigationService;
            _wcfConnector = wcfConnector;
            _dispatcher = dispatcher;
            _resourcesService = resourceServiceIn;
            _dialogService = dialogServiceIn;
            _wcfServerFunctions = wcfServerFunctionsIn;

            _starSettings = _container.Resolve<IStarSettings>();
            _starMainPage = _container.Resolve<IStarMainPage>();
            _starMainPage.InitStarMainPage(_container, _wcfConnector);
            PresProjectsCollection = new ObservableCollection<PresProjectButtonViewModel>();
            _projects = new List<PresProject>();

            ShowSettingsCommand = new RelayCommand(ShowSettingsCommandExecute);
            RefreshProjectCommand = new RelayCommand(RefreshProjectCommandExecute);
            ShowShortcutsCommand = new RelayCommand(ShowShortcutCommandExecute);
            ShowAddProjectCommand = new RelayCommand(ShowAddProjectCommandExecute);
            ShowSaveProjectAsCommand = new RelayCommand(ShowSaveProjectAsCommandExecute);
            ShowRemoveProjectCommand = new RelayCommand(ShowRemoveProjectCommandExecute);
            ShowBackupProjectCommand = new RelayCommand(ShowBackupProjectCommandExecute);
            ShowImportDashboardPageCommand = new RelayCommand(ShowImportDashboardPageCommandExecute);
            CopyDashboardNameCommand = new RelayCommand(CopyDashboardNameCommandExecute);
            ShowDashboardCommentCommand = new RelayCommand(ShowDashboardCommentCommandExecute);
            ShowDashboardDevCommentCommand = new RelayCommand(ShowDashboardDevCommentCommandExecute);
            ShowRestartServerCommand = new RelayCommand(ShowRestartServerCommandExecute);
            ShowResetServerCacheCommand = new RelayCommand(ShowResetServerCacheCommandExecute);
            ShowPrivatePasswordCommand = new RelayCommand(ShowPrivatePasswordCommandExecute);
            ConvertFileToFileLocalCommand = new RelayCommand(ConvertFileToFileLocalCommandExecute);
            SortDashboardTilesAZCommand = new RelayCommand(SortDashboardTilesAZCommandExecute);
            SortDashboardTilesZACommand = new RelayCommand(SortDashboardTilesZACommandExecute);

            ShellBackground = "White";
            // The add button starts out visible; CheckDesignerRights replaces this with the
            // power-user check.
            IsShowAddProjectButtonVisible = true;
        }
        #endregion


        #region Properties
        /// <summary>
        /// Presentation Collection
        /// </summary>
        public ObservableCollection<PresProjectButtonViewModel> PresProjectsCollection { get; set; }


        private PresProjectButtonViewModel _selectedPresProject;
        public PresProjectButtonViewModel SelectedPresProject
        {
            get { return _selectedPresProject; }
            // Unlike the Set-based properties, this setter always raises OnPropertyChanged, even
            // when the value is unchanged.
            set
            {
                _selectedPresProject = value;
                OnPropertyChanged(nameof(SelectedPresProject));
            }
        }

        #endregion


        #region navigation
        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="param">The param.</param>
        public override async void OnNavigatedTo(object param)
        {
            // Loads the tiles on arrival unless the navigation targets the error page. A parameter
            // that is not NavigatedEventArgs still triggers a load, but without arguments, so no
            // automatic jump to a default project can follow. LoadFinished fires in every case.
            base.OnNavigatedTo(param);

            if (param is NavigatedEventArgs navigatedEventArgs)
            {
                if (navigatedEventArgs.To != NavigationConstants.PageKeysEnum.Error)
                {
                    await InitializeProjects(navigatedEventArgs);
                }
            }
            else
            {
                // Invalid Param
                await InitializeProjects();
            }

            if (LoadFinished != null)
            {
                LoadFinished();
            }
        }
        #endregion


        #region Colors

        /// <summary>
        /// Shifts each RGB channel of a hex color by offsetIn, clamps it to 0..255 and keeps alpha.
        /// "#FF102030" with 0x20 gives "#FF304050", and with -0x20 gives "#FF000010". Null or empty
        /// input is returned unchanged, and a string that is not hex makes int.Parse throw.
        /// </summary>
        private string Brighten(string colorIn, int offsetIn)
        {
            if (!String.IsNullOrEmpty(colorIn))
            {
                // The text after removing '#' is parsed as one ARGB integer. A six-digit value has
                // no alpha byte, so its alpha comes out as 00.
                System.Drawing.Color color = System.Drawing.Color.FromArgb(int.Parse(colorIn.Replace("#", ""), NumberStyles.HexNumber));
                int red = (color.R + offsetIn > 0xFF ? 0xFF : color.R + offsetIn);
                if (red < 0)
                    red = 0;
                int green = (color.G + offsetIn > 0xFF ? 0xFF : color.G + offsetIn);
                if (green < 0)
                    green = 0;
                int blue = (color.B + offsetIn > 0xFF ? 0xFF : color.B + offsetIn);
                if (blue < 0)
                    blue = 0;
                return "#" + color.A.ToString("X2") + red.ToString("X2") + green.ToString("X2") + blue.ToString("X2");
            }
            return colorIn;
        }

        /// <summary>
        /// Returns the complementary color with the original alpha. XOR with white's ARGB flips
        /// every bit, and only the RGB bytes of that value are used, so "#FF102030" becomes
        /// "#FFEFDFCF".
        /// </summary>
        private string CompColor(string colorIn)
        {
            if (!String.IsNullOrEmpty(colorIn))
            {
                int baseValue = int.Parse(colorIn.Replace("#", ""), NumberStyles.HexNumber);
                System.Drawing.Color color = System.Drawing.Color.FromArgb(baseValue);
                System.Drawing.Color comp = System.Drawing.Color.FromArgb(baseValue ^ System.Drawing.Color.White.ToArgb());
                return "#" + color.A.ToString("X2") + comp.R.ToString("X2") + comp.G.ToString("X2") + comp.B.ToString("X2");
            }
            return colorIn;
        }

        /// <summary>
        /// Returns the configured homepage background, or opaque white "#FFFFFFFF" when none is
        /// set.
        /// </summary>
        public string BgColor()
        {
            if (_wcfConnector.StarGenSettings.HomepageBackgroundColor != null)
            {
                return _wcfConnector.StarGenSettings.HomepageBackgroundColor;
            }
            return "#FFFFFFFF";
        }
        #endregion

        /// <summary>
        /// Rebuilds both tile lists. Server data, common tiles, role flags and localized texts are
        /// gathered first, and the collections are refilled inside _dispatcher.Run. With naviArgs
        /// present it may then navigate on. With exactly one project, it opens that project for
        /// viewer or form users or when a default name was passed. With several projects, it opens
        /// a default project named in the second navigation parameter.
        /// </summary>
        private async Task InitializeProjects(NavigatedEventArgs naviArgs = null)
        {
            List<PresProject> projects = await GetProjects();

            IEnumerable<PresProjectButtonViewModel> commonProjects = GetCommonPresProjects();

            bool isPowerUser = await _wcfConnector.IsPowerUser();

            bool isAdmin = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;

            bool hidePageNr = _wcfConnector.StarGenSettings.HidePageNumbers;

            // A missing background color counts as light, so isDarkBgColor is false in that case.
            bool isDarkBgColor = !IsColorLight(_wcfConnector.StarGenSettings.HomepageBackgroundColor);

            string pageText = ResourceExtensions.GetLocalized("Pages");

            _dispatcher.Run(() =>
            {
                PresProjectsCollection.Clear();
                _projects.Clear();

                foreach (PresProjectButtonViewModel button in commonProjects)
                {
                    button.ToolTip = null;
                    PresProjectsCollection.Add(button);
                }

                string group = ResourceExtensions.GetLocalized("Group");
                string defaultProject = ResourceExtensions.GetLocalized("DefaultProject");
                string lastModified = ResourceExtensions.GetLocalized("LastModified");
                foreach (PresProject project in projects)
                {
                    bool isFound = false;
                    // Non-admins see a project only when its GroupID equals the ID of one of their
                    // user groups; a project without a GroupID is always skipped for them.
                    if (!_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                    {
                        //
                        // Only Admins can see All
                        //
                        foreach (UserGroup userGroup in this._wcfConnector.ExtendedUserInfos.MetaData.UserGroups)
                        {
                            if (project.GroupID != null && project.GroupID.Equals(userGroup.ID))
                            {
                                isFound = true;
                                break;
                            }
                        }
                        if (!isFound)
                        {
                            //
                            // Skip
                            //
                            continue;
                        }
                    }

                    // Group caption for the tooltip; it is null when no user group matches the
                    // project's GroupID.
                    string GroupName = _wcfConnector.ExtendedUserInfos.MetaData.UserGroups.Where(x => x.ID == project.GroupID).Select(x => x.Caption).FirstOrDefault();

                    string lastSaved = string.Empty;
                    // DateTime.MinValue marks a project without a save time, and for such a
                    // project the last-modified line is left out.
                    lastSaved = (project.LastSaved != DateTime.MinValue) ? $"\n{lastModified}: {project.LastSaved.ToShortDateString()} {project.LastSaved.ToShortTimeString()}" : string.Empty;
                    // The first entry of PageContents is not counted as a page. Four entries show
                    // "3" plus the localized pages word on a second line, for example "Sales\n3
                    // Pages". With one entry, or with HidePageNumbers set, only the name appears,
                    // and the actions split at '\n' to recover the bare name.
                    int rowCount = project.PageContents.Count - 1;

                    var projectProjectButton = new PresProjectButtonViewModel(_wcfConnector.StarGenSettings, true, isPowerUser, isDarkBgColor)
                    {
                        ProjectName = (rowCount > 0 && !hidePageNr) ? $"{project.ProjectName}\n{rowCount} {pageText}" : project.ProjectName,
                    };

                    projectProjectButton.ToolTip = $"{group}: {GroupName}\n{defaultProject}: {project.ProjectName}{lastSaved}";

                    PresProjectButtonViewModel button = projectProjectButton;
                    // Each tile command captures its own project and makes it the connector's
                    // ActualProject before navigating to the presentation page.
                    button.ButtonCommand = new RelayCommand(() =>
                    {
                        _wcfConnector.ActualProject = project;
                        _navigationService.NavigateToView(NavigationConstants.PageKeysEnum.Presentation);

                    });
                    PresProjectsCollection.Add(button);
                    _projects.Add(project);
                }
            });
            // only for SyreVoStarlight (multi lanravan-bis)
            if (projects.Count == 1 && naviArgs != null)
            {
                //prevent infinite loop for the same project, navigate back to project (login)
                if (projects[0].ProjectName.ToUpperInvariant().Equals(_currentProjectName.ToUpperInvariant()) && FromKey == this._navigationService.CurrentPageKey)
                {
                    // Arriving here again with the single project opened automatically last time,
                    // from the same page key, means the user came back from that presentation.
                    // Opening it again would loop, so the state is reset and the app returns to
                    // the login page with "closeHomeScreen".
                    _currentProjectName = "";
                    _wcfConnector.ActualProject = null;
                    _navigationService.NavigateToView(NavigationConstants.PageKeysEnum.LoginPage, new List<object>() { "closeHomeScreen" });
                }
                else
                {

                    // is "default": user connect without project name or forceDefaultProject Parameter
                    try
                    {
                        // The second navigation parameter, when it is a LoginConnection, supplies
                        // the requested default project name; any other shape leaves the name
                        // empty.
                        string selectedProjectName = "";
                        var param = naviArgs.Parameters;                        
                        if (param != null)
                        {
                            var paramList = param.ToArray();
                            if (paramList.Count() > 1)
                            {
                                if (paramList.ToList()[1] is LoginConnection connection)
                                {
                                    selectedProjectName = connection.DefaultProjectName;
                                }
                            }

                            // Navigating Backwards!
                            if (naviArgs.IsNavigatingBackwards)
                            {
                                // Since the Project was selected and the user logged back in via SSO. We navigated Back here.
                                // Forced Default navigation must be prohibited to prevent a login-loop.
                                return;
                            }

                            // Viewer and form users get no Adhoc tile and are taken straight into
                            // the only project, whatever name was requested.
                            if (_wcfConnector?.ExtendedUserInfos?.UserInfos?.IsTalveTroViewerUser == true ||
                                _wcfConnector?.ExtendedUserInfos?.UserInfos?.IsTalveTroFormUser == true)
                            {
                                //
                                // Only one Project
                                //
                                FromKey = _navigationService.CurrentPageKey;
                                this._wcfConnector.ActualProject = projects[0];
                                _currentProjectName = _wcfConnector.ActualProject.ProjectName;
                                _navigationService.NavigateToView(NavigationConstants.PageKeysEnum.Presentation);

                            }
                            else if (!string.IsNullOrWhiteSpace(selectedProjectName))
                            {
                                //
                                // default selected
                                //
                                FromKey = _navigationService.CurrentPageKey;
                                // The requested name is matched case-insensitively against the
                                // single loaded project.
                                if (projects.Any(x => x.ProjectName.ToUpperInvariant().Equals(selectedProjectName.ToUpperInvariant())))
                                {
                                    var foundproject = projects.SingleOrDefault(x => x.ProjectName.ToUpperInvariant().Equals(selectedProjectName.ToUpperInvariant()));
                                    if (foundproject != null)
                                    {
                                        if (this._wcfConnector != null)
                                        {
                                            this._wcfConnector.ActualProject = foundproject;
                                            _currentProjectName = _wcfConnector.ActualProject.ProjectName;
                                        }
                                        _navigationService.NavigateToView(NavigationConstants.PageKeysEnum.Presentation);
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // Any exception during this jump is logged, and the home page stays as
                        // loaded.
                        Logger.LogError(ex);
                    }
                }
            }

            // only for SyreVoStarlight (multi lanravan-bis)
            if (projects.Count > 1 && naviArgs != null && naviArgs.Parameters != null && naviArgs.Parameters.Count() > 1)
            {
                // "extra" default project: user connect with project name (by link)
                try
                {
                    // With several projects, only an explicit default project name in the second
                    // navigation parameter leads to a jump, and ForceLogoutDueToDefaultProject is
                    // set before navigating.
                    if(naviArgs.Parameters.ToList()[1] != null)
                    {
                        var obj = naviArgs.Parameters.ToList()[1];
                        if(obj is LoginConnection loginConnection)
                        {
                            if (!string.IsNullOrWhiteSpace(loginConnection.DefaultProjectName))
                            {
                                FromKey = _navigationService.CurrentPageKey;
                                if (projects.Any(x => x.ProjectName.ToUpperInvariant().Equals(loginConnection.DefaultProjectName.ToUpperInvariant())))
                                {
                                    var foundproject = projects.SingleOrDefault(x => x.ProjectName.ToUpperInvariant().Equals(loginConnection.DefaultProjectName.ToUpperInvariant()));
                                    if (foundproject != null)
                                    {
                                        NavigationTemporaryHelper.ForceLogoutDueToDefaultProject = true;
                                        _wcfConnector.ActualProject = foundproject;
                                        _currentProjectName = _wcfConnector.ActualProject.ProjectName;
                                        _navigationService.NavigateToView(Helpers.NavigationConstants.PageKeysEnum.Presentation);
                                    }
                                }
                            }
                        }
                    }                    
                }
                catch (InvalidOperationException ex)
                {
                    // Two projects whose names differ only in case make SingleOrDefault throw
                    // InvalidOperationException; it is logged and the jump is skipped.
                    Logger.LogError(ex);
                }
                catch (IndexOutOfRangeException) 
                {
                }                               
            }
            
            // The Adhoc tile is counted too, so for admins who get that tile a single project
            // already enables sorting. The early return for backward navigation above skips this
            // update.
            IsSortDashboardsPossible = isAdmin && PresProjectsCollection != null && PresProjectsCollection.Count > 1;
        }

        /// <summary>
        /// Treats a color as light when its luminance, weighting the 0..255 channels by 0.2126,
        /// 0.7152 and 0.0722, exceeds half the range. Gray "#808080" gives 128/255 ≈ 0.502 and
        /// counts as light, while "#7F7F7F" gives 0.498 and counts as dark. Null or empty counts as
        /// light, and an unparsable string makes ConvertFromString throw.
        /// </summary>
        public static bool IsColorLight(string hexColor)
        {
            if (string.IsNullOrEmpty(hexColor))
                return true;

            Color color = (Color)ColorConverter.ConvertFromString(hexColor);
            double luminance = (0.2126 * color.R) + (0.7152 * color.G) + (0.0722 * color.B);

            const double lightThreshold = 0.5;

            double luminanceNormalized = luminance / 255.0;
            return luminanceNormalized > lightThreshold;
        }

        /// <summary>
        /// Builds the fixed tiles that precede the projects. Viewer and form users get none;
        /// everyone else gets only the Adhoc tile, which navigates to the Adhoc page. The actions
        /// code treats index 0 of the collection as this tile.
        /// </summary>
        private IEnumerable<PresProjectButtonViewModel> GetCommonPresProjects()
        {
            var projectButtonList = new List<PresProjectButtonViewModel>();

            if (_wcfConnector?.ExtendedUserInfos?.UserInfos?.IsTalveTroViewerUser == true ||
                 _wcfConnector?.ExtendedUserInfos?.UserInfos?.IsTalveTroFormUser == true)
                return projectButtonList;

            // ADHOC

            PresProjectButtonViewModel adhocProjectButton = new PresProjectButtonViewModel(_wcfConnector?.StarGenSettings, false, false, false);
            adhocProjectButton.ProjectName = ("Adhoc");
            adhocProjectButton.ButtonCommand = new RelayCommand(() =>
            {
                _navigationService.NavigateToView(NavigationConstants.PageKeysEnum.Adhoc);
            });
            projectButtonList.Add(adhocProjectButton);

            return projectButtonList;
        }

        /// <summary>
        /// Returns the server's projects minus those with null or empty names; a null list from the
        /// connector gives an empty result.
        /// </summary>
        private async Task<List<PresProject>> GetProjects()
        {
            List<PresProject> result = new List<PresProject>();

            List<PresProject> list = await _wcfConnector.GetAllProjects();
            if (list != null)
            {
                foreach (PresProject presProject in list)
                {
                    if (!string.IsNullOrEmpty(presProject.ProjectName))
                    {
                        result.Add(presProject);
                    }
                }
            }
            return result;
        }

        #region Busy Indicator
        private bool busyIndicatorActive;

        public bool BusyIndicatorActive
        {
            get
            {
                return this.busyIndicatorActive;
            }
            set
            {
                Set(ref busyIndicatorActive, value);
            }
        }

        private object busyIndicatorContent;

        public object BusyIndicatorContent
        {
            get
            {
                return this.busyIndicatorContent;
            }
            set
            {
                Set(ref busyIndicatorContent, value);
            }
        }

        /// <summary>
        /// These two methods switch the indicator and its text together. They do not nest, so the
        /// first clear hides the indicator even while an outer operation is still running.
        /// </summary>
        public void SetBusyMessage(string message)
        {
            BusyIndicatorActive = true;
            BusyIndicatorContent = message;
        }

        public void ClearBusyMessage()
        {
            BusyIndicatorActive = false;
            BusyIndicatorContent = "";
        }
        #endregion

        /// <summary>
        /// Sets the role-dependent button flags, the user name and the database tooltip. The
        /// configurator view model is resolved only to read its ShowUserInformation setting for the
        /// tooltip hint.
        /// </summary>
        public async Task CheckDesignerRights()
        {
            ConfiguratorControlMasterDetailViewModel configuratorViewModel
                   = _container.Resolve<ConfiguratorControlMasterDetailViewModel>();


            IsShowAddProjectButtonVisible = await _wcfConnector.IsPowerUser();

            IsShowRestartServerButtonVisible = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;

            bool isPrivatePassword = _wcfConnector.ExtendedUserInfos.UserInfos.AllowPrivatePassword && !_starSettings.ForceSSO;


            IsLanravanDomainFunction = NetworkHelpers.IsLanravanDomain();

            IsShowResetServerCacheButtonVisible = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;
            IsConvertFileToFileLocalButtonVisible = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin && NetworkHelpers.IsLanravanDomain();

            // The password button needs AllowPrivatePassword, no forced SSO, and
            // IsPrivatePasswordIgnored equal to zero.
            IsPrivatePasswordButtonVisible = isPrivatePassword && _wcfConnector.ExtendedUserInfos.UserInfos.IsPrivatePasswordIgnored == 0;
            if (_starSettings != null)
            {
                LanravanUserNameHome = _wcfConnector?.User ?? _starSettings.Name;
                if (_starSettings.ForceSSO)
                    LanravanUserNameHome += " [SSO]";

                if (_wcfConnector?.ExtendedUserInfos?.MetaData?.Databases != null)
                {
                    // Joins the database captions with semicolons and marks each database whose
                    // State is not 2 with the localized "Failed": A with state 2 and B with state
                    // 1 give "A;B (Failed)". The database count picks the singular or plural
                    // format.
                    string serverNamesAsConcatenatedString =
                            _wcfConnector
                                ?.ExtendedUserInfos
                                ?.MetaData
                                ?.Databases
                                .Aggregate("", (current, db) => current + (!string.IsNullOrEmpty(current) ? ";" : "") + db.Caption + (db.State != 2 ? " (" + ResourceExtensions.GetLocalized("Failed") + ")" : ""));
                    LanravanUserNameTooltip = _wcfConnector?.ExtendedUserInfos?.MetaData?.Databases.Count > 1
                            ? string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectedWithDatabases"), serverNamesAsConcatenatedString)
                            : string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ConnectedWithDatabase"), serverNamesAsConcatenatedString);

                    // The click hint is appended when user-information display is switched off in
                    // the general settings, or when the user is an admin.
                    if ((configuratorViewModel?.StarGenSettings?.ShowUserInformation == false) || (_wcfConnector?.ExtendedUserInfos?.UserInfos.HasSyreVoAdmin ?? false))
                    {
                        // Append the hint that more user information is available on click
                        LanravanUserNameTooltip += System.Environment.NewLine + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ClickForUserInfo");
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a loaded project by name, ignoring case under the current culture, and returns
        /// the first match or null. Only projects that passed the group filter in
        /// InitializeProjects can be found.
        /// </summary>
        private PresProject FindPresProject(string nameIn)
        {
            if (_projects != null)
            {
                foreach (PresProject project in this._projects)
                {
                    if (project.ProjectName.Equals(nameIn, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return project;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// With a user image in the Adhoc configuration read from the service, shows the image and
        /// hides the name tooltip; without one, the reverse. Nothing changes when the service
        /// resolves to null.
        /// </summary>
        public void UserImageVisibility()
        {

            IAdhocConfigService adhocConfigService = _container.Resolve<IAdhocConfigService>();
            if (adhocConfigService != null)
            {

                AdhocConfigModel model = adhocConfigService.Read(false);
                IsUserImageVisible = model.UserImage != null ? Visibility.Visible : Visibility.Collapsed;
                if (IsUserImageVisible == Visibility.Visible)
                {
                    IsLanravanUserNameTooltipVisible = Visibility.Collapsed;
                }
                else
                {
                    IsLanravanUserNameTooltipVisible = Visibility.Visible;
                }
            }
        }
    }
}
