using System;
using System.Globalization;
using BelveRio.Models;

namespace BelveRio.Helpers
{
    /// <summary>
    /// Converts a font icon to and from the string stored in the definitions (traffic lights,
    /// map ranges, image objects): colour, glyph code, name, font and font size, separated by '|'.
    /// </summary>
    public static class FontIconModelHelper
    {
        private const char Separator = '|';

        /// <summary>
        /// Builds the stored string of the icon.
        /// </summary>
        public static string BuildStringFromTheModel(this FontIconModel model)
        {
            return string.Join(Separator.ToString(),
                model.IconHexColor,
                model.Code,
                model.Name,
                model.Font,
                model.FontSize.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads a string written by <see cref="BuildStringFromTheModel"/>; the font size may be
        /// missing. Returns null for an empty or malformed string.
        /// </summary>
        public static FontIconModel BuildModelFromString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            var parts = value.Split(Separator);
            if (parts.Length < 4)
            {
                return null;
            }

            if (parts.Length > 4 &&
                double.TryParse(parts[4], NumberStyles.Float, CultureInfo.InvariantCulture, out var fontSize))
            {
                return new FontIconModel(parts[0], parts[1], parts[2], parts[3], fontSize);
            }

            return new FontIconModel(parts[0], parts[1], parts[2], parts[3]);
        }
    }
}
