/*
 * Visits every element of an array of any rank. ForEach calls the action with the array and the
 * current index tuple, and ArrayTraverse advances that tuple like an odometer, with the first
 * dimension varying fastest.
 */
using System;

namespace BelveRio.Helpers.ArrayExtensions
{
    public static class ArrayExtensions
    {
        public static void ForEach(this Array array, Action<Array, int[]> action)
        {
            // An empty array has no first position, so the action is never called; otherwise the
            // first call uses all-zero indices.
            if (array.LongLength == 0) return;
            ArrayTraverse walker = new ArrayTraverse(array);
            // The same Position array is passed on every call and then changed by Step, so an
            // action that keeps it must copy it.
            do action(array, walker.Position);
            while (walker.Step());
        }
    }
}

namespace BelveRio.Helpers.ArrayExtensions
{
    internal class ArrayTraverse
    {
        public int[] Position;
        private int[] maxLengths;

        public ArrayTraverse(Array array)
        {
            maxLengths = new int[array.Rank];
            for (int i = 0; i < array.Rank; ++i)
            {
                // Stores the last valid index of each dimension rather than its length.
                maxLengths[i] = array.GetLength(i) - 1;
            }
            Position = new int[array.Rank];
        }

        /// <summary>
        /// For a 2x3 array the positions run (0,0),(1,0),(0,1),(1,1),(0,2),(1,2), and Step returns
        /// false after (1,2).
        /// </summary>
        public bool Step()
        {
            for (int i = 0; i < Position.Length; ++i)
            {
                if (Position[i] < maxLengths[i])
                {
                    Position[i]++;
                    for (int j = 0; j < i; j++)
                    {
                        Position[j] = 0;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
