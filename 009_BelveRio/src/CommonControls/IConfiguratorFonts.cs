namespace BelveRio.CommonControls
{
    /// <summary>
    /// Fonts page of the configurator.
    /// </summary>
    public interface IConfiguratorFonts
    {
    }
}
