/*
 * Declares an async factory that builds an ITachoObj from main page, PresBaseObj and IStarObj.
 */
using System.Threading.Tasks;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;

namespace VelnoNia.Factories
{
    public interface ITachoObjFactory
    {
        Task<ITachoObj> CreateTachoObj(IStarMainPage starMainPage, PresBaseObj pmPresBaseObj, IStarObj lcStarObj);
    }
}
