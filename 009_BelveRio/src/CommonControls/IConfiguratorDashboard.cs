namespace BelveRio.CommonControls
{
    /// <summary>
    /// Dashboard page of the configurator.
    /// </summary>
    public interface IConfiguratorDashboard
    {
    }
}
