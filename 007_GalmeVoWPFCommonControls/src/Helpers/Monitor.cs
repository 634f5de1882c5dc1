using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    /// <summary>
    /// A display attached to the machine, as user32 reports it: whether it is the primary one and
    /// its working area (the screen without the task bar) in pixels.
    /// </summary>
    public class Monitor
    {
        private const uint MonitorInfoFPrimary = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MonitorInfo
        {
            public int Size;
            public NativeRect Monitor;
            public NativeRect WorkArea;
            public uint Flags;
        }

        private delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdcMonitor, IntPtr lprcMonitor, IntPtr dwData);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumProc lpfnEnum, IntPtr dwData);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfo lpmi);

        private Monitor(MonitorInfo info)
        {
            WorkingArea = new Rect(info.WorkArea.Left, info.WorkArea.Top,
                info.WorkArea.Right - info.WorkArea.Left, info.WorkArea.Bottom - info.WorkArea.Top);
            IsPrimary = (info.Flags & MonitorInfoFPrimary) != 0;
        }

        /// <summary>The screen without the task bar, in pixels.</summary>
        public Rect WorkingArea { get; }

        /// <summary>True for the primary display.</summary>
        public bool IsPrimary { get; }

        /// <summary>All displays, read anew on every call.</summary>
        public static IEnumerable<Monitor> AllMonitors
        {
            get
            {
                var monitors = new List<Monitor>();
                EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (hMonitor, hdc, rect, data) =>
                {
                    var info = new MonitorInfo { Size = Marshal.SizeOf(typeof(MonitorInfo)) };
                    if (GetMonitorInfo(hMonitor, ref info))
                    {
                        monitors.Add(new Monitor(info));
                    }
                    return true;
                }, IntPtr.Zero);
                return monitors;
            }
        }
    }
}
