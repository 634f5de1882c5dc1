namespace BelveRio.CommonControls
{
    /// <summary>
    /// Traffic lights page of the configurator.
    /// </summary>
    public interface IConfiguratorTrafficLights
    {
    }
}
