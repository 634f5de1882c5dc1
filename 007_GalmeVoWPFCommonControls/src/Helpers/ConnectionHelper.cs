/*
 * Holds login and connection settings as static members shared across the whole process:
 * connection and user names, window size and state, branding texts and images, flags that hide
 * login UI elements, language choices, role, view mode and login type. Any caller can write these
 * values, and every reader sees the change. The enums define the allowed choices, and several of
 * them give a second name to an existing value.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using GalmeVo.WPF.StaticHelpers;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public static class ConnectionHelper
    {
        public enum UserRoles
        {
            User,
            Admin,
            Developer,
            Presenter,
            ReadOnly
        }

        /// <summary>
        /// An alias shares its value with the member it names, so ForceGlobalDir equals CopyAlways.
        /// A switch cannot have both names as separate cases, and ToString on that value may return
        /// either name.
        /// </summary>
        public enum FileHandlings
        {
            CopyMissing,
            CopyAlways,
            // The auth config reader's name for CopyAlways: the /CFGFILE or global copy is read
            // even when the user's own file is valid.
            ForceGlobalDir = CopyAlways
        }

        /// <summary>
        /// Default and Normal share the value of All, and AdHoc shares the value of Adhoc, so
        /// comparisons and switches treat each pair as one value.
        /// </summary>
        public enum LoginTypes
        {
            All,
            Adhoc,
            Dashboard,
            // Other names the login code uses for the same types: every application selectable,
            // or the ad-hoc one.
            Default = All,
            Normal = All,
            AdHoc = Adhoc
        }
        public enum LoginView
        {   Standard,
            Advanced,
            // The small login window is the standard view.
            SmallWindow = Standard
        }

        /// <summary>
        /// This is a public field, not a property, and it starts as CopyMissing, the zero value.
        /// </summary>
        public static FileHandlings FileHandling;

        public static string ConnectionFileVersion { get; set; }
        public static string ConnectionProductVersion { get; set; }

        public static string ConnectionName { get; set; }

        public static string SsoConnectionName { get; set; }

        public static string UserName{get;set;}

        public static string SsoUserName{get;set;}

        /// <summary>
        /// WindowHeight and WindowWidth stay at 0 until they are assigned.
        /// </summary>
        public static double WindowHeight {get;set;}

        public static double WindowWidth { get; set; }

        public static bool IsMaximized { get; set; }

        public static bool IsDarkmode { get; set; }

        public static bool IsSingleSignOn { get; set; }

        public static bool ShowInfo { get; set; }

        public static string ShowInfoText { get; set; }

        public static string IndivTitle { get; set; }

        public static string IndivImage { get; set; }
        public static string IndivBgImage { get; set; }

        public static string IndivBgColor { get; set; }

        public static string IndivFgColor { get; set; }

        public static string DefaultImage { get; set; }

        public static string DashboardName { get; set; }

        public static string DefaultConfigFile { get; set; }

		public static bool Adhoc { get; set; }
		

		public static bool NoLanravanLogo { get; set; }
        public static bool NoUserList { get; set; }
        public static bool NoApplicationSelection { get; set; }
        public static bool NoConnectionList { get; set; }
        public static bool NoAboutButton { get; set; }
        public static bool NoResize { get; set; }

        public static string LanguageNative { get; set; }
        public static string Language1 { get; set; }
        public static string Language2 { get; set; }
        public static string Language3 { get; set; }
        /// <summary>
        /// LanguageList stays null until it is assigned, and LanguageIndex starts at 0.
        /// </summary>
        public static List<string> LanguageList { get; set; }
        public static int LanguageIndex { get; set; }

        /// <summary>
        /// UserRole, LoginViewMode and LoginType start at their zero members: User, Standard and
        /// All.
        /// </summary>
        public static UserRoles UserRole { get; set; }

        public static LoginView LoginViewMode { get; set; }

        public static LoginTypes LoginType { get; set; }
    }
}
