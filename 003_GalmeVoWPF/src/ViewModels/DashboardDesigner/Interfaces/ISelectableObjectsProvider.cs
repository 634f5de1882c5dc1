/*
 * Supplies the StarObjectViewModelWrapper items that can be selected.
 */
using System.Collections.Generic;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Interfaces
{

    public interface ISelectableObjectsProvider
    {
        IEnumerable<StarObjectViewModelWrapper> SelectableObjects { get; }
    }
}
