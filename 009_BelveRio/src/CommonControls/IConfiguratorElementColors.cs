/*
 * Contract for a disposable StarGenSettings settings view that also receives a database name and a
 * StarHelper.
 */
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorElementColors : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(string pmDatabaseName, StarHelper pmStarHelper);
    }
}
