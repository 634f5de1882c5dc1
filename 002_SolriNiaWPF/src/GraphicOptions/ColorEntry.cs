/*
 * Holds a color as an ARGB hex string, with an empty Farbe when created from hex.
 */
namespace SolriNia.WPF.GraphicOptions
{
    public class ColorEntry
    {
        public string Farbe { get; set; }
        public string ARGB { get; set; }

        public ColorEntry(string pmColorHex)
        {
            Farbe = string.Empty;

            ARGB = pmColorHex;
        }
    }
}
