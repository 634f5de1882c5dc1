/*
 * Wraps a WPF button as a Lanravan control that takes its size, presentation object and appearance
 * from a StarObj at construction. The constructor stores these references and collapses the button
 * when the presentation object is marked invisible. AdjustToPresAppearance later maps colors,
 * border, font and alignment from an appearance onto the button and its TextBlock style.
 * SetVisibility switches between enabled, grayed and collapsed states, and CleanUp drops the three
 * stored references.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;
using TextAlignment = System.Windows.TextAlignment;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    public sealed class Button : System.Windows.Controls.Button, IStandardLanravanControl
    {
        /// <summary>
        /// Gets or sets the pres appearance.
        /// </summary>
        /// <value>
        /// The pres appearance.
        /// </value>
        public CalvoVia.Appearance.PresAppearance PresAppearance { get; set; }

        /// <summary>
        /// Gets or sets the pres object.
        /// </summary>
        /// <value>
        /// The pres object.
        /// </value>
        public PresBaseObj PresBaseObject { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [visibility changed during printing].
        /// </summary>
        /// <value>
        /// <c>true</c> if [visibility changed during printing]; otherwise, <c>false</c>.
        /// </value>
        public bool VisibilityChangedDuringPrinting { get; set; }  

        /// <summary>
        /// Holds the StarObj passed to the constructor until CleanUp clears it.
        /// </summary>
        public IStarObj StarObj { get; set; }

        /// <summary>
        /// Only releases references; brushes, fonts and visibility already applied to the control
        /// stay as they are.
        /// </summary>
        public void CleanUp()
        {
            this.PresAppearance = null;
            this.PresBaseObject = null;
            this.StarObj = null;
        }

        /// <summary>
        /// pmStarObjIn must not be null, since its PresObj is read directly.
        /// </summary>
        public Button(string pmTextIn, double pmWithIn, double pmHeightIn, StarObj pmStarObjIn)
        {
            StarObj = pmStarObjIn;
            Width = pmWithIn;
            Height = pmHeightIn;

            //set presentationObject and appearance
            if (pmStarObjIn.PresObj != null && pmStarObjIn.PresObj.PresAppearance != null)
            {
                // The presentation object and the appearance are stored only together, when the
                // appearance exists; a PresObj without an appearance leaves both properties null.
                PresBaseObject = pmStarObjIn.PresObj;
                PresAppearance = pmStarObjIn.PresObj.PresAppearance;
            }

            // Because PresBaseObject is only set above when an appearance exists, an invisible
            // PresObj without an appearance does not collapse the button.
            if (PresBaseObject != null && !PresBaseObject.Visible)
            {
                Visibility = Visibility.Collapsed;
            }
        }

        public void SetVisibility(EUIVisibility pmVisibilityStatus)
        {
            // Resets to enabled and visible first so each call starts from the same baseline; the
            // cases below only take states away.
            IsEnabled = true;
            Visibility = Visibility.Visible;

            switch (pmVisibilityStatus)
            {
                case EUIVisibility.visibility:
                    break;
                case EUIVisibility.editableGray:
                    IsEnabled = false;
                    break;
                case EUIVisibility.noVisibilityt:
                    IsEnabled = false;
                    Visibility = Visibility.Collapsed;
                    break;
                default:
                    // An unknown value throws after the reset, so the button is left enabled and
                    // visible.
                    throw new ArgumentOutOfRangeException(nameof(pmVisibilityStatus), pmVisibilityStatus, null);
            }
        }

        public void AdjustToPresAppearance(CalvoVia.Appearance.PresAppearance presAppearance)
        {
            // A null appearance leaves every current setting unchanged.
            if (presAppearance == null)
            {
                return;
            }

            // Set button colors
            Background = presAppearance.BackColor.isEmpty
                ? StyleHelper.TransparentBrush
                : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);

            Foreground = presAppearance.ForeColor.isEmpty
                ? StyleHelper.BlackBrush
                : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

            BorderBrush = presAppearance.BorderColor.isEmpty
                ? StyleHelper.TransparentBrush
                : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);

            // Zero is kept as a real zero border; only negative values fall back, so -1 gives
            // StyleHelper.DefaultBorderThickness.
            BorderThickness = presAppearance.BorderThickness >= 0
                ? new Thickness(presAppearance.BorderThickness)
                : new Thickness(StyleHelper.DefaultBorderThickness);

            // Apply font size
            if (presAppearance.FontData.SizeInPoints > 0)
            {
                // The same converted pixel size is handed to StyleHelper.SetStyleForControl with
                // typeof(TextBlock), so both the button and that style carry one value.
                FontSize = StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints);
                StyleHelper.SetStyleForControl(this, typeof(TextBlock), FontSizeProperty, StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints));
            }
            else
            {
                FontSize = StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
                StyleHelper.SetStyleForControl(this, typeof(TextBlock), FontSizeProperty, StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize));
            }

            // Ensure FontFamilyProperty is applied correctly
            string fontName = string.IsNullOrEmpty(presAppearance.FontData.Name)
                ? "Default"
                : presAppearance.FontData.Name;

            // An empty or null font name becomes the family name "Default" rather than
            // StyleHelper.DefaultFontName, and that same string is passed on to the TextBlock
            // style.
            FontFamily = new System.Windows.Media.FontFamily(fontName);

            StyleHelper.SetStyleForControl(this, typeof(TextBlock), FontFamilyProperty, fontName);

            StyleHelper.SetStyleForControl(this, typeof(TextBlock), TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            // typeof(Button) here resolves to this sealed class in this namespace, not to the base
            // WPF Button.
            StyleHelper.SetHorizontalAndVerticalAlignmentOfContent(presAppearance, this, typeof(Button));
            StyleHelper.SetHorizontalAndVerticalAlignment(presAppearance, this, typeof(Button));

            // Apply font weight
            FontWeight = presAppearance.FontData.Bold
                ? FontWeights.Bold
                : FontWeights.Normal;

            // Apply font style
            FontStyle = presAppearance.FontData.Italic
                ? FontStyles.Italic
                : FontStyles.Normal;

            // Underline only reaches content that is a TextBlock; any other content, including a
            // plain string, gets no decoration change.
            if (Content is TextBlock textBlock)
            {
                textBlock.TextDecorations = presAppearance.FontData.Underline
                    ? TextDecorations.Underline
                    : null;
            }

        }
    }
}
