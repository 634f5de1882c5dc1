/*
 * Converts presentation appearance data for the Excel export: GetFormat picks a column's body or
 * header appearance and passes it to GetStyle, while ConvertColor maps appearance colours to WPF
 * colours.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GalmeVo.WPF.Presentation.NativeControls;
using CalvoVia.AllPower;
using BelveRio.Helpers;
using CalvoVia.Appearance;
using Syncfusion.XlsIO;

namespace GalmeVo.WPF.Presentation.Helpers;

/// <summary>
/// Helpers that turn appearance data into styles for the Excel export.
/// </summary>
public static class ExcelExportFormatUtils
{
    /// <summary>
    /// A null appearance for the chosen kind yields null, not the incoming style, so callers must
    /// handle a null result.
    /// </summary>
    public static IStyle GetFormat(TableObj tableObjIn, IStyle styleIn, ColRowDefinition coldef, bool isHeaderIn)
    {
        var app = coldef.Appearance;

        if (isHeaderIn)
        {
            app = coldef.HeaderAppearance;
        }

        if (app != null)
        {
            styleIn = GetStyle(tableObjIn, styleIn, app);
        }
        else
        {
            styleIn = null;
        }

        return styleIn;
    }

    /// <summary>
    /// Any exception while reading these properties, such as one from a null FontData, is written
    /// to debug output and swallowed; the method returns null on every path.
    /// </summary>
    public static IStyle GetStyle(TableObj tableObjIn, IStyle styleIn, PresAppearance app)
    {
        try
        {
            if (app.BackColor.isEmpty && app.ForeColor.isEmpty && app.BorderColor.isEmpty
                && String.IsNullOrEmpty(app.Caption) && string.IsNullOrEmpty(app.FontData.Name))
            {
                _ = app.StarlightBorderColor.isEmpty;
            }
        }
        catch (Exception ee)
        {
            ee.WriteToDebug(50, "GetStyle");
        }

        return null;
    }

    public static IFont ConvertFont(PresAppearance.WinFontData starFont, Color colorIn)
    {
        return null;
    }

    /// <summary>
    /// Example: A255 R0 G128 B0 becomes opaque green; an empty colour becomes White, or Black when
    /// doWhiteIn is false; null or transparent input stays Transparent.
    /// </summary>
    public static Color ConvertColor(ArgbColor tempColor, bool doWhiteIn=true)
    {
        Color res = Colors.Transparent;
        if (tempColor != null)
        {
            if (!tempColor.isEmpty && !tempColor.isTransparent)
            {
                res = Color.FromArgb(tempColor.A, tempColor.R, tempColor.G, tempColor.B);
            }
            else if (tempColor.isEmpty)
            {
                if (doWhiteIn)
                {
                    res = Colors.White;
                }
                else
                {
                    res = Colors.Black;
                }
            }
        }

        return res;
    }
}
