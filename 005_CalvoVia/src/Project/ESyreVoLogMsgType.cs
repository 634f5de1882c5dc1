/*
 * Log message kinds 0 to 4, with None first at 0.
 */
namespace CalvoVia.Project
{
 public enum ESyreVoLogMsgType
    { None, Error, Warning, Info, ExtendedInfo }
}
