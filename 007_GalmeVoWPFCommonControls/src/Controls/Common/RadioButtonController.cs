using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// Makes a group of toggle buttons behave like radio buttons that may also all be off:
    /// checking one unchecks the others, and unchecking the checked one leaves none checked.
    /// </summary>
    public class RadioButtonController
    {
        public delegate void RadioButtonSelectionChangedHandler(RadioButtonController pmSender);

        private readonly List<ToggleButton> rtButtons;
        private bool rtIsUpdating;

        public RadioButtonController(IEnumerable<ToggleButton> pmButtons)
        {
            rtButtons = new List<ToggleButton>(pmButtons);
            foreach (var button in rtButtons)
            {
                button.Checked += ButtonOnChecked;
                button.Unchecked += ButtonOnUnchecked;
            }
        }

        /// <summary>Raised when the user checks or unchecks one of the buttons.</summary>
        public event RadioButtonSelectionChangedHandler RadioButtonSelectionChanged;

        /// <summary>The checked button, or null when none is checked.</summary>
        public ToggleButton SelectedButton { get; private set; }

        /// <summary>The Tag of the checked button, or null when none is checked.</summary>
        public object SelectedButtonTag => SelectedButton?.Tag;

        /// <summary>
        /// Checks the given button and unchecks the others; null unchecks all. Raises no event.
        /// </summary>
        public void SetButtonChecked(ToggleButton pmButton)
        {
            rtIsUpdating = true;
            try
            {
                foreach (var button in rtButtons)
                {
                    button.IsChecked = button == pmButton;
                }
                SelectedButton = rtButtons.Contains(pmButton) ? pmButton : null;
            }
            finally
            {
                rtIsUpdating = false;
            }
        }

        private void ButtonOnChecked(object pmSender, RoutedEventArgs pmE)
        {
            if (rtIsUpdating)
            {
                return;
            }

            SetButtonChecked(pmSender as ToggleButton);
            RadioButtonSelectionChanged?.Invoke(this);
        }

        private void ButtonOnUnchecked(object pmSender, RoutedEventArgs pmE)
        {
            if (rtIsUpdating)
            {
                return;
            }

            if (SelectedButton == pmSender)
            {
                SelectedButton = null;
            }
            RadioButtonSelectionChanged?.Invoke(this);
        }
    }
}
