/*
 * Opens the active page's script in the script editor, optionally creating and jumping to a
 * handler method named from the command parameter, and writes the edited text back to a page.
 * Editing needs GlobalScriptPlus to be non-null; otherwise the user is offered the global script
 * editor instead. The virtual GetMethodSuffix supplies the handler name, the virtual
 * AddMethodIfNeeded adds a missing handler, and GetMethodLineNumber turns its position into the
 * editor's start line. Saving stores the text in the selected page's PageScriptPlus and compiles
 * it, while ConvertScript copies between PageScript and PageScriptPlus after a confirmation.
 */
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using CalvoVia;
using CalvoVia.Project;
using CalvoVia.Server;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using VelnoNia;
using VelnoNia.PresInterfaces;
using Unity;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class EditPageScriptCommand : ADesignerModeCommand
    {

        protected readonly StarMainPage _starMainPage;
        protected readonly IDialogService _dialogService;
        /// <summary>
        /// Optional; when null, the pages tab's script status is not refreshed after editing.
        /// </summary>
        protected readonly DashboardPagesTabViewModel? _dashboardPagesTabViewModel;
        public EditPageScriptCommand(IStarSettings starSettings, StarMainPage starMainPage, DashboardPagesTabViewModel? dashboardPagesTabViewModel = null) : base(starSettings)
        {
            _starMainPage = starMainPage;
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            _dashboardPagesTabViewModel = dashboardPagesTabViewModel;
        }

        public override async void Execute(object? parameter)
        {
            // The single-argument form runs without a fallback parameter.
            Execute(parameter, null);
        }

        public override async void Execute(object? parameter, object? fallBackParameter = null)
        {

            // Only null stops editing here; an empty GlobalScriptPlus still opens the page editor.
            if (_starMainPage.PresProject.GlobalScriptPlus == null)
            {
                var result = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = "CompileGlobalScriptFirst".GetLocalized() + "\r\n" + "DoYouWantToOpenGlobalScript".GetLocalized(), DialogType = DialogType.YesNo, DialogIcon = DialogIcon.Question, CanResize = false, CanMaximize = false, Width = 500 }).ConfigureAwait(true).GetAwaiter().GetResult();
                if (result == DialogResult.Yes)
                {
                    // The global script editor runs instead, and the page editor is not opened in
                    // this call.
                    var editGlobalScript = new EditGlobalScriptCommand(_starMainPage);
                    editGlobalScript.Execute(null);
                }
            }
            else
            {
                // The busy indicator and wait cursor stay on until the editor's close callback
                // clears them.
                _starMainPage.SetBusyIndicator("EditPageScript", true);
                _starMainPage.SetMouseWait();
                var ObjectScriptContent = ScriptHelper.GetPageScript(_starMainPage.ActPage);
                int? pos = null;
                // The base returns the parameter only when it is a string, so any other parameter
                // skips the method lookup and the editor opens with no start line.
                var methodSuffix = GetMethodSuffix(parameter);
                if (!string.IsNullOrWhiteSpace(methodSuffix))
                {
                    // The alternative name is empty for other parameters and TargetName_UiD for a
                    // server action. It is set to null when it equals the method name, so the same
                    // text is not searched twice.
                    string? alterName = string.Empty;
                    if (parameter is ServerAction serverAction)
                    {
                        alterName = serverAction.TargetName + "_" + serverAction.UiD;
                        if (alterName.Equals(methodSuffix))
                        {
                            alterName = null;
                        }
                    }
                    //special cases
                    bool addPageNameTmp = (methodSuffix.Contains("_AfterActivated") || methodSuffix.Contains("_Activated"));
                    ObjectScriptContent = AddMethodIfNeeded(ObjectScriptContent, methodSuffix, out var alterNameIsUsed, alterName, addPageNameTmp); //affects pos
                    // The line is looked up under whichever name the script actually contains.
                    pos = alterNameIsUsed ? GetMethodLineNumber(ObjectScriptContent, alterName) : GetMethodLineNumber(ObjectScriptContent, methodSuffix); //affects pos
                    // A found method yields a line of at least 2 and a null line compares false.
                    // So the fallback runs only when the match is on the script's first line and a
                    // fallback parameter was given.
                    if (pos <= 2 && fallBackParameter != null)
                    {
                        //write into script of page
                        alterName = string.Empty;
                        if (fallBackParameter is ServerAction serverActionFallback)
                        {
                            alterName = serverActionFallback.TargetName + "_" + serverActionFallback.UiD;
                            if (alterName.Equals(methodSuffix))
                            {
                                alterName = null;
                            }
                        }
                        if (!string.IsNullOrEmpty(alterName))
                        {
                            // The fallback adds the stub without the page name; pos is recomputed
                            // only when the first lookup had matched the alternative name.
                            ObjectScriptContent = AddMethodIfNeeded(ObjectScriptContent, methodSuffix, out var alterNameIsUsedFallback, alterName, false);
                            if (alterNameIsUsed)
                            {
                                pos = GetMethodLineNumber(ObjectScriptContent, alterName);
                            }
                            
                        }

                    }

                }

                // Unlike the global script editor, this one gets the start line and the main page.
                var scriptEditorViewModel = new ScriptEditorViewModel(ObjectScriptContent,
                async (obj) => SaveAndCompile(obj), ConvertScript,
                () =>
                {
                    _starMainPage.ClearBusyIndicator("no source");
                    _starMainPage.ClearMouseWait();
                    return;
                }
                , pos, _starMainPage);
                _dialogService.ShowContentDialogAsync<IScripEditorView>(scriptEditorViewModel).ConfigureAwait(true).GetAwaiter().GetResult();
                if(_dashboardPagesTabViewModel is not null)
                {
                    // The tab shows red and the not-activated text while the active page's script
                    // is deactivated, and green otherwise; this runs after the dialog has closed.
                    _dashboardPagesTabViewModel.IsActivColor = _starMainPage.ActPage.PresPage.DeactivateScript ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Green;
                    _dashboardPagesTabViewModel.IsActivText = _starMainPage.ActPage.PresPage.DeactivateScript ?   "ScriptIsNotActivated".GetLocalized() :   "ScriptIsActivated".GetLocalized() ;

                }
              
                // Exiting with Yes saves and compiles once more.
                if (scriptEditorViewModel.DialogResultOnExit.GetValueOrDefault() == DialogResult.Yes)
                {
                    await SaveAndCompileAsync(scriptEditorViewModel);
                }
            }
        }

        private async void SaveAndCompile(ScriptEditorViewModel editorViewModel)
        {
            await SaveAndCompileAsync(editorViewModel);
        }
        /// <summary>
        /// Subclasses derive the handler name from the parameter; the base uses the parameter only
        /// when it is a string and returns null otherwise.
        /// </summary>
        protected virtual string GetMethodSuffix(object parameter)
        {
            return parameter as string;
        }

        /// <summary>
        /// When the editor's selected page is not the active one, that page is loaded and made
        /// active for the save and compile. The previous page is put back after the compile, so the
        /// compile runs under the edited page's name.
        /// </summary>
        private async Task SaveAndCompileAsync(ScriptEditorViewModel editorViewModel)
        {
            IStarPage? activePageTmp = null;
            if (string.Equals(editorViewModel.SelectedPageName, _starMainPage.ActPage.PageName.Text))
            {
                _starMainPage.ActPage.PresPage.PageScriptPlus = new PageScript { Script = editorViewModel.ScriptContent };
                // A missing deactivate choice is stored as false.
                _starMainPage.ActPage.PresPage.DeactivateScript = editorViewModel.DeactivatePageScript.GetValueOrDefault();
            }
            else
            {
                activePageTmp = _starMainPage.ActPage;
                _starMainPage.ActPage = _starMainPage.GetPageFromNameLoad(editorViewModel.SelectedPageName).ConfigureAwait(true).GetAwaiter().GetResult();
                _starMainPage.ActPage.PresPage.PageScriptPlus = new PageScript { Script = editorViewModel.ScriptContent };
                _starMainPage.ActPage.PresPage.DeactivateScript = editorViewModel.DeactivatePageScript.GetValueOrDefault();

            }


            try
            {
                editorViewModel.SetBusyMessage("Compile PageScript");
                editorViewModel.ClearErrors();
                // Project and designer are flagged as changed before compiling, and only compile
                // entries marked as errors reach the editor.
                _starMainPage.PresProject.DoNotAllowCompileScriptForStarlightPlus = true;
                _starMainPage.ActPage.PresPage.SetChanged();
                DashboardDesignerHelper.Changed = true;
                DashboardDesignerHelper.ChangedForCollaboration = true;
                await _starMainPage.CallCompileAssembly(true, editorViewModel.ScriptContent, true, _starMainPage.ActPage.PresPage.PageName.Text);
                if (activePageTmp is not null)
                {
                    _starMainPage.ActPage = activePageTmp;
                }
                foreach (var item in _starMainPage.BuildScripts.CompileErrors)
                {
                    if (item.isError)
                    {
                        editorViewModel.AddError(item);
                    }
                }
            }
            finally
            {
                // Cleared in finally so the editor is not left busy when compiling throws.
                editorViewModel.ClearBusyMessage();
            }
        }

        private void ImportScriptFromStarlight(ScriptEditorViewModel editorViewModel)
        {
            // Looks the page up by the editor's selected name; when the page or its PageScript is
            // missing, nothing happens. The converted text goes only into the editor.
            var pos = _starMainPage.GetPageIndexFromName(editorViewModel.SelectedPageName);
            if (pos >= 0)
            {
                var starPage = _starMainPage[pos];
                if (starPage is not null && starPage.PresPage.PageScript is not null)
                {
                    editorViewModel.ScriptContent = ScriptHelper.ReplaceWithActualObjectDeclarations(starPage, starPage.PresPage.PageScript.Script, true, starPage.PresPage);
                    starPage.PresPage.SetChanged();
                }

            }
        }
        private void ExportScriptToStarlight(ScriptEditorViewModel editorViewModel)
        {
            // Exports the editor's current text rather than the stored PageScriptPlus, and creates
            // the page's PageScript when it has none.
            var pos = _starMainPage.GetPageIndexFromName(editorViewModel.SelectedPageName);
            if (pos >= 0)
            {
                var starPage = _starMainPage[pos];
                if (starPage is not null)
                {
                    if (starPage.PresPage.PageScript is null)
                    {
                        starPage.PresPage.PageScript = new PageScript();
                    }
                    starPage.PresPage.PageScript.Script = ScriptHelper.ReplaceWithActualObjectDeclarations(starPage, editorViewModel.ScriptContent, false, starPage.PresPage);
                    starPage.PresPage.SetChanged();

                }

            }
        }

        private async void ConvertScript(ScriptEditorViewModel editorViewModel, bool exportToStarlightIn)
        {
            // The empty-script check and the page name in the messages use the active page, while
            // the conversion itself targets the page selected in the editor.
            if (!exportToStarlightIn)
            {
                if (_starMainPage.ActPage.PresPage.PageScript is null || string.IsNullOrEmpty(_starMainPage.ActPage.PresPage.PageScript.Script))
                {
                    var message2 = Localization.Localization.LocalizationFuncs.GetTs("ExistNoPageScriptInStarlight", "PageScript ({0}) has not yet been defined in Starlight");
                    _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = string.Format(message2, _starMainPage.ActPage.PresPage.PageName.Text), DialogType = DialogType.Ok, DialogIcon = DialogIcon.Warning, CanResize = false, CanMaximize = false }).ConfigureAwait(true);
                    return;
                }
            }
            string message = exportToStarlightIn ? Localization.Localization.LocalizationFuncs.GetTs("ConvertPageScriptToStarlight", "Convert PageScript ({0}) to Starlight?") : Localization.Localization.LocalizationFuncs.GetTs("ConvertPageScriptFromStarlight", "Convert PageScript({0}) from Starlight and overwrite this code ?");
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = string.Format(message, _starMainPage.ActPage.PresPage.PageName.Text), DialogType = DialogType.YesNo, DialogIcon = DialogIcon.Question, CanResize = false, CanMaximize = false }).ConfigureAwait(true).GetAwaiter().GetResult();
            if (result == DialogResult.Yes)
            {
                if (exportToStarlightIn)
                {
                    ExportScriptToStarlight(editorViewModel);
                }
                else
                {
                    ImportScriptFromStarlight(editorViewModel);
                }
                message = exportToStarlightIn ? Localization.Localization.LocalizationFuncs.GetTs("ConvertPageScriptToStarlightOk", "Convert PageScript ({0}) to Starlight finished") : Localization.Localization.LocalizationFuncs.GetTs("ConvertPageScriptFromStarlightOk", "Convert PageScript({0}) from Starlight finished");
                message = string.Format(message, _starMainPage.ActPage.PresPage.PageName.Text);
                await _dialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+", 500, 300, false);
            }

        }


        private int? GetMethodLineNumber(string scriptContent, string methodSuffix)
        {
            int lineCounter = 0;
            using (StringReader reader = new StringReader(scriptContent))
            {
                string? line;
                while ((line = reader.ReadLine()) != null)
                {
                    lineCounter++;

                    if (line.Contains(methodSuffix))
                    {
                        return lineCounter + 1;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Looks for the suffix, then for a non-empty alternative name, and reports in useAlterName
        /// whether only the latter was found. A stub with a PageName parameter is written only when
        /// neither is found and the active page has a name.
        /// </summary>
        protected virtual string AddMethodIfNeeded(string scriptContent, string methodSuffix, out bool useAlterName, string? alterName = null, bool appendPageName = true)
        {
            string pageName = _starMainPage.ActPage.PageName.Text;
            var pos = scriptContent.IndexOf(methodSuffix);
            useAlterName = false;
            if (pos < 0 && !string.IsNullOrEmpty(alterName))
            {
                pos = scriptContent.IndexOf(alterName);
                if (pos >= 0)
                {
                    useAlterName = true;
                }
            }
            if (!string.IsNullOrWhiteSpace(pageName))
            {
                if (pos < 0)
                {
                    pageName = CleanVbName(pageName);
                    var strPageMethod = string.Empty;
                    if (appendPageName)
                    {
                        strPageMethod = "Public Sub " + pageName + methodSuffix + " (PageName As String)\n\r\n\rEnd Sub\n\r\n\r";
                    }
                    else
                    {
                        strPageMethod = "Public Sub " + methodSuffix + " (PageName As String)\n\r\n\rEnd Sub\n\r\n\r";
                    }
                    // The stub goes four characters before the marker comment, so a marker at
                    // index 200 gives an insert at 196. Without the marker, or with it at index 0,
                    // the script is unchanged.
                    var posComm = scriptContent.IndexOf("'s/////////////// Don't change", 0);
                    if (posComm > 0)
                    {
                        posComm = posComm - 4;
                        scriptContent = scriptContent.Insert(posComm, strPageMethod);
                    }
                }
            }
            return scriptContent;
        }
        protected string CleanVbName(string name)
        {
            // Drops parentheses and turns spaces and hyphens into underscores, so "Sales (Q1)-A"
            // becomes Sales_Q1_A.
            return name.Replace("(", "").Replace(")", "").Replace(" ", "_").Replace("-", "_");
        }
    }

}
