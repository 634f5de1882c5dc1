namespace VelnoNia.CtrlInterfaces
{
    /// <summary>
    /// Data sidebar for a table view, resolved through the container with the result it shows.
    /// </summary>
    public interface ITableSidebarDataControl
    {
    }
}
