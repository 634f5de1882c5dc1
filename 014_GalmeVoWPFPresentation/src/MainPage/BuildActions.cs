/*
 * Routes server actions raised by page elements in one of three ways: straight to the server, into
 * a shared batch, or onto the element as a pending action for later. ExecuteServerAction and its
 * async twin first prepare an action with its target, GUI culture and number format. They defer it
 * when the target is hidden or blocked, queue it in BatchedServerActions while BlockServerActions
 * is set, and otherwise send it through CallIt or CallItAsync and refresh the table, graphic or
 * tacho view. ExecuteAllBatchServerActionsAsync drains the batch, groups its entries by target
 * name and hands each group to CallThemAsync. CallThemAsync loads the element's server session if
 * needed, sends the whole group in one call, then builds the element or marks it for a lazy
 * rebuild through ShowLanravanObj. IsReferencedTable exempts tables that sparkline, bullet graph,
 * timeline or Gantt objects point at from the hide-based deferral paths in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GalmeVo.WPF.CommonModels.PresModels;
using Unity;
using BelveRio.Infrastructure;
using VelnoNia.CtrlInterfaces;
using CalvoVia.Server;
using PrinoVia.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;
using CalvoVia.Controls.LanravanObjects;
using CalvoVia.Controls.BulletGraph;
using CalvoVia.Controls.Gantt;
using CalvoVia.Controls.SparkLine;
using CalvoVia.Controls.Table;
using CalvoVia.Controls.TimeLine;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.Helpers;

// ReSharper disable once CheckNamespace
namespace GalmeVo.WPF.Presentation.MainPage
{
    /// <summary>
    /// Holds the batch and the flags for one main page and reads everything else it needs
    /// (settings, active page, dispatcher, server functions) from that page.
    /// </summary>
    public class BuildActions : IBuildActions
    {
        /// <summary>
        /// The owning page: the source of settings, of the active page, of the dispatcher and of
        /// the server call wrappers used throughout.
        /// </summary>
        private readonly StarMainPage rtStarMainPage;
        private const bool allowlazyobjectbuild = true;
        /// <summary>
        /// Backing field of AddNewServerActionsInClearBusy1; in this class only
        /// AddSilverBatchedServerAction sets it to true.
        /// </summary>
        private bool addNewServerActionsInClearBusy1;


        /// <summary>
        /// Lazily filled by the Guid property on first read.
        /// </summary>
        private string guid;
        /// <summary>
        /// Lock object taken by AddBatchedServerAction and AddSilverBatchedServerAction around
        /// their check-then-add on BatchedServerActions, so two adds of an equal entry cannot both
        /// pass the Contains test.
        /// </summary>
        private readonly object addserveractionobject = new Object();

        /// <summary>
        /// Starts with empty action and batch lists, so Count, Clear and Contains work before
        /// anything is queued.
        /// </summary>
        public BuildActions(StarMainPage pmStarMainPageIn)
        {
            rtStarMainPage = pmStarMainPageIn;
            ActionList = new List<ServerAction>();
            BatchedServerActions = new List<IStarServerAction>();
            // The dialog service comes from the shared Unity container and not from the page;
            // CallThemAsync reports through this instance, while CallIt, CallItAsync and the batch
            // error paths use the page's own DialogService.
            DialogService = PresentationInstances.Container.Resolve<IDialogService>();
        }
        /// <summary>
        /// Replaceable after construction, for example to substitute another dialog implementation.
        /// </summary>
        public IDialogService DialogService { get; set; }

        /// <summary>
        /// Handed to every single-action server call in CallIt and CallItAsync; ClearActions
        /// empties it.
        /// </summary>
        public List<ServerAction> ActionList { get; set; }
        /// <summary>
        /// Shared queue of actions waiting for ExecuteAllBatchServerActionsAsync; entries are added
        /// under the lock and removed by that method clearing the whole list.
        /// </summary>
        public List<IStarServerAction> BatchedServerActions { get; set; }
        /// <summary>
        /// While true, ExecuteServerAction and ExecuteServerActionAsync queue actions into
        /// BatchedServerActions instead of calling the server.
        /// </summary>
        public bool BlockServerActions { get; set; }
        public bool AddNewServerActionsInClearBusy1 { get => addNewServerActionsInClearBusy1; set => addNewServerActionsInClearBusy1 = value; }
        /// <summary>
        /// When true, each newly queued action through AddSilverBatchedServerAction also raises
        /// AddNewServerActionsInClearBusy1.
        /// </summary>
        public bool CheckServerActions { get; set; }
        /// <summary>
        /// Wraps the action and its element in a new StarServerAction without a Sender and queues
        /// it unless an equal entry is already present.
        /// </summary>
        public void AddBatchedServerAction(ServerAction serveraction, IStarObj sobj)
        {
            // The lock keeps the Contains check and the Add together, so a concurrent adder cannot
            // slip an equal entry in between.
            lock (addserveractionobject)
            {
                StarServerAction ssa = new StarServerAction();
                ssa.ServerAction = serveraction;
                ssa.StarObj = sobj;
                // Duplicate detection goes through List.Contains, so it depends on how
                // StarServerAction compares for equality; a duplicate is only logged, never added.
                if (!BatchedServerActions.Contains(ssa))
                {
                    BatchedServerActions.Add(ssa);
                    Logger.Log($"BatchedServerActions.Add({ssa.ServerAction.ActionType})");
                }
                else
                {
                    Logger.Log($"BatchedServerActions already CONTAINS {ssa.ServerAction.ActionType}");
                }
            }
        }

        /// <summary>
        /// Sends one action for one element to the server, or parks it on the element as a pending
        /// action when the element is hidden. The dothread flag is not read here. When resetbusy is
        /// true the passed event is signalled at the end; callers in this file always pass false
        /// and a null event.
        /// </summary>
        public async Task CallItAsync(ServerAction serveraction, IStarObj starobj, bool dothread, bool resetbusy, ManagedAutoResetEvent autoreset)
        {
            Logger.Log($"CallItAsync start " + serveraction.ActionType.ToString() + " " + serveraction.TargetName + " " + resetbusy.ToString());
            // The direct cast throws if LanravanObj is set but is not a StarLightLanravanObj. A null
            // LanravanObj falls through to the action's Target, either as the object itself or
            // through a StarObj wrapper.
            LanravanObjBaseObj mikobj = (StarLightLanravanObj)starobj?.LanravanObj;
            if (mikobj == null)
            {
                 mikobj = serveraction.Target as LanravanObjBaseObj;
                if (mikobj == null)
                {
                    StarObj so = serveraction.Target as StarObj;
                    if (so != null)
                    {
                        mikobj = so.LanravanObj as LanravanObjBaseObj;
                    }
                }
            }
            if (mikobj != null)
            {
                // Deferral needs all three conditions: the resolved object is invisible, the user
                // setting AllowOptimize2 is on, and no sparkline, bullet graph, timeline or Gantt
                // on the active page uses the element as its table. A hidden table that feeds a
                // sparkline is therefore still sent to the server at once.
                if (!mikobj.Visible && rtStarMainPage.StarSettings.UserSettings.AllowOptimize2 && !IsReferencedTable(starobj))
                {
                    // The action waits on the element itself; nothing in this method runs it
                    // later.
                    starobj.AddPendingAction(serveraction);
                }
                else
                {
                    // Runs the action on the server session identified by SessionObjectUid; the
                    // StarLightLanravanObj cast is an as-cast, so a different LanravanObjBaseObj
                    // subtype is passed as null.
                    await rtStarMainPage.WcfServerFunctions.CallExecuteSeverActionAsync(mikobj.SessionObjectUid, serveraction, mikobj as StarLightLanravanObj, ActionList, false);
                }
            }
            else
            {
                // The localized text is used as a format string whose first placeholder receives
                // the action type's first enum name and whose second receives the target name; the
                // dialog task is not awaited, so execution continues at once.
                string szLocalized = "Target4ActionNotFound".GetLocalized();
                rtStarMainPage.DialogService.ShowInfoDialogAsync(string.Format(szLocalized, CalvoVia.Functions.EnumUtils.FirstName(serveraction.ActionType), serveraction.TargetName));
            }

            // Signals only after the server call has been awaited, so a waiter on the event
            // resumes once the action has run or been deferred.
            if (resetbusy)
            {
                autoreset.Set();
            }
            Logger.Log($"CallIt end " + serveraction.ActionType.ToString() + " " + serveraction.TargetName + " " + resetbusy.ToString());
        }
        /// <summary>
        /// Blocking counterpart of CallItAsync with the same object resolution, deferral rule and
        /// error dialog, but calling the synchronous server wrapper with an extra null argument.
        /// </summary>
        public void CallIt(ServerAction serveraction, IStarObj starobj, bool dothread, bool resetbusy, ManagedAutoResetEvent autoreset)
        {
            Logger.Log($"CallIt start " + serveraction.ActionType.ToString() + " " + serveraction.TargetName + " " + resetbusy.ToString());
            // Same cast as in CallItAsync: a LanravanObj of another type throws here, and a null
            // one falls back to the action's Target.
            LanravanObjBaseObj mikobj = (StarLightLanravanObj)starobj?.LanravanObj;
            if (mikobj == null)
            {
                mikobj = serveraction.Target as LanravanObjBaseObj;
                if (mikobj == null)
                {
                    StarObj so = serveraction.Target as StarObj;
                    if (so != null)
                    {
                        mikobj = so.LanravanObj as LanravanObjBaseObj;
                    }
                }
            }
            if (mikobj != null)
            {
                // Identical deferral test to CallItAsync, so hidden unreferenced elements collect
                // the action as pending instead of calling the server.
                if (!mikobj.Visible && rtStarMainPage.StarSettings.UserSettings.AllowOptimize2 &&  !IsReferencedTable(starobj))
                {
                    starobj.AddPendingAction(serveraction);
                }
                else
                {
                    // Unlike the async path, this returns only when the synchronous wrapper does,
                    // which keeps the following event signal after the call.
                    rtStarMainPage.WcfServerFunctions.CallExecuteSeverAction(mikobj.SessionObjectUid, serveraction, null, mikobj as StarLightLanravanObj, ActionList, false);
                }
            }
            else
            {
                string szLocalized = "Target4ActionNotFound".GetLocalized();
                rtStarMainPage.DialogService.ShowInfoDialogAsync(string.Format(szLocalized, CalvoVia.Functions.EnumUtils.FirstName(serveraction.ActionType), serveraction.TargetName));
            }

            if (resetbusy)
            {
                autoreset.Set();
            }
            Logger.Log($"CallIt end " + serveraction.ActionType.ToString() + " " + serveraction.TargetName + " " + resetbusy.ToString());
        }
        /// <summary>
        /// Blocks the calling thread until CallThemAsync has finished, rethrowing any exception
        /// from it.
        /// </summary>
        public void CallThem(List<ServerAction> serveractions, IStarObj sobj, ManagedAutoResetEvent resetevent, string onlyOneTarget)
        {
            CallThemAsync(serveractions, sobj, resetevent, onlyOneTarget).ConfigureAwait(true).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Sends a group of actions that share one element in a single server call. The element
        /// must be a StarObj: it is cast with as and dereferenced at once. Blocked elements keep
        /// all actions as pending; otherwise the element's session is loaded on demand and, after
        /// the call, the element is built or queued for rebuild through ShowLanravanObj.
        /// </summary>
        public async Task CallThemAsync(List<ServerAction> serveractions, IStarObj sobj, ManagedAutoResetEvent resetevent, string onlyOneTarget)
        {
            StarObj starObj = sobj as StarObj;
            Logger.LogDebug($"START CallThem  serveractions.Count={serveractions.Count}");
            // BlockOpen sends control to the final else, which parks every action on the element
            // without contacting the server.
            if (!starObj.BlockOpen)
            {
                if (starObj.LanravanObj != null)
                {
                    StarLightLanravanObj lanravanObj = (StarLightLanravanObj)starObj.LanravanObj;
                    bool erraneous = lanravanObj.Erraneous;
                    // Hidden, unreferenced elements get BlockBuild so the redraw after the call is
                    // held back; ShowLanravanObj clears it once the element is built.
                    if ((!starObj.LanravanObj.Visible && rtStarMainPage.StarSettings.UserSettings.AllowOptimize2) && !IsReferencedTable(starObj))
                    {
                        starObj.LanravanObj.BlockBuild = true;
                    }
                    // A null session id means the element has no server session yet; loading it
                    // here is meant to obtain one before the actions are sent.
                    if (starObj.LanravanObj.SessionObjectUid == null)
                    {
                        await rtStarMainPage.BuildPage.LoadLanravanObject(lanravanObj, false);
                    }
                    // Checked again after the load attempt: a failed load leaves the id null and
                    // drops into the error branch.
                    if (starObj.LanravanObj.SessionObjectUid != null)
                    {
                        // All actions of the group go out together on the element's session.
                        await rtStarMainPage.WcfServerFunctions.CallExecuteServerActions(starObj.LanravanObj.SessionObjectUid, serveractions, starObj.LanravanObj);
                        Logger.LogDebug($"CallThem -> await ShowLanravanObj");
                        // Without an active page there is nothing to build into, so the server
                        // call still happens but the rebuild is skipped.
                        if (rtStarMainPage.ActPage != null)
                        {
                            // Passes allowlazy as true; because ShowLanravanObj empties its target
                            // filter on entry, an unreferenced element is only queued in
                            // NeedsRebuildLanravanObjs, while a referenced table is built straight
                            // away.
                            await ShowLanravanObj("callthem", rtStarMainPage.BuildCompletePageInProgress, true, true, false, starObj, onlyOneTarget);
                        }
                        Logger.LogDebug($"CallThem <- ShowLanravanObj");
                    }
                    else 
                    {
                        // The Erraneous flag makes the dialog and the pending-action fallback
                        // happen only once per element; if the flag is already set, the actions
                        // are neither sent nor kept as pending.
                        if (!lanravanObj.Erraneous)
                        {
                            lanravanObj.Erraneous = true;
                            starObj.LanravanObj.BlockBuild = true;
                            LanravanObjBaseObj mc = starObj.PresObj as LanravanObjBaseObj;
                            if (mc != null)
                            {
                                mc.Erraneous = true;
                            }
                            // ActPage is dereferenced here without a null check, unlike the check
                            // before ShowLanravanObj above.
                            string szMsg = string.Format("mikobj.SessionObjectUid ist null {0}".GetLocalized(), starObj.PresObj.Name + " page=" + rtStarMainPage.ActPage.PageName.Text);
                            await DialogService.ShowInfoDialogAsync(szMsg);
                            // Keeping the actions as pending lets them be sent later once the
                            // element has a session.
                            foreach (ServerAction action in serveractions)
                            {
                                ManagedAutoResetEvent are = action.ManagedAutoResetEvent;
                                starObj.AddPendingAction(action);
                            }
                        }
                    }
                }

            }
            else
            {
                // Blocked element: every action of the group is attached as pending, in list
                // order.
                foreach (ServerAction action in serveractions)
                {
                    ManagedAutoResetEvent are = action.ManagedAutoResetEvent;
                    starObj.AddPendingAction(action);
                }
            }

            Logger.LogDebug($"END CallThem  serveractions.Count={serveractions.Count}");
        }
        /// <summary>
        /// Tolerates a null ActionList, since the property has a public setter.
        /// </summary>
        public void ClearActions()
        {
            ActionList?.Clear();
        }

        /// <summary>
        /// Blocking wrapper that waits for ExecuteAllBatchServerActionsAsync and returns its
        /// result; caller defaults to the calling member's name through CallerMemberName.
        /// </summary>
        public bool ExecuteAllBatchServerActions(bool dothread, string onlyOneTarget, [CallerMemberName] string caller = "")
        {
            return ExecuteAllBatchServerActionsAsync(dothread, onlyOneTarget, caller).ConfigureAwait(true).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Drains BatchedServerActions and executes what was in it. The list is copied and cleared
        /// before execution, so actions queued while the batch runs land in the now-empty shared
        /// list; one further round then picks those up. Returns false after showing a dialog if
        /// either round throws, otherwise the result of the last round.
        /// </summary>
        public async Task<bool> ExecuteAllBatchServerActionsAsync(bool dothread, string onlyOneTarget, [CallerMemberName] string caller = "")
        {
            bool retVal;
            {
                Logger.LogDebug("START ExecuteAllBatchServerActions");
                
                // Working on a snapshot lets AddSilverBatchedServerAction keep appending to the
                // shared list while the awaited calls below run.
                List<IStarServerAction> batchedServerActions = new List<IStarServerAction>();
                foreach (IStarServerAction ssraa in BatchedServerActions)
                {
                    batchedServerActions.Add(ssraa);
                }
                try
                {
                    // Clearing before the await means an action queued during execution is not
                    // wiped out by this clear.
                    BatchedServerActions.Clear();
                    Logger.LogDebug("BatchedServerActions.Clear()");
                    retVal = await ExecuteBatchServerActionsAsync(dothread, caller, onlyOneTarget, batchedServerActions);
                }
                catch (Exception e)
                {
                    string szAll = String.Empty;
                    // Builds a summary in the form "target:action " for every entry of the failed
                    // snapshot, for the error message and log.
                    foreach (IStarServerAction item in batchedServerActions)
                    {
                        szAll += string.Format("{0}:{1} ", item.ServerAction.TargetName, CalvoVia.Functions.EnumUtils.FirstName(item.ServerAction.ActionType));
                    }
                    string sMsg = string.Format("FehlerExecuteActions01".GetLocalized(), "Fehler ExecuteActions ({0}). Exception: {1}".GetLocalized(), szAll, e.Message);
                    Logger.Log(sMsg);
                    await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(sMsg);
                    return false;
                }
                // Only a single extra round is run: anything queued during this second round stays
                // in BatchedServerActions for the next call.
                if (BatchedServerActions.Count > 0)
                {
                    // Same snapshot-then-clear order as the first round.
                    batchedServerActions = new List<IStarServerAction>();
                    foreach (IStarServerAction ssraa in BatchedServerActions)
                    {
                        batchedServerActions.Add(ssraa);
                    }
                    try
                    {
                        Logger.LogDebug("ExecuteAllBatchServerActions -> BatchedServerActions.Clear()");
                        BatchedServerActions.Clear();
                        Logger.LogDebug("ExecuteAllBatchServerActions -> ExecuteBatchServerActions");
                        // Overwrites the first round's result, so the return value reflects only
                        // the second round.
                        retVal = await ExecuteBatchServerActionsAsync(dothread, caller, onlyOneTarget, batchedServerActions);
                    }
                    catch (Exception ex)
                    {
                        string sMsg = ("Fehler ExecuteActions " + ex.Message).GetLocalized();
                        await rtStarMainPage.DialogService.ShowContentDialogWithResultAsync(sMsg);
                        Logger.Log(sMsg);
                        PresHelper.WriteToDebug(ex, 334, "ExecuteAllBatchServerActionsAsync");
                        return false;
                    }
                }
                Logger.LogDebug("END ExecuteAllBatchServerActions");
            }
            return retVal;
        }
        /// <summary>
        /// Hands the async batch execution to the page dispatcher's Run and returns true whatever
        /// the batch does.
        /// </summary>
        public bool ExecuteBatchServerActions(bool dothread, string caller, string onlyOneTarget, List<IStarServerAction> batchedServerActions)
        {
            rtStarMainPage.Dispatcher.Run(async () =>
            {
                await ExecuteBatchServerActionsAsync(dothread, caller, onlyOneTarget, batchedServerActions);
            });
            return true;
        }
        /// <summary>
        /// Executes a snapshot of batched actions grouped by target name. Each group is marked Done
        /// and Called before it is sent, which lets the outer loop skip actions already handled.
        /// Example: for A(t1), B(t2), C(t1), the first pass sends A and C to t1, the second sends B
        /// to t2, and the third finds C already done. Always returns true; exceptions propagate to
        /// the caller.
        /// </summary>
        public async Task<bool> ExecuteBatchServerActionsAsync(bool dothread, string caller, string onlyontarget, List<IStarServerAction> batchedServerActions)
        {
            {
                Logger.LogDebug("START ExecuteBatchServerActions " + caller + "  doThread=" + dothread + "  onlyonetarget=" + onlyontarget + " Count=" + batchedServerActions.Count);
                // A semicolon-separated filter, for example "t1;t3" giving ["t1","t3"]; an empty
                // string means every target, and a null filter throws here.
                string[] targets = onlyontarget.Split(';');
                foreach (IStarServerAction action in batchedServerActions)
                {
                    string targetName = action.ServerAction.TargetName;
                    StarObj starObj = null;
                    // Actions already sent by an earlier group in this loop, or by a previous run,
                    // are skipped.
                    if (!action.ServerAction.Done && !action.ServerAction.Called)
                    {
                        // The empty-string test comes first because splitting "" yields one empty
                        // entry, which would only match an empty target name.
                        if (onlyontarget == "" || isInTarget(targetName, targets))
                        {
                            // Collects every not-yet-sent action with the same target name from
                            // the whole snapshot, not just the ones after the current position.
                            List<ServerAction> serverActions = new List<ServerAction>();
                            foreach (IStarServerAction ssa in batchedServerActions)
                            {
                                // The name comparison is exact and case-sensitive.
                                if (ssa.ServerAction.TargetName == targetName && !ssa.ServerAction.Done && !ssa.ServerAction.Called)
                                {
                                    // NoCalc is the inverse of the project setting
                                    // CalcLanravanObjectsOnActions, applied to each action as it
                                    // joins the group.
                                    ssa.ServerAction.NoCalc = !rtStarMainPage.ProjectSettings.CalcLanravanObjectsOnActions;
                                    ssa.ServerAction.Done = true;
                                    ssa.ServerAction.Called = true;
                                    starObj = ssa.StarObj as StarObj;
                                    serverActions.Add(ssa.ServerAction);
                                }
                            }
                            if (serverActions.Count > 0)
                            {
                                // The element from the last matching entry is used only if it
                                // exists and its name still matches the target; otherwise the
                                // element is looked up by name on the active page.
                                if (starObj == null || starObj.PresObj.Name != targetName)
                                {
                                    starObj = rtStarMainPage.GetStarObjByName(rtStarMainPage.ActPage as StarPage, targetName);
                                }
                                if (starObj != null)
                                {
                                    Logger.LogDebug($"ExecuteBatchServerActions -> ExecuteServerActions target='{targetName}' Serveractions Count = {serverActions.Count}");
                                    // The whole group is sent with the Sender of the action that
                                    // started it; the senders of the other grouped entries are not
                                    // passed on.
                                    await ExecuteServerActions(serverActions, action.Sender, starObj, dothread, onlyontarget);
                                    Logger.LogDebug($"ExecuteBatchServerActions <- ExecuteServerActions");
                                }
                                else
                                {
                                    // The actions are already flagged Done and Called at this
                                    // point, so a missing element means the group is not retried
                                    // by this method.
                                    Logger.Log("End ExecuteBatchServerActions object missing " + caller + "  onlytarget=" + onlyontarget);
                                    
                                }
                            }
                        }
                    }
                }
                Logger.LogDebug("END ExecuteBatchServerActions " + caller + "  onlyonetarget=" + onlyontarget);
            }
            return true;
        }

        /// <summary>
        /// Prepares one action and then either defers it on a hidden element, queues it while
        /// BlockServerActions is set, or sends it at once and refreshes the matching view. Always
        /// returns false.
        /// </summary>
        public async Task<bool> ExecuteServerActionAsync(IStarObj starObject, ServerAction serverAction, object sender, string targetName, bool dothread, bool resetbusy)
        {

            Logger.LogDebug("START ServerAction " + serverAction.ActionType.ToString() + " " + serverAction.TargetName + " " + resetbusy.ToString());

            {
                bool executeactionsimmediately = true;
                // The passed target name wins over whatever the action carried, and the GUI
                // culture and number format come from the current settings.
                serverAction.TargetName = targetName;
                serverAction.LanguageGui = rtStarMainPage.StarSettings.Culture;
                serverAction.CultureNumberFormat = rtStarMainPage.StarSettings.CultureForNumberDateFormat;
                if (!string.IsNullOrWhiteSpace(serverAction.TargetName))
                {
                    // An already set Target is kept; only a missing one is filled by a lookup on
                    // the active page, which can still yield null.
                    if (serverAction.Target == null)
                    {
                        serverAction.Target = rtStarMainPage.GetStarObjByName(rtStarMainPage.ActPage as StarPage, targetName);
                    }
                }

                // Deferral is only considered when a calling element is given, and it is based on
                // the element found by the target name, not on starObject itself.
                if (starObject != null)
                {
                    StarObj starObj = rtStarMainPage.GetStarObjByName(rtStarMainPage.ActPage as StarPage, targetName);
                    // Requires both the user setting AllowOptimize1 and the project's
                    // MobileOptimizeInvisibleObjects; with either off, every action goes on to
                    // execution or queueing.
                    if (rtStarMainPage.StarSettings.UserSettings.AllowOptimize1 && rtStarMainPage.PresProject.MobileOptimizeInvisibleObjects)
                    {
                        if (starObj != null)
                        {
                            // A blocked target, or a target whose LanravanObj is hidden and not
                            // used as a sparkline, bullet graph, timeline or Gantt table, takes
                            // the action as pending.
                            if (starObj.BlockOpen || ((starObj.LanravanObj != null && !starObj.LanravanObj.Visible) && !IsReferencedTable(starObj)))
                            {
                                executeactionsimmediately = false;
                                starObj.AddPendingAction(serverAction);
                            }
                        }
                    }
                }
                // done records only whether the immediate branch was entered, including when the
                // action was just queued in the batch.
                bool done = false;
                StarObj starObj1 = null;
                if (executeactionsimmediately)
                {
                    Logger.LogDebug($"ExecuteServerAction BlockServerActions = {BlockServerActions}");
                    done = true;
                    {
                        StarObj starobj = serverAction.Target as StarObj;
                        // The view-control path applies when the Target is a view control itself
                        // or a StarObj wrapping one; anything else goes to the plain branch at the
                        // end.
                        if ((starobj != null && starobj.SilverlightControlWrappedFe is IViewControl) || serverAction.Target is IViewControl)
                        {
                            // Each of the four view interfaces is tried first on the Target and
                            // then on the wrapped element of a StarObj Target.
                            IGraphicViewControl graph = serverAction.Target as IGraphicViewControl;
                            if (graph == null)
                            {
                                graph = (serverAction.Target as StarObj)?.SilverlightControlWrappedFe as IGraphicViewControl;
                            }
                            ITableViewControl tab = serverAction.Target as ITableViewControl;
                            if (tab == null)
                            {
                                tab = (serverAction.Target as StarObj)?.SilverlightControlWrappedFe as ITableViewControl;
                            }
                            ITachoViewControl tacho = serverAction.Target as ITachoViewControl;
                            if (tacho == null)
                            {
                                tacho = (serverAction.Target as StarObj)?.SilverlightControlWrappedFe as ITachoViewControl;
                            }
                            IMapViewControl map = serverAction.Target as IMapViewControl;
                            if (map == null)
                            {
                                map = (serverAction.Target as StarObj)?.SilverlightControlWrappedFe as IMapViewControl;
                            }
                            // The order table, graphic, tacho, map decides which refresh runs if
                            // one control implements several of these interfaces.
                            if (tab != null)
                            {
                                starObj1 = tab.TableObj.StarObj as StarObj;
                                // While BlockServerActions is set, the action goes into the shared
                                // batch together with its sender and calling element instead of
                                // calling the server.
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    // The table is refreshed only after the server call has been
                                    // awaited, using the table's current result.
                                    await CallItAsync(serverAction, starObject, dothread, false, null);
                                    await tab.Update(tab.ActualAllPowerResult);
                                }
                            }
                            else if (graph != null)
                            {
                                starObj1 = graph.GraphicObj.StarObj as StarObj;
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    // For graphics the Target is swapped for the graphic's own
                                    // element, which CallItAsync falls back to when starObject
                                    // carries no LanravanObj.
                                    serverAction.Target = starObj1;
                                    await CallItAsync(serverAction, starObject, dothread, false, null);
                                    await graph.Update(graph.ActualAllPowerResult);
                                }
                            }
                            else if (tacho != null)
                            {
                                starObj1 = tacho.TachoObj.StarObj as StarObj;
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    await CallItAsync(serverAction, starObject, dothread, false, null);
                                    await tacho.Update(tacho.ActualAllPowerResult);
                                }
                            }
                            else if (map != null)
                            {
                                // Maps get no refresh call after the server call, unlike tables,
                                // graphics and tachos.
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    starObj1 = map.MapObj.StarObj as StarObj;
                                    await CallItAsync(serverAction, starObject, dothread, false, null);
                                }
                            }
                            else
                            {
                                // A view control that is none of the four known kinds is sent or
                                // queued without any refresh.
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    starObj1 = starObject as StarObj;
                                    await CallItAsync(serverAction, starObject, dothread, false, null);
                                }
                            }
                        }
                        else
                        {
                            // Non-view targets: the queued entry carries starObject cast to
                            // StarObj.
                            starObj1 = starObject as StarObj;
                            if (BlockServerActions)
                            {
                                StarServerAction a = new StarServerAction();
                                a.ServerAction = serverAction;
                                a.Sender = sender;
                                a.StarObj = starObj1;
                                this.AddSilverBatchedServerAction(a);
                            }
                            else
                            {
                                await CallItAsync(serverAction, starObject, dothread, false, null);
                            }
                        }
                    }
                }
                // The busy indicator is cleared here only when the action was deferred as pending,
                // resetbusy is true and dothread is false; an action that was sent or queued
                // leaves the busy state alone.
                if (!done & resetbusy)
                {
                    if (!dothread)
                    {
                        rtStarMainPage.ClearBusy1("ExecuteServerActionAsync 3");
                    }
                }
                Logger.LogDebug("END ServerAction " + serverAction.ActionType.ToString() + " " + serverAction.TargetName + " " + resetbusy.ToString() + " Done = " + done.ToString());


            }
            // The same false is returned whether the action was sent, queued or deferred.
            return false;
        }
        /// <summary>
        /// Blocking counterpart of ExecuteServerActionAsync with the same preparation, deferral and
        /// branch order, using CallIt for the server call and queuing each view refresh on the page
        /// dispatcher.
        /// </summary>
        public bool ExecuteServerAction(IStarObj starObject, ServerAction serverAction, object sender, string targetName, bool dothread, bool resetbusy)
        {
            Logger.LogDebug("START ServerAction " + serverAction.ActionType.ToString() + " " + serverAction.TargetName + " " + resetbusy.ToString());

            {
                bool executeactionsimmediately = true;
                serverAction.TargetName = targetName;
                serverAction.LanguageGui = rtStarMainPage.StarSettings.Culture;
                serverAction.CultureNumberFormat = rtStarMainPage.StarSettings.CultureForNumberDateFormat;
                if (!string.IsNullOrWhiteSpace(serverAction.TargetName))
                {
                    if (serverAction.Target == null)
                    {
                        serverAction.Target = rtStarMainPage.GetStarObjByName(rtStarMainPage.ActPage as StarPage, targetName);
                    }
                }

                if (starObject != null)
                {
                    StarObj starObj = rtStarMainPage.GetStarObjByName(rtStarMainPage.ActPage as StarPage, targetName);
                    if (rtStarMainPage.StarSettings.UserSettings.AllowOptimize1 && rtStarMainPage.PresProject.MobileOptimizeInvisibleObjects)
                    {
                        if (starObj != null)
                        {
                            if (starObj.BlockOpen || ((starObj.LanravanObj != null && !starObj.LanravanObj.Visible) && !IsReferencedTable(starObj)))
                            {
                                executeactionsimmediately = false;
                                starObj.AddPendingAction(serverAction);
                            }
                        }
                    }
                }
                bool done = false;
                StarObj starObj1 = null;
                if (executeactionsimmediately)
                {
                    Logger.LogDebug($"ExecuteServerAction BlockServerActions = {BlockServerActions}");
                    done = true;
                    {
                        StarObj starobj = serverAction.Target as StarObj;
                        if ((starobj != null && starobj.SilverlightControlWrappedFe is IViewControl) || serverAction.Target is IViewControl)
                        {
                            IGraphicViewControl graph = serverAction.Target as IGraphicViewControl;
                            if (graph == null)
                            {
                                graph = (serverAction.Target as StarObj)?.SilverlightControlWrappedFe as IGraphicViewControl;
                            }
                            ITableViewControl tab = serverAction.Target as ITableViewControl;
                            if (tab == null)
                            {
                                tab = (serverAction.Target as StarObj)?.SilverlightControlWrappedFe as ITableViewControl;
                            }
                            ITachoViewControl tacho = serverAction.Target as ITachoViewControl;
                            if (tacho == null)
                            {
                                tacho = (serverAction.Target as StarObj)?.SilverlightControlWrappedFe as ITachoViewControl;
                            }
                            IMapViewControl map = serverAction.Target as IMapViewControl;
                            if (map == null)
                            {
                                map = (serverAction.Target as StarObj)?.SilverlightControlWrappedFe as IMapViewControl;
                            }
                            if (tab != null)
                            {
                                starObj1 = tab.TableObj.StarObj as StarObj;
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    // CallIt returns only after the synchronous server call, so
                                    // the refresh queued next sees its result.
                                    CallIt(serverAction, starObject, dothread, false, null);

                                    // The refresh is queued on the page dispatcher instead of
                                    // awaited, so this method can return before the table is
                                    // redrawn.
                                    rtStarMainPage.Dispatcher.BeginInvoke(async () =>
                                    {
                                        await tab.Update(tab.ActualAllPowerResult);
                                    });
                                }
                            }
                            else if (graph != null)
                            {
                                starObj1 = graph.GraphicObj.StarObj as StarObj;
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    // As in the async version, the graphic's own element becomes
                                    // the Target before the call.
                                    serverAction.Target = starObj1;
                                    CallIt(serverAction, starObject, dothread, false, null);

                                    rtStarMainPage.Dispatcher.BeginInvoke(async () =>
                                    {
                                        await graph.Update(graph.ActualAllPowerResult);
                                    });
                                }
                            }
                            else if (tacho != null)
                            {
                                starObj1 = tacho.TachoObj.StarObj as StarObj;
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    CallIt(serverAction, starObject, dothread, false, null);

                                    rtStarMainPage.Dispatcher.BeginInvoke(async () =>
                                    {
                                        await tacho.Update(tacho.ActualAllPowerResult);
                                    });

                                }
                            }
                            else if (map != null)
                            {
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    starObj1 = map.MapObj.StarObj as StarObj;
                                    CallIt(serverAction, starObject, dothread, false, null);
                                }
                            }
                            else
                            {
                                if (this.BlockServerActions)
                                {
                                    StarServerAction a = new StarServerAction();
                                    a.ServerAction = serverAction;
                                    a.Sender = sender;
                                    a.StarObj = starObject;
                                    AddSilverBatchedServerAction(a);
                                }
                                else
                                {
                                    starObj1 = starObject as StarObj;
                                    CallIt(serverAction, starObject, dothread, false, null);
                                }
                            }
                        }
                        else
                        {
                            starObj1 = starObject as StarObj;
                            if (BlockServerActions)
                            {
                                StarServerAction a = new StarServerAction();
                                a.ServerAction = serverAction;
                                a.Sender = sender;
                                a.StarObj = starObj1;
                                this.AddSilverBatchedServerAction(a);
                            }
                            else
                            {
                                CallIt(serverAction, starObject, dothread, false, null);
                            }
                        }
                    }
                }
                // Same rule as the async version: only a deferred action with resetbusy set and
                // dothread false clears the busy state.
                if (!done & resetbusy)
                {
                    if (!dothread)
                    {
                        rtStarMainPage.ClearBusy1("ExecuteServerAction 3");
                    }
                }
                Logger.LogDebug("END ServerAction " + serverAction.ActionType.ToString() + " " + serverAction.TargetName + " " + resetbusy.ToString() + " Done = " + done.ToString());


            }
            return false;
        }
        /// <summary>
        /// Queues a redraw of the element's graphic view with its last result on the page
        /// dispatcher; elements without a LanravanObj or graph are ignored.
        /// </summary>
        void ExecuteUpdate(StarObj objIn)
        {
            if (objIn != null && objIn.LanravanObj != null && objIn.LanravanObj.Graph != null)
            {
                rtStarMainPage.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await objIn.LanravanObj.Graph.GraphicView.Update(objIn.LanravanObj.LastAllPowerResult);
                }));
            }
        }

        /// <summary>
        /// Raises the page's ExecuteServerActionsInProgress flag for the duration of CallThemAsync;
        /// the flag is lowered only after the call completes normally. The sender and doThread
        /// arguments are not forwarded.
        /// </summary>
        public async Task<bool> ExecuteServerActions(List<ServerAction> serverActions, object sender, StarObj starObj, bool doThread, string onlyOneTarget)
        {
            rtStarMainPage.ExecuteServerActionsInProgress = true;
            await CallThemAsync(serverActions, starObj, null, onlyOneTarget);
            rtStarMainPage.ExecuteServerActionsInProgress = false;

            return true;
        }
        /// <summary>
        /// Returns true when any sparkline, bullet graph, timeline or Gantt object on the active
        /// page names this element as its table parent. Example: a sparkline whose TableParentName
        /// is "Sales" makes the element named "Sales" a referenced table.
        /// </summary>
        public bool IsReferencedTable(IStarObj sobju)
        {
            // With no active page there is nothing that can reference the element.
            if (rtStarMainPage.ActPage == null)
            {
                return false;
            }
            bool istable = false;
            // Scans the page objects in order and stops at the first match; a null element or one
            // without a PresObj never matches.
            foreach (PresBaseObj pbo in rtStarMainPage.ActPage.PresPage.PageObjects)
            {
                // The type filter skips all other object kinds before any cast is attempted.
                if (pbo.ObjectType == PresBaseObj.EObjectType.SparkLine ||
                    pbo.ObjectType == PresBaseObj.EObjectType.BulletGraph ||
                    pbo.ObjectType == PresBaseObj.EObjectType.TimeLine ||
                    pbo.ObjectType == PresBaseObj.EObjectType.Gantt)
                {
                    SparkLineBaseObj s = pbo as SparkLineBaseObj;
                    // The name comparison is exact and case-sensitive.
                    if (s != null && sobju != null && sobju.PresObj != null && s.TableParentName == sobju.PresObj.Name)
                    {
                        istable = true;
                        break;
                    }
                    BulletGraphBaseObj b = pbo as BulletGraphBaseObj;
                    if (b != null && sobju != null && sobju.PresObj != null && b.TableParentName == sobju.PresObj.Name)
                    {
                        istable = true;
                        break;
                    }
                    TimeLineBaseObj t = pbo as TimeLineBaseObj;
                    if (t != null && sobju != null && sobju.PresObj != null && t.TableParentName == sobju.PresObj.Name)
                    {
                        istable = true;
                        break;
                    }
                    GanttBaseObj gnt = pbo as GanttBaseObj;
                    if (gnt != null && sobju != null && sobju.PresObj != null && gnt.TableParentName == sobju.PresObj.Name)
                    {
                        istable = true;
                        break;
                    }
                }
            }
            return istable;
        }
        /// <summary>
        /// Either puts the element on the page's rebuild list or builds its control now, and clears
        /// BlockBuild after a build attempt. Exceptions are logged and swallowed, so a failed build
        /// never reaches callers such as CallThemAsync.
        /// </summary>
        public async Task ShowLanravanObj(string caller, bool buildinprogress, bool always, bool allowlazy, bool ttest, IStarObj starObj, string onlyOneTarget)
        {
            try
            {
                // The incoming value is replaced by an empty string, so every later check sees an
                // empty target filter.
                onlyOneTarget = "";
                Logger.LogDebug($"START ShowLanravanObj '{starObj.PresObj.Name}' #allowdel=" + allowlazy.ToString() + " #need=" + rtStarMainPage.NeedsRebuildLanravanObjs.Count.ToString());
                // Computed once up front, because it decides between the lazy and the immediate
                // path.
                bool isreferencedtable = IsReferencedTable(starObj);
                StarLightLanravanObj mikobj = starObj.LanravanObj as StarLightLanravanObj;
                if (mikobj != null)
                {
                    // Lazy elements are only added once to NeedsRebuildLanravanObjs; the rebuild
                    // itself is done by whatever processes that list.
                    if (allowlazy && onlyOneTarget == "" && !isreferencedtable)
                    {
                        if (!rtStarMainPage.NeedsRebuildLanravanObjs.Contains(mikobj))
                        {
                            rtStarMainPage.NeedsRebuildLanravanObjs.Add(mikobj);
                        }
                    }
                    else
                    {
                        // The immediate path needs loaded data down to the dataset rows; if any
                        // level is missing, nothing is built and BlockBuild stays as it was.
                        if (mikobj.AllPowerData != null)
                        {
                            if (mikobj.AllPowerData.StarDataset != null)
                            {
                                if (mikobj.AllPowerData.StarDataset.Rows != null)
                                {
                                    // show is true when the element is visible or either mobile
                                    // optimization switch is off; with both switches on, a hidden
                                    // element is not built.
                                    bool show = (starObj.PresObj.Visible || !rtStarMainPage.StarSettings.UserSettings.AllowOptimize1 || !rtStarMainPage.PresProject.MobileOptimizeInvisibleObjects || onlyOneTarget != "");
                                    // Only these element kinds have a control to build; for any
                                    // other kind the method skips the build but still clears
                                    // BlockBuild below.
                                    if (StaticHelpers.StarNavigationUtilities.IsGraphic(starObj.LanravanObj.ObjectType) ||
                                                            StaticHelpers.StarNavigationUtilities.IsTable(starObj.LanravanObj.ObjectType) ||
                                                            StaticHelpers.StarNavigationUtilities.IsTacho(starObj.LanravanObj.ObjectType) ||
                                                            StaticHelpers.StarNavigationUtilities.IsTimeLine(starObj.LanravanObj.ObjectType) ||
                                                            StaticHelpers.StarNavigationUtilities.IsBulletGraph(starObj.LanravanObj.ObjectType) ||
                                                            StaticHelpers.StarNavigationUtilities.IsGantt(starObj.LanravanObj.ObjectType) ||
                                                            StaticHelpers.StarNavigationUtilities.IsSparkLine(starObj.LanravanObj.ObjectType) ||
                                                            StaticHelpers.StarNavigationUtilities.IsMap(starObj.LanravanObj.ObjectType))
                                    {
                                        // A build needs both an existing original control and a
                                        // true show value.
                                        if (starObj.GetSilverlightControlOriginalFe() != null && show)
                                        {
                                            starObj.GetSilverlightControlOriginalFe();
                                            starObj.PresObj.Builded = true;
                                            if (StaticHelpers.StarNavigationUtilities.IsGraphic(starObj.LanravanObj.ObjectType))
                                            {
                                                // Graphic builds are counted in the page's
                                                // needsrendering counter; the other kinds are not.
                                                rtStarMainPage.needsrendering++;
                                            }
                                            starObj.IsBuilded = true;
                                            if (!rtStarMainPage.Dispatcher.CheckAccess())
                                            {
                                                await starObj.LanravanObj.BuildControl(buildinprogress);
                                            }
                                            else
                                            {
                                                await starObj.LanravanObj.BuildControl(buildinprogress);
                                            }
                                        }
                                    }
                                    // Cleared once rows exist, whether or not a control was built,
                                    // which releases the hold placed by CallThemAsync on hidden
                                    // elements.
                                    mikobj.BlockBuild = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Logged and reported to the debug writer only; the caller continues as if the
                // method had succeeded.
                Logger.Log($"Exception at CallExecuteServerActions : {exception}");
                PresHelper.WriteToDebug(exception, 1028, "ShowLanravanObj");
            }
            finally
            {

                Logger.LogDebug("END ShowLanravanObj");
            }
        }
        /// <summary>
        /// Queues an already built batch entry, keeping its Sender, unless an equal entry is
        /// present.
        /// </summary>
        public void AddSilverBatchedServerAction(IStarServerAction silverServerAction)
        {
            // Same lock as AddBatchedServerAction, so both add paths serialize their
            // check-then-add against each other.
            lock (addserveractionobject)
            {
                if (!BatchedServerActions.Contains(silverServerAction))
                {
                    BatchedServerActions.Add(silverServerAction);
                    // Only a newly added entry raises the flag; a duplicate leaves it unchanged.
                    if (CheckServerActions)
                    {
                        AddNewServerActionsInClearBusy1 = true;
                    }
                    Logger.LogDebug($"AddSilverBatchedServerAction.Add({silverServerAction.ServerAction.ActionType})");
                }
                else
                {
                    Logger.LogDebug($"AddSilverBatchedServerAction already CONTAINS {silverServerAction.ServerAction.ActionType}");
                }
            }
        }
        /// <summary>
        /// Exact, case-sensitive membership test of name in the split target filter; for example
        /// "t1" is in ["t1","t3"] but "T1" is not.
        /// </summary>
        bool isInTarget(string name, string[] names)
        {
            bool gefunden = false;
            // An empty array returns false without looping.
            if (names.Length > 0)
            {
                foreach (string s in names)
                {
                    if (s == name)
                    {
                        gefunden = true;
                        break;
                    }
                }
            }
            return gefunden;
        }

        /// <summary>
        /// Created from a new random GUID on the first read and returned unchanged on every later
        /// read of the same instance.
        /// </summary>
        public string Guid
        {
            get
            {
                // Generated only while the backing field is still null.
                if (guid == null)
                {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }
    }
}
