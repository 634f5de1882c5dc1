/*
 * Declares a callback that takes a window as an object and returns a bool.
 */
namespace BelveRio.Helpers
{
    public delegate bool ClosingDialogDelegate(object window);
}
