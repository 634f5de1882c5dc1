/*
 * Declares an async factory that builds an IMapObj from main page, PresBaseObj and IStarObj.
 */
using System.Threading.Tasks;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;

namespace VelnoNia.Factories
{
    public interface IMapObjFactory
    {
        Task<IMapObj> CreateMapObj(IStarMainPage starMainPage, PresBaseObj pmPresBaseObj, IStarObj lcStarObj);
    }
}
