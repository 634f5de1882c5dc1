/*
 * Contract for a disposable StarGenSettings settings view that takes a StarHelper and exposes its
 * ConfiguratorMailViewModel.
 */
using BelveRio.Config.ViewModels;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorMail : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(StarHelper pmStarHelper);

        ConfiguratorMailViewModel ViewModel { get; }
    }
}
