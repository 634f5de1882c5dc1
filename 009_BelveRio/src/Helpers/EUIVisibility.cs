namespace BelveRio.Helpers
{
    /// <summary>
    /// The numeric values are fixed and may be stored or compared as integers.
    /// </summary>
    public enum EUIVisibility : int
    {
        Enabled = 0,
        Disabled = 1,
        Invisible = 2,
    }
}
