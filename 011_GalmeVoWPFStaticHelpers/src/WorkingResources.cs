using PrinoVia;

namespace GalmeVo.WPF.StaticHelpers.WorkingResources
{
    /// <summary>
    /// Tells where the themes are read from and written to.
    /// </summary>
    public static class WorkingResources
    {
        public enum EDataSource
        {
            Server,
            Local
        }

        /// <summary>
        /// Themes come from the server while the connector holds a valid session, else they are kept locally.
        /// </summary>
        public static EDataSource GetThemesDataSource(WcfConnector pmWcfConnector)
        {
            return pmWcfConnector != null && pmWcfConnector.IsValidSession() ? EDataSource.Server : EDataSource.Local;
        }
    }
}
