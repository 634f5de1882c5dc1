/*
 * Declares a void callback type that takes a page name.
 */
namespace VelnoNia.Delegates
{
    public delegate void PageChanged(string pageName);
}
