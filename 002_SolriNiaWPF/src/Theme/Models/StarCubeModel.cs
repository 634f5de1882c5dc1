/*
 * A plain model that pairs a StarCube with a StarDims value.
 */
using CalvoVia.MetaInfos;

namespace SolriNia.WPF.Theme.Models
{
    public class StarCubeModel
    {

        public StarCube StarCube { get; set; }
        public StarDims StarDims { get; set; }
    }
}
