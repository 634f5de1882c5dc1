/*
 * Describes an icon by code, name, font and font size. The parameterless constructor gives an
 * empty code and name with a null font. Every constructor without a size argument leaves FontSize
 * at 0.
 */
namespace BelveRio.Models
{
    public class Icon
    {
        public Icon()
        {
            Code = "";
            Name = "";
            Font = null;
            FontSize = 0;
        }

        public Icon(string pmCode, string pmName, string pmFont)
        {
            Code = pmCode;
            Name = pmName;
            Font = pmFont;
            FontSize = 0;
        }

        public Icon(string pmCode, string pmName, string pmFont, double pmFontsize)
        {
            Code = pmCode;
            Name = pmName;
            Font = pmFont;
            FontSize = pmFontsize;
        }

        public string Code { get; set; }
        public string Name { get; set; }
        public string Font { get; set; }
        public double FontSize { get; set; }

    }
}
