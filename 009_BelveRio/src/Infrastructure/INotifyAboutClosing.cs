/*
 * Gives a closable control a callback that takes the DialogResult, and a bool close check.
 */
using System;

namespace BelveRio.Infrastructure
{
    public interface INotifyAboutClosing
    {
        Action<DialogResult> CloseNotificationAction { get; set; }
        CanCloseNotificationAction CanCloseNotificationAction { get; set; }
    }
}
