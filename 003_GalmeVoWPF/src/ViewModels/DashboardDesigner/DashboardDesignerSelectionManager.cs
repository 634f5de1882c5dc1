using System;
using System.Collections.Generic;
using System.Linq;
using CalvoVia.Controls;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.Helpers
{
    /// <summary>
    /// Keeps the objects selected in the dashboard designer. Every change marks the wrappers
    /// through IsSelected and raises SelectionChanged on the designer events with the whole
    /// selection.
    /// </summary>
    public class DashboardDesignerSelectionManager
    {
        private readonly DashboardDesignerEvents _dashboardEvents;
        private readonly ISelectableObjectsProvider _selectableObjectsProvider;
        private readonly List<StarObjectViewModelWrapper> _selectedItems = new List<StarObjectViewModelWrapper>();

        public DashboardDesignerSelectionManager(DashboardDesignerEvents dashboardEvents, ISelectableObjectsProvider selectableObjectsProvider)
        {
            _dashboardEvents = dashboardEvents;
            _selectableObjectsProvider = selectableObjectsProvider;
        }

        /// <summary>
        /// The selected wrappers in selection order, as a copy that later changes do not touch.
        /// </summary>
        public IEnumerable<StarObjectViewModelWrapper> SelectedItems => _selectedItems.ToArray();

        public int SelectedCount => _selectedItems.Count;

        /// <summary>
        /// Adds the wrappers to the selection. Null entries and wrappers already selected are
        /// skipped.
        /// </summary>
        public void Select(params StarObjectViewModelWrapper[] items)
        {
            AddToSelection(items);
            InvokeSelectionChanged();
        }

        /// <summary>
        /// Adds the wrappers of the given objects to the selection.
        /// </summary>
        public void Select(params IStarObj[] starObjects)
        {
            Select(FindWrappers(starObjects));
        }

        /// <summary>
        /// Adds the wrappers of the objects built from the given definitions to the selection.
        /// </summary>
        public void Select(params PresBaseObj[] presObjects)
        {
            Select(FindWrappers(presObjects));
        }

        /// <summary>
        /// Replaces the selection with the wrappers; SelectionChanged is raised once.
        /// </summary>
        public void ChangeSelectionTo(params StarObjectViewModelWrapper[] items)
        {
            RemoveAllFromSelection();
            AddToSelection(items);
            InvokeSelectionChanged();
        }

        /// <summary>
        /// Replaces the selection with the wrappers of the given objects.
        /// </summary>
        public void ChangeSelectionTo(params IStarObj[] starObjects)
        {
            ChangeSelectionTo(FindWrappers(starObjects));
        }

        /// <summary>
        /// Replaces the selection with the wrappers of the objects built from the given
        /// definitions.
        /// </summary>
        public void ChangeSelectionTo(params PresBaseObj[] presObjects)
        {
            ChangeSelectionTo(FindWrappers(presObjects));
        }

        /// <summary>
        /// Makes the page object with the same name as the given definition the only selection;
        /// the definition may be another instance, for example one coming back from ad hoc. No
        /// match clears the selection.
        /// </summary>
        public void SelectByName(PresBaseObj presObj)
        {
            ChangeSelectionTo(SelectableObjects.Where(x => x.Name == presObj.Name).ToArray());
        }

        public void Unselect(StarObjectViewModelWrapper item)
        {
            if (item != null && _selectedItems.Remove(item))
            {
                item.IsSelected = false;
                InvokeSelectionChanged();
            }
        }

        public void ClearSelection()
        {
            RemoveAllFromSelection();
            InvokeSelectionChanged();
        }

        private IEnumerable<StarObjectViewModelWrapper> SelectableObjects =>
            _selectableObjectsProvider?.SelectableObjects ?? Enumerable.Empty<StarObjectViewModelWrapper>();

        private StarObjectViewModelWrapper[] FindWrappers(IStarObj[] starObjects)
        {
            return SelectableObjects.Where(x => starObjects.Any(o => ReferenceEquals(x.StarObject, o))).ToArray();
        }

        private StarObjectViewModelWrapper[] FindWrappers(PresBaseObj[] presObjects)
        {
            return SelectableObjects.Where(x => presObjects.Any(p => ReferenceEquals(x.StarObject.PresObj, p))).ToArray();
        }

        private void AddToSelection(IEnumerable<StarObjectViewModelWrapper> items)
        {
            foreach (var item in items ?? Enumerable.Empty<StarObjectViewModelWrapper>())
            {
                if (item != null && !_selectedItems.Contains(item))
                {
                    _selectedItems.Add(item);
                    item.IsSelected = true;
                }
            }
        }

        private void RemoveAllFromSelection()
        {
            foreach (var item in _selectedItems)
            {
                item.IsSelected = false;
            }
            _selectedItems.Clear();
        }

        private void InvokeSelectionChanged()
        {
            _dashboardEvents?.InvokeSelectionChanged(SelectedItems);
        }
    }
}
