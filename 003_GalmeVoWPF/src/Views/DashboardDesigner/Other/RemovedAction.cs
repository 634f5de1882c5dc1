/*
 * Links an object's uid and name to one server action.
 */
using CalvoVia.Server;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

public class RemovedAction
{
    public string Uid { get; set; }

    public string ObjName { get; set; }

    public ServerAction ServerAction { get; set; }
}
