// Stands in for the analysis server's TalveTro WCF service: documents and queries. A document of the
// data file opens as an AllPowerResult whose cells are the sums of the cube's stored leaf values under
// their row, column and slicer elements (no OLAP engine), for each comparison the data source names
// (ComparisonElements) with its element in place of its dimension's; drills, slicer and subset changes, written
// values, comments, saved subsets and documents change what the next result shows. Dimension and element
// ids are those of StandInData (the connector builds an element's id from ElementNumID, its place).

using System.Collections.Concurrent;
using ClosedXML.Excel;
using CalvoVia.AllPower;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.Tacho;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using ERecalc = CalvoVia.AllPower.RecalcStarAllPower.ERecalcStarAllPower;

namespace AnalysisServer
{
    public partial class TalveTroService
    {
        /// <summary>
        /// The kind the results travel in (ServerData.SerializerTypeResult tells the readers).
        /// </summary>
        private const CompressAndSerializer.ESerializerType ResultKind = CompressAndSerializer.ESerializerType.Json3;

        private readonly ConcurrentDictionary<string, OpenDocument> openDocuments = new ConcurrentDictionary<string, OpenDocument>();

        /// <summary>
        /// Comments by document, row element and column element.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> comments = new ConcurrentDictionary<string, string>();

        private int lastObjectId;

        /// <summary>
        /// A document opened in a session: its axes as they are now (drills and slicer changes move them),
        /// the data source the program sent last and the presentation definitions.
        /// </summary>
        private class OpenDocument
        {
            public string Uid;
            public DataDocument Saved;
            public DataDocument Now;
            public DataCube Cube;
            public StarDataSource DataSource;
            public PresTableDef TableDef;
            public PresGraphDef GraphDef;
            public PresMapDef MapDef;
            public PresTachoDef TachoDef;

            /// <summary>
            /// The row and column places the last result showed, in its order (the designer's items or the
            /// axes' elements, which the data options hide and sort); the program's row and column indexes count in these.
            /// </summary>
            public List<AxisPlace> ShownRows;
            public List<AxisPlace> ShownCols;
        }

        /// <summary>
        /// Implemented by the presentation part: takes a page or project item of SaveStarLight.
        /// </summary>
        partial void SavePresentationItem(Session session, SaveStarLight item, ref bool taken);

