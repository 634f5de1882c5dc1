/*
 * Builds a labelled switch: a ContentControl whose content is a two-column grid holding a text
 * block and a ToggleButton styled by the U4SwitchToggleButtonStyle resource. The constructor
 * stores the size and references and calls SetContent to create the grid. It then binds the label
 * to LanguageText on the passed PresBaseObj, so the bound value replaces the Text that SetContent
 * wrote first. Clicks flow from the inner button's Checked and Unchecked handlers into the cached
 * isChecked flag and out through this control's own events. AdjustToPresAppearance restyles the
 * label and decides which column each child occupies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using StarObj = GalmeVo.WPF.Presentation.MainPage.StarObj;

namespace GalmeVo.WPF.Presentation.NativeControls;

public class LanravanToggle : ContentControl, IStandardLanravanControl // Note: Sync with LanravanNativePage if changing here
{
        /// <summary>
        /// Source of the LanguageText binding. It is kept apart from PresBaseObject, which comes
        /// from the star object and can stay null.
        /// </summary>
        private PresBaseObj               presBaseObj;
        private TextBlock                 textblock;
        private ToggleButton              toggleButton;
        private Grid                      grid;

        /// <summary>
        /// Cached checked state. The IsChecked setter and the two button handlers keep it equal to
        /// the inner button's state.
        /// </summary>
        private bool isChecked;

        public PresAppearance PresAppearance { get; set; }
        public PresBaseObj PresBaseObject { get; set; }
        public bool VisibilityChangedDuringPrinting { get; set; }
        public IStarObj StarObj { get; set; }

        /// <summary>
        /// Triggered when the user checks the toggle button.
        /// </summary>
        public event RoutedEventHandler Checked;

        /// <summary>
        /// Triggered when the user unchecks the toggle button.
        /// </summary>
        public event RoutedEventHandler Unchecked;

        /// <summary>
        /// Get or set if the toggle button is checked or not
        /// </summary>
        public bool IsChecked
        {
                get => isChecked;
                set
                {
                        // When the value really changes, writing toggleButton.IsChecked raises the
                        // button's Checked or Unchecked event. Programmatic changes therefore also
                        // fire this control's events, and the handler's write to isChecked repeats
                        // the value already set here.
                        if (isChecked != value)
                        {
                                isChecked = value;
                                toggleButton.IsChecked = value;
                        }
                }
        }

        /// <summary>
        /// Constructor to set the parameters of the toggle.
        /// </summary>
        public LanravanToggle(PresBaseObj pmPresBaseObj,
                           double      pmWith,
                           double      pmHeight,
                           GalmeVo.WPF.Presentation.MainPage.StarObj pmStarObj)
        {
                StarObj = pmStarObj;
                Width   = pmWith;
                Height  = pmHeight;

                presBaseObj = pmPresBaseObj;

                // StarObj is stored unconditionally, but PresBaseObject and PresAppearance are set
                // only when both levels exist.
                if (pmStarObj.PresObj != null && pmStarObj.PresObj.PresAppearance != null)
                {
                        PresBaseObject = pmStarObj.PresObj;
                        PresAppearance = pmStarObj.PresObj.PresAppearance;
                }
                // SetContent builds the text block and grid, with or without an appearance. Without
                // a ToggleBaseObj, textblock stays null, and the binding below throws.
                SetContent(pmStarObj.PresObj);
                // The grid gets no explicit size in SetContent, so this handler keeps it matched
                // to the control's rendered size.
                SizeChanged += LanravanToggle_SizeChanged;

                // The binding source is the constructor's pmPresBaseObj, not the star object's
                // PresObj.
                var b = new Binding("LanguageText") { Source = presBaseObj };
                textblock.SetBinding(TextBlock.TextProperty, b);
        }

        private void LanravanToggle_SizeChanged(object sender, SizeChangedEventArgs e)
        {
                // Copying the new size lets the single Star row fill the full height, so the
                // label's vertical centring is measured against the whole control.
                grid.Height = e.NewSize.Height;
                grid.Width = e.NewSize.Width;
        }

        public void SetContent(PresBaseObj pmPresBaseObj)
        {
                // Only a ToggleBaseObj produces content. Any other value, including null, leaves
                // Content and the child fields unchanged.
                if (pmPresBaseObj is ToggleBaseObj toggleBaseObj)
                {
                        grid = new Grid();
                        grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)});//49001 -- Toggle Button is clickable inspite of Aligning Text to Right.
                        grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)});
                        // The single Star row takes all the height the grid is given by
                        // LanravanToggle_SizeChanged.
                        grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});

                        toggleButton = new ToggleButton();
                        // The switch has a fixed width of 50, whatever the control's size.
                        toggleButton.Width = 50;
                        // FindResource throws if the key is found neither in the resource chain
                        // from this control upward nor in the application resources.
                        toggleButton.Style = (Style)FindResource("U4SwitchToggleButtonStyle");
                        // The handlers are attached before any IsChecked write, so every later
                        // change is forwarded.
                        toggleButton.Checked += ToggleButton_Checked;
                        toggleButton.Unchecked += ToggleButton_Unchecked;

                        textblock = new TextBlock();
                        textblock.Text = pmPresBaseObj.Text;
                        textblock.VerticalAlignment = VerticalAlignment.Center;
                        textblock.FontSize = 13;

                        // No column is assigned here, so both children sit in column 0 until
                        // AdjustToPresAppearance places them.
                        grid.Children.Add(textblock);
                        grid.Children.Add(toggleButton);

                        Content = null;
                        Content = grid;
                }
        }

        /// <summary>
        /// Triggered when the user unchecks the toggle button.
        /// </summary>
        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
                // Updates the cache directly rather than through the IsChecked setter, so nothing
                // is written back to the button. The event is re-raised with this control as
                // sender and a fresh RoutedEventArgs instead of the original one.
                isChecked = false;
                Unchecked?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Triggered when the user checks the toggle button.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
                // Mirror of the unchecked handler: caches true and re-raises with this control as
                // sender.
                isChecked = true;
                Checked?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Adjust to changes in the PresAppearance
        /// </summary>
        /// <param name="presAppearance"></param>
        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
                // Returns early when no appearance is given or when SetContent built no grid.
                if (presAppearance == null || grid == null)
                        return;

                textblock.FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new FontFamily(StyleHelper.DefaultFontName) : new FontFamily(presAppearance.FontData.Name);
                // The label takes the point size unconverted, while the control's own FontSize
                // below is converted with PointsToPixels. A size of 0 or less uses DefaultFontSize
                // in both places.
                textblock.FontSize = presAppearance.FontData.SizeInPoints > 0 ? presAppearance.FontData.SizeInPoints : StyleHelper.DefaultFontSize;
                textblock.Foreground = presAppearance.ForeColor.isEmpty ? Brushes.Black : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);
                FontSize = presAppearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
                // Weight and style are set on the control, not the text block. The label gets them
                // through WPF property inheritance, whereas its FontSize is set locally and so
                // ignores the control's value.
                FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
                FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
                textblock.TextDecorations = presAppearance.FontData.Underline ? TextDecorations.Underline : null;

                // Right places the label in column 0 and the switch after it, giving
                // [text][switch]. Every other value gives [switch][text], with the switch pushed
                // against the text.
                if (presAppearance.TextHAlign == PresAppearance.HAlign.Right)
                {
                        Grid.SetColumn(toggleButton, 1);
                        Grid.SetColumn(textblock, 0);
                        toggleButton.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else
                {
                        Grid.SetColumn(toggleButton, 0);
                        Grid.SetColumn(textblock, 1);
                        toggleButton.HorizontalAlignment = HorizontalAlignment.Right;
                }
        }

        public void CleanUp()
        {
                // Clears only the three references. The grid, the child controls, the binding and
                // the event subscriptions stay in place.
                PresAppearance = null;
                PresBaseObject = null;
                StarObj = null;
        }

    /// <summary>
    /// Explicit implementation that forwards the interface's Style to FrameworkElement.Style.
    /// </summary>
    Style IStandardLanravanControl.Style { get => Style; set => Style = value; }
}
