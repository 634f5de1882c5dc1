/*
 * An object collection with list-style constructors: empty, with a capacity, or filled from any
 * non-generic sequence.
 */
using System.Collections;
using System.Collections.ObjectModel;

namespace GalmeVo.WPF.Presentation.Compatible
{
    public class ArrayList : Collection<object>
    {
        public ArrayList()
        {
        }

        /// <summary>
        /// The capacity argument is not used, so the list starts empty either way.
        /// </summary>
        public ArrayList(int capacity)
        {
        }

        public ArrayList(IEnumerable collection)
        {
            foreach (var item in collection)
            {
                Add(item);
            }
        }
    }
}
