/*
 * Shared base for annotations, holding where an annotation is attached: the parent object's uid,
 * the horizontal and vertical snap modes, relative offsets and a list of fixed elements.
 * Subclasses are registered with protobuf-net through ProtoInclude, so a stored annotation is read
 * back as its concrete type.
 */
using CalvoVia.MetaInfos;
using ProtoBuf;
using System.Collections.Generic;

namespace CalvoVia.Controls.Annotations
{
    /// <summary>
    /// Tags 901 and 902 identify the subtypes in serialized data and share the number space with
    /// this class's members 1 to 6, so they must stay fixed and distinct.
    /// </summary>
    [ProtoInclude(901, typeof(AnnotationArrowObj))]
    [ProtoInclude(902, typeof(AnnotationBubbleObj))]
    [ProtoContract]
    public class AnnotationBaseObj : PresBaseObj
    {
        public enum ESnapHorizontal { PixelPoint, CellPoint, Left, Center, Right };
        public enum ESnapVertical { PixelPoint, CellPoint, Top, Center, Bottom };

        public AnnotationBaseObj(string nameIn, string uidIn, string textIn, int xIn, int yIn, int widthIn, int heightIn)
        {
            Construct(nameIn,uidIn,textIn,xIn,yIn,widthIn,heightIn,EObjectType.AnnotationBubble);
        }

        public AnnotationBaseObj()
        {
        }

        /// <summary>
        /// Falls der Bubble auf einem anderen Objekt liegt, der Uid des Elternobjektes
        /// </summary>
        [ProtoMember(1)]
        public string SnapObject { get; set; }

        [ProtoMember(2)]
        public ESnapHorizontal SnapHorizontalPosition { get; set; }

        [ProtoMember(3)]
        public ESnapVertical SnapVerticalPosition { get; set; }

        [ProtoMember(4)]
        public double TopRelative { get; set; }

        [ProtoMember(5)]
        public double LeftRelative { get; set; }

        /// <summary>
        /// Übernimmt die aktuelle Grösse auf dem Trägerobjekt
        /// </summary>
        [ProtoMember(6)]
        public List<StarElement> FixedElements { get; set; }
    }


}
