/*
 * Lists seven server states, numbered implicitly from zero, with OK as zero.
 */
namespace CalvoVia.Server
{
    public enum EServerState
    {
        OK,
        Starting,
        Busy,
        Stopped,
        ServerInitFailed,
        Sleeping,
        ProjectFileMissing
    }
}
