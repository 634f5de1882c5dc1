/*
 * A WPF Grid subclass that adds a settable WriteableBitmap and a protected IStarMainPage reference
 * for derived classes; its constructor does nothing beyond the base Grid setup.
 */
using VelnoNia;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    public class AllPowerGrid : Grid
    {
        protected IStarMainPage StarMainPage { get; set; }

        public WriteableBitmap Bitmap { get; set; }
        public AllPowerGrid()
        {
        }
    }
}
