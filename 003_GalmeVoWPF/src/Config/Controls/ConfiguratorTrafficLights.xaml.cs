/*
 * Shows the traffic light definitions of a StarGenSettings object in a list box and removes the
 * selected one from that object's own list. SetData has to run first, because the delete handler
 * and UpdateData both use the settings it stores. UpdateData hands that same object, with any
 * removals already made, to the caller's callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BelveRio.CommonControls;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;

#nullable disable
namespace GalmeVo.WPF.Config.Controls;

/// <summary>
/// Lists the saved traffic light definitions of StarGenSettings.TrafficLightsList; a selected
/// definition can be deleted. The list is edited in place and handed back by UpdateData.
/// </summary>
public partial class ConfiguratorTrafficLights : UserControl, IConfiguratorTrafficLights, ISettingsView<StarGenSettings>
{
    private StarGenSettings _starGenSettings;

    public ConfiguratorTrafficLights()
    {
        InitializeComponent();
    }

    public void SetData(StarGenSettings starGenSettings)
    {
        _starGenSettings = starGenSettings;
        LbTrafficLights.ItemsSource = null;
        LbTrafficLights.ItemsSource = _starGenSettings?.TrafficLightsList;
    }

    public bool CheckUpdateData()
    {
        // Nothing is checked here, so the settings always count as valid.
        return true;
    }

    public void UpdateData(Action<StarGenSettings> afterUpdateAction)
    {
        afterUpdateAction(_starGenSettings);
    }

    public void UpdateDataTileControl()
    {
    }

    private void BtnDelete_Click(object sender, RoutedEventArgs e)
    {
        if (LbTrafficLights.SelectedItem is not TrafficLights trafficLights) return;

        _starGenSettings.TrafficLightsList.Remove(trafficLights);
        // Clearing ItemsSource and setting it again makes the list box rebuild its items from the
        // changed list.
        LbTrafficLights.ItemsSource = null;
        LbTrafficLights.ItemsSource = _starGenSettings.TrafficLightsList;
    }

    public void Dispose()
    {
    }
}
