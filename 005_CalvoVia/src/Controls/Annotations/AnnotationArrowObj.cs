/*
 * Arrow annotation whose slope is Height / Width: reading Angle gives degrees from that ratio, and
 * writing Angle recomputes Height for the current Width.
 */
using ProtoBuf;
using System;

namespace CalvoVia.Controls.Annotations
{
    [ProtoContract]
    public class AnnotationArrowObj : AnnotationBaseObj
    {
        public AnnotationArrowObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn, uidIn, textIn, xIn, yIn, widthIn, heightIn, EObjectType.AnnotationArrow);
        }

        public AnnotationArrowObj()
        {
            try
            {
                // Any exception from this division or from Angle's setter is caught and ignored,
                // so construction continues.
                double div = Height / Width;
                Angle = Math.Atan(div);
            }
            catch (Exception eIn)
            {

            }
        }

        /// <summary>
        /// Pixel Koordinaten des Scrollviewer
        /// </summary>
        [ProtoMember(1)]
        public int StartPosX { get; set; }

        [ProtoMember(2)]
        public int StartPosY { get; set; }

        [ProtoMember(3)]
        public double internangle = 0;

        public double Angle
        {
            get
            {
                // Example: Width 100 and Height 57 give atan(0.57), about 29.68 degrees; each read
                // also overwrites internangle with this result.
                double internval = Math.Atan((double)Height / Width);
                internangle = internval * 57.2957795130823209;
                return internangle;
            }
            set
            {
                internangle = value;
                // Example: Angle = 30 with Width 100 gives tan about 0.577 and a truncated Height
                // of 57, so reading Angle back yields about 29.68, not 30.
                double inter = Math.Tan(value * .0174532925199432957);
                Height = (int)(inter * Width);
            }
        }
    }


}
