namespace BelveRio.CommonControls
{
    /// <summary>
    /// View of the credentials dialog (view model: AskCredentialsViewModel).
    /// </summary>
    public interface IAskCredentials
    {
    }
}
