/*
 * Holds a settable action that a control invokes when it has loaded.
 */
using System;

namespace BelveRio.Infrastructure
{
    public interface INotifyAboutLoaded
    {
        Action InvokeControlLoaded { get; set; }
    }
}
