using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Presentation.NativeControls;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.Delegates;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace GalmeVo.WPF.Presentation.Server
{
    /// <summary>
    /// the function calls to the server
    /// </summary>
	public class WcfServerFunctions : IWcfServerFunctions
    {
        /// <summary>
        /// Holds details of the latest call. LogStarFunktion clears it before a call,
        /// LogAndSetErrorString fills it with the full exception text, and LogPastAsyncWoError
        /// leaves a success note in it only when ShowErrors is on. HandleExecption and
        /// CallOpenAllPowerObjectMultiAsync search its uppercase form for "NOTFOUND" to choose
        /// between a "no server" message and a generic one.
        /// </summary>
        public string ErrorStringAsyncDetails = "";
        public List<StarElement> ExclusionElementListByTreeSpec { get; set; } = new List<StarElement>();

        /// <summary>
        /// Gates LogDataSet. Only when this is true does it write slicer captions and every data
        /// cell of an object's dataset to the log.
        /// </summary>
        private bool logData;
        /// <summary>
        /// Created in the constructor with an initial and a maximum count of one, so at most one
        /// holder at a time.
        /// </summary>
        private SemaphoreSlim mySemaphoreSlim;
        #region GalmeVo version
        /// <summary>
        /// Passed as password and salt to Encryption.EncryptString in CallServerCommand, which
        /// encrypts the login name and password before the LoginInfos are serialized.
        /// </summary>
        private const string encsalt = "ENCRYPTION_SALT_PLACEHOLDER";
        private const string encpw = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        #endregion
        
        /// <summary>
        /// One statistic per EWcfFunction, built by InitFunctionStatistics. StartedServerFunc and
        /// EndedServerFunc index it with (int)function, so the list position of each entry must
        /// equal the enum member's numeric value. That holds when the enum is numbered 0, 1, 2 and
        /// so on in the order reflection lists its fields.
        /// </summary>
        public List<WcfFunctionStatistic> WcffFunctionsStatistics { get; set; }

        /// <summary>
        /// Set in the constructor with an "as StarMainPage" cast, so an IStarMainPage of another
        /// type leaves it null. Nearly every method here dereferences it without a check.
        /// </summary>
        public IStarMainPage StarMainPage { get; set; }

        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Reply of the latest CallServerCommandAsync or CallWcfServerCheckOutCommandAsync. When
        /// the call throws, the assignment never happens and the previous reply stays.
        /// </summary>
        public ServerData ServerCommandResult { get; set; }

        private object servicehelperobject = new object();
        /// <summary>
        /// Resolved from PresentationInstances.Container in the constructor. FillDataset uses it to
        /// turn a table object's dataset into a System.Data.DataSet.
        /// </summary>
        IDataSetFromAllPower _dataSetFromAllPower;
        /// <summary>
        /// Fills WcffFunctionsStatistics with one fresh entry per enum member, in the order
        /// GetEnumValues returns them. The constructor must run this before any StartedServerFunc
        /// call, because that method indexes the list directly.
        /// </summary>
        private void InitFunctionStatistics()
        {
            WcffFunctionsStatistics = new List<WcfFunctionStatistic>();
            foreach (EWcfFunction functionit in GetEnumValues<EWcfFunction>())
            {
                WcfFunctionStatistic newstat = new WcfFunctionStatistic();
                newstat.WcfFunction = functionit;

                WcffFunctionsStatistics.Add(newstat);
            }
        }

        /// <summary>
        /// Yields each public static field of T through reflection. For an enum these fields are
        /// exactly its members, and each value is read with GetValue(null) and cast back to T. The
        /// sequence is lazy, so the reflection runs only while the caller enumerates.
        /// </summary>
        public static IEnumerable<T> GetEnumValues<T>()
        {
            var enumType = typeof(T);

            var fields = enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach (var field in fields)
            {
                yield return (T)field.GetValue(null);
            }
        }

        /// <summary>
        /// Shared by CallGetSerializedPresProject, which clears it and returns it, and
        /// GetSerializedPresProjectAsync, which fills it from the server reply.
        /// </summary>
        PresProject project;

        #region statistics
        /// <summary>
        /// Logs a "Before" line and clears ErrorStringAsyncDetails. This way, later checks of that
        /// field see only text produced during the call that follows.
        /// </summary>
        private void LogStarFunktion(String sFunctionsNameIn)
        {
            Logger.Log($"Before {sFunctionsNameIn}");

            ErrorStringAsyncDetails = "";
        }

        /// <summary>
        /// Prefixes the text so these lines can be found among other log output.
        /// </summary>
        private void SimpleLog(string stringIn)
        {
            Logger.Log($"WcfServerFkt log: {stringIn}");
        }

        /// <summary>
        /// Logs the whole exception and keeps its text for HandleExecption.
        /// SetLastServerInfos(null) then marks the last result as Error and clears LastServerData
        /// and both return strings, so readers of those fields do not see data from an earlier
        /// call.
        /// </summary>
        private void LogAndSetErrorString(String sFunctionsNameIn, Exception ex)
        {
            Logger.Log($"After {sFunctionsNameIn} - with Exception: {ex}");
            ErrorStringAsyncDetails = ex.ToString();
            SetLastServerInfos(null);
        }

        /// <summary>
        /// Logging, but no connection error
        /// </summary>
        /// <param name="sFunctionsNameIn"></param>
        private void LogPastAsyncWoError(String sFunctionsNameIn)
        {
            string sResult = $"After server return from {sFunctionsNameIn} - without Exception";
            Logger.Log(sResult);
            // With ShowErrors on, the success note stays in ErrorStringAsyncDetails, so a later
            // message can show it. Otherwise the field is emptied.
            if (StarMainPage?.StarSettings != null && StarMainPage.StarSettings.ShowErrors)
            {
                ErrorStringAsyncDetails = sResult;
            }
            else
            {
                ErrorStringAsyncDetails = "";
            }
        }

        /// <summary>
        /// With ShowErrors on and a reply present, it shows one message box per server error and
        /// then one per warning, each titled with the client version. It then logs success and
        /// records the reply through SetLastServerInfos. A null reply shows no boxes and is
        /// recorded as Error.
        /// </summary>
        private void LogPastAsyncWoErrorAndSetLastServerInfos(String sFunctionsNameIn, ServerData serverdata)
        {
            if (StarMainPage?.StarSettings != null && StarMainPage.StarSettings.ShowErrors)
            {
                if (serverdata != null)
                {
                    if (serverdata.ErrorList != null && serverdata.ErrorList.Length > 0)
                    {
                        for (int i = 0; i < serverdata.ErrorList.Length; i++)
                        {
                            Controls.LanravanMessageBox.Show(serverdata.ErrorList[i], "LANRAVAN.starlight+ " + BelveRio.ClientVersion.StarLightVersionNo + ": ServerErrorMessage");
                        }
                    }
                    if (serverdata.WarningList != null && serverdata.WarningList.Length > 0)
                    {
                        for (int i = 0; i < serverdata.WarningList.Length; i++)
                        {
                            Controls.LanravanMessageBox.Show(serverdata.WarningList[i], "LANRAVAN.starlight+ " + BelveRio.ClientVersion.StarLightVersionNo + ": ServerWarningMessage");
                        }
                    }
                }
            }

            LogPastAsyncWoError(sFunctionsNameIn);
            SetLastServerInfos(serverdata);
        }

        /// <summary>
        /// Starts statistics for a call with an empty message.
        /// </summary>
        private void StartedServerFunc(EWcfFunction function)
        {
            StartedServerFunc(function, "");
        }

        /// <summary>
        /// Puts "Start" plus the function name in the performance panel, increments the call
        /// counter and stores the start time. The matching EndedServerFunc reads that start time to
        /// compute the duration, so the two must bracket the same function.
        /// </summary>
        private void StartedServerFunc(EWcfFunction function, string message)
        {
            string sResult = "StartedServerFunc. Function: " + function.ToString() + " - Message: " + message;
            StarMainPage.PerformanceInfo.ActionText = "Start " + function.ToString() + " " + message;
            Logger.Log(sResult);
            WcfFunctionStatistic functionstat = WcffFunctionsStatistics[(int)function];
            functionstat.Calls++;
            functionstat.StartTime = Time.StartTime();
        }

        /// <summary>
        /// Ends statistics for a call that has no reply data to count.
        /// </summary>
        private void EndedServerFunc(EWcfFunction function)
        {
            EndedServerFunc(function, null, 0);
        }

        /// <summary>
        /// Ends statistics with a reply and an extra byte count, using an empty message.
        /// </summary>
        private void EndedServerFunc(EWcfFunction function, ServerData serverdata, int comprsssize)
        {
            EndedServerFunc(function, serverdata, comprsssize, "");
        }

        /// <summary>
        /// Adds the time since StartedServerFunc to the function's total. The compressed size grows
        /// by the reply's Data length plus comprsssize. For example, a 2,048-byte reply with
        /// comprsssize 0 adds 2,048, and a null reply with comprsssize 500 adds 500. A reply
        /// flagged AutoLogin also triggers CheckPendingDataWrites.
        /// </summary>
        private void EndedServerFunc(EWcfFunction function, ServerData serverdata, int comprsssize, string message)
        {
            string sResult = "EndedServerFunc. Function: " + function.ToString() + "  - Message: " + message;
            StarMainPage.PerformanceInfo.ActionText = "End " + function.ToString();
            Logger.Log(sResult);
            WcfFunctionStatistic functionstat = WcffFunctionsStatistics[(int)function];
            // If StartedServerFunc was not called for this function, the duration is measured from
            // the previous start stored for it.
            int timeNeeded = Time.Duration(functionstat.StartTime);
            functionstat.Time += timeNeeded;
            if (serverdata != null && serverdata.Data != null)
            {
                functionstat.CompressedSize += serverdata.Data.Length;
            }
            if (comprsssize > 0)
            {
                functionstat.CompressedSize += comprsssize;
            }

            if (serverdata != null && serverdata.AutoLogin)
            {
                CheckPendingDataWrites();
            }
        }

        /// <summary>
        /// When starting first time client with autologin, the tableobj has waited it's values and these should be uploaded
        /// But values may have been overwritten (in this case nothing is printed). Set the values that the can be written on log on!
        /// </summary>
        private void CheckPendingDataWrites()
        {
            // Only table view controls on the active page are checked. Objects whose control is of
            // another type are skipped.
            if (StarMainPage.ActPage != null)
            {
                foreach (IStarObj lanravanObject in StarMainPage.ActPage)
                {
                    if (!(lanravanObject.GetSilverlightControlOriginalFe() is ITableViewControl tableViewControl))
                    {
                        continue;
                    }
                    // Queued values that are still pending are not sent. A localized message names
                    // the table, and the queue is emptied so the values are not written later.
                    if (tableViewControl.SendValues != null && tableViewControl.SendValues.Values.Count > 0)
                    {
                        Controls.LanravanMessageBox.ShowError(string.Format(ResourceExtensions.GetLocalized("WertTimeoutproblem"),
                            tableViewControl.TableObj.Name));
                        tableViewControl.SendValues.Values.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Handles exceptions of server calls
        /// </summary>
        /// <param name="function"></param>
        /// <param name="ex"></param>
        /// <param name="show"></param>
        private void HandleExecption(EWcfFunction function, Exception ex, bool show, bool relogin, IStarObj starobj=null, ServerAction actionIn = null)
        {

            StarMainPage.PerformanceInfo.LastException = ex.ToString();
            // From the demo, a failed CheckPassword shows no dialog, and CalledFromDemo is
            // switched off, so only the first such failure is hidden.
            if(StarMainPage.StarSettings.CalledFromDemo)
            {
                if(function == EWcfFunction.CheckPassword) {
                    show = false;
                    StarMainPage.StarSettings.CalledFromDemo = false;
                }
            }
            

            // Stays Exception unless the message checks below find a timeout or a lost connection.
            EServerResult serverResultTemp = EServerResult.Exception;

            if (show)
            {
                string sMessage = ex.Message;
                // Checks the uppercase exception message for timeout and web-request markers,
                // counting a marker only when it starts after the first character. A hit shows the
                // localized LaterAgain1 text with ConnectionTimeout. Otherwise, "NOTFOUND" in the
                // stored details gives the NoServer text with CommunicationLost. Any other case
                // uses LaterAgain2, followed by the details when there are any.
                if (sMessage.ToUpper().IndexOf("TIMEOUT") > 0 ||
                    sMessage.ToUpper().IndexOf("HTTPWEBREQUEST_WEBEXCEPTION") > 0 ||
                    sMessage.ToUpper().IndexOf("ENDGETRESPONSE") > 0
                    )
                {
                    sMessage = ResourceExtensions.GetLocalized("LaterAgain1");
                    serverResultTemp = EServerResult.ConnectionTimeout;
                }
                else
                {
                    if (!string.IsNullOrEmpty(ErrorStringAsyncDetails) && ErrorStringAsyncDetails.ToUpper().Contains("NOTFOUND"))
                    {
                        sMessage = ResourceExtensions.GetLocalized("NoServer");
                        serverResultTemp = EServerResult.CommunicationLost;
                    }
                    else
                    {
                        sMessage = ResourceExtensions.GetLocalized("LaterAgain2");
                        if (!string.IsNullOrEmpty(ErrorStringAsyncDetails))
                        {
                            sMessage = sMessage + Environment.NewLine + ErrorStringAsyncDetails;
                        }
                    }
                }
                StarMainPage.ShowCompletedError(function, serverResultTemp, sMessage, starobj);
            }
            // Whether or not a message was shown, all pages are reset by the active page's name.
            if (StarMainPage.ActPage != null)
            {
                StarMainPage.ResetAllPages(StarMainPage.ActPage.PageName.Text);
            }
        }

        /// <summary>
        /// Copies the reply's result, data and both string results to StarMainPage. A null reply is
        /// recorded as Error, with empty strings and no data, so callers never read a stale reply.
        /// </summary>
        private void SetLastServerInfos(ServerData serverdata)
        {
            if (serverdata == null)
            {
                StarMainPage.LastServerResult = EServerResult.Error;
                StarMainPage.LastServerData = null;
                StarMainPage.ReturnString = "";
                StarMainPage.ReturnString2 = "";
            }
            else
            {
                StarMainPage.LastServerResult = serverdata.ServerResult;
                StarMainPage.LastServerData = serverdata;
                StarMainPage.ReturnString = serverdata.StringResult;
                StarMainPage.ReturnString2 = serverdata.StringResult2;
            }
        }
        #endregion

        /// <summary>
        /// Create a new WcfServerFuntion object
        /// </summary>
        public WcfServerFunctions(IStarMainPage starMainPageIn)
        {
            StarMainPage = starMainPageIn as StarMainPage;
            mySemaphoreSlim = new SemaphoreSlim(1, 1);
            InitFunctionStatistics();
            DialogService = PresentationInstances.Container.Resolve<IDialogService>();
            _dataSetFromAllPower = PresentationInstances.Container.Resolve<IDataSetFromAllPower>();
        }

        public IDataSetFromAllPower DataSetFromAllPower
        {
            get
            {
                return _dataSetFromAllPower;
            }
        }
        /// <summary>
        /// Result and return strings from the execute server action
        /// </summary>
        public async Task CallExecuteSeverActionAsync(string objectuidIn, ServerAction serveraction, IStarLightLanravanObj starLightLanravanObjIn, List<ServerAction> actionListIn,
            bool calledfromadhoc)
        {
            // Recalc is rewritten to GetSerializedPages before anything else. The registered
            // action and the request therefore carry the rewritten type.
            if (serveraction.ActionType==EActionType.Recalc) {
                serveraction.ActionType = EActionType.GetSerializedPages;
            }


            // An unavailable object ends the call at once. Its wait handle is still set, so a
            // caller waiting on the action resumes.
            if (starLightLanravanObjIn != null && starLightLanravanObjIn.NotAvailable)
            {
                serveraction.ManagedAutoResetEvent?.Set();
                return;
            }
            // TempBlockActions blocks only non-adhoc calls. Adhoc calls go through even while the
            // project blocks actions.
            if (!calledfromadhoc)
            {
                if (StarMainPage.PresProject?.TempBlockActions==true)
                {
                    serveraction.ManagedAutoResetEvent?.Set();
                    return;
                }
            }
            StarMainPage.ResultStarElement = null;

            // Counts single actions. Batches are counted separately in CallExecuteServerActions.
            StarMainPage.StatisticItems.NumberServerAction++;
            serveraction.StartTime = DateTime.Now;

            // Batch false marks the action as sent alone. The batch path sets it to true.
            serveraction.Batch = false;
            // Adhoc actions go into the caller's list and the others into the page's build list.
            // Either way, the action is also added to the object's StarObj list. A failure while
            // adding is only logged, and the send still happens.
            try
            {
                if (calledfromadhoc)
                {
                    actionListIn.Add(serveraction);
                }
                else
                {
                    StarMainPage.BuildActions.ActionList.Add(serveraction);
                }
                if (starLightLanravanObjIn?.StarObj != null)
                {
                    starLightLanravanObjIn.StarObj.ActionList.Add(serveraction);
                }
            }
            catch (Exception exe)
            {
                Logger.Log(exe);
            }
            // Adhoc calls address the object's SessionObjectUid, or "" when there is no object,
            // and ignore objectuidIn. Other calls use objectuidIn as given.
            if (calledfromadhoc)
            {
                string uidifadhoc = "";
                if (starLightLanravanObjIn != null)
                {
                    uidifadhoc = starLightLanravanObjIn.SessionObjectUid;
                }

                serveraction.ObjectUid = uidifadhoc;
            }
            else
            {
                serveraction.ObjectUid = objectuidIn;
            }
            // Copies the table's HideColActions and the object's index among multiple objects onto
            // the action. The action is also stored as the object's ActServerAction before
            // sending.
            if (starLightLanravanObjIn != null)
            {
                if (starLightLanravanObjIn.Table != null)
                {
                    serveraction.HideColActions = starLightLanravanObjIn.Table.HideColActions;
                }
                serveraction.PageObjIndex = starLightLanravanObjIn.MultipleLanravanObjIndex;
                starLightLanravanObjIn.ActServerAction = serveraction;
            }

            // The connector sends the action. The reply is read afterwards from the object's
            // LastAllPowerResult.
            await StarMainPage.WcfConnector.CallExecuteServerActionAsync(serveraction, starLightLanravanObjIn as StarLightLanravanObj, calledfromadhoc, StarMainPage);

            // A SetValueData action with BoolParam1 set returns a data set result and is not
            // refreshed here.
            var returnIsDataSetResult = serveraction.ActionType == EActionType.SetValueData && serveraction.BoolParam1;

            // Sends to a URL, exports to Excel or PowerPoint, and data set results skip the
            // dataset refresh, so the object's table keeps its current data.
            if (serveraction.ActionType != EActionType.SendLanravanDataToUrl1 && serveraction.ActionType != EActionType.JsonTableToExcel && serveraction.ActionType != EActionType.JsonTableToPowerPoint
                && !returnIsDataSetResult)
            {
                if (starLightLanravanObjIn!=null && starLightLanravanObjIn.LastAllPowerResult != null)
                {
                    // A result without rows stops here with a message, after the action's wait
                    // handle is set.
                    if (starLightLanravanObjIn.LastAllPowerResult.StarDataset.Rows == null)
                    {
                        Controls.LanravanMessageBox.Show(string.Format(ResourceExtensions.GetLocalized("PresObjectNoRows"),
                            starLightLanravanObjIn.Name));
                        serveraction.ManagedAutoResetEvent?.Set();
                        return;
                    }
                    //read needed dimensions
                    GetDimsIfNecessary(starLightLanravanObjIn.LastAllPowerResult);
                    FillDataset(starLightLanravanObjIn, starLightLanravanObjIn.LastAllPowerResult);
                }
            }

            // Set on the normal path too, so a caller waiting on the action resumes once the
            // dataset is filled.
            serveraction.ManagedAutoResetEvent?.Set();
        }

        /// <summary>
        /// Result and return strings from the execute server action
        /// </summary>
        public void CallExecuteSeverAction(string objectuidIn, ServerAction serveraction, ManagedAutoResetEvent reset, IStarLightLanravanObj starLightLanravanObjIn, List<ServerAction> actionListIn,
            bool calledfromadhoc)
        {
            if (serveraction.ActionType == EActionType.Recalc) {
                serveraction.ActionType = EActionType.GetSerializedPages;
            }

            if (starLightLanravanObjIn != null && starLightLanravanObjIn.NotAvailable)
            {
                if (serveraction.ManagedAutoResetEvent != null)
                {
                    serveraction.ManagedAutoResetEvent.Set();
                }
                return;
            }
            if (!calledfromadhoc)
            {
                if (StarMainPage.PresProject != null && StarMainPage.PresProject.TempBlockActions)
                {
                    if (serveraction.ManagedAutoResetEvent != null)
                    {
                        serveraction.ManagedAutoResetEvent.Set();
                    }
                    return;
                }
            }
            StarMainPage.ResultStarElement = null;

            StarMainPage.StatisticItems.NumberServerAction++;
            serveraction.StartTime = DateTime.Now;

            serveraction.Batch = false;
            try
            {
                if (calledfromadhoc)
                {
                    actionListIn.Add(serveraction);
                }
                else
                {
                    StarMainPage.BuildActions.ActionList.Add(serveraction);
                }
                if (starLightLanravanObjIn != null && starLightLanravanObjIn.StarObj != null)
                {
                    starLightLanravanObjIn.StarObj.ActionList.Add(serveraction);
                }
            }
            catch (Exception exe)
            {
                Logger.Log(exe);
            }
            if (calledfromadhoc)
            {
                string uidifadhoc = "";
                if (starLightLanravanObjIn != null)
                {
                    uidifadhoc = starLightLanravanObjIn.SessionObjectUid;
                }

                serveraction.ObjectUid = uidifadhoc;
            }
            else
            {
                serveraction.ObjectUid = objectuidIn;
            }
            if (starLightLanravanObjIn != null)
            {
                if (starLightLanravanObjIn.Table != null)
                {
                    serveraction.HideColActions = starLightLanravanObjIn.Table.HideColActions;
                }
                serveraction.PageObjIndex = starLightLanravanObjIn.MultipleLanravanObjIndex;
                starLightLanravanObjIn.ActServerAction = serveraction;
            }
            // A private event, separate from the caller's reset. The connector sets it when the
            // reply is in, and WaitOne below holds the thread until then.
            var ar0 = new ManagedAutoResetEvent(false);

            StarMainPage.WcfConnector.CallExecuteServerAction(ar0, serveraction, reset, starLightLanravanObjIn as StarLightLanravanObj, calledfromadhoc, StarMainPage);

            ar0.WaitOne();

            var returnIsDataSetResult = serveraction.ActionType == EActionType.SetValueData && serveraction.BoolParam1;

            // Unlike the async version, a null object or a missing result is part of this single
            // condition, so both simply skip the refresh.
            if (serveraction.ActionType != EActionType.SendLanravanDataToUrl1 && serveraction.ActionType != EActionType.JsonTableToExcel && serveraction.ActionType != EActionType.JsonTableToPowerPoint
            && !returnIsDataSetResult && starLightLanravanObjIn!=null && starLightLanravanObjIn.LastAllPowerResult != null)
            {
                if (starLightLanravanObjIn.LastAllPowerResult.StarDataset.Rows == null)
                {
                    Controls.LanravanMessageBox.Show(string.Format(ResourceExtensions.GetLocalized("PresObjectNoRows"),
                        starLightLanravanObjIn.Name));
                    if (serveraction.ManagedAutoResetEvent != null)
                    {
                        serveraction.ManagedAutoResetEvent.Set();
                    }
                    return;
                }
                //read needed dimensions
                GetDimsIfNecessary(starLightLanravanObjIn.LastAllPowerResult);
                FillDataset(starLightLanravanObjIn, starLightLanravanObjIn.LastAllPowerResult);
            }

            if (serveraction.ManagedAutoResetEvent != null)
            {
                serveraction.ManagedAutoResetEvent.Set();
            }
        }

        /// <summary>
        /// Loads a document's bytes into the document object and returns the object.
        /// </summary>
        public async Task<ExcelBaseObj> CallGetDocument(ExcelBaseObj docobject)
        {
            // Without a document name, a FileNotFound dialog is shown and the object comes back
            // unchanged, so RawBytes is not filled.
            if (string.IsNullOrEmpty(docobject.DocumentName))
            {
                await StarMainPage.ShowDialog(string.Format(ResourceExtensions.GetLocalized("FileNotFound"), docobject.DocumentName)
                    , false);
                return docobject;
            }
            // The connector both completes the task and receives ar. WaitOne then blocks until the
            // event is set before the returned object is handed back.
            ManagedAutoResetEvent ar = new ManagedAutoResetEvent(false);
            docobject = await StarMainPage.WcfConnector.GetDocumentAsync(ar, docobject);
            ar.WaitOne();
            return docobject;
        }

        /// <summary>
        /// Gets the elements of a dimension or subset, from the local cache or from the server
        /// </summary>
        /// <param name="starDimIn"></param>
        /// <param name="iteminfos"></param>
        /// <returns></returns>
        public StarDim CallGetElements(StarDim starDimIn, PresItemInfos iteminfos)
        {
            // A null dimension can't be resolved. The message shows "DatabaseId MasterId" from the
            // item infos, and when those are missing the text stays empty and the exception is
            // only logged. The dialog is not awaited, and null is returned.
            if (starDimIn == null)
            {
                string dimstring = "";
                try
                {
                    dimstring = iteminfos.DimId.DatabaseId + " " + iteminfos.DimId.MasterId;
                }
                catch (Exception exe)
                {
                    Logger.Log(exe);
                }

                string errorstring = string.Format(ResourceExtensions.GetLocalized("DimIsNull"), dimstring);
                StarMainPage.ShowDialog(errorstring, false);
                return starDimIn; //null
            }
            // needtiserver true means the elements are already in hand, so both the cache lookup
            // and the server call are skipped. needsKeys and needsAttributes ask the server for
            // element keys and attributes.
            var needtiserver = false;
            var needsAttributes = false;
            var needsKeys = false;

            // startDim keeps the dimension passed in. act may be replaced below by a subset or by
            // the metadata dimension, and act is what gets returned.
            StarDim startDim = starDimIn;
            // Null item infos stop the call with a localized error dialog and a null result,
            // before any lookup.
            if (iteminfos == null)
            {
                string errorstring = ResourceExtensions.GetLocalized("ErrorItemInfos");
                StarMainPage.ShowDialog(errorstring, false);
                return null;
            }
            // Defaults the result to the dimension passed in. The branches below overwrite it when
            // they find a better match.
            iteminfos.ResultingDim = starDimIn;

            StarDim act = starDimIn;
            if (iteminfos.ItemSource == PresItemInfos.EItemSource.Subset)
            {
                //** Search for subset
                foreach (StarSubset subset in StarMainPage.MetaData.Subsets)
                {
                    // A subset already holding elements in the metadata skips both the cache and
                    // the server and becomes the resulting dimension.
                    if (subset.DimId.MasterId == iteminfos.SubsetID && subset.Elements != null)
                    {
                        needtiserver = true;
                        act = subset;
                        iteminfos.ResultingDim = act;
                        break;
                    }
                }
            }
            else if (iteminfos.ItemSource == PresItemInfos.EItemSource.Dim || iteminfos.ItemSource == PresItemInfos.EItemSource.SuggestValues)
            {
                //** Search for dim
                act = StarMainPage.MetaData.Dims.GetDimFromIdAndViewId(iteminfos.DimId);
                if (act != null && act.Elements != null && !iteminfos.NeedsKeys)
                {
                    needtiserver = true;
                }
                needsKeys = true;
                needsAttributes = true;
                if (act == null)
                {
                    act = starDimIn;
                }

                iteminfos.ResultingDim = act;
            }

            //*** Get Dims if necessary /or not available (loading dimensions)

            if ((needtiserver == false) &&
                StarMainPage.AllowCache() && !WcfConnector.HasAbstractMember(act))
            {
                string fileStampCompleteDim = "";
                // Without a project, the cache version is 0. A new server cache version changes
                // every key, so older files no longer match.
                int ServerCacheVersion = this.StarMainPage?.PresProject?.StarLightCacheVersion ?? 0;

                // Keys look like prefix + "Subset." + id + "." + version, or prefix + "Dim." +
                // MasterId + ".view" + ViewId + "." + version. With prefix "P", MasterId "12",
                // ViewId "1" and version 3, the key is "PDim.12.view1.3". Other item sources leave
                // the key empty, and the cache is skipped.
                if (iteminfos.ItemSource == PresItemInfos.EItemSource.Subset)
                {
                    fileStampCompleteDim = GetElementSPrefix() + "Subset." + iteminfos.SubsetID + "." + ServerCacheVersion;
                }
                else if (iteminfos.ItemSource == PresItemInfos.EItemSource.Dim || iteminfos.ItemSource == PresItemInfos.EItemSource.SuggestValues)
                {
                    fileStampCompleteDim = GetElementSPrefix() + "Dim." + iteminfos.DimId.MasterId + ".view" +
                    iteminfos.DimId.ViewId + "."+ ServerCacheVersion;
                }

                if (startDim != null && fileStampCompleteDim != "")
                {
                    try
                    {
                        // The cache folder is the user settings path, then the primary database
                        // name, then the user name in file form.
                        string filepath = string.Format("{0}\\{1}\\{2}", this.StarMainPage.StarSettings.GetUserSettingsPath(), this.StarMainPage.WcfConnector.PrimaryDatabaseName,
                            this.StarMainPage.WcfConnector.UserAsFilename
                            );

                        byte[] cachedbytes = this.StarMainPage.StarSettings.Read(filepath, fileStampCompleteDim);
                        if (cachedbytes != null && cachedbytes.Length > 0)
                        {
                            // fromcache true keeps cache reads out of the transfer byte
                            // statistics.
                            StorageDim st = GetDimFromBytes(cachedbytes, true);
                           
                            bool found = st != null;
                            bool foundWithView = st != null && st.Elements != null && st.DimID.Equals(act.DimId.MasterId);
                            // For a dimension with views, a cached entry with elements and the
                            // same master id also needs the same ViewId. A missing or different
                            // view rejects it.
                            if (startDim.SupportsViews && foundWithView)
                            {
                                if (string.IsNullOrEmpty(st.ViewId) || !st.ViewId.Equals(act.DimId.ViewId))
                                {
                                    found = false;
                                }
                            }

                            // Only entries saved with both keys and attributes are accepted,
                            // because the server path always asks for both.
                            if (found) //has match with dimid
                            {
                                needsKeys = true;
                                needsAttributes = true;
                                if ((st.NeedsKeys == false) || (st.NeedsAttributes == false))
                                {
                                    found = false;
                                }
                            }

                            // The cached stamp must be non-empty and equal to the stamp of the
                            // dimension passed in. Only then are its elements copied in and the
                            // dimension marked as cached. Any mismatch falls through to the server
                            // request below.
                            if (found && !string.IsNullOrEmpty(st.Stamp) && st.Stamp == startDim.Stamp)
                            {
                                needtiserver = true;
                                act.isCached = true;
                                act.Elements = st.Elements;
                                act.Stamp = st.Stamp;
                                if (st.Elements != null)
                                {
                                    StarMainPage.StatisticItems.NrItemsClient += st.Elements.Count;
                                    Logger.Log("Cacheditems found for dimension: " + startDim.Caption + " " + st.Stamp + " " + startDim.Stamp);
                                }
                            }
                            else
                            {
                                if (st != null)
                                {
                                    Logger.Log("Cacheditems failed for dimension: " + startDim.Caption + " " + st.Stamp + " " + startDim.Stamp);
                                } 
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        Logger.Log("Exception CallGetElements " + e1);
                    }
                }
            }

            // Elements already in hand only need linking. Otherwise the server fills the dimension
            // passed in, this thread blocks until the connector sets ar, and startDim is linked,
            // while act is still the value returned.
            if (needtiserver)
            {
                CheckDim(act);
            }
            else
            {
                var ar = new ManagedAutoResetEvent(false);
                if (needsKeys)
                {
                    iteminfos.NeedsKeys = true;
                }
                if (needsAttributes)
                {
                    iteminfos.NeedsAttributes = true;
                }

                StarMainPage.WcfConnector.CallGetSerializedItemsAsync(ar, starDimIn, iteminfos, StarMainPage);
                ar.WaitOne();
                CheckDim(startDim);
            }

            // When the first element's ID contains ".65534", its caption is replaced by a
            // localized text chosen by the dimension type: currency, period, year or week. Other
            // types keep the server caption.
            if (act != null)
            {
                int? iCount = act.Elements?.Count;
                int iCmp = 0;
                if (iCount > iCmp && act.Elements[0].ID.Contains(".65534"))
                {
                    if (act.Type == EStarDimType.CurrencyType)
                    {
                        act.Elements[0].Caption = ResourceExtensions.GetLocalized("LocCurrency");
                    }
                    else if (act.Type == EStarDimType.PeriodType)
                    {
                        act.Elements[0].Caption = ResourceExtensions.GetLocalized("CurrentPeriod");
                    }
                    else if (act.Type == EStarDimType.YearType)
                    {
                        act.Elements[0].Caption = ResourceExtensions.GetLocalized("CurrentYear");
                    }
                    else if (act.Type == EStarDimType.WeekType)
                    {
                        act.Elements[0].Caption = ResourceExtensions.GetLocalized("CurrentWeek");
                    }
                }
            }
            return act;
        }
        /// <summary>
        /// Calls an additional starlight function
        /// </summary>
        /// <param name="function">Additional WCF function to call</param>
        /// <param name="parameters">Byte Array as parameters</param>
        /// <param name="finishCallBackFunction">Call back function, when finished</param>
        public void CallStarlightFunction(PrinoVia.TalveTroWcf.EStarlightFunction function, byte[] parameters, StarlightFunctionFinished finishCallBackFunction)
        {
            StarlightFunctionAsync(function, parameters, finishCallBackFunction);
        }

        /// <summary>
        /// Links the elements of a loaded dimension. A dimension without MasterId takes it from the
        /// first element's ID up to the first dot, so "D1.42" gives "D1". An ID without a dot
        /// leaves it empty.
        /// </summary>
        public void CheckDim(StarDim stardim)
        {
            if (stardim != null && stardim.Elements != null && string.IsNullOrEmpty(stardim.DimId.MasterId) && stardim.Elements.Count > 0)
            {
                string[] keyarrayone = stardim.Elements[0].ID.Split(new char[] { '.' });
                if (keyarrayone.Length > 1)
                {
                    stardim.DimId.MasterId = keyarrayone[0];
                }
            }

            int itempindex = 0;
            string lastparentid = "";
            StarElement lastparentelement = null;

            // Without elements there is nothing to link, and only the MasterId step above has run.
            if (stardim.Elements == null)
            {
                return;
            }
            StarDims dims = StarMainPage.MetaData.Dims;
            // Each element gets its position, its dimension and its parent. Parents are looked up
            // by ID, and the last parent found is reused while consecutive elements share the same
            // ParentID, which saves lookups for runs of siblings. With a language index above 0,
            // the caption is replaced by the caption for that language.
            foreach (StarElement item in stardim.Elements)
            {
                item.ElementTempIndex = itempindex;
                item.Dim = stardim;
                if (item.ParentID != null)
                {
                    if (item.ParentID == lastparentid)
                    {
                        item.Parent = lastparentelement;
                    }
                    else
                    {
                        item.Parent = dims.GetElementByID(stardim, item.ParentID);
                        lastparentelement = item.Parent;
                        lastparentid = item.ParentID;
                    }
                }
                if (ProjectGloableSettings.LanguageIndex > 0)
                {
                    item.Caption = GetMenCaption(item);
                }
                itempindex++;
            }
        }

        /// <summary>
        /// Deserializes a reply's Data into an AllPowerResult with the serializer type the reply
        /// names. A failure is logged and gives null. Byte totals and the text and data cell counts
        /// are added to the statistics only for a successful result on a known page.
        /// </summary>
        public AllPowerResult ConvertByteToAllPowerResult(ServerData serverdata)
        {
            AllPowerResult result = null;
            int uncompressedsizetemp = 0;
            if (serverdata != null && serverdata.Data != null)
            {

                try
                {
                    CompressAndSerializer.ESerializerType serializertype = serverdata.SerializerTypeResult;
                    result = CompressAndSerializer.Deserialize<AllPowerResult>(serverdata.Data, out uncompressedsizetemp, serializertype) as AllPowerResult;
                }
                catch (Exception exe)
                {
                    Logger.Log(exe.ToString());
                }

                if (result != null && StarMainPage != null)
                {
                    StarMainPage.StatisticItems.UncompressedBytes += uncompressedsizetemp;
                    StarMainPage.StatisticItems.CompressedBytes += serverdata.Data.Length;
                    StarMainPage.StatisticItems.UncompressedBytesData += uncompressedsizetemp;
                    StarMainPage.StatisticItems.CompressedBytesData += serverdata.Data.Length;
                    StarMainPage.PerformanceInfo.DataVolume += serverdata.Data.Length;
                    if(result.StarDataset != null && result.StarDataset.TextRows != null)
                    {
                        StarMainPage.PerformanceInfo.TextCells += result.StarDataset.TextRows.Count;
                    }
                    if(result.StarDataset != null && result.StarDataset.DataRows != null)
                    {
                        StarMainPage.PerformanceInfo.DataCells += result.StarDataset.DataRows.Count;
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Deserializes each entry of DataList, in order, into the returned list. Data, if present,
        /// is deserialized separately into resultOut. Failures are logged, no statistics are
        /// counted, and resultOut stays null without Data.
        /// </summary>
        public List<AllPowerResult> ConvertByteToAllPowerResultMulti(ServerData serverdata, out AllPowerResult resultOut)
        {
            var list = new List<AllPowerResult>();
            AllPowerResult result = null;
            int uncompressedsizetemp = 0;
            resultOut = null;
            if (serverdata != null && serverdata.DataList != null)
            {
                for (int i = 0; i < serverdata.DataList.Count; i++)
                {
                    try
                    {
                        CompressAndSerializer.ESerializerType serializertype = serverdata.SerializerTypeResult;
                        result = CompressAndSerializer.Deserialize<AllPowerResult>(serverdata.DataList[i], out uncompressedsizetemp, serializertype) as AllPowerResult;
                    }
                    catch (Exception exe)
                    {
                        Logger.Log(exe.ToString());
                    }

                    list.Add(result);
                }
            }
            if (serverdata != null && serverdata.Data != null)
            {
                try
                {
                    CompressAndSerializer.ESerializerType serializertype = serverdata.SerializerTypeResult;
                    resultOut = CompressAndSerializer.Deserialize<AllPowerResult>(serverdata.Data, out uncompressedsizetemp, serializertype) as AllPowerResult;
                }
                catch (Exception exe)
                {
                    Logger.Log(exe.ToString());
                }
            }
            return list;
        }

        /// <summary>
        /// Collects the actions (including element synchronisation) for an object and executes them in one batch
        /// </summary>
        /// <param name="objectuid">Uid of the server side object</param>
        /// <param name="sendserveractions">Actions to execute</param>
        /// <param name="starLightLanravanObj">Lanravan object in the page</param>
        public async Task CallExecuteServerActions(string objectuid, List<ServerAction> sendserveractions, IStarLightLanravanObj starLightLanravanObj)
        {
            // While the page must not be built, or the project blocks actions, nothing is sent.
            // ClearActions still sets every action's wait handle, so callers resume.
            if (StarMainPage.DontBuildPage)
            {
                ClearActions(sendserveractions);
                return;
            }
            if (StarMainPage.PresProject != null && StarMainPage.PresProject.TempBlockActions)
            {
                ClearActions(sendserveractions);
                return;
            }
            // A lone SingleServerAction goes through the blocking single-action path instead of a
            // batch. It is then released like the others.
            if (sendserveractions.Count == 1 && sendserveractions[0].ActionType == EActionType.SingleServerAction)
            {
                CallExecuteSeverAction(objectuid, sendserveractions[0], new ManagedAutoResetEvent(), starLightLanravanObj, sendserveractions, false);
                ClearActions(sendserveractions);
                return;
            }
            // Without an available object there is no target for a batch, so the actions are only
            // released.
            if (starLightLanravanObj == null || starLightLanravanObj.NotAvailable)
            {
                ClearActions(sendserveractions);
                return;
            }
            if (sendserveractions != null)
            {
                List<ServerAction> actionsToSend = new List<ServerAction>();
                // After the first send, and only when the object follows parent elements on
                // columns or rows, a SetChildrenFromFather action is added for each dimension with
                // a current element. Tables get both axes and other objects only rows.
                // BlockElementSettings suppresses them all.
                if (starLightLanravanObj.FirtTimeActualElementsSet)
                {
                    if (starLightLanravanObj.SetColchildren || starLightLanravanObj.SetRowChildren)
                    {
                        foreach (StarDim dimit in StarMainPage.MetaData.Dims)
                        {
                            if (dimit.ActualElementID != null && !starLightLanravanObj.BlockElementSettings)
                            {
                                ServerAction childrenAction = new ServerAction();
                                childrenAction.LanguageGui = StarMainPage.StarSettings.Culture;
                                childrenAction.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;
                                childrenAction.DimCaption = dimit.Caption;
                                childrenAction.StringParam1 = dimit.Caption;
                                childrenAction.BoolParam2 = true;
                                childrenAction.Element = dimit.GetElementById(dimit.ActualElementID);
                                childrenAction.Item = childrenAction.Element.Caption;
                                childrenAction.ActionType = EActionType.SetChildrenFromFather;
                                if (starLightLanravanObj.Table != null)
                                {
                                    childrenAction.SetChildrenFromFatherAxes = ChildrenFromFatherAttribute.Axes.Both;
                                }
                                else
                                {
                                    childrenAction.SetChildrenFromFatherAxes = ChildrenFromFatherAttribute.Axes.Rows;
                                }
                                actionsToSend.Add(childrenAction);
                            }
                        }
                    }
                }
                // On the first send, a SetElement action for each dimension with a current element
                // syncs the object to the page selection. These actions are queued ahead of the
                // caller's actions.
                if (!starLightLanravanObj.FirtTimeActualElementsSet)
                {
                    foreach (StarDim dimit in StarMainPage.MetaData.Dims)
                    {
                        if (dimit.ActualElementID != null && !starLightLanravanObj.BlockElementSettings)
                        {
                            ServerAction elementAction = new ServerAction();
                            elementAction.LanguageGui = StarMainPage.StarSettings.Culture;
                            elementAction.CultureNumberFormat = StarMainPage.StarSettings.CultureForNumberDateFormat;
                            elementAction.ActionType = EActionType.SetElement;
                            elementAction.Name = starLightLanravanObj.Name;
                            elementAction.TargetName = starLightLanravanObj.Name;
                            elementAction.StringParam1 = dimit.Caption;
                            elementAction.DimId = dimit.DimId;
                            elementAction.ObjectUid = starLightLanravanObj.SessionObjectUid;
                            if (dimit.ActualElement != null)
                            {
                                elementAction.Element = dimit.ActualElement;
                            }
                            else
                            {
                                elementAction.Element = dimit.GetElementById(dimit.ActualElementID);
                            }
                            elementAction.ElementID = dimit.ActualElementID;
                            // A dimension outside the object's cube, or listed in
                            // DimensionsWithoutElementSyncronisationOld, gets no SetElement
                            // action.
                            bool isInCube = DimIsInCube(elementAction, starLightLanravanObj.DataSource.CubeId, starLightLanravanObj.Name, false);
                            if (isInCube)
                            {
                                LanravanObjBaseObj lanravanObjBase = starLightLanravanObj.StarObj.PresObj as LanravanObjBaseObj;
                                if (lanravanObjBase != null && lanravanObjBase.DimensionsWithoutElementSyncronisationOld != null && lanravanObjBase.DimensionsWithoutElementSyncronisationOld.Count > 0)
                                {
                                    foreach (DimId dimIdWithoutSync in lanravanObjBase.DimensionsWithoutElementSyncronisationOld)
                                    {
                                        if (dimIdWithoutSync.Equals(elementAction.DimId))
                                        {
                                            isInCube = false;
                                            break;
                                        }
                                    }
                                }
                                if (isInCube)
                                {
                                    actionsToSend.Add(elementAction);
                                }
                            }
                        }
                    }
                }
                // HideColActions is copied only onto the first action of the batch, and only for
                // table objects.
                bool hideColActionsSet = false;
                foreach (ServerAction actionit in sendserveractions)
                {
                    if (actionit.ActionType == EActionType.Recalc)
                    {
                        actionit.ActionType = EActionType.GetSerializedPages;
                    }
                    if (!hideColActionsSet && starLightLanravanObj.Table != null)
                    {
                        hideColActionsSet = true;
                        actionit.HideColActions = starLightLanravanObj.Table.HideColActions;
                    }
                    // SetElement actions are filtered. Each must hit a dimension of the cube, must
                    // not be excluded from element sync, and must not repeat a slicer already on
                    // the same element. All other action types are sent unchanged.
                    if (actionit.ActionType == EActionType.SetElement)
                    {
                        bool sendAction = DimIsInCube(actionit, starLightLanravanObj.DataSource.CubeId, starLightLanravanObj.Name, false);
                        // For a dimension whose MasterId starts with "LIST" and that is not in the
                        // cube, the cube's dimensions are searched for an element with the same
                        // caption. The first match replaces the element, its ID and the DimId, and
                        // the action is then sent.
                        if (!sendAction && actionit.DimId.MasterId.ToUpper().StartsWith("LIST"))
                        {
                            StarCube cube = StarMainPage.MetaData.Cubes.GetCubeByID(starLightLanravanObj.DataSource.CubeId);
                            if (cube != null)
                            {
                                sendAction = false;
                                foreach (StarDim cubedim in cube.Dims)
                                {
                                    StarElement element = cubedim.GetElementByCaption(actionit.Element.Caption, null, 0, false);
                                    if (element != null)
                                    {
                                        actionit.Element = element;
                                        actionit.ElementID = element.ID;
                                        actionit.DimId = element.Dim.DimId;
                                        sendAction = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // A missing view becomes view "1". The DimId is cloned first, so the
                        // instance shared with other objects keeps its null view.
                        if (sendAction && actionit.DimId.ViewId == null)
                        {
                            actionit.DimId = actionit.DimId.Clone();
                            actionit.DimId.ViewId = "1";
                        }
                        DimId excludedDimId = null;
                        LanravanObjBaseObj lanravanObjBase = starLightLanravanObj.StarObj.PresObj as LanravanObjBaseObj;
                        if (lanravanObjBase != null && lanravanObjBase.DimensionsWithoutElementSyncronisationOld != null && lanravanObjBase.DimensionsWithoutElementSyncronisationOld.Count > 0)
                        {
                            foreach (DimId dimIdWithoutSync in lanravanObjBase.DimensionsWithoutElementSyncronisationOld)
                            {
                                if (dimIdWithoutSync.Equals(actionit.DimId))
                                {
                                    sendAction = false;
                                    excludedDimId = dimIdWithoutSync;
                                    break;
                                }
                            }
                        }
                        ItemsBasisObj itemsBasis = starLightLanravanObj.StarObj.PresObj as ItemsBasisObj;
                        if (itemsBasis != null && itemsBasis.DimensionsWithoutElementSyncronisation != null && itemsBasis.DimensionsWithoutElementSyncronisation.Count > 0)
                        {
                            foreach (DimId dimIdWithoutSync in itemsBasis.DimensionsWithoutElementSyncronisation)
                            {
                                if (dimIdWithoutSync.Equals(actionit.DimId))
                                {
                                    sendAction = false;
                                    break;
                                }
                            }
                        }
                        // If the loaded dataset already has a slicer on this dimension with the
                        // same element ID, the action would change nothing and is not sent.
                        if (sendAction && LanravanObjHelper.DataSetOk(starLightLanravanObj) && starLightLanravanObj.AllPowerData.StarDataset.Slicers != null)
                        {
                            foreach (StarElement slicerit in starLightLanravanObj.AllPowerData.StarDataset.Slicers)
                            {
                                if (slicerit.TempSmallDimID == actionit.DimId.MasterId && slicerit.ID == actionit.Element.ID)
                                {
                                    sendAction = false;
                                    break;
                                }
                            }
                        }
                        // An action dropped because its dimension is in the old exclusion list
                        // also removes a queued SetElement for that dimension, such as one added
                        // by the first-send block. When several match, only the last is removed.
                        if (sendAction)
                        {
                            actionsToSend.Add(actionit);
                        }
                        else
                        {
                            ServerAction actionToRemove = null;
                            foreach (ServerAction sendit in actionsToSend)
                            {
                                if (sendit.ActionType == actionit.ActionType && excludedDimId != null && excludedDimId.Equals(sendit.DimId))
                                {
                                    actionToRemove = sendit;
                                }
                            }
                            if (actionToRemove != null)
                            {
                                actionsToSend.Remove(actionToRemove);
                            }
                        }
                    }
                    else
                    {
                        actionsToSend.Add(actionit);
                    }
                }
                // When filtering leaves nothing to send, the callers are released and no request
                // is made.
                if (actionsToSend.Count == 0)
                {
                    ClearActions(sendserveractions);
                    return;
                }
                // Marks the first send as done, so later batches add SetChildrenFromFather actions
                // instead of a SetElement for each dimension.
                starLightLanravanObj.FirtTimeActualElementsSet = true;
                StarMainPage.StatisticItems.NumberServerActions++;
                try
                {
                    // Each action is addressed to objectuid, stamped with a start time and flagged
                    // as part of a batch. It is added only once to the page's build list, and at
                    // the same time to the list of the StarObj found by the object's Uid.
                    foreach (ServerAction sendit in actionsToSend)
                    {
                        sendit.ObjectUid = objectuid;
                        sendit.StartTime = DateTime.Now;
                        sendit.PageObjIndex = starLightLanravanObj.MultipleLanravanObjIndex;
                        sendit.Batch = true;
                        if (!StarMainPage.BuildActions.ActionList.Contains(sendit))
                        {
                            StarMainPage.BuildActions.ActionList.Add(sendit);
                            try
                            {
                                if (starLightLanravanObj.Uid != null)
                                {
                                    StarObj starObj = StarMainPage.GetStarObject(starLightLanravanObj.Uid) as StarObj;
                                    if (starObj != null)
                                    {
                                        starObj.ActionList.Add(sendit);
                                    }
                                }
                            }
                            catch (Exception exe)
                            {
                                Logger.Log(exe);
                            }
                        }
                    }
                }
                catch (Exception exe)
                {
                    Console.WriteLine(exe.ToString());
                    ClearActions(sendserveractions);
                    return;
                }
                // CallExecuteServerActionsAsync sets ar on every path. After the await, WaitOne
                // therefore returns at once.
                ManagedAutoResetEvent ar = new ManagedAutoResetEvent(false);
                try
                {
                    // Exceptions from the send are logged, and processing goes on with whatever
                    // LastAllPowerResult holds.
                    await CallExecuteServerActionsAsync(ar, actionsToSend, starLightLanravanObj as StarLightLanravanObj);
                }
                catch (Exception exe)
                {
                    Logger.LogError(exe);
                    Logger.Log(exe.Message);
                }
                ar.WaitOne();
                if (starLightLanravanObj != null && starLightLanravanObj.LastAllPowerResult != null)
                {
                    // When the server reports another active control ID, the object takes it as
                    // its new session UID, so later calls address the server-side object now in
                    // use.
                    if (starLightLanravanObj.LastAllPowerResult.ActiveAllPowerControlID != null && starLightLanravanObj.LastAllPowerResult.ActiveAllPowerControlID != starLightLanravanObj.SessionObjectUid)
                    {
                        starLightLanravanObj.SessionObjectUid = starLightLanravanObj.LastAllPowerResult.ActiveAllPowerControlID;
                        (starLightLanravanObj as LanravanObjBaseObj).SessionObjectUid = starLightLanravanObj.SessionObjectUid;
                    }
                    // A result without rows or columns is reported to the user by name, and the
                    // object keeps its previous data.
                    if (starLightLanravanObj.LastAllPowerResult.StarDataset.Rows == null || starLightLanravanObj.LastAllPowerResult.StarDataset.Cols == null)
                    {
                        string infostring = string.Format(ResourceExtensions.GetLocalized("ObjectWithoutValidElements"), starLightLanravanObj.Name);
                        await DialogService.ShowInfoDialogAsync(infostring, "OK", "LANRAVAN.starlight+", 500, 300, false);
                        ClearActions(sendserveractions);
                        return;
                    }
                    // Elements are loaded first, because FillDataset resolves subsets, ultimate
                    // rows and columns, and slicers against them.
                    GetDimsIfNecessary(starLightLanravanObj.LastAllPowerResult);
                    FillDataset(starLightLanravanObj, starLightLanravanObj.LastAllPowerResult);
                }
                ClearActions(sendserveractions);
            }
        }

        /// <summary>
        /// Calls the ExecuteServerActions (WCF function) and keeps the result at the object
        /// </summary>
        /// <param name="ar">Object to set after async is processed.</param>
        /// <param name="serveractions">The server actions that should be processed</param>
        /// <param name="starLightLanravanObjIn">Lanravan object in the page</param>
        public async Task CallExecuteServerActionsAsync(ManagedAutoResetEvent ar, List<ServerAction> serveractions, StarLightLanravanObj starLightLanravanObjIn)
        {
            try
            {
                ServerData serverdata = await StarMainPage.WcfConnector.CallExecuteServerActions(serveractions);
                // On a non-Ok reply, the error is shown for the object, ar is set and the method
                // returns before EndTime is stamped on the actions.
                if (serverdata.ServerResult != EServerResult.Ok)
                {
                    await StarMainPage.ShowCompletedError(EWcfFunction.ExecuteSeverActions, serverdata, null, starLightLanravanObjIn?.StarObj as StarObj);
                    ar?.Set();
                    return;
                }
                // Only a result that deserializes and is itself Ok replaces LastAllPowerResult.
                // Otherwise the object keeps its previous result.
                AllPowerResult serialresult = ConvertByteToAllPowerResult(serverdata);
                if (serialresult != null && serialresult.ServerResult == EServerResult.Ok)
                {
                    Logger.LogDebug($"CallExecuteServerActionsAsync set LastAllPowerResult for obj='{starLightLanravanObjIn.Name}'");
                    starLightLanravanObjIn.LastAllPowerResult = serialresult;
                }
            }
            catch (Exception exe)
            {
                Logger.Log(exe);
                // Goes to StarMainPage.HandleException with display switched on, rather than to
                // this class's HandleExecption.
                StarMainPage.HandleException(EWcfFunction.ExecuteSeverActions, exe, true, starLightLanravanObjIn?.StarObj as StarObj, null);
            }
            // Every action of the batch gets the same end time after the reply, including failed
            // ones.
            foreach (ServerAction elementit in serveractions)
            {
                elementit.EndTime = DateTime.Now;
            }
            ar?.Set();
        }

        /// <summary>
        /// Returns true when the cube named by cubeid has a dimension with the action's MasterId
        /// and with AllowedViewIds that contain the action's view. An action without a view matches
        /// any non-empty list, and an empty or null list never matches. A missing MasterId, missing
        /// element or unknown cube returns false. Every call in this class passes showmessage
        /// false, so no dialog appears from them.
        /// </summary>
        private bool DimIsInCube(ServerAction serverAction, string cubeid, string name, bool showmessage)
        {
            bool found = false;
            if (serverAction.DimId.MasterId != null && serverAction.Element != null)
            {
                string dimcaption = "";
                StarCube cube = StarMainPage.MetaData.Cubes.GetCubeByID(cubeid);
                if (cube != null)
                {
                    foreach (DimId dimidit in cube.DimIds)
                    {
                        if (!found && dimidit.MasterId == serverAction.DimId.MasterId && dimidit.AllowedViewIds != null)
                        {
                            foreach (string viewid in dimidit.AllowedViewIds)
                            {
                                if (viewid == serverAction.DimId.ViewId || serverAction.DimId.ViewId == null)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                // The caption is kept only for the message shown below.
                                StarDim dim = StarMainPage.MetaData.Dims.GetDimByMasterId(serverAction.DimId);
                                if (dim != null)
                                {
                                    dimcaption = dim.Caption;
                                }
                            }
                        }
                    }
                    // Admins get the caption from the cube's own dimensions first, with the
                    // metadata as fallback. Both branches show the same localized text with the
                    // caption, MasterId, cube caption and object name. The dialog is not awaited.
                    if (!found && StarMainPage.StarSettings.Admin && showmessage)
                    {
                        StarDim dim = null;
                        foreach (StarDim cubedim in cube.Dims)
                        {
                            if (serverAction.DimId.Equals(cubedim.DimId))
                            {
                                dim = cubedim;
                                break;
                            }
                        }
                        if (dim == null)
                        {
                            dim = StarMainPage.MetaData.Dims.GetDimByMasterId(serverAction.DimId);
                        }
                        if (dim != null)
                        {
                            dimcaption = dim.Caption;
                        }
                        string infostring = string.Format(ResourceExtensions.GetLocalized("Dimension '{0}' / '{1}' gehört nicht zum Würfel '{2}' in Objekt '{3}'"),
                            dimcaption, serverAction.DimId.MasterId, cube.Caption, name);
                        DialogService.ShowInfoDialogAsync(infostring, ResourceExtensions.GetLocalized("Accept"), "", 500, 300, false);
                    }
                    else if (!found && showmessage)
                    {
                        string infostring = string.Format(ResourceExtensions.GetLocalized("Dimension '{0}' / '{1}' gehört nicht zum Würfel '{2}' in Objekt '{3}'"),
                            dimcaption, serverAction.DimId.MasterId, cube.Caption, name);
                        DialogService.ShowInfoDialogAsync(infostring, ResourceExtensions.GetLocalized("Accept"), "", 500, 300, false);
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Sets the wait handle of every action in the list so waiting callers resume. The list
        /// itself is left as it is.
        /// </summary>
        private void ClearActions(List<ServerAction> sendserveractions)
        {
            foreach (ServerAction actionit in sendserveractions)
            {
                if (actionit.ManagedAutoResetEvent != null)
                {
                    actionit.ManagedAutoResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Deserializes a Bond-compressed StorageDim. Transfer byte statistics count only bytes
        /// that came from the server, so cache reads pass fromcache true. The read time is added in
        /// both cases.
        /// </summary>
        public StorageDim GetDimFromBytes(byte[] compressed, bool fromcache)
        {
            DateTime starttime = Time.StartTime();
            StorageDim storagedim = CompressAndSerializer.Deserialize<StorageDim>(compressed, out int uncompressedsize, CompressAndSerializer.ESerializerType.Bond) as StorageDim;
            if (!fromcache)
            {
                StarMainPage.StatisticItems.UncompressedBytes += uncompressedsize;
                StarMainPage.StatisticItems.CompressedBytes += compressed.Length;
                StarMainPage.StatisticItems.UncompressedBytesItems += uncompressedsize;
                StarMainPage.StatisticItems.CompressedBytesItems += compressed.Length;
                StarMainPage.PerformanceInfo.DataVolume += compressed.Length;
            }
            int timeNeeded = Time.Duration(starttime);
            StarMainPage.StatisticItems.TimeItemsClientReadFile += timeNeeded;
            return storagedim;
        }

        /// <summary>
        /// Loads a document from the server into the RawBytes of the document object
        /// </summary>
        /// <param name="ar">Object to set after async is processed.</param>
        /// <param name="docobject">The document object</param>
        public async void GetDocumentAsync(ManagedAutoResetEvent ar, ExcelBaseObj docobject)
        {
            try
            {
                ServerData serverdata;
                // The document type chooses what is requested. Word maps to WordTemplate, or to
                // WordAllPower when the sheet comes from the repository. Pdf, PowerPoint and
                // Layout map to their own item types, Excel to ExcelAllPower, and anything else to
                // Document.
                if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Word && !docobject.LoadSheetFromSyreVoRepository)
                {
                    serverdata = await StarMainPage.WcfConnector.CallGetDocumentAsync(ELanravanThemeItemType.WordTemplate, false, docobject.DocumentName);
                }
                else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Word)
                {
                    serverdata = await StarMainPage.WcfConnector.CallGetDocumentAsync(ELanravanThemeItemType.WordAllPower, false, docobject.DocumentName);
                }
                else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Pdf)
                {
                    serverdata = await StarMainPage.WcfConnector.CallGetDocumentAsync(ELanravanThemeItemType.Pdf, false, docobject.DocumentName);
                }
                else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.PowerPoint)
                {
                    serverdata = await StarMainPage.WcfConnector.CallGetDocumentAsync(ELanravanThemeItemType.PowerPointAllPower, false, docobject.DocumentName);
                }
                else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Layout)
                {
                    serverdata = await StarMainPage.WcfConnector.CallGetDocumentAsync(ELanravanThemeItemType.Layout, false, docobject.DocumentName);
                }
                else if (docobject.DocumentType == ExcelBaseObj.EDocumentType.Excel)
                {
                    // Excel documents are requested as "name|group", for example "Budget|G1"; the
                    // cast requires the document object to be an LanravanObjBaseObj.
                    string documentWithGroup = string.Format("{0}|{1}", docobject.DocumentName, docobject.GroupID);
                    serverdata = await StarMainPage.WcfConnector.CallGetDocumentAsync(ELanravanThemeItemType.ExcelAllPower, false, documentWithGroup);
                }
                else
                {
                    serverdata = await StarMainPage.WcfConnector.CallGetDocumentAsync(ELanravanThemeItemType.Document, false, docobject.DocumentName);
                }
                // A non-Ok reply shows the error and stops. A null reply leaves RawBytes
                // untouched.
                if (serverdata != null && serverdata.ServerResult != EServerResult.Ok)
                {
                    await StarMainPage.ShowCompletedError(EWcfFunction.GetDocument, serverdata, null, null);
                    ar?.Set();
                    return;
                }
                if (serverdata != null)
                {
                    docobject.RawBytes = serverdata.Data;
                }
            }
            catch (Exception exe)
            {
                BelveRio.Helpers.GeneralControlsHelper.WriteToDebug(exe);
            }
            ar?.Set();
        }

        /// <summary>
        /// Write DataOld
        /// </summary>
        /// <param name="cubename">Name of the cube</param>
        /// <param name="els">The elements, where to write</param>
        /// <param name="val">the new value</param>
        /// <param name="oldval">the old value</param>
        /// <returns></returns>
        public async Task<bool> CallWriteOlapDataOldStyleAsync(string cubename, List<string> els, double val, double oldval, string valtext,
            ManagedAutoResetEvent arIn = null)
        {
            StartedServerFunc(EWcfFunction.WriteOlapData);
            bool result = false;
            LogStarFunktion("CallWriteOlapDataOldStyleAsync");

            try
            {
                ServerData m= await StarMainPage.WcfConnector.WriteDataOldStyle(cubename, els, val, oldval, valtext);
                LogPastAsyncWoError("CallWriteOlapDataOldStyleAsync");
                result = m.ServerResult == EServerResult.Ok;
                if (!result)
                {
                    StarMainPage.ShowCompletedError(EWcfFunction.WriteDataFinished, m, null, null);  
                }
            }
            catch (Exception exe)
            {
                LogAndSetErrorString("CallWriteOlapDataOldStyleAsync", exe);
                HandleExecption(EWcfFunction.WriteOlapData, exe, true, true);
            }
            EndedServerFunc(EWcfFunction.WriteOlapData);
            if (arIn != null)
            {
                arIn.Set();
            }
            return result;
        }
        /// <summary>
        /// Blocking version of the old-style write.
        /// </summary>
        public bool CallWriteOlapDataOldStyle(string cubename, List<string> els, double val, double oldval, string valtext)
        {
            StartedServerFunc(EWcfFunction.WriteOlapData);
            bool result = false;
            LogStarFunktion("CallWriteOlapDataOldStyle");

            try
            {
                // Task.Run runs the connector call on the thread pool, and .Result blocks this
                // thread until the reply arrives. A failure surfaces wrapped in an
                // AggregateException and lands in the catch below.
                ServerData m=System.Threading.Tasks.Task.Run<ServerData>(async ()=>{
                    return await StarMainPage.WcfConnector.WriteDataOldStyle(cubename, els, val, oldval, valtext);
                }).Result;
               
                LogPastAsyncWoError("CallWriteOlapDataOldStyle");
                // A null reply leaves the result false without showing a message.
                if (m != null)
                {
                    result = m.ServerResult == EServerResult.Ok;
                    if (!result)
                    {
                        StarMainPage.ShowCompletedError(EWcfFunction.WriteDataFinished, m, null, null);
                    }
                }
            }
            catch (Exception exe)
            {
                LogAndSetErrorString("CallWriteOlapDataOldStyle", exe);
                HandleExecption(EWcfFunction.WriteOlapData, exe, true, true);
            }
            EndedServerFunc(EWcfFunction.WriteOlapData);
            return result;
        }

        /// <summary>
        /// Writes one cell with planner infos and refreshes the object when the server says an
        /// update is needed. resetBusyFunc runs in the finally block, so the busy state ends even
        /// when an exception escapes.
        /// </summary>
        public async Task CallWriteOlapDataWithPlannerInfosAsync(IStarLightLanravanObj mikobj, ITableViewControl pmTableViewControl, int colindex, int rowindex, double val, double oldval,
            string valtext, byte[] serPlannerStartInfos, Action resetBusyFunc)
        {
            StartedServerFunc(EWcfFunction.WriteOlapDataWithPlannerInfos);

            try
            {
                // CallWriteOlapDataWithPlannerInfosAsync2 stores the reply in the object's
                // LastServerData, which the check below reads.
                await CallWriteOlapDataWithPlannerInfosAsync2(mikobj as StarLightLanravanObj, colindex, rowindex,  val, oldval, valtext, serPlannerStartInfos);
                EndedServerFunc(EWcfFunction.WriteOlapDataWithPlannerInfos);

                // The refresh happens only for a reply with UpdateNecessary set and with Data. Any
                // other reply just clears the document panel's busy cursor.
                if (mikobj.LastServerData != null && mikobj.LastServerData.UpdateNecessary && mikobj.LastServerData.Data != null)
                {
                    if (mikobj.Table != null)
                    {
                        // Stays true when the reply can't be deserialized, so the table still
                        // recalculates from what it has.
                        Boolean dorecalctable = true;
                        AllPowerResult allPowerResult = ConvertByteToAllPowerResult(mikobj.LastServerData);
                        if (allPowerResult != null)
                        {
                            mikobj.LastAllPowerResult = allPowerResult;
                            GetDimsIfNecessary(mikobj.LastAllPowerResult);
                            FillDataset(mikobj, mikobj.LastAllPowerResult);
                            // With an active page, and when not launched as adhoc from the
                            // runtime, the object is rebuilt through ShowLanravanObj. Otherwise
                            // the table control shows the planner end dialog if needed and
                            // refreshes itself, and the recalculation is skipped.
                            if (StarMainPage.ActPage != null && 
                                !(BelveRio.Helpers.NavigationTemporaryHelper.WasAdhocLaunchedFromRuntime))
                            {
                                await StarMainPage.BuildActions.ShowLanravanObj("WriteOlapData", false, true, true, false, mikobj.StarObj, "");
                            }
                            else
                            {
                                if (pmTableViewControl != null)
                                {
                                    await pmTableViewControl.ShowPlannerEndDialogIfNecessaryAsync(mikobj.StarObj, serPlannerStartInfos);
                                    await pmTableViewControl.RefreshFromAdhoc(true);
                                }
                                dorecalctable = false;
                            }
                        }
                        if (dorecalctable)
                        {                            
                            mikobj.Table.Recalc();
                        }
                    }
                }
                else
                {
                    if(mikobj!=null)
                    {
                        this.StarMainPage.ClearDocumentPanelBusyCursor(mikobj.StarObj);
                    }                    
                }
            }
            finally
            {
                if(resetBusyFunc!=null)
                {
                    resetBusyFunc();
                }
            }                            
        }

        /// <summary>
        /// Reads a single value from the server
        /// </summary>
        public async Task<double> LanravanDataAsync(string dbidIn, string cubenameIn, int optionIn, int yearoffsetIn, string[] elementsIn)
        {
            double result = 0;
            try
            {
                ServerData serverdata = await StarMainPage.WcfConnector.CallLanravanDataAsync(dbidIn, cubenameIn, optionIn, yearoffsetIn, elementsIn);
                if (serverdata != null)
                {
                    if (serverdata.ServerResult != EServerResult.Ok)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = (double)CompressAndSerializer.Deserialize<double>(serverdata.Data, out int uncompressedsize, CompressAndSerializer.ESerializerType.Bond);
                    }
                }
            }
            catch (Exception)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Writes one value with the planner infos and keeps the server data at the object
        /// </summary>
        public async Task CallWriteOlapDataWithPlannerInfosAsync2(StarLightLanravanObj starLightLanravanObjIn, int colindex, int rowindex, double val, double oldval,
            string valtext, byte[] serPlannerStartInfos)
        {
            LogStarFunktion("CallWriteOlapDataWithPlannerInfosAsync");
            try
            {
                ServerData serverdata = await StarMainPage.WcfConnector.WriteDataWithPlannerInfos(colindex, rowindex,
                    starLightLanravanObjIn.SessionObjectUid, val, oldval, valtext, serPlannerStartInfos);
                LogPastAsyncWoError("CallWriteOlapDataWithPlannerInfosAsync");
                // Stored before the result check, so the caller can read the reply, including a
                // null or failed one.
                starLightLanravanObjIn.LastServerData = serverdata;
                if (serverdata == null || serverdata.ServerResult != EServerResult.Ok)
                {
                    await StarMainPage.ShowCompletedError(EWcfFunction.WriteOlapDataWithPlannerInfos, serverdata, null, starLightLanravanObjIn?.StarObj as StarObj);
                    return;
                }
            }
            catch (Exception exe)
            {
                LogAndSetErrorString("CallWriteOlapDataWithPlannerInfosAsync", exe);
                HandleExecption(EWcfFunction.WriteOlapDataWithPlannerInfos, exe, true, true, starLightLanravanObjIn?.StarObj as StarObj);
            }
        }

        /// <summary>
        /// Loads the elements of every row and column dimension of a result and then links them.
        /// Rows get element IDs built from the first row dimension, for example MasterId "D1" and
        /// ElementNumID 42 give "D1.42". Dimension rows without a caption take the element's
        /// caption for the current language.
        /// </summary>
        private void GetDimsIfNecessary(AllPowerResult result)
        {
            if (result.StarDataset != null && result.StarDataset.RowDimIDs != null)
            {
                // When the page has no connector yet, one is resolved from
                // WcfStaticInstances.Container before elements are loaded.
                if (StarMainPage.WcfConnector == null)
                {
                    StarMainPage.WcfConnector = PrinoVia.Helpers.WcfStaticInstances.Container.Resolve<IWcfConnector>();
                }    
                foreach (DimId dimit in result.StarDataset.RowDimIDs)
                {
                    StarMainPage.WcfConnector.LoadElementsIfNecessary(dimit, StarMainPage);
                }
                DimId dimid = result.StarDataset.RowDimIDs[0];
                StarDim dim = StarMainPage.GetDimFromDimId(dimid, true);
                if (result.StarDataset.Rows != null)
                {
                    foreach (ColRowDefinition colOrRow in result.StarDataset.Rows)
                    {
                        // A negative ElementNumID leaves the row unlinked.
                        if (colOrRow.ElementNumID >= 0 && dim != null)
                        {
                            colOrRow.ElementID = dim.DimId.MasterId + "." + colOrRow.ElementNumID;
                            StarElement starElement = StarMainPage.MetaData.Dims.GetElementByID(dim, colOrRow.ElementID);
                            colOrRow.Element = starElement;
                            if (colOrRow.ColRowType == ColRowDefinition.EColRowType.Dim && string.IsNullOrEmpty(colOrRow.Caption) && starElement != null)
                            {
                                colOrRow.Caption = GetMenCaption(starElement);
                            }
                        }
                    }
                }
            }
            if (result.StarDataset != null && result.StarDataset.ColDimIDs != null)
            {
                foreach (DimId dimit in result.StarDataset.ColDimIDs)
                {
                    StarMainPage.WcfConnector.LoadElementsIfNecessary(dimit, StarMainPage);
                }
            }

            // Subset linking and the traffic light images below run only when the result has at
            // least one column dimension.
            if (result.StarDataset != null && result.StarDataset.ColDimIDs != null && result.StarDataset.ColDimIDs.Length > 0)
            {
                DimId dimid = result.StarDataset.ColDimIDs[0];
                StarMainPage.GetDimFromDimId(dimid, true);
                // Each row subset element is linked to its element and DimId in the loaded
                // dimension. Missing attribute sets are created. Extension failures are logged,
                // and the loop goes on.
                if (result.StarDataset != null && result.TempDataSource.RowSubsets.Subsets.Count > 0 && result.TempDataSource.RowSubsets.Subsets[0].SubsetElements != null)
                {
                    foreach (StarDimSubset rowsubset in result.TempDataSource.RowSubsets.Subsets)
                    {
                        if (rowsubset.SyreVoAttributes == null)
                        {
                            rowsubset.SyreVoAttributes = new StarAttributes();
                        }
                        StarDim actrowdim = StarMainPage.WcfConnector.LoadElementsIfNecessary(rowsubset.DimId, StarMainPage);
                        foreach (StarSubsetElement subsetelement in rowsubset.SubsetElements)
                        {
                            if (actrowdim != null)
                            {
                                StarElement subsetact = actrowdim.GetElementById(subsetelement.ElementId);
                                if (subsetact != null)
                                {
                                    subsetelement.Element = subsetact;
                                    subsetelement.DimId = actrowdim.DimId;
                                }
                            }

                            try
                            {
                                SetExtensions(subsetelement);
                            }
                            catch (Exception exe)
                            {
                                Logger.Log(exe.Message);
                            }


                        }

                    }
                }
                // Column subsets are linked the same way. A subset without a Dim takes the loaded
                // one, while subset elements keep their DimId.
                if (result.StarDataset != null && result.TempDataSource.ColSubsets.Subsets.Count > 0 && result.TempDataSource.ColSubsets.Subsets[0].SubsetElements != null)
                {
                    foreach (StarDimSubset colsubset in result.TempDataSource.ColSubsets.Subsets)
                    {
                        if (colsubset.SyreVoAttributes == null)
                        {
                            colsubset.SyreVoAttributes = new StarAttributes();
                        }
                        foreach (StarSubsetElement subsetelement in colsubset.SubsetElements)
                        {
                            StarDim actcoldim = StarMainPage.WcfConnector.LoadElementsIfNecessary(colsubset.DimId, StarMainPage);
                            if (colsubset.Dim == null)
                            {
                                colsubset.Dim = actcoldim;
                            }
                            if (actcoldim != null)
                            {
                                StarElement subsetact = actcoldim.GetElementById(subsetelement.ElementId);
                                if (subsetact != null)
                                {
                                    subsetelement.Element = subsetact;
                                }
                                try
                                {
                                    SetExtensions(subsetelement);
                                }
                                catch (Exception exe)
                                {
                                    Logger.Log(exe.Message);
                                }


                            }

                        }

                    }
                }
                // New traffic light images are added to the page cache unless an image with the
                // same ImageUid is already there, so repeated results add no duplicates.
                if (result.StarDataset != null && result.StarDataset.NewTrafficlights != null && result.StarDataset.NewTrafficlights.Count > 0)
                {
                    foreach (ImageCache addit in result.StarDataset.NewTrafficlights)
                    {
                        bool hasit = false;
                        foreach (ImageCache hasimageit in StarMainPage.ImageCaches)
                        {
                            if (hasimageit.ImageUid == addit.ImageUid)
                            {
                                hasit = true;
                                break;
                            }
                        }
                        if (!hasit)
                        {
                            StarMainPage.ImageCaches.Add(addit);
                        }
                    }

                }

            }
        }

        /// <summary>
        /// When logging is on, writes the slicer captions on one line and then one line per data
        /// row with each column and value.
        /// </summary>
        private void LogDataSet(IStarLightLanravanObj starLightLanravanObjIn)
        {
            if (logData)
            {
                if (starLightLanravanObjIn != null)
                {
                    if (starLightLanravanObjIn.AllPowerData.StarDataset.Slicers != null)
                    {
                        string slicerstring = "";
                        foreach (StarElement slicerit in starLightLanravanObjIn.AllPowerData.StarDataset.Slicers)
                        {
                            slicerstring = slicerstring + " " + slicerit.Caption;
                        }
                        Logger.Log(slicerstring);
                    }
                    if (starLightLanravanObjIn.AllPowerData.StarDataset.DataRows != null)
                    {
                        foreach (StarDataRow rowit in starLightLanravanObjIn.AllPowerData.StarDataset.DataRows)
                        {
                            String linetolog = "Row " + rowit.RowNumber + ", ";
                            foreach (StarDataCol datait in rowit.StarDataCols)
                            {
                                linetolog = linetolog + "Col " + datait.Col + " Value = " + datait.Val + " ; ";
                            }
                            Logger.Log(linetolog);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves each extension's Dim from its DimId and its Element from its ElementId, but
        /// only where still missing, so already linked extensions are kept. Errors are logged and
        /// don't stop the caller.
        /// </summary>
        private void SetExtensions(StarSubsetElement iStarSubsetElement)
        {
            //This functionality checks element extensions that set values from other dims.
            try
            {
                if (iStarSubsetElement.Extensions != null)
                {
                    foreach (StarSubsetElementExtension ext in iStarSubsetElement.Extensions)
                    {
                        if (ext.Dim == null && ext.DimId != null)
                        {
                            ext.Dim = StarMainPage.MetaData.Dims.GetDimByDimId(ext.DimId);
                        }
                        if (ext.Element == null && ext.Dim != null)
                        {
                            StarElement el = ext.Dim.GetElementById(ext.ElementId);
                            if (el != null)
                            {
                                ext.Element = el;
                            }
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                Logger.Log(exe.Message);
            }
        }

        /// <summary>
        /// Get the presentation project via WCF function
        /// </summary>
        /// <param name="projectname">PresProject name</param>
        /// <param name="allowcache">Allow cache</param>
        /// <returns>the PresProject</returns>
        public async Task<PresProject> CallGetSerializedPresProject(string projectname, bool allowcache)
        {
            // Cleared first, so a failed load returns null and not the previous project.
            project = null;
            StartedServerFunc(EWcfFunction.GetSerializedPresProject);

            // No event is passed, and the await itself waits for the project field to be filled.
            await GetSerializedPresProjectAsync(null, projectname, allowcache);

            if (project != null && project.PresAppearances == null)
            {
                project.PresAppearances = new List<PresAppearance>();
            }
            try
            {
                bool startpagefound = false;
                if (project != null)
                {
                    // The start page must match a page name without regard to case. A start page
                    // whose name contains "Layout" never counts as found.
                    foreach (string pagename in project.PageNames)
                    {
                        if (pagename.ToUpper() == project.StartPage.ToUpper())
                        {
                            startpagefound = true;
                        }
                    }
                    if (project.StartPage.Contains("Layout"))
                    {
                        startpagefound = false;
                    }
                    // When the start page is not valid and there are at least two pages, the
                    // second page name becomes the start page after a dialog. For example, pages
                    // "Layout", "Sales" and "Costs" with start page "Overview" give "Sales". With
                    // one page, the start page stays unchanged.
                    if (startpagefound == false && project.PageNames.Count > 1)
                    {
                        string newPagename = project.PageNames[1];
                        var str = GalmeVo.WPF.Localization.Localization.LocalizationFuncs.GetTs(null, "StartNotFoundNewPage2",
                            "Startseite '{0}' nicht gefunden! Wurde temporär auf Seite '{1}' gesetzt. Bitte auf gewünschter Seite unter 'Page' aktivieren!");
                        await StarMainPage.ShowDialog(string.Format(str,
                                                                    project.StartPage, newPagename)
                                                      , false);
                        project.StartPage = newPagename;
                    }
                }
            }
            catch (Exception exe)
            {
                Logger.Log(exe);
            }
            return project;
        }

        /// <summary>
        /// Fetches the project and deserializes it into the shared project field. A non-Ok reply
        /// shows the error and leaves the field as it was.
        /// </summary>
        public async Task GetSerializedPresProjectAsync(ManagedAutoResetEvent ar, string projectname, bool allowcache)
        {
            LogStarFunktion("GetSerializedPresProjectAsync");
            ServerData serverdata = null;
            try
            {                
                serverdata = await StarMainPage.WcfConnector.CallSerializedPresProjectAsync2(projectname);
                // Records the reply as the last server data and, with ShowErrors on, shows its
                // errors and warnings. A null reply throws on the next line and is handled in the
                // catch.
                LogPastAsyncWoErrorAndSetLastServerInfos("GetSerializedPresProjectAsync",serverdata);
                if (serverdata.ServerResult != EServerResult.Ok)
                {
                    await StarMainPage.ShowCompletedError(EWcfFunction.GetSerializedPresProject, serverdata, null, null);
                    if (ar != null)
                    {
                        ar.Set();
                    }
                    return;
                }
                // BooleanResult of the reply tells whether the presentation designer is available.
                StarMainPage.HasPresenationDesigner = serverdata.BooleanResult;
                // A waiter on ar is released here, before project is filled.
                // CallGetSerializedPresProject passes null and instead awaits the whole method.
                if (ar != null)
                {
                    ar.Set();
                }
                if (serverdata.Data != null)
                {                    
                    project = CompressAndSerializer.Deserialize<PresProject>(serverdata.Data, out int uncompressedsize, CompressAndSerializer.ESerializerType.Bond) as PresProject;
                    
                    if(project==null)
                    {
                        EndedServerFunc(EWcfFunction.GetSerializedPresProject);
                        if (ar != null)
                        {
                            ar.Set();
                        }
                        return;
                    }    
                    if (project.ElementSettings == null)
                    {
                        project.ElementSettings = new List<PresElementSetting>();
                    }

                    // Walks backwards, so removing an invalid element setting does not skip the
                    // entry that follows it.
                    for (int index = project.ElementSettings.Count - 1; index >= 0; index--)
                    {
                        PresElementSetting item = project.ElementSettings[index];
                        if (item.NotValid)
                        {
                            project.ElementSettings.Remove(item);
                        }
                    }

                    // Project bytes go into the overall totals and into the project totals.
                    StarMainPage.StatisticItems.UncompressedBytes += uncompressedsize;
                    StarMainPage.StatisticItems.CompressedBytes += serverdata.Data.Length;
                    StarMainPage.StatisticItems.UncompressedBytesProject += uncompressedsize;
                    StarMainPage.StatisticItems.CompressedBytesProject += serverdata.Data.Length;
                    StarMainPage.PerformanceInfo.DataVolume += serverdata.Data.Length;
                }
                EndedServerFunc(EWcfFunction.GetSerializedPresProject, serverdata, 0);
                serverdata = null;
            }
            catch (Exception exe)
            {
                LogAndSetErrorString("GetSerializedPresProjectAsync", exe);
                HandleExecption(EWcfFunction.GetSerializedPresProject, exe, true, true);
            }
            if (ar != null)
            {
                ar.Set();
            }
        }

        /// <summary>
        /// Builds the prefix of element cache keys from the cached elements version and the
        /// settings name, with &amp; + ; ? ! and backslash replaced by "_". For example, version
        /// "V2" and name "A&amp;B" give "V2_A_B". Changing either value makes earlier cache files
        /// unreachable.
        /// </summary>
        public string GetElementSPrefix()
        {
            string elementsstorestrung = (ServerVersion.CachedElementsVersion + "_" + StarMainPage.StarSettings.Name).Replace("&", "_").Replace("+", "_")
                .Replace(";", "_").Replace("?", "_").Replace("!", "_").Replace("\\", "_");
            return elementsstorestrung;
        }

        /// <summary>
        /// Loads import definitions for a cube. An Ok reply's Data goes to DocumentRawBytes and the
        /// reply is returned. A non-Ok reply shows the error and returns null. An exception is
        /// written to debug output, and whatever serverData holds is returned.
        /// </summary>
        public async Task<ServerData> GetImportDefsAsync(ManagedAutoResetEvent ar, string dbName, int dbIntType
            , string cubeId)
        {
            LogStarFunktion("GetImportDefsAsync");
            ServerData serverData = null;
            try
            {
                serverData = await StarMainPage.WcfConnector.GetImportDefs(dbName, dbIntType, cubeId);
                if (serverData != null)
                {
                    if (serverData.ServerResult != EServerResult.Ok)
                    {
                        await StarMainPage.ShowCompletedError(EWcfFunction.GetImportDefs, serverData, null, null);
                        if (ar != null)
                        {
                            ar.Set();
                        }
                        return null;
                    }
                    //Got ok, and result in serverData.data...                    
                    StarMainPage.DocumentRawBytes = serverData.Data;
                }
            }
            catch (Exception exe)
            {
                BelveRio.Helpers.GeneralControlsHelper.WriteToDebug(exe);
            }
            if (ar != null)
            {
                ar.Set();
            }
            return serverData;
        }

        /// <summary>
        /// Returns the caption for the current language. For example, LanguageIndex 2 with Captions
        /// "Sales", "Umsatz", "Ventes" gives "Ventes". Index 0, an index out of range or an empty
        /// entry falls back to Caption.
        /// </summary>
        public string GetMenCaption(StarElement elemnt)
        {
            string caption = elemnt.Caption;
            if (ProjectGloableSettings.LanguageIndex > 0 &&
                elemnt.Captions != null && ProjectGloableSettings.LanguageIndex < elemnt.Captions.Count)
            {
                string meneleemnt = elemnt.Captions[ProjectGloableSettings.LanguageIndex];
                if (!string.IsNullOrEmpty(meneleemnt))
                {
                    caption = meneleemnt;
                }
            }
            return caption;
        }
        /// <summary>
        /// Runs as async void, so the caller cannot wait for the object to open. An object marked
        /// Erraneous is skipped. Without a LanravanObj, only Excel, Word, PowerPoint and Layout
        /// theme items are opened. The event passed to the connector is never waited on here.
        /// </summary>
        public async void CallOpenAllPowerObject(AllPowerInfos infos, IStarObj starobj, bool adHocIn = false)
        {
            string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            if (starobj.LanravanObj != null)
            {
                if (((StarLightLanravanObj)starobj.LanravanObj).Erraneous)
                {
                    return;
                }
            }
            else
            {
                if (((starobj as StarObj)?.ThemeItem == null || ((starobj as StarObj).ThemeItem.Type != ELanravanThemeItemType.ExcelAllPower && (starobj as StarObj).ThemeItem.Type != ELanravanThemeItemType.ExcelAllPowerMulti
                    && (starobj as StarObj).ThemeItem.Type != ELanravanThemeItemType.WordAllPower
                    && (starobj as StarObj).ThemeItem.Type != ELanravanThemeItemType.WordTemplate && (starobj as StarObj).ThemeItem.Type != ELanravanThemeItemType.PowerPointAllPower
                    && (starobj as StarObj).ThemeItem.Type != ELanravanThemeItemType.PowerPointTemplate && (starobj as StarObj).ThemeItem.Type != ELanravanThemeItemType.Layout)))
                {
                    return;
                }
            }

            if (starobj != null && starobj.LanravanObj != null)
            {
                infos.PageObjIndex = starobj.LanravanObj.MultipleLanravanObjIndex;
            }

            var ar = new ManagedAutoResetEvent(false);
            await StarMainPage.WcfConnector.CallOpenAllPowerObjectAsync(ar, infos, starobj, adHocIn, StarMainPage);
        }

        /// <summary>
        /// Open all power object
        /// </summary>
        /// <param name="infos">Infos for open server side LANRAVAN object</param>
        /// <param name="starobj">Object (Silverlight class)</param>
        /// <param name="adHocIn">Adhoc analysis</param>
        public void CallOpenAllPowerObjectMulti(AllPowerInfos infos, IStarObj starobj, bool adHocIn = false)
        {
            string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
            LogStarFunktion(methodName);
            if (starobj.LanravanObj != null)
            {
                if (starobj.LanravanObj.Erraneous)
                {
                    return;
                }
            }

            // Statistics start here. CallOpenAllPowerObjectMultiAsync ends them on success.
            StartedServerFunc(EWcfFunction.OpenAllPowerMulti);

            if (starobj != null && starobj.LanravanObj != null)
            {
                infos.PageObjIndex = starobj.LanravanObj.MultipleLanravanObjIndex;
            }

            var ar = new ManagedAutoResetEvent(false);

            // The call is async void, so this thread returns from it at the first await and then
            // waits on ar, which its finally block sets.
            CallOpenAllPowerObjectMultiAsync(ar, infos, starobj, adHocIn);

            ar.WaitOne();
        }

        /// <summary>
        /// Open all power object
        /// </summary>
        /// <param name="infos">Infos for open server side LANRAVAN object</param>
        /// <param name="starObjIn">Object (Silverlight class)</param>
        public async void CallOpenAllPowerObjectMultiAsync(ManagedAutoResetEvent ar, AllPowerInfos infos, IStarObj starObjIn, bool adHocIn)
        {
            LogStarFunktion("CallOpenAllPowerObjectMultiAsync");
           
            try
            {
                // Gives the server the measured connection speed.
                infos.SpeedBytesPerSecond = StarMainPage.SpeedBytesPerSecond;
                ServerData serverdata = null;
                try
                {
                    serverdata = await StarMainPage.WcfConnector.CallOpenAllPowerObjectAsync(ar, infos, starObjIn, adHocIn, StarMainPage);
                    LogPastAsyncWoErrorAndSetLastServerInfos("CallOpenAllPowerObjectMultiAsync",serverdata);
                }
                catch (Exception exe)
                {
                    // A failed call is only logged here. serverdata stays null, and the missing
                    // reply branch below reports it.
                    LogAndSetErrorString("CallOpenAllPowerObjectMultiAsync", exe);
                }

                if (serverdata != null)
                {
                    // MultiGraphError and ResourceFilesMissing each get their own localized
                    // dialog. The second shows StringResult and StringResult3, with missing values
                    // turned into "". Any other non-Ok result goes to ShowCompletedError.
                    if (serverdata.ServerResult == EServerResult.MultiGraphError)
                    {
                        var infostring = string.Format(ResourceExtensions.GetLocalized("NoObject1"), "MultiGraph");
                        await DialogService.ShowInfoDialogAsync(infostring,
                            ResourceExtensions.GetLocalized("Accept"), "", 500, 300, false);
                        if (ar != null)
                        {
                            ar.Set();
                        }
                        StarMainPage.ClearDocumentPanelBusyCursor(starObjIn);
                        return;
                        
                    }
                    else if (serverdata.ServerResult == EServerResult.ResourceFilesMissing)
                    {
                        if (string.IsNullOrEmpty(serverdata.StringResult))
                        {
                            serverdata.StringResult = "";
                        }
                        if (string.IsNullOrEmpty(serverdata.StringResult3))
                        {
                            serverdata.StringResult3 = "";
                        }
                        string infostring = string.Format(ResourceExtensions.GetLocalized("resourceFileMissing"),
                            serverdata.StringResult, serverdata.StringResult3);
                        await DialogService.ShowInfoDialogAsync(infostring,
                            ResourceExtensions.GetLocalized("Accept"), "", 500, 300, false).ConfigureAwait(true);
                        if (ar != null)
                        {
                            ar.Set();
                        }
                        StarMainPage.ClearDocumentPanelBusyCursor(starObjIn);
                        return;
                    }
                    else
                    {

                        if (serverdata.ServerResult != EServerResult.Ok)
                        {
                            await StarMainPage.ShowCompletedError(EWcfFunction.OpenAllPowerMulti, serverdata, null, starObjIn);
                            if (ar != null)
                            {
                                ar.Set();
                            }
                            StarMainPage.ClearDocumentPanelBusyCursor(starObjIn);
                            return;
                        }
                    }
                }
                else if(serverdata==null)
                {
                    // A missing reply shows a reason from LastServerData's result. If that is
                    // null, non-adhoc opens show either "server does not respond", when the
                    // details contain NOTFOUND, or the raw details. Adhoc opens with no recorded
                    // data show nothing.
                    if (StarMainPage.LastServerData != null)
                    {

                        var str = String.Format("Document could not be opened! Reason: {0}", CalvoVia.Functions.EnumUtils.FirstName(StarMainPage.LastServerData.ServerResult));
                        await DialogService.ShowInfoDialogAsync(str, ResourceExtensions.GetLocalized("Accept"), "", 500, 300, false);
                    }
                    else if (!adHocIn)
                    {
                        string str;
                        if (!string.IsNullOrEmpty(ErrorStringAsyncDetails) && ErrorStringAsyncDetails.ToUpper().Contains("NOTFOUND"))
                        {
                            str = "Document could not be opened! Reason: Server does not respond.";
                        }
                        else
                        {
                            str = String.Format("Document could not be opened! Reason: {0}", ErrorStringAsyncDetails);
                        }
                        await DialogService.ShowInfoDialogAsync(str, ResourceExtensions.GetLocalized("Accept"), "", 500, 300, false);

                    }
                    if (ar != null)
                    {
                        ar.Set();
                    }
                    StarMainPage.ClearDocumentPanelBusyCursor(starObjIn);
                    return;
                }

                AllPowerResult lastallpowerresult = null;
                // Data entries of the reply become the object's MultiResults, one result per
                // document, and elements are loaded for each Ok result. The reply's Data becomes
                // lastallpowerresult.
                List<AllPowerResult> list = ConvertByteToAllPowerResultMulti(serverdata, out lastallpowerresult);

                if (list != null)
                {
                    starObjIn.MultiResults = list;
                    if (list != null)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            AllPowerResult result = list[i];
                            if (result.ServerResult == EServerResult.Ok)
                            {
                                try
                                {
                                    GetDimsIfNecessary(result);
                                }
                                catch (Exception exe)
                                {
                                    Logger.Log(string.Format(ResourceExtensions.GetLocalized("AnzahlDocsnichtok"), exe));
                                }
                            }
                        }
                    }
                    if (starObjIn.LanravanObj != null)
                    {
                        // StringResult3 of the reply is the session UID of the opened server-side
                        // object.
                        starObjIn.LanravanObj.SessionObjectUid = serverdata.StringResult3;
                    }
                }
                if (lastallpowerresult != null)
                {
                    // The combined result supplies MultiDocDef to the StarObj and, for a MultiObj,
                    // to the object as well, and it becomes the object's AllPowerData.
                    starObjIn.MultiDocDef = lastallpowerresult.MultiDocDef;

                    starObjIn.LanravanObj.AllPowerData = lastallpowerresult;
                    if (starObjIn.LanravanObj as MultiObj != null)
                    {
                        ((MultiObj)starObjIn.LanravanObj).MultiDocDef = lastallpowerresult.MultiDocDef;
                    }
                }

                EndedServerFunc(EWcfFunction.OpenAllPowerMulti, serverdata, 0);
            }

            catch (Exception exe)
            {
                HandleExecption(EWcfFunction.OpenAllPowerMulti, exe, true, true, starObjIn);                
            }
            finally
            {               
                if (ar != null)
                {
                    ar.Set();
                }
                StarMainPage.ClearDocumentPanelBusyCursor(starObjIn);
            }
        }

        /// <summary>
        /// Calls an additional starlight function and returns the server data (null on error)
        /// </summary>
        /// <param name="function">Additional WCF function to call</param>
        /// <param name="parameters">Byte Array as parameters</param>
        public async Task<ServerData> StarlightFunctionAsync(PrinoVia.TalveTroWcf.EStarlightFunction function, byte[] parameters)
        {
            try
            {
                return await ((WcfConnector)StarMainPage.WcfConnector).CallStarlightFunction(function, parameters);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Calls an additional starlight function
        /// </summary>
        /// <param name="function">Additional WCF function to call</param>
        /// <param name="parameters">Byte Array as parameters</param>
        /// <param name="finishCallBackFunction">Call back function, when finished</param>
        public async Task StarlightFunctionAsync(PrinoVia.TalveTroWcf.EStarlightFunction function, byte[] parameters, StarlightFunctionFinished finishCallBackFunction)
        {
            try
            {
                ServerData serverdata = await ((WcfConnector)StarMainPage.WcfConnector).CallStarlightFunction(function, parameters);
                
                if (serverdata != null)
                {
                    Console.Out.WriteLine("serverdata.ServerResult = {0}", serverdata.ServerResult);
                    if (serverdata.ServerResult != EServerResult.Ok)
                    {
                        await StarMainPage.ShowCompletedError(EWcfFunction.StarlightFunction, serverdata, null, null);
                        if (finishCallBackFunction != null)
                        {
                            finishCallBackFunction();
                        }
                        return;
                    }
                }

                if (serverdata != null)
                {
                    StarMainPage.DocumentRawBytes = serverdata.Data;
                }
            }
            catch (Exception exe)
            {
                BelveRio.Helpers.GeneralControlsHelper.WriteToDebug(exe);
            }

            if (finishCallBackFunction != null)
            {
                finishCallBackFunction();
            }
        }

        /// <summary>
        /// Save page layout (save..)
        /// </summary>
        /// <param name="savelist">The items to save</param>
        public async Task CallSaveStarLight(List<SaveStarLight> savelist)
        {
            LogStarFunktion("CallSaveStarLight");
            StartedServerFunc(EWcfFunction.SaveStarLight);

            // For each page being saved, the matching page content's Id is cleared before
            // serialization. A failed lookup is only logged.
            foreach (var element in savelist) {
                if (element.SaveType == SaveStarLight.ESaveType.Page && StarMainPage != null)
                {
                    int index = StarMainPage.GetPageIndexFromName(element.Page.PageName.Text);
                    try
                    {
                        string bef = StarMainPage.PresProject.PageContents[index].Id;
                        StarMainPage.PresProject.PageContents[index].Id = "";

                    }
                    catch (Exception exe)
                    {
                        Logger.Log(exe);
                    }
                }
            }
            byte[] data = null;
            try
            {
                SaveStarLight problemsl = null;

                List<SaveStarLight> problemslist = new List<SaveStarLight>();

                // Each item is first serialized alone to find those that can't be. Each failing
                // item is reported with its type, name, page and exception, and then taken out of
                // the list.
                foreach(SaveStarLight sl in savelist) {
                    try
                    {
                        problemsl = sl;
                        data = CompressAndSerializer.Serialize(sl, CompressAndSerializer.ESerializerType.Bond);
                    }
                    catch(Exception p)
                    {
                        string sav = "";
                        if(problemsl.SaveType == SaveStarLight.ESaveType.Page)
                        {
                            sav = problemsl.Page.PageName.Text;
                        }
                        string saveFailedFormat = ResourceExtensions.GetLocalized("Speichern fehlgeschlagen {0}");                        
                        string message = string.Format(saveFailedFormat, problemsl.SaveType.ToString() + " " + problemsl.Name + " " +sav + " " + p);
                        // remove this savestarlight!
                        problemslist.Add(problemsl);
                        Controls.LanravanMessageBox.Show(message);
                    }
                }
                foreach(SaveStarLight ssl  in problemslist)
                {
                    savelist.Remove(ssl);
                }
                // save the rest
                data = CompressAndSerializer.Serialize(savelist, CompressAndSerializer.ESerializerType.Bond);
            }
            catch(Exception exe)
            {
                // If the remaining list can't be serialized, a message is shown and nothing is
                // sent.
                Controls.LanravanMessageBox.Show(string.Format(ResourceExtensions.GetLocalized("Speichern fehlgeschlagen {0}"), exe));                
                return;
            }
            await CallSaveStarLightAsync(null, data);
        }

        /// <summary>
        /// Save page layout (save..)
        /// </summary>
        /// <param name="ar">Sync/Async object</param>
        /// <param name="data">The serialized items to save</param>
        public async Task CallSaveStarLightAsync(ManagedAutoResetEvent ar, byte[] data)
        {
            LogStarFunktion("CallSaveStarLightAsync");
            try
            {

                ServerData serverdata = await ((PrinoVia.WcfConnector)StarMainPage.WcfConnector).CallSaveStarLight(data);

                // Records the reply twice: through the logging helper, then directly.
                // LastServerResult is then reset to Error and replaced by the reply's result only
                // if there was a reply, so a null reply reads as Error.
                LogPastAsyncWoErrorAndSetLastServerInfos("CallSaveStarLightAsync", serverdata);
                SetLastServerInfos(serverdata);
                StarMainPage.LastServerResult = EServerResult.Error;
                if (StarMainPage.LastServerData != null)
                {
                    StarMainPage.LastServerResult = StarMainPage.LastServerData.ServerResult;
                }     
            }
            catch (Exception exe)
            {
                LogAndSetErrorString("CallSaveStarLightAsync", exe);
                HandleExecption(EWcfFunction.SaveStarLight, exe, true, true);
            }
            EndedServerFunc(EWcfFunction.SaveStarLight);
            if (ar != null)
            {
                ar.Set();
            }     
        }

        /// <summary>
        /// Server Commmand
        /// </summary>
        /// <param name="caller">Who calls</param>
        /// <param name="pw">pw  (user) or session Id</param>
        /// <param name="command">Command to execute: StarLightLogin, StarLightLogout, StarLightCheckLogin, StarLightWriteUserStampRequest, StarLightWriteUserStampIfEqual,
        ///  StarLightSessionClientSet, StarLightSaveLicense, StarLightGetLicenseFile, StarLightGetLicense, LoginCommand, OlapDataCommand, BatchCommandOld, MultiGraphCommand, 
        ///  WorkspaceITCommand, DeleteSalesPlanCommand, SetRepositoryFile, GetRepositoryFiles, AwakeSalesPlan, SetRoleFilter, RemoveRoleFilter, SessionDetailsCommand, SetTag, RemoveTag, 
        ///  GetRole, GetFilteredRole, ChangePassword, SetNoSso, SaveTrafficlights, SavePresentationContents, GetPresentationContents, GetSpeedLabel, LoginCommand2 }</param>
        /// <param name="serveraddress">Address of the server</param>
        /// <param name="data">Additional byte array (path or another command)</param>
        public async Task CallServerCommand(string caller, String pw, WcfServerommands.EServerComand command, String serveraddress, byte[] data)
        {
            LogStarFunktion("CallServerCommand");
            StartedServerFunc(EWcfFunction.ServerCommand);


            byte[] logininfosbytearray = null;
            if (!string.IsNullOrEmpty(serveraddress))
            {
                LoginInfos logininfos = new LoginInfos("Client", pw, false);
                logininfos.Name = Encryption.EncryptString(logininfos.Name, encpw, encsalt);
                logininfos.Password = Encryption.EncryptString(logininfos.Password, encpw, encsalt);
                logininfos.NoSso = StarMainPage.StarSettings.NoSSO;
                logininfos.ClientVersion = BelveRio.ClientVersion.StarLightVersion;
                logininfosbytearray = CompressAndSerializer.Serialize(logininfos, CompressAndSerializer.ESerializerType.Bond);
            }

            await CallServerCommandAsync(null, caller, pw, command, logininfosbytearray, data);
        }

        /// <summary>
        /// Stores the command's reply in ServerCommandResult. EndedServerFunc here pairs with the
        /// StartedServerFunc in CallServerCommand. Called directly, no call is counted and the
        /// duration runs from the last ServerCommand start.
        /// </summary>
        public async Task CallServerCommandAsync(ManagedAutoResetEvent ar, String caller, String pw, WcfServerommands.EServerComand command, byte[] infos, byte[] data)
        {
            LogStarFunktion("CallServerCommandAsync");

            try
            {
                ServerCommandResult = await StarMainPage.WcfConnector.CallServerCommand(command, infos, data);
                LogPastAsyncWoError("CallServerCommandAsync");
            }
            catch (Exception exe)
            {
                LogAndSetErrorString("CallServerCommandAsync", exe);
                HandleExecption(EWcfFunction.ServerCommand, exe, true, true);
            }
            EndedServerFunc(EWcfFunction.ServerCommand);
            if (ar != null)
            {
                ar.Set();
            }
        }

        /// <summary>
        /// Server Commmand for check out
        /// </summary>
        /// <param name="pw">pw  (user) or session Id</param>
        /// <param name="command">Command to execute</param>
        /// <param name="infos">Serialized login infos</param>
        public async Task CallWcfServerCheckOutCommandAsync(ManagedAutoResetEvent ar, String pw, WcfServerommands.EServerComand command, byte[] infos)
        {
            LogStarFunktion("CallWcfServerCheckOutCommandAsync");

            StartedServerFunc(EWcfFunction.ServerCommand);

            try
            {
                ServerCommandResult = await StarMainPage.WcfConnector.CallServerCommand(command, infos, null);
                LogPastAsyncWoError("CallWcfServerCheckOutCommandAsync");
            }
            catch (Exception exe)
            {
                LogAndSetErrorString("CallWcfServerCheckOutCommandAsync", exe);
                HandleExecption(EWcfFunction.ServerCommand, exe, true, true);
            }
            EndedServerFunc(EWcfFunction.ServerCommand);
            if (ar != null)
            {
                ar.Set();
            }
        }

        /// <summary>
        /// Passes no event. The returned task completes with the server's result for the write.
        /// </summary>
        public Task<EServerResult> WriteRepositoryFile(string documentName, ExcelBaseObj.EDocumentType documentType, string groupId, string userId, byte[] compressedDocumentBuffer)
        {
            return StarMainPage.WcfConnector.WriteRepositoryFileAsync(null, documentName, documentType, groupId, userId, compressedDocumentBuffer);
        }

        /// <summary>
        /// Fill DataSet according to previous result
        /// </summary>
        public void FillDataset(IStarLightLanravanObj starLightLanravanObj, AllPowerResult lastallpowerresult)
        {
            if (starLightLanravanObj != null)
            {
                TableObj tableobj = starLightLanravanObj as TableObj;
                // An object without a DataSource takes the result's, so the field assignments
                // below always have a target.
                if (starLightLanravanObj.DataSource == null)
                {
                    starLightLanravanObj.DataSource = lastallpowerresult.TempDataSource;
                }

                starLightLanravanObj.AllPowerData.StarDataset = lastallpowerresult.StarDataset;
                starLightLanravanObj.AllPowerData.TempDataSource = lastallpowerresult.TempDataSource;
                LogDataSet(starLightLanravanObj);
                starLightLanravanObj.DataSource.AnalysisOptions = lastallpowerresult.TempDataSource.AnalysisOptions;
                starLightLanravanObj.DataSource.RowSubsets = lastallpowerresult.TempDataSource.RowSubsets;
                starLightLanravanObj.DataSource.ColSubsets = lastallpowerresult.TempDataSource.ColSubsets;
                starLightLanravanObj.DataSource.Slicers = lastallpowerresult.TempDataSource.Slicers;
                starLightLanravanObj.DataSource.UltimateCols = lastallpowerresult.TempDataSource.UltimateCols;
                starLightLanravanObj.DataSource.UltimateRows = lastallpowerresult.TempDataSource.UltimateRows;
                starLightLanravanObj.DataSource.UseUltimateCols = lastallpowerresult.TempDataSource.UseUltimateCols;
                starLightLanravanObj.DataSource.UseUltimateRows = lastallpowerresult.TempDataSource.UseUltimateRows;

                // Without column subsets, processing stops here. No SuperDataset is built, and
                // table data is not rebuilt.
                if (starLightLanravanObj.DataSource.ColSubsets == null || starLightLanravanObj.DataSource.ColSubsets.Subsets == null
                    || starLightLanravanObj.DataSource.ColSubsets.Subsets.Count == 0)
                {
                    return;
                }                        
                // Ultimate columns and rows resolve their elements against the first column or row
                // subset's dimension. That subset's Dim is set even when the lookup fails and
                // gives null.
                if (starLightLanravanObj.DataSource.UltimateCols != null)
                {
                    StarDim coldim = StarMainPage.GetDimFromDimId(starLightLanravanObj.DataSource.ColSubsets.Subsets[0].DimId, true);
                    starLightLanravanObj.DataSource.ColSubsets.Subsets[0].Dim = coldim;
                    if (coldim != null)
                    {
                        foreach (StarUltimateColRow ultimateCol in starLightLanravanObj.DataSource.UltimateCols.Items)
                        {
                            ultimateCol.Element = coldim.GetElementById(ultimateCol.ElementId);
                        }
                    }
                }
                if (starLightLanravanObj.DataSource.UltimateRows != null)
                {
                    StarDim rowdim = StarMainPage.GetDimFromDimId(starLightLanravanObj.DataSource.RowSubsets.Subsets[0].DimId, true);
                    starLightLanravanObj.DataSource.RowSubsets.Subsets[0].Dim = rowdim;
                    if (rowdim != null)
                    {
                        foreach (StarUltimateColRow ultimateRow in starLightLanravanObj.DataSource.UltimateRows.Items)
                        {
                            ultimateRow.Element = rowdim.GetElementById(ultimateRow.ElementId);
                        }
                    }
                }
                foreach (StarDimSubset subset in starLightLanravanObj.DataSource.RowSubsets.Subsets)
                {
                    subset.Dim = StarMainPage.GetDimFromDimId(subset.DimId, true);
                }
                foreach (StarDimSubset subset in starLightLanravanObj.DataSource.ColSubsets.Subsets)
                {
                    subset.Dim = StarMainPage.GetDimFromDimId(subset.DimId, true);
                }
                if (starLightLanravanObj.DataSource.AnalysisOptions == null)
                {
                    starLightLanravanObj.DataSource.AnalysisOptions = new StarAnalysisOptions();
                }
                // Rebuilt from every result, so it always reflects the new dataset.
                starLightLanravanObj.SuperDataset = new SuperDataset(starLightLanravanObj, lastallpowerresult.StarDataset);

                if (lastallpowerresult.StarDataset.Cols == null && lastallpowerresult.StarDataset.Rows == null)
                {
                    Logger.Log(string.Format(ResourceExtensions.GetLocalized("Fehler Laden Daten {0}"), starLightLanravanObj.Name));
                }
                if (lastallpowerresult.StarDataset.Rows == null)
                {
                    Logger.Log(string.Format(ResourceExtensions.GetLocalized("Fehler Laden Daten {0}"), starLightLanravanObj.Name));
                }
                // Each data row marks the row with the same RowNumber as loaded. RowNumber is used
                // as an index into Rows.
                if (lastallpowerresult.StarDataset.Rows != null && lastallpowerresult.StarDataset.DataRows != null)
                {
                    foreach (StarDataRow row in lastallpowerresult.StarDataset.DataRows)
                    {
                        lastallpowerresult.StarDataset.Rows[row.RowNumber].Loaded = true;
                    }
                }
                // Each slicer is linked to its dimension. A DimId is built from the slicer's own
                // dimension and the dataset's database name, or else matched in SlicerDimIds by
                // MasterId, or else made from the MasterId alone. GetDimFromDimId comes first and
                // the metadata master ID lookup second. When both fail, the slicer keeps its
                // previous Dim.
                if (lastallpowerresult.StarDataset.Slicers != null)
                {
                    string databaseName = lastallpowerresult.StarDataset.DatabaseName;
                    foreach (StarElement slicerit in lastallpowerresult.StarDataset.Slicers)
                    {
                        DimId dimId = null;
                        if (slicerit.Dim != null)
                        {
                            dimId = new DimId
                            {
                                MasterId = slicerit.TempSmallDimID,
                                DatabaseId = databaseName,
                                DefaultViewId = slicerit.Dim.DimId.DefaultViewId,
                                ViewId = slicerit.Dim.DimId.ViewId,
                                AllowedViewIds = slicerit.Dim.DimId.AllowedViewIds
                            };
                        }
                        else
                        {
                            foreach(var dimIdAct in lastallpowerresult.StarDataset.SlicerDimIds)
                            {
                                if(slicerit.TempSmallDimID.Equals(dimIdAct.MasterId))
                                {
                                    dimId = dimIdAct;
                                    break;
                                }
                            }
                            if (dimId == null)
                            {
                                dimId = new DimId { MasterId = slicerit.TempSmallDimID };
                            }
                        }
                        StarDim dimFromId = StarMainPage.GetDimFromDimId(dimId, true);
                        if (dimFromId != null)
                        {
                            slicerit.Dim = dimFromId;
                        }
                        else
                        {
                            dimFromId = StarMainPage.MetaData.Dims.GetDimByMasterId(dimId);
                            if(dimFromId!=null)
                            {
                                slicerit.Dim = dimFromId;
                            }
                        }
                            
                    }
                }
                // Only table objects with rows and columns get their System.Data table rebuilt.
                if (tableobj != null && lastallpowerresult.StarDataset.Cols != null && lastallpowerresult.StarDataset.Rows != null)
                {
                    try
                    {
                        tableobj.HideColActions = null;
                        StarDataset newdataset = tableobj.AllPowerData.StarDataset;
                        // An update result carries only changed cells. The previous dataset's data
                        // rows are reused, and each cell in UpdateRows overwrites the value with
                        // the same Col in the row with the same RowNumber. For example, an update
                        // of row 3, column 2 to 150 changes only that value, and columns missing
                        // from the old row are ignored.
                        if (newdataset.isUpdate && tableobj.AllPowerData.LastStarDataset != null)
                        {
                            // replace only changed values into "old" startdataset...
                            newdataset.DataRows = tableobj.AllPowerData.LastStarDataset.DataRows;
                            if(newdataset.UpdateRows!=null)
                            {
                                foreach(StarDataRow rowit in newdataset.UpdateRows)
                                {
                                    int rowNumber = rowit.RowNumber;
                                    StarDataRow oldRow = newdataset.DataRows[rowNumber];
                                    foreach (StarDataCol datait in rowit.StarDataCols)
                                    {
                                        int colit = datait.Col;
                                        foreach (StarDataCol datait2 in oldRow.StarDataCols)
                                        {
                                            if(datait2.Col == colit)
                                            {
                                                datait2.Val = datait.Val;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // BlockForFill is held while the tables and the DataSet are swapped, and
                        // released before FillCompatibleStructures runs.
                        DataSet ds = this.DataSetFromAllPower.GetDataSet(tableobj);
                        tableobj.SuperDataset.BlockForFill = true;
                        tableobj.SuperDataset.Tables = new System.Data.DataTable[1];
                        tableobj.SuperDataset.Tables[0] = ds.Tables[0];
                        tableobj.SuperDataset.DataSet = ds;
                        tableobj.SuperDataset.BlockForFill = false;
                        tableobj.SuperDataset.FillCompatibleStructures(lastallpowerresult);
                       
                        // Kept as the base for merging the next update result.
                        tableobj.AllPowerData.LastStarDataset = tableobj.AllPowerData.StarDataset;
                        tableobj.AllPowerData.ServerResult = lastallpowerresult.ServerResult;
                    }
                    catch (Exception exe)
                    {
                        Console.WriteLine(exe.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Sends the user's favorites as a SetFavorite action. Pages of the current project are
        /// stored as "PROJECT:PAGE" in upper case, so project "Plan" and page "Sales" give
        /// "PLAN:SALES". Entries for all projects are appended unchanged, and element favorites
        /// travel in the same action. Errors show a dialog that is not awaited and are logged.
        /// </summary>
        public void WriteUserFavorites()
        {
            try
            {
                List<string> lstr = new List<string>();
                foreach(string v in StarMainPage.StarSettings.UserSettings.FavoritePages)
                {
                    string entrie = string.Format("{0}:{1}", StarMainPage.PresProject.ProjectName, v);
                    lstr.Add(entrie.ToUpper());
                }
                if(StarMainPage.StarSettings.UserSettings.FavoritePagesForAllProjects!=null)
                {
                    foreach (string entrie in StarMainPage.StarSettings.UserSettings.FavoritePagesForAllProjects)
                    {                        
                        lstr.Add(entrie);
                    }
                }

                
                ServerAction action = new ServerAction
                {
                    ActionType = EActionType.SetFavorite,
                    Favorites = lstr,
                    ElementFavorites = StarMainPage.StarSettings.UserSettings.ElementFavorites
                };
                StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction("Wr", null, action);
            }
            catch (Exception exe)
            {
                string infostring = string.Format(ResourceExtensions.GetLocalized("ErrorWriteUserFavorites"));
                DialogService.ShowInfoDialogAsync(infostring, ResourceExtensions.GetLocalized("Accept"), "", 500, 300, false);
                LogAndSetErrorString("WriteUserFavorites", exe);
            }
        }

        /// <summary>
        /// Asks the server for favorites with a GetFavorite action and then reads
        /// StarMainPage.ReturnStrings.
        /// </summary>
        public void ReadUserFavorites()
        {
            LogStarFunktion("ReadUserFavorites");
            ServerAction action = new ServerAction { ActionType = EActionType.GetFavorite };
            StarMainPage.LanravanObjectServerFunctions.CallThreadedServerFunction("Wr", null, action);
            if (StarMainPage.ReturnStrings != null)
            {

                // Every entry starts in the list for all projects. Entries that match a page of
                // this project move to FavoritePages.
                StarMainPage.StarSettings.UserSettings.FavoritePagesForAllProjects = StarMainPage.ReturnStrings.ToList();
                StarMainPage.StarSettings.UserSettings.FavoritePages = new List<string>();
                foreach (string entrie in StarMainPage.ReturnStrings.ToList())
                {
                    // Entries with two or three parts between colons are compared by their trimmed
                    // second part. Entries without a colon are compared whole. Matching is
                    // case-insensitive, and a match adds the page name, or "name : alias" when an
                    // alias exists. For example, "PLAN:SALES" with page "Sales" and alias "Umsatz"
                    // gives "Sales : Umsatz".
                    String match = entrie.ToUpper();
                    var strings = match.Split(':');
                    if (strings.Length >= 2 && strings.Length <= 3)
                    {
                        match = strings[1].TrimEnd().TrimStart();
                    }    
                    foreach (PageContent page in StarMainPage.PresProject.PageContents)
                    {
                        if (match.Equals(page.PageName.ToUpper()))
                        {
                            StarMainPage.StarSettings.UserSettings.FavoritePages.Add(string.IsNullOrEmpty(page.PageAlias) ? page.PageName : page.PageName + " : " + page.PageAlias);
                            // The entry is removed in upper case, so an entry stored in another
                            // case stays in the list for all projects.
                            StarMainPage.StarSettings.UserSettings.FavoritePagesForAllProjects.Remove(entrie.ToUpper());
                            break;
                        }
                    }

                }
                // Duplicates, such as the same page listed under two projects, are reduced to one
                // entry.
                StarMainPage.StarSettings.UserSettings.FavoritePages = StarMainPage.StarSettings.UserSettings.FavoritePages.Distinct().ToList();
            }
        }
    }
}
