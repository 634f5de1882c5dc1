/*
 * Holds one renamed reference: object and action uids, action type, parameters, target and object
 * names, and old and new method values.
 */
using CalvoVia.Server;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

public class RenameExtend
{
    public string Uid { get; set; }

    public string ActionUid { get; set; }

    public EActionType ActionType { get; set; }

    public string Parameter { get; set; }

    public string TargetName { get; set; }

    public string? Parameter1 { get; set; }

    public string? MethodeOld { get; set; }

    public string? MethodeNew { get; set; }

    public string? ObjectName { get; set; }
}
