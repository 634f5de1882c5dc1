/*
 * Exposes a single Task, named Initialization, that callers can await.
 */
using System.Threading.Tasks;

namespace VelnoNia
{
    public interface IAsyncInitialization
    {
        Task Initialization { get; }
    }
}