        /// <summary>
        /// Answers a query for a document (by its id, else by its caption) or a cube of the session's
        /// database. An unknown cube is reported the way the server reports it.
        /// </summary>
        private ServerData OpenAllPowerObject(SessionInfos sessioninfos, AllPowerInfos infos)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                var document = FindDocument(infos?.ResourceID, infos?.ResourceCaption);
                var cube = document != null ? CubeOf(document.Cube) : null;
                if (document == null && infos?.ResourceID != null && infos.ResourceID.StartsWith(database + ".", StringComparison.OrdinalIgnoreCase))
                {
                    cube = data.Cube(infos.ResourceID.Substring(database.Length + 1));
                    document = cube == null ? null : DefaultDocument(cube, infos.ResourceCaption, ELanravanThemeItemType.Table);
                }
                if (cube == null)
                {
                    return new ServerData
                    {
                        ServerResult = EServerResult.StarlightObjNotAvailable,
                        ErrorList = new[] { "Cube not available: " + infos?.ResourceID + " [" + database + "]" }
                    };
                }
                return ResultData(Build(Open(document, cube)));
            }
        }

        /// <summary>
        /// Recalculates the documents an action names (drill, slicer, subset, options, new document, values
        /// to send, saving, export), carries out the theme tree's actions, keeps the user's favorite pages
        /// (SetFavorite) and answers them in StringResults (GetFavorite); the other actions are answered Ok.
        /// </summary>
        private ServerData ExecuteServerAction(SessionInfos sessioninfos, byte[] actionbytes)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var message = ExecuteMessageAction(sessioninfos, actionbytes);
            if (message != null)
            {
                return message;
            }
            var action = ReadAs<ServerAction>(actionbytes);
            var themeAnswer = ExecuteThemeAction(action);
            if (themeAnswer != null)
            {
                return themeAnswer;
            }
            if (action.ActionType == EActionType.EExecuteXlsExport)
            {
                return XlsExport(action);
            }
            if (action.ActionType == EActionType.SetFavorite || action.ActionType == EActionType.GetFavorite)
            {
                lock (data.Sync)
                {
                    var user = data.User(session.UserName);
                    user.Favorites = action.ActionType == EActionType.SetFavorite ? action.Favorites ?? new List<string>() : user.Favorites;
                    return new ServerData { ServerResult = EServerResult.Ok, StringResults = user.Favorites?.ToArray() };
                }
            }
            lock (data.Sync)
            {
                return ResultData(Execute(action));
            }
        }

        private ServerData ExecuteServerActions(SessionInfos sessioninfos, byte[] actionsbytes)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                return ResultData(ReadAs<List<ServerAction>>(actionsbytes).SelectMany(Execute).ToList());
            }
        }

        private List<AllPowerResult> Execute(ServerAction action)
        {
            var results = new List<AllPowerResult>();
            if (action.ActionType == EActionType.NewStarAllPower)
            {
                var source = action.SaveList?.FirstOrDefault()?.DataSource;
                var cube = CubeOf(source?.CubeId);
                if (cube != null)
                {
                    var document = DefaultDocument(cube, action.StringParam1, action.ResType);
                    document.Id = NewDocumentId();
                    AddToTheme(action.StringParam2, document);
                    var opened = Open(document, cube);
                    Apply(opened, source, RecalcStarAllPower.ERecalcStarAllPower.Recalc, false);
                    opened.Saved.Rows = Copy(opened.Now.Rows);
                    opened.Saved.Columns = Copy(opened.Now.Columns);
                    results.Add(Build(opened));
                }
                return results;
            }
            foreach (var recalc in action.SaveList ?? new List<RecalcStarAllPower>())
            {
                if (openDocuments.TryGetValue(new[] { recalc.ActualObjectUidinMulti, recalc.ObjectUid, action.ObjectUid }.FirstOrDefault(u => !string.IsNullOrEmpty(u)) ?? "", out var opened))
                {
                    opened.TableDef = recalc.TableDef ?? opened.TableDef;
                    opened.GraphDef = recalc.GraphDef ?? opened.GraphDef;
                    opened.MapDef = recalc.MapDef ?? opened.MapDef;
                    opened.TachoDef = recalc.TachoDef ?? opened.TachoDef;
                    foreach (var value in recalc.PlannerSendData?.Values ?? new List<SendValue>())
                    {
                        WriteCell(opened, value.Row, value.Col, value.Val);
                    }
                    Apply(opened, recalc.DataSource, recalc.RecalcType, recalc.IsCols);
                    results.Add(Build(opened));
                }
            }
            if (results.Count == 0 && openDocuments.TryGetValue(action.ObjectUid ?? "", out var target))
            {
                foreach (var value in action.SendData?.Values ?? new List<SendValue>())
                {
                    WriteCell(target, value.Row, value.Col, value.Val);
                }
                Apply(target, action.ChangedStarDataSource, RecalcStarAllPower.ERecalcStarAllPower.Recalc, false);
                if (action.Element != null)
                {
                    SetSlicer(target, action.Element);
                }
                if (action.ActionType == EActionType.SaveDoc || action.ActionType == EActionType.SaveDocAs)
                {
                    SaveDocument(target, action);
                }
                results.Add(Build(target));
            }
            return results;
        }

        /// <summary>
        /// One result in Data, several also in DataList (each reader takes the entry of its object).
        /// </summary>
        private static ServerData ResultData(List<AllPowerResult> results)
        {
            var answer = new ServerData { ServerResult = EServerResult.Ok, SerializerTypeResult = ResultKind, ErrorList = new string[0] };
            if (results.Count > 0)
            {
                answer.Data = CompressAndSerializer.Serialize(results[0], ResultKind);
            }
            if (results.Count > 1)
            {
                answer.DataList = results.Select(r => CompressAndSerializer.Serialize(r, ResultKind)).ToList();
            }
            return answer;
        }

        private static ServerData ResultData(AllPowerResult result)
        {
            return ResultData(new List<AllPowerResult> { result });
        }

        private DataDocument FindDocument(string id, string caption)
        {
            var documents = data.Themes.SelectMany(t => t.Documents).ToList();
            return documents.FirstOrDefault(d => string.Equals(d.Id, id, StringComparison.OrdinalIgnoreCase))
                ?? documents.FirstOrDefault(d => string.Equals(d.Cube, id, StringComparison.OrdinalIgnoreCase) && string.Equals(d.Name, caption, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The cube of "&lt;Database&gt;.&lt;Cube&gt;" or of a plain cube name.
        /// </summary>
        private DataCube CubeOf(string name)
        {
            if (name != null && name.StartsWith(database + ".", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(database.Length + 1);
            }
            return name == null ? null : data.Cube(name);
        }

        /// <summary>
        /// A document of the cube with its first dimension's top elements in the rows, its second's in
        /// the columns and the top element of the others as slicers.
        /// </summary>
        private DataDocument DefaultDocument(DataCube cube, string name, ELanravanThemeItemType type)
        {
            DataAxis Top(string dimension) => new DataAxis { Dimension = dimension, Elements = data.Dimension(dimension).Children(null).Select(e => e.Name).ToList() };
            return new DataDocument
            {
                Name = name ?? cube.Name,
                Type = type,
                Cube = database + "." + cube.Name,
                Rows = cube.Dimensions.Take(1).Select(Top).ToList(),
                Columns = cube.Dimensions.Skip(1).Take(1).Select(Top).ToList(),
                Slicers = cube.Dimensions.Skip(2).Select(Top).ToList()
            };
        }

        /// <summary>
        /// An id that no document has yet (the data file's ids are D1, D2 ...).
        /// </summary>
        private string NewDocumentId()
        {
            string id;
            do
            {
                id = "D" + Interlocked.Increment(ref lastObjectId);
            }
            while (FindDocument(id, null) != null);
            return id;
        }

        private void AddToTheme(string themeId, DataDocument document)
        {
            var theme = data.Themes.FirstOrDefault(t => string.Equals(t.Id, themeId, StringComparison.OrdinalIgnoreCase) || string.Equals(t.Name, themeId, StringComparison.OrdinalIgnoreCase))
                ?? data.Themes.FirstOrDefault();
            theme?.Documents.Add(document);
        }

        private static List<DataAxis> Copy(List<DataAxis> axes)
        {
            return axes.Select(a => new DataAxis { Dimension = a.Dimension, Elements = a.Elements.ToList() }).ToList();
        }

        private OpenDocument Open(DataDocument document, DataCube cube)
        {
            var opened = new OpenDocument
            {
                Uid = (document.Id ?? document.Cube) + ".AP" + Interlocked.Increment(ref lastObjectId),
                Saved = document,
                Now = new DataDocument { Id = document.Id, Name = document.Name, Type = document.Type, Cube = document.Cube, Rows = Copy(document.Rows), Columns = Copy(document.Columns), Slicers = Copy(document.Slicers) },
                Cube = cube,
                DataSource = document.DataSource == null ? new StarDataSource() : CopySource(document.DataSource)
            };
            if (document.Type == ELanravanThemeItemType.Graphic)
            {
                opened.GraphDef = document.GraphDef ?? new PresGraphDef();
            }
            else if (document.Type == ELanravanThemeItemType.Map)
            {
                opened.MapDef = new PresMapDef { KmzFile = document.KmzContent, KmlFile = document.Kmz ?? "" };
            }
            else if (document.Type == ELanravanThemeItemType.Tacho)
            {
                opened.TachoDef = new PresTachoDef();
            }
            else
            {
                opened.TableDef = document.TableDef ?? new PresTableDef();
            }
            openDocuments[opened.Uid] = opened;
            return opened;
        }

        /// <summary>
        /// The recalculations the program sends for a drill of the one element in its row subset (column
        /// subset for DrillsOfColumns), by value, as several names share one value: down (the table's and
        /// chart's drills, the page's drill actions, a slicer member moved onto the rows or columns), up
        /// (the menus' DeDrill, the page's drill up, which sends RowElementChangedWithInformations or, with
        /// the father, its NoStack variant), and the drills "with father".
        /// </summary>
        private static readonly HashSet<ERecalc> DrillsDown = new()
        {
            ERecalc.DrillDownRow, ERecalc.DrillDownCol, ERecalc.DrillDownRowWithFather, ERecalc.DrillDown, ERecalc.ApDrilldown, ERecalc.DrillDownCols,
            ERecalc.DrillDownForColumns, ERecalc.ActRowDef_Table_TopElement_TableDrillDown_Drill, ERecalc.ActRowDef_Table_4_TopElement_TableDrillDown_DrillWithFather,
            ERecalc.ActColDef_Table_TopElement_TableDrillDown_Drill, ERecalc.RowElementChangedWithInformationsNoStackDrillDown,
            ERecalc.ColElementChangedWithInformationsNoStackDrillDown, ERecalc.EDrillDownSlicer, ERecalc.EDrillDownSlicerUltimate
        };

        private static readonly HashSet<ERecalc> DrillsUp = new()
        {
            ERecalc.DrillUpRow, ERecalc.DrillUpCol, ERecalc.DrillUpRowWithFather, ERecalc.DrillUp, ERecalc.DrillUpCols, ERecalc.DrillUpForColumns,
            ERecalc.ActRowDef_Table_TopElement_TableDrillDown_DeDrill, ERecalc.ActColDef_Table_TopElement_TableDrillDown_DeDrill,
            ERecalc.RowElementChangedWithInformations, ERecalc.RowElementChangedWithInformationsNoStack, ERecalc.ColElementChangedWithInformations
        };

        private static readonly HashSet<ERecalc> DrillsOfColumns = new()
        {
            ERecalc.DrillDownCol, ERecalc.DrillUpCol, ERecalc.DrillDownCols, ERecalc.DrillUpCols, ERecalc.DrillDownForColumns, ERecalc.DrillUpForColumns,
            ERecalc.ActColDef_Table_TopElement_TableDrillDown_Drill, ERecalc.ActColDef_Table_TopElement_TableDrillDown_DeDrill,
            ERecalc.ColElementChangedWithInformations, ERecalc.ColElementChangedWithInformationsNoStackDrillDown, ERecalc.EDrillDownSlicerUltimate
        };

        private static readonly HashSet<ERecalc> DrillsWithFather = new()
        {
            ERecalc.DrillDownRowWithFather, ERecalc.ActRowDef_Table_4_TopElement_TableDrillDown_DrillWithFather, ERecalc.DrillUpRowWithFather,
            ERecalc.RowElementChangedWithInformationsNoStack
        };

        /// <summary>
        /// Takes the rows, columns and slicers of the data source the program sent; a drill (DrillsDown,
        /// of the columns for DrillsOfColumns or IsCols) shows the element's children, a drill up
        /// (DrillsUp) the level of its parent, a drill "with father" (DrillsWithFather) with the parent
        /// of what it shows first; swapping the axes (ePivotRecalc, ChangeSlicerListPivotViews) swaps rows and columns.
        /// </summary>
        private void Apply(OpenDocument opened, StarDataSource source, RecalcStarAllPower.ERecalcStarAllPower recalcType, bool isCols)
        {
            if (source == null)
            {
                return;
            }
            opened.DataSource = source;
            var drill = DrillsDown.Contains(recalcType) || DrillsUp.Contains(recalcType);
            var drillCols = isCols || DrillsOfColumns.Contains(recalcType);
            SetAxis(opened.Now.Rows, source.RowSubsets, drill && !drillCols, recalcType);
            SetAxis(opened.Now.Columns, source.ColSubsets, drill && drillCols, recalcType);
            // A slicer member moved onto an axis (EDrillDownSlicer, EDrillDownSlicerUltimate) leaves its slicer to the
            // dimension that axis showed, whose element the program put among the slicers in its place.
            var axes = opened.Now.Rows.Concat(opened.Now.Columns).ToList();
            foreach (var moved in opened.Now.Slicers.Where(s => axes.Any(a => string.Equals(a.Dimension, s.Dimension, StringComparison.OrdinalIgnoreCase))))
            {
                var left = (source.Slicers ?? new StarElement[0]).Select(e => data.ElementById(e?.ID, out var of) == null ? null : of)
                    .FirstOrDefault(d => d != null && !axes.Concat(opened.Now.Slicers).Any(a => string.Equals(a.Dimension, d.Name, StringComparison.OrdinalIgnoreCase)));
                moved.Dimension = left?.Name ?? moved.Dimension;
            }
            foreach (var slicer in source.Slicers ?? new StarElement[0])
            {
                SetSlicer(opened, slicer);
            }
            if (recalcType == RecalcStarAllPower.ERecalcStarAllPower.ePivotRecalc || recalcType == RecalcStarAllPower.ERecalcStarAllPower.ChangeSlicerListPivotViews)
            {
                (opened.Now.Rows, opened.Now.Columns) = (opened.Now.Columns, opened.Now.Rows);
            }
        }

        private void SetAxis(List<DataAxis> axes, StarDimSubsets subsets, bool drill, ERecalc recalcType)
        {
            var subset = subsets?.Subsets?.FirstOrDefault();
            var axis = axes.FirstOrDefault();
            if (subset == null || axis == null)
            {
                return;
            }
            var dimension = DimensionOf(subset.DimId) ?? data.Dimension(axis.Dimension);
            var elements = subset.SubsetElements.SelectMany(item => SubsetNames(dimension, item)).ToList();
            if (subset.SubsetElements.Count == 0)
            {
                elements = dimension.Children(null).Select(e => e.Name).ToList();
            }
            if (drill && elements.Count == 1)
            {
                var element = dimension.Elements.First(e => string.Equals(e.Name, elements[0], StringComparison.OrdinalIgnoreCase));
                var children = dimension.Children(element.Name).Select(e => e.Name).ToList();
                if (DrillsUp.Contains(recalcType))
                {
                    var parent = dimension.Elements.FirstOrDefault(e => string.Equals(e.Name, element.Parent, StringComparison.OrdinalIgnoreCase));
                    var father = DrillsWithFather.Contains(recalcType) && parent?.Parent != null ? new[] { parent.Parent } : new string[0];
                    elements = parent == null ? elements : father.Concat(dimension.Children(parent.Parent).Select(e => e.Name)).ToList();
                }
                else if (children.Count > 0)
                {
                    elements = DrillsWithFather.Contains(recalcType) ? elements.Concat(children).ToList() : children;
                }
            }
            if (elements.Count > 0)
            {
                axis.Dimension = dimension.Name;
                axis.Elements = elements;
            }
        }

        /// <summary>
        /// The elements a subset element names (by its id, else its caption) as its spec takes them: itself,
        /// its children, descendants ..., the dimension's elements at the level Nummer (DimLevel, from the top at 0,
        /// in the dimension's order); none if the dimension has no such element.
        /// </summary>
        private IEnumerable<string> SubsetNames(DataDimension dimension, StarSubsetElement item)
        {
            var name = ElementName(dimension, item.ElementId ?? item.Element?.ID) ?? ElementName(dimension, item.Element?.Caption);
            return name == null ? new string[0] : Expand(dimension, name, item.SubsetElementSpec, item.Nummer);
        }

        private static IEnumerable<string> Expand(DataDimension dimension, string name, EStarSubsetElementSpec spec, int level)
        {
            IEnumerable<string> Descendants(string parent) => dimension.Children(parent).SelectMany(c => new[] { c.Name }.Concat(Descendants(c.Name)));
            int Level(string element) => dimension.Elements.FirstOrDefault(e => string.Equals(e.Name, element, StringComparison.OrdinalIgnoreCase))?.Parent is string parent ? Level(parent) + 1 : 0;
            switch (spec)
            {
                case EStarSubsetElementSpec.Children:
                    return dimension.Children(name).Select(e => e.Name);
                case EStarSubsetElementSpec.SelfAndChildren:
                    return new[] { name }.Concat(dimension.Children(name).Select(e => e.Name));
                case EStarSubsetElementSpec.Descendants:
                    return Descendants(name);
                case EStarSubsetElementSpec.SelfAndDescendants:
                    return new[] { name }.Concat(Descendants(name));
                case EStarSubsetElementSpec.DimAllMems:
                    return dimension.Elements.Select(e => e.Name);
                case EStarSubsetElementSpec.DimLevel:
                    return dimension.Elements.Where(e => Level(e.Name) == level).Select(e => e.Name);
                default:
                    return new[] { name };
            }
        }

        private void SetSlicer(OpenDocument opened, StarElement element)
        {
            foreach (var axis in opened.Now.Slicers)
            {
                var dimension = data.Dimension(axis.Dimension);
                var name = element.ID != null ? (data.ElementById(element.ID, out var of) != null && of == dimension ? ElementName(dimension, element.ID) : null)
                    : ElementName(dimension, element.Caption);
                if (name != null)
                {
                    axis.Elements = new List<string> { name };
                }
            }
        }

        private void SaveDocument(OpenDocument opened, ServerAction action)
        {
            var target = opened.Saved;
            if (action.ActionType == EActionType.SaveDocAs)
            {
                target = new DataDocument { Id = NewDocumentId(), Name = action.StringParam1, Type = action.ResType, Cube = opened.Now.Cube };
                AddToTheme(action.StringParam2, target);
                opened.Saved = target;
            }
            target.Rows = Copy(opened.Now.Rows);
            target.Columns = Copy(opened.Now.Columns);
            target.Slicers = Copy(opened.Now.Slicers);
            target.DataSource = CopySource(opened.DataSource);
            target.TableDef = opened.TableDef;
            target.GraphDef = opened.GraphDef;
        }

        /// <summary>
        /// A copy of a data source (with the designer's columns and rows), as the results carry it.
        /// </summary>
        private static StarDataSource CopySource(StarDataSource source)
        {
            return (StarDataSource)CompressAndSerializer.Deserialize<StarDataSource>(CompressAndSerializer.Serialize(source, ResultKind), out _, ResultKind);
        }

        /// <summary>
        /// The element's name for its id or its name; null if the dimension has no such element.
        /// </summary>
        private string ElementName(DataDimension dimension, string idOrName)
        {
            if (dimension == null || idOrName == null)
            {
                return null;
            }
            var element = data.ElementById(idOrName, out var of);
            if (element != null && of == dimension)
            {
                return element.Name;
            }
            return dimension.Elements.FirstOrDefault(e => string.Equals(e.Name, idOrName, StringComparison.OrdinalIgnoreCase))?.Name;
        }

        /// <summary>
        /// The dimension of a dimension id (or of its name).
        /// </summary>
        private DataDimension DimensionOf(DimId dimId)
        {
            return data.DimensionById(dimId?.MasterId) ?? data.Dimension(dimId?.MasterId ?? "");
        }

        private DimId DimIdOf(string dimension)
        {
            return data.DimIdOf(data.Dimension(dimension ?? ""), database);
        }

        private StarElement ToStarElement(DataDimension dimension, string name)
        {
            var element = dimension.Elements.First(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
            short level = 0;
            for (var parent = element.Parent; parent != null; parent = dimension.Elements.FirstOrDefault(e => string.Equals(e.Name, parent, StringComparison.OrdinalIgnoreCase))?.Parent)
            {
                level++;
            }
            return new StarElement
            {
                ID = data.ElementIdOf(dimension, element.Name),
                Caption = element.Name,
                ParentID = element.Parent == null ? null : data.ElementIdOf(dimension, element.Parent),
                Lvl = level,
                NrChilds = dimension.Children(element.Name).Count()
            };
        }

        /// <summary>
        /// The sum of the cube's stored leaf values under the given elements (by dimension); a dimension
        /// the cell does not name counts whole.
        /// </summary>
        private double CellValue(DataCube cube, Dictionary<string, string> at)
        {
            var leaves = at.Where(a => cube.Dimensions.Contains(a.Key, StringComparer.OrdinalIgnoreCase))
                .ToDictionary(a => a.Key, a => new HashSet<string>(data.Dimension(a.Key).Leaves(a.Value), StringComparer.OrdinalIgnoreCase));
            return cube.Values.Where(v => leaves.All(l => v.At.TryGetValue(l.Key, out var e) && l.Value.Contains(e))).Sum(v => v.Value);
        }

        /// <summary>
        /// Makes the cell show the value: the difference goes to the first leaf cell under it.
        /// </summary>
        private void WriteValue(DataCube cube, Dictionary<string, string> at, double value)
        {
            var difference = value - CellValue(cube, at);
            var leaf = cube.Dimensions.ToDictionary(d => d, d => data.Dimension(d).Leaves(
                at.TryGetValue(d, out var e) ? e : data.Dimension(d).Children(null).First().Name).First(), StringComparer.OrdinalIgnoreCase);
            var cell = cube.Values.FirstOrDefault(v => leaf.All(l => v.At.TryGetValue(l.Key, out var e) && string.Equals(e, l.Value, StringComparison.OrdinalIgnoreCase)));
            if (cell == null)
            {
                cube.Values.Add(new DataCell { At = new Dictionary<string, string>(leaf, StringComparer.OrdinalIgnoreCase), Value = difference });
            }
            else
            {
                cell.Value += difference;
            }
        }

        /// <summary>
        /// The elements of a result cell: those of its row and column place (as the last result showed them) and the slicers.
        /// </summary>
        private static Dictionary<string, string> CellAt(OpenDocument opened, int row, int col)
        {
            var at = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var slicer in opened.Now.Slicers.Where(s => s.Elements.Count > 0))
            {
                at[slicer.Dimension] = slicer.Elements[0];
            }
            foreach (var pair in (opened.ShownRows.ElementAtOrDefault(row)?.At ?? new()).Concat(opened.ShownCols.ElementAtOrDefault(col)?.At ?? new()))
            {
                at[pair.Key] = pair.Value;
            }
            return at;
        }

        /// <summary>
        /// Writes the value shown in a cell whose row and column stand for elements; false for any other
        /// (a formula's or layout item's, or none).
        /// </summary>
        private bool WriteCell(OpenDocument opened, int row, int col, double value)
        {
            if (opened.ShownRows.ElementAtOrDefault(row)?.At == null || opened.ShownCols.ElementAtOrDefault(col)?.At == null)
            {
                return false;
            }
            WriteValue(opened.Cube, CellAt(opened, row, col), value / ShownFactor(opened));
            return true;
        }

        /// <summary>
        /// A cell's comment key: its elements, and the key of a designer's item without elements (formula, layout) on its row or column.
        /// </summary>
        private string CommentKey(OpenDocument opened, int row, int col)
        {
            var at = CellAt(opened, row, col);
            var items = new[] { opened.ShownRows.ElementAtOrDefault(row), opened.ShownCols.ElementAtOrDefault(col) }.Where(p => p?.At == null).Select(p => p?.Item?.Key);
            return opened.Now.Cube + "|" + string.Join("|", at.OrderBy(a => a.Key).Select(a => a.Key + "=" + a.Value).Concat(items));
        }

        /// <summary>
        /// The header of an element's row or column.
        /// </summary>
        private ColRowDefinition Header(DataDimension dimension, string name)
        {
            var element = ToStarElement(dimension, name);
            return new ColRowDefinition
            {
                ColRowType = ColRowDefinition.EColRowType.Data,
                Key = element.ID,
                ElementNumID = int.Parse(element.ID.Split('.')[1]),
                ElementID = element.ID,
                Caption = name,
                Level = element.Lvl,
                HasChildren = element.NrChilds > 0,
                MemIdTupel = new List<string> { element.ID }
            };
        }

        /// <summary>
        /// The result of an open document: its rows and columns with their cells (as the data options
        /// show them), the slicers, the comments, the data source and the definition of its kind.
        /// </summary>
        private AllPowerResult Build(OpenDocument opened)
        {
            var rows = opened.Now.Rows.FirstOrDefault() ?? new DataAxis();
            var cols = opened.Now.Columns.FirstOrDefault() ?? new DataAxis();
            var rowDimension = data.Dimension(rows.Dimension ?? "") ?? new DataDimension();
            var colDimension = data.Dimension(cols.Dimension ?? "") ?? new DataDimension();
            var slicers = opened.Now.Slicers.Where(s => s.Elements.Count > 0).ToList();
            StarDimSubsets Subsets(DataDimension dimension, List<string> elements) => new StarDimSubsets
            {
                Subsets = { new StarDimSubset
                {
                    DimId = DimIdOf(dimension.Name),
                    SubsetElements = elements.Select(e => new StarSubsetElement { ElementId = ToStarElement(dimension, e).ID, DimId = DimIdOf(dimension.Name), Element = ToStarElement(dimension, e), SubsetElementSpec = EStarSubsetElementSpec.Self }).ToList()
                } }
            };
            List<AxisPlace> Plain(DataDimension dimension, DataAxis axis) => axis.Elements.Select(e => new AxisPlace(Header(dimension, e),
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { [axis.Dimension] = e }, null)).ToList();
            // The designer's items count only while their side is switched on (UseUltimateRows/UseUltimateCols).
            var ultimateRows = opened.DataSource.UseUltimateRows ? UltimatePlaces(opened, opened.DataSource.UltimateRows) : null;
            var ultimateCols = opened.DataSource.UseUltimateCols ? UltimatePlaces(opened, opened.DataSource.UltimateCols) : null;
            var rowPlaces = ultimateRows ?? Plain(rowDimension, rows);
            var colPlaces = ultimateCols ?? Plain(colDimension, cols);
            var comparisons = Comparisons(opened, rowPlaces, colPlaces, ShowByDataOptions(opened, rowPlaces, colPlaces));
            var compared = opened.DataSource.ComparisonElements?.Count > 0;

            var dataset = new StarDataset
            {
                Title = opened.Now.Name,
                DocumentName = opened.Now.Name,
                ActualResourceCaption = (opened.Now.Id ?? opened.Now.Cube) + "|" + opened.Now.Name,
                DatabaseName = database,
                CubeID = opened.Cube.Name,
                CubeName = opened.Cube.Name,
                NumberRows = opened.ShownRows.Count,
                NumberCols = opened.ShownCols.Count,
                NumberComparisons = comparisons.Count,
                // The table's headers take comparison k's caption from ComparisonItems[Count - 1 - k].
                ComparisonElements = compared ? comparisons.Select(c => c.Element).ToArray() : null,
                ComparisonItems = compared ? comparisons.Select(c => c.Element?.Caption).Reverse().ToArray() : null,
                NumberSlicers = slicers.Count,
                ScaleFactor = ScaleFactor(opened),
                LastCalculationTime = DateTime.Now,
                RowDimIDs = new[] { DimIdOf(rowDimension.Name) },
                ColDimIDs = new[] { DimIdOf(colDimension.Name) },
                SlicerDimIds = slicers.Select(s => DimIdOf(s.Dimension)).ToArray(),
                Slicers = slicers.Select(s => ToStarElement(data.Dimension(s.Dimension), s.Elements[0])).ToArray(),
                Rows = opened.ShownRows.Select(p => p.Header).ToArray(),
                Cols = opened.ShownCols.Select(p => p.Header).ToArray(),
                DataRows = new StarDataRows(),
                CommentText = new List<LanravanDataText>()
            };
            dataset.SlicerElementsIds = dataset.Slicers.Select(s => s.ID).ToArray();
            for (var r = 0; r < opened.ShownRows.Count; r++)
            {
                var dataRow = new StarDataRow(r);
                for (var c = 0; c < opened.ShownCols.Count; c++)
                {
                    for (var k = 0; k < comparisons.Count; k++)
                    {
                        if (comparisons[k].Value(opened.ShownRows[r], opened.ShownCols[c]) is double cell)
                        {
                            dataRow.StarDataCols.Add(new StarDataCol { Col = c, Comp = (short)k, Val = cell });
                        }
                    }
                    if (comments.TryGetValue(CommentKey(opened, r, c), out var text))
                    {
                        dataset.CommentText.Add(new LanravanDataText { Row = r, Col = c, Text = text });
                    }
                }
                dataset.DataRows.Add(dataRow);
            }

            var source = opened.DataSource;
            source.CubeId = opened.Cube.Name;
            source.DataBaseId = database;
            source.RowSubsets = Subsets(rowDimension, rows.Elements);
            source.ColSubsets = Subsets(colDimension, cols.Elements);
            source.Slicers = dataset.Slicers;
            return new AllPowerResult
            {
                ServerResult = EServerResult.Succeeded,
                ServerResultMessage = opened.Now.Name,
                CubeID = opened.Cube.Name,
                ActiveAllPowerControlID = opened.Uid,
                StarDataset = dataset,
                TempDataSource = source,
                TableDef = opened.TableDef,
                GraphDef = opened.GraphDef,
                MapDef = opened.MapDef,
                TachoDef = opened.TachoDef
            };
        }

        /// <summary>
        /// The comparisons of the data source (its ComparisonElements, as the chart's and table's comparison
        /// sidebars choose them: versions, years): each one's element and the values of its cells, those with its
        /// element in place of its dimension's (the slicer's), as the data options show them; an element not in the
        /// data file has no cells. Without comparisons the document's own values (own) as the one.
        /// </summary>
        private List<(StarElement Element, Func<AxisPlace, AxisPlace, double?> Value)> Comparisons(OpenDocument opened, List<AxisPlace> rows, List<AxisPlace> cols, Func<AxisPlace, AxisPlace, double?> own)
        {
            if (!(opened.DataSource.ComparisonElements?.Count > 0))
            {
                return new() { (null, own) };
            }
            var factor = ShownFactor(opened);
            return opened.DataSource.ComparisonElements.Select(item =>
            {
                var dimension = DimensionOf(item.DimId);
                var name = dimension == null ? null : SubsetNames(dimension, item).FirstOrDefault();
                if (name == null)
                {
                    return (item.Element, (row, col) => null);
                }
                var values = ByPeriodOption(opened, rows, cols, PlaceValues(opened, rows, cols, (dimension.Name, name)));
                return (ToStarElement(dimension, name), (Func<AxisPlace, AxisPlace, double?>)((row, col) => values(row, col) * factor));
            }).ToList();
        }

        /// <summary>
        /// A workbook of the result's cells: the column captions in the first row (a column for each comparison,
        /// its caption after the column's), each row's caption in the first column.
        /// </summary>
        private ServerData XlsExport(ServerAction action)
        {
            AllPowerResult result;
            lock (data.Sync)
            {
                if (!openDocuments.TryGetValue(action.ObjectUid ?? "", out var opened))
                {
                    return new ServerData { ServerResult = EServerResult.StarlightObjNotAvailable, ErrorList = new[] { "Document not open: " + action.ObjectUid } };
                }
                result = Build(opened);
            }
            using var book = new XLWorkbook();
            var sheet = book.Worksheets.Add(result.CubeID);
            var dataset = result.StarDataset;
            var n = dataset.NumberComparisons;
            for (var c = 0; c < dataset.Cols.Length * n; c++)
            {
                sheet.Cell(1, c + 2).Value = dataset.Cols[c / n].Caption + (n > 1 ? " / " + dataset.ComparisonElements[c % n]?.Caption : "");
            }
            foreach (var row in dataset.DataRows)
            {
                sheet.Cell(row.RowNumber + 2, 1).Value = dataset.Rows[row.RowNumber].Caption;
                foreach (var col in row.StarDataCols)
                {
                    sheet.Cell(row.RowNumber + 2, col.Col * n + col.Comp + 2).Value = col.Val;
                }
            }
            using var stream = new MemoryStream();
            book.SaveAs(stream);
            return new ServerData { ServerResult = EServerResult.Ok, Data = stream.ToArray(), StringResult = "", StringResult2 = "AnalysisServer", StringResult3 = dataset.Title };
        }

        /// <summary>
        /// The elements of the asked dimension (or of the named subset): a StorageDim as binary XML, or
        /// for the PDF subsets of serial printing a StarSubset as XML.
        /// </summary>
        private ServerData GetSerializedItems(SessionInfos sessioninfos, PresItemInfos2 iteminfos)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                var subset = data.Subsets.FirstOrDefault(s => iteminfos.SubsetID != null && (s.Id == iteminfos.SubsetID || s.Name == iteminfos.SubsetID));
                var dimension = subset != null ? data.Dimension(subset.Dimension) : DimensionOf(iteminfos.DimId);
                if (dimension == null)
                {
                    return new ServerData { ServerResult = EServerResult.Failed, ErrorList = new[] { "Dimension not available: " + iteminfos.DimId?.MasterId } };
                }
                var elements = (subset?.Elements ?? dimension.Elements.Select(e => e.Name)).Select(e => ToStarElement(dimension, e)).ToList();
                if (iteminfos.ItemSource == PresItemInfos.EItemSource.Serial || iteminfos.ItemSource == PresItemInfos.EItemSource.InternalListField)
                {
                    var starSubset = new StarSubset
                    {
                        SubsetID = subset?.Id ?? iteminfos.SubsetID,
                        SubsetCaption = subset?.Name ?? dimension.Name,
                        Caption = subset?.Name ?? dimension.Name,
                        DimId = DimIdOf(dimension.Name),
                        SubsetElements = elements.Select(e => new StarSubsetElement { ElementId = e.ID, DimId = DimIdOf(dimension.Name), Element = e }).ToList()
                    };
                    return new ServerData { ServerResult = EServerResult.Ok, Data = CompressAndSerializer.Serialize(starSubset, CompressAndSerializer.ESerializerType.DataContractSerializer) };
                }
                var storage = new StorageDim { DimID = DimIdOf(dimension.Name).MasterId, Elements = elements, Stamp = dimension.Elements.Count.ToString() };
                return new ServerData { ServerResult = EServerResult.Ok, Data = CompressAndSerializer.Serialize(storage, CompressAndSerializer.ESerializerType.BinFormatter) };
            }
        }

        /// <summary>
        /// Writes a value to a cell of an open document; answers Ok.
        /// </summary>
        private ServerData WriteData(SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, double val)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                if (!openDocuments.TryGetValue(objectuid ?? "", out var opened))
                {
                    return new ServerData { ServerResult = EServerResult.WriteFailed, ErrorList = new[] { "Document not open: " + objectuid } };
                }
                return WriteCell(opened, rowindex, colindex, val) ? new ServerData { ServerResult = EServerResult.Ok }
                    : new ServerData { ServerResult = EServerResult.WriteFailed, ErrorList = new[] { "No element cell: " + rowindex + ", " + colindex } };
            }
        }

        /// <summary>
        /// Writes a value and answers the recalculated result with the planner's infos for its end dialog:
        /// the stored values the write changed, the time it took and the cell with its old and new value.
        /// </summary>
        private ServerData WriteDataWithPlannerInfos(SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, double val)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            lock (data.Sync)
            {
                if (LoggedInSession(sessioninfos) == null || !openDocuments.TryGetValue(objectuid ?? "", out var opened))
                {
                    return WriteData(sessioninfos, colindex, rowindex, objectuid, val);
                }
                var stored = opened.Cube.Values.ToDictionary(v => v, v => v.Value);
                var at = CellAt(opened, rowindex, colindex);
                var before = CellValue(opened.Cube, at);
                var written = WriteData(sessioninfos, colindex, rowindex, objectuid, val);
                if (written.ServerResult != EServerResult.Ok)
                {
                    return written;
                }
                var result = Build(opened);
                result.PlannerResultInfos = new PlannerResult
                {
                    NumberUsedValues = opened.Cube.Values.Count(v => !stored.TryGetValue(v, out var old) || old != v.Value),
                    CalcTimeInSec = watch.Elapsed.TotalSeconds,
                    Protocol = string.Join("; ", opened.Cube.Dimensions.Where(at.ContainsKey).Select(d => at[d])) + ": " + before + " -> " + CellValue(opened.Cube, at)
                };
                var answer = ResultData(result);
                answer.UpdateNecessary = true;
                return answer;
            }
        }

        /// <summary>
        /// Writes a value to the cell of the cube named by its elements (ids or names).
        /// </summary>
        private ServerData WriteDataOldStyle(SessionInfos sessioninfos, string cube, List<string> els, double val)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                var dataCube = CubeOf(cube);
                var at = dataCube == null ? null : CellOfElements(dataCube, els);
                if (at == null)
                {
                    return new ServerData { ServerResult = EServerResult.WriteFailed, ErrorList = new[] { "Cube not available: " + cube + " [" + database + "]" } };
                }
                WriteValue(dataCube, at, val);
                return new ServerData { ServerResult = EServerResult.Ok };
            }
        }

        /// <summary>
        /// The cell of the given elements: an id, a name, or a caption followed by "\u0001#&lt;dimension id&gt;.&lt;view&gt;".
        /// </summary>
        private Dictionary<string, string> CellOfElements(DataCube cube, IEnumerable<string> elements)
        {
            var at = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in elements ?? new List<string>())
            {
                var parts = item.Split("\u0001#");
                var dimension = cube.Dimensions.Select(d => data.Dimension(d))
                    .FirstOrDefault(d => (parts.Length < 2 || parts[1].Split('.')[0] == DimIdOf(d.Name).MasterId) && ElementName(d, parts[0]) != null);
                if (dimension == null)
                {
                    return null;
                }
                at[dimension.Name] = ElementName(dimension, parts[0]);
            }
            return at;
        }

        private ServerData SendData(SessionInfos sessioninfos, string objectuid, byte[] senddata)
        {
            var values = (SendData)CompressAndSerializer.Deserialize<SendData>(senddata, out _, CompressAndSerializer.ESerializerType.Json);
            var answer = new ServerData { ServerResult = EServerResult.Ok };
            foreach (var value in values?.Values ?? new List<SendValue>())
            {
                answer = WriteData(sessioninfos, value.Col, value.Row, objectuid, value.Val);
            }
            return answer;
        }

        /// <summary>
        /// Keeps the comment of a cell (an empty one removes it); the next result carries it.
        /// </summary>
        private ServerData WriteComment(SessionInfos sessioninfos, int colindex, int rowindex, string objectuid, string valtext)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                if (!openDocuments.TryGetValue(objectuid ?? "", out var opened))
                {
                    return new ServerData { ServerResult = EServerResult.WriteFailed, ErrorList = new[] { "Document not open: " + objectuid } };
                }
                var key = CommentKey(opened, rowindex, colindex);
                if (string.IsNullOrEmpty(valtext))
                {
                    comments.TryRemove(key, out _);
                }
                else
                {
                    comments[key] = valtext;
                }
                return new ServerData { ServerResult = EServerResult.Ok };
            }
        }

        /// <summary>
        /// One cell's value, as XML double (the reader of the data fields, WcfConnector.GetLanravanDataAsync),
        /// its year element moved by the year offset.
        /// </summary>
        private ServerData LanravanData(SessionInfos sessioninfos, string cubenameIn, int yearoffsetIn, List<string> elementsIn)
        {
            if (LoggedInSession(sessioninfos) == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                var cube = CubeOf(cubenameIn);
                var at = cube == null ? null : WithYearOffset(cube, CellOfElements(cube, elementsIn), yearoffsetIn);
                if (at == null)
                {
                    return new ServerData { ServerResult = EServerResult.StarlightObjNotAvailable, ErrorList = new[] { "Cube not available: " + cubenameIn + " [" + database + "]" } };
                }
                return new ServerData { ServerResult = EServerResult.Ok, Data = CompressAndSerializer.Serialize(CellValue(cube, at), CompressAndSerializer.ESerializerType.DataContract) };
            }
        }

        /// <summary>
        /// The cell with the element of the cube's Year dimension moved by the offset among its siblings, in
        /// the data's order (2025 with -1 is 2024), as the program moves YEAR elements; null past either end.
        /// </summary>
        private Dictionary<string, string> WithYearOffset(DataCube cube, Dictionary<string, string> at, int offset)
        {
            var year = cube.Dimensions.Select(d => data.Dimension(d)).FirstOrDefault(d => d.Type == EStarDimType.Year);
            if (at == null || offset == 0 || year == null || !at.TryGetValue(year.Name, out var element))
            {
                return at;
            }
            var siblings = year.Children(year.Elements.First(e => e.Name == element).Parent).ToList();
            var index = siblings.FindIndex(e => e.Name == element) + offset;
            if (index < 0 || index >= siblings.Count)
            {
                return null;
            }
            at[year.Name] = siblings[index].Name;
            return at;
        }

        /// <summary>
        /// Keeps saved subsets (a new one answers its id in StringResult) and removes deleted ones; pages
        /// and projects go to SavePresentationItem.
        /// </summary>
        private ServerData SaveStarLight(SessionInfos sessioninfos, byte[] savebytes)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            var answer = new ServerData { ServerResult = EServerResult.Ok };
            var items = (List<CalvoVia.Project.SaveStarLight>)CompressAndSerializer.Deserialize<List<CalvoVia.Project.SaveStarLight>>(savebytes, out _, CompressAndSerializer.ESerializerType.Binary);
            lock (data.Sync)
            {
                foreach (var item in items)
                {
                    var taken = false;
                    SavePresentationItem(session, item, ref taken);
                    if (taken || item.Subset == null)
                    {
                        continue;
                    }
                    var existing = data.Subsets.FirstOrDefault(s => (item.Subset.SubsetID != null && s.Id == item.Subset.SubsetID) || s.Name == (item.Name ?? item.Subset.Caption));
                    if (item.SaveType == CalvoVia.Project.SaveStarLight.ESaveType.DeleteSubset || item.SaveType == CalvoVia.Project.SaveStarLight.ESaveType.SaveRearrangeSubset)
                    {
                        data.Subsets.Remove(existing);
                        continue;
                    }
                    var dimension = DimensionOf(item.Subset.DimId);
                    if (existing == null)
                    {
                        existing = new DataSubset { Id = (data.Subsets.Select(s => int.TryParse(s.Id, out var n) ? n : 0).DefaultIfEmpty().Max() + 1).ToString() };
                        data.Subsets.Add(existing);
                    }
                    existing.Name = item.Name ?? item.Subset.Caption;
                    existing.Dimension = dimension?.Name;
                    existing.Group = string.IsNullOrEmpty(item.Subset.GroupID) ? existing.Group : item.Subset.GroupID;
                    existing.Elements = item.Subset.SubsetElements.Select(e => ElementName(dimension, e.ElementId ?? e.Element?.ID) ?? ElementName(dimension, e.Element?.Caption)).Where(e => e != null).ToList();
                    answer.StringResult = existing.Id;
                }
            }
            return answer;
        }

        /// <summary>
        /// The stored bytes of the named document (by id or name), else of the repository file of that name.
        /// </summary>
        private ServerData GetDocument(SessionInfos sessioninfos, string idorname)
        {
            var session = LoggedInSession(sessioninfos);
            if (session == null)
            {
                return new ServerData { ServerResult = EServerResult.NoSession };
            }
            lock (data.Sync)
            {
                var document = data.Themes.SelectMany(t => t.Documents).FirstOrDefault(d => d.Content != null
                    && (string.Equals(d.Id, idorname, StringComparison.OrdinalIgnoreCase) || string.Equals(d.Name, idorname, StringComparison.OrdinalIgnoreCase)));
                if (document != null)
                {
                    return new ServerData { ServerResult = EServerResult.Ok, Data = document.Content };
                }
            }
            var path = new[] { Path.Combine("Users", session.UserName), "Shared" }.Select(f => Path.Combine(repositoryFolder, f, idorname ?? "")).FirstOrDefault(File.Exists);
            return path == null
                ? new ServerData { ServerResult = EServerResult.FileMissing, ErrorList = new[] { "Document not found: " + idorname } }
                : new ServerData { ServerResult = EServerResult.Ok, Data = File.ReadAllBytes(path) };
        }
    }
}
