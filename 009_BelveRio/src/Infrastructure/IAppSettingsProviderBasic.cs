/*
 * Exposes one read-write setting: whether automatic login is allowed.
 */
namespace BelveRio.Infrastructure
{
    public interface IAppSettingsProviderBasic
    {
        bool AutologinAllowed { get; set; }
    }
}
