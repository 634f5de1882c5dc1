/*
 * Contract for a disposable settings view over AdhocConfigModel data that is given a database name
 * and a StarHelper.
 */
using BelveRio.Models;
using PrinoVia.Helpers;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorElementPreSettings : ISettingsView<AdhocConfigModel>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(string pmDatabaseName, StarHelper pmStarHelper);
    }

}
