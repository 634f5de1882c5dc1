/*
 * Drives a dialog for editing serial PDF print definitions: named lists of project pages, where
 * each page holds subsets of elements, loaded from and saved back to a server through an
 * IWcfConnector. GetInformationFromStarMainProject starts everything: it fills the project page
 * list, wraps each loaded definition in a PrintDefinitionExtended and selects the first, which
 * loads that definition's pages and subsets into the bound collections. Edit handlers change
 * either the wrapper objects or StarMainPage.StarPresentationPagePrintDefinitions through the
 * stored selection indexes, and they set the shared _hasDataChanged flag. Saving checks a
 * definition, sends the whole list with caption prefixes that mark rows as new, updated or
 * deleted, then reloads all definitions from the server. The dialog service and the closing
 * delegate are set from outside and are used without null checks.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Helpers.SerialPrinting;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.MVVM;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.SerialPdf;
using Unity;
using Unity.Resolution;

#endregion

namespace BelveRio.ViewModels
{
    /// <summary>
    /// Besides the dialog interfaces, IDataErrorInfo lets bindings validate NewDefinitionName
    /// through the indexer; no other property gets a message.
    /// </summary>
    public class SetupSerialPrintPdfViewModel : ViewModelBase,
                                                ISetupSerialPrintPdfViewMode,
                                                IDialog,
                                                ISize,
                                                IDataErrorInfo
    {
        #region Constructor

        /// <summary>
        /// Commands and collections are created here so that bindings and the later load can use
        /// them without null checks; the resources service comes from the static container and is
        /// used only for the help link.
        /// </summary>
        public SetupSerialPrintPdfViewModel()
        {
            _resourcesService = CoreStaticInstances.Container.Resolve<IResourcesService>();

            _InitializeCommands();
            _InitializeCollections();

            _hasDataChanged = false;
            // The NewDefinitionName setter drops empty and whitespace values, so this assignment
            // changes nothing and the backing field stays null until a real name is set.
            NewDefinitionName = string.Empty;
        }

        private void _InitializeCollections()
        {
            // The load methods clear and refill these instances;
            // PagesContainedInSelectedDefinition and StarSubsets are later replaced by new
            // collections through their setters.
            SerialPrintingDefinitions = new ObservableCollection<PrintDefinitionExtended>();
            ProjectPages = new ObservableCollection<PageNameExtension>();
            PagesContainedInSelectedDefinition = new ObservableCollection<PageNameExtension>();
            StarSubsets = new ObservableCollection<StarSubsetExtension>();
        }

        /// <summary>
        /// Each command forwards to one private handler. The typed ones receive the bound command
        /// parameter, though several handlers read the selection properties and stored indexes
        /// instead.
        /// </summary>
        private void _InitializeCommands()
        {
            CommandHelp = new RelayCommand(_OnHelpClicked);
            CommandCancel = new RelayCommand<object>(_OnCancelClicked);
            CommandOk = new RelayCommand<object>(_OnOkClicked);
            CommandIterationChanger = new RelayCommand<bool>(_OnIterationChanged);
            CommandCreateNewPrintDef = new RelayCommand<string>(_OnCreateNewDefinition);
            CommandSerialDefSelected = new RelayCommand<PrintDefinitionExtended>(_OnSerialDefinitionItemChanged);
            CommandDeteleDefinition = new RelayCommand<PrintDefinitionExtended>(_OnDeleteSelectedDefinition);
            // The save handler returns a Task, so it is wrapped in an async lambda; Execute
            // returns at the first await and does not wait for the save to finish.
            CommandSaveDefinition = new RelayCommand<PrintDefinitionExtended>(async definition => await _OnSavingDefinition(definition));
            CommandSaveAsDefinition = new RelayCommand<PrintDefinitionExtended>(_OnSaveAsDefinition);
            CommandSerialDefKeyDown = new RelayCommand<PrintDefinitionExtended>(_OnDefinitionsKeyDown);
            CommandMouseLeftDownOnAllPages = new RelayCommand(_OnMouseLeftDownOnAllPages);
            CommandAddPage = new RelayCommand<PageNameExtension>(_OnAddPageFromProjectPageListToDefinition);
            CommandDeletePage = new RelayCommand<PageNameExtension>(_OnSelectedPageDeleting);
            CommandDeleteAllPages = new RelayCommand(_OnDeleteAllPagesFromDefinition);
            CommandPageMoveDown = new RelayCommand<PageNameExtension>(_OnMoveDownPage);
            CommandPageMoveUp = new RelayCommand<PageNameExtension>(_OnMoveUpPage);
            CommandPrintPagesKeyDown = new RelayCommand<PageNameExtension>(_OnPagesKeyDown);
            CommandPrintPagesSelectionChanged = new RelayCommand<PageNameExtension>(_OnPrintPagesSelectionChanged);
            CommandDeleteSubset = new RelayCommand<StarSubsetExtension>(_OnDeleteSubset);
            CommandEditSubset = new RelayCommand<StarSubsetExtension>(_OnEditSubset);
            CommandSubsetKeyDown = new RelayCommand<StarSubsetExtension>(_OnSubsetsKeyDown);
            CommandSubsetMoveDown = new RelayCommand<StarSubsetExtension>(_OnSubsetsMoveDown);
            CommandSubsetMoveUp = new RelayCommand<StarSubsetExtension>(_OnSubsetsMoveUp);
            CommandSubsetSelectionChanged = new RelayCommand<StarSubsetExtension>(_OnStarSubsetsSelectionChanged);
        }

        #endregion

        #region public properties

        public ICommand CommandAddPage { get; private set; }

        public ICommand CommandCancel { get; private set; }

        public ICommand CommandCreateNewPrintDef { get; private set; }

        public ICommand CommandDeleteAllPages { get; private set; }

        public ICommand CommandDeletePage { get; private set; }

        public ICommand CommandDeleteSubset { get; private set; }

        public ICommand CommandDeteleDefinition { get; private set; }

        public ICommand CommandEditSubset { get; private set; }

        public ICommand CommandHelp { get; private set; }

        public ICommand CommandIterationChanger { get; private set; }

        public ICommand CommandMouseLeftDownOnAllPages { get; private set; }

        public ICommand CommandOk { get; private set; }

        public ICommand CommandPageMoveDown { get; private set; }

        public ICommand CommandPageMoveUp { get; private set; }

        public ICommand CommandPrintPagesKeyDown { get; private set; }

        public ICommand CommandPrintPagesSelectionChanged { get; private set; }

        public ICommand CommandSaveAsDefinition { get; private set; }

        public ICommand CommandSaveDefinition { get; private set; }

        public ICommand CommandSerialDefKeyDown { get; private set; }

        public ICommand CommandSerialDefSelected { get; private set; }

        public ICommand CommandSubsetKeyDown { get; private set; }

        public ICommand CommandSubsetMoveDown { get; private set; }

        public ICommand CommandSubsetMoveUp { get; private set; }

        public ICommand CommandSubsetSelectionChanged { get; private set; }

        /// <summary>
        /// Recomputed on every read from the current selection; a definition "Sales" gives "Delete
        /// all pages from definition 'Sales'".
        /// </summary>
        public string DeleteAllDefinitionPagesToolTip
        {
            get
            {
                if (SelectedSerialPrintDefinition == null)
                {
                    return "Delete all pages from definition";
                }

                return "Delete all pages from definition '" + SelectedSerialPrintDefinition.ShortCaption + "'";
            }
        }

        public string DeleteSelectedDefinitionPageToolTip
        {
            get
            {
                if (SelectedPageOfCurrentDefinition == null)
                {
                    return "Delete page from definition";
                }

                // The definition may be null while a page is still selected, so the ?. yields an
                // empty name inside the quotes rather than throwing; page "P1" with no definition
                // gives "Delete page P1 from definition ''".
                return $"Delete page {SelectedPageOfCurrentDefinition.PageNameForSerialPrinting} from definition '{
                    SelectedSerialPrintDefinition?.ShortCaption
                }'";
            }
        }

        /// <summary>
        /// Height, Width and Title are plain auto-properties filled by
        /// SetSizeAndTitleOfUserControl; assigning them raises no change notice.
        /// </summary>
        public int? Height { get; set; }

        public IStarMainPage StarMainPage
        {
            get { return _starMainPage; }
        }

        public bool IsInteration { get; set; }

        /// <summary>
        /// Setting this also recomputes IsSerialDefinitionAndDefinitionsPageSelected; the
        /// SelectedSerialPrintDefinition setter is what normally sets it.
        /// </summary>
        public bool IsSerialDefinitionSelected
        {
            get { return _isSerialDefinitionSelected; }
            set
            {
                Set(ref _isSerialDefinitionSelected, value);
                // The SelectedProjectPage setter computes the same flag, so it reflects whichever
                // of the two selections changed last.
                IsSerialDefinitionAndDefinitionsPageSelected = _isSerialDefinitionSelected &&
                                                               SelectedProjectPage != null;
            }
        }

        public bool IsSerialDefinitionAndDefinitionsPageSelected
        {
            get { return _isSerialDefinitionAndDefinitionsPageSelected; }
            set { Set(ref _isSerialDefinitionAndDefinitionsPageSelected, value); }
        }

        /// <summary>
        /// Empty, null and whitespace values are ignored and the previous name is kept, so clearing
        /// the bound text box or passing string.Empty leaves the last valid name in place.
        /// </summary>
        public string NewDefinitionName
        {
            get { return _newDefinitionName; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                Set(ref _newDefinitionName, value);
            }
        }

        public ObservableCollection<PageNameExtension> PagesContainedInSelectedDefinition
        {
            get { return _pagesContainedInSelectedDefinition; }
            set { Set(ref _pagesContainedInSelectedDefinition, value); }
        }

        public ObservableCollection<PageNameExtension> ProjectPages
        {
            get { return _projectPages; }
            set { Set(ref _projectPages, value); }
        }

        /// <summary>
        /// The subset reload runs on every assignment, whatever Set returns. It reads
        /// SelectedPageOfCurrentDefinitionIndex rather than this value, so it uses whatever index
        /// is stored at that moment.
        /// </summary>
        public PageNameExtension SelectedPageOfCurrentDefinition
        {
            get { return _selectedPageOfCurrentDefinition; }
            set
            {
                Set(ref _selectedPageOfCurrentDefinition, value);
                _OnSelectedPageOfCurrentDefinition();
            }
        }

        public int SelectedPageOfCurrentDefinitionIndex
        {
            get { return _selectedPageOfCurrentDefinitionIndex; }
            set { Set(ref _selectedPageOfCurrentDefinitionIndex, value); }
        }

        /// <summary>
        /// Besides storing the page, recomputes whether both a definition and a project page are
        /// selected; the backing field is _selectedProjectName.
        /// </summary>
        public PageNameExtension SelectedProjectPage
        {
            get { return _selectedProjectName; }
            set
            {
                Set(ref _selectedProjectName, value);
                IsSerialDefinitionAndDefinitionsPageSelected = SelectedSerialPrintDefinition != null &&
                                                               _selectedProjectName != null;
            }
        }

        public int SelectedProjectPageIndes
        {
            get { return _selectedProjectPageIndes; }
            set { Set(ref _selectedProjectPageIndes, value); }
        }

        /// <summary>
        /// Setting the definition sets IsSerialDefinitionSelected, whose setter in turn recomputes
        /// the combined selection flag, so one assignment updates all three.
        /// </summary>
        public PrintDefinitionExtended SelectedSerialPrintDefinition
        {
            get { return _selectedSerialPrintDefinition; }
            set
            {
                Set(ref _selectedSerialPrintDefinition, value);
                IsSerialDefinitionSelected = _selectedSerialPrintDefinition != null;
            }
        }

        /// <summary>
        /// Handlers use this one index for both SerialPrintingDefinitions and
        /// StarMainPage.StarPresentationPagePrintDefinitions, which _SetSerialPrintDefinitions
        /// builds in the same order.
        /// </summary>
        public int SelectedSerialPrintDefinitionIndex
        {
            get { return _selectedSerialPrintDefinitionIndex; }
            set { Set(ref _selectedSerialPrintDefinitionIndex, value); }
        }

        public StarSubsetExtension SelectedStarSubset
        {
            get { return _selectedStarSubset; }
            set { Set(ref _selectedStarSubset, value); }
        }

        public int SelectedStarSubsetIndex
        {
            get { return _selectedStarSubsetIndex; }
            set { Set(ref _selectedStarSubsetIndex, value); }
        }

        public ObservableCollection<PrintDefinitionExtended> SerialPrintingDefinitions
        {
            get { return _serialPrintingDefinitions; }
            set { Set(ref _serialPrintingDefinitions, value); }
        }

        public ObservableCollection<StarSubsetExtension> StarSubsets
        {
            get { return _starSubsets; }
            set { Set(ref _starSubsets, value); }
        }

        public string Title { get; set; }

        public int? Width { get; set; }

        /// <summary>
        /// Set only by SetDialogService; every message in this class except two goes through it.
        /// </summary>
        public IDialogService DialogService
        {
            get { return _dialogService; }
        }

        /// <summary>
        /// Must run before the dialog is used, because it stores the main page and connector that
        /// later handlers rely on. The order inside matters: _presProject feeds
        /// SetProjectPagesList, and the project pages must exist before the definitions are set,
        /// because selecting the first definition maps its pages onto _projectPages.
        /// </summary>
        public void GetInformationFromStarMainProject(IStarMainPage starMainPage, IWcfConnector wcfConnector)
        {
            _starMainPage = starMainPage;
            _wcfConnector = wcfConnector;
            _presProject = starMainPage.PresProject;
            SetProjectPagesList();
            _SetSerialPrintDefinitions(starMainPage.StarPresentationPagePrintDefinitions);
        }

        public void SetClosingDelegate(ClosingDialogDelegate closingUserControl)
        {
            _closingWindow = closingUserControl;
        }

        public void SetDialogService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// Rebuilds the list of pages that can be added to a definition: every project page except
        /// layout pages, each with a display name from _GetPagePrintableName.
        /// </summary>
        public void SetProjectPagesList()
        {
            ProjectPages.Clear();
            foreach (var presPageName in _presProject.PageNames)
            {
                if (StarPageHelper.IsLayoutPage(presPageName))
                {
                    continue;
                }

                _AddPageToDefinition(presPageName);
            }

            ProjectPages = _projectPages;
        }

        public void SetSizeAndTitleOfUserControl(int width,
                                                 int height,
                                                 string text)
        {
            Height = height;
            Width = width;
            Title = text;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Opens the localized help address through the shell; any failure, such as a missing
        /// handler, is logged and the user sees nothing.
        /// </summary>
        private void _OnHelpClicked()
        {
            try
            {
                Process.Start(new ProcessStartInfo(_resourcesService.GetLocalized("HelpUrl"))
                {
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Removes every occurrence of DefPrefix.PdfPrintDef, then compares the text before the
        /// first dot, ordinally and case-sensitively, with printDefName. If what remains is
        /// "Sales.Report", only "Sales" is compared. Text with no dot, or with a dot first, gives
        /// false. Several callers map the update and delete prefixes back to the plain one before
        /// calling.
        /// </summary>
        private static bool IsNameFromPrintDefName(string fullPrintDefName,
                                                   string printDefName)
        {
            var current = fullPrintDefName.Replace(DefPrefix.PdfPrintDef, "");
            var index = current.IndexOf(".", StringComparison.Ordinal);
            if (index > 0)
            {
                current = current.Substring(0, index);
                if (current.Equals(printDefName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Has two modes. With addToDefinitionList set, it looks up the project page whose Text
        /// matches ignoring case and adds it to the current definition's page list. SingleOrDefault
        /// gives null when none matches, and that null is added as is; it throws when more than one
        /// matches. Otherwise it appends a new entry to _projectPages, built from the loaded page's
        /// names.
        /// </summary>
        private void _AddPageToDefinition(string pageName,
                                          bool addToDefinitionList = false)
        {
            if (addToDefinitionList)
            {
                var pageNameExtension = ProjectPages.SingleOrDefault(x => x.Text.ToUpperInvariant().Equals(
                    pageName.ToUpperInvariant()));
                PagesContainedInSelectedDefinition.Add(pageNameExtension);
            }
            else
            {
                // Text, Alias and TextOld come from starPage.PageName, while the display name is
                // built from starPage.PresPage.PageName.
                var pagePrintableName = _GetPagePrintableName(pageName, out var starPage);
                _projectPages.Add(new PageNameExtension(pagePrintableName,
                                                        starPage.PageName.Text,
                                                        starPage.PageName.Alias,
                                                        starPage.PageName.TextOld));
            }
        }

        /// <summary>
        /// Gets the page through the main page and adds the alias in parentheses when the
        /// presentation page has one that differs from its text, so "Overview" with alias "Start"
        /// becomes "Overview (Start)". With no presentation page, an empty alias or an alias equal
        /// to the text, the name comes back unchanged.
        /// </summary>
        private string _GetPagePrintableName(string pageName,
                                             out IStarPage starPage)
        {
            var pagePrintableName = pageName;
            starPage = _starMainPage.GetPageFromNameNoLoad(pageName);
            if (starPage.PresPage != null && !string.IsNullOrEmpty(starPage.PresPage.PageName.Alias) &&
                !starPage.PresPage.PageName.Alias.Equals(starPage.PresPage.PageName.Text))
            {
                pagePrintableName += " (" + starPage.PresPage.PageName.Alias + ")";
            }

            return pagePrintableName;
        }

        /// <summary>
        /// Adds the project page to the selected definition, both in the bound list and as a new
        /// page print def. The duplicate check compares by Text against SelectedProjectPage, while
        /// the new print def takes its caption and page name from the command parameter.
        /// SelectedProjectPage and SelectedSerialPrintDefinition are dereferenced without checks.
        /// </summary>
        private void _OnAddPageFromProjectPageListToDefinition(PageNameExtension obj)
        {
            if (_pagesContainedInSelectedDefinition.Any(x => x.Text == SelectedProjectPage.Text))
            {
                return;
            }

            _pagesContainedInSelectedDefinition.Add(SelectedProjectPage);
            if (SelectedSerialPrintDefinition.PrintDefs == null)
            {
                SelectedSerialPrintDefinition.PrintDefs = new List<StarPresentationPagePrintDef>();
            }

            // The new page starts with an empty subset list, so CheckPrintDef rejects the
            // definition until the page gets a subset, unless IterationSubsetFirst is set and this
            // is not the first page.
            SelectedSerialPrintDefinition.PrintDefs.Add(new StarPresentationPagePrintDef
            {
                Caption = obj.PageNameForSerialPrinting,
                Subsets = new List<StarSubset>(),
                PresPageName = obj.Text
            });

            // Selecting the newly added last page also reloads the subset list through the setter.
            SelectedPageOfCurrentDefinition = PagesContainedInSelectedDefinition[
                                                  PagesContainedInSelectedDefinition.Count - 1
                                             ];
            _hasDataChanged = true;
        }

        private void _OnAddSubset(StarSubsetExtension obj)
        {
        }

        /// <summary>
        /// Clears the flag and closes without sending anything; edits already made by index to the
        /// main page's definition lists stay in those objects. Throws if SetClosingDelegate was not
        /// called.
        /// </summary>
        private void _OnCancelClicked(object obj)
        {
            if (_hasDataChanged)
            {
                _hasDataChanged = false;
            }

            _closingWindow(obj);
        }

        /// <summary>
        /// The name checks run in order, and each shows a message without awaiting it: an empty
        /// name, the exact upper-case reserved word, then a name that matches an existing short
        /// caption ignoring case. "Pdfprintdef" or "MyPDFPRINTDEF" pass here, although the
        /// indexer's validation rejects them. An accepted name becomes a wrapper with caption
        /// "PdfPrintDefNew." plus the name, no pages and the iteration flag off.
        /// </summary>
        private void _OnCreateNewDefinition(string definitionName)
        {
            if (string.IsNullOrEmpty(definitionName))
            {
                DialogService.ShowContentDialogWithResultAsync("UniquePrintDefName",
                                                               "Bitte einen eindeutigen Namen für die Printdefinition angeben!");

                return;
            }

            if (definitionName.Equals("PDFPRINTDEF"))
            {
                DialogService.ShowContentDialogWithResultAsync("WrongPrintDefName",
                                                               "Name reserved. Please adjust print definition name!");

                return;
            }

            if (_serialPrintingDefinitions.Any(x => x.ShortCaption.ToUpperInvariant().Equals(
                definitionName.ToUpperInvariant())))
            {
                DialogService.ShowContentDialogWithResultAsync("UniquePrintDefNameExt",
                                                               "Name existiert bereits. Bitte einen eindeutigen Namen für die Printdefinition angeben!");

                return;
            }

            try
            {
                var definition = new PrintDefinitionExtended(definitionName,
                                                             "PdfPrintDefNew." + definitionName,
                                                             new List<StarPresentationPagePrintDef>(),
                                                             false);

                // The definition goes only into SerialPrintingDefinitions; no entry is added to
                // StarMainPage.StarPresentationPagePrintDefinitions here.
                _serialPrintingDefinitions.Add(definition);
                _hasDataChanged = true;
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex, 566, "_OnCreateNewDefinition");
            }
            finally
            {
                // Runs even when building the definition threw, so the data counts as changed
                // either way.
                _hasDataChanged = true;
            }
        }

        private void _OnDefinitionsKeyDown(PrintDefinitionExtended obj)
        {
            DialogService.ShowContentDialogWithResultAsync("_OnDefinitionsKeyDown not implemented");
        }

        private void _OnDefinitionTextBoxChanged()
        {
            DialogService.ShowContentDialogWithResultAsync("_OnDefinitionTextBoxChanged not implemented");
        }

        /// <summary>
        /// Clears all pages of the selected definition and gives it the update prefix so it is
        /// stored as changed, and marks the data as changed.
        /// </summary>
        private async void _OnDeleteAllPagesFromDefinition()
        {
            // The confirmation is awaited, and only DialogResult.Ok goes on.
            var result = await DialogService.ShowContentDialogWithResultAsync(
                             $"Do you want to delete all pages from definiotn '{
                                 SelectedSerialPrintDefinition.ShortCaption
                             }'?",
                             "Deleting all pages",
                             "Yes",
                             "No",
                             500,
                             300,
                             false);

            if (result != DialogResult.Ok)
            {
                return;
            }

            // Both the definition's own page defs and the bound page list are emptied; the subset
            // list is left as it is.
            _selectedSerialPrintDefinition.PrintDefs.Clear();
            _pagesContainedInSelectedDefinition.Clear();
            _selectedSerialPrintDefinition.Caption = _selectedSerialPrintDefinition.Caption.Replace(
                DefPrefix.PdfPrintDef,
                DefPrefix.PdfPrintDefUpdate);
            _hasDataChanged = true;
            // Raises change notices by name, because the collection instances themselves were not
            // replaced.
            OnPropertyChanged("SerialPrintingDefinitions");
            OnPropertyChanged("PagesContainedInSelectedDefinition");
        }

        /// <summary>
        /// Confirms before deleting. DeleteDefinition is async void and is not awaited, so this
        /// handler ends as soon as DeleteDefinition reaches its first await.
        /// </summary>
        private async void _OnDeleteSelectedDefinition(PrintDefinitionExtended obj)
        {
            if (obj == null)
            {
                return;
            }

            var result = await DialogService.ShowContentDialogWithResultAsync("ConfirmDeletePage",
                "DeletingDefinitionPage",
                "Accept",
                "cancel",
                500,
                300,
                true);

            if (result != DialogResult.Ok)
            {
                return;
            }

            DeleteDefinition(obj);
        }

        /// <summary>
        /// Deletes by renaming the matching definition in SerialPrintingDefinitions from
        /// "PdfPrintDef." (or "PdfPrintDefUpdate.") to "PdfPrintDefDelete." and saving, so the
        /// rename marks the definition for deletion. If the save reports a failed check, the rename
        /// is undone and the row stays.
        /// </summary>
        private async void DeleteDefinition(PrintDefinitionExtended obj)
        {
            // With nothing selected, shows a message through the main page and returns before
            // anything is renamed.
            if (SelectedSerialPrintDefinition == null)
            {
                await StarMainPage.ShowDialog("SelectPrintDef", true);

                return;
            }

            var shortCaption = SelectedSerialPrintDefinition.ShortCaption;
            foreach (var definition in SerialPrintingDefinitions)
            {
                // Maps the update prefix back to the plain one, so both plain and updated captions
                // match the selected short caption; only the first match is renamed.
                if (!IsNameFromPrintDefName(definition.Caption.Replace(DefPrefix.PdfPrintDefUpdate, DefPrefix.PdfPrintDef),
                    shortCaption))
                {
                    continue;
                }

                definition.Caption = definition.Caption.Replace(DefPrefix.PdfPrintDefUpdate, DefPrefix.PdfPrintDef)
                                               .Replace("PdfPrintDef.", "PdfPrintDefDelete.");
                // Only a match sets the flag. Without one, and with no other pending edits,
                // SavePrintDefOnServer returns true at once and nothing is sent.
                _hasDataChanged = true;
                break;
            }

            // A marked row stays in the list that the save sends, and the reload drops it; a row the
            // server does not hold yet is only taken out. Removes by the stored index rather than by
            // obj, so the index must still point at the selected row when this runs.
            if (!SelectedSerialPrintDefinition.Caption.StartsWith("PdfPrintDefDelete.", StringComparison.Ordinal))
            {
                SerialPrintingDefinitions.RemoveAt(SelectedSerialPrintDefinitionIndex);
            }

            // No success message is shown. obj is passed only as the fallback for the check, which
            // otherwise runs on SelectedSerialPrintDefinition.
            if (!await SavePrintDefOnServer(false, obj, false))
            {
                // Renames the first row whose caption has the delete prefix back to the plain
                // prefix; a row that had the update prefix comes back with the plain one.
                foreach (var definition2 in SerialPrintingDefinitions)
                {
                    if (!IsNameFromPrintDefName(definition2.Caption.Replace("PdfPrintDefDelete.", "PdfPrintDef."),
                        shortCaption))
                    {
                        continue;
                    }

                    definition2.Caption = definition2.Caption.Replace("PdfPrintDefDelete.", "PdfPrintDef.");

                    break;
                }
            }

            // Moves the selection one row back, clamped at zero: deleting at index 2 leaves index
            // 1, and deleting at index 0 leaves 0.
            if (SerialPrintingDefinitions.Count > 0)
            {
                SelectedSerialPrintDefinitionIndex = SelectedSerialPrintDefinitionIndex - 1;
                if (SelectedSerialPrintDefinitionIndex < 0)
                {
                    SelectedSerialPrintDefinitionIndex = 0;
                }
            }
            else
            {
                if (SerialPrintingDefinitions.Count != 0)
                {
                    return;
                }

                try
                {
                    // With no definitions left, the page and subset lists are emptied; a failure
                    // there is logged by message only.
                    StarSubsets.Clear();
                    PagesContainedInSelectedDefinition.Clear();
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.Message);
                }
            }
        }

        /// <summary>
        /// Removes the subset at the stored indexes from the main page's definition lists and from
        /// StarSubsets, so both must list the subsets in the same order. The argument is not used:
        /// SelectedStarSubset only guards against no selection, and an index out of range throws
        /// out of the handler.
        /// </summary>
        private void _OnDeleteSubset(StarSubsetExtension obj)
        {
            if (SelectedStarSubset == null)
            {
                return;
            }

            StarMainPage.StarPresentationPagePrintDefinitions[SelectedSerialPrintDefinitionIndex]
                        .PrintDefs[SelectedPageOfCurrentDefinitionIndex].Subsets.RemoveAt(
                             SelectedStarSubsetIndex
                         );

            StarSubsets.RemoveAt(SelectedStarSubsetIndex);
            _hasDataChanged = true;
        }

        private void _OnEditSubset(StarSubsetExtension obj)
        {
            DialogService.ShowContentDialogWithResultAsync("_OnEditSubset not implemented");
        }

        /// <summary>
        /// Stores the check box state on the selected definition. CheckPrintDef reads it, and when
        /// it is true, pages after the first may have no subsets. Does nothing when no definition
        /// is selected.
        /// </summary>
        private void _OnIterationChanged(bool isChecked)
        {
            try
            {
                if (SelectedSerialPrintDefinition == null)
                {
                    return;
                }

                SelectedSerialPrintDefinition.IterationSubsetFirst = isChecked;
                _hasDataChanged = true;
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex, 724, "_OnIterationChanged");
            }
        }

        private void _OnMouseLeftDownOnAllPages()
        {
            DialogService.ShowContentDialogWithResultAsync("_OnMouseLeftDownOnAllPages not implemented");
        }

        /// <summary>
        /// Swaps the selected page def with the next one in the main page's list through a
        /// temporary, then reruns the definition selection to rebuild the page and subset lists.
        /// Pages A, B, C with the first selected become B, A, C. The guard counts the bound page
        /// list, not the print defs.
        /// </summary>
        private void _OnMoveDownPage(PageNameExtension obj)
        {
            try
            {
                if (SelectedPageOfCurrentDefinition != null &&
                    SelectedPageOfCurrentDefinitionIndex < PagesContainedInSelectedDefinition.Count - 1)
                {
                    _hasDataChanged = true;
                    var current = StarMainPage.StarPresentationPagePrintDefinitions[
                        SelectedSerialPrintDefinitionIndex
                    ].PrintDefs[SelectedPageOfCurrentDefinitionIndex + 1];

                    StarMainPage.StarPresentationPagePrintDefinitions[SelectedSerialPrintDefinitionIndex]
                                .PrintDefs[SelectedPageOfCurrentDefinitionIndex + 1] = StarMainPage
                                                                                           .StarPresentationPagePrintDefinitions[
                                                                                                SelectedSerialPrintDefinitionIndex
                                                                                            ].PrintDefs[
                                                                                                SelectedPageOfCurrentDefinitionIndex
                                                                                            ];

                    StarMainPage.StarPresentationPagePrintDefinitions[SelectedSerialPrintDefinitionIndex]
                                .PrintDefs[SelectedPageOfCurrentDefinitionIndex] = current;
                    _ = SelectedSerialPrintDefinitionIndex;
                    _ = SelectedPageOfCurrentDefinitionIndex;
                    SelectedSerialPrintDefinition = SerialPrintingDefinitions[
                        SelectedSerialPrintDefinitionIndex
                    ];

                    // Executing the selection command reloads pages and subsets for the definition
                    // at the stored index, and that resets the page selection to the first page.
                    CommandSerialDefSelected.Execute(SelectedSerialPrintDefinition);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors moving down: swaps with the previous page def, so A, B, C with the last one
        /// selected become A, C, B. It needs an index above zero.
        /// </summary>
        private async void _OnMoveUpPage(PageNameExtension obj)
        {
            try
            {
                if (SelectedPageOfCurrentDefinition != null && SelectedPageOfCurrentDefinitionIndex > 0)
                {
                    _hasDataChanged = true;
                    var current = StarMainPage.StarPresentationPagePrintDefinitions[
                        SelectedSerialPrintDefinitionIndex
                    ].PrintDefs[SelectedPageOfCurrentDefinitionIndex - 1];

                    StarMainPage.StarPresentationPagePrintDefinitions[SelectedSerialPrintDefinitionIndex]
                                .PrintDefs[SelectedPageOfCurrentDefinitionIndex - 1] = StarMainPage
                                                                                           .StarPresentationPagePrintDefinitions[
                                                                                                SelectedSerialPrintDefinitionIndex
                                                                                            ].PrintDefs[
                                                                                                SelectedPageOfCurrentDefinitionIndex
                                                                                            ];

                    StarMainPage.StarPresentationPagePrintDefinitions[SelectedSerialPrintDefinitionIndex]
                                .PrintDefs[SelectedPageOfCurrentDefinitionIndex] = current;
                    _ = SelectedSerialPrintDefinitionIndex;
                    _ = SelectedPageOfCurrentDefinitionIndex;
                    SelectedSerialPrintDefinition = SerialPrintingDefinitions[
                        SelectedSerialPrintDefinitionIndex
                    ];

                    CommandSerialDefSelected.Execute(SelectedSerialPrintDefinition);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Asks to save only when something changed. The save is awaited; when it fails the check
        /// or the store, the changes stay and the window stays open.
        /// </summary>
        private async void _OnOkClicked(object obj)
        {
            if (_hasDataChanged)
            {
                if (await DialogService.ShowContentDialogWithResultAsync(
                        "Es sind nicht gespeicherte Printdefinitionen vorhanden. Speichern?",
                        "Saving changes",
                        "Yes",
                        "No",
                        500,
                        300,
                        false) == DialogResult.Ok)
                {
                    await _OnSavingDefinition(SelectedSerialPrintDefinition);
                    // _OnSavingDefinition leaves the flag set when the check or the store fails,
                    // so this return keeps the window open with the edits.
                    if (_hasDataChanged)
                    {
                        return;
                    }
                }

                // Also reached when the user declines to save: the flag is cleared without sending
                // anything and the window closes.
                _hasDataChanged = false;
            }

            _closingWindow(obj);
        }

        private void _OnPagesKeyDown(PageNameExtension obj)
        {
            DialogService.ShowContentDialogWithResultAsync("_OnPagesKeyDown not implemented");
        }

        private void _OnPrintPagesSelectionChanged(PageNameExtension obj)
        {
            DialogService.ShowContentDialogWithResultAsync("_OnPrintPagesSelectionChanged not implemented");
        }

        /// <summary>
        /// Save-as adds a copy of the selected server definition, with its own page list, named
        /// "PdfPrintDefNew." plus the new name; the original stays as it is. The name check
        /// is case-sensitive, unlike the one on create. A name that already exists does nothing and
        /// shows no message.
        /// </summary>
        private void _OnSaveAsDefinition(PrintDefinitionExtended selectedDefinition)
        {
            if (selectedDefinition != null)
            {
                var unique = true;
                if (string.IsNullOrEmpty(NewDefinitionName))
                {
                    return;
                }

                var shortCaption = NewDefinitionName;
                foreach (var definition in SerialPrintingDefinitions)
                {
                    if (string.Equals(definition.ShortCaption,
                        shortCaption))
                    {
                        unique = false;
                    }
                }

                if (unique)
                {
                    // The copy is taken from the main page's list at the stored index, not from
                    // selectedDefinition. ToList gives it a list of its own, and a null page list
                    // stays null.
                    var original = StarMainPage.StarPresentationPagePrintDefinitions[
                                       SelectedSerialPrintDefinitionIndex
                                   ];

                    var serialPresentationPagePrintDefs = new StarPresentationPagePrintDefs
                    {
                        Caption = "PdfPrintDefNew." + shortCaption,
                        PrintDefs = original.PrintDefs?.ToList(),
                        IterationSubsetFirst = original.IterationSubsetFirst
                    };
                    StarMainPage.StarPresentationPagePrintDefinitions.Add(serialPresentationPagePrintDefs);
                    var pdfShortCaption = _GetShortCaptionFromPdfCaption(serialPresentationPagePrintDefs.Caption);
                    SerialPrintingDefinitions.Add(new PrintDefinitionExtended(pdfShortCaption,
                        serialPresentationPagePrintDefs.Caption,
                        serialPresentationPagePrintDefs.PrintDefs,
                        serialPresentationPagePrintDefs.IterationSubsetFirst));

                    _hasDataChanged = true;
                    // The save is not awaited and its result is ignored. With saveAs set, only the
                    // new copy is checked, and on success the reload selects the first definition.
                    SavePrintDefOnServer(true, serialPresentationPagePrintDefs);
                }
            }
            else
            {
                DialogService.ShowContentDialogWithResultAsync("SelectPrintDef",
                                                               "Keine Printdefinition ausgewählt!");
            }
        }

        /// <summary>
        /// Marks the definition matching the selected short caption with the update prefix, then
        /// saves every definition. When the save fails, the first matching row gets the plain
        /// prefix back. With no selection, it only shows a message.
        /// </summary>
        private async Task _OnSavingDefinition(PrintDefinitionExtended selectedDefinition)
        {
            if (selectedDefinition != null)
            {
                foreach (var printSetupSerialPrintPdfPdfVM in SerialPrintingDefinitions)
                {
                    // This first match compares the caption as it stands, without mapping other
                    // prefixes.
                    if (!IsNameFromPrintDefName(printSetupSerialPrintPdfPdfVM.Caption,
                        selectedDefinition.ShortCaption))
                    {
                        continue;
                    }

                    printSetupSerialPrintPdfPdfVM.Caption = printSetupSerialPrintPdfPdfVM.Caption.Replace(
                        DefPrefix.PdfPrintDef,
                        DefPrefix.PdfPrintDefUpdate);

                    break;
                }

                if (!await SavePrintDefOnServer(false))
                {
                    foreach (var printSetupSerialPrintPdfPdfVM in SerialPrintingDefinitions)
                    {
                        // Maps the update prefix back so that the row just renamed is found; the
                        // return ends the method after the first match.
                        if (!IsNameFromPrintDefName(printSetupSerialPrintPdfPdfVM.Caption.Replace(DefPrefix.PdfPrintDefUpdate, DefPrefix.PdfPrintDef),
                            selectedDefinition.ShortCaption))
                        {
                            continue;
                        }

                        printSetupSerialPrintPdfPdfVM.Caption = printSetupSerialPrintPdfPdfVM.Caption.Replace(
                            DefPrefix.PdfPrintDefUpdate,
                            DefPrefix.PdfPrintDef);

                        return;
                    }
                }
            }
            else
            {
                await DialogService.ShowContentDialogWithResultAsync("SelectPrintDef",
                                                                     "Keine Printdefinition ausgewählt!");
            }
        }

        /// <summary>
        /// After confirmation, removes the page def at the stored indexes from the main page's
        /// list, then reruns the definition selection so the bound page and subset lists are
        /// rebuilt; the bound page list is not edited directly. Any failure, such as an index out
        /// of range, is only logged.
        /// </summary>
        private async void _OnSelectedPageDeleting(PageNameExtension obj)
        {
            try
            {
                if (SelectedPageOfCurrentDefinition == null)
                {
                    return;
                }

                var result = await DialogService.ShowContentDialogWithResultAsync("ConfirmDeletePage",
                    "DeletingDefinitionPage",
                    "Accept",
                    "cancel",
                    500, 300, true);

                if (result != DialogResult.Ok)
                {
                    return;
                }

                StarMainPage.StarPresentationPagePrintDefinitions[SelectedSerialPrintDefinitionIndex]
                            .PrintDefs.RemoveAt(SelectedPageOfCurrentDefinitionIndex);

                _hasDataChanged = true;
                CommandSerialDefSelected.Execute(SelectedSerialPrintDefinition);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Loads the chosen definition's data: its short caption goes into NewDefinitionName, the
        /// loader maps its pages onto the project pages, and the first page is selected. A null
        /// definition leaves the lists as they are, and the setter ignores the empty name, so the
        /// last name stays.
        /// </summary>
        private void _OnSerialDefinitionItemChanged(PrintDefinitionExtended obj)
        {
            if (obj == null)
            {
                NewDefinitionName = string.Empty;

                return;
            }

            NewDefinitionName = obj.ShortCaption;
            PagesContainedInSelectedDefinition.Clear();
            StarSubsets.Clear();
            var pages = PrintDefinitionAdditionalDataLoader.LoadPages(obj,
                _projectPages);
            PagesContainedInSelectedDefinition = new ObservableCollection<PageNameExtension>(pages);
            if (PagesContainedInSelectedDefinition.Any())
            {
                SelectedPageOfCurrentDefinition = PagesContainedInSelectedDefinition[0];
            }

            // This load, with both indexes at 0, replaces whatever the first page's selection just
            // put into StarSubsets.
            var subSets = PrintDefinitionAdditionalDataLoader.LoadSubsets(_starMainPage,
                                                                          _wcfConnector,
                                                                          obj,
                                                                          0,
                                                                          0);
            StarSubsets = new ObservableCollection<StarSubsetExtension>(subSets);
        }

        /// <summary>
        /// Only the subset object is stored; SelectedStarSubsetIndex, which the delete handler
        /// uses, is set separately.
        /// </summary>
        private void _OnStarSubsetsSelectionChanged(StarSubsetExtension obj)
        {
            SelectedStarSubset = obj;
        }

        private void _OnSubsetsKeyDown(StarSubsetExtension obj)
        {
            DialogService.ShowContentDialogWithResultAsync("_OnSubsetsKeyDown not implemented");
        }

        private void _OnSubsetsMoveDown(StarSubsetExtension obj)
        {
            DialogService.ShowContentDialogWithResultAsync("_OnSubsetsMoveDown not implemented");
        }

        /// <summary>
        /// Reloads the subsets for the page at the stored index. A negative index returns before
        /// anything is cleared. With no selected definition, it falls back to the row at the stored
        /// definition index.
        /// </summary>
        private void _OnSelectedPageOfCurrentDefinition()
        {
            if (SelectedPageOfCurrentDefinitionIndex < 0)
            {
                return;
            }

            StarSubsets.Clear();
            var subSets = PrintDefinitionAdditionalDataLoader.LoadSubsets(_starMainPage,
                _wcfConnector,
                SelectedSerialPrintDefinition ?? SerialPrintingDefinitions[SelectedSerialPrintDefinitionIndex],
                SelectedPageOfCurrentDefinitionIndex,
                SelectedSerialPrintDefinitionIndex);

            StarSubsets = new ObservableCollection<StarSubsetExtension>(subSets);
        }

        private void _OnSubsetsMoveUp(StarSubsetExtension obj)
        {
            DialogService.ShowContentDialogWithResultAsync("_OnSubsetsMoveUp not implemented");
        }

        #endregion

        /// <summary>
        /// Holds a new list of the definitions as they were passed in at load; later adds to or
        /// removes from the source list do not change it.
        /// </summary>
        public List<StarPresentationPagePrintDefs> InitialList { get; set; }

        /// <summary>
        /// Rebuilds the wrapper list from the given definitions, each with its short caption, then
        /// selects the first one and runs the selection command to load its pages and subsets. A
        /// definition whose wrapper cannot be built is logged and skipped, so the rest still load.
        /// With an empty list, the old selection is not cleared, so the command runs with whatever
        /// was selected before.
        /// </summary>
        private void _SetSerialPrintDefinitions(List<StarPresentationPagePrintDefs> list)
        {
            InitialList = new List<StarPresentationPagePrintDefs>(list);

            try
            {
                SerialPrintingDefinitions.Clear();

                foreach (var current in list)
                {
                    try
                    {
                        var caption = _GetShortCaptionFromPdfCaption(current.Caption);
                        SerialPrintingDefinitions.Add(new PrintDefinitionExtended(caption,
                            current.Caption,
                            current.PrintDefs,
                            current.IterationSubsetFirst));
                    }
                    catch (Exception ex)
                    {
                        GeneralControlsHelper.WriteToDebug(ex,
                            1007,
                            "_SetSerialPrintDefinitions");
                    }
                }

                if (SerialPrintingDefinitions != null && SerialPrintingDefinitions.Count > 0)
                {
                    SelectedSerialPrintDefinition = SerialPrintingDefinitions[0];
                }

                CommandSerialDefSelected.Execute(SelectedSerialPrintDefinition);
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex,
                                                   1016,
                                                   "_SetSerialPrintDefinitions");
            }
        }

        /// <summary>
        /// Checks one definition before a save and reports only the first problem, without awaiting
        /// the message. The definition needs at least one page; each page, in order, needs at least
        /// one subset, and each subset at least one element. With IterationSubsetFirst set, the
        /// first page after the first one that has no subsets ends the check with true. So for
        /// pages A (a subset with elements), B (no subsets) and C (an empty subset), the check
        /// passes and C is never examined.
        /// </summary>
        private bool CheckPrintDef(StarPresentationPagePrintDefs starPresentationPagePrintDefsIn)
        {
            if (starPresentationPagePrintDefsIn != null && starPresentationPagePrintDefsIn.PrintDefs != null &&
                starPresentationPagePrintDefsIn.PrintDefs.Count > 0)
            {
                for (var i = 0; i < starPresentationPagePrintDefsIn.PrintDefs.Count; i++)
                {
                    var current = starPresentationPagePrintDefsIn.PrintDefs[i];
                    if (current.Subsets == null || current.Subsets.Count == 0)
                    {
                        if (starPresentationPagePrintDefsIn.IterationSubsetFirst && i > 0)
                        {
                            break;
                        }

                        var text = $"Printdefinition '{
                            current.Caption
                        }' enthält für die Seite '{
                            current.PresPageName
                        }' kein Subset!";

                        // The text is appended to the message key and passed as one argument.
                        DialogService.ShowContentDialogWithResultAsync("PageDefWithoutSubset" + text);

                        return false;
                    }

                    foreach (var current2 in current.Subsets)
                    {
                        if (current2.SubsetElements != null && current2.SubsetElements.Count != 0)
                        {
                            continue;
                        }

                        var caption = $"Subset '{
                            current2.Caption
                        }' in Printdefinition '{
                            current.Caption
                        }' für die Seite '{
                            current.PresPageName
                        }' enthält keine Subsetelemente";

                        DialogService.ShowContentDialogWithResultAsync("PageDefWithoutSubsetElements" +
                                                                       caption);

                        return false;
                    }
                }
            }
            else
            {
                // A null definition, a null page list and an empty page list all end here.
                DialogService.ShowInfoDialogAsync("PrintDefWithoutPages",
                                                  "Printdefinition enthält keine Seiten!",
                                                  "");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Public entry for asking the user to save pending changes. It does nothing when Dirty is
        /// false; on yes it saves with the success message and ignores whether the save succeeded.
        /// </summary>
        public async void AskForChanges()
        {
            if (!Dirty)
            {
                return;
            }

            // This confirmation goes through the main page rather than the dialog service.
            if (await StarMainPage.ShowConfirmDialog("AenderungenSpeichern",
                                                     "SavingPrintDefsDialogConfirmation",
                                                     true,
                                                     MessageBoxButtons.YesNo,
                                                     MessageBoxIcon.Question))
            {
                await SavePrintDefOnServer(false);
            }
        }

        /// <summary>
        /// Checks and saves every definition in the list, not just one, then reloads them all from
        /// the server; when the check fails nothing is saved or reloaded, so the edits in this view
        /// stay. Returns true at once when nothing has changed, and otherwise returns false when the
        /// check fails or the definitions could not be stored.
        /// </summary>
        private async Task<bool> SavePrintDefOnServer(bool saveAs,
                                                      StarPresentationPagePrintDefs printDefIn = null,
                                                      bool showMessage = true)
        {
            var checkOk = true;
            try
            {
                if (!_hasDataChanged)
                {
                    return true;
                }

                // With saveAs set and no definition given, checkOk stays true and the save goes
                // ahead unchecked.
                if (saveAs)
                {
                    if (printDefIn != null)
                    {
                        checkOk = CheckPrintDef(printDefIn);
                    }
                }
                else
                {
                    // A normal save checks only the selected definition, or printDefIn when
                    // nothing is selected, even though every definition is sent.
                    checkOk = CheckPrintDef(SelectedSerialPrintDefinition ?? printDefIn);
                }

                if (checkOk)
                {
                    await _SaveData(showMessage);

                    // The reload calls _SetSerialPrintDefinitions, which selects the first definition
                    // again, so the user's selection is lost after every save. The main page gets the
                    // reloaded list too, as the edits by index go to its list.
                    StarMainPage.StarPresentationPagePrintDefinitions = await _wcfConnector.GetPdfSerialDefinitionsAsync();
                    _SetSerialPrintDefinitions(StarMainPage.StarPresentationPagePrintDefinitions);
                }
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex,
                                                   1102,
                                                   "SavePrintDefOnServer");

                // _SaveData clears the flag only once the server took the list, so a throw before
                // that is a failed save; one in the reload after it is not.
                checkOk = !_hasDataChanged;
            }

            return checkOk;
        }

        /// <summary>
        /// Sends the list and clears the flag without the check and the reload that
        /// SavePrintDefOnServer adds.
        /// </summary>
        public async Task SaveData(bool showMessage)
        {
            await _SaveData(showMessage);
        }

        /// <summary>
        /// Builds a new StarPresentationPagePrintDefs from each wrapper's caption, pages and
        /// iteration flag, in list order, and sends them all in one call. Rows whose caption marks
        /// them for deletion are included. The flag is cleared only after that call returns; a
        /// throw leaves it set.
        /// </summary>
        private async Task _SaveData(bool showMessage)
        {
            var list = new List<StarPresentationPagePrintDefs>(SerialPrintingDefinitions.Count);
            list.AddRange(SerialPrintingDefinitions.Select(definition => new StarPresentationPagePrintDefs
            {
                Caption = definition.Caption,
                PrintDefs = definition.PrintDefs,
                IterationSubsetFirst = definition.IterationSubsetFirst
            }));

            await _wcfConnector.SetPdfSerialDefinitionsAsync(list);
            _hasDataChanged = false;
            if (showMessage)
            {
                await DialogService.ShowContentDialogWithResultAsync("SaveOk", "");
            }
        }

        /// <summary>
        /// Never assigned here, so it always reads null; per-property messages come from the
        /// indexer.
        /// </summary>
        public string Error { get; }

        /// <summary>
        /// Validates only NewDefinitionName and returns the first matching message: first for an
        /// empty or null name, then for any name that contains the reserved word once upper-cased,
        /// so "MyPdfPrintDef" is rejected. Every other property name gets null.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string result = null;
                if (name == "NewDefinitionName")
                {
                    if (string.IsNullOrEmpty(NewDefinitionName))
                    {
                        return "Bitte einen eindeutigen Namen für die Printdefinition angeben!";
                    }

                    if (NewDefinitionName.ToUpper().Contains("PDFPRINTDEF"))
                    {
                        return "Name reserved. Please adjust print definition name!";
                    }
                }

                return result;
            }
        }

        public StarDims StarDims { get; set; }

        /// <summary>
        /// Reads and writes the same flag that the handlers set. The handlers write the field
        /// directly, so only assignments through Dirty go through Set.
        /// </summary>
        public bool Dirty
        {
            get { return _hasDataChanged; }
            set { Set(ref _hasDataChanged, value); }
        }

        /// <summary>
        /// Hides the base member with new, so calls through a base-class reference do not reach it;
        /// it only stores the dims.
        /// </summary>
        public new void SetDims(StarDims metaDataDims)
        {
            StarDims = metaDataDims;
        }

        #region Fields

        /// <summary>
        /// Turns a stored caption into the name shown to the user. It removes every
        /// DefPrefix.PdfPrintDef, or, if there is none, every DefPrefix.PdfPrintDefNew, then cuts
        /// at the first dot when the dot is not the first character. If "Sales.Report" remains
        /// after the prefix is removed, "Sales" is returned. A null caption throws inside, the
        /// error is logged, and null comes back.
        /// </summary>
        public static string _GetShortCaptionFromPdfCaption(string longCaptionIn)
        {
            var shortCaption = longCaptionIn;
            try
            {
                if (shortCaption.IndexOf(DefPrefix.PdfPrintDef, StringComparison.Ordinal) >= 0)
                {
                    shortCaption = longCaptionIn.Replace(DefPrefix.PdfPrintDef, "");
                }
                else if (shortCaption.IndexOf(DefPrefix.PdfPrintDefNew, StringComparison.Ordinal) >= 0)
                {
                    shortCaption = longCaptionIn.Replace(DefPrefix.PdfPrintDefNew, "");
                }

                var dotIndex = shortCaption.IndexOf(".", StringComparison.Ordinal);
                if (dotIndex > 0)
                {
                    shortCaption = shortCaption.Substring(0,
                        dotIndex);
                }
            }
            catch (Exception ex)
            {
                GeneralControlsHelper.WriteToDebug(ex,
                                                   436,
                                                   "_GetShortCaptionFromPdfCaption");
            }

            return shortCaption;
        }

        private readonly IResourcesService _resourcesService;

        /// <summary>
        /// Set by SetClosingDelegate and called by OK and Cancel with their command parameter.
        /// </summary>
        private ClosingDialogDelegate _closingWindow;

        private IDialogService _dialogService;
        /// <summary>
        /// Shared dirty flag. The edit handlers set it; it is cleared by _SaveData after a
        /// successful send, by Cancel, and by OK when the user declines to save.
        /// SavePrintDefOnServer skips everything while it is false.
        /// </summary>
        private bool _hasDataChanged;

        private string _newDefinitionName;

        private ObservableCollection<PageNameExtension> _pagesContainedInSelectedDefinition;

        /// <summary>
        /// Source of the page names for the project page list; set only in
        /// GetInformationFromStarMainProject.
        /// </summary>
        private PresProject _presProject;

        private ObservableCollection<PageNameExtension> _projectPages;

        private PageNameExtension _selectedPageOfCurrentDefinition;

        private PageNameExtension _selectedProjectName;

        private PrintDefinitionExtended _selectedSerialPrintDefinition;

        private StarSubsetExtension _selectedStarSubset;

        private ObservableCollection<PrintDefinitionExtended> _serialPrintingDefinitions;

        /// <summary>
        /// Owner of StarPresentationPagePrintDefinitions, the list that the move, delete-page,
        /// delete-subset and save-as handlers change by index.
        /// </summary>
        private IStarMainPage _starMainPage;

        private ObservableCollection<StarSubsetExtension> _starSubsets;

        /// <summary>
        /// Used to load subsets and to send and reload the definitions; set only in
        /// GetInformationFromStarMainProject.
        /// </summary>
        private IWcfConnector _wcfConnector;

        #region ComboBox and Listbox indexes or current-values

        /// <summary>
        /// Handlers read these indexes, which are set through the public properties, rather than
        /// the selected objects when they index the lists; the indexes are not checked against the
        /// list sizes.
        /// </summary>
        private int _selectedPageOfCurrentDefinitionIndex;

        private int _selectedSerialPrintDefinitionIndex;

        private int _selectedProjectPageIndes;

        private int _selectedStarSubsetIndex;

        /// <summary>
        /// Backing fields for the two selection flags; their setters keep them in step with the
        /// selected definition and project page.
        /// </summary>
        private bool _isSerialDefinitionSelected;
        private bool _isSerialDefinitionAndDefinitionsPageSelected;

        #endregion

        #endregion
    }
}
