/*
 * An Icon drawn from a font character that also carries a hex color. The color can only be set
 * through the constructors, which pass code, name, font and optional size on to Icon.
 */
namespace BelveRio.Models
{
    // Model represents icon defined as font character...
    public class FontIconModel : Icon
    {

        public FontIconModel(string color, string code, string name, string font) : base(code, name, font)
        {
                IconHexColor = color;
        }

        public FontIconModel(string color, string code, string name, string font, double fontsize) : base(code, name, font, fontsize) 
        {
            IconHexColor = color;
        }

        public string IconHexColor { get; private set; }        
    }
}
