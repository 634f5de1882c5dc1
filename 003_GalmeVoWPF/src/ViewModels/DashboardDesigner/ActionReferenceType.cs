/*
 * Bit flags that combine. Incoming plus Inactive gives 9, and None sets no flag.
 */
namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    [System.Flags]
    public enum ActionReferenceType
    {
        None = 0,
        Incoming = 1,
        Outgoing = 2,
        WithoutTarget = 4,
        Inactive = 8
    }
}
