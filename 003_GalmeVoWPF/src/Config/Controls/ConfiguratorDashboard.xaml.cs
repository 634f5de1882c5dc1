/*
 * Hosts a settings page that holds a StarSettings instance and an ad hoc config model, with
 * neither the UI nor any validation touching them. The constructor resolves the initial settings
 * and the config service from the Unity container. SetData can replace those settings later, and
 * UpdateData hands whatever instance is current to the caller's callback without changing it.
 */
using System;
using System.Windows.Controls;
using GalmeVo.WPF.CommonModels.PresModels;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using GalmeVo.WPF.Wiring;
using Unity;

#nullable disable
namespace GalmeVo.WPF.Config.Controls;

public partial class ConfiguratorDashboard : UserControl, IConfiguratorDashboard, ISettingsView<StarSettings>, IInitializableSettingsView
{
    private StarSettings _starSettings;
    private readonly IAdhocConfigService _adhocConfigService;
    private AdhocConfigModel config;
    
    public ConfiguratorDashboard()
    {
        InitializeComponent();
        _starSettings = WpfContainerManager.Container.Resolve<StarSettings>();
        _adhocConfigService = WpfContainerManager.Container.Resolve<IAdhocConfigService>();
    }

    bool ISettingsView<StarSettings>.CheckUpdateData()
    {
        return true;
    }

    void IInitializableSettingsView.Init()
    {
        // Init reads the ad hoc configuration into a field. It is the only place that calls the
        // config service, so config stays null until Init runs.
        config = _adhocConfigService.Read();
        return;
    }

    void ISettingsView<StarSettings>.SetData(StarSettings starSettings)
    {
        _starSettings = starSettings;
        return;
    }

    public void UpdateData(Action<StarSettings> afterUpdateAction)
    {
        // Passes the same StarSettings object it received or resolved, so any changes the callback
        // makes land on that shared instance.
        afterUpdateAction(_starSettings);
    }
    
    public void UpdateDataTileControl()
    {
    }

    void IDisposable.Dispose()
    {
        return;
    }
}
