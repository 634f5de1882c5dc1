/*
 * Declares ways to run a ServerAction for a star object. One call is awaitable and takes immediate
 * and wait flags. The other calls return void and cannot be awaited, and a flag or overload
 * chooses threading.
 */
using System.Threading.Tasks;
using CalvoVia.Server;

namespace VelnoNia.PresInterfaces
{
    public interface ILanravanObjectServerFunctions
    {

        Task CallServerFunction(string caller, ServerAction action, IStarObj callingobject, bool immediately, bool wait);

        void CallThreadedServerFunction(bool dothread, string caller, ServerAction serveraction, IStarObj starobj, bool immediate);

        void CallThreadedServerFunction(string caller, IStarObj starobj, ServerAction serveraction);

        void CallServerAction(bool b, string recalc, ServerAction serverAction, IStarObj starObj);
    }
}
