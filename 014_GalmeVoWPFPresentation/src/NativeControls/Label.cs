/*
 * Displays text as a WPF Label whose colors, fonts, border and alignment come from a presentation
 * object's PresAppearance. The constructor sizes the control and keeps the star object and its
 * appearance. For objects that are not reports it applies the appearance right away through a
 * private overload; reports wait for the public AdjustToPresAppearance(PresAppearance). The
 * private overload changes only the properties the appearance sets, while the public one assigns
 * every property with defaults. Text input writes the label content back to the presentation
 * object, SetVisibility maps the visibility status to IsEnabled and Visibility, and CleanUp drops
 * the held references.
 */
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.Helpers;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static GalmeVo.WPF.Presentation.Helpers.ObjectStyles;
using static GalmeVo.WPF.StaticHelpers.StyleHelper;
using CalvoVia.Controls;
using Label = System.Windows.Controls.Label;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    public class Label : System.Windows.Controls.Label, IStandardLanravanControl
    {
        public PresAppearance PresAppearance { get; set; }
        public PresBaseObj PresBaseObject { get; set; }
        public bool VisibilityChangedDuringPrinting { get; set; }
        public IStarObj StarObj { get; set; }

        private TextBlock tb;
        private Grid grid;
        private Viewbox vb;

        public Label(string pmTextIn, double pmWithIn, double pmHeightIn, IStarObj pmStarObjIn)
        {
            StarObj = pmStarObjIn;
            Width = pmWithIn;
            Height = pmHeightIn;

            // Default size used when the appearance gives none; either appearance overload may
            // replace it.
            FontSize = 13;

            if (pmStarObjIn.PresObj?.PresAppearance != null)
            {
                PresBaseObject = pmStarObjIn.PresObj;
                PresAppearance = pmStarObjIn.PresObj.PresAppearance;
            }

            // Report objects skip the immediate styling and keep only the 13 default font size
            // until the public overload is called.
            if (pmStarObjIn.PresObj.ObjectType != PresBaseObj.EObjectType.Report)
            {
                AdjustToPresAppearance(pmStarObjIn);
            }

            TextInput += OnTextInput;
        }

        public void CleanUp()
        {
            PresAppearance = null;
            PresBaseObject = null;
            StarObj = null;
        }

        private void  OnTextInput(object sender, TextCompositionEventArgs e)
        {
            // Copies the displayed content back into PresBaseObject.Text only when the event came
            // from a Label and a presentation object is attached; a Label built without an
            // appearance has none.
            if(e.Source is Label label && PresBaseObject != null)
            {
                PresBaseObject.Text = label.Content.ToString();
            }
        }

        public void SetVisibility(EUIVisibility pmVisibilityStatus)
        {
            // Enabled and visible are restored first. Visible returns with that state, and any
            // value other than the three handled ones throws ArgumentOutOfRangeException.
            IsEnabled = true;
            Visibility = Visibility.Visible;

            switch (pmVisibilityStatus)
            {
                case EUIVisibility.VisibleButNotEnabled:
                    IsEnabled = false;
                    break;
                case EUIVisibility.Invisible:
                    IsEnabled = false;
                    Visibility = Visibility.Collapsed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(pmVisibilityStatus), pmVisibilityStatus, null);
                case EUIVisibility.Visible:
                    return;
            }
        }

        /// <summary>
        /// Unlike the public overload, this one leaves a property unchanged when the appearance has
        /// no value for it. The exception is the background, which falls back to GetDefaultColor.
        /// It sets no underline and does not call ColorChange.
        /// </summary>
        private void AdjustToPresAppearance(IStarObj pmStarObjIn)
        {
            if (pmStarObjIn?.PresObj?.PresAppearance == null)
            {
                return;
            }

            if (!pmStarObjIn.PresObj.PresAppearance.BackColor.isEmpty)
            {
                Background = StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(pmStarObjIn.PresObj.PresAppearance.BackColor);
            }
            else
            {
                Background = GetDefaultColor();
            }

            if (!pmStarObjIn.PresObj.PresAppearance.ForeColor.isEmpty)
            {
                Foreground = StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(pmStarObjIn.PresObj.PresAppearance.ForeColor);
            }

            if (!pmStarObjIn.PresObj.PresAppearance.BorderColor.isEmpty)
            {
                BorderBrush = StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(pmStarObjIn.PresObj.PresAppearance.BorderColor);
            }

            // A thickness of zero removes the border; a negative one keeps the current border
            // thickness.
            if (pmStarObjIn.PresObj.PresAppearance.BorderThickness >= 0)
            {
                BorderThickness = new Thickness(pmStarObjIn.PresObj.PresAppearance.BorderThickness);
            }

            if (pmStarObjIn.PresObj.PresAppearance.FontData.SizeInPoints > 0)
            {
                FontSize = PointsToPixels(pmStarObjIn.PresObj.PresAppearance.FontData.SizeInPoints);
            }

            if (!string.IsNullOrEmpty(pmStarObjIn.PresObj.PresAppearance.FontData.Name))
            {
                FontFamily = new FontFamily(pmStarObjIn.PresObj.PresAppearance.FontData.Name);
            }

            //Changing Padding and Margin of the control to decrease the whitespace
            Padding = new Thickness(0); 

            //Changing Alignment of the Control resp. the text inside the control
            if (grid == null)
            {
                // These run only while grid is null; otherwise the current alignment stays.
                SetHorizontalAndVerticalAlignmentOfContent(pmStarObjIn.PresObj.PresAppearance, this, typeof(Label));
                SetHorizontalAndVerticalAlignment(pmStarObjIn.PresObj.PresAppearance, this, typeof(Label));
            }

            FontWeight = pmStarObjIn.PresObj.PresAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;

            FontStyle = pmStarObjIn.PresObj.PresAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
        }

        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
            if (presAppearance == null)
            {
                return;
            }

            // Example: a black back color with an empty or black fore color gives a transparent
            // background, while black with a white fore color keeps the black brush. Any other
            // non-empty color is used as is, and an empty one is transparent.
            if (!presAppearance.BackColor.isEmpty)
            {
                if (presAppearance.BackColor.isBlack)
                {
                    if (presAppearance.ForeColor.isEmpty || presAppearance.ForeColor.isBlack)
                    {
                        Background = TransparentBrush;
                    }
                    else
                    {
                        Background = StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                    }
                }
                else
                {
                    Background = StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
                }
            }
            else
            {
                Background = TransparentBrush;
            }

            Foreground = presAppearance.ForeColor.isEmpty ? BlackBrush : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

            // Unlike DataField, an empty border color gives a transparent border, and a negative
            // thickness falls back to DefaultBorderThickness rather than 1.
            BorderBrush = presAppearance.BorderColor.isEmpty ? TransparentBrush : StaticHelpers.StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);

            BorderThickness = presAppearance.BorderThickness >= 0 ? new Thickness(presAppearance.BorderThickness) : new Thickness(DefaultBorderThickness);

            FontSize = presAppearance.FontData.SizeInPoints > 0 ? PointsToPixels(presAppearance.FontData.SizeInPoints) : PointsToPixels(DefaultFontSize);

            FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new FontFamily(DefaultFontName) : new FontFamily(presAppearance.FontData.Name);

            //Changing Padding and Margin of the control to decrease the whitespace
            Padding = new Thickness(0);

            //Changing Alignment of the Control resp. the text inside the control
            SetHorizontalAndVerticalAlignmentOfContent(presAppearance, this, typeof(Label));
            SetHorizontalAndVerticalAlignment(presAppearance, this, typeof(Label));

            // ColorChange gets this label in two argument positions and a final flag that is true
            // only when the appearance carries a non-empty back color.
            ColorChange(presAppearance, null, 
                this, true, null, false, false, this, null, !(presAppearance.BackColor == null) && !presAppearance.BackColor.isEmpty);

            FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;

            FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;

            // Underline is applied only when the content is a TextBlock; plain string content gets
            // no decoration.
            if (Content is TextBlock textBlockLabel)
            {
                textBlockLabel.TextDecorations = presAppearance.FontData.Underline
                    ? TextDecorations.Underline
                    : null;
            }
        }

        /// <summary>
        /// Explicit interface member forwarding to the inherited Style.
        /// </summary>
        Style IStandardLanravanControl.Style { get => Style; set => Style = value; }
    }
}
