// Stand-in for Syncfusion.Linq.EnumerableExtensions: ForEach over any sequence, the one member the
// program's code calls.
namespace Syncfusion.Linq
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on every item of the sequence, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
