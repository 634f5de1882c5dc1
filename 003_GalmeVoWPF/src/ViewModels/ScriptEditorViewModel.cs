/*
 * Backs the script editor dialog, in which a page's VB script is viewed and edited in an Actipro
 * SyntaxEditor, or the global script when no main page is given. The caller passes the initial
 * text and delegates for save-and-compile, import/export conversion and the loaded notification.
 * Unsaved edits are tracked through DocumentChangedCommand; the flag is cleared after saving or
 * loading another page. Changing SelectedPageName may ask for confirmation and then reload the
 * chosen page's script asynchronously. Go-to-line commands move the editor caret, file commands
 * read and write .vb files, and OK or Cancel records DialogResultOnExit and raises
 * InvokeCloseControl so the host can close the dialog.
 */
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.Commanding;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using Syncfusion.Windows.Edit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using Unity;

namespace GalmeVo.WPF.ViewModels
{
    public class ScriptEditorViewModel : ViewModelBase, IDialog, INotifyAboutLoaded, IClosableControl, ISize, IMinSize
    {
        #region Fields

        /// <summary>
        /// Matches any run of non-digits; the go-to setters store input only when this finds
        /// nothing.
        /// </summary>
        private readonly Regex LineNumberRegex;
        private readonly GalmeVo.WPF.Presentation.MainPage.StarMainPage _starMainPage;
        private readonly IDispatcherHelper _dispatcherHelper;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Set from the editor's modified flag by DocumentChangedCommand and reset after
        /// save/compile or a page load; SelectedPageName asks before switching only while it is
        /// true.
        /// </summary>
        private bool _isDirty;
        private string _scriptContent;
        private string _scriptTitle;
        private string _title;
        private string _goToLineNumber;
        private string _goToPosNumber;
        /// <summary>
        /// Nullable, though the constructor only ever assigns true or false.
        /// </summary>
        private bool? _deactivatePageScript;
        private string _selectedPageName;
        private bool busyIndicatorActive;
        private object busyIndicatorContent;
        #endregion

        #region Events

        public event EventHandler<DialogResult> InvokeCloseControl;

        #endregion

        #region Properties

        public Action InvokeControlLoaded { get; set; }

        public string ScriptContent
        {
            get => _scriptContent;
            set => Set(ref _scriptContent, value);
        }

