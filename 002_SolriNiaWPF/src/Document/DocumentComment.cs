/*
 * Holds one titled comment and offers list helpers: a positional equality check on title and
 * comment text, and a clone that builds new instances so that editing the copy leaves the source
 * list's items alone.
 */
using System.Collections.Generic;

namespace SolriNia.WPF.Document
{
    public class DocumentComment
    {
        public string Title { get; set; }

        public string Comment { get; set; }

        /// <summary>
        ///     Sees if two lists are the same
        /// </summary>
        /// <param name="pmDocumentComments1"></param>
        /// <param name="pmDocumentComments2"></param>
        /// <returns>True/False</returns>
        public static bool AreEqual(List<DocumentComment> pmDocumentComments1, List<DocumentComment> pmDocumentComments2)
        {
            // A null list never equals a non-null one, even an empty one, because null is compared
            // with a count; two null lists pass this check and the loop below runs zero times.
            if (pmDocumentComments1?.Count != pmDocumentComments2?.Count)
            {
                return false;
            }

            // Items are compared by position, so the same comments in another order are unequal;
            // string Equals is ordinal and case-sensitive.
            for (int i = 0; i < pmDocumentComments1?.Count; i++)
            {
                if (!pmDocumentComments1[i].Title.Equals(pmDocumentComments2[i].Title))
                {
                    return false;
                }

                if (!pmDocumentComments1[i].Comment.Equals(pmDocumentComments2[i].Comment))
                {
                    return false;
                }
            }

            return true;
        }

        public static List<DocumentComment> Clone(List<DocumentComment> pmDocumentComments)
        {
            List<DocumentComment> returnList = new List<DocumentComment>();
            // A null source gives an empty list, not null, so callers can add to the result at
            // once.
            if (pmDocumentComments == null)
            {
                return returnList;
            }

            foreach (DocumentComment documentComment in pmDocumentComments)
            {
                // Each copy is a fresh instance sharing the title and comment strings, which is
                // enough because strings are immutable.
                returnList.Add(new DocumentComment(documentComment.Title, documentComment.Comment));
            }

            return returnList;
        }

        /// <summary>
        ///     DO NOT REMOVE: Needed by the XML serialization of DocumentDescription
        /// </summary>
        public DocumentComment()
        {
        }

        public DocumentComment(string pmTitle, string pmComment)
        {
            Title = pmTitle;
            Comment = pmComment;
        }
    }
}
