namespace BelveRio.CommonControls
{
    /// <summary>
    /// View of the private password dialog (view model: PrivatePasswordViewModel).
    /// </summary>
    public interface IPrivatePasswordControl
    {
    }
}
