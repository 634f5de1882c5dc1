/*
 * Declares an async factory that builds an ITableObj from main page, PresBaseObj and IStarObj.
 */
using System.Threading.Tasks;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;

namespace VelnoNia.Factories
{
    public interface ITableObjFactory
    {
        Task<ITableObj> CreateTableObj(IStarMainPage starMainPage, PresBaseObj pmPresBaseObj, IStarObj lcStarObj);
    }
}
