/*
 * Renames the one selected dashboard object through a dialog and carries the new name into
 * everything on the active page that refers to it. Execute first runs ChangeOrGetAllReferences in
 * report mode to list references to the current name and asks whether to replace them. It then
 * shows the name dialog, seeded with captions, template key, shape path data and the names already
 * in use. On OK it creates a history entry and writes back captions, text, path data and template.
 * If the name changed, it reruns ChangeOrGetAllReferences in change mode, which edits the page
 * script, menu children and action targets and parameters, and logs each edit into that entry.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.Wiring;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Project;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Unity;
using Microsoft.Win32.SafeHandles;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    /// <summary>
    /// Available only while exactly one object is selected; availability is re-checked on every
    /// selection change through the designer events.
    /// </summary>
    public class RenameObjectCommand : ADesignerModeCommand, IDisposable
    {
        private readonly IDialogService _dialogService;
        private readonly DashboardObjectPropertiesTabViewModel _objectPropertiesTabViewModel;
        private readonly DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;

        protected readonly DashboardDesignerSelectionManager _selectionManager;
        protected readonly DashboardDesignerEvents _designerEvents;
        protected readonly StarMainPage _starMainPage;
        private bool _disposedValue;
        /// <summary>
        /// Created with a zero pointer and ownership set to true; it is disposed in Dispose(bool)
        /// together with the event unsubscription.
        /// </summary>
        private SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);

        public RenameObjectCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, StarMainPage starMainPage, DashboardObjectPropertiesTabViewModel objectPropertiesTabViewModel, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel) : base(starSettings)
        {
            _selectionManager = selectionManager;
            _designerEvents = designerEvents;
            _starMainPage = starMainPage;
            _objectPropertiesTabViewModel = objectPropertiesTabViewModel;
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();

            // Removed again in Dispose(bool); as long as it stays attached, the events object
            // holds a reference to this command.
            _designerEvents.SelectionChanged += DesignerEvents_SelectionChanged;
        }

        private void DesignerEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> e)
        {
            // The event payload is ignored; the point is to make bound controls query CanExecute
            // again, since its answer depends on the selection count.
            InvokeCanExecuteChanged(null, null);
        }

        public override bool CanExecute(object parameter)
        {
            // Execute relies on this, because it takes the first selected item and reads its
            // members without a null check.
            return _selectionManager.SelectedCount == 1;
        }

        /// <summary>
        /// Gathers the Name of each object's PresObj on the active page, in page order and with
        /// duplicates kept.
        /// </summary>
        private List<string> GetAllNames()
        {
            List<string> names = new List<string>();
            foreach (StarObj starObj in _starMainPage.ActPage)
            {
                names.Add(starObj.PresObj.Name);
            }
            return names;
        }

        #region Overrides of ASelectedObjectCommand
        /// <summary>
        /// The two-parameter overload does nothing for this command.
        /// </summary>
        public override void Execute(object parameter, object parameter2)
        {
        }


        public override void Execute(object parameter)
        {
            var viewModelWrapper = _selectionManager.SelectedItems.FirstOrDefault();
            // Kept so that after OK the template is written back only when the dialog returns a
            // different key.
            string selectedTemplateKey = viewModelWrapper.StarObject.PresObj.PresAppearanceKey;
            EObjectType objectType = viewModelWrapper.StarObject.PresObj.ObjectType;
            // Dialog height for the reference question; it stays 250 only if no references are
            // found, otherwise it is recomputed from the message length.
            int useHeight = 250;
            // Holds the caption at index 1, which is hidden from the dialog's list and put back at
            // the same index after OK.
            string engCaption = null;

            // The dialog starts from the properties tab's current name and language text, not from
            // the wrapper's own values.
            Ask4NameDialog ask4NameDialog = new Ask4NameDialog(_objectPropertiesTabViewModel.ObjectName, _objectPropertiesTabViewModel.ObjectLanguageText, selectedTemplateKey, objectType);

            // Only shapes carry path data into the dialog; the pattern match also skips shapes
            // whose PresObj is not a ShapeBaseObj.
            if (objectType == EObjectType.Shape)
            {
                if (viewModelWrapper.StarObject.PresObj is ShapeBaseObj shape)
                {
                    ask4NameDialog.PathData = shape.PathData;
                }
            }
            if (_objectPropertiesTabViewModel.IsLocalizationEnabled)
            {
                // A null caption array is replaced by one built from the object's Text; an array
                // shorter than the login language count is passed through
                // LanguagesHelper.ExpandCaptionList. Both changes are written to the object before
                // the dialog opens, even if it is later cancelled.
                if (viewModelWrapper.StarObject.PresObj.Captions == null)
                {
                    viewModelWrapper.StarObject.PresObj.Captions = LanguagesHelper.CreateEmptyStrings(0, new[] { viewModelWrapper.StarObject.PresObj.Text });
                }
                else if (viewModelWrapper.StarObject.PresObj.Captions.Length < _starSettings.LoginLanguages.Count)
                {
                    viewModelWrapper.StarObject.PresObj.Captions = LanguagesHelper.ExpandCaptionList(viewModelWrapper.StarObject.PresObj.Captions);
                }
                // Index 1 is taken out before the dialog sees the list: captions [A, B, C] are
                // shown as [A, C] with engCaption B. With a single caption nothing is removed and
                // engCaption stays null.
                List<string> tmpList = new List<string>(viewModelWrapper.StarObject.PresObj.Captions);
                if (tmpList.Count > 1)
                {
                    engCaption = tmpList[1];
                    tmpList.RemoveAt(1);
                }
                ask4NameDialog.CaptionTranslations.AddRange(tmpList);
            }

            List<string> allNames = GetAllNames();
            // The object's own name is removed so that keeping the current name does not count as
            // a clash; Remove drops only the first match.
            allNames.Remove(viewModelWrapper.Name);
            ask4NameDialog.ListOfExists = allNames;
            ask4NameDialog.SetData(_starMainPage, parameter);
            // Report pass: doChanges is false and no history entry is passed, so nothing is
            // modified and only the message is filled. The empty new name is never applied in this
            // mode.
            ChangeOrGetAllReferences(_objectPropertiesTabViewModel.ObjectName, string.Empty, out StringBuilder message, false, null);
            if (message.Length > 0)
            {
                message.Insert(0, $"{"FoundReferences".GetLocalized()}: \n\n");
                message.AppendLine($"\n{"ShouldAllBeReplaced".GetLocalized()}");
                // Height is 50 plus 25 per text line: a message that splits into 6 lines gives 50
                // + 6 × 25 = 200.
                useHeight = 50 + (message.ToString().Split('\n').Length * 25);

                // Blocks until the question is answered; any result other than DialogResult.OK
                // cancels the whole rename before the name dialog opens.
                if (_dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = message.ToString(),
                    DialogType = DialogType.YesNo,
                    DialogIcon = DialogIcon.Question,
                    IsOkButtonDefault = true,
                    Height = useHeight,
                    Width = 500,
                    CanMaximize = false,
                }).ConfigureAwait(true).GetAwaiter().GetResult() != DialogResult.OK)
                {
                    return;
                }
            }
            // The OK button is enabled through the dialog's own CanExecute; shapes get a larger
            // window (480 × 280 instead of 420 × 250).
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = ask4NameDialog,
                DialogType = DialogType.Dialog,
                CanExecuteOkFunc = ask4NameDialog.CanExecute,
                IsOkButtonDefault = true,
                Height = objectType == EObjectType.Shape ? 280 : 250,
                Width = objectType == EObjectType.Shape ? 480 : 420,
                CanResize = false,
                CanMaximize = false,
            }).ConfigureAwait(true);
            if (result.GetAwaiter().GetResult() == DialogResult.OK)
            {
                // The entry is created before any change, so that the change pass below can append
                // its RenameExtend records to it.
                DashboardHistory history = _dashboardDesignerMenuViewModel.InsertHistory(DashboardHistoryWork.RenameObject, viewModelWrapper.StarObject);

                if (_objectPropertiesTabViewModel.IsLocalizationEnabled)
                {
                    // This is the dialog's own list, so inserting engCaption changes it in place:
                    // the edited [A, C] becomes [A, B, C] before being stored as an array.
                    List<string> tmpList = ask4NameDialog.CaptionTranslations;
                    if (engCaption != null)
                    {
                        tmpList.Insert(1, engCaption);
                    }
                    viewModelWrapper.StarObject.PresObj.Captions = tmpList.ToArray();
                }
                // Text is written back only when the dialog returned a different value.
                if (_objectPropertiesTabViewModel.ObjectText != ask4NameDialog.ObjectText)
                {
                    _objectPropertiesTabViewModel.ObjectText = ask4NameDialog.ObjectText;
                }
                if (objectType == EObjectType.Shape)
                {
                    if (viewModelWrapper.StarObject.PresObj is ShapeBaseObj shape)
                    {
                        shape.PathData = ask4NameDialog.PathData;
                        // For the native shape control, content and appearance are applied again
                        // so that the new path data is shown.
                        if (viewModelWrapper.StarObject.SilverlightControlOriginalFe is Presentation.NativeControls.LanravanShape control)
                        {
                            control.SetContent(viewModelWrapper.StarObject.PresObj);
                            control.AdjustToPresAppearance(viewModelWrapper.StarObject.PresObj.PresAppearance);
                        }
                    }
                }

                // References are rewritten only when the name changed. The change pass returns
                // true when the page script was edited, and then a warning asks for the script to
                // be compiled; that dialog's result is not read.
                if (_objectPropertiesTabViewModel.ObjectName != ask4NameDialog.ObjectName)
                {
                    // Must run before ObjectName is reassigned, because the current name is read
                    // from the properties tab as the old name.
                    if (ChangeOrGetAllReferences(_objectPropertiesTabViewModel.ObjectName, ask4NameDialog.ObjectName, out StringBuilder _, true, history))
                    {
                        _dialogService.ShowDialogWithResultAsync(new DialogPar
                        {
                            Content = "PleaseCompileScript".GetLocalized(),
                            DialogType = DialogType.Ok,
                            DialogIcon = DialogIcon.Warning,
                            CanMaximize = false,
                            CanResize = false,
                            Height = 250
                        }).ConfigureAwait(true);
                    }
                    _objectPropertiesTabViewModel.ObjectName = ask4NameDialog.ObjectName;
                    // Clearing the selection follows a name change only; a text, caption or
                    // template edit leaves the selection as it is.
                    _selectionManager.ClearSelection();
                }
                if (ask4NameDialog.SelectedTemplate != selectedTemplateKey)
                {
                    _objectPropertiesTabViewModel.SelectedTemplateKey = ask4NameDialog.SelectedTemplate;
                }

                // Both the designer and the project are marked as changed on every OK, even when
                // nothing in the dialog was edited.
                DashboardDesignerHelper.Changed = true;
                _starMainPage.PresProject.Changed = true;
            }
        }

        /// <summary>
        /// Works in two modes. With doChanges false, message collects one line per reference and
        /// the result is false. With doChanges true, message is null, each reference is rewritten
        /// with a RenameExtend added to historyEntry, and the result is true only if the page
        /// script was changed. Change mode needs a non-null historyEntry whenever something
        /// matches.
        /// </summary>
        private bool ChangeOrGetAllReferences(string oldName, string newName, out StringBuilder message, bool doChanges, DashboardHistory historyEntry)
        {
            bool hitFunc = false;
            if (doChanges)
            {
                message = null;
            }
            else
            {
                message = new StringBuilder();
            }

            // Script calls are found as name plus a dot: for oldName Btn1 the search text is
            // "Btn1.", and in change mode every occurrence becomes "Btn2." for newName Btn2.
            string use = oldName + ".";
            if (CallingExist(use, doChanges, newName + ".") is string text)
            {
                if (doChanges)
                {
                    hitFunc = true;
                    RenameExtend extend = new RenameExtend()
                    {
                        MethodeOld = oldName + ".",
                        MethodeNew = newName + ".",
                    };
                    historyEntry.Add(extend);
                }
                else
                {
                    message.AppendLine($"Function: '{text}'");
                }
            }
            // Each object on the active page is checked, including the renamed object itself.
            foreach (StarObj starObj in _starMainPage.ActPage)
            {
                // Menu buttons point at other objects by name through MenuChild; only an exact
                // match with the old name is rewritten.
                if (starObj.PresObj.ObjectType == EObjectType.MenuButton && starObj.PresObj.MenuChild != null)
                {
                    if (starObj.PresObj.MenuChild.Equals(oldName))
                    {
                        if (doChanges)
                        {
                            starObj.PresObj.MenuChild = newName;
                            RenameExtend extend = new RenameExtend()
                            {
                                Uid = starObj.AAGuid
                            };
                            historyEntry.Add(extend);
                        }
                        else
                        {
                            message.AppendLine($"{CalvoVia.Functions.EnumUtils.FirstName(starObj.PresObj.ObjectType)}/{starObj.PresObj.Name} -> MenuChild '{starObj.PresObj.MenuChild}'");
                        }

                    }
                }
                // The three checks form an else-if chain, so one action is matched by at most one
                // of them: own script action first, then TargetName, then Parameter.
                foreach (ServerAction action in starObj.PresObj.Actions)
                {
                    // Only script actions of the renamed object itself are matched. The
                    // script method is then renamed to the pattern newName_event_uid.
                    if (action.ActionType == EActionType.CallOrDefineScript && action.Parameter1 != null && starObj.PresObj.Name == oldName && action.Parameter1.StartsWith(oldName))
                    {
                        // Second name tried in the script when Parameter1 is not found:
                        // TargetName, an underscore and the action's UiD.
                        string fallbackMethod = action.TargetName + "_" + action.UiD;
                        if (doChanges)
                        {
                            // New method name from the new object name, the first name of the
                            // action event and the action UiD: newName Btn2, event name E and UiD
                            // 7 give Btn2_E_7.
                            string nMethod = $"{newName}_{CalvoVia.Functions.EnumUtils.FirstName(action.ActionEvent)}_{action.UiD}";
                            // Parameter1 is tried before the fallback name. Each occurrence of the
                            // found name in the page script is replaced by nMethod, and two
                            // records are stored: the old name, then the old and new method names
                            // for this action.
                            if (MehodeExist(action.Parameter1))
                            {
                                RenameExtend extend = new RenameExtend()
                                {
                                    Uid = starObj.AAGuid,
                                    Parameter1 = action.Parameter1,
                                    ObjectName = starObj.PresObj.Name,
                                    ActionType = EActionType.CallOrDefineScript,
                                };
                                _starMainPage.ActPage.PresPage.PageScriptPlus.Script = _starMainPage.ActPage.PresPage.PageScriptPlus.Script.Replace(action.Parameter1, nMethod);
                                hitFunc = true;
                                historyEntry.Add(extend);

                                extend = new RenameExtend()
                                {
                                    Uid = starObj.AAGuid,
                                    ActionUid = action.UiD,
                                    MethodeNew = nMethod,
                                    MethodeOld = action.Parameter1,
                                    ObjectName = starObj.PresObj.Name,
                                    ActionType = EActionType.CallOrDefineScript,
                                };
                                historyEntry.Add(extend);
                            }
                            else if (MehodeExist(fallbackMethod))
                            {
                                RenameExtend extend = new RenameExtend()
                                {
                                    Uid = starObj.AAGuid,
                                    Parameter1 = fallbackMethod
                                };
                                _starMainPage.ActPage.PresPage.PageScriptPlus.Script = _starMainPage.ActPage.PresPage.PageScriptPlus.Script.Replace(fallbackMethod, nMethod);
                                hitFunc = true;
                                historyEntry.Add(extend);
                                extend = new RenameExtend()
                                {
                                    Uid = starObj.AAGuid,
                                    ActionUid = action.UiD,
                                    MethodeNew = nMethod,
                                    MethodeOld = fallbackMethod,
                                    ObjectName = starObj.PresObj.Name,
                                    ActionType = EActionType.CallOrDefineScript,
                                };
                                historyEntry.Add(extend);
                            }
                            // Parameter1 is set to the new method name even when neither name was
                            // found in the script, in which case hitFunc stays unchanged.
                            action.Parameter1 = nMethod;
                        }
                        else
                        {
                            // In report mode a script action is listed only if one of its names
                            // occurs in the page script.
                            if (MehodeExist(action.Parameter1))
                            {
                                message.AppendLine($"{CalvoVia.Functions.EnumUtils.FirstName(starObj.PresObj.ObjectType)}/{starObj.PresObj.Name} [{CalvoVia.Functions.EnumUtils.FirstName(action.ActionType)}] -> Methode '{action.Parameter1}'");
                            }
                            else if (MehodeExist(fallbackMethod))
                            {
                                message.AppendLine($"{CalvoVia.Functions.EnumUtils.FirstName(starObj.PresObj.ObjectType)}/{starObj.PresObj.Name} [{CalvoVia.Functions.EnumUtils.FirstName(action.ActionType)}] -> Methode '{fallbackMethod}'");
                            }
                        }
                    }
                    else if (action.TargetName != null && action.TargetName.Equals(oldName))
                    {
                        if (doChanges)
                        {
                            // The record is built before TargetName is overwritten, so it keeps
                            // the old target.
                            RenameExtend extend = new RenameExtend()
                            {
                                Uid = starObj.AAGuid,
                                ActionUid = action.UiD,
                                TargetName = action.TargetName,
                                ActionType = action.ActionType,
                                ObjectName = starObj.PresObj.Name,
                            };
                            action.TargetName = newName;
                            historyEntry.Add(extend);
                        }
                        else
                        {
                            message.AppendLine($"{CalvoVia.Functions.EnumUtils.FirstName(starObj.PresObj.ObjectType)}/{starObj.PresObj.Name} {CalvoVia.Functions.EnumUtils.FirstName(action.ActionEvent)} -> Target '{action.TargetName}'");
                        }
                    }
                    else if (action.Parameter != null && action.Parameter.Equals(oldName))
                    {
                        if (doChanges)
                        {
                            // As with the target, the record captures the old Parameter before it
                            // is replaced.
                            RenameExtend extend = new RenameExtend()
                            {
                                Uid = starObj.AAGuid,
                                ActionUid = action.UiD,
                                Parameter = action.Parameter,
                                ActionType = action.ActionType,
                                ObjectName = starObj.PresObj.Name,
                            };
                            action.Parameter = newName;
                            historyEntry.Add(extend);
                        }
                        else
                        {
                            message.AppendLine($"{CalvoVia.Functions.EnumUtils.FirstName(starObj.PresObj.ObjectType)}/{starObj.PresObj.Name} {CalvoVia.Functions.EnumUtils.FirstName(action.ActionEvent)} -> Parameter '{action.Parameter}'");
                        }
                    }
                }
            }

            // InfoText shows how many RenameExtend records were stored; the wording also mentions
            // the script when the page script was changed.
            if (doChanges && historyEntry != null)
            {
                if (hitFunc)
                {
                    historyEntry.InfoText = $"{historyEntry.RenameExtends.Count} weitere Objekte und VB-Script geändert";
                }
                else if (historyEntry.RenameExtends != null)
                {
                    historyEntry.InfoText = $"{historyEntry.RenameExtends.Count} weitere Objekte geändert";
                }
            }

            return hitFunc;
        }

        /// <summary>
        /// Returns false when the page script is missing or empty, otherwise whether the page
        /// script holds the name.
        /// </summary>
        private bool MehodeExist(string name)
        {
            // A missing or empty page script gives false; otherwise the test is a case-sensitive
            // substring search of the whole script.
            if (string.IsNullOrEmpty(_starMainPage.ActPage.PresPage.PageScriptPlus?.Script))
            {
                return false;
            }
            if (_starMainPage.ActPage.PresPage.PageScriptPlus is null)
            {
                return false;
            }
            return _starMainPage.ActPage.PresPage.PageScriptPlus.Script.Contains(name);
        }

        /// <summary>
        /// Finds the first occurrence of name in the page script and returns that line's text, from
        /// the line start up to the next carriage return or the end of the script. In change mode
        /// every occurrence is first replaced by newName. Returns null when the script is missing
        /// or empty, or does not contain name.
        /// </summary>
        private string CallingExist(string name, bool doChanges, string newName)
        {
            if (string.IsNullOrEmpty(_starMainPage.ActPage.PresPage.PageScriptPlus?.Script))
            {
                return null;
            }
            if (_starMainPage.ActPage.PresPage.PageScriptPlus is null)
            {
                return null;
            }
            int lineStart = _starMainPage.ActPage.PresPage.PageScriptPlus.Script.IndexOf(name, 0);
            if (lineStart == -1)
            {
                return null;
            }
            // Steps back to the character after the previous newline, or to index 0 on the first
            // line.
            while (lineStart > 0 && _starMainPage.ActPage.PresPage.PageScriptPlus.Script[lineStart - 1] != '\n')
            {
                lineStart--;
            }
            if (doChanges)
            {
                // lineStart stays valid after the replacement, because nothing before the first
                // occurrence changes.
                _starMainPage.ActPage.PresPage.PageScriptPlus.Script = _starMainPage.ActPage.PresPage.PageScriptPlus.Script.Replace(name, newName);
            }
            // For script "a\r\nx = Btn1.Go\r\n" and name "Btn1.", the match is at 7, lineStart
            // moves back to 3, the carriage return is at 14, so len ends at 11 and "x = Btn1.Go"
            // is returned.
            int len = 1;
            while (lineStart + len < _starMainPage.ActPage.PresPage.PageScriptPlus.Script.Length && _starMainPage.ActPage.PresPage.PageScriptPlus.Script[lineStart + len] != '\r')
            {
                len++;
            }
            return _starMainPage.ActPage.PresPage.PageScriptPlus.Script.Substring(lineStart, len);
        }


        /// <summary>
        /// _disposedValue makes repeated calls harmless. The handle and the event handler are
        /// released only when disposing is true, and the base Dispose is called every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    _designerEvents.SelectionChanged -= DesignerEvents_SelectionChanged;
                }
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
