/*
 * Collects small static WPF helpers: theme brushes read from application resources, an element's
 * offset within the active window, the Ctrl key state, and a context-menu separator factory. Also
 * defines UltimateEventArgs, an event payload for a selected grid item.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BelveRio.Helpers;

namespace GalmeVo.WPF.CommonControls.Helpers {
    public static class UiHelper {
        #region Statics

        /// <summary>
        /// These initializers run once, when UiHelper is first used, and need Application.Current
        /// at that moment. A missing key or a resource that is not a SolidColorBrush leaves the
        /// field null, and later changes to the resources are not picked up.
        /// </summary>
        public static SolidColorBrush AccentBrush1 = Application.Current.Resources["AccentBrush1"] as SolidColorBrush;
        public static SolidColorBrush AccentBrushMultiSlicer = Application.Current.Resources["AccentBrushMultiDim"] as SolidColorBrush;
        public static SolidColorBrush SystemControlBackgroundAccentBrush = Application.Current.Resources["SystemControlBackgroundAccentBrush"] as SolidColorBrush;
        public static SolidColorBrush SystemControlForegroundBrush = Application.Current.Resources["AppBarItemForegroundThemeBrush"] as SolidColorBrush;
        public static SolidColorBrush ButtonBackgroundThemeBrush = Application.Current.Resources["ButtonBackgroundThemeBrush"] as SolidColorBrush;
        #endregion

        /// <summary>
        /// Returns the element's top-left corner in the coordinates of the active window. If no
        /// window is active, more than one is, or the transform fails, the exception is written to
        /// debug output and (0,0) is returned, the same result as for a null element.
        /// </summary>
        public static Point CalcOffsets(UIElement pmOfUiElement) {
            try {
                if (pmOfUiElement != null) {
                    var window = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
                    return pmOfUiElement.TransformToVisual(window ?? throw new InvalidOperationException()).Transform(new Point(0, 0));
                }
            } catch (Exception pmException) {
                pmException.WriteToDebug(48, "CalcOffsets");
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// True while either Ctrl key is down, read from the live keyboard state each time the
        /// property is read.
        /// </summary>
        public static bool ControlKeyDown {
            get {
                if ((Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) > 0 ||
                    (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) > 0) {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Builds a new instance on each call, since a WPF element can have only one parent; it is
        /// 230 wide with a left margin of -30.
        /// </summary>
        public static Separator GetCustomContextMenuSeparator() {
            return new Separator {
                Width = 230,
                Margin = new Thickness(-30,0,0,0)
            };
        }
    }

    /// <summary>
    /// Carries the selected grid item and the IsCol flag; both are set only through the
    /// constructor.
    /// </summary>
    public class UltimateEventArgs : EventArgs {
        public UltimateEventArgs(object selectedGridItem, bool isCol) {
            SelectedGridItem = selectedGridItem;
            IsCol = isCol;
        }

        public object SelectedGridItem { get; private set; }

        public bool IsCol { get; private set; }
    }
}
