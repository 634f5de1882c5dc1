/*
 * Declares a void callback type that takes a single bool, yesNo.
 */
namespace VelnoNia.Delegates
{
    public delegate void MessageBoxDelegate(bool yesNo);
}
