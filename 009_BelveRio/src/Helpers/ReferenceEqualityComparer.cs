using System.Collections.Generic;

namespace BelveRio.Helpers
{
    /// <summary>
    /// This comparer is used in our tablediffing algorithm (i.e. changetracking). When the diff algorithm needs to compare dataloadedEventArgs from the same objects we have lables for
    /// them that were stored in the object itself. For performance reason have unanimously decided that this comparator, which makes no equality betwen 2 different objects with the
    /// same value, makes more sense than to create deep clones of these object. IMPORTANT. If a completely new object instance is passed in, this comparer WILL not find an object with the same values: it must be the same object reference.
    /// </summary>
    public class ReferenceEqualityComparer : EqualityComparer<object>
    {
        public override bool Equals(object? x, object? y)
        {
            return ReferenceEquals(x, y);
        }

        /// <summary>
        /// Objects stored in a collection with this comparer must keep the same hash code while
        /// stored, or lookups by the same reference will miss them. Null hashes to 0, and two nulls
        /// compare equal.
        /// </summary>
        public override int GetHashCode(object obj)
        {
            if (obj == null)
            {
                return 0;
            }

            return obj.GetHashCode();
        }
    }
}
