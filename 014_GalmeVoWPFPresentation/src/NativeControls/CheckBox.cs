/*
 * Wraps a WPF check box as a Lanravan control whose size and label come from a presentation
 * object, while its appearance comes from the StarObj. The constructor builds a TextBlock label,
 * sets a fixed 13-pixel font and stores the StarObj, presentation object and appearance.
 * AdjustToPresAppearance later replaces colors, border, font, underline and both content
 * alignments. SetVisibility and CleanUp follow the same pattern as the other native controls,
 * except that unlisted visibility values are ignored instead of throwing.
 */
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    /// <summary>
    /// Summary description for CheckBox.
    /// </summary>
    public sealed class CheckBox : System.Windows.Controls.CheckBox, IStandardLanravanControl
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

        public IStarObj StarObj { get; set; }

        public CheckBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
        {
            // pmStarObj must not be null, but pmPresBaseObj may be; without it the check box keeps
            // its default size and has no label.
            this.StarObj = pmStarObj;

            if (pmPresBaseObj != null)
            {
                this.Width = pmPresBaseObj.Width;
                this.Height = pmPresBaseObj.Height;
                // The label is wrapped in a TextBlock so that AdjustToPresAppearance can later
                // underline it.
                this.Content = new TextBlock
                {
                    Text = pmPresBaseObj.Text
                };
            }

            // A fixed starting size in device-independent pixels, replaced once an appearance is
            // applied.
            this.FontSize = 13.0;

            // The null-conditional tolerates a missing PresObj; the stored PresBaseObject is the
            // one from the StarObj, not the pmPresBaseObj parameter used for size and label.
            if (pmStarObj.PresObj?.PresAppearance != null)
            {
                this.PresBaseObject = pmStarObj.PresObj;
                this.PresAppearance = pmStarObj.PresObj.PresAppearance;
            }
        }

        public void CleanUp()
        {
            this.PresAppearance = null;
            this.PresBaseObject = null;
            this.StarObj = null;
        }

        public void SetVisibility(EUIVisibility pmVisiStatus)
        {
            this.IsEnabled = true;
            this.Visibility = Visibility.Visible;
            // There is no default case and no case for visibility, so any other value keeps the
            // enabled, visible baseline.
            switch (pmVisiStatus)
            {
                case EUIVisibility.editableGray:
                    this.IsEnabled = false;
                    break;
                case EUIVisibility.noVisibilityt:
                    this.IsEnabled = false;
                    this.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        public void AdjustToPresAppearance(PresAppearance presAppearance)
        {
            if (presAppearance == null)
                return;

            this.Foreground = presAppearance.ForeColor.isEmpty
                ? StyleHelper.BlackBrush
                : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

            // An empty border color gives black here, and a zero or negative thickness gives 1.0,
            // so a thickness of 0 becomes 1.0.
            this.BorderBrush = presAppearance.BorderColor.isEmpty
                ? StyleHelper.BlackBrush
                : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);

            this.BorderThickness = presAppearance.BorderThickness > 0
                ? new Thickness(presAppearance.BorderThickness)
                : new Thickness(1.0);


            this.FontSize = presAppearance.FontData.SizeInPoints > 0.0
                ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints)
                : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);

            this.FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name)
                ? new System.Windows.Media.FontFamily(StyleHelper.DefaultFontName)
                : new System.Windows.Media.FontFamily(presAppearance.FontData.Name);

            // Center is set first as the fallback; the TextVAlign switch below overwrites it for
            // Top and Bottom, and any value the switch does not list keeps Center.
            this.VerticalContentAlignment = VerticalAlignment.Center;
            this.FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
            this.FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
            if (this.Content is TextBlock content)
                content.TextDecorations = presAppearance.FontData.Underline
                    ? TextDecorations.Underline
                    : null;

            switch (presAppearance.TextVAlign)
            {
                case PresAppearance.VAlign.Top:
                    this.VerticalContentAlignment = VerticalAlignment.Top;
                    break;
                case PresAppearance.VAlign.Stretch:
                // Stretch is treated like Middle.
                case PresAppearance.VAlign.Middle:
                    this.VerticalContentAlignment = VerticalAlignment.Center;
                    break;
                case PresAppearance.VAlign.Bottom:
                    this.VerticalContentAlignment = VerticalAlignment.Bottom;
                    break;
            }

            // Center, Left and None clear the explicit Style and use left-to-right flow; Right
            // keeps whatever Style is set.
            switch (presAppearance.TextHAlign)
            {
                case PresAppearance.HAlign.Center:
                    this.Style = null;
                    this.FlowDirection = FlowDirection.LeftToRight;
                    this.HorizontalContentAlignment = HorizontalAlignment.Center;
                    break;
                case PresAppearance.HAlign.Right:
                    // Right alignment mirrors the control with right-to-left flow, where Left
                    // content alignment lines up at the visual right edge, so box and label appear
                    // on the right.
                    this.FlowDirection = FlowDirection.RightToLeft;
                    this.HorizontalContentAlignment = HorizontalAlignment.Left;
                    break;
                case PresAppearance.HAlign.Left:
                case PresAppearance.HAlign.None:
                    this.Style = null;
                    this.FlowDirection = FlowDirection.LeftToRight;
                    this.HorizontalContentAlignment = HorizontalAlignment.Left;
                    break;
            }
        }
    }
}
