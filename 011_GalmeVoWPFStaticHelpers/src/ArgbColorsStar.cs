/*
 * Converts a WinColor into an ArgbColor by looking up its WPF Color and copying the alpha, blue,
 * red and green bytes, or, for WinColor.Transparent, only setting isTransparent.
 */
namespace GalmeVo.WPF.StaticHelpers
{
    using System.Windows.Media;
    using CalvoVia.Appearance;

    public static class ArgbColorsStar
    {
        public static ArgbColor ArgbFromWinColor(WinColor wincolor)
        {
            ArgbColor argbcolor = new ArgbColor();
            Color color = WinColors.FromWinColor(wincolor);
            // For Transparent the four channel fields keep their default values.
            if (wincolor == WinColor.Transparent)
            {
                argbcolor.isTransparent = true;
            }
            else
            {
                argbcolor.A = color.A;
                argbcolor.B = color.B;
                argbcolor.R = color.R;
                argbcolor.G = color.G;
            }
            return argbcolor;
        }
    }
}
