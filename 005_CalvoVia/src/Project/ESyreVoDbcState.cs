/*
 * Connection states 0 to 9 by position; default(ESyreVoDbcState) is Initial.
 */
namespace CalvoVia.Project
{
    public enum ESyreVoDbcState
    {
        Initial,
        Connecting,
        Connected,
        Closing,
        Closed,
        Failed,
        Stopped,
        Refresh,
        Lost,
        ReadOnly
    }
}
