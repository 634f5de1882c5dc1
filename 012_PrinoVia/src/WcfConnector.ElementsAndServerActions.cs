/*
 * Runs calls to the WCF service client `rtTalveTroWcfServiceClient` on behalf of the presentation
 * layer and maps the replies onto local metadata, dims and page state. Element lookups split an
 * element id, find the dim locally and read captions or keys from it. Server actions flow from
 * `CallExecuteSeverAction`, which records the action and blocks on a private event, into
 * `CallExecuteServerAction` or its async twin. Both serialize the action and hold
 * `mySemaphoreSlim` around the service call before handing non-error replies to
 * `EvaluateServerActionResult`, which branches on the action type. `GetDimsIfNecessary` and
 * `LoadElementsIfNecessary` then make sure dims have their elements and attach element objects to
 * dataset rows and subset elements.
 */
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using PrinoVia.TalveTroWcf;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using VelnoNia;

namespace PrinoVia
{
    public partial class WcfConnector : IWcfConnector
    {
        /// <summary>
        /// Get current mem
        /// </summary>
        /// <param name="pmDbNameIn"></param>
        /// <param name="pmCubeIdIn"></param>
        /// <param name="pmDimTypeIn"></param>
        /// <param name="pmDatasetViewIdIn"></param>
        /// <param name="pmDatasetViewnodeIdIn"></param>
        /// <returns>Element</returns>
        public async Task<StarElement> GetActualMem(string pmDbNameIn, string pmCubeIdIn, EStarDimType pmDimTypeIn, string pmDatasetViewIdIn, string pmDatasetViewnodeIdIn)
        {
            // Every failure, whether a service fault or a deserialization error, is logged and
            // turned into null, so callers get null both for "nothing found" and for an error.
            try
            {
                LogTraffic("Awaiting GetActualMem...", false);

                // Only the service call itself is timed; the span is logged with format "F", so
                // 1.2345 seconds appears as "1.23".
                var lcStart = DateTime.Now;
                var lcServerData = await rtTalveTroWcfServiceClient.UWPGetActualMemAsync(rtSessionInfos, pmDbNameIn,
                    pmCubeIdIn, pmDimTypeIn, pmDatasetViewIdIn, pmDatasetViewnodeIdIn);
                var lcSpan = (DateTime.Now - lcStart);

                LogTraffic("GetActualMem finished after " + lcSpan.TotalSeconds.ToString("F") + $" sec", true);
                // A null payload means the server sent no id, and the method falls through to
                // return null.
                if (lcServerData.Data != null)
                {
                    // The payload is a BinaryFormatter-serialized `ElementId`; the `as` cast
                    // yields null if it holds another type, and the null check below then rejects
                    // it.
                    var lcElementId = CompressAndSerializer.Deserialize<ElementId>(
                        lcServerData.Data, out _, CompressAndSerializer.ESerializerType.BinaryFormatter) as ElementId;
                    if (lcElementId is not null && !string.IsNullOrEmpty(lcElementId.ID))
                    {
                        // The id is resolved locally against the cube's loaded dims; no further
                        // server call is made.
                        var lcTheCube = AllStarCubes.GetCubeByID(pmCubeIdIn);
                        if (lcTheCube is not null)
                        {
                            // The first dim whose master id matches and which allows the id's view
                            // wins; a dim that matches the master id without that view does not
                            // end the search, and later dims are still checked.
                            foreach (var item in lcTheCube.Dims)
                            {
                                if (item.DimId.MasterId.Equals(lcElementId.DimId.MasterId))
                                {
                                    foreach (var view in item.AllAllowedViews)
                                    {
                                        if (view.ViewId.Equals(lcElementId.DimId.ViewId))
                                        {
                                            // The view check only decides which dim is used; the
                                            // element itself is looked up by its full ID in that
                                            // dim.
                                            return item.MemByID(lcElementId.ID);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                // Reached when there is no payload, the id is empty, the cube is unknown, or no
                // dim/view pair matches.
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// Everything before the first dot is passed to `GetStarDim` as the dim part, so "D12.7"
        /// uses "D12"; an id without a dot is passed whole.
        /// </summary>
        public StarElement GetStarElement(string pmMemTupelId, string pmViewId, string pmDatabaseName)
        {
            var lcSplit = pmMemTupelId.Split('.');
            var lcStarDim = GetStarDim(lcSplit[0], pmViewId, pmDatabaseName);
            if (lcStarDim != null)
            {
                // `AssureMetaData` is awaited synchronously on this thread, and its returned dim
                // replaces `lcStarDim`, so the lookup below runs on that returned instance.
                lcStarDim = AsyncHelpers.RunSync<StarDim>(() => 
                { 
                    return rtStarHelper.AssureMetaData(lcStarDim); 
                });

                // The full tuple id, not only the part after the dot, is used for the element
                // lookup.
                return lcStarDim.GetElementById(pmMemTupelId);
            }
            return null;
        }

        /// <summary>
        /// Uses the same dim lookup as `GetStarElement` but without `AssureMetaData`; a missing dim
        /// or element gives an empty string.
        /// </summary>
        public string GetAlias(string pmMemTupelId, string pmViewId, int pmNumber, string pmDatabaseName)
        {
            var lcSplit = pmMemTupelId.Split('.');
            var lcStarDim = GetStarDim(lcSplit[0], pmViewId, pmDatabaseName);
            if (lcStarDim != null)
            {
                var lcElement = lcStarDim.GetElementById(pmMemTupelId);
                if (lcElement != null)
                    return GetAlias(lcElement, pmNumber);
            }
            return "";
        }

        /// <summary>
        /// `pmNumber` is 1-based: with three captions, 2 returns `Captions[1]`, while 4 falls back
        /// to `Caption`; null `Captions` makes the `?.Count` comparison false and also falls back
        /// to `Caption`.
        /// </summary>
        private string GetAlias(StarElement lcStarElement, int pmNumber)
        {
            if (lcStarElement.Captions?.Count >= pmNumber)
            {
                return lcStarElement.Captions[pmNumber - 1];
            }
            return lcStarElement.Caption;
        }

        /// <summary>
        /// Mirrors `GetAlias` but reads from `Keys`; a missing dim or element gives an empty
        /// string.
        /// </summary>
        public string GetKey(string pmMemTupelId, string pmViewId, int pmNumber, string pmDatabaseName)
        {
            var lcSplit = pmMemTupelId.Split('.');
            var lcStarDim = GetStarDim(lcSplit[0], pmViewId, pmDatabaseName);
            if (lcStarDim != null)
            {
                var lcElement = lcStarDim.GetElementById(pmMemTupelId);
                if (lcElement != null)
                    return GetKey(lcElement, pmNumber);
            }
            return "";
        }

        /// <summary>
        /// Same 1-based rule as `GetAlias`; when the number is past the end of `Keys`, or `Keys` is
        /// null, the element's `Caption` is returned instead of a key.
        /// </summary>
        private string GetKey(StarElement lcStarElement, int pmNumber)
        {
            if (lcStarElement.Keys?.Count >= pmNumber)
            {
                return lcStarElement.Keys[pmNumber - 1];
            }
            return lcStarElement.Caption;
        }

        /// <summary>
        /// API Function for executing server action
        /// </summary>
        /// <param name="objectuidIn"></param>
        /// <param name="serveraction"></param>
        /// <param name="reset"></param>
        /// <param name="starLightLanravanObjIn"></param>
        public void CallExecuteSeverAction(string objectuidIn,
            ServerAction serveraction, ManagedAutoResetEvent reset, IStarLightLanravanObj starLightLanravanObjIn,
            List<ServerAction> actionListIn, bool calledfromadhoc, IStarMainPage starMainPage)
        {
            // The action type is rewritten on the caller's object before anything else, so the
            // lists, the server and the evaluation all see `DoChangeView`.
            if (serveraction.ActionType == EActionType.DoChangeViewContext)
                serveraction.ActionType = EActionType.DoChangeView;

            // When the object is not available, the action is neither recorded nor sent; only its
            // own event is set, so anyone waiting on it is released.
            if (starLightLanravanObjIn != null && starLightLanravanObjIn.NotAvailable)
            {
                if (serveraction.ManagedAutoResetEvent != null)
                {
                    serveraction.ManagedAutoResetEvent.Set();
                }
                return;
            }

            if (starMainPage is not null)
            {
                if (starMainPage.PresProject != null)
                {
                    // A project-wide block drops the action the same way; in this case the
                    // statistics counter below is not incremented.
                    if (starMainPage.PresProject.TempBlockActions)
                    {
                        if (serveraction.ManagedAutoResetEvent != null)
                        {
                            serveraction.ManagedAutoResetEvent.Set();
                        }
                        return;
                    }

                    // `ResultStarElement` is cleared so a value left by an earlier `DoDelete` is
                    // not read as this action's result.
                    starMainPage.ResultStarElement = null;
                    starMainPage.StatisticItems.NumberServerAction += 1;
                }
            }

            // `StartTime` is stamped here; on a successful build, `EndTime` is set in
            // `EvaluateServerActionResult` through `ActServerAction`.
            serveraction.StartTime = DateTime.Now;
            serveraction.Batch = false;


            try
            {
                // The action goes into either the ad hoc list or the page's build list, and is
                // also added to the object's `StarObj` list when there is one; a failure while
                // adding is only logged and the action still runs.
                if (calledfromadhoc || starMainPage is null)
                    actionListIn.Add(serveraction);
                else
                    starMainPage.BuildActions.ActionList.Add(serveraction);

                if (starLightLanravanObjIn != null && starLightLanravanObjIn.StarObj != null)
                    starLightLanravanObjIn.StarObj.ActionList.Add(serveraction);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }



            // Ad hoc calls ignore `objectuidIn` and take the object's `SessionObjectUid`, or an
            // empty string when there is no object.
            if (calledfromadhoc)
            {
                string lcMyObjectUid = "";

                if (starLightLanravanObjIn != null)
                    lcMyObjectUid = starLightLanravanObjIn.SessionObjectUid;

                serveraction.ObjectUid = lcMyObjectUid;
            }
            else
            {
                serveraction.ObjectUid = objectuidIn;
            }

            // `ActServerAction` is assigned before execution so that evaluation can set `EndTime`
            // on this same action.
            if (starLightLanravanObjIn != null)
            {
                if (starLightLanravanObjIn.Table != null)
                    serveraction.HideColActions = starLightLanravanObjIn.Table.HideColActions;

                serveraction.PageObjIndex = starLightLanravanObjIn.MultipleLanravanObjIndex;

                starLightLanravanObjIn.ActServerAction = serveraction;
            }

            // This private event is passed as `ar`; each exit path of `CallExecuteServerAction`
            // sets it, including the early return through `EvaluateServerActionResult`.
            var lcMre = new ManagedAutoResetEvent(false);

            CallExecuteServerAction(lcMre, serveraction, reset,
            starLightLanravanObjIn, calledfromadhoc, starMainPage);

            // Because `CallExecuteServerAction` runs synchronously and sets `lcMre` before
            // returning, this wait pairs with that signal.
            lcMre.WaitOne();

              // A `DoQueryValues` action with `BoolParam1` set is excluded from the dataset
              // post-processing below.
              bool lcHasDist = serveraction.ActionType == EActionType.DoQueryValues && serveraction.BoolParam1;

            // Post-processing runs only for actions that are not `QueryPB`,
            // `HierarchiesAttributes`, `MemberTupelsAttributes` or the query above, and only when
            // the object holds a result.
            if (serveraction.ActionType != EActionType.QueryPB
                && serveraction.ActionType != EActionType.HierarchiesAttributes
                && serveraction.ActionType != EActionType.MemberTupelsAttributes
                && lcHasDist == false
                && starLightLanravanObjIn != null && starLightLanravanObjIn.LastAllPowerResult != null)
            {
                var lcDataset = starLightLanravanObjIn.LastAllPowerResult.StarDataset;
                // The action's own event has already been set inside `CallExecuteServerAction`, so
                // returning early here does not leave its waiter blocked.
                if (lcDataset.Rows == null)
                   return;

                // Hole alle Dimensionen
                GetDimsIfNecessary(starLightLanravanObjIn.LastAllPowerResult, starMainPage);

                FillDataset(starLightLanravanObjIn, starLightLanravanObjIn.LastAllPowerResult);
            }

            // The action's waiter is signalled once more after post-processing has finished.
            if (serveraction.ManagedAutoResetEvent != null)
            {
                serveraction.ManagedAutoResetEvent.Set();
            }
        }


        /// <summary>
        /// Runs the action synchronously and signals `ar`, the action's own event and `reset`
        /// before returning. On the path where `EvaluateServerActionResult` returns true, only `ar`
        /// and the action's event are set, not `reset`.
        /// </summary>
        public void CallExecuteServerAction(
            ManagedAutoResetEvent ar, ServerAction actionIn, ManagedAutoResetEvent reset,
            IStarLightLanravanObj starLightLanravanObjIn, bool calledfromadhoc, IStarMainPage starMainPage)
        {
            LogStarFunktion(nameof(CallExecuteServerAction), true);

            try
            {
                // Serialization is inside the outer try, so if it fails, the semaphore and the
                // service call are skipped, the error is logged and the signals at the end still
                // run.
                var lcRawActionIn = CompressAndSerializer.Serialize(actionIn, CompressAndSerializer.ESerializerType.NewtonsoftCompression);

                mySemaphoreSlim.WaitAsync().GetAwaiter();
                try
                {
                    // `.Result` blocks this thread until the reply arrives; a faulted call throws
                    // here and is caught by the inner catch.
                    var lcServerData = rtTalveTroWcfServiceClient.ExecuteServerActionAsync(
                        rtSessionInfos, lcRawActionIn).Result;

                    // Logging and the page's last server infos are updated before the result code
                    // is checked, so they reflect failed replies too.
                    LogPastAsyncWoErrorAndSetLastServerInfos(nameof(CallExecuteServerAction), lcServerData, starMainPage);


                    if (starMainPage != null)
                    {
                        // `ReturnStrings` is overwritten for every action, including failed ones.
                        starMainPage.ReturnStrings = lcServerData.StringResults;
                    }

                    // Favorites are written to the global user settings, not to the page.
                    if (actionIn.ActionType == EActionType.DoSetUserFavorites)
                    {
                        StarSettings.UserSettings.ElementFavorites = lcServerData.ElementFavorites;
                    }
                    else if (actionIn.ActionType == EActionType.DoCopyAdHocQueryOnDatasetFromPB)
                    {
                        if (starMainPage != null)
                        {
                            starMainPage.ReturnData = lcServerData.Data;
                            starMainPage.ReturnData2 = lcServerData.Data2;
                        }
                    }

                    // Failed `Terminate` actions are not shown as errors; they go on to
                    // `EvaluateServerActionResult` like successful replies.
                    if (lcServerData.ServerResult != EServerResult.Ok && actionIn.ActionType != EActionType.Terminate)
                    {
                        IStarObj lcStarObj = null;
                        if (starLightLanravanObjIn != null)
                            lcStarObj = starLightLanravanObjIn.StarObj;

                        if (starMainPage != null)
                            starMainPage.ShowCompletedError(EWcfFunction.ExecuteServerActionCompleted,
                                lcServerData.ServerResult, null, lcStarObj);
                        // The error path signals all three events itself and returns; the
                        // `finally` block still releases the semaphore.
                        ar.Set();

                        if (actionIn.ManagedAutoResetEvent != null)
                        {
                            actionIn.ManagedAutoResetEvent.Set();
                        }

                        if (reset != null)
                        {
                            reset.Set();
                        }
                        return;
                    }


                    // True means `EvaluateServerActionResult` has already signalled `ar` and the
                    // action's event, so the end signals are skipped; the semaphore is still
                    // released in `finally`.
                    if (EvaluateServerActionResult(actionIn, starLightLanravanObjIn, calledfromadhoc, starMainPage, lcServerData, ar))
                        return;
                }
                catch (Exception ex)
                {
                    // Exceptions from the call or from the evaluation are logged here, the
                    // semaphore is released, and control falls through to the end signals.
                    LogAndSetErrorString($"{nameof(CallExecuteServerAction)}", ex);
                }
                finally
                {
                    mySemaphoreSlim.Release();
                }
            }
            catch (Exception ex)
            {
                LogAndSetErrorString($"{nameof(CallExecuteServerAction)}", ex);
                // Unlike the inner catch, this one also clears the page's last server infos.
                starMainPage?.SetLastServerInfos(null);
            }

            // Normal completion and both caught-exception paths end here and release every waiter.
            if (actionIn.ManagedAutoResetEvent != null)
            {
                actionIn.ManagedAutoResetEvent.Set();
            }

            if (reset != null)
            {
                reset.Set();
            }
            ar.Set();
        }


        /// <summary>
        /// The awaitable twin of `CallExecuteServerAction`: it has no `ar` or `reset` parameters
        /// and signals only the action's own event. It waits on the semaphore with `await`, so the
        /// caller's thread is not blocked.
        /// </summary>
        public async Task CallExecuteServerActionAsync(ServerAction actionIn,
            IStarLightLanravanObj starLightLanravanObjIn, bool calledfromadhoc, IStarMainPage starMainPage)
        {
            LogStarFunktion(nameof(CallExecuteServerActionAsync), true);
            try
            {
                var lcRawActionIn = CompressAndSerializer.Serialize(actionIn, CompressAndSerializer.ESerializerType.NewtonsoftCompression);

                await mySemaphoreSlim.WaitAsync();
                try
                {
                    var lcServerData = await rtTalveTroWcfServiceClient.ExecuteServerActionAsync(rtSessionInfos, lcRawActionIn);
                    LogPastAsyncWoErrorAndSetLastServerInfos(nameof(CallExecuteServerActionAsync), lcServerData, starMainPage);

                    if (starMainPage != null)
                    {
                        starMainPage.ReturnStrings = lcServerData.StringResults;
                    }

                    if (actionIn.ActionType == EActionType.DoSetUserFavorites)
                    {
                        StarSettings.UserSettings.ElementFavorites = lcServerData.ElementFavorites;
                    }
                    else if (actionIn.ActionType == EActionType.DoCopyAdHocQueryOnDatasetFromPB)
                    {
                        if (starMainPage != null)
                        {
                            starMainPage.ReturnData = lcServerData.Data;
                            starMainPage.ReturnData2 = lcServerData.Data2;
                        }
                    }

                    // As in the synchronous version, failed `Terminate` replies are not reported
                    // and continue to evaluation.
                    if (lcServerData.ServerResult != EServerResult.Ok && actionIn.ActionType != EActionType.Terminate)
                    {
                        IStarObj lcStarObj = null;
                        if (starLightLanravanObjIn != null)
                            lcStarObj = starLightLanravanObjIn.StarObj;

                        starMainPage?.ShowCompletedError(EWcfFunction.ExecuteServerActionCompleted,
                            lcServerData.ServerResult, null, lcStarObj);

                        if (actionIn.ManagedAutoResetEvent != null)
                        {
                            actionIn.ManagedAutoResetEvent.Set();
                        }

                        return;
                    }


                    // Null is passed for `arIn`, so the early-return branch of the evaluation sets
                    // only the action's event.
                    if (EvaluateServerActionResult(actionIn, starLightLanravanObjIn, calledfromadhoc, starMainPage, lcServerData, null))
                        return;
                }
                catch (Exception ex)
                {
                    LogAndSetErrorString(nameof(CallExecuteServerActionAsync), ex);
                }
                finally
                {
                    mySemaphoreSlim.Release();
                }
            }
            catch (Exception ex)
            {
                LogAndSetErrorString(nameof(CallExecuteServerActionAsync), ex);
                starMainPage?.SetLastServerInfos(null);
            }
            if (actionIn.ManagedAutoResetEvent != null)
            {
                actionIn.ManagedAutoResetEvent.Set();
            }
        }



        /// <summary>
        /// Handles a reply by action type, and the first matching branch wins. It returns true only
        /// for an ad hoc reply whose dataset has null `Rows`, after signalling the events itself;
        /// otherwise it returns false. Most branches use `starMainPage` without a null check, so
        /// callers that reach them need a page.
        /// </summary>
        private bool EvaluateServerActionResult(
            ServerAction actionIn, IStarLightLanravanObj starLightLanravanObjIn, bool calledfromadhoc,
            IStarMainPage starMainPage, ServerData serverdata, ManagedAutoResetEvent? arIn)
        {
            if (actionIn.ActionType == EActionType.DoDelete)
            {
                // The payload is a BinaryFormatter-serialized `StarElement`; the `as` cast leaves
                // null on a type mismatch.
                starMainPage.ResultStarElement = CompressAndSerializer.Deserialize<StarElement>(serverdata.Data,
                    out _, CompressAndSerializer.ESerializerType.BinaryFormatter) as StarElement;
            }
            else if (actionIn.ActionType == EActionType.ExportXLS2)
            {

                var lcCompressedXlsData = serverdata.Data;
                var lcResultName = serverdata.StringResult;
                var lcResultWorkbook = serverdata.StringResult2;
                var lcResultWorkSheet = serverdata.StringResult3;
                // The first extra string is appended to the name with "#", so "Report" plus ["Q1"]
                // becomes "Report#Q1".
                if (serverdata.StringResults != null && serverdata.StringResults.Length > 0)
                {
                    lcResultName = $"{lcResultName}#{serverdata.StringResults[0]}";
                }

                if (lcCompressedXlsData != null)
                {
                    // `BoolParam1`, `BoolParam3`, the ad hoc flag and the action type are passed
                    // through to the page unchanged.
                    starMainPage.SaveDynamicXlsExport(lcCompressedXlsData, lcResultName, lcResultWorkbook, lcResultWorkSheet,
                        actionIn.BoolParam1, calledfromadhoc, actionIn.BoolParam3, actionIn.ActionType);
                }
                else
                {
                    // When no workbook bytes come back, the page shows a dialog with this text key
                    // instead of saving.
                    var lcTempString = "CantCreateExcelSheet";
                    starMainPage.ShowDialog(lcTempString, true);
                }
            }
            else if (actionIn.ActionType == EActionType.SettingsExportRequested)
            {
                // Bytes and names are stored as two separate lists, taken from `DataList` and
                // `StringResults`.
                starMainPage.ExportFilesInBytes = serverdata.DataList;
                starMainPage.ExportFileNames =  serverdata.StringResults;
            }
            else if (actionIn.ActionType == EActionType.UploadingCustomerSVGReady)
            {
            }
            else if (actionIn.ActionType == EActionType.ExportJobStatus)
            {
                // For export job status, only `StringResult3` is kept, in the object's
                // `BasisValues`.
                starLightLanravanObjIn.BasisValues = serverdata.StringResult3;
            }
            else if (actionIn.ActionType == EActionType.ExclusionForTreeSpec)
            {
                // The payload is a serialized dim whose elements are the exclusions. They go to
                // the object when there is one; otherwise they are stored on this connector and
                // copied to the page's server functions. A deserialization failure is only logged.
                if (serverdata.Data != null)
                {
                    var lcData = serverdata.Data;
                    if (lcData != null)
                        try
                        {
                            var lcExcluded = GetDimFromBytes(lcData, true);
                            if (starLightLanravanObjIn != null)
                                starLightLanravanObjIn.ExclusionElements = lcExcluded.Elements;
                            else
                            {
                                ExclusionElementListByTreeSpec = lcExcluded.Elements;
                                starMainPage.WcfServerFunctions.ExclusionElementListByTreeSpec = ExclusionElementListByTreeSpec;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex.ToString());
                        }
                }
            }
            else if (serverdata.Data != null && serverdata.DataList == null)
            {

                // This is the generic single-result branch: `Data` without `DataList`. It only
                // does work when there is an object.
                if (starLightLanravanObjIn != null)
                {
                    var lcString = "WcfASyncClient_ExecuteServerActionCompleted " + starLightLanravanObjIn.Name;
                    Logger.Log(lcString);



                    // The page converts the raw reply into the object's result, and any earlier
                    // multi results are dropped so the two do not coexist.
                    starLightLanravanObjIn.LastAllPowerResult = starMainPage.WcfServerFunctions.ConvertByteToAllPowerResult(serverdata);
                    if (starLightLanravanObjIn.StarObj != null)
                        starLightLanravanObjIn.StarObj.MultiResults = null;

                    // An ad hoc reply without rows ends evaluation early and signals both events,
                    // which makes the caller skip its end signals.
                    if (calledfromadhoc)
                    {
                        if (starLightLanravanObjIn.LastAllPowerResult.StarDataset.Rows == null)
                        {
                            if (actionIn.ManagedAutoResetEvent != null)
                            {
                                actionIn.ManagedAutoResetEvent.Set();
                            }

                            arIn?.Set();
                            return true;
                        }
                    }

                    // These checks only log; the decision to build is made by the condition below.
                    if (starLightLanravanObjIn.LastAllPowerResult == null)
                    {
                        lcString = "lastserverresult is null";
                        Logger.Log(lcString);
                    }
                    else
                    {
                        if (starLightLanravanObjIn.LastAllPowerResult.ServerResult != EServerResult.Ok)
                        {
                            lcString = "lastserverresult is bad " + starLightLanravanObjIn.LastAllPowerResult.ServerResult.ToString();
                            Logger.Log(lcString);
                        }
                    }

                    if (starLightLanravanObjIn.LastAllPowerResult != null &&
                        starLightLanravanObjIn.LastAllPowerResult.ServerResult == EServerResult.Ok)
                    {

                        // A hidden object is marked `BlockBuild` when `AllowOptimize2` is on and
                        // `BuildActions` does not report its `StarObj` as referenced.
                        if ((starLightLanravanObjIn.Visible == false) && StarSettings.UserSettings.AllowOptimize2 &&
                            !starMainPage.BuildActions.IsReferencedTable(starLightLanravanObjIn.StarObj))
                        {
                            starLightLanravanObjIn.BlockBuild = true;
                        }

                        if (starLightLanravanObjIn.ActServerAction != null)
                        {
                            starLightLanravanObjIn.ActServerAction.EndTime = DateTime.Now;
                        }

                        // Only the first `SaveList` entry is checked; the favorite recalc types
                        // (assign, create, delete, rename) skip the rebuild.
                        var lcBuild = true;
                        try
                        {
                            if (actionIn.SaveList != null)
                                if (actionIn.SaveList.Count > 0)
                                {
                                    if (actionIn.SaveList[0].RecalcType == RecalcStarAllPower.ERecalcStarAllPower.AssignUserFavorites
                                        || actionIn.SaveList[0].RecalcType == RecalcStarAllPower.ERecalcStarAllPower.CreateUserFavorite
                                        || actionIn.SaveList[0].RecalcType == RecalcStarAllPower.ERecalcStarAllPower.DeleteUserFavorite
                                        || actionIn.SaveList[0].RecalcType == RecalcStarAllPower.ERecalcStarAllPower.RenameUserFavorite)
                                    {
                                        lcBuild = false;
                                    }
                                }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex);
                        }

                        if (lcBuild == true)
                        {
                            // Normal calls rebuild through `BuildActions.ShowLanravanObj`; ad hoc
                            // calls load dims and fill the dataset here instead.
                            if (calledfromadhoc == false)
                                starMainPage.BuildActions.ShowLanravanObj("ExecuteServeraction", false,
                                    true, true, false, starLightLanravanObjIn.StarObj, "");
                            else
                            {
                                GetDimsIfNecessary(starLightLanravanObjIn.LastAllPowerResult, starMainPage);
                                FillDataset(starLightLanravanObjIn, starLightLanravanObjIn.LastAllPowerResult);

                            }
                        }
                    }
                    else
                    {
                        // Logs a failed or missing result; nothing is built.
                        lcString = "BadCallServerAction ";
                        if (starLightLanravanObjIn.LastAllPowerResult == null)
                        {
                            lcString = lcString + " null";
                        }
                        Logger.Log(lcString);
                    }
                }
                else if (actionIn.ActionType == EActionType.Terminate && serverdata.ServerResult != EServerResult.Ok)
                {
                    // A failed `Terminate` reply that carries data but has no object clears
                    // `StringParam1`.
                    actionIn.StringParam1 = "";
                }
            } else if (serverdata.DataList != null && starLightLanravanObjIn != null)
            {
                // Multi-result replies are handled only when there is an object. The conversion
                // also hands back, through `out`, a result that carries the document definition.
                var lcString = "WcfASyncClient_ExecuteServerActionCompleted " + starLightLanravanObjIn.Name;
                Logger.Log(lcString);

                AllPowerResult appwresultFromDocDef = null;
                var lcResults = starMainPage.WcfServerFunctions.ConvertByteToAllPowerResultMulti(
                    serverdata, out appwresultFromDocDef);
                if (lcResults != null)
                {
                    // The object's `StarObj` is used without a null check here.
                    starLightLanravanObjIn.StarObj.MultiResults = lcResults;
                    if (lcResults != null)
                    {
                        for (int i = 0; i < lcResults.Count; i++)
                        {
                            var item = lcResults[i];
                            // Dims are loaded only for results that are Ok; an exception for one
                            // result is logged so the remaining results are still processed.
                            if (item.ServerResult == EServerResult.Ok)
                            {
                                try
                                {
                                    GetDimsIfNecessary(item, starMainPage);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log($"Anzahl Docs nicht ok {ex}");
                                }
                            }
                        }
                    }
                }
                // The document definition goes to `StarObj` and, when the object also implements
                // `IMultiObj`, to the object itself.
                if (appwresultFromDocDef != null)
                {
                    starLightLanravanObjIn.StarObj.MultiDocDef = appwresultFromDocDef.MultiDocDef;
                    if (starLightLanravanObjIn is IMultiObj multiObj)
                    {
                        multiObj.MultiDocDef = appwresultFromDocDef.MultiDocDef;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// extracted from serveraction
        /// </summary>
        /// <param name="compressed"></param>
        /// <param name="forcecompressed"></param>
        /// <returns></returns>
        private StorageDim GetDimFromBytes(byte[] compressed, bool forcecompressed)
        {
            // Deserializes a BinaryFormatter payload into a `StorageDim`, timing the work; a
            // payload of another type yields null through the `as` cast.
            var start = Time.StartTime();
            var lcDim = CompressAndSerializer.Deserialize<StorageDim>(compressed,
                                    out _, CompressAndSerializer.ESerializerType.BinaryFormatter) as StorageDim;
            Time.Duration(start);
            return lcDim;
        }

        /// <summary>
        /// The inverse of `GetDimFromBytes`: BinaryFormatter serialization with timing, where the
        /// size returned through `out` is discarded.
        /// </summary>
        private byte[] CompressDim(StorageDim dimIn)
        {
            var start = Time.StartTime();
            var lcResult = CompressAndSerializer.Serialize(
                                    dimIn, out int _, CompressAndSerializer.ESerializerType.BinaryFormatter);

            Time.Duration(start);
            return lcResult;

        }


        public void FillDataset(IStarLightLanravanObj starLightLanravanObj, AllPowerResult lastallpowerresult)
        {
        }

        /// <summary>
        /// Writes a result only when `logData` is set: first all slicer captions on one line, then
        /// one line per data row, such as "Row 3, Col 0 Value = 12 ; ".
        /// </summary>
        private void LogDataSet(
            IStarLightLanravanObj starLightLanravanObjIn)
        {
            if (logData == true)
            {
                if (starLightLanravanObjIn != null)
                {
                    if (starLightLanravanObjIn.AllPowerData.StarDataset.Slicers != null)
                    {
                        string lcStringx = "";
                        foreach (var item in starLightLanravanObjIn.AllPowerData.StarDataset.Slicers)
                        {
                            lcStringx = lcStringx + " " + item.Caption;
                        }

                        Logger.Log(lcStringx);
                    }

                    if (starLightLanravanObjIn.AllPowerData.StarDataset.DataRows != null)
                    {
                        foreach (var item in starLightLanravanObjIn.AllPowerData.StarDataset.DataRows)
                        {
                            string lcString = "Row " + item.RowNumber.ToString() + ", ";

                            foreach (var itemcol in item.StarDataCols)
                            {
                                lcString = lcString + "Col " + itemcol.Col.ToString() + " Value = " + itemcol.Val.ToString() + " ; ";
                            }

                            Logger.Log(lcString);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If dimensions are not loaded yet, load them from server and cache them
        /// </summary>
        /// <param name="result"></param>
        public void GetDimsIfNecessary(AllPowerResult result, IStarMainPage starMainPage)
        {
            // Every row dim is loaded first, and the first row dim id then acts as the master dim
            // for resolving row elements.
            if (result.StarDataset != null && result.StarDataset.RowDimIDs != null)
            {
                foreach (var rowDimId in result.StarDataset.RowDimIDs)
                {
                    LoadElementsIfNecessary(rowDimId, starMainPage);
                }

                var lcMasterRowDimId = result.StarDataset.RowDimIDs[0];
                var lcRowDim = GetDimFromDimId(lcMasterRowDimId, true);
                if (result.StarDataset.Rows != null)
                {
                    foreach (var item in result.StarDataset.Rows)
                    {
                        // Lade die Elemente mit den Row IDs
                        if (item.ElementNumID >= 0 && lcRowDim != null)
                        {
                            // The element id is built as master id, dot, numeric id, so master
                            // "D5" and number 12 give "D5.12"; rows with a negative number are
                            // skipped.
                            item.ElementID = lcRowDim.DimId.MasterId + "." + item.ElementNumID;
                            // The element is looked up in the user's metadata dims and attached to
                            // the row even if the lookup returns null.
                            var lcElement = ExtendedUserInfos.MetaData.Dims.GetElementByID(lcRowDim, item.ElementID);
                            item.Element = lcElement;
                            // A caption is filled in only for value rows that lack one; existing
                            // captions are kept.
                            if (item.ColRowType == ColRowDefinition.EColRowType.Value && item.Caption == null)
                            {
                                if (lcElement != null)
                                {
                                    item.Caption = GetMenCaption(lcElement);
                                }

                            }
                        }
                    }
                }
            }


            // Column dims are loaded the same way; unlike rows, no elements are resolved here.
            if (result.StarDataset != null && result.StarDataset.ColDimIDs != null)
            {
                foreach (var colDimId in result.StarDataset.ColDimIDs)
                {
                    LoadElementsIfNecessary(colDimId, starMainPage);
                }
            }


            // Lade die Elemente mit den ColIDs
            if (result.StarDataset != null
                && result.StarDataset.ColDimIDs != null && result.StarDataset.ColDimIDs.Length > 0)
            {
                // Subsets are processed only when at least one column dim id exists, and each side
                // only when its first subset has elements.
                var lcMasterColDimId = result.StarDataset.ColDimIDs[0];
                var lcColDim = GetDimFromDimId(lcMasterColDimId, true);

                // Hole auch alle Subsets schon mal
                if (result.StarDataset != null)
                {
                    // row
                    if (result.TempDataSource.RowSubsets.Subsets.Count > 0
                        && result.TempDataSource.RowSubsets.Subsets[0].SubsetElements != null)
                    {
                        // Each row subset gets empty attributes if it has none, and its elements
                        // are bound to the dim's element and `DimId`; a `SetExtensions` failure on
                        // one element is only logged.
                        foreach (var subset in result.TempDataSource.RowSubsets.Subsets)
                        {

                            if (subset.SyreVoAttributes == null)
                                subset.SyreVoAttributes = new StarAttributes();

                            var lcDim = LoadElementsIfNecessary(subset.DimId, starMainPage);
                            foreach (var element in subset.SubsetElements)
                            {
                                if (lcDim != null)
                                {
                                    var lcSearchElement = lcDim.GetElementById(element.ElementId);
                                    if (lcSearchElement != null)
                                    {
                                        element.Element = lcSearchElement;
                                        element.DimId = lcDim.DimId;
                                    }
                                }

                                try
                                {
                                    SetExtensions(element);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(ex.Message);
                                }
                            }
                        }
                    }

                    // col
                    if (result.StarDataset != null)
                    {
                        if (result.TempDataSource.ColSubsets.Subsets.Count > 0
                            && result.TempDataSource.ColSubsets.Subsets[0].SubsetElements != null)
                        {
                            // Column subsets call `LoadElementsIfNecessary` for every element, and
                            // a dim that already has elements is not fetched again. `subset.Dim`
                            // is set only if empty, `DimId` is not copied onto the elements, and
                            // `SetExtensions` runs only when the dim was found.
                            foreach (var subset in result.TempDataSource.ColSubsets.Subsets)
                            {
                                if (subset.SyreVoAttributes == null)
                                    subset.SyreVoAttributes = new StarAttributes();

                                foreach (var element in subset.SubsetElements)
                                {
                                    var lcDim = LoadElementsIfNecessary(subset.DimId, starMainPage);
                                    if (subset.Dim == null)
                                    {
                                        subset.Dim = lcDim;
                                    }

                                    if (lcDim != null)
                                    {
                                        var lcSearchElement = lcDim.GetElementById(element.ElementId);
                                        if (lcSearchElement != null)
                                        {
                                            element.Element = lcSearchElement;
                                        }
                                        try
                                        {


                                            SetExtensions(element);
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.Log(ex.Message);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SetExtensions(StarSubsetElement iStarSubsetElement)
        {
        }

        /// <summary>
        /// Fetches a dim's elements only when the dim is known but its `Elements` list is null. On
        /// success the dim returned by `CallGetElements` replaces the local one. On failure the
        /// error is logged and the dim is returned without elements. An unknown dim id returns
        /// null.
        /// </summary>
        public StarDim LoadElementsIfNecessary(
            DimId dimid, IStarMainPage starMainPage)
        {
            var lcDim = GetDimFromDimId(dimid, true);
            if (lcDim != null && lcDim.Elements == null)
            {
                var lcRowTuplePID = new PresItemInfos();
                lcRowTuplePID.DimId = dimid.Clone();
                // The request is marked as coming from the connector, with its own `DimId` built
                // from the one passed in.
                lcRowTuplePID.ItemSource = PresItemInfos.EItemSource.FromWcfConnector;

                try
                {
                    lcDim = CallGetElements(lcDim, lcRowTuplePID, starMainPage, false);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }

            return lcDim;
        }
    }
}
