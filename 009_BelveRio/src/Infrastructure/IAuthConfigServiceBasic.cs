namespace BelveRio.Infrastructure
{
    /// <summary>
    /// Base contract of the services that store the auth configuration.
    /// </summary>
    public interface IAuthConfigServiceBasic
    {
    }
}
