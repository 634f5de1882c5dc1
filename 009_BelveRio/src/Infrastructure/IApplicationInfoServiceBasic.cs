/*
 * Reports read-only strings about the operating system, the application and its versions, and the
 * device it runs on.
 */
namespace BelveRio.Infrastructure
{
    public interface IApplicationInfoServiceBasic
    {
        string SystemFamily { get; }

        string SystemVersion { get; }

        string SystemArchitecture { get; }

        string ApplicationName { get; }

        string ApplicationVersion { get; }

        string ProductVersion { get; }

        string DeviceManufacturer { get; }

        string DeviceModel { get; }
    }
}
