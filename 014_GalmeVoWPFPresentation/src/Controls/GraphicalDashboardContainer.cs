namespace GalmeVo.WPF.Presentation.Controls
{
    /// <summary>
    /// The dashboard container from which the adhoc designer is opened.
    /// </summary>
    public static class GraphicalDashboardContainer
    {
        /// <summary>
        /// Which colour palettes (themes) the adhoc designer offers: Global shows the public ones,
        /// Local only the user's own. Passed as an int to StarMainPage.CallAdhocAnalysis, whose
        /// default 1 is Global.
        /// </summary>
        public enum EAdhocColorPalettePanel
        {
            Local = 0,
            Global = 1
        }
    }
}
