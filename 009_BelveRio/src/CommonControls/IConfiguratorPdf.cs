namespace BelveRio.CommonControls
{
    /// <summary>
    /// PDF page of the configurator.
    /// </summary>
    public interface IConfiguratorPdf
    {
    }
}
