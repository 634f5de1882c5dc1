using CalvoVia.MetaInfos;

namespace CalvoVia.AllPower
{
    /// <summary>
    /// The element a drill or move takes from the cube, and the position it goes to.
    /// </summary>
    public class CubeSelectedStarSourceElement
    {
        public StarElement Element { get; set; }

        public StarSourcePosSpec StarSourcePosition { get; set; }
    }
}
