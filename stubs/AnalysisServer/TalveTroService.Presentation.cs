// Stands in for the analysis server's TalveTro WCF service: presentation projects and pages, the
// designer's page check-out and saves, serial print definitions, import, and the server's file,
// relational table, database server and ETL job browsers. Answers come from the data file and what the program wrote.

using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Controls.Table;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.SerialPdf;
using CalvoVia.Server;
using Kind = CalvoVia.Functions.CompressAndSerializer.ESerializerType;
using SaveItem = CalvoVia.Project.SaveStarLight;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        private const string PdfPrintDefPrefix = "PdfPrintDef.";

        /// <summary>
        /// The presentation project each session opened last.
        /// </summary>
        private readonly ConcurrentDictionary<Session, string> openProjects = new ConcurrentDictionary<Session, string>();

        /// <summary>
        /// The user holding a page ("project/page") or a project ("project") checked out.
        /// </summary>
        private readonly Dictionary<string, string> checkOuts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// "project|user" for each user whose check-out another user took over.
        /// </summary>
        private readonly HashSet<string> killedCheckOuts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The serial print definitions set, by project.
        /// </summary>
        private readonly Dictionary<string, List<StarPresentationPagePrintDefs>> pdfSerialDefinitions = new Dictionary<string, List<StarPresentationPagePrintDefs>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The folder the server file browser lists (the setting Files); the repository folder when
        /// none is set.
        /// </summary>
        public string FilesFolder { get; set; }

        private string FilesRoot => Path.GetFullPath(string.IsNullOrEmpty(FilesFolder) ? repositoryFolder : FilesFolder);

        /// <summary>
        /// The project as saved by the designer, else as the data file holds it; the BooleanResult
        /// tells whether the user may use the designer.
        /// </summary>
        private ServerData GetSerializedPresProject2(SessionInfos sessioninfos, string projectname)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                var project = PresentationProject(projectname);
                if (project == null)
                {
                    return new ServerData { ServerResult = EServerResult.FileMissing, ErrorList = new[] { "Project not found: " + projectname } };
                }
                openProjects[session] = project.Name;
                return new ServerData
                {
                    ServerResult = EServerResult.Ok,
                    BooleanResult = data.User(session.UserName)?.Rights?.HasSyreVoPresentationDesigner ?? false,
                    Data = CompressAndSerializer.Serialize(project.Saved ?? PresProjectOf(project), Kind.Bond)
                };
            }
        }

        /// <summary>
        /// The page as the designer saved it, else built from the data file, in the kind the
        /// no-kind overload that BuildPage reads it with writes.
        /// </summary>
        private ServerData GetSerializedPresPage2(SessionInfos sessioninfos, string name, string projectname)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                var project = PresentationProject(projectname);
                var page = project?.Pages.FirstOrDefault(p => SameName(p.Name, name));
                if (page == null)
                {
                    return new ServerData { ServerResult = EServerResult.FileMissing, ErrorList = new[] { "Page not found: " + projectname + "/" + name } };
                }
                openProjects[session] = project.Name;
                return new ServerData { ServerResult = EServerResult.Ok, Data = page.Content ?? CompressAndSerializer.Serialize(PresPageOf(page)) };
            }
        }

        private PresProject PresProjectOf(DataProject project)
        {
            return new PresProject
            {
                ProjectName = project.Name,
                ProjectUid = project.Id,
                GroupID = project.Group,
                // The first page is the layout page (the home tile leaves it out of the page count).
                StartPage = project.Pages.ElementAtOrDefault(1)?.Name ?? "",
                LayoutPage = project.Pages.FirstOrDefault()?.Name ?? "",
                PageContents = project.Pages.Select(p => new PageContent { Id = p.Id, PageName = p.Name }).ToList()
            };
        }

        private PresPageS PresPageOf(DataPage page)
        {
            var presPage = new PresPageS { PageName = new PageName(page.Name), PageUid = page.Id };
            foreach (var item in page.Objects)
            {
                PresBaseObj presObj;
                if (item.Type == PresBaseObj.EObjectType.Button)
                {
                    presObj = new ButtonBaseObj { Text = item.Text };
                    if (!string.IsNullOrEmpty(item.GoToPage))
                    {
                        // The names the runtime reads: StarObj.ExecuteInternalAction.cs runs PrevPage with the page in Parameter.
                        presObj.Actions.Add(new ServerAction { ActionEvent = EActionEvent.OnClick, ActionType = EActionType.PrevPage, Parameter = item.GoToPage });
                    }
                }
                else
                {
                    var lanravanObj = item.Type == PresBaseObj.EObjectType.TheGraphic ? (LanravanObjBaseObj)new GraphBaseObj() : new TableBaseObj();
                    var theme = data.Themes.FirstOrDefault(t => t.Documents.Any(d => SameName(d.Id, item.Document)));
                    var document = theme?.Documents.First(d => SameName(d.Id, item.Document));
                    lanravanObj.ResourceID = document?.Id;
                    lanravanObj.ResourceCaption = document?.Name;
                    lanravanObj.GroupID = theme?.Id;
                    presObj = lanravanObj;
                }
                presObj.Name = item.Name;
                presObj.Uid = page.Id + "." + item.Name;
                presObj.ObjectType = item.Type;
                presObj.Left = item.Left;
                presObj.Top = item.Top;
                presObj.Width = item.Width;
                presObj.Height = item.Height;
                presPage.PageObjects.Add(presObj);
            }
            return presPage;
        }

        private DataProject PresentationProject(string name)
        {
            return data.Projects.FirstOrDefault(p => SameName(p.Name, name));
        }

        private static bool SameName(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Keeps a page or project the designer saves, in the project the session opened; a page
        /// saved with CheckIn is released.
        /// </summary>
        partial void SavePresentationItem(Session session, SaveItem item, ref bool taken)
        {
            lock (data.Sync)
            {
                if (item.SaveType == SaveItem.ESaveType.Project && item.Project != null)
                {
                    var project = PresentationProject(item.Project.ProjectName);
                    if (project == null)
                    {
                        return;
                    }
                    project.Saved = item.Project;
                    foreach (var content in item.Project.PageContents ?? new List<PageContent>())
                    {
                        if (content.MarkedForDelete)
                        {
                            project.Pages.RemoveAll(p => SameName(p.Name, content.PageName));
                        }
                        else if (!project.Pages.Any(p => SameName(p.Name, content.PageName)))
                        {
                            project.Pages.Add(new DataPage { Id = content.Id, Name = content.PageName });
                        }
                    }
                    taken = true;
                }
                else if (item.SaveType == SaveItem.ESaveType.Page && item.Page?.PageName != null
                    && openProjects.TryGetValue(session, out var projectName))
                {
                    var project = PresentationProject(projectName);
                    var name = item.Page.PageName.Text;
                    var page = project.Pages.FirstOrDefault(p => SameName(p.Name, name));
                    if (page == null)
                    {
                        page = new DataPage { Id = item.Page.PageUid, Name = name };
                        project.Pages.Add(page);
                        project.Saved?.PageContents?.Add(new PageContent { Id = page.Id, PageName = name });
                    }
                    page.Content = CompressAndSerializer.Serialize(item.Page);
                    if (item.CheckIn)
                    {
                        lock (checkOuts)
                        {
                            Release(project.Name + "/" + name, session.UserName);
                        }
                    }
                    taken = true;
                }
            }
        }

        /// <summary>
        /// Page and project check-out per user in the project the session opened: a page or project
        /// another user holds is refused with AskKill, the holder in StringResult3 and BooleanResult
        /// set, unless KillOtherCheckout takes it over (the holder then learns it by CheckIfKilled);
        /// a granted one has BooleanResult2 set. Any other command (restart, cache reload, file
        /// conversion) is not carried out and answered NotImplemented.
        /// </summary>
        private ServerData Wcfservercommand(SessionInfos sessioninfos, WcfServerommands.EServerComand command, byte[] infos)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var commandInfos = new CommandInfos();
            try
            {
                commandInfos = (CommandInfos)CompressAndSerializer.Deserialize<CommandInfos>(infos, out _, Kind.Binary) ?? commandInfos;
            }
            catch (Exception)
            {
                // The page commands send CommandInfos; the restart commands login infos or nothing.
            }
            var project = openProjects.TryGetValue(session, out var projectName) ? projectName : session.Project ?? "";
            var pageKey = project + "/" + commandInfos.PageName;
            var user = session.UserName;
            lock (checkOuts)
            {
                switch (command)
                {
                    case WcfServerommands.EServerComand.StartCheckOutDevServer:
                    case WcfServerommands.EServerComand.CheckOutPage:
                    case WcfServerommands.EServerComand.SearchForUncheckedOutPageForDeveloperInMuliCollab:
                        if (string.IsNullOrEmpty(commandInfos.PageName))
                        {
                            break;
                        }
                        return CheckOut(project, pageKey, user, commandInfos.KillOtherCheckout);
                    case WcfServerommands.EServerComand.StartCheckOutDevServerGenSettings:
                        return CheckOut(project, project, user, false);
                    case WcfServerommands.EServerComand.CheckOutFolder:
                    case WcfServerommands.EServerComand.ClearCheckOutPage:
                        Release(pageKey, user);
                        break;
                    case WcfServerommands.EServerComand.CheckOutDevServerGenSettingsClear:
                    case WcfServerommands.EServerComand.ClearCheckOutProject:
                        Release(project, user);
                        break;
                    case WcfServerommands.EServerComand.CheckIfKilled:
                        return new ServerData { ServerResult = EServerResult.CommandResult, BooleanResult = killedCheckOuts.Remove(project + "|" + user) };
                    default:
                        return new ServerData { ServerResult = EServerResult.NotImplemented, StringResult = "The stand-in does not carry out " + command };
                }
            }
            return new ServerData { ServerResult = EServerResult.CommandResult };
        }

        private ServerData CheckOut(string project, string key, string user, bool kill)
        {
            if (checkOuts.TryGetValue(key, out var holder) && !SameName(holder, user))
            {
                if (!kill)
                {
                    return new ServerData { ServerResult = EServerResult.AskKill, BooleanResult = true, StringResult3 = holder };
                }
                killedCheckOuts.Add(project + "|" + holder);
            }
            checkOuts[key] = user;
            return new ServerData { ServerResult = EServerResult.CommandResult, BooleanResult2 = true, CheckOutOK = true };
        }

        private void Release(string key, string user)
        {
            if (checkOuts.TryGetValue(key, out var holder) && SameName(holder, user))
            {
                checkOuts.Remove(key);
            }
        }

        /// <summary>
        /// The definitions set for the session's project, each subset's Elements resolved from its
        /// SubsetElements (each element as its spec names it: itself, its children, descendants ...).
        /// </summary>
        private ServerData GetPdfSerialDefinitions(SessionInfos sessioninfos)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (pdfSerialDefinitions)
            lock (data.Sync)
            {
                pdfSerialDefinitions.TryGetValue(openProjects.GetValueOrDefault(session, ""), out var list);
                foreach (var subset in (list ?? new List<StarPresentationPagePrintDefs>()).SelectMany(d => d.PrintDefs).SelectMany(p => p.Subsets ?? new List<StarSubset>()))
                {
                    var dimension = DimensionOf(subset.DimId) ?? DimensionOf(subset.SubsetElements?.FirstOrDefault()?.DimId);
                    subset.Elements = dimension == null || subset.SubsetElements == null ? subset.Elements
                        : subset.SubsetElements.SelectMany(e => SubsetNames(dimension, e)).Distinct(StringComparer.OrdinalIgnoreCase).Select(n => ToStarElement(dimension, n)).ToList();
                }
                return new ServerData
                {
                    ServerResult = EServerResult.Ok,
                    Data = CompressAndSerializer.Serialize(list ?? new List<StarPresentationPagePrintDefs>(), Kind.DataContractSerializer)
                };
            }
        }

        /// <summary>
        /// Keeps the definitions sent: the caption prefix marks each new (PdfPrintDefNew.),
        /// updated (PdfPrintDefUpdate.), kept (PdfPrintDef.) or to be deleted (PdfPrintDefDelete.);
        /// the kept ones are stored as "PdfPrintDef.&lt;name&gt;.xml".
        /// </summary>
        private string SetPdfSerialDefinitions(SessionInfos sessioninfos, byte[] infos)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return "No session";
            }
            var sent = (List<StarPresentationPagePrintDefs>)CompressAndSerializer.Deserialize<List<StarPresentationPagePrintDefs>>(infos, out _, Kind.DataContractSerializer);
            var kept = new List<StarPresentationPagePrintDefs>();
            foreach (var definition in sent ?? new List<StarPresentationPagePrintDefs>())
            {
                var dot = definition.Caption?.IndexOf('.') ?? -1;
                if (dot < 0 || definition.Caption.StartsWith("PdfPrintDefDelete.", StringComparison.Ordinal))
                {
                    continue;
                }
                var name = definition.Caption.Substring(dot + 1);
                name = name.Contains('.') ? name.Substring(0, name.IndexOf('.')) : name;
                definition.Caption = PdfPrintDefPrefix + name + ".xml";
                kept.RemoveAll(d => d.Caption == definition.Caption);
                kept.Add(definition);
            }
            lock (pdfSerialDefinitions)
            {
                pdfSerialDefinitions[openProjects.GetValueOrDefault(session, "")] = kept;
            }
            return "OK";
        }

        /// <summary>
        /// The names of the import definitions of the cube (none for an unknown cube), as
        /// CompressedBinary string[].
        /// </summary>
        private ServerData GetImportDefs(SessionInfos sessioninfos, string cubeId)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                var cube = CubeOf(cubeId);
                var names = data.ImportDefs.Where(d => SameName(d.Cube, cube?.Name)).Select(d => d.Name).ToArray();
                return new ServerData { ServerResult = EServerResult.Ok, Data = CompressAndSerializer.Serialize(names, Kind.CompressedBinary) };
            }
        }

        /// <summary>
        /// Runs the named import definition: the lines of the data file sent (a byte[] in the
        /// Binary kind), else the definition's own, go into its cube. StringResult holds the error
        /// text, StringResult2 the protocol.
        /// </summary>
        private ServerData DoImport(SessionInfos sessioninfos, string importName, bool withDataFile, byte[] dataFileBuffer)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var definition = data.ImportDefs.FirstOrDefault(d => SameName(d.Name, importName));
            if (definition == null)
            {
                return new ServerData { ServerResult = EServerResult.Error, StringResult = "Import definition not found: " + importName };
            }
            IEnumerable<string> lines = definition.Lines;
            if (withDataFile && dataFileBuffer != null)
            {
                var file = (byte[])CompressAndSerializer.Deserialize<byte[]>(dataFileBuffer, out _, Kind.Binary);
                lines = Encoding.UTF8.GetString(file ?? new byte[0]).Split('\n');
            }
            var error = Import(definition, lines, out var protocol);
            return new ServerData { ServerResult = error == "" ? EServerResult.Ok : EServerResult.Error, StringResult = error, StringResult2 = protocol };
        }

        /// <summary>
        /// Stores each line's value at its elements in the definition's cube; answers "" when every
        /// line went in, else the lines that did not.
        /// </summary>
        private string Import(DataImportDef definition, IEnumerable<string> lines, out string protocol)
        {
            var errors = new StringBuilder();
            var count = 0;
            lock (data.Sync)
            {
                var cube = data.Cube(definition.Cube);
                if (cube == null)
                {
                    protocol = "";
                    return "Cube not found: " + definition.Cube;
                }
                foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
                {
                    var fields = line.Split(';');
                    var at = fields.Length == cube.Dimensions.Count + 1 ? CellOfElements(cube, fields.Take(cube.Dimensions.Count)) : null;
                    if (at == null || at.Count != cube.Dimensions.Count
                        || !double.TryParse(fields[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                    {
                        errors.AppendLine("Line not imported: " + line);
                        continue;
                    }
                    WriteValue(cube, at, value);
                    count++;
                }
                protocol = definition.Name + ": " + count + " values imported into " + cube.Name + Environment.NewLine + errors;
            }
            return errors.ToString();
        }

        /// <summary>
        /// The server's browsers and ETL jobs, each in the kind its caller reads.
        /// </summary>
        private ServerData StarlightFunction(SessionInfos sessioninfos, string function, byte[] serializedParameter)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var jsonParameters = new Lazy<string[]>(() => (string[])CompressAndSerializer.Deserialize<string[]>(serializedParameter, out _, Kind.Json));
            var binParameters = new Lazy<string[]>(() => (string[])CompressAndSerializer.Deserialize<string[]>(serializedParameter, out _, Kind.BinFormatter));
            var result = new ServerData { ServerResult = EServerResult.Ok };
            lock (data.Sync)
            {
                switch (function)
                {
                    case "GetLanravanEtlJobs":
                        result.Data = CompressAndSerializer.Serialize(data.EtlJobs.Select(j => j.Path + ";" + j.Import).ToArray(), Kind.CompressedBinary);
                        break;
                    case "CallLanravanEtlJob":
                        var jobPath = ((string[])CompressAndSerializer.Deserialize<string[]>(serializedParameter, out _, Kind.CompressedBinary))[0];
                        var job = data.EtlJobs.FirstOrDefault(j => SameName(j.Path, jobPath));
                        var definition = data.ImportDefs.FirstOrDefault(d => SameName(d.Name, job?.Import));
                        var error = job == null ? "ETL job not found: " + jobPath
                            : definition == null ? "Import definition not found: " + job.Import
                            : Import(definition, definition.Lines, out _);
                        result.Data = CompressAndSerializer.Serialize(error, Kind.CompressedBinary);
                        break;
                    case "GetOlapImportDefs":
                        result.Data = CompressAndSerializer.Serialize(data.ImportDefs.Select(d => d.Name).ToArray(), Kind.CompressedBinary);
                        break;
                    case "GetRoots":
                        result.Data = CompressAndSerializer.Serialize(new[] { FilesRoot }, Kind.Json);
                        break;
                    case "GetSubDirs":
                        result.Data = CompressAndSerializer.Serialize(ListFolder(jsonParameters.Value, Directory.GetDirectories), Kind.Json);
                        break;
                    case "GetFiles":
                        result.Data = CompressAndSerializer.Serialize(ListFolder(binParameters.Value, Directory.GetFiles), Kind.BinFormatter);
                        break;
                    case "GetMsSqlServers":
                        result.Data = CompressAndSerializer.Serialize(data.Servers.Select(s => s.Name).ToArray(), Kind.Json);
                        break;
                    case "GetMsSqlDatabases":
                        var server = data.Servers.FirstOrDefault(s => SameName(s.Name, jsonParameters.Value.FirstOrDefault()));
                        result.Data = CompressAndSerializer.Serialize((server?.Databases ?? new List<string>()).ToArray(), Kind.Json);
                        break;
                    case "TestConnection":
                        // dbcType, server, database, user, password, system authentication; or connection, database
                        var parameters = jsonParameters.Value;
                        var serverName = parameters.Length >= 6 ? parameters[1] : parameters[0];
                        var databaseName = parameters.Length >= 6 ? parameters[2] : parameters.ElementAtOrDefault(1);
                        var testServer = data.Servers.FirstOrDefault(s => SameName(s.Name, serverName));
                        result.StringResult = testServer == null ? "Server not found: " + serverName
                            : string.IsNullOrEmpty(databaseName) || testServer.Databases.Any(d => SameName(d, databaseName)) ? ""
                            : "Database not found: " + databaseName + " [" + serverName + "]";
                        break;
                    case "GetTableNames":
                        result.Data = CompressAndSerializer.Serialize(data.Tables.Select(t => t.Name).ToArray(), Kind.BinFormatter);
                        break;
                    case "GetColumnNames":
                        var table = data.Tables.FirstOrDefault(t => SameName(t.Name, binParameters.Value.LastOrDefault()));
                        result.Data = CompressAndSerializer.Serialize((table?.Columns ?? new List<string>()).ToArray(), Kind.BinFormatter);
                        break;
                    default:
                        throw new NotSupportedException("The stand-in does not answer StarlightFunction " + function);
                }
            }
            return result;
        }

        /// <summary>
        /// The full paths of the subfolders or files (pattern, "*" when empty) of a folder at or
        /// under the files root; none for any other folder.
        /// </summary>
        private string[] ListFolder(string[] parameters, Func<string, string, string[]> list)
        {
            var folder = Path.GetFullPath(parameters[0]);
            var pattern = string.IsNullOrEmpty(parameters.ElementAtOrDefault(1)) ? "*" : parameters[1];
            var root = FilesRoot;
            var inRoot = folder == root || folder.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
            return inRoot && Directory.Exists(folder) ? list(folder, pattern).OrderBy(p => p, StringComparer.Ordinal).ToArray() : new string[0];
        }
    }
}
