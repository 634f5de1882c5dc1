namespace BelveRio.CommonControls
{
    /// <summary>
    /// Global Excel page of the configurator.
    /// </summary>
    public interface IConfiguratorGlobalExcel
    {
    }
}
