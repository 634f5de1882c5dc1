/*
 * Wraps calls to the WCF service for server file listings, table and column names, general
 * settings, language and message polling, and resolves cube and dimension metadata for the
 * signed-in user. Each server call sends rtSessionInfos through rtTalveTroWcfServiceClient, with
 * request data serialized by CompressAndSerializer and the reply deserialized the same way.
 * Failures are logged and turned into empty arrays, null or "" rather than thrown, except in
 * CallSetLanguageAsync and GetDimsAndViews. Dimension lookups go through GetStarDim and
 * GetDimFromDimId, which fall back to rtStarDimsCache. AssureMetaData loads elements from the
 * server and fills that cache, so MetaDataFromCache only returns elements for dims that were
 * loaded earlier. A background loop polls for messages every 15 seconds while PollMessages is
 * true, appends them to rtLanravanMessages and raises OnNewMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalmeVo.WPF.Localization;
using Localization = GalmeVo.WPF.Localization.Localization;
using VelnoNia;
using PrinoVia.Helpers;
using PrinoVia.Models;
using PrinoVia.TalveTroWcf;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Functions;

namespace PrinoVia
{
    public partial class WcfConnector : IWcfConnector
    {
        /// <summary>
        /// Raised with no arguments after AddSyreVoMessage or a polling round has appended to
        /// LanravanMessages; handlers read the list themselves to get the new entries.
        /// </summary>
        public event NewMessage OnNewMessage;

        /// <summary>
        /// Sends the directory and search pattern through the generic GetFiles function and returns
        /// the file names from the reply; an empty reply or any exception yields an empty array
        /// instead of null.
        /// </summary>
        public async Task<string[]> GetServerFiles(string pmDirectory, string pmSearchPattern)
        {
            try
            {

                // The server receives a two-element array in the order [directory, pattern], so
                // the order of these items must not change.
                var data = CompressAndSerializer.Serialize(new string[] { pmDirectory, pmSearchPattern }, CompressAndSerializer.ESerializerType.BinFormatter);
                var serverData = await rtTalveTroWcfServiceClient.StarlightFunctionAsync(rtSessionInfos, EStarlightFunction.GetFiles, data);


                // The null-conditional check covers both a null ServerData reply and a reply
                // without data bytes.
                if (serverData?.Data != null && serverData.Data.Length > 0)
                {
                    var listData = CompressAndSerializer.Deserialize<string[]>(serverData.Data,out int length, CompressAndSerializer.ESerializerType.BinFormatter) as string[];
                    return listData;
                }
                else
                {
                    return new string[0];
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
            return new string[0];
        }

        /// <summary>
        /// Passes the connection spec array to GetTableNames unchanged and follows the same pattern
        /// as GetServerFiles: a deserialized name array on success, otherwise an empty array.
        /// </summary>
        public async Task<string[]> GetTableNamesAsync(string[] pmDbcSpec)
        {
            try
            {
                var data = CompressAndSerializer.Serialize(pmDbcSpec, CompressAndSerializer.ESerializerType.BinFormatter);
                var serverData = await rtTalveTroWcfServiceClient.StarlightFunctionAsync(rtSessionInfos, EStarlightFunction.GetTableNames, data);
                if (serverData?.Data != null && serverData.Data.Length > 0)
                {
                    var listData = CompressAndSerializer.Deserialize<string[]>(serverData.Data,out int length, CompressAndSerializer.ESerializerType.BinFormatter) as string[];
                    return listData;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
            return new string[0];
        }

        public async Task<string[]> GetColumnNamesAsync(string[] pmDbcSpec, string pmTableOrViewName)
        {
            try
            {
                // The table or view name is added after the spec items, e.g. spec ["a","b"] with
                // "T" is sent as ["a","b","T"], so the server reads the name from the last slot.
                var data = CompressAndSerializer.Serialize(Append(pmDbcSpec, pmTableOrViewName), CompressAndSerializer.ESerializerType.BinFormatter);
                var serverData = await rtTalveTroWcfServiceClient.StarlightFunctionAsync(rtSessionInfos, EStarlightFunction.GetColumnNames, data);
                if (serverData?.Data != null && serverData.Data.Length > 0)
                {
                    var listData = CompressAndSerializer.Deserialize<string[]>(serverData.Data, out int length, CompressAndSerializer.ESerializerType.BinFormatter) as string[];
                    return listData;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
            return new string[0];
        }

        /// <summary>
        /// Builds a new array one slot longer and leaves the input untouched; a null listedItems
        /// throws here, which GetColumnNamesAsync catches and turns into an empty result.
        /// </summary>
        private string[] Append(string[] listedItems, string newItem)
        {
            var res = new string[listedItems.Length + 1];
            for (var i = 0; i < listedItems.Length; i++)
            {
                res[i] = listedItems[i];
            }

            res[listedItems.Length] = newItem;
            return res;
        }


        /// <summary>
        /// Local copy of the general settings, assigned by GetGenSettings and SetGenSettings;
        /// GetGenSettingsAsync itself does not assign it unless it has to write repaired settings
        /// back.
        /// </summary>
        public StarGenSettings StarGenSettings { get; private set; }

        /// <summary>
        /// Fetches the settings, times the round trip and deserializes the reply. It fills missing
        /// defaults through fixGenSettings and, if anything was filled, pushes the repaired object
        /// back through SetGenSettings, which also stores it in StarGenSettings. It returns null
        /// when the reply has no data or when any step throws, including a null reply whose Data
        /// access fails.
        /// </summary>
        public async Task<StarGenSettings> GetGenSettingsAsync()
        {
            try
            {
                LogTraffic("Awaiting GetGenSettingsAsync...", false);
                byte[] surveyParam = null;
                var lcStart = DateTime.Now;
                var serverData = await rtTalveTroWcfServiceClient.GetGenSettingsAsync(rtSessionInfos, surveyParam);
                var lcSpan = DateTime.Now - lcStart;
                // "F" prints the seconds in fixed-point form, e.g. 1.234 sec appears as 1.23 under
                // a culture that uses two decimals.
                LogTraffic($"GetGenSettingsAsync finished after {lcSpan.TotalSeconds.ToString("F")} sec", true);
                if (serverData.Data != null)
                {
                    var genSettings = CompressAndSerializer.Deserialize<StarGenSettings>(serverData.Data,out int length, CompressAndSerializer.ESerializerType.BinFormatter) as StarGenSettings;

                    // SetGenSettings is awaited before returning, so the server copy and
                    // StarGenSettings already hold the repaired values when the caller gets the
                    // object.
                    if (fixGenSettings(genSettings))
                    {
                        //the settings were out of date, renew them
                        await SetGenSettings(genSettings);
                    }

                    return genSettings;
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }            
        }

        /// <summary>
        /// Repairs the settings in place and returns true if at least one value was filled in. Only
        /// null values are replaced, so an existing empty font list or empty title is kept. The
        /// order matters: XylonaExportSettings is created before its three tables are checked, and
        /// the tables before their Title1 values, so each later check can dereference safely.
        /// </summary>
        private bool fixGenSettings(StarGenSettings genSettingsIn)
        {
            bool hasChanged = false;

            if (genSettingsIn.AvailableFontNames == null)
            {
                // The default list has eight font names and is used only when the server sent
                // none.
                genSettingsIn.AvailableFontNames = new[]
                {
                    "Arial",
                    "Comic Sans MS",
                    "Courier New",
                    "Georgia",
                    "Tahoma",
                    "Times New Roman",
                    "Segoe UI",
                    "Verdana"
                };
                hasChanged = true;
            }

            if (genSettingsIn.XylonaExportSettings == null)
            {
                genSettingsIn.XylonaExportSettings = new PresXylonaExportExt();
                hasChanged = true;
            }
            // This relies on XylonaExportSettings being non-null, which the block above
            // guarantees.
            if (genSettingsIn.XylonaExportSettings.DynamicTable == null)
            {
                hasChanged = true;
                genSettingsIn.XylonaExportSettings.DynamicTable = new PresXylonaExport();
            }
            if (genSettingsIn.XylonaExportSettings.StaticTable == null)
            {
                hasChanged = true;
                genSettingsIn.XylonaExportSettings.StaticTable = new PresXylonaExport();
            }
            if (genSettingsIn.XylonaExportSettings.InputTable == null)
            {
                hasChanged = true;
                genSettingsIn.XylonaExportSettings.InputTable = new PresXylonaExport();
            }

            // Each title is looked up through localization by key, with the English text as the
            // second argument.
            if (genSettingsIn.XylonaExportSettings.DynamicTable.Title1 == null)
            {
                hasChanged = true;
                genSettingsIn.XylonaExportSettings.DynamicTable.Title1 = Localization.LocalizationFuncs.GetTs("DynamischeTabelle", "Dynamic table:");
            }
            if (genSettingsIn.XylonaExportSettings.StaticTable.Title1 == null)
            {
                hasChanged = true;
                genSettingsIn.XylonaExportSettings.StaticTable.Title1 = Localization.LocalizationFuncs.GetTs("StatischeTabelle", "Static table:");
            }
            if (genSettingsIn.XylonaExportSettings.InputTable.Title1 == null)
            {
                hasChanged = true;
                genSettingsIn.XylonaExportSettings.InputTable.Title1 = Localization.LocalizationFuncs.GetTs("DynamischeEingabetabelle", "Dynamic input table:");
            }

            return hasChanged;
        }

        /// <summary>
        /// Refreshes StarGenSettings from the server. A null result from GetGenSettingsAsync also
        /// sets the property to null. The returned string is "" on every path.
        /// </summary>
        public async Task<string> GetGenSettings()
        {
            string error = "";
            try
            {
                StarGenSettings = await GetGenSettingsAsync();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return error;
            }

            return error;

        }

        /// <summary>
        /// Stores the settings locally before sending them, so StarGenSettings reflects the new
        /// object even when the server call fails. It returns the server's result string, or ""
        /// when sending throws.
        /// </summary>
        public async Task<string> SetGenSettings(StarGenSettings genSettingsIn)
        {
            string error = "";
            try
            {
                StarGenSettings = genSettingsIn;
                return await SetGenSettingsAsync(genSettingsIn);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return error;
            }
        }

        /// <summary>
        /// Serializes the whole settings object with BinFormatter, sends it, logs the elapsed time
        /// and returns the server's result string. Any exception is logged and mapped to "".
        /// </summary>
        private async Task<string> SetGenSettingsAsync(StarGenSettings genSettingsIn)
        {

            try
            {
                LogTraffic("Awaiting SetGenSettingsAsync...", false);
                byte[] data = CompressAndSerializer.Serialize(genSettingsIn, CompressAndSerializer.ESerializerType.BinFormatter);

                var lcStart = DateTime.Now;
                var lcResult = await rtTalveTroWcfServiceClient.SetGenSettingsAsync(rtSessionInfos, data);
                var lcSpan = DateTime.Now - lcStart;
                LogTraffic($"SetGenSettingsAsync finished after {lcSpan.TotalSeconds.ToString("F")} sec (result={lcResult}", true);
                return lcResult;
            }
            catch (Exception ex1)
            {
                Logger.Log(ex1);
                return "";
            }
        }

        /// <summary>
        /// Asks the server to switch language, hands the result to the main page and then sets evt
        /// so a thread waiting on it can continue. evt is set for every returned result, Exception
        /// included. A thrown call is logged and rethrown before either Set is reached.
        /// </summary>
        public async Task CallSetLanguageAsync(ManagedAutoResetEvent evt, int langIndex, IStarMainPage starMainPage)
        {
            try
            {
                var serverResult = await rtTalveTroWcfServiceClient.SetLanguageAsync(rtSessionInfos, langIndex);
                starMainPage.SetLastServerResult(serverResult);
                // Both branches end in evt.Set; the early return only skips the final Set below.
                if (serverResult != EServerResult.Exception)
                {
                    evt.Set();
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                throw;
            }

            evt.Set();
        }

        /// <summary>
        /// A simpler variant that ignores the EServerResult and swallows exceptions after logging
        /// them, so callers cannot tell whether the switch succeeded.
        /// </summary>
        public async Task SetLanguageAsync(int langIndex)
        {
            try
            {
                await rtTalveTroWcfServiceClient.SetLanguageAsync(rtSessionInfos, langIndex);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Decides whether LogPastAsyncWoError leaves its success message in
        /// ErrorStringAsyncDetails or clears the field.
        /// </summary>
        public bool ShowErrors { get; set; }

        /// <summary>
        /// Writes a debug tag such as "START Load", or "END Load" when doStart is false, and resets
        /// ErrorStringAsyncDetails to "" at both start and end.
        /// </summary>
        private void LogStarFunktion(string sFunctionsNameIn, bool doStart = true)
        {
            string startEndTag;

            if (doStart)
            {
                startEndTag = $"START {sFunctionsNameIn}";
            }
            else
            {
                startEndTag = $"END {sFunctionsNameIn}";
            }
            Logger.LogDebug(startEndTag);

            ErrorStringAsyncDetails = "";
        }

        private void SimpleLog(string stringIn)
        {
            Logger.Log($"WcfServerFkt log: {stringIn}");
        }

        private void LogAndSetErrorString(string sFunctionsNameIn, Exception ex)
        {
            Logger.Log($"After {sFunctionsNameIn} - with Exception: {ex}");
            // Keeps the full ex.ToString() text, including the stack trace, so callers can show
            // details after the call returns.
            ErrorStringAsyncDetails = ex.ToString();
        }


        /// <summary>
        /// set Log String
        /// </summary>
        /// <param name="sFunctionsNameIn"></param>
        private void LogPastAsyncWoError(string sFunctionsNameIn)
        {
            // The message is always logged. ErrorStringAsyncDetails receives it only when
            // ShowErrors is set; otherwise the field is cleared, so text from an earlier failure
            // does not survive a successful call.
            string lcErrTxt = $"After server return from {sFunctionsNameIn} - without Exception";
            Logger.Log(lcErrTxt);
            if (ShowErrors)
            {
                ErrorStringAsyncDetails = lcErrTxt;
            }
            else
            {
                ErrorStringAsyncDetails = "";
            }
        }

        private void LogPastAsyncWoErrorAndSetLastServerInfos(
            string sFunctionsNameIn,
            ServerData serverdata,
            IStarMainPage starMainPageIn)
        {
            // A null reply returns at once, so nothing is logged and the main page keeps its
            // previous server infos; the null branch of SetLastServerInfos is therefore not
            // reached from here.
            if (serverdata == null)
            {
                return;
            }

            if (serverdata.ErrorList != null && serverdata.ErrorList.Length > 0)
            {
                for (int i = 0; i < serverdata.ErrorList.Length; i++)
                {
                }
            }
            if (serverdata.WarningList != null && serverdata.WarningList.Length > 0)
            {
                for (int i = 0; i < serverdata.WarningList.Length; i++)
                {
                }
            }

            // Logging happens before the reply is copied onto the page.
            LogPastAsyncWoError(sFunctionsNameIn);

            SetLastServerInfos(serverdata, starMainPageIn);

            return;
        }

        /// <summary>
        /// Copies the result code, the reply object and both result strings onto the main page. A
        /// null page does nothing. A null reply marks the page as Error and clears both strings to
        /// "".
        /// </summary>
        private void SetLastServerInfos(ServerData serverdata, IStarMainPage starMainPage)
        {
            if (starMainPage == null)
            {
                return;
            }

            if (serverdata == null)
            {
                starMainPage.LastServerResult = EServerResult.Error;
                starMainPage.LastServerData = null;
                starMainPage.ReturnString = "";
                starMainPage.ReturnString2 = "";
            }
            else
            {
                starMainPage.LastServerResult = serverdata.ServerResult;

                starMainPage.LastServerData = serverdata;
                starMainPage.ReturnString = serverdata.StringResult;
                starMainPage.ReturnString2 = serverdata.StringResult2;

            }
        }

        void EndedServerFunc(EWcfFunction function)
        {
            // These overloads all end in the four-argument version with defaults null, 0 and "";
            // only the function and the message reach the log.
            EndedServerFunc(function, null, 0);
        }

        void EndedServerFunc(EWcfFunction function, ServerData serverdata, int comprsssize)
        {
            EndedServerFunc(function, serverdata, comprsssize, "");
        }
        void EndedServerFunc(EWcfFunction function, ServerData serverdata, int comprsssize, string message)
        {
            Logger.Log($"EndedServerFunc. Function: {function}  - Message: {message}");
        }


        /// <summary>
        /// Returns the live list instance, so callers see entries added later by polling or
        /// AddSyreVoMessage.
        /// </summary>
        public List<LanravanMessage> LanravanMessages
        {
            get
            {
                return rtLanravanMessages;
            }
        }

        /// <summary>
        /// PollMessages is set before the task starts so the loop's first check passes. Setting it
        /// to false ends the loop after its current sleep. Each call starts another loop of its
        /// own.
        /// </summary>
        public void StartSyreVoMessagesPolling()
        {
            PollMessages = true;
            var t = new Task(PollNewSyreVoMessages);
            t.Start();
        }

        /// <summary>
        /// Whitespace-only or null text is ignored. Other text is added under the localized
        /// "WelcomeMessage" title with no images, and subscribers are notified at once.
        /// </summary>
        public void AddSyreVoMessage(string pmNewSyreVoMessage)
        {
            if (string.IsNullOrWhiteSpace(pmNewSyreVoMessage))
            {
                return;
            }
            rtLanravanMessages.Add(new LanravanMessage("WelcomeMessage".GetLocalized(), pmNewSyreVoMessage, null));
            OnNewMessage?.Invoke();
        }

        /// <summary>
        /// Each round asks the server for missed messages. Titles come from StringResults and are
        /// matched to messages by index, so with three messages and two titles the third message
        /// gets "". The single image list from Data2 is attached to every message of that round.
        /// OnNewMessage fires once per round, only when at least one message arrived. Exceptions
        /// are logged and the loop carries on.
        /// </summary>
        private async void PollNewSyreVoMessages()
        {
            while (PollMessages)
            {
                try
                {
                    var serverData = await GetSyreVoMessages();
                    if (serverData?.Data != null)
                    {
                        var title = serverData.StringResults;
                        var message = CompressAndSerializer.Deserialize<string[]>(serverData.Data,out int length, CompressAndSerializer.ESerializerType.BinFormatter) as string[];
                        var imagedata = CompressAndSerializer.Deserialize<List<byte[]>>(serverData.Data2,out length, CompressAndSerializer.ESerializerType.BinFormatter) as List<byte[]>;
                        if (message != null && message.Length > 0)
                        {
                            for (var i = 0; i < message.Length; i++)
                            {
                                var mes = message[i];
                                var titl = "";
                                if (title != null && title.Length > i)
                                {
                                    titl = title[i];
                                }

                                rtLanravanMessages.Add(new LanravanMessage(titl, mes, imagedata));
                            }

                            OnNewMessage?.Invoke();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }

                // A pause of 15000 ms, so requests go out about every 15 seconds plus the time
                // each call takes.
                Thread.Sleep(15000);
            }
        }


        /// <summary>
        /// Wraps a GetMissedSyreVoMessages action in a ServerAction and sends it serialized with
        /// MessagePack, unlike the BinFormatter payloads used elsewhere here. Any exception yields
        /// null without a log entry, and the polling loop treats null as no new messages.
        /// </summary>
        public async Task<ServerData> GetSyreVoMessages()
        {
            try
            {
                var serverAction = new ServerAction { ActionType = EActionType.GetMissedSyreVoMessages };
                var serializedServerAction = CompressAndSerializer.Serialize(serverAction, CompressAndSerializer.ESerializerType.MessagePack);
                return await rtTalveTroWcfServiceClient.ExecuteServerActionAsync(rtSessionInfos, serializedServerAction);
            }

            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Returns the metadata's own list when it has entries, otherwise a new empty list, so
        /// callers never receive null. Items added to that empty list are not stored anywhere.
        /// </summary>
        public List<UserGroup> GroupMemberships
        {
            get
            {
                if (rtExtendedUserInfos?.MetaData?.UserGroups?.Count > 0)
                {
                    return rtExtendedUserInfos?.MetaData?.UserGroups;
                }

                return new List<UserGroup>();
            }
        }

        /// <summary>
        /// Uses the caption of the first database in the metadata; with no metadata or no databases
        /// the result is "".
        /// </summary>
        public string PrimaryDatabaseName
        {
            get
            {
                if (rtExtendedUserInfos?.MetaData?.Databases?.Count > 0)
                {
                    return rtExtendedUserInfos.MetaData.Databases[0].Caption;
                }

                return "";
            }
        }

        /// <summary>
        /// Created on the first access and reused afterwards, with this connector passed in.
        /// </summary>
        public IStarHelper StarHelper
        {
            get
            {
                if (rtStarHelper == null)
                {
                    rtStarHelper = new StarHelper(this);
                }
                return rtStarHelper;
            }
        }

        /// <summary>
        /// Returns the same instance as StarHelper cast to the concrete type; the cast yields null
        /// if rtStarHelper holds a different IStarHelper implementation.
        /// </summary>
        public StarHelper StarHelperForUWP
        {
            get
            {
                return StarHelper as StarHelper;
            }
        }


        /// <summary>
        /// Scans the databases linearly and returns the first one whose caption matches exactly,
        /// case included. It returns null when nothing matches, when there is no metadata, or when
        /// the scan throws (for example on a null Databases list).
        /// </summary>
        private StarDatabase GetStarDatabase(string pmCaption)
        {
            try
            {
                if (rtExtendedUserInfos != null && rtExtendedUserInfos?.MetaData != null)
                {
                    foreach (StarDatabase starDatabase in rtExtendedUserInfos.MetaData.Databases)
                    {
                        if (starDatabase.Caption.Equals(pmCaption))
                        {
                            return starDatabase;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }

        }

        /// <summary>
        /// Resolves the database by caption first, then returns the first of its cubes whose
        /// CubeId.ID matches exactly, or null.
        /// </summary>
        private StarCube GetCube(string pmDatabaseCaption, string pmCubeId)
        {
            try
            {
                var lcStarDb = GetStarDatabase(pmDatabaseCaption);

                if (lcStarDb != null)
                {
                    foreach (StarCube starCube in lcStarDb.Cubes)
                    {
                        if (starCube.CubeId.ID.Equals(pmCubeId))
                        {
                            return starCube;
                        }
                    }
                }
                return null;

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }


        /// <summary>
        /// pmCheckViews selects Dims, which include views, when true, and DimsNoViews when false.
        /// An unknown database or cube yields null.
        /// </summary>
        public StarDims GetDims(string pmDatabaseCaption, string pmCubeId, bool pmCheckViews = true)
        {
            try
            {
                var lcStarCube = GetCube(pmDatabaseCaption, pmCubeId);
                if (lcStarCube != null)
                {
                    if (pmCheckViews)
                    {
                        return lcStarCube.Dims;
                    }
                    else
                    {
                        return lcStarCube.DimsNoViews;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        public StarDims GetDimsAndViews(StarDim dim)
        {
            // There are no null checks here, so missing user infos or metadata throw to the
            // caller.
            return rtExtendedUserInfos.MetaData.Dims.GetDimAndViews(dim);
        }

        /// <summary>
        /// Compares lower-cased captions ordinally, so "account" sorts before "Year". A null
        /// caption throws, and the pair is then treated as equal (0).
        /// </summary>
        private int CaptionComparison(StarDim pmDimIn, StarDim pmDimToCompareIn)
        {
            try
            {
                return (string.CompareOrdinal(pmDimIn.Caption.ToLower(), pmDimToCompareIn.Caption.ToLower()));

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return 0;
            }
        }

        /// <summary>
        /// Collects the dims of every cube in the named database, skipping ones already added by
        /// Contains, and sorts the result by caption. Each cube is looked up again through GetCube,
        /// so only cubes whose ID is found again in this database contribute. An unknown database
        /// yields null.
        /// </summary>
        public StarDims GetAllDimsAndViews(string pmDatabaseCaption)
        {
            try
            {
                var lcStarDb = GetStarDatabase(pmDatabaseCaption);

                if (lcStarDb != null)
                {
                    var allDimAndViews = new StarDims();
                    foreach (StarCube starCube in lcStarDb.Cubes)
                    {
                        var accessibleCube = GetCube(pmDatabaseCaption, starCube.CubeId.ID);

                        if (accessibleCube != null)
                        {
                            foreach (StarDim starDimAndView in starCube.Dims)
                            {
                                if (!allDimAndViews.Contains(starDimAndView))
                                {
                                    allDimAndViews.Add(starDimAndView);
                                }
                            }
                        }
                    }
                    allDimAndViews.Sort(CaptionComparison);
                    return allDimAndViews;
                }

                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        public bool FetchKeys { get; set; }
        public bool FetchAttributes { get; set; }

        private async Task<StorageDim> GetSerializedItemsAsync(StarDim pmStarDim)
        {
            try
            {
                // Only the four ids are copied into a new DimId. Keys and attributes are always
                // requested, and the adhoc flag comes from WcfStaticInstances.
                var presItemInfos = new PresItemInfos2
                {
                    DimId = new DimId()
                    {
                        DatabaseId = pmStarDim.DimId.DatabaseId,  
                        ViewId = pmStarDim.DimId.ViewId,
                        DefaultViewId = pmStarDim.DimId.DefaultViewId,
                        MasterId = pmStarDim.DimId.MasterId
                    },
                    NeedsKeys = true,
                    NeedsAttributes = true,
                    IsAdhoc = WcfStaticInstances.IsAdhoc
                };

                //erst Nachricht rausschreiben und danach erst den Server abfragen...
                LogTraffic($"Awaiting GetElements '{pmStarDim.Caption}'...", false);

                var lcStart = DateTime.Now;
                var serverData = await rtTalveTroWcfServiceClient.GetSerializedItemsAsync(rtSessionInfos, presItemInfos);
                
                var lcSpan = DateTime.Now - lcStart;
                // The counters add up across all calls on this connector, e.g. after calls of 0.50
                // and 1.25 sec the log reports 2 calls and 1.75 sec. They are updated even when
                // the reply has no data.
                rtGetElementsCalls++;
                rtGetElementsTotalTime += lcSpan;

                LogTraffic($"GetElements finished after {lcSpan.TotalSeconds.ToString("F")} sec. Total time for {rtGetElementsCalls} GetElement calls = {rtGetElementsTotalTime.TotalSeconds.ToString("F")} sec.", false);

                // A null reply throws on this access; the catch logs it and returns null.
                if (serverData.Data != null)
                {
                    var dim = CompressAndSerializer.Deserialize<StorageDim>(serverData.Data,out int length, CompressAndSerializer.ESerializerType.BinFormatter) as StorageDim;

                    return dim;
                }            
            }
            catch (Exception e)
            {
                Logger.Log(e);
                return null;
            }
            return null;
        }



        /// <summary>
        /// Loads elements only when Elements is null, so a dim holding an empty list is not
        /// requested again. Each loaded element points back to this dim and gets ElementTempIndex
        /// in server order, e.g. 0, 1, 2 for three elements. The dim is cached even when nothing
        /// came back, in which case its Elements stay null. The same instance is always returned.
        /// </summary>
        internal async Task<StarDim> AssureMetaData(StarDim pmStardim)
        {
            try
            {
                if (pmStardim != null)
                {
                    if (pmStardim.Elements == null)
                    {
                        var lcStart = DateTime.Now;
                        Logger.Log($"START AssureMetaData '{pmStardim.Caption}'");

                        Logger.LogDebug("-> GetSerializedItemsAsync");
                        StorageDim storageDim = await GetSerializedItemsAsync(pmStardim);
                        Logger.LogDebug("<- GetSerializedItemsAsync");

                        if (storageDim != null)
                        {
                            if (storageDim.Elements != null && storageDim.Elements.Count > 0)
                            {
                                int index = 0;
                                foreach (var element in storageDim.Elements)
                                {
                                    element.Dim = pmStardim;
                                    element.ElementTempIndex = index++;
                                }
                            }
                            pmStardim.Elements = storageDim.Elements;
                            pmStardim.Stamp = storageDim.Stamp;
                        }

                        // Caching happens whether or not the load succeeded, so a cache entry can
                        // lack elements.
                        AddToCache(pmStardim);

                        var lcSpan = DateTime.Now - lcStart;
                        Logger.Log($"END AssureMetaData: Dim caption: '{pmStardim.Caption}' Number elements: {pmStardim.Elements?.Count} Total time: {lcSpan.TotalSeconds.ToString("F")} sec");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            return pmStardim;
        }

        /// <summary>
        /// Assigning through the indexer adds a new entry or replaces an existing one for that
        /// DimId; a null dim throws and is only logged.
        /// </summary>
        private void AddToCache(StarDim pmStarDim)
        {
            try
            {
                rtStarDimsCache[pmStarDim.DimId] = pmStarDim;

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// On a cache hit it copies Elements and Stamp into the given dim and returns the cached
        /// instance, which may be a different object. On a miss it returns the input unchanged.
        /// Null input, or an exception, yields null.
        /// </summary>
        public StarDim MetaDataFromCache(StarDim pmStarDim)
        {
            try
            {
                if (pmStarDim == null)
                {
                    return null;
                }

                if (rtStarDimsCache.ContainsKey(pmStarDim.DimId))
                {
                    var item = rtStarDimsCache[pmStarDim.DimId];
                    pmStarDim.Elements = item.Elements;
                    pmStarDim.Stamp = item.Stamp;

                    return item;
                }

                return pmStarDim;

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }


        /// <summary>
        /// Resolves Dim only when it is missing: the master id comes from the element ID through
        /// GetDimId and pmDatabaseName is used as the DatabaseId, after which that dim's elements
        /// are loaded from the server. A dim that cannot be found stays null, since AssureMetaData
        /// ignores null.
        /// </summary>
        internal async Task<StarElement> AssureMetaData(StarElement pmStarElement, string pmDatabaseName)
        {
            try
            {
                if (pmStarElement.Dim == null)
                {
                    pmStarElement.Dim = GetStarDim(GetDimId(pmStarElement), pmStarElement.ViewId, pmDatabaseName);
                    await AssureMetaData(pmStarElement.Dim);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            return pmStarElement;
        }

        /// <summary>
        /// A cache-only counterpart to the method above with no server call. Dim ends up as
        /// whatever MetaDataFromCache returns, so on a hit it becomes the cached instance.
        /// </summary>
        internal StarElement MetaDataFromCache(StarElement pmStarElement, string pmDatabaseName)
        {
            try
            {
                if (pmStarElement.Dim == null)
                {
                    pmStarElement.Dim = GetStarDim(GetDimId(pmStarElement), pmStarElement.ViewId, pmDatabaseName);
                    pmStarElement.Dim = MetaDataFromCache(pmStarElement.Dim);
                }
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }

            return pmStarElement;
        }


        public StarCubes AllStarCubes
        {
            get
            {
                // There is no null guarding, so accessing this before user infos and metadata
                // exist throws.
                return rtExtendedUserInfos.MetaData.Cubes;
            }
        }
        public StarDims GetStarCubeDimensions(StarCube cube)
        {
            return rtExtendedUserInfos.MetaData.Dims.GetDimsAndViewsForCube(cube);

        }
        /// <summary>
        /// Requires both arguments to be non-empty and searches all cubes in the metadata for an
        /// exact match on both the database caption and the cube ID. Unlike GetCube, it does not go
        /// through the database's own cube list.
        /// </summary>
        public StarCube GetStarCube(string pmDatabaseCaption, string pmCubeId)
        {
            try
            {
                if (!string.IsNullOrEmpty(pmDatabaseCaption) && !string.IsNullOrEmpty(pmCubeId))
                {
                    if (rtExtendedUserInfos?.MetaData != null)
                    {
                        foreach (StarCube starCube in rtExtendedUserInfos.MetaData.Cubes)
                        {
                            if (starCube.CubeId.DatabaseCaption.Equals(pmDatabaseCaption) && starCube.CubeId.ID.Equals(pmCubeId))
                            {
                                return starCube;
                            }
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }

        }

        public StarDim GetStarDim(string pmMasterId, string pmViewId, string pmDatabaseId)
        {
            try
            {
                // Only the master id, view id and database id are set. GetDimFromDimId then copies
                // this DimId's default AllowedViewIds onto the dim it finds.
                var lcDimId = new DimId
                {
                    MasterId = pmMasterId,
                    ViewId = pmViewId,
                    DatabaseId = pmDatabaseId
                };

                return GetDimFromDimId(lcDimId, true);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// Takes the first half of the dot-separated segments of the element ID. For example
        /// "Acc.100" gives "Acc", "A.B.x.y" gives "A.B", "A.B.C" gives "A" (3/2 = 1), and an ID
        /// without dots gives "". A null ID is logged and yields "".
        /// </summary>
        private string GetDimId(StarElement pmStarElement)
        {
            try
            {
                var paths = pmStarElement.ID.Split('.');
                if (paths.Length == 2)
                {
                    return paths[0];
                }

                var sb = new StringBuilder();
                for (int i = 0; i < (paths.Length / 2); i++)
                {
                    if (i > 0)
                    {
                        sb.Append(".");
                    }
                    sb.Append(paths[i]);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return "";
            }
        }

        /// <summary>
        /// With pmCheckView it tries an exact DimId match, then falls back to the master id.
        /// Without it, only DimsNoViews is searched by master id. If the first element's ID
        /// contains ".65534", that element's caption is replaced with a localized text chosen by
        /// dim type, and only Account, Period and Year are handled. A dim without elements is
        /// finally passed through the cache.
        /// </summary>
        public StarDim GetDimFromDimId(DimId pmDimId, bool pmCheckView)
        {
            StarDim retVal = null;
            try
            {
                if (rtExtendedUserInfos?.MetaData?.Dims != null)
                {
                    if (pmCheckView)
                    {
                        retVal = rtExtendedUserInfos.MetaData.Dims.GetDimByDimId(pmDimId);
                        if (retVal == null)
                        {
                            retVal = rtExtendedUserInfos.MetaData.Dims.GetDimByMasterId(pmDimId);
                        }
                        if (retVal != null)
                        {
                            // This writes to the shared metadata dim, so every later holder of
                            // that dim sees the most recently requested AllowedViewIds.
                            retVal.DimId.AllowedViewIds = pmDimId.AllowedViewIds;
                        }
                    }
                    else
                    {
                        retVal = rtExtendedUserInfos.MetaData.DimsNoViews.GetDimByMasterId(pmDimId);
                    }

                    if (retVal != null && retVal.Elements?.Count > 0 && retVal.Elements[0].ID.Contains(".65534"))
                    {
                        switch (retVal.Type)
                        {
                            case EStarDimType.Account:
                                retVal.Elements[0].Caption = "LocCurrency".GetLocalized();
                                break;
                            case EStarDimType.Period:
                                retVal.Elements[0].Caption = "CurrentPeriod".GetLocalized();
                                break;
                            case EStarDimType.Year:
                                retVal.Elements[0].Caption = "CurrentYear".GetLocalized();
                                break;
                        }
                    }
                }

                // The throw is caught just below, so its only effect is a log entry, and the
                // caller still receives null.
                if (retVal == null && !pmCheckView)
                {
                    throw new Exception($" GetDimFromDimId({pmDimId.MasterId}) : not listed in MetaData.Dims");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            // This fallback also runs after an exception, and with a null retVal MetaDataFromCache
            // simply returns null.
            if (retVal?.Elements == null)
            {
                retVal = MetaDataFromCache(retVal);
            }

            return retVal;
        }
    }
}
