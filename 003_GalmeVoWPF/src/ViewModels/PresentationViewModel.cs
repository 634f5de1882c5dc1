/*
 * Backs the presentation page's shell as a WPF view model: it exposes bindable state for the
 * header icons, user name, messages indicator, PDF print queue and project title, and commands for
 * settings, shortcuts, privacy mode, the private-password dialog and the dashboard designer.
 * Designer state is not held here but read from and written to the shared IStarSettings, whose
 * mode and toolbar events create the DashboardDesignerMenuViewModel on demand and refresh the icon
 * flags. Page work such as reloading, dirty checks and drawing designer rectangles goes to the
 * IStarMainPage resolved from the global container on each use, while check-out and save go
 * through the static DashboardDesignerHelper. Navigation hooks switch the designer off when
 * leaving the page, with an exception for moves between the presentation and ad hoc query pages.
 * Dispose detaches the designer-mode and toolbar handlers and disposes the designer view model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using log4net.Appender;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using BelveRio.ViewsBase;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using PrinoVia.Models;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using Syncfusion.Windows.Shared;
using Syncfusion.XlsIO;
using Unity;

namespace GalmeVo.WPF.ViewModels;

/// <summary>
/// Bindable properties here notify through the base Set helper or explicit OnPropertyChanged calls;
/// computed properties such as IsPrintQueueVisible and ProjectNameChanged are only refreshed when a
/// method below raises their names.
/// </summary>
public class PresentationViewModel : ContentViewViewModel, IProvideReloadActiveDocument, IDisposable, IDashboardDesignerViewControl
{
    #region Dispose

    /// <summary>
    /// Runs the managed cleanup and suppresses finalization; Dispose(bool) is private and this is
    /// its only caller, so it always receives true.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool pmDisposing)
    {
        // A second Dispose call returns here, so handlers are not removed twice and the designer
        // view model is not disposed again.
        if (rtDisposed)
        {
            return;
        }

        if (pmDisposing)
        {
            rtHandle.Dispose();

            // Clearing the property after disposing raises its change notification, and a later
            // call to CreateDashboardDesignerViewModel would build a fresh instance.
            DashboardDesignerViewModel?.Dispose();
            DashboardDesignerViewModel = null;

            // Drops the navigation callbacks so this instance no longer holds references to them.
            OnNavigatedToHandler = null;
            OnNavigatedFromHandler = null;

            if (_starSettings != null)
            {
                // Unsubscribes from the shared settings so its events no longer call into this
                // disposed instance; the nested null check guards UserSettings separately.
                _starSettings.DesignerModeChanged -= _starSettings_DesignerModeChanged;

                if (_starSettings.UserSettings != null)
                {
                    _starSettings.UserSettings.ShowDesignerToolbarChanged -= UserSettings_ShowDesignerToolbarChanged;
                }
            }
        }

        // Set even when pmDisposing is false, so the early return at the top applies to any later
        // call.
        rtDisposed = true;
    }

    #endregion

    /// <summary>
    /// Tooltip for the print queue counter; AddPrintQueueNumber replaces it with this sentence plus
    /// the queued page names, and ClearPrintQueue leaves its text as it is.
    /// </summary>
    public string PrintQueueCounterToolTip { get; set; } = "Total number of pages added to PDF Queue.";
    private readonly ObservableCollection<LanravanMessage> _messages = [];
    /// <summary>
    /// Glyph text for the messages button; OnNavigatedTo switches between this value and a second
    /// one depending on whether the connector holds messages.
    /// </summary>
    private string messageBoxText = "\xE715";
    private Brush _messagesButtonForeground = new SolidColorBrush(Colors.White);

    private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
    public EventHandler ClearTrafficLogEvent;

    public EventHandler CloseRequestHandler;

    public EventHandler CreateProjectHandler;
    private readonly IUnityContainer _container;
    private readonly IDialogService _dialogService;
    private readonly IDispatcherHelper _dispatcherHelper;
    private readonly IResourcesService _resourcesService;
    /// <summary>
    /// Held as the concrete WcfConnector; the cast in the constructor yields null for any other
    /// IWcfConnector implementation, and most uses below go through the null-conditional operator.
    /// </summary>
    private readonly WcfConnector _wcfConnector;
    private Brush _canvasBackground;

    private string _errorToastButtonText;
    private bool _isErrorToastButtonOpen;
    private bool _isPrivatePasswordButtonVisible;
    private bool _isEditDashboardIconVisible;
    private bool _isPrivacyIconVisible;
    private bool _isReloadDashboardIconVisible;

    private string _username;
    private IStarSettings _starSettings;
    private string _userNameTooltip;
    private Visibility _isLanravanUserNamePresentationVisible;
    private Visibility _isUserImageVisible;
    private readonly IAdhocConfigService _adhocConfigService;
    /// <summary>
    /// Read once at construction; UserImageVisibility reads a fresh configuration instead of using
    /// this one.
    /// </summary>
    public AdhocConfigModel _configModel;

    /// <summary>
    /// Order matters: _starSettings must be resolved before the event subscriptions and before
    /// anything reads DashboardDesignerMode, and UpdatePrivatePasswordVisibility runs near the end
    /// so the user name and tooltip come from the connector's current user infos.
    /// </summary>
    public PresentationViewModel(IUnityContainer container, IWcfConnector wcfConnector, IResourcesService pmResourcesService, IDialogService dialogService, IDispatcherHelper dispatcherHelper)
    {
        _container = container;
        _wcfConnector = wcfConnector as WcfConnector;
        _resourcesService = pmResourcesService;
        _dialogService = dialogService;
        _dispatcherHelper = dispatcherHelper;

        // Resolved from the global WpfContainerManager container rather than the injected one.
        _adhocConfigService = WpfContainerManager.Container.Resolve<IAdhocConfigService>();
        _configModel = _adhocConfigService.Read(false);

        // Starts with an empty queue and empty count text, so IsPrintQueueVisible is false until
        // AddPrintQueueNumber runs.
        PrintQueueItems = [];
        PrintQueueCount = string.Empty;

        ShellBackground = "White";

        ShowSettingsCommand = new RelayCommand(ShowSettingsCommandExecute);

        ShowShortcutsCommand = new RelayCommand(ShowShortcutCommandExecute);

        RunPrivacyCommand = new RelayCommand(PrivacyCommandExecute);

        ShowPrivatePasswordCommand = new RelayCommand(ShowPrivatePasswordExecute);

        // Sets the edit icon once the power-user check completes, without blocking the constructor.
        SetEditDashboardIconVisibility(wcfConnector);
        // Uses the interface parameter rather than the cast field, so the icon shows whenever the
        // connector's settings allow privacy mode, whatever its concrete type.
        IsPrivacyIconVisible = wcfConnector is { StarGenSettings.AllowPrivacyMode: true };

        EnableDashBoardDesignerCommand = new RelayCommand(SetDashBoardDesigner);

        // The reload icon starts visible; the designer-mode setter and the mode-changed handler
        // later tie it to the inactive designer state.
        IsReloadDashboardIconVisible = true;

        ReloadDashBoardPageCommand = new RelayCommand(ReloadPage);

        _starSettings = _container.Resolve<IStarSettings>();

        _starSettings.DesignerModeChanged += _starSettings_DesignerModeChanged;
        // UserSettings is dereferenced here without a null check, so construction needs settings
        // with a non-null UserSettings.
        _starSettings.UserSettings.ShowDesignerToolbarChanged += UserSettings_ShowDesignerToolbarChanged;
        _starSettings.ShowScriptErrorsChanged += _starSettings_ShowScriptErrorsChanged;

        UpdatePrivatePasswordVisibility();
        UserImageVisibility();
    }

    /// <summary>
    /// async void because it is started from the constructor without awaiting; the catch logs a
    /// failing IsPowerUser call so it does not escape the method, and the icon then keeps its
    /// previous value.
    /// </summary>
    private async void SetEditDashboardIconVisibility(IWcfConnector wcfConnector)
    {
        try
        {
            IsEditDashboardIconVisible = await wcfConnector.IsPowerUser();
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }

    /// <summary>
    /// Forwards the flag only when a designer view model already exists; one created later does not
    /// receive it from this handler.
    /// </summary>
    private void _starSettings_ShowScriptErrorsChanged(object sender,
                                                       bool e)
    {
        if (_dashboardDesignerViewModel != null)
        {
            _dashboardDesignerViewModel.ExtendedProjectTabViewModel.ShowScriptErrors = e;
        }
    }

    /// <summary>
    /// Builds a read-only two-column grid of keys and descriptions in code and shows it in a modal
    /// OK-only dialog. While the designer is active a fixed designer list is shown; otherwise the
    /// runtime list is assembled from the connector's settings and the user's rights.
    /// </summary>
    private async void ShowShortcutCommandExecute()
    {
        // No sorting, no row header and a fixed row height of 25; the description column takes the
        // remaining width beside the 150-pixel key column.
        DataGrid grid = new()
                        {
                            AutoGenerateColumns = false, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, RowHeight = 25, CanUserResizeColumns = true, CanUserSortColumns = false, CanUserResizeRows = false, RowHeaderWidth = 0, IsReadOnly = true
                        };

        DataGridTextColumn columnKeys = new()
                                        {
                                            Header = "Shortkeys".GetLocalized(), Binding = new Binding("Key"), IsReadOnly = true, Width = new DataGridLength(150)
                                        };

        DataGridTextColumn columnValues = new()
                                          {
                                              Header = "Description".GetLocalized(), Binding = new Binding("Value"), IsReadOnly = true, Width = new DataGridLength(1, DataGridLengthUnitType.Star)
                                          };

        grid.Columns.Add(columnKeys);
        grid.Columns.Add(columnValues);

        // Keys must be distinct, because Add throws on a duplicate key text.
        Dictionary<string, string> currentSHortKeys = [];

        // The pause-key entry is added only when privacy mode is allowed; a null connector or null
        // settings counts as not allowed.
        if (_wcfConnector?.StarGenSettings?.AllowPrivacyMode ?? false)
        {
            currentSHortKeys.Add("PauseKey".GetLocalized(), "SensitiveData".GetLocalized() ?? "");
        }

        // Escape and F2 are listed only for power users or users holding the presentation designer
        // right; both conditions are checked twice with the same expression.
        if ((_wcfConnector?.ExtendedUserInfos.UserInfos.IsTalveTroPowerUser ?? false) ||
            (_wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoPresentationDesigner ?? false))
        {
            currentSHortKeys.Add("Escape", "ShowHideDesignerToolbar".GetLocalized() ?? "");
        }

        currentSHortKeys.Add("F1", "ShowOnlineHelp".GetLocalized() ?? "");

        if ((_wcfConnector?.ExtendedUserInfos.UserInfos.IsTalveTroPowerUser ?? false) ||
            (_wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoPresentationDesigner ?? false))
        {
            currentSHortKeys.Add("F2", "ToggleToDesigner".GetLocalized() ?? "");
        }

        currentSHortKeys.Add("F5", "RecalcPage".GetLocalized() ?? "");
        currentSHortKeys.Add("F11", "MaximizeToggle".GetLocalized() ?? "");

        // Designer shortcuts are fixed apart from localization; several key names are localized
        // texts while Escape, F1, F2 and F11 are literal.
        Dictionary<string, string> dictDesignerShortKeys = new()
                                                            {
                                                                {
                                                                    "CtrlS".GetLocalized(), "SaveDashboard".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "CtrlZ".GetLocalized(), "UndoStep".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "CtrlX".GetLocalized(), "CutSelectedObj".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "CtrlC".GetLocalized(), "CopySelectedObj".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "CtrlV".GetLocalized(), "PasteSelectedObj".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "ArrowKeys".GetLocalized(), "MovesSelectedObj".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "DelKey".GetLocalized(), "DelSelectedObj".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "Escape", "UnselectSelectedObj".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "F1", "ShowOnlineHelp".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "F2", "ToggleToRuntime".GetLocalized() ?? ""
                                                                },
                                                                {
                                                                    "F11", "ToggleMaximize".GetLocalized() ?? ""
                                                                },
                                                            };

        // Defaults to the runtime title and is replaced only in the designer branch below.
        string windowTitle = "ShortcutsDashboardRuntime".GetLocalized();

        if (DashboardDesignerMode == EDesignerMode.DesignerActive)
        {
            // Each pair becomes an object with Key and Value properties, the paths the two column
            // bindings use, and ToList gives the grid a materialized list.
            grid.ItemsSource = dictDesignerShortKeys.Select(kvp => new
                                                                   {
                                                                       Key = kvp.Key, Value = kvp.Value
                                                                   })
                                                    .ToList();

            windowTitle = "ShortcutsDashboardDesigner".GetLocalized();
        }
        else
        {
            grid.ItemsSource = currentSHortKeys.Select(kvp => new
                                                              {
                                                                  Key = kvp.Key, Value = kvp.Value
                                                              })
                                               .ToList();
        }

        grid.FontSize = 14;

        // The dialog result is discarded; ConfigureAwait(true) resumes on the captured UI context.
        await _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            Content = grid,
            DialogType = DialogType.OkOnly,
            CanDownSize = false,
            CanMaximize = true,
            Width = 550,
            ShowInTaskbar = false,
            ShowCenterScreen = true,
            Height = 400,
            Title = windowTitle,
            ShowNotModal = false,
            CanResize = true
        }).ConfigureAwait(true);
    }

    /// <summary>
    /// Created lazily on the first read and kept for the lifetime of this instance, so every read
    /// returns the same GUID text.
    /// </summary>
    public string AAGuid
    {
        get
        {
            guid ??= Guid.NewGuid()
                         .ToString();
            return guid;
        }
    }

    public Brush CanvasBackground
    {
        get => _canvasBackground;

        set => Set(ref _canvasBackground, value);
    }

    public string CurrentPresentationPageName { get; set; }

    public string ErrorToastButtonText
    {
        get => _errorToastButtonText;

        set => Set(ref _errorToastButtonText, value);
    }

    /// <summary>
    /// Any exception thrown by Set is caught and written to debug output instead of propagating to
    /// the caller.
    /// </summary>
    public bool IsErrorToastButtonOpen
    {
        get => _isErrorToastButtonOpen;

        set
        {
            try
            {
                Set(ref _isErrorToastButtonOpen, value);
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex, 273, "IsErrorToastButtonOpen");
            }
        }
    }

    /// <summary>
    /// Computed from the list, so it raises no notification itself; AddPrintQueueNumber and
    /// ClearPrintQueue raise it explicitly. A null list compares null with 0, which is false.
    /// </summary>
    public bool IsPrintQueueVisible => PrintQueueItems?.Count > 0;

    public bool IsPrivatePasswordButtonVisible
    {
        get => _isPrivatePasswordButtonVisible;

        set => Set(ref _isPrivatePasswordButtonVisible, value);
    }

    public bool IsReloadDashboardIconVisible
    {
        get => _isReloadDashboardIconVisible;

        set => Set(ref _isReloadDashboardIconVisible, value);
    }

    public bool IsEditDashboardIconVisible
    {
        get => _isEditDashboardIconVisible;

        set => Set(ref _isEditDashboardIconVisible, value);
    }

    public bool IsPrivacyIconVisible
    {
        get => _isPrivacyIconVisible;

        set => Set(ref _isPrivacyIconVisible, value);
    }

    public string LanravanUserNamePresentation
    {
        get => _username;

        set => Set(ref _username, value);
    }

    public string LanravanUserNameTooltip
    {
        get => _userNameTooltip;

        set => Set(ref _userNameTooltip, value);
    }

    public Visibility IsUserImageVisible
    {
        get => _isUserImageVisible;

        set => Set(ref _isUserImageVisible, value);
    }

    public Visibility IsLanravanUserNamePresentationVisible
    {
        get => _isLanravanUserNamePresentationVisible;

        set => Set(ref _isLanravanUserNamePresentationVisible, value);
    }

    public Brush MessagesButtonForeground
    {
        get => _messagesButtonForeground;

        set => Set(ref _messagesButtonForeground, value);
    }

    /// <summary>
    /// The private setter does not notify; the queue methods raise PrintQueueCount after changing
    /// it.
    /// </summary>
    public string PrintQueueCount { get; private set; }

    /// <summary>
    /// Replacing or changing this list from outside raises no notifications, so the counter,
    /// tooltip and visibility update only through AddPrintQueueNumber or ClearPrintQueue.
    /// </summary>
    public List<string> PrintQueueItems { get; set; }

    /// <summary>
    /// Setting the name also notifies ProjectNameChanged, the decorated title that includes the
    /// unsaved marker.
    /// </summary>
    public string ProjectName
    {
        get => _projectName;

        set
        {
            _projectName = value;
            OnPropertyChanged(nameof(ProjectName));
            OnPropertyChanged(nameof(ProjectNameChanged));
        }
    }

    /// <summary>
    /// Display form of the project name: " * " is appended when the main page reports a dirty
    /// developer project or the designer view model can save changes. Example: name "Sales" with
    /// unsaved edits gives "Sales * ". Because this depends on state outside the class,
    /// UpdateProjectName must be called to refresh bindings.
    /// </summary>
    public string ProjectNameChanged
    {
        get
        {
            // show changed symbol if have some things changed

            if (HaveUnsavedDocument() || (_dashboardDesignerViewModel?.CanSaveChanges ?? false))
            {
                return _projectName + " * ";
            }

            return _projectName;
        }

        // The setter stores nothing; assigning any value only raises the change notification, the
        // same as UpdateProjectName.
        set => OnPropertyChanged(nameof(ProjectNameChanged));
    }

    public void UpdateProjectName()
    {
        OnPropertyChanged(nameof(ProjectNameChanged));
    }

    public ICommand ShowPrivatePasswordCommand { get; private set; }

    public ICommand ShowSettingsCommand { get; private set; }

    public ICommand ShowShortcutsCommand { get; private set; }

    public ICommand RunPrivacyCommand { get; private set; }

    public ICommand DashboardDesignerCommand { get; private set; }
    public ICommand EnableDashBoardDesignerCommand { get; private set; }

    public ICommand ReloadDashBoardPageCommand { get; private set; }

    private UserInfos _userInfos;

    public UserInfos UserInfos
    {
        get => _userInfos;

        set => Set(ref _userInfos, value);
    }

    /// <summary>
    /// The mode lives in the shared settings. Setting it shows the edit and reload icons only while
    /// the designer is inactive, the privacy icon only when it is also allowed, draws the main
    /// page's designer rectangle when the active page does not use grid info, and pushes the mode
    /// to the designer view model if one exists.
    /// </summary>
    public EDesignerMode DashboardDesignerMode
    {
        get => _starSettings.DesignerMode;

        set
        {
            _starSettings.DesignerMode = value;

            IsEditDashboardIconVisible = _starSettings.DesignerMode == EDesignerMode.DesignerInactive;
            IsReloadDashboardIconVisible = _starSettings.DesignerMode == EDesignerMode.DesignerInactive;
            IsPrivacyIconVisible = _starSettings.DesignerMode == EDesignerMode.DesignerInactive && _wcfConnector is { StarGenSettings.AllowPrivacyMode: true };

            IStarMainPage iStarMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>();
            // == false on a nullable bool is true only when every link is non-null and UseGridInfo
            // is false; a null anywhere skips the drawing, and the cast requires the concrete
            // StarMainPage type.
            if (iStarMainPage?.ActPage?.PresPage?.UseGridInfo == false)
            {
                ((StarMainPage)iStarMainPage).BuildPage.DrawDesgigerRectangle();
            }

            if (_dashboardDesignerViewModel != null)
            {
                _dashboardDesignerViewModel.DashboardDesignerMode = value;
            }
        }
    }

    /// <summary>
    /// Backed by the shared user settings; the setter writes only on a real change, and this view
    /// model raises the property's notification from UserSettings_ShowDesignerToolbarChanged rather
    /// than from the setter.
    /// </summary>
    public bool IsDashboardDesignerMenuVisible
    {
        get => _starSettings.UserSettings.ShowDesignerToolbar;

        set
        {
            if (_starSettings.UserSettings.ShowDesignerToolbar != value)
            {
                _starSettings.UserSettings.ShowDesignerToolbar = value;
            }
        }
    }

    /// <summary>
    /// The private setter means the instance is created only by CreateDashboardDesignerViewModel
    /// and cleared only in Dispose.
    /// </summary>
    public DashboardDesignerMenuViewModel DashboardDesignerViewModel
    {
        get => _dashboardDesignerViewModel;

        private set => Set(ref _dashboardDesignerViewModel, value);
    }

    /// <summary>
    /// Needs an existing designer view model; the flag chooses between saving with check-in and
    /// saving without it.
    /// </summary>
    public async Task<bool> SaveProject(bool withCheckIn)
    {
        if (withCheckIn)
        {
            return await _dashboardDesignerViewModel.SaveChangesAndCheckInAsync();
        }

        return await _dashboardDesignerViewModel.SaveChangesNoCheckInAsync();
    }

    public string MessageBoxText
    {
        get => messageBoxText;

        set => Set(ref messageBoxText, value);
    }

    public string MessageBoxTooltip
    {
        get => messageBoxTooltip;

        set => Set(ref messageBoxTooltip, value);
    }

    /// <summary>
    /// Appends the page name, duplicates included, and rebuilds the tooltip from the whole list.
    /// Example: after adding "P1" then "P2" the tooltip ends with lines "- P1" and "- P2", and the
    /// count reads "PDF queue: 2".
    /// </summary>
    public void AddPrintQueueNumber(string pageName)
    {
        // Re-creates the list if an outside caller set it to null.
        PrintQueueItems ??= [];

        PrintQueueItems.Add(pageName);

        StringBuilder sb = new("Total number of pages added to PDF Queue." + "\nThose are added pages:");
        foreach (string p in PrintQueueItems)
        {
            sb.Append($"\n- {p}");
        }

        PrintQueueCounterToolTip = sb.ToString();
        PrintQueueCount = $"PDF queue: {PrintQueueItems.Count}";

        OnPropertyChanged(nameof(PrintQueueCount));
        OnPropertyChanged(nameof(PrintQueueCounterToolTip));
        OnPropertyChanged(nameof(IsPrintQueueVisible));
    }

    /// <summary>
    /// Empties the list in place, so the list must not be null here; the count text becomes empty
    /// and IsPrintQueueVisible turns false, while the tooltip keeps its last text.
    /// </summary>
    public void ClearPrintQueue()
    {
        PrintQueueItems.Clear();
        PrintQueueCount = string.Empty;

        OnPropertyChanged(nameof(PrintQueueCount));
        OnPropertyChanged(nameof(PrintQueueCounterToolTip));
        OnPropertyChanged(nameof(IsPrintQueueVisible));
    }

    /// <summary>
    /// Leaving the page normally switches the designer off and hides its toolbar. While designing,
    /// a move from presentation to ad hoc query does so only when the ad hoc page was launched from
    /// the designer, and a move from ad hoc query back to presentation leaves the mode unchanged.
    /// </summary>
    public override void OnNavigatedFrom(object param)
    {
        if (DashboardDesignerMode == EDesignerMode.DesignerActive &&
            param is NavigatedEventArgs args &&
            ((args.From == NavigationConstants.PageKeysEnum.Presentation && args.To == NavigationConstants.PageKeysEnum.AdhocQuery) ||
             (args.From == NavigationConstants.PageKeysEnum.AdhocQuery && args.To == NavigationConstants.PageKeysEnum.Presentation)))
        {
            // Special handling for moving between Presentation and Adhoc-Query in Designer mode
            if (args.From == NavigationConstants.PageKeysEnum.Presentation &&
                args.To == NavigationConstants.PageKeysEnum.AdhocQuery &&
                NavigationTemporaryHelper.WasAdhocLaunchedFromDashboardDesigner)
            {
                DashboardDesignerMode = EDesignerMode.DesignerInactive;

                IsDashboardDesignerMenuVisible = false;
            }
        }
        else
        {
            DashboardDesignerMode = EDesignerMode.DesignerInactive;

            IsDashboardDesignerMenuVisible = false;
        }

        base.OnNavigatedFrom(param);
    }

    /// <summary>
    /// Clears the global ad hoc flag, then sets the messages glyph and tooltip from the connector's
    /// message count, which needs a non-null _wcfConnector. Example: three messages give "3 " plus
    /// the localized plural word; exactly one uses the singular word.
    /// </summary>
    public override void OnNavigatedTo(object param)
    {
        WcfStaticInstances.IsAdhoc = false;
        base.OnNavigatedTo(param);

        if (_wcfConnector.LanravanMessages.Count > 0)
        {
            MessageBoxText = "\xE8C3";
            MessageBoxTooltip = _wcfConnector.LanravanMessages.Count == 1
                ? $"{_wcfConnector.LanravanMessages.Count} {ResourceExtensions.GetLocalized("Message")}"
                : $"{_wcfConnector.LanravanMessages.Count} {ResourceExtensions.GetLocalized("Messages")}";
        }
        else
        {
            MessageBoxText = "\xE715";
            MessageBoxTooltip = ResourceExtensions.GetLocalized("CurrentlyNoMessages");
        }
    }

    /// <summary>
    /// Runs the main page reset through the dispatcher helper and awaits the inner async lambda; a
    /// null page is only logged, and any exception is logged instead of rethrown, so callers do not
    /// see the failure.
    /// </summary>
    public async Task TryReloadActiveDocumentAsync()
    {
        try
        {
            IStarMainPage main = WpfContainerManager.Container.Resolve<IStarMainPage>();
            if (main != null)
            {
                await _dispatcherHelper.RunAsync(async () => { await main.ResetPageFromContextMenu(false, true); });
            }
            else
            {
                Logger.LogWarning("PresentationViewModel:TryReloadActiveDocumentAsync: starMainPage from Unity container is null");
            }
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
        }
    }

    /// <summary>
    /// With unsaved changes the answer comes from the save-or-discard dialog. Otherwise it clears
    /// the general check-out, then the check-out of the active page by name, and allows the
    /// navigation.
    /// </summary>
    public async Task<bool> CanNavigateFromAdHocAsync()
    {
        if (HaveUnsavedDocument())
        {
            return await ShowDiscardAllOpenChanges("ExitApplication");
        }

        await DashboardDesignerHelper.ClearCheckOut();

        // check out page
        await DashboardDesignerHelper.ClearCheckOutPage(WpfContainerManager.Container.Resolve<IStarMainPage>().ActPage.PresPage.PageName.Text);

        return true;
    }

    /// <summary>
    /// Resolves the main page on every call, so the container must return a non-null page.
    /// </summary>
    public bool HaveUnsavedDocument()
    {
        return WpfContainerManager.Container.Resolve<IStarMainPage>().DeveloperProjectIsDirty();
    }

    /// <summary>
    /// async void, so callers cannot await it and the page check-out may still be clearing when the
    /// call returns; it acts only while the designer is active.
    /// </summary>
    public async void ClearCheckout()
    {
        if (DashboardDesignerMode == EDesignerMode.DesignerActive)
        {
            await DashboardDesignerHelper.ClearCheckOutPage(WpfContainerManager.Container.Resolve<IStarMainPage>().ActPage.PresPage.PageName.Text);
        }
    }

    /// <summary>
    /// Yes saves the project and No discards the marked changes; Cancel or closing leaves them as
    /// they are. The page check-out is cleared in every case, and the method returns false only
    /// for Cancel or closing.
    /// </summary>
    public async Task<bool> ShowDiscardAllOpenChanges(string pmAction)
    {
        // Waits until the dialog returns a result, before any of the save or discard steps run.
        DialogResult result = await _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            Content = "Do you want to save the changes of the project?",
            IsLocalized = false,
            DialogType = DialogType.Menu,
            DialogIcon = DialogIcon.Question,
            CanResize = false,
            CanMaximize = false,
            Width = 500
        }).ConfigureAwait(true);

        // Resolved after the dialog closes, so it is the page active at that moment.
        IStarMainPage starMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>();

        switch (result)
        {
            // Save
            case DialogResult.OK:
                await DashboardDesignerHelper.Save(false, true);
                break;

            // Discarding clears the helper's changed flag and the main page's object-changed
            // marks; nothing is saved.
            case DialogResult.No:
                DashboardDesignerHelper.Changed = false;
                starMainPage.ResetObjectChanged();
                break;
        }

        await DashboardDesignerHelper.ClearCheckOutPage(starMainPage.ActPage.PresPage.PageName.Text);

        return result == DialogResult.Ok || result == DialogResult.No;
    }

    /// <summary>
    /// Bound to EnableDashBoardDesignerCommand; it awaits the check-out first, then switches the
    /// designer on and shows its toolbar.
    /// </summary>
    private async void SetDashBoardDesigner()
    {
        await CheckOut();

        DashboardDesignerMode = EDesignerMode.DesignerActive;

        IsDashboardDesignerMenuVisible = true;
    }

    /// <summary>
    /// When the developer project is dirty, asks a Yes/No question and stops unless the answer is
    /// OK; a clean project reloads straight away through the concrete StarMainPage's context-menu
    /// handler.
    /// </summary>
    public async void ReloadPage()
    {
        IStarMainPage starMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>();

        if (starMainPage.DeveloperProjectIsDirty())
        {
            if (await _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = "EditWillDestroyObjects".GetLocalized(),
                    DialogType = DialogType.YesNo,
                    DialogIcon = DialogIcon.Question,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 500,
                    Height = 200
                }).ConfigureAwait(true) !=
                DialogResult.OK)
            {
                return;
            }
        }

        await ((StarMainPage)starMainPage).ContextMenuHandler.ResetPage(true, true).ConfigureAwait(true);
    }

    /// <summary>
    /// Refreshes UserInfos from the connector, then either shows the warning that private passwords
    /// are unavailable under forced SSO and returns, or, when the user may set a private password,
    /// shows the password dialog.
    /// </summary>
    private async void ShowPrivatePasswordExecute()
    {
        IStarSettings starSettings = _container.Resolve<IStarSettings>();

        IWcfConnector connector = _container.Resolve<IWcfConnector>();
        UserInfos = connector?.ExtendedUserInfos.UserInfos;

        if (starSettings is { ForceSSO: true })
        {
            _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = "PrivatePasswordSSOWarning".GetLocalized(),
                DialogType = DialogType.OkOnly,
                CanMaximize = false,
                CanResize = false
            });

            return;
        }

        if (UserInfos is { AllowPrivatePassword: true })
        {
            try
            {
                // A new view model is resolved per call; the dialog result is not inspected, and
                // the button visibility is recomputed whatever the user chose.
                PrivatePasswordViewModel viewModel = _container.Resolve<PrivatePasswordViewModel>();

                await _dialogService.ShowContentDialogWithResultAsync<IPrivatePasswordControl>(viewModel, _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("cancel"), 500, 320, null, () => viewModel.GetData(),
                                      null, viewModel.CanExecuteOkFunc, true, true);

                UpdatePrivatePasswordVisibility();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }
    }

    private void PrivacyCommandExecute()
    {
        WpfContainerManager.Container.Resolve<IStarMainPage>().RunPrivacyMode();
    }

    /// <summary>
    /// Opens the settings dialog sized for an admin or a regular user; on OK it drops traffic
    /// lights without definitions, sends the general settings to the server, lets the ad hoc part
    /// save itself and disposes the configurator view model.
    /// </summary>
    private async void ShowSettingsCommandExecute()
    {
        Logger.LogDebug("START ShowSettingsCommandExecute");

        ConfiguratorControlMasterDetailViewModel configuratorViewModel = _container.Resolve<ConfiguratorControlMasterDetailViewModel>();

        int height;
        // == false on a nullable bool means only a connector that reports no admin right gets the
        // user height; a null connector or null answer falls into the admin branch.
        if (_container.Resolve<IWcfConnector>()?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == false)
        {
            height = ConfiguratorControlMasterDetailViewModel.PreferredHeight;
            configuratorViewModel.SettingsHeader = "ConfiguratorHeader4User".GetLocalized();
        }
        else
        {
            height = ConfiguratorControlMasterDetailViewModel.PreferredHeight4Admin;
            configuratorViewModel.SettingsHeader = "ConfiguratorHeader4Admin".GetLocalized();
        }

        DialogResult result = await _dialogService.ShowContentDialogWithResultAsync<IConfiguratorControlMasterDetail>(configuratorViewModel, _resourcesService.GetLocalized("AcceptChanges"), _resourcesService.GetLocalized("cancel"), ConfiguratorControlMasterDetailViewModel.PreferredWidth, height);

        if (result == DialogResult.OK)
        {
            //Remove all empty Traffic Lights that do not have a Traffic Light Definition
            configuratorViewModel?.StarGenSettings?.TrafficLightsList.RemoveAll(item => item.TrafficLightDefs.Count == 0);

            // Awaited on the UI context, so the ad hoc save and the dispose that follow run there
            // too.
            await _wcfConnector.SetGenSettings(configuratorViewModel.StarGenSettings).ConfigureAwait(true);

            ConfiguratorAdhocViewModel configModel = configuratorViewModel.AdhocConfigModel;
            if (configModel?.RequestSave != null)
            {
                await configModel.RequestSave();
            }

            configuratorViewModel?.Dispose();
        }

        Logger.LogDebug("END ShowSettingsCommandExecute");
    }

    /// <summary>
    /// Recomputes the header's private-password button, displayed user name and database tooltip.
    /// The container lookups run on the caller's thread; the property updates are handed to the
    /// dispatcher helper.
    /// </summary>
    private void UpdatePrivatePasswordVisibility()
    {
        ConfiguratorControlMasterDetailViewModel configuratorViewModel = _container.Resolve<ConfiguratorControlMasterDetailViewModel>();
        IWcfConnector wcfConnector = _container.Resolve<IWcfConnector>();

        if (wcfConnector?.ExtendedUserInfos != null)
        {
            UserInfos = wcfConnector?.ExtendedUserInfos.UserInfos;
        }

        IStarSettings starSettings = _container.Resolve<IStarSettings>();

        _dispatcherHelper.Run(() =>
        {
            if (UserInfos != null && starSettings != null)
            {
                //do not allow/show the Private Password (not available) if SSO is configured
                IsPrivatePasswordButtonVisible = UserInfos.AllowPrivatePassword && starSettings.ForceSSO is false && UserInfos.IsPrivatePasswordIgnored == 0;
                // Prefers the connector's user and falls back to the settings name; forced SSO
                // appends " [SSO]", so a user "admin" shows as "admin [SSO]".
                LanravanUserNamePresentation = wcfConnector?.User ?? starSettings.Name;

                if (starSettings.ForceSSO)
                {
                    LanravanUserNamePresentation += " [SSO]";
                }

                if (_wcfConnector?.ExtendedUserInfos?.MetaData?.Databases != null)
                {
                    // Joins database captions with semicolons and marks each database whose State
                    // is not 2 with the localized failed word. Example: A with State 2 and B with
                    // State 3 give "A;B (Failed)".
                    string joinedDatabaseNumberCaption = _wcfConnector?.ExtendedUserInfos?.MetaData?.Databases.Aggregate("",
                        (current, db) => current + (!string.IsNullOrEmpty(current) ? ";" : "") + db.Caption + (db.State != 2 ? $" ({"Failed".GetLocalized()})" : ""));

                    // More than one database picks the plural format string, otherwise the
                    // singular one; both receive the joined list as the argument.
                    LanravanUserNameTooltip = _wcfConnector?.ExtendedUserInfos?.MetaData?.Databases.Count > 1
                        ? string.Format("ConnectedWithDatabases".GetLocalized(), joinedDatabaseNumberCaption)
                        : string.Format("ConnectedWithDatabase".GetLocalized(), joinedDatabaseNumberCaption);

                    //add the user information procedure text only if the profile don't allow it or it is the administrator
                    if (configuratorViewModel?.StarGenSettings.ShowUserInformation == false || _wcfConnector?.ExtendedUserInfos.UserInfos.HasSyreVoAdmin == true)
                    {
                        LanravanUserNameTooltip += Environment.NewLine + "ClickForUserInfo".GetLocalized();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Reads a fresh configuration each call; when the service resolves, a configured user image
    /// hides the name text and a missing image shows it, so exactly one of the two is visible.
    /// </summary>
    public void UserImageVisibility()
    {
        IAdhocConfigService adhocConfigService = _container.Resolve<IAdhocConfigService>();
        if (adhocConfigService != null)
        {
            AdhocConfigModel configuration = adhocConfigService.Read(false);

            IsUserImageVisible = configuration.UserImage != null ? Visibility.Visible : Visibility.Collapsed;

            if (IsUserImageVisible == Visibility.Visible)
            {
                IsLanravanUserNamePresentationVisible = Visibility.Collapsed;
            }
            else
            {
                IsLanravanUserNamePresentationVisible = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Returns the file path of the root logger's first file appender while logging is on. With no
    /// file appender it sets the root level to Off first; that case, or an empty file name, returns
    /// the localized 'not enabled' text.
    /// </summary>
    private string GetLogfile()
    {
        log4net.Repository.Hierarchy.Hierarchy h = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();

        FileAppender appender = h.Root.Appenders.OfType<FileAppender>()
                                 .FirstOrDefault();

        if (appender == null)
        {
            h.Root.Level = log4net.Core.Level.Off;
        }

        return appender!=null && !string.IsNullOrEmpty(appender.File) && h.Root.Level != log4net.Core.Level.Off
            ? appender.File
            : "LoggingNotEnabled".GetLocalized();
    }

    /// <summary>
    /// UseShellExecute lets the shell open the file with its associated application instead of
    /// starting it as an executable.
    /// </summary>
    private Process ProcessStart(string filenameIn)
    {
        return Process.Start(new ProcessStartInfo
        {
            // The following properties run the new process as shell process
            UseShellExecute = true, FileName = filenameIn
        });
    }

    /// <summary>
    /// When logging is off the path is the localized text, File.Exists is false, and an info dialog
    /// is shown instead of opening a file.
    /// </summary>
    private async void openLog_Click(object sender,
                                     RoutedEventArgs e)
    {
        string mylogfile = GetLogfile();

        if (File.Exists(mylogfile))
        {
            ProcessStart(mylogfile);
        }
        else
        {
            await _dialogService.ShowInfoDialogAsync("NoFileAvailable".GetLocalized(), "OK", "LANRAVAN.starlight+", 500, 300, false);
        }
    }

    /// <summary>
    /// Ensures the designer view model exists, notifies DashboardDesignerMode bindings and applies
    /// the same icon rules as the DashboardDesignerMode setter.
    /// </summary>
    private void _starSettings_DesignerModeChanged(object sender,
                                                   EDesignerMode e)
    {
        CreateDashboardDesignerViewModel();

        OnPropertyChanged(nameof(DashboardDesignerMode));

        IsEditDashboardIconVisible = _starSettings.DesignerMode == EDesignerMode.DesignerInactive;
        IsReloadDashboardIconVisible = _starSettings.DesignerMode == EDesignerMode.DesignerInactive;
        IsPrivacyIconVisible = _starSettings.DesignerMode == EDesignerMode.DesignerInactive && _wcfConnector is { StarGenSettings.AllowPrivacyMode: true };
    }

    /// <summary>
    /// Creates the designer view model before raising the toolbar notification, so ResizeDelegate
    /// has a target.
    /// </summary>
    private void UserSettings_ShowDesignerToolbarChanged(object sender,
                                                         bool e)

    // Event listener, argument ignored
    {
        CreateDashboardDesignerViewModel();

        OnPropertyChanged(nameof(IsDashboardDesignerMenuVisible));

        DashboardDesignerViewModel?.ResizeDelegate();
    }

    /// <summary>
    /// Creates the designer view model once and passes this instance as its view control; later
    /// calls change nothing until Dispose clears the property.
    /// </summary>
    public void CreateDashboardDesignerViewModel()
    {
        if (DashboardDesignerViewModel == null)
        {
            IStarMainPage starMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>();

            DashboardDesignerViewModel = new DashboardDesignerMenuViewModel(_container, _starSettings, starMainPage, this);
        }
    }

    /// <summary>
    /// Returns the helper's check-out result; SetDashBoardDesigner awaits it before switching the
    /// designer on.
    /// </summary>
    public async Task<bool> CheckOut()
    {
        return await DashboardDesignerHelper.CheckOutWithAsking();
    }

    #region Writable class fields

    private string guid;
    private DashboardDesignerMenuViewModel _dashboardDesignerViewModel;
    private string messageBoxTooltip;

    private string _projectName;

    private string _projectNameChanged;

    private bool rtDisposed;

    #endregion
}
