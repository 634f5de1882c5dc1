/*
 * Offers an asynchronous attempt to reload the active document, matching the method of
 * IAdhocPageMdiController.
 */
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IProvideReloadActiveDocument
    {
        Task TryReloadActiveDocumentAsync();
    }
}
