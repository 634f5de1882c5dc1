using System;

namespace GalmeVo.WPF.CommonControls.Structures
{
    /// <summary>
    /// Point to send to Star
    /// </summary>
    [Serializable]
    public struct Point
    {
        /// <summary>
        /// x
        /// </summary>
        public int X;
        /// <summary>
        /// y
        /// </summary>
        public int Y;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Point(int x, int y)
        {
            // Plain integer coordinates, with no limits checked.
            X = x;
            Y = y;
        }
    }

}
