using System.Collections.Generic;
using CalvoVia.MetaInfos;

namespace CalvoVia.AllPower
{
    /// <summary>
    /// Back/forward navigation list. ActualHistoryIndex points at the entry being shown. Entries
    /// after it are the "forward" part that HistoryAdd discards.
    /// </summary>
    public class StarHistories : List<StarHistory>
    {
        int actualHistoryIndex = 0;
        public int ActualHistoryIndex
        {
            get { return actualHistoryIndex; }
            set { actualHistoryIndex = value; }
        }

        /// <summary>
        /// Steps back one entry. If that leaves the valid range, the index is pinned to 0 and null
        /// is returned, so a caller can't walk below the first entry. Example: index 0 gives -1,
        /// which resets to 0 and returns null.
        /// </summary>
        public StarHistory HistoryBack()
        {
            actualHistoryIndex--;
            StarHistory retV = null;
            if (actualHistoryIndex > -1 && actualHistoryIndex < Count)
            {
                retV = this[actualHistoryIndex];
            }
            else
            {
                actualHistoryIndex = 0;
            }
            return retV;
        }
        /// <summary>
        /// Steps forward one entry. Past the end the index is pinned to Count - 1 and null is
        /// returned. On an empty list this pins it to -1.
        /// </summary>
        public StarHistory HistoryForward()
        {
            actualHistoryIndex++;
            StarHistory retV = null;
            if (actualHistoryIndex > -1 && actualHistoryIndex < Count)
            {
                retV = this[actualHistoryIndex];
            }
            else
            {
                actualHistoryIndex = Count - 1;
            }
            return retV;
        }
        public bool IsLastHistory()
        {
            // True when no entry follows the current one. Example: Count 3 and index 2 gives 3 >
            // 2, so true.
            return (actualHistoryIndex + 1 > (Count - 1));
        }
        public bool IsFirstHistory()
        {
            // True for index 0 or below, including the -1 an empty list can leave behind.
            return (actualHistoryIndex < 1);
        }

        /// <summary>
        /// Unlike Back and Forward, an out-of-range index is repaired to the first entry when the
        /// list is not empty. Null comes back only for an empty list.
        /// </summary>
        public StarHistory ActualHistory()
        {
            StarHistory retV = null;
            if (actualHistoryIndex > -1 && actualHistoryIndex < Count)
            {
                retV = this[actualHistoryIndex];
            }
            else if (Count > 0)
            {
                actualHistoryIndex = 0;
                retV = this[actualHistoryIndex];
            }
            return retV;
        }

        /// <summary>
        /// Behaves like browser history: adding while positioned in the middle drops every later
        /// entry first. The index is then set to Count - 1, so it points at the new entry. From the
        /// initial state (index 0, empty list) the first add leaves the index at 0 with Count 1.
        /// </summary>
        public void HistoryAdd(StarHistory starHistoryIn)
        {
            if (actualHistoryIndex > -1 && actualHistoryIndex < Count)
            {
                // Removes from the end backwards so that the remaining indices don't shift during
                // the loop.
                for (int i = Count - 1; i > actualHistoryIndex; i--)
                {
                    // Die folgende History löschen
                    RemoveAt(i);
                }
            }
            Add(starHistoryIn);
            actualHistoryIndex = Count - 1;
        }
    }
}
