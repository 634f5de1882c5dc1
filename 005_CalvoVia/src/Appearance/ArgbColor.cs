using ProtoBuf;

namespace CalvoVia.Appearance
{
    /// <summary>
    /// Adapterklasse für Color ohne Referenzen auf andere Toolkits
    /// </summary>
    [ProtoContract]
    public class ArgbColor
    {
        public ArgbColor()
        {

        }

        /// <summary>
        /// The three-byte form is always fully opaque.
        /// </summary>
        public ArgbColor(byte r, byte g, byte b)
        {
            R = r;
            B = b;
            G = g;
            A = 255;
        }

        public ArgbColor(byte r, byte g, byte b, byte a)
        {
            R = r;
            B = b;
            G = g;
            A = a;
        }

        public ArgbColor(byte r, byte g, byte b, byte a, bool checkTransparentIn)
        {
            R = r;
            B = b;
            G = g;
            A = a;
            // Transparency is flagged only when requested and alpha is 0.
            if (checkTransparentIn && a == 0)
            {
                isTransparent = true;
            }
        }

        /// <summary>
        /// Green 
        /// </summary>
        [ProtoMember(1)]
        public byte G { get; set; }

        /// <summary>
        /// Blue
        /// </summary>
        [ProtoMember(2)]
        public byte B { get; set; }

        /// <summary>
        /// Red
        /// </summary>
        [ProtoMember(3)]
        public byte R { get; set; }

        /// <summary>
        /// Alpha
        /// </summary>
        [ProtoMember(4)]
        public byte A { get; set; }

        /// <summary>
        /// Dieser ArgbColor ist tranzparent
        /// </summary>
        [ProtoMember(5)]
        public bool isTransparent { get; set; }

        /// <summary>
        /// Weighted average with red at 2/6, green at 3/6 and blue at 1/6, e.g. 255, 0, 0 gives 85.
        /// </summary>
        public int Brightness { get { return (R + R + B + G + G + G) / 6; } }

        /// <summary>
        /// Ist die Farbe initial
        /// </summary>
        public bool isEmpty { get { return (G == 0 && B == 0 && R == 0 && A == 0 && !isTransparent); } }

        /// <summary>
        /// Die farbe ist weiss
        /// </summary>
        public bool isWhite { get { return (G == 255 && B == 255 && R == 255 && A != 0 ? true : false); } }

        /// <summary>
        /// Die farbe ist schwarz
        /// </summary>
        public bool isBlack { get { return (G == 0 && B == 0 && R == 0 && A != 0 ? true : false); } }

        /// <summary>
        /// Erstellt eine ArgbFarbe
        /// </summary>
        /// <param name="r">Rotwert von 0 bis 255</param>
        /// <param name="g">Grünwert von 0 bis 255</param>
        /// <param name="b">Blauwert von 0 bis 255</param>
        /// <returns>ArgbColor</returns>
        public static ArgbColor FromArgb(byte r, byte g, byte b)
        {
            ArgbColor newArgb = new ArgbColor(r, g, b);
            return (newArgb);
        }

        /// <summary>
        /// Erstellt eine ArgbFarbe
        /// </summary>
        public static ArgbColor FromArgb(byte r, byte g, byte b, byte a)
        {
            return new ArgbColor(r, g, b, a);
        }

        /// <summary>
        /// Dupliziert eine Color
        /// </summary>
        /// <returns>ArgbColor</returns>
        public ArgbColor CloneIt()
        {
            ArgbColor avrgb = new ArgbColor(R, G, B);

            avrgb.A = A;
            avrgb.isTransparent = isTransparent;

            // A transparent color is always copied as all zeros, whatever channels the source had.
            if (avrgb.isTransparent)
            {
                avrgb.A = 0;
                avrgb.R = 0;
                avrgb.B = 0;
                avrgb.G = 0;
            }

            return avrgb;
        }
    }
}
