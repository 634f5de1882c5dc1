/*
 * Forwards document, data-write and repository-file requests to the WCF service client with the
 * shared session infos, logs each call, and mostly turns exceptions into null, None or empty
 * results instead of throwing. It also loads the user's extended infos and links their databases,
 * cubes, dims and views into one object graph. It then asks for element lists for selected dims.
 * The permission checks read the cached extended infos, or fetch them when none are cached. The
 * server helper calls send a JSON-serialized string array to StarlightFunctionAsync and read a
 * string array back. EvaluateMetaCache reads rtExtendedUserInfos.MetaData directly, so it relies
 * on EvaluateExtendedUserInfos having stored metadata first.
 */
using GalmeVo.WPF.Localization;
using Localization = GalmeVo.WPF.Localization.Localization;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using PrinoVia.TalveTroWcf;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Controls;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic; 
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;


namespace PrinoVia;

public partial class WcfConnector : IWcfConnector
{
    /// <summary>
    /// Copies the tacho definition, cube id and block settings from the result into the tacho and
    /// lanravan objects. Only when the control is an ITachoViewControl does it also hand over the
    /// dataset and queue the lanravan object for a rebuild.
    /// </summary>
    private void OpenAllPowerObjectTacho(IStarObj starObjIn, ITachoObj taobj, AllPowerResult result, IStarLightLanravanObj starLightLanravanObj, IStarMainPage starMainPage)
    {
        taobj.TachoBaseObj.TachoDef = result.TachoDef;
        taobj.DataSource.CubeId = result.CubeID;
        starLightLanravanObj.BlockElementSettings = result.BlockElementSettings;
        if (starObjIn.GetSilverlightControlOriginalFe() is ITachoViewControl)
        {
            ((ITachoViewControl)starObjIn.GetSilverlightControlOriginalFe()).ActualAllPowerResult.StarDataset = result.StarDataset;
            // The object is queued only if neither BlockBuild nor BlockBuildObject is set and it
            // is not already in NeedsRebuildLanravanObjs, so the list holds each object at most
            // once.
            if (starObjIn.GetSilverlightControlOriginalFe() != null && !starLightLanravanObj.BlockBuild && !starLightLanravanObj.BlockBuildObject && !starMainPage.NeedsRebuildLanravanObjs.Contains(starLightLanravanObj))
            {
                starMainPage.NeedsRebuildLanravanObjs.Add(starLightLanravanObj);
            }
        }
    }

    /// <summary>
    /// Same pattern as the tacho variant for maps: definition, cube id and block settings always,
    /// dataset and rebuild queueing only for an IMapViewControl.
    /// </summary>
    private void OpenAllPowerObjectMap(IStarObj starObjIn, IMapObj mobj, AllPowerResult result, IStarLightLanravanObj starLightLanravanObj, IStarMainPage starMainPage)
    {
        mobj.MapBaseObj.MapDef = result.MapDef;
        mobj.DataSource.CubeId = result.CubeID;
        starLightLanravanObj.BlockElementSettings = result.BlockElementSettings;
        if (starObjIn.GetSilverlightControlOriginalFe() is IMapViewControl)
        {
            ((IMapViewControl)starObjIn.GetSilverlightControlOriginalFe()).ActualAllPowerResult.StarDataset = result.StarDataset;
            if (!starLightLanravanObj.BlockBuild && !starLightLanravanObj.BlockBuildObject && !starMainPage.NeedsRebuildLanravanObjs.Contains(starLightLanravanObj))
            {
                starMainPage.NeedsRebuildLanravanObjs.Add(starLightLanravanObj);
            }
        }
    }

    /// <summary>
    /// Graph variant. The dataset assignment and the queueing are two separate type tests here, but
    /// each requires an IGraphicViewControl, so the outcome matches the nested form used for tacho
    /// and map.
    /// </summary>
    private void OpenAllPowerObjectGraph(IStarObj starObjIn, IGraphObj gobj, AllPowerResult result, IStarLightLanravanObj starLightLanravanObj, IStarMainPage starMainPage)
    {
        gobj.GraphBaseObj.GraphDef = result.GraphDef;
        gobj.DataSource.CubeId = result.CubeID;
        starLightLanravanObj.BlockElementSettings = result.BlockElementSettings;
        if (starObjIn.GetSilverlightControlOriginalFe() is IGraphicViewControl)
        {
            ((IGraphicViewControl)starObjIn.GetSilverlightControlOriginalFe()).ActualAllPowerResult.StarDataset = result.StarDataset;
        }

        if (starObjIn.GetSilverlightControlOriginalFe() is IGraphicViewControl && !starLightLanravanObj.BlockBuild && !starLightLanravanObj.BlockBuildObject && !starMainPage.NeedsRebuildLanravanObjs.Contains(starLightLanravanObj))
        {
            starMainPage.NeedsRebuildLanravanObjs.Add(starLightLanravanObj);
        }
    }

