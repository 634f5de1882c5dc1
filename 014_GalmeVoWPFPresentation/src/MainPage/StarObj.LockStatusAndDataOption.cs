/*
 * Locks or unlocks the active page's interactive objects according to a graph view's lock flag,
 * and refreshes views on the page through server calls. _CheckCtlLockStatus asks the wrapped graph
 * view control whether it is locked. It warns the user when it is, then hands the flag to
 * ChangeLockStatus, which walks the active page and sets each button, selector, text box or items
 * object enabled or disabled. SetDataOption turns an action's parameter into a data option and
 * passes an analyse-data server action to the page's build actions. SetChildrenFromFatherAxes
 * fetches a new result for the graph, tacho, table or map view held by a target object and updates
 * that view with it. StarMainPage.StarObjectInfoList is the shared lookup that turns an object's
 * Uid into its StarObj.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PrinoVia.Helpers;
using GalmeVo.WPF.Presentation.Controls;
using VelnoNia.PresInterfaces;
using VelnoNia.CtrlInterfaces;
using BelveRio.Helpers;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using CalvoVia.Functions;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.Presentation.MainPage
{
    public partial class StarObj : DependencyObject, IStarObj
    {
        /// <summary>
        /// Disables (locked) or re-enables the buttons and boxes of the active page. Re-enabling
        /// keeps an object disabled when its definition or the user's rights disable it.
        /// </summary>
        private void ChangeLockStatus(bool locked)
        {
            // With no active page, or an active page that isn't a StarPage, the call changes
            // nothing.
            if (StarMainPage?.ActPage is not StarPage page)
            {
                return;
            }

            foreach (var item in page)
            {
                // Only objects that have a presentation definition and an original element that is
                // a button, selector or text box, or that carry an items object, are touched;
                // every other item on the page keeps its enabled state.
                if (item is StarObj starObj && starObj.PresObj != null &&
                    (starObj.SilverlightControlOriginalFe is System.Windows.Controls.Primitives.ButtonBase ||
                     starObj.SilverlightControlOriginalFe is System.Windows.Controls.Primitives.Selector ||
                     starObj.SilverlightControlOriginalFe is System.Windows.Controls.Primitives.TextBoxBase ||
                     starObj.ItemsObj != null))
                {
                    // Example: locked=false, PresObj.Enabled=true and UserRightsEnabled=false give
                    // false, so unlocking never enables an object that the rights disable;
                    // locked=true always gives false.
                    starObj.SetEnabled(!locked && starObj.PresObj.Enabled && starObj.UserRightsEnabled);
                }
            }
        }

        /// <summary>
        /// Returns true on every path, even when the check throws, so the result can't tell a
        /// locked control from a failure; the actual effect is the enabled state written through
        /// ChangeLockStatus.
        /// </summary>
        private async Task<bool> _CheckCtlLockStatus()
        {
            // The END entry is written in the finally block, so the START/END pair stays balanced
            // in the debug log even if the catch block itself throws.
            PrinoVia.Helpers.Logger.LogDebug("START CheckCtlLockStatus");

            try
            {
                try
                {
                    // Only a graph view control, which can report its lock, is checked; any other
                    // object leaves the lock state as it was.
                    if (SilverlightControlWrappedFe is IGraphicViewControl control)
                    {

                        // The awaited value is a bool, true meaning the control is locked, despite
                        // the variable's name.
                        var task = await control.GetLockStatusAsync();

                        if (task)
                        {
                            // The warning dialog is started without being awaited, so
                            // ChangeLockStatus runs and disables the controls while the dialog is
                            // still showing.
                            StarMainPage.DialogService.ShowDialogWithResultAsync(new BelveRio.Infrastructure.DialogPar { Content = "CtlLockWarning".GetLocalized(), DialogType = BelveRio.Infrastructure.DialogType.Ok, DialogIcon = BelveRio.Infrastructure.DialogIcon.Warning, CanMaximize = false, CanResize = false });
                            //dis/enable all buttons and boxes
                            ChangeLockStatus(true);
                        }
                        else
                        {
                            //dis/enable all buttons and boxes
                            ChangeLockStatus(false);
                        }

                    }

                }
                catch (Exception ex)
                {
                    // Any exception from the lock query or from walking the page is shown to the
                    // user and logged with its full text, then swallowed, so enabled states may be
                    // left as they were or only partly changed.
                    LanravanMessageBox.Show("Exception in StarObj.cs _CheckCtlLockStatus(): " + ex.Message);
                    Logger.LogError("StarObj.cs _CheckCtlLockStatus(): " + ex);
                }

                return true;
            }
            finally
            {
                PrinoVia.Helpers.Logger.LogDebug("END CheckCtlLockStatus");
            }
        }

        /// <summary>
        /// pmSender, pmDothread and pmResetbusy are passed unchanged to ExecuteServerAction;
        /// actionIn may be changed here, because its Target can be filled in.
        /// </summary>
        private async Task SetDataOption(ServerAction actionIn, IStarObj starObj, Object pmSender, bool pmDothread, bool pmResetbusy)
        {
            PrinoVia.Helpers.Logger.LogDebug("START SetDataOption");
            // A separate action is sent to the server; from actionIn it takes only the parsed data
            // option, and the target name goes to ExecuteServerAction as its own argument.
            ServerAction serverAction = new ServerAction();

            serverAction.ActionType = EActionType.AnalyseData;
                    // If the action names a target but holds no reference to it, the name is
                    // looked up on the active page and the original element of that object is
                    // written back into actionIn, so the caller's action keeps the resolved
                    // target.
                    if (actionIn.Target == null && !String.IsNullOrWhiteSpace(actionIn.TargetName))
            {
                CalvoVia.Controls.PresBaseObj presBaseObj = StarMainPage.GetObjByName(StarMainPage.ActPage, actionIn.TargetName);
                actionIn.Target = StarMainPage.StarObjectInfoList[presBaseObj.Uid].GetSilverlightControlOriginalFe();
            }
                    // If the parameter doesn't parse as a data option, nothing is sent to the
                    // server and the method only writes its log entries.
                    if (EnumUtils.TryParse<CalvoVia.AllPower.StarAnalysisOptions.EPLanravanDataOption>(actionIn.Parameter,
                        true, out var starDataOption))
                    {
                        serverAction.LanravanDataOption = starDataOption;
                        // The Operator option is stored on the action but never executed; any
                        // other parsed option sends the analyse-data action for
                        // actionIn.TargetName.
                        if (starDataOption != CalvoVia.AllPower.StarAnalysisOptions.EPLanravanDataOption.Operator)
                        {
                            serverAction.ActionType = EActionType.AnalyseData;
                            StarMainPage.BuildActions.ExecuteServerAction(starObj, serverAction, pmSender, actionIn.TargetName, pmDothread, pmResetbusy);
                        }
                    }
                    PrinoVia.Helpers.Logger.LogDebug("END SetDataOption");
        }
        /// <summary>
        /// Sends the dimension selected in the source items object and the elements checked in the
        /// sender to the server, then updates the target's view with the new result; the request
        /// type is chosen from whether the current result accepts the checked elements.
        /// </summary>
        private async Task SetChildrenFromFatherAxes(Controls.ItemsObj pmSourceobj, CalvoVia.Controls.LanravanObjects.LanravanObjBaseObj pmTargetobj, ServerAction pmAction, object pmSender)
        {
            PrinoVia.Helpers.Logger.LogDebug("START SetChildrenFromFatherAxes");
                    // If either object is missing, the method only writes its log entries.
                    if (pmSourceobj!= null && pmTargetobj != null)
                    {
                        // The dimension id stays null when the source has no StarDim, and the
                        // action then goes out with a null DimId.
                        DimId pmStarDimselected = null;
                        if (pmSourceobj.StarDim != null)
                        {
                            pmStarDimselected = pmSourceobj.StarDim.DimId;
                        }
                        // The as-cast yields null when the registered entry isn't a StarObj, and
                        // the null-conditional check below then skips all view handling.
                        StarObj pmTstarObj = GalmeVo.WPF.Presentation.MainPage.StarMainPage.StarObjectInfoList[pmTargetobj.Uid] as StarObj;
                        // Only a target whose wrapped element is a WPF Control goes on to the view
                        // updates.
                        if (pmTstarObj?.SilverlightControlWrappedFe is Control pmTcontrol)
                        {

                            // ObjectUid is not set here; it is taken later from the chosen view's
                            // current result, and only on the set-elements path.
                            var action = new ServerAction()
                            {
                                ActionType = EActionType.SetElementsByDim,
                                SetChildrenFromFatherAxes = pmAction.SetChildrenFromFatherAxes,
                                TargetName = pmAction.TargetName,
                                Target = pmAction.Target,
                                Item = "",
                                DimId = pmStarDimselected
                            };

                            // pmStarDim stays null unless the sender is a checked list box with at
                            // least one checked element, and a null here forces every view branch
                            // below onto the full-reload path.
                            StarDim pmStarDim = null;
                            if (pmSender is CheckedListBoxControl pmSsender)
                            {
                                action.Elements = pmSsender.GetCheckedElements();
                                if (action.Elements.Count > 0)
                                {
                                    // Only the dimension of the first checked element is used for
                                    // the check below.
                                    pmStarDim = action.Elements.ElementAt(0).Dim;
                                }
                            }

                            // All four lookups run first, but only the first non-null one, in the
                            // order graph, tacho, table, map, gets updated.
                            var vct = LanravanActions.GetGraphViewControl(pmTstarObj);
                            var tpvct = LanravanActions.GetTachoViewControl(pmTstarObj);
                            var pvct = LanravanActions.GetTableViewControl(pmTstarObj);
                            var mvct = LanravanActions.GetMapViewControl(pmTstarObj);
                            if (vct != null)
                            {
                                //21.05.2019 Aktuelles Result beim GraphicView immer aktualisieren, da der Zustand nicht mehr im APR zur Verfügung steht.
                                AllPowerResult result;
                                // When the check on the view's current result passes, the
                                // set-elements action is sent with the view's active control id;
                                // otherwise the whole view is requested again from a theme item
                                // built from the target's group, caption and resource id.
                                if (pmStarDim != null && ServerActionHelper.CheckSetElementFromCheckedListBox(WcfConnector, pmAction, vct.ActualAllPowerResult, pmStarDim))
                                {
                                    action.ObjectUid = vct.ActualAllPowerResult.ActiveAllPowerControlID;
                                    result = await WcfConnector.GetAllPowerResultByServerActionAsync(action);
                                }
                                else
                                {
                                    //14.05.2019 Beim GraphicView den Result erneuert einlesen für den
                                    //Fall der zwischenzeitlich ausgelaufenen Session.
                                    CalvoVia.Themes.LanravanThemeItem pmItem = new LanravanThemeItem 
                                    {
                                        GroupId = pmTargetobj.GroupID,
                                        Type = ELanravanThemeItemType.ViewGraphic,
                                        Caption = pmTargetobj.ResourceCaption,
                                        ResourceID = pmTargetobj.ResourceID
                                    };
                                    result = await WcfConnector.GetAllPowerAsync(pmItem);
                                }
                                // A null result leaves the view untouched.
                                if (result != null)
                                {
                                    //14.05.2019: Always check if project timed out
                                    if (result != null && result.ServerResult == EServerResult.SessionTimeout
                                    && vct.GetDocumentView()?.UnsavedChanges == true)
                                    {
                                        //Project timed out, show dialog box.
                                        string msg = ResourceExtensions.GetLocalized("SessionTimeoutProjectMsg");
                                                            await StarMainPage.DialogService.ShowInfoDialogAsync(msg,
                                ResourceExtensions.GetLocalized("OK"),
                                ResourceExtensions.GetLocalized("SessionTimeout"),
                                500, 300);
                                    }
                                    else
                                    {
                                        // The view is updated with what PreservePresDefs returns
                                        // from the view's current result and the fetched one, not
                                        // with the fetched result directly.
                                        result = QueryHelperStaticMethods.PreservePresDefs(vct.ActualAllPowerResult, result);
                                        await vct.Update(result);
                                    }
                                }
                            }
                            else if (tpvct != null)
                            {
                                AllPowerResult result;
                                // The tacho branch repeats the graph branch; only the theme item
                                // type differs.
                                if (pmStarDim != null && ServerActionHelper.CheckSetElementFromCheckedListBox(WcfConnector, pmAction, tpvct.ActualAllPowerResult, pmStarDim))
                                {
                                    action.ObjectUid = tpvct.ActualAllPowerResult.ActiveAllPowerControlID;
                                    result = await WcfConnector.GetAllPowerResultByServerActionAsync(action);
                                }
                                else
                                {
                                    //14.05.2019 Beim TachoView den Result erneuert einlesen für den
                                    //Fall der zwischenzeitlich ausgelaufenen Session.

                                    CalvoVia.Themes.LanravanThemeItem pmItem = new LanravanThemeItem
                                    {
                                        GroupId = pmTargetobj.GroupID,
                                        Type = ELanravanThemeItemType.ViewTacho,
                                        Caption = pmTargetobj.ResourceCaption,
                                        ResourceID = pmTargetobj.ResourceID
                                    };

                                    // The reload request uses the ViewTacho item type so the
                                    // server returns a tacho result.
                                    result = await WcfConnector.GetAllPowerAsync(pmItem);
                                }
                                if (result != null)
                                {
                                    //14.05.2019: Always check if project timed out
                                    if (result != null && result.ServerResult == EServerResult.SessionTimeout
                                    && tpvct.GetDocumentView()?.UnsavedChanges == true)
                                    {
                                        //Project timed out, show dialog box.
                                        string msg = ResourceExtensions.GetLocalized("SessionTimeoutProjectMsg");
                                                            await StarMainPage.DialogService.ShowInfoDialogAsync(msg,
                                ResourceExtensions.GetLocalized("OK"),
                                ResourceExtensions.GetLocalized("SessionTimeout"),
                                500, 300);
                                    }
                                    else
                                    {
                                        // The tacho view's current result is combined with the new
                                        // one in the same way as for the graph view.
                                        result = QueryHelperStaticMethods.PreservePresDefs(tpvct.ActualAllPowerResult, result);
                                        await tpvct.Update(result);
                                    }
                                }
                            }
                            else if (pvct != null)
                            {
                                AllPowerResult result;
                                // The table view follows the same two-path pattern, using its own
                                // current result for the check and for the active control id.
                                if (pmStarDim != null && ServerActionHelper.CheckSetElementFromCheckedListBox(WcfConnector, pmAction, pvct.ActualAllPowerResult, pmStarDim))
                                {
                                    action.ObjectUid = pvct.ActualAllPowerResult.ActiveAllPowerControlID;
                                    result = await WcfConnector.GetAllPowerResultByServerActionAsync(action);
                                }
                                else
                                {
                                    //14.05.2019 Beim PivotView den Result erneuert einlesen für den
                                    //Fall der zwischenzeitlich ausgelaufenen Session.
                                    CalvoVia.Themes.LanravanThemeItem pmItem = new LanravanThemeItem
                                    {
                                        GroupId = pmTargetobj.GroupID,
                                        Type = ELanravanThemeItemType.ViewTable,
                                        Caption = pmTargetobj.ResourceCaption,
                                        ResourceID = pmTargetobj.ResourceID
                                    };

                                    // The reload request uses the ViewTable item type.
                                    result = await WcfConnector.GetAllPowerAsync(pmItem);
                                }
                                if (result != null )
                                {
                                    //14.05.2019: Always check if project timed out
                                    if (result != null && result.ServerResult == EServerResult.SessionTimeout
                                    && pvct.GetDocumentView()?.UnsavedChanges == true)
                                    {
                                        //Project timed out, show dialog box.
                                        string msg = ResourceExtensions.GetLocalized("SessionTimeoutProjectMsg");
                                        await StarMainPage.DialogService.ShowInfoDialogAsync(msg,
                                ResourceExtensions.GetLocalized("OK"),
                                ResourceExtensions.GetLocalized("SessionTimeout"),
                                500, 300);
                                    }
                                    else
                                    {
                                        // As in the other branches, the view receives the combined
                                        // result.
                                        result = QueryHelperStaticMethods.PreservePresDefs(pvct.ActualAllPowerResult, result);
                                        await pvct.Update(result);
                                    }
                                }
                            }
                            else if (mvct != null)
                            {
                                AllPowerResult result;
                                // The map branch is reached only when no graph, tacho or table
                                // view was found, and it follows the same pattern.
                                if (pmStarDim != null && ServerActionHelper.CheckSetElementFromCheckedListBox(WcfConnector, pmAction, mvct.ActualAllPowerResult, pmStarDim))
                                {
                                    action.ObjectUid = mvct.ActualAllPowerResult.ActiveAllPowerControlID;
                                    result = await WcfConnector.GetAllPowerResultByServerActionAsync(action);
                                }
                                else
                                {
                                    //15.02.2024 Beim MapView den Result erneuert einlesen für den
                                    //Fall der zwischenzeitlich ausgelaufenen Session.
                                    CalvoVia.Themes.LanravanThemeItem pmItem = new LanravanThemeItem
                                    {
                                        GroupId = pmTargetobj.GroupID,
                                        Type = ELanravanThemeItemType.ViewMap,
                                        Caption = pmTargetobj.ResourceCaption,
                                        ResourceID = pmTargetobj.ResourceID
                                    };

                                    // The reload request uses the ViewMap item type.
                                    result = await WcfConnector.GetAllPowerAsync(pmItem);
                                }
                                if (result != null)
                                {
                                    //15.02.2024: Always check if project timed out
                                    if (result != null && result.ServerResult == EServerResult.SessionTimeout
                                    && mvct.GetDocumentView()?.UnsavedChanges == true)
                                    {
                                        //Project timed out, show dialog box.
                                        string msg = ResourceExtensions.GetLocalized("SessionTimeoutProjectMsg");
                                        await StarMainPage.DialogService.ShowInfoDialogAsync(msg,
                                ResourceExtensions.GetLocalized("OK"),
                                ResourceExtensions.GetLocalized("SessionTimeout"),
                                500, 300);
                                    }
                                    else
                                    {
                                        // The map view's current result goes into PreservePresDefs
                                        // before Update, matching the other three branches.
                                        result = QueryHelperStaticMethods.PreservePresDefs(mvct.ActualAllPowerResult, result);
                                        await mvct.Update(result);
                                    }
                                }
                            }
                        }
                    }
                    // Nothing in this method catches exceptions, so a failing server call or
                    // dialog propagates to the caller, and this END entry is skipped.
                    PrinoVia.Helpers.Logger.LogDebug("END SetChildrenFromFatherAxes");
        }
    }
}
