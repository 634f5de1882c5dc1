/*
 * Declares members for collecting and running server actions against IStarObj targets: Add methods
 * take actions to batch, Execute and Call methods run them, each in a synchronous and a
 * Task-returning form, while flags such as BlockServerActions and CheckServerActions are exposed
 * for the implementation to consult.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CalvoVia.Server;

namespace VelnoNia.PresInterfaces
{
    public interface IBuildActions
    {
        List<ServerAction> ActionList { get; set; }

        List<IStarServerAction> BatchedServerActions { get; set; }

        bool AddNewServerActionsInClearBusy1 { get; set; }

        bool CheckServerActions { get; set; }

        bool BlockServerActions { get; set; }

        void AddBatchedServerAction(ServerAction serveraction, IStarObj sobj);

        Task CallThemAsync(List<ServerAction> serveractions, IStarObj sobj, ManagedAutoResetEvent resetevent, string onlyOneTarget);

        void CallThem(List<ServerAction> serveractions, IStarObj sobj, ManagedAutoResetEvent resetevent, string onlyOneTarget);

        /// <summary>
        /// When caller is omitted, the compiler fills in the calling member's name through
        /// CallerMemberName.
        /// </summary>
        bool ExecuteAllBatchServerActions(bool dothread, string onlyOneTarget, [CallerMemberName] string caller = "");

        Task<bool> ExecuteAllBatchServerActionsAsync(bool dothread, string onlyOneTarget, [CallerMemberName] string caller = "");

        /// <summary>
        /// Here caller comes before the target and has no CallerMemberName default; both are
        /// strings, so swapped arguments still compile.
        /// </summary>
        Task<bool> ExecuteBatchServerActionsAsync(bool dothread, string caller, string onlyontarget, List<IStarServerAction> batchedServerActions);

        bool ExecuteBatchServerActions(bool dothread, string caller, string onlyontarget, List<IStarServerAction> batchedServerActions);

        bool ExecuteServerAction(IStarObj starObject, ServerAction serverAction, object sender, string targetName, bool dothread, bool resetbusy);

        Task<bool> ExecuteServerActionAsync(IStarObj starObject, ServerAction serverAction, object sender, string targetName, bool dothread, bool resetbusy);

        bool IsReferencedTable(IStarObj sobju);

        /// <summary>
        /// Takes five bool flags in a row, so match them by position with care or use named
        /// arguments.
        /// </summary>
        Task ShowLanravanObj(string caller, bool buildinprogress, bool always, bool allowlazy, bool ttest, IStarObj starObj, string onlyOneTarget);

        void AddSilverBatchedServerAction(IStarServerAction silverServerAction);
    }
}