    /// <summary>
    /// Serializes senddata to JSON and sends it for the given object uid, then records the answer
    /// as the last server infos. Any exception is logged and turned into null, so callers must
    /// check for null before using the result.
    /// </summary>
    public async Task<ServerData> SendDataAsync(string objectuid, SendData senddata, bool suppresserrors)
    {
        LogStarFunktion("CallSendDataAsync", true);
        try
        {
            var toserver = CompressAndSerializer.Serialize(senddata, CompressAndSerializer.ESerializerType.Json);

            var result = await rtTalveTroWcfServiceClient.SendDataAsync(rtSessionInfos, objectuid, toserver);
            LogPastAsyncWoErrorAndSetLastServerInfos("CallSendDataAsync", result, null);

            return result;
        }
        catch (Exception e)
        {
            LogAndSetErrorString("CallSendDataAsync", e);
            return null;

        }
    }

    /// <summary>
    /// Passes the cube name, element list, new and old value and text straight to the service
    /// without serialization. Returns null on any exception.
    /// </summary>
    public async Task<ServerData> WriteDataOldStyle(string cubename, List<string> els, double val, double oldval, string valtext)
    {
        LogStarFunktion("WriteDataOldStyle", true);
        try
        {
            
            return await rtTalveTroWcfServiceClient.WriteDataOldStyleAsync(rtSessionInfos, cubename, els, val, oldval, valtext);
        }
        catch (Exception e)
        {
            LogAndSetErrorString("WriteDataOldStyle", e);
            return null;
        }
    }

    /// <summary>
    /// Addresses the cell by column and row index inside the object with the given uid and passes
    /// infosBytes through unchanged. Returns null on exceptions.
    /// </summary>
    public async Task<ServerData> WriteDataWithPlannerInfos(int colindex, int rowindex, string objectuid, double val, double oldval, string valtext, byte[] infosBytes)
    {
        LogStarFunktion("WriteDataWithPlannerInfos", true);
        try
        {
            return await rtTalveTroWcfServiceClient.WriteDataWithPlannerInfosAsync(rtSessionInfos, colindex, rowindex, objectuid, val, oldval, valtext, infosBytes);
        }
        catch (Exception e)
        {

            LogAndSetErrorString("WriteDataWithPlannerInfos", e);
            return null;
        }
    }



    /// <summary>
    /// Returns false without contacting the server when the session is invalid. The single abort
    /// action is passed both on its own and as a one-element collection. True only means the
    /// request was dispatched without throwing, not that the calculation stopped.
    /// </summary>
    public bool AbortCurrentCalculation(IStarMainPage starMainPageIn)
    {
        if (!IsValidSession()) 
        { return false; }
        var actionout = new ServerAction();
        actionout.ActionType = EActionType.AbortCurrentCalulationRequest;
        var actioncoll = new List<ServerAction> { actionout };

        try
        {
            CallExecuteSeverAction(string.Empty, actionout, null, null, actioncoll, true, starMainPageIn);
        }
        catch (Exception e)
        {
            Logger.Log(e);

            return false; // Problem
        }

        return true;
    }

