/*
 * Declares an awaitable error callback taking function, server data, message and optional
 * IStarObj.
 */
using CalvoVia.Server;
using CalvoVia.Project;
using System.Threading.Tasks;
using VelnoNia.PresInterfaces;

namespace VelnoNia.Delegates
{
    public delegate Task ErrorDelegate(EWcfFunction function, ServerData serverData, string errorMessage, IStarObj starObj = null);
}
