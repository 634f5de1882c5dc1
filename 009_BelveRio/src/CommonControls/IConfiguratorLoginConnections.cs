/*
 * Contract for a disposable StarGenSettings settings view that is given a database name and a
 * StarHelper.
 */
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorLoginConnections : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(string pmDatabaseName, StarHelper pmStarHelper);
    }
}
