/*
 * Contract for a navigable StarGenSettings settings view that exposes its
 * ConfiguratorExternalConnectionsViewModel and takes a StarHelper without a database name.
 */
using BelveRio.Config.ViewModels;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorExternalConnections : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView, IProvideNavigationToFrom
    {
        ConfiguratorExternalConnectionsViewModel ViewModel { get; }

        void SetStarHelper(StarHelper pmStarHelper);
    }
}
