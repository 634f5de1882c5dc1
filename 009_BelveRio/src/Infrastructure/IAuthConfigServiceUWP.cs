/*
 * Asynchronously writes and reads a model of any class type with a public parameterless
 * constructor.
 */
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IAuthConfigServiceUWP
    {
        Task<string> WriteAsync<T>(T model) where T : class, new();

        Task<T> ReadAsync<T>() where T : class, new();
    }
}
