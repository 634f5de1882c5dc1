/*
 * Bundles a ServerAction with its sender and the IStarObj it concerns, with no logic of its own.
 */
using VelnoNia.PresInterfaces;
using CalvoVia.Server;

namespace GalmeVo.WPF.CommonModels.PresModels;
public class StarServerAction : IStarServerAction
{
    public ServerAction ServerAction { get; set; }
    public object Sender { get; set; }
    public IStarObj StarObj { get; set; }
}
