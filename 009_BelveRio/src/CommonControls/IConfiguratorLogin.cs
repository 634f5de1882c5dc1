/*
 * Contract for a disposable, navigable StarGenSettings settings view that exposes its
 * ConfiguratorLoginViewModel.
 */
using BelveRio.Config.ViewModels;
using BelveRio.Infrastructure;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorLogin : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView, IProvideNavigationToFrom
    {
        ConfiguratorLoginViewModel ViewModel { get; }
    }
}
