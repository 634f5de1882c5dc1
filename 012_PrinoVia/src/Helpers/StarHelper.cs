/*
 * Gives callers one object for reaching star-schema metadata (databases, cubes, dimensions, views,
 * elements), theme items and server-side data-source services, all through the WcfConnector passed
 * to the constructor. Most members hand their arguments straight to that connector and return its
 * answer. The rest add local logic: filtering theme items by visibility and type, finding
 * dimensions and elements by caption, key or alias, loading metadata for every slicer and axis of
 * a result, and replacing subset element ids that do not resolve in the result's database. Element
 * lookups first load metadata themselves when a dimension has no Elements, so callers need not
 * preload it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelnoNia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using PrinoVia;
using CalvoVia.Controls;
using CalvoVia.Server;
using CalvoVia.Themes;
using VelnoNia.PresInterfaces;
using CalvoVia.Functions;


namespace PrinoVia.Helpers
{
    public class StarHelper : IStarHelper
    {
        private const string Sorry = "SorryStillToBeImplemented!";

        /// <summary>
        /// Set only by the constructor and read by almost every member, so the connector passed in
        /// decides which server, caches and primary database all calls use.
        /// </summary>
        public WcfConnector WcfConnector { get; private set; }

        public StarHelper(WcfConnector pmWcfConnector)
        {
            WcfConnector = pmWcfConnector;
        }

        /// <summary>
        /// Read from the connector on every access, so it always reflects the connector's current
        /// memberships.
        /// </summary>
        public List<CalvoVia.MetaInfos.UserGroup> GroupMemberships => WcfConnector.GroupMemberships;

        /// <summary>
        /// Sends one GetExclusionElements request for the given control and subset elements, then
        /// unpacks the reply. The result is null, not an empty list, when the server returns no
        /// data or the data does not deserialize to a StorageDim, so callers must handle null.
        /// </summary>
        public async Task<List<StarElement>> GetExclusionElements(string pmActiveAllPowerControlID, List<StarSubsetElement> pmSubsetElements)
        {
            List<StarElement> lcResolvedSubset = null;
            var lcAction = CreateGetExclusionElementsServerAction(pmActiveAllPowerControlID, pmSubsetElements);
            ServerData lcServerData = await GetServerDataByServerActionAsync(lcAction);
            if (lcServerData.Data != null)
            {
                // The pattern match also filters out a payload of any other type, which leaves the
                // result null.
                if (CompressAndSerializer.Deserialize<StorageDim>(lcServerData.Data, out _) is StorageDim lcLocalResult)
                {
                    lcResolvedSubset = lcLocalResult.Elements;
                }
            }
            return lcResolvedSubset;
        }

        public async Task<ServerData> GetServerDataByServerActionAsync(ServerAction pmServeraction)
        {
            return await WcfConnector.GetServerDataByServerActionAsync(pmServeraction);
        }

        public StarDims GetAllDimsAndViews(string pmDatabaseCaption) => WcfConnector.GetAllDimsAndViews(pmDatabaseCaption);


        /// <summary>
        /// pmCheckViews defaults to true and is passed through unchanged.
        /// </summary>
        public StarDims GetDims(string pmDatabaseCaption, string pmCubeId, bool pmCheckViews = true) => WcfConnector.GetDims(pmDatabaseCaption, pmCubeId, pmCheckViews);

        public StarDims GetDimsAndViews(StarDim dim) => WcfConnector.GetDimsAndViews(dim);

        #region Service calls

        public async Task<string[]> GetServerLogicalDrives()
        {
            return await WcfConnector.GetServerLogicalDrives();
        }

        public async Task<string[]> GetServerSubDirs(string pmDirectory, string pmSearchPattern)
        {
            return await WcfConnector.GetServerSubDirsAsync(pmDirectory, pmSearchPattern);
        }

        public async Task<string[]> GetSQLServers()
        {
            return await WcfConnector.GetSQLServersAsync();
        }

        public async Task<string> TestSQLConnectionAsync(string dbcType, string serverName, string dbName, string userName, string password, bool sysAuth)
        {
            return await WcfConnector.TestSQLConnectionAsync(dbcType, serverName, dbName, userName, password, sysAuth);
        }

        public async Task<string[]> GetMsSqlDatabasesAsync(string serverName, string userName, string password, bool sysAuth)
        {
            return await WcfConnector.GetMsSqlDatabasesAsync(serverName, userName, password, sysAuth);
        }

        public async Task<string[]> GetExternalDatasourcesAsync(string dbTypeIn)
        {
            return await WcfConnector.GetExternalDatasourcesAsync(dbTypeIn);
        }

        public async Task<string[]> GetExternalConnectionDatabasesAsync(string connectionNameIn)
        {
            return await WcfConnector.GetExternalConnectionDatabasesAsync(connectionNameIn);
        }

        public async Task<string> TestExternalConnectionAsync(string connectionNameIn, string dbNameIn)
        {
            return await WcfConnector.TestExternalConnectionAsync(connectionNameIn, dbNameIn);
        }

        public async Task<string[]> GetTableNamesAsync(string[] pmDbcSpecs)
        {
            return await WcfConnector.GetTableNamesAsync(pmDbcSpecs);
        }

        public async Task<string[]> GetColumnNamesAsync(string[] pmDbcSpecs, string pmTableOrViewName)
        {
            return await WcfConnector.GetColumnNamesAsync(pmDbcSpecs, pmTableOrViewName);
        }

        public async Task<string[]> GetServerFiles(string pmDirectory, string pmSearchPattern)
        {
            return await WcfConnector.GetServerFiles(pmDirectory, pmSearchPattern);
        }

        #endregion Service calls

        /// <summary>
        /// Collects the items of type Graphic or WordGraphic from every public theme, keeping theme
        /// order and then item order. When the connector returns no themes the result is an empty
        /// list, not null; useCache is passed through to the connector.
        /// </summary>
        public async Task<List<LanravanThemeItem>> GetPublicGraphics(bool useCache = true)
        {
            var lcResult = new List<LanravanThemeItem>();
            var lcLanravanThemes = await WcfConnector.GetAllThemesAsync(useCache);
            if (lcLanravanThemes != null)
            {
                foreach (var lcLanravanTheme in lcLanravanThemes.Themes)
                {
                    if (lcLanravanTheme.IsPublic)
                    {
                        foreach (var lcLanravanThemeItem in lcLanravanTheme.ThemeItems)
                        {
                            if (lcLanravanThemeItem.Type == ELanravanThemeItemType.Graphic || lcLanravanThemeItem.Type == ELanravanThemeItemType.WordGraphic)
                            {
                                lcResult.Add(lcLanravanThemeItem);
                            }
                        }
                    }
                }
            }

            return lcResult;
        }

        /// <summary>
        /// Works like GetPublicGraphics but matches exactly one caller-chosen item type. For
        /// example, passing WordGraphic returns only WordGraphic items, with plain Graphic items
        /// left out.
        /// </summary>
        public async Task<List<LanravanThemeItem>> GetPublicDocs(ELanravanThemeItemType pmLanravanThemeItemType, bool useCache = true)
        {
            var lcResult = new List<LanravanThemeItem>();
            var lcLanravanThemes = await WcfConnector.GetAllThemesAsync(useCache);
            if (lcLanravanThemes != null)
            {
                foreach (var lcLanravanTheme in lcLanravanThemes.Themes)
                {
                    if (lcLanravanTheme.IsPublic)
                    {
                        foreach (var lcLanravanThemeItem in lcLanravanTheme.ThemeItems)
                        {
                            if (lcLanravanThemeItem.Type == pmLanravanThemeItemType)
                            {
                                lcResult.Add(lcLanravanThemeItem);
                            }
                        }
                    }
                }
            }

            return lcResult;
        }

        /// <summary>
        /// Mirror of GetPublicDocs that reads only themes whose IsPublic is false; items of public
        /// themes never appear here.
        /// </summary>
        public async Task<List<LanravanThemeItem>> GetPrivateDocs(ELanravanThemeItemType pmLanravanThemeItemType, bool useCache = true)
        {
            var lcResult = new List<LanravanThemeItem>();
            var lcLanravanThemes = await WcfConnector.GetAllThemesAsync(useCache);
            if (lcLanravanThemes != null)
            {
                foreach (var lcLanravanTheme in lcLanravanThemes.Themes)
                {
                    if (!lcLanravanTheme.IsPublic)
                    {
                        foreach (var lcLanravanThemeItem in lcLanravanTheme.ThemeItems)
                        {
                            if (lcLanravanThemeItem.Type == pmLanravanThemeItemType)
                            {
                                lcResult.Add(lcLanravanThemeItem);
                            }
                        }
                    }
                }
            }

            return lcResult;
        }

        /// <summary>
        /// Keeps public DbsDataTable items only when RelDatasourceType is greater than zero, so a
        /// data table with RelDatasourceType 0 is left out.
        /// </summary>
        public async Task<List<LanravanThemeItem>> GetPublicRelationalTables(bool useCache = true)
        {
            var lcResult = new List<LanravanThemeItem>();
            var lcLanravanThemes = await WcfConnector.GetAllThemesAsync(useCache);
            if (lcLanravanThemes != null)
            {
                foreach (var lcLanravanTheme in lcLanravanThemes.Themes)
                {
                    if (lcLanravanTheme.IsPublic)
                    {
                        foreach (var lcLanravanThemeItem in lcLanravanTheme.ThemeItems)
                        {
                            if (lcLanravanThemeItem.Type == ELanravanThemeItemType.DbsDataTable && lcLanravanThemeItem.RelDatasourceType > 0)
                            {
                                lcResult.Add(lcLanravanThemeItem);
                            }
                        }
                    }
                }
            }

            return lcResult;
        }

        /// <summary>
        /// The null-conditional makes this return null instead of throwing when no connector is
        /// set.
        /// </summary>
        public StarGenSettings StarGenSettings => WcfConnector?.StarGenSettings;

        #region Drill

        public string DrillDown(StarElement pmStarElement)
        {
            return Sorry;
        }

        public string DrillUp(StarElement pmStarElement)
        {
            return Sorry;
        }

        #endregion

        #region Slicer

        public string MoveSlicerElementToAxisElement(StarElement pmSlicerStarElement,  StarElement pmAxisStarElement)
        {
            return Sorry;
        }

        public string MoveSlicerElementToAxis(StarElement pmSlicerStarElement, StarDim pmAxisStarDim)
        {
            return Sorry;
        }

        #endregion
        #region Meta Info

        /// <summary>
        /// Resolves the dimension from master, view and database ids through the connector, then
        /// loads that dimension's metadata and returns the connector's result.
        /// </summary>
        public async Task<StarDim> AssureMetaData(string pmMasterId, string pmViewId, string pmDatabaseId)
        {
            StarDim lcStarDim = WcfConnector.GetStarDim(pmMasterId, pmViewId, pmDatabaseId);

            return await WcfConnector.AssureMetaData(lcStarDim);
        }

        /// <summary>
        /// Plain storage for the element being dragged; nothing in this class reads it.
        /// </summary>
        public StarElement DragSourceStarElement { get; set; }    

        /// <summary>
        /// Loads metadata for every slicer element, then every row dimension, then every column
        /// dimension of the result, awaiting each call one after another. Any exception is caught
        /// and logged, so callers get a completed task even when loading stopped part way.
        /// </summary>
        public async Task AssureAllMetaData(AllPowerResult pmAllPowerResult)

        {
            try
            {
                DateTime lcStart = DateTime.Now;
                Logger.Log("START AssureAllMetaData DocumentName:'" + pmAllPowerResult.StarDataset.DocumentName + "'");

                // Both axis id lists must be present; if either is null nothing is loaded,
                // including slicers, and the method returns after logging.
                if (pmAllPowerResult?.StarDataset?.ColDimIDs == null || pmAllPowerResult?.StarDataset?.RowDimIDs == null)
                {
                    Logger.LogError("AssureAllMetaData: StarDataset ColDimIDs/RowDimIDs = null DocumentName:'" + pmAllPowerResult.StarDataset.DocumentName + "'");
                    return;
                }

	            Logger.LogDebug("AssureAllMetaData: StarDataset ColDimIDs/RowDimIDs = " + pmAllPowerResult?.StarDataset?.ColDimIDs.FirstOrDefault()?.MasterId + "/" + pmAllPowerResult?.StarDataset?.RowDimIDs.FirstOrDefault()?.MasterId );

                // Slicers are elements, not dimensions, so they take the element overload together
                // with the dataset's database name.
                if (pmAllPowerResult?.StarDataset?.Slicers != null )
                {
                    foreach (StarElement lcSlicerElement in pmAllPowerResult.StarDataset?.Slicers)
                    {
                        await AssureMetaData(lcSlicerElement, pmAllPowerResult.StarDataset.DatabaseName);
                    }
                }
                // Each DimId is resolved with view checking switched on before its metadata is
                // loaded.
                foreach (DimId lcDimId in pmAllPowerResult.StarDataset.RowDimIDs)
                {
                    await AssureMetaData(GetDimFromDimId(lcDimId, true));
                }
                foreach (DimId lcDimId in pmAllPowerResult.StarDataset.ColDimIDs)
                {
                    await AssureMetaData(GetDimFromDimId(lcDimId, true));
                }

                // Elapsed wall-clock time from lcStart, written with the fixed-point format.
                double lcSeconds = (DateTime.Now - lcStart).TotalSeconds;
                Logger.Log("END AssureAllMetaData : " + lcSeconds.ToString("F") + " sec");
            }
            catch (Exception e)
            {
                // Logs the exception instead of rethrowing it.
                Logger.Log(e);
            }
        }

        public async Task<StarElement> AssureMetaData(StarElement pmStarElement, string pmDatabaseName) => await WcfConnector.AssureMetaData(pmStarElement, pmDatabaseName);

        public async Task<StarDim> AssureMetaData(StarDim pmStarDim)
        {
            return await WcfConnector.AssureMetaData(pmStarDim);
        }

        /// <summary>
        /// Loads metadata for every dimension and view of one database; a null or empty caption
        /// means the connector's primary database. Loading goes on after a failure, and the result
        /// is false when at least one load returned null.
        /// </summary>
        public async Task<bool> AssureAllMetaData(string databaseCaptionIn)
        {
            if (string.IsNullOrEmpty(databaseCaptionIn))
            {
                databaseCaptionIn = WcfConnector.PrimaryDatabaseName;
            }
            bool lcResult = true;
            foreach (StarDim lcStarDim in GetAllDimsAndViews(databaseCaptionIn))
            {
                if (await AssureMetaData(lcStarDim) == null)
                {
                    lcResult = false;
                }
            }
            return lcResult;
        }

        public StarDim MetaDataFromCache(StarDim pmStarDim) => WcfConnector.MetaDataFromCache(pmStarDim);

        public StarElement MetaDataFromCache(StarElement pmStarElement, string pmDatabaseName) => WcfConnector.MetaDataFromCache(pmStarElement, pmDatabaseName);

        public StarElement GetStarElement(string pmMemTupelId, string pmViewId, string pmDatabaseName) => WcfConnector.GetStarElement(pmMemTupelId, pmViewId, pmDatabaseName);

        public string GetAlias(string pmMemTupelId, string pmViewId, int pmNumber, string pmDatabaseName) => WcfConnector.GetAlias(pmMemTupelId, pmViewId, pmNumber, pmDatabaseName);

        public string GetKey(string pmMemTupelId, string pmViewId, int pmNumber, string pmDatabaseName) => WcfConnector.GetKey(pmMemTupelId, pmViewId, pmNumber, pmDatabaseName);


        #endregion

        public StarDim GetDimFromDimId(DimId pmDimId, bool pmCheckView)
        {
            return WcfConnector.GetDimFromDimId(pmDimId, pmCheckView);
        }


        /// <summary>
        /// Lookup is done by the cube's own DimByCaption; no server call is made here.
        /// </summary>
        public StarDim GetDimFromCaption(StarCube pmStarCubeIn, string dimCaptionIn)
        {
            return pmStarCubeIn.DimByCaption(dimCaptionIn);
        }
        /// <summary>
        /// Finds a dimension of a database by caption, first in the alias caption list and then by
        /// the collection's caption lookup. Returns null when the database yields no dimensions or
        /// an empty collection.
        /// </summary>
        public StarDim GetDimFromCaption(string databaseCaptionIn, string dimCaptionIn, int aliasNrIn)
        {
            if (string.IsNullOrEmpty(databaseCaptionIn))
            {
                databaseCaptionIn = WcfConnector.PrimaryDatabaseName;
            }
            var lcDims = GetAllDimsAndViews(databaseCaptionIn);
            if (lcDims != null)
            {
                if (lcDims.Count > 0)
                {
                    // aliasNrIn is a zero-based index into Captions, unlike the one-based numbers
                    // in GetElementFromCaptionKeyOrAlias; for example 1 compares Captions[1]. A
                    // negative value skips the alias pass.
                    if (aliasNrIn >= 0 )
                    {
                        // first search on alias
                        foreach (StarDim lcStarDim in lcDims)
                        {
                            // ElementAtOrDefault keeps a dimension with fewer captions than
                            // aliasNrIn + 1 from throwing; such a dimension simply does not match.
                            if (lcStarDim.Captions?.ElementAtOrDefault(aliasNrIn) != null && lcStarDim.Captions[aliasNrIn].Equals(dimCaptionIn))
                            {
                                return lcStarDim;
                            }
                        }
                    }
                    // then the dim may be relational
                    return lcDims.GetDimByCaption(dimCaptionIn);
                }
            }
            // Reached only when the database yields no dimensions or an empty collection.
            return null;
        }

        /// <summary>
        /// Returns the first element whose Caption equals the search text, or null when none does.
        /// When the dimension has no Elements yet, the dimension returned by AssureMetaData is
        /// searched in its place.
        /// </summary>
        public async Task<StarElement> GetElementFromCaption(StarDim pmDim, string pmElementCaption)
        {
            if (pmDim.Elements == null)
            {
                pmDim = await AssureMetaData(pmDim);
            }
            // Linear scan in element order, so among duplicate captions the earlier element wins.
            foreach (StarElement lcStarElement in pmDim.Elements) 
            {
                if (lcStarElement.Caption.Equals(pmElementCaption))
                {
                    return lcStarElement;
                }
            }
            return null;
        }
        /// <summary>
        /// Key search takes precedence over alias search: the alias number is used only when
        /// pmKeyNr is zero or less. Both numbers are one-based, and zero switches that search off.
        /// If the chosen search finds nothing, or neither is switched on, the method falls back to
        /// a plain caption search.
        /// </summary>
        public async Task<StarElement> GetElementFromCaptionKeyOrAlias(StarDim pmDim, string pmSearchItem, int pmKeyNr, int pmAliasNr)
        {
            if (pmDim.Elements == null)
            {
                pmDim = await AssureMetaData(pmDim);
            }

            // first search key then alias then element itself
            if (pmKeyNr > 0)
            {
                // Turns the one-based key number into a list index; for example pmKeyNr 2 compares
                // Keys[1] against the search text.
                pmKeyNr -= 1;
                // search on key
                foreach (StarElement lcStarElement in pmDim.Elements)
                {
                    // Elements with no keys, or with fewer keys than the index needs, are skipped
                    // instead of throwing.
                    if (lcStarElement.Keys != null && lcStarElement.Keys.Any() && lcStarElement.Keys.Count > pmKeyNr)
                    {
                        if (lcStarElement.Keys?[pmKeyNr] != null && lcStarElement.Keys[pmKeyNr].Equals(pmSearchItem))
                        {
                            return lcStarElement;
                        }
                    }
                }
            }
            else if (pmAliasNr > 0)
            {
                // Same one-based to zero-based step for aliases; pmAliasNr 1 compares Captions[0].
                pmAliasNr -= 1;
                // search on alias
                foreach (StarElement lcStarElement in pmDim.Elements)
                {
                    // Skips elements with no captions or too few captions for the requested alias
                    // index.
                    if (lcStarElement.Captions != null && lcStarElement.Captions.Count> pmAliasNr){
                        if (lcStarElement.Captions?[pmAliasNr] != null && lcStarElement.Captions[pmAliasNr].Equals(pmSearchItem))
                    {
                        return lcStarElement;
                    }
                }
            }
        }
            // now we do element search
            return( await GetElementFromCaption(pmDim, pmSearchItem));
        }

        /// <summary>
        /// Returns the zero-based position of the first element whose caption matches, or -1 when
        /// none does. For example, elements A, B, C searched for "C" give 2.
        /// </summary>
        public async Task<int> GetElementIndexFromCaption(StarDim pmDim, string pmElementCaption)
        {
            int index = 0;
            if (pmDim.Elements == null)
            {
                pmDim = await AssureMetaData(pmDim);
            }
            foreach (StarElement lcStarElement in pmDim.Elements) 
            {
                if (lcStarElement.Caption.Equals(pmElementCaption))
                {
                    return index;
                }
                // Counts every element passed over, so the index matches the element's position in
                // Elements.
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Returns the first dimension of the cube whose Type matches, in Dims order. Returns null
        /// for a null cube, null Dims or no match.
        /// </summary>
        public StarDim GetDimFromDimType(StarCube pmStarCube, EStarDimType pmDimType, bool pmCheckView)
        {
            if (pmStarCube?.Dims != null)
            {
                foreach (StarDim lcStarDim in pmStarCube.Dims)
                {
                    if (lcStarDim.Type == pmDimType)
                    {
                        return lcStarDim;
                    }
                }
            }
            return null;
        }
        #region ActualMem

        /// <summary>
        /// Forwards all five identifiers to the connector and returns its element.
        /// </summary>
        public async Task<StarElement> GetActualMem(string pmDbNameIn, string pmCubeIdIn, EStarDimType pmDimTypeIn, string pmDatasetViewIdIn, string pmDatasetViewnodeIdIn)
        {
            return await WcfConnector.GetActualMem(pmDbNameIn, pmCubeIdIn, pmDimTypeIn, pmDatasetViewIdIn, pmDatasetViewnodeIdIn);
        }

        #endregion

        #region Graphics

        public async Task<ExcelBaseObj> GetDocumentAsync(LanravanThemeItem pmLanravanThemeItemIn)
        {
            return await WcfConnector.GetDocumentAsync(pmLanravanThemeItemIn);
        }

        #endregion

        /// <summary>
        /// Builds the request used by GetExclusionElements: the control id goes into ObjectUid and
        /// the subset element list is attached as is.
        /// </summary>
        private static ServerAction CreateGetExclusionElementsServerAction(string pmActiveAllPowerControlID, List<StarSubsetElement> pmSubsetElements)
        {
            var lcUserActionAction = new ServerAction
            {
                ActionType = EActionType.GetExclusionElements,
                ObjectUid = pmActiveAllPowerControlID,
                SubsetElements = pmSubsetElements
            };
            return lcUserActionAction;
        }

        /// <summary>
        /// True only when every link from the object to its StarDataset is non-null and that
        /// dataset is relational; a null anywhere in the chain gives false.
        /// </summary>
        public static bool IsTableRelational(IStarObj starObjIn)
        {
            return (starObjIn?.LanravanObj?.AllPowerData?.StarDataset != null && starObjIn.LanravanObj.AllPowerData.StarDataset.IsRelational);
        }

        /// <summary>
        /// In the case of Mastercurrently, the subset element may refer to an element from the repository cube.
        /// This causes the Function to fail.
        /// With this Function, the element will first be checked and, if necessary, replaced by a suitable local element.
        /// </summary>
        public async Task AssureSubsetElements(AllPowerResult lcAllPowerResult)
        {
            // Row subsets are handled first and checked against the first row dimension; column
            // subsets follow and use the first column dimension.
            for (var index = 0; index < lcAllPowerResult.TempDataSource.RowSubsets.Subsets.Count; index++)
            {
                StarDimSubset lcSubset = lcAllPowerResult.TempDataSource.RowSubsets.Subsets[index];
                await AssureSubsetElement(lcAllPowerResult, lcSubset, false);
            }
            for (var index = 0; index < lcAllPowerResult.TempDataSource.ColSubsets.Subsets.Count; index++)
            {
                StarDimSubset lcSubset = lcAllPowerResult.TempDataSource.ColSubsets.Subsets[index];
                await AssureSubsetElement(lcAllPowerResult, lcSubset, true);
            }
        }

        /// <summary>
        /// Checks each subset element id against the view of the axis's first DimId in the
        /// dataset's database. Any id that does not resolve is overwritten in place with the id of
        /// the first element of that dimension. Null entries are skipped.
        /// </summary>
        private async Task AssureSubsetElement(AllPowerResult lcAllPowerResult, StarDimSubset lcSubset, bool isColIn )
        {
            try
            {
                for (var subsetElementIndex = 0; subsetElementIndex < lcSubset.SubsetElements.Count; subsetElementIndex++)
                {
                    StarSubsetElement subsetElement = lcSubset.SubsetElements[subsetElementIndex];
                    if (subsetElement != null)
                    {
                        // Only index 0 of each axis id list is used, so every subset on an axis is
                        // checked against that one dimension.
                        DimId dimIdForSubset = isColIn
                            ? lcAllPowerResult.StarDataset.ColDimIDs[0]
                            : lcAllPowerResult.StarDataset.RowDimIDs[0];
                        // A null lookup result is what marks the element as foreign to this
                        // database and view.
                        if (GetStarElement(subsetElement.ElementId, dimIdForSubset.ViewId,
                                lcAllPowerResult.StarDataset.DatabaseName) == null)
                        {
                            // element not found, hence from a wrong database and dimension
                            StarDim lcStarDim = GetDimFromDimId(dimIdForSubset, true);
                            await AssureMetaData(lcStarDim);
                            if (lcStarDim.Elements != null) // null can only be if massive error
                            {
                                // take the first element of the dimension
                                subsetElement.ElementId = lcStarDim.Elements[0].ID;
                                Logger.LogDebug(
                                    $"AssureSubsetElements correct element '{subsetElement.ElementId}' for cube '{lcAllPowerResult.StarDataset.CubeName}': ");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the remaining elements of this subset only;
                // AssureSubsetElements still goes on with the next subset.
                Logger.LogError("AssureSubsetElement: Error " + e.Message);
            }
        }

        public StarCubes AllStarCubes => WcfConnector.AllStarCubes;

        /// <summary>
        /// Combines the dataset's database name with the result's CubeID to ask the connector for
        /// the cube.
        /// </summary>
        public StarCube GetStarCube(AllPowerResult pmAllPowerResult)
        {
            return WcfConnector.GetStarCube(pmAllPowerResult.StarDataset.DatabaseName, pmAllPowerResult.CubeID);
        }

        public StarCube GetStarCube(string pmDatabaseCaption, string pmCubeId)
        {
            return(WcfConnector.GetStarCube(pmDatabaseCaption, pmCubeId)); 
        }

        /// <summary>
        /// Looks up the cell's cube by both cube id and database caption in the cube list reached
        /// through the connector's StarHelper. Returns true only when that cube exists and has as
        /// many dimensions as the cell has element ids. For example, a 3-dimension cube with 3
        /// element ids gives true, with 2 gives false, and an unknown cube gives false.
        /// </summary>
        public bool StarDataCellAllDimensionsAreSet(StarDataCell starDataCell)
        {
            StarCube? starCubeActual = WcfConnector.
                StarHelper.
                AllStarCubes.
                Find(c => c.CubeId.ID == starDataCell.CubeId.ID && c.CubeId.DatabaseCaption == starDataCell.CubeId.DatabaseCaption);
            return (starCubeActual != null && starCubeActual.Dims.Count == starDataCell.ElementIds.Count);
        }

    }
}
