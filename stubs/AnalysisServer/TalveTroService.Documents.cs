// Stands in for the analysis server's TalveTro WCF service: documents and queries.

using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.Project;
using CalvoVia.Server;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        /// <summary>
        /// Answers a query for a resource of the session's database; the resource id names the
        /// cube. An unknown cube is reported the way the server reports it.
        /// </summary>
        private ServerData OpenAllPowerObject(SessionInfos sessioninfos, AllPowerInfos infos)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            if (infos == null || string.IsNullOrEmpty(infos.ResourceID) || !infos.ResourceID.StartsWith(database + ".", StringComparison.OrdinalIgnoreCase))
            {
                return new ServerData
                {
                    ServerResult = EServerResult.StarlightObjNotAvailable,
                    ErrorList = new[] { "Cube not available: " + infos?.ResourceID + " [" + database + "]" }
                };
            }
            var result = new AllPowerResult
            {
                ServerResult = EServerResult.Succeeded,
                ServerResultMessage = infos.ResourceCaption,
                CubeID = infos.ResourceID.Substring(database.Length + 1),
                ActiveAllPowerControlID = infos.ResourceID
            };
            return new ServerData
            {
                ServerResult = EServerResult.Succeeded,
                Data = CompressAndSerializer.Serialize(result, CompressAndSerializer.ESerializerType.Json3)
            };
        }

        private ServerData ExecuteServerAction(SessionInfos sessioninfos, byte[] actionbytes)
        {
            return ExecuteMessageAction(sessioninfos, actionbytes) ?? new ServerData { ServerResult = LoggedInSession(sessioninfos) == null ? EServerResult.NoSession : EServerResult.Ok };
        }
    }
}
