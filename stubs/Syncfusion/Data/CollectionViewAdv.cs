// Stand-in for Syncfusion.Data (the record view behind the Syncfusion grids): a plain filtered list view
// over the items source.
using System.Collections;
using System.Collections.Specialized;

namespace Syncfusion.Data
{
    /// <summary>An entry of a view.</summary>
    public class NodeEntry
    {
        public int Level { get; set; }
    }

    /// <summary>One record of a view, holding its source item.</summary>
    public class RecordEntry : NodeEntry
    {
        public RecordEntry(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }

    /// <summary>The records a view shows, in order.</summary>
    public class RecordsList : List<RecordEntry>
    {
        public int IndexOfRecord(object data) => FindIndex(r => Equals(r.Data, data));
    }

    /// <summary>How a filter compares values.</summary>
    public enum FilterBehavior
    {
        StronglyTyped    }

    public enum FilterType
    {
        Equals,
        NotEquals,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual,
        StartsWith,
        EndsWith,
        Contains,
        NotContains
    }

    public enum PredicateType
    {
        And,
        Or,
        OrElse
    }

    /// <summary>One filter condition of a column.</summary>
    public class FilterPredicate
    {
        public FilterType FilterType { get; set; }

        public object FilterValue { get; set; }

        public FilterBehavior FilterBehavior { get; set; }

        public PredicateType PredicateType { get; set; }

        public bool IsCaseSensitive { get; set; }
    }

    /// <summary>The view of a grid over its items source.</summary>
    public interface ICollectionViewAdv : IEnumerable
    {
        RecordsList Records { get; }

        IEnumerable SourceCollection { get; }

        Predicate<object> Filter { get; set; }

        void RefreshFilter();

        void Refresh();
    }

    /// <summary>A view listing the source items that pass <see cref="Filter"/>.</summary>
    public class CollectionViewAdv : ICollectionViewAdv
    {
        private Predicate<object> rtFilter;

        public CollectionViewAdv(IEnumerable source)
        {
            SourceCollection = source;
            if (source is INotifyCollectionChanged changed)
            {
                changed.CollectionChanged += (s, e) => Refresh();
            }
            Refresh();
        }

        public RecordsList Records { get; } = new RecordsList();

        public IEnumerable SourceCollection { get; }

        public Predicate<object> Filter
        {
            get => rtFilter;
            set
            {
                rtFilter = value;
                RefreshFilter();
            }
        }

        public void RefreshFilter() => Refresh();

        public void Refresh()
        {
            Records.Clear();
            if (SourceCollection == null)
            {
                return;
            }
            foreach (var item in SourceCollection)
            {
                if (PassesFilter(item))
                {
                    Records.Add(new RecordEntry(item));
                }
            }
        }

        /// <summary>Whether the view shows the item: it passes <see cref="Filter"/>.</summary>
        protected virtual bool PassesFilter(object item) => rtFilter == null || rtFilter(item);

        public IEnumerator GetEnumerator() => Records.Select(r => r.Data).GetEnumerator();
    }
}
