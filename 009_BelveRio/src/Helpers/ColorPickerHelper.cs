using System.Collections.Generic;
using BelveRio.Models;

namespace BelveRio.Helpers;

/// <summary>
/// Static catalogue of the standard colours for the colour picker. Each entry holds its colour as
/// "#AARRGGBB", the palette it belongs to and a display name without special characters, since
/// the picker derives element names from it.
/// </summary>
public static class ColorPickerHelper
{
    /// <summary>
    /// The standard swatches; "Transparent" comes first and is the only entry with alpha 0.
    /// </summary>
    public static IEnumerable<ColorSpec> CreateInitialList()
    {
        // A new list is built on every call, so callers may change the result without affecting
        // later calls.
        return new List<ColorSpec>
        {
            new ColorSpec("#00FFFFFF", "Standard", "Transparent"),
            new ColorSpec("#FFFFFFFF", "Standard", "White"),
            new ColorSpec("#FFC0C0C0", "Standard", "Silver"),
            new ColorSpec("#FF808080", "Standard", "Gray"),
            new ColorSpec("#FF000000", "Standard", "Black"),
            new ColorSpec("#FFFF0000", "Standard", "Red"),
            new ColorSpec("#FF800000", "Standard", "Maroon"),
            new ColorSpec("#FFFFA500", "Standard", "Orange"),
            new ColorSpec("#FFFFFF00", "Standard", "Yellow"),
            new ColorSpec("#FF808000", "Standard", "Olive"),
            new ColorSpec("#FF00FF00", "Standard", "Lime"),
            new ColorSpec("#FF008000", "Standard", "Green"),
            new ColorSpec("#FF00FFFF", "Standard", "Aqua"),
            new ColorSpec("#FF008080", "Standard", "Teal"),
            new ColorSpec("#FF0000FF", "Standard", "Blue"),
            new ColorSpec("#FF000080", "Standard", "Navy"),
            new ColorSpec("#FFFF00FF", "Standard", "Fuchsia"),
            new ColorSpec("#FF800080", "Standard", "Purple")
        };
    }
}
