/*
 * Runs the dashboard designer's menu: it builds the tab view models and the object-editing
 * commands around one shared DashboardDesignerEvents hub and selection manager, and it mirrors the
 * active page's objects into an observable list of wrappers. Events from the main page (active
 * page or page content changed) are forwarded into the hub. The hub's handlers rebuild or patch
 * the wrapper list, recompute the save and undo flags and clear the selection. Edits are recorded
 * as DashboardHistory entries through InsertHistory, and DoUndo replays the newest entry for the
 * current page and then drops it. Saving empties the history, and Dispose detaches every handler
 * the constructor attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ActiproSoftware.Text.Utility;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Commands;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces;
using BelveRio.Commanding;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Server;
using GalmeVo.WPF.Wiring;
using Unity;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    /// <summary>
    /// Passed as "this" to most tab view models and commands, which gives them a route back to
    /// InsertHistory, InitPageObjects, MarkActPageAsChanged and the shared wrapper collection. As
    /// ISelectableObjectsProvider it hands the selection manager the same PageObjectsViewModels
    /// instance that the undo methods search by AAGuid.
    /// </summary>
    public class DashboardDesignerMenuViewModel : ViewModelBase, IDashboardDesignerViewControl, ISelectableObjectsProvider, IDisposable
    {
        #region Attributes
        /// <summary>
        /// Resolved from the static WpfContainerManager container in the constructor, not from the
        /// injected container.
        /// </summary>
        private readonly IDialogService _dialogService;
        /// <summary>
        /// The injected container; it is only handed on to the pages tab view model.
        /// </summary>
        private IUnityContainer _container;
        /// <summary>
        /// Holds the injected IStarMainPage after a hard cast, so construction throws
        /// InvalidCastException if any other implementation is passed in.
        /// </summary>
        private readonly StarMainPage _starMainPage;
        private readonly IStarSettings _starSettings;
        private readonly DesignerObjectsClipboard _dashboardClipboard;
        /// <summary>
        /// The designer page that was active when RunFromStartPage jumped to the start page.
        /// Switching back to designer mode navigates to it once and then sets it back to null.
        /// </summary>
        private StarPage savedPage;
        /// <summary>
        /// Backing field for CanRunFromStartPage. It is recomputed whenever the mode or the page
        /// changes.
        /// </summary>
        private bool canRunFromStartPage = false;
        private readonly StarObjectEditor _starObjectEditor;
        private bool _showHidden;
        private bool _showHiddenLayoutObjects;
        /// <summary>
        /// Text such as "2 / 5 Entries": undo entries for the current page over entries for all
        /// pages.
        /// </summary>
        private string canUndoTooltip;
        private bool canUndo;
        /// <summary>
        /// Mirrors DeveloperProjectIsDirty(). It is refreshed after page changes, content changes
        /// and saves.
        /// </summary>
        private bool canSaveChanges = false;
        private bool _showActionReferences;
        /// <summary>
        /// Only used to ask the presentation for a project-name refresh when the dirty flag flips.
        /// </summary>
        private PresentationViewModel _presentationViewModel;

        /// <summary>
        /// Undo stack in insertion order, newest last. Entries from every page share the list and
        /// are told apart by their Page name, so the undo and tooltip code filters by the active
        /// page's PageName.Text.
        /// </summary>
        private List<DashboardHistory> historys;
        #endregion

        #region Properties
        public StarMainPage StarMainPage { get => _starMainPage; }
        /// <summary>
        /// Event hub shared by this class, the selection manager, the clipboard, the tabs and the
        /// commands. Raising an event on it is how one part tells the others about created, removed
        /// or changed objects.
        /// </summary>
        public DashboardDesignerEvents DashboardEvents { get; private set; }
        public DashboardDesignerSelectionManager SelectionManager { get; private set; }
        public ToggleDesignerModeCommand ToggleDesignerModeCommand { get; private set; }
        public ToggleDesignerMenuVisibilityCommand ToggleDesignerMenuVisibilityCommand { get; private set; }
        public RelayCommand SaveChangesNoCheckinCommand { get; private set; }
        public RelayCommand SaveChangesAndCheckinCommand { get; private set; }
        public EditGlobalScriptCommand EditGlobalScriptCommand { get; set; }
        public EditPageScriptCommand EditPageScriptCommand { get; set; }
        public ToggleLockProjectCommand ToggleLockProjectCommand { get; private set; }
        public RelayCommand<object> UndoCommand { get; private set; }
        public RelayCommand<object> RedoCommand { get; private set; }
        /// <summary>
        /// Set once in the constructor and not raised through OnPropertyChanged afterwards.
        /// </summary>
        public string ProjectTabCaption { get; private set; }
        public bool CanRunFromStartPage
        {
            get => canRunFromStartPage;
            set
            {
                // Raises PropertyChanged only on a real change, so bindings are not refreshed for
                // repeated equal assignments.
                if (canRunFromStartPage != value)
                {
                    canRunFromStartPage = value;
                    OnPropertyChanged("CanRunFromStartPage");
                }
            }
        }

        /// <summary>
        /// Cmd to Run from StartPage
        /// </summary>
        public RelayCommand RunFromStartPageCommand { get; private set; }

        /// <summary>
        /// Cmd to Run Privacy
        /// </summary>
        public RelayCommand RunPrivacyCommand { get; private set; }

        /// <summary>
        /// Gets or sets parent's mode - normal run, admin, Workbench, DeviceDesigner, ModuleDesginer, DashboardDesigner
        /// </summary>
        public EDesignerMode DashboardDesignerMode
        {
            // The mode lives in the shared settings object, so every holder of IStarSettings sees
            // the same value as this property.
            get => _starSettings.DesignerMode;
            set
            {
                _starSettings.DesignerMode = value;
                // Run-from-start is offered only in designer mode and only when the active page is
                // neither the layout page nor the start page. For example, in designer mode on an
                // ordinary page "Sales" it becomes true, and on the start page it becomes false.
                CanRunFromStartPage = _starSettings.DesignerMode == EDesignerMode.DashboardDesigner &&
                            _starMainPage.ActPage != _starMainPage.LayoutPage && _starMainPage.ActPage != _starMainPage.StartPage;
                //update zoom
                if (_starSettings.DesignerMode == EDesignerMode.Preview)
                {
                    // Entering preview rescales the canvas to the active page's own zoom factor.
                    StarMainPage.Rescale(StarMainPage.ActPage.ZoomFactor);
                }
                // Switching modes changes the space the page occupies, so the active page is
                // resized immediately.
                ResizeDelegate();

                //status changed from designer to normal mode so rebuild the runtime again
                if (_starMainPage.ActPage.PresPage.UseGridInfo)
                {
                    //add new stuff
                    _starMainPage.BuildPage.AddPageObjects();

                    //Draw the gridlines again
                    if (_starSettings.DesignerMode == EDesignerMode.DashboardDesigner)
                    {
                        // Grid lines are drawn from the pages tab's row and column lists. The
                        // selected row and column are then reset to the first entry, so the
                        // selection indices cannot point past a shorter list.
                        DashboardDesignerHelper.DrawGridLines(_starMainPage, PagesTabViewModel.ListOfRows, PagesTabViewModel.ListOfCols);
                        PagesTabViewModel.SelectedColIndex = PagesTabViewModel.SelectedRowIndex = 0;
                    }
                }

                // Returning to designer mode after a preview started by RunFromStartPage goes back
                // to the page that was being designed. savedPage is cleared so this happens only
                // once.
                if (_starSettings.DesignerMode == EDesignerMode.DashboardDesigner && savedPage != null)
                {
                    // The wait cursor is reset as soon as SetPageAsync hands back its task.
                    Mouse.OverrideCursor = Cursors.Wait;
                    _starMainPage.SetPageAsync(savedPage.PageName.Text, EPageCaller.Designer);
                    savedPage = null;
                    Mouse.OverrideCursor = null;
                }

                // Reapplies the active page's background for the new mode.
                StarMainPage.SetPageBackGround((StarPage)StarMainPage.ActPage, true);
            }
        }
        /// <summary>
        /// Gets scale layout delegate
        /// </summary>
        public void ResizeDelegate()
        {
            // The null-conditional makes this a no-op when there is no main page.
            _starMainPage?.resizedelegate(false); //when switching modes the active page needs to be resized
        }

        /// <summary>
        /// Switches the visibility of the designer toolbar menu
        /// </summary>
        public bool IsDashboardDesignerMenuVisible
        {
            // Read and written straight through the user settings, so the toolbar visibility is
            // kept with those settings rather than in this view model.
            get => _starSettings.UserSettings.ShowDesignerToolbar;
            set => _starSettings.UserSettings.ShowDesignerToolbar = value;

        }

        /// <summary>
        /// True while the settings report that the developer owns the project. The constructor and
        /// the mode-change handler then select the Project tab, and the ownership-change handler
        /// raises this property's change.
        /// </summary>
        public bool IsProjectLocked => _starMainPage.StarSettings.DeveloperOwnsProject;

        /// <summary>
        /// Gets the active page
        /// </summary>
        public IStarPage ActPage => _starMainPage.ActPage;

        /// <summary>
        /// Gets current page caption
        /// </summary>
        public string CurrentPage => string.IsNullOrWhiteSpace(_starMainPage.ActPage.PageName.Text) ? "Home".GetLocalized()
            : $"{"Home".GetLocalized()} - {_starMainPage.ActPage.PageName.Text}";

        /// <summary>
        /// Gets or sets a value indicating whether the layout page is active
        /// </summary>
        public bool IsLayoutPageActive => _starMainPage.ActPage == _starMainPage.LayoutPage;

        /// <summary>
        /// Gets the action to switch to the layout page. This ensures the tree is updated
        /// </summary>
        public Action SwitchToLayoutPageAction => new Action(SwitchToLayoutPage);

        #region Tabs
        /// <summary>
        /// All tab view models are created once in the constructor and disposed in Dispose. Several
        /// of them receive each other, so their construction order there is fixed.
        /// </summary>
        public DashboardProjectTabViewModel ProjectTabViewModel { get; }
        public DashboardPagesTabViewModel PagesTabViewModel { get; }
        public DashboardObjectsTabViewModel ObjectsTabViewModel { get; }
        public DashboardObjectPropertiesTabViewModel ObjectPropertiesTabViewModel { get; }
        public DashboardActionsTabViewModel ActionsTabViewModel { get; }
        public DashboardExtendedProjectTabViewModel ExtendedProjectTabViewModel { get; }
        public DashboardExtendedPagesTabViewModel ExtendedPagesTabViewModel { get; }
        public DashboardExtendedObjectTabViewModel ExtendedObjectTabViewModel { get; }
        public DashboardTemplateFormatsTabViewModel TemplateFormatsTabViewModel { get; }
        public DashboardStatisticsTabViewModel StatisticsTabViewModel { get; }
        #endregion
        #region Object Editor
        /// <summary>
        /// Created in the constructor with the main page, the hub and this view model.
        /// UndoDeleteObjectAsync uses it to fill re-created item objects with data.
        /// </summary>
        public StarObjectEditor StarObjectEditor => _starObjectEditor;
        #endregion
        #region ISelectableObjectsProvider
        /// <summary>
        /// Rebuilt in place by InitPageObjects and patched by AddPageObjects and RemovePageObjects.
        /// After the first build the same instance is kept, so bindings and the selection manager
        /// keep a valid reference. Every undo step locates its objects in this list by AAGuid.
        /// </summary>
        public ObservableCollection<StarObjectViewModelWrapper> PageObjectsViewModels { get; private set; }
        /// <summary>
        /// Hands out the same collection instance, not a copy, so the selection manager sees live
        /// additions and removals.
        /// </summary>
        public IEnumerable<StarObjectViewModelWrapper> SelectableObjects => PageObjectsViewModels;
        #endregion
        #region Tabs
        /// <summary>
        /// Shared selection state of the tabs. Commands and handlers select a tab by setting one of
        /// its Is...Selected flags.
        /// </summary>
        public TabSelectionViewModel TabSelectionViewModel { get; }
        #endregion
        #region Settings

        /// <summary>
        /// Shows the show hidden flag
        /// </summary>
        public bool ShowHidden
        {

            get => _showHidden;
            set
            {
                // Only a real change rebuilds the list. Rebuilding clears the selection and
                // creates new wrappers, so a redundant rebuild is avoided.
                if (_showHidden != value)
                {
                    Set(ref _showHidden, value);
                    // The hidden-object filter is applied inside InitPageObjects, so changing the
                    // flag requires a rebuild.
                    InitPageObjects();
                    // The caption and tooltip are computed from _showHidden and have no setters,
                    // so their changes are raised here by hand.
                    OnPropertyChanged("ShowHiddenPageObjectsCaption");
                    OnPropertyChanged("ShowHiddenPageObjectsTooltip");
                }
            }
        }

        /// <summary>
        /// Shows the show hidden flag
        /// </summary>
        public bool ShowHiddenLayoutObjects
        {
            get => _showHiddenLayoutObjects;
            set
            {
                // Same guard as ShowHidden, for the layout page's hidden objects.
                if (_showHiddenLayoutObjects != value)
                {
                    Set(ref _showHiddenLayoutObjects, value);
                    // The layout-object filter is also applied inside InitPageObjects.
                    InitPageObjects();
                    OnPropertyChanged("ShowHiddenLayoutObjectsCaption");
                    OnPropertyChanged("ShowHiddenLayoutObjectsTooltip");
                }
            }
        }

        /// <summary>
        /// Gets or sets CanUndoTooltip
        /// </summary>
        public string CanUndoTooltip
        {
            get => canUndoTooltip;
            // Raises PropertyChanged on every assignment, even when the text is the same.
            set { canUndoTooltip = value; OnPropertyChanged("CanUndoTooltip"); }
        }
        /// <summary>Gets or sets a value indicating whether he is history methode</summary>
        public bool IsHistoryMethode { get; private set; }
        /// <summary>
        /// Gets or sets a value indicating whether you can undo
        /// </summary>
        public bool CanUndo
        {
            get => canUndo;
            set
            {
                // Guarded so that undo and save paths assigning the same value repeatedly do not
                // refresh bindings.
                if (canUndo != value)
                {
                    canUndo = value;
                    OnPropertyChanged("CanUndo");
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether you can save changes
        /// </summary>
        public bool CanSaveChanges
        {
            get => canSaveChanges;
            set
            {
                // Only a flip of the dirty flag triggers the follow-up work below.
                if (canSaveChanges != value)
                {
                    canSaveChanges = value;
                    OnPropertyChanged("CanSaveChanges");
                    // Asks the presentation view model to refresh its project name each time the
                    // dirty flag flips. The null-conditional skips this when no presentation view
                    // model was supplied.
                    _presentationViewModel?.UpdateProjectName();
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether the show action references</summary>
        public bool ShowActionReferences
        {
            get => _showActionReferences;
            // Set compares the values and raises PropertyChanged when they differ.
            // ToggleShowActionReferences flips this flag.
            set => Set(ref _showActionReferences, value);
        }
        /// <summary>
        /// Shows the ShowHiddenCaption
        /// </summary>
        public string ShowHiddenPageObjectsCaption => (_showHidden ? "HideHidden" : "ShowHidden").GetLocalized();

        /// <summary>
        /// Gets the ShowHiddenPageObjectsTooltip
        /// </summary>
        public string ShowHiddenPageObjectsTooltip => (_showHidden ? "HideHiddenTooltip" : "ShowHiddenTooltip").GetLocalized();

        /// <summary>
        /// Shows the ShowHiddenCaption
        /// </summary>
        public string ShowHiddenLayoutObjectsCaption => (_showHiddenLayoutObjects ? "HideHiddenLayoutObjects" : "ShowHiddenLayoutObjects").GetLocalized();

        /// <summary>
        /// ShowHiddenLayoutObjectsTooltip
        /// </summary>
        public string ShowHiddenLayoutObjectsTooltip => (_showHiddenLayoutObjects ? "HideHiddenLayoutObjectsTooltip" : "ShowHiddenLayoutObjectsTooltip").GetLocalized();
        #endregion
        #region Commands
        /// <summary>
        /// Built in the constructor after the tab view models, because several commands receive
        /// those tabs, the clipboard or TabSelectionViewModel.
        /// </summary>
        public RenameObjectCommand RenameObjectCommand { get; }
        public RemoveObjectsCommand DeleteSelectedObjectsCommand { get; }
        public CopyObjectsCommand CopySelectedObjectsCommand { get; }
        public PasteObjectsCommand PasteObjectsCommand { get; }
        public CutObjectsCommand CutSelectedObjectsCommand { get; }
        public InsertActionCommand InsertActionCommand { get; }
        public InsertObjectCommand InsertObjectCommand { get; }
        public ExecutePageCommand ExecutePageCommand { get; }
        public SelectAndEditObjectCommand SelectAndEditObjectCommand { get; }
        public ShowObjectInfoCommand ShowObjectInfoCommand { get; }
        /// <summary>
        /// The four move commands share one class and differ only in the delegate they pass. Each
        /// delegate nudges a wrapper by one unit on Top or Left.
        /// </summary>
        public MoveSelectedObjectCommand SelectedObjectsUp { get; }
        public MoveSelectedObjectCommand SelectedObjectsDown { get; }
        public MoveSelectedObjectCommand SelectedObjectsRight { get; }
        public MoveSelectedObjectCommand SelectedObjectsLeft { get; }
        /// <summary>
        /// Enabled only in designer mode. Its CanExecute is re-queried in the designer-mode-changed
        /// handler.
        /// </summary>
        public RelayCommand SelectAllPageObjects { get; }
        public RelayCommand ClearSelectionCommand { get; }
        public RelayCommand ToggleShowActionReferences { get; }
        public ShowObjectPropertiesCommand ShowObjectPropertiesCommand { get; }
        public RelayCommand ShowPagePropertiesCommand { get; }
        public ResizeObjectCommand ResizeObjectCommand { get; }
        public BringToFrontCommand BringToFrontCommand { get; }
        public SendToBackCommand SendToBackCommand { get; }
        #endregion
        #endregion

        #region Construction and Initialization
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public DashboardDesignerMenuViewModel(IUnityContainer containerIn, IStarSettings starSettings
            , VelnoNia.IStarMainPage starMainPage, PresentationViewModel presentationViewModel)
        {
            _container = containerIn;
            // The hard cast requires the concrete StarMainPage implementation.
            _starMainPage = (StarMainPage)starMainPage;
            _presentationViewModel = presentationViewModel;
            // Main page notifications are forwarded into DashboardEvents, so the tabs only listen
            // to the hub. Both subscriptions are removed in Dispose.
            _starMainPage.ActPageChanged += _starMainPage_ActPageChanged;
            _starMainPage.PageContentChanged += _starMainPage_ActPageContentChanged;
            // Taken from the static container, unlike the injected _container.
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            _starSettings = starSettings;
            //Design all patterns and commands
            TabSelectionViewModel = new TabSelectionViewModel();
            // Created before anything that subscribes to it or receives it: the selection manager,
            // the clipboard, the editor and all tabs.
            DashboardEvents = new DashboardDesignerEvents();
            // Waits synchronously on the server's power-user answer. The flag is then passed to
            // the mode toggle, the menu toggle and ExecutePageCommand.
            bool isPowerUser = starMainPage.WcfConnector.IsPowerUser().Result;
            ToggleDesignerModeCommand = new ToggleDesignerModeCommand(this, isPowerUser, _starMainPage);
            ToggleLockProjectCommand = new ToggleLockProjectCommand(_starSettings);
            ToggleDesignerMenuVisibilityCommand = new ToggleDesignerMenuVisibilityCommand(this, isPowerUser);
            // RelayCommand takes an Action, so the lambda starts the save and does not await the
            // returned Task<bool>.
            SaveChangesNoCheckinCommand = new RelayCommand(() => SaveChangesNoCheckInAsync());
            SaveChangesAndCheckinCommand = new RelayCommand(() => SaveChangesAndCheckInAsync());
            // The selection manager gets this view model as its provider of selectable wrappers.
            SelectionManager = new DashboardDesignerSelectionManager(DashboardEvents, this);
            _dashboardClipboard = new DesignerObjectsClipboard(SelectionManager, starMainPage, DashboardEvents);
            // Multicast events call handlers in subscription order. These four are attached before
            // the tabs are created, so they run before any handler that a later-created tab
            // attaches to the same event.
            DashboardEvents.PageChanged += _dashboardEvents_PageChanged;
            DashboardEvents.ObjectsCreated += _dashboardEvents_ObjectsCreated;
            DashboardEvents.ObjectsRemoved += _dashboardEvents_ObjectsRemoved;
            DashboardEvents.PageContentChanged += _dashboardEvents_PageContentChanged;
            _starObjectEditor = new StarObjectEditor(_starMainPage, DashboardEvents, this);

            // Example: with a project named "Demo" the caption becomes the localized "Project"
            // followed by " - Demo". A blank project name leaves just the localized word.
            ProjectTabCaption = "Project".GetLocalized();
            if (!string.IsNullOrWhiteSpace(starMainPage.PresProject.ProjectName))
            {
                ProjectTabCaption += " - " + starMainPage.PresProject.ProjectName;
            }

            ProjectTabViewModel = new DashboardProjectTabViewModel(starSettings, starMainPage, DashboardEvents, this);
            // Built before the pages, objects and rename parts because they take it as an
            // argument. It receives two callbacks: one opens a template in the template tab by
            // key, and one runs the rename command.
            ObjectPropertiesTabViewModel = new DashboardObjectPropertiesTabViewModel(
                starSettings,
                starMainPage,
                DashboardEvents,
                SelectionManager,
                key => NavigateToTemplateEdit(key),
                RenameObjectCommand =>
                {
                    // The lambda parameter only shares its name with the property.
                    // CallRenameObjectCommand executes the property, which is assigned further
                    // down, so this callback can only work after construction has finished.
                    CallRenameObjectCommand(RenameObjectCommand);
                },
                this);
            // The pages tab gets the container and the object-properties tab, and it owns the row
            // and column lists that the grid code below reads.
            PagesTabViewModel = new DashboardPagesTabViewModel(_container, starSettings, starMainPage, DashboardEvents, ObjectPropertiesTabViewModel, this);
            ObjectsTabViewModel = new DashboardObjectsTabViewModel(starSettings, starMainPage, DashboardEvents,
                SelectionManager, _dashboardClipboard, this.TabSelectionViewModel, ObjectPropertiesTabViewModel, PagesTabViewModel, this);
            ActionsTabViewModel = new DashboardActionsTabViewModel(starSettings, starMainPage, DashboardEvents, SelectionManager, this);
            ExtendedProjectTabViewModel = new DashboardExtendedProjectTabViewModel(starSettings, starMainPage, DashboardEvents);
            ExtendedPagesTabViewModel = new DashboardExtendedPagesTabViewModel(starSettings, starMainPage, DashboardEvents);
            ExtendedObjectTabViewModel = new DashboardExtendedObjectTabViewModel(starSettings, starMainPage, DashboardEvents, SelectionManager);
            TemplateFormatsTabViewModel = new DashboardTemplateFormatsTabViewModel(starSettings, starMainPage, DashboardEvents, SelectionManager, this);
            StatisticsTabViewModel = new DashboardStatisticsTabViewModel(starSettings, starMainPage);
            // The four tab view models stored in TabSelectionViewModel's *Enabled properties.
            TabSelectionViewModel.ObjectPropertiesTabEnabled = ObjectPropertiesTabViewModel;
            TabSelectionViewModel.PagesTabEnabled = PagesTabViewModel;
            TabSelectionViewModel.ProjectTabEnabled = ProjectTabViewModel;
            TabSelectionViewModel.TemplatesFormatsTabEnabled = TemplateFormatsTabViewModel;
            DeleteSelectedObjectsCommand = new RemoveObjectsCommand(starSettings, DashboardEvents,
                SelectionManager, starMainPage, this);
            CopySelectedObjectsCommand = new CopyObjectsCommand(starSettings, DashboardEvents,
                SelectionManager, _dashboardClipboard);
            PasteObjectsCommand = new PasteObjectsCommand(starSettings, DashboardEvents, SelectionManager,
                _dashboardClipboard, (StarMainPage)starMainPage, TabSelectionViewModel, this);
            CutSelectedObjectsCommand = new CutObjectsCommand(starSettings, DashboardEvents, SelectionManager, _dashboardClipboard, starMainPage);
            ResizeObjectCommand = new ResizeObjectCommand(starSettings, DashboardEvents, SelectionManager, starMainPage, PagesTabViewModel, this);
            RenameObjectCommand = new RenameObjectCommand(starSettings, DashboardEvents,
                SelectionManager, starMainPage as StarMainPage, ObjectPropertiesTabViewModel, this);
            // Example: one Up press turns Top 20 into Top 19 for each moved wrapper; Right turns
            // Left 20 into 21.
            SelectedObjectsUp = new MoveSelectedObjectCommand(starSettings, DashboardEvents, SelectionManager, (x) => { x.Top--; });
            SelectedObjectsDown = new MoveSelectedObjectCommand(starSettings, DashboardEvents, SelectionManager, (x) => { x.Top++; });
            SelectedObjectsRight = new MoveSelectedObjectCommand(starSettings, DashboardEvents, SelectionManager, (x) => { x.Left++; });
            SelectedObjectsLeft = new MoveSelectedObjectCommand(starSettings, DashboardEvents, SelectionManager, (x) => { x.Left--; });
            // The CanExecute lambda reads the mode on each query. That is why DesignerModeChanged
            // raises RaiseCanExecuteChanged for this command.
            SelectAllPageObjects = new RelayCommand(() => SelectAllPageObjectsAction(),
                () => DashboardDesignerMode == EDesignerMode.DashboardDesigner);
            ClearSelectionCommand = new RelayCommand(() => SelectionManager.ClearSelection());
            // Receives the actions tab's DoRefreshCount as a callback.
            InsertActionCommand = new InsertActionCommand(starSettings, DashboardEvents,
                SelectionManager, starMainPage, ActionsTabViewModel.DoRefreshCount, this);
            InsertObjectCommand = new InsertObjectCommand(starSettings, DashboardEvents, SelectionManager, starMainPage);
            ExecutePageCommand = new ExecutePageCommand(starMainPage, PagesTabViewModel, isPowerUser, DashboardEvents);
            EditGlobalScriptCommand = new EditGlobalScriptCommand((StarMainPage)starMainPage);
            EditPageScriptCommand = new EditPageScriptCommand(starSettings, (StarMainPage)starMainPage, null);
            ShowObjectPropertiesCommand = new ShowObjectPropertiesCommand(_starSettings, DashboardEvents,
                SelectionManager, TabSelectionViewModel);
            // Page properties are shown by selecting the Pages tab; nothing else is done.
            ShowPagePropertiesCommand = new RelayCommand(() => TabSelectionViewModel.IsPagesTabSelected = true);
            SelectAndEditObjectCommand = new SelectAndEditObjectCommand(_starSettings,
                DashboardEvents, SelectionManager, (StarMainPage)starMainPage, TabSelectionViewModel, this);
            ShowObjectInfoCommand = new ShowObjectInfoCommand(_starSettings, DashboardEvents, SelectionManager);
            BringToFrontCommand = new BringToFrontCommand(_starSettings, SelectionManager, this);
            SendToBackCommand = new SendToBackCommand(_starSettings, SelectionManager, this);
            // Flips ShowActionReferences. Like select-all, it is only enabled in designer mode.
            ToggleShowActionReferences = new RelayCommand(() => ShowActionReferences = !ShowActionReferences
                , () => DashboardDesignerMode == EDesignerMode.DashboardDesigner);

            // Settings notifications drive tab switching and lock-state updates. Both are detached
            // in Dispose.
            _starSettings.DesignerModeChanged += _starSettings_DesignerModeChanged;
            _starSettings.DeveloperOwnsProjectChanged += _starSettings_DeveloperOwnsProjectChanged;
            // The string parameter form of undo opens the history dialog (see DoUndo).
            UndoCommand = new RelayCommand<object>(x => DoUndo(x));
            RedoCommand = new RelayCommand<object>(x => DoRedo(x));

            RunFromStartPageCommand = new RelayCommand(RunFromStartPage);
            RunPrivacyCommand = new RelayCommand(RunPrivacy);
            // Each instance starts with an empty undo history.
            historys = new List<DashboardHistory>();
            // Requires SelectionManager, because InitPageObjects first clears the selection. The
            // list is built before the initial flags below are computed.
            InitPageObjects();
            // A locked project in designer mode opens on the Project tab; in every other case the
            // Statistics tab is opened.
            if (DashboardDesignerMode == EDesignerMode.DashboardDesigner && IsProjectLocked)
            {
                TabSelectionViewModel.IsProjectTabSelected = true;
            }
            else
            {
                TabSelectionViewModel.IsStatisticsTabSelected = true;
            }

            // Same rule as in the DashboardDesignerMode setter, applied to the starting state.
            CanRunFromStartPage = _starSettings.DesignerMode == EDesignerMode.DashboardDesigner &&
                            _starMainPage.ActPage != _starMainPage.LayoutPage && _starMainPage.ActPage != _starMainPage.StartPage;
            // Starts from the project's current dirty state, so unsaved changes from an earlier
            // session still enable saving.
            CanSaveChanges = _starMainPage.DeveloperProjectIsDirty();
        }
        #endregion

        #region Methods
        private void SelectAllPageObjectsAction()
        {
            // On the layout page every wrapper is selectable. On other pages wrappers of layout
            // objects are left out, so select-all only picks the page's own objects.
            var objectsToSelect = IsLayoutPageActive ? PageObjectsViewModels : PageObjectsViewModels.Where(x => !x.IsLayoutObject);
            // ToArray takes a snapshot, so the selection is not tied to a deferred query over the
            // live collection.
            SelectionManager.Select(objectsToSelect.ToArray());
        }

        private void _dashboardEvents_ObjectsRemoved(object sender, IEnumerable<IStarObj> removedObjects)
        {
            // Only the wrappers are removed here. The objects themselves are removed by whoever
            // raised the event.
            RemovePageObjects(removedObjects);
        }


        private void _starMainPage_ActPageChanged(object sender, IStarPage e)
        {
            // A null page is ignored, so the hub's PageChanged handlers do not run without an
            // active page.
            if (e != null)
            {
                DashboardEvents.InvokePageChanged();
            }
        }

        private void _starMainPage_ActPageContentChanged(object sender, bool changedIn)
        {
            // The bool argument is not used. Every content change is forwarded the same way.
            DashboardEvents.InvokePageContentChanged();
        }


        /// <summary>
        /// Handles newly created objects. Wrappers are added first, so the wrapper lookup below can
        /// find them. Each object is then added to the runtime page, and the selection is finally
        /// replaced by the new objects.
        /// </summary>
        private void _dashboardEvents_ObjectsCreated(object sender, IEnumerable<IStarObj> e)
        {
            AddPageObjects(e);
            // The capacity is only a size hint. e.Count() enumerates the input once more.
            var starObjectViewModelWrapper = new List<StarObjectViewModelWrapper>(e.Count());
            // Cast<StarObj> throws InvalidCastException if an item is another IStarObj
            // implementation.
            foreach (StarObj newObject in e.Cast<StarObj>())
            {
                _starMainPage.BuildPage.AddPageObject(newObject);

                // The wrapper is matched by object reference. When AddPageObjects skipped an
                // object because it was already listed, the existing wrapper is found here.
                var wrapper = (from x in PageObjectsViewModels
                         where x.StarObject == newObject
                         select x).FirstOrDefault();
                starObjectViewModelWrapper.Add(wrapper);
            }

            SelectionManager.ChangeSelectionTo(starObjectViewModelWrapper.ToArray());
        }

        private void NavigateToTemplateEdit(string templateKey)
        {
            // The template is looked up by AppKey. When no key matches, SelectedTemplate becomes
            // null and the tab is still selected.
            TemplateFormatsTabViewModel.SelectedTemplate =
                _starMainPage.PresProject.PresAppearances.Where(x => x.AppKey == templateKey).FirstOrDefault();
            TabSelectionViewModel.IsTemplatesFormatsTabSelected = true;
        }

        private void CallRenameObjectCommand(object parameter)
        {
            RenameObjectCommand.Execute(parameter);
        }

        private void _starSettings_DesignerModeChanged(object sender, EDesignerMode e)
        {
            // Tab and list maintenance only happens when entering designer mode. Clearing the
            // selection and refreshing the commands below happens on every mode change.
            if (e == EDesignerMode.DashboardDesigner)
            {
                //Switch to a visible tab if necessary
                if (IsProjectLocked)
                {
                    TabSelectionViewModel.IsProjectTabSelected = true;
                }
                else if (TabSelectionViewModel.IsProjectTabSelected ||
                         TabSelectionViewModel.IsExtendedProjectTabSelected ||
                         TabSelectionViewModel.IsTemplatesFormatsTabSelected)
                {
                    TabSelectionViewModel.IsStatisticsTabSelected = true;
                }

                if (_starMainPage.ActPage != null)
                {
                    // Formatted with N2 in the current culture. Example: a zoom factor of 1.5
                    // shows as "Zoom: 1.50" or "Zoom: 1,50" depending on the decimal separator,
                    // while the fallback text below is a fixed literal.
                    ExtendedPagesTabViewModel.ZoomFactor = $"Zoom: {_starMainPage.ActPage.ZoomFactor:N2}";
                }
                else
                {
                    ExtendedPagesTabViewModel.ZoomFactor = "Zoom: 1,00";
                }

                //Rebuild the page if necessary
                if (_starMainPage.ActPage?.Any() == true)
                    InitPageObjects();
                else
                    PageObjectsViewModels?.Clear();
            }
            // The selection is dropped on every mode change, so no objects stay selected across
            // designer and preview.
            SelectionManager?.ClearSelection();
            // Both commands' CanExecute depend on the mode, so the UI must re-query them.
            ToggleShowActionReferences.RaiseCanExecuteChanged();
            SelectAllPageObjects.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// async void, because it is exposed through SwitchToLayoutPageAction as a plain Action.
        /// Exceptions from SetPageAsync therefore surface on the calling context rather than in a
        /// returned task.
        /// </summary>
        private async void SwitchToLayoutPage()
        {

            await _starMainPage.SetPageAsync(_starMainPage.LayoutPage.PageName.Text, EPageCaller.LayoutPage);
        }

        private void _starSettings_DeveloperOwnsProjectChanged(object sender, bool developerCheckOutProjectNewValue)
        {
            // When the developer gives up the project, a project, extended-project or template tab
            // that is open is swapped for the Pages tab.
            if (!developerCheckOutProjectNewValue)
            {
                if (TabSelectionViewModel.IsProjectTabSelected || TabSelectionViewModel.IsExtendedProjectTabSelected || TabSelectionViewModel.IsTemplatesFormatsTabSelected)
                {
                    TabSelectionViewModel.IsPagesTabSelected = true;
                }
            }
            // IsProjectLocked is computed from the settings, so its change has to be raised by
            // name.
            OnPropertyChanged("IsProjectLocked");
        }
        private void _dashboardEvents_PageChanged(object sender, EventArgs e)
        {
            // A new page invalidates both the selection and the wrappers.
            SelectionManager.ClearSelection();
            // Hidden objects are hidden again on every page change. When the flag was true, its
            // setter already rebuilds the list, and the next line rebuilds it once more.
            ShowHidden = false;
            InitPageObjects();
            ToggleDesignerModeCommand.InvokeCanExecuteChanged();
            OnPropertyChanged("CurrentPage");
            OnPropertyChanged("IsLayoutPageActive");
            OnPropertyChanged("ActPage");
            // If the project is no longer dirty, the undo history is emptied, for all pages at
            // once.
            CanSaveChanges = _starMainPage.DeveloperProjectIsDirty();

            if (!CanSaveChanges)
            {
                historys?.Clear();
            }
            CanRunFromStartPage = _starSettings.DesignerMode == EDesignerMode.DashboardDesigner &&
                _starMainPage.ActPage != _starMainPage.LayoutPage && _starMainPage.ActPage != _starMainPage.StartPage;

            // Example: with 5 entries in total, 2 of them on the new page, CanUndo becomes true
            // and the tooltip reads "2 / 5 Entries". This handler ties CanUndo to the active
            // page's entries only.
            var pageHistorys = from x in historys
                               where x.Page == ActPage.PageName.Text
                               select x;
            CanUndo = pageHistorys.Count() > 0;
            CanUndoTooltip = $"{pageHistorys.Count()} / {historys.Count} {"Entries".GetLocalized()}";
        }
        private void _dashboardEvents_PageContentChanged(object sender, EventArgs e)
        {
            // Only the dirty flag is refreshed; the wrappers and the history are left alone.
            CanSaveChanges = _starMainPage.DeveloperProjectIsDirty();
        }
        #endregion

        /// <summary>
        /// Creates or recreates the collection of page objects
        /// </summary>
        public void InitPageObjects()
        {
            // The wrappers are recreated below, so a selection holding the old wrappers must be
            // dropped first.
            SelectionManager.ClearSelection();
            IEnumerable<StarObjectViewModelWrapper> layoutPageObjectsSource;
            IEnumerable<StarObjectViewModelWrapper> pageObjectsSource;
            // The four branches combine the two flags. Both set shows everything. ShowHidden alone
            // shows the page's hidden objects but only the visible layout objects.
            // ShowHiddenLayoutObjects alone is the reverse. Neither set shows only visible
            // objects.
            if (ShowHidden && ShowHiddenLayoutObjects)
            {
                layoutPageObjectsSource = _starMainPage.LayoutPage.Cast<StarObj>().Select(x => new StarObjectViewModelWrapper(x, true, _starMainPage));
                // On the layout page the page source is left empty, because the layout objects
                // already come from the layout source. The second wrapper argument is true for
                // layout objects.
                pageObjectsSource = IsLayoutPageActive ? Enumerable.Empty<StarObjectViewModelWrapper>() : _starMainPage.ActPage.Cast<StarObj>().Select(x => new StarObjectViewModelWrapper(x, false, _starMainPage));
            }
            else if (ShowHidden)
            {
                layoutPageObjectsSource = _starMainPage.LayoutPage.Cast<StarObj>().Where(x => x.PresObj.Visible == true).Select(x => new StarObjectViewModelWrapper(x, true, _starMainPage));
                pageObjectsSource = IsLayoutPageActive ? Enumerable.Empty<StarObjectViewModelWrapper>() : _starMainPage.ActPage.Cast<StarObj>().Select(x => new StarObjectViewModelWrapper(x, false, _starMainPage));
            }
            else if (ShowHiddenLayoutObjects)
            {
                layoutPageObjectsSource = _starMainPage.LayoutPage.Cast<StarObj>().Select(x => new StarObjectViewModelWrapper(x, true, _starMainPage));
                pageObjectsSource = IsLayoutPageActive ? Enumerable.Empty<StarObjectViewModelWrapper>() : _starMainPage.ActPage.Cast<StarObj>().Where(x => x.PresObj.Visible == true).Select(x => new StarObjectViewModelWrapper(x, false, _starMainPage));
            }
            else
            {
                layoutPageObjectsSource = _starMainPage.LayoutPage.Cast<StarObj>().Where(x => x.PresObj.Visible == true).Select(x => new StarObjectViewModelWrapper(x, true, _starMainPage));
                pageObjectsSource = IsLayoutPageActive ? Enumerable.Empty<StarObjectViewModelWrapper>() : _starMainPage.ActPage.Cast<StarObj>().Where(x => x.PresObj.Visible == true).Select(x => new StarObjectViewModelWrapper(x, false, _starMainPage));
            }

            IEnumerable<StarObjectViewModelWrapper> q;
            // A page that uses grid info lists only its own objects; the layout objects are left
            // out.
            if (_starMainPage.ActPage.PresPage.UseGridInfo)
            {
                q = pageObjectsSource;
            }
            else
            {
                // Layout wrappers come first and the page's own wrappers follow, which is the
                // order the list shows.
                q = layoutPageObjectsSource.Concat(pageObjectsSource);
            }

            // When neither flag is set, the controls of invisible objects are collapsed. q is a
            // deferred query, so this loop and the copy below each build their own wrapper
            // instances; only the controls are touched here.
            if (!ShowHidden && !ShowHiddenLayoutObjects)
            {
                foreach (StarObjectViewModelWrapper item in q)
                {
                    if (!item.StarObject.PresObj.Visible)
                    {
                        item.StarObject.SilverlightControlOriginalFe.Visibility = Visibility.Collapsed;
                    }
                }
            }
            //all done just copy the collection
            if (PageObjectsViewModels == null)
            {
                // Only the first call creates the collection. Later calls keep the same instance,
                // so bindings and the selection manager stay attached.
                PageObjectsViewModels = new ObservableCollection<StarObjectViewModelWrapper>(q);
            }
            else
            {
                // Clear and add one by one keeps the instance and raises a reset followed by one
                // add notification per item.
                PageObjectsViewModels.Clear();
                foreach (var item in q)
                {
                    PageObjectsViewModels.Add(item);
                }
            }
        }

        private void RemovePageObjects(IEnumerable<IStarObj> removedObjects)
        {
            // Removed objects are matched to wrappers by reference. Objects without a wrapper (for
            // example hidden ones left out of the list) are skipped.
            foreach (StarObj item in removedObjects.Cast<StarObj>())
            {
                StarObjectViewModelWrapper wrapper = PageObjectsViewModels.FirstOrDefault(x => x.StarObject == item);
                if (wrapper != null)
                {
                    PageObjectsViewModels.Remove(wrapper);
                }
            }
        }

        /// <summary>
        /// Duplicates are ignored, so raising ObjectsCreated twice for one object adds only one
        /// wrapper and one history entry.
        /// </summary>
        private void AddPageObjects(IEnumerable<IStarObj> newObjects)
        {
            foreach (StarObj item in newObjects.Cast<StarObj>())
            {
                if (PageObjectsViewModels.Any(x => x.StarObject == item) == false)
                {
                    // The layout flag of the new wrapper follows the page that is active now, not
                    // the object's own setting.
                    PageObjectsViewModels.Add(new StarObjectViewModelWrapper
                        (item, IsLayoutPageActive, _starMainPage));

                    // While an undo is replaying, re-created objects must not be recorded as new
                    // AddObject entries; otherwise the next undo would undo the undo.
                    if (!IsHistoryMethode)
                    {
                        InsertHistory(DashboardHistoryWork.AddObject, item);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the active page as dirty
        /// </summary>
        public void MarkActPageAsChanged()
        {
            // Only sets the static flag. CanSaveChanges is refreshed later, when a content or page
            // change event arrives.
            DashboardDesignerHelper.Changed = true;
        }

        /// <summary>Saves changes and check in if CheckedOut asynchronously</summary>
        /// <returns>The task object representing the asynchronous operation</returns>
        internal async Task<bool> SaveChangesAndCheckInAsync()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // The second argument is true here and false in the no-check-in path; that argument is
            // the only difference between the two saves.
            var result = await DashboardDesignerHelper.Save(false, true);
            Mouse.OverrideCursor = null;
            // After a save the dirty flag is recomputed and the history is dropped, so changes
            // made before the save cannot be undone.
            CanSaveChanges = _starMainPage.DeveloperProjectIsDirty();
            CanUndo = false;
            historys?.Clear();
            return result;
        }

        /// <summary>Saves changes and no check in if CheckedOut asynchronously</summary>
        /// <returns>The task object representing the asynchronous operation</returns>
        internal async Task<bool> SaveChangesNoCheckInAsync()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // Only this path stamps LastSaved with the local time before saving.
            _starMainPage.PresProject.LastSaved = DateTime.Now;
            var result = await DashboardDesignerHelper.Save(false, false);
            Mouse.OverrideCursor = null;
            CanSaveChanges = _starMainPage.DeveloperProjectIsDirty();
            CanUndo = false;
            historys?.Clear();
            return result;
        }

        private void ShowHistory()
        {
            // The dialog lists the history for the active page. After OK, GetData returns the
            // index from which entries are undone.
            ShowInfoHistory showInfoHistory = new ShowInfoHistory(historys, ActPage.PageName.Text);

            // Waits synchronously for the dialog result on the UI thread.
            if (_starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = showInfoHistory,
                DialogType = DialogType.OkCancel,
                CanDownSize = false,
                Width = 800,
                Height = showInfoHistory.CalculateHeight(),
                PrimaryButtonText = "Undo".GetLocalized(),
                CanExecuteOkFunc = showInfoHistory.CanExecute
            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Accept)
            {
                int selectCount = showInfoHistory.GetData();
                Mouse.OverrideCursor = Cursors.Wait;
                // Walks from the newest entry down to selectCount and undoes once for each entry
                // of the active page. Example: with [A0, B1, A2, A3] on page A and selectCount 1,
                // index 3 and then 2 are undone, B1 is skipped, and [A0, B1] remain. Each DoUndo
                // removes the newest matching entry, which is always the one at i.
                for (int i = historys.Count - 1; i >= selectCount; i--)
                {
                    if (historys[i].Page.Equals(ActPage.PageName.Text))
                    {
                        DoUndo(null);
                    }
                }
                Mouse.OverrideCursor = null;
            }
        }

        private void DoRedo(object parameter)
        {
        }

        private void DoUndo(object parameter)
        {
            // A string parameter (from the menu) opens the history dialog instead of undoing one
            // step.
            if (parameter != null && parameter is string)
            {
                ShowHistory();
                return;
            }

            // Undo does nothing in preview mode.
            if (DashboardDesignerMode == EDesignerMode.Preview)
            {
                return;
            }

            // Suppresses history recording while the undo re-raises events. It is reset at the end
            // of this method.
            IsHistoryMethode = true;
            SelectionManager?.ClearSelection();
            // Scans from the newest entry down and undoes only the first entry whose page is the
            // active page, then stops.
            for (int i = historys.Count - 1; i >= 0; i--)
            {
                // Changed is assigned from every entry scanned, including skipped entries of other
                // pages. It therefore ends at the WasChanged of the undone entry, or of the oldest
                // entry when no entry matches.
                DashboardDesignerHelper.Changed = historys[i].WasChanged;
                if (historys[i].Page.Equals(ActPage.PageName.Text))
                {
                    if (historys[i].HistoryWork == DashboardHistoryWork.RemoveTemplate)
                    {
                        RestoreTemplate(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.ActionChange)
                    {
                        RestoreAction(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.AddObject)
                    {
                        UndoAddObject(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.DelObject)
                    {
                        // Not awaited. The part after CreateStarObject may complete after this
                        // method has returned and reset IsHistoryMethode, which is why
                        // UndoDeleteObjectAsync sets the flag around its own event.
                        UndoDeleteObjectAsync(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.ChangeObject)
                    {
                        UndoChangeObject(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.RenameObject)
                    {
                        UndoRenameObject(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.ChangeDimOrSubset)
                    {
                        UndoDimOrSubset(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.ChangeTemplate)
                    {
                        UndoChangeTemplate(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.ChangeGridDefinition)
                    {
                        UndoGridChanges(historys[i]);
                    }
                    else if (historys[i].HistoryWork == DashboardHistoryWork.ChangeImage)
                    {
                        UndoChangeImage(historys[i]);
                    }

                    // Exactly one entry is removed per call, the one that was just undone.
                    historys.RemoveAt(i);
                    break;
                }
            }
            // Unlike the page-changed handler, this counts entries of every page, so CanUndo can
            // stay true while the active page has none left.
            CanUndo = historys.Count > 0;

            var pageHistorys = from x in historys
                               where x.Page == ActPage.PageName.Text
                               select x;
            CanUndoTooltip = $"{pageHistorys.Count()} / {historys.Count} {"Items".GetLocalized()}";
            IsHistoryMethode = false;
        }

        private void RunPrivacy()
        {
            // Blur is only toggled in preview and only when the server settings allow privacy
            // mode. Example: the first press adds a radius-15 blur and the second removes it.
            if (DashboardDesignerMode == EDesignerMode.Preview
                && StarMainPage.WcfConnector.StarGenSettings.AllowPrivacyMode)
            {
                if (StarMainPage.Canvas.Effect == null)
                {
                    var blur = new System.Windows.Media.Effects.BlurEffect() { Radius = 15 };
                    StarMainPage.Canvas.Effect = blur;
                }
                else
                {
                    StarMainPage.Canvas.Effect = null;
                }
            }
            else
            {
                // In any other mode a blur that is still present is removed, so leaving preview
                // never keeps the canvas blurred.
                if (StarMainPage.Canvas.Effect != null)
                {
                    StarMainPage.Canvas.Effect = null;
                }
            }
        }

        private void RunFromStartPage()
        {
            // The mode is set on the settings directly, so the DashboardDesignerMode setter's
            // steps do not run here. The rescale and background steps below stand in for them.
            _starSettings.DesignerMode = EDesignerMode.Preview;
            CanRunFromStartPage = false;
            StarMainPage.Rescale(StarMainPage.ActPage.ZoomFactor);

            // From a designer page, that page is remembered and the start page is opened. If
            // already on the start page, the remembered page (if any) is opened again and
            // forgotten.
            if (StarMainPage.StartPage != StarMainPage.ActPage)
            {
                savedPage = (StarPage)StarMainPage.ActPage;
                Mouse.OverrideCursor = Cursors.Wait;
                _starMainPage.SetPageAsync(StarMainPage.StartPage.PageName.Text, EPageCaller.Designer);
                Mouse.OverrideCursor = null;
            }
            else
            {
                if (savedPage != null)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    _starMainPage.SetPageAsync(savedPage.PageName.Text, EPageCaller.Designer);
                    savedPage = null;
                    Mouse.OverrideCursor = null;
                }
            }
            StarMainPage.SetPageBackGround((StarPage)StarMainPage.ActPage, true);
        }

        private void UndoAddObject(DashboardHistory dashboardHistory)
        {
            int i;

            // The wrapper is found by AAGuid and removed before the object itself, so the list
            // never shows an object that is gone.
            for (i = 0; i < PageObjectsViewModels.Count; i++)
            {
                if (PageObjectsViewModels[i].StarObject.AAGuid.Equals(dashboardHistory.Uid))
                {
                    PageObjectsViewModels.RemoveAt(i);
                    break;
                }
            }

            // The object is removed from three places: the runtime page, its PresPage object list
            // and the main page. It is then marked as changed.
            for (i = 0; i < _starMainPage.ActPage.PresPage.PageObjects.Count; i++)
            {
                var starObj = _starMainPage.ActPage[i] as StarObj;

                // Only the first object with this AAGuid is removed; the loop ends after it.
                if (starObj.AAGuid.Equals(dashboardHistory.Uid))
                {
                    try
                    {
                        _starMainPage.ActPage.RemoveAt(i);
                        _starMainPage.ActPage.PresPage.PageObjects.Remove(starObj.PresObj);
                        _starMainPage.RemoveObject(starObj);
                        DashboardDesignerHelper.Changed = true;
                    }
                    catch
                    {
                        //necessary when undo is too fast
                    }
                    break;
                }
            }
        }

        private async Task<bool> UndoDeleteObjectAsync(DashboardHistory dashboardHistory)
        {

            // Deleted objects are re-created from the model objects stored in the history entry.
            List<PresBaseObj> objectsToPaste = new List<PresBaseObj>(dashboardHistory.StarObjs.Select(x => x.PresObj));

            List<IStarObj> pastedObjects = new List<IStarObj>(objectsToPaste.Count);
            foreach (PresBaseObj objectToPaste in objectsToPaste)
            {
                // A deferred query over the active page, evaluated each time GetUniqueName
                // enumerates it.
                IEnumerable<string> boNames = from x in _starMainPage.ActPage select x.PresObj.Name;
                // A clone is built, so the stored entry keeps its own model objects. A null clone
                // is skipped.
                PresBaseObj newObject = _starMainPage.CloneInstance(objectToPaste);
                if (newObject != null)
                {
                    // The restored object gets a name that does not collide with the names on the
                    // page.
                    newObject.Name = DashboardDesignerHelper.GetUniqueName(newObject.Name, boNames);

                    // Re-created objects belong to the layout only when the layout page is active.
                    newObject.isLayoutObject = _starMainPage.ActPage == _starMainPage.LayoutPage;

                    try
                    {
                        IStarObj obj = await _starMainPage.BuilderOfObjects.CreateStarObject(_starMainPage.ActPage, _starMainPage.ActPage, _starMainPage.ActPage, false, _starMainPage.ActPage.PresPage, newObject);

                        if (obj != null)
                        {
                            pastedObjects.Add(obj);
                            // The new model object is added to the page's object list so that it
                            // is part of the saved page.
                            _starMainPage.ActPage.PresPage.PageObjects.Add(obj.PresObj);

                            // Item-based objects are filled with their data after creation.
                            if (newObject is ItemsBasisObj)
                            {
                                _starObjectEditor.FillStarObjectWithData((StarObj)obj);
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }

            // Actions recorded as removed with the deletion are appended back to the wrappers
            // whose AAGuid matches. These are looked up among the wrappers present before the
            // re-created objects are announced below.
            if (dashboardHistory.RemovedActions != null)
            {
                foreach (RemovedAction removedAction in dashboardHistory.RemovedActions)
                {
                    for (int i = 0; i < PageObjectsViewModels.Count; i++)
                    {
                        var starObjectViewModelWrapper = PageObjectsViewModels[i];
                        if (starObjectViewModelWrapper.StarObject.AAGuid.Equals(removedAction.Uid))
                        {
                            starObjectViewModelWrapper.StarObject.PresObj.Actions.Add(removedAction.ServerAction);
                        }
                    }
                }
            }

            // Raising ObjectsCreated adds wrappers and runtime objects and selects them. The
            // IsHistoryMethode flag is set around it, so no new AddObject entries are recorded.
            bool wasHistoryMethode = IsHistoryMethode;
            IsHistoryMethode = true;
            DashboardEvents.InvokeObjectsCreated(pastedObjects);
            IsHistoryMethode = wasHistoryMethode;

            // Returns true even when some objects could not be re-created.
            return true;
        }

        private void RestoreAction(DashboardHistory dashboardHistory)
        {
            //Create Server Action list
            for (int i = 0; i < PageObjectsViewModels.Count; i++)
            {
                var obj = PageObjectsViewModels[i];
                if (obj.StarObject.AAGuid.Equals(dashboardHistory.Uid))
                {
                    // The current action list is replaced by a new list holding the recorded
                    // actions.
                    obj.StarObject.PresObj.Actions = new List<ServerAction>();
                    obj.StarObject.PresObj.Actions.AddRange(dashboardHistory.ServerActions);
                }
            }
        }
        private void UndoChangeTemplate(DashboardHistory dashboardHistory)
        {
            for (int i = 0; i < PageObjectsViewModels.Count; i++)
            {
                StarObjectViewModelWrapper x = PageObjectsViewModels[i];
                if (x.StarObject.AAGuid.Equals(dashboardHistory.Uid))
                {
                    // With a template key, the object gets that template from the project (null if
                    // the key no longer exists). Without one, it gets a fresh appearance carrying
                    // the recorded font.
                    if (!string.IsNullOrEmpty(dashboardHistory.TemplateKey))
                    {
                        x.StarObject.PresObj.PresAppearance = _starMainPage.PresProject.PresAppearances?.Where(x => x.AppKey == dashboardHistory.TemplateKey).FirstOrDefault();
                        ObjectPropertiesTabViewModel.SelectedTemplateKey = dashboardHistory.TemplateKey;
                    }
                    else
                    {
                        ObjectPropertiesTabViewModel.SelectedTemplateKey = string.Empty;
                        x.StarObject.PresObj.PresAppearance = new PresAppearance();
                        dashboardHistory.ObjectFont.SetFontVars(x.StarObject.PresObj.PresAppearance);
                    }
                    // Only controls implementing IStandardLanravanControl redraw with the restored
                    // appearance.
                    var lanravanControl = x.StarObject.SilverlightControlOriginalFe as GalmeVo.WPF.CommonControls.Controls.IStandardLanravanControl;
                    lanravanControl?.AdjustToPresAppearance(x.StarObject.PresObj.PresAppearance);
                }
            }
        }

        private void UndoRenameObject(DashboardHistory dashboardHistory)
        {
            bool hasNewScripts = false;
            for (int i = 0; i < PageObjectsViewModels.Count; i++)
            {
                StarObjectViewModelWrapper x = PageObjectsViewModels[i];
                if (x.StarObject.AAGuid.Equals(dashboardHistory.Uid))
                {
                    // Restores the recorded name, text and captions, and afterwards the template
                    // or font, the shape path or the radio group.
                    x.StarObject.PresObj.Name = dashboardHistory.ObjectName;
                    x.StarObject.PresObj.Text = dashboardHistory.ObjectText;

                    if (dashboardHistory.Captions != null)
                        x.StarObject.PresObj.Captions = dashboardHistory.Captions.ToArray();

                    if (!string.IsNullOrEmpty(dashboardHistory.TemplateKey))
                    {
                        x.StarObject.PresObj.PresAppearance = _starMainPage.PresProject.PresAppearances?.Where(x => x.AppKey == dashboardHistory.TemplateKey).FirstOrDefault();
                        ObjectPropertiesTabViewModel.SelectedTemplateKey = dashboardHistory.TemplateKey;
                    }
                    else
                    {
                        ObjectPropertiesTabViewModel.SelectedTemplateKey = string.Empty;
                        x.StarObject.PresObj.PresAppearance = new CalvoVia.Appearance.PresAppearance();
                        dashboardHistory.ObjectFont.SetFontVars(x.StarObject.PresObj.PresAppearance);
                    }

                    if (dashboardHistory.ObjectType == PresBaseObj.EObjectType.ShapeObject)
                    {
                        if (x.StarObject.PresObj is ShapeBaseObj shape)
                        {
                            shape.PathData = dashboardHistory.PathData;
                            if (x.StarObject.SilverlightControlOriginalFe is GalmeVo.WPF.Presentation.NativeControls.LanravanShape oShape)
                            {
                                oShape.SetContent(x.StarObject.PresObj);
                            }
                        }
                    }
                    else if (dashboardHistory.ObjectType == PresBaseObj.EObjectType.RadioButton)
                    {
                        x.StarObject.PresObj.RadioButtonGroupId = dashboardHistory.RadioButtonGroupId;
                    }
                    var lanravanControl = x.StarObject.SilverlightControlOriginalFe as GalmeVo.WPF.CommonControls.Controls.IStandardLanravanControl;
                    lanravanControl?.AdjustToPresAppearance(x.StarObject.PresObj.PresAppearance);

                    // Without rename extensions the method leaves here; no script was touched, so
                    // no compile notice is needed.
                    if (dashboardHistory.RenameExtends == null)
                    {
                        return;
                    }

                    foreach (var item in dashboardHistory.RenameExtends)
                    {
                        // An entry without Uid is a rename of a page-script method. Replace swaps
                        // every occurrence of the new name for the old one. Example: "Btn2_Click"
                        // back to "Btn1_Click" anywhere in the script, including inside longer
                        // identifiers.
                        if (string.IsNullOrEmpty(item.Uid) && !string.IsNullOrEmpty(item.MethodeNew) && !string.IsNullOrEmpty(item.MethodeOld))
                        {
                            _starMainPage.ActPage.PresPage.PageScriptPlus.Script = _starMainPage.ActPage.PresPage.PageScriptPlus.Script.Replace(item.MethodeNew, item.MethodeOld);
                            hasNewScripts = true;
                        }
                        else
                        {
                            foreach (var wrapper in PageObjectsViewModels)
                            {
                                if (wrapper.StarObject.AAGuid.Equals(item.Uid))
                                {
                                    foreach (var action in wrapper.StarObject.PresObj.Actions)
                                    {
                                        if (action.UiD.Equals(item.ActionUid))
                                        {
                                            if (!string.IsNullOrEmpty(item.MethodeNew) && !string.IsNullOrEmpty(item.MethodeOld))
                                            {
                                                _starMainPage.ActPage.PresPage.PageScriptPlus.Script = _starMainPage.ActPage.PresPage.PageScriptPlus.Script.Replace(item.MethodeNew, item.MethodeOld);
                                                hasNewScripts = true;
                                            }

                                            // Only the first non-empty of TargetName, Parameter
                                            // and Parameter1 is restored, in that order. The break
                                            // ends the scan after the first action with a matching
                                            // UiD.
                                            if (!string.IsNullOrEmpty(item.TargetName))
                                            {
                                                action.TargetName = item.TargetName;
                                                break;
                                            }
                                            else if (!string.IsNullOrEmpty(item.Parameter))
                                            {
                                                action.Parameter = item.Parameter;
                                                break;
                                            }
                                            else if (!string.IsNullOrEmpty(item.Parameter1))
                                            {
                                                action.Parameter1 = item.Parameter1;
                                                break;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // After script text was changed, the user is told to compile the script. The dialog's
            // task is not awaited.
            if (hasNewScripts)
            {
                _starMainPage.DialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = "PleaseCompileScript".GetLocalized(),
                    DialogType = DialogType.Ok,
                    DialogIcon = DialogIcon.Information,
                    CanMaximize = false,
                    CanResize = false,
                    Height = 250
                }).ConfigureAwait(true);
            }

        }

        private void UndoChangeObject(DashboardHistory dashboardHistory)
        {
            foreach (ObjectData data in dashboardHistory.ObjectDatas)
            {
                foreach (StarObjectViewModelWrapper x in PageObjectsViewModels)
                {
                    if (x.StarObject.AAGuid.Equals(data.Uid))
                    {
                        // The recorded bounds are written back through the wrapper.
                        x.Top = data.Top;
                        x.Left = data.Left;
                        x.Width = data.Width;
                        x.Height = data.Height;

                        // Resets the wrapper's baseline to the restored bounds, so the next
                        // ChangeObject entry measures from here.
                        x.SetHistoryValues();
                        break;
                    }
                }
            }
        }

        private void UndoChangeImage(DashboardHistory dashboardHistory)
        {
            for (int i = 0; i < PageObjectsViewModels.Count; i++)
            {
                StarObjectViewModelWrapper vmo = PageObjectsViewModels[i];
                if (vmo.StarObject.AAGuid.Equals(dashboardHistory.Uid))
                {
                    // Properties are only restored on image objects. The byte array was copied
                    // when recorded, so the stored image is unaffected by later edits.
                    if (vmo.StarObject.PresObj is ImageBaseObj obj)
                    {
                        obj.StandardSymbolInfo = dashboardHistory.ImageBase.StandardSymbolInfo;
                        obj.Image = dashboardHistory.ImageBase.Image;
                        obj.StarightBitMap = dashboardHistory.ImageBase.StarightBitMap;
                        obj.SizeMode = dashboardHistory.ImageBase.SizeMode;
                        obj.ImageHeight = dashboardHistory.ImageBase.ImageHeight;
                        obj.ImageWidth = dashboardHistory.ImageBase.ImageWidth;
                    }
                    // The picture control is refreshed to show the restored image.
                    if (vmo.StarObject.SilverlightControlWrappedFe is BuildObjects.PictureObject img)
                    {
                        img.Refresh();
                    }
                    break;
                }
            }
        }

        private void RestoreTemplate(DashboardHistory dashboardHistory)
        {
            // Restores a deleted template by adding the clone that was stored when it was removed.
            _starMainPage.PresProject.PresAppearances.Add(dashboardHistory.PresAppearance);
            if (dashboardHistory.ListeModifiedUuids != null)
            {
                foreach (var item in dashboardHistory.ListeModifiedUuids)
                {
                    foreach (StarObjectViewModelWrapper x in PageObjectsViewModels)
                    {
                        if (x.StarObject.AAGuid.Equals(item))
                        {
                            // Objects that used the template get it back through a lookup by
                            // AppKey, which finds the first template with that key.
                            x.StarObject.PresObj.PresAppearance = _starMainPage.PresProject.PresAppearances?.Where(x => x.AppKey == dashboardHistory.PresAppearance.AppKey).FirstOrDefault();
                            var lanravanControl = x.StarObject.SilverlightControlOriginalFe as GalmeVo.WPF.CommonControls.Controls.IStandardLanravanControl;
                            lanravanControl?.AdjustToPresAppearance(x.StarObject.PresObj.PresAppearance);

                            break;
                        }
                    }
                }
            }
            // Refreshes the template tab's combo so that the restored template is listed.
            TemplateFormatsTabViewModel.UpdateCombo(null);
        }

        private void UndoDimOrSubset(DashboardHistory dashboardHistory)
        {
            for (int i = 0; i < PageObjectsViewModels.Count; i++)
            {
                StarObjectViewModelWrapper x = PageObjectsViewModels[i];
                if (x.StarObject.AAGuid.Equals(dashboardHistory.Uid))
                {
                    if (x.StarObject.PresObj is ItemsBasisObj)
                    {
                        // Item-based objects get their dimension and item infos back before their
                        // dependencies are rebuilt.
                        x.StarObject.ItemsObj.StarDim = dashboardHistory.StarDim;
                        x.StarObject.ItemsObj.ItemInfos = dashboardHistory.PresItemInfos;
                    }
                    // Dependencies are rebuilt for every matched object, item-based or not.
                    StarObjDependency.SetStarObjDependencies(x.StarObject, x.StarObject.PresObj);

                    if (x.StarObject.PresObj is ComboBaseObj obj)
                    {
                        obj.ShowElementsButton = dashboardHistory.ShowElementsButton;
                        obj.StarDim = dashboardHistory.StarDim;
                        obj.ItemInfos = dashboardHistory.PresItemInfos;

                        // A combo control is only refilled when the restored dimension is not
                        // null.
                        if (obj.StarDim != null)
                        {
                            if (x.StarObject.SilverlightControlWrappedFe is GalmeVo.WPF.Presentation.NativeControls.ComboBoxEx comboboxEx)
                            {
                                comboboxEx.FillUserControl(x.StarObject, obj.StarDim);
                            }
                            else
                            if (x.StarObject.SilverlightControlWrappedFe is GalmeVo.WPF.CommonControls.Controls.LanravanComboTree.LanravanComboTree comboboxTree)
                            {
                                comboboxTree.FillUserControl(x.StarObject, x.StarObject.ItemsObj, obj.StarDim, x.StarObject.WcfConnector);
                                comboboxTree.AdjustToPresAppearance(x.StarObject.PresObj.PresAppearance);
                            }
                        }
                    }
                    else if (x.StarObject.PresObj is TreeBaseObj treebaseobj)
                    {
                        treebaseobj.StarDim = dashboardHistory.StarDim;
                        treebaseobj.ItemInfos = dashboardHistory.PresItemInfos;
                        if (x.StarObject.SilverlightControlWrappedFe is GalmeVo.WPF.CommonControls.Controls.Common.Tree tree)
                        {
                            tree.FillUserControl(x.StarObject, treebaseobj.StarDim);
                        }
                    }
                    else if (x.StarObject.PresObj is CheckedListBoxBaseObj listboxbaseobj2)
                    {
                        listboxbaseobj2.StarDim = dashboardHistory.StarDim;
                        listboxbaseobj2.ItemInfos = dashboardHistory.PresItemInfos;
                        if (x.StarObject.SilverlightControlWrappedFe is GalmeVo.WPF.Presentation.NativeControls.CheckedListBox listbox2)
                        {
                            listbox2.FillUserControl(x.StarObject, listboxbaseobj2.StarDim);
                        }
                    }
                    else if (x.StarObject.PresObj is ListBoxBaseObj listboxbaseobj)
                    {
                        listboxbaseobj.StarDim = dashboardHistory.StarDim;
                        listboxbaseobj.ItemInfos = dashboardHistory.PresItemInfos;
                        if (x.StarObject.SilverlightControlWrappedFe is GalmeVo.WPF.Presentation.NativeControls.ListBox listbox)
                        {
                            listbox.StarDim = dashboardHistory.StarDim;
                            listbox.FillUserControl(x.StarObject, listbox.StarDim);
                        }
                    }
                    break;
                }
            }
        }

        private void UndoGridChanges(DashboardHistory dashboardHistory)
        {
            CalvoVia.Project.GridInfo pageGridInfo = dashboardHistory.GridInfo;
            if (pageGridInfo != null)
            {
                // Rows and columns are replaced in the page model and in the pages tab lists
                // together, so both stay in step.
                _starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Clear();
                _starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Clear();

                PagesTabViewModel.ListOfRows.Clear();
                PagesTabViewModel.ListOfCols.Clear();

                int i = 1;
                foreach (CalvoVia.Project.GridRowDefinition rowDef in pageGridInfo.GridRowDefinitions)
                {
                    // Captions are numbered from 1. Example: three stored rows give Row1, Row2 and
                    // Row3.
                    PagesTabViewModel.ListOfRows.Add(new DashboardPagesTabViewModel.SimpleValue { Name = $"Row{i++}", Object = rowDef });
                    _starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Add(rowDef);
                }

                i = 1;
                foreach (CalvoVia.Project.GridColDefinition colDef in pageGridInfo.GridColDefinitions)
                {
                    PagesTabViewModel.ListOfCols.Add(new DashboardPagesTabViewModel.SimpleValue { Name = $"Col{i++}", Object = colDef });
                    _starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Add(colDef);
                }
            }

            // Each recorded object gets its own grid info back, matched by AAGuid.
            foreach (ObjectData data in dashboardHistory.ObjectDatas)
            {
                foreach (StarObjectViewModelWrapper x in PageObjectsViewModels)
                {
                    if (x.StarObject.AAGuid.Equals(data.Uid))
                    {
                        x.StarObject.PresObj.GridInfo = data.ObjGridInfo;
                        break;
                    }
                }
            }
            // Grid lines are redrawn and the wrappers refreshed; the selected row and column are
            // reset to 0 because the lists were rebuilt.
            DashboardDesignerHelper.DrawGridLines(_starMainPage, PagesTabViewModel.ListOfRows, PagesTabViewModel.ListOfCols);
            PagesTabViewModel.RefreshObjectWrapper();

            PagesTabViewModel.SelectedRowIndex = 0;
            PagesTabViewModel.SelectedColIndex = 0;
        }

        /// <summary>Insert history</summary>
        /// <param name="work">The work<see cref="DashboardHistoryWork"/></param>
        /// <param name="addToHistory">The addToHistory<see cref="object"/></param>
        /// <returns>The <see cref="DashboardHistory"/></returns>
        public DashboardHistory InsertHistory(DashboardHistoryWork work, object addToHistory)
        {
            // The list is recreated if missing, so recording works even when nothing else has
            // created it.
            if (historys == null)
            {
                historys = new List<DashboardHistory>();
            }

            //Create and insert all data in _history
            DashboardHistory dashboardHistory = new DashboardHistory(work, ActPage.PageName.Text, DashboardDesignerHelper.Changed);

            // The entry is filled according to the runtime type of addToHistory, tested in this
            // order: StarObj, PresAppearance, a single wrapper, a wrapper sequence and an IStarObj
            // sequence. Any other value returns null and leaves the history and the undo flags
            // untouched.
            if (addToHistory is StarObj starObj) //One object added
            {
                dashboardHistory.Uid = starObj.AAGuid;
                dashboardHistory.Name = starObj.PresObj.Name;
                dashboardHistory.ObjectType = starObj.PresObj.ObjectType;
                if (work == DashboardHistoryWork.ActionChange)
                {
                    // ActionChange copies the current actions into the entry. It must be called
                    // before they are edited, because undo restores exactly this state.
                    dashboardHistory.AddRange(starObj.PresObj.Actions);
                    dashboardHistory.InfoText = $"{starObj.PresObj.Actions.Count} {"ActionsChanged".GetLocalized()}";
                }
                else if (work == DashboardHistoryWork.ChangeDimOrSubset)
                {
                    ItemsBasisObj itemsBasisObj = starObj.PresObj as ItemsBasisObj;
                    dashboardHistory.StarDim = itemsBasisObj.StarDim.Clone();
                    // The item infos are deep-cloned through protobuf. ResultingDim is then set
                    // back to the original's object, so only that property keeps referring to the
                    // live object.
                    dashboardHistory.PresItemInfos = ProtobufHelper.Clone<CalvoVia.Project.PresItemInfos>(itemsBasisObj.ItemInfos);
                    dashboardHistory.PresItemInfos.ResultingDim = itemsBasisObj.ItemInfos.ResultingDim;
                    if (starObj.PresObj is ComboBaseObj comboboxobj)
                    {
                        dashboardHistory.ShowElementsButton = comboboxobj.ShowElementsButton;
                    }
                    dashboardHistory.Type = addToHistory.GetType();
                    dashboardHistory.InfoText = $"StarDim: '{itemsBasisObj.StarDim.Caption}' {itemsBasisObj?.ItemInfos?.ItemSource}";
                }
                else if (work == DashboardHistoryWork.RenameObject)
                {
                    // Records the name, text and look before a rename. Without a template key the
                    // font is captured instead, and undo rebuilds an appearance from it.
                    dashboardHistory.ObjectName = starObj.PresObj.Name;
                    dashboardHistory.ObjectText = starObj.PresObj.Text;
                    if (!string.IsNullOrEmpty(starObj.PresObj.PresAppearanceKey))
                    {
                        dashboardHistory.TemplateKey = starObj.PresObj.PresAppearanceKey;
                    }
                    else
                    {
                        dashboardHistory.ObjectFont = new ObjectFont();
                        dashboardHistory.ObjectFont.GetFontVars(starObj.PresObj.PresAppearance);
                    }

                    if (starObj.PresObj.Captions != null)
                    {
                        dashboardHistory.Captions = new List<string>();
                        dashboardHistory.Captions.AddRange(starObj.PresObj.Captions);
                    }

                    if (starObj.PresObj.ObjectType == PresBaseObj.EObjectType.ShapeObject)
                    {
                        // Only shapes record their path data, and only radio buttons record their
                        // group id, matching what UndoRenameObject restores.
                        dashboardHistory.PathData = ((ShapeBaseObj)starObj.PresObj).PathData;
                    }
                    else if (starObj.PresObj.ObjectType == PresBaseObj.EObjectType.RadioButton)
                    {
                        dashboardHistory.RadioButtonGroupId = starObj.PresObj.RadioButtonGroupId;
                    }
                }
                else if (work == DashboardHistoryWork.ChangeImage)
                {
                    ImageBaseObj obj = starObj.PresObj as ImageBaseObj;
                    // Takes a snapshot of the image settings in a separate ImageBaseObj, so that
                    // later edits to the object do not change it.
                    dashboardHistory.ImageBase = new ImageBaseObj()
                    {
                        StandardSymbolInfo = obj.StandardSymbolInfo,
                        Image = obj.Image?.ToArray(), //Copy!!!
                        StarightBitMap = obj.StarightBitMap,
                        SizeMode = obj.SizeMode,
                        ImageHeight = obj.ImageHeight,
                        ImageWidth = obj.ImageWidth,
                    };
                    dashboardHistory.Type = addToHistory.GetType();
                    dashboardHistory.InfoText = $"PictureBox: '{starObj}'";
                }
            }
            else if (addToHistory is PresAppearance obj)
            {
                dashboardHistory.Name = obj.AppKey; //TemplateName
                // The template is deep-cloned through protobuf, so RestoreTemplate can add it back
                // after the original was removed.
                dashboardHistory.PresAppearance = PrinoVia.Helpers.ProtobufHelper.Clone(obj);
            }
            else if (addToHistory is StarObjectViewModelWrapper m)
            {//one or more objects where changed
                dashboardHistory.ObjectType = m.StarObject.PresObj.ObjectType;
                dashboardHistory.Name = m.StarObject.PresObj.Name;
                dashboardHistory.Uid = m.StarObject.AAGuid;
                dashboardHistory.ObjectType = m.StarObject.PresObj.ObjectType;
                // Example InfoText: "Template: Blue" for a key, or "Template: " followed by the
                // localized word for none. The font fallback mirrors the rename case.
                if (work == DashboardHistoryWork.ChangeTemplate)
                {
                    dashboardHistory.TemplateKey = m.StarObject.PresObj.PresAppearanceKey;
                    if (string.IsNullOrEmpty(m.StarObject.PresObj.PresAppearanceKey)) { dashboardHistory.InfoText = "Template: " + "Without".GetLocalized(); }
                    else { dashboardHistory.InfoText = "Template: " + m.StarObject.PresObj.PresAppearanceKey; }

                    if (!string.IsNullOrEmpty(m.StarObject.PresObj.PresAppearanceKey))
                    {
                        dashboardHistory.TemplateKey = m.StarObject.PresObj.PresAppearanceKey;
                    }
                    else
                    {
                        dashboardHistory.ObjectFont = new ObjectFont();
                        dashboardHistory.ObjectFont.GetFontVars(m.StarObject.PresObj.PresAppearance);
                    }
                }
                else if (work == DashboardHistoryWork.ActionChange)
                {
                    dashboardHistory.AddRange(m.StarObject.PresObj.Actions);
                    dashboardHistory.InfoText = $"{dashboardHistory.ServerActions.Count} {"ActionsChanged".GetLocalized()}";
                }
            }
            else if (addToHistory is IEnumerable<StarObjectViewModelWrapper> selectedItems)
            {//one or more objects where changed
                // For moves and resizes the entry stores the wrapper's History* baseline, not its
                // current bounds. Example: a wrapper dragged from Top 10 to 14 records 10, and
                // undo puts it back to 10.
                if (work == DashboardHistoryWork.ChangeObject)
                {
                    int selectCount = 0;
                    foreach (StarObjectViewModelWrapper item in selectedItems)
                    {
                        ObjectData data = new ObjectData()
                        {
                            Top = item.HistoryTop,
                            Left = item.HistoryLeft,
                            Width = item.HistoryWidth,
                            Height = item.HistoryHeight,
                            ZIndex = item.HistoryZIndex,
                            Uid = item.StarObject.AAGuid,
                            Name = item.StarObject.PresObj.Name,
                        };
                        // Moves the baseline to the current bounds after recording, so the next
                        // entry starts from here.
                        item.SetHistoryValues();
                        dashboardHistory.Add(data);
                        selectCount++;
                    }
                    dashboardHistory.InfoText = $"{selectCount} {"ObjMoved".GetLocalized()}";
                }
                else if (work == DashboardHistoryWork.ChangeGridDefinition)
                {
                    // Each object's grid info is cloned, and the page's grid info is stored with
                    // them, for UndoGridChanges.
                    foreach (StarObjectViewModelWrapper centry in selectedItems)
                    {
                        ObjectData data = new ObjectData()
                        {
                            ObjGridInfo = ProtobufHelper.Clone<StarObjGridInfo>(centry.StarObject.PresObj.GridInfo),
                            Uid = centry.StarObject.AAGuid
                        };
                        dashboardHistory.Add(data);
                    }
                    dashboardHistory.Add(_starMainPage.ActPage.PresPage.GridInfo);
                    // Count() enumerates the sequence again.
                    dashboardHistory.InfoText = $"{selectedItems.Count()} {"ObjChangedPos".GetLocalized()}";
                }
            }
            else if (addToHistory is IEnumerable<IStarObj> objs)
            {
                int count = 0;
                foreach (IStarObj item in objs)
                {
                    dashboardHistory.Add(item as StarObj);
                    count++;
                }
                dashboardHistory.InfoText = $"{count} {"Objects".GetLocalized()}";
            }
            else
            {//Nothing where changed
                return null;
            }

            // Any recorded entry enables undo. The tooltip counts the active page's entries over
            // all entries, for example "1 / 3 Entries".
            CanUndo = true;
            historys.Add(dashboardHistory);
            var pageHistorys = from x in historys
                               where x.Page == ActPage.PageName.Text
                               select x;
            CanUndoTooltip = $"{pageHistorys.Count()} / {historys.Count} {"Entries".GetLocalized()}";

            return dashboardHistory;
        }

        /// <summary>Checks the out</summary>
        /// <returns>The task object representing the asynchronous operation</returns>
        public async Task<bool> CheckOut()
        {
            // Delegates entirely to the helper, which asks before checking out.
            return await DashboardDesignerHelper.CheckOutWithAsking();
        }

        /// <summary>Saves the project</summary>
        /// <param name="withCheckIn">The withCheckIn<see cref="bool"/></param>
        /// <returns>The task object representing the asynchronous operation</returns>
        public async Task<bool> SaveProject(bool withCheckIn)
        {
            // Selects the save-and-check-in or save-only path; both refresh the flags and clear
            // the history.
            bool isSaved;
            if (withCheckIn)
            {
                isSaved = await SaveChangesAndCheckInAsync();
            }
            else
            {
                isSaved = await SaveChangesNoCheckInAsync();
            }

            return isSaved;
        }

        #region IDisposable Support
        private bool rtDisposed = false;
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (!rtDisposed)
            {
                if (pmDisposing)
                {
                    rtHandle.Dispose();
                    // Every handler attached in the constructor is detached, so the settings, the
                    // main page and the hub no longer hold references to this instance.
                    _starSettings.DesignerModeChanged -= _starSettings_DesignerModeChanged;
                    _starSettings.DeveloperOwnsProjectChanged -= _starSettings_DeveloperOwnsProjectChanged;
                    _starMainPage.ActPageChanged -= _starMainPage_ActPageChanged;
                    DashboardEvents.ObjectsRemoved -= _dashboardEvents_ObjectsRemoved;
                    DashboardEvents.PageChanged -= _dashboardEvents_PageChanged;
                    DashboardEvents.ObjectsCreated -= _dashboardEvents_ObjectsCreated;
                    DashboardEvents.PageContentChanged -= _dashboardEvents_PageContentChanged;
                    _starMainPage.PageContentChanged -= _starMainPage_ActPageContentChanged;

                    // The commands and tab view models listed here are disposed along with this
                    // view model.
                    DeleteSelectedObjectsCommand.Dispose();
                    CopySelectedObjectsCommand.Dispose();
                    PasteObjectsCommand.Dispose();
                    CutSelectedObjectsCommand.Dispose();

                    InsertActionCommand.Dispose();
                    InsertObjectCommand.Dispose();

                    ProjectTabViewModel.Dispose();
                    PagesTabViewModel.Dispose();
                    ObjectsTabViewModel.Dispose();
                    ObjectPropertiesTabViewModel.Dispose();
                    ActionsTabViewModel.Dispose();
                    ExtendedProjectTabViewModel.Dispose();
                    ExtendedPagesTabViewModel.Dispose();
                    ExtendedObjectTabViewModel.Dispose();
                    TemplateFormatsTabViewModel.Dispose();
                }
                rtDisposed = true;
            }
        }
        #endregion
    }
}
