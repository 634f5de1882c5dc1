// Stands in for the analysis server's database and repository: the data the TalveTro service
// stand-in answers from. Read at start from StandInData.json beside the program (the setting
// --Data names another file); what the program writes (settings, messages, subsets, documents,
// pages) is held here in memory.

using System.Text.Json;
using System.Text.Json.Serialization;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Themes;

namespace AnalysisServer
{
    public partial class StandInData
    {
        public const string DefaultFileName = "StandInData.json";

        /// <summary>
        /// The rights of users that may log in but that the file does not list (the setting --Users).
        /// </summary>
        public UserInfos DefaultRights { get; set; } = new UserInfos();

        /// <summary>
        /// The languages a user may log in with (the server hands them over as Language1, Language2 ...).
        /// </summary>
        public List<string> Languages { get; set; } = new List<string>();

        public List<DataUser> Users { get; set; } = new List<DataUser>();

        public List<DataGroup> UserGroups { get; set; } = new List<DataGroup>();

        /// <summary>
        /// The dimensions of the database; the cubes name theirs.
        /// </summary>
        public List<DataDimension> Dimensions { get; set; } = new List<DataDimension>();

        public List<DataCube> Cubes { get; set; } = new List<DataCube>();

        /// <summary>
        /// The named subsets, and those the program saved since.
        /// </summary>
        public List<DataSubset> Subsets { get; set; } = new List<DataSubset>();

        /// <summary>
        /// The theme folders with their documents, and the documents the program added since.
        /// </summary>
        public List<DataTheme> Themes { get; set; } = new List<DataTheme>();

        public List<DataProject> Projects { get; set; } = new List<DataProject>();

        /// <summary>
        /// The general settings the program set last (null until it sets them).
        /// </summary>
        [JsonIgnore]
        public StarGenSettings GenSettings { get; set; }

        /// <summary>
        /// The connection list the connection manager imports (#GetConnectionServerList#): each
        /// entry with the fields of a LoginConnection (ConnectionName, Protocol, ServerName, Port,
        /// IsPortOn, ServicePostfix, Url ...).
        /// </summary>
        public List<Dictionary<string, JsonElement>> ConnectionList { get; set; } = new List<Dictionary<string, JsonElement>>();

        /// <summary>
        /// The connection list the program stored last (#SetConnectionServerList#).
        /// </summary>
        [JsonIgnore]
        public string ConnectionServerList { get; set; }

        /// <summary>
        /// The messages waiting for their addressees.
        /// </summary>
        [JsonIgnore]
        public List<DataMessage> Messages { get; } = new List<DataMessage>();

        /// <summary>
        /// Taken by whoever reads or changes the data while the service runs.
        /// </summary>
        [JsonIgnore]
        public object Sync { get; } = new object();

