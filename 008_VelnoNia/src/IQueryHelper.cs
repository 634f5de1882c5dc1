/*
 * Gives a result view its document view and turns a server action into one AllPowerResult or a
 * list of them. Both calls take an indicate-change flag, and the single form also takes an
 * optional instance id for multi-documents.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalvoVia.AllPower;
using CalvoVia.Server;

namespace VelnoNia
{
    public interface IQueryHelper
    {
        IDocumentViewControl GetDocumentView();
        void SetContextMenuForDocumentViewer(object contextMenu);

        Task<AllPowerResult> GetAllPowerResultByServerActionAsync(ServerAction pmServeraction, bool pmIndicateChange, CancellationToken token = new CancellationToken(), string pmInstanceIdForMulti = "");

        Task<List<AllPowerResult>> GetAllPowerResultsByServerActionAsync(ServerAction pmServeraction, bool pmIndicateChange, CancellationToken token = new CancellationToken());
    }
}
