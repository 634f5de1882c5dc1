using System.Collections.Generic;
using System.Linq;

namespace BelveRio.Helpers
{
    public static class IsAnyOfExtension
    {
        /// <summary>
        /// True when the value equals one of the given values (default equality of T).
        /// </summary>
        public static bool IsAnyOf<T>(this T value, params T[] values)
        {
            return values != null && values.Contains(value, EqualityComparer<T>.Default);
        }
    }
}
