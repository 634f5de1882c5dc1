/*
 * Same signature as PageChanged, yet a distinct type, so instances don't convert.
 */
namespace VelnoNia.Delegates
{
    public delegate void PrintQueueCounter(string pageName);
}
