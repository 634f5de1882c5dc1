/*
 * Turns presentation appearance data (PresAppearance, ArgbColor) into WPF values: colors, brushes,
 * Style objects, alignments, font sizes, hex strings and readable color names. It keeps lazily
 * built static state that every caller shares: a brush cache keyed by the ARGB hex text, the list
 * of named System.Windows.Media.Colors, the dynamic color list, a connector resolved from a Unity
 * container, and an Image cache. Color naming tries a chain of lookups in a fixed order: the named
 * WPF colors, then a RAL table, then a Pantone table, then plain hex. The two tables are read from
 * embedded CSV resources. The style helpers build or extend Style objects by appending Setters, so
 * repeated calls add more setters rather than replacing earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CalvoVia.Appearance;
using GalmeVo.WPF.StaticHelpers.Extensions;
using System.Data;
using PrinoVia;
using VelnoNia;
using PrinoVia.Helpers;
using System.Linq;
using Unity;

namespace GalmeVo.WPF.StaticHelpers
{
    /// <summary>
    /// Holds only static members; the caches declared below live for the whole process and nothing
    /// here clears them.
    /// </summary>
    public static class StyleHelper
    {
        public static string DefaultFontName => "Default";

        public static float DefaultFontSize => 9.0f;

        public static float DefaultFontSizeSlicer => 9.0f;

        /// <summary>
        /// Backing field for UIColors, filled on first read from the public properties of
        /// System.Windows.Media.Colors.
        /// </summary>
        private static ObservableCollection<NamedColor> uiColors;
        /// <summary>
        /// Overwritten with a freshly built dictionary on every read of DictionaryRal, so it only
        /// ever holds the result of the latest read.
        /// </summary>
        private static Dictionary<string, string> dictionaryRal;
        /// <summary>
        /// Overwritten with a freshly built dictionary on every read of DictionaryPantone, in the
        /// same way as the RAL field.
        /// </summary>
        private static Dictionary<string, string> dictionaryPantone;
        /// <summary>
        /// Size lookup table for ConvertPointsToUwp, created on that method's first call.
        /// </summary>
        private static Dictionary<float, float> dictionaryConvertSizeInPoints;

        /// <summary>
        /// Multiplier for font sizes in ControlStyle. It is read when a style is built, so changing
        /// it affects only styles built afterwards.
        /// </summary>
        public static double FontFactor = 1;

        /// <summary>
        /// Filled with five default colors by GetDynamicColor only while the list is empty;
        /// anything added beforehand stops those defaults from being added.
        /// </summary>
        public static List<System.Windows.Media.Color> DynamicColors = new List<System.Windows.Media.Color>();

        public static SolidColorBrush TransparentBrush => Brushes.Transparent;
        public static SolidColorBrush WhiteBrush => Brushes.White;
        public static SolidColorBrush BlackBrush => Brushes.Black;
        public static double DefaultBorderThickness => 0.0;


        /// <summary>
        /// Here "transparent" means exactly A=0 with R, G and B all 255. For example (A=0, R=0,
        /// G=0, B=0) returns false. Callers that also want ArgbColor's own isTransparent flag check
        /// it separately.
        /// </summary>
        public static bool IsTransparent(ArgbColor color) => color.A == 0 && color.B == 255 && color.G == 255 && color.R == 255;

        /// <summary>
        /// Requires full opacity, so white with A=254 returns false.
        /// </summary>
        public static bool IsWhite(SolidColorBrush brush) => brush.Color.A == 255 && brush.Color.B == 255 && brush.Color.G == 255 && brush.Color.R == 255;

        public static bool IsTransparent(SolidColorBrush brush) => brush.Color.A == 0 && brush.Color.B == 255 && brush.Color.G == 255 && brush.Color.R == 255;

        /// <summary>
        /// Reports whether the appearance differs from the unset state in any way, returning true
        /// at the first property that is set. An empty color or the A=0 white pattern counts as
        /// unset, as does a zero size. For alignment, Justify counts as unset on both axes.
        /// </summary>
        public static bool IsAppearanceSet(PresAppearance pmAppearance)
        {
            if (pmAppearance == null) return false;
            // A null BackColor makes the comparison null, and null == false is false, so
            // IsTransparent is only reached with a non-null color.
            if (pmAppearance?.BackColor?.isEmpty == false && !IsTransparent(pmAppearance?.BackColor)) return true;
            if (pmAppearance?.ForeColor?.isEmpty == false && !IsTransparent(pmAppearance?.ForeColor)) return true;
            // A null FontData gives a null comparison, which is false, so this check does not
            // return.
            if (pmAppearance?.FontData?.SizeInPoints > 0) return true;
            if ((pmAppearance?.FontData?.Bold ?? false) || (pmAppearance?.FontData?.Italic ?? false)) return true;
            if (!string.IsNullOrEmpty(pmAppearance.FontData.Name)) return true;
            // If either axis holds anything other than Justify, the alignment counts as explicitly
            // set.
            if (pmAppearance.TextHAlign != PresAppearance.HAlign.Justify || pmAppearance.TextVAlign != PresAppearance.VAlign.Justify) return true;
            return false;
        }

        /// <summary>
        /// Maps TextHAlign and TextVAlign onto how the control places its content inside itself.
        /// When typeOfItemsControl is given, it also adds the same property to the item container
        /// style. Justify is resolved per axis, with the explicit default taking priority. Enum
        /// values that no case lists leave both alignments unchanged.
        /// </summary>
        public static void SetHorizontalAndVerticalAlignmentOfContent(PresAppearance presApp, Control control, Type typeOfItemsControl = null, HorizontalAlignment? defaultHorizontalAlignment = null, VerticalAlignment? defaultVerticalAlignment = null)
        {
            // Only a TextBox counts here. Labels are tracked separately because the horizontal
            // Justify case treats both alike but the vertical case does not.
            bool isControlTextElement = control is TextBox;
            bool isControlTextLabel = control is System.Windows.Controls.Label;
            switch (presApp.TextHAlign)
            {
                case PresAppearance.HAlign.Center:
                    control.HorizontalContentAlignment = HorizontalAlignment.Center;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center);
                    break;

                case PresAppearance.HAlign.Left:
                    control.HorizontalContentAlignment = HorizontalAlignment.Left;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left);
                    break;

                case PresAppearance.HAlign.Right:
                    control.HorizontalContentAlignment = HorizontalAlignment.Right;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Right);
                    break;

                // Precedence for Justify: the caller's default, then Left for a TextBox or Label,
                // then Center. For example, a Button with no default gets Center.
                case PresAppearance.HAlign.Justify:
                    if (defaultHorizontalAlignment.HasValue)
                    {
                        control.HorizontalContentAlignment = defaultHorizontalAlignment.Value;
                    }
                    else if (isControlTextElement || isControlTextLabel)
                    {
                        control.HorizontalContentAlignment = HorizontalAlignment.Left;
                    }
                    else
                    {
                        control.HorizontalContentAlignment = HorizontalAlignment.Center;
                    }

                    // The container setter is Left whatever value the control itself received
                    // above.
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left);
                    break;
            }

            switch (presApp.TextVAlign)
            {
                case PresAppearance.VAlign.Bottom:
                    control.VerticalContentAlignment = VerticalAlignment.Bottom;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, Control.VerticalContentAlignmentProperty, VerticalAlignment.Bottom);
                    break;

                case PresAppearance.VAlign.Center:
                    control.VerticalContentAlignment = VerticalAlignment.Center;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
                    break;

                case PresAppearance.VAlign.Top:
                    control.VerticalContentAlignment = VerticalAlignment.Top;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, Control.VerticalContentAlignmentProperty, VerticalAlignment.Top);
                    break;

                case PresAppearance.VAlign.Justify:
                    if (defaultVerticalAlignment.HasValue)
                    {
                        control.VerticalContentAlignment = defaultVerticalAlignment.Value;
                    }
                    else if (isControlTextElement)
                    {
                        control.VerticalContentAlignment = VerticalAlignment.Top;
                    }
                    else
                    {
                        control.VerticalContentAlignment = VerticalAlignment.Center;
                    }

                    // The container setter is Top whatever value the control itself received
                    // above.
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, Control.VerticalContentAlignmentProperty, VerticalAlignment.Top);
                    break;
            }
        }

        /// <summary>
        /// Maps the appearance onto the element's own position within its parent, rather than onto
        /// its content. Justify becomes Left horizontally and Top vertically, for the control and
        /// for the container style alike.
        /// </summary>
        public static void SetHorizontalAndVerticalAlignment(PresAppearance presApp, Control control, Type typeOfItemsControl = null)
        {
            switch (presApp.TextHAlign)
            {
                case PresAppearance.HAlign.Center:
                    control.HorizontalAlignment = HorizontalAlignment.Center;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                    break;

                case PresAppearance.HAlign.Left:
                    control.HorizontalAlignment = HorizontalAlignment.Left;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                    break;

                case PresAppearance.HAlign.Right:
                    control.HorizontalAlignment = HorizontalAlignment.Right;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
                    break;

                case PresAppearance.HAlign.Justify:
                    control.HorizontalAlignment = HorizontalAlignment.Left;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                    break;
            }

            switch (presApp.TextVAlign)
            {
                case PresAppearance.VAlign.Bottom:
                    control.VerticalAlignment = VerticalAlignment.Bottom;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);
                    break;

                case PresAppearance.VAlign.Center:
                    control.VerticalAlignment = VerticalAlignment.Center;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    break;

                case PresAppearance.VAlign.Top:
                    control.VerticalAlignment = VerticalAlignment.Top;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
                    break;

                case PresAppearance.VAlign.Justify:
                    control.VerticalAlignment = VerticalAlignment.Top;
                    SetStyleForControlItemContainerStyle(control, typeOfItemsControl, FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
                    break;
            }
        }

        /// <summary>
        /// Does nothing when typeOfControl is null, so callers pass null to skip container styling.
        /// It reuses an existing ItemContainerStyle; otherwise it creates a Style targeting
        /// typeOfControl and assigns it when the control is an ItemsControl. Each call appends one
        /// more Setter, so calling twice for one property leaves two setters.
        /// </summary>
        public static void SetStyleForControlItemContainerStyle(Control control, Type typeOfControl, DependencyProperty property, object value)
        {
            if (typeOfControl == null)
            {
                return;
            }

            Style itemStyle = (control as ItemsControl)?.ItemContainerStyle;

            if (itemStyle == null)
            {
                itemStyle = new Style(typeOfControl);
                if (control is ItemsControl itemsControl)
                {
                    itemsControl.ItemContainerStyle = itemStyle;
                }
            }

            itemStyle.Setters.Add(new Setter(property, value));
        }

        /// <summary>
        /// Cached connector filled on first read of _WcfConnector.
        /// </summary>
        private static WcfConnector _wcfConnector;

        /// <summary>
        /// Resolves IWcfConnector from the static Unity container once. The `as` cast yields null
        /// when the registered object is not a WcfConnector; in that case the field stays null and
        /// every later read resolves again.
        /// </summary>
        public static WcfConnector _WcfConnector
        {
            get
            {
                if (_wcfConnector == null)
                {
                    _wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>() as WcfConnector;
                }

                return _wcfConnector;
            }
        }

        /// <summary>
        /// Looks up the application-wide appearance whose AppKey matches appKey and returns its
        /// back color brush, or its fore color brush when foreground is true. It returns null when
        /// the list is null, no entry matches, or the requested color is empty. There is no
        /// fallback to the other color.
        /// </summary>
        public static System.Windows.Media.Brush ApplyAppGuiAppearances(bool foreground = false, string appKey = "AdhocDocumentStyle")
        {
            if (_WcfConnector.StarGenSettings.AppGuiAppearances != null)
            {
                // When several entries share the key, only the first one in list order is used.
                var resultPresAppearance = _WcfConnector.StarGenSettings.AppGuiAppearances.Where(x => x.AppKey == appKey).FirstOrDefault();
                if (resultPresAppearance != null)
                {
                    if (!foreground && !resultPresAppearance.BackColor.isEmpty)
                    {
                        // Goes through the brush cache, so the returned brush is shared with other
                        // callers that ask for the same color.
                        return GetSolidColorBrushFromArgbColor(resultPresAppearance.BackColor);
                    }
                    else if (foreground && !resultPresAppearance.ForeColor.isEmpty)
                    {
                        return GetSolidColorBrushFromArgbColor(resultPresAppearance.ForeColor);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Appends a setter to the control's current Style; a null typeOfControl makes the call a
        /// no-op. Setters accumulate over repeated calls.
        /// </summary>
        public static void SetStyleForControl(Control control, Type typeOfControl, DependencyProperty property, object value)
        {
            if (typeOfControl == null)
            {
                return;
            }

            Style style = control.Style;

            if (style == null)
            {
                style = new Style(typeOfControl);
            }

            style.Setters.Add(new Setter(property, value));
        }

        /// <summary>
        /// Creates a Style for typeOfControl when the caller passes null and hands it back through
        /// the ref parameter, then appends the setter. Unlike the other overload, typeOfControl is
        /// only used when a new Style is created.
        /// </summary>
        public static void SetStyleForControl(ref Style itemStyle, Type typeOfControl, DependencyProperty property, object value)
        {
            if (itemStyle == null)
            {
                itemStyle = new Style(typeOfControl);
            }

            itemStyle.Setters.Add(new Setter(property, value));
        }

        /// <summary>
        /// Transparency is checked first, through either the A=0 white pattern or the isTransparent
        /// flag. After that, a null color or any other zero alpha gives Black, and everything else
        /// is copied channel by channel. For example (A=0, R=10, G=20, B=30) without the flag gives
        /// Black, while (A=0, 255, 255, 255) gives Transparent.
        /// </summary>
        public static System.Windows.Media.Color GetForeColor(ArgbColor argbcolorIn)
        {
            if (argbcolorIn != null && (IsTransparent(argbcolorIn) || argbcolorIn.isTransparent))
            {
                return System.Windows.Media.Colors.Transparent;
            }
            if (argbcolorIn == null || argbcolorIn.A == 0)
            {
                return System.Windows.Media.Colors.Black;
            }
            else
            {
                return System.Windows.Media.Color.FromArgb(argbcolorIn.A, argbcolorIn.R, argbcolorIn.G, argbcolorIn.B);
            }
        }

        /// <summary>
        /// Follows the same order as GetForeColor, but the fallback for null or zero alpha is an
        /// opaque light grey (196, 196, 196) instead of Black.
        /// </summary>
        public static System.Windows.Media.Color GetBorderColor(ArgbColor argbcolorIn)
        {
            if (argbcolorIn != null && (IsTransparent(argbcolorIn) || argbcolorIn.isTransparent))
            {
                return System.Windows.Media.Colors.Transparent;
            }
            if (argbcolorIn == null || argbcolorIn.A == 0)
            {
                return System.Windows.Media.Color.FromArgb(255, 196, 196, 196);
            }
            else
            {
                return System.Windows.Media.Color.FromArgb(argbcolorIn.A, argbcolorIn.R, argbcolorIn.G, argbcolorIn.B);
            }
        }

        /// <summary>
        /// Maps a point size to the larger size the UI uses. The lookup is an exact float key match
        /// against the table, and any size not in the table gets 5 added. For example 9 gives 12
        /// and 12 gives 16. Sizes 13 and 14 both give 18. 15 is not in the table, so it gives 20,
        /// and 9.5 gives 14.5.
        /// </summary>
        public static double ConvertPointsToUwp(float pmSizeInPoints)
        {
            if (dictionaryConvertSizeInPoints == null)
            {
                dictionaryConvertSizeInPoints = new Dictionary<float, float>
                {
                    { 8, 11 },
                    { 9, 12 },
                    { 10, 13 },
                    { 11, 14 },
                    { 12, 16 },
                    { 13, 18 },
                    { 14, 18 },
                    { 16, 21 },
                    { 18, 23 },
                    { 20, 25 },
                    { 22, 26 }
                };
            }
            if (dictionaryConvertSizeInPoints.TryGetValue(pmSizeInPoints, out float val))
            {
                return val;
            }
            else
            {
                return pmSizeInPoints + 5;
            }
        }

        /// <summary>
        /// There are 96 device-independent pixels and 72 points per inch, which gives the factor
        /// 4/3. For example 9 pt is 12 px and 12 pt is 16 px.
        /// </summary>
        public static double PointsToPixels(double points) => points * (4.0 / 3.0);

        /// <summary>
        /// Any value other than Right, Left or Center, including Justify, gives Center.
        /// </summary>
        public static HorizontalAlignment GetHorizontalAlignmentFromHAlign(PresAppearance.HAlign pmHorAlign)
        {
            if (pmHorAlign == PresAppearance.HAlign.Right)
            {
                return HorizontalAlignment.Right;
            }
            else if (pmHorAlign == PresAppearance.HAlign.Left)
            {
                return HorizontalAlignment.Left;
            }
            else if (pmHorAlign == PresAppearance.HAlign.Center)
            {
                return HorizontalAlignment.Center;
            }
            return HorizontalAlignment.Center;
        }

        /// <summary>
        /// Any value other than Top, Bottom or Center, including Justify, gives Center.
        /// </summary>
        public static VerticalAlignment GetVertialAlignmentFromVAlign(PresAppearance.VAlign pmVerAlign)
        {
            if (pmVerAlign == PresAppearance.VAlign.Top)
            {
                return VerticalAlignment.Top;
            }
            else if (pmVerAlign == PresAppearance.VAlign.Bottom)
            {
                return VerticalAlignment.Bottom;
            }
            else if (pmVerAlign == PresAppearance.VAlign.Center)
            {
                return VerticalAlignment.Center;
            }
            return VerticalAlignment.Center;
        }

        /// <summary>
        /// Extension form that delegates to the cache, so every caller gets shared brush instances.
        /// </summary>
        public static SolidColorBrush GetSolidColorBrushFromArgbColor(this ArgbColor pmArgbColor)
        {
            return LanravanBrushes(pmArgbColor);
        }

        /// <summary>
        /// Maps the eight-digit AARRGGBB hex text to one brush per distinct color. Entries are
        /// never removed.
        /// </summary>
        private static Dictionary<string, SolidColorBrush> LanravanBrushesList;

        /// <summary>
        /// A null color, or zero alpha without the isTransparent flag, gives the shared
        /// Brushes.Transparent. Every other color, including a flagged one with any alpha, gets a
        /// cached brush built from its exact channels. The returned brush is shared, so callers
        /// must not change its Color, or every user of that color would change with it.
        /// </summary>
        public static SolidColorBrush LanravanBrushes(ArgbColor pmArgbColor)
        {
            if (pmArgbColor != null)
            {
                if (!pmArgbColor.isTransparent && pmArgbColor.A == 0)
                {
                    return Brushes.Transparent;
                }
                else
                {
                    SolidColorBrush result;
                    // For example A=255, R=16, G=32, B=48 gives the key "FF102030". The key
                    // includes alpha, so the same RGB with a different alpha gets a separate
                    // brush.
                    string hexColor = $"{pmArgbColor.A:X2}{pmArgbColor.R:X2}{pmArgbColor.G:X2}{pmArgbColor.B:X2}";
                    // The dictionary is created on the first cached color, which is stored right
                    // away without a lookup.
                    if (LanravanBrushesList == null)
                    {
                        LanravanBrushesList = new Dictionary<string, SolidColorBrush>();
                        result = new SolidColorBrush(System.Windows.Media.Color.FromArgb(pmArgbColor.A, pmArgbColor.R, pmArgbColor.G, pmArgbColor.B));
                        LanravanBrushesList.Add(hexColor, result);
                        return result;
                    }
                    if (LanravanBrushesList.TryGetValue(hexColor, out result))
                    {
                        return result;
                    }
                    else
                    {
                        result = new SolidColorBrush(System.Windows.Media.Color.FromArgb(pmArgbColor.A, pmArgbColor.R, pmArgbColor.G, pmArgbColor.B));
                        LanravanBrushesList.Add(hexColor, result);
                        return result;
                    }
                }
            }
            return Brushes.Transparent;
        }

        /// <summary>
        /// Picks a contrasting text color for the given color. Exact matches in DynamicColors, and
        /// colors whose lightness is below 0.5, get opaque white (the constructor takes alpha
        /// last). All other colors get opaque black. A null argument is not handled.
        /// </summary>
        public static ArgbColor GetDynamicColor(ArgbColor pmArgbColor)
        {
            // The defaults are five colors: black, blue, red and two more fixed RGB values.
            if (DynamicColors.Count == 0)
            {
                DynamicColors.Add(System.Windows.Media.Colors.Black);
                DynamicColors.Add(System.Windows.Media.Colors.Blue);
                DynamicColors.Add(System.Windows.Media.Colors.Red);
                DynamicColors.Add(System.Windows.Media.Color.FromArgb(255, 192, 0, 0));
                DynamicColors.Add(System.Windows.Media.Color.FromArgb(255, 112, 48, 160));
            }
            var color = System.Windows.Media.Color.FromArgb(pmArgbColor.A, pmArgbColor.R, pmArgbColor.G, pmArgbColor.B);
            // The match compares all four channels, so a default color with a different alpha does
            // not count as a match.
            if (DynamicColors.Contains(color))
            {
                return new ArgbColor(255, 255, 255, 255);
            }
            else
            {
                var newColor = System.Drawing.Color.FromArgb(pmArgbColor.A, pmArgbColor.R, pmArgbColor.G, pmArgbColor.B);
                var hue = newColor.GetHue();
                var saturation = newColor.GetSaturation();
                // System.Drawing brightness is HSL lightness, (max + min) / 2 on a 0 to 1 scale,
                // and it ignores alpha. For example (64, 64, 64) gives about 0.25, so the result
                // is white. (255, 128, 128) gives about 0.75, so the result is black.
                var brightness = newColor.GetBrightness();
                if (brightness < 0.5)
                { return new ArgbColor(255, 255, 255, 255); }

                return new ArgbColor(0, 0, 0, 255);
            }
        }

        
        /// <summary>
        /// Reads the Color dependency property and returns its channels, passing them in the
        /// constructor's red, green, blue, alpha order. A variable typed as SolidColorBrush binds
        /// to this overload, which has no null branch.
        /// </summary>
        public static ArgbColor GetArgbColorFromBrush(this SolidColorBrush pmBrush)
        {
            byte alpha = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).A;
            byte red = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).R;
            byte green = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).G;
            byte blue = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).B;
            return new ArgbColor(red, green, blue, alpha);
        }

        /// <summary>
        /// Accepts any Brush but reads SolidColorBrush.ColorProperty from it. Only this overload
        /// handles a null brush.
        /// </summary>
        public static ArgbColor GetArgbColorFromBrush(this System.Windows.Media.Brush pmBrush)
        {
            if (pmBrush != null)
            {
                byte alpha = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).A;
                byte red = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).R;
                byte green = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).G;
                byte blue = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).B;
                return new ArgbColor(red, green, blue, alpha);
            }
            else
            {
                // After logging, it returns ArgbColor(255, 0, 0, 0), which in the red, green,
                // blue, alpha order is red with zero alpha.
                Logger.LogError("GetArgbColorFromBrush is null");
                return new ArgbColor(255, 0, 0, 0);
            }
        }

        /// <summary>
        /// Uses the same transparency test as GetForeColor: either the flag or the A=0 white
        /// pattern.
        /// </summary>
        public static bool ColorIsTransparent(this ArgbColor pmArgbColor) => pmArgbColor.isTransparent || (pmArgbColor.A == 0 && pmArgbColor.R == 255 && pmArgbColor.G == 255 && pmArgbColor.B == 255);

        /// <summary>
        /// Accepts "#RRGGBB" (7 characters, opaque) or "#AARRGGBB" (9 characters). The first
        /// character is skipped but never checked. For example "#80FF0000" gives A=128, R=255, G=0,
        /// B=0.
        /// </summary>
        public static ArgbColor GetArgbColorFromHexValue(string pmHexColor)
        {
            try
            {
                if (pmHexColor.Length == 7)
                {
                    byte red = Convert.ToByte(pmHexColor.Substring(1, 2), 16);
                    byte green = Convert.ToByte(pmHexColor.Substring(3, 2), 16);
                    byte blue = Convert.ToByte(pmHexColor.Substring(5, 2), 16);
                    return new ArgbColor(red, green, blue, 255);
                }
                else if (pmHexColor.Length == 9)
                {
                    // In the 9-character form, alpha comes first in the text but is passed last to
                    // the constructor.
                    byte alpha = Convert.ToByte(pmHexColor.Substring(1, 2), 16);
                    byte red = Convert.ToByte(pmHexColor.Substring(3, 2), 16);
                    byte green = Convert.ToByte(pmHexColor.Substring(5, 2), 16);
                    byte blue = Convert.ToByte(pmHexColor.Substring(7, 2), 16);
                    return new ArgbColor(red, green, blue, alpha);
                }
                else
                {
                    // Any other length gives opaque black.
                    return new ArgbColor(0, 0, 0, 255);
                }

            }
            catch
            {
                // A bad hex digit or a null string, whose Length access throws inside the try,
                // also gives opaque black.
                return new ArgbColor(0, 0, 0, 255);
            }
        }

        /// <summary>
        /// Takes six hex digits with no '#' and returns unpadded decimal "r-g-b". For example
        /// "0A1B2C" gives "10-27-44". This matches the Pantone key format used by GetColorName.
        /// There is no catch here, so short or malformed text throws to the caller.
        /// </summary>
        private static string GetRgbColorFromHexValue(string pmHexColor)
        {
            byte r = Convert.ToByte(pmHexColor.Substring(0, 2), 16);
            byte g = Convert.ToByte(pmHexColor.Substring(2, 2), 16);
            byte b = Convert.ToByte(pmHexColor.Substring(4, 2), 16);
            return r.ToString() + "-" + g.ToString() + "-" + b.ToString();
        }

        /// <summary>
        /// Produces uppercase "#AARRGGBB". For example (255, 16, 32, 48) gives "#FF102030". X2 sets
        /// only a minimum width, so a value above 255 prints more than two digits.
        /// </summary>
        public static string GetHexValueFromArgb(int pmA, int pmR, int pmG, int pmB) => $"#{pmA:X2}{pmR:X2}{pmG:X2}{pmB:X2}";

        /// <summary>
        /// Casts to SolidColorBrush, so any other brush type throws InvalidCastException.
        /// </summary>
        public static string GetHexValueFromBrush(System.Windows.Media.Brush pmBrush)
        {
            ArgbColor color = GetArgbColorFromBrush((SolidColorBrush)pmBrush);
            return GetHexValueFromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Builds a new uncached brush on every call. Unparseable text gives opaque black,
        /// following GetArgbColorFromHexValue.
        /// </summary>
        public static SolidColorBrush GetSolidColorBrushFromHexValue(string pmHexColor)
        {
            ArgbColor color = GetArgbColorFromHexValue(pmHexColor);
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        /// <summary>
        /// Two colors are equal only when all four flags, all four channels and Brightness match.
        /// It returns false at the first difference. Equal channels with different flags therefore
        /// count as unequal.
        /// </summary>
        public static bool ArgbEqual(ArgbColor pmArgbColorIn1, ArgbColor pmArgbColorIn2)
        {
            if (pmArgbColorIn1.isBlack != pmArgbColorIn2.isBlack)
                return false;
            if (pmArgbColorIn1.isEmpty != pmArgbColorIn2.isEmpty)
                return false;
            if (pmArgbColorIn1.isTransparent != pmArgbColorIn2.isTransparent)
                return false;
            if (pmArgbColorIn1.isWhite != pmArgbColorIn2.isWhite)
                return false;
            if (pmArgbColorIn1.A != pmArgbColorIn2.A)
                return false;
            if (pmArgbColorIn1.B != pmArgbColorIn2.B)
                return false;
            if (pmArgbColorIn1.Brightness != pmArgbColorIn2.Brightness)
                return false;
            if (pmArgbColorIn1.G != pmArgbColorIn2.G)
                return false;
            if (pmArgbColorIn1.R != pmArgbColorIn2.R)
                return false;
            return true;
        }

        /// <summary>
        /// Pairs a color with its property name, for use in combo boxes and in name lookup.
        /// </summary>
        public class NamedColor
        {
            public string Name { get; set; }
            public System.Windows.Media.Color Color { get; set; }
        }

        /// <summary>
        /// Built once through reflection over the static properties of Colors, in the order
        /// GetRuntimeProperties returns them. Combo box indices and first-match lookups depend on
        /// that order. Assigning null makes the next read rebuild the list.
        /// </summary>
        public static ObservableCollection<NamedColor> UIColors
        {
            get
            {
                if (uiColors == null)
                {
                    uiColors = new ObservableCollection<NamedColor>();
                    foreach (PropertyInfo p in typeof(System.Windows.Media.Colors).GetRuntimeProperties())
                    {
                        uiColors.Add(new NamedColor { Name = p.Name, Color = (System.Windows.Media.Color)p.GetValue(null) });
                    }
                }
                return uiColors;
            }
            set => uiColors = value;
        }

        /// <summary>
        /// Every read rebuilds the dictionary from each embedded resource whose name ends with
        /// "RAL.csv", ignoring case. Each non-empty line is "key;label". GetColorName looks keys up
        /// as zero-padded "rrr-ggg-bbb", so the file keys must be in that form. A duplicate key
        /// makes Dictionary.Add throw, and so does a line with no ';', through the index access.
        /// </summary>
        public static Dictionary<string, string> DictionaryRal
        {
            get
            {
                dictionaryRal = new Dictionary<string, string>();
                Assembly asm = Assembly.GetExecutingAssembly();

                string[] resourceNames = asm.GetManifestResourceNames();
                foreach (var resourceName in resourceNames)
                {
                    if (resourceName.ToUpper().EndsWith("RAL.csv".ToUpper()))
                    {
                        Stream stream = asm.GetManifestResourceStream(resourceName);
                        if (stream != null)
                        {
                            StreamReader reader = new StreamReader(stream);
                            string line;
                            do
                            {
                                // The do-while stops only after ReadLine returns null. Empty lines
                                // are skipped, not treated as the end.
                                line = reader.ReadLine();
                                if (!string.IsNullOrEmpty(line))
                                {
                                    var items = line.Split(';');
                                    var hex = items[0];
                                    var label = items[1];
                                    dictionaryRal.Add(hex, label);
                                }
                            }
                            while (line != null);
                            reader.Close();
                        }
                    }
                }
                return dictionaryRal;
            }
        }

        /// <summary>
        /// Reads resources ending with "Pantone.csv" the same way. The hex key in each line is
        /// converted to unpadded decimal "r-g-b" so it matches the second lookup in GetColorName.
        /// </summary>
        public static Dictionary<string, string> DictionaryPantone
        {
            get
            {
                dictionaryPantone = new Dictionary<string, string>();
                Assembly asm = Assembly.GetExecutingAssembly();

                string[] resourceNames = asm.GetManifestResourceNames();
                foreach (var resourceName in resourceNames)
                {
                    if (resourceName.ToUpper().EndsWith("Pantone.csv".ToUpper()))
                    {
                        Stream stream = asm.GetManifestResourceStream(resourceName);
                        if (stream != null)
                        {
                            StreamReader reader = new StreamReader(stream);
                            string line;
                            do
                            {
                                line = reader.ReadLine();
                                if (!string.IsNullOrEmpty(line))
                                {
                                    var items = line.Split(';');
                                    // Each key must be six hex digits without '#'. A malformed key
                                    // throws out of this getter.
                                    var rgb = GetRgbColorFromHexValue(items[0]);
                                    var label = items[1];
                                    dictionaryPantone.Add(rgb, label);
                                }
                            }
                            while (line != null);
                            reader.Close();
                        }
                    }
                }
                return dictionaryPantone;
            }
        }

        /// <summary>
        /// Fills the combo with a "---" placeholder at index 0 followed by every UIColors name, so
        /// combo index = UIColors index + 1. It selects pmSelColorNameIndex when that index is
        /// below the item count, and 0 otherwise.
        /// </summary>
        public static void FillComboWithUiColors(ComboBox pmComboBox, int pmSelColorNameIndex)
        {
            pmComboBox.Items?.Clear();
            if (pmComboBox.Items != null)
            {
                pmComboBox.Items.Add("---");
                foreach (NamedColor nc in StyleHelper.UIColors)
                {
                    pmComboBox.Items.Add(nc.Name);
                } 
            }
            if (pmComboBox.Items != null && pmComboBox.Items.Count > pmSelColorNameIndex )
            {
                pmComboBox.SelectedIndex = pmSelColorNameIndex;
            }
            else
            {
                pmComboBox.SelectedIndex = 0;
            }
        }
        
        /// <summary>
        /// Selects the combo entry for the first UIColors color equal in all four channels, adding
        /// 1 to skip the "---" placeholder. A null color or no match selects 0. Colors that share a
        /// value, such as Aqua and Cyan, resolve to whichever comes first in UIColors. The combo is
        /// assumed to be filled as FillComboWithUiColors does it.
        /// </summary>
        public static void SelectUiColorFromCombo(ComboBox pmComboBox, ArgbColor pmSelColorIn)
        {
            int selIndex = 0;
            int actualIndex = 0;
            foreach (NamedColor nc in StyleHelper.UIColors)
            {
                if (pmSelColorIn != null && nc.Color.R == pmSelColorIn.R && nc.Color.G == pmSelColorIn.G && nc.Color.B == pmSelColorIn.B && nc.Color.A == pmSelColorIn.A)
                {
                    selIndex = actualIndex + 1;
                    break;
                }
                actualIndex++;
            }
            pmComboBox.SelectedIndex = selIndex;
        }

        /// <summary>
        /// Fills the combo like the int overload and preselects the entry matching pmSelColorIn.
        /// Because there is no break, the last matching name in UIColors wins, unlike
        /// SelectUiColorFromCombo.
        /// </summary>
        public static void FillComboWithUiColors(ComboBox pmComboBox, ArgbColor pmSelColorIn)
        {
            int selIndex;
            if (StyleHelper.UIColors == null)
            {
                StyleHelper.UIColors = new ObservableCollection<NamedColor>();
                foreach (PropertyInfo p in typeof(System.Windows.Media.Colors).GetRuntimeProperties())
                {
                    StyleHelper.UIColors.Add(new NamedColor { Name = p.Name, Color = (System.Windows.Media.Color)p.GetValue(null) });
                }
            }
            if (pmSelColorIn == null)
            {
                // With alpha last, this is white with A=0, the same value as Colors.Transparent
                // (#00FFFFFF). So a null color preselects Transparent when that name is in the
                // list.
                pmSelColorIn = new ArgbColor(255, 255, 255, 0);
            }

            selIndex = 0;
            pmComboBox.Items?.Clear();
            if (pmComboBox.Items != null)
            {
                pmComboBox.Items.Add("---");
                var actualIndex = 0;
                foreach (NamedColor nc in StyleHelper.UIColors)
                {
                    pmComboBox.Items.Add(nc.Name);
                    if (nc.Color.R == pmSelColorIn.R && nc.Color.G == pmSelColorIn.G && nc.Color.B == pmSelColorIn.B && nc.Color.A == pmSelColorIn.A)
                    {
                        selIndex = actualIndex + 1;
                    }
                    actualIndex++;
                } 
            }
            if (pmComboBox.Items != null && pmComboBox.Items.Count > selIndex )
            {
                pmComboBox.SelectedIndex = selIndex;
            }
            else
            {
                pmComboBox.SelectedIndex = 0;
            }
        }
        
        /// <summary>
        /// Clamps to the Int32 range before converting, so values beyond the range give MaxValue or
        /// MinValue instead of overflowing.
        /// </summary>
        public static int ConvertDoubleToInt32(double pmDoubleValueIn)
        {
            if (pmDoubleValueIn >= System.Int32.MaxValue)
            {
                return System.Int32.MaxValue;
            }
            else if (pmDoubleValueIn <= System.Int32.MinValue)
            {
                return System.Int32.MinValue;
            }
            // Convert.ToInt32 rounds half to even: 2.5 gives 2 and 3.5 gives 4. NaN fails both
            // comparisons above, and this call throws OverflowException for it.
            return System.Convert.ToInt32(pmDoubleValueIn);
        }
        
        /// <summary>
        /// Builds a TextBlock style from the appearance. A null appearance adds no setters and
        /// returns null. A non-null one always gets size, family, padding and both alignments, so
        /// it always returns a style.
        /// </summary>
        public static Style TextBlockStyle(PresAppearance pmAppearance, double pmFontSizeFactor)
        {
            Style st = new Style(typeof(TextBlock));
            if (pmAppearance != null)
            {
                // The rounded size decides the branch. For example 1.4 rounds to 1 and falls back
                // to 8 × factor. 1.6 rounds to 2 and keeps 1.6 × factor. With factor 1.5, 10 pt
                // becomes 15.
                if (ConvertDoubleToInt32(pmAppearance.FontData.SizeInPoints) > 1)
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.FontSizeProperty,
                        Value = (pmAppearance.FontData.SizeInPoints * pmFontSizeFactor)
                    });
                }
                else
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.FontSizeProperty,
                        Value = 8.0 * pmFontSizeFactor
                    });
                }
                if (!string.IsNullOrEmpty(pmAppearance.FontData.Name))
                {
                    var font = new Setter();
                    font.Property = TextBlock.FontFamilyProperty;
                    font.Value = new FontFamily(pmAppearance.FontData.Name);
                    st.Setters.Add(font);
                }
                else
                {
                    var font = new Setter();
                    font.Property = TextBlock.FontFamilyProperty;
                    // Verdana is the fallback family whenever FontData.Name is null or empty.
                    font.Value = new FontFamily("Verdana");
                    st.Setters.Add(font);
                }
                if (pmAppearance.FontData.Bold)
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.FontWeightProperty,
                        Value = FontWeights.Bold
                    });
                }
                if (pmAppearance.FontData.Italic)
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.FontStyleProperty,
                        Value = System.Windows.FontStyles.Italic
                    });
                }
                // The Thickness arguments are left, top, right, bottom, so this pads 4 on the left
                // and 4 at the bottom.
                st.Setters.Add(new Setter()
                {
                    Property = TextBlock.PaddingProperty,
                    Value = new Thickness(4, 0, 0, 4)
                });
                if (pmAppearance.ForeColor != null && !pmAppearance.ForeColor.isEmpty)
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.ForegroundProperty,
                        Value = GetSolidColorBrushFromArgbColor(pmAppearance.ForeColor)
                    });
                }
                if (pmAppearance.TextHAlign == PresAppearance.HAlign.Center)
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.TextAlignmentProperty,
                        Value = System.Windows.TextAlignment.Center
                    });
                }
                else if (pmAppearance.TextHAlign == PresAppearance.HAlign.Right)
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.TextAlignmentProperty,
                        Value = System.Windows.TextAlignment.Right
                    });
                }
                else
                {
                    // Left and Justify both become left-aligned text.
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.TextAlignmentProperty,
                        Value = System.Windows.TextAlignment.Left
                    });
                }
                if (pmAppearance.TextVAlign == PresAppearance.VAlign.Top)
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.VerticalAlignmentProperty,
                        Value = System.Windows.VerticalAlignment.Top
                    });
                }
                else if (pmAppearance.TextVAlign == PresAppearance.VAlign.Bottom)
                {
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.VerticalAlignmentProperty,
                        Value = System.Windows.VerticalAlignment.Bottom
                    });
                }
                else
                {
                    // Center and Justify both become vertically centered.
                    st.Setters.Add(new Setter()
                    {
                        Property = TextBlock.VerticalAlignmentProperty,
                        Value = System.Windows.VerticalAlignment.Center
                    });
                }
            }
            // Only a null appearance can reach this with zero setters.
            if (st.Setters.Count > 0)
            {
                return st;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Names a color by trying, in order: an exact ARGB match in UIColors ("WindowsUI: Name"),
        /// the RAL table, the Pantone table, and finally "#AARRGGBB". The RAL and Pantone lookups
        /// use RGB only and ignore alpha. Both table properties re-read their resources on each
        /// access, so every call that misses UIColors reads them again.
        /// </summary>
        public static string GetColorName(byte a, byte r, byte g, byte b)
        {
            foreach (NamedColor nc in StyleHelper.UIColors)
            {
                if (nc.Color.R == r && nc.Color.G == g && nc.Color.B == b && nc.Color.A == a)
                {
                    return String.Format("WindowsUI: {0}", nc.Name);
                }
            }

            // The RAL key is zero-padded decimal. For example (R=0, G=128, B=255) gives
            // "000-128-255".
            var hex = String.Format("{0:D3}-{1:D3}-{2:D3}", r, g, b);
            if (DictionaryRal.TryGetValue(hex, out string colorRalTemp))
            {
                try
                {
                    // A label such as "x|y" is shown as "y: x". A label without '|' makes index 1
                    // throw, and the catch below shows it as "RAL: label".
                    var colorRalTempSplit = colorRalTemp.Split('|');
                    return String.Format("{0}: {1}", colorRalTempSplit[1], colorRalTempSplit[0]);
                }
                catch
                {
                    return String.Format("RAL: {0}", colorRalTemp);
                }
            }

            // The Pantone key is unpadded decimal, so the same color is looked up as "0-128-255".
            hex = String.Format("{0}-{1}-{2}", r, g, b);
            if (DictionaryPantone.TryGetValue(hex, out string colorPantoneTemp))
            {
                return String.Format("Pantone: {0}", colorPantoneTemp);
            }

            // The fallback includes alpha. For example (255, 16, 32, 48) gives "#FF102030".
            return $"#{a:X2}{r:X2}{g:X2}{b:X2}";
        }

        /// <summary>
        /// A null color returns a fixed string instead of going through the lookup chain.
        /// </summary>
        public static string GetColorName(ArgbColor pmArgbColor)
        {
            if (pmArgbColor != null)
            {
                return GetColorName(pmArgbColor.A, pmArgbColor.R, pmArgbColor.G, pmArgbColor.B);
            }
            else
            {
                return "F000000";
            }
        }
        
        /// <summary>
        /// Reads the brush's Color property and names it through the same chain. A null brush
        /// returns the same fixed string as the ArgbColor overload.
        /// </summary>
        public static string GetColorName(this SolidColorBrush pmBrush)
        {
            if (pmBrush != null)
            {
                byte alpha = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).A;
                byte red = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).R;
                byte green = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).G;
                byte blue = ((System.Windows.Media.Color)pmBrush.GetValue(SolidColorBrush.ColorProperty)).B;
                return GetColorName(alpha, red, green, blue);
            }
            else
            {
                return "F000000";
            }
        }

        /// <summary>
        /// Makes a shallow, unsealed copy that can take more setters. It keeps the same TargetType
        /// and BasedOn, and gets a new Setter for each entry with the same Property and Value
        /// objects. Each entry in Setters is cast to Setter, so a style holding an EventSetter
        /// throws InvalidCastException. Triggers and Resources are not copied.
        /// </summary>
        public static Style Clone(this Style style)
        {
            if (style == null)
            {
                return null;
            }

            Style clonedStyle = new Style(style.TargetType);
            clonedStyle.BasedOn = style.BasedOn;

            foreach (Setter se in style.Setters)
            {
                clonedStyle.Setters.Add(new Setter() { 
                    Property = se.Property, 
                    Value = se.Value 
                });
            }
            return clonedStyle;
        }

        /// <summary>
        /// Checks null first, giving White. Next, the A=0 white pattern or the flag gives
        /// Transparent, and any other zero alpha gives White. Otherwise the channels are copied.
        /// This order differs from GetForeColor, whose null fallback is Black.
        /// </summary>
        public static System.Windows.Media.Color GetBackColor(ArgbColor argbcolorIn)
        {
            if (argbcolorIn == null)
            {
                return System.Windows.Media.Colors.White;
            }
            if (IsTransparent(argbcolorIn) || argbcolorIn.isTransparent)
            {
                return System.Windows.Media.Colors.Transparent;
            }
            if (argbcolorIn.A == 0)
            {
                return System.Windows.Media.Colors.White;
            }
            else
            {
                return System.Windows.Media.Color.FromArgb(argbcolorIn.A, argbcolorIn.R, argbcolorIn.G, argbcolorIn.B);
            }
        }
        
        public static SolidColorBrush SolidColorBrushFromColor(System.Windows.Media.Color color)
        {
            return new SolidColorBrush(color);
        }
        
        /// <summary>
        /// Always uses the GetBackColor rules and builds a new uncached brush. ControlStyle uses
        /// this for fore and border colors too, so a zero-alpha non-white fore color becomes White
        /// there, where GetForeColor would give Black.
        /// </summary>
        public static SolidColorBrush SolidColorBrushFromArgbColor(this ArgbColor color)
        {
            return new SolidColorBrush(GetBackColor(color));
        }
        
        /// <summary>
        /// Builds a Control style from whichever appearance properties are set. It returns null
        /// when nothing counts as set, including when appearance is null.
        /// </summary>
        public static Style ControlStyle(PresAppearance appearance)
        {
            Style st = new Style(typeof(Control));

            bool isStyle = false;
            if (appearance != null)
            {
                if ((appearance.BackColor != null) && !appearance.BackColor.isEmpty)
                {
                    
                    Setter backgroundSetter = new Setter(Control.BackgroundProperty, SolidColorBrushFromArgbColor(appearance.BackColor));
                    st.Setters.Add(backgroundSetter);
                    isStyle = true;
                }
                if ((appearance.ForeColor != null) && !appearance.ForeColor.isEmpty)
                {
                    Setter foreSetter = new Setter(Control.ForegroundProperty, SolidColorBrushFromArgbColor(appearance.ForeColor));
                    st.Setters.Add(foreSetter);
                    isStyle = true;
                }
                if ((appearance.BorderColor != null) && !appearance.BorderColor.isEmpty)
                {
                    Setter bordercolorSetter = new Setter(Control.BorderBrushProperty, SolidColorBrushFromArgbColor(appearance.BorderColor));
                    st.Setters.Add(bordercolorSetter);

                    // The Thickness arguments are left, top, right, bottom, so the border is drawn
                    // only on the left and top edges.
                    Setter borderthickness = new Setter(Control.BorderThicknessProperty, new Thickness(1.0, 1.0, 0.0, 0.0));
                    st.Setters.Add(borderthickness);

                    isStyle = true;
                }
                // The size is rounded before the zero test, so 0.4 is skipped while 0.6 is kept.
                // The setter value is the unrounded size × FontFactor.
                if (System.Convert.ToInt32(appearance.FontData.SizeInPoints) != 0)
                {
                    Setter fontSetter = new Setter(Control.FontSizeProperty, System.Convert.ToDouble(appearance.FontData.SizeInPoints) * FontFactor);
                    st.Setters.Add(fontSetter);
                    isStyle = true;
                }

                if (appearance.FontData.Name.isFilled())
                {
                    Setter fontnameSetter = new Setter(Control.FontFamilyProperty, new FontFamily(appearance.FontData.Name));
                    st.Setters.Add(fontnameSetter);
                    isStyle = true;
                }

                // Places the text exactly on area
                Setter noMarginSetter = new Setter(FrameworkElement.MarginProperty, new Thickness(0));
                // This margin setter does not set isStyle. An appearance with nothing else set
                // still returns null, and the margin is dropped along with the style.
                st.Setters.Add(noMarginSetter);

                if (appearance.FontData.Bold)
                {
                    Setter boldSetter = new Setter(Control.FontWeightProperty, FontWeights.Bold);
                    st.Setters.Add(boldSetter);
                    isStyle = true;
                }
                if (appearance.FontData.Italic)
                {
                    Setter italicSetter = new Setter(Control.FontStyleProperty, System.Windows.FontStyles.Italic);
                    isStyle = true;
                    st.Setters.Add(italicSetter);

                }
                // Underline only sets isStyle and adds no setter. An appearance with only
                // underline therefore returns a style that holds just the margin setter.
                if (appearance.FontData.Underline)
                {
                    isStyle = true;
                }
            }
            if (isStyle)
            {
                return st;
            }
            else
            {
                return null;
            }
        }
               

        /// <summary>
        /// Builds the gradient from BackColor to BackColor2, resolving both through GetBackColor.
        /// When BackColor2 is null or empty, the stop color is set equal to the start color, so the
        /// brush shows a single color in whatever style BackGradientStyle names.
        /// </summary>
        public static System.Windows.Media.GradientBrush GradientBrush(PresAppearance papp)
        {
            bool isGradient = papp.BackColor2 != null && !papp.BackColor2.isEmpty;
            
            System.Windows.Media.Color startColor = GetBackColor(papp.BackColor);
            System.Windows.Media.Color stopColor = GetBackColor(papp.BackColor2);
            // GetBackColor(null) gives White for the stop color; this branch replaces that value
            // before it is used.
            if (!isGradient)
            {
                stopColor = startColor;
            }

            return Gradients.GetLinearGradient(startColor, stopColor, papp.BackGradientStyle);
        }

        public static System.Windows.Media.Brush GetDefaultColor()
        {
            // With alpha last this is black with A=0. Unless the colour is flagged isTransparent,
            // LanravanBrushes turns it into Brushes.Transparent.
            return GetSolidColorBrushFromArgbColor(new ArgbColor(0, 0, 0, 0));
        }


        /// <summary>
        /// Caches one Image element per name; later callers get a new Image sharing its bitmap,
        /// because a WPF element can have only one parent at a time.
        /// </summary>
        private static readonly Dictionary<string, System.Windows.Controls.Image> themeImageList = new Dictionary<string, System.Windows.Controls.Image>();
        /// <summary>
        /// Pack URI prefix for an Images folder in a referenced assembly. The image name is
        /// appended directly, so it must be a path relative to that folder.
        /// </summary>
        private static string imagesFolderPath = "pack://application:,,,/SolriNia.WPF;component/Images/";

        /// <summary>
        /// The first request for a name returns the cached Image element itself. Every later
        /// request gets a new Image whose Source is the same BitmapImage, so the bitmap is loaded
        /// only once per name.
        /// </summary>
        public static System.Windows.Controls.Image GetThemeBitmapIcon(string imageName)
        {
            if (themeImageList.TryGetValue(imageName, out var result))
            {
                return new System.Windows.Controls.Image { Source = result.Source };
            }
            else
            {
                var tempimage = new System.Windows.Controls.Image();
                var tempBitmapImaget = new BitmapImage();

                // A BitmapImage only accepts UriSource between BeginInit and EndInit, and EndInit
                // starts loading from that URI.
                tempBitmapImaget.BeginInit();
                tempBitmapImaget.UriSource = new Uri(imagesFolderPath + imageName);
                tempBitmapImaget.EndInit();

                tempimage.Source = tempBitmapImaget;

                // The cache uses Add, which throws if the name is already present. That cannot
                // happen here, because this branch runs only after TryGetValue has missed.
                themeImageList.Add(imageName, tempimage);

                return tempimage;
            }
        }
    }
}
