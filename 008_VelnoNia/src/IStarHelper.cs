/*
 * Declares a metadata helper for cubes, dimensions and elements. The Assure calls are
 * asynchronous, while lookups such as MetaDataFromCache, GetDims and GetStarElement are
 * synchronous. It also lists public and private documents, browses server drives and files, and
 * tests SQL and external connections. DragSourceStarElement is read-write state held on the
 * helper.
 */
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelnoNia
{
    public interface IStarHelper
    {
        Task AssureAllMetaData(AllPowerResult pmAllPowerResult);
        /// <summary>
        /// AssureMetaData has three forms: by element and database name, by master, view and
        /// database ids, or by dimension; AssureAllMetaData takes a whole result.
        /// </summary>
        Task<StarElement> AssureMetaData(StarElement pmStarElement, string pmDatabaseName);

        Task<StarDim> AssureMetaData(string pmMasterId, string pmViewId, string pmDatabaseId);
        Task<StarDim> AssureMetaData(StarDim pmStarDim);
        StarDim MetaDataFromCache(StarDim pmStarDim);

        StarCubes AllStarCubes { get; }

        Task<StarElement> GetActualMem(string pmDbNameIn, string pmCubeIdIn, EStarDimType pmDimTypeIn, string pmDatasetViewIdIn, string pmDatasetViewnodeIdIn);
        /// <summary>
        /// GetAlias and GetKey share one signature: tuple id, view id, a number and the database
        /// name.
        /// </summary>
        string GetAlias(string pmMemTupelId, string pmViewId, int pmNumber, string pmDatabaseName);

        /// <summary>
        /// pmCheckView defaults to true, as in GetDims.
        /// </summary>
        StarDim GetDimFromDimId(DimId pmDimId, bool pmCheckView = true);

        /// <summary>
        /// pmCheckView defaults to true here as well.
        /// </summary>
        StarDim GetDimFromDimType(StarCube pmStarCube, EStarDimType pmDimType, bool pmCheckView = true);

        StarDims GetDims(string pmDatabaseCaption, string pmCubeId, bool pmCheckViews = true);

        StarDims GetDimsAndViews(StarDim dim);

        Task<ExcelBaseObj> GetDocumentAsync(LanravanThemeItem pmLanravanThemeItemIn);

        Task<StarElement> GetElementFromCaption(StarDim pmDim, string pmElementCaption);
        /// <summary>
        /// Takes key and alias numbers alongside the search string, unlike GetElementFromCaption.
        /// </summary>
        Task<StarElement> GetElementFromCaptionKeyOrAlias(StarDim pmDim, string pmSearchItem, int pmKeyNr, int pmAliasNr);
        Task<List<StarElement>> GetExclusionElements(string pmActiveAllPowerControlID, List<StarSubsetElement> pmSubsetElements);

        string GetKey(string pmMemTupelId, string pmViewId, int pmNumber, string pmDatabaseName);

        /// <summary>
        /// useCache defaults to true on every document list, so callers must pass false to opt out.
        /// </summary>
        Task<List<LanravanThemeItem>> GetPublicDocs(ELanravanThemeItemType pmLanravanThemeItemType, bool useCache = true);

        Task<List<LanravanThemeItem>> GetPublicGraphics(bool useCache = true);

        Task<List<LanravanThemeItem>> GetPrivateDocs(ELanravanThemeItemType pmLanravanThemeItemType, bool useCache = true);

        Task<List<LanravanThemeItem>> GetPublicRelationalTables(bool useCache = true);

        Task<string[]> GetServerLogicalDrives();

        Task<string[]> GetServerSubDirs(string pmDirectory, string pmSearchPattern);
        Task<string[]> GetServerFiles(string pmDirectory, string pmSearchPattern);

        Task<string[]> GetSQLServers();

        /// <summary>
        /// Returns a string rather than a bool, so the caller reads the outcome from text.
        /// </summary>
        Task<string> TestSQLConnectionAsync(
            string dbcType,
            string serverName,
            string dbName,
            string userName,
            string password,
            bool sysAuth);

        Task<string[]> GetMsSqlDatabasesAsync(
            string serverName,
            string userName,
            string password,
            bool sysAuth);

        /// <summary>
        /// GetColumnNamesAsync takes the same connection spec array plus a table or view name.
        /// </summary>
        Task<string[]> GetTableNamesAsync(string[] dbcSpecs);

        Task<string[]> GetColumnNamesAsync(string[] pmDbcSpecs, string pmTableOrViewName);

        Task<string[]> GetExternalDatasourcesAsync(string dbTypeIn);

        Task<string[]> GetExternalConnectionDatabasesAsync(string connectionNameIn);

        Task<string> TestExternalConnectionAsync(
            string connectionNameIn,
            string dbName);

        StarGenSettings StarGenSettings { get; }

        StarCube GetStarCube(AllPowerResult pmAllPowerResult);
        /// <summary>
        /// A cube can be reached from a result, or from a database caption and cube id as in
        /// GetDims.
        /// </summary>
        StarCube GetStarCube(string pmDatabaseCaption, string pmCubeId);
        
        bool StarDataCellAllDimensionsAreSet(StarDataCell starDataCell);

        StarElement GetStarElement(string pmMemTupelId, string pmViewId, string pmDatabaseName);

        StarElement MetaDataFromCache(StarElement pmStarElement, string pmDatabaseName);

        /// <summary>
        /// Read-write, so the drag source element can be set by one caller and read by another.
        /// </summary>
        StarElement DragSourceStarElement { get; set; }

        Task AssureSubsetElements(AllPowerResult lcAllPowerResult);
    }
}
