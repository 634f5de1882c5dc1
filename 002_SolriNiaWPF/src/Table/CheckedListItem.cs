/*
 * Pairs a value of type T with a checked flag for bindable lists. Both property setters go through
 * the base class's Set, while the two-argument constructor assigns the fields directly.
 */
using BelveRio.MVVM;

namespace SolriNia.WPF.Table;

public class CheckedListItem<T> : ViewModelBase
{
    public CheckedListItem()
    {
    }

    public CheckedListItem(T item, bool isChecked = false)
    {
        this.item      = item;
        this.isChecked = isChecked;
    }

    private bool isChecked;

    public bool IsChecked
    {
        get { return isChecked; }
        set { Set(ref isChecked, value);
        }
    }

    private T item;

    public T Item
    {
        get { return item; }
        set { Set(ref item, value); }
    }
}
