/*
 * Loads the elements of dimensions and subsets for presentation items. It looks first in the
 * shared metadata, then in a per-user byte cache keyed by a prefix, the source id and a cache
 * version, and only after that asks the WCF service. It then links each element to its dimension
 * and parent and applies translated captions. CallGetElements waits on a ManagedAutoResetEvent
 * that CallGetSerializedItemsAsync sets before each of its exits, and that method writes freshly
 * loaded elements back to the cache through the main page. The rest of the class wraps single
 * service calls that carry the session infos: server actions serialized with Protobuf, projects,
 * pages, PDF print definitions, imports, themes and theme documents. Themes are kept in
 * rtExtendedUserInfos and reloaded only when none are held or when the caller refuses the held
 * copy.
 */
using log4net;
using Microsoft.VisualStudio.Threading;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using PrinoVia.TalveTroWcf;
using CalvoVia;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.SerialPdf;
using CalvoVia.Themes;
using System;
using System.Linq;
using System.Threading;
using CalvoVia.AllPower;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection.Metadata;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using CalvoVia.Controls;
using System.Resources;
using System.ServiceModel.Channels;

namespace PrinoVia
{
    public partial class WcfConnector : IWcfConnector
    {
        /// <summary>
        /// Calls the get elements.
        /// </summary>
        /// <returns>CalvoVia.MetaInfos.StarDim.</returns>
        /// <param name="starDimIn">Star dim in.</param>
        /// <param name="iteminfos">Iteminfos.</param>
        /// <param name="starMainPage">Star main page.</param>
        /// <param name="noSaveCacheIn">If set to <c>true</c> no save cache in.</param>
        public StarDim CallGetElements(StarDim starDimIn, PresItemInfos iteminfos,
            IStarMainPage starMainPage, bool noSaveCacheIn = false)
        {
            // Without an input dimension there is nothing to fill, so the call ends with null. The
            // id text is built inside a try, so a null iteminfos or DimId at this point is only
            // logged.
            if (starDimIn == null)
            {
                try
                {
                    var dd = iteminfos.DimId.DatabaseId + " " + iteminfos.DimId.MasterId;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                return null;
            }

            // bCache marks that the elements are already in hand and no server call is needed.
            // attributes and attributesD1 later force NeedsKeys and NeedsAttributes onto the item
            // infos when the server is asked.
            bool bCache = false;
            bool attributesD1 = false;
            bool attributes = false;
            // This is checked after starDimIn, so a null iteminfos together with a valid dimension
            // also returns null instead of failing further down.
            if (iteminfos == null)
            {
                return null;
            }

            // ResultingDim starts as the input dimension and is replaced below when the metadata
            // supplies another object; the server path and CheckDim read it afterwards.
            iteminfos.ResultingDim = starDimIn;
            var actualDimension = starDimIn;
            // For subsets, a loaded subset in the shared metadata counts as cached and becomes
            // the resulting dimension, so its elements are returned.
            if (iteminfos.ItemSource == PresItemInfos.EItemSource.SubsetItem)
            {
                // Only the first subset whose MasterId equals SubsetID and that already holds
                // elements is taken. A matching subset without elements leaves bCache false, so it
                // is loaded.
                foreach (var starlightSubset in ExtendedUserInfos.MetaData.Subsets)
                {
                    if (starlightSubset.DimId.MasterId == iteminfos.SubsetID && starlightSubset.Elements != null)
                    {
                        bCache = true;
                        actualDimension = starlightSubset;
                        iteminfos.ResultingDim = actualDimension;
                        break;
                    }
                }
            }
            else if (iteminfos.ItemSource == PresItemInfos.EItemSource.StarDimItem ||
                iteminfos.ItemSource == PresItemInfos.EItemSource.StarDimItemStarLight)
            {
                // The dimension is looked up by id and view in the shared metadata. It counts as
                // cached only when it has elements and keys are not requested, so a request that
                // needs keys goes on to the file cache or the server.
                actualDimension = ExtendedUserInfos.MetaData.Dims.GetDimFromIdAndViewId(iteminfos.DimId);
                if (actualDimension != null && actualDimension.Elements != null && !iteminfos.NeedsKeys)
                {
                    bCache = true;
                }

                attributes = iteminfos.NeedsKeys;
                // An id unknown to the metadata falls back to the caller's dimension, so on this
                // branch actualDimension is not null from here on.
                if (actualDimension == null)
                {
                    actualDimension = starDimIn;
                }

                iteminfos.ResultingDim = actualDimension;
            }

            // The file cache is consulted only when nothing usable was found in memory, the page
            // allows caching and the dimension type is none of the types listed in
            // HasAbstractMember.
            if (!bCache && starMainPage.AllowCache() && !HasAbstractMember(actualDimension))
            {
                var cachedKey = "";
                // structVersion is part of the key, so raising the project's StarLightCacheVersion
                // makes all older entries unreachable. Without a project the version is 0.
                int structVersion = ActualProject?.StarLightCacheVersion ?? 0;

                if (iteminfos.ItemSource == PresItemInfos.EItemSource.SubsetItem)
                {
                    // For example, SubsetID 42 with version 3 gives the prefix followed by
                    // "Subset.42.3".
                    cachedKey = GetElementSPrefix() + "Subset." + iteminfos.SubsetID + "." + structVersion;
                }
                else if (iteminfos.ItemSource == PresItemInfos.EItemSource.StarDimItem ||
                    iteminfos.ItemSource == PresItemInfos.EItemSource.StarDimItemStarLight)
                {
                    // A dimension key adds the master and view ids. MasterId D1, ViewId 2 and
                    // version 3 give the prefix followed by "Dim.D1.view2.3". Any other item
                    // source leaves the key empty and skips the cache.
                    cachedKey = GetElementSPrefix() + "Dim." + iteminfos.DimId.MasterId + ".view" +
                        iteminfos.DimId.ViewId + "." + structVersion;
                }

                // starDimIn is already known to be non-null here, so the empty-key test is what
                // skips the other item sources.
                if (starDimIn != null && !string.IsNullOrEmpty(cachedKey))
                {
                    try
                    {
                        // Cache entries live in one settings file per user and primary database,
                        // under the user settings path; the key selects the entry within it.
                        var fileName = string.Format("{0}\\{1}\\{2}",StarSettings.GetUserSettingsPath(), PrimaryDatabaseName, UserAsFilename);
                        byte[] cachedElements = StarSettings.Read(fileName, cachedKey);

                        if (cachedElements != null && cachedElements.Length > 0)
                        {
                            StorageDim stdim = GetDimFromBytes(cachedElements, true);

                            bool bValid = stdim != null;
                            // For dimensions that support views, an entry stored for the same
                            // master id is rejected when its view id is missing or differs. This
                            // keeps an entry saved for another view from being used for this one.
                            if (starDimIn.SupportsViews && (stdim != null && stdim.Elements != null && stdim.DimID.Equals(actualDimension.DimId.MasterId)))
                            {
                                if (string.IsNullOrEmpty(stdim.ViewId) || !stdim.ViewId.Equals(actualDimension.DimId.ViewId))
                                {
                                    bValid = false;
                                }
                            }

                            // A readable entry sets both request flags, so if it is rejected later
                            // the server call asks for keys and attributes. The entry itself is
                            // accepted only if it was stored with both.
                            if (bValid)
                            {
                                attributes = true;
                                attributesD1 = true;
                                if (!(stdim.NeedsKeys && stdim.NeedsAttributes))
                                {
                                    bValid = false;
                                }
                            }

                            // The stored stamp must be non-empty and equal to the input
                            // dimension's stamp; a different stamp means the elements are
                            // reloaded. Matching elements and the stamp are copied onto
                            // actualDimension, which is marked isCached.
                            if (bValid && !string.IsNullOrEmpty(stdim.Stamp) && stdim.Stamp == starDimIn.Stamp)
                            {
                                bCache = true;
                                actualDimension.isCached = true;
                                actualDimension.Elements = stdim.Elements;
                                actualDimension.Stamp = stdim.Stamp;
                            }
                            else
                            {
                                // A rejected entry is logged with both stamps so they can be
                                // compared. An entry that could not be turned back into a
                                // dimension is not logged.
                                if (stdim != null)
                                {
                                    Logger.Log("Cacheditems failed for dimension: " + starDimIn.Caption + " " + stdim.Stamp + " " + starDimIn.Stamp);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors while reading the cache are logged and lead on to the server
                        // load, because bCache stays false.
                        Logger.Log("Exception CallGetElements " + ex);
                    }
                }
            }

            // Cached elements only need linking. Otherwise the server load runs, and
            // CallGetSerializedItemsAsync sets the event before it returns.
            if (bCache)
            {
                CheckDim(actualDimension);
            }
            else
            {
                ManagedAutoResetEvent ar = new ManagedAutoResetEvent(false);
                // The flags raised by a rejected cache entry are carried into the item infos
                // before the server request is made.
                if (attributes)
                {
                    iteminfos.NeedsKeys = true;
                }

                if (attributesD1)
                {
                    iteminfos.NeedsAttributes = true;
                }

                // The server load writes the elements into this same actualDimension object for
                // both dimension and subset sources, so the object returned below is the one that
                // gets filled.
                CallGetSerializedItemsAsync(ar, actualDimension, iteminfos, starMainPage);
                ar.WaitOne();
            }

            // After a failed or refused server load, the returned dimension keeps whatever
            // elements it held before.
            return actualDimension;
        }
        /// <summary>
        /// True for the item, string, Starlight subset, Starlight and partial-load dimension types.
        /// Both the cache read and the cache write skip dimensions of these types. A null dimension
        /// gives false.
        /// </summary>
        public static bool HasAbstractMember(StarDim resultDimIn)
        {
            return resultDimIn != null &&
                   (resultDimIn.Type == EStarDimType.dtItems || resultDimIn.Type == EStarDimType.dtStrings ||
                    resultDimIn.Type == EStarDimType.dtStarlightSubset || resultDimIn.Type == EStarDimType.dtStarlight ||
                    resultDimIn.Type == EStarDimType.dtPartialLoad);
        }
        /// <summary>
        /// Joins the cached-elements version and the settings name with an underscore and replaces
        /// &amp;, +, ;, ?, ! and backslash with underscores, so none of these characters reaches a
        /// cache key. For example, version 5 and the name a+b give 5_a_b.
        /// </summary>
        private string GetElementSPrefix()
        {
            string key = (ServerVersion.CachedElementsVersion + "_" + StarSettings.Name).Replace("&", "_").Replace("+", "_").Replace(";", "_")
                .Replace("?", "_").Replace("!", "_").Replace("\\", "_");
            return key;
        }

        /// <summary>
        /// Checks the dim.
        /// </summary>
        /// <param name="stardim">The stardim.</param>
        private void CheckDim(StarDim stardim)
        {
            // A dimension without a master id takes it from the text before the first dot of its
            // first element's ID, so "D7.100" gives D7. An ID without a dot leaves the master id
            // empty.
            if (stardim != null && stardim.Elements != null && String.IsNullOrEmpty(stardim.DimId.MasterId) && stardim.Elements.Count > 0)
            {
                var keys = stardim.Elements[0].ID.Split('.');
                if (keys.Length > 1)
                {
                    stardim.DimId.MasterId = keys[0];
                }
            }

            // index records each element's position in list order, and lastParentid and lastParent
            // remember the most recent parent lookup.
            int index = 0;
            string lastParentid = "";
            StarElement lastParent = null;
            if (stardim.Elements == null)
            {
                return;
            }

            StarDims dims = ExtendedUserInfos.MetaData.Dims;
            // Each element gets its list position and a back reference to the dimension it belongs
            // to.
            foreach (StarElement starElementToAdd in stardim.Elements)
            {
                starElementToAdd.ElementTempIndex = index;
                starElementToAdd.Dim = stardim;
                if (starElementToAdd.ParentID != null)
                {
                    // Consecutive siblings reuse the previous parent, so a run of children with
                    // the same ParentID costs a single GetElementByID lookup. When children are
                    // not adjacent, the lookup is simply repeated.
                    if (starElementToAdd.ParentID == lastParentid)
                    {
                        starElementToAdd.Parent = lastParent;
                    }
                    else
                    {
                        // The parent is searched in the shared metadata dimensions for this
                        // dimension. The result is remembered for the next element even when it is
                        // null.
                        starElementToAdd.Parent = dims.GetElementByID(stardim, starElementToAdd.ParentID);
                        lastParent = starElementToAdd.Parent;
                        lastParentid = starElementToAdd.ParentID;
                    }
                }

                
                // Captions are replaced only for a language index above zero; index 0 keeps the
                // captions as loaded.
                if (ProjectGloableSettings.LanguageIndex> 0)
                {
                    starElementToAdd.Caption = GetMenCaption(starElementToAdd);
                }

                index++;
            }
        }

        /// <summary>
        /// Picks the entry at the current language index from Captions when that index is in range
        /// and the entry is not empty, and otherwise keeps Caption. For example, index 2 with
        /// Captions [a, b, ""] keeps Caption.
        /// </summary>
        private string GetMenCaption(StarElement elemnt)
        {
            string caption = elemnt.Caption;
            if (ProjectGloableSettings.LanguageIndex > 0)
            {
                if (elemnt.Captions != null && ProjectGloableSettings.LanguageIndex < elemnt.Captions.Count)
                {
                    var capt = elemnt.Captions[ProjectGloableSettings.LanguageIndex];
                    if (!String.IsNullOrEmpty(capt))
                    {
                        caption = capt;
                    }
                }
            }

            return caption;
        }
        /// <summary>
        /// Runs synchronously on the calling thread: it blocks on the service task, fills the
        /// dimension, saves the answer to the cache and sets ar before returning, whether the
        /// server refuses, the call fails or the load succeeds.
        /// </summary>
        public void CallGetSerializedItemsAsync(ManagedAutoResetEvent ar, StarDim starDimIn, PresItemInfos iteminfos,
            IStarMainPage starMainPage)
        {
            if (starDimIn != null)
            {
                LogStarFunktion("CallGetSerializedItemsAsync Dimension=" + starDimIn.Caption, true);
            }
            else
            {
                LogStarFunktion("CallGetSerializedItemsAsync", true);
            }

            try
            {
                // The request always asks for keys and attributes, whatever the incoming item
                // infos say. This matches the read check in CallGetElements, which accepts only
                // entries stored with both.
                PresItemInfos2 presItemInfos2 = new PresItemInfos2
                {
                    DimId = iteminfos.DimId, ItemSource = iteminfos.ItemSource, SubsetID = iteminfos.SubsetID,
                    LoadKey1 = iteminfos.LoadKey1,
                    NeedsKeys = true, NeedsAttributes = true,
                    IsAdhoc = WcfStaticInstances.IsAdhoc,
                };


                ServerData serverData = null;
                try
                {
                    // Task.Run followed by .Result blocks the caller until the service answers. A
                    // service exception is logged by its message only and leaves serverData null,
                    // which skips all processing but still sets ar.
                    serverData =
                    Task.Run(async () => { 
                        return await rtTalveTroWcfServiceClient.GetSerializedItemsAsync(rtSessionInfos, presItemInfos2);}).Result;
                }
                catch(Exception ex)
                {
                    Logger.Log(ex.Message);
                }
                if (serverData != null)
                {
                    // A result other than isOk ends the call without touching the dimension.
                    if (serverData.ServerResult != EServerResult.isOk)
                    {
                        ar.Set();
                        return;
                    }

                    byte[] bData = serverData.Data;
                    // Nothing is filled or stored when the answer carries no data.
                    if (bData != null && starDimIn != null)
                    {
                        StorageDim stdim = GetDimFromBytes(bData, true);
                        // Dimension sources also copy the requested DimId onto the dimension.
                        if (iteminfos.ItemSource == PresItemInfos.EItemSource.StarDimItemStarLight ||
                            iteminfos.ItemSource == PresItemInfos.EItemSource.StarDimItem)
                        {
                            starDimIn.Elements = stdim.Elements;
                            starDimIn.DimId = iteminfos.DimId;
                            iteminfos.ResultingDim = starDimIn;
                        }
                        else
                        {
                            if (starDimIn == null)
                            {
                                starDimIn = new StarDim();
                                starDimIn.DimId.MasterId = stdim.DimID;
                                starDimIn.DimId.ViewId = stdim.ViewId;
                            }

                            starDimIn.Elements = stdim.Elements;
                            iteminfos.Stamp = stdim.Stamp;
                            iteminfos.ResultingDim = starDimIn;
                        }

                        // The stamp in the item infos comes from the answer for every source.
                        iteminfos.Stamp = stdim.Stamp;
                        // The answer is written to the cache only for pages that allow caching and
                        // for types not listed in HasAbstractMember. The key has the same form as
                        // in the read in CallGetElements, but here the version comes from the main
                        // page's project rather than from ActualProject.
                        if (starMainPage.AllowCache() && !HasAbstractMember(starDimIn))
                        {
                            string cachedKey;
                            int structVersion = starMainPage.PresProject?.StarLightCacheVersion ?? 0;

                            if (iteminfos.ItemSource == PresItemInfos.EItemSource.SubsetItem)
                            {
                                cachedKey = GetElementSPrefix() + "Subset." + iteminfos.SubsetID + "." + structVersion;
                            }
                            else
                            {
                                cachedKey = GetElementSPrefix() + "Dim." + iteminfos.DimId.MasterId + ".view" + iteminfos.DimId.ViewId + "." +
                                            structVersion;
                            }

                            try
                            {
                                // The entry is stamped with the dimension's current stamp, which a
                                // later cache read compares with the stamp of the input dimension.
                                stdim.Stamp = starDimIn.Stamp;
                                byte[] data = CompressDim(stdim);

                                // Saving is left to the main page. Failures to compress or save
                                // are logged and do not stop the load.
                                starMainPage.SaveElements(cachedKey, data, iteminfos, starDimIn);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(ex.Message);
                            }
                        }
                    }

                    // Linking runs on ResultingDim, which is the dimension just filled when data
                    // arrived.
                    CheckDim(iteminfos.ResultingDim);
                }
            }
            catch (Exception ex)
            {
                // Any other failure is logged and recorded as the error string. ar is still set
                // below, so the waiting caller goes on.
                LogAndSetErrorString("CallGetSerializedItemsAsync", ex);
            }

            LogStarFunktion("CallGetSerializedItemsAsync", false);
            ar.Set();
        }

        /// <summary>
        /// Passes the database name, its integer type and the cube id to the service. An exception
        /// is logged and gives null.
        /// </summary>
        public async Task<ServerData> GetImportDefs(string dbName, int dbIntType, string cubeId)
        {
            try
            {
                return await rtTalveTroWcfServiceClient.GetImportDefsAsync(rtSessionInfos, dbName, dbIntType, cubeId);
            }
            catch (Exception e)
            {
                LogAndSetErrorString("GetImportDefs", e);
            }

            return null;
        }
        /// <summary>
        /// Forwards the function and its raw parameter bytes unchanged. An exception is logged and
        /// gives null.
        /// </summary>
        public async Task<ServerData> CallStarlightFunction(EStarlightFunction function, byte[] parameters)
        {
            try
            {
                return await rtTalveTroWcfServiceClient.StarlightFunctionAsync(rtSessionInfos, function, parameters);
            }
            catch (Exception e)
            {
                LogAndSetErrorString("CallStarlightFunction", e);
            }

            return null;
        }

        /// <summary>
        /// Serializes the whole list with Protobuf into one byte array and sends it as a single
        /// request. Errors are logged under the CallStarlightFunction label and give null.
        /// </summary>
        public async Task<ServerData> CallExecuteServerActionsAsync(List<ServerAction> serveractions)
        {
            try
            {
                byte[] data = CompressAndSerializer.Serialize(serveractions, CompressAndSerializer.ESerializerType.Protobuf);
                return await rtTalveTroWcfServiceClient.ExecuteServerActionsAsync(rtSessionInfos, data);
            }
            catch (Exception e)
            {
                LogAndSetErrorString("CallStarlightFunction", e);
            }

            return null;
        }
        /// <summary>
        /// The single-action form of the batch call: the service receives one serialized
        /// ServerAction instead of a list.
        /// </summary>
        public async Task<ServerData> CallExecuteServerActionAsync(ServerAction serveraction)
        {
            try
            {
                byte[] data = CompressAndSerializer.Serialize(serveraction, CompressAndSerializer.ESerializerType.Protobuf);
                return await rtTalveTroWcfServiceClient.ExecuteServerActionAsync(rtSessionInfos, data);
            }
            catch (Exception e)
            {
                LogAndSetErrorString("CallStarlightFunction", e);
            }

            return null;
        }

        /// <summary>
        /// Sends the results as one export action in the given theme and returns the server's export text; cancellation
        /// throws, other errors are logged and give an empty string.
        /// </summary>
        public async Task<string> GetDashboardExportByAllPowerResultList(List<AllPowerResult> pmAllPowerResultList, CancellationToken token, ELanravanThemeItemType pmType)
        {
            // Each result becomes one Recalc entry carrying its temporary data source and control
            // id, in list order. A null list throws here, before any call is made.
            var lcServerAction = new ServerAction
            {
                ActionType = EActionType.Export,
                ResType = pmType,
                SaveList = pmAllPowerResultList.Select(r => new RecalcStarAllPower { RecalcType = RecalcStarAllPower.ERecalcStarAllPower.Recalc, DataSource = r.TempDataSource, ObjectUid = r.ActiveAllPowerControlID }).ToList()
            };
            // Cancellation is checked before sending. WithCancellation ends the wait with
            // OperationCanceledException once the token fires, but it does not stop the service
            // request itself.
            token.ThrowIfCancellationRequested();
            var lcServerData = await CallExecuteServerActionAsync(lcServerAction).WithCancellation(token);
            // Null from a failed call, or a null StringResult, becomes an empty string.
            return lcServerData?.StringResult ?? "";
        }

        /// <summary>
        /// The blocking form of the batch call: .Result waits for the service task on the calling
        /// thread. Failures arrive wrapped in AggregateException, are logged and give null.
        /// </summary>
        public ServerData CallExecuteServerActionsSync(List<ServerAction> serveractions)
        {
            try
            {
                byte[] data = CompressAndSerializer.Serialize(serveractions, CompressAndSerializer.ESerializerType.Protobuf);
                return rtTalveTroWcfServiceClient.ExecuteServerActionsAsync(rtSessionInfos, data).Result;
            }
            catch (Exception e)
            {
                LogAndSetErrorString("CallStarlightFunction", e);
            }

            return null;
        }

        /// <summary>
        /// Sends the same request as CallExecuteServerActionsAsync, with the same Protobuf
        /// serialization and the same handling of errors.
        /// </summary>
        public async Task<ServerData> CallExecuteServerActions(List<ServerAction> serveractions)
        {
            try
            {
                byte[] data = CompressAndSerializer.Serialize(serveractions, CompressAndSerializer.ESerializerType.Protobuf);
                return await rtTalveTroWcfServiceClient.ExecuteServerActionsAsync(rtSessionInfos, data);
            }
            catch (Exception e)
            {
                LogAndSetErrorString("CallStarlightFunction", e);
            }

            return null;
        }

        /// <summary>
        /// Sends bytes the caller has already serialized, unchanged. Null on failure.
        /// </summary>
        public async Task<ServerData> CallSaveStarLight(byte[] parameters)
        {
            try
            {
                return await rtTalveTroWcfServiceClient.SaveStarLightAsync(rtSessionInfos, parameters);
            }
            catch (Exception e)
            {
                LogAndSetErrorString("CallSaveStarLight", e);
            }

            return null;
        }

        /// <summary>
        /// Passes the command and both byte arrays unchanged to the generic server command call.
        /// </summary>
        public async Task<ServerData> CallServerCommand(
            CalvoVia.Project.WcfServerommands.EServerComand command, byte[] infos,byte[] data
             )
        {
            try
            {
                return await rtTalveTroWcfServiceClient.WcfservercommandAsync(rtSessionInfos, command, infos,data);
            }
            catch (Exception e)
            {
                LogAndSetErrorString("CallServerCommand", e);
            }

            return null;
        }

        /// <summary>
        /// Gets the name of the pres projects.
        /// </summary>
        /// <value>The name of the pres projects.</value>
        public List<PresProject> PresProjects => rtPresProjects;

        /// <summary>
        /// Gets or sets the actual project.
        /// </summary>
        /// <value>The actual project.</value>
        public PresProject ActualProject
        {
            get => actualProject;
            set => actualProject = value;
        }

        /// <summary>
        /// Gets all pres projects.
        /// </summary>
        /// <returns>List&lt;PresProject&gt;.</returns>
        public async Task<List<PresProject>> GetAllProjects()
        {
            try
            {
                // A successful answer replaces rtPresProjects, which PresProjects exposes. An
                // answer without data returns null and keeps the previous list.
                ServerData serverData = await rtTalveTroWcfServiceClient.GetAllProjectsAsync(rtSessionInfos);

                // A null serverData throws here and is handled below, which also gives null.
                if (serverData.Data != null)
                {
                    rtPresProjects = CompressAndSerializer.Deserialize<List<PresProject>>(serverData.Data, out _, CompressAndSerializer.ESerializerType.DataContractSerializer) as List<PresProject>;
                    return rtPresProjects;
                }

                return null;
            }
            catch (Exception ex)
            {
                // A CommunicationException, which WCF raises when the service cannot be reached,
                // is logged with a short message. Any other exception is logged in full.
                if (ex is CommunicationException)
                {
                    Logger.LogError("Failed to retrieve projects (Starlight server offline)  ");
                }
                else
                {
                    Logger.Log(ex);
                }

                return null;
            }
        }
        /// <summary>
        /// Calls the pres page serialized.
        /// </summary>
        /// <returns>byte[].</returns>
        /// <param name="pmProjectNameIn">Pm project name in.</param>
        /// <param name="pmPageNameIn">Pm page name in.</param>
        public async Task<ServerData> GetPresentationPage(string pmProjectNameIn, string pmPageNameIn)
        {
            try
            {
                // The service takes the page name before the project name, the reverse of this
                // method's parameters.
                return await rtTalveTroWcfServiceClient.GetSerializedPresPage2Async(rtSessionInfos, pmPageNameIn, pmProjectNameIn);
            }
            catch (Exception ex)
            {
                if (ex is CommunicationException)
                {
                    Logger.LogError("Failed to retrieve project (Starlight server offline)  ");
                }
                else
                {
                    Logger.Log(ex);
                }

                return null;
            }
        }
        /// <summary>
        /// Calls the serialized pres project asynchronous2.
        /// </summary>
        /// <returns>byte[].</returns>
        /// <param name="pmProjectNameIn">Pm project name in.</param>
        public async Task<ServerData> CallSerializedPresProjectAsync2(string pmProjectNameIn)
        {
            try
            {
                return await rtTalveTroWcfServiceClient.GetSerializedPresProject2Async(rtSessionInfos, pmProjectNameIn);
            }
            catch (Exception ex)
            {
                if (ex is CommunicationException)
                {
                    Logger.LogError("Failed to retrieve project (Starlight server offline)  ");
                }
                else
                {
                    Logger.Log(ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the pdf serial definitions asynchronous.
        /// </summary>
        /// <returns>List&lt;CalvoVia.SerialPdf.StarPresentationPagePrintDefs&gt;.</returns>
        public async Task<List<StarPresentationPagePrintDefs>> GetPdfSerialDefinitionsAsync()
        {
            try
            {
                // The PDF definitions request carries login data of its own. The stored name and
                // password are encrypted with Encpw and Encsalt, then sent with on-demand loading,
                // the Publisher client kind and rtUid.
                LoginInfos infos = new LoginInfos(rtName, rtPwd, false);


                infos.Name = Encryption.EncryptString(infos.Name, Encpw, Encsalt);
                infos.Password = Encryption.EncryptString(infos.Password, Encpw, Encsalt);

                infos.AllowLoadOnDemand = true;
                infos.TalveTroClient = ETalveTroClient.Publisher;
                infos.SyreVoUid = rtUid;
                // The login infos go out DataContract-serialized, and the reply is read back with
                // the same serializer.
                byte[] dataIn = CompressAndSerializer.Serialize(infos, CompressAndSerializer.ESerializerType.DataContractSerializer);

                ServerData serverData = await rtTalveTroWcfServiceClient.GetPdfSerialDefinitionsAsync(rtSessionInfos, dataIn);

                if (serverData.Data != null)
                {
                    int streamLen;

                    return CompressAndSerializer.Deserialize<List<StarPresentationPagePrintDefs>>(serverData.Data, out streamLen,
                        CompressAndSerializer.ESerializerType.DataContractSerializer) as List<StarPresentationPagePrintDefs>;
                }

                return null;
            }

            catch (Exception ex)
            {
                if (ex is CommunicationException)
                {
                    Logger.LogError("Failed to retrieve print page definitions (Starlight server offline)  ");
                }
                else
                {
                    Logger.Log(ex);
                }

                return null;
            }
        }
        /// <summary>
        /// Sets the pdf serial definitions asynchronous.
        /// </summary>
        /// <returns>The pdf serial definitions asynchronous.</returns>
        /// <param name="list">List.</param>
        public async Task SetPdfSerialDefinitionsAsync(List<StarPresentationPagePrintDefs> list)
        {
            // The awaited call sets ar before it completes, so the WaitOne that follows returns at
            // once.
            ManagedAutoResetEvent ar = new ManagedAutoResetEvent(false);
            await CallSetPdfSerialDefinitionsAsync(list, ar);
            ar.WaitOne();
        }

        /// <summary>
        /// Calls the set pdf serial definitions asynchronous.
        /// </summary>
        /// <returns>The set pdf serial definitions asynchronous.</returns>
        /// <param name="list">List.</param>
        /// <param name="ar">Ar.</param>
        private async Task CallSetPdfSerialDefinitionsAsync(List<StarPresentationPagePrintDefs> list,
            ManagedAutoResetEvent ar)
        {
            // Failures are logged and ar is set in either case, so the waiting caller goes on.
            try
            {
                byte[] dataIn = CompressAndSerializer.Serialize(list, CompressAndSerializer.ESerializerType.DataContractSerializer);


                await rtTalveTroWcfServiceClient.SetPdfSerialDefinitionsAsync(rtSessionInfos, dataIn);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }

            ar.Set();
        }
        /// <summary>
        /// Calls the get pdf subset elements.
        /// </summary>
        /// <returns>CalvoVia.MetaInfos.StarSubset.</returns>
        /// <param name="starDimIn">Star dim in.</param>
        /// <param name="itemInfos">Item infos.</param>
        public StarSubset CallGetPdfSubsetElements(StarDim starDimIn, PresItemInfos itemInfos)
        {
     
            // A new, empty subset is placed in ResultingDim, so a failed or refused load returns
            // that empty subset instead of the input dimension.
            var dim = new StarSubset();
            if (starDimIn == null)
            {
                string dd = "";
                try
                {
                    dd = itemInfos.DimId.DatabaseId + " " + itemInfos.DimId.MasterId;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }

                Logger.Log("Dimension ist Null. Möglicherweise hat der im Starlight-Manager eingetragene Admin nicht Rechte für alle Datenbanken/Würfel,Dimensionen und Elemente ! " + dd);
                return null;
            }

            itemInfos.ResultingDim = dim;
            var ar = new ManagedAutoResetEvent(false);
            // The loader is async void and cannot be awaited. WaitOne blocks this thread until the
            // loader sets ar after its service call.
            CallGetSerializedPdfSubsetItemsAsync(ar, dim, itemInfos);
            ar.WaitOne();
            // The cast gives null if the loader stored something that is not a StarSubset,
            // including a null deserialization result.
            return itemInfos.ResultingDim as StarSubset;
        }
        /// <summary>
        /// Calls the get serialized pdf subset items asynchronous.
        /// </summary>
        /// <param name="ar">Ar.</param>
        /// <param name="starSubsetIn">Star subset in.</param>
        /// <param name="itemInfos">Item infos.</param>
        public async void CallGetSerializedPdfSubsetItemsAsync(ManagedAutoResetEvent ar, StarSubset starSubsetIn, PresItemInfos itemInfos, [CallerMemberName] string sFunctionsName = "")
        {
            try
            {
                PresItemInfos2 pm = new PresItemInfos2
                {
                    DimId = itemInfos.DimId, ItemSource = itemInfos.ItemSource,
                    SubsetID = itemInfos.SubsetID, LoadKey1 = itemInfos.LoadKey1,
                    NeedsKeys = itemInfos.NeedsKeys,
                    NeedsAttributes = itemInfos.NeedsAttributes,
                    IsAdhoc = WcfStaticInstances.IsAdhoc
                };
                ServerData t = await rtTalveTroWcfServiceClient.GetSerializedItemsAsync(rtSessionInfos, pm);

                if (t != null)
                {
                    // A refused request sets ar and leaves ResultingDim at the empty subset.
                    if (t.ServerResult != EServerResult.isOk)
                    {
                        ar.Set();
                        return;
                    }

                    byte[] bData = t.Data;
                    // An answer without data leaves ResultingDim unchanged.
                    if (bData != null)
                    {
                        int streamLen;
                        var starSubsetOut = CompressAndSerializer.Deserialize<StarSubset>(bData, out streamLen,
                            CompressAndSerializer.ESerializerType.DataContractSerializer) as StarSubset;

                        itemInfos.ResultingDim = starSubsetOut;
                    }


                }
            }
            catch (Exception ex)
            {
                // Logged, not rethrown, so that the waiting CallGetPdfSubsetElements goes on.
                LogAndSetErrorString("CallGetSerializedPdfSubsetItemsAsync", ex);
            }

            ar.Set();
        }

        /// <summary>
        /// Calls the do import.
        /// </summary>
        /// <returns>The do import.</returns>
        /// <param name="importName">Import name.</param>
        /// <param name="dbName">db Id.</param>
        /// <param name="dbIntType">Db int type.</param>
        /// <param name="cubeId">Cube Id.</param>
        /// <param name="withdatafile">If set to <c>true</c> withdatafile.</param>
        /// <param name="datafilebuffer">Datafilebuffer.</param>
        public async Task<ServerData> CallDoImport(string importName, string dbName, int dbIntType, string cubeId,
            bool withdatafile, byte[] datafilebuffer)
        {
            // Runs the same import without a wait handle, so nothing is signalled.
            return await ImportDllDataAsync(null, importName, dbName, dbIntType, cubeId, withdatafile, datafilebuffer);
        }

        /// <summary>
        /// ar may be null. When it is given, finally sets it after the call, whether the call
        /// returned, failed or threw. Any exception is caught, and the method then returns null.
        /// </summary>
        public async Task<ServerData> ImportDllDataAsync(ManagedAutoResetEvent ar, string importName, string dbName, int dbIntType, string cubeId,
            bool withdatafile, byte[] datafilebuffer)
        {
            try
            {

                return await  rtTalveTroWcfServiceClient.DoImportAsync(rtSessionInfos,importName, dbName, dbIntType,cubeId, withdatafile, datafilebuffer);

            }
            catch
            {
            }
            finally
            {
                if (ar != null)
                {
                    ar.Set();
                }
            }

            return null;
        }
     
        /// <summary>
        /// Clears all themes.
        /// </summary>
        public void ClearAllThemes()
        {
               // Dropping the held themes makes the next GetAllThemesAsync call reload them from
               // the service, even when pmUseCache is true.
               rtExtendedUserInfos.Themes = null;
        }

        /// <summary>
        /// Gets all themes asynchronous.
        /// </summary>
        /// <returns>The all themes asynchronous.</returns>
        /// <param name="pmUseCache">Pm use cache.</param>
        public async Task<LanravanThemes> GetAllThemesAsync(bool pmUseCache)
        {
            try
            {
                // Themes are loaded when none are held or when the caller asks to bypass the held
                // copy. Only the item types from GetThemeItemTypes are requested.
                if (rtExtendedUserInfos.Themes == null || !pmUseCache)
                {
                    LogTraffic("Awaiting GetThemes...", false);
                    // The elapsed time is measured with DateTime.Now and logged in seconds.
                    DateTime start = DateTime.Now;
                    var sd = await  rtTalveTroWcfServiceClient.GetSerializedThemesSomeTypesAsync(rtSessionInfos, true,GetThemeItemTypes());
                    TimeSpan duration = DateTime.Now - start;
                    LogTraffic($"GetThemes finished after {duration.TotalSeconds:F} sec", true);

                    // An answer without data keeps the previous themes, which may be null. Errors
                    // are logged, and the held value, possibly null, is returned.
                    if (sd.Data != null)
                    {
                        int streamLen;
                        rtExtendedUserInfos.Themes = CompressAndSerializer.Deserialize<LanravanThemes>(sd.Data, out streamLen,
                            CompressAndSerializer.ESerializerType.DataContractSerializer) as LanravanThemes;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return rtExtendedUserInfos.Themes;
        }

        /// <summary>
        /// Calls the get lanravan theme item.
        /// </summary>
        /// <returns>The get lanravan theme item.</returns>
        /// <param name="resourceId">Resource identifier.</param>
        public async Task<LanravanThemeItem> CallGetLanravanThemeItem(string resourceId)
        {
            try
            {
                // Uses the held themes when present. Returns the first item, across all themes in
                // order, whose ResourceID equals resourceId, or null. A null themes result throws
                // inside the try and also ends in null.
                LanravanThemes lanravanThemes = await GetAllThemesAsync(true);
                foreach (LanravanTheme lanravanTheme in lanravanThemes.Themes)
                {
                    foreach (LanravanThemeItem lanravanThemeItem in lanravanTheme.ThemeItems)
                    {
                        if (lanravanThemeItem.ResourceID == resourceId)
                        {
                            return lanravanThemeItem;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Gets the document asynchronous.
        /// </summary>
        /// <returns>The document asynchronous.</returns>
        /// <param name="pmLanravanThemeItemIn">Pm lanravan theme item in.</param>
        public async Task<ExcelBaseObj> GetDocumentAsync(LanravanThemeItem pmLanravanThemeItemIn)
        {
            try
            {
                // The request runs whenever a theme item is given.
                if (rtExtendedUserInfos.Themes == null || pmLanravanThemeItemIn !=null)
                {
                    LogTraffic($"Awaiting GetDocumentAsync '{pmLanravanThemeItemIn.ResourceID}'...", false);
                    DateTime start = DateTime.Now;
                    var sd = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, true,pmLanravanThemeItemIn.ResourceID,pmLanravanThemeItemIn.Type);
                    TimeSpan duration = DateTime.Now - start;
                    LogTraffic($"GetDocumentAsync finished after {duration.TotalSeconds:F} sec", true);

                    if (sd.Data != null)
                    {
                        // The data is wrapped with the item's file name, resource id and
                        // description. The four numeric arguments are zero, and the bytes go into
                        // RawBytes.
                        return new ExcelBaseObj(pmLanravanThemeItemIn.FileName,pmLanravanThemeItemIn.ResourceID, pmLanravanThemeItemIn.Description, 0, 0, 0, 0) { RawBytes = sd.Data };
                    }
      
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the raw service answer for the document instead of wrapping it the way
        /// GetDocumentAsync does. Null on failure.
        /// </summary>
        public async Task<ServerData> GetThemItemDocumentDataAsync(IWcfServerFunctions wcfServerFunktions,LanravanTheme lanravanTheme,string ResourceId,ELanravanThemeItemType resourceType)

        {
            try
            {
                // The wcfServerFunktions and lanravanTheme arguments are not used by this call.
                return await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, true, ResourceId, resourceType);
                   
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Gives public access to the same item type list that GetAllThemesAsync sends with its
        /// request.
        /// </summary>
        public List<ELanravanThemeItemType> GetThemeTypes()
        {
            return GetThemeItemTypes();
        }

    }
}
