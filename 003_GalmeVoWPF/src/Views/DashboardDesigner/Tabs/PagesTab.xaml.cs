/*
 * Handles the page tab's buttons for the page currently open in the designer, which is reached
 * through the view model's starMainPage.ActPage.PresPage. Both comment buttons go through
 * CallRichTextBox, which shows a CommentEditor in a modal dialog and hands back text only when the
 * dialog is confirmed. The history button opens a HistoryDialog over the page's developer
 * histories, and the redraw button moves each page object to its grid cell. Every handler does
 * nothing unless DataContext is a DashboardPagesTabViewModel.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using SolriNia.WPF.Helpers;
using CalvoVia.Project;
using BelveRio.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using Unity;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs;

/// <summary>
///     Interaction logic for PagesTab.xaml
/// </summary>
public partial class PagesTab : UserControl
{

    // Service for dialog
    private readonly IDialogService _dialogService;

    public PagesTab()
    {
        InitializeComponent();
        // The dialog service is resolved once from the shared Unity container, so that container
        // must be set up before this tab is built.
        _dialogService = StaticInstances.Container.Resolve<IDialogService>();
    }

    private void BtnComment_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardPagesTabViewModel vm) return;


        // Both texts start empty, and the stored plain text is carried over only when the rich
        // Comment has content, so a page with an empty Comment opens the editor blank.
        string comment = string.Empty;
        string commentPlainText = string.Empty;
        // check if it is empty
        if (!string.IsNullOrEmpty(vm.starMainPage.ActPage.PresPage.Comment))
        {
            comment = vm.starMainPage.ActPage.PresPage.Comment;
            commentPlainText = vm.starMainPage.ActPage.PresPage.CommentPlainText;
        }

        // The page name fills the first placeholder of the localized format string, so the dialog
        // title names the page being commented.
        var title = string.Format("PageCommentExt".GetLocalized(), vm.starMainPage.ActPage.PresPage.PageName.Text);
        var (newComment, newCommentPlainText) = CallRichTextBox(comment, commentPlainText, title, true);

        // A null result means the editor was not confirmed, so the page stays untouched and the
        // Changed flag is not raised.
        if (newComment != null)
        {
            vm.starMainPage.ActPage.PresPage.Comment = newComment;
            vm.starMainPage.ActPage.PresPage.CommentPlainText = newCommentPlainText;
            DashboardDesignerHelper.Changed = true;
        }

    }

    private void BtnDevComment_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardPagesTabViewModel vm) return;

        // Developer comments keep no plain-text copy: the editor gets an empty one, keywords are
        // hidden, and the second returned value is discarded.
        string comment = string.Empty;
        // check if it is empty
        if (!string.IsNullOrEmpty(vm.starMainPage.ActPage.PresPage.DeveloperComment))
        {
            comment = vm.starMainPage.ActPage.PresPage.DeveloperComment;
        }

        var title = string.Format("DeveloperCommentExt".GetLocalized(), vm.starMainPage.ActPage.PresPage.PageName.Text);
        var (newComment, _) = CallRichTextBox(comment, string.Empty, title, false);

        if (newComment != null)
        {
            vm.starMainPage.ActPage.PresPage.DeveloperComment = newComment;
            DashboardDesignerHelper.Changed = true;
        }
    }

    private void BtnHistory_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardPagesTabViewModel vm) return;

        // The dialog is given the page's histories list, and whatever GetList returns is assigned
        // back to the page. This handler does not raise the Changed flag.
        HistoryDialog dialog = new HistoryDialog();
        var historiesList = vm.starMainPage.ActPage.PresPage.DeveloperHistories;

        dialog.Init(_dialogService, historiesList, "PageHistoryTooltip");
        _dialogService.ShowDialogWithResultAsync(new DialogPar()
        {
            Content = dialog,
            DialogType = DialogType.DialogClose,
            CanDownSize = false,
            CanMaximize = false,
            Width = 800,
            Height = 500,
        }).ConfigureAwait(true);
        vm.starMainPage.ActPage.PresPage.DeveloperHistories = dialog.GetList();
    }

    private void BtnInfoPage_Click(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Shows the editor modally and blocks the click handler by reading the task's result
    /// synchronously. On Yes it returns CommentEditor.GetData() as a (rich, plain) pair, and on any
    /// other result (null, null), which callers treat as cancel.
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

    private void BtnRedraw_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not DashboardPagesTabViewModel vm) return;

        // Grid positions are 1-based, hence the minus one: an object in Column 3, Row 2 takes the
        // ActualLeft of column definition 2 and the ActualTop of row definition 1.
        foreach (PresBaseObj item in vm.starMainPage.ActPage.PresPage.PageObjects)
        {
            int ord = item.GridInfo.Column - 1;
            int gor = item.GridInfo.Row - 1;
            item.Left = vm.starMainPage.ActPage.PresPage.GridInfo.GridColDefinitions[ord].ActualLeft;
            item.Top = vm.starMainPage.ActPage.PresPage.GridInfo.GridRowDefinitions[gor].ActualTop;
        }
    }


}
