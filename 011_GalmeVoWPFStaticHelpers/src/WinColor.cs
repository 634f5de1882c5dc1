namespace GalmeVo.WPF.StaticHelpers
{
    using System.Windows.Media;

    /// <summary>
    /// Named colours that appearance settings are given by name.
    /// </summary>
    public enum WinColor
    {
        Transparent,
        Black,
        PowerDeskBlue
    }

    public static class WinColors
    {
        /// <summary>
        /// The colour a named colour stands for.
        /// </summary>
        public static Color FromWinColor(WinColor wincolor)
        {
            switch (wincolor)
            {
                case WinColor.Black:
                    return Colors.Black;
                case WinColor.PowerDeskBlue:
                    return Color.FromRgb(0x1F, 0x4E, 0x79);
                default:
                    return Colors.Transparent;
            }
        }
    }
}
