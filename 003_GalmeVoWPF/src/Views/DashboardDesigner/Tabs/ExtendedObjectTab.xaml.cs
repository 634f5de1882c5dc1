/*
 * Lets the user edit the selected object's comment and developer comment in a CommentEditor
 * dialog. Both button handlers read DashboardExtendedObjectTabViewModel from DataContext, start
 * from the current text or an empty string, and build a localized title. CallRichTextBox shows the
 * editor in an OK/Cancel dialog and returns the edited text, or null when the dialog is not
 * confirmed. Text that comes back is written to PresObj, and both the Changed and
 * ChangedForCollaboration flags on DashboardDesignerHelper are set.
 */
using System.Windows.Controls;
using BelveRio.Infrastructure;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using SolriNia.WPF.Helpers;
using Unity;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs
{
    /// <summary>
    /// Interaction logic for ExtendedObjectTab.xaml
    /// </summary>
    public partial class ExtendedObjectTab : UserControl
    {
        // ReSharper disable once InconsistentNaming
        private readonly IDialogService? _dialogService;
        public ExtendedObjectTab()
        {
            InitializeComponent();
            // The dialog service comes from StaticInstances.Container and is used only by
            // CallRichTextBox.
            _dialogService = StaticInstances.Container.Resolve<IDialogService>();
        }


        /// <summary>
        /// BtnComment_Click event method <br />
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void BtnComment_Click(object sender, System.Windows.RoutedEventArgs? e)
        {
            // When DataContext is not this view model type, the cast gives null and the click does
            // nothing.
            var dashboardExtendedObjectTabViewModel = this.DataContext as DashboardExtendedObjectTabViewModel;
            if (dashboardExtendedObjectTabViewModel is not null)
            {
                string comment = string.Empty;

                // A null or empty comment is passed on as string.Empty, so the editor always
                // receives a non-null string.
                if (!string.IsNullOrEmpty(dashboardExtendedObjectTabViewModel.SelectedObject.PresObj.Comment))
                {
                    comment = dashboardExtendedObjectTabViewModel.SelectedObject.PresObj.Comment;
                }

                // PresObj itself is the format argument, so its string form fills the title
                // placeholder.
                string title = string.Format(
                    "CommentObjectExt".GetLocalized(), dashboardExtendedObjectTabViewModel.SelectedObject.PresObj);
                (string? newComment, _) = CallRichTextBox(comment, title, false);

                // Null means the dialog was not confirmed; an empty string from an OK result is
                // not null and clears the stored comment.
                if (newComment != null)
                {
                    dashboardExtendedObjectTabViewModel.SelectedObject.PresObj.Comment = newComment;
                    DashboardDesignerHelper.Changed = true;
                    // ChangedForCollaboration is set along with Changed each time a comment is
                    // stored.
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }

            }

        }

        /// <summary>
        /// BtnDevComment_Click event method <br />
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void BtnDevComment_Click(object sender, System.Windows.RoutedEventArgs? e)
        {
            // Mirrors BtnComment_Click but reads and writes DeveloperComment and uses the
            // DevCommentObjectExt title.
            var dashboardExtendedObjectTabViewModel = this.DataContext as DashboardExtendedObjectTabViewModel;
            if (dashboardExtendedObjectTabViewModel is not null)
            {
                string comment = string.Empty;

                if (!string.IsNullOrEmpty(dashboardExtendedObjectTabViewModel.SelectedObject.PresObj.DeveloperComment))
                {
                    comment = dashboardExtendedObjectTabViewModel.SelectedObject.PresObj.DeveloperComment;
                }

                string title = string.Format(
                    "DevCommentObjectExt".GetLocalized(), dashboardExtendedObjectTabViewModel.SelectedObject.PresObj);
                (string? newComment, _) = CallRichTextBox(comment, title, false);

                if (newComment != null)
                {
                    dashboardExtendedObjectTabViewModel.SelectedObject.PresObj.DeveloperComment = newComment;
                    DashboardDesignerHelper.Changed = true;
                    DashboardDesignerHelper.ChangedForCollaboration = true;
                }
            }
        }

        /// <summary>
        /// CallRichTextBox <br />
        /// </summary>
        /// <returns>(string?, string?)</returns>
        private (string?, string?) CallRichTextBox(string comment, string title, bool showKeywords)
        {
            CommentEditor commentEditor = new();
            // The second argument is always string.Empty and the last is false; both callers pass
            // false for showKeywords.
            commentEditor.Init(comment, string.Empty, title, showKeywords, false);

            // The call blocks until the 800 by 500 OK/Cancel dialog closes.
            var result = _dialogService!.ShowDialogWithResultAsync(new DialogPar
            {
                Content = commentEditor,
                DialogType = DialogType.OKCancel,
                CanDownSize = false,
                CanMaximize = false,
                Width = 800,
                Height = 500,
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            if (result == DialogResult.OK)
            {
                // Callers keep only the first element of the returned tuple.
                return commentEditor.GetData();
            }
            else
            {
                // Any result other than OK yields (null, null), which callers treat as "leave the
                // comment unchanged".
                return (null, null);
            }

        }
    }
}
