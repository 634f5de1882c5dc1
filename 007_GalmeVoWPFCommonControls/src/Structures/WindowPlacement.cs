using System;
using System.Runtime.InteropServices;

namespace GalmeVo.WPF.CommonControls.Structures
{
    /// <summary>
    /// Placement of a window as Get/SetWindowPlacement of user32 read and write it; kept in the
    /// user settings so a window opens where it was closed.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct WindowPlacement
    {
        /// <summary>
        /// Size of the structure in bytes
        /// </summary>
        public int length;
        /// <summary>
        /// Flags
        /// </summary>
        public int flags;
        /// <summary>
        /// Show state (normal, minimized, maximized)
        /// </summary>
        public int showCmd;
        /// <summary>
        /// Upper-left corner when minimized
        /// </summary>
        public Point minPosition;
        /// <summary>
        /// Upper-left corner when maximized
        /// </summary>
        public Point maxPosition;
        /// <summary>
        /// Position when restored
        /// </summary>
        public Rect normalPosition;
    }
}
