// Stands in for the analysis server's TalveTro WCF service: sessions, login, users and their infos.

using CalvoVia.Functions;
using CalvoVia.Project;
using CalvoVia.Server;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        private ServerData OpenWcfSession2(string projectname, string username)
        {
            if (data.User(username ?? "") == null)
            {
                return new ServerData
                {
                    ServerResult = EServerResult.ConnectionReject,
                    StringResult = "Login refused for user '" + username + "'"
                };
            }
            var id = Interlocked.Increment(ref lastSessionId);
            sessions[id] = new Session { UserName = username, Project = projectname };
            var infos = new WcfInfos
            {
                SessionID = id,
                Id2 = Random.Shared.Next(1000000, 100000000),
                DatabaseID = database,
                ProjectName = projectname,
                UserName = username,
                ServerName = "AnalysisServer"
            };
            return new ServerData
            {
                ServerResult = EServerResult.Success,
                ActualSessionID = id,
                Data = CompressAndSerializer.Serialize(infos, CompressAndSerializer.ESerializerType.DataContract)
            };
        }

        private string SyreVoLogin2(SessionInfos sessioninfos)
        {
            if (sessioninfos == null || !sessions.TryGetValue(sessioninfos.SessionID, out var session))
            {
                return "No session";
            }
            session.LoggedIn = true;
            return "OK";
        }

        private ServerData GetExtendedUserInfos(SessionInfos sessioninfos, int lang)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var infos = new ExtendedUserInfos
            {
                UserInfos = new UserInfos
                {
                    Server = "AnalysisServer",
                    UserLanguageIndex = lang,
                    UserGroups = new List<string> { "Users" }
                }
            };
            return new ServerData
            {
                ServerResult = EServerResult.Success,
                Data = CompressAndSerializer.Serialize(infos, CompressAndSerializer.ESerializerType.Json)
            };
        }

        private string SyreVoLogout(SessionInfos sessioninfos)
        {
            return sessioninfos != null && sessions.TryRemove(sessioninfos.SessionID, out _) ? "OK" : "No session";
        }
    }
}
