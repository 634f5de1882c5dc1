/*
 * Keeps at most one selected navigator item among Models: when the SelectedItem setter's Set call
 * reports a change, ManageSelection clears IsSelected on every model in Models, then flags the new
 * item.
 */
using System.Collections.ObjectModel;
using System.Linq;
using BelveRio.Models;
using BelveRio.MVVM;

namespace GalmeVo.WPF.CommonControls.Models
{
    public class SingleDataFieldTreeNavigatorViewModel : ViewModelBase
    {
        private ObservableCollection<NavigatorItemModel> models = new ObservableCollection<NavigatorItemModel>();
        private NavigatorItemModel _selectedItem;

        public ObservableCollection<NavigatorItemModel> Models
        {
            get => models;
            set => Set(ref models, value, "Models");
        }

        public NavigatorItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Reassigning the same item skips ManageSelection only if Set reports no change.
                if (Set(ref _selectedItem, value, "SelectedItem"))
                {
                    ManageSelection();
                }
            }
        }

        private void ManageSelection()
        {
            // Unselezionare quelli diversi da quello attuale
            UnselectAnyOther();

            // Impostare come selezionato l'elemento selezionato
            if (_selectedItem != null)
            {
                // Flagged after the clearing pass, which would otherwise reset this item too; a
                // null selection leaves nothing flagged.
                _selectedItem.IsSelected = true;
            }
        }

        private void UnselectAnyOther()
        {
            // Only items in Models are cleared.
            foreach (NavigatorItemModel selezionato in from x in this.Models where x.IsSelected select x)
            {
                selezionato.IsSelected = false;
            }
        }
    }
}
