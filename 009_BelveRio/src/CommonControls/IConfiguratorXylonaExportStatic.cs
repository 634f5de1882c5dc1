namespace BelveRio.CommonControls
{
    /// <summary>
    /// Static export page of the configurator.
    /// </summary>
    public interface IConfiguratorXylonaExportStatic
    {
    }
}
