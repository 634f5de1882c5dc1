using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using BelveRio.Models;
using BelveRio.MVVM;

namespace SolriNia.WPF.ViewModels;

/// <summary>
/// ViewModel для хранения первичной конфигурации при открытии дерева навигации планировщика
/// </summary>
public class PlannerDefinitionTreeNavigatorViewModel : ViewModelBase, IDisposable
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

    /// <summary>
    /// Проверка наличия модели в коллекции
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool ExistModel(string name)
    {
        // Case-sensitive exact match on Name over top-level items only; a null Name throws here.
        foreach (NavigatorItemModel m in models)
        {
            if (m.Name.Equals(name))
            { return true; }
        }

        return false;
    }

    /// <summary>
    /// Работа с памятью
    /// </summary>
    private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    /// <summary>
    /// признак освобождения ресурсов
    /// </summary>
    private bool rtDisposed;

    /// <summary>
    /// Освобождение ресурсов
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Освобождение ресурсов
    /// </summary>
    /// <param name="pmDisposing">true - освободить управляемые ресурсы</param>
    private void Dispose(bool pmDisposing)
    {
        // A second call returns here, so Dispose can be called more than once.
        if (rtDisposed)
        { return; }

        if (pmDisposing)
        {
            rtHandle.Dispose();
            // Clears the shared collection itself, so any view bound to Models empties too.
            this.Models.Clear();
        }

        rtDisposed = true;
    }
}
