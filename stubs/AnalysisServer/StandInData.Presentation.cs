// Stands in for the analysis server's presentation repository and its outside sources: the page
// objects of the data file's projects, the import definitions, the relational source's tables,
// the database servers and the ETL jobs that the TalveTro service stand-in answers from.

using System.Text.Json.Serialization;
using CalvoVia.Controls;
using CalvoVia.Project;

namespace AnalysisServer
{
    public partial class StandInData
    {
        /// <summary>
        /// The import definitions; each imports into one cube.
        /// </summary>
        public List<DataImportDef> ImportDefs { get; set; } = new List<DataImportDef>();

        /// <summary>
        /// The tables and their columns of the relational source.
        /// </summary>
        public List<DataTable> Tables { get; set; } = new List<DataTable>();

        /// <summary>
        /// The database servers and their databases (no real server is reached).
        /// </summary>
        public List<DataServer> Servers { get; set; } = new List<DataServer>();

        public List<DataEtlJob> EtlJobs { get; set; } = new List<DataEtlJob>();
    }

    public partial class DataProject
    {
        /// <summary>
        /// The project as the designer saved it (null until it saves it).
        /// </summary>
        [JsonIgnore]
        public PresProject Saved { get; set; }
    }

    public partial class DataPage
    {
        /// <summary>
        /// The objects of the page of the file (tables and charts of the file's documents, buttons).
        /// </summary>
        public List<DataPageObject> Objects { get; set; } = new List<DataPageObject>();
    }

    public class DataPageObject
    {
        /// <summary>
        /// TheTable, TheGraphic or Button.
        /// </summary>
        public PresBaseObj.EObjectType Type { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The id of the document a table or chart shows.
        /// </summary>
        public string Document { get; set; }

        /// <summary>
        /// A button's caption.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The page a button goes to.
        /// </summary>
        public string GoToPage { get; set; }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public class DataImportDef
    {
        public string Name { get; set; }

        public string Cube { get; set; }

        /// <summary>
        /// The lines imported when no data file is sent, as a data file holds them: the cube's
        /// elements in the order of its dimensions, then the value, separated by ';'.
        /// </summary>
        public List<string> Lines { get; set; } = new List<string>();
    }

    public class DataTable
    {
        public string Name { get; set; }

        public List<string> Columns { get; set; } = new List<string>();
    }

    public class DataServer
    {
        public string Name { get; set; }

        public List<string> Databases { get; set; } = new List<string>();
    }

    public class DataEtlJob
    {
        /// <summary>
        /// The job's full path, as the program names and calls it.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The import definition the job runs.
        /// </summary>
        public string Import { get; set; }
    }
}
