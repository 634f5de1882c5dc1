// Stands in for the analysis server's TalveTro WCF service: sessions, login, users and their infos
// (rights, languages and the metadata of the database), the user's language and private password,
// and the login connection list.

using System.Text.Json;
using System.Xml.Linq;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using PrinoVia.Helpers;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        private const string GetConnectionServerList = "#GetConnectionServerList#";
        private const string SetConnectionServerList = "#SetConnectionServerList#";

        /// <summary>
        /// The password and salt the connector (WcfConnector.Encpw, Encsalt) encrypts the login with.
        /// </summary>
        private const string ConnectorEncpw = "<encryption-password>";
        private const string ConnectorEncsalt = "<encryption-salt>";

        private ServerData OpenWcfSession2(string projectname, string username)
        {
            if (username == GetConnectionServerList || username == SetConnectionServerList)
            {
                return ConnectionServerList(projectname, username);
            }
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

        /// <summary>
        /// Logs the session's user in when the LoginInfos carry the user's password of the data file
        /// (none: the empty one), encrypted as the connector encrypts it; a wrong one is refused with
        /// a message.
        /// </summary>
        private string SyreVoLogin2(SessionInfos sessioninfos, byte[] infos)
        {
            if (sessioninfos == null || !sessions.TryGetValue(sessioninfos.SessionID, out var session))
            {
                return "No session";
            }
            var login = (LoginInfos)CompressAndSerializer.Deserialize<LoginInfos>(infos, out _, CompressAndSerializer.ESerializerType.DataContract);
            using (var crypt = new Encryption2(ConnectorEncpw, ConnectorEncsalt))
            {
                if (crypt.DecryptString64(login.Password) != (data.User(session.UserName).Password ?? ""))
                {
                    return "Wrong password for user '" + session.UserName + "'";
                }
            }
            session.LoggedIn = true;
            return "OK";
        }

        /// <summary>
        /// The login connection list, sent and fetched without a session: with
        /// #SetConnectionServerList# the program sends the list in place of the project name, with
        /// #GetConnectionServerList# it gets the list stored last, else the data file's, in StringResult3.
        /// </summary>
        private ServerData ConnectionServerList(string projectname, string username)
        {
            lock (data.Sync)
            {
                if (username == SetConnectionServerList)
                {
                    data.ConnectionServerList = projectname;
                }
                var infos = new WcfInfos { DatabaseID = database, UserName = username, ServerName = "AnalysisServer" };
                return new ServerData
                {
                    ServerResult = EServerResult.NoUserLogin17,
                    StringResult3 = data.ConnectionServerList ?? ConnectionListOfData(),
                    Data = CompressAndSerializer.Serialize(infos, CompressAndSerializer.ESerializerType.DataContract)
                };
            }
        }

        /// <summary>
        /// The data file's connection list in the form the connection manager imports: an
        /// AuthConfigModelEx as XmlSerializer writes it, whose LoginConnections carry each entry's
        /// fields and an Id of their own.
        /// </summary>
        private string ConnectionListOfData()
        {
            return new XElement("AuthConfigModelEx", new XElement("LoginConnections", data.ConnectionList.Select(c => new XElement("LoginConnection",
                new XElement("Id", Guid.NewGuid()),
                c.Select(f => new XElement(f.Key, f.Value.ValueKind == JsonValueKind.String ? f.Value.GetString() : f.Value.GetRawText())))))).ToString();
        }

        /// <summary>
        /// The user's rights, groups, data and languages (Language1, Language2 ... in UserData) from
        /// the data file, the language asked for or else the user's own, and the metadata of the
        /// database.
        /// </summary>
        private ServerData GetExtendedUserInfos(SessionInfos sessioninfos, int lang)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            ExtendedUserInfos infos;
            lock (data.Sync)
            {
                var user = data.User(session.UserName);
                var userInfos = JsonSerializer.Deserialize<UserInfos>(JsonSerializer.Serialize(user.Rights));
                userInfos.Server = "AnalysisServer";
                userInfos.EmailAdress = user.Email;
                userInfos.UserGroups = user.Groups.ToList();
                userInfos.UserLanguageIndex = lang >= 0 ? lang : user.Language;
                userInfos.UserData ??= new Dictionary<string, string>();
                for (var i = 0; i < data.Languages.Count; i++)
                {
                    userInfos.UserData["Language" + (i + 1)] = data.Languages[i];
                }
                infos = new ExtendedUserInfos { UserInfos = userInfos, MetaData = MetaDataOfDatabase() };
            }
            return new ServerData
            {
                ServerResult = EServerResult.Success,
                Data = CompressAndSerializer.Serialize(infos, CompressAndSerializer.ESerializerType.Json)
            };
        }

        /// <summary>
        /// The database, its cubes with their types and dimensions (elements come on request), the named subsets
        /// (their elements in Elements and SubsetElements), the users (logged in: with a session now) and the groups.
        /// </summary>
        private MetaData MetaDataOfDatabase()
        {
            var cubes = new StarCubes();
            cubes.AddRange(data.Cubes.Select(c => new StarCube
            {
                Caption = c.Name,
                Type = c.Type,
                CubeId = new CubeId { ID = c.Name, DatabaseCaption = database },
                DimIds = c.Dimensions.Select(d => data.DimIdOf(data.Dimension(d), database)).ToList()
            }));
            var databases = new StarDatabases { new StarDatabase { Caption = database, Active = true, CubeIds = data.Cubes.Select(c => c.Name).ToList() } };
            var subsets = new StarSubsets();
            foreach (var subset in data.Subsets)
            {
                var dimension = data.Dimension(subset.Dimension);
                var elements = subset.Elements.Select(e => new StarElement { ID = data.ElementIdOf(dimension, e), Caption = e }).ToList();
                subsets.Add(new StarSubset
                {
                    SubsetID = subset.Id,
                    SubsetCaption = subset.Name,
                    Caption = subset.Name,
                    GroupID = subset.Group,
                    DimId = data.DimIdOf(dimension, database),
                    Type = dimension.Type,
                    Elements = elements,
                    SubsetElements = elements.Select(e => new StarSubsetElement { ElementId = e.ID, DimId = data.DimIdOf(dimension, database), Element = e, SubsetElementSpec = EStarSubsetElementSpec.Self }).ToList()
                });
            }
            var groups = data.UserGroups.Select(g => new UserGroup { ID = g.Id, Caption = g.Name }).ToList();
            return new MetaData
            {
                Databases = databases,
                Cubes = cubes,
                Dims = StarDimsOfDatabase(),
                DimsNoViews = StarDimsOfDatabase(),
                Subsets = subsets,
                Users = data.Users.Select(u => new User
                {
                    ID = u.Name,
                    Caption = u.Name,
                    Email = u.Email,
                    loggedIn = sessions.Values.Any(s => s.LoggedIn && string.Equals(s.UserName, u.Name, StringComparison.OrdinalIgnoreCase))
                }).ToList(),
                UserGroups = groups,
                DesignerUserGroups = groups.Select(g => g.Caption).ToList(),
                DesignerUserGroupsWithId = groups
            };
        }

        private StarDims StarDimsOfDatabase()
        {
            var dims = new StarDims();
            dims.AddRange(data.Dimensions.Select(d => new StarDim
            {
                Caption = d.Name,
                DimId = data.DimIdOf(d, database),
                Type = d.Type,
                AllAllowedViews = new List<StarView> { new StarView { Caption = d.Name, ViewId = "" } }
            }));
            return dims;
        }

        private EServerResult SetLanguage(SessionInfos sessioninfos, int languageindex)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return EServerResult.NoSession;
            }
            lock (data.Sync)
            {
                data.User(session.UserName).Language = languageindex;
            }
            return EServerResult.Ok;
        }

        /// <summary>
        /// Sets the user's private password: the LoginInfos carry the old one in Name and the new
        /// one in Password, both as the program encrypted them. Once one is set, the old one sent
        /// must be it. "" is success, else the reason.
        /// </summary>
        private string SetP(SessionInfos sessioninfos, byte[] infos)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return "No session";
            }
            var login = (LoginInfos)CompressAndSerializer.Deserialize<LoginInfos>(infos, out _, CompressAndSerializer.ESerializerType.DataContract);
            lock (data.Sync)
            {
                var user = data.User(session.UserName);
                if (user.PrivatePassword != null && user.PrivatePassword != login.Name)
                {
                    return "The old private password is wrong";
                }
                user.PrivatePassword = login.Password;
            }
            return "";
        }

        private string SyreVoLogout(SessionInfos sessioninfos)
        {
            return sessioninfos != null && sessions.TryRemove(sessioninfos.SessionID, out _) ? "OK" : "No session";
        }
    }
}
