using System;

namespace GalmeVo.WPF.CommonControls.Structures
{
    /// <summary>
    /// Size to send to Star
    /// </summary>
    [Serializable]
    public struct Rect
    {
        /// <summary>
        /// Left
        /// </summary>
        public int Left;
        /// <summary>
        /// Top
        /// </summary>
        public int Top;
        /// <summary>
        /// Right
        /// </summary>
        public int Right;
        /// <summary>
        /// Bottom
        /// </summary>
        public int Bottom;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        public Rect(int left, int top, int right, int bottom)
        {
            // The edges are stored as passed. Nothing checks that Left is at most Right or Top at
            // most Bottom, so width and height come from Right minus Left and Bottom minus Top,
            // e.g. (10,20,110,70) gives 100 by 50.
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