    /// <summary>
    /// The caller chooses the item type and whether the name is an id or a name. The call is timed
    /// with DateTime.Now and the seconds are logged with the "F" fixed-point format. Errors are
    /// only logged and give null; LogAndSetErrorString is not used here.
    /// </summary>
    public async Task<ServerData> CallGetDocumentAsync(ELanravanThemeItemType xlrSheetLocal, bool idorname, string docobjectDocumentName)
    {
        try
        {
            LogTraffic("Awaiting CallGetDocumentAsync '" + docobjectDocumentName + "'...", false);
            var lcStart = DateTime.Now;
            var result = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, idorname, docobjectDocumentName, xlrSheetLocal);
            var lcTime = DateTime.Now - lcStart;
            LogTraffic("CallGetDocumentAsync finished after " + lcTime.TotalSeconds.ToString("F") + " sec", true);
            return result;

        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return null;
        }
    }

    /// <summary>
    /// Maps the document type to a server item type and always looks the document up by name
    /// (idorname false). The returned bytes go into docobject.RawBytes, and the same docobject
    /// instance is returned whether the call worked or not.
    /// </summary>
    public async Task<ExcelBaseObj> GetDocumentAsync(ManagedAutoResetEvent ar, ExcelBaseObj docobject)
    {
        LogStarFunktion("GetDocumentAsync", true);
        try
        {
            ServerData result;
            // Sheets resolve to the relative sheet type unless LoadSheetFromSyreVoRepository
            // is set. The order of these checks matters because the first two both test for Sheet.
            if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Sheet && !docobject.LoadSheetFromSyreVoRepository)
            {
                result = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, false, docobject.DocumentName, ELanravanThemeItemType.XlrSheetRelative);
            }
            else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Sheet)
            {
                result = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, false, docobject.DocumentName, ELanravanThemeItemType.XlrSheet);
            }
            else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Chart)
            {
                result = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, false, docobject.DocumentName, ELanravanThemeItemType.XlrChart);
            }
            else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Image)
            {
                result = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, false, docobject.DocumentName, ELanravanThemeItemType.XlrSILImage);
            }
            else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.PlannerForm)
            {
                result = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, false, docobject.DocumentName, ELanravanThemeItemType.LanravanFormForm);
            }
            else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Shape)
            {
                // Shape requests join name and group id with a pipe, so name "Logo" and group "G1"
                // are sent as "Logo|G1".
                string namePassToServer = string.Format("{0}|{1}", docobject.DocumentName, docobject.GroupID);
                result = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, false, namePassToServer, ELanravanThemeItemType.LanravanShapeShape);
            }
            else
            {
                // Any document type not matched above falls back to XlrSheetToQbk.
                result = await rtTalveTroWcfServiceClient.GetDocumentAsync(rtSessionInfos, false, docobject.DocumentName, ELanravanThemeItemType.XlrSheetToQbk);
            }

            // Early signal when an answer arrived and the server object started. The unconditional
            // Set further down signals again, so the event is set on every path.
            if (result != null && result.ServerResult != EServerResult.ErrorWhileStarupServerObject)
            {
                ar.Set();
            }

            if (result != null)
            {
                // RawBytes takes result.Data whatever ServerResult reports. Only a null answer
                // leaves the previous bytes in place.
                docobject.RawBytes = result.Data;
            }
        }
        catch (Exception e)
        {

            LogAndSetErrorString("GetDocumentAsync", e);
        }

        // Reached after success, after a failed answer and after a caught exception, so a waiter
        // on ar is released in every case.
        ar.Set();
        return docobject;
    }

    /// <summary>
    /// Returns EServerResult.None when there is no client, no answer or an exception, and otherwise
    /// the server's own result. Without a client the null answer still goes through the logging and
    /// EndedServerFunc. ar may be null.
    /// </summary>
    public async Task<EServerResult> WriteRepositoryFileAsync(ManagedAutoResetEvent ar, string documentName, ExcelBaseObj.EDocumentType documentType, string groupId, string userId, byte[] compressedDocumentBuffer)
    {
        var result = EServerResult.None;
        LogStarFunktion("WriteRepositoryFileAsync", true);
        try
        {
            var serverResult = rtTalveTroWcfServiceClient is not null
                ? await rtTalveTroWcfServiceClient.WriteRepositoryFileAsync(rtSessionInfos, documentName, documentType, groupId, userId, compressedDocumentBuffer)
                : null;

            LogPastAsyncWoErrorAndSetLastServerInfos("WriteRepositoryFileAsync", serverResult, null);


            if (serverResult != null)
            {
                result = serverResult.ServerResult;
            }
            // Reports the finished call together with the raw server answer, which can be null
            // here.
            EndedServerFunc(EWcfFunction.CallWriteRepositoryFileAsync, serverResult, 0);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex);
            LogAndSetErrorString("WriteRepositoryFileAsync", ex);
        }

        ar?.Set();
        return result;
    }

    /// <summary>
    /// Size of the chunks in which ReadRepositoryFileAsync fetches a file.
    /// </summary>
    private const int RepositoryFileChunkSize = 1024 * 1024;

    /// <summary>
    /// Fetches the file chunk after chunk until the server sends one shorter than
    /// RepositoryFileChunkSize, and returns the first answer with the whole file in Data. A failed
    /// chunk is returned in its place. Without a client it returns null without calling the server.
    /// </summary>
    public async Task<ServerData> ReadRepositoryFileAsync(string sourceFullPath, bool shared)
    {
        // Stays null when there is no client. Logging and EndedServerFunc still run with that
        // null.
        ServerData result = null;
        LogStarFunktion("ReadRepositoryFileAsync", true);
        try
        {
            if (rtTalveTroWcfServiceClient is not null)
            {
                var answer = await rtTalveTroWcfServiceClient.GetFirstFileContentPathedAsync(rtSessionInfos, sourceFullPath, RepositoryFileChunkSize, shared);
                // result keeps the first answer so its other fields reach the caller. Only its
                // Data is replaced by the concatenated bytes later.
                result = answer;
                using var content = new System.IO.MemoryStream();
                // Worked example: a 2.5 MiB file comes as 1 MiB, 1 MiB and 0.5 MiB. The third
                // chunk is shorter than RepositoryFileChunkSize, so the loop breaks and Data ends
                // up 2.5 MiB. The loop also stops on a null answer, a non-Ok result or null Data.
                while (answer != null && answer.ServerResult == EServerResult.Ok && answer.Data != null)
                {
                    content.Write(answer.Data, 0, answer.Data.Length);
                    if (answer.Data.Length < RepositoryFileChunkSize)
                    {
                        break;
                    }
                    answer = await rtTalveTroWcfServiceClient.GetNextFileContentAsync(rtSessionInfos, RepositoryFileChunkSize);
                }

                // Success is judged on the last answer only. If the sequence goes Ok, Ok, then an
                // error, the caller receives the error answer and the bytes collected so far are
                // dropped. If the first answer is null, the method returns null.
                if (answer != null && answer.ServerResult == EServerResult.Ok)
                {
                    result.Data = content.ToArray();
                }
                else
                {
                    result = answer;
                }
            }

            LogPastAsyncWoErrorAndSetLastServerInfos("ReadRepositoryFileAsync", result, null);
            EndedServerFunc(EWcfFunction.GetFile, result, 0);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex);
            LogAndSetErrorString("ReadRepositoryFileAsync", ex);
        }

        return result;
    }

    /// <summary>
    /// Passes the language index, false and an empty string, and does not cache the result; only
    /// EvaluateExtendedUserInfos stores it. A null answer makes result.Data throw, which the catch
    /// logs before returning null.
    /// </summary>
    public async Task<ExtendedUserInfos> GetExtendedUserInfosAsync(int pmLanguageIndex = 0)
    {
        try
        {
            LogTraffic("Awaiting GetExtendedUserInfosAsync...", false);
            var lcStart = DateTime.Now;
            var result = await rtTalveTroWcfServiceClient.GetExtendedUserInfosAsync(rtSessionInfos, pmLanguageIndex, false, "");
            var lcTime = DateTime.Now - lcStart;
            LogTraffic(string.Format("GetExtendedUserInfosAsync finished after {0} sec", lcTime.TotalSeconds.ToString("F")), true);
            if (result.Data != null)
            {
                int outvalue;
                // JSON deserialization; the out value is ignored. The `as` cast yields null if the
                // payload is not ExtendedUserInfos.
                var extendedUserInfos = CompressAndSerializer.Deserialize<ExtendedUserInfos>(result.Data, out outvalue, CompressAndSerializer.ESerializerType.Json) as ExtendedUserInfos;

                return extendedUserInfos;
            }
            else
            {
                Logger.LogError("GetExtendedUserInfosAsync Serverdata.Data = null");
                return null;
            }

        }
        catch (Exception e)
        {
            Logger.Log(e);
            return null;
        }
    }

    /// <summary>
    /// Null until EvaluateExtendedUserInfos has stored a value, and set back to null if it is
    /// handed a null value.
    /// </summary>
    public ExtendedUserInfos ExtendedUserInfos => rtExtendedUserInfos;

    /// <summary>
    /// Clears only the element lists of every cached dim and keeps the dims themselves.
    /// EvaluateMetaCache loads only dims whose Elements is null, so the lists can be fetched again.
    /// Nothing happens when there is no cache or no metadata.
    /// </summary>
    public void ClearExtendedUserInfos()
    {
        if (rtExtendedUserInfos?.MetaData != null)
        {
            foreach (var el in rtExtendedUserInfos.MetaData.Dims)
            {
                el.Elements = null;
            }
        }
    }


    /// <summary>
    /// Filled from UserInfos.ServerUrl in EvaluateExtendedUserInfos. It keeps its old value when
    /// UserInfos is null.
    /// </summary>
    public string NetTcpServerUrl { get; set; }

    public string ServerUrl => rtUrl;

    /// <summary>
    /// Stores the infos even when they are null, then links the graph. All exceptions, including
    /// the cube dimension error raised below, are only logged. In that case the graph may be left
    /// partly linked and EvaluateMetaCache is skipped.
    /// </summary>
    private void EvaluateExtendedUserInfos(ExtendedUserInfos pmExtendedUserInfos, IStarMainPage starMainPage)
    {
        try
        {
            this.rtExtendedUserInfos = pmExtendedUserInfos;
            // Especially for serverpush through NEt.Tcp, also for closed contractsituattions
            if (this.rtExtendedUserInfos?.UserInfos != null)
            {
                NetTcpServerUrl = this.rtExtendedUserInfos.UserInfos.ServerUrl;
            }

            if (this.rtExtendedUserInfos?.MetaData != null)
            {
                foreach (var db in this.rtExtendedUserInfos.MetaData.Databases)
                {
                    // Cubes is rebuilt from scratch, so evaluating again does not add duplicates.
                    // Each id takes the first cube whose CubeId.ID matches, and ids with no
                    // matching cube are skipped without notice.
                    db.Cubes = new StarCubes();
                    foreach (var id in db.CubeIds)
                    {
                        foreach (var cube in this.rtExtendedUserInfos.MetaData.Cubes)
                        {
                            if (cube.CubeId.ID == id)
                            {
                                db.Cubes.Add(cube);
                                break;
                            }
                        }
                    }
                }
                // Collects the caption of a cube once for each unresolved dim id, so a cube
                // missing two dims is listed twice.
                var problemcubes = new List<string>();
                problemcubes.Clear();
                foreach (var cube in this.rtExtendedUserInfos.MetaData.Cubes)
                {
                    cube.Dims = new StarDims();
                    cube.DimsNoViews = new StarDims();
                    foreach (var dimId in cube.DimIds)
                    {
                        // Dims receives the lookup made with true and DimsNoViews the one made
                        // with false. When the first lookup fails, the second is skipped for that
                        // id, and the cube keeps any dims resolved so far.
                        var cubedim = GetDimFromDimId(dimId, true);
                        if (cubedim != null)
                        {
                            cube.Dims.Add(cubedim);
                        }
                        else
                        {
                            problemcubes.Add(cube.Caption);
                            continue;
                        }
                        cubedim = GetDimFromDimId(dimId, false);
                        if (cubedim != null)
                        {
                            cube.DimsNoViews.Add(cubedim);
                        }
                    }
                }

                if (problemcubes.Count > 0)
                {
                    // Captions are joined with commas, so ["Sales","Cost"] becomes "Sales,Cost".
                    // The message comes from the localization key "CubesDimError" with a German
                    // fallback. The catch below logs it and skips the rest of the evaluation.
                    string problemstring = problemcubes.Count > 1 ? string.Join(",", problemcubes) : problemcubes[0];
                    throw new Exception(string.Format(Localization.LocalizationFuncs.GetTs("CubesDimError", "Beim Laden der Würfel-Dimensionen ist ein Fehler aufgetreten. Betroffene Würfel: {0}"), problemstring));
                }

                // Gives every allowed view of a dim the dim id of a cube that uses the dim. The
                // break leaves only the loop over one cube's dim ids, so each later cube that also
                // matches overwrites FatherDimId again, and the last matching cube in Cubes order
                // wins.
                foreach (var dim in this.rtExtendedUserInfos.MetaData.Dims)
                {
                    foreach (var cube in this.rtExtendedUserInfos.MetaData.Cubes)
                    {
                        foreach (var dimId in cube.DimIds)
                        {
                            if (dim.DimId.MasterId == dimId.MasterId)
                            {
                                // A null DatabaseId on either side counts as a match. Otherwise
                                // the ids are compared case-insensitively through ToLower, so
                                // "Sales" matches "SALES".
                                if (dim.DimId.DatabaseId == null || dimId.DatabaseId == null || dim.DimId.DatabaseId.ToLower().Equals(dimId.DatabaseId.ToLower()))
                                {
                                    foreach (var vie in dim.AllAllowedViews)
                                    {
                                        vie.FatherDimId = dimId;
                                    }

                                    break; // cube
                                }
                            }
                        }
                    }
                }

                // Reached only when metadata is present and every cube dim was resolved.
                EvaluateMetaCache(starMainPage);
            }
        }
        catch (Exception e)
        {
            Logger.Log(e);
        }
    }

    /// <summary>
    /// Does nothing without a main page or StarGenSettings. Otherwise it reads
    /// rtExtendedUserInfos.MetaData without a null check, so the metadata must have been stored
    /// first.
    /// </summary>
    public void EvaluateMetaCache(IStarMainPage starMainPage)
    {
        if (starMainPage != null && StarGenSettings != null)
        {
            foreach (StarDim dim in this.rtExtendedUserInfos.MetaData.Dims)
            {
                Logger.Log("Meta Dim=" + dim.Caption + " View=" + dim.DimId.ViewId);

                // Without firstpage can be deactivated
                if ((StarGenSettings.PreloadMetadata == true || !string.IsNullOrEmpty(dim.ActualElementID) || dim.Type == EStarDimType.Time)
                    && dim.Elements == null)
                {
                    // Reached for a dim with no loaded elements when PreloadMetadata is on, the
                    // dim has an ActualElementID, or it is a time dim. Dims that already have
                    // Elements are never requested again. The dim's own DimId instance is passed
                    // here, not a clone.
                    var prtm = new PresItemInfos();
                    prtm.DimId = dim.DimId;
                    prtm.ItemSource = PresItemInfos.EItemSource.PresTemplate;
                    prtm.ItemType = PresItemInfos.EItemType.Element;
                    CallGetElements(dim, prtm, starMainPage, true);
                }
            }

            // what to preload individually
            if (starMainPage.PresProject != null && !string.IsNullOrEmpty(starMainPage.PresProject.PreloadDims))
            {
                // PreloadDims is a semicolon-separated list of captions, so "Region;Product" asks
                // for two dims. They are looked up in starMainPage.MetaData, not in the cached
                // infos. Unknown captions and dims that already have elements are skipped, and the
                // DimId is cloned before it is passed on.
                foreach (var item in starMainPage.PresProject.PreloadDims.Split(';'))
                {
                    Logger.Log("Meta Preload Dim=" + item);
                    var dim = starMainPage.MetaData.Dims.GetDimByCaption(item);
                    if (dim != null && dim.Elements == null)
                    {
                        var prtm = new PresItemInfos();
                        prtm.DimId = dim.DimId.Clone();
                        prtm.ItemSource = PresItemInfos.EItemSource.PresTemplate;
                        prtm.ItemType = PresItemInfos.EItemType.Element;
                        CallGetElements(dim, prtm, starMainPage, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns an empty string on success and a fixed message when no infos came back. If the inner
    /// block threw, it returns the exception text. EvaluateExtendedUserInfos runs even with a null
    /// result, which clears the cached infos. Null comes back only if something outside the inner
    /// try throws.
    /// </summary>
    public async Task<string> GetExtendedUserInfos(IStarMainPage starMainPage, int pmLanguageIndex = 0)
    {
        try
        {
            string lcError = "";
            try
            {
                var result = await GetExtendedUserInfosAsync(pmLanguageIndex);
                EvaluateExtendedUserInfos(result, starMainPage);
                if (result == null)
                {
                    lcError = "GetExtendedUserInfosAsync returned no extended user infos";
                }
            }
            catch (Exception f)
            {
                lcError = f.ToString();
            }
            return lcError;
        }
        catch (Exception e)
        {
            Logger.LogError(e);
            return null;
        }
    }

    /// <summary>
    /// Uses the cached infos, or fetches them without caching. No role flag plus any viewer module
    /// such as HasSyreVoGraphics gives true, as does a full client or power user. No role flag and
    /// no module gives false, and so does a form or viewer user, even with modules.
    /// </summary>
    public async Task<bool> CanUserLaunchAdhoc()
    {
        var user = this.ExtendedUserInfos;
        user ??= await GetExtendedUserInfosAsync();

        if (user == null)
        {
            return false;
        }

        var normalUser = !(user.UserInfos.IsTalveTroFormUser || user.UserInfos.IsTalveTroViewerUser || user.UserInfos.IsTalveTroFullClientUser || user.UserInfos.IsTalveTroPowerUser);

        var viewerUser = (user.UserInfos.HasSyreVoTable || user.UserInfos.HasSyreVoGraphics || user.UserInfos.HasSyreVoMaps || user.UserInfos.HasXylona || user.UserInfos.HasSyreVoTacho);
        if ((normalUser && viewerUser) || user.UserInfos.IsTalveTroFullClientUser || user.UserInfos.IsTalveTroPowerUser)
        {
            return true;
        }

        if (normalUser || user.UserInfos.IsTalveTroFormUser || user.UserInfos.IsTalveTroViewerUser)
        {
            return false;
        }

        if (user.UserInfos.IsServiceUser)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same role logic with designer modules. No role flag plus the presentation or
    /// planner designer gives true, and a power user gives true. No role flag without a designer
    /// gives false, and so does a form, viewer or full client user.
    /// </summary>
    public async Task<bool> IsPowerUser()
    {
        var user = this.ExtendedUserInfos;
        user ??= await GetExtendedUserInfosAsync();

        if (user == null)
        {
            return false;
        }

        var normalUser = !(user.UserInfos.IsTalveTroFormUser || user.UserInfos.IsTalveTroViewerUser || user.UserInfos.IsTalveTroFullClientUser || user.UserInfos.IsTalveTroPowerUser);

        var viewerUser = (user.UserInfos.HasSyreVoPresentationDesigner || user.UserInfos.HasSyreVoPlannerDesigner);
        if ((normalUser && viewerUser) || user.UserInfos.IsTalveTroPowerUser)
        {
            return true;
        }

        if (normalUser || user.UserInfos.IsTalveTroFormUser || user.UserInfos.IsTalveTroViewerUser || user.UserInfos.IsTalveTroFullClientUser)
        {
            return false;
        }

        if (user.UserInfos.IsServiceUser)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when any of the three planner flags or IsServiceUser is set. Role flags play no part
    /// here.
    /// </summary>
    public async Task<bool> CanUserLaunchInput()
    {
        var user = this.ExtendedUserInfos;
        user ??= await GetExtendedUserInfosAsync();

        if (user == null)
        {
            return false;
        }

        if (user.UserInfos.HasSyreVoPlannerDesigner || user.UserInfos.HasSyreVoPlannerEntryUser || user.UserInfos.HasSyreVoPlannerPowerUser)
        {
            return true;
        }

        if (user.UserInfos.IsServiceUser)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends two empty strings to GetRoots and deserializes the answer as a string array. A missing
    /// or empty answer and any exception both give an empty array, never null from this path.
    /// </summary>
    public async Task<string[]> GetServerLogicalDrives()
    {
        try
        {
            var output = CompressAndSerializer.Serialize(new string[] { "", "" }, CompressAndSerializer.ESerializerType.Json);
            var result = await this.rtTalveTroWcfServiceClient.StarlightFunctionAsync(this.rtSessionInfos, EStarlightFunction.GetRoots, output);
            if (result != null && result.Data != null && result.Data.Length > 0)
            {
                int outvalue;
                var res = CompressAndSerializer.Deserialize<string[]>(result.Data, out outvalue, CompressAndSerializer.ESerializerType.Json);
                return res as string[];
            }
            return new string[] { };
        }
        catch (Exception e)
        {
            Logger.Log(e);
        }
        return new string[] { };
    }

    /// <summary>
    /// The directory and search pattern are the two entries of the payload. The empty-array
    /// fallback on no data or an exception works as in GetServerLogicalDrives.
    /// </summary>
    public async Task<string[]> GetServerSubDirsAsync(string pmDirectory, string pmSearchPattern)
    {
        try
        {
            var output = CompressAndSerializer.Serialize(new string[] { pmDirectory, pmSearchPattern }, CompressAndSerializer.ESerializerType.Json);
            var result = await this.rtTalveTroWcfServiceClient.StarlightFunctionAsync(this.rtSessionInfos, EStarlightFunction.GetSubDirs, output);
            if (result != null && result.Data != null && result.Data.Length > 0)
            {
                int outvalue;
                var res = CompressAndSerializer.Deserialize<string[]>(result.Data, out outvalue, CompressAndSerializer.ESerializerType.Json);
                return res as string[];
            }
            return new string[] { };
        }
        catch (Exception e)
        {
            Logger.Log(e);
        }
        return new string[] { };
    }

    /// <summary>
    /// Same payload of two empty strings as GetServerLogicalDrives, sent to GetMsSqlServers.
    /// </summary>
    public async Task<string[]> GetSQLServersAsync()
    {
        try
        {
            var output = CompressAndSerializer.Serialize(new string[] { "", "" }, CompressAndSerializer.ESerializerType.Json);
            var result = await this.rtTalveTroWcfServiceClient.StarlightFunctionAsync(this.rtSessionInfos, EStarlightFunction.GetMsSqlServers, output);
            if (result != null && result.Data != null && result.Data.Length > 0)
            {
                int outvalue;
                var res = CompressAndSerializer.Deserialize<string[]>(result.Data, out outvalue, CompressAndSerializer.ESerializerType.Json);
                return res as string[];
            }
            return new string[] { };
        }
        catch (Exception e)
        {
            Logger.Log(e);
        }
        return new string[] { };
    }

    /// <summary>
    /// Has no try/catch, so service exceptions reach the caller. sysAuth is sent as bool.ToString,
    /// that is "True" or "False". The server's StringResult is returned, or "NO serverdata" when
    /// there is no answer.
    /// </summary>
    public async Task<string> TestSQLConnectionAsync(string dbcType, string serverName, string dbName, string userName, string password, bool sysAuth)
    {
        var output = CompressAndSerializer.Serialize(new string[] { dbcType, serverName, dbName, userName, password, sysAuth.ToString() }, CompressAndSerializer.ESerializerType.Json);
        var result = await this.rtTalveTroWcfServiceClient.StarlightFunctionAsync(this.rtSessionInfos, EStarlightFunction.TestConnection, output);

        if (result != null)
        {
            return result.StringResult;
        }
        else
        {
            return "NO serverdata";
        }
    }

    /// <summary>
    /// Sends four strings and has no exception handling. An answer with no data gives an empty
    /// array.
    /// </summary>
    public async Task<string[]> GetMsSqlDatabasesAsync(string serverName, string userName, string password, bool sysAuth)
    {
        var output = CompressAndSerializer.Serialize(new string[] { serverName, userName, password, sysAuth.ToString() }, CompressAndSerializer.ESerializerType.Json);
        var result = await this.rtTalveTroWcfServiceClient.StarlightFunctionAsync(this.rtSessionInfos, EStarlightFunction.GetMsSqlDatabases, output);
        if (result != null && result.Data != null && result.Data.Length > 0)
        {
            int outvalue;
            var res = CompressAndSerializer.Deserialize<string[]>(result.Data, out outvalue, CompressAndSerializer.ESerializerType.Json);
            return res as string[];
        }
        else
        {
            return new string[] { };
        }
    }

    /// <summary>
    /// Uses the same GetMsSqlServers function as GetSQLServersAsync. The only difference is the
    /// payload: one entry holding the type instead of two empty strings.
    /// </summary>
    public async Task<string[]> GetExternalDatasourcesAsync(string dbTypeIn)
    {
        var output = CompressAndSerializer.Serialize(new string[] { dbTypeIn }, CompressAndSerializer.ESerializerType.Json);
        var result = await this.rtTalveTroWcfServiceClient.StarlightFunctionAsync(this.rtSessionInfos, EStarlightFunction.GetMsSqlServers, output);
        if (result != null && result.Data != null && result.Data.Length > 0)
        {
            int outvalue;
            var res = CompressAndSerializer.Deserialize<string[]>(result.Data, out outvalue, CompressAndSerializer.ESerializerType.Json);
            return res as string[];
        }
        else
        {
            return new string[] { };
        }
    }

    /// <summary>
    /// Uses the same GetMsSqlDatabases function as GetMsSqlDatabasesAsync, but with a one-entry
    /// payload holding the connection name.
    /// </summary>
    public async Task<string[]> GetExternalConnectionDatabasesAsync(string connectionNameIn)
    {
        var output = CompressAndSerializer.Serialize(new string[] { connectionNameIn }, CompressAndSerializer.ESerializerType.Json);
        var result = await this.rtTalveTroWcfServiceClient.StarlightFunctionAsync(this.rtSessionInfos, EStarlightFunction.GetMsSqlDatabases, output);
        if (result != null && result.Data != null && result.Data.Length > 0)
        {
            int outvalue;
            var res = CompressAndSerializer.Deserialize<string[]>(result.Data, out outvalue, CompressAndSerializer.ESerializerType.Json);
            return res as string[];
        }
        else
        {
            return new string[] { };
        }
    }

    /// <summary>
    /// Uses the same TestConnection function as TestSQLConnectionAsync with two entries instead of
    /// six. Exceptions are not caught, and a missing answer gives "NO serverdata".
    /// </summary>
    public async Task<string> TestExternalConnectionAsync(string connectionNameIn, string dbNameIn)
    {
        var output = CompressAndSerializer.Serialize(new string[] { connectionNameIn, dbNameIn }, CompressAndSerializer.ESerializerType.Json);
        var result = await this.rtTalveTroWcfServiceClient.StarlightFunctionAsync(this.rtSessionInfos, EStarlightFunction.TestConnection, output);

        if (result != null)
        {
            return result.StringResult;
        }
        else
        {
            return "NO serverdata";
        }
    }
}
