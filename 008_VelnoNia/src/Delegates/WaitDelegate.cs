/*
 * Declares a callback that returns a Task, so handlers can be awaited.
 */
using System.Threading.Tasks;

namespace VelnoNia.Delegates
{
    public delegate Task WaitDelegate(bool clearthread);
}
