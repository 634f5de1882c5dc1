namespace BelveRio.Helpers
{
    public static class NavigationConstants
    {
        /// <summary>
        /// Pages the navigation service can switch to; CurrentPageKey and LastPageKey hold these
        /// values.
        /// </summary>
        public enum PageKeysEnum
        {
            LoginPage,
            HomePage,
            Adhoc,
            Presentation,
            Statistics,
            UltimateDesigner,
            Error,
            // What the home window sees when going back past its first page: the navigation
            // service then stands on the login page (and logs out), so the home window closes.
            Empty = LoginPage,
            // other names the views use for these pages
            Login = LoginPage,
            LoginView = LoginPage,
            Home = HomePage,
            AdHoc = Adhoc,
            ADHOC = Adhoc,
            AdHocAnalysis = Adhoc,
            AdHocView = Adhoc,
            AdHocWindow = Adhoc,
            AdhocPage = Adhoc,
            AdhocQuery = Adhoc,
            Dashboard = Presentation,
            DASHBOARD = Presentation,
            Overview = Statistics
        }
    }
}
