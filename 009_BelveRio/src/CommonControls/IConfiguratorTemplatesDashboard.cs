/*
 * Contract for a disposable StarGenSettings settings view that is handed a StarHelper.
 */
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorTemplatesDashboard : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(StarHelper pmStarHelper);
    }
}
