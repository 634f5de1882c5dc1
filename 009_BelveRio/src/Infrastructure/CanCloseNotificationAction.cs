/*
 * Declares a parameterless callback returning a bool, used as the close check in
 * INotifyAboutClosing.
 */
namespace BelveRio.Infrastructure
{
    public delegate bool CanCloseNotificationAction();
}
