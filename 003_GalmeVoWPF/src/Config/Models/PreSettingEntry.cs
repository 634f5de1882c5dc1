/*
 * Plain data holder pairing a StarDim and a StarElement with an error flag; the constructor sets
 * all three properties, which stay publicly settable.
 */
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.Config.Models
{
    public class PreSettingEntry
    {
        public PreSettingEntry(StarDim pmDimIn, StarElement pmElementIn, bool hasError)
        {
            this.Dimension = pmDimIn;
            this.Element = pmElementIn;
            this.HasError = hasError;
        }

        public StarDim Dimension { get;  set; }

        public StarElement Element { get; set; }

        public bool HasError { get; set; }
    }
}
