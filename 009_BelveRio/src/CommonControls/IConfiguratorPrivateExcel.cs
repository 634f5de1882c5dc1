namespace BelveRio.CommonControls
{
    /// <summary>
    /// Private Excel page of the configurator.
    /// </summary>
    public interface IConfiguratorPrivateExcel
    {
    }
}
