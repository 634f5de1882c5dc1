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
            Empty
        }
    }
}
