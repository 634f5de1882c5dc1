/*
 * Gets the name of the control that raised an event. A ToggleButton is traced up its Parent chain
 * to a PropertyHeaderSwitchControl owner, a PropertyHeaderSwitchControl, ComboBox or Button gives
 * its own Name, and any other sender gives an empty string. CheckState sets the checked state of a
 * switch control and does nothing when the control is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Controls;

namespace GalmeVo.WPF.CommonControls.Helpers{
    public class ToolbarHelper {
        public static String GetControlNameFromObject(object sender) {
            string senderName = string.Empty;
            // The ToggleButton test comes first, so a sender that passes it never reaches the
            // later branches, even if it also matches one of their types.
            if (sender is ToggleButton) {
                // Only the exact chain ToggleButton, then Grid, then Grid, then
                // PropertyHeaderSwitchControl yields a name; any other parent layout leaves the
                // result empty.
                DependencyObject parent = ((ToggleButton)sender).Parent;
                if (parent is Grid) {
                    DependencyObject grandParent = ((Grid)parent).Parent;
                    if (grandParent is Grid) {
                        DependencyObject owner = ((Grid)grandParent).Parent;
                        if (owner is PropertyHeaderSwitchControl) {
                            senderName = ((PropertyHeaderSwitchControl)owner).Name;
                        }
                    }
                }
            } else  if (sender is PropertyHeaderSwitchControl) {
                
                senderName = ((PropertyHeaderSwitchControl)sender).Name;
            } else  if (sender is ComboBox) {
                senderName = ((ComboBox)sender).Name;
            } else if (sender is Button) {
                senderName = ((Button) sender).Name;
            }

            return senderName;
        }
        /// <summary>
        /// A null control is ignored without an error.
        /// </summary>
        internal static void CheckState(bool check, PropertyHeaderSwitchControl control) {
            if (control != null)
                control.IsChecked = check;
        }

    }
}
