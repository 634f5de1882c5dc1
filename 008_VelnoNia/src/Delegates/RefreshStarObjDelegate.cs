/*
 * Declares a void callback type that takes a single IStarObj.
 */
using VelnoNia.PresInterfaces;

namespace VelnoNia.Delegates
{
    public delegate void RefreshStarObjDelegate(IStarObj starObj);
}
