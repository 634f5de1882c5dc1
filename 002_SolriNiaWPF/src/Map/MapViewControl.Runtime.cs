using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using VelnoNia;
using CalvoVia.AllPower;
using System;
using System.Threading.Tasks;

namespace SolriNia.WPF.Map
{
    public partial class MapViewControl
    {
        /// <summary>
        /// Runtime setup: the map is built without a document tool box in the given size, in the
        /// document view that the query helper holds.
        /// </summary>
        public async Task<string> InitForRuntime(AllPowerResult pmAllPowerResult, IStarHelper pmStarHelper, IQueryHelper queryHelper, string tobjResourceID, int height, int width, VelnoNia.PresInterfaces.IStarObj starObj)
        {
            _isRuntimeModeOn = true;
            rtAllPowerResult = pmAllPowerResult;
            SetWidthAndHeight(width, height);
            return await Init(queryHelper.GetDocumentView() as DocumentViewControl, null, pmAllPowerResult, pmStarHelper, queryHelper as QueryHelper, null);
        }

        public void Dispose()
        {
            // A second call does nothing.
            if (rtDisposed)
            {
                return;
            }

            MapPopup.IsOpen = false;
            _disabledOpacityManager?.Dispose();
            rtDisposed = true;
            GC.SuppressFinalize(this);
        }
    }
}
