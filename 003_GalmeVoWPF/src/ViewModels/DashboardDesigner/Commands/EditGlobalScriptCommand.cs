/*
 * Opens the project-wide script in the script editor dialog and writes the edited text back to the
 * project. Execute marks the main page busy and builds the editor from GetGlobalScript's text and
 * three callbacks: save and compile, convert between the two stored script properties, and a close
 * action that clears the busy state. It then waits for the dialog and runs one more save and
 * compile when the editor exits with Yes. Saving always goes to GlobalScriptPlus, while
 * ConvertScript copies text between GlobalScript and GlobalScriptPlus after asking the user.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using CalvoVia;
using CalvoVia.Project;
using System.Threading.Tasks;
using System.Windows.Input;
using GalmeVo.WPF.Localization;
using Unity;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class EditGlobalScriptCommand : ICommand
    {

        private readonly StarMainPage _starMainPage;
        private readonly IDialogService _dialogService;
        public event EventHandler? CanExecuteChanged;
        public EditGlobalScriptCommand(StarMainPage starMainPage)
        {
            _starMainPage = starMainPage;
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
        }
        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public async void Execute(object? parameter)
        {
            _starMainPage.SetBusyIndicator("EditGlobalScript", true);
            _starMainPage.SetMouseWait();
            // The last two editor arguments stay null here, though the page-script command fills
            // them with a start line and the main page, so this editor opens with no line to jump
            // to.
            var scriptEditorViewModel = new ScriptEditorViewModel(GetGlobalScript(),
                async (obj) => SaveAndCompile(obj), ConvertScript,
                () =>
                {
                    _starMainPage.ClearBusyIndicator("no source");
                    _starMainPage.ClearMouseWait();
                    return;
                }
                , null, null);

            // Blocks until the dialog closes, then saves again only when the exit result is Yes.
            _dialogService.ShowContentDialogAsync<IScripEditorView>(scriptEditorViewModel).ConfigureAwait(true).GetAwaiter().GetResult();
            if (scriptEditorViewModel.DialogResultOnExit.GetValueOrDefault() == DialogResult.Yes)
            {
                await SaveAndCompileAsync(scriptEditorViewModel);
            }
        }

        /// <summary>
        /// Lets the save be passed as the editor's callback; the callback starts
        /// SaveAndCompileAsync without awaiting it.
        /// </summary>
        private async void SaveAndCompile(ScriptEditorViewModel editorViewModel)
        {
            await SaveAndCompileAsync(editorViewModel);
        }

        /// <summary>
        /// Stores the editor text in GlobalScriptPlus, flags the project and the designer as
        /// changed, and compiles the text under the name "global". Only compile entries marked as
        /// errors are listed in the editor, so warnings are dropped. The busy message is cleared in
        /// the finally block even if the compile throws.
        /// </summary>
        public async Task SaveAndCompileAsync(ScriptEditorViewModel editorViewModel)
        {
            try
            {
                editorViewModel.SetBusyMessage("Compile GlobalScript");

                editorViewModel.ClearErrors();
                _starMainPage.PresProject.GlobalScriptPlus = editorViewModel.ScriptContent;
                _starMainPage.PresProject.DoNotAllowCompileScriptForStarlightPlus = true;
                _starMainPage.PresProject.Changed = true;
                DashboardDesignerHelper.Changed = true;
                await _starMainPage.CallCompileAssembly(true, editorViewModel.ScriptContent, false, "global", null);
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
                editorViewModel.ClearBusyMessage();
            }
        }

        private void ImportScriptFromStarlight(ScriptEditorViewModel editorViewModel)
        {
            // Converts the stored GlobalScript into the Plus format and puts it only in the
            // editor; the project keeps its GlobalScriptPlus until the next save.
            editorViewModel.ScriptContent = ReplaceWithActualObjectDeclarations(_starMainPage.PresProject.GlobalScript, true);
            _starMainPage.ActPage.PresPage.SetChanged();
        }

        private void ExportScriptToStarlight(ScriptEditorViewModel editorViewModel)
        {
            // Reads the stored GlobalScriptPlus rather than the editor's text, so edits not yet
            // saved are not part of the export.
            _starMainPage.PresProject.GlobalScript = ReplaceWithActualObjectDeclarations(_starMainPage.PresProject.GlobalScriptPlus, false);
            _starMainPage.PresProject.Changed = true;
        }

        private void ConvertScript(ScriptEditorViewModel editorViewModel, bool exportToStarlightIn)
        {
            // Importing needs a non-empty GlobalScript; without one a warning is shown and nothing
            // changes. Either direction then needs a Yes in the confirmation dialog before the
            // conversion and the closing info dialog happen.
            if (!exportToStarlightIn)
            {
                if (string.IsNullOrEmpty(_starMainPage.PresProject.GlobalScript))
                {
                    _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = "ExistNoGlobalScriptInStarlight".GetLocalized(), DialogType = DialogType.Ok, DialogIcon = DialogIcon.Warning, CanResize = false, CanMaximize = false });
                    return;
                }
            }
            string message = exportToStarlightIn ? "ConvertGlobalScriptToStarlight".GetLocalized() : "ConvertGlobalScriptFromStarlight".GetLocalized();
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = message, DialogType = DialogType.YesNo, DialogIcon = DialogIcon.Question, CanResize = false, CanMaximize = false }).ConfigureAwait(true).GetAwaiter().GetResult();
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
                message = exportToStarlightIn ? Localization.Localization.LocalizationFuncs.GetTs("ConvertGlobalScriptToStarlightOk", "Convert GlobalScript to Starlight finished") : Localization.Localization.LocalizationFuncs.GetTs("ConvertGlobalScriptFromStarlightOk", "Convert GlobalScript from Starlight finished");
                _dialogService.ShowInfoDialogAsync(message, "OK", "LANRAVAN.starlight+", 500, 300, false);
            }
        }
        private string GetGlobalScript()
        {
            // GlobalScriptPlus is used when it has text, otherwise GlobalScript; when both are
            // empty the default template is returned.
            var script = !string.IsNullOrEmpty(_starMainPage.PresProject.GlobalScriptPlus) ? _starMainPage.PresProject.GlobalScriptPlus : _starMainPage.PresProject.GlobalScript;
            if (string.IsNullOrEmpty(script))
            {
                script = CreateFGlobalScript();
            }
            else
            {
                string strStarLoadStatic = "\r\n\r\nPublic Sub Presentation_Load(Param As String)\r\nEnd Sub\r\n\r\n";
                // A script without Presentation_Load gets an empty one inserted two characters
                // before "Public Sub New()". With a CRLF before the constructor, this places the
                // stub ahead of that line break; for example, a constructor at index 50 gives an
                // insert at 48.
                if (script.IndexOf("Public Sub Presentation_Load") < 0)
                {
                    string constructorSignature = "Public Sub New()";
                    int pos = script.IndexOf(constructorSignature, 0);
                    if (pos > 0)
                    {
                        script = script.Insert(pos - 2, strStarLoadStatic);
                    }
                    else
                    {
                        // When the constructor is missing or starts the script at index 0, the
                        // whole script is replaced by the template and its old text is dropped.
                        script = CreateFGlobalScript();
                    }
                }
            }
            return script;
        }

        /// <summary>
        /// Builds the default script: one class deriving from CodePresentation with empty
        /// Presentation_Load, Presentation_AfterLoaded, InitCodePresentation2 and constructor,
        /// wrapped with the import block produced from an empty import list.
        /// </summary>
        private string CreateFGlobalScript()
        {
            return ScriptsPlus.FinalizeAndInsertImports(ScriptsPlus.CleanImports("") + @"
Public Class CodePresentation2

Inherits CodePresentation

Public Sub Presentation_Load(Param As String)
End Sub


Public Sub Presentation_AfterLoaded(Param As String)
End Sub

Public Sub InitCodePresentation2(ByVal project As StarMainPage)
StarMainPage = project
prj= project
End Sub


'Class Constructor
Public Sub New()
End Sub
End Class
", false);
        }

        public string ReplaceWithActualObjectDeclarations(string script, bool forStarlightPlusIn)
        {
            // The flag picks the helper set. True cleans, converts and re-inserts imports with
            // ScriptsPlus for the Plus format, and false does the same with Scripts for the other
            // format.
            script = forStarlightPlusIn ? ScriptsPlus.CleanImports(script) : Scripts.CleanImports(script);
            script = forStarlightPlusIn ? ScriptsPlus.FinalizeAndInsertImports(ScriptsPlus.ConvertScriptToStarlightPlus(script), false) :
                Scripts.FinalizeAndInsertImports(Scripts.ConvertScriptToStarlight(script), false);
            return script;
        }

    }
}
