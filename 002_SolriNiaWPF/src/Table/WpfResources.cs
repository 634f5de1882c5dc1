namespace SolriNia.WPF.Table
{
    /// <summary>
    /// Texts the table view shows in its own dialogs.
    /// </summary>
    internal static class WpfResources
    {
        /// <summary>
        /// Title of the table view's info dialogs: the same title the dialog service shows when a
        /// caller names none.
        /// </summary>
        internal const string CaptionStarLight = "LANRAVAN.starlight+";
    }
}
