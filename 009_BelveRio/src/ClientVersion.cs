using GalmeVo.WPF.StaticHelpers;

namespace BelveRio
{
    public static class ClientVersion
    {
        public static string StarLightVersionNo = "9.9.9.99999";
        /// <summary>
        /// Static initializers run in declaration order, so this reads the number declared above
        /// it. It takes the first three characters: "9.9.9.99999" gives "9.9". A number shorter
        /// than three characters would make Substring throw.
        /// </summary>
        public static string StarLightVersionMain = StarLightVersionNo.Substring(0, 3);
        public static string VersionDate = "99.99.99";
        /// <summary>
        /// This yields "9.9.9.99999 - 99.99.99".
        /// </summary>
        public static string StarLightVersion = StarLightVersionNo + " - " + VersionDate;
        public static int ActualVersion = 50000036;

        public static string CopyrightYear = "© torsatra GmbH 2025";

        // New visual controls
        public static bool ShowNewVisualControls = false;
        public static bool ShowBulletGraph = false;
        public static bool ShowGantt = false;
        public static bool ShowThermometer = false;
        public static bool ShowSparkline = false;
        public static bool ShowTimeLine = false;
        public static bool ShowAnnotationControls = false;
        public static bool ShowWebSpread = false;
        public static bool ShowFlyingSubset = false;

        public static string UserSettingsVersion = "settings182i";

        public static string VersionDateForiPad = VersionDate;
        /// <summary>
        /// There is no separator here, so this yields "9.9.9.9999999.99.99".
        /// </summary>
        public static string StarLightVersionForiPad = StarLightVersionNo + VersionDateForiPad;

        private const string DemoServer = "localhost:8888";

        private const string DemoProject = "mobileforipad";
        private const string DemoProjectiPhone = "mobileforiphone";

        public static string DefaultServerAddress = DemoServer;
        public static string DefaultProject = DemoProject;
        public static string DefaultProjectiPhone = DemoProjectiPhone;
    }
}
