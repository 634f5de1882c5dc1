/*
 * Event data with one flag, IsColumn, set by the constructor and publicly read-only.
 */
using System;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;

public class SwitchEventArgs : EventArgs
{
    public SwitchEventArgs(bool isColumn)
    {
        IsColumn = isColumn;
    }

    public bool IsColumn { get; private set; }
}
