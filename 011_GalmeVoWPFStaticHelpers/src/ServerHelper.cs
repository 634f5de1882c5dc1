/*
 * Process-wide settable server address strings, both null until assigned.
 */
namespace GalmeVo.WPF.StaticHelpers
{
    public static class ServerHelper
    {
        public static string ServerWithPort { get; set; }
        public static string NetTcpServerUrl { get; set; }
    }
}
