using System;

namespace BelveRio.CommonControls
{
    /// <summary>
    /// Lets designer parts be notified when the template list has changed.
    /// </summary>
    public class UltimateEventManager
    {
        // Event declaration
        public event EventHandler TemplatesChanged;

        // Method to raise the event
        public void InvokeTemplatesChanged()
        {
            // The null check means raising with no subscribers does nothing.
            TemplatesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised with whether the private password button is shown.
        /// </summary>
        public event EventHandler<bool> PrivatePasswordOn;

        public void InvokePrivatePasswordOn(bool isOn)
        {
            PrivatePasswordOn?.Invoke(this, isOn);
        }
    }
}
