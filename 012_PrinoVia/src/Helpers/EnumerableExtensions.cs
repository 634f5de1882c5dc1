using System;
using System.Collections.Generic;

namespace PrinoVia.Helpers
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Position of the first item that matches the predicate, or -1 when none matches.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> pmItems, Func<T, bool> pmPredicate)
        {
            int lcIndex = 0;
            foreach (T lcItem in pmItems)
            {
                if (pmPredicate(lcItem))
                {
                    return lcIndex;
                }
                lcIndex++;
            }
            return -1;
        }
    }
}
