/*
 * Carries out the home page's user actions. The ICommand properties are bound to the Execute
 * handlers here. Each handler confirms with the user through _dialogService, then sends a list of
 * SaveStarLight actions to the server via _starMainPage.WcfServerFunctions.CallSaveStarLight. The
 * dashboard a handler acts on is LastSelectedItem, resolved to a PresProject by FindPresProject
 * over the list that InitializeProjects fills. After each server call the outcome is read from
 * _starMainPage.LastServerData; success mostly hands over to AskForRestart, which may restart the
 * server and reload the tiles. SetBusyMessage and ClearBusyMessage bracket the long calls, and the
 * boolean properties decide which buttons the view shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalmeVo.WPF.Localization;
using BelveRio.CommonControls;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewsBase;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using PrinoVia.Models;
using CalvoVia.AllPower;
using CalvoVia.Project;
using static CalvoVia.Project.WcfServerommands;
using Unity;

namespace BelveRio.ViewModels
{
    public partial class HomeViewModel
    {
        #region Properties
        /// <summary>
        /// Each command is created once in the constructor as a RelayCommand around the matching
        /// Execute handler below. The private setters keep bindings from swapping them out.
        /// </summary>
        public ICommand ShowSettingsCommand { get; private set; }
        public ICommand ShowShortcutsCommand { get; private set; }

        /// <summary>
        /// Save-as, remove, backup, import, copy and both comment commands act on the tile named by
        /// LastSelectedItem. The others work on the server or on the whole tile list.
        /// </summary>
        public ICommand ShowAddProjectCommand { get; private set; }
        public ICommand RefreshProjectCommand { get; private set; }
        public ICommand ShowSaveProjectAsCommand { get; private set; }
        public ICommand ShowRemoveProjectCommand { get; private set; }
        public ICommand ShowBackupProjectCommand { get; private set; }
        public ICommand ShowImportDashboardPageCommand { get; private set; }
        public ICommand CopyDashboardNameCommand { get; private set; }
        public ICommand ShowDashboardCommentCommand { get; private set; }
        public ICommand ShowDashboardDevCommentCommand { get; private set; }
        public ICommand ShowRestartServerCommand { get; private set; }
        public ICommand ShowResetServerCacheCommand { get; private set; }
        public ICommand ShowPrivatePasswordCommand { get; private set; }
        public ICommand ConvertFileToFileLocalCommand { get; private set; }
        public ICommand SortDashboardTilesAZCommand { get; private set; }
        public ICommand SortDashboardTilesZACommand { get; private set; }

        /// <summary>
        /// Last Selected Dashboard Tile
        /// </summary>
        public string LastSelectedItem { get; set; }

        /// <summary>
        /// Starts as true from the constructor; CheckDesignerRights later replaces it with the
        /// IsPowerUser result from the connector.
        /// </summary>
        private bool isShowAddProjectButtonVisible;
        /// <summary>
        /// Can Add a Project (is Designer)
        /// </summary>
        public bool IsShowAddProjectButtonVisible
        {
            get
            {
                return this.isShowAddProjectButtonVisible;
            }
            set
            {
                Set(ref isShowAddProjectButtonVisible, value);
            }
        }


        /// <summary>
        /// Set by CheckDesignerRights from the HasSyreVoAdmin flag of the logged-in user.
        /// </summary>
        private bool isShowRestartServerButtonVisible;
        /// <summary>
        /// Can Remove/Restart (is Admin)
        /// </summary>
        public bool IsShowRestartServerButtonVisible
        {
            get
            {
                return this.isShowRestartServerButtonVisible;
            }
            set
            {
                Set(ref isShowRestartServerButtonVisible, value);
            }
        }

        /// <summary>
        /// Recomputed at the end of each InitializeProjects run. It is true only for admins when
        /// PresProjectsCollection holds more than one tile, and the Adhoc tile counts as one.
        /// </summary>
        private bool isSortDashboardsPossible;
        /// <summary>
        /// Can Sort Dashboard Tiles
        /// </summary>
        public bool IsSortDashboardsPossible
        {
            get
            {
                return this.isSortDashboardsPossible;
            }
            set
            {
                Set(ref isSortDashboardsPossible, value);
            }
        }

        /// <summary>
        /// Set by CheckDesignerRights from NetworkHelpers.IsLanravanDomain, independently of the
        /// user's rights.
        /// </summary>
        private bool isLanravanDomainFunction;
        /// <summary>
        /// Is Function only available in LanravanDomain
        /// </summary>
        public bool IsLanravanDomainFunction
        {
            get
            {
                return this.isLanravanDomainFunction;
            }
            set
            {
                Set(ref isLanravanDomainFunction, value);
            }
        }

        /// <summary>
        /// Set by CheckDesignerRights from the same HasSyreVoAdmin flag as the restart button, so
        /// both change together whenever that method runs.
        /// </summary>
        private bool isShowResetServerCacheButtonVisible;
        /// <summary>
        /// Can Reset Cache (is Admin)
        /// </summary>
        public bool IsShowResetServerCacheButtonVisible
        {
            get
            {
                return this.isShowResetServerCacheButtonVisible;
            }
            set
            {
                Set(ref isShowResetServerCacheButtonVisible, value);
            }
        }


        /// <summary>
        /// Written in two places. CheckDesignerRights requires AllowPrivatePassword, no ForceSSO
        /// and IsPrivatePasswordIgnored equal to zero. UpdatePrivatePasswordVisibility checks only
        /// the first two, so whichever of them ran last decides the value.
        /// </summary>
        private bool isPrivatePasswordButtonVisible;
        /// <summary>
        /// Is Private Password Button Visible
        /// </summary>
        public bool IsPrivatePasswordButtonVisible
        {
            get
            {
                return this.isPrivatePasswordButtonVisible;
            }
            set
            {
                Set(ref isPrivatePasswordButtonVisible, value);
            }
        }

        /// <summary>
        /// Set by CheckDesignerRights to true only for admins whose machine
        /// NetworkHelpers.IsLanravanDomain reports as inside the domain.
        /// </summary>
        private bool isConvertFileToFileLocalButtonVisible;
        public bool IsConvertFileToFileLocalButtonVisible
        {
            get
            {
                return this.isConvertFileToFileLocalButtonVisible;
            }
            set
            {
                Set(ref isConvertFileToFileLocalButtonVisible, value);
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Builds a read-only two-column DataGrid in code and shows it in a modal dialog with an OK
        /// button. Nothing is returned or stored, and the grid is created anew on every invocation.
        /// </summary>
        private async void ShowShortcutCommandExecute()
        {
            //
            // DataGrid(2 Columns: 1. Key; 2. Description)
            //
            DataGrid dataGrid = new DataGrid
            {
                AutoGenerateColumns = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                RowHeight = 25,
                CanUserResizeColumns = true,
                CanUserSortColumns = false,
                CanUserResizeRows = false,
                RowHeaderWidth = 0,
                IsReadOnly = true,
            };

            // The key column has a fixed 150-pixel width. The description column below takes the
            // remaining width with a star size, so resizing the dialog only widens the
            // descriptions.
            DataGridTextColumn keyColumn = new DataGridTextColumn()
            {
                Header = ResourceExtensions.GetLocalized("Shortkeys"),
                Binding = new System.Windows.Data.Binding("Key"),
                IsReadOnly = true,
                Width = new DataGridLength(150, DataGridLengthUnitType.Pixel)
            };

            DataGridTextColumn valueColumn = new DataGridTextColumn()
            {
                Header = ResourceExtensions.GetLocalized("Description"),
                //Dynamic fill rest
                Binding = new System.Windows.Data.Binding("Value"),
                IsReadOnly = true,
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            };

            dataGrid.Columns.Add(keyColumn);
            dataGrid.Columns.Add(valueColumn);

            // The ?? "" guards give each grid cell a string even when GetLocalized returns null
            // for a key.
            Dictionary<string, string> keyList = new Dictionary<string, string>
            {
                { "Escape" ,  ResourceExtensions.GetLocalized("ClosesDialogs") ?? "" },
                { "F1" ,  ResourceExtensions.GetLocalized("ShowOnlineHelp") ?? "" },
                { "F11" ,  ResourceExtensions.GetLocalized("ToggleMaximize") ?? "" },
            };
            // Each pair is projected into an anonymous object whose Key and Value properties match
            // the two column bindings. ToList gives the grid a materialized source rather than a
            // lazy query.
            dataGrid.ItemsSource = keyList.Select(kvp => new { Key = kvp.Key, Value = kvp.Value }).ToList();
            dataGrid.FontSize = 14;
            // ShowNotModal false makes the dialog modal. Awaiting it suspends the handler until
            // the user closes it, and the result is ignored.
            await _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = dataGrid,
                DialogType = DialogType.Ok,
                CanDownSize = false,
                CanMaximize = true,
                Width = 550,
                ShowInTaskbar = false,
                ShowCenterScreen = true,
                Height = 400,
                Title = ResourceExtensions.GetLocalized("ShortcutsHomepage"),
                ShowNotModal = false,
                CanResize = true
            });
        }

        /// <summary>
        /// Opens the configurator in a dialog sized for the user's role. On AcceptChanges it stores
        /// the general settings and any pending Adhoc configuration on the server, then reloads the
        /// tiles; cancelling sends nothing.
        /// </summary>
        private async void ShowSettingsCommandExecute()
        {
            Logger.LogDebug("START ShowSettingsCommandExecute");
            // Refreshes the user-image and tooltip visibility from the stored Adhoc configuration
            // before the configurator opens.
            UserImageVisibility();

            ConfiguratorControlMasterDetailViewModel configuratorViewModel
                = _container.Resolve<ConfiguratorControlMasterDetailViewModel>();
            int dialogHeigth;
            // Only an explicit false selects the user layout. When _wcfConnector is null the
            // comparison is null == false, which is false, so the admin height and header are
            // used.
            if (_wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == false)
            {
                dialogHeigth = ConfiguratorControlMasterDetailViewModel.PreferredHeight;
                configuratorViewModel.SettingsHeader = ResourceExtensions.GetLocalized("ConfiguratorHeader4User");
            }
            else
            {
                dialogHeigth = ConfiguratorControlMasterDetailViewModel.PreferredHeight4Admin;
                configuratorViewModel.SettingsHeader = ResourceExtensions.GetLocalized("ConfiguratorHeader4Admin");
            }

            if (
                await _dialogService.ShowContentDialogWithResultAsync<IConfiguratorControlMasterDetail>(
                    configuratorViewModel,
                    _resourcesService.GetLocalized("AcceptChanges"),
                    _resourcesService.GetLocalized("cancel"), ConfiguratorControlMasterDetailViewModel.PreferredWidth, dialogHeigth) == DialogResult.Ok)
            {
                // Traffic-light entries left without any definitions are dropped before saving, so
                // none are sent empty. Each ?. stops quietly when a level is missing.
                configuratorViewModel?.StarGenSettings?.TrafficLightsList?.RemoveAll(item => item.TrafficLightDefs.Count == 0);

                SetBusyMessage("Wait");
                // SetGenSettings is awaited before RequestSave and the reload, so the tiles are
                // rebuilt only after the server has received the new settings.
                await _wcfConnector.SetGenSettings(configuratorViewModel.StarGenSettings);

                ConfiguratorAdhocViewModel adhocConfigModel = configuratorViewModel.AdhocConfigModel;
                // RequestSave is an optional callback on the Adhoc configuration model; it is
                // awaited only when set, after the general settings are stored.
                if (adhocConfigModel?.RequestSave != null)
                {
                    await adhocConfigModel.RequestSave();
                }

                // The reload rebuilds every tile, because tile colors and page-number display come
                // from the general settings. The view model is disposed after that, and the busy
                // message is cleared last.
                await InitializeProjects();
                configuratorViewModel.Dispose();
                ClearBusyMessage();
            }
            Logger.LogDebug("END ShowSettingsCommandExecute");
        }

        /// <summary>
        /// Reloads the tile list from the server while the busy indicator shows the "Wait" text.
        /// </summary>
        public async void RefreshProjectCommandExecute()
        {
            Logger.LogDebug("START RefreshProjectCommandExecute");

            SetBusyMessage("Wait");
            await InitializeProjects();
            ClearBusyMessage();
            Logger.LogDebug("END RefreshProjectCommandExecute");
        }

        /// <summary>
        /// Show Add Project Dialog
        /// </summary>
        public async void ShowAddProjectCommandExecute()
        {
            // Asks for a new project name and group and creates the project on the server with a
            // single AddProject action. On success it offers a server restart; a duplicate name or
            // any other server failure is reported in an info dialog instead.
            Logger.LogDebug("START ShowAddProjectCommandExecute");

            // Resets the main page state before the dialog control is initialized with it.
            _starMainPage.InitStarMainPage();
            List<string> existName = new List<string>();
            // Tile names may carry a second line with the page count, added in InitializeProjects.
            // Only the part before the first line break is kept and upper-cased, so "Sales\n3
            // Pages" becomes "SALES". The list feeds CanExecuteOkFunc, which keeps OK disabled for
            // names already in it.
            foreach (PresProjectButtonViewModel button in PresProjectsCollection)
            {
                var cutNameArray = button.ProjectName.Split('\n');
                existName.Add(cutNameArray[0].ToUpper());
            }
            // A fresh control is resolved from the container for each dialog. Init binds it to the
            // main page with the "Create new project" mode text.
            ICreateNewProjectOrPage createNewProject = this._container.Resolve<ICreateNewProjectOrPage>();
            createNewProject.Init(_starMainPage, "Create new project");
            DialogPar newProjectPar = new DialogPar
            {
                PrimaryButtonText = _resourcesService.GetLocalized("AcceptChanges"),
                CancelButtonText = _resourcesService.GetLocalized("cancel"),
                DialogType = DialogType.AcceptCancel,
                Title = ResourceExtensions.GetLocalized("CreateNewDashboard"),
                Height = 250,
                OkPressedFunc = () =>
                {
                    // OkPressedFunc returns true to keep the dialog open and false to let it
                    // close. When GetData(true) reports true, the user is asked to confirm
                    // creation. A No answer, or a false from GetData, refocuses the name box and
                    // keeps the dialog open. The dialog therefore closes only after an accepted
                    // and confirmed entry.
                    bool createPageTranslationDenied = createNewProject.GetData(true);
                    if (createPageTranslationDenied)
                    {
                        // warning: One callback: Async (true) causes a dead-lock , Async (false) causes Exception (Compiler Errors ->Cross-thread Exception by UI binding presProjectsCollection)
                        createPageTranslationDenied = AsyncHelpers.RunSync(async () =>
                        {
                            return await askCreatePage(createNewProject.ProjectName);
                        });
                    }
                    if (!createPageTranslationDenied)
                    {
                        // remain open the dialog
                        createNewProject.SetProjectNameFocus();
                        return true;
                    }
                    return false;
                },
                CanExecuteOkFunc = () => createNewProject.IsAllowedName() && !existName.Contains(createNewProject.GetName()),
                Content = createNewProject
            };
            // Only an OK result continues; the name is read back from the control after the dialog
            // has closed.
            if (
                await _dialogService.ShowDialogWithResultAsync(newProjectPar) == DialogResult.Ok)
            {
                string newProjectName = createNewProject.ProjectName;
                if (!string.IsNullOrEmpty(newProjectName))
                {
                    Logger.Log("Creating new project: " + newProjectName);

                    // The server request is a list of actions. Adding a project needs one
                    // AddProject entry carrying the name and a PresProject that holds only the
                    // chosen group, with PresentationGroupAdjustement set.
                    List<SaveStarLight> actions = new List<SaveStarLight>();

                    SaveStarLight entryToAddProject = new SaveStarLight();
                    entryToAddProject.Name = newProjectName;
                    entryToAddProject.Project = new PresProject
                    {
                        GroupID = createNewProject.ProjectGroupId,
                        PresentationGroupAdjustement = true
                    };
                    entryToAddProject.SaveType = SaveStarLight.ESaveType.AddProject;
                    actions.Add(entryToAddProject);
                    try
                    {
                        SetBusyMessage(string.Format(ResourceExtensions.GetLocalized("CreateNewDashboardName"), newProjectName));
                        // The busy indicator is cleared in finally, so it goes away even when the
                        // call throws. The exception itself still propagates out of this async
                        // void handler.
                        await _starMainPage.WcfServerFunctions.CallSaveStarLight(actions);
                    }
                    finally
                    {
                        ClearBusyMessage();
                    }

                    // The call hands back no result here; its outcome is read from LastServerData
                    // afterwards, so this check has to follow the awaited call. Result_OK leads to
                    // the restart question, Result_DashboardAlreadyExists to a name-exists
                    // message, and anything else to a generic error naming the result.
                    if (_starMainPage.LastServerData != null &&
                        _starMainPage.LastServerData.ServerResult == EServerResult.Result_OK)
                    {
                        // The restart question is queued on the dispatcher, so this handler
                        // finishes first and the dialog opens afterwards.
                        _dispatcher.BeginInvoke(() =>
                        {
                            // Add new project, restart server
                            AskForRestart(newProjectName, SaveStarLight.ESaveType.AddProject, false);
                        });
                    }
                    else
                    {
                        if (_starMainPage.LastServerData != null &&
                            _starMainPage.LastServerData.ServerResult ==
                            EServerResult.Result_DashboardAlreadyExists)
                        {
                            // The new name is formatted into the DashboardExists message, and the
                            // dialog is queued on the dispatcher like the other outcomes.
                            string savingError = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DashboardExists"), newProjectName);

                            _dispatcher.BeginInvoke(async () =>
                            {
                                await
                                    _dialogService.ShowInfoDialogAsync(
                                        savingError, "OK");
                            });
                        }
                        else
                        {
                            // The error format receives the first enum name of ServerResult, or
                            // "?" when the server returned no data at all.
                            string savingError = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DashboardError");
                            if (_starMainPage.LastServerData != null)
                            {
                                _dispatcher.BeginInvoke(async () =>
                                {
                                    await
                                        _dialogService.ShowInfoDialogAsync(
                                            string.Format(savingError, CalvoVia.Functions.EnumUtils.FirstName(_starMainPage.LastServerData.ServerResult)), "OK");
                                });
                            }
                            else
                            {
                                _dispatcher.BeginInvoke(async () =>
                                {
                                    await
                                        _dialogService.ShowInfoDialogAsync(
                                            string.Format(savingError, "?"), "OK");
                                });

                            }
                        }
                    }
                }
            }
            Logger.LogDebug("END ShowAddProjectCommandExecute");
        }

        /// <summary>
        /// Shows a Yes/No dialog with the project name formatted into the AskCreateNewProject
        /// question. It returns true only when the dialog result equals DialogResult.Ok.
        /// </summary>
        private async Task<bool> askCreatePage(string newProjectName)
        {
            // Ask if user wants to create the project
            return await _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = string.Format(ResourceExtensions.GetLocalized("AskCreateNewProject"), newProjectName), DialogType = DialogType.YesNo }) == DialogResult.Ok;
        }


        /// <summary>
        /// Decides whether to restart the server after a change, and restarts it. With
        /// withoutRequestIn true it restarts straight away. Otherwise it shows a message chosen by
        /// actionIn and restarts when that dialog returns Ok. A restart runs
        /// RestartServerNewProject and then InitializeProjects under a busy message; no restart
        /// shows the NoRestartWarning text. Everything runs in a queued dispatcher callback, so
        /// callers return before any dialog opens.
        /// </summary>
        private void AskForRestart(string name, SaveStarLight.ESaveType actionIn, bool withoutRequestIn)
        {
            bool restart = withoutRequestIn;
            _dispatcher.BeginInvoke(async () =>
            {
                if (!withoutRequestIn)
                {
                    // restart starts as true here, so the default branch below, which builds no
                    // message, still restarts without asking.
                    restart = true;

                    // Ask if user wants to restart the server
                    try
                    {
                        string askToRestartText = string.Empty;
                        switch (actionIn)
                        {
                            // Adding a project and integrating a page share one message. The name
                            // formatted into it is the new project for AddProject and the
                            // destination project for IntegratePage.
                            case SaveStarLight.ESaveType.AddProject:
                            case SaveStarLight.ESaveType.IntegratePage:
                                askToRestartText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AskToRestartNewProject"), name);
                                break;
                            case SaveStarLight.ESaveType.RemoveProject:
                                askToRestartText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AskToRestartRemovedProject"), name);
                                break;
                            case SaveStarLight.ESaveType.SaveProjectList:
                                askToRestartText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AskToRestartReorderProject"), name);
                                break;

                            default:
                                restart = true;
                                break;
                        }

                        if (!string.IsNullOrEmpty(askToRestartText))
                        {
                            // DialogType.Ok offers no separate No button; restart stays true only
                            // when the dialog returns Ok.
                            restart = await _dialogService.ShowDialogWithResultAsync(
                                    new DialogPar
                                    {
                                        Content = askToRestartText,
                                        DialogType = DialogType.Ok,
                                        DialogIcon = DialogIcon.Info,
                                        CanMaximize = false,
                                        CanResize = false
                                    }) == DialogResult.Ok;

                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while building or showing the question is logged and treated
                        // as no restart, so the warning branch runs.
                        Logger.Log(ex);
                        restart = false;
                    }
                }

                // InitializeProjects after the restart rebuilds the tiles from the restarted
                // server. ClearBusyMessage runs in finally, so the indicator goes away even when
                // the restart throws.
                if (restart)
                {
                    try
                    {
                        SetBusyMessage(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("RestartServer"));
                        await _starMainPage.RestartServerNewProject(false, false, null);
                        await InitializeProjects();
                    }
                    finally
                    {
                        ClearBusyMessage();
                    }
                }
                else
                {

                    // The name is appended in parentheses when it is not null; for example,
                    // "Sales" gives the warning text followed by " (Sales)".
                    string infoText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("NoRestartWarning") + (name != null ? " (" + name + ")" : "");
                    await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = infoText,
                            DialogType = DialogType.Ok,
                            DialogIcon = DialogIcon.Info,
                            CanMaximize = false,
                            CanResize = false
                        });
                }
            });

        }

        /// <summary>
        /// Show remove dialog
        /// </summary>
        public async void ShowRemoveProjectCommandExecute()
        {
            // Removes the selected dashboard after a Yes/No confirmation. Without a selection it
            // only shows an info message and returns.
            Logger.LogDebug("START ShowRemoveProjectCommandExecute");
            if (String.IsNullOrEmpty(LastSelectedItem))
            {
                string infoText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Savethecurrentproject") + "\n" + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Pleaseselectavalidproject");
                await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = infoText,
                            DialogType = DialogType.Ok,
                            DialogIcon = DialogIcon.Info,
                            CanMaximize = false,
                            CanResize = false
                        });
                return;
            }

            string dialogText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AskRemoveProject"), LastSelectedItem);
            if (
                await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = dialogText,
                            DialogType = DialogType.YesNo,
                            DialogIcon = DialogIcon.Question,
                            CanMaximize = false,
                            CanResize = false
                        }) == DialogResult.Ok)
            {
                _starMainPage.InitStarMainPage();
                // The project has to be in the list loaded by the last InitializeProjects.
                // Otherwise no server call is made and no message is shown.
                if (FindPresProject(LastSelectedItem) != null)
                {
                    await RemoveProject(LastSelectedItem);
                }
            }
            Logger.LogDebug("END ShowRemoveProjectCommandExecute");
        }


        /// <summary>
        /// Show restart dialog
        /// </summary>
        private async void ShowRestartServerCommandExecute()
        {
            // Confirms and then runs RestartServer. The question is formatted with
            // LastSelectedItem, although the restart concerns the whole server.
            Logger.LogDebug("START ShowRestartServerCommandExecute");

            string dialogText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AskRestartServer"), LastSelectedItem);
            if (
                await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = dialogText,
                            DialogType = DialogType.YesNo,
                            DialogIcon = DialogIcon.Question,
                            CanMaximize = false,
                            CanResize = false
                        }) == DialogResult.Ok)
            {
                // RestartServer passes withoutRequestIn true to AskForRestart, so no second
                // question follows this confirmation.
                await RestartServer();
            }

            Logger.LogDebug("END ShowRestartServerCommandExecute");
        }


        /// <summary>
        /// Show cache reset dialog
        /// </summary>
        private async void ShowResetServerCacheCommandExecute()
        {
            // Uses the same confirm-then-act pattern to clear the server cache; the busy indicator
            // is handled inside ResetServerCache.
            Logger.LogDebug("START ShowResetServerCacheCommandExecute");

            string dialogText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AskResetServerCache"), LastSelectedItem);
            if (
                await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = dialogText,
                            DialogType = DialogType.YesNo,
                            DialogIcon = DialogIcon.Question,
                            CanMaximize = false,
                            CanResize = false
                        }) == DialogResult.Ok)
            {
                await ResetServerCache();
            }

            Logger.LogDebug("END ShowResetServerCacheCommandExecute");
        }

        /// <summary>
        /// Show save project as dialog
        /// </summary>
        public async void ShowSaveProjectAsCommandExecute()
        {
            // Saves the selected dashboard under a new name. It may first ask about unsaved
            // developer changes and requires a selection. It then opens the name dialog, preset to
            // the source group, and passes the result and the source name to SaveProjectToServer.
            Logger.LogDebug("START ShowSaveProjectAsCommandExecute");
            bool doCurrentSave = true;

            //list with existing project names for comparison(delete color and pagesum)
            List<string> existName = new List<string>();
            // Builds the same name list as the add dialog: the first line of each tile name,
            // upper-cased, Adhoc included. CanExecuteOkFunc uses it to block existing names.
            foreach (PresProjectButtonViewModel button in PresProjectsCollection)
            {
                var cutNameArray = button.ProjectName.Split('\n');
                existName.Add(cutNameArray[0].ToUpper());
            }

            //if a project is loaded
            if (_starMainPage.DeveloperProjectIsDirty())
            {
                //ask if one want's to save the current project first

                string infoText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Savethecurrentproject") + "\n" + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SaveDashboardNow");
                // This dialog's result is waited for synchronously with GetAwaiter().GetResult()
                // instead of being awaited. Answering No clears doCurrentSave and ends the handler
                // without the save-as dialog.
                doCurrentSave = _dialogService.ShowDialogWithResultAsync(
                    new DialogPar
                    {
                        Content = infoText,
                        DialogType = DialogType.YesNo,
                        DialogIcon = DialogIcon.Question,
                        CanMaximize = false,
                        CanResize = false
                    }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok;
            }

            //if no project is available
            if (String.IsNullOrEmpty(LastSelectedItem))
            {
                string infoText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Savethecurrentproject") + "\n" + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Pleaseselectavalidproject");
                infoText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SaveAsDashboard");


                //display info, that there is nothing to save as 
                _dialogService.ShowDialogWithResultAsync(
                    new DialogPar
                    {
                        Content = infoText,
                        DialogType = DialogType.Ok,
                        DialogIcon = DialogIcon.Info,
                        CanMaximize = false,
                        CanResize = false
                    }).ConfigureAwait(true);
                // The info dialog above is started without being awaited. Clearing the flag skips
                // the save-as dialog, whatever the earlier answer was.
                doCurrentSave = false;
            }

            //asking if one want's to save project as
            if (doCurrentSave)
            {
                _starMainPage.InitStarMainPage();
                ICreateNewProjectOrPage createNewProject = this._container.Resolve<ICreateNewProjectOrPage>();
                PresProject foundProject = FindPresProject(LastSelectedItem);
                // The group of the selected project is preset in the dialog. When the name is not
                // in the loaded list, foundProject is null and no group is passed.
                createNewProject.Init(_starMainPage, "Save project as", "", foundProject?.GroupID);
                DialogPar newProjectPar = new DialogPar
                {
                    DialogType = DialogType.AcceptCancel,
                    Title = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SaveNamedDashboard"), LastSelectedItem),
                    Height = 250,
                    OkPressedFunc = () =>
                    {
                        // Unlike the add dialog, there is no extra confirmation here. A false from
                        // GetData keeps the dialog open with the name field focused; a true closes
                        // it.
                        bool createPageTranslationDenied = createNewProject.GetData(true);
                        if (!createPageTranslationDenied)
                        {
                            // remain open the dialog
                            createNewProject.SetProjectNameFocus();
                            return true;
                        }
                        return false;
                    },
                    Content = createNewProject,
                    CanExecuteOkFunc = () => createNewProject.IsAllowedName() && !existName.Contains(createNewProject.GetName())
                };
                if (
                    _dialogService.ShowDialogWithResultAsync(newProjectPar).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
                {
                    string newProjectName = createNewProject.ProjectName;
                    if (!string.IsNullOrEmpty(newProjectName))
                    {
                        // Passing LastSelectedItem as the source makes SaveProjectToServer append
                        // a second action naming the project to copy from.
                        await SaveProjectToServer(newProjectName, createNewProject.ProjectGroupId, LastSelectedItem);
                    }
                }
            }

            Logger.LogDebug("END ShowSaveProjectAsCommandExecute");
        }

        /// <summary>
        /// Copy Dashboard name to Clipboard
        /// </summary>
        public async void CopyDashboardNameCommandExecute()
        {
            // Puts the selected tile name on the clipboard; without a selection nothing happens.
            if (!string.IsNullOrEmpty(LastSelectedItem))
            {
                System.Windows.Clipboard.SetText(LastSelectedItem);
            }
        }

        /// <summary>
        /// Convert RTF to Plaintext
        /// </summary>
        /// <param name="rtf"></param>
        /// <returns></returns>
        private static string ConvertRtfToPlainText(string rtf)
        {
            // Lets a throwaway WPF RichTextBox parse the RTF. The string is encoded as UTF-8,
            // loaded into the document through a TextRange in RTF format, and the whole document
            // range is read back as text. Because it creates a WPF control, it has to run on a
            // thread that can host WPF elements.
            System.Windows.Controls.RichTextBox rt = new();

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(rtf)))
            {
                new System.Windows.Documents.TextRange(rt.Document.ContentStart, rt.Document.ContentEnd).Load(stream, System.Windows.DataFormats.Rtf);
            }

            return new System.Windows.Documents.TextRange(rt.Document.ContentStart, rt.Document.ContentEnd).Text;
        }

        /// <summary>
        /// Show Dashboard comment Dialog
        /// </summary>
        public async void ShowDashboardCommentCommandExecute()
        {
            // Shows the selected project's comment as plain text. A missing project or a null
            // comment shows the NoCommentAvailable error dialog; a comment that converts to an
            // empty string shows nothing.
            if (!string.IsNullOrEmpty(LastSelectedItem))
            {
                PresProject foundProject = FindPresProject(LastSelectedItem);
                if (foundProject?.Comment != null)
                {
                    string infoText = ConvertRtfToPlainText(foundProject.Comment);
                    if (!string.IsNullOrEmpty(infoText))
                    {
                        // The dialog task is started without being awaited, so the handler returns
                        // while the dialog is still open.
                        _dialogService.ShowDialogWithResultAsync(
                            new DialogPar
                            {
                                Content = infoText,
                                DialogType = DialogType.Ok,
                                DialogIcon = DialogIcon.None,
                                CanMaximize = false,
                                CanResize = false
                            }).ConfigureAwait(true);
                    }
                }
                else
                {
                    string infoText = ResourceExtensions.GetLocalized("NoCommentAvailable");
                    _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = infoText,
                            DialogType = DialogType.Ok,
                            DialogIcon = DialogIcon.Error,
                            CanMaximize = false,
                            CanResize = false
                        }).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Show Dashboard Developer Comment Dialog
        /// </summary>
        public async void ShowDashboardDevCommentCommandExecute()
        {
            // Follows the same flow as the comment dialog, but reads DeveloperComment and uses the
            // NoDevCommentAvailable message.
            if (!string.IsNullOrEmpty(LastSelectedItem))
            {
                PresProject foundProject = FindPresProject(LastSelectedItem);
                if (foundProject?.DeveloperComment != null)
                {
                    string infoText = ConvertRtfToPlainText(foundProject.DeveloperComment);
                    if (!string.IsNullOrEmpty(infoText))
                    {
                        _dialogService.ShowDialogWithResultAsync(
                            new DialogPar
                            {
                                Content = infoText,
                                DialogType = DialogType.Ok,
                                DialogIcon = DialogIcon.None,
                                CanMaximize = false,
                                CanResize = false
                            }).ConfigureAwait(true);
                    }
                }
                else
                {
                    string infoText = ResourceExtensions.GetLocalized("NoDevCommentAvailable");
                    _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = infoText,
                            DialogType = DialogType.Ok,
                            DialogIcon = DialogIcon.Error,
                            CanMaximize = false,
                            CanResize = false
                        }).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Show save project as backup dialog
        /// </summary>
        public async void ShowBackupProjectCommandExecute()
        {
            // Creates a server-side backup copy of the selected dashboard after a Yes/No question.
            // BackupProject builds the name "Backup_" plus the project name, and
            // SaveProjectToServer reports the result.
            Logger.LogDebug("START ShowBackupProjectCommandExecute");
            bool doCurrentSave = true;

            //if no project is available
            if (String.IsNullOrEmpty(LastSelectedItem))
            {
                string infoText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Createbackupproject") + "\n" + GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Pleaseselectavalidproject");

                //display info, that there is nothing to save as 
                await _dialogService.ShowDialogWithResultAsync(
                    new DialogPar
                    {
                        Content = infoText,
                        DialogType = DialogType.Ok,
                        DialogIcon = DialogIcon.Info,
                        CanMaximize = false,
                        CanResize = false
                    });
                doCurrentSave = false;
            }

            //create backup Dialog
            if (doCurrentSave)
            {
                string dialogText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("AskBackupProject"), LastSelectedItem);
                if (
                    _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = dialogText,
                            DialogType = DialogType.YesNo,
                            DialogIcon = DialogIcon.Question,
                            CanMaximize = false,
                            CanResize = false
                        }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
                {
                    // The project is looked up only after confirmation, and its stored name and
                    // group, not LastSelectedItem, go to BackupProject. Nothing happens when it is
                    // not in the loaded list.
                    PresProject foundProject = FindPresProject(LastSelectedItem);
                    if (foundProject != null)
                    {
                        await BackupProject(foundProject.ProjectName, foundProject.GroupID);
                    }
                }
            }
            Logger.LogDebug("END ShowBackupProjectCommandExecute");
        }



        /// <summary>
        ///     Show Import Dashboard Page Dialog.
        /// </summary>
        public async void ShowImportDashboardPageCommandExecute()
        {
            // Copies a page from another dashboard into the selected one. A missing selection and
            // the lack of other projects each show an info dialog and clear doCurrentImport; both
            // checks run, so both messages can appear in turn. The import control then collects
            // the source project, page names and override flag for ImportDashboardPageToServer.
            Logger.LogDebug("START ShowImportDashboardPageCommandExecute");
            bool doCurrentImport = true;

            // list with other existing project names for comparison(delete color and pagesum)
            List<string> allOtherProjectNames = new List<string>();
            // Collects the first lines of all other tile names in upper case, leaving out the
            // selected project and the Adhoc tile. The comparisons with LastSelectedItem and
            // "Adhoc" are case-sensitive and happen before upper-casing.
            foreach (PresProjectButtonViewModel button in PresProjectsCollection)
            {
                string projectName = button.ProjectName.Split('\n')[0];
                if (!projectName.Equals(LastSelectedItem) && !projectName.Equals("Adhoc"))
                {
                    allOtherProjectNames.Add(projectName.ToUpper());
                }
            }

            // if no project is available
            if (String.IsNullOrEmpty(LastSelectedItem))
            {
                await _dialogService.ShowDialogWithResultAsync(
                    new DialogPar
                    {
                        Content = ResourceExtensions.GetLocalized("SaveAsDashboard"),
                        DialogType = DialogType.Ok,
                        DialogIcon = DialogIcon.Info,
                        CanMaximize = false,
                        CanResize = false
                    });
                doCurrentImport = false;
            }

            // if no other projects, return
            if (allOtherProjectNames.Count == 0)
            {
                await _dialogService.ShowDialogWithResultAsync(
                    new DialogPar
                    {
                        Content = ResourceExtensions.GetLocalized("NoOtherProjectAvailable"),
                        DialogType = DialogType.Ok,
                        DialogIcon = DialogIcon.Info,
                        CanMaximize = false,
                        CanResize = false
                    });
                doCurrentImport = false;
            }

            // asking if one wants to import page
            if (doCurrentImport)
            {
                this._starMainPage.InitStarMainPage();

                // After InitStarMainPage the destination has to be in the loaded project list.
                // Otherwise the handler logs its end and returns without a message.
                PresProject destinationProject = FindPresProject(LastSelectedItem);
                if (destinationProject == null)
                {
                    Logger.LogDebug("END ShowImportDashboardPageCommandExecute");
                    return;
                }

                IImportDashboardPage importDashboardPageCtrl = this._container.Resolve<IImportDashboardPage>();
                // The control receives the full _projects list, from which it offers the source
                // projects and their pages.
                importDashboardPageCtrl.Init(this._starMainPage, this._projects, destinationProject);

                DialogPar newProjectPar = new DialogPar
                {
                    DialogType = DialogType.AcceptCancel,
                    Height = 600,
                    Width = 700,
                    OkPressedFunc = () =>
                    {
                        // Returning true keeps the dialog open while GetData(true) reports invalid
                        // input. OK itself stays disabled while the new page name is disallowed or
                        // matches an entry of allOtherProjectNames.
                        bool isValid = importDashboardPageCtrl.GetData(true);
                        if (!isValid)
                        {
                            // remain open the dialog
                            return true;
                        }
                        return false;
                    },
                    Content = importDashboardPageCtrl,
                    CanExecuteOkFunc = () => importDashboardPageCtrl.IsAllowedName() && !allOtherProjectNames.Contains(importDashboardPageCtrl.GetNewPageName())
                };
                if (this._dialogService.ShowDialogWithResultAsync(newProjectPar).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
                {
                    PresProject sourceProject = importDashboardPageCtrl.GetSourceProject();
                    string pageNameToImport = importDashboardPageCtrl.GetNewPageName();
                    string originalPageName = importDashboardPageCtrl.GetOriginalPageName();
                    bool overridePage = importDashboardPageCtrl.GetOverrideFlag();
                    // overridePage decides whether the request marks the page as an update of an
                    // existing page or as a new one.
                    await ImportDashboardPageToServer(sourceProject, destinationProject, originalPageName, pageNameToImport, overridePage);
                }
            }
            Logger.LogDebug("END ShowImportDashboardPageCommandExecute");
        }

        /// <summary>
        /// Show private password dialog
        /// </summary>
        private async void ShowPrivatePasswordCommandExecute()
        {
            // Opens the private password dialog when the user may set a password. Forced SSO shows
            // a warning and returns first. Without AllowPrivatePassword, or when the user info is
            // null, nothing is shown.
            Logger.LogDebug("START ShowPrivatePasswordCommandExecute");

            IStarSettings starSettings = UnityContainerExtensions.Resolve<IStarSettings>(_container);
            UserInfos userInfos = _container.Resolve<IWcfConnector>()?.ExtendedUserInfos.UserInfos;

            if (starSettings != null && starSettings.ForceSSO)
            {
                await this._dialogService.ShowInfoDialogAsync(_resourcesService.GetLocalized("PrivatePasswordSSOWarning"), _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("PrivatePasswordDialogTitle"));
                return;
            }
            if (userInfos != null && userInfos.AllowPrivatePassword)
            {
                try
                {
                    PrivatePasswordViewModel privatePasswordViewModel = _container.Resolve<PrivatePasswordViewModel>();
                    // The dialog is shown with 500 and 320 as its size. GetData and the view
                    // model's CanExecuteOkFunc are passed as callbacks. Any exception while
                    // resolving or showing it is only logged.
                    await _dialogService.ShowContentDialogWithResultAsync<IPrivatePasswordControl>(privatePasswordViewModel,
                            this._resourcesService.GetLocalized("AcceptChanges"),
                            this._resourcesService.GetLocalized("cancel"), 500, 320, null,
                            () => privatePasswordViewModel.GetData(), null, privatePasswordViewModel.CanExecuteOkFunc, true, true);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
            Logger.LogDebug("END ShowPrivatePasswordCommandExecute");
        }


        /// <summary>
        /// Convert all File-ResSpecs to FileLocal
        /// </summary>
        private async void ConvertFileToFileLocalCommandExecute()
        {
            // Asks for confirmation with a fixed English text, then sends the
            // ConvertFile2FileLocal server command. The result is not inspected, and the busy
            // indicator is cleared in finally.
            Logger.LogDebug("START ConvertFileToFileLocalCommandExecute");
            string dialogText = "Convert all File-ResSpecs to FileLocal?";
            if (
                await _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = dialogText,
                            DialogType = DialogType.YesNo,
                            DialogIcon = DialogIcon.Question,
                            CanMaximize = false,
                            CanResize = false
                        }) == DialogResult.Ok)
            {
                try
                {
                    SetBusyMessage("Converting...");
                    await _starMainPage.WcfServerFunctions.CallServerCommand("Client", "", EServerComand.ConvertFile2FileLocal, "", null);

                }
                finally
                {
                    ClearBusyMessage();
                }
            }
            Logger.LogDebug("END ConvertFileToFileLocalCommandExecute");
        }

        /// <summary>
        /// Sort Dashboard Tiles AZ
        /// </summary>
        private async void SortDashboardTilesAZCommandExecute()
        {
            // Asks for confirmation and sorts the tiles A to Z through SortDashboardTiles(false),
            // which also stores the new order on the server. With fewer than two tiles in the
            // collection, Adhoc included, it shows NoProjectsToSort instead, provided that text is
            // not empty.
            Logger.LogDebug("START SortDashboardTilesAZCommandExecute");

            string dialogText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SortDashboardTilesAZ") + "?");
            if (this.PresProjectsCollection != null && this.PresProjectsCollection.Count > 1)
            {
                if (
                _dialogService.ShowDialogWithResultAsync(
                    new DialogPar
                    {
                        Content = dialogText,
                        DialogType = DialogType.YesNo,
                        DialogIcon = DialogIcon.Question,
                        CanMaximize = false,
                        CanResize = false
                    }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
                {
                    await SortDashboardTiles(false);

                }
            }
            else
            {
                dialogText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("NoProjectsToSort");
                if (!string.IsNullOrEmpty(dialogText))
                {
                    _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = dialogText,
                            DialogType = DialogType.Ok,
                            DialogIcon = DialogIcon.Info,
                            CanMaximize = false,
                            CanResize = false
                        }).ConfigureAwait(true);
                }
            }

            Logger.LogDebug("END SortDashboardTilesAZCommandExecute");


        }

        /// <summary>
        /// Sort Dashboard Tiles ZA
        /// </summary>
        private async void SortDashboardTilesZACommandExecute()
        {
            // Mirrors the A-to-Z handler, but passes true so SortDashboardTiles sorts in
            // descending order.
            Logger.LogDebug("START SortDashboardTilesZACommandExecute");

            string dialogText = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SortDashboardTilesZA") + "?");
            if (this.PresProjectsCollection != null && this.PresProjectsCollection.Count > 1)
            {
                if (
                _dialogService.ShowDialogWithResultAsync(
                    new DialogPar
                    {
                        Content = dialogText,
                        DialogType = DialogType.YesNo,
                        DialogIcon = DialogIcon.Question,
                        CanMaximize = false,
                        CanResize = false
                    }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
                {
                    await SortDashboardTiles(true);

                }
            }
            else
            {
                dialogText = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("NoProjectsToSort");
                if (!string.IsNullOrEmpty(dialogText))
                {
                    _dialogService.ShowDialogWithResultAsync(
                        new DialogPar
                        {
                            Content = dialogText,
                            DialogType = DialogType.Ok,
                            DialogIcon = DialogIcon.Info,
                            CanMaximize = false,
                            CanResize = false
                        }).ConfigureAwait(true);
                }
            }
            Logger.LogDebug("END SortDashboardTilesZACommandExecute");
        }

        #endregion

        /// <summary>
        /// Recomputes the password button visibility from the connector's user info and the
        /// settings; when either is null the previous value stays. It then refreshes the user image
        /// visibility.
        /// </summary>
        private void UpdatePrivatePasswordVisibility()
        {
            UserInfos userInfos = _container.Resolve<IWcfConnector>()?.ExtendedUserInfos.UserInfos;
            IStarSettings starSettings = UnityContainerExtensions.Resolve<IStarSettings>(_container);
            if (userInfos != null && starSettings != null)
            {
                IsPrivatePasswordButtonVisible = userInfos.AllowPrivatePassword && !starSettings.ForceSSO;
            }

            this.UserImageVisibility();

        }

        /// <summary>
        /// Sends one save request for a new project named newProjectName in newProjectGroupId. With
        /// isBackup the entry type is AddBackup instead of AddProjectSaveAs. On success a normal
        /// save offers a restart, while a backup only reports BackupCreated with the source name.
        /// </summary>
        private async Task SaveProjectToServer(string newProjectName, string newProjectGroupId, string sourceProjectNameIn, bool isBackup = false)
        {
            Logger.Log("... Save project as: " + newProjectName);
            List<SaveStarLight> actions = new List<SaveStarLight>();

            SaveStarLight entryToSaveAs = new SaveStarLight();
            entryToSaveAs.Name = newProjectName;
            entryToSaveAs.Project = new PresProject
            {
                GroupID = newProjectGroupId,
                PresentationGroupAdjustement = true
            };
            entryToSaveAs.SaveType = SaveStarLight.ESaveType.AddProjectSaveAs;
            if (isBackup)
            {
                entryToSaveAs.SaveType = SaveStarLight.ESaveType.AddBackup;
            }
            actions.Add(entryToSaveAs);

            // Entry order is the new project first and the source second. With an empty source
            // only the first entry is sent, and it carries just the name and group.
            if (!string.IsNullOrEmpty(sourceProjectNameIn))
            {
                actions.Add(new SaveStarLight()
                {
                    Name = sourceProjectNameIn,
                    SaveType = SaveStarLight.ESaveType.AddProjectSaveAs
                });
            }

            try
            {
                SetBusyMessage(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("SaveNamedDashboard"), newProjectName));
                await _starMainPage.WcfServerFunctions.CallSaveStarLight(actions);
            }
            finally
            {
                ClearBusyMessage();
            }

            // As in the other save paths, the outcome is read from LastServerData once the awaited
            // call has returned.
            if (_starMainPage.LastServerData != null &&
                _starMainPage.LastServerData.ServerResult == EServerResult.Result_OK)
            {
                // A successful backup does not ask for a restart. Only the save-as case hands over
                // to AskForRestart, using AddProject as the action type for the message.
                if (!isBackup)
                {
                    _dispatcher.BeginInvoke(() =>
                    {
                        //wait until project was added on server
                        AskForRestart(newProjectName, SaveStarLight.ESaveType.AddProject, false);
                    });
                }
                else
                {
                    string backupSuccessTxt = string.Format(ResourceExtensions.GetLocalized("BackupCreated"), sourceProjectNameIn);

                    _dispatcher.BeginInvoke(async () =>
                    {
                        await _dialogService.ShowInfoDialogAsync(backupSuccessTxt, "OK");
                    });
                }
            }
            else
            {
                if (_starMainPage.LastServerData != null &&
                    _starMainPage.LastServerData.ServerResult ==
                    EServerResult.Result_DashboardAlreadyExists)
                {
                    string savingError = string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("DashboardExists"), newProjectName);

                    _dispatcher.BeginInvoke(async () =>
                    {
                        await
                            _dialogService.ShowInfoDialogAsync(
                                savingError, "OK");
                    });
                }
                else
                {
                    // The format's {0} receives the first enum name of the server result, or "?"
                    // when LastServerData is null.
                    string savingError = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Project could not be saved. Reason: {0}");
                    if (_starMainPage.LastServerData != null)
                    {
                        _dispatcher.BeginInvoke(async () =>
                        {
                            await
                                _dialogService.ShowInfoDialogAsync(
                                    string.Format(savingError, CalvoVia.Functions.EnumUtils.FirstName(_starMainPage.LastServerData.ServerResult)), "OK");
                        });
                    }
                    else
                    {
                        _dispatcher.BeginInvoke(async () =>
                        {
                            await
                                _dialogService.ShowInfoDialogAsync(
                                    string.Format(savingError, "?"), "OK");
                        });

                    }
                }

            }
        }

        /// <summary>
        /// Imports one page into destinationProject with a single IntegratePage action. The page is
        /// marked for either add or update, never both. It carries the original page name as
        /// TextOld and the new name as Text, and CheckIn is set on the entry.
        /// </summary>
        private async Task ImportDashboardPageToServer(PresProject sourceProject, PresProject destinationProject, string originalPageName, string pageNameToImport, bool overridePage = false)
        {
            Logger.Log("... Import dashboard page: " + sourceProject.ProjectName + "/" + pageNameToImport);
            List<SaveStarLight> actions = new List<SaveStarLight>();

            SaveStarLight entryToImport = new SaveStarLight();

            PresPageS importPage = new PresPageS();
            importPage.MarkedForAdd = !overridePage;
            importPage.MarkedForUpdate = overridePage;
            importPage.PageName = new PageName();
            importPage.PageName.TextOld = originalPageName;
            importPage.PageName.Text = pageNameToImport;

            entryToImport.SaveType = SaveStarLight.ESaveType.IntegratePage;
            entryToImport.CheckIn = true;
            // Both project names travel in Name, joined by a semicolon: source "Sales" and
            // destination "Finance" give "Sales;Finance".
            entryToImport.Name = sourceProject.ProjectName + ";" + destinationProject.ProjectName;
            entryToImport.Page = importPage;
            actions.Add(entryToImport);

            try
            {
                SetBusyMessage(string.Format(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ImportDashboardPage"), pageNameToImport));
                await _starMainPage.WcfServerFunctions.CallSaveStarLight(actions);
            }
            finally
            {
                ClearBusyMessage();
            }

            if (_starMainPage.LastServerData != null &&
                _starMainPage.LastServerData.ServerResult == EServerResult.Result_OK)
            {
                // A successful import offers the restart with the destination project's name in
                // the message.
                _dispatcher.BeginInvoke(() =>
                {
                    // ask to restart
                    AskForRestart(destinationProject.ProjectName, SaveStarLight.ESaveType.IntegratePage, false);
                });
            }
            else
            {
                string savingError = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("Project could not be saved. Reason: {0}");
                if (_starMainPage.LastServerData != null)
                {
                    _dispatcher.BeginInvoke(async () =>
                    {
                        await
                            _dialogService.ShowInfoDialogAsync(
                                string.Format(savingError, CalvoVia.Functions.EnumUtils.FirstName(_starMainPage.LastServerData.ServerResult)), "OK");
                    });
                }
                else
                {
                    _dispatcher.BeginInvoke(async () =>
                    {
                        await
                            _dialogService.ShowInfoDialogAsync(
                                string.Format(savingError, "?"), "OK");
                    });

                }

            }
        }


        /// <summary>
        /// Deletes a project on the server with one RemoveProject action, and the log text doubles
        /// as the busy message. Success offers a restart; failure shows ErrorRemoveProject with the
        /// result name or "?".
        /// </summary>
        private async Task RemoveProject(string sourceProjectNameIn)
        {
            string loggerMsg = "...Remove project: " + sourceProjectNameIn;
            Logger.Log(loggerMsg);

            List<SaveStarLight> actions = new List<SaveStarLight>();

            SaveStarLight entryToRemoveProject = new SaveStarLight();
            entryToRemoveProject.Name = sourceProjectNameIn;
            entryToRemoveProject.SaveType = SaveStarLight.ESaveType.RemoveProject;
            actions.Add(entryToRemoveProject);

            try
            {
                SetBusyMessage(loggerMsg);
                await _starMainPage.WcfServerFunctions.CallSaveStarLight(actions);
            }
            finally
            {
                ClearBusyMessage();
            }

            if (_starMainPage.LastServerData != null &&
                _starMainPage.LastServerData.ServerResult == EServerResult.Result_OK)
            {
                _dispatcher.BeginInvoke(() =>
                {
                    //ask to restart
                    AskForRestart(sourceProjectNameIn, SaveStarLight.ESaveType.RemoveProject, false);
                });
            }
            else
            {
                string savingError = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ErrorRemoveProject");
                if (_starMainPage.LastServerData != null)
                {
                    _dispatcher.BeginInvoke(async () =>
                    {
                        await
                            _dialogService.ShowInfoDialogAsync(
                                string.Format(savingError, CalvoVia.Functions.EnumUtils.FirstName(_starMainPage.LastServerData.ServerResult)), "OK");
                    });
                }
                else
                {
                    _dispatcher.BeginInvoke(async () =>
                    {
                        await
                            _dialogService.ShowInfoDialogAsync(
                                string.Format(savingError, "?"), "OK");
                    });

                }

            }
        }

        /// <summary>
        /// Derives the backup name and group and delegates to SaveProjectToServer with isBackup
        /// true. "Sales" becomes "Backup_Sales". An empty source name leaves just "Backup", and an
        /// empty or null group becomes an empty string.
        /// </summary>
        public async Task BackupProject(string sourceProjectNameIn, string sourceGroupIdIn)
        {
            string backupName = "Backup";
            string projectGroupId = "";
            if (!string.IsNullOrEmpty(sourceProjectNameIn))
            {
                backupName = backupName + "_" + sourceProjectNameIn;
            }
            if (!string.IsNullOrEmpty(sourceGroupIdIn))
            {
                projectGroupId = sourceGroupIdIn;
            }
            await SaveProjectToServer(backupName, projectGroupId, sourceProjectNameIn, true);
        }

        /// <summary>
        /// Ask function to 'Restart Server'
        /// </summary>
        /// <returns></returns>
        private async Task RestartServer()
        {
            // Does not restart by itself: it queues AskForRestart with withoutRequestIn true,
            // which restarts without asking. The busy message set here is cleared as soon as the
            // callback is queued, and AskForRestart shows its own RestartServer message during the
            // restart.
            Logger.Log("Restart server");

            try
            {
                SetBusyMessage(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("RestartingServer"));

                _dispatcher.BeginInvoke(() =>
                {
                    AskForRestart(null, SaveStarLight.ESaveType.AddProject, true);
                });
            }
            finally
            {
                ClearBusyMessage();
            }
        }

        /// <summary>
        /// Ask function to 'Reset Server Cache'
        /// </summary>
        /// <returns></returns>
        private async Task ResetServerCache()
        {
            // Shows the ResettingCache busy message around _starMainPage.ResetServerCache and
            // clears it in finally, even when the reset throws.
            Logger.Log("Reset server cache");

            try
            {
                SetBusyMessage(GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ResettingCache"));
                await _starMainPage.ResetServerCache(true, null);
            }
            finally
            {
                ClearBusyMessage();
            }
        }

        /// <summary>
        /// Save the order of all projects on the server
        /// </summary>
        /// <returns></returns>
        public async Task SaveProjectList()
        {
            // Stores the current tile order on the server as one SaveProjectList action, then
            // restarts without asking on success. Failures are reported with the
            // ErrorRemoveProject text.
            string dialogText = "...Save project list";
            Logger.Log(dialogText);

            List<SaveStarLight> actions = new List<SaveStarLight>();

            SaveStarLight entryToSaveProjectList = new SaveStarLight();

            StringBuilder sb = new StringBuilder();
            // The loop starts at index 1 because index 0 is taken as the Adhoc tile. Names are cut
            // at the first line break and joined with semicolons: tiles Adhoc, "Beta\n2 Pages" and
            // "Alpha" give "Beta;Alpha". With only one tile the name is empty.
            for (int i = 1; i < this.PresProjectsCollection.Count; i++)
            {
                var cutNameArray = this.PresProjectsCollection[i].ProjectName.Split('\n');
                sb.Append((i > 1 ? ";" : "") + cutNameArray[0]);
            }

            entryToSaveProjectList.Name = sb.ToString();
            entryToSaveProjectList.SaveType = SaveStarLight.ESaveType.SaveProjectList;
            actions.Add(entryToSaveProjectList);

            try
            {
                SetBusyMessage(dialogText);
                await _starMainPage.WcfServerFunctions.CallSaveStarLight(actions);
            }
            finally
            {
                ClearBusyMessage();
            }

            if (_starMainPage.LastServerData != null &&
                _starMainPage.LastServerData.ServerResult == EServerResult.Result_OK)
            {
                _dispatcher.BeginInvoke(() =>
                {
                    // withoutRequestIn true restarts the server without a question; the empty name
                    // would only matter on the warning path, which is not reached this way.
                    AskForRestart("", SaveStarLight.ESaveType.SaveProjectList, true);
                });
            }
            else
            {
                string savingError = GalmeVo.WPF.Localization.ResourceExtensions.GetLocalized("ErrorRemoveProject");
                if (_starMainPage.LastServerData != null)
                {
                    _dispatcher.BeginInvoke(async () =>
                    {
                        await
                            _dialogService.ShowInfoDialogAsync(
                                string.Format(savingError, CalvoVia.Functions.EnumUtils.FirstName(_starMainPage.LastServerData.ServerResult)), "OK");
                    });
                }
                else
                {
                    _dispatcher.BeginInvoke(async () =>
                    {
                        await
                            _dialogService.ShowInfoDialogAsync(
                                string.Format(savingError, "?"), "OK");
                    });

                }
            }
        }

        /// <summary>
        /// Sort Dashboard tiles either AZ or ZA, sort direction can be adjusted in method call
        /// </summary>
        /// <returns></returns>
        private async Task SortDashboardTiles(bool sortReverseIn)
        {
            // Reorders the tiles in place and then saves the order. The rest of the tiles are
            // sorted by their displayed ProjectName, which may include the page-count line,
            // ascending or descending according to sortReverseIn.
            Logger.Log("Sort Dashboard Tiles");
            try
            {
                SetBusyMessage(ResourceExtensions.GetLocalized("SortDashboardTiles"));
                // Index 0 is taken to be the Adhoc tile and is held aside, so sorting leaves it in
                // first place.
                PresProjectButtonViewModel adhocButton = PresProjectsCollection[0];
                PresProjectsCollection.RemoveAt(0);

                List<PresProjectButtonViewModel> sortedList;
                // In Memory Sort
                if (sortReverseIn)
                {
                    sortedList = PresProjectsCollection
                    .OrderByDescending(item => item.ProjectName).ToList();
                }
                else
                {
                    sortedList = PresProjectsCollection
                    .OrderBy(item => item.ProjectName).ToList();
                }

                // The collection is cleared and refilled rather than replaced, so the
                // ObservableCollection instance bound to the view raises change notifications.
                // SaveProjectList then reads this new order; it sets and clears its own busy
                // message, and the finally here clears it again.
                PresProjectsCollection.Clear();
                PresProjectsCollection.Add(adhocButton);
                foreach (var item in sortedList)
                {
                    PresProjectsCollection.Add(item);
                }

                // Save project order on the server
                await SaveProjectList();
            }
            finally
            {
                ClearBusyMessage();
            }
        }

        /// <summary>
        /// Display name of the logged-in user, set by CheckDesignerRights from the connector's user
        /// or the settings name, with " [SSO]" appended under forced SSO.
        /// </summary>
        public string LanravanUserNameHome
        {
            get { return this.username; }
            set { Set(ref username, value); }
        }

        private string username;

        /// <summary>
        /// Tooltip listing the connected databases, built in CheckDesignerRights.
        /// </summary>
        public string LanravanUserNameTooltip
        {
            get { return this._userNameTooltip; }
            set { Set(ref _userNameTooltip, value); }
        }

        private string _userNameTooltip;

        /// <summary>
        /// Set by UserImageVisibility to Visible exactly when the stored Adhoc configuration holds
        /// a user image; in that case the user-name tooltip is collapsed.
        /// </summary>
        public Visibility IsUserImageVisible
        {
            get { return _isUserImageVisible; }
            set { Set(ref _isUserImageVisible, value); }
        }
        private Visibility _isUserImageVisible;

        public Visibility IsLanravanUserNameTooltipVisible
        {
            get { return _isLanravanUserNameTooltipVisible; }
            set { Set(ref _isLanravanUserNameTooltipVisible, value); }
        }
        private Visibility _isLanravanUserNameTooltipVisible;

    }
}
