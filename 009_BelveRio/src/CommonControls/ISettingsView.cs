/*
 * Generic contract for a disposable settings view over a TData object, set through SetData and
 * updated through UpdateData with a follow-up action.
 */
using System;

namespace BelveRio.CommonControls
{
    public interface ISettingsView<TData> : IDisposable
    {
        void UpdateData(Action<TData> afterUpdateAction);
        void UpdateDataTileControl();
        void SetData(TData data);
        bool CheckUpdateData();
    }
}
