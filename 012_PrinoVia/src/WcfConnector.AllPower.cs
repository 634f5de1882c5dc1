/*
 * Fetches AllPowerResult objects from the remote WCF service for the client and prepares them for
 * use. Each request method sends the session info rtSessionInfos to the service client
 * rtTalveTroWcfServiceClient. It sends either AllPowerInfos through OpenAllPowerObjectAsync or a
 * Json8-serialized ServerAction through ExecuteServerActionAsync, times the awaited call for
 * LogTraffic and reads the returned byte payload back as an AllPowerResult. The server-action
 * variants then merge ServerData.ServerResult and its ErrorList into each result.
 * CallOpenAllPowerObjectAsync goes further: it shows dialogs for failed opens, converts the reply
 * through ConvertByteToAllPowerResult and hands the result to the table, graph, tacho or map setup
 * of the target object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using CalvoVia.Controls.Table;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.Project;
using CalvoVia.Themes;
using CalvoVia.Server;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using PrinoVia.TalveTroWcf;
using GalmeVo.WPF.Localization;
using System.Data.Common;
using System.Reflection.Metadata;
using Microsoft.VisualStudio.Threading;
using System.Resources;


namespace PrinoVia
{
    public partial class WcfConnector : IWcfConnector
    {
        #region manage client connection functions

        /// <summary>
        /// Builds the request from the theme item through CreateAllPowerInfos and opens the object
        /// on the server. It returns the deserialized result, or null when the reply has no Data or
        /// anything throws. pmIgnorePublicThemes is passed on to CreateAllPowerInfos, and pmNoCalc
        /// is set on the request afterwards.
        /// </summary>
        public async Task<AllPowerResult> GetAllPowerAsync(LanravanThemeItem pmLanravanThemeItem, bool pmNoCalc = false, bool pmIgnorePublicThemes = false)
        {
            try
            {
                AllPowerInfos lcAllPowerInfos = CreateAllPowerInfos(pmLanravanThemeItem, pmIgnorePublicThemes);
                // NoCalc is set here because CreateAllPowerInfos does not receive it, so the flag
                // must be applied before the request is sent.
                lcAllPowerInfos.NoCalc = pmNoCalc;

                LogTraffic("Awaiting GetData '" + pmLanravanThemeItem.Caption + "'...", false);

                // This wall-clock span covers only the awaited server call, not building the
                // request or deserializing the reply.
                DateTime lcStart = DateTime.Now;

                ServerData lcServerData = await rtTalveTroWcfServiceClient.OpenAllPowerObjectAsync(rtSessionInfos, lcAllPowerInfos);

                TimeSpan lcCalltime = DateTime.Now - lcStart;
                LogTraffic("GetData finished after " + lcCalltime.TotalSeconds.ToString("F") + " sec", false);
                // rtGetDataCalls and rtGetDataTotalTime are instance counters that the
                // AllPowerInfos overload also updates, so the running total logged next covers
                // both overloads. For example, calls of 1.5 s and 2.25 s log NrCalls=2 and 3.75
                // sec total.
                rtGetDataCalls++;
                rtGetDataTotalTime += lcCalltime;

                LogTraffic("GetData NrCalls=" + rtGetDataCalls + "  GetData time=" + rtGetDataTotalTime.TotalSeconds.ToString("F") + " sec total ", true);

                // A non-null Data payload is returned whatever ServerResult says. The server's
                // ErrorList is copied onto the result only when it has entries, so an empty array
                // never replaces what the payload itself carried.
                if (lcServerData.Data != null)
                {
                    int lcBt;
                    AllPowerResult lcAp;
                    // Deserialize reports a byte count through lcBt, which this method does not
                    // use. The `as` cast yields null if the payload is not an AllPowerResult.
                    lcAp =
                        CompressAndSerializer.Deserialize<AllPowerResult>(lcServerData.Data, out lcBt,
                            CompressAndSerializer.ESerializerType.Json3) as AllPowerResult;
                    if (lcServerData.ErrorList != null && lcServerData.ErrorList.Length > 0)
                    {
                        lcAp.ErrorList = lcServerData.ErrorList;
                    }
                    return lcAp;
                }
                else
                {
                    // Without Data, the only effect is a message in Logger.WcfMessage for
                    // non-success results, and the method still returns null. A Succeeded reply
                    // without Data returns null without any message.
                    if (lcServerData.ServerResult != EServerResult.Succeeded)
                    {
                        string lcErr = "GetAllPowerAsync ServerResult = '" + lcServerData.ServerResult + "'";
                        if (lcServerData.ErrorList != null && lcServerData.ErrorList.Length > 0)
                        {
                            if (lcServerData.ServerResult == EServerResult.NRightForThisOperation)
                            {// Error message 'SubsetEmptyByUserRights' too long: short it here because it was truncated at server, then fetch the detailed message:
                                int lcIdxKeyWord = lcServerData.ErrorList[0].IndexOf("SubsetEmptyByUserRights");
                                int lcIdxEndofmessage = lcServerData.ErrorList[0].IndexOf("ENDOFFMESSAGE");
                                // The substring starts at the keyword and stops one character
                                // before the end marker, which drops the separator in front of it.
                                // For example, with the keyword at index 10 and the marker at 60,
                                // the length is 60-10-1=49 and covers indexes 10 to 58.
                                if (lcIdxKeyWord >= 0 && lcIdxEndofmessage > 0)
                                {
                                    var lcAdditionalErrorInfo = lcServerData.ErrorList[0].Substring(lcIdxKeyWord, lcIdxEndofmessage - lcIdxKeyWord - 1);
                                    lcErr = lcErr + Environment.NewLine + lcAdditionalErrorInfo;
                                }
                            }
                            else
                            {
                                // For every other status only the first error entry is checked. If
                                // it contains 'Cube not available', the text from there up to the
                                // first '[' is appended. For example, 'x Cube not available: sales
                                // [id=3]' appends ' Error = Cube not available: sales '. If there
                                // is no '[', nothing is appended.
                                var lcError2Pos = lcServerData.ErrorList[0].IndexOf("Cube not available", StringComparison.Ordinal);
                                if (lcError2Pos > -1)
                                {
                                    var lcError2 = lcServerData.ErrorList[0].Substring(lcError2Pos);
                                    // strip after "["
                                    var lcEndFound = lcError2.IndexOf("[", StringComparison.Ordinal);
                                    if (lcEndFound > -1)
                                    {
                                        var lcAdd = " Error = " + lcError2.Substring(0, lcEndFound);
                                        lcErr += lcAdd;
                                    }
                                }
                            }
                        }
                        // Logger.WcfMessage is assigned only in this non-success branch. It holds
                        // the composed text, with any extra detail found above.
                        Logger.WcfMessage = lcErr;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including faults raised by the service client, is logged and
                // turned into null, so callers must treat null as failure.
                Logger.Log(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Follows the same request path as the theme-based overload but takes AllPowerInfos built
        /// by the caller. It shares the GetData counters, ignores ServerResult and ErrorList, and
        /// returns null when Data is absent.
        /// </summary>
        public async Task<AllPowerResult> GetAllPowerAsync(AllPowerInfos pmAllPowerInfos)
        {

            try
            {
                LogTraffic("Awaiting GetData '" + pmAllPowerInfos.StarLightName + "'...", false);
                DateTime lcStart = DateTime.Now;
                ServerData lcServerData = await rtTalveTroWcfServiceClient.OpenAllPowerObjectAsync(rtSessionInfos, pmAllPowerInfos);

                TimeSpan lcCalltime = DateTime.Now - lcStart;
                LogTraffic("GetData finished after " + lcCalltime.TotalSeconds.ToString("F") + " sec", false);
                rtGetDataCalls++;
                rtGetDataTotalTime += lcCalltime;

                LogTraffic("GetData NrCalls=" + rtGetDataCalls + "  GetData time=" + rtGetDataTotalTime.TotalSeconds.ToString("F") + " sec total ", true);

                if (lcServerData.Data != null)
                {
                    int lcBt;
                    return
                        CompressAndSerializer.Deserialize<AllPowerResult>(lcServerData.Data, out lcBt,
                            CompressAndSerializer.ESerializerType.Json3) as AllPowerResult;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Opens the object like GetAllPowerAsync but also returns ServerData.Data2 next to the
        /// deserialized result. The request uses no NoCalc override and does not ignore public
        /// themes, and this path does not update the GetData counters.
        /// </summary>
        public async Task<AllPowerResultWithData> GetAllPowerWithDataAsync(LanravanThemeItem pmLanravanThemeItem)
        {
            try
            {
                AllPowerInfos lcAllPowerInfos = CreateAllPowerInfos(pmLanravanThemeItem, false);

                LogTraffic("Awaiting GetAllPowerWithDataAsync '" + pmLanravanThemeItem.Caption + "'...", false);

                DateTime lcStart = DateTime.Now;

                ServerData lcServerData = await rtTalveTroWcfServiceClient.OpenAllPowerObjectAsync(rtSessionInfos, lcAllPowerInfos);

                TimeSpan lcCalltime = DateTime.Now - lcStart;
                LogTraffic("GetAllPowerWithDataAsync finished after " + lcCalltime.TotalSeconds.ToString("F") + " sec", true);

                if (lcServerData.Data != null)
                {
                    int lcBt;
                    var lcAllPowerResult =
                        CompressAndSerializer.Deserialize<AllPowerResult>(lcServerData.Data, out lcBt,
                            CompressAndSerializer.ESerializerType.Json3) as AllPowerResult;
                    // Data2 is passed through as received, so it can be null. The wrapped result
                    // can also be null if the cast fails.
                    return new AllPowerResultWithData(lcAllPowerResult, lcServerData.Data2);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Runs a ServerAction that may yield several AllPowerResult payloads and returns all of
        /// them, with the outer ServerData status merged into each one. It returns null on
        /// cancellation or any other exception, and an empty list when neither DataList nor Data
        /// carries a payload.
        /// </summary>
        public async Task<List<AllPowerResult>> GetAllPowerResultByServerActionListAsync(ServerAction pmServeraction, CancellationToken token = default)
        {
            try
            {
                // Checking before serializing avoids any server traffic when the token is already
                // cancelled.
                token.ThrowIfCancellationRequested();

                // The action is sent as Json8 while replies are read as Json3. Both formats are
                // fixed here and must match what the service expects.
                var lcServeractionbaytearray = CompressAndSerializer.Serialize(pmServeraction, CompressAndSerializer.ESerializerType.Json8);

                LogTraffic($"Awaiting GetAllPowerResultByServerActionListAsync '{pmServeraction.ActionType}'...", false);

                // Remember starttime
                DateTime lcStart = DateTime.Now;

                // Task.Run starts the WCF call off the calling context. WithCancellation from
                // Microsoft.VisualStudio.Threading only stops the wait when the token fires: the
                // server request keeps running and its reply is dropped.
                ServerData lcServerData = await Task.Run(async () =>
                    {
                        return await rtTalveTroWcfServiceClient
                            .ExecuteServerActionAsync(rtSessionInfos, lcServeractionbaytearray).WithCancellation(token);
                    },
                    token);

                // This second check catches a cancel that arrives after the reply. The
                // OperationCanceledException thrown here ends in the catch that returns null.
                token.ThrowIfCancellationRequested();

                TimeSpan lcCalltime = DateTime.Now - lcStart;
                LogTraffic("GetAllPowerResultByServerActionListAsync finished after " + lcCalltime.TotalSeconds.ToString("F") + " sec", true);

                var result = new List<AllPowerResult>();

                // DataList takes precedence, and Data is read only when DataList is null or empty.
                // List entries that deserialize to null are skipped, while the single Data payload
                // is added as returned.
                if (lcServerData.DataList != null && lcServerData.DataList.Count > 0)
                {
                    foreach (var entry in lcServerData.DataList)
                    {
                        var apResult = CompressAndSerializer.Deserialize<AllPowerResult>(entry, out var bt, CompressAndSerializer.ESerializerType.Json3) as AllPowerResult;
                        if (apResult != null)
                        {
                            result.Add(apResult);
                        }
                    }
                }
                else
                {
                    if (lcServerData.Data != null)
                    {
                        result.Add(CompressAndSerializer.Deserialize<AllPowerResult>(lcServerData.Data, out var bt, CompressAndSerializer.ESerializerType.Json3) as AllPowerResult);
                    }
                }

                // Each entry is logged with its own status before the server status is merged in
                // below, so the log shows the payload's status, not the final one.
                if (result.Count > 0)
                {
                    foreach (var entry in result)
                    {
                        if (entry.ServerResult != EServerResult.Succeeded)
                        {
                            Logger.LogWarning($"!!! GetAllPowerResultByServerActionListAsync Serverdata.ServerResult '{lcServerData.ServerResult}' - AllPowerResult.ServerResult '{entry.ServerResult}'");
                            if (pmServeraction.SaveList?.Count > 0)
                            {
                                Logger.LogDebug($"!!! GetAllPowerResultByServerActionListAsync savelist.RecalcType='{pmServeraction.SaveList[0].RecalcType}'");
                            }
                        }
                        else
                        {
                            Logger.Log($"GetAllPowerResultByServerActionListAsync Serverdata.ServerResult '{lcServerData.ServerResult}' - AllPowerResult.ServerResult '{entry.ServerResult}'");
                            if (entry?.StarDataset?.ColDimIDs != null)
                            {
                                if (entry?.StarDataset?.RowDimIDs != null)
                                {
                                    // Only the first col and row dimension are logged.
                                    Logger.LogDebug("GetAllPowerResultByServerActionListAsync: StarDataset ColDimIDs/RowDimIDs = " + entry?.StarDataset?.ColDimIDs.FirstOrDefault()?.MasterId + "/" + entry?.StarDataset?.RowDimIDs.FirstOrDefault()?.MasterId);
                                }
                            }
                            // A TempDataSource without a CubeId takes the result's CubeID, so its
                            // cube id matches the result's CubeID.
                            if (entry.TempDataSource != null && entry.TempDataSource.CubeId == null)
                            {
                                entry.TempDataSource.CubeId = entry.CubeID;
                            }
                        }

                        // The merge order is: SuccessCheckApprovalCode from the server always
                        // overrides the entry. Any other server status except Succeeded and
                        // SucceededSelectionChanged overrides it and appends the errors. A plain
                        // Succeeded forces Succeeded only for
                        // SetFilterForPreparationOfOpenItAction.
                        if (lcServerData.ServerResult == EServerResult.SuccessCheckApprovalCode)
                        {
                            //Vorrang der Serverdata die Informationen in der AllPowerResult
                            entry.ServerResult = lcServerData.ServerResult;
                        }
                        else if (lcServerData.ServerResult != EServerResult.Succeeded &&
                                lcServerData.ServerResult != EServerResult.SucceededSelectionChanged)
                        {
                            entry.ServerResult = lcServerData.ServerResult;
                            // Each server error is appended with a trailing newline. For example,
                            // errors ['a','b'] turn a null message into 'a\nb\n', because
                            // concatenating null yields an empty string.
                            if (lcServerData.ErrorList != null && lcServerData.ErrorList.Length > 0)
                            {
                                foreach (var error in lcServerData.ErrorList)
                                {
                                    entry.ServerResultMessage = entry.ServerResultMessage + error + "\n";
                                }
                            }
                        }
                        else if (lcServerData.ServerResult == EServerResult.Succeeded && pmServeraction.ActionType == EActionType.SetFilterForPreparationOfOpenItAction)
                        {
                            //Bei 'SetFilterForPreparationOfOpenItAction' wollen wir im Fehlerfall (wenn AllPowerResult.ServerResult!=Succeeded) den Wert aus lcServerData übernehmen.
                            //Im Fehlerfall haben wir nämlich dort die von (Xylona) übergebenen Filterwerte (bereits verändert) und können durch Rückgabe dem User anbieten
                            //mit den veränderten Filterwerten komplett zu recalculieren. 2019-07-01
                            entry.ServerResult = EServerResult.Succeeded;
                        }
                    }
                }
                // The list keeps the order of DataList, so callers can rely on the server's order.
                return result;
            }
            catch (OperationCanceledException)
            {
                // Cancellation returns null without logging, so by the return value alone callers
                // cannot tell it from a failure.
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// Führt eine ServerAction aus und liefert das aufbereitete Ergebnis.
        /// </summary>
        /// <param name="pmAllPowerResultInstanceId">Wenn eine Server-Action mehrere AllPowerResult liefert, dann gibt es in dieser Methode einen 2. Parameter damit
        /// das richtige AllPowerResult geliefert wird.
        /// Wird dieser Parameter nicht angegeben, wird immer das 1. AllPowerResult aus ServerData.Data geliefert!
        /// </param>
        /// <returns>Das aufbereitete Ergebnis</returns>
        public async Task<AllPowerResult> GetAllPowerResultByServerActionAsync(ServerAction pmServeraction, CancellationToken token = default(CancellationToken), string pmAllPowerResultInstanceId = "")
        {
            // This is the single-result form of the list method. DataList is searched only when an
            // instance id is given, matched against ActiveAllPowerControlID. Without an id only
            // Data is used, even if DataList is filled.
            try
            {
                token.ThrowIfCancellationRequested();
                var lcServeractionbaytearray = CompressAndSerializer.Serialize(pmServeraction, CompressAndSerializer.ESerializerType.Json8);

                LogTraffic($"Awaiting ExecuteServerAction '{pmServeraction.ActionType}'...", false);

                // Remember starttime
                DateTime lcStart = DateTime.Now;

                ServerData lcServerData = await Task.Run(async () =>
                    {
                        return await rtTalveTroWcfServiceClient
                            .ExecuteServerActionAsync(rtSessionInfos, lcServeractionbaytearray).WithCancellation(token);
                    },
                    token);

                token.ThrowIfCancellationRequested();

                TimeSpan lcCalltime = DateTime.Now - lcStart;
                LogTraffic("ExecuteServerAction finished after " + lcCalltime.TotalSeconds.ToString("F") + " sec", true);

                AllPowerResult apr = null;


                // When DataList is searched, the first matching entry wins and later entries are
                // not deserialized. Data is never consulted in this branch, and ErrorList is not
                // attached.
                if (lcServerData.DataList != null && !string.IsNullOrEmpty(pmAllPowerResultInstanceId) && lcServerData.DataList.Count > 0)
                {
                    foreach (var entry in lcServerData.DataList)
                    {
                        var apResult = CompressAndSerializer.Deserialize<AllPowerResult>(entry, out var bt, CompressAndSerializer.ESerializerType.Json3) as AllPowerResult;
                        if (apResult != null && apResult.ActiveAllPowerControlID.Equals(pmAllPowerResultInstanceId))
                        {
                            apr = apResult; // means when dataList found but no entry found for AllPowerResultInstanceId: apr = null !!!
                            break;
                        }
                    }
                }
                else
                {
                    if (lcServerData.Data != null)
                    {
                        // For GetListOfThemesByFolder and GetPageData the Data payload is not
                        // deserialized. An empty result carrying only the server status, plus the
                        // ErrorList below, is returned instead.
                        if (pmServeraction.ActionType == EActionType.GetListOfThemesByFolder || pmServeraction.ActionType == EActionType.GetPageData)
                        {
                            apr = new AllPowerResult();
                            apr.ServerResult = lcServerData.ServerResult;
                        }
                        else
                        {
                            apr = CompressAndSerializer.Deserialize<AllPowerResult>(lcServerData.Data, out var bt, CompressAndSerializer.ESerializerType.Json3) as AllPowerResult;
                        }
                        // Errors are attached only on the Data path, so an entry found in DataList
                        // keeps only what its own payload carried.
                        if (lcServerData.ErrorList != null && lcServerData.ErrorList.Length > 0)
                        {
                            apr.ErrorList = lcServerData.ErrorList;
                        }
                    }
                }

                if (apr != null)
                {
                    if (apr.ServerResult != EServerResult.Succeeded)
                    {
                        Logger.LogWarning($"!!! GetAllPowerResultByServerActionAsync Serverdata.ServerResult '{lcServerData.ServerResult}' - AllPowerResult.ServerResult '{apr.ServerResult}'");
                        if (pmServeraction.SaveList?.Count > 0)
                        {
                            Logger.LogDebug($"!!! GetAllPowerResultByServerActionAsync savelist.RecalcType='{pmServeraction.SaveList[0].RecalcType}'");
                        }
                        // XSheetNameNotFound is logged as an error. Every other non-success status
                        // is logged at info level with the server message.
                        if (apr.ServerResult == EServerResult.XSheetNameNotFound)
                        {
                            Logger.LogError("Error: " + apr.ServerResultMessage);
                        }
                        else
                        {
                            Logger.LogInfo("Error: " + apr.ServerResultMessage);
                        }
                    }
                    else
                    {
                        Logger.Log($"GetAllPowerResultByServerActionAsync Serverdata.ServerResult '{lcServerData.ServerResult}' - AllPowerResult.ServerResult '{apr.ServerResult}'");

                        if (apr?.StarDataset?.ColDimIDs != null)
                        {
                            if (apr?.StarDataset?.RowDimIDs != null)
                            {
                                Logger.LogDebug("GetAllPowerResultByServerActionAsync: StarDataset ColDimIDs/RowDimIDs = " + apr?.StarDataset?.ColDimIDs.FirstOrDefault()?.MasterId + "/" + apr?.StarDataset?.RowDimIDs.FirstOrDefault()?.MasterId);
                            }
                        }
                        if (apr.TempDataSource != null && apr.TempDataSource.CubeId == null)
                        {
                            apr.TempDataSource.CubeId = apr.CubeID;
                        }
                    }
                    // The status merge follows the same rules as in the list variant, applied to
                    // the single result after logging.
                    if (lcServerData.ServerResult == EServerResult.SuccessCheckApprovalCode)
                    {
                        //Vorrang der Serverdata die Informationen in der AllPowerResult
                        apr.ServerResult = lcServerData.ServerResult;
                    }
                    else if (lcServerData.ServerResult != EServerResult.Succeeded &&
                            lcServerData.ServerResult != EServerResult.SucceededSelectionChanged)
                    {
                        apr.ServerResult = lcServerData.ServerResult;
                        if (lcServerData.ErrorList != null && lcServerData.ErrorList.Length > 0)
                        {
                            foreach (var error in lcServerData.ErrorList)
                            {
                                apr.ServerResultMessage = apr.ServerResultMessage + error + "\n";
                            }
                        }
                    }
                    else if (lcServerData.ServerResult == EServerResult.Succeeded && pmServeraction.ActionType == EActionType.SetFilterForPreparationOfOpenItAction)
                    {
                        //Bei 'SetFilterForPreparationOfOpenItAction' wollen wir im Fehlerfall (wenn AllPowerResult.ServerResult!=Succeeded) den Wert aus lcServerData übernehmen.
                        //Im Fehlerfall haben wir nämlich dort die von (Xylona) übergebenen Filterwerte (bereits verändert) und können durch Rückgabe dem User anbieten
                        //mit den veränderten Filterwerten komplett zu recalculieren. 2019-07-01
                        apr.ServerResult = EServerResult.Succeeded;
                    }
                }

                return apr;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        #endregion



        /// <summary>
        /// Wcf-Call-Methode: OpenAllPowerObject
        /// </summary>
        public async Task<ServerData> CallOpenAllPowerObjectAsync(ManagedAutoResetEvent ar, AllPowerInfos infos, IStarObj starobj, bool adHocIn, IStarMainPage starMainPage)
        {
            // serverdata stays null when the WCF call throws. That null selects the no-reply
            // dialog branch below and is also returned.
            ServerData serverdata = null;

            try
            {
                // The page's measured transfer speed is sent with each open request.
                infos.SpeedBytesPerSecond = starMainPage.SpeedBytesPerSecond;

                try
                {
                    // mySemaphoreSlim limits how many callers can be inside the open request at
                    // once. Release in finally frees the slot even when the call throws.
                    await mySemaphoreSlim.WaitAsync();
                    try
                    {
                        var t = rtTalveTroWcfServiceClient.OpenAllPowerObjectAsync(rtSessionInfos, infos);
                        // Result blocks this thread until the reply arrives while the semaphore
                        // slot is held. A faulted call comes out as an AggregateException, which
                        // the catch below records.
                        serverdata = t.Result;
                    }
                    finally
                    {
                        mySemaphoreSlim.Release();
                    }
                }
                catch (Exception ex)
                {

                    // Execution continues with serverdata null. The no-reply branch later reads
                    // ErrorStringAsyncDetails for its dialog text.
                    this.LogAndSetErrorString("CallOpenAllPowerObjectAsync", ex);

                }

                // starobj is dereferenced here before the reply is checked, so a null starobj ends
                // in the outer catch.
                var starLightLanravanObj = starobj.LanravanObj;
                if (serverdata != null)
                {
                    // The status checks run in this order. A missing object or a missing resource
                    // file marks the object NotAvailable, shows a dialog and returns. Any other
                    // non-success status returns without a dialog, and only Succeeded goes on to
                    // conversion.
                    if (serverdata.ServerResult == EServerResult.NObjectForThisLogin)
                    {
                        // Unlike the ResourceFileMissing branch, there is no null check on
                        // starLightLanravanObj here.
                        starLightLanravanObj.NotAvailable = true;
                        await starMainPage.ShowDialog("NoObject1", true, starLightLanravanObj.Name);
                        return serverdata;
                    }

                    if (serverdata.ServerResult == EServerResult.ResourceFileMissing)
                    {
                        if (starLightLanravanObj != null)
                        {
                            starLightLanravanObj.NotAvailable = true;
                        }

                        // Normalizing to empty strings leaves non-null values in the returned
                        // ServerData. StringResult and StringResult3 are the first and second
                        // format arguments of the localized 'resourceFileMissing' text.
                        if (string.IsNullOrEmpty(serverdata.StringResult))
                        {
                            serverdata.StringResult = "";
                        }

                        if (string.IsNullOrEmpty(serverdata.StringResult3))
                        {
                            serverdata.StringResult3 = "";
                        }
                        string lcText = string.Format("resourceFileMissing".GetLocalized(),
                            serverdata.StringResult, serverdata.StringResult3);
                        await starMainPage.ShowDialog(lcText, true);
                        return serverdata;
                    }
                    if (serverdata.ServerResult != EServerResult.Succeeded)
                    {
                        return serverdata;
                    }

                    if (serverdata.ServerResult == EServerResult.Succeeded)
                    {
                        // ErrorList may be null on success. Only the first "Possible
                        // SQL-Syntax error" message gets a dialog.
                        if (serverdata.ErrorList != null && serverdata.ErrorList.Length > 0)
                        {
                            // Check for "Possible SQL-Syntax error"
                            foreach (var err in serverdata.ErrorList)
                            {
                                if (err.Contains("Possible SQL-Syntax error"))
                                {
                                    await starMainPage.ShowDialog(err, false);
                                    break;
                                }
                            }

                        }
                    }
                }
                else
                {
                    // With no reply, the dialog first uses the status of the page's last
                    // ServerData. Otherwise ad-hoc opens stay silent, and full opens report either
                    // an unresponsive server or the raw details. The server is reported as
                    // unresponsive when the stored details contain NOTFOUND in any letter case,
                    // since they are upper-cased first.
                    if (starMainPage.LastServerData != null)
                    {
                        string lcLine = string.Format("Document could not be opened! Reason: {0}",
                            CalvoVia.Functions.EnumUtils.FirstName(starMainPage.LastServerData.ServerResult));
                        await starMainPage.ShowDialog(lcLine, false);
                    }
                    else if (!adHocIn)
                    {
                        string lcLine;
                        if (!string.IsNullOrEmpty(this.ErrorStringAsyncDetails) && this.ErrorStringAsyncDetails.ToUpper().Contains("NOTFOUND"))
                        {
                            lcLine = "Document could not be opened! Reason: Server does not respond.";
                        }
                        else
                        {
                            lcLine = string.Format("Document could not be opened! Reason: {0}",
                                this.ErrorStringAsyncDetails);
                        }

                        await starMainPage.ShowDialog(lcLine, false);
                    }
                    return serverdata;
                }

                // The reply is read with its own SerializerTypeResult and updates the page
                // statistics. A null result skips all object setup, but serverdata is still
                // returned.
                var result = this.ConvertByteToAllPowerResult(serverdata, starMainPage);

                if (result != null && result.ServerResult == EServerResult.Succeeded)
                {

                    // A non-empty XylonaSheetPath means the reply carries a file in Data2 and
                    // skips the table, graph, tacho and map setup. The file is written to the
                    // system temp folder under the server's file name, so 'reports/plan.xlsx'
                    // becomes the temp folder plus 'plan.xlsx'.
                    if (!string.IsNullOrEmpty(result.XylonaSheetPath))
                    {
                        // save this lanravan object as temporary file and set XylonaSheetPath to the path of that file
                        if (starobj != null)
                        {
                            starobj.XylonaSheetPath = result.XylonaSheetPath;
                            var lcTempPath = Path.GetTempPath();
                            // GetTempPath ends with a directory separator, so plain concatenation
                            // gives a valid file path.
                            lcTempPath += Path.GetFileName(result.XylonaSheetPath);
                            if (!string.IsNullOrEmpty(lcTempPath))
                            {
                                FileStream lcSaveFile = null;
                                try
                                {
                                    // File.Create overwrites an existing temp file of the same
                                    // name. A failure is swallowed and leaves lcSaveFile null, so
                                    // XylonaSheetPath keeps the server path.
                                    lcSaveFile = File.Create(lcTempPath);
                                }
                                catch (Exception)
                                {
                                }

                                if (lcSaveFile != null)
                                {
                                    var lcStreamData = serverdata.Data2;
                                    if (lcStreamData != null)
                                    {
                                        // XylonaSheetPath switches to the local file only after
                                        // the write. FileStream.Name gives the full path of the
                                        // created file.
                                        lcSaveFile.Write(lcStreamData, 0, lcStreamData.Length);
                                        lcSaveFile.Close();
                                        starobj.XylonaSheetPath = lcSaveFile.Name;
                                    }
                                }
                            }
                        }
                    }
                    else if (starLightLanravanObj != null)
                    {
                        // When the AllowOptimize2 setting is on, a hidden object gets BlockBuild
                        // unless another table references it. BlockBuild later keeps the object
                        // out of NeedsRebuildLanravanObjs in OpenAllPowerObjectTable.
                        if (!starLightLanravanObj.Visible && starMainPage.StarSettings.UserSettings.AllowOptimize2)
                        {
                            if (!starMainPage.BuildActions.IsReferencedTable(starLightLanravanObj.StarObj))
                            {
                                starLightLanravanObj.BlockBuild = true;
                            }
                        }

                        // This runs before the type-specific setup, so the object is already
                        // marked loaded, bound to the server instance id and given a DataSource.
                        OpenAllPowerObjectSetInfos(starLightLanravanObj, result);

                        var lcTableObj = starLightLanravanObj.Table;
                        var lcGraphObj = starLightLanravanObj.Graph;
                        var lcMapObj = starLightLanravanObj.Map;
                        var lcTachoObj = starLightLanravanObj.Tacho;
                        // Only one setup runs, picked in the order table, graph, tacho, map. An
                        // object holding several of these gets only the first.
                        if (lcTableObj != null)
                        {
                            OpenAllPowerObjectTable(starobj, lcTableObj, result, starLightLanravanObj, starMainPage);
                        }
                        else if (lcGraphObj != null)
                        {
                            OpenAllPowerObjectGraph(starobj, lcGraphObj, result, starLightLanravanObj, starMainPage);
                        }
                        else if (lcTachoObj != null)
                        {
                            OpenAllPowerObjectTacho(starobj, lcTachoObj, result, starLightLanravanObj, starMainPage);
                        }
                        else if (lcMapObj != null)
                        {
                            OpenAllPowerObjectMap(starobj, lcMapObj, result, starLightLanravanObj, starMainPage);
                        }

                        // Ad-hoc opens load dimensions if needed and fill the dataset at once.
                        // Full opens instead merge new traffic-light images into the page's image
                        // cache.
                        if (adHocIn)
                        {
                            if (starLightLanravanObj != null)
                            {
                                GetDimsIfNecessary(result, starMainPage);
                                FillDataset(starLightLanravanObj, result);

                            }

                        }
                        else
                        {
                            // Werden Traffic lights haben andere MasterIDs als jene im Client bereits existieren.
                            // D.h. es müssen diese neuen MasterIDs über die ImageCaches gefüllt werden
                            if (result.StarDataset?.NewTrafficlights != null && result.StarDataset.NewTrafficlights.Count > 0)
                            {
                                // Nur falls im Client ein Dokument besitzt und diese neuen Ampeln zu einem anderen Dokument gehören dann können diese mehrfach gefüllt werden
                                foreach (var item in result.StarDataset.NewTrafficlights)
                                {
                                    // Images are matched by ImageUid, and an item is added only
                                    // when no cached entry shares its uid. This way repeated opens
                                    // never add the same uid twice.
                                    bool lcNewBtlAdded = false;
                                    foreach (var entry in starMainPage.ImageCaches)
                                    {
                                        if (entry.ImageUid == item.ImageUid)
                                        {
                                            lcNewBtlAdded = true;
                                            break;
                                        }
                                    }
                                    if (!lcNewBtlAdded)
                                    {
                                        starMainPage.ImageCaches.Add(item);
                                    }
                                }
                            }
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Anything thrown during the dialogs, conversion or setup goes to the page's
                // handler under OpenItAction. The reply received so far is still returned.
                starMainPage.HandleException(EWcfFunction.OpenItAction, ex, true, starobj);
                return serverdata;
            }

            return serverdata;
        }

        /// <summary>
        /// This function called on full-open AND ad-hoc
        /// </summary>
        private void OpenAllPowerObjectTable(IStarObj starObjIn, ITableObj tobj, AllPowerResult result, IStarLightLanravanObj starLightLanravanObj, IStarMainPage starMainPage)
        {
            // Copies the table definition, cube id and block settings from the result onto the
            // table object. Only when starObjIn has a table view control does it rebuild the grid
            // definition, wire the input values and queue the object for rebuild.
            tobj.TableDef = result.TableDef;
            tobj.DataSource.CubeId = result.CubeID;
            starLightLanravanObj.BlockElementSettings = result.BlockElementSettings;
            var lcTableViewControl = starObjIn.GetSilverlightControlOriginalFe() as ITableViewControl;
            if (lcTableViewControl != null)
            {
                // The control's dataset is seeded from the result only when it has none. An
                // existing dataset is kept, and the Rows check below reads that kept dataset.
                if (lcTableViewControl.ActualAllPowerResult.StarDataset == null)
                {
                    lcTableViewControl.ActualAllPowerResult.StarDataset = result.StarDataset;
                }

                // A new GridDef is built from the new TableDef and replaces whatever the result
                // carried. The input values are then taken from the control of tobj.StarObj, which
                // can be a different control from starObjIn's.
                tobj.TableDef.GridDef = new GridDef(null, result.TableDef);
                var lcControl = tobj.StarObj.GetSilverlightControlOriginalFe() as ITableViewControl;
                if (lcControl != null && lcControl.SendValues == null)
                {
                    // SendValues is created only when missing, so an existing input-value object
                    // is reused and attached to the new GridDef.
                    lcControl.SendValues = new SendData();
                }
                if (lcControl != null)
                {
                    tobj.TableDef.GridDef.DataInputs = lcControl.SendValues;
                }

                if (lcTableViewControl.ActualAllPowerResult.StarDataset.Rows != null)
                {
                    // The dataset is filled here only when the table sets
                    // NoCalcOptimizePresentation and the control's dataset has Rows. Otherwise
                    // this method does not fill it.
                    if (tobj.TableDef.NoCalcOptimizePresentation)
                    {
                        // e.g. for trend bar charts !!! x-neg, x-pos!
                        FillDataset(starLightLanravanObj, result);
                    }
                }

                if (lcTableViewControl != null && !starLightLanravanObj.BlockBuild &&
                    !starLightLanravanObj.BlockBuildObject)
                {
                    // The Contains check keeps duplicates out of the rebuild list when the same
                    // object is opened more than once.
                    if (!starMainPage.NeedsRebuildLanravanObjs.Contains(starLightLanravanObj))
                    {
                        starMainPage.NeedsRebuildLanravanObjs.Add(starLightLanravanObj);
                    }
                }
            }
        }

        /// <summary>
        /// Deserializes ServerData.Data with the serializer type named in the reply. On success it
        /// adds byte counts and row counts to the page's statistics. It returns null for null
        /// serverdata, for null Data, or when deserialization fails, and a failure is logged.
        /// </summary>
        public AllPowerResult ConvertByteToAllPowerResult(
            ServerData serverdata, IStarMainPage starMainPage)
        {
            AllPowerResult lcResult = null;
            int lcSize = 0;

            if (serverdata != null)
            {
                if (serverdata.Data != null)
                {
                    try
                    {
                        var t = serverdata.SerializerTypeResult;
                        lcResult =
                            CompressAndSerializer.Deserialize<AllPowerResult>(serverdata.Data, out lcSize, t) as
                                AllPowerResult;
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.ToString());
                    }

                    // Zum Bestimmen der Datenmenge
                    if (lcResult != null)
                    {
                        // lcSize, the count Deserialize reports, goes to the uncompressed
                        // counters, while Data.Length goes to the compressed counters and
                        // DataVolume. For example, a 40,000-byte payload reported as 250,000 adds
                        // 250,000 and 40,000 respectively.
                        starMainPage.StatisticItems.UncompressedBytes += lcSize;
                        starMainPage.StatisticItems.CompressedBytes += serverdata.Data.Length;
                        starMainPage.StatisticItems.UncompressedBytesData += lcSize;
                        starMainPage.StatisticItems.CompressedBytesData += serverdata.Data.Length;

                        starMainPage.PerformanceInfo.DataVolume += serverdata.Data.Length;

                        if (lcResult.StarDataset != null)
                        {
                            if (lcResult.StarDataset.TextRows != null)
                            {
                                // TextCells and DataCells grow by the number of entries in
                                // TextRows and DataRows.
                                starMainPage.PerformanceInfo.TextCells += lcResult.StarDataset.TextRows.Count;
                            }

                            if (lcResult.StarDataset.DataRows != null)
                            {
                                starMainPage.PerformanceInfo.DataCells += lcResult.StarDataset.DataRows.Count;
                            }
                        }
                    }
                }
            }

            return lcResult;
        }

        /// <summary>
        /// Marks the object as loaded, binds it to the server-side instance through
        /// ActiveAllPowerControlID and takes the result's TempDataSource. When the result has none,
        /// a new StarDataSource holding only the result's CubeID is assigned, so DataSource is not
        /// left null.
        /// </summary>
        public void OpenAllPowerObjectSetInfos(IStarLightLanravanObj starLightLanravanObj, AllPowerResult result)
        {
            starLightLanravanObj.LoadedAllPowerObject = true;
            starLightLanravanObj.SetNetSesssionUID(result.ActiveAllPowerControlID);
            starLightLanravanObj.DataSource = result.TempDataSource;
            if (starLightLanravanObj.DataSource == null)
            {
                // Happens e.g. on Tacho
                starLightLanravanObj.DataSource = new StarDataSource();
                starLightLanravanObj.DataSource.CubeId = result.CubeID;
            }
        }

    }



}
