using System;
using System.Diagnostics;
using System.Reflection;

namespace GalmeVo.WPF.Services
{
	/// <summary>
    /// Service for returning the application version.
    /// </summary>
    public class ApplicationInfoService : BelveRio.Infrastructure.IApplicationInfoService, BelveRio.Infrastructure.IApplicationInfoServiceBasic
    {
        public ApplicationInfoService()
        {
            ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // File product version can differ from the assembly version and may be null if the
            // file lacks version resources.
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            ProductVersion = versionInfo.ProductVersion;
            // Fixed name rather than one read from assembly metadata.
            ApplicationName = "BrataTia";
        }

        /// <summary>
        /// What Operating System is this?
        /// </summary>
        public string SystemFamily {get;}

        /// <summary>
        /// What version of Operating System is this?
        /// </summary>
        public string SystemVersion {get;}

        /// <summary>
        /// Is this 32 or 64 bit?
        /// </summary>
        public string SystemArchitecture {get;}

        /// <summary>
        /// The name of this app.
        /// </summary>
        public string ApplicationName {get;}

        /// <summary>
        /// The version number of the application.
        /// </summary>
        public string ApplicationVersion { get; }

        /// <summary>
        /// Product Version
        /// </summary>
        public string ProductVersion { get; }

        /// <summary>
        /// The manufacturer of the real device.
        /// </summary>
        public string DeviceManufacturer {get;}

        /// <summary>
        /// The model of the real device.
        /// </summary>
        public string DeviceModel {get;}

    }
}
