/*
 * Edits one set of appearance values: background, foreground and border colours, font name, size
 * and style, border thickness, rotation angle and horizontal and vertical alignment. Each value is
 * an inheritable dependency property, so elements inside the control can bind to it and read it.
 * Font sizes come from a fixed static list, and font names come from an IWcfConnector resolved
 * from the Unity container. Both lists are kept in static fields that every instance shares, and
 * coerce callbacks use them to replace values that are not in the lists. The colour buttons open a
 * modal picker through IDialogService, and several setters and handlers raise
 * DashboardDesignerHelper.Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.Appearance;
using Unity;
using PresAppearance = CalvoVia.Appearance.PresAppearance;

namespace GalmeVo.WPF.Views.DashboardDesigner
{
    public partial class AppearanceControl : UserControl
    {
        /// <summary>
        /// Every property here is registered with Inherits, so a value set on this control flows
        /// down to descendant elements that read the same property, unless those elements set their
        /// own value.
        /// </summary>
        public static readonly DependencyProperty ShowRotationAngleProperty = DependencyProperty.Register(
            nameof(ShowRotationAngle), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty AppearanceRotationAngleProperty = DependencyProperty.Register(
            nameof(AppearanceRotationAngle), typeof(int), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ShowForegroundSettingsProperty = DependencyProperty.Register(
            nameof(ShowForegroundSettings), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ShowBorderSettingsProperty = DependencyProperty.Register(
            nameof(ShowBorderSettings), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The alignment, font and colour flags share the SetSeparatorsVisibility change callback,
        /// so a change to any of the three recomputes both separator flags.
        /// </summary>
        public static readonly DependencyProperty ShowAlignmentSettingsProperty = DependencyProperty.Register(
            nameof(ShowAlignmentSettings), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits,
                SetSeparatorsVisibility));

        public static readonly DependencyProperty ShowFontSettingsProperty = DependencyProperty.Register(
            nameof(ShowFontSettings), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits,
                SetSeparatorsVisibility));

        public static readonly DependencyProperty ShowColorSettingsProperty = DependencyProperty.Register(
            nameof(ShowColorSettings), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits,
                SetSeparatorsVisibility));

        /// <summary>
        /// Both separator flags default to true, while all three Show flags default to false, and
        /// the separators are recomputed only when one of those three flags changes.
        /// </summary>
        private static readonly DependencyProperty ShowFontColorSpearatorProperty = DependencyProperty.Register(
            nameof(ShowFontColorSpearator), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        private static readonly DependencyProperty ShowColorAlignmentSeparatorProperty = 
            DependencyProperty.Register(
                nameof(ShowColorAlignmentSeparator), typeof(bool), typeof(AppearanceControl),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Turns the three section flags into two separator flags: font-colour is font AND colour,
        /// and colour-alignment is colour AND alignment. For example, font=true, colour=true and
        /// alignment=false gives true and false. It calls SetValue directly, so
        /// DashboardDesignerHelper.Changed is not raised.
        /// </summary>
        private static void SetSeparatorsVisibility(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is AppearanceControl appearanceControl)
            {
                appearanceControl.SetValue(ShowFontColorSpearatorProperty, appearanceControl.ShowFontSettings && appearanceControl.ShowColorSettings);
                appearanceControl.SetValue(ShowColorAlignmentSeparatorProperty, appearanceControl.ShowColorSettings && appearanceControl.ShowAlignmentSettings);
            }
        }

        /// <summary>
        /// This field must stay above the dependency property registrations. Static initializers
        /// run in textual order, and AppearanceFontSizeProperty calls First() on this list, which
        /// would throw in the type initializer if the list were still null. Its first entry, 8, is
        /// both the default size and the fallback size.
        /// </summary>
        private static IEnumerable<int> availableFontSizes = new List<int>
        {
            8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 22, 24, 26, 28, 30, 32, 36, 48, 72
        };
        
        /// <summary>
        /// Starts with only "Default", which becomes the default of AppearanceFontNameProperty.
        /// Like the size list, it must be initialised before that registration. Later it is
        /// replaced by the names reported by the connector.
        /// </summary>
        private static IEnumerable<string> availableFonts = new List<string>
        {
            "Default"
        };
        
        /// <summary>
        /// Shared by all instances, and set to true only in the font-name coerce callback, once the
        /// list with "Default" first has been built.
        /// </summary>
        private static bool fontsAreOk = false;

        public static readonly DependencyProperty AppearanceBackgroundColorProperty = DependencyProperty.Register(
            nameof(AppearanceBackgroundColor), typeof(SolidColorBrush), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Transparent),
                FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// This setter does not raise DashboardDesignerHelper.Changed; the colour button handlers
        /// raise it after a successful pick. The foreground and border colour properties work the
        /// same way.
        /// </summary>
        public SolidColorBrush AppearanceBackgroundColor
        {
            get => (SolidColorBrush)GetValue(AppearanceBackgroundColorProperty);
            set => SetValue(AppearanceBackgroundColorProperty, value);
        }

        public static readonly DependencyProperty AppearanceForegroundColorProperty = DependencyProperty.Register(
            nameof(AppearanceForegroundColor), typeof(SolidColorBrush), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black),
                FrameworkPropertyMetadataOptions.Inherits));

        public SolidColorBrush AppearanceForegroundColor
        {
            get => (SolidColorBrush)GetValue(AppearanceForegroundColorProperty);
            set => SetValue(AppearanceForegroundColorProperty, value);
        }

        public static readonly DependencyProperty AppearanceBorderColorProperty = DependencyProperty.Register(
            nameof(AppearanceBorderColor), typeof(SolidColorBrush), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Transparent),
                FrameworkPropertyMetadataOptions.Inherits));

        public SolidColorBrush AppearanceBorderColor
        {
            get => (SolidColorBrush)GetValue(AppearanceBorderColorProperty);
            set => SetValue(AppearanceBorderColorProperty, value);
        }

        /// <summary>
        /// The coerce callback maps a non-int value to 0 and then to the first size, and replaces
        /// any size not in the list with the first size, not the nearest one. For example, 16 stays
        /// 16, while 15 becomes 8.
        /// </summary>
        public static readonly DependencyProperty AppearanceFontSizeProperty = DependencyProperty.Register(
            nameof(AppearanceFontSize), typeof(int), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(availableFontSizes.First(), FrameworkPropertyMetadataOptions.Inherits,
                null, (dependencyObject, value) => (value as int? ?? default) is var valueInt &&
                                                   availableFontSizes.Contains(valueInt)
                    ? valueInt
                    : availableFontSizes.First()));

        public int AppearanceFontSize
        {
            get => (int)GetValue(AppearanceFontSizeProperty);
            set => SetValue(AppearanceFontSizeProperty, value);
        }

        public static readonly DependencyProperty AppearanceFontNameProperty = DependencyProperty.Register(
            nameof(AppearanceFontName), typeof(string), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(availableFonts.First(), FrameworkPropertyMetadataOptions.Inherits,
                null, (dependencyObject, value) =>
                {
                    // A null or non-string value becomes null here, and Contains(null) on the list
                    // is false, so such a value is coerced to the first entry.
                    var valueString = value as string; 

                    // Runs only on the first coercion after fontsAreOk is false. It resolves the
                    // connector and rebuilds the shared list as "Default" followed by the
                    // connector's font names. Later coercions reuse that list without asking the
                    // connector again.
                    if (!fontsAreOk)
                    {
                        _wcfConnector = WpfContainerManager.Container.Resolve<IWcfConnector>();

                        var tempFonts = new List<string>
                        {
                            "Default"
                        };

                        // "from string font" casts every element to string, so a non-string entry
                        // in AvailableFontNames throws InvalidCastException at this point.
                        tempFonts.AddRange(
                            from string font in _wcfConnector.StarGenSettings.AvailableFontNames
                            select font);
                        availableFonts = tempFonts.ToList();

                        fontsAreOk = true;
                    }

                    // Any name not in the list falls back to the first entry, "Default". For
                    // example, a name the connector did not report is stored as "Default".
                    return !availableFonts.Contains(valueString)
                        ? availableFonts.First()
                        : valueString;
                }));

        public string AppearanceFontName
        {
            get => (string)GetValue(AppearanceFontNameProperty);
            set => SetValue(AppearanceFontNameProperty, value);
        }

        public static readonly DependencyProperty AppearanceBoldProperty = DependencyProperty.Register(
            nameof(AppearanceBold), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public bool AppearanceBold
        {
            get => (bool)GetValue(AppearanceBoldProperty);
            set => SetValue(AppearanceBoldProperty, value);
        }

        public static readonly DependencyProperty AppearanceItalicProperty = DependencyProperty.Register(
            nameof(AppearanceItalic), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public bool AppearanceItalic
        {
            get => (bool)GetValue(AppearanceItalicProperty);
            set => SetValue(AppearanceItalicProperty, value);
        }

        public static readonly DependencyProperty AppearanceUnderlineProperty = DependencyProperty.Register(
            nameof(AppearanceUnderline), typeof(bool), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public bool AppearanceUnderline
        {
            get => (bool)GetValue(AppearanceUnderlineProperty);
            set => SetValue(AppearanceUnderlineProperty, value);
        }

        public static readonly DependencyProperty AppearanceBorderThicknessProperty = DependencyProperty.Register(
            nameof(AppearanceBorderThickness), typeof(int), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The Changed flag is raised only when code assigns through this wrapper. Bindings, styles
        /// and XAML attributes call SetValue on the dependency property directly and skip the
        /// wrapper, so they leave the flag unchanged. The same holds for the other setters here
        /// that raise Changed.
        /// </summary>
        public int AppearanceBorderThickness
        {
            get => (int)GetValue(AppearanceBorderThicknessProperty);
            set
            {
                SetValue(AppearanceBorderThicknessProperty, value);
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Wrapper for AppearanceRotationAngleProperty, which is registered at the top of the class
        /// with a default of 0.
        /// </summary>
        public int AppearanceRotationAngle
        {
            get => (int)GetValue(AppearanceRotationAngleProperty);
            set
            {
                SetValue(AppearanceRotationAngleProperty, value);
                DashboardDesignerHelper.Changed = true;
            }
        }

        public static readonly DependencyProperty AppearanceVerticalAlignmentProperty = 
            DependencyProperty.Register(
                nameof(AppearanceVerticalAlignment), typeof(PresAppearance.VAlign), typeof(AppearanceControl),
                new FrameworkPropertyMetadata(PresAppearance.VAlign.V_TOP, FrameworkPropertyMetadataOptions.Inherits));

        public PresAppearance.VAlign AppearanceVerticalAlignment
        {
            get => (PresAppearance.VAlign)GetValue(AppearanceVerticalAlignmentProperty);
            set => SetValue(AppearanceVerticalAlignmentProperty, value);
        }

        public static readonly DependencyProperty AppearanceHorizontalAlignmentProperty = DependencyProperty.Register(
            nameof(AppearanceHorizontalAlignment), typeof(PresAppearance.HAlign), typeof(AppearanceControl),
            new FrameworkPropertyMetadata(PresAppearance.HAlign.H_LEFT, FrameworkPropertyMetadataOptions.Inherits));

        public PresAppearance.HAlign AppearanceHorizontalAlignment
        {
            get => (PresAppearance.HAlign)GetValue(AppearanceHorizontalAlignmentProperty);
            set => SetValue(AppearanceHorizontalAlignmentProperty, value);
        }
        
        /// <summary>
        /// Static and shared by all instances. Each constructor call overwrites it, and so does the
        /// first font-name coercion.
        /// </summary>
        private static IWcfConnector _wcfConnector;

        /// <summary>
        /// The setter replaces the static list for every instance. The coerce callback rebuilds the
        /// list only while fontsAreOk is false.
        /// </summary>
        public IEnumerable<string> AvailableFonts
        {
            get => availableFonts;
            set => availableFonts = value;
        }

        public IEnumerable<int> AvailableFontSizes => availableFontSizes;

        public bool ShowRotationAngle
        {
            get => (bool)GetValue(ShowRotationAngleProperty);
            set => SetValue(ShowRotationAngleProperty, value);
        }

        public bool ShowForegroundSettings
        {
            get => (bool)GetValue(ShowForegroundSettingsProperty);
            set => SetValue(ShowForegroundSettingsProperty, value);
        }

        public bool ShowBorderSettings
        {
            get => (bool)GetValue(ShowBorderSettingsProperty);
            set => SetValue(ShowBorderSettingsProperty, value);
        }

        public bool ShowAlignmentSettings
        {
            get => (bool)GetValue(ShowAlignmentSettingsProperty);
            set
            {
                SetValue(ShowAlignmentSettingsProperty, value);
                DashboardDesignerHelper.Changed = true;
            }
        }

        public bool ShowColorAlignmentSeparator
        {
            get => (bool)GetValue(ShowColorAlignmentSeparatorProperty);
            set
            {
                SetValue(ShowColorAlignmentSeparatorProperty, value);
                DashboardDesignerHelper.Changed = true;
            }
        }

        public bool ShowFontColorSpearator
        {
            get => (bool)GetValue(ShowFontColorSpearatorProperty);
            set
            {
                SetValue(ShowFontColorSpearatorProperty, value);
                DashboardDesignerHelper.Changed = true;
            }
        }

        public bool ShowFontSettings
        {
            get => (bool)GetValue(ShowFontSettingsProperty);
            set => SetValue(ShowFontSettingsProperty, value);
        }

        public bool ShowColorSettings
        {
            get => (bool)GetValue(ShowColorSettingsProperty);
            set => SetValue(ShowColorSettingsProperty, value);
        }

        /// <summary>
        /// Lists every value of the enum once, in value order, for the alignment choices (shown by
        /// their first declared names), so adding an enum value adds an option here.
        /// </summary>
        public IEnumerable<PresAppearance.HAlign> AvailableHorizontalAlignment =>
            Enum.GetValues(typeof(PresAppearance.HAlign)).Cast<PresAppearance.HAlign>().Distinct();

        /// <summary>
        /// The vertical counterpart of AvailableHorizontalAlignment: each VAlign value appears
        /// once, in value order.
        /// </summary>
        public IEnumerable<PresAppearance.VAlign> AvailableVerticalAlignment =>
            Enum.GetValues(typeof(PresAppearance.VAlign)).Cast<PresAppearance.VAlign>().Distinct();
        
        /// <summary>
        /// Resolved per instance in the constructor and used only by OpenColorPicker.
        /// </summary>
        private readonly IDialogService _dialogService;        

        public AppearanceControl()
        {
            _wcfConnector = WpfContainerManager.Container.Resolve<IWcfConnector>();
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();

            // This list holds only the connector's names, with no "Default" entry, and fontsAreOk
            // stays false. The next font-name coercion therefore rebuilds the list with "Default"
            // first.
            if (!fontsAreOk)
            {
                var tempFonts = new List<string>();

                tempFonts.AddRange(_wcfConnector.StarGenSettings.AvailableFontNames);
                availableFonts = tempFonts.ToList();
            }
            
            InitializeComponent();
        }

        /// <summary>
        /// A null result means the dialog was not confirmed with OK. In that case the colour is
        /// left unchanged and Changed is not raised. The foreground and border handlers follow the
        /// same pattern.
        /// </summary>
        private void BackgroundColorButton_Click(object sender, RoutedEventArgs pmEventArgs)
        {
            var solidColorBrush = OpenColorPicker(AppearanceBackgroundColor);
            if (solidColorBrush != null)
            {
                AppearanceBackgroundColor = solidColorBrush;
                DashboardDesignerHelper.Changed = true;
            }
        }

        private void ForegroundColorButton_Click(object sender, RoutedEventArgs pmEventArgs)
        {
            var solidColorBrush = OpenColorPicker(AppearanceForegroundColor);
            if (solidColorBrush != null)
            {
                AppearanceForegroundColor = solidColorBrush;
                DashboardDesignerHelper.Changed = true;
            }
        }

        private void BorderColorButton_Click(object sender, RoutedEventArgs pmEventArgs)
        {
            var solidColorBrush = OpenColorPicker(AppearanceBorderColor);
            if (solidColorBrush != null)
            {
                AppearanceBorderColor = solidColorBrush;
                DashboardDesignerHelper.Changed = true;
            }
        }

        /// <summary>
        /// Starts the picker with the ARGB value of the current brush and shows it as a fixed
        /// 680×540 dialog box that cannot be resized or maximised. It returns a new brush built
        /// from the picker's data only when the dialog result is OK, and null otherwise.
        /// </summary>
        private SolidColorBrush OpenColorPicker(System.Windows.Media.SolidColorBrush currentColor)
        {
            var colorPickerDialog = new ColorPickerDialog();
            colorPickerDialog.Init(StyleHelper.GetArgbColorFromBrush(currentColor));

            var dialogPar = new DialogPar
            {
                DialogType = DialogType.DialogBox,
                Content = colorPickerDialog,
                Width = 680,
                Height = 540,
                CanResize = false,
                CanMaximize = false
            };

            // GetResult blocks the calling thread until the dialog task completes, so this method
            // returns synchronously to the click handlers.
            return _dialogService.ShowDialogWithResultAsync(dialogPar).ConfigureAwait(true).GetAwaiter().GetResult() != BelveRio.Infrastructure.DialogResult.OK ? null : colorPickerDialog.GetData().GetSolidColorBrushFromArgbColor();
        }
    }
}
