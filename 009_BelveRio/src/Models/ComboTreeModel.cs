/*
 * View model for a combo box that picks one element from StarItems. Selecting an element copies
 * its caption into Caption and refreshes DisplayText. DisplayText is derived on every read from
 * AliasOrKey and the selected element: zero or no selection shows Caption, and other values pick
 * an alias or key text through CreateMemberEntry, falling back to the element's caption.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalvoVia.MetaInfos;



namespace BelveRio.Models
{
    public class ComboTreeModel : MVVM.ViewModelBase
    {
        private ObservableCollection<StarElement> _starItems;
        private StarElement _selectedItem;
        private string _caption;
        private double _captionWidth;
        private string _tooltip;
        private int _aliasOrKey;
        private string _displayText;

        public List<StarElement> AllStarElements { get; set; }
        public ObservableCollection<StarElement> StarItems
        {
            get => _starItems;
            set => Set(ref _starItems, value);
        }
        public StarElement SelectedElement
        {
            get => _selectedItem;
            set
            {
                Set(ref _selectedItem, value);
                if (_selectedItem != null)
                {
                    Caption = _selectedItem.Caption;
                    OnPropertyChanged(nameof(Caption));
                    // Discarding the read runs the getter, which recomputes _displayText for the
                    // newly selected element before the change notification.
                    _ = DisplayText;
                    OnPropertyChanged(nameof(DisplayText));
                }
            }
        }
        public string Caption
        {
            get => _caption;
            set => Set(ref _caption, value);
        }
        public double CaptionWidth
        {
            get => _captionWidth;
            set => Set(ref _captionWidth, value);
        }
        public string ToolTip
        {
            get => _tooltip;
            set => Set(ref _tooltip, value);
        }
        public int AliasOrKey
        {
            get => _aliasOrKey;
            set => Set(ref _aliasOrKey, value);
        }
        public string DisplayText
        {
            get
            {
                // Computed on each read, so a value assigned through the setter is replaced the
                // next time DisplayText is read.
                _displayText = (AliasOrKey == 0 || _selectedItem == null) ? Caption : CreateMemberEntry(_selectedItem, AliasOrKey);
                return _displayText;
            }
            set => Set(ref _displayText, value);
        }

        /// <summary>
        /// Positive values map to Captions and negative ones to Keys, both counted from one, so 1
        /// selects Captions[0], -1 selects Keys[0] and -3 selects Keys[2].
        /// </summary>
        public static string CreateMemberEntry(StarElement memIn, int aliasOrKeyIn)
        {
            string outString = null;
            if (aliasOrKeyIn > 0)
            {
                // A count that is too small gives null, which the check below turns into the
                // caption. For example, with two captions, a value of 3 falls back to
                // memIn.Caption.
                outString = memIn?.Captions?.Count >= aliasOrKeyIn ? memIn.Captions[aliasOrKeyIn - 1] : null;
            }
            else if (aliasOrKeyIn < 0)
            {
                // Negating and subtracting one turns -2 into index 1. An index past the end, or an
                // empty key text, also falls back to the caption.
                int keyOffset = -aliasOrKeyIn - 1;
                outString = memIn?.Keys?.Count > keyOffset ? memIn.Keys[keyOffset] : null;
            }
            if (aliasOrKeyIn == 0 || string.IsNullOrEmpty(outString))
            {
                outString = memIn?.Caption;
            }
            return outString;
        }
    }
}
