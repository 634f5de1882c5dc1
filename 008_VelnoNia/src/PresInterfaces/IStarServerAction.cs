/*
 * Bundles a ServerAction with its sender and the star object it concerns.
 */
using CalvoVia.Server;

namespace VelnoNia.PresInterfaces
{
    public interface IStarServerAction
    {
        ServerAction ServerAction { get; set; }
        object Sender { get; set; }
        IStarObj StarObj { get; set; }
    }
}
