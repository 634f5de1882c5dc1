using BelveRio.MVVM;
using Syncfusion.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolriNia.WPF.Table
{
    /// <summary>
    /// View model for preselcting filters in data grid
    /// </summary>
    public class TableFilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds one checkable entry per distinct column value, in the order of the filter list.
        /// </summary>
        private ObservableCollection<CheckedListItem<string>> _items = new ObservableCollection<CheckedListItem<string>>();
        /// <summary>
        /// Initializes a new instance of the TableFilterViewModel class.
        /// </summary>
        public TableFilterViewModel()
        {
        }
        /// <summary>
        /// True if at least one item is unchecked
        /// </summary>
        public bool IsButtonAllEnabled { set; get; }
        /// <summary>
        /// True if at least one item is checked
        /// </summary>

        public bool IsButtonNoEnabled { set; get; }
        /// <summary>
        /// Called in event handler if any checkbox value has been changed
        /// </summary>
        public void SetButtons()
        {
            //No
            IsButtonNoEnabled = Items.Where(x => x.IsChecked).Count() > 0;
            // The properties are plain auto-properties, so the change must be raised here for the
            // bound buttons to update.
            OnPropertyChanged("IsButtonNoEnabled");

            //All
            IsButtonAllEnabled = Items.Where(x=> !x.IsChecked).Count() > 0;
            OnPropertyChanged("IsButtonAllEnabled");
        }
        /// <summary>
        /// Gets or sets a collection of checkable items
        /// </summary>
        public ObservableCollection<CheckedListItem<string>> Items
        {
            get { return _items; }
            // A new collection is assigned through Set so that the ListBox binding picks up the
            // replaced instance.
            set { Set(ref  _items, value); }
        }
        /// <summary>
        /// Returns the filtered list as List<tableFilterItem>
        /// </summary>
        /// <returns>selected Items in filter</returns>
        public List<TableFilterItem> GetFilteredList()
        {
            // Returns every item with its state, not only the checked ones; callers count the
            // unchecked entries to get the hidden values.
            List<TableFilterItem> rtList = new List<TableFilterItem>();
            foreach (var item in Items)
            {
                rtList.Add(new TableFilterItem { CellValue = item.Item, Checked = item.IsChecked });
            }
            return rtList;
        }
        /// <summary>
        /// initializes the items from filterlist
        /// </summary>
        /// <param name="pmList"></param>
        public void InitializeCheckedItemList(List<TableFilterItem> pmList)
        {
           // The collection is replaced rather than cleared, so entries from a previous load never
           // mix with the new list.
           Items=new ObservableCollection<CheckedListItem<string>>(); 
            foreach (var item in pmList)
            {
                Items.Add(new CheckedListItem<string>(item.CellValue, item.Checked));
            }
            SetButtons();
        }
        /// <summary>
        /// sets all items of check item list to the provided value val
        /// </summary>
        /// <param name="val"></param>
        public void SetAllItemsToTheValue(bool val)
        {
            // The All and None click handlers call SetButtons after this.
            Items.ForEach(x => x.IsChecked = val);
        }
    }
}
