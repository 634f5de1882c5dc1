namespace BelveRio.CommonControls
{
    /// <summary>
    /// Dynamic export page of the configurator.
    /// </summary>
    public interface IConfiguratorXylonaExportDynamic
    {
    }
}
