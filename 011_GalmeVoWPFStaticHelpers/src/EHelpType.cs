namespace GalmeVo.WPF.StaticHelpers
{
    /// <summary>
    /// The ways the online help can be opened: at a topic anchor, or on its index, search or
    /// contents page.
    /// </summary>
    public enum EHelpType
    {
        Context,
        Index,
        Search,
        Topic
    }
}
