/*
 * Plain data holder pairing a StarDim and a StarElement with a color string and an error flag; the
 * constructor sets all four properties, which stay publicly settable.
 */
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.Config.Models
{
    public class ColorEntry
    {
        public ColorEntry(StarDim pmDimIn, StarElement pmElementIn, string pmColorHex, bool hasError)
        {
            this.Dimension = pmDimIn;
            this.Element = pmElementIn;
            this.Color = pmColorHex;
            this.HasError = hasError;
        }

        public StarDim Dimension { get; set; }

        public StarElement Element { get; set; }

        public string Color { get; set; }

        public bool HasError { get; set; }
    }
}
