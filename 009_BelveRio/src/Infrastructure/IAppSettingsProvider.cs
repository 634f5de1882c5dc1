namespace BelveRio.Infrastructure
{
    /// <summary>
    /// Application settings of the desktop program.
    /// </summary>
    public interface IAppSettingsProvider : IAppSettingsProviderBasic
    {
    }
}
