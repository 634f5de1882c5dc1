/*
 * Declares an async factory that builds an IGraphObj from main page, PresBaseObj and IStarObj.
 */
using System.Threading.Tasks;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;

namespace VelnoNia.Factories
{
    public interface IGraphObjFactory
    {
        Task<IGraphObj> CreateGraphObj(IStarMainPage starMainPage, PresBaseObj pmPresBaseObj, IStarObj lcStarObj);
    }
}
