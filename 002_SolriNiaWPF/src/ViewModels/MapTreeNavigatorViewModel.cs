using System.Collections.ObjectModel;
using System.Linq;
using BelveRio.Models;
using BelveRio.MVVM;

namespace SolriNia.WPF.ViewModels;

/// <summary>
/// ViewModel для хранения первичной конфигурации при открытии LanravanMapTreeNavigator
/// </summary>
public class MapTreeNavigatorViewModel : ViewModelBase
{
    /// <summary>
    /// Коллекция элементов для дерева навигации
    /// </summary>
    private ObservableCollection<NavigatorItemModel> models = new ObservableCollection<NavigatorItemModel>();

    /// <summary>
    /// Коллекция выбранных объектов
    /// </summary>
    public ObservableCollection<NavigatorItemModel> Models
    {
        get => models;
        set => Set(ref models, value);
    }

    private NavigatorItemModel _selectedItem;

    /// <summary>
    /// Выбранный объект
    /// </summary>
    public NavigatorItemModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            // Set returns false for the same value, so reselecting the current item does nothing.
            if (Set(ref _selectedItem, value))
            {
                ManageSelection();
            }
        }
    }

    /// <summary>
    /// Обработка выбора
    /// </summary>
    private void ManageSelection()
    {
        // Clearing the other flags first keeps at most one flagged item among the top-level
        // Models.
        UnselectAnyOther();
        if (_selectedItem != null)
        {
            _selectedItem.IsSelected = true;
        }
    }

    /// <summary>
    /// Сброс выделения
    /// </summary>
    private void UnselectAnyOther()
    {
        // Only direct members of Models are checked; flags on nested children are left alone.
        foreach (var item in Models.Where(x => x.IsSelected))
        {
            item.IsSelected = false;
        }
    }
}