        /// <summary>
        /// Reads the data file; users named in extraUsers that the file lacks may log in with
        /// the file's DefaultRights.
        /// </summary>
        public static StandInData Load(string path, IEnumerable<string> extraUsers)
        {
            var options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            options.Converters.Add(new JsonStringEnumConverter());
            var data = JsonSerializer.Deserialize<StandInData>(File.ReadAllText(path), options);
            foreach (var name in extraUsers.Where(n => data.User(n) == null))
            {
                data.Users.Add(new DataUser { Name = name, Rights = data.DefaultRights });
            }
            foreach (var document in data.Themes.SelectMany(t => t.Documents).Where(d => d.Kmz != null))
            {
                document.KmzContent = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), document.Kmz));
            }
            return data;
        }

        public DataUser User(string name)
        {
            return Users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public DataCube Cube(string name)
        {
            return Cubes.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public DataDimension Dimension(string name)
        {
            return Dimensions.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A dimension's id: its MasterId is its place in the file from 1 (as text), without views.
        /// </summary>
        public DimId DimIdOf(DataDimension dimension, string database)
        {
            var id = (Dimensions.IndexOf(dimension) + 1).ToString();
            return new DimId { MasterId = id, DatabaseId = database, ViewId = "", DefaultViewId = "" };
        }

        /// <summary>
        /// An element's id: "&lt;dimension id&gt;.&lt;place of the element in its dimension from 1&gt;".
        /// </summary>
        public string ElementIdOf(DataDimension dimension, string element)
        {
            return (Dimensions.IndexOf(dimension) + 1) + "." + (dimension.Elements.FindIndex(e => string.Equals(e.Name, element, StringComparison.OrdinalIgnoreCase)) + 1);
        }

        /// <summary>
        /// The dimension of a dimension id (MasterId), null if there is none.
        /// </summary>
        public DataDimension DimensionById(string masterId)
        {
            return int.TryParse(masterId, out var place) && place > 0 && place <= Dimensions.Count ? Dimensions[place - 1] : null;
        }

        /// <summary>
        /// The element of an element id, null if there is none.
        /// </summary>
        public DataElement ElementById(string id, out DataDimension dimension)
        {
            var parts = (id ?? "").Split('.');
            dimension = DimensionById(parts[0]);
            return dimension != null && parts.Length == 2 && int.TryParse(parts[1], out var place) && place > 0 && place <= dimension.Elements.Count
                ? dimension.Elements[place - 1] : null;
        }
    }

    public class DataUser
    {
        public string Name { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// The password the user logs in with; none: the empty one.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The ids of the user's groups.
        /// </summary>
        public List<string> Groups { get; set; } = new List<string>();

        /// <summary>
        /// The rights (the HasSyreVo* flags and the other switches of UserInfos).
        /// </summary>
        public UserInfos Rights { get; set; } = new UserInfos();

        /// <summary>
        /// The index of the user's language (SetLanguage changes it).
        /// </summary>
        public int Language { get; set; }

        /// <summary>
        /// The private password as the program sent it (SetP), null until one was set.
        /// </summary>
        [JsonIgnore]
        public string PrivatePassword { get; set; }

        /// <summary>
        /// The favorite pages the program wrote (SetFavorite), null until it wrote some.
        /// </summary>
        [JsonIgnore]
        public List<string> Favorites { get; set; }
    }

    public class DataGroup
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    public class DataDimension
    {
        public string Name { get; set; }

        public EStarDimType Type { get; set; }

        /// <summary>
        /// The element that stands for now in a dimension of a time type (UWPGetActualMem).
        /// </summary>
        public string Actual { get; set; }

        public List<DataElement> Elements { get; set; } = new List<DataElement>();

        /// <summary>
        /// The elements whose parent is the given one (the top elements for null).
        /// </summary>
        public IEnumerable<DataElement> Children(string parent)
        {
            return Elements.Where(e => string.Equals(e.Parent, parent, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The leaf elements at or under the given one.
        /// </summary>
        public IEnumerable<string> Leaves(string element)
        {
            var children = Children(element).ToList();
            return children.Count == 0 ? new[] { element } : children.SelectMany(c => Leaves(c.Name));
        }
    }

    public class DataElement
    {
        public string Name { get; set; }

        /// <summary>
        /// The parent element; null for a top element.
        /// </summary>
        public string Parent { get; set; }
    }

    public class DataCube
    {
        public string Name { get; set; }

        /// <summary>
        /// The cube's type (Data by default); the comment options offer UserWriteableCube cubes (a chart's: Snapshot).
        /// </summary>
        public EStarCubeType Type { get; set; }

        /// <summary>
        /// The names of the cube's dimensions, in order.
        /// </summary>
        public List<string> Dimensions { get; set; } = new List<string>();

        /// <summary>
        /// The stored leaf cells, and those the program wrote since.
        /// </summary>
        public List<DataCell> Values { get; set; } = new List<DataCell>();
    }

    public class DataCell
    {
        /// <summary>
        /// The cell's leaf element by dimension name.
        /// </summary>
        public Dictionary<string, string> At { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public double Value { get; set; }
    }

    public class DataSubset
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Dimension { get; set; }

        /// <summary>
        /// The id of the user group it belongs to; SyreVoGlobal (the default) for all.
        /// </summary>
        public string Group { get; set; } = "SyreVoGlobal";

        public List<string> Elements { get; set; } = new List<string>();
    }

    public class DataTheme
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<DataDocument> Documents { get; set; } = new List<DataDocument>();
    }

    public class DataDocument
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Table, Graphic (chart), Map or Tacho (gauge).
        /// </summary>
        public ELanravanThemeItemType Type { get; set; }

        /// <summary>
        /// The cube as &lt;Database&gt;.&lt;Cube&gt;.
        /// </summary>
        public string Cube { get; set; }

        public List<DataAxis> Rows { get; set; } = new List<DataAxis>();

        public List<DataAxis> Columns { get; set; } = new List<DataAxis>();

        public List<DataAxis> Slicers { get; set; } = new List<DataAxis>();

        /// <summary>
        /// The caption in each login language, as the properties dialog set it (null: the name in each).
        /// </summary>
        public List<string> Captions { get; set; }

        /// <summary>
        /// The comment, as the properties dialog set it (null: the cube).
        /// </summary>
        public string Description { get; set; }

        public EStarUserRights Rights { get; set; }

        /// <summary>
        /// A map's KMZ file (beside the data file), whose placemarks are the regions it draws.
        /// </summary>
        public string Kmz { get; set; }

        /// <summary>
        /// The bytes of the Kmz file, read with the data file.
        /// </summary>
        [JsonIgnore]
        public byte[] KmzContent { get; set; }

        /// <summary>
        /// The data source of the document's last save (with the ultimate designer's columns and
        /// rows); a document opens with it.
        /// </summary>
        [JsonIgnore]
        public CalvoVia.AllPower.StarDataSource DataSource { get; set; }

        /// <summary>
        /// The table's and the chart's definition at the document's last save (their options, comments
        /// switched on with their cube ...); a document opens with them.
        /// </summary>
        [JsonIgnore]
        public CalvoVia.Controls.Table.PresTableDef TableDef { get; set; }

        [JsonIgnore]
        public CalvoVia.Controls.Graph.PresGraphDef GraphDef { get; set; }

        /// <summary>
        /// The document as the program saved it (null for the file's own).
        /// </summary>
        public byte[] Content { get; set; }
    }

    public class DataAxis
    {
        public string Dimension { get; set; }

        public List<string> Elements { get; set; } = new List<string>();
    }

    public partial class DataProject
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<DataPage> Pages { get; set; } = new List<DataPage>();
    }

    public partial class DataPage
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The page as the program saved it (null for the file's own).
        /// </summary>
        public byte[] Content { get; set; }
    }

    public class DataMessage
    {
        public string Header { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// The attached theme items, each as the program serialised it.
        /// </summary>
        public List<byte[]> Attachments { get; set; } = new List<byte[]>();

        /// <summary>
        /// The user names it is for; each is removed once handed over.
        /// </summary>
        public List<string> To { get; set; } = new List<string>();

        public DateTime Expires { get; set; }
    }
}
