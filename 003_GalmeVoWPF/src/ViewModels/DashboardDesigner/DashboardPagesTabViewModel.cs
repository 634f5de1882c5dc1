/*
 * Backs the pages tab of the dashboard designer. It exposes the active page's name, alias,
 * start-page flag, script and PDF options, and its row/column grid layout as bindable properties,
 * and it creates, copies, imports, renames and removes pages. The page properties read and write
 * through starMainPage.ActPage and its PresPage, then call SetProjectChanged to flag the project
 * as unsaved. Every page switch goes through the CurrentPage setter. When collaboration is on,
 * that setter first settles unsaved changes and page check-outs, then loads the page via
 * CurrenPageNoCollaboration. Grid editing keeps ListOfRows/ListOfCols, the selected definition and
 * the mode flags in step, redrawing lines and object positions; the PageChanged event triggers a
 * full refresh until Dispose detaches it.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.Wiring;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Functions;
using CalvoVia.Project;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;
using Microsoft.Win32;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Commands;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public class DashboardPagesTabViewModel : ADashboardDesignerViewModelBase
    {
        #region Fields


        /// <summary>
        /// The mainPage constructor argument, cast to StarMainPage. Most members work through it,
        /// and a few through the base class's _starMainPage.
        /// </summary>
        public readonly StarMainPage starMainPage;

        /// <summary>
        /// Backing field for PagesCount, reassigned after pages are added or removed.
        /// </summary>
        int pagesCount;

        public ComboBoxAdv cbPageNames;

        /// <summary>
        /// True only while the Cancel branch of the CurrentPage setter re-raises CurrentPage to
        /// push the page selector back. While it is set, CurrentPage assignments on the
        /// collaboration path skip the save and check-out handling.
        /// </summary>
        public bool resetPageNameSelection = false;

        /// <summary>
        /// Enable state of the grid definition buttons. Deleting is allowed only when the last of
        /// several definitions is selected. Adding is allowed while fewer than 15 exist.
        /// </summary>
        bool canDelLastCol = false;
        bool canDelLastRow = false;
        bool canAddNewCol = false;
        bool canAddNewRow = false;
        /// <summary>
        /// True only around the PageNames notification inside CreatePage. A CurrentPage assignment
        /// arriving then, with collaboration active, offers only Yes/No and does not check out the
        /// target page.
        /// </summary>
        bool inAddNewPage = false;
        /// <summary>
        /// True while RemovePage picks the follow-up page. With collaboration active, CurrentPage
        /// then takes its remove branch instead of the save prompt.
        /// </summary>
        bool inRemovePage = false;
        string isActivText;


        bool canSetStarPage;

        bool canEnableGridMode;

        bool useGridMode;

        bool canShowHistory;

        /// <summary>
        /// The row flags mirror the selected row's Height: -2 for auto, -1 for star, a positive
        /// value for pixels. SelectedRowDef turns the matching one on. The column flags do the same
        /// for Width.
        /// </summary>
        bool isRowAuto;

        bool isRowStar;

        bool isRowPixel;

        bool isColAuto;

        bool isColStar;

        bool isColPixel;


        /// <summary>
        /// The column definition currently edited by ColWidth and MinColWidth; it changes through
        /// SelectedColDef or SelectedColIndex.
        /// </summary>
        private GridColDefinition selectedColDef;

        private GridRowDefinition selectedRowDef;

        /// <summary>
        /// Index into ListOfRows. -1 is accepted and means no row is selected.
        /// </summary>
        int selectedRowIndex;

        int selectedColIndex;

        /// <summary>
        /// Holds the active page's real name while the Cancel branch of CurrentPage briefly
        /// overwrites it, so it can be restored.
        /// </summary>
        string lastPageName = "";

        /// <summary>
        /// Subscribed to in the constructor and unsubscribed in Dispose.
        /// </summary>
        readonly GalmeVo.WPF.Helpers.DashboardDesignerEvents _dashboardEvents;
        /// <summary>
        /// Told whether objects are positioned absolutely or by grid cell whenever grid mode is
        /// set.
        /// </summary>
        readonly DashboardObjectPropertiesTabViewModel _objectPropertiesTabViewModel;
        IUnityContainer _container;
        readonly VelnoNia.IResourcesService _resourcesService;
        readonly IDispatcherHelper _dispatcher;
        readonly IDialogService _dialogService;
        /// <summary>
        /// Receives InsertHistory before grid edits, InitPageObjects after object placement and
        /// CanRunFromStartPage after a start page change.
        /// </summary>
        readonly DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;

        /// <summary>
        /// Source page whose objects CreatePage clones into the new page. Null means the new page
        /// starts empty.
        /// </summary>
        PresPageS copyPage2;

        bool _disposedValue;


        /// <summary>
        /// Characters that CleanProjectName strips from a page name before validation. For example,
        /// "Sales (EU)/2" becomes "SalesEU2".
        /// </summary>
        readonly string[] _restrictedCharacters = { " ", "?", "*", "|", "<", ">", "§", "$", "%", "&", "#", "~", @"\", "µ", "@", "€", ":", "/", "-", "(", ")" };

        #endregion

        #region Properties

        /// <summary>
        /// Raises change notification on every assignment, even when the count is unchanged.
        /// </summary>
        public int PagesCount
        {
            get { return pagesCount; }
            set
            {
                pagesCount = value;
                OnPropertyChanged(nameof(PagesCount));
            }
        }

        /// <summary>
        /// The project's page names, sorted with the default string comparer. The view re-reads
        /// this list whenever PageNames is raised after an add, remove or rename.
        /// </summary>
        public IEnumerable<string> PageNames
        {
            get
            {
                return _starMainPage.PresProject.PageNames.OrderBy(x => x);
            }
        }

        /// <summary>
        /// This flag and the three after it raise notification only on a real change.
        /// SelectedColIndex, SelectedRowIndex and the add and delete methods recompute them.
        /// </summary>
        public bool CanDelLastCol
        {
            get => canDelLastCol;
            set
            {
                if (canDelLastCol != value)
                {
                    canDelLastCol = value;
                    OnPropertyChanged(nameof(CanDelLastCol));
                }
            }
        }

        public bool CanDelLastRow
        {
            get => canDelLastRow;
            set
            {
                if (canDelLastRow != value)
                {
                    canDelLastRow = value;
                    OnPropertyChanged(nameof(CanDelLastRow));
                }
            }
        }

        public bool CanAddNewCol
        {
            get => canAddNewCol;
            set
            {
                if (canAddNewCol != value)
                {
                    canAddNewCol = value;
                    OnPropertyChanged(nameof(CanAddNewCol));
                }
            }
        }

        public bool CanAddNewRow
        {
            get => canAddNewRow;
            set
            {
                if (canAddNewRow != value)
                {
                    canAddNewRow = value;
                    OnPropertyChanged(nameof(CanAddNewRow));
                }
            }
        }

        /// <summary>
        /// Loads a page by name without collaboration handling. GetPageOkFromNameLoad is run
        /// synchronously. If it succeeds, SetPageAsync switches pages and its continuation raises
        /// PageChangedNotifications(true). If the page cannot be loaded, the user is offered to
        /// remove it. Either way another page is then chosen by assigning CurrentPage, which
        /// re-enters this method for that page.
        /// </summary>
        void CurrenPageNoCollaboration(string value)
        {
            if (AsyncHelpers.RunSync(() => _starMainPage.GetPageOkFromNameLoad(value)))
            {
                // The continuation may run off the UI thread, so the notifications are routed
                // through _dispatcher.Run.
                _starMainPage.SetPageAsync(value, EPageCaller.dashboardPagesTabViewModel).ContinueWith((result) => {_dispatcher.Run(() => { PageChangedNotifications(true); }); });
            }
            else
            {
                var message = String.Format(ResourceExtensions.GetLocalized("PageNotFound"), value) + ". " + ResourceExtensions.GetLocalized("AskRemovePage");
                var dialogResponse = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.YesNo, 
                    IsOkButtonDefault = false, DialogIcon = DialogIcon.WARN, CanDownSize = false, CanMaximize = false, Width = 500, Height = 200 }).ConfigureAwait(true);
                // Blocks until the user answers the removal question.
                if (dialogResponse.GetAwaiter().GetResult() == DialogResult.Yes)
                {
                    var page = _starMainPage.GetPageFromNameNoLoad(value);

                    // Only a found, non-layout page is removed. For the layout page or an unknown
                    // name nothing is changed and no other page is selected.
                    if (page != null && page != starMainPage.LayoutPage)
                    {
                        // The StarPage leaves starMainPage. Its PresPage is replaced by an empty
                        // one flagged MarkedForDelete, so none of the unloadable content is kept.
                        starMainPage.Remove(page as StarPage);
                        page.PresPage = new PresPageS();
                        page.PresPage.MarkedForDelete = true;
                        var findPageCont = starMainPage.PresProject.PageContentFromPageName(value);
                        // The PageContent is flagged for deletion, PageNames refreshed and the
                        // project marked changed only when the project has a matching PageContent.
                        if (findPageCont != null)
                        {
                            findPageCont.MarkedForDelete = true;
                            OnPropertyChanged("PageNames");
                            SetProjectChanged();
                        }

                        // Selects the first project page name not containing "Layout"
                        // (case-sensitive) and returns. If every name contains it, nothing is
                        // selected. With one page or none left, the first remaining page is used.
                        if (starMainPage.Count > 1)
                        {
                            foreach (var item in starMainPage.PresProject.PageNames)
                            {
                                if (!item.Contains("Layout"))
                                {
                                    CurrentPage = item;
                                    return;
                                }
                            }
                        }
                        else
                            CurrentPage = starMainPage[0].PresPage.PageName.Text;
                    }
                }
                else
                {
                    // On No, the missing page stays in the project and the user is moved to the
                    // first non-layout name other than value. If there is none, starMainPage[0]'s
                    // name is used.
                    var newPageName = "";

                    if (starMainPage.Count > 1)
                    {
                        foreach (var item in starMainPage.PresProject.PageNames)
                        {
                            if (!item.Contains("Layout") && item != value)
                            {
                                newPageName = item;
                                break;
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(newPageName))
                    {
                        newPageName = starMainPage[0].PresPage.PageName.Text;
                    }
                    // Re-enters the CurrentPage setter. If this page also fails to load, the same
                    // prompt repeats for it.
                    CurrentPage = newPageName;
                }
            }
        }
        
        /// <summary>
        /// The getter reads the active page's name. The setter is the single entry point for
        /// switching pages. Without collaboration (off in the general settings or not allowed by
        /// the project), it goes straight to CurrenPageNoCollaboration. With collaboration, it
        /// first resolves unsaved collaboration changes and moves the check-out from the current
        /// page to the target. A null value does nothing while no removal is in progress.
        /// </summary>
        public string CurrentPage
        {
            get
            {
                return this._starMainPage.ActPage.PageName.Text;
            }
            set
            {
                if (value != null)
                {
                    if (!DashboardDesignerHelper.CollaborationIsEnabledInGenSettings() || !_starMainPage.PresProject.AllowProjectCollaboration)
                    {
                        CurrenPageNoCollaboration(value);
                        return;
                    }
                }

                // Skipped while the selector is being reset after Cancel, or while RemovePage is
                // choosing a follow-up page.
                if (value != null && !resetPageNameSelection && !inRemovePage)
                {
                    resetPageNameSelection = false;
                    lastPageName = "";
                    // A prompt appears only when the active page has collaboration changes and a
                    // different page is requested. Reselecting the same page goes to the else
                    // branch, which releases and then re-takes the same check-out.
                    if (_starMainPage.ActPage.PresPage.ChangedForCollaboration && !_starMainPage.ActPage.PageName.Text.Equals(value))
                    {
                        // Inside CreatePage only Yes/No is offered, and the target is not checked
                        // out here. CreatePage calls CheckOutPage for the new page itself after
                        // the notification.
                        if (inAddNewPage)
                        {
                            var dialogResponse = _dialogService.ShowDialogWithResultAsync(new DialogPar
                            {
                                Content = "Do you want to save the changes of the project?",
                                IsLocalized = false, DialogType = DialogType.YesNo, DialogIcon = DialogIcon.WARN, CanResize = false, CanMaximize = false,
                                Width = 500
                            }).ConfigureAwait(true);
                            var result = dialogResponse.GetAwaiter().GetResult();
                            if (result == DialogResult.Yes)
                            {
                                // The save is issued before the current page's check-out is
                                // released.
                                _dispatcher.Run(() => DashboardDesignerHelper.Save(false, true));
                                _dispatcher.Run(() => DashboardDesignerHelper.ClearCheckOutPage(_starMainPage.ActPage.PresPage.PageName.Text));
                            }
                            else if (result == DialogResult.No)
                            {
                                // No discards the edits. The global dirty flags are cleared and
                                // the page objects' change flags reset, and the page switch below
                                // then leaves the discarded state behind.
                                DashboardDesignerHelper.Changed = false;
                                DashboardDesignerHelper.ChangedForCollaboration = false;
                                WpfContainerManager.Container.Resolve<IStarMainPage>().ResetObjectChanged();
                            }


                        }
                        else
                        {
                            DashboardDesignerHelper.CheckIfKilled();

                            var dialogResponse = _dialogService.ShowDialogWithResultAsync(new DialogPar
                            {
                                Content = "Do you want to save the changes of the project?",
                                IsLocalized = false, DialogType = DialogType.YesNoCancel, DialogIcon = DialogIcon.WARN, CanResize = false, CanMaximize = false,
                                Width = 500
                            }).ConfigureAwait(true);
                            var result = dialogResponse.GetAwaiter().GetResult();
                            if (result == DialogResult.Yes)
                            {
                                // Yes runs three steps in this order: save, release the current
                                // page, then check out the target.
                                _dispatcher.Run(() => DashboardDesignerHelper.Save(false, true));
                                _dispatcher.Run(() => DashboardDesignerHelper.ClearCheckOutPage(_starMainPage.ActPage.PresPage.PageName.Text));
                                _dispatcher.Run(() => DashboardDesignerHelper.CheckOutPage(value));
                            }
                            else if (result == DialogResult.No)
                            {
                                DashboardDesignerHelper.Changed = false;
                                DashboardDesignerHelper.ChangedForCollaboration = false;
                                WpfContainerManager.Container.Resolve<IStarMainPage>().ResetObjectChanged();
                            }
                            else
                            {
                                // Cancel keeps the current page. Its name is briefly replaced by
                                // the requested one and CurrentPage raised, then restored and
                                // raised again. This pushes the selector, which already shows the
                                // requested name, back to the old page. resetPageNameSelection
                                // makes the setter ignore assignments those notifications may
                                // cause.
                                resetPageNameSelection = true;
                                lastPageName = _starMainPage.ActPage.PageName.Text;
                                OnPropertyChanged("PageNames");
                                _starMainPage.ActPage.PageName.Text = value;
                                OnPropertyChanged("CurrentPage");
                                _starMainPage.ActPage.PageName.Text = lastPageName;
                                OnPropertyChanged("CurrentPage");
                                resetPageNameSelection = false;
                                lastPageName = "";
                                return;
                            }
                        }
                    }
                    else
                    {
                        // No pending collaboration changes: the current page is released and the
                        // target checked out. While a page is being added, the target's check-out
                        // is left to CreatePage.
                        _dispatcher.Run(() => DashboardDesignerHelper.ClearCheckOutPage(_starMainPage.ActPage.PresPage.PageName.Text));
                        if (!inAddNewPage)
                        {
                            _dispatcher.Run(() => DashboardDesignerHelper.CheckOutPage(value));
                        }
                    }
                    // After the collaboration steps, loading works as it does without
                    // collaboration. It also runs after No, so the discarded changes are not
                    // carried over.
                    CurrenPageNoCollaboration(value);
                }
                else
                {
                    // Remove branch: only names without "Layout" are taken. The target is checked
                    // out, the active page's two name fields are set to it, and CurrentPage is
                    // raised for the selector. This branch does not load a page.
                    if (inRemovePage && !value.Contains("Layout"))
                    {
                        if (CurrentPage != value)
                        {
                            _dispatcher.Run(() => DashboardDesignerHelper.CheckOutPage(value));
                            _starMainPage.ActPage.PageName.Text = value;
                            _starMainPage.ActPage.PresPage.PageName.Text = value;
                        }
                        OnPropertyChanged("CurrentPage");
                    }
                }
            }
        }

        public System.Windows.Controls.ComboBox CurrentPageCombobox { get; set; }


        /// <summary>
        /// Returns false only when the user cancels the save prompt for a changed active page. Yes
        /// saves and releases the current check-out. No clears DashboardDesignerHelper.Changed and
        /// the object change flags. Without changes, the check-out moves from the current page to
        /// value. It tests PresPage.Changed rather than ChangedForCollaboration and leaves
        /// ChangedForCollaboration as it is.
        /// </summary>
        bool AllowChangePage(string value)
        {
            if (_starMainPage.ActPage.PresPage.Changed)
            {
                var dialogResponse = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = "Do you want to save the changes of the project?", IsLocalized = false,
                    DialogType = DialogType.YesNoCancel, DialogIcon = DialogIcon.WARN, CanResize = false, CanMaximize = false, Width = 500
                }).ConfigureAwait(true);
                var result = dialogResponse.GetAwaiter().GetResult();
                if (result == DialogResult.Yes)
                {
                    _dispatcher.Run(() => DashboardDesignerHelper.Save(false, true));
                    _dispatcher.Run(() => DashboardDesignerHelper.ClearCheckOutPage(_starMainPage.ActPage.PresPage.PageName.Text));
                }
                else if (result == DialogResult.No)
                {
                    DashboardDesignerHelper.Changed = false;
                    WpfContainerManager.Container.Resolve<IStarMainPage>().ResetObjectChanged();
                }
                else
                    return false;
            }
            else
            { 
                _dispatcher.Run(() => DashboardDesignerHelper.ClearCheckOutPage(_starMainPage.ActPage.PresPage.PageName.Text));
                _dispatcher.Run(() => DashboardDesignerHelper.CheckOutPage(value));
            }
            return true;
        }



        /// <summary>
        /// Red when the page's script is deactivated, green otherwise. It has no notification of
        /// its own; the IsActivText setter announces it, and both are assigned together.
        /// </summary>
        public Brush IsActivColor { get; set; }

        public string IsActivText { get => isActivText; 
            set
            {
                if(isActivText != value)
                {
                    isActivText = value;
                    OnPropertyChanged("IsActivText");
                    OnPropertyChanged("IsActivColor");
                }
            }
        }

        /// <summary>
        /// The getter returns the active page's name. The setter cleans the input with
        /// CleanProjectName and validates it. It renames the page everywhere its name is held only
        /// after the user confirms the script warning. A failed check shows a dialog without
        /// waiting for it and leaves the name unchanged.
        /// </summary>
        public string PageName
        {
            get
            {
                return starMainPage.ActPage.PageName.Text;
            }
            set
            {
                var newPageName = CleanProjectName(value);

                // A layout page must keep a name that StarPageHelper.IsLayoutPage accepts, and it
                // skips the first-letter check. Other pages must start with a letter A–Z.
                if(BelveRio.Helpers.StarPageHelper.IsLayoutPage(starMainPage.ActPage.PageName.Text))
                {
                    if (!BelveRio.Helpers.StarPageHelper.IsLayoutPage(newPageName))
                    {
                        var message = string.Format(ResourceExtensions.GetLocalized("InvalidTemplatePageName"), newPageName, starMainPage.ActPage.PageName.Text);
                        var task = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.OK, CanMaximize = false, CanResize = false, DialogIcon = DialogIcon.STOP });
                        return;
                    }
                }
                else if (!IsPageNameValid(newPageName))
                {
                    var task = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("InvalidPageName"), DialogType = DialogType.OK, CanMaximize = false, CanResize = false, DialogIcon = DialogIcon.STOP });
                    return;
                }

                // The duplicate check ignores case and skips the current page's own name. Changing
                // only the casing, for example "sales" to "Sales", therefore passes.
                if (starMainPage.PresProject.PageNames.Any(x => x != null && x.ToUpper() == newPageName.ToUpper() && x.ToUpper() != starMainPage.ActPage.PageName.Text.ToUpper()))
                {
                    var task = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("InvalidPageName"), DialogType = DialogType.OK, CanMaximize = false, CanResize = false, DialogIcon = DialogIcon.STOP });
                    return;
                }

                // If the cleaned name equals the current one, nothing happens. For example, typing
                // "My Page" for page "MyPage" ends here silently.
                if (newPageName != starMainPage.ActPage.PageName.Text)
                {
                    var task = _dialogService.ShowDialogWithResultAsync(new DialogPar
                    {
                        Content = ResourceExtensions.GetLocalized("PageNameChangeVBScripsWarning"),
                        DialogType = DialogType.YesNo,
                        CanMaximize = false,
                        CanResize = false

                    }).ContinueWith(dialogResult =>
                    {
                        // The rename runs in the dialog's continuation and is marshalled with
                        // _dispatcher.Run because it changes bound state.
                        if (dialogResult.Result == DialogResult.Yes)
                        {
                            _dispatcher.Run(() =>
                            {
                                // The old name is captured first. It is used to find the
                                // PageContent, is stored as TextOld, and is compared with the
                                // start page.
                                var oldName = starMainPage.ActPage.PageName.Text;
                            starMainPage.ActPage.PageName.Text = newPageName;
                                starMainPage.ActPage.PresPage.PageName.Text = newPageName;

                                // The PageContent lookup ignores case; a missing entry is skipped.
                                var currentPageContent = starMainPage.PresProject.PageContents.Where(x => x.PageName.ToUpper() == oldName.ToUpper()).FirstOrDefault();
                                if (currentPageContent != null)
                                    currentPageContent.PageName = newPageName;

                                // Finds the StarPage again by its new name and flags it changed
                                // and MarkedForUpdate, keeping the previous name in TextOld.
                                var currentPage = starMainPage.Where(x => x.PageName.Text.ToUpper() == newPageName.ToUpper()).FirstOrDefault();
                                if (currentPage != null)
                                {
                                    currentPage.PresPage.SetChanged();
                                    currentPage.PresPage.PageName.TextOld = oldName;
                                    currentPage.PresPage.MarkedForUpdate = true;
                                }
                            if(starMainPage.PresProject.StartPage == oldName)
                            {
                                starMainPage.PresProject.StartPage = newPageName;
                            }

                            OnPropertyChanged("PageName");
                            OnPropertyChanged("PageNames");
                            // Assigning CurrentPage loads the page under its new name and raises
                            // the page notifications.
                            CurrentPage = newPageName;
                            SetProjectChanged();
                            });
                        }
                    });
                }
            }
        }

        /// <summary>
        /// The getter tolerates a missing PresPage or PageName. The setter ignores null and empty
        /// input and replaces ':' with '_', because favorites are colon-separated text that
        /// RenameAliasInFavorites splits on ':'. The alias is applied only after the user confirms
        /// the favorites warning.
        /// </summary>
        public string PageAlias
        {
            get
            {
                return starMainPage.ActPage.PresPage?.PageName?.Alias;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var newAlias = value.Replace(':', '_');
                    if (newAlias != starMainPage.ActPage.PageName.Alias)
                    {
                        _dialogService.ShowDialogWithResultAsync(new DialogPar
                        {
                            Content = "Changing page alias will make existing favorites unusable. Do you really want to change the alias?",
                            DialogType = DialogType.YesNo,
                            CanMaximize = false,
                            CanResize = false,
                            DialogIcon = DialogIcon.WARN
                        }).ContinueWith(dialogResult =>
                        {
                            if (dialogResult.Result == DialogResult.Yes)
                            {
                                _dispatcher.Run(() =>
                                {
                                    // The alias is written to ActPage, the project's PageContent
                                    // (if found) and PresPage, so all three agree.
                                    starMainPage.ActPage.PageName.Alias = newAlias;
                                    var currentPageContent = GetCurrentPageContent();
                                    if (currentPageContent != null)
                                        currentPageContent.PageAlias = newAlias;
                                    starMainPage.ActPage.PresPage.PageName.Alias = starMainPage.ActPage.PageName.Alias;

                                    OnPropertyChanged("PageAlias");
                                    SetProjectChanged();
                                });
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The getter compares the project's StartPage name with the active page's name. The setter
        /// does not read the assigned value: any assignment makes the active page the start page,
        /// unless it is the layout page. The flag can only move to another page, never be cleared.
        /// </summary>
        public bool IsStartPage
        {
            get
            {
                return starMainPage.PresProject.StartPage == starMainPage.ActPage.PageName.Text;
            }
            set
            {
                if (starMainPage.ActPage == starMainPage.LayoutPage)
                {
                    var task = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = "Layoutpage can not be defined as start page!", DialogType = DialogType.OK, CanMaximize = false, CanResize = false, DialogIcon = DialogIcon.STOP });
                    return;
                }

                if (starMainPage.PresProject.StartPage != starMainPage.ActPage.PageName.Text)
                {
                    starMainPage.PresProject.StartPage = starMainPage.ActPage.PageName.Text;
                    // Both the project's StartPage name and the StarPage reference are updated,
                    // because GoToStartPageCommand tests the reference.
                    starMainPage.StartPage = (StarPage)starMainPage.ActPage;
                    OnPropertyChanged("IsStartPage");
                    SetProjectChanged();
                    _dashboardDesignerMenuViewModel.CanRunFromStartPage = false;
                }
            }
        }

        /// <summary>
        /// False for pages whose name contains LAYOUT in any casing. It is set in the constructor
        /// and on each PageChanged.
        /// </summary>
        public bool CanSetStarPage { get => canSetStarPage;
            set
            {
                canSetStarPage = value;
                OnPropertyChanged("CanSetStarPage");
            }
        }

        /// <summary>
        /// Currently it is only possible to enable grid mode if there one or no PageObject
        /// </summary>
        public bool CanEnableGridMode
        {
            get => canEnableGridMode;
            set
            {
                if (canEnableGridMode != value)
                {
                    canEnableGridMode = value;
                    OnPropertyChanged(nameof(CanEnableGridMode));
                }
            }
        }

        /// <summary>
        /// Turns grid layout on or off for the active page. Turning it on ensures a grid exists,
        /// rebuilds the row and column lists and selections, and in developer mode resizes and
        /// redraws. It then places the objects in their cells and updates the add limits. Turning
        /// it off removes the drawn grid lines but keeps the page's GridInfo. Either way the object
        /// properties tab and all grid bindings are refreshed.
        /// </summary>
        public bool UseGridMode
        {
            get => useGridMode;
            set
            {
                // Only a real change of UseGridInfo marks the designer dirty. Reassigning the same
                // value, as the constructor and the PageChanged handler do, still rebuilds
                // everything below without flagging a change.
                if(starMainPage.ActPage.PresPage.UseGridInfo != value)
                {
                    DashboardDesignerHelper.Changed = true;
                }
                useGridMode = value;
                starMainPage.ActPage.PresPage.UseGridInfo = value;
                if(starMainPage.ActPage.PresPage.UseGridInfo)
                {
                    //add one row and one column as default if is new
                    if(starMainPage.ActPage.PresPage.GridInfo == null)
                    {
                        // The defaults are one 30-pixel row and one 80-pixel column, the same
                        // sizes the add methods and IsRowPixel/IsColPixel use. Every page object
                        // then gets a default cell.
                        starMainPage.ActPage.PresPage.GridInfo = new GridInfo
                        {
                            GridRowDefinitions = new List<GridRowDefinition>(),
                            GridColDefinitions = new List<GridColDefinition>(),
                        };
                        starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Add(new GridRowDefinition { Height = 30 });
                        starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Add(new GridColDefinition { Width = 80 });

                        FillPresObjWithGridInfos();
                    }

                    //populate grid definitions
                    var rowIndex = 1;
                    // Rows are listed as Row1, Row2, … in definition order. Each SimpleValue keeps
                    // the definition itself, which SelectedRowIndex reads back.
                    ListOfRows = null;
                    ListOfRows = new List<SimpleValue>();
                    foreach (var item in starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions)
                    {
                        ListOfRows.Add(new SimpleValue { Name = $"Row{rowIndex++}", Object = item });
                    }

                    // Indexing [0] needs at least one row definition. CanDelLastRow never allows
                    // deleting the first one.
                    SelectedRowDef = starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[0];

                    var colIndex = 1;
                    ListOfCols = null;
                    ListOfCols = new List<SimpleValue>();

                    foreach (var item in starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions)
                    {
                        ListOfCols.Add(new SimpleValue { Name = $"Col{colIndex++}", Object = item });
                    }

                    SelectedColDef = starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[0];

                    // Only in developer mode are the grid and canvas sized to the surrounding
                    // ScrollViewer, objects rebuilt and lines drawn. The canvas gets 160 pixels of
                    // extra height, so an 800×600 viewer gives an 800×600 grid and an 800×760
                    // canvas.
                    if (_starSettings.DesignerMode == EDesignerMode.Developer)
                    {
                        if (starMainPage.Grid.Parent is System.Windows.Controls.ScrollViewer scrollViewer)
                        {
                            starMainPage.Grid.Width = scrollViewer.ActualWidth;
                            starMainPage.Grid.Height = scrollViewer.ActualHeight;
                            starMainPage.Canvas.Width = scrollViewer.ActualWidth;
                            starMainPage.Canvas.Height = scrollViewer.ActualHeight + 160;
                        }

                        ((StarMainPage)_starMainPage).BuildPage.AddPageObjects();
                        DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);
                    }

                    // The labels show the localized word and the count, for example "Rows (3)".
                    LbRowsText = $"{ResourceExtensions.GetLocalized("Rows")} ({ListOfRows.Count})";
                    LbColsText = $"{ResourceExtensions.GetLocalized("Cols")} ({ListOfCols.Count})";

                    // Runs again so that objects lacking GridInfo get a default cell before
                    // RefreshObjectWrapper indexes their Row and Column.
                    FillPresObjWithGridInfos();
                    RefreshObjectWrapper();

                    // 15 is the cap for rows and for columns. AddRowDefinition and
                    // AddColDefinition switch adding off when it is reached.
                    CanAddNewCol = ListOfCols.Count < 15;
                    CanAddNewRow = ListOfRows.Count < 15;

                }
                else
                {
                    //remove grid definitions if they are there
                    DashboardDesignerHelper.RemoveGridLines(starMainPage);
                }
                // The object properties tab switches between absolute positions and grid cells to
                // match.
                _objectPropertiesTabViewModel.IsDirectPosition = !_starMainPage.ActPage.PresPage.UseGridInfo;
                _objectPropertiesTabViewModel.IsGridInfoPosition = _starMainPage.ActPage.PresPage.UseGridInfo;
                // Both indexes return to the first definition, matching
                // SelectedRowDef/SelectedColDef chosen above. Their setters act only when an index
                // was not already 0.
                SelectedRowIndex = SelectedColIndex = 0;
                OnPropertyChanged("UseGridMode");
                OnPropertyChanged("RowHeight");
                OnPropertyChanged("ListOfRows");
                OnPropertyChanged("ColWidth");
                OnPropertyChanged("SelectedColDef");
                OnPropertyChanged("SelectedRowIndex");
                OnPropertyChanged("SelectedColIndex");
                OnPropertyChanged("ListOfCols");
                OnPropertyChanged("LbRowsText");
                OnPropertyChanged("LbColsText");
            }
        }

        /// <summary>
        /// The page option properties from here on read with ?. and fall back to a default (false,
        /// 100 or 20) when the active page has no PresPage. Their setters need a PresPage. Each
        /// changes it only on a real change, then notifies and marks the project changed.
        /// </summary>
        public bool PreloadOnStart
        {
            get { return starMainPage.ActPage.PresPage?.PreLoadOnStart ?? false; }
            set
            {
                if(starMainPage.ActPage.PresPage.PreLoadOnStart != value)
                {
                    starMainPage.ActPage.PresPage.PreLoadOnStart = value;
                    OnPropertyChanged("PreloadOnStart");
                    SetProjectChanged();
                }
            }
        }

        public bool DeferActivatedScripts
        {
            get {
                return starMainPage.ActPage.PresPage?.DeferPageActivatedAfterBuildObjects ?? false;
            }
            set
            {
                if(starMainPage.ActPage.PresPage.DeferPageActivatedAfterBuildObjects != value)
                {
                    starMainPage.ActPage.PresPage.DeferPageActivatedAfterBuildObjects = value;
                    OnPropertyChanged("DeferActivatedScripts");
                    SetProjectChanged();
                }
            }
        }

        public bool SeparateScripts
        {
            get { return starMainPage.ActPage.PresPage?.SeparateServerAndClientScript ?? false; }
            set
            {
                if(starMainPage.ActPage.PresPage.SeparateServerAndClientScript != value)
                {
                    starMainPage.ActPage.PresPage.SeparateServerAndClientScript = value;
                    OnPropertyChanged("SeparateScripts");
                    SetProjectChanged();

                }
            }
        }

        public bool SeparateScriptsAfterObjects
        {
            get { return starMainPage.ActPage.PresPage?.SeparateServerAndClientScriptAfterObjects ?? false; }
            set
            {
                if(starMainPage.ActPage.PresPage.SeparateServerAndClientScriptAfterObjects != value)
                {
                    starMainPage.ActPage.PresPage.SeparateServerAndClientScriptAfterObjects = value;
                    OnPropertyChanged("SeparateScriptsAfterObjects");
                    SetProjectChanged();

                }
            }
        }

        public bool DeferObjectScripts
        {
            get => starMainPage.ActPage.PresPage?.ObjectScriptsNeedFilledStarDatasetsOnPageInit ?? false;
            set
            {
                if(starMainPage.ActPage.PresPage.ObjectScriptsNeedFilledStarDatasetsOnPageInit != value)
                {
                    starMainPage.ActPage.PresPage.ObjectScriptsNeedFilledStarDatasetsOnPageInit = value;
                    OnPropertyChanged("DeferObjectScripts");
                    SetProjectChanged();
                }
            }
        }

        public bool VBScriptsAtEnd
        {
            get => starMainPage.ActPage.PresPage?.ExecuteVBScriptsAtEnd ?? false;
            set
            {
                if (starMainPage.ActPage.PresPage.ExecuteVBScriptsAtEnd != value)
                {
                    starMainPage.ActPage.PresPage.ExecuteVBScriptsAtEnd = value;
                    OnPropertyChanged("VBScriptsAtEnd");
                    SetProjectChanged();
                }
            }
        }

        /// <summary>
        /// PercentZoomIn and MaxPages also call SetChanged on the page itself, which the script
        /// options above do not.
        /// </summary>
        public double PercentZoomIn
        {
            get => starMainPage.ActPage.PresPage?.PrintPdfZoomFactor ?? 100;
            set
            {
                if (starMainPage.ActPage.PresPage.PrintPdfZoomFactor != value)
                {
                    starMainPage.ActPage.PresPage.PrintPdfZoomFactor = value;
                    starMainPage.ActPage.PresPage.SetChanged();
                    OnPropertyChanged("PercentZoomIn");
                    SetProjectChanged();
                    SetProjectChanged();
                }
            }
        }

        public int MaxPages
        {
            get => starMainPage.ActPage.PresPage?.MaxPdfPages ?? 20;
            set
            {
                if (starMainPage.ActPage.PresPage.MaxPdfPages != value)
                {
                    starMainPage.ActPage.PresPage.MaxPdfPages = value;
                    starMainPage.ActPage.PresPage.SetChanged();
                    OnPropertyChanged("MaxPages");
                    SetProjectChanged();
                }
            }
        }

        public bool CanShowHistory
        {
            get
            {
                return canShowHistory;
            }
            set
            {
                if (canShowHistory != value)
                {
                    canShowHistory = value;
                    OnPropertyChanged(nameof(CanShowHistory));
                }
            }
        }

        /// <summary>
        /// Turning the flag on writes -2 into the selected row's Height. Turning it off leaves
        /// Height alone, and the other row flags are not reset here.
        /// </summary>
        public bool IsRowAuto
        {
            get => isRowAuto;
            set 
            { 
                if(isRowAuto != value)
                {
                    isRowAuto = value;
                    if (isRowAuto)
                    {
                        RowHeight = -2;
                        OnPropertyChanged("RowHeight");
                    }
                    OnPropertyChanged("IsRowAuto");
                }
            }
        }

        /// <summary>
        /// Turning the flag on writes -1, the star value, into the selected row's Height.
        /// </summary>
        public bool IsRowStar
        {
            get => isRowStar;
            set
            {
                if (isRowStar != value)
                {
                    isRowStar = value;
                    if(isRowStar)
                    {
                        RowHeight = -1;
                        OnPropertyChanged("RowHeight");
                    }
                    OnPropertyChanged("IsRowStar");
                }
            }
        }

        /// <summary>
        /// Switching to pixels replaces only a negative (auto or star) height, using the 30-pixel
        /// default. A positive height is kept, so -1 becomes 30 and 45 stays 45.
        /// </summary>
        public bool IsRowPixel
        {
            get => isRowPixel;
            set
            {
                if (isRowPixel != value)
                {
                    isRowPixel = value;
                    if (isRowPixel)
                    {
                        if(RowHeight != null && RowHeight < 0)
                        {
                            RowHeight = 30;
                            OnPropertyChanged("RowHeight");
                        }
                    }
                    OnPropertyChanged("IsRowPixel");
                }
            }
        }

        /// <summary>
        /// Turning the flag on writes -2 into the selected column's Width. Turning it off changes
        /// nothing.
        /// </summary>
        public bool IsColAuto
        {
            get => isColAuto;
            set
            {
                if (isColAuto != value)
                {
                    isColAuto = value;
                    if (isColAuto)
                    {
                        ColWidth = -2;
                        OnPropertyChanged("ColWidth");
                    }
                    OnPropertyChanged("IsColAuto");
                }
            }
        }

        /// <summary>
        /// Turning the flag on writes -1, the star value, into the selected column's Width.
        /// </summary>
        public bool IsColStar
        {
            get => isColStar;
            set
            {
                if (isColStar != value)
                {
                    isColStar = value;
                    if(isColStar)
                    {
                        ColWidth = -1;
                        OnPropertyChanged("ColWidth");
                    }
                    OnPropertyChanged("IsColStar");
                }
            }
        }

        /// <summary>
        /// Switching to pixels replaces only a negative width, using the 80-pixel default. A
        /// positive width is kept.
        /// </summary>
        public bool IsColPixel
        {
            get => isColPixel;
            set
            {
                if (isColPixel != value)
                {
                    isColPixel = value;
                    if (isColPixel)
                    {
                        if (ColWidth != null && ColWidth < 0)
                        {
                            ColWidth = 80;
                            OnPropertyChanged("ColWidth");
                        }
                    }
                    OnPropertyChanged("IsColPixel");
                }
            }
        }

        /// <summary>
        /// Localized label with a count, for example "Rows (3)". UseGridMode and the row add and
        /// delete methods write it.
        /// </summary>
        public string LbRowsText { get; set; }

        public string LbColsText { get; set; }

        /// <summary>
        /// Reads and writes the selected row's Height in the -2/-1/pixels encoding. The setter
        /// needs a selected row and a non-null value, since it reads value.Value. On a change it
        /// redraws the grid lines in developer mode, marks the designer changed and notifies.
        /// </summary>
        public double? RowHeight
        {
            get
            {
                return SelectedRowDef?.Height;
            }
            set
            {
                if(SelectedRowDef.Height != value.Value)
                {
                    SelectedRowDef.Height = value.Value;
                    if(ListOfRows != null && _starSettings.DesignerMode == EDesignerMode.Developer)
                    {
                        DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);
                    }
                    DashboardDesignerHelper.Changed = true;
                    OnPropertyChanged("RowHeight");
                }
            }
        }


        /// <summary>
        /// Edits MinHeight of the selected row, with the same non-null requirements as RowHeight
        /// and no redraw.
        /// </summary>
        public double? MinRowHeight
        {
            get
            {
                return SelectedRowDef?.MinHeight;
            }
            set
            {
                if (SelectedRowDef.MinHeight != value.Value)
                {
                    SelectedRowDef.MinHeight = value.Value;
                    DashboardDesignerHelper.Changed = true;
                    OnPropertyChanged("MinRowHeight");

                    OnPropertyChanged("IsColPixel");
                    OnPropertyChanged("IsColStar");
                    OnPropertyChanged("IsColAuto");
                }
            }
        }



        /// <summary>
        /// Reads and writes the selected column's Width, with the same requirements as RowHeight.
        /// After a change it also raises the three column mode flags.
        /// </summary>
        public double? ColWidth
        {
            get
            {
                return SelectedColDef?.Width;
            }
            set
            {
                if (SelectedColDef.Width != value.Value)
                {
                    SelectedColDef.Width = value.Value;
                    if (ListOfCols != null && _starSettings.DesignerMode == EDesignerMode.Developer)
                    {
                        DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);
                    }
                    DashboardDesignerHelper.Changed = true;
                    OnPropertyChanged("ColWidth");

                    OnPropertyChanged("IsColPixel");
                    OnPropertyChanged("IsColStar");
                    OnPropertyChanged("IsColAuto");
                }
            }
        }


        public double? MinColWidth
        {
            get
            {
                return SelectedColDef?.MinWidth;
            }
            set
            {
                if (SelectedColDef.MinWidth != value.Value)
                {
                    SelectedColDef.MinWidth = value.Value;
                    DashboardDesignerHelper.Changed = true;
                    OnPropertyChanged("MinColWidth");

                    OnPropertyChanged("IsColPixel");
                    OnPropertyChanged("IsColStar");
                    OnPropertyChanged("IsColAuto");
                }
            }
        }

        public RelayCommand AddRowDefinitionCommand { get; }

        public RelayCommand AddColDefinitionCommand { get; }

        public RelayCommand DelRowDefinitionCommand { get; }

        public RelayCommand DelColDefinitionCommand { get; }

        /// <summary>
        /// Selecting a different definition turns on the mode flag that matches its Width. A
        /// positive width selects pixel, -1 star and -2 auto; 0 matches none. value must not be
        /// null, because its Width is read.
        /// </summary>
        public GridColDefinition SelectedColDef
        {
            get => selectedColDef; 
            set
            {
                if(selectedColDef != value)
                {
                    selectedColDef = value;
                    // ColWidth already reads the new definition, so this assignment compares equal
                    // and changes nothing. The branches below read the stored width.
                    this.ColWidth = selectedColDef.Width;
                    if (ColWidth > 0)
                    {
                        IsColPixel = true;
                    }
                    else if (ColWidth == -1)
                    {
                        IsColStar = true;
                    }
                    else if (ColWidth == -2)
                    {
                        IsColAuto = true;
                    }
                }
            }
        }


        /// <summary>
        /// Mirrors SelectedColDef for rows. A Height of 120 turns IsRowPixel on, -1 IsRowStar and
        /// -2 IsRowAuto; value must not be null.
        /// </summary>
        public GridRowDefinition SelectedRowDef 
        { 
            get => selectedRowDef; 
            set
            {
                if(selectedRowDef != value)
                {
                    selectedRowDef = value;
                    this.RowHeight = selectedRowDef.Height;
                    if (RowHeight > 0)
                    {
                        IsRowPixel = true;
                    }
                    else if(RowHeight == -1)
                    {
                        IsRowStar = true;
                    }
                    else if(RowHeight == -2)
                    {
                        IsRowAuto = true;
                    }
                }
            }
        }

        /// <summary>
        /// Display list for the row selector. It is rebuilt as a new List after each change and
        /// announced with OnPropertyChanged. Entry i holds GridRowDefinitions[i].
        /// </summary>
        public List<SimpleValue> ListOfRows { get; set; }

        public List<SimpleValue> ListOfCols { get; set; }

        /// <summary>
        /// Pairs a display name such as Row2 or Col3 with the grid definition it stands for.
        /// </summary>
        public class SimpleValue
        {
            public string Name { get; set; }
            public object Object { get; set; }
        }

        /// <summary>
        /// A non-negative index selects ListOfRows[index] and raises every row-related property; -1
        /// skips that. CanDelLastRow is recomputed in both cases. It is true only when the last of
        /// at least two rows is selected: 3 rows at index 2 gives true, 1 row at index 0 gives
        /// false.
        /// </summary>
        public int SelectedRowIndex
        {
            get => selectedRowIndex;
            set 
            {
                if(selectedRowIndex != value) 
                {
                    selectedRowIndex = value; 
                    if (selectedRowIndex >= 0)
                    {
                        SelectedRowDef = ListOfRows[selectedRowIndex].Object as GridRowDefinition;
                        OnPropertyChanged("SelectedRowDef");
                        OnPropertyChanged("RowHeight");
                        OnPropertyChanged("IsRowPixel");
                        OnPropertyChanged("IsRowAuto");
                        OnPropertyChanged("IsRowStar");
                        OnPropertyChanged("MinRowHeight");
                        OnPropertyChanged("SelectedRowIndex");
                        OnPropertyChanged("SelectedRowIndex");
                    }
                    CanDelLastRow = selectedRowIndex != 0 && selectedRowIndex == ListOfRows.Count - 1;
                }
            }
        }

        /// <summary>
        /// Same rules for columns. With 4 columns, index 3 enables deletion and index 2 does not.
        /// </summary>
        public int SelectedColIndex
        {
            get => selectedColIndex;
            set 
            {
                if(selectedColIndex != value) 
                { 
                    selectedColIndex = value; 
                    if (selectedColIndex >= 0)
                    {
                        SelectedColDef = ListOfCols[selectedColIndex].Object as GridColDefinition;
                        OnPropertyChanged("SelectedColDef");
                        OnPropertyChanged("ColWidth");
                        OnPropertyChanged("IsColPixel");
                        OnPropertyChanged("IsColAuto");
                        OnPropertyChanged("IsColStar");
                        OnPropertyChanged("MinColWidth");
                        OnPropertyChanged("SelectedColIndex");
                        OnPropertyChanged("SelectedColIndex");
                    }
                    CanDelLastCol = selectedColIndex != 0 && selectedColIndex == ListOfCols.Count - 1;
                }
            }
        }

        /// <summary>
        /// Runs RefreshObjectWrapper to re-place all objects from their grid cells.
        /// </summary>
        public RelayCommand DoRefeshObjectWrapper { get; set; }

        public RelayCommand GoToLayoutCommand { get; }
        public RelayCommand GoToStartPageCommand { get; }
        public EditGlobalScriptCommand OpenGlobalScript { get; }
        public EditPageScriptCommand OpenPageScript { get; }
        public ExecutePageCommand ExecutePageCommand { get; }
        #endregion


        #region Constructor

        private System.Runtime.InteropServices.SafeHandle _safeHandle =
            new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Wires the view model to the shared main page and events and applies a pending page
        /// switch. It builds the commands, then initializes every flag from the active page. The
        /// dispatcher, dialog and resource services come from WpfContainerManager.Container;
        /// containerIn is only stored. The order matters: _dispatcher and _dialogService must exist
        /// before CurrentPage is assigned, and UseGridMode must run before the developer-mode block
        /// reads ListOfRows and ListOfCols.
        /// </summary>
        public DashboardPagesTabViewModel(IUnityContainer containerIn, IStarSettings starSettings, IStarMainPage mainPage,
            DashboardDesignerEvents dashboardEvents, DashboardObjectPropertiesTabViewModel  objectPropertiesTabViewModel,
            DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel)
            : base(starSettings, mainPage)
        {
            starMainPage = (StarMainPage)mainPage;
            _container = containerIn;
            _dashboardEvents = dashboardEvents;
            _dashboardEvents.PageChanged += _dashboardEvents_PageChanged;
            _objectPropertiesTabViewModel = objectPropertiesTabViewModel;
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;

            _dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            _resourcesService = WpfContainerManager.Container.Resolve<VelnoNia.IResourcesService>();

            // A page requested elsewhere through DashboardDesignerHelper.NewCurrentPageToSet is
            // switched to once, with the full CurrentPage logic, and the request is then cleared.
            if (!String.IsNullOrEmpty(DashboardDesignerHelper.NewCurrentPageToSet))
            {
                this.CurrentPage = DashboardDesignerHelper.NewCurrentPageToSet;
                DashboardDesignerHelper.NewCurrentPageToSet = null;
            }

            // Go-to-layout is enabled only when a layout page exists and is not active, and
            // go-to-start-page likewise. PageChangedNotifications refreshes both enable states.
            GoToLayoutCommand = new RelayCommand(() => { CurrentPage = starMainPage.LayoutPage.PageName.Text; },
                () => { return starMainPage.LayoutPage != null && starMainPage.ActPage != starMainPage.LayoutPage; });
            GoToStartPageCommand = new RelayCommand(() => { CurrentPage = starMainPage.PresProject.StartPage; },
                () => { return starMainPage.StartPage != null && starMainPage.ActPage != starMainPage.StartPage; });

            // The power-user result is read once here and passed to ExecutePageCommand.
            var powerUserResult = starMainPage.WcfConnector.IsPowerUser();
           
            this.ExecutePageCommand = new ExecutePageCommand(starMainPage, this, powerUserResult.Result, _dashboardEvents);

            OpenGlobalScript = new EditGlobalScriptCommand(starMainPage);
            OpenPageScript = new EditPageScriptCommand(starSettings, starMainPage, this);

            // True when the page has developer history entries; a null history counts as none.
            CanShowHistory = _starMainPage.ActPage.PresPage.DeveloperHistories?.Count > 0;
            CanSetStarPage = !_starMainPage.ActPage.PresPage.PageName.Text.ToUpper().Contains("LAYOUT");
            PagesCount = starMainPage.Count;

            AddRowDefinitionCommand = new RelayCommand(AddRowDefinition);
            AddColDefinitionCommand = new RelayCommand(AddColDefinition);
            DelRowDefinitionCommand = new RelayCommand(DelRowDefinition);
            DelColDefinitionCommand = new RelayCommand(DelColDefinition);

            // For a grid page, this builds ListOfRows/ListOfCols (creating a default grid if
            // needed) before the block below uses them.
            UseGridMode = _starMainPage.ActPage.PresPage.UseGridInfo;
            // Recomputed here and on each PageChanged from the active page's object count.
            CanEnableGridMode = _starMainPage.ActPage.PresPage.PageObjects.Count < 2;

            IsActivColor = _starMainPage.ActPage.PresPage.DeactivateScript ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Green;
            IsActivText = _starMainPage.ActPage.PresPage.DeactivateScript ? ResourceExtensions.GetLocalized("ScriptIsNotActivated") : ResourceExtensions.GetLocalized("ScriptIsActivated"); 

            DoRefeshObjectWrapper = new RelayCommand(this.RefreshObjectWrapper);

            // A grid page in developer mode gets its objects rebuilt, lines drawn and objects
            // placed. A non-grid page in developer mode gets the designer rectangle. Outside
            // developer mode nothing is drawn.
            if (UseGridMode && _starSettings.DesignerMode == EDesignerMode.Developer)
            {
                ((StarMainPage)_starMainPage).BuildPage.AddPageObjects();
                DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);
                RefreshObjectWrapper();

                CanAddNewCol = ListOfCols.Count < 15;
                CanAddNewRow = ListOfRows.Count < 15;
            }
            else if(_starSettings.DesignerMode == EDesignerMode.Developer)
            {
                ((StarMainPage)_starMainPage).BuildPage.DrawDesgigerRectangle();
            }
        }

        /// <summary>
        /// Refreshes everything after the active page changes. PageChangedNotifications(false)
        /// updates bindings without calling InvokePageChanged from inside the PageChanged handler.
        /// The rest repeats the constructor's initialization for the new page. Assigning
        /// UseGridMode rebuilds the row and column lists before the grid block uses them.
        /// </summary>
        private void _dashboardEvents_PageChanged(object sender, EventArgs e)
        {
            PageChangedNotifications(false);


            CanShowHistory = _starMainPage.ActPage.PresPage.DeveloperHistories?.Count > 0;
            CanSetStarPage = !_starMainPage.ActPage.PresPage.PageName.Text.ToUpper().Contains("LAYOUT");
            UseGridMode = _starMainPage.ActPage.PresPage.UseGridInfo;
            CanEnableGridMode = _starMainPage.ActPage.PresPage.PageObjects.Count < 2;

            // Unlike in the constructor, AddPageObjects runs for grid pages in any designer mode;
            // drawing and placement remain developer-only.
            if (UseGridMode)
            {
                ((StarMainPage)_starMainPage).BuildPage.AddPageObjects();

                if (_starMainPage.StarSettings.DesignerMode == EDesignerMode.Developer)
                {
                    DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);
                    RefreshObjectWrapper();
                }
                SelectedRowIndex = SelectedColIndex = 0;
                CanAddNewCol = ListOfCols.Count < 15;
                CanAddNewRow = ListOfRows.Count < 15;
            }
            else if(_starMainPage.StarSettings.DesignerMode == EDesignerMode.Developer)
            {
                ((StarMainPage)_starMainPage).BuildPage.DrawDesgigerRectangle();
            }

            _objectPropertiesTabViewModel.IsDirectPosition = !_starMainPage.ActPage.PresPage.UseGridInfo;
            _objectPropertiesTabViewModel.IsGridInfoPosition = _starMainPage.ActPage.PresPage.UseGridInfo;
            IsActivColor = _starMainPage.ActPage.PresPage.DeactivateScript ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Green;
            IsActivText = _starMainPage.ActPage.PresPage.DeactivateScript ? ResourceExtensions.GetLocalized("ScriptIsNotActivated") : ResourceExtensions.GetLocalized("ScriptIsActivated");
        }

        /// <summary>
        /// Places every page object from its grid cell. Row and Column are 1-based, so Column 2
        /// reads GridColDefinitions[1].ActualLeft. A positive GridInfo Width or Height is used as a
        /// fixed size, truncated to int; otherwise the size is the sum of the spanned definitions.
        /// Each object needs GridInfo with Row/Column inside the definition lists. The menu view
        /// model then rebuilds its object list.
        /// </summary>
        public void RefreshObjectWrapper()
        {
            foreach (var item in _starMainPage.ActPage.PresPage.PageObjects)
            {
                var colIndex = item.GridInfo.Column - 1;
                var rowIndex = item.GridInfo.Row - 1;
                item.Left = _starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[colIndex].ActualLeft;
                item.Top = _starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[rowIndex].ActualTop;
                if(item.GridInfo.Width > 0)
                {
                    item.Width = (int)item.GridInfo.Width;
                }
                else
                {
                    item.Width = GetWidth(item.GridInfo);
                }
                if (item.GridInfo.Height > 0)
                {
                    item.Height = (int)item.GridInfo.Height;
                }
                else
                {
                    item.Height = GetHeight(item.GridInfo);
                }
            }
            _dashboardDesignerMenuViewModel.InitPageObjects();
        }

        /// <summary>
        /// Sums ActualHeight over the rows the object spans, skipping rows past the end of the
        /// list. For example, Row 2 with RowSpan 3 and row heights 30, 40, 50 adds 40 + 50 and
        /// skips the missing fourth row, giving 90.
        /// </summary>
        private int GetHeight(StarObjGridInfo gridInfo)
        {
            var heigth = 0;
            for (int i = 0; i < gridInfo.RowSpan; i++)
            {
                if (starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Count > gridInfo.Row + i - 1)
                {
                    heigth += starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[gridInfo.Row + i - 1].ActualHeight;
                }
            }
            return heigth;
        }

        /// <summary>
        /// Same as GetHeight for columns. Column 1 with ColumnSpan 2 and widths 80, 120 gives 200.
        /// </summary>
        private int GetWidth(StarObjGridInfo gridInfo)
        {
            var width = 0;
            for (int i = 0; i < gridInfo.ColumnSpan; i++)
            {
                if (starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Count > gridInfo.Column + i - 1)
                {
                    width += starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[gridInfo.Column + i - 1].ActualWidth;
                }
            }
            return width;
        }

        /// <summary>
        /// Removes every restricted character, then maps ':' to '_'. The result can be empty, as
        /// for "  ", and IsPageNameValid rejects that.
        /// </summary>
        public string CleanProjectName(string pageName)
        {
            foreach (var item in _restrictedCharacters)
            {
                pageName = pageName.Replace(item, String.Empty);
            }
            return pageName.Replace(':', '_');
        }

        /// <summary>
        /// A name is valid when it is non-empty and its first character, upper-cased, is one of
        /// A–Z. "sales" passes, while "2Sales", "_x" and "Äpfel" fail.
        /// </summary>
        bool IsPageNameValid(string newPageName)
        {
            if (!string.IsNullOrEmpty(newPageName))
            {
                var firstChar = newPageName.Substring(0, 1);
                if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(firstChar.ToUpper()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive lookup of the active page's PageContent; returns null if the project
        /// has none.
        /// </summary>
        PageContent GetCurrentPageContent()
        {
            return starMainPage.PresProject.PageContents.Where(x => x.PageName.ToUpper() == starMainPage.ActPage.PageName.Text.ToUpper()).FirstOrDefault();
        }

        /// <summary>
        /// Raises the page-bound properties listed here so bindings re-read the new active page,
        /// and refreshes both navigation commands' enable state. Callers that switched the page
        /// themselves pass true so the shared page-changed event is raised. The PageChanged handler
        /// passes false.
        /// </summary>
        void PageChangedNotifications(bool invokePageChanged)
        {
            OnPropertyChanged(nameof(CurrentPage));
            OnPropertyChanged(nameof(PageName));
            OnPropertyChanged(nameof(PageAlias));
            OnPropertyChanged(nameof(IsStartPage));
            OnPropertyChanged(nameof(PreloadOnStart));
            OnPropertyChanged(nameof(DeferActivatedScripts));
            OnPropertyChanged(nameof(SeparateScripts));
            OnPropertyChanged(nameof(SeparateScriptsAfterObjects));
            OnPropertyChanged(nameof(DeferObjectScripts));
            OnPropertyChanged(nameof(VBScriptsAtEnd));
            OnPropertyChanged(nameof(PercentZoomIn));
            OnPropertyChanged(nameof(MaxPages));

            GoToLayoutCommand.RaiseCanExecuteChanged();
            GoToStartPageCommand.RaiseCanExecuteChanged();

            if (invokePageChanged)
            {
                _dashboardEvents.InvokePageChanged();
            }

        }

        public void ShowInfoAboutPage()
        {
            var ctrlProperties = new PageInfo();
            ctrlProperties.SetData(starMainPage);
            // The dialog result is waited for, so HasModifiedPages is checked after it closes.
            _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ctrlProperties, DialogType = DialogType.OK, CanMaximize = false, CanDownSize = false, Height = 550, Width = 900 }).ConfigureAwait(true).GetAwaiter().GetResult();
            //set change if the dialog was modified
            if (ctrlProperties.HasModifiedPages())
                SetProjectChanged();
        }

        /// <summary>
        /// Dialog-based rename that changes name and alias together. The dialog receives every
        /// other page's name and alias so its CanExecute can refuse duplicates. On OK a wait cursor
        /// is shown while the page, its PageContent and the start page are renamed on the
        /// dispatcher. Favorites using the old alias are then rewritten and the cursor restored.
        /// </summary>
        public void RenamePage()
        {
            var currentPageAlias = starMainPage.ActPage.PresPage.PageName.Alias;
            // The current alias is captured before the dialog so favorites can be rewritten from
            // it afterwards.
            var dlg = new Ask4NameDialog(CurrentPage, false, currentPageAlias, true);
            foreach (var item in starMainPage.PresProject.PageContents)
            {
                if (item.PageName != CurrentPage)
                {
                    dlg.ListOfExists.Add(item.PageName);
                    dlg.ListOfAliases.Add(item.PageAlias);
                }
            }
            dlg.SetEditLanguageInvisible();
            var dialogResponse = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = dlg, DialogType = DialogType.OKCANCEL, CanMaximize = false, CanResize = false, IsOkButtonDefault = false, Height = 250, CanExecuteOkFunc = dlg.CanExecute }).ConfigureAwait(true);
            if (dialogResponse.GetAwaiter().GetResult() == DialogResult.OK)
            {
                var newName = dlg.ObjectName;
                var newAlias = dlg.ObjectText;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                _dispatcher.Run(() =>
                {
                    var oldName = starMainPage.ActPage.PageName.Text;
                    starMainPage.ActPage.PageName.Text = newName;
                    starMainPage.ActPage.PresPage.PageName.Text = newName;
                    starMainPage.ActPage.PresPage.PageName.Alias = newAlias;

                    var currentPageContent = starMainPage.PresProject.PageContents.Where(x => x.PageName.ToUpper() == oldName.ToUpper()).FirstOrDefault();
                    if (currentPageContent != null)
                    {
                        currentPageContent.PageName = newName;
                        currentPageContent.PageAlias = newAlias;
                    }

                    var currentPage = starMainPage.Where(x => x.PageName.Text.ToUpper() == newName.ToUpper()).FirstOrDefault();
                    if (currentPage != null)
                    {
                        currentPage.PresPage.SetChanged();
                        currentPage.PresPage.PageName.TextOld = oldName;
                        currentPage.PresPage.MarkedForUpdate = true;
                        // If the page has a script, its class declaration follows the rename:
                        // "Public Class PageSales" becomes "Public Class PageRevenue". Replace
                        // changes every occurrence, so "Public Class PageSalesHelper" would also
                        // become "Public Class PageRevenueHelper". The cached VB instance is
                        // dropped, the script editor opened and the savedandreloadpage message
                        // shown.
                        if(!string.IsNullOrEmpty(currentPage.PresPage.PageScriptPlus?.Script))
                        {
                            var classPageNameOld = "Public Class Page" + oldName;
                            var classPageNameNew = "Public Class Page" + newName;
                            currentPage.PresPage.PageScriptPlus.Script = currentPage.PresPage.PageScriptPlus.Script.Replace(classPageNameOld, classPageNameNew);
                            currentPage.PageApplicationVBInstance = null;
                            OpenPageScript.Execute(null);
                            LanravanMessageBox.Show(ResourceExtensions.GetLocalized("savedandreloadpage"));
                        }
                    }

                    if (starMainPage.PresProject.StartPage == oldName)
                    {
                        starMainPage.PresProject.StartPage = newName;
                    }

                    OnPropertyChanged("RenamePage");
                    OnPropertyChanged("PageNames");
                    // Assigning CurrentPage loads the page under its new name and raises the page
                    // notifications.
                    CurrentPage = newName;
                    SetProjectChanged();

                });
                // Skipped when the page had no alias before.
                if (!string.IsNullOrEmpty(currentPageAlias))
                {
                    RenameAliasInFavorites(currentPageAlias, newAlias);
                }
                SetProjectChanged();
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Rewrites favorites that point at a renamed alias. Only entries splitting into exactly
        /// two parts on ':' whose trimmed second part equals oldAlias are changed, and every
        /// occurrence of oldAlias in them is replaced. For example, "Sales: Q1" with Q1→Q2 becomes
        /// "Sales: Q2". Other entries are kept as they are and the order is preserved.
        /// </summary>
        private void RenameAliasInFavorites(string oldAlias, string newAlias)
        {
            if (_starMainPage.StarSettings.UserSettings.FavoritePages == null)
            {
                return;
            }

            // A copy is taken because the collection is cleared and refilled in the same order.
            List<string> oldFavoritePages = _starMainPage.StarSettings.UserSettings.FavoritePages.ToList();

            _starMainPage.StarSettings.UserSettings.FavoritePages.Clear();

            foreach (string item in oldFavoritePages)
            {
                string[] entries = item.Split(':');
                if (entries.Length == 2 && entries[1].Trim() == oldAlias)
                {
                    string updated = item.Replace(oldAlias, newAlias);
                    _starMainPage.StarSettings.UserSettings.FavoritePages.Add(updated);
                }
                else
                {
                    _starMainPage.StarSettings.UserSettings.FavoritePages.Add(item);
                }
            }
        }

        /// <summary>
        /// Creates a page, either as a copy of copyPageIn or blank after asking the user for a name
        /// and alias. Both paths end with the new page active and the project marked changed. The
        /// method is async void, so callers regain control at its first await.
        /// </summary>
        public async void CreateNewPage(PresPageS copyPageIn)
        {
            // Overwritten on every call, so a null argument also clears an earlier copy source and
            // CreatePage then adds no cloned objects.
            this.CopyPage2 = copyPageIn;
            // With a named source page no dialog appears. The new page takes the source name plus
            // the first free number, such as "Sales" → "Sales1", or "Sales2" if "Sales1" exists.
            if (copyPageIn != null && !string.IsNullOrEmpty(copyPageIn.PageName.Text))
            {
                await CreatePage(copyPageIn.PageName.Text, true);
                SetProjectChanged();
                return;
            }


            // The dialog receives every existing name and alias so it can refuse duplicates, and
            // its ObjectText becomes the alias.
            var dlg = new Ask4NameDialog(ResourceExtensions.GetLocalized("Page"), true, null, true);
            foreach (var item in starMainPage.PresProject.PageContents)
            {
                dlg.ListOfExists.Add(item.PageName);
                dlg.ListOfAliases.Add(item.PageAlias);
            }

            dlg.SetEditLanguageInvisible();

            var dialogResponse = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = dlg, DialogType = DialogType.OKCANCEL, CanMaximize = false, CanResize = false, IsOkButtonDefault = true, Height = 250, CanExecuteOkFunc = dlg.CanExecute }).ConfigureAwait(true);

            if (dialogResponse.GetAwaiter().GetResult() == DialogResult.OK)
            {
                var newPageName = dlg.ObjectName;
                if (!string.IsNullOrEmpty(newPageName))
                {
                    try
                    {
                        // A failure in CreatePage is shown to the user, and the rest of this
                        // method is skipped.
                        await CreatePage(newPageName, false, dlg.ObjectText).ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        var task = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ex.Message, DialogType = DialogType.OK, DialogIcon = DialogIcon.STOP, CanDownSize = false, CanMaximize = false, Width = 500, Height = 200 }).ConfigureAwait(true);
                        return;
                    }
                    SetProjectChanged();
                    // CreatePage has already switched to the new page. This second switch is what
                    // raises PageChangedNotifications(true), and only when SetPageAsync reports
                    // success.
                    if (await starMainPage.SetPageAsync(newPageName, EPageCaller.pagesTabCreateNew).ConfigureAwait(true))
                    {
                        PageChangedNotifications(true);
                    }
                    PagesCount = starMainPage.Count;
                }
            }
        }

        /// <summary>
        /// Assigning it also refreshes ExecutePageCommand's enable state.
        /// </summary>
        public PresPageS CopyPage2
        {
            get => copyPage2;
            set
            {
                copyPage2 = value;
                ExecutePageCommand.InvokeCanExecuteChanged();
            }
        }
        /// <summary>
        /// Finds a free page name by testing name + index for index 1, 2, … against the project's
        /// names, ignoring case. A number is appended only when index &gt; 1 or copy is set.
        /// "Sales" with copy and no "Sales1" gives "Sales1". "Page" without copy gives "Page" while
        /// "Page1" is free, and "Page2" if "Page1" exists.
        /// </summary>
        string GetNewPageName(string newpagename, bool copy)
        {
            var saveIt = false;
            var index = 1;
            do
            {
                var tmpFound = false;
                foreach (var item in starMainPage.PresProject.PageNames)
                {
                    if (item.ToUpper() == (newpagename + index.ToString()).ToUpper())
                    {
                        tmpFound = true;
                        break;
                    }
                }
                if (!tmpFound)
                {
                    // | is the non-short-circuit OR; on bools it gives the same result as ||.
                    if (index > 1 | copy) newpagename += index.ToString();
                    saveIt = true;
                }
                index++;
            } while (!saveIt);
            return newpagename;
        }

        /// <summary>
        /// Builds an empty PresPageS under a free name and registers it twice. The project gets a
        /// PageContent flagged MarkedForAdd, and starMainPage gets a StarPage flagged changed and
        /// MarkedForAdd. The objects of CopyPage2 are then cloned into it. Finally the page is
        /// checked out and made active.
        /// </summary>
        async Task CreatePage(string pagename, bool copy, string pageAlias = null)
        {
            PresPageS tmpPage = new PresPageS();
            var newpagename = GetNewPageName(pagename, copy);
            tmpPage.PageName = new PageName(newpagename);
            // Without an explicit alias, the alias equals the final page name, including any added
            // number.
            if (pageAlias == null)
                tmpPage.PageName.Alias = newpagename;
            else
                tmpPage.PageName.Alias = pageAlias;

            tmpPage.PageObjects = new List<PresBaseObj>();
            tmpPage.PageUid = Funcs.UniqeID(true, 18);
            tmpPage.Appearance = new PresAppearance();
            tmpPage.PageVersion = CalvoVia.ServerVersion.RepositoryPageVersion;
            var pageContent = new PageContent() { PageName = newpagename, MarkedForAdd = true, PageAlias = tmpPage.PageName.Alias };
            starMainPage.PresProject.PageContents.Add(pageContent);

            var newStarPage = new StarPage(newpagename, string.Empty) { PageName = new PageName(newpagename), PresPage = tmpPage };
            newStarPage.PresPage.SetChanged();
            newStarPage.PresPage.MarkedForAdd = true;
            newStarPage.PresPage.Changed = true;
            starMainPage.Add(newStarPage);

            // Objects are cloned one by one. An object that fails is reported and left out, and
            // the remaining ones are still copied.
            if (CopyPage2 != null)
            {
                foreach (var item in CopyPage2.PageObjects)
                {
                    try
                    {
                        newStarPage.PresPage.PageObjects.Add(starMainPage.CloneInstance(item));
                    }
                    catch (Exception ex)
                    {
                        LanravanMessageBox.Show("Error while clone object '" + item.Name + "': " + ex.ToString());
                    }
                }
            }
            PagesCount = starMainPage.Count;
            // Makes a CurrentPage assignment caused by the PageNames notification skip the
            // collaboration check-out of the new page.
            inAddNewPage = true;
            DashboardDesignerHelper.AddNewPageNameNotSaved = newpagename;
            OnPropertyChanged("PageNames");
            inAddNewPage = false;
            // The new page is checked out here because the CurrentPage path above does not check
            // it out while a page is being added.
            DashboardDesignerHelper.CheckOutPage(newpagename);
            await starMainPage.SetPageAsync(newpagename, EPageCaller.pagesTabCreateNew);
        }

        /// <summary>
        /// Refuses to remove the start page and the layout page, showing a message, then asks for
        /// confirmation. On Yes the page is checked out, removed from starMainPage and flagged
        /// MarkedForDelete. If a PageContent exists, it is flagged too and another page is
        /// selected. Otherwise a PageCanNotBeRemoved message is shown and no other page is
        /// selected.
        /// </summary>
        public async void RemovePage()
        {
            var page = starMainPage.ActPage;
            if (page.PresPage.PageName.Text == starMainPage.PresProject.StartPage)
            {
                var message = Localization.Localization.LocalizationFuncs.GetTs("RemoveError", "Startpage can not be removed! Please activate the startpage flag at another page.After that you are able to remove this page!");
                _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.OK, DialogIcon = DialogIcon.ERROR, CanDownSize = false, CanMaximize = false, Width = 600, Height = 250 }).ConfigureAwait(true);
                return;
            }
            if (page == starMainPage.LayoutPage)
            {
                _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("LayoutPageCanNotBeRemoved"), DialogType = DialogType.OK, DialogIcon = DialogIcon.ERROR, CanDownSize = false, CanMaximize = false, Width = 500, Height = 200 }).ConfigureAwait(true);
                return;
            }
            var message1 = ResourceExtensions.GetLocalized("AskRemovePage") + " '" + page.PresPage.PageName.Text + "' ?";
            var dialogResponse = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = message1, DialogType = DialogType.YesNo, IsOkButtonDefault = false, DialogIcon = DialogIcon.WARN, CanDownSize = false, CanMaximize = false, Width = 500, Height = 200 }).ConfigureAwait(true);
            if (dialogResponse.GetAwaiter().GetResult() == DialogResult.Yes)
            {
                if (page != null)
                {
                    DashboardDesignerHelper.CheckOutPage(page.PresPage.PageName.Text);
                    starMainPage.Remove(page as StarPage);
                    page.PresPage.MarkedForDelete = true;
                    var findPageCont = starMainPage.PresProject.PageContentFromPageName(page.PresPage.PageName.Text);
                    if (findPageCont != null)
                    {
                        findPageCont.MarkedForDelete = true;
                        // inRemovePage covers the PageNames notification and the follow-up
                        // selection. With collaboration on, CurrentPage therefore uses its remove
                        // branch with no save prompt; with collaboration off it loads the page
                        // normally.
                        inRemovePage = true;
                        OnPropertyChanged("PageNames");
                        SetProjectChanged();
                        // Picks the first name not containing "Layout" (case-sensitive), or the
                        // first remaining page when at most one is left.
                        if (starMainPage.Count > 1)
                        {
                            foreach (var item in starMainPage.PresProject.PageNames)
                            {
                                if (!item.Contains("Layout"))
                                {
                                    CurrentPage = item;
                                    break;
                                }
                            }
                        }
                        else
                            CurrentPage = starMainPage[0].PresPage.PageName.Text;
                        inRemovePage = false;
                    }
                    else
                    {
                        _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("PageCanNotBeRemoved"), DialogType = DialogType.OK, DialogIcon = DialogIcon.ERROR, CanDownSize = false, CanMaximize = false, Width = 400, Height = 250 }).ConfigureAwait(true);
                    }
                }
                else
                {
                    _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("PageCanNotBeRemoved"), DialogType = DialogType.OK, DialogIcon = DialogIcon.ERROR, CanDownSize = false, CanMaximize = false, Width = 400, Height = 250 }).ConfigureAwait(true);
                }
                // Runs after every Yes answer, whether or not a PageContent was found.
                SetProjectChanged();
                PagesCount = starMainPage.Count;
            }
        }

        /// <summary>
        /// Stores the active page as CopiedPage, so a later PastePage makes another copy, and
        /// creates the copy at once. CreateNewPage returns at its first await, so the
        /// SetProjectChanged here runs right away. CreateNewPage calls it again once the copy
        /// exists.
        /// </summary>
        public void DuplicatePage()
        {
            DashboardDesignerHelper.CopiedPage = starMainPage.ActPage?.PresPage;
            CreateNewPage(DashboardDesignerHelper.CopiedPage);
            SetProjectChanged();
        }

        /// <summary>
        /// Does nothing until a page has been duplicated or imported.
        /// </summary>
        public void PastePage()
        {
            if (DashboardDesignerHelper.CopiedPage != null)
            {
                CreateNewPage(DashboardDesignerHelper.CopiedPage);
                SetProjectChanged();
            }
        }

        /// <summary>
        /// Reads a .bin page file chosen by the user and decodes it with
        /// BuildPage.GetPageFromBytes. It then adds the page through the paste path, so the new
        /// page takes the file's page name plus the first free number. Decoding errors are shown
        /// and logged. Errors opening or reading the file are only shown.
        /// </summary>
        public async void ImportPage()
        {
            try
            {
                var fileDialog = new OpenFileDialog();
                fileDialog.Filter = "LANRAVAN.starlight Page Files (*.bin)|*.bin";
                var dialogResult = fileDialog.ShowDialog();
                if(dialogResult.GetValueOrDefault())
                {
                    // The extension is checked again in any casing, since the user can type any
                    // file name into the dialog.
                    if (Path.GetExtension(fileDialog.FileName).ToUpper() == ".BIN")
                    {
                        // FileMode.Open requires the file to exist. The using block closes the
                        // stream even when decoding fails.
                        using (Stream fileStream = new FileStream(fileDialog.FileName, FileMode.Open))
                        {
                            var bytearry = new byte[fileStream.Length];
                            await fileStream.ReadAsync(bytearry, 0, bytearry.Length);
                            try
                            {
                                var page = starMainPage.BuildPage.GetPageFromBytes(bytearry, true);
                                if (page != null)
                                {
                                    // The imported page becomes CopiedPage, so a later paste
                                    // creates another copy of it.
                                    DashboardDesignerHelper.CopiedPage = page;
                                    this.PastePage();
                                    SetProjectChanged();
                                }
                                else
                                {
                                    LanravanMessageBox.Show("The selected page file could not be read");
                                }
                            }
                            catch (Exception ex)
                            {
                                LanravanMessageBox.Show(ResourceExtensions.GetLocalized("Page could not be imported:") + ex.Message);
                                Logger.Log(ex);
                            }
                        }
                    }
                    else
                    {
                        LanravanMessageBox.ShowError(ResourceExtensions.GetLocalized("Please do only import LANRAVAN.starlight Page Files!"));
                    }
                }
            }
            catch (Exception ex)
            {
                LanravanMessageBox.Show(ResourceExtensions.GetLocalized("Page could not be imported:") + ex.Message);
            }
        }

        /// <summary>
        /// Blocks until the user confirms, then calls ResetPage(false, false) on the main page
        /// through the dispatcher. All further work is done by ResetPage.
        /// </summary>
        public async void SortByZIndex()
        {
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = ResourceExtensions.GetLocalized("SortObjectsByZIndexConfirm"),
                DialogType = DialogType.YesNo,
                CanMaximize = false,
                CanResize = false,
                DialogIcon = DialogIcon.WARN
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            if (result == DialogResult.Yes)
            {
                _dispatcher.Run(() =>
                {
                    _starMainPage.ResetPage(false, false);
                });
            }
        }

        /// <summary>
        /// Marks unsaved changes. The project's Changed flag is set only in developer mode, while
        /// DashboardDesignerHelper.Changed is set in every mode. Any exception is swallowed, so
        /// this call never interrupts the edit that made it.
        /// </summary>
        private void SetProjectChanged()
        {
            try
            {
                if (starMainPage != null && starMainPage.StarSettings?.DesignerMode == EDesignerMode.Developer)
                {
                    this.starMainPage.PresProject.Changed = true;
                }
                DashboardDesignerHelper.Changed = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Appends a 30-pixel row. InsertHistory records the state before the grid changes. The row
        /// list is rebuilt and the new last row selected, which enables deleting it. Lines are
        /// drawn here in any designer mode, objects are re-placed, and adding stops at 15 rows.
        /// </summary>
        private void AddRowDefinition()
        {
            var grid = new GridRowDefinition { Height = 30 };
            _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ChangeGridDefinition, _dashboardDesignerMenuViewModel.PageObjectsViewModels);
            starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Add(grid);
            SelectedRowDef = grid;
            
            ListOfRows = null;
            ListOfRows = new List<SimpleValue>();
            var index = 1;
            foreach (var item in starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions)
            {
                ListOfRows.Add(new SimpleValue { Name = $"Row{index++}", Object = item });
            }
            OnPropertyChanged("ListOfRows");
            // Selecting the last index raises the row notifications and sets CanDelLastRow. Going
            // from 2 to 3 rows selects index 2.
            SelectedRowIndex = ListOfRows.Count - 1;

            DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);
            RefreshObjectWrapper();

            LbRowsText = $"{ResourceExtensions.GetLocalized("Rows")} ({ListOfRows.Count})";
            SetProjectChanged();
            // Reaching exactly 15 switches adding off; DelRowDefinition switches it back on.
            if (ListOfRows.Count == 15)
            {
                CanAddNewRow = false;
            }
        }

        private void AddColDefinition()
        {
            var grid = new GridColDefinition { Width = 80 };
            _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ChangeGridDefinition, _dashboardDesignerMenuViewModel.PageObjectsViewModels);
            starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Add(grid);
            SelectedColDef = grid;

            ListOfCols = null;
            ListOfCols = new List<SimpleValue>();
            var index = 1;
            foreach (var item in starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions)
            {
                ListOfCols.Add(new SimpleValue { Name = $"Col{index++}", Object = item });
            }
            OnPropertyChanged("ListOfCols");
            SelectedColIndex = ListOfCols.Count - 1;

            DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);
            RefreshObjectWrapper();

            LbColsText = $"{ResourceExtensions.GetLocalized("Cols")} ({ListOfCols.Count})";
            SetProjectChanged();
            if (ListOfCols.Count == 15)
            {
                CanAddNewCol = false;
            }
        }

        /// <summary>
        /// Removes the last row definition, recording history first. The row list is rebuilt, the
        /// new last row selected and lines redrawn. Objects sitting on the removed row move up one
        /// row before positions are refreshed.
        /// </summary>
        private void DelRowDefinition()
        {
            _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ChangeGridDefinition, _dashboardDesignerMenuViewModel.PageObjectsViewModels);
            starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.RemoveAt(starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Count - 1);
            // The first row is selected while the list is rebuilt, so SelectedRowDef does not keep
            // pointing at the removed definition.
            SelectedRowDef = starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[0];

            ListOfRows = null;
            ListOfRows = new List<SimpleValue>();
            var index = 1;
            foreach (var item in starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions)
            {
                ListOfRows.Add(new SimpleValue { Name = $"Row{index++}", Object = item });
            }
            OnPropertyChanged("ListOfRows");
            // Starting from 3 rows at index 2, deleting leaves 2 rows at index 1, so CanDelLastRow
            // stays true until one row is left.
            SelectedRowIndex = ListOfRows.Count - 1;
            CanAddNewRow = true;
            DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);

            //check if there are objects on the last row
            foreach (var item in _starMainPage.ActPage.PresPage.PageObjects)
            {
                // Objects whose Row was the removed row (now Count + 1) move up one: with 2 rows
                // left, Row 3 becomes Row 2. RowSpan is unchanged, and GetHeight ignores rows past
                // the end.
                if(item.GridInfo.Row == starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions.Count + 1)
                {
                    item.GridInfo.Row--;
                }
            }
            RefreshObjectWrapper();

            LbRowsText = $"{ResourceExtensions.GetLocalized("Rows")} ({ListOfRows.Count})";
            SetProjectChanged();
        }

        /// <summary>
        /// Column counterpart of DelRowDefinition. History is recorded, the last column removed,
        /// the list rebuilt with the new last column selected, and objects in the removed column
        /// moved one column left.
        /// </summary>
        private void DelColDefinition()
        {
            _dashboardDesignerMenuViewModel?.InsertHistory(DashboardHistoryWork.ChangeGridDefinition, _dashboardDesignerMenuViewModel.PageObjectsViewModels);
            starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.RemoveAt(starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Count - 1);
            SelectedColDef = starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[0];

            ListOfCols = null;
            ListOfCols = new List<SimpleValue>();
            var index = 1;
            foreach (var item in starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions)
            {
                ListOfCols.Add(new SimpleValue { Name = $"Col{index++}", Object = item });
            }
            OnPropertyChanged("ListOfCols");
            SelectedColIndex = ListOfCols.Count - 1;
            CanAddNewCol = true;
            DashboardDesignerHelper.DrawGridLines(starMainPage, ListOfRows, ListOfCols);

            //check if there are objects on the last column
            foreach (var item in _starMainPage.ActPage.PresPage.PageObjects)
            {
                // With 3 columns left, objects in Column 4 move to Column 3. ColumnSpan is
                // unchanged, and GetWidth ignores columns past the end.
                if (item.GridInfo.Column == starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions.Count + 1)
                {
                    item.GridInfo.Column--;
                }
            }
            RefreshObjectWrapper();

            LbColsText = $"{ResourceExtensions.GetLocalized("Cols")} ({ListOfCols.Count})";
            SetProjectChanged();
        }

        /// <summary>
        /// Gives every page object without GridInfo the default cell: row 1, column 1, span 1, zero
        /// margins, stretched both ways. Objects that already have GridInfo are left unchanged.
        /// </summary>
        void FillPresObjWithGridInfos()
        {
            foreach (var item in _starMainPage.ActPage.PresPage.PageObjects)
            {
                if (item.GridInfo == null)
                {
                    item.GridInfo = new StarObjGridInfo
                    {
                        Column = 1,
                        Row = 1,
                        ColumnSpan = 1,
                        RowSpan = 1,
                        MarginButton = 0,
                        MarginLeft = 0,
                        MarginRight = 0,
                        MarginTop = 0,
                        HorizontalAlignment = (short)HorizontalAlignment.Stretch,
                        VerticalAlignment = (short)VerticalAlignment.Stretch,
                    };
                }
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Detaches from PageChanged so the shared events object no longer calls this view model.
        /// _disposedValue makes this cleanup run once, while base.Dispose is called on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    _dashboardEvents.PageChanged -= _dashboardEvents_PageChanged;
                }

                _disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #endregion
    }

}
