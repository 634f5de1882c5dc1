/*
 * Shows a data value as a single-line WPF text box that takes its size from a presentation object
 * and its look from a PresAppearance. The constructor sets the size, turns off wrapping and sets a
 * 13 font size. It keeps the star object, presentation object and appearance only when an
 * appearance exists. Colors and fonts are applied only when AdjustToPresAppearance is called.
 * SetVisibility maps the shared visibility status to IsEnabled and Visibility, and CleanUp drops
 * the three held references.
 */
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static GalmeVo.WPF.Presentation.Helpers.ObjectStyles;
using static GalmeVo.WPF.StaticHelpers.StyleHelper;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    public sealed class DataField : System.Windows.Controls.TextBox, IStandardLanravanControl
    {
        public PresAppearance PresAppearance { get; set; }
        public PresBaseObj PresBaseObject { get; set; }
        public bool VisibilityChangedDuringPrinting { get; set; }
        public IStarObj StarObj { get; set; }

        /// <summary>
        /// Width and Height come from pmPresBaseObj, while the stored references come from
        /// pmStarObj.PresObj, so the two may be different objects; a null pmPresBaseObj leaves the
        /// size unset.
        /// </summary>
        public DataField(PresBaseObj pmPresBaseObj, MainPage.StarObj pmStarObj)
        {
            if (pmPresBaseObj != null)
            {
                Width = pmPresBaseObj.Width;
                Height = pmPresBaseObj.Height;
                TextWrapping = TextWrapping.NoWrap;
            }

            // Set before the early return, so every DataField starts at 13 until
            // AdjustToPresAppearance replaces it.
            FontSize = 13;

            // Without an appearance, StarObj, PresBaseObject and PresAppearance all stay null.
            if (pmStarObj.PresObj?.PresAppearance == null)
            {
                return;
            }

            StarObj = pmStarObj;
            PresBaseObject = pmStarObj.PresObj;
            PresAppearance = pmStarObj.PresObj.PresAppearance;
        }

        public void CleanUp()
        {
            PresAppearance = null;
            PresBaseObject = null;
            StarObj = null;
        }

        public void SetVisibility(EUIVisibility pmVisiStatus)
        {
            // Both properties are reset first, so a control that was Invisible becomes visible
            // again on a later Visible call; statuses without a case leave it visible and enabled.
            IsEnabled = true;
            Visibility = Visibility.Visible;

            switch (pmVisiStatus)
            {
                case EUIVisibility.VisibleButNotEnabled:
                    IsEnabled = false;
                    break;
                case EUIVisibility.Invisible:
                    IsEnabled = false;
                    Visibility = Visibility.Collapsed;
                    break;
            }
        }

        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
            if (presAppearance == null)
            {
                return;
            }

            // Every property below is assigned on each call, so a second call fully replaces the
            // first; empty colors fall back to a transparent background and black text and border.
            Background = presAppearance.BackColor.isEmpty
                ? TransparentBrush
                : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);

            Foreground = presAppearance.ForeColor.isEmpty
                ? BlackBrush
                : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

            BorderBrush = presAppearance.BorderColor.isEmpty
                ? BlackBrush
                : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);

            // Zero is kept and draws no border; only a negative thickness falls back to 1.
            BorderThickness = presAppearance.BorderThickness >= 0
                ? new Thickness(presAppearance.BorderThickness)
                : new Thickness(1);

            // Sizes are given in points and converted to pixels; a size of 0 or less uses
            // DefaultFontSize instead.
            FontSize = presAppearance.FontData.SizeInPoints > 0
                ? PointsToPixels(presAppearance.FontData.SizeInPoints)
                : PointsToPixels(DefaultFontSize);

            FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name)
                ? new FontFamily(DefaultFontName)
                : new FontFamily(presAppearance.FontData.Name);

            //Changing Alignment of the Control resp. the text inside the control
            SetHorizontalAndVerticalAlignmentOfContent(presAppearance, this, typeof(TextBox));
            // Alignment reads the appearance passed as the argument.
            SetHorizontalAndVerticalAlignment(presAppearance, this, typeof(TextBox));

            FontWeight = presAppearance.FontData.Bold
                ? FontWeights.Bold
                : FontWeights.Normal;

            FontStyle = presAppearance.FontData.Italic
                ? FontStyles.Italic
                : FontStyles.Normal;

            // Assigning null when Underline is false clears an underline left by an earlier call.
            TextDecorations = presAppearance.FontData.Underline
                ? System.Windows.TextDecorations.Underline
                : null;
        }

        /// <summary>
        /// Explicit interface member forwarding to the inherited FrameworkElement.Style.
        /// </summary>
        Style IStandardLanravanControl.Style { get => Style; set => Style = value; }
    }
}
