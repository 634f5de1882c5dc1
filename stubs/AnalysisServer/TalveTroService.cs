// Stands in for the TalveTro WCF service of the analysis server (ITalveTroWCFService). Answers the
// SOAP 1.1 operations the connector calls for its jobs, with the project's own data classes and
// serializer, from the data of StandInData, and keeps the open sessions in memory. Repository files lie in a folder: Shared/ for
// the shared repository, Users/<user name>/ for a user's, Groups/<group id>/ for a group's. Any other
// operation gets a SOAP fault.

using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        private readonly StandInData data;
        private readonly string database;
        private readonly string repositoryFolder;
        private readonly ConcurrentDictionary<int, Session> sessions = new ConcurrentDictionary<int, Session>();
        private int lastSessionId;

        private class Session
        {
            public string UserName;
            public string Project;
            public bool LoggedIn;
            public byte[] FileContent;
            public int FileOffset;
        }

        /// <param name="dataIn">the users (others are refused), cubes, themes and projects it answers from</param>
        /// <param name="databaseIn">the database the sessions work on</param>
        /// <param name="repositoryFolderIn">the folder that holds the repository files</param>
        public TalveTroService(StandInData dataIn, string databaseIn, string repositoryFolderIn)
        {
            data = dataIn;
            database = databaseIn;
            repositoryFolder = repositoryFolderIn;
        }

        /// <summary>
        /// The number of sessions open now.
        /// </summary>
        public int OpenSessions => sessions.Count;

        public async Task HandleAsync(HttpContext context)
        {
            var action = context.Request.Headers["SOAPAction"].ToString().Trim('"');
            var operation = action.Substring(action.LastIndexOf('/') + 1);
            // Element captions carry control characters (as character references), which a checking reader refuses.
            var envelope = await XDocument.LoadAsync(XmlReader.Create(context.Request.Body, new XmlReaderSettings { Async = true, CheckCharacters = false }), LoadOptions.None, context.RequestAborted);
            var call = envelope.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();

            object result;
            try
            {
                result = operation switch
                {
                    "Ping" => "OK",
                    "OpenWcfSession2" => OpenWcfSession2(Param<string>(call, "projectname"), Param<string>(call, "username")),
                    "SyreVoLogin2" => SyreVoLogin2(Param<SessionInfos>(call, "sessioninfos"), Param<byte[]>(call, "infos")),
                    "GetExtendedUserInfos" => GetExtendedUserInfos(Param<SessionInfos>(call, "sessioninfos"), Param<int>(call, "lang")),
                    "SetLanguage" => SetLanguage(Param<SessionInfos>(call, "sessioninfos"), Param<int>(call, "languageindex")),
                    "SetP" => SetP(Param<SessionInfos>(call, "sessioninfos"), Param<byte[]>(call, "infos")),
                    "GetGenSettings" => GetGenSettings(Param<SessionInfos>(call, "sessioninfos")),
                    "SetGenSettings" => SetGenSettings(Param<SessionInfos>(call, "sessioninfos"), Param<byte[]>(call, "infos")),
                    "GetSerializedThemesSomeTypes" => GetSerializedThemesSomeTypes(Param<SessionInfos>(call, "sessioninfos"), Param<bool>(call, "allIn"), Param<List<ELanravanThemeItemType>>(call, "showThemeItemTypeIn")),
                    "GetAllProjects" => GetAllProjects(Param<SessionInfos>(call, "sessioninfos")),
                    "UWPGetActualMem" => UWPGetActualMem(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "cubeID"), Param<EStarDimType>(call, "dimTypeIn")),
                    "OpenAllPowerObject" => OpenAllPowerObject(Param<SessionInfos>(call, "sessioninfos"), Param<AllPowerInfos>(call, "infos")),
                    "ExecuteServerAction" => ExecuteServerAction(Param<SessionInfos>(call, "sessioninfos"), Param<byte[]>(call, "actionbytes")),
                    "ExecuteServerActions" => ExecuteServerActions(Param<SessionInfos>(call, "sessioninfos"), Param<byte[]>(call, "actionsbytes")),
                    "GetSerializedItems" => GetSerializedItems(Param<SessionInfos>(call, "sessioninfos"), Param<PresItemInfos2>(call, "iteminfos")),
                    "WriteData" => WriteData(Param<SessionInfos>(call, "sessioninfos"), Param<int>(call, "colindex"), Param<int>(call, "rowindex"), Param<string>(call, "objectuid"), Param<double>(call, "val")),
                    "WriteDataWithPlannerInfos" => WriteDataWithPlannerInfos(Param<SessionInfos>(call, "sessioninfos"), Param<int>(call, "colindex"), Param<int>(call, "rowindex"), Param<string>(call, "objectuid"), Param<double>(call, "val")),
                    "WriteDataOldStyle" => WriteDataOldStyle(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "cube"), Param<List<string>>(call, "els"), Param<double>(call, "val")),
                    "SendData" => SendData(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "objectuid"), Param<byte[]>(call, "senddata")),
                    "WriteComment" => WriteComment(Param<SessionInfos>(call, "sessioninfos"), Param<int>(call, "colindex"), Param<int>(call, "rowindex"), Param<string>(call, "objectuid"), Param<string>(call, "valtext")),
                    "LanravanData" => LanravanData(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "cubenameIn"), Param<int>(call, "yearoffsetIn"), Param<List<string>>(call, "elementsIn")),
                    "SaveStarLight" => SaveStarLight(Param<SessionInfos>(call, "sessioninfos"), Param<byte[]>(call, "savebytes")),
                    "GetDocument" => GetDocument(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "idorname")),
                    "SyreVoLogout" => SyreVoLogout(Param<SessionInfos>(call, "sessioninfos")),
                    "WriteRepositoryFile" => WriteRepositoryFile(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "documentName"), Param<string>(call, "groupId"), Param<string>(call, "userId"), Param<byte[]>(call, "compressedDocumentBuffer")),
                    "GetFirstFileContentPathed" => GetFirstFileContentPathed(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "sourceFullPath"), Param<int>(call, "maxSize"), Param<bool>(call, "shared")),
                    "GetNextFileContent" => GetNextFileContent(Param<SessionInfos>(call, "sessioninfos"), Param<int>(call, "maxSize")),
                    "GetSerializedPresProject2" => GetSerializedPresProject2(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "projectname")),
                    "GetSerializedPresPage2" => GetSerializedPresPage2(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "name"), Param<string>(call, "projectname")),
                    "Wcfservercommand" => Wcfservercommand(Param<SessionInfos>(call, "sessioninfos"), Param<WcfServerommands.EServerComand>(call, "command"), Param<byte[]>(call, "infos")),
                    "CompileAssembly" => CompileAssembly(Param<SessionInfos>(call, "sessioninfos"), Param<bool>(call, "save"), Param<string>(call, "code"), Param<string>(call, "pagename"), null),
                    "CompileAssemblyWithProjectName" => CompileAssembly(Param<SessionInfos>(call, "sessioninfos"), Param<bool>(call, "save"), Param<string>(call, "code"), Param<string>(call, "pagename"), Param<string>(call, "projectname")),
                    "GetPdfSerialDefinitions" => GetPdfSerialDefinitions(Param<SessionInfos>(call, "sessioninfos")),
                    "SetPdfSerialDefinitions" => SetPdfSerialDefinitions(Param<SessionInfos>(call, "sessioninfos"), Param<byte[]>(call, "infos")),
                    "GetImportDefs" => GetImportDefs(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "cubeId")),
                    "DoImport" => DoImport(Param<SessionInfos>(call, "sessioninfos"), Param<string>(call, "importName"), Param<bool>(call, "withDataFile"), Param<byte[]>(call, "dataFileBuffer")),
                    "StarlightFunction" => StarlightFunction(Param<SessionInfos>(call, "sessioninfos"), call?.Element(Tempuri + "starlightFunction")?.Value, Param<byte[]>(call, "serializedParameter")),
                    _ => throw new NotSupportedException("The stand-in does not answer " + operation)
                };
            }
            catch (Exception ex)
            {
                await WriteAsync(context, 500, w =>
                {
                    w.WriteStartElement("s", "Fault", Soap.NamespaceName);
                    w.WriteElementString("faultcode", "s:Client");
                    w.WriteElementString("faultstring", ex.Message);
                    w.WriteEndElement();
                });
                return;
            }

            await WriteAsync(context, 200, w =>
            {
                w.WriteStartElement(operation + "Response", Tempuri.NamespaceName);
                new DataContractSerializer(result.GetType(), operation + "Result", Tempuri.NamespaceName).WriteObject(w, result);
                w.WriteEndElement();
            });
        }

        /// <summary>
        /// Stores the file in the repository of the user, else of the group, else in the shared one.
        /// The stand-in knows a session's user by name only, so a file for a user id goes to the
        /// repository of the session's user.
        /// </summary>
        private ServerData WriteRepositoryFile(SessionInfos sessioninfos, string documentName, string groupId, string userId, byte[] compressedDocumentBuffer)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var folder = !string.IsNullOrEmpty(userId) ? Path.Combine("Users", session.UserName)
                : !string.IsNullOrEmpty(groupId) ? Path.Combine("Groups", groupId)
                : "Shared";
            var path = Path.Combine(repositoryFolder, folder, documentName);
            var content = (byte[])CompressAndSerializer.Deserialize<byte[]>(compressedDocumentBuffer, out _, CompressAndSerializer.ESerializerType.Binary);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return new ServerData { ServerResult = EServerResult.Ok };
        }

        /// <summary>
        /// Answers the first maxSize bytes of a file of the shared repository or of the session's
        /// user; GetNextFileContent answers the rest.
        /// </summary>
        private ServerData GetFirstFileContentPathed(SessionInfos sessioninfos, string sourceFullPath, int maxSize, bool shared)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var path = Path.Combine(repositoryFolder, shared ? "Shared" : Path.Combine("Users", session.UserName), sourceFullPath);
            if (!File.Exists(path))
            {
                return new ServerData { ServerResult = EServerResult.FileMissing, ErrorList = new[] { "File not found: " + sourceFullPath } };
            }
            session.FileContent = File.ReadAllBytes(path);
            session.FileOffset = 0;
            return GetNextFileContent(sessioninfos, maxSize);
        }

        private ServerData GetNextFileContent(SessionInfos sessioninfos, int maxSize)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null || session.FileContent == null)
            {
                return new ServerData { ServerResult = session == null ? EServerResult.NoSession : EServerResult.FileMissing };
            }
            var length = Math.Min(maxSize, session.FileContent.Length - session.FileOffset);
            var data = new byte[length];
            Array.Copy(session.FileContent, session.FileOffset, data, 0, length);
            session.FileOffset += length;
            return new ServerData { ServerResult = EServerResult.Ok, Data = data };
        }

        private Session LoggedInSession(SessionInfos sessioninfos)
        {
            return sessioninfos != null && sessions.TryGetValue(sessioninfos.SessionID, out var session) && session.LoggedIn ? session : null;
        }

        /// <summary>
        /// Reads bytes in the kind the connector sent them, told by the first byte: JSON, text XML,
        /// binary XML (the other data contract kinds) or else protobuf.
        /// </summary>
        private static T ReadAs<T>(byte[] bytes)
        {
            var kind = bytes[0] == '{' ? CompressAndSerializer.ESerializerType.Json
                : bytes[0] == '<' ? CompressAndSerializer.ESerializerType.DataContract
                : bytes[0] >= 0x40 && bytes[0] <= 0x77 ? CompressAndSerializer.ESerializerType.BinFormatter
                : CompressAndSerializer.ESerializerType.ProtoBuf;
            return (T)CompressAndSerializer.Deserialize<T>(bytes, out _, kind);
        }

        private static T Param<T>(XElement call, string name)
        {
            var element = call?.Element(Tempuri + name);
            if (element == null)
            {
                return default(T);
            }
            return (T)new DataContractSerializer(typeof(T), name, Tempuri.NamespaceName).ReadObject(element.CreateReader());
        }

        private static async Task WriteAsync(HttpContext context, int status, Action<XmlWriter> writeBody)
        {
            var stream = new MemoryStream();
            using (var w = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("s", "Envelope", Soap.NamespaceName);
                w.WriteStartElement("s", "Body", Soap.NamespaceName);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.Body.WriteAsync(stream.ToArray());
        }
    }
}