        public string ScriptTitle
        {
            get => _scriptTitle;
            set => Set(ref _scriptTitle, value);
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string GoToLineNumber
        {
            get => _goToLineNumber;
            set
            {
                // Trimmed input is stored only if it is all digits or empty: " 42 " becomes "42",
                // while "4a2" is rejected and the old value kept. The notification is raised
                // either way, so a binding reads back the stored value, and GoToLineCommand
                // re-checks whether it can run.
                var newValue = value?.Trim() ?? string.Empty;
                if (!LineNumberRegex.IsMatch(newValue))
                {
                    _goToLineNumber = newValue;
                }

                OnPropertyChanged(nameof(GoToLineNumber));
                GoToLineCommand.RaiseCanExecuteChanged();
            }
        }

        public string GoToPosNumber
        {
            get => _goToPosNumber;
            set
            {
                // Same digit-only filter as GoToLineNumber; a change re-evaluates GoToCommand
                // instead.
                var newValue = value?.Trim() ?? string.Empty;
                if (!LineNumberRegex.IsMatch(newValue))
                {
                    _goToPosNumber = newValue;
                }

                OnPropertyChanged(nameof(GoToPosNumber));
                GoToCommand.RaiseCanExecuteChanged();
            }
        }

        public bool? DeactivatePageScript
        {
            get => _deactivatePageScript;
            set => Set(ref _deactivatePageScript, value);
        }

        public IEnumerable<string> PageNames { get; }

        /// <summary>
        /// Page switching is offered only when a main page was supplied; otherwise PageNames holds
        /// just "global".
        /// </summary>
        public bool IsPageSelectionEnabled => _starMainPage != null;

        /// <summary>
        /// Switching pages with unsaved edits asks first; on No the new page's script is loaded,
        /// otherwise the old name is restored through the dispatcher because the answer arrives on a
        /// continuation thread.
        /// </summary>
        public string SelectedPageName
        {
            get => _selectedPageName;
            set
            {

                // The first assignment comes from the constructor while the field is still null,
                // so it takes the initial branch and loads nothing; the caller already supplied
                // the script text.
                if (_selectedPageName != null)
                {
                    if (_isDirty)
                    {
                        //ask if changes in the sourcecode overwrites
                        string originalValue = _selectedPageName;
                        //set before switching because changes to _selecteddPAgeName affectes new Page
                        _selectedPageName = value;
                        // The dialog is not awaited: the setter returns at once with the new name
                        // already in the field, and the answer is handled in the continuation.
                        _dialogService
                                .ShowDialogWithResultAsync(new DialogPar
                                {
                                    Content = "Script has been changed. Change cancel process in order to save the script?",
                                    DialogType = DialogType.YesNo,
                                    CanMaximize = false,
                                    CanResize = false
                                }).ContinueWith(result =>
                                {
                                    // No throws away the edits: the new name is announced and that
                                    // page's script is loaded, which also clears the dirty flag.
                                    if (result.Result == DialogResult.No)
                                    {
                                        OnPropertyChanged(nameof(SelectedPageName));
                                        LoadSelectedPageScript();
                                    }
                                    else
                                    {

                                        // Set raises the change notification, so the page selector
                                        // shows the previous page again.
                                        _dispatcherHelper.BeginInvoke(() => Set(ref _selectedPageName, originalValue));

                                    }
                                });
                    }
                    else
                    {
                        // With no unsaved edits the switch happens at once and the new page's
                        // script replaces the content.
                        Set(ref _selectedPageName, value);
                        LoadSelectedPageScript();
                    }
                }
                else
                {
                    //initial
                    Set(ref _selectedPageName, value);
                }

                // Reads the field, which already holds the new name even while the confirmation is
                // still open.
                ScriptTitle = $" '{_selectedPageName}'";

            }
        }

        public RelayCommand<SyntaxEditor> GoToCommand { get; }

        public RelayCommand<SyntaxEditor> GoToLineCommand { get; }

        public RelayCommand<SyntaxEditor> PrintCommand { get; }

        public RelayCommand ImportScriptCommand { get; }

        public RelayCommand ExportScriptCommand { get; }

        public RelayCommand OkCommand { get; }

        public RelayCommand CancelCommand { get; }

        public RelayCommand SaveCompileCommand { get; }

        public RelayCommand ExportCommand { get; }

        public RelayCommand ImportCommand { get; }

        public RelayCommand<SyntaxEditor> DocumentChangedCommand { get; }

        public DialogResult? DialogResultOnExit { get; private set; }

        public int? Height { get; set; }

        public int? Width { get; set; }

        public int? MinHeight { get; }

        public int? MinWidth { get; }

        public ObservableCollection<object> ErrorItems { get; private set; }

        #endregion

        #region Ctor

        public ScriptEditorViewModel(string scriptContent, Action<ScriptEditorViewModel> saveCompileAction, Action<ScriptEditorViewModel, bool> convertAction, Action loadedAction, int? openingLineNumber = null, StarMainPage starMainPage = null)
        {
            Title = "";
            // The dialog opens at 900 x 650 and the minimums equal that size, so it cannot be made
            // smaller than it opens.
            Width = 900;
            Height = 650;
            MinWidth = 900;
            MinHeight = 650;

            _dispatcherHelper = WPF.Wiring.WpfContainerManager.Container.Resolve<IDispatcherHelper>();
            _dialogService = WPF.Wiring.WpfContainerManager.Container.Resolve<IDialogService>();
            // Must be assigned before PageNames and SelectedPageName, which both depend on whether
            // a main page was given.
            _starMainPage = starMainPage;

            InvokeControlLoaded = loadedAction;

            // Page names are sorted alphabetically; without a main page the only choice is
            // "global".
            PageNames = _starMainPage != null ? _starMainPage.PresProject.PageNames.OrderBy(x => x).AsEnumerable() : new[] { "global" };
            // Because _selectedPageName is still null here, this takes the setter's initial
            // branch, with no dialog and no page load.
            SelectedPageName = starMainPage == null ? "global" : starMainPage.ActPage.PresPage.PageName.Text;

            DeactivatePageScript = starMainPage != null && starMainPage.ActPage.PresPage.DeactivateScript;
            ErrorItems = new ObservableCollection<object>();
            // Created before GoToLineNumber is first set at the end, because that setter uses it.
            LineNumberRegex = new Regex(@"[^0-9]+");

            ScriptContent = scriptContent;

            GoToCommand = new RelayCommand<SyntaxEditor>(GoToLineAction, (syntaxEditor) => int.TryParse(GoToLineNumber, out _));

            GoToLineCommand = new RelayCommand<SyntaxEditor>(GoToLineAction, CanExecuteGoToLineAction);

            PrintCommand = new RelayCommand<SyntaxEditor>((editor) => editor?.ShowPrintDialog());

            ImportScriptCommand = new RelayCommand(ImportScript);

            ExportScriptCommand = new RelayCommand(ExportScript);

            // Copies the editor document's modified flag on each change; the page-switch prompt
            // reads this flag.
            DocumentChangedCommand = new RelayCommand<SyntaxEditor>((editor) => _isDirty = editor.Document.IsModified);

            OkCommand = new RelayCommand(CloseDialogOk);

            CancelCommand = new RelayCommand(CloseDialogCancel);

            // The dirty flag is reset only after the caller's save/compile delegate returns; if
            // the delegate throws, the flag stays set.
            SaveCompileCommand = new RelayCommand(() => { saveCompileAction(this); _isDirty = false; });

            // Overrides the title set by SelectedPageName: with no main page it shows the
            // localized global script label instead of "global".
            ScriptTitle = starMainPage == null ? " '" + "GlobalScript".GetLocalized() + "'" : $" '{SelectedPageName}'";

            // Import and export use the same caller-supplied delegate; the bool is false for
            // import and true for export.
            ImportCommand = new RelayCommand(() => convertAction(this, false), null);
            ExportCommand = new RelayCommand(() => convertAction(this, true), null);

            // Set last because the setter calls GoToLineCommand.RaiseCanExecuteChanged, which
            // needs the command created above; a null line number is stored as an empty string.
            GoToLineNumber = openingLineNumber != null ? $"{openingLineNumber}" : null;
        }

        #endregion

        #region Methods

        private void CloseDialogOk()
        {
            CloseDialog(DialogResult.OK);
        }

        private void CloseDialogCancel()
        {
            CloseDialog(DialogResult.Cancel);
        }

        /// <summary>
        /// The result is stored before InvokeCloseControl is raised, so handlers can read
        /// DialogResultOnExit; with no handler attached, only the result is recorded.
        /// </summary>
        private void CloseDialog(DialogResult dialogResult)
        {
            DialogResultOnExit = dialogResult;

            InvokeCloseControl?.Invoke(this, dialogResult);
        }

        private void GoToLineAction(SyntaxEditor syntaxEditor)
        {
            int lineNumber;
            if (int.TryParse(GoToLineNumber, out lineNumber))
            {
                //Subtrategt 1 to work with 0 based btidrge
                lineNumber--;
                int scrollCenterLineNumber;
                if (syntaxEditor.ActiveView.Selection.CaretPosition.Line >= lineNumber)
                {
                    scrollCenterLineNumber = lineNumber - syntaxEditor.ActiveView.VisibleViewLines.Count / 2;
                    if (scrollCenterLineNumber < 0)
                        scrollCenterLineNumber = 0;
                }
                else
                {
                    scrollCenterLineNumber = lineNumber + syntaxEditor.ActiveView.VisibleViewLines.Count / 2;
                }

                syntaxEditor.ActiveView.Selection.CaretPosition = new TextPosition(scrollCenterLineNumber, 0);
                syntaxEditor.ActiveView.Selection.CaretPosition = new TextPosition(lineNumber, 0);
                syntaxEditor.Focus();

            }
        }

        /// <summary>
        /// Queues the line jump on the Syncfusion EditControl through the dispatcher helper, only
        /// when the line number parses and is no greater than the editor's line count.
        /// </summary>
        private void GoToPosAction(EditControl editor)
        {
            int lineNumber;
            if (int.TryParse(GoToLineNumber, out lineNumber) && editor != null && lineNumber <= editor.Lines.Count)
            {
                int pos;
                if (!int.TryParse(GoToPosNumber, out pos))
                {
                    pos = 0;
                }

                _dispatcherHelper.RunAsync(() =>
                {
                    editor.GoToLine(lineNumber);
                });
            }
        }

        private bool CanExecuteGoToLineAction(SyntaxEditor syntaxEditor)
        {
            // Counts lines as the "\n"-separated parts of ScriptContent, so "a\nb\n" counts 3; the
            // command is enabled only for a parsable number up to that count with an editor
            // present.
            var lineCount = ScriptContent.Split(new string[] { "\n" }, StringSplitOptions.None).Length;

            return int.TryParse(GoToLineNumber, out var lineNumber) && syntaxEditor != null && lineNumber <= lineCount;
        }

        private void ImportScript()
        {
            // A file is accepted only if it contains the converted-script marker and the class
            // declaration for the current page, e.g. "Public Class PageMain" for page Main.
            // Replacing the text needs a Yes, and the method blocks on that dialog's task until it
            // is answered; the two info dialogs are not waited on. Exceptions from reading or from
            // the dialogs are caught and ignored, leaving ScriptContent unchanged.
            var openFileDialog = new Microsoft.Win32.OpenFileDialog() { Filter = "LANRAVAN.starlight VB Script (*.vb)|*.vb" };

            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    string scriptContent = File.ReadAllText(openFileDialog.FileName);
                    if (scriptContent.Contains("'LANRAVAN.starlight+ converted VB-Script"))
                    {
                        //check that the page is the same
                        if (scriptContent.Contains("Public Class Page" + SelectedPageName))
                        {

                            string message = "OverwriteSourceCodeForPage".GetLocalized();
                            if (_dialogService.ShowDialogWithResultAsync(new DialogPar
                            {
                                Content = string.Format(message, SelectedPageName),
                                DialogType = DialogType.YesNo,
                                DialogIcon = DialogIcon.Question,
                                CanResize = false,
                                CanMaximize = false,
                            }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Yes)
                            {
                                ScriptContent = scriptContent;
                            }
                        }
                        else
                        {
                            string message = "FileNotValidForPage".GetLocalized();
                            _dialogService.ShowDialogWithResultAsync(new DialogPar
                            {
                                Content = string.Format(message, SelectedPageName),
                                DialogType = DialogType.OK,
                                DialogIcon = DialogIcon.Info,
                                CanResize = false,
                                CanMaximize = false,
                            }).ConfigureAwait(true);

                        }

                    }
                    else
                    {
                        _dialogService.ShowDialogWithResultAsync(new DialogPar
                        {
                            Content = "NotValidScript".GetLocalized(),
                            DialogType = DialogType.OK,
                            DialogIcon = DialogIcon.Info,
                            CanResize = false,
                            CanMaximize = false,
                        }).ConfigureAwait(true);

                    }
                }
                catch (Exception)
                {
                }
            }

        }

