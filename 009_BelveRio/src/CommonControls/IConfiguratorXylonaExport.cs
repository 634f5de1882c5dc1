namespace BelveRio.CommonControls
{
    /// <summary>
    /// Export page of the configurator.
    /// </summary>
    public interface IConfiguratorXylonaExport
    {
    }
}
