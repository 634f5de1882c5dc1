/*
 * Contract for a query toolbar with ShowDim and IsEnabled flags that asynchronously updates its
 * slicer from a StarElement, its slicer buttons from synchronized dimension ids and a
 * multi-document definition from an AllPowerResult.
 */
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelveRio.CommonControls
{
    public interface IQueryToolBar
    {
        bool ShowDim { get; set; }
        bool IsEnabled { get; set; }
        Task ChangeSlicerAsync(StarElement starElement, string actualAllPowerId = "");
        Task UpdateSlicerButtonsAsync(StarElement starElement, List<string> pmSyncDimIds);
        Task ModifyMultiDocDefAsync(AllPowerResult pmAllPowerResult);
        bool SetSelectedResultView(string actualAllPowerId = "");
    }
}
