/*
 * Declares a synchronous factory that builds an IStarObj from main page, PresBaseObj and
 * connector.
 */
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;

namespace VelnoNia.Factories
{
    public interface IStarObjFactory
    {
        IStarObj CreateStarObj(IStarMainPage StarMainPageIn, PresBaseObj presBaseObjIn, IWcfConnector pmWcfConnector);
    }
}
