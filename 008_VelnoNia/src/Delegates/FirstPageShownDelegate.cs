/*
 * Declares a void callback type that takes a single bool, show.
 */
namespace VelnoNia.Delegates
{
    public delegate void FirstPageShownDelegate(bool show);
}
