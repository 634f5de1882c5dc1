/*
 * Gives access to the open documents of a page host: their keys, how many are unsaved and whether
 * saving is possible. It activates the unsaved documents and returns a view control. It also
 * saves, blurs, reloads or refreshes the active document asynchronously.
 */
using VelnoNia;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IAdhocPageMdiController
    {
        List<string> GetOpenDocumentKeys();

        int UnsavedDocuments { get; }

        bool IsSaveDocumentPossible { get; }

        /// <summary>
        /// Aktiviert alle nicht gespeicherten Dokumente
        /// </summary>
        IDocumentViewControl ActivateUnsavedDocuments();

        /// <summary>
        /// Ein geöffnets Dokument speichern
        /// </summary>
        Task TrySaveActiveDocumentAsync();

        Task TryBlurActiveDocumentAsync();

        Task TryReloadActiveDocumentAsync();

        Task TryRefreshActiveDocumentAsync(char keyCode);
    }
}
