/*
 * A title and comment text pair with static helpers to copy a list and compare two lists. Clone
 * builds new instances with the same strings. AreEqual compares element by element, so order and
 * letter case both matter.
 */
using System.Collections.Generic;

namespace GalmeVo.WPF.CommonControls.Controls.Document
{
    public class DocumentComment
    {

        public string Title { get; set; }
        public string Comment { get; set; }

        public DocumentComment()
        {
            // Empty strings rather than null let AreEqual call Equals on these properties without
            // a null instance.
            Title="";
            Comment="";
        }
        public DocumentComment(string pmTitle, string pmComment)
        {
            Title = pmTitle;
            Comment = pmComment;
        }

        public static List<DocumentComment> Clone(List<DocumentComment> pmDocumentComments)
        {
            var ret = new List<DocumentComment>();
            foreach (var documentComment in pmDocumentComments)
            {
                ret.Add(new DocumentComment(documentComment.Title,documentComment.Comment));
            }

            return ret;
        }

        public static bool AreEqual(List<DocumentComment> pmDocumentComments1, List<DocumentComment> pmDocumentComments2)
        {
            // Lists of different length are unequal at once; otherwise the first differing Title
            // or Comment at the same index decides.
            if (pmDocumentComments1.Count != pmDocumentComments2.Count)
            {
                return false;
            }

            for (int i = 0; i < pmDocumentComments1.Count; i++)
            {
                if (pmDocumentComments1[i].Title.Equals(pmDocumentComments2[i].Title) == false)
                {
                    return false;
                }

                if (pmDocumentComments1[i].Comment.Equals(pmDocumentComments2[i].Comment) == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
