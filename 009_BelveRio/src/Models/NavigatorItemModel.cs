/*
 * A node of a navigation tree with a name, header text, sub-item flag and selection state, each
 * stored through ViewModelBase.Set. Children starts as an empty collection, so child items can be
 * added without a null check.
 */
using System.Collections.ObjectModel;
using BelveRio.MVVM;

namespace BelveRio.Models
{
    public class NavigatorItemModel : ViewModelBase
    {
        private string _header;
        private string _name;
        private bool _isSubItem;
        private bool _isSelected;
        public ObservableCollection<NavigatorItemModel> Children { get; set; } = new ObservableCollection<NavigatorItemModel>();

        public NavigatorItemModel()
        {
        }

        public NavigatorItemModel(string name, string header)
        {
            Name = name;
            Header = header;
        }

        /// <summary>
        /// Chains to the two-argument constructor for name and header, then sets the sub-item flag.
        /// </summary>
        public NavigatorItemModel(string name, string header, bool isSubItem) : this(name, header)
        {
            IsSubItem = isSubItem;
        }

        public string Header
        {
            get => _header;
            set => Set(ref _header, value);
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public bool IsSubItem
        {
            get => _isSubItem;
            set => Set(ref _isSubItem, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }
    }
}
