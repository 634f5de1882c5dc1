namespace BelveRio.Infrastructure
{
    /// <summary>
    /// Application information service of the desktop program.
    /// </summary>
    public interface IApplicationInfoService : IApplicationInfoServiceBasic
    {
    }
}
