// Stands in for the analysis server's TalveTro WCF service: the general settings, the theme tree and its changes,
// the presentation projects, the actual member of a time dimension and the messages users send
// each other.

using System.Text.Json;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        /// <summary>
        /// A new StarGenSettings until the program set them, then what it set.
        /// </summary>
        private ServerData GetGenSettings(SessionInfos sessioninfos)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                return new ServerData
                {
                    ServerResult = EServerResult.Ok,
                    Data = CompressAndSerializer.Serialize(data.GenSettings ?? new StarGenSettings(), CompressAndSerializer.ESerializerType.BinFormatter)
                };
            }
        }

        private string SetGenSettings(SessionInfos sessioninfos, byte[] infos)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return "No session";
            }
            var settings = (StarGenSettings)CompressAndSerializer.Deserialize<StarGenSettings>(infos, out _, CompressAndSerializer.ESerializerType.BinFormatter);
            lock (data.Sync)
            {
                data.GenSettings = settings;
            }
            return "";
        }

        /// <summary>
        /// The theme folders of the data file with their documents (those the program added or
        /// saved since among them); all of them, or only the items of the types asked for.
        /// </summary>
        private ServerData GetSerializedThemesSomeTypes(SessionInfos sessioninfos, bool allIn, List<ELanravanThemeItemType> showThemeItemTypeIn)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var themes = new LanravanThemes();
            lock (data.Sync)
            {
                foreach (var theme in data.Themes)
                {
                    themes.Themes.Add(new LanravanTheme
                    {
                        Caption = theme.Name,
                        Uid = theme.Id,
                        ResourceId = theme.Id,
                        IsPublic = true,
                        ThemeItems = theme.Documents.Where(d => allIn || showThemeItemTypeIn?.Contains(d.Type) == true).Select(d => new LanravanThemeItem
                        {
                            Caption = d.Name,
                            Uid = d.Id,
                            ResourceID = d.Id,
                            Type = d.Type,
                            Description = d.Description ?? d.Cube,
                            UserRights = d.Rights,
                            CaptionList = d.Captions?.ToArray() ?? data.Languages.Select(_ => d.Name).ToArray(),
                            ThemeIsPublic = true,
                            ThemeTreeLevel = 0
                        }).ToList()
                    });
                }
            }
            return new ServerData
            {
                ServerResult = EServerResult.Ok,
                Data = CompressAndSerializer.Serialize(themes, CompressAndSerializer.ESerializerType.DataContractSerializer)
            };
        }

        /// <summary>
        /// The theme tree's actions, carried out on the themes of the data: DeleteDocOrMultidoc removes
        /// the document StringParam1; ChangeThemeItemProperties gives the document StringParam5 the
        /// caption StringParam1, the captions by language (Favorites), the comment StringParam6 and
        /// the rights; CopyThemeItem puts a copy of the document StringParam2 (MoveThemeItem the
        /// document itself) into the destination theme behind its item Parameter, else at its end;
        /// DragAndDropThemeTreeItems moves the document StringParam1 behind the document StringParam4
        /// (before it with BoolParam2; the themes' items have one level, so a drop as child, BoolParam1,
        /// lands where a first child stands), or to the end of the DestinationTheme sent without one;
        /// NewTheme adds the theme StringParam1; AddTheme adds a document of the type, named
        /// StringParam1, of the cube and row and column dimensions of its save list to the theme
        /// StringParam2 and answers its id in StringResult2. Null for any other action.
        /// </summary>
        private ServerData ExecuteThemeAction(ServerAction action)
        {
            lock (data.Sync)
            {
                switch (action.ActionType)
                {
                    case EActionType.DeleteDocOrMultidoc:
                        return data.Themes.Sum(t => t.Documents.RemoveAll(d => SameName(d.Id, action.StringParam1))) > 0
                            ? new ServerData { ServerResult = EServerResult.Ok } : DocumentNotAvailable(action.StringParam1);
                    case EActionType.ChangeThemeItemProperties:
                        var changed = FindDocument(action.StringParam5, null);
                        if (changed == null)
                        {
                            return DocumentNotAvailable(action.StringParam5);
                        }
                        changed.Name = action.StringParam1;
                        changed.Captions = action.Favorites;
                        changed.Description = action.StringParam6;
                        changed.Rights = action.UserRights;
                        return new ServerData { ServerResult = EServerResult.Ok };
                    case EActionType.CopyThemeItem:
                    case EActionType.CopyThemeItemV2:
                    case EActionType.MoveThemeItem:
                    case EActionType.MoveThemeItemV2:
                    case EActionType.DragAndDropThemeTreeItems:
                        var dragged = action.ActionType == EActionType.DragAndDropThemeTreeItems;
                        var sourceId = dragged ? action.StringParam1 : action.StringParam2;
                        var targetId = dragged ? action.StringParam4 : action.Parameter;
                        var byTarget = dragged && !string.IsNullOrEmpty(targetId);
                        var source = FindDocument(sourceId, null);
                        var destination = byTarget
                            ? data.Themes.FirstOrDefault(t => t.Documents.Any(d => SameName(d.Id, targetId)))
                            : data.Themes.FirstOrDefault(t => SameName(t.Id, action.DestinationTheme?.ResourceId));
                        if (source == null || destination == null)
                        {
                            return DocumentNotAvailable(source == null ? sourceId : byTarget ? targetId : action.DestinationTheme?.ResourceId);
                        }
                        var item = source;
                        if (dragged || action.ActionType == EActionType.MoveThemeItem || action.ActionType == EActionType.MoveThemeItemV2)
                        {
                            data.Themes.ForEach(t => t.Documents.Remove(source));
                        }
                        else
                        {
                            item = JsonSerializer.Deserialize<DataDocument>(JsonSerializer.Serialize(source));
                            item.Id = NewDocumentId();
                            item.KmzContent = source.KmzContent;
                            item.DataSource = source.DataSource;
                            item.TableDef = source.TableDef;
                            item.GraphDef = source.GraphDef;
                        }
                        var behind = destination.Documents.FindIndex(d => SameName(d.Id, targetId));
                        destination.Documents.Insert(behind < 0 ? destination.Documents.Count : dragged && action.BoolParam2 ? behind : behind + 1, item);
                        return new ServerData { ServerResult = EServerResult.Ok };
                    case EActionType.NewTheme:
                        var number = data.Themes.Count + 1;
                        while (data.Themes.Any(t => SameName(t.Id, "T" + number)))
                        {
                            number++;
                        }
                        data.Themes.Add(new DataTheme { Id = "T" + number, Name = action.StringParam1 });
                        return new ServerData { ServerResult = EServerResult.Ok };
                    case EActionType.AddTheme:
                        var dataSource = action.SaveList?.FirstOrDefault()?.DataSource;
                        var cube = CubeOf(dataSource?.CubeId);
                        if (cube == null)
                        {
                            return new ServerData { ServerResult = EServerResult.StarlightObjNotAvailable, ErrorList = new[] { "Cube not available: " + dataSource?.CubeId + " [" + database + "]" } };
                        }
                        var axes = new[] { dataSource.RowSubsets, dataSource.ColSubsets }.Select(a => DimensionOf(a?.Subsets.FirstOrDefault()?.DimId)?.Name).Where(d => d != null).ToList();
                        var ordered = new DataCube { Name = cube.Name, Dimensions = axes.Concat(cube.Dimensions.Except(axes, StringComparer.OrdinalIgnoreCase)).ToList() };
                        var document = DefaultDocument(ordered, action.StringParam1, action.ResType);
                        document.Id = NewDocumentId();
                        AddToTheme(action.StringParam2, document);
                        return new ServerData { ServerResult = EServerResult.Ok, StringResult2 = document.Id };
                }
            }
            return null;
        }

        private static ServerData DocumentNotAvailable(string id)
        {
            return new ServerData { ServerResult = EServerResult.StarlightObjNotAvailable, ErrorList = new[] { "Not available: " + id } };
        }

        /// <summary>
        /// The presentation projects with their pages (headers only).
        /// </summary>
        private ServerData GetAllProjects(SessionInfos sessioninfos)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            List<PresProject> projects;
            lock (data.Sync)
            {
                projects = data.Projects.Select(p => new PresProject
                {
                    ProjectName = p.Name,
                    ProjectUid = p.Id,
                    GroupID = p.Group,
                    PageContents = p.Pages.Select(page => new PageContent { Id = page.Id, PageName = page.Name }).ToList()
                }).ToList();
            }
            return new ServerData
            {
                ServerResult = EServerResult.Ok,
                Data = CompressAndSerializer.Serialize(projects, CompressAndSerializer.ESerializerType.DataContractSerializer)
            };
        }

        /// <summary>
        /// The element that stands for now in the cube's first dimension of the type asked for
        /// (its Actual in the data file); no data if there is none.
        /// </summary>
        private ServerData UWPGetActualMem(SessionInfos sessioninfos, string cubeID, EStarDimType dimTypeIn)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var dimension = data.Cube(cubeID)?.Dimensions.Select(data.Dimension).FirstOrDefault(d => d.Type == dimTypeIn && d.Actual != null);
            if (dimension == null)
            {
                return new ServerData { ServerResult = EServerResult.Ok };
            }
            var id = new ElementId { ID = data.ElementIdOf(dimension, dimension.Actual), DimId = data.DimIdOf(dimension, database) };
            return new ServerData
            {
                ServerResult = EServerResult.Ok,
                Data = CompressAndSerializer.Serialize(id, CompressAndSerializer.ESerializerType.BinaryFormatter)
            };
        }

        /// <summary>
        /// The message actions of ExecuteServerAction: SendLanravanMessage keeps the message for its
        /// users and the members of its groups (one that is not kept only for those logged in now),
        /// GetMissedSyreVoMessages hands the session's user what waits for them. Null for any
        /// other action.
        /// </summary>
        private ServerData ExecuteMessageAction(SessionInfos sessioninfos, byte[] actionbytes)
        {
            var action = actionbytes?.Length > 0 ? ReadAs<ServerAction>(actionbytes) : null;
            if (action == null || action.ActionType != EActionType.SendLanravanMessage && action.ActionType != EActionType.GetMissedSyreVoMessages)
            {
                return null;
            }
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            return action.ActionType == EActionType.SendLanravanMessage ? SendLanravanMessage(action) : GetMissedSyreVoMessages(session);
        }

        private ServerData SendLanravanMessage(ServerAction action)
        {
            var message = ReadAs<TalveTroMessage>(action.ByteList[0]);
            lock (data.Sync)
            {
                var to = data.Users.Where(u => message.Users?.Contains(u.Name, StringComparer.OrdinalIgnoreCase) == true || u.Groups.Any(g => message.Groups?.Contains(g) == true))
                    .Select(u => u.Name)
                    .Where(n => message.Persistance || sessions.Values.Any(s => s.LoggedIn && string.Equals(s.UserName, n, StringComparison.OrdinalIgnoreCase)))
                    .ToList();
                data.Messages.Add(new DataMessage
                {
                    Header = message.Header,
                    Text = message.Content,
                    Attachments = message.LanravanThemeItems?.Select(i => CompressAndSerializer.Serialize(i)).ToList() ?? new List<byte[]>(),
                    To = to,
                    Expires = message.Persistance ? message.ExperationDate : DateTime.MaxValue
                });
            }
            return new ServerData { ServerResult = EServerResult.Ok };
        }

        /// <summary>
        /// Headers in StringResults, texts in Data, the attached theme items of all of them in
        /// Data2; no data when nothing waits.
        /// </summary>
        private ServerData GetMissedSyreVoMessages(Session session)
        {
            List<DataMessage> waiting;
            lock (data.Sync)
            {
                data.Messages.RemoveAll(m => m.Expires < DateTime.Now);
                waiting = data.Messages.Where(m => m.To.Contains(session.UserName, StringComparer.OrdinalIgnoreCase)).ToList();
                waiting.ForEach(m => m.To.RemoveAll(n => string.Equals(n, session.UserName, StringComparison.OrdinalIgnoreCase)));
                data.Messages.RemoveAll(m => m.To.Count == 0);
            }
            if (waiting.Count == 0)
            {
                return new ServerData { ServerResult = EServerResult.Ok };
            }
            return new ServerData
            {
                ServerResult = EServerResult.Ok,
                StringResults = waiting.Select(m => m.Header).ToArray(),
                Data = CompressAndSerializer.Serialize(waiting.Select(m => m.Text).ToArray(), CompressAndSerializer.ESerializerType.BinFormatter),
                Data2 = CompressAndSerializer.Serialize(waiting.SelectMany(m => m.Attachments).ToList(), CompressAndSerializer.ESerializerType.BinFormatter)
            };
        }
    }
}
