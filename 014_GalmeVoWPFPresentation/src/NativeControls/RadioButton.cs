/*
 * Subclasses the WPF RadioButton to act as a standard Lanravan control that shows the given text
 * in a TextBlock and styles itself from the star object's appearance. The constructor stores the
 * size and references, then applies the appearance at once. AdjustToPresAppearance maps colours,
 * border, font and alignment onto WPF properties, with fixed fallbacks for empty values.
 * SetVisibility maps the three EUIVisibility states onto IsEnabled and Visibility.
 */
using BelveRio.Helpers;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalmeVo.WPF.Presentation.NativeControls;

public class RadioButton : System.Windows.Controls.RadioButton, IStandardLanravanControl
{
    public PresAppearance PresAppearance { get; set; }
    public PresBaseObj PresBaseObject { get; set; }
    public bool VisibilityChangedDuringPrinting { get; set; }
    public IStarObj StarObj { get; set; }

    public RadioButton(string pmTextIn,
                       double pmWithIn,
                       double pmHeightIn,
                       GalmeVo.WPF.Presentation.MainPage.StarObj pmStarObjIn)
    {
        StarObj = pmStarObjIn;
        Width   = pmWithIn;
        Height  = pmHeightIn;
        // Wrapping the text in a TextBlock lets AdjustToPresAppearance find it and apply
        // underline.
        Content = new TextBlock { Text = pmTextIn };

        // Both properties stay null unless both levels exist, while StarObj is always kept.
        if (pmStarObjIn.PresObj!=null && pmStarObjIn.PresObj.PresAppearance!=null)
        {
            PresBaseObject = pmStarObjIn.PresObj;
            PresAppearance = pmStarObjIn.PresObj.PresAppearance;
        }
        // Centring is the default. AdjustToPresAppearance overrides it whenever an appearance
        // exists.
        VerticalContentAlignment = VerticalAlignment.Center;
        // Reads the appearance straight from the star object, so PresObj must be non-null here. A
        // null appearance is fine, because the method returns early.
        AdjustToPresAppearance(pmStarObjIn.PresObj.PresAppearance);
    }

    public void CleanUp()
    {
        PresAppearance = null;
        PresBaseObject = null;
        StarObj = null;
    }

    public void SetVisibility(EUIVisibility pmVisibilityStatus)
    {
        // Starts from visible and enabled, so each call fully replaces the previous state. Hidden
        // keeps its layout space, and any value outside the three cases throws
        // ArgumentOutOfRangeException.
        IsEnabled = true;
        Visibility = Visibility.Visible;
        switch (pmVisibilityStatus)
        {
            case EUIVisibility.Visible:
                break;
            case EUIVisibility.Disabled:
                IsEnabled = false;
                break;
            case EUIVisibility.Hidden:
                IsEnabled = false;
                Visibility = Visibility.Hidden;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(pmVisibilityStatus), pmVisibilityStatus, null);
        }
    }

    /// <summary>
    /// Adjust to changes in the PresAppearance
    /// </summary>
    /// <param name="presAppearance"></param>
    public void AdjustToPresAppearance(PresAppearance presAppearance)
    {
        if (presAppearance == null)
            return;

        // An empty back colour falls back to white, and empty fore or border colours fall back to
        // black.
        Background = presAppearance.BackColor.isEmpty ? StyleHelper.WhiteBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BackColor);
        Foreground = presAppearance.ForeColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.ForeColor);

        BorderBrush = presAppearance.BorderColor.isEmpty ? StyleHelper.BlackBrush : StyleHelper.GetSolidColorBrushFromArgbColor(presAppearance.BorderColor);
        // A thickness of 0 or less becomes 1, so a border always shows. For example, 0 becomes 1
        // and 3 becomes 3 on all four sides.
        BorderThickness = presAppearance.BorderThickness > 0 ? new Thickness(presAppearance.BorderThickness) : new Thickness(1);

        // The stored point size is converted to pixels. A size of 0 or less uses DefaultFontSize.
        FontSize = presAppearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(presAppearance.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
        FontFamily = string.IsNullOrEmpty(presAppearance.FontData.Name) ? new FontFamily(StyleHelper.DefaultFontName) : new FontFamily(presAppearance.FontData.Name);

        FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
        FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
        // Underline reaches only a TextBlock content. If Content has been replaced by something
        // else, underline is skipped.
        if (Content is TextBlock textBlock)
        {
            textBlock.TextDecorations = presAppearance.FontData.Underline ? TextDecorations.Underline : null;
        }

        // Auto maps to Center. A value outside the four cases leaves the current alignment
        // unchanged.
        switch (presAppearance.TextVAlign)
        {
            case PresAppearance.VAlign.Top:
                VerticalContentAlignment = VerticalAlignment.Top;
                break;
            case PresAppearance.VAlign.Center:
                VerticalContentAlignment = VerticalAlignment.Center;
                break;
            case PresAppearance.VAlign.Bottom:
                VerticalContentAlignment = VerticalAlignment.Bottom;
                break;
            case PresAppearance.VAlign.Auto:
                VerticalContentAlignment = VerticalAlignment.Center;
                break;
        }

        switch (presAppearance.TextHAlign)
        {
            case PresAppearance.HAlign.Left:
                FlowDirection = FlowDirection.LeftToRight;
                HorizontalContentAlignment = HorizontalAlignment.Left;
                break;
            case PresAppearance.HAlign.Right:
                // Right is achieved by mirroring the layout. Under RightToLeft, Left content
                // alignment lands at the right edge and the bullet moves to the text's right side.
                FlowDirection = FlowDirection.RightToLeft;
                HorizontalContentAlignment = HorizontalAlignment.Left;
                break;
            case PresAppearance.HAlign.Center:
                FlowDirection = FlowDirection.LeftToRight;
                HorizontalContentAlignment = HorizontalAlignment.Center;
                break;
            case PresAppearance.HAlign.Auto:
                FlowDirection = FlowDirection.LeftToRight;
                HorizontalContentAlignment = HorizontalAlignment.Left;
                break;
        }
    }

    /// <summary>
    /// Explicit implementation that forwards the interface's Style to FrameworkElement.Style.
    /// </summary>
    Style IStandardLanravanControl.Style { get => Style; set => Style = value; }
}
