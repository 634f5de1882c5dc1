/*
 * Checks that DocumentDescription keeps its comments and flags through Update and Deserialize, and
 * how DocumentComment.Clone and AreEqual behave on lists. Plain text yields a description without
 * comments, and an empty string yields null. AreEqual compares items in order and treats null as
 * unequal to an empty list; Clone returns independent items and an empty list for null.
 */
using System.Collections.Generic;
using SolriNia.WPF.Document;
using Xunit;

namespace Program.Tests.SolriNiaWPFDocument
{
    public class DocumentCommentsTests
    {
        [Fact]
        public void CommentsSurviveTheStoredDescriptionAndOtherTextGivesTheDefaults()
        {
            // Update produces the stored form, which Deserialize reads back with NoExcel and both
            // comments.
            var stored = new DocumentDescription { NoExcel = true }
                .Update(new List<DocumentComment> { new DocumentComment("T1", "first"), new DocumentComment("T2", "second") });

            var read = DocumentDescription.Deserialize(stored);

            Assert.True(read.NoExcel);
            Assert.Equal(new[] { "T1", "T2" }, read.DocumentComments.ConvertAll(c => c.Title));
            Assert.Equal("second", read.DocumentComments[1].Comment);
            // A plain description from before the comments existed keeps no comments.
            Assert.Empty(DocumentDescription.Deserialize("plain text").DocumentComments);
            // Unlike plain text, an empty string gives no description at all.
            Assert.Null(DocumentDescription.Deserialize(""));
        }

        [Fact]
        public void CommentListsCompareInOrderAndTheCloneIsDetached()
        {
            var comments = new List<DocumentComment> { new DocumentComment("A", "a"), new DocumentComment("B", "b") };
            var clone = DocumentComment.Clone(comments);

            Assert.True(DocumentComment.AreEqual(comments, clone));
            clone[0].Comment = "changed";
            // Changing the clone leaves the original untouched, so the items themselves were
            // copied.
            Assert.Equal("a", comments[0].Comment);
            Assert.False(DocumentComment.AreEqual(comments, clone));
            // The same items in swapped order do not compare equal.
            Assert.False(DocumentComment.AreEqual(comments, new List<DocumentComment> { comments[1], comments[0] }));
            Assert.False(DocumentComment.AreEqual(null, new List<DocumentComment>()));
            // Clone of null gives an empty list, not null.
            Assert.Empty(DocumentComment.Clone(null));
        }
    }
}
