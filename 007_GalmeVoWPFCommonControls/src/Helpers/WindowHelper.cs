/*
 * Finds the active application window and switches its display mode. Full mode maximizes it and
 * removes the border, while normal and minimized modes restore the single border.
 */
using System.Linq;
using System.Windows;

namespace GalmeVo.WPF.CommonControls.Helpers {
 public static     class WindowHelper {

      /// <summary>
      /// Null when no window is active; SingleOrDefault throws if more than one window reports
      /// IsActive.
      /// </summary>
      public static Window CurrentWindow {
           get
           {
               return System.Windows.Application.Current.Windows.OfType<Window>().SingleOrDefault(pmW => pmW.IsActive);
           }
      }


      /// <summary>
      /// The active window, or the given fallback (e.g. the main window) while none is active.
      /// </summary>
      public static Window GetWindow(Window fallbackWindow) {
          return CurrentWindow ?? fallbackWindow;
      }

      /// <summary>
      /// Needs an active window, because CurrentWindow is read twice here without a null check.
      /// </summary>
      public static void  SetFullWIndowMode() {
          CurrentWindow.WindowState= WindowState.Maximized;
          CurrentWindow.WindowStyle = WindowStyle.None;
        }

      public static void SetNormalWindowMode() {
          CurrentWindow.WindowState = WindowState.Normal;
          CurrentWindow.WindowStyle = WindowStyle.SingleBorderWindow;
      }

      /// <summary>
      /// Reads the active window once and uses that same window for both settings.
      /// </summary>
      public static void SetMinimizedWindowMode() {
          Window window = CurrentWindow;
          window.WindowState = WindowState.Minimized;
          window.WindowStyle = WindowStyle.SingleBorderWindow;
      }

    }
}
