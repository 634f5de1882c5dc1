/*
 * Wraps a WPF DatePicker as a Lanravan control sized and bound to a StarObj. The constructor
 * applies the LanravanDatePicker style when that resource can be found, then stores the StarObj
 * together with its presentation object and appearance; unlike the button, it never collapses
 * itself at construction. AdjustToPresAppearance maps colors, border, font and content alignment
 * onto the picker, SetVisibility switches between enabled, grayed and collapsed, and CleanUp
 * releases the references.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    /// <summary>
    /// Summary description for CalendarCombo.
    /// </summary>
    public class CalendarCombo : DatePicker, IStandardLanravanControl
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
        public bool VisibilityChangedDuringPrinting { get; set; } = false;  

        public IStarObj StarObj { get; set; }

        public CalendarCombo(double pmWithIn, double pmHeightIn, StarObj pmStarObjIn)
        {
            // TryFindResource returns null instead of throwing when the key is absent, so a
            // missing resource keeps the default DatePicker style.
            Style style = TryFindResource("LanravanDatePicker") as Style;

            if (style != null)
            {
                Style = style;
            }

            // pmStarObjIn must not be null; its PresObj is dereferenced below.
            StarObj = pmStarObjIn;

            Width = pmWithIn;
            Height = pmHeightIn;

            //set presentationObject and appearance
            if (pmStarObjIn.PresObj != null && pmStarObjIn.PresObj.PresAppearance != null)
            {
                // Presentation object and appearance are stored only as a pair;
                // AdjustToPresAppearance is not called here, so the stored appearance has no
                // effect until a caller passes it in.
                PresBaseObject = pmStarObjIn.PresObj;
                PresAppearance = pmStarObjIn.PresObj.PresAppearance;
            }

        }

        public void CleanUp()
        {
            PresAppearance = null;
            PresBaseObject = null;
            StarObj = null;
        }

        public void SetVisibility(EUIVisibility pmVisibilityStatus)
        {
            // Baseline reset before the switch; an unknown value throws after leaving the picker
            // enabled and visible.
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
                    throw new ArgumentOutOfRangeException(nameof(pmVisibilityStatus), pmVisibilityStatus, null);
            }
        }

        public void AdjustToPresAppearance(CalvoVia.Appearance.PresAppearance presAppearance)
        {
            if (presAppearance == null)
            {
                return;
            }

            //FrameworkElement:
            Background = presAppearance.BackColor.isEmpty ? StyleHelper.TransparentBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
            Foreground = presAppearance.ForeColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

            BorderBrush = presAppearance.BorderColor.isEmpty ? StyleHelper.TransparentBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);
            // A negative thickness falls back to zero rather than to a default, so both -2 and 0
            // yield no visible border.
            BorderThickness = presAppearance.BorderThickness >= 0 ? new Thickness(presAppearance.BorderThickness) : new Thickness(0);

            FontSize = presAppearance.FontData.SizeInPoints > 0
                ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints)
                : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);

            // An empty or null name uses StyleHelper.DefaultFontName.
            FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name)
                ? new FontFamily(StyleHelper.DefaultFontName)
                : new FontFamily(presAppearance.FontData.Name);

            //Allgemein
            FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;

            // Only content alignment is set here, with Left and Center passed as extra arguments
            // alongside the appearance; the picker's own alignment within its parent is not
            // changed.
            StyleHelper.SetHorizontalAndVerticalAlignmentOfContent(presAppearance, this, typeof(CalendarCombo),
                HorizontalAlignment.Left, VerticalAlignment.Center);
        }
    }
}
