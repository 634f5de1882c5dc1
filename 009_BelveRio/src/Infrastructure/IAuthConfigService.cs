/*
 * Adds async writing and reading of an AuthConfigModelEx to IAuthConfigServiceBasic.
 */
using BelveRio.Models;
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IAuthConfigService : IAuthConfigServiceBasic
    {
        Task<string> WriteAsync(AuthConfigModelEx model);

        Task<AuthConfigModelEx> ReadAsync();
    }
}
