/*
 * Contract for a navigable settings view that exposes its ad hoc configurator view model and lets
 * callers set and read back an AdhocConfigModel.
 */
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorAdhoc : IInitializableSettingsView, IProvideNavigationToFrom
    {
        ConfiguratorAdhocViewModel ViewModel { get; }
        void SetAdhocConfigModel(AdhocConfigModel lcAdhocConfig);
        AdhocConfigModel GetAdhocConfig();
    }
}
