/*
 * Declares a void callback type that takes a single bool, xy.
 */
namespace VelnoNia.Delegates
{
    public delegate void ResizeDelegate( bool xy);
}
