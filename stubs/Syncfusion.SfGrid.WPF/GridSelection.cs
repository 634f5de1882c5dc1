// Stand-in for the selection and record view of Syncfusion.UI.Xaml.Grid.SfDataGrid and SfTreeGrid: one
// selection behind SelectedItems, SelectedItem and SelectedIndex, and a view that applies the columns' filters.
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using Syncfusion.Data;

namespace Syncfusion.UI.Xaml.Grid
{
    /// <summary>
    /// Keeps a grid's SelectedItems, SelectedItem and SelectedIndex one selection: the selected item is the first
    /// of the selected items and the selected index its place among the items the view shows.
    /// </summary>
    internal sealed class GridSelection
    {
        private readonly DependencyObject rtGrid;
        private readonly DependencyProperty rtItemProperty;
        private readonly DependencyProperty rtIndexProperty;
        private readonly Func<IList<object>> rtViewItems;
        private readonly Action rtChanged;
        private bool rtSyncing;

        public GridSelection(DependencyObject grid, DependencyProperty itemProperty, DependencyProperty indexProperty, ObservableCollection<object> items, Func<IList<object>> viewItems, Action changed)
        {
            rtGrid = grid;
            rtItemProperty = itemProperty;
            rtIndexProperty = indexProperty;
            rtViewItems = viewItems;
            rtChanged = changed;
            Items = items;
            items.CollectionChanged += (s, e) =>
            {
                if (!rtSyncing)
                {
                    Update();
                }
            };
        }

        public ObservableCollection<object> Items { get; }

        public void ItemChanged(object item)
        {
            if (!rtSyncing)
            {
                Select(item == null ? Array.Empty<object>() : new[] { item });
            }
        }

        public void IndexChanged(int index)
        {
            if (!rtSyncing)
            {
                var view = rtViewItems();
                Select(index >= 0 && index < view.Count ? new[] { view[index] } : Array.Empty<object>());
            }
        }

        /// <summary>Makes the given items the selection (the view's items in the view's order for a range).</summary>
        public void Select(IEnumerable<object> items)
        {
            var list = items.ToList();
            rtSyncing = true;
            try
            {
                Items.Clear();
                foreach (var item in list)
                {
                    Items.Add(item);
                }
            }
            finally
            {
                rtSyncing = false;
            }
            Update();
        }

        private void Update()
        {
            rtSyncing = true;
            try
            {
                var first = Items.FirstOrDefault();
                rtGrid.SetCurrentValue(rtItemProperty, first);
                rtGrid.SetCurrentValue(rtIndexProperty, first == null ? -1 : rtViewItems().IndexOf(first));
                rtChanged?.Invoke();
            }
            finally
            {
                rtSyncing = false;
            }
        }
    }

    /// <summary>The view of a data grid: the records that pass the view's filter and every column's filter predicates.</summary>
    internal sealed class GridCollectionView : CollectionViewAdv
    {
        private readonly SfDataGrid rtGrid;

        public GridCollectionView(IEnumerable source, SfDataGrid grid)
            : base(source)
        {
            rtGrid = grid;
            Refresh();
        }

        protected override bool PassesFilter(object item) => base.PassesFilter(item) && (rtGrid == null || rtGrid.Columns.All(c => Matches(c, item)));

        /// <summary>
        /// Whether the item passes the column's predicates: the first decides, each further one joins with its
        /// predicate type (Or/OrElse, else And). String-typed predicates compare the texts, strongly typed ones
        /// the values converted to the cell's type.
        /// </summary>
        private static bool Matches(GridColumn column, object item)
        {
            if (column.FilterPredicates.Count == 0)
            {
                return true;
            }
            object value = item;
            foreach (var name in (column.MappingName ?? string.Empty).Split('.'))
            {
                value = value?.GetType().GetProperty(name)?.GetValue(value);
            }
            bool result = true;
            for (int i = 0; i < column.FilterPredicates.Count; i++)
            {
                var predicate = column.FilterPredicates[i];
                bool match = Matches(predicate, value);
                result = i == 0 ? match : predicate.PredicateType is PredicateType.Or or PredicateType.OrElse ? result || match : result && match;
            }
            return result;
        }

        private static bool Matches(FilterPredicate predicate, object value)
        {
            var comparison = predicate.IsCaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            string text = Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
            string filterText = Convert.ToString(predicate.FilterValue, CultureInfo.CurrentCulture) ?? string.Empty;
            int order;
            if (predicate.FilterBehavior == FilterBehavior.StronglyTyped && value is IComparable comparable && predicate.FilterValue != null)
            {
                try
                {
                    order = comparable.CompareTo(Convert.ChangeType(predicate.FilterValue, value.GetType(), CultureInfo.CurrentCulture));
                }
                catch (Exception ex) when (ex is InvalidCastException or FormatException or OverflowException or ArgumentException)
                {
                    order = string.Compare(text, filterText, comparison);
                }
            }
            else if (predicate.FilterValue == null || value == null)
            {
                order = predicate.FilterValue == null && value == null ? 0 : value == null ? -1 : 1;
            }
            else
            {
                order = string.Compare(text, filterText, comparison);
            }
            return predicate.FilterType switch
            {
                FilterType.Equals => order == 0,
                FilterType.NotEquals => order != 0,
                FilterType.LessThan => order < 0,
                FilterType.LessThanOrEqual => order <= 0,
                FilterType.GreaterThan => order > 0,
                FilterType.GreaterThanOrEqual => order >= 0,
                FilterType.StartsWith => text.StartsWith(filterText, comparison),
                FilterType.EndsWith => text.EndsWith(filterText, comparison),
                FilterType.Contains => text.Contains(filterText, comparison),
                FilterType.NotContains => !text.Contains(filterText, comparison),
                _ => true
            };
        }
    }
}
