/*
 * Contract for a disposable StarGenSettings settings view that takes a StarHelper.
 */
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorTemplatesDocument : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(StarHelper pmStarHelper);
    }
}
