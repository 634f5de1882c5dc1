/*
 * Provides a dialog control for editing a selected dashboard object's grid settings: margins,
 * column sizes, maximum object size and alignment. The constructor copies the object's current
 * values into a nested view model, sets it as DataContext and highlights the buttons that match
 * the stored alignments. The two click handlers keep each alignment group in step, so exactly one
 * button in the group is colored whenever a known button is clicked, and they record the chosen
 * enum value as an int. The caller reads the edited values back through GetData.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using BelveRio.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    /// <summary>
    /// Interaction logic for EditGridValues.xaml
    /// </summary>
    public partial class EditGridValues : UserControl
    {
        /// <summary>
        /// Both click handlers update this instance and GetData returns it, so the caller sees
        /// every change the user made.
        /// </summary>
        public ViewModel viewModel = new ViewModel();
        //SOME VARIABLES
        private readonly SolidColorBrush SelectedBrush = StaticHelpers.StyleHelper.GetSolidColorBrushFromHexValue("#0d78aa");
        public EditGridValues(StarObjectViewModelWrapper selectedObject)
        {
            InitializeComponent();
            DataContext = viewModel;

            viewModel.MarginButton = selectedObject.GridMarginButton.Value;
            viewModel.MarginLeft = selectedObject.GridMarginLeft.Value;
            viewModel.MarginRight = selectedObject.GridMarginRight.Value;
            viewModel.MarginTop = selectedObject.GridMarginTop.Value;

            // The cast to short drops any fractional part before the value is widened back into
            // the double property. For example, a source value of 120.7 arrives as 120.
            viewModel.ColWidth = (short)selectedObject.GridColWidth.Value;
            viewModel.ColHeight = (short)selectedObject.GridColHeight.Value;
            viewModel.ColMinWidth = (short)selectedObject.GridColMinWidth.Value;
            viewModel.ColMinHeight = (short)selectedObject.GridColMinHeight.Value;

            viewModel.HorizontalAlignment = selectedObject.HorizontalAlignment.Value;
            // Unlike the column sizes, the maximum sizes are copied without a cast.
            viewModel.MaxGridObjHeight = selectedObject.MaxGridObjHeight;
            viewModel.MaxGridObjWidth = selectedObject.MaxGridObjWidth;
            // The ViewModel constructor has already made all four brushes white, so this chain
            // only colors the one matching button. A value outside the four enum members leaves no
            // horizontal button highlighted.
            if (viewModel.HorizontalAlignment == (int)System.Windows.HorizontalAlignment.Left)
            {
                viewModel.BorderHALeft = SelectedBrush;
            }
            else if (viewModel.HorizontalAlignment == (int)System.Windows.HorizontalAlignment.Center)
            {
                viewModel.BorderHACenter = SelectedBrush;
            }
            else if (viewModel.HorizontalAlignment == (int)System.Windows.HorizontalAlignment.Right)
            {
                viewModel.BorderHARight = SelectedBrush;
            }
            else if (viewModel.HorizontalAlignment == (int)System.Windows.HorizontalAlignment.Stretch)
            {
                viewModel.BorderHAStretch = SelectedBrush;
            }
            viewModel.VerticalAlignment = selectedObject.VerticalAlignment.Value;
            // The vertical brushes keep their Left and Right names but stand for Top and Bottom,
            // so Top colors BorderVALeft and Bottom colors BorderVARight.
            if (viewModel.VerticalAlignment == (int)System.Windows.VerticalAlignment.Top)
            {
                viewModel.BorderVALeft = SelectedBrush;
            }
            else if (viewModel.VerticalAlignment == (int)System.Windows.VerticalAlignment.Center)
            {
                viewModel.BorderVACenter = SelectedBrush;
            }
            else if (viewModel.VerticalAlignment == (int)System.Windows.VerticalAlignment.Bottom)
            {
                viewModel.BorderVARight = SelectedBrush;
            }
            else if (viewModel.VerticalAlignment == (int)System.Windows.VerticalAlignment.Stretch)
            {
                viewModel.BorderVAStretch = SelectedBrush;
            }

            // The null-coalescing fallback means the title becomes an empty string when no
            // localized text is returned.
            tbTitle.Text = "Edit".GetLocalized() ?? "";
        }

        /// <summary>
        /// Returns the live instance rather than a copy, so it reflects every click made before the
        /// call.
        /// </summary>
        public EditGridValues.ViewModel GetData()
        {
            return viewModel;
        }

        /// <summary>
        /// Shared by the four horizontal buttons, which are told apart by reference comparison with
        /// the named elements.
        /// </summary>
        private void ToggleButtonHA_Click(object sender, RoutedEventArgs e)
        {
            // Haal de aangeklikte Button op uit het event-sender
            Button btn = sender as Button;

            // A sender that is not a Button yields null from the as-cast, and the click is then
            // ignored.
            if (btn != null)
            {
                // Zet eerst alle knoppen terug naar wit
                viewModel.BorderHALeft = viewModel.BorderHACenter = viewModel.BorderHARight = viewModel.BorderHAStretch = Brushes.White;
                // Pas de kleur aan voor de aangeklikte knop
                if (btn == TbtnHALeft)
                {
                    viewModel.BorderHALeft = SelectedBrush;
                    // Stored as the enum's numeric value: Left is 0, Center 1, Right 2 and Stretch
                    // 3.
                    viewModel.HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Left;
                }
                else if (btn == TbtnHACenter)
                {
                    viewModel.BorderHACenter = SelectedBrush;
                    viewModel.HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Center;
                }
                else if (btn == TbtnHARight)
                {
                    viewModel.BorderHARight = SelectedBrush;
                    viewModel.HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Right;
                }
                else if (btn == TbtnHAStretch)
                {
                    viewModel.BorderHAStretch = SelectedBrush;
                    viewModel.HorizontalAlignment = (int)System.Windows.HorizontalAlignment.Stretch;
                }
            }
        }
        /// <summary>
        /// Vertical counterpart of the handler above. The first reset line must run before the
        /// highlight, or the previously chosen button would stay colored alongside the new one.
        /// </summary>
        private void ToggleButtonVA_Click(object sender, RoutedEventArgs e)
        {
            // Haal de aangeklikte Button op uit het event-sender
            Button btn = sender as Button;

            if (btn != null)
            {
                // Zet eerst alle knoppen terug naar wit
                viewModel.BorderVALeft = viewModel.BorderVACenter = viewModel.BorderVARight = viewModel.BorderVAStretch = Brushes.White;
                // Pas de kleur aan voor de aangeklikte knop
                if (btn == TbtnVALeft)
                {
                    viewModel.BorderVALeft = SelectedBrush;
                    // The button named TbtnVALeft selects Top (0), and TbtnVARight further down
                    // selects Bottom (2).
                    viewModel.VerticalAlignment = (int)System.Windows.VerticalAlignment.Top;
                }
                else if (btn == TbtnVACenter)
                {
                    viewModel.BorderVACenter = SelectedBrush;
                    viewModel.VerticalAlignment = (int)System.Windows.VerticalAlignment.Center;
                }
                else if (btn == TbtnVARight)
                {
                    viewModel.BorderVARight = SelectedBrush;
                    viewModel.VerticalAlignment = (int)System.Windows.VerticalAlignment.Bottom;
                }
                else if (btn == TbtnVAStretch)
                {
                    viewModel.BorderVAStretch = SelectedBrush;
                    viewModel.VerticalAlignment = (int)System.Windows.VerticalAlignment.Stretch;
                }
            }
        }

        /// <summary>
        /// Relies on ViewModelBase for OnPropertyChanged. Only the eight border brushes raise
        /// change notifications.
        /// </summary>
        public class ViewModel : ViewModelBase
        {
            /// <summary>
            /// Backing fields for the brushes that mark which alignment button is active, four per
            /// direction.
            /// </summary>
            private SolidColorBrush borderHALeft;
            private SolidColorBrush borderHACenter;
            private SolidColorBrush borderHARight;
            private SolidColorBrush borderHAStretch;

            private SolidColorBrush borderVALeft;
            private SolidColorBrush borderVACenter;
            private SolidColorBrush borderVARight;
            private SolidColorBrush borderVAStretch;
            /// <summary>
            /// Starting every brush at white means the dialog constructor only has to color the
            /// single matching button.
            /// </summary>
            public ViewModel()
            {
                BorderHALeft = BorderHACenter = BorderHARight = BorderHAStretch = Brushes.White;
                BorderVALeft = BorderVACenter = BorderVARight = BorderVAStretch = Brushes.White;
            }
            /// <summary>
            /// These and the margin, column and alignment properties are plain auto-properties, so
            /// assigning them raises no PropertyChanged event.
            /// </summary>
            public double MaxGridObjWidth { get; set; }
            public double MaxGridObjHeight { get; set; }

            public short MarginLeft { get; set; }
            public short MarginRight { get; set; }
            public short MarginTop { get; set; }
            public short MarginButton { get; set; }

            public double ColWidth { get; set; }
            public double ColHeight { get; set; }
            public double ColMinWidth { get; set; }
            public double ColMinHeight { get; set; }

            /// <summary>
            /// Kept as int instead of the enum type, and compared against enum values cast to int
            /// both when loading and when clicking.
            /// </summary>
            public int HorizontalAlignment { get;  set; }
            public int VerticalAlignment { get; set; }
            /// <summary>
            /// Each setter raises the change notification on every assignment, even when the same
            /// brush is assigned again, as in the reset to white.
            /// </summary>
            public SolidColorBrush BorderHALeft
            {
                get => borderHALeft;
                set
                {
                    borderHALeft = value;
                    OnPropertyChanged(nameof(BorderHALeft));
                }
            }
            public SolidColorBrush BorderHACenter
            {
                get => borderHACenter;
                set
                {
                    borderHACenter = value;
                    OnPropertyChanged(nameof(BorderHACenter));
                }
            }
            public SolidColorBrush BorderHARight
            {
                get => borderHARight;
                set
                {
                    borderHARight = value;
                    OnPropertyChanged(nameof(BorderHARight));
                }
            }
            public SolidColorBrush BorderHAStretch
            {
                get => borderHAStretch;
                set
                {
                    borderHAStretch = value;
                    OnPropertyChanged(nameof(BorderHAStretch));
                }
            }
            public SolidColorBrush BorderVALeft
            {
                get => borderVALeft;
                set
                {
                    borderVALeft = value;
                    OnPropertyChanged(nameof(BorderVALeft));
                }
            }
            public SolidColorBrush BorderVACenter
            {
                get => borderVACenter;
                set
                {
                    borderVACenter = value;
                    OnPropertyChanged(nameof(BorderVACenter));
                }
            }
            public SolidColorBrush BorderVARight
            {
                get => borderVARight;
                set
                {
                    borderVARight = value;
                    OnPropertyChanged(nameof(BorderVARight));
                }
            }
            public SolidColorBrush BorderVAStretch
            {
                get => borderVAStretch;
                set
                {
                    borderVAStretch = value;
                    OnPropertyChanged(nameof(BorderVAStretch));
                }
            }
        }

    }
}