        private void ExportScript()
        {
            // Suggests the page name as the file name and writes the current text with the .vb
            // extension; write errors are caught and ignored.
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog { FileName = SelectedPageName, Filter = "LANRAVAN.starlight VB Script (*.vb)|*.vb", DefaultExt = ".vb" };

            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    File.WriteAllText(saveFileDialog.FileName, ScriptContent);
                }
                catch (Exception)
                {
                }
            }
        }

        public void AddError(object errorObjIn)
        {
            // ErrorItems is observable, so additions and clearing reach any bound list directly.
            ErrorItems.Add(errorObjIn);
        }

        public void ClearErrors()
        {
            ErrorItems.Clear();
        }

        private void LoadSelectedPageScript()
        {
            // Loads the page by name asynchronously and needs _starMainPage to be set. Only when a
            // page comes back does the continuation replace the script and its deactivate flag and
            // reset the dirty flag.
            _starMainPage.GetPageFromNameLoad(_selectedPageName).ContinueWith(x =>
            {
                var page = x.Result;
                if (page != null)
                {
                    ScriptContent = ScriptHelper.GetPageScript(page);
                    DeactivatePageScript = page.PresPage.DeactivateScript;
                    _isDirty = false;
                }
            });
        }

        #endregion

        #region Busy Indicator

        public bool BusyIndicatorActive
        {
            get => busyIndicatorActive;
            set => Set(ref busyIndicatorActive, value);
        }
        public object BusyIndicatorContent
        {
            get => busyIndicatorContent;
            set => Set(ref busyIndicatorContent, value);
        }

        public void SetBusyMessage(string message)
        {
            // Turns the indicator on with the given message; ClearBusyMessage turns it off and
            // empties the content.
            BusyIndicatorActive = true;
            BusyIndicatorContent = message;
        }

        public void ClearBusyMessage()
        {
            BusyIndicatorActive = false;
            BusyIndicatorContent = "";
        }

        #endregion
    }
}
