/*
 * Holds a snapshot of the text and frame settings of a PresAppearance: font bold, italic,
 * underline, name and point size, foreground, background and border colors, border thickness, and
 * horizontal and vertical text alignment. GetFontVars fills the snapshot from an appearance and
 * SetFontVars writes the same eleven values back. Calling Get on one appearance and then Set on
 * another copies these settings across.
 */
using CalvoVia.Appearance;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

public class ObjectFont
{
    public bool FontBold { get; set; }
    
    public bool FontItalic { get; set; }

    public bool FontUnderline { get; set; }

    public string FontName { get; set; }

    public float FontSize { get; set; }

    public ArgbColor ForegroundColor { get; set; }

    public ArgbColor BackgroundColor { get; set; }

    public ArgbColor BorderColor { get; set; }

    public int BorderThickness { get; set; }

    public PresAppearance.HAlign HorizontalAlignment { get; set; }

    public PresAppearance.VAlign VerticalAlignment { get; set; }

    /// <summary>
    /// Font values come from the appearance's FontData and the rest from the appearance itself.
    /// </summary>
    public void GetFontVars(PresAppearance presAppearance)
    {
        FontBold = presAppearance.FontData.Bold;
        FontItalic = presAppearance.FontData.Italic;
        FontUnderline = presAppearance.FontData.Underline;
        FontName = presAppearance.FontData.Name;
        FontSize = presAppearance.FontData.SizeInPoints;
        ForegroundColor = presAppearance.ForeColor;
        BackgroundColor = presAppearance.BackColor;
        BorderColor = presAppearance.BorderColor;
        BorderThickness = presAppearance.BorderThickness;
        HorizontalAlignment = presAppearance.TextHAlign;
        VerticalAlignment = presAppearance.TextVAlign;
    }
    
    /// <summary>
    /// Writes each field onto its matching appearance member, the exact reverse of GetFontVars.
    /// </summary>
    public void SetFontVars(PresAppearance presAppearance)
    {
        presAppearance.FontData.Bold = FontBold;
        presAppearance.FontData.Italic = FontItalic;
        presAppearance.FontData.Underline = FontUnderline;
        presAppearance.FontData.Name = FontName;
        presAppearance.FontData.SizeInPoints = FontSize;
        presAppearance.ForeColor = ForegroundColor;
        presAppearance.BackColor = BackgroundColor;
        presAppearance.BorderColor = BorderColor;
        presAppearance.BorderThickness = BorderThickness;
        presAppearance.TextHAlign = HorizontalAlignment;
        presAppearance.TextVAlign = VerticalAlignment;
    }
}
