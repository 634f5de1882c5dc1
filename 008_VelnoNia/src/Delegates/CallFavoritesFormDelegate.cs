/*
 * Declares a parameterless, void callback type named for calling the favorites form.
 */
namespace VelnoNia.Delegates
{
    public delegate void CallFavoritesFormDelegate();
}
