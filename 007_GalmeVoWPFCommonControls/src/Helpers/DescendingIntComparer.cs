/*
 * Sorts integers from largest to smallest wherever an IComparer<int> is accepted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;


namespace SolriNia.WPF.Helpers
{
    public class DescendingIntComparer : IComparer<int>
    {
        /// <summary>
        /// Reverses the natural order: Compare(5, 3) gives -1, so 5 comes before 3.
        /// </summary>
        int IComparer<int>.Compare(int a, int b)
        {
            if (a > b)
            {
                return -1;
            }
            else if (a < b)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

}
