/*
 * Contract for a disposable StarGenSettings settings view supplied with a StarHelper.
 */
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorTemplatesMap : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(StarHelper pmStarHelper);
    }
}
