/*
 * Declares a parameterless void callback type with no arguments at all.
 */
namespace VelnoNia.Delegates
{
    public delegate void StarlightFunctionFinished();
}
