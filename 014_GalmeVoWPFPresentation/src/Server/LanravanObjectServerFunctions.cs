/*
 * Routes server actions from presentation objects either into the main page's batch or straight to
 * the server-call helpers. The five-argument CallThreadedServerFunction batches while server
 * actions are blocked or when the call is not immediate. Otherwise it stamps the object's session
 * uid on the action and sends it through WcfServerFunctions, or, with dothread, through
 * WcfConnector with a fresh ManagedAutoResetEvent. CallServerAction only batches, and only for
 * objects with a session uid. CallServerFunction hands the action to the calling object's save
 * events as a selection change.
 */
using VelnoNia.PresInterfaces;
using CalvoVia.Server;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelnoNia;

namespace GalmeVo.WPF.Presentation.Server
{
    public class LanravanObjectServerFunctions : ILanravanObjectServerFunctions
    {
        private readonly StarMainPage starMainPage;

        public LanravanObjectServerFunctions(StarMainPage starMainPageIn)
        {
            this.starMainPage = starMainPageIn;
        }

        public async Task CallServerFunction(string caller, ServerAction action,
            IStarObj callingobject, bool immediately, bool wait)
        {
            var myActionList = new List<ServerAction> { action };

            // The action's event is overwritten to SelectionChanged, whatever it held before.
            action.ActionEvent = EActionEvent.SelectionChanged;
            await callingobject.CallSaveEvents(this, myActionList, caller,
                EActionEvent.SelectionChanged, 1, true, true, immediately, wait);
        }

        public void CallThreadedServerFunction(bool dothread, string caller, ServerAction serveraction, IStarObj starobj,
            bool immediate)
        {
            if (this.starMainPage.BuildActions.BlockServerActions || !immediate)
            {
                this.starMainPage.BuildActions.AddBatchedServerAction(serveraction, starobj);
                return;
            }

            var building = this.starMainPage.isBuildingObjectByUser;
            // The linked object must be a StarLightLanravanObj; otherwise o is null and the next
            // line that reads it throws.
            var o = starobj.LanravanObj as StarLightLanravanObj;
            serveraction.NoCalc = false; // Default ist recalc() must be true;

            serveraction.ObjectUid = o.SessionObjectUid;
            // Actions without a session uid are dropped without any call.
            if (!String.IsNullOrEmpty(serveraction.ObjectUid))
            {
                if (!dothread)
                {
                    this.starMainPage.WcfServerFunctions.CallExecuteSeverAction(serveraction.ObjectUid, serveraction,
                        null, o, this.starMainPage.BuildActions.ActionList, false);
                }
                else
                {
                    var completer = new ManagedAutoResetEvent(false);
                    this.starMainPage.WcfConnector.CallExecuteServerAction(completer, serveraction, null, o,
                        false, this.starMainPage);
                }
            }
        }

        public void CallThreadedServerFunction(string caller, IStarObj starobj, ServerAction serveraction)
        {
            if (this.starMainPage.BuildActions != null && this.starMainPage.BuildActions.BlockServerActions)
            {
                // While server actions are blocked, FormulaListAdded actions are discarded rather
                // than batched.
                if (serveraction.ActionType != EActionType.FormulaListAdded)
                    this.starMainPage.BuildActions.AddBatchedServerAction(serveraction, starobj);
                return;
            }

            this.starMainPage.WcfServerFunctions.CallExecuteSeverAction(null, serveraction, null, null, this.starMainPage.BuildActions.ActionList, false);
        }

        public void CallServerAction(bool b, string recalc, ServerAction serverAction, IStarObj starObj)
        {
            // Objects that are not StarObj give a null uid and so are not batched.
            serverAction.ObjectUid = (starObj as StarObj)?.LanravanObj.SessionObjectUid;
            var isActive = serverAction.ObjectUid != null;
            serverAction.Caller = recalc;
            if (isActive)
            {
                this.starMainPage.BuildActions.AddBatchedServerAction(serverAction, starObj);
            }
        }
    }
}
