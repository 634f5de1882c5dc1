namespace VelnoNia.CtrlInterfaces
{
    /// <summary>
    /// The view that edits the list of login connections, shown as dialog content.
    /// </summary>
    public interface ILoginConnectionManager
    {
    }
}
