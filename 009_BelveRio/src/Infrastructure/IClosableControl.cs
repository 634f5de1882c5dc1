using System;

namespace BelveRio.Infrastructure
{
    /// <summary>
    /// Raised when the control asks its host to close it.
    /// </summary>
    public interface IClosableControl
    {
        /// <summary>
        /// Eventhandler für <see cref="DialogResult"/>
        /// </summary>
        event EventHandler<DialogResult> InvokeCloseControl;
    }
}
