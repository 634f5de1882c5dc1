using System;
using System.Windows;
using System.Windows.Interop;

namespace GalmeVo.WPF.CommonControls.Dialog
{
    /// <summary>
    /// Where a borderless window sits on the screen: free, or docked against the screen's edges.
    /// </summary>
    public enum WindowDockPosition
    {
        Undocked,
        Left,
        Right,
        TopBottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// Watches a window with its own chrome: reports when the user starts and ends moving it and
    /// when its edges come to lie on the edges of the screen's work area (docked) or leave them.
    /// </summary>
    public class WindowResizer
    {
        private const int WmEnterSizeMove = 0x0231;
        private const int WmExitSizeMove = 0x0232;

        private readonly Window _window;
        private WindowDockPosition _lastDock = WindowDockPosition.Undocked;

        /// <summary>Raised with the new position whenever the dock position changes.</summary>
        public event Action<WindowDockPosition> WindowDockChanged = dock => { };

        /// <summary>Raised when the user starts to move or size the window.</summary>
        public event Action WindowStartedMove = () => { };

        /// <summary>Raised when the user has finished moving or sizing the window.</summary>
        public event Action WindowFinishedMove = () => { };

        public WindowResizer(Window window)
        {
            _window = window;
            _window.SourceInitialized += Window_SourceInitialized;
            _window.SizeChanged += (sender, args) => CheckDockPosition();
            _window.LocationChanged += (sender, args) => CheckDockPosition();
        }

        /// <summary>
        /// The work area of the screen (the screen without the task bar) in device-independent
        /// units.
        /// </summary>
        public Rect CurrentScreenSize => SystemParameters.WorkArea;

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            var handle = new WindowInteropHelper(_window).Handle;
            HwndSource.FromHwnd(handle)?.AddHook(WindowProc);
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WmEnterSizeMove:
                    WindowStartedMove();
                    break;

                case WmExitSizeMove:
                    WindowFinishedMove();
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Compares the window's edges with the work area's edges and raises WindowDockChanged when
        /// the result differs from the last one. A maximized window counts as undocked here.
        /// </summary>
        private void CheckDockPosition()
        {
            if (_window.WindowState != WindowState.Normal)
            {
                return;
            }

            var screen = CurrentScreenSize;
            const double tolerance = 1;
            bool edgedLeft = Math.Abs(_window.Left - screen.Left) <= tolerance;
            bool edgedTop = Math.Abs(_window.Top - screen.Top) <= tolerance;
            bool edgedRight = Math.Abs(_window.Left + _window.ActualWidth - screen.Right) <= tolerance;
            bool edgedBottom = Math.Abs(_window.Top + _window.ActualHeight - screen.Bottom) <= tolerance;

            WindowDockPosition dock;
            if (edgedTop && edgedBottom && edgedLeft && !edgedRight)
                dock = WindowDockPosition.Left;
            else if (edgedTop && edgedBottom && edgedRight && !edgedLeft)
                dock = WindowDockPosition.Right;
            else if (edgedTop && edgedBottom && !edgedLeft && !edgedRight)
                dock = WindowDockPosition.TopBottom;
            else if (edgedTop && edgedLeft && !edgedBottom && !edgedRight)
                dock = WindowDockPosition.TopLeft;
            else if (edgedTop && edgedRight && !edgedBottom && !edgedLeft)
                dock = WindowDockPosition.TopRight;
            else if (edgedBottom && edgedLeft && !edgedTop && !edgedRight)
                dock = WindowDockPosition.BottomLeft;
            else if (edgedBottom && edgedRight && !edgedTop && !edgedLeft)
                dock = WindowDockPosition.BottomRight;
            else
                dock = WindowDockPosition.Undocked;

            if (dock != _lastDock)
            {
                _lastDock = dock;
                WindowDockChanged(dock);
            }
        }
    }
}
