/*
 * Reads and writes an AdhocConfigModel, with flags to force a re-read, skip the repository or save
 * to it.
 */
using BelveRio.Models;

namespace BelveRio.Infrastructure
{
    public interface IAdhocConfigService
    {
        AdhocConfigModel Read(bool forceReadIn = false, bool skipRepositoryIn = false);
        string Write(AdhocConfigModel adhocConfigModelIn, bool saveToRepositoryIn = false);
    }
}
