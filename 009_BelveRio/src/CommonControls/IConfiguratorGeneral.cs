/*
 * Contract for a disposable, navigable StarGenSettings settings view that exposes its
 * ConfiguratorGeneralViewModel.
 */
using BelveRio.Config.ViewModels;
using BelveRio.Infrastructure;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorGeneral : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView, IProvideNavigationToFrom
    {
        ConfiguratorGeneralViewModel ViewModel { get; }
    }
}
