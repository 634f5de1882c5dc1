/*
 * Describes a named color by its hex text and palette. The parameterless constructor starts all
 * three strings empty rather than null.
 */
namespace BelveRio.Models
{
    public class ColorSpec
    {
        public string Hex { get; set; }
        public string Palette { get; set; }
        public string Name { get; set; }
        public ColorSpec()
        {
            Hex = "";
            Palette = "";
            Name = "";
        }

        public ColorSpec(string pmHex, string pmPalette, string pmName)
        {
            Hex = pmHex;
            Palette = pmPalette;
            Name = pmName;
        }
    }
}
