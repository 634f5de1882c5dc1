namespace BelveRio.CommonControls
{
    /// <summary>
    /// Home view page of the configurator.
    /// </summary>
    public interface IConfiguratorHomeview
    {
    }
}
