/*
 * Native WPF text box bound to a presentation object: the constructor copies size and text from
 * the PresBaseObj, and each edit is written back to a TextBoxBaseObj. AdjustToPresAppearance maps
 * colors, border, font and alignment from a PresAppearance, with fallbacks for empty values;
 * SetVisibility maps a visibility status onto IsEnabled and Visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.NativeControls;

public sealed class TextBox : System.Windows.Controls.TextBox, IStandardLanravanControl
{
    public TextBox(PresBaseObj pmPresBaseObj, StarObj pmStarObj)
    {
        // Size, text and wrapping are copied only when a base object is given; otherwise the WPF
        // defaults stay.
        if (pmPresBaseObj != null)
        {
            Width = pmPresBaseObj.Width;
            Height = pmPresBaseObj.Height;
            Text = pmPresBaseObj.Text;
            TextWrapping = TextWrapping.WrapWithOverflow;
        }

        // Applied always; AdjustToPresAppearance overwrites it when called.
        FontSize = 13;

        // References are kept only when the StarObj has a PresObj with an appearance; otherwise
        // PresBaseObject stays null and edits are not written back.
        if (pmStarObj.PresObj?.PresAppearance != null)
        {
            StarObj = pmStarObj;
            PresBaseObject = pmStarObj.PresObj;
            PresAppearance = pmStarObj.PresObj.PresAppearance;
        }

        TextChanged += OnTextChanged;
    }

    public PresAppearance PresAppearance { get; set; }
    public PresBaseObj PresBaseObject { get; set; }
    public bool VisibilityChangedDuringPrinting { get; set; }
    public IStarObj StarObj { get; set; }

    public void CleanUp()
    {
        PresAppearance = null;
        PresBaseObject = null;
        StarObj = null;
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // Text is written back only when the presentation object is a TextBoxBaseObj.
        if (e.Source is TextBox box && PresBaseObject is TextBoxBaseObj t)
            t.Text = box.Text;
    }

    public void SetVisibility(EUIVisibility pmVisiStatus)
    {
        // Resetting first makes each call start from enabled and visible, which other statuses
        // keep.
        IsEnabled = true;
        Visibility = Visibility.Visible;
        switch (pmVisiStatus)
        {
            case EUIVisibility.Disabled:
                IsEnabled = false;
                break;
            case EUIVisibility.Hidden:
                IsEnabled = false;
                Visibility = Visibility.Collapsed;
                break;
        }
    }

    public void AdjustToPresAppearance(PresAppearance presAppearance)
    {
        if (presAppearance == null) return;

        var appearance = presAppearance;

        // An empty back color falls back to transparent, while empty fore and border colors fall
        // back to black.
        Background = appearance.BackColor.isEmpty
            ? StyleHelper.TransparentBrush
            : StyleHelper.GetSolidColorBrushFromArgbColor(appearance.BackColor);

        Foreground = appearance.ForeColor.isEmpty
            ? StyleHelper.BlackBrush
            : StyleHelper.GetSolidColorBrushFromArgbColor(appearance.ForeColor);

        BorderBrush = appearance.BorderColor.isEmpty
            ? StyleHelper.BlackBrush
            : StyleHelper.GetSolidColorBrushFromArgbColor(appearance.BorderColor);

        // A negative thickness falls back to 1; zero is kept, so a thickness of 0 gives no border.
        BorderThickness = appearance.BorderThickness >= 0
            ? new Thickness(appearance.BorderThickness)
            : new Thickness(1);

        // Sizes are in points and converted to pixels; a size of zero or less uses the default
        // font size.
        FontSize = appearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels(appearance.FontData.SizeInPoints) : StyleHelper.PointsToPixels(StyleHelper.DefaultFontSize);
        FontFamily = string.IsNullOrEmpty(appearance.FontData.Name)
            ? new FontFamily(StyleHelper.DefaultFontName)
            : new FontFamily(appearance.FontData.Name);

        // Alignment reads the appearance passed as the argument.
        StyleHelper.SetHorizontalAndVerticalAlignmentOfContent(appearance, this,
            typeof(TextBox));

        StyleHelper.SetHorizontalAndVerticalAlignment(appearance, this, typeof(TextBox));

        FontWeight = appearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
        FontStyle = appearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;
        TextDecorations = appearance.FontData.Underline ? System.Windows.TextDecorations.Underline : null;
    }

    Style IStandardLanravanControl.Style
    {
        get => Style;
        set => Style = value;
    }
}
