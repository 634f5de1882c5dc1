using BelveRio.Infrastructure;
using Xunit;

namespace Program.Tests.BelveRio
{
    public class DialogParTests
    {
        [Fact]
        public void ButtonsAnswerWhatTheirCallersTest()
        {
            // The table's comment dialog (TableViewControl.EditCommentAsync) deletes on Cancel and
            // saves on Ok: its Delete button answers Cancel, its cancel button neither.
            var comment = new DialogPar { DialogType = DialogType.OkCancelAndSecondaryButton, PrimaryButtonText = "AcceptChanges", SecondaryButtonText = "Delete", IsLocalized = false };
            Assert.Equal(DialogResult.Cancel, comment.SecondaryButtonResult);
            Assert.Equal(DialogResult.None, comment.CancelButtonResult);
            Assert.False(string.IsNullOrEmpty(comment.CancelButtonText));

            // A YesNo dialog's No button is its cancel button; DashboardPagesTabViewModel discards on No.
            Assert.Equal(DialogResult.No, new DialogPar { DialogType = DialogType.YesNo }.CancelButtonResult);

            // In a YesNoCancel dialog (HistoryDialog) the secondary button is No, cancel is Cancel.
            var history = new DialogPar { DialogType = DialogType.YesNoCancfel };
            Assert.Equal(DialogResult.No, history.SecondaryButtonResult);
            Assert.Equal(DialogResult.Cancel, history.CancelButtonResult);
        }
    }
}
