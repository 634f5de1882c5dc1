/*
 * Finds control names for toolbar event senders and keeps an application-wide map of remembered
 * selections keyed by arbitrary objects.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SolriNia.WPF.Controls;

namespace SolriNia.WPF.Helpers
{
    public static class ToolbarHelper
    {
        #region Private Properties

        /// <summary>
        /// Shared by every caller for the life of the application; lookups use the key object's
        /// equality, and a null key makes the dictionary throw.
        /// </summary>
        private static Dictionary<object, object> selectedItems = new();

        #endregion //Private Properties

        #region Internal Methods

        /// <summary>
        /// Returns the sender's Name for the listed control types, or an empty string for anything
        /// else. A ToggleButton resolves to the name of the PropertyHeaderSwitchControl three
        /// parents up, through Grid and then Grid; if any step of that chain has another type, the
        /// result stays empty.
        /// </summary>
        internal static string GetControlNameFromObject(object sender)
        {
            var name = string.Empty;

            if (sender is Button)
            {
                var b = (Button)sender;
                name = b.Name;
            }
            else if (sender is PropertyHeaderSwitchControl)
            {
                var p = (PropertyHeaderSwitchControl)sender;
                name = p.Name;
            }
            else if (sender is UserControl)
            {
                var p = (UserControl)sender;
                name = p.Name;
            }
            else if (sender is ComboBox)
            {
                var p = (ComboBox)sender;
                name = p.Name;
            }
            else if (sender is ToggleButton)
            {
                var p = (ToggleButton)sender;
                var grid = p.Parent;

                if (grid is Grid)
                {
                    var g = ((Grid) grid).Parent;

                    if (g is Grid)
                    {
                        var g2 = ((Grid) g).Parent;

                        if (g2 is PropertyHeaderSwitchControl)
                        {
                            var p2 = (PropertyHeaderSwitchControl) g2;
                            name = p2.Name;
                        }
                    }
                }
            }
            return name;
        }

        internal static void CheckState(bool check, PropertyHeaderSwitchControl control)
        {
            if (control != null)
                control.IsChecked = check;
        }

        #endregion //Internal Methods

        #region Public Methods

        /// <summary>
        /// On the first call for a key the default is stored and returned, so later calls with that
        /// key return the stored value even when they pass a different default.
        /// </summary>
        public static object GetSelectedItem(object keyIn, object defaultItemIn)
        {
            if (selectedItems.TryGetValue(keyIn, out var retVal))
                return retVal;
            else
            {
                selectedItems[keyIn] = defaultItemIn;
                return defaultItemIn;
            }
        }

        /// <summary>
        /// Overwrites any earlier value, including a default stored by GetSelectedItem.
        /// </summary>
        public static void SetSelectedItem(object keyIn, object selectedItemIn)
        {
            selectedItems[keyIn] = selectedItemIn;
        }

        #endregion
    }
}
