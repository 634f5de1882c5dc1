/*
 * Handles the project tab's buttons, acting on the project reached through the view model's
 * starMainPage.PresProject. Base values are copied into a list, edited in a BaseValuesDialog and
 * written back only when the dialog returns Yes. Project and developer comments go through
 * CallRichTextBox, which shows a CommentEditor modally and returns text only on Yes. The history
 * button edits the project's developer histories, and auto-scale detection is left to the view
 * model. Each handler returns at once unless DataContext is a DashboardProjectTabViewModel.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using SolriNia.WPF.Helpers;
using CalvoVia.Project;
using BelveRio.Infrastructure;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Unity;
using CalvoVia.Server;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs;

/// <summary>
///     Interaction logic for ProjectTab.xaml
/// </summary>
public partial class ProjectTab : UserControl
{
    // Service for dialog
    private readonly IDialogService _dialogService;

    public ProjectTab()
    {
        InitializeComponent();
        // The dialog service comes from the shared Unity container, so that container must be
        // ready before the tab is created.
        _dialogService = StaticInstances.Container.Resolve<IDialogService>();
    }

    private void BtnBaseValues_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardProjectTabViewModel vm) return;

        // The dialog works on fresh BaseValue copies rather than on the project's own entries, so
        // cancelling leaves the project's base values as they were.
        List<BaseValue> oldValues = new();
        foreach (var item in vm.starMainPage.PresProject.BaseValues)
        {
            BaseValue bv = new();
            bv.Key = item.Key;

            // A null value becomes an empty string, so the dialog shows "" for that key, and
            // saving then stores "" instead of null.
            if (item.Value != null)
            {
                bv.Value = item.Value;
            }
            else
            {
                bv.Value = "";
            }

            oldValues.Add(bv);
        }

        BaseValuesDialog dialog = new BaseValuesDialog();
        dialog.SetData(oldValues);
        // The dialog's own CanExecute is passed as CanExecuteOkFunc, so the dialog service uses it
        // to decide whether OK can be executed.
        var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
        {
            Content = dialog,
            DialogType = DialogType.Dialog,
            CanDownSize = false,
            CanMaximize = false,
            Width = 450,
            Height = 400,
            CanExecuteOkFunc = dialog.CanExecute
        }).ConfigureAwait(true);

        // Blocks until the dialog closes. On Yes the project's collection is cleared and refilled
        // in the order GetData returns, so keys removed in the dialog disappear, and Changed is
        // raised. Any other result changes nothing.
        if (result.GetAwaiter().GetResult() == DialogResult.Yes)
        {
            var newValues = dialog.GetData();
            vm.starMainPage.PresProject.BaseValues.Clear();
            foreach (var item in newValues)
            {
                vm.starMainPage.PresProject.BaseValues.Add(item.Key, item.Value);
            }
            DashboardDesignerHelper.Changed = true;
        }

    }

    private void BtnComment_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardProjectTabViewModel vm) return;

        // The plain text is taken only when the rich Comment is non-empty, so the editor opens
        // blank for a project without a comment.
        string comment = string.Empty;
        string commentPlainText = string.Empty;
        // check if it is empty
        if (!string.IsNullOrEmpty(vm.starMainPage.PresProject.Comment))
        {
            comment = vm.starMainPage.PresProject.Comment;
            commentPlainText = vm.starMainPage.PresProject.CommentPlainText;
        }

        // The title is a fixed localized string and carries no project name.
        var title = "CommentTooltip".GetLocalized();
        var (newComment, newCommentPlainText) = CallRichTextBox(comment, commentPlainText, title, true);

        if (newComment != null)
        {
            vm.starMainPage.PresProject.Comment = newComment;
            vm.starMainPage.PresProject.CommentPlainText = newCommentPlainText;
            DashboardDesignerHelper.Changed = true;
        }
    }

    private void BtnDevComment_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardProjectTabViewModel vm) return;

        string comment = string.Empty;
        // check if it is empty
        if (!string.IsNullOrEmpty(vm.starMainPage.PresProject.DeveloperComment))
        {
            comment = vm.starMainPage.PresProject.DeveloperComment;
        }

        var title = "DevCommentTooltip".GetLocalized();
        // Developer comments have no plain-text form: an empty one is passed in, keywords are
        // hidden, and the second returned value is dropped.
        var (newComment, _) = CallRichTextBox(comment, string.Empty, title, false);

        if (newComment != null)
        {
            vm.starMainPage.PresProject.DeveloperComment = newComment;
            DashboardDesignerHelper.Changed = true;
        }
    }

    private void BtnHistory_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardProjectTabViewModel vm) return;

        HistoryDialog dialog = new HistoryDialog();
        var historiesList = vm.starMainPage.PresProject.DeveloperHistories;

        // The "HistoryTooltip" key is passed to Init along with the project's histories, and
        // GetList's result is assigned back to the project without raising Changed.
        dialog.Init(_dialogService, historiesList, "HistoryTooltip");
        _dialogService.ShowDialogWithResultAsync(new DialogPar()
        {
            Content = dialog,
            DialogType = DialogType.DialogClose,
            CanDownSize = false,
            CanMaximize = false,
            Width = 800,
            Height = 500,
        }).ConfigureAwait(true);
        vm.starMainPage.PresProject.DeveloperHistories = dialog.GetList();
    }

    /// <summary>
    /// Waits synchronously on the modal dialog's result. Yes yields GetData's (rich, plain) pair,
    /// and any other result yields (null, null), which callers read as cancel.
    /// </summary>
    private (string?, string?) CallRichTextBox(string comment, string commentPlainText, string title, bool showKeywords)
    {
        var ce = new CommentEditor();
        ce.Init(comment, commentPlainText, title, showKeywords, false);
        var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
        {
            Content = ce,
            DialogType = DialogType.Dialog,
            CanDownSize = false,
            CanMaximize = false,
            Width = 800,
            Height = 400,
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        return result == DialogResult.Yes ? ce.GetData() : (null, null);
    }

    private void BtnDetectAutoScale_OnClick(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardProjectTabViewModel vm) return;
        // The detection work lives in the view model, and this handler only forwards the click.
        vm.DetectAutoScaleBasis();
    }
}
