/*
 * Contract for a StarGenSettings settings view that receives a StarHelper and an admin flag
 * through IsAdmin.
 */
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorLogging : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(StarHelper pmStarHelper);

        void IsAdmin(bool HasSyreVoAdmin);
    }
}
